/*
 * Extends Location with a list of ObjectFacade entries, each carrying progress counters.
 */
using System.Collections.Generic;

namespace QuaneTo.DataAccess
{
    public class LocationObjectFacade : Location
    {
        public List<ObjectFacade> Objects { get; set; }
    }
}
