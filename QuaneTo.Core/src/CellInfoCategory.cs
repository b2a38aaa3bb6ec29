using System;
using HtmlAgilityPack;
using QuaneTo.DataAccess;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;
using Galnolio.MvvmCross.TranslatePlugin;
using MvvmCross.Localization;

namespace QuaneTo.Core
{
	/// <summary>
	/// Cell info category.
	/// </summary>
	public class CellInfoCategory : CellBaseCategory, IExpanded, IValidate, ICellCategoryComplete
    {
		#region Fields

		CategoryType type;

		private INotificator notificator;
		/// <summary>
		/// Set in the constructor. The description alert uses it for both the title and the button
		/// text.
		/// </summary>
		public ITranslatePlugin Translate { get; set; }
		private IScreenInformation screenInformation;

		private ISettingsRepository settingsRepository;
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
		/// Gets if value is required
		/// </summary>
		/// <value>The is required.</value>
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

		private bool isReadonly;

		/// <summary>
		/// Gets or sets if value is read only
		/// </summary>
		/// <value><c>true</c> if this instance is readonly; otherwise, <c>false</c>.</value>
		public override bool IsReadonly
		{
			get { return isReadonly; }
			set { SetProperty(ref isReadonly, value); }
		}

		private string val;
		/// <summary>
		/// Gets the value
		/// </summary>
		/// <value>The value.</value>
		public override string Value
		{
			get { return val; }
			set
			{
				SetProperty(ref val, value);
				Completed = IsValid();
			}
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
		/// Initializes a new instance of the <see cref="QuaneTo.Core.CellInfoCategory"/> class.
		/// </summary>
		/// <param name="cat">Cat.</param>
		public CellInfoCategory(Category cat, string defValue = null)
		{
			this.Category = cat;
			this.Title = cat.CategoryName;
			this.Description = cat.CategoryDescription;
			this.IsRequired = cat.CategoryIsMandatory;

			// Mandatory info blocks start expanded so their content is visible.
			if (IsRequired)
			{
				Expanded = true;
			}

			notificator = Mvx.Resolve<INotificator>();
			Translate = Mvx.Resolve<ITranslatePlugin>();
			screenInformation = Mvx.Resolve<IScreenInformation>();
			settingsRepository = Mvx.Resolve<ISettingsRepository>();

			var imgWidthSplit = int.Parse(settingsRepository.GetSettingsValue(nameof(SettingsKeys.ImgWidthSplit)));

			if (!string.IsNullOrEmpty(cat.DefaultValue))
			{
				var htmlDoc = new HtmlDocument();
				htmlDoc.LoadHtml(cat.DefaultValue);

                // Value is assigned later on the main thread, so right after construction Value
                // may still be null and Completed false until the posted action runs.
                InvokeOnMainThread(() => 
				{
					// Images in the HTML are resized to the current screen width before display.
					Value = htmlDoc.HtmlWithAdjustedImg(screenInformation.ScreenWidth);
                });
			}

			// Enum.Parse throws if the stored type name does not match a CategoryType member.
			type = (CategoryType)Enum.Parse(typeof(CategoryType), cat.CategoryType);
		}
		#endregion

		#region Methods
		/// <summary>
		/// Determines whether this instance has value changed.
		/// </summary>
		/// <returns><c>true</c> if this instance has value changed; otherwise, <c>false</c>.</returns>
		public override bool HasValueChanged()
		{
			// Always false. An info block is display-only and never counts as edited.
			return false;
		}

		/// <summary>
		/// Determines whether this instance is valid.
		/// </summary>
		/// <returns><c>true</c> if this instance is valid; otherwise, <c>false</c>.</returns>
		public override bool IsValid()
		{
			// A required block counts as valid only once its HTML has been assigned.
			if (this.IsRequired && !string.IsNullOrEmpty(this.Value))
			{
				return true;
			}

			return !this.IsRequired;
		}

		private void OnShowDescription()
		{
			if (!string.IsNullOrEmpty(this.Description))
			{
                // Unlike the other cells, this alert includes a translated title.
                notificator.ShowAlert(
				    Translate.GetText("DescriptionTitle"),
				    Description,
				    Translate.GetText("Ok"));
			}
		}
		#endregion
	}
}
