using System.Collections.Generic;
using QuaneTo.DataAccess;
using MvvmCross.Core.ViewModels;

namespace QuaneTo.Core
{
  /// <summary>
  /// Records a measured temperature as the answer. For a scannable temperature question the value
  /// can be read from a nearby Bluetooth sensor: the sensor screen hands the chosen reading back
  /// through State.CurrentTemperature.
  /// </summary>
  public class TemperatureQuestionViewModel : BaseQuestionViewModel
  {
    private CellTemperature temperature;
    private MvxCommand okCommand;

    public MvxCommand OkCommand => okCommand ?? (okCommand = new MvxCommand(OnSubmit));

    public override void OnResume()
    {
      base.OnResume();
      if (temperature != null && !string.IsNullOrEmpty(State.CurrentTemperature))
      {
        temperature.Value = State.CurrentTemperature;
        State.CurrentTemperature = null;
      }
    }

    private void OnSubmit()
    {
      this.Send(false);
    }

    private void OnReadSensor()
    {
      State.CurrentTemperature = null;
      GalnolioShowViewModel<BleScannerViewModel>();
    }

    protected override List<object> GetAdditionalItems(QuestionDetails question)
    {
      var isScannable = question.QuestionType == QuestionType.TemperatureScannable.ToString();
      temperature = new CellTemperature(question.TemperatureText, question.TemperatureIsMandatory, question.TemperatureLowerLimit, question.TemperatureUpperLimit,
        question.Temporary?.TemperatureValue, isScannable ? new MvxCommand(OnReadSensor) : null);
      return new List<object> { temperature };
    }

    protected override void FillAdditionalItems(Transaction temp)
    {
      // The reading is both the answer and the temperature field of the transaction.
      temp.TemperatureValue = temperature.Value;
      temp.Answer = temperature.Value;
    }
  }
}
