/*
 * A bound yes/no cell that records its starting value, so it can tell whether the user has flipped
 * it since construction.
 */
namespace QuaneTo.Core
{
    public class CellFeedback:BaseMvxNotifyPropertyChanged, IValueChangeTracker
    {
        private readonly bool startValue;
        private bool val;
        public bool Value
        {
            get
            {
                return val;
            }
            set
            {
                SetProperty(ref val, value);
            }
        }

        public string Label { get; set; }

        public CellFeedback(string label, bool defValue) 
        {
            Label = label;
            Value = defValue;
            // Read back after the setter runs, so the baseline is the value actually stored.
            startValue = Value;
        }
        
        public bool HasValueChanged()
        {
            // Flipping the value twice returns it to the start, which again reports no change.
            return startValue != Value;
        }
    }
}
