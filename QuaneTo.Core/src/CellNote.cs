/*
 * A free-text note cell that tracks its own completion: when required, it is complete only once
 * text is present. It also records its starting text so it can report later edits. Completed is
 * recomputed on every Value change.
 */
using System.Runtime.CompilerServices;
using Galnolio.MvvmCross.TranslatePlugin;
using MvvmCross.Platform;

namespace QuaneTo.Core
{
    public class CellNote : BaseMvxNotifyPropertyChanged, ICellCategoryComplete, IValueChangeTracker
    {
        #region Fields
		private readonly string startValue;
        private bool isRequired;

        private string val;

        private bool completed;
        #endregion
        #region Properties

        public string Tag { get; set; }
        public bool IsRequired
        {
            get { return isRequired; }
            set
            {
                SetProperty(ref isRequired, value);
            }
        }

        public string Value
        {
            get
            {
                return val;
            }
            set
            {
                SetProperty(ref val, value);
                CheckValidation();
            }
        }

        public string Label { get; set; }

        public bool Completed
        {
            get
            {
                return completed;
            }
            set
            {
                SetProperty(ref completed, value);
            }
        }
        #endregion

        #region Dependencies
        public ITranslatePlugin Translate { get; private set; }
        #endregion

        public int MaxChar { get; set; } = 5000;

        #region Constructor
        public CellNote(string label, bool required, string tag, string def = null)
        {
            Translate = Mvx.Resolve<ITranslatePlugin>();
            Label = label;
            // IsRequired is set before Value because the Value setter validates straight away.
            IsRequired = required;
            Value = def;
            Tag = tag;
            CheckValidation();
            // The baseline is taken after the default text is applied, so loading saved text does
            // not count as an edit.
            startValue = Value;
        }
        #endregion
		
		public bool HasValueChanged()
        {
            // null and "" are treated as equal. Starting from null, clearing back to "" reports no
            // change, while "a" reports one.
            return Value != startValue &&
                   (!string.IsNullOrEmpty(Value) || !string.IsNullOrEmpty(startValue));
        }

        private void CheckValidation()
        {
            // Not-required notes are always complete. Required notes are complete when the text is
            // non-empty.
            Completed = !string.IsNullOrEmpty(Value) || !IsRequired;
        }
    }
}
