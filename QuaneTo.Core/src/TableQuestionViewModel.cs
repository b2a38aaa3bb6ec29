/*
 * After the base load, LoadData fetches the organisation and then the question's answers since
 * HistoryDays days ago, filtered by the type passed to Init. Each answer, oldest first, becomes
 * one list of cells, one cell per question category, and its local creation time becomes the
 * matching date row. A final date row for now is paired with the editable cells of Content. Rows
 * and TableContent are filled by index, so entry i of one belongs to entry i of the other.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using QuaneTo.DataAccess;
using MvvmCross.Core.ViewModels;

namespace QuaneTo.Core
{
  /// <summary>
  /// A table question: the answers given in the last days, one read-only row per answer and day,
  /// and below them today's row to fill in. The columns are the question's categories.
  /// </summary>
  public class TableQuestionViewModel : BaseQuestionViewModel
  {
    /// <summary>
    /// How far back the history rows reach.
    /// </summary>
    private const int HistoryDays = 7;

    /// <summary>
    /// Stays null until Init runs, and is passed as it is to the history query.
    /// </summary>
    private string type;
    private MvxCommand okCommand;

    public MvxCommand OkCommand => okCommand ?? (okCommand = new MvxCommand(() => this.Send(false)));

    private List<List<ICellCategory>> tableContent;
    public List<List<ICellCategory>> TableContent
    {
      get => tableContent;
      set => SetProperty(ref tableContent, value);
    }

    private List<string> columns;
    public List<string> Columns
    {
      get => columns;
      set => SetProperty(ref columns, value);
    }

    private List<TableHistoryCategoryRowModel> rows;
    public List<TableHistoryCategoryRowModel> Rows
    {
      get => rows;
      set => SetProperty(ref rows, value);
    }

    /// <summary>
    /// Breadcrumb of the screen: location, process, object and question.
    /// </summary>
    public List<string> NavPath { get; private set; } = new List<string>();

    /// <summary>
    /// Never below 1, so an empty breadcrumb still counts as one entry.
    /// </summary>
    public int NavPathCount => Math.Max(1, NavPath.Count);

    /// <summary>
    /// Called with the other Init by navigation: the question type the history is filtered by.
    /// </summary>
    public void Init(string type)
    {
      this.type = type;
    }

    protected override async Task LoadData()
    {
      await base.LoadData();
      if (question == null)
      {
        return;
      }

      try
      {
        var organisation = await organizationRepository.GetOrganization();
        // The history starts at local midnight seven days ago: on the 10th it starts at the 3rd,
        // 00:00.
        var history = await transactionRepository.GetHistoryTransactions(GetAppVersion(), (int)organisation.OrganisationId, locationId.ToString(), parentControlId.ToString(),
          controlId.ToString(), objectId.ToString(), questionId.ToString(), DateTime.Now.Date.AddDays(-HistoryDays), type);

        var historyRows = new List<HistoryContentItemModel>();
        // A null history counts as no answers.
        foreach (var answer in (history ?? new List<ChatMessageResponse>()).OrderBy(x => x.CreatedDate))
        {
          // A category the answer has no value for gets a null cell value.
          var cells = await CreateCategoryCells(question.Categories,
            category => answer.Categories?.FirstOrDefault(x => x.ID == category.CategoryId)?.Value, true);
          // An answer without a creation date is dated now.
          historyRows.Add(new HistoryContentItemModel(cells.Cast<ICellCategory>().ToList(), answer.CreatedDate?.ToLocalTime() ?? DateTime.Now));
        }

        await LoadNavPath();
        Columns = question.Categories.Select(x => x.CategoryName).ToList();
        // The last row, flagged true, takes the editable cells added to the table below.
        var today = new List<TableHistoryCategoryRowModel>(historyRows.Select(x => new TableHistoryCategoryRowModel(x.Date)))
        {
          new TableHistoryCategoryRowModel(DateTime.Now, true)
        };
        var table = historyRows.Select(x => x.Categories).ToList();
        table.Add(Content.OfType<ICellCategory>().ToList());
        // Both are set in one main-thread call, so the view sees matching counts.
        InvokeOnMainThread(() =>
        {
          Rows = today;
          TableContent = table;
        });
      }
      catch (Exception ex)
      {
        // After a failure, Rows and TableContent keep their earlier values.
        ExceptionHandler(ex);
      }
    }

    private async Task LoadNavPath()
    {
      var path = new List<string>();
      var location = await dataRepository.GetLocation(locationId, new List<string> { question.QuestionType });
      path.Add(location?.LocationName);
      path.Add((await dataRepository.GetControls(controlId)).FirstOrDefault()?.ControlName);
      path.Add((await dataRepository.GetObject(objectId, locationId, controlId))?.Name);
      path.Add(question.QuestionName);
      // Missing names are dropped, so the breadcrumb can have fewer than four entries.
      NavPath = path.Where(x => !string.IsNullOrEmpty(x)).ToList();
      // NavPath has a plain setter, so its change and the count's are raised here.
      RaisePropertyChanged(() => NavPath);
      RaisePropertyChanged(() => NavPathCount);
    }
  }
}
