/*
 * Extends Control with a list of ObjectFacade entries, each carrying progress counters.
 */
using System.Collections.Generic;

namespace QuaneTo.DataAccess
{
    public class ControlObjectFacade : Control
    {
        public List<ObjectFacade> Objects { get; set; }
    }
}
