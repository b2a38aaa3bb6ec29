namespace QuaneTo.DataAccess
{
    /// <summary>
    /// One environment's service address: Url is the base the paths are appended to (ending in
    /// "/"), Key the application key sent with each request. The identity and sensor receiver
    /// bases keep the hosts the services have everywhere but on the local stand-in.
    /// </summary>
    public class Api
    {
        public ApiType Type { get; set; }

        public string Url { get; set; }

        public string Key { get; set; }

        public string IdentityUrl { get; set; } = "https://identity.example/";

        public string SensorReceiverUrl { get; set; } = "https://sensors-dev.example/";

        public override string ToString()
        {
            return Type.ToString();
        }
    }
}
