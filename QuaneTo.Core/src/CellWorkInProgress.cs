namespace QuaneTo.Core
{
    /// <summary>
    /// Switch of a calendar event that may be answered as work in progress; the event transaction
    /// and the event itself carry the choice.
    /// </summary>
    public class CellWorkInProgress : BaseMvxNotifyPropertyChanged, IValueChangeTracker
    {
        private readonly bool startValue;
        private bool val;

        public bool Value
        {
            get => val;
            set => SetProperty(ref val, value);
        }

        public CellWorkInProgress(bool defValue)
        {
            Value = defValue;
            startValue = Value;
        }

        public bool HasValueChanged()
        {
            return startValue != Value;
        }
    }
}
