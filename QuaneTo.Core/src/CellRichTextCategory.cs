/*
 * A text category cell built from a Category. It copies the title, description, required flag and
 * length bounds, then keeps Completed in step with IsValid on every Value change. Mandatory
 * categories start expanded, and the expand state can be toggled through CellCategories' selection
 * command. The description can be shown in an alert.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using QuaneTo.DataAccess;
using Galnolio.MvvmCross.TranslatePlugin;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;

namespace QuaneTo.Core
{
    public class CellRichTextCategory:CellBaseCategory,IExpanded, IValidate, ICellCategoryComplete
	{
		#region Fields

		private int min;
        private int max;
        
        private INotificator notificator;
        
        private bool completed;

        private bool isReadonly;
        
        private string val;
        
        private bool expanded;
        
        #endregion

        public override Category Category { get; set; }
        
		public string Title { get; set; }

        public string Description { get; set; }

        public override bool IsRequired { get; set; }

        public int MinLength => min;

        public int MaxLength => max;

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

        public override bool IsReadonly
        {
            get
            {
                return isReadonly;
            }
            set
            {
                SetProperty(ref isReadonly, value);
            }
        }

        public override string Value
        {
            get
            {
                return val;
            }
            set
            {
                SetProperty(ref val, value);
                // Completed is recomputed from the full rule set on each edit, so the length
                // bounds and the required flag apply as the user types.
                Completed = IsValid();
            }
        }

        public bool Expanded
        {
            get
            {
                return expanded;
            }
            set
            {
                SetProperty(ref expanded, value);
            }
        }

        #region Dependencies
        public ITranslatePlugin Translate { get; set; }
        #endregion

        #region Commands
        
        private MvxCommand showDescriptionCommand;
		public MvxCommand ShowDescriptionCommand
		{
			get
			{
				if (showDescriptionCommand == null)
				{
					showDescriptionCommand = new MvxCommand(OnShowDescription);
				}

				return showDescriptionCommand;
			}
		}

        #endregion

        #region Constructor
        public CellRichTextCategory(Category cat, string defValue = null)
        {
            Category = cat;
            Title = cat.CategoryName;
            Description = cat.CategoryDescription;
            IsRequired = cat.CategoryIsMandatory;

            // Missing bounds default to 0 and 5000 characters.
            min = cat.MinSize ?? 0;
            max = cat.MaxSize ?? 5000;

            // Mandatory categories start open so the user sees them without tapping.
            if (cat.CategoryIsMandatory)
            {
                Expanded=true;
            }

            notificator = Mvx.Resolve<INotificator>();
            Translate = Mvx.Resolve<ITranslatePlugin>();

            // IsRequired and the bounds are assigned before Value, because the Value setter
            // validates immediately.
            Value = defValue;
            Completed = IsValid();
            // startValue is a base-class member. It is captured after the default is applied, so
            // preloaded text is the baseline.
            startValue = Value;
        }
        #endregion


        #region Methods

        /// <summary>
        /// Check if Value is valid
        /// </summary>
        /// <returns>Is Valid</returns>
        public override bool IsValid()
        {
            // Non-empty text must have a length within min..max inclusive, whether or not the
            // category is required. For example, with min 10, "abc" is invalid. Empty text fails
            // only when the category is required.
            if (!string.IsNullOrEmpty(Value))
            {
                if (Value.Length < min || Value.Length > max)
                    return false;
            }

            if (string.IsNullOrEmpty(Value) && IsRequired)
                return false;

            return true;
        }

        private void OnShowDescription()
        {
            // If there is no description, nothing is shown.
            if (!string.IsNullOrEmpty(Description))
            {
                notificator.ShowAlert(Description, Translate.GetText("Ok"), null);
            }
        }

        #endregion
    }
}
