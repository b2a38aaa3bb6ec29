/*
 * Extends Location with a list of ControlFacade entries, each with its own progress counters.
 */
using System.Collections.Generic;

namespace QuaneTo.DataAccess
{
    public class LocationFacade : Location
    {
        public List<ControlFacade> Controls { get; set; }
    }
}
