/*
 * Handles an event question with no answer of its own: the OK command calls Send(false), and
 * FillAdditionalItems leaves the Transaction unchanged.
 */
namespace QuaneTo.Core
{
  using DataAccess;
  using MvvmCross.Core.ViewModels;

  public class DeviationEventQuestionViewModel : BaseQuestionViewModel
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

    protected override void FillAdditionalItems(Transaction temp)
    {
    }
  }
}
