/*
 * Holds a list of category cells and reports, for the whole group, whether any of them was edited.
 * Its selection command lets a view open or close a tapped cell. Items can be of any type: only
 * those that implement IExpanded react to the command, and only those that implement
 * IValueChangeTracker count toward HasValueChanged.
 */
using System.Collections.Generic;
using System.Linq;
using Galnolio.MvvmCross.TranslatePlugin;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;

namespace QuaneTo.Core
{
    public class CellCategories:BaseMvxNotifyPropertyChanged, IValueChangeTracker
    {
        #region Dependencies
        public ITranslatePlugin Translate { get; set; }
        #endregion

        public List<object> Categories { get; set; }

        public CellCategories() 
        {
            Categories = new List<object>();
            Translate = Mvx.Resolve<ITranslatePlugin>();
        }

        private MvxCommand<object> selectionCommand;

        public MvxCommand<object> SelectionCommand
        {
            get
            {
                // The command is created on first access and the same instance is returned
                // afterwards, so every binding shares one command.
                if (selectionCommand == null)
                {
                    selectionCommand = new MvxCommand<object>(OnSelectionChanged);
                }

                return selectionCommand;
            }
        }

        /// <summary>
        /// Raises when selection changes
        /// </summary>
        private void OnSelectionChanged(object item)
        {
            // Items that do not implement IExpanded are ignored. For an expandable category, each
            // tap flips Expanded, so a second tap on the same cell closes it again.
            var expanded = item as IExpanded;

            if (expanded != null)
                expanded.Expanded = !expanded.Expanded;
        }

        public bool HasValueChanged()
        {
            // Returns true as soon as one tracking child reports a change. Non-tracking entries
            // count as unchanged, so an empty list returns false.
            return Categories.Any(x =>
            {
                var chart = x as IValueChangeTracker;
                return chart != null && chart.HasValueChanged();
            });
        }
    }
}
