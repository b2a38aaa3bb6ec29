namespace QuaneTo.Droid.Utils
{
    /// <summary>
    /// How a view model asks to be presented; a request carries the action's number as the key of
    /// its presentation values, e.g. "1" with "True" to open a menu's detail screen.
    /// </summary>
    public enum PresentationAttributeAction
    {
        Modal,
        SetMenuDetails
    }
}
