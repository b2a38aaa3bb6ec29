/*
 * Describes a collapsible settings section with a title, an icon and a list of content items of
 * any type. It starts collapsed, and each tap on SelectionCommand flips Expanded, which raises a
 * change notification so the view can show or hide Content.
 */
using System.Collections.Generic;

using MvvmCross.Core.ViewModels;

namespace QuaneTo.Core
{
    public class CellSettingsHeader : BaseMvxNotifyPropertyChanged
    {
        #region Fields
        private bool expanded = false;
        #endregion

        #region Properties
        public string Title { get; set; }
        public string Icon { get; set; }
        public bool Expanded
        {
            get { return expanded; }
            set { SetProperty(ref expanded, value); }
        }
        public List<object> Content { get; set; }
        #endregion

        public CellSettingsHeader(string title, string icon, List<object> content)
        {
            Title = title;
            Icon = icon;
            Content = content;
        }

        #region Commands
        MvxCommand selectionCommand;
        public MvxCommand SelectionCommand
        {
            get => selectionCommand ?? (selectionCommand = new MvxCommand(OnSelect));
        }
        #endregion

        void OnSelect()
        {
            Expanded = !Expanded;
        }
    }
}
