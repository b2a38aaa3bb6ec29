namespace QuaneTo.DataAccess
{
    /// <summary>
    /// Language of trade item properties, sent by name.
    /// </summary>
    public enum LanguageCode
    {
        en
    }
}
