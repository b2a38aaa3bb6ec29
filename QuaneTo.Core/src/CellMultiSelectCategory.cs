using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using QuaneTo.DataAccess;
using MvvmCross.Core.ViewModels;
using Galnolio.MvvmCross.TranslatePlugin;
using MvvmCross.Localization;
using MvvmCross.Platform;

namespace QuaneTo.Core
{
	/// <summary>
	/// Multiple-choice field. Selected holds the chosen suggestions in the order they were picked,
	/// and Value reports the last one.
	/// </summary>
	public class CellMultiSelectCategory : CellBaseCategory, IExpanded, ICellCategoryComplete
    {
		#region Fields

		/// <summary>
		/// The notificator.
		/// </summary>
		INotificator notificator;
        /// <summary>
        /// Hash of the Selected contents taken at the end of construction. It is the baseline for
        /// HasValueChanged.
        /// </summary>
        int? selectedHashCode;

		private static ITranslatePlugin translate;
		public static ITranslatePlugin Translate
		{
			get
			{
				return translate = translate ?? Mvx.Resolve<ITranslatePlugin>();
			}
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the suggestions
		/// </summary>
		/// <value>The suggestions.</value>
		public List<CellSugestion> Suggestions { get; set; }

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

		private bool isSelected;

		/// <summary>
		/// Gets if any suggestion is selected
		/// </summary>
		/// <value><c>true</c> if is selected; otherwise, <c>false</c>.</value>
		public bool IsSelected
		{
			get { return isSelected; }
			set { SetProperty(ref isSelected, value); }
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

		/// <summary>
		/// Gets or sets the selected suggestions
		/// </summary>
		/// <value>The selected.</value>
		public ObservableCollection<CellSugestion> Selected { get; set; }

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
                var selected = this.Selected;
				// Returns the text of the most recently added selection, or null when nothing is
				// selected or Selected is null.
				return selected?.LastOrDefault()?.Item?.Text;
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

		private MvxCommand<CellSugestion> selectionCommand;
		/// <summary>
		/// Select item command
		/// </summary>
		/// <value>The selection command.</value>
		public MvxCommand<CellSugestion> SelectionCommand
		{
			get
			{
				return selectionCommand ?? (selectionCommand = new MvxCommand<CellSugestion>(OnSelection));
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
        /// Initializes a new instance of the <see cref="QuaneTo.Core.CellMultiSelectCategory"/> class.
        /// </summary>
        /// <param name="cat">Cat.</param>
        /// <param name="defVal">Def value.</param>
        public CellMultiSelectCategory(Category cat, string defVal)
		{
			this.Category = cat;
            this.IsRequired = cat.CategoryIsMandatory;
			this.Title = cat.CategoryName;
			this.Description = cat.CategoryDescription;
            notificator = Mvx.Resolve<INotificator>();

			if (cat.CategoryIsMandatory)
			{
				Expanded = true;
			}

			// Every suggestion is wrapped once here. Selection marks these same wrapper instances.
			this.Suggestions = cat.SuggestionList.Select(x => new CellSugestion(x)).ToList();

            // With an empty default, Selected stays null until the first selection.
            if (!string.IsNullOrEmpty(defVal))
            {
				Selected = new ObservableCollection<CellSugestion>();

				// The default value holds one suggestion text per line. A text matches only on
				// exact equality with a suggestion's Text, and lines with no match are skipped.
				var suggestionTexts = defVal.Split('\n').ToList();

				foreach (var defValElement in suggestionTexts)
				{
					var sugToSelect = Suggestions?.FirstOrDefault(x => x.Item.Text == defValElement);

					if (sugToSelect != null)
					{
						this.Selected.Add(sugToSelect);

						if (Selected != null && this.Selected.Count > 0)
						{
							this.Selected.LastOrDefault().Selected = true;
						}

						this.IsSelected = Selected != null && this.Selected.Count > 0;
					}
				}
            }
		 
			Completed = IsValid();
			// The hash is taken from the selected texts in order, so a null or empty Selected
			// gives the same baseline.
			selectedHashCode = GetSelectedContentHash();
		}

		#endregion

		#region Methods

		private void OnSelection(CellSugestion sug)
		{
			// Toggles by item Id: an already selected suggestion is removed and unmarked, and any
			// other is added and marked.
			var selected = Selected?.FirstOrDefault(x => x.Item.Id == sug.Item.Id);

			if (selected != null)
			{
				selected.Selected = false;
				Selected.Remove(selected);
			}
			else
			{
				if (Selected == null)
				{
					Selected = new ObservableCollection<CellSugestion>();
				}
				sug.Selected = true;
				Selected.Add(sug);
			}

			Completed = IsValid();
			IsSelected = Selected != null && Selected.Count > 0;
			// Raised explicitly so bindings on Selected refresh even when the collection instance
			// is unchanged.
			RaisePropertyChanged(() => Selected);
		}

		/// <summary>
		/// Determines whether this instance has value changed.
		/// </summary>
		/// <returns><c>true</c> if this instance has value changed; otherwise, <c>false</c>.</returns>
		public override bool HasValueChanged()
		{
			return selectedHashCode != GetSelectedContentHash();
		}

		private int? GetSelectedContentHash()
		{
			if (Selected == null || Selected.Count == 0)
			{
				return null;
			}

			return string.Join("\n", Selected.Select(x => x?.Item?.Text)).GetHashCode();
		}

		public void AddSelected(string defVal)
        {
			if (Selected == null)
			{
				Selected = new ObservableCollection<CellSugestion>();
			}

			// Matches by exact text, and a suggestion already in Selected is not added again.
			// Completed and IsSelected are left as they were.
			var added = Suggestions?.FirstOrDefault(x => x.Item.Text == defVal);

			if (added != null && !Selected.Contains(added))
			{
				Selected.Add(added);

				if (Selected != null && Selected.Count > 0)
				{
					Selected.LastOrDefault().Selected = true;
				}
			} 
        }

		/// <summary>
		/// Determines whether this instance is valid.
		/// </summary>
		/// <returns><c>true</c> if this instance is valid; otherwise, <c>false</c>.</returns>
		public override bool IsValid()
		{
			// && binds tighter than ||: the field is valid when it is required and has a value, or
			// when there are no suggestions at all. Otherwise it is valid only if optional.
			if (IsRequired && !string.IsNullOrEmpty(this.Value) || (Suggestions == null || !Suggestions.Any())) 
            {
				return true;
			}

			return !IsRequired;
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
