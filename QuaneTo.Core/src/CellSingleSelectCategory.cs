/*
 * A single-choice category cell. It wraps each suggestion of a Category in a CellSugestion and
 * keeps one current selection, whose text is the cell's Value. Selecting a suggestion clears the
 * previous one's flag and re-evaluates Completed. Value has an empty setter, so the selection can
 * be changed only through the constructor default or SelectionCommand.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using QuaneTo.DataAccess;
using Galnolio.MvvmCross.TranslatePlugin;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;

namespace QuaneTo.Core
{
	public class CellSingleSelectCategory:CellBaseCategory,IExpanded, ICellCategoryComplete
	{
		#region Fields
		private CellSugestion selected;
		private ITranslatePlugin translate { get; set; }
		
		private INotificator notificator;
		
		private bool expanded;
		
		private bool isReadonly;
		
		private bool completed;
		
		#endregion

		public List<CellSugestion> Suggestions { get; set; }
		
		public string Title { get; set; }

		public string Description { get; set; }

		public override bool IsRequired { get; set; }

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
		
		public override bool IsReadonly { get => isReadonly; set => SetProperty(ref isReadonly, value); }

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

		#region Commands
		private MvxCommand<CellSugestion> selectionCommand;
		public MvxCommand<CellSugestion> SelectionCommand
		{
			get
			{
				if (selectionCommand == null)
				{
					selectionCommand = new MvxCommand<CellSugestion>(OnSelection);
				}

				return selectionCommand;
			}
		}
		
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

		public override Category Category { get; set; }

		public CellSingleSelectCategory(Category cat, string defVal)
		{
			Category = cat;
			IsRequired = cat.CategoryIsMandatory;
			Title = cat.CategoryName;
			Description = cat.CategoryDescription;
			notificator = Mvx.Resolve<INotificator>();
			translate = Mvx.Resolve<ITranslatePlugin>();
			if (cat.CategoryIsMandatory)
            {
                Expanded=true;
            }

			// Suggestions are wrapped once at construction. Later changes to cat.SuggestionList
			// are not reflected here.
			Suggestions = cat.SuggestionList.Select(x => new CellSugestion(x)).ToList();

			if (!string.IsNullOrEmpty(defVal))
			{
				// The default is matched against the suggestion text. If nothing matches, the cell
				// starts with no selection.
				selected = Suggestions.FirstOrDefault(x => x.Item.Text == defVal);
				if (selected != null)
					selected.Selected = true;
			}

			Completed = IsValid();

			startValue = Value;
		}

		#region Private methods

		/// <summary>
		/// The previous flag is cleared first, so only one suggestion shows as selected. Re-tapping
		/// the current one clears it and sets it again, so it stays selected.
		/// </summary>
		private void OnSelection(CellSugestion sug)
		{
			if (selected != null)
				selected.Selected = false;


			sug.Selected = true;
			selected = sug;

			Completed = IsValid();
		}

		#endregion

		public override bool IsValid()
		{
			// Valid when a required category has a selection, or when there are no suggestions to
			// choose from. Otherwise the result is the inverse of IsRequired. For example, a
			// required category with three options and nothing picked is invalid.
			if (IsRequired && !string.IsNullOrEmpty(Value) || (Suggestions == null || !Suggestions.Any()))
				return true;
			
			return !IsRequired;
		}
		
		private void OnShowDescription()
		{
			if (!string.IsNullOrEmpty(Description))
			{
				notificator.ShowAlert(Description, translate.GetText("Ok"), null);
			}
		}
		
		public override string Value
		{
			// Derived from the selection. Returns null when nothing is selected, and assignments
			// are ignored.
			get { return selected?.Item.Text; }
			set {}
		}
	}
}
