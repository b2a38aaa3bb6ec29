namespace QuaneTo.DataAccess
{
    /// <summary>
    /// User assigned to an activity.
    /// </summary>
    public class ActivityUser
    {
        public long UserID { get; set; }

        public string UserName { get; set; }
    }
}
