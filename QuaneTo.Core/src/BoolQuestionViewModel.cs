/*
 * Records a yes/no answer. The Yes and No commands store "true" or "false" and call Send(false).
 * FillAdditionalItems copies the stored string into the Transaction's Answer.
 */
namespace QuaneTo.Core
{
  using MvvmCross.Core.ViewModels;
  using DataAccess;

  public class BoolQuestionViewModel : BaseQuestionViewModel
  {
    /// <summary>
    /// Stays null until a command runs, so FillAdditionalItems would write a null answer before
    /// then.
    /// </summary>
    private string answer;
    private MvxCommand yesCommand;
    private MvxCommand noCommand;

    /// <summary>
    /// Created on first read and reused afterwards.
    /// </summary>
    public MvxCommand YesCommand => yesCommand ?? (yesCommand = new MvxCommand(OnYes));

    public MvxCommand NoCommand => noCommand ?? (noCommand = new MvxCommand(OnNo));

    public override void OnCreate()
    {
      base.OnCreate();
    }

    private void OnYes()
    {
      this.answer = "true";
      this.Send(false);
    }

    private void OnNo()
    {
      this.answer = "false";
      this.Send(false);
    }

    protected override void FillAdditionalItems(Transaction temp)
    {
      temp.Answer = this.answer;
    }
  }
}
