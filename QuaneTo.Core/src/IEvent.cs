/*
 * Event members: run date, optional start time, time text, and flags for time visibility and
 * highlighting.
 */
using System;

namespace QuaneTo.Core
{
    public interface IEvent
    {
        DateTime DateRun { get; set; }
        DateTime? StartTime { get; set; }
        bool IsTimeVisible { get; set; }
        string Time { get; set; }
        bool IsHightlighted { get; set; }
    }
}
