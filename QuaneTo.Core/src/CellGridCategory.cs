using System.Collections.Generic;
using QuaneTo.DataAccess;
using MvvmCross.Core.ViewModels;
using MvvmCross.Localization;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;

namespace QuaneTo.Core
{
	/// <summary>
    /// Grid category cell
    /// </summary> 
	public class CellGridCategory : CellBaseCategory, IExpanded, ICellCategoryComplete
	{
		#region Fields

		/// <summary>
		/// Static and resolved lazily on first access, so every grid cell shares one instance.
		/// </summary>
		private static Galnolio.MvvmCross.TranslatePlugin.ITranslatePlugin translate;
		public static Galnolio.MvvmCross.TranslatePlugin.ITranslatePlugin Translate
		{
			get
			{
				return translate = translate ?? Mvx.Resolve<Galnolio.MvvmCross.TranslatePlugin.ITranslatePlugin>();
			}
		}

		/// <summary>
		/// Shared across all grid cells and resolved on first use, so only the first call depends
		/// on the IoC container.
		/// </summary>
		private static IMvxMessenger messenger;
		private static IMvxMessenger Messenger
		{
			get
			{
				return messenger = messenger ?? Mvx.Resolve<IMvxMessenger>();
			}
		}

		/// <summary>
		/// The notificator.
		/// </summary>
		INotificator notificator;
		#endregion

		#region Properties

		/// <summary>
		/// Gets the category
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
		/// Gets if is required
		/// </summary>
		/// <value><c>true</c> if required; otherwise, <c>false</c>.</value>
		public override bool IsRequired { get; set; }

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

		/// <summary>
		/// Gets the value
		/// </summary>
		/// <value>The value.</value>
		public override string Value
		{
			get
			{
				// A grid cell stores no scalar value. Reads always return null and writes are
				// ignored.
				return null;
			}
			set { }
		}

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

		private bool isReadonly;
		/// <summary>
		/// Gets if value is read only
		/// </summary>
		/// <value><c>true</c> if readonly; otherwise, <c>false</c>.</value>
		public override bool IsReadonly
		{
			get { return isReadonly; }
			set { SetProperty(ref isReadonly, value); }
		}

		private List<GridSummaryItem> summary;

		public List<GridSummaryItem> Summary
		{
			get { return summary; }
			set { SetProperty(ref summary, value); }
		}

		private MvxCommand addNewItemCommand;
		/// <summary>
		/// Add new item command
		/// </summary>
		/// <value>The add new item command.</value>
		public MvxCommand AddNewItemCommand
		{
			get
			{
				return addNewItemCommand ?? (addNewItemCommand = new MvxCommand(OnAddNewItem));
			}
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

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="QuaneTo.Core.CellGridCategory"/> class.
		/// </summary>
		/// <param name="cat">Cat.</param>
		/// <param name="defVal">Def value.</param>
		public CellGridCategory(Category cat, string defVal)
		{
			this.Category = cat;
			this.IsRequired = cat.CategoryIsMandatory;
			// Mandatory grids start expanded. Optional ones start collapsed.
			this.Expanded = cat.CategoryIsMandatory;
			this.Title = cat.CategoryName;
			this.Description = cat.CategoryDescription;

			notificator = Mvx.Resolve<INotificator>();

			// Completion is decided only here, from whether any default value exists. Adding items
			// later does not change it in this class.
			if (!string.IsNullOrWhiteSpace(defVal))
			{
    			this.Completed = true;
            }
		}

		#endregion

		#region Methods

		private void OnAddNewItem()
        {
            // Adding is handled by whoever subscribes to this message. The cell passes itself so
            // the handler knows which grid to update.
            Messenger.Publish(new GridAddNewItemMessage(this));
        }

		/// <summary>
		/// Determines whether this instance has value changed.
		/// </summary>
		/// <returns><c>true</c> if this instance has value changed; otherwise, <c>false</c>.</returns>
		public override bool HasValueChanged()
		{
			// Always false, so a grid cell never reports an unsaved edit.
			return false;
		}

		/// <summary>
		/// Determines whether this instance is valid.
		/// </summary>
		/// <returns><c>true</c> if this instance is valid; otherwise, <c>false</c>.</returns>
		public override bool IsValid()
		{
			// A required grid is valid only once Completed is true. An optional grid is always
			// valid.
			if (this.IsRequired && this.Completed)
			{
				return true;
			}

			return !this.IsRequired;
		}

		private void OnShowDescription()
		{
            if (!string.IsNullOrEmpty(Description))
            {
                notificator.ShowAlert(Description,
                                        Translate.GetText("Ok"));
            }
		}
		#endregion
	}
}
