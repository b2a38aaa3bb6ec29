using System;
using System.Globalization;
using QuaneTo.DataAccess;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using Galnolio.MvvmCross.TranslatePlugin;
using MvvmCross.Localization;

namespace QuaneTo.Core
{
    /// <summary>
    /// Cell date time category.
    /// </summary>
    public class CellDateTimeCategory : CellBaseCategory, IExpanded, IValidate, ICellCategoryComplete
    {
        #region Fields

        /// <summary>
        /// Resolved once in the constructor and used only by the description alert.
        /// </summary>
        private INotificator notificator;
        ITranslatePlugin translate { get; set; }
        #endregion

        #region Properties

        /// <summary>
        /// Gets the Category
        /// </summary>
        /// <value>The category.</value>
        public override Category Category { get; set; }

        /// <summary>
        /// Gets the title
        /// </summary>
        /// <value>The title.</value>
        public string Title { get; set; }

        /// <summary>
        /// Gets the description
        /// </summary>
        /// <value>The description.</value>
        public string Description { get; set; }

        /// <summary>
        /// Gets if value is required
        /// </summary>
        /// <value>The is required.</value>
        public override bool IsRequired { get; set; }

        /// <summary>
        /// Derived state, recomputed on every Value write so bindings see validity change together
        /// with the value.
        /// </summary>
        private bool completed;

        /// <summary>
        /// Gets or sets if category is completed
        /// </summary>
        /// <value><c>true</c> if completed; otherwise, <c>false</c>.</value>
        public bool Completed
        {
            get { return completed; }
            set { SetProperty(ref completed, value); }
        }

        private string val;

        /// <summary>
        /// Gets or sets the value
        /// </summary>
        /// <value>The value.</value>
        public override string Value
        {
            get { return val; }
            set
            {
                SetProperty(ref val, value);
                // Runs after the backing field is stored, so IsValid reads the new value.
                Completed = IsValid();
            }
        }

        private bool isReadonly;

        /// <summary>
        /// Gets if value is read only 
        /// </summary>
        /// <value><c>true</c> if this instance is readonly; otherwise, <c>false</c>.</value>
        public override bool IsReadonly
        {
            get { return isReadonly; }
            set { SetProperty(ref isReadonly, value); }
        }

        private DateTime dateTime;

        /// <summary>
        /// Gets or sets the date time
        /// </summary>
        /// <value>The date time.</value>
        public DateTime DateTime
        {
            get { return dateTime; }
            set
            {
                SetProperty(ref dateTime, value);
                // Value always uses the invariant "yyyy-MM-dd HH:mm:ss" pattern with a 24-hour
                // clock, independent of the device culture; nine past five in the afternoon
                // becomes "17:09:00".
                Value = dateTime.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            }
        }

        private DateTime date;

        /// <summary>
        /// Gets or sets the date
        /// </summary>
        /// <value>The date.</value>
        public DateTime Date
        {
            get { return date; }
            set
            {
                SetProperty(ref date, value);
                // The display text uses the current culture's separators but a fixed
                // day.month.year order.
                DateText = date.ToString("dd.MM.yyyy");
                // Keeps the time parts of the current DateTime and replaces only the date parts,
                // so Date and Time can be edited independently.
                DateTime = new DateTime(date.Year, date.Month, date.Day, dateTime.Hour, dateTime.Minute, dateTime.Second, DateTimeKind.Local);
            }
        }

        private string dateText;

        /// <summary>
        /// Gets or sets the date text
        /// </summary>
        /// <value>The date text.</value>
        public string DateText
        {
            get { return dateText; }
            set { SetProperty(ref dateText, value); }
        }

        private DateTime time;

        /// <summary>
        /// Gets or sets the time
        /// </summary>
        /// <value>The time.</value>
        public DateTime Time
        {
            get { return time; }
            set
            {
                SetProperty(ref time, value);
                // The hour is not padded and the minute is padded to two digits, so 9 hours and 5
                // minutes shows "9:05".
                TimeText = string.Format("{0}:{1}", time.Hour, time.Minute < 10 ? string.Format("0{0}", time.Minute) : time.Minute.ToString());
                // Keeps the date parts of the current DateTime and replaces only the time parts,
                // mirroring the Date setter.
                DateTime = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, time.Hour, time.Minute, time.Second, DateTimeKind.Local);
            }
        }

