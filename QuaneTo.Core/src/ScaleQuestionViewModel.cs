/*
 * Handles a scale question by adding a CellScale cell built from the question's scale.
 * FillAdditionalItems writes the Value of the first CellScale in Content into the Transaction's
 * Answer as text.
 */
using System.Collections.Generic;
using QuaneTo.DataAccess;
using System.Linq;
using MvvmCross.Core.ViewModels;
using Newtonsoft.Json;

namespace QuaneTo.Core
{
  public class ScaleQuestionViewModel : BaseQuestionViewModel
  {
    private MvxCommand okCommand;

    public MvxCommand OkCommand => okCommand ?? (okCommand = new MvxCommand(OnSubmit));

    public override void OnCreate()
    {
      base.OnCreate();
    }

    private void OnSubmit()
    {
      this.Send(false);
    }

    protected override List<object> GetAdditionalItems(QuestionDetails question)
    {
      // A saved answer must be an integer string or int.Parse throws; without a Temporary answer
      // the scale starts at 0.
      return new List<object>{new CellScale(question.Scale, (question.Temporary != null) ? int.Parse(question.Temporary.Answer) : 0)};
    }

    protected override void FillAdditionalItems(Transaction temp)
    {
      var scale = Content.FirstOrDefault(x => x is CellScale) as CellScale;
      temp.Answer = scale.Value.ToString();
    }
  }
}
