/*
 * Wraps a list of menu items under the MenuItems property name.
 */
using System.Collections.Generic;

namespace QuaneTo.DataAccess
{
    public class MenuItemsValue
    {
        public List<MenuItem> MenuItems { get; set; }
    }
}
