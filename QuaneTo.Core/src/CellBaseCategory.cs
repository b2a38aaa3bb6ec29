/*
 * Defines cell models for editable categories: an abstract base that reports whether a value
 * differs from the one recorded after setup, and a checkbox cell that turns a passed or default
 * string into a checked state. The checkbox constructor sets IsChecked, which writes Value as
 * "True" or "False". Only then does it copy Value into startValue, so later edits are measured
 * against that snapshot.
 */
using Galnolio.MvvmCross.TranslatePlugin;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;

namespace QuaneTo.Core
{
    public abstract class CellBaseCategory : BaseMvxNotifyPropertyChanged, ICellCategory, IValidate, IValueChangeTracker
    {
        /// <summary>
        /// Snapshot of Value that a subclass takes after initialization. HasValueChanged compares
        /// against it, so it must be assigned once the starting value is in place.
        /// </summary>
        protected string startValue;

        public abstract string Value { get; set; }

        public abstract bool IsValid();
        public abstract QuaneTo.DataAccess.Category Category { get; set; }
        public abstract bool IsRequired { get; set; }
        public abstract bool IsReadonly { get; set; }

        /// <summary>
        /// Проверяет, изменилось ли ЧТО-ТО в категории, а не условно True, если после инициализации значение не поменялось
        /// </summary>
        public virtual bool HasValueChanged()
        {
            // Null and empty count as equal: startValue null with Value "" gives false because
            // both are empty, while startValue "False" with Value "True" gives true.
            return startValue != Value && (!string.IsNullOrEmpty(startValue) || !string.IsNullOrEmpty(Value));
        }
    }

    public class CellCheckBoxCategory : CellBaseCategory, IExpanded, ICellCategoryComplete
    {
        INotificator notificator;

        private ITranslatePlugin translate { get; set; }

        bool isChecked;
        bool completed;
        bool isReadonly;
        bool expanded;

        public bool IsChecked
        {
            get => isChecked;
            set
            {
                SetProperty<bool>(ref isChecked, value);
                // Keeps the string Value in step with the flag as "True" or "False". Value itself
                // raises no change notification.
                Value = IsChecked.ToString();
            }
        }
        public string Title { get; set; }
        public string Description { get; set; }
        public override bool IsRequired { get; set; }

        public bool Completed { get => completed; set => SetProperty<bool>(ref completed, value); }
        public override bool IsReadonly { get => isReadonly; set => SetProperty<bool>(ref isReadonly, value); }
        public bool Expanded { get => expanded; set => SetProperty<bool>(ref expanded, value); }
        public override QuaneTo.DataAccess.Category Category { get; set; }
        public override string Value { get; set; }

        MvxCommand showDescriptionCommand;
        public MvxCommand ShowDescriptionCommand =>
            showDescriptionCommand ?? (showDescriptionCommand = new MvxCommand(OnShowDescription));

        public CellCheckBoxCategory(QuaneTo.DataAccess.Category cat, string defVal)
        {
            Category = cat;
            IsRequired = cat.CategoryIsMandatory;
            Description = cat.CategoryDescription;
            // The passed value wins over the category default. "1" and "0" map directly and other
            // text goes through bool.TryParse, so "true" in any case checks the box, while
            // unparsable text such as "yes" leaves it unchecked.
            bool start = false;
            //Берем из переданого значения
            if (!string.IsNullOrEmpty(defVal))
            {
                if (defVal == "1")
                {
                    start = true;
                }
                else if (defVal == "0")
                {
                    start = false;
                }
                else
                {
                    bool.TryParse(defVal, out start);
                }
            }//Если передали null или пустоту, то берем значение из категории
            else if (!string.IsNullOrEmpty(cat.DefaultValue))
            {
                if (cat.DefaultValue == "1")
                {
                    start = true;
                }
                else if (cat.DefaultValue == "0")
                {
                    start = false;
                }
                else
                {
                    bool.TryParse(cat.DefaultValue, out start);
                }
            }

            IsChecked = start;
            Title = cat.CategoryName;
            if (cat.CategoryIsMandatory)
            {
                Expanded = true;
            }

            notificator = Mvx.Resolve<INotificator>();
            translate = Mvx.Resolve<ITranslatePlugin>();
            // A checkbox always has a value, so it is marked complete at once and IsValid always
            // returns true.
            Completed = true;

            // Taken last, so the snapshot holds the "True" or "False" string that IsChecked wrote
            // above.
            startValue = Value;
        }
        public override bool IsValid() => true;


        void OnShowDescription()
        {
            if (!string.IsNullOrEmpty(Description))
            {
                // Shows the description in an alert with the translated "Ok" text. Nothing happens
                // when there is no description.
                notificator.ShowAlert(Description, translate.GetText("Ok"), null);
            }
        }
    }
}
