/*
 * Holds a menu entry's name, its icon and the Action to run when the entry is chosen; all three
 * are fixed at construction.
 */
using MvvmCross.Core.ViewModels;

using System;

namespace QuaneTo.Core
{
    public class CellMenu : MvxNavigatingObject
    {
        public string Name { get; private set; }
        public string Icon { get; private set; }
        public Action Action { get; private set; }

        public CellMenu(string name, string icon, Action action)
        {
            Name = name;
            Icon = icon;
            Action = action;
        }
    }
}
