using System;

namespace QuaneTo.DataAccess
{
    /// <summary>
    /// When the server last changed the data of one kind; null when it has no date.
    /// </summary>
    public class LastUpdateResponse
    {
        public DateTime? LastChangeDate { get; set; }
    }
}
