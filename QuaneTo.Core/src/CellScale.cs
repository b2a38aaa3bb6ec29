/*
 * An integer scale cell. It exposes a maximum, a translated caption built from the current value,
 * and a flag saying whether the value moved from its starting point.
 */
using Galnolio.MvvmCross.TranslatePlugin;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;

namespace QuaneTo.Core
{
    public class CellScale:BaseMvxNotifyPropertyChanged, IValueChangeTracker
    {
        private int val;
        private readonly int startValue;

        public int MaxValue { get; set; }

        public int Value
        {
            get
            {
                return val;
            }
            set
            {
                SetProperty(ref val, value);
                // YourChoice is derived from the value, so its binding is refreshed on every set.
                RaisePropertyChanged(() => YourChoice);
            }
        }

        /// <summary>
        /// The current value is passed as an argument to the "YourChoice" translation.
        /// </summary>
        public string YourChoice => Translate.GetText("YourChoice", val);

        #region Dependencies
        public ITranslatePlugin Translate { get; set; }
        #endregion

        public CellScale(int max, int def = 0)
        {
            Value = def;
            MaxValue = max;
            Translate = Mvx.Resolve<ITranslatePlugin>();

            // Taken after the default is applied, so only user changes count.
            startValue = Value;
        }

        public bool HasValueChanged()
        {
            return Value != startValue;
        }
    }
}
