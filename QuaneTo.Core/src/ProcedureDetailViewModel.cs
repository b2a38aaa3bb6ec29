/*
 * Loads a procedure report by id, turns its categories into selectable cells, and shows the chosen
 * category's HTML with search matches highlighted. Init sets the search text, fetches the report,
 * then builds the cells through RunInAsync. Each SearchText change starts a delayed search that
 * filters the cells and re-marks the HTML kept in notChangedHtml, which OnSelection sets.
 * GetAttachments shows a popup with a PDF entry and the procedure's attachments, then either opens
 * the chosen link or saves and opens the generated PDF.
 */
using QuaneTo.DataAccess;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace QuaneTo.Core
{
    public class ProcedureDetailViewModel : ProjectBaseViewModel
    {
        private readonly IProceduresRepository proceduresRepository;
        private readonly IStoreFile storeFile;
        /// <summary>
        /// Guards swapping cts, so overlapping Search calls each cancel the previous source before
        /// replacing it.
        /// </summary>
        private readonly object lockSearchObject = new object();
        private Report report;
        private CancellationTokenSource cts;
        /// <summary>
        /// Full unfiltered cell list; search restores ListContent to it when the text is blank, and
        /// OnBack checks its count.
        /// </summary>
        private List<CellProcedureDetails> allControls;
        /// <summary>
        /// Unmarked HTML of the selected category; marking always starts from this copy, so
        /// highlights from earlier searches never pile up.
        /// </summary>
        private string notChangedHtml;
        private Organisation organisation;

        public string Title
        {
            get => title;
            set => SetProperty(ref title, value);
        }

        public string SearchText
        {
            get => searchText;
            set
            {
                SetProperty(ref searchText, value);
                // Every assignment starts a search, including the one made in Init.
                RunInAsync(Search);
            }
        }

        public List<CellProcedureDetails> ListContent
        {
            get => listContent;
            set => SetProperty(ref listContent, value);
        }

        public string Html
        {
            get => html;
            set => SetProperty(ref html, value);
        }

        public bool ShowWebContent
        {
            get => showWebContent;
            set => SetProperty(ref showWebContent, value);
        }

        public MvxAsyncCommand GetAttachmentsCommand => getAttachmentsCommand ?? (getAttachmentsCommand = new MvxAsyncCommand(GetAttachments));

        public MvxCommand<CellProcedureDetails> OnSelectionCommand => onSelectionCommand ?? (onSelectionCommand = new MvxCommand<CellProcedureDetails>(OnSelection));

        private string title;
        private List<CellProcedureDetails> listContent;
        private string html;
        private bool showWebContent;
        private MvxCommand<CellProcedureDetails> onSelectionCommand;
        private MvxAsyncCommand getAttachmentsCommand;
        private string searchText = string.Empty;

        public ProcedureDetailViewModel(IProceduresRepository proceduresRepository, IStoreFile storeFile) : base(false)
        {
            this.proceduresRepository = proceduresRepository;
            this.storeFile = storeFile;
        }

        public async void Init(long reportDocumentId, string searchText)
        {
            try
            {
                // Set before the report loads so that a single category selected automatically is
                // already marked with this text.
                SearchText = searchText;
                report = await proceduresRepository.GetProcedure(reportDocumentId).ConfigureAwait(false);
                Title = report.RoutineTitle;
                // Runs only after the report is assigned, because LoadProcessContent reads
                // report.Categories.
                RunInAsync(LoadProcessContent);
            }
            catch (Exception ex)
            {
                ExceptionHandler(ex);
            }
        }

        private async Task GetAttachments()
        {
            await ExecuteIfNotBusy(async () =>
            {
                try
                {
                    ProgressView.Show();
                    // Fetched on first use and reused by later calls here and in GetHtmlAsPdf.
                    organisation = organisation ?? await organizationRepository.GetOrganization();
                    var attachments = await proceduresRepository.GetAttachmentsForProcedure(report.ReportDocumentId, GetAppVersion(), organisation.OrganisationId.ToString()).ConfigureAwait(false);
                    var listPopup = Mvx.Resolve<IListPopup>();
                    // The first entry is a string rather than a ProcedureAttachment, so picking it
                    // falls through to the PDF branch below.
                    var listItem = new List<ListPopupItem>
                    {
                        new ListPopupItem("Get", Translate.GetText("GetPdf"))
                    };

                    foreach (var item in attachments)
                    {
                        listItem.Add(new ListPopupItem(item, item.FileName));
                    }

                    // Progress is hidden while the popup waits for the user, then shown again for
                    // the follow-up work.
                    ProgressView.Hide();
                    var result = await listPopup.Show(Translate.GetText("Files"), listItem).ConfigureAwait(false);
                    ProgressView.Show();

                    if (result.Item is ProcedureAttachment procedureAttachment)
                    {
                        fileService.OpenUrl(procedureAttachment.DownloadLink);
                    }
                    else
                    {
                        await GetHtmlAsPdf().ConfigureAwait(false);
                    }

                    ProgressView.Hide();
                }
                catch (Exception ex)
                {
                    ExceptionHandler(ex);
                    ProgressView.Hide();
                }
            });
        }

        private async Task GetHtmlAsPdf()
        {
            // Slashes are removed so the title cannot add path separators; a title of "A/B" with
            // id 42 gives "AB_42.pdf".
            var fileName = $"{Title}_{report.ReportDocumentId}.pdf".Replace("/", "").Replace("\\", "");
            organisation = organisation ?? await organizationRepository.GetOrganization();
            var stream = await proceduresRepository.GetPdfFile(organisation?.OrganisationId.ToString(), report.ReportTypeId, report.ReportDocumentId, GetAppVersion());
            // Any earlier copy with the same name is removed before the new stream is saved.
            storeFile.RemoveFile(fileName, true);
            storeFile.IsFileExists(fileName, true);
            await storeFile.SaveFile(stream, fileName, true);

            var filePath = storeFile.GetFilePath(fileName, true);
            fileService.OpenFile(filePath);
        }

        private void LoadProcessContent()
        {
            try
            {
                ProgressView.Show();
                // Each category becomes one cell, and all cells share OnSelectionCommand.
                allControls = report.Categories.Select(c => new CellProcedureDetails(c.CategoryName, c.Note, OnSelectionCommand)).ToList();
                ListContent = allControls;

                // With one category the list is skipped and its content opens directly.
                if (ListContent.Count == 1)
                {
                    OnSelection(ListContent[0]);
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler(ex);
            }

            // Outside the try, so progress hides on success and on failure.
            ProgressView.Hide();
        }

        private void OnSelection(CellProcedureDetails obj)
        {
            // Keeps the raw HTML before any marks are added, since later searches rebuild from it.
            notChangedHtml = obj.Html;
            if (string.IsNullOrEmpty(SearchText))
            {
                Html = obj.Html;
            }
            else
            {
                Html = GetMarkedSearchedText(SearchText);
            }

            ShowWebContent = true;
        }

        protected override void OnBack()
        {
            // With several categories, back returns from the content to the list; otherwise,
            // including the single-category case, the page itself goes back.
            if (ShowWebContent && allControls.Count > 1)
            {
                ShowWebContent = false;
            }
            else
            {
                base.OnBack();
            }
        }

        private async void Search()
        {
            try
            {
                lock (lockSearchObject)
                {
                    cts?.Cancel();
                    cts?.Dispose();
                    cts = new CancellationTokenSource();
                }

                // The 300 ms delay debounces typing: a newer keystroke cancels this token, the
                // continuation never runs, and awaiting it throws a cancellation that the catch
                // below absorbs.
                await Task.Delay(300).ContinueWith(t =>
                {
                    if (string.IsNullOrWhiteSpace(SearchText))
                    {
                        Html = notChangedHtml;
                        ListContent = allControls;
                        return;
                    }

                    // Snapshot of the text used for marking.
                    var text = SearchText;
                    var markedText = GetMarkedSearchedText(text);
                    Html = markedText;

                    // A cell stays if its name or HTML contains the text, ignoring case.
                    var newListContent = allControls?.Where(x => x.Name.Contains(SearchText, StringComparison.InvariantCultureIgnoreCase) || x.Html.Contains(SearchText, StringComparison.InvariantCultureIgnoreCase));
                    ListContent = newListContent.ToList();
                    Messenger.Publish(new SearchChangedMessage(this, SearchText));
                }, cts.Token);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }

        private string GetMarkedSearchedText(string searchText)
        {
            // Nothing is selected yet, so there is nothing to mark.
            if (string.IsNullOrEmpty(notChangedHtml))
            {
                return string.Empty;
            }

            // The capture group keeps the tags in the split result: "<b>Foo</b> x" gives "",
            // "<b>", "Foo", "</b>", " x". Tags pass through unchanged, so marks never land inside
            // markup.
            var stringList = Regex.Split(notChangedHtml, @"(\<.*?\>)");
            StringBuilder output = new StringBuilder();

            foreach (var str in stringList)
            {
                if (Regex.IsMatch(str, @"(\<.*?\>)"))
                {
                    output = output.Append(str);
                }
                else
                {
                    // The search text is escaped so regex characters match literally, and $1 keeps
                    // the original casing: searching "foo" in "Foo" gives "<mark>Foo</mark>".
                    output = output.Append(Regex.Replace(str, "(" + Regex.Escape(searchText ?? string.Empty) + ")", "<mark>$1</mark>", RegexOptions.IgnoreCase));
                }
            }

            return output.ToString();
        }
    }
}
