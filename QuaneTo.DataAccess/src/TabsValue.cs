/*
 * Wraps a list of Tabs under the Tabs property name.
 */
using System.Collections.Generic;

namespace QuaneTo.DataAccess
{
    public class TabsValue
    {
        public List<Tabs> Tabs { get; set; }
    }
}
