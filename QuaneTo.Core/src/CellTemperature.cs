using System.Globalization;
using MvvmCross.Core.ViewModels;

namespace QuaneTo.Core
{
    /// <summary>
    /// The measured temperature of a temperature question, typed or read from a Bluetooth sensor.
    /// A value outside the question's limits is still a valid answer; IsOutOfLimits tells the view.
    /// </summary>
    public class CellTemperature : BaseMvxNotifyPropertyChanged, IValidate, IValueChangeTracker
    {
        private readonly string startValue;
        private string val;

        public string Label { get; private set; }

        public bool IsRequired { get; private set; }

        public decimal? LowerLimit { get; private set; }

        public decimal? UpperLimit { get; private set; }

        /// <summary>
        /// Shows the read-from-sensor button (scannable temperature questions).
        /// </summary>
        public bool IsSensorReadable { get; private set; }

        public MvxCommand ReadSensorCommand { get; private set; }

        public string Value
        {
            get => val;
            set
            {
                SetProperty(ref val, value);
                RaisePropertyChanged(() => IsOutOfLimits);
            }
        }

        public bool IsOutOfLimits
        {
            get
            {
                decimal temperature;
                return TryParse(val, out temperature) && ((LowerLimit.HasValue && temperature < LowerLimit.Value) || (UpperLimit.HasValue && temperature > UpperLimit.Value));
            }
        }

        public CellTemperature(string label, bool required, decimal? lowerLimit, decimal? upperLimit, string def = null, MvxCommand readSensorCommand = null)
        {
            Label = label;
            IsRequired = required;
            LowerLimit = lowerLimit;
            UpperLimit = upperLimit;
            ReadSensorCommand = readSensorCommand;
            IsSensorReadable = readSensorCommand != null;
            Value = def;
            startValue = Value;
        }

        /// <summary>
        /// Empty is valid only when not required; a given value must be a number ("3,5" or "3.5").
        /// </summary>
        public bool IsValid()
        {
            decimal temperature;
            return string.IsNullOrEmpty(val) ? !IsRequired : TryParse(val, out temperature);
        }

        public bool HasValueChanged()
        {
            return Value != startValue && (!string.IsNullOrEmpty(Value) || !string.IsNullOrEmpty(startValue));
        }

        private static bool TryParse(string text, out decimal temperature)
        {
            temperature = 0;
            return !string.IsNullOrEmpty(text) && decimal.TryParse(text.Replace(",", "."), NumberStyles.Float, CultureInfo.InvariantCulture, out temperature);
        }
    }
}
