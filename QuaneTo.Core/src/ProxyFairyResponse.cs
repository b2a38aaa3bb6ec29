/*
 * A plain name and value pair with settable properties and no behavior.
 */
namespace QuaneTo.Core
{
    public class ProxyFairyResponse
    {
        public string Name { get; set; }
        public string Value { get; set; }

        public ProxyFairyResponse()
        {
        }
    }
}