        private string timeText;

        /// <summary>
        /// Gets or sets the time text
        /// </summary>
        /// <value>The time text.</value>
        public string TimeText
        {
            get { return timeText; }
            set { SetProperty(ref timeText, value); }
        }

        private bool expanded;

        /// <summary>
        /// Sets/Gets if is expanded
        /// </summary>
        /// <value><c>true</c> if expanded; otherwise, <c>false</c>.</value>
        public bool Expanded
        {
            get { return expanded; }
            set { SetProperty(ref expanded, value); }
        }

        private MvxCommand showDescriptionCommand;
        /// <summary>
        /// Show description command
        /// </summary>
        /// <value>The show description command.</value>
        public MvxCommand ShowDescriptionCommand
        {
            get
            {
                return showDescriptionCommand ?? (showDescriptionCommand = new MvxCommand(OnShowDescription));
            }
        }

        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="QuaneTo.Core.CellDateTimeCategory"/> class.
        /// </summary>
        /// <param name="cat">Cat.</param>
        /// <param name="defValue">Def value.</param>
        public CellDateTimeCategory(Category cat, string defValue = null)
        {
            Category = cat;
            Title = cat.CategoryName;
            Description = cat.CategoryDescription;
            IsRequired = cat.CategoryIsMandatory;
            notificator = Mvx.Resolve<INotificator>();
            translate = Mvx.Resolve<ITranslatePlugin>();

            // Date must be set before Time. While dateTime is still default, the Date setter
            // produces midnight on the chosen day, and the Time setter then fills in the clock
            // parts.
            if (string.IsNullOrEmpty(defValue))
            {
                Date = DateTime.Now;
                Time = DateTime.Now;
            }
            else
            {
                DateTime dateCast;
                // "HH" is the 24-hour specifier, so these patterns accept hour values 00 to 23.
                var dateFormats = new[] { "dd.MM.yyyy HH.mm.ss", "dd.MM.yyyy HH:mm:ss", "dd.MM.yyyy HH.mm", "dd.MM.yyyy HH:mm" };
                // Day.month.year strings are left to the exact formats below; every other string
                // goes to the culture-aware parse.
                if (!DateTime.TryParseExact(defValue, dateFormats, CultureInfo.CurrentCulture, DateTimeStyles.AssumeLocal, out dateCast)
                    && DateTime.TryParse(defValue, CultureInfo.CurrentCulture, DateTimeStyles.AssumeLocal, out dateCast))
                {
                    Date = dateCast;
                    Time = dateCast;
                }
                else
                {
                    if (DateTime.TryParseExact(defValue, dateFormats, CultureInfo.CurrentCulture, DateTimeStyles.AssumeLocal, out dateCast))
                    {
                        Date = dateCast;
                        Time = dateCast;
                    }
                    else
                    {
                        // Input that cannot be parsed is dropped silently, and the cell falls back
                        // to the current moment.
                        Date = DateTime.Now;
                        Time = DateTime.Now;
                    }
                }
            }

            if (cat.CategoryIsMandatory)
            {
                Expanded = true;
            }

            Completed = IsValid();
            // The baseline for change detection is taken last, after every setter has run, so the
            // initial value does not count as a change.
            startValue = Value;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Determines whether this instance is valid.
        /// </summary>
        /// <returns><c>true</c> if this instance is valid; otherwise, <c>false</c>.</returns>
        public override bool IsValid()
        {
            if (string.IsNullOrEmpty(Value) && IsRequired)
            {
                return false;
            }

            return true;
        }

        private void OnShowDescription()
        {
            if (!string.IsNullOrEmpty(Description))
            {
                notificator.ShowAlert(Description,
                                        translate.GetText("Ok"));
            }
        }
        #endregion
    }
}
