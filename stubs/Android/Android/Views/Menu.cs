// Stand-in for Mono.Android's menus (Android.Views.IMenu, IMenuItem): items kept in a list.
using System;
using System.Collections.Generic;
using Android.Runtime;

namespace Android.Views
{
    [Register("android/view/Menu", "", "Android.Views.IMenuInvoker")]
    public partial interface IMenu : IJavaObject
    {
        IMenuItem Add(int groupId, int itemId, int order, string title);

        IMenuItem FindItem(int id);

        int Size();
    }

    [Register("android/view/MenuItem", "", "Android.Views.IMenuItemInvoker")]
    public partial interface IMenuItem : IJavaObject
    {
        int ItemId { get; }

        string TitleFormatted { get; }

        IMenuItem SetVisible(bool visible);
    }

    public partial class Menu : Java.Lang.Object, IMenu
    {
        readonly List<MenuItem> items = new List<MenuItem>();

        public IMenuItem Add(int groupId, int itemId, int order, string title)
        {
            // The groupId and order are dropped, so items stay in the order they were added;
            // Android sorts menu items by their order value.
            var item = new MenuItem(itemId, title);
            items.Add(item);
            return item;
        }

        public IMenuItem FindItem(int id) => items.Find(i => i.ItemId == id);

        public int Size() => items.Count;
    }

    public partial class MenuItem : Java.Lang.Object, IMenuItem
    {
        public MenuItem(int itemId, string title)
        {
            ItemId = itemId;
            TitleFormatted = title;
        }

        public int ItemId { get; }
        public string TitleFormatted { get; }
        public bool IsVisible { get; private set; } = true;

        public IMenuItem SetVisible(bool visible)
        {
            IsVisible = visible;
            return this;
        }
    }
}
