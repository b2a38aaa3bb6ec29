/*
 * Media-type strings for the contentType argument of the web repository's Post and Put.
 */
namespace Galnolio.DataAccess
{
    public class ContentType
    {
        public const string Form = "application/x-www-form-urlencoded";
        public const string Json = "application/json";
        public const string Xml = "application/xml";
    }
}
