namespace QuaneTo.DataAccess
{
    /// <summary>
    /// Kind of a saved contact filter; the upper-case names are the filter screen's names for
    /// the same values.
    /// </summary>
    public enum ContactFilterEnum
    {
        Name,
        Group,
        Site,
        NAME = Name,
        GROUP = Group,
        SITE = Site
    }
}
