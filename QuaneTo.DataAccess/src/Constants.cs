using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace QuaneTo.DataAccess
{
    /// <summary>
    /// Service addresses per environment, the shared database lock and the GS1 tables.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// Taken around every database access of the repositories, one caller at a time; a
        /// semaphore, so it may be released on another thread after an await.
        /// </summary>
        public static Semaphore DbLock { get; } = new Semaphore(1, 1);

        private const string LocalUrl = "http://127.0.0.1:5080/";

        public static Dictionary<ApiType, Api> ApiList { get; } = new Dictionary<ApiType, Api>
        {
            { ApiType.Development, new Api { Type = ApiType.Development, Url = "https://api-dev.example/" } },
            { ApiType.PreProduction, new Api { Type = ApiType.PreProduction, Url = "https://api-preprod.example/" } },
            { ApiType.Production, new Api { Type = ApiType.Production, Url = "https://api.example/" } },
            { ApiType.Local, new Api { Type = ApiType.Local, Url = LocalUrl, Key = "local", IdentityUrl = LocalUrl, SensorReceiverUrl = LocalUrl } }
        };

        public static Dictionary<ApiType, Api> ApiFunctionsList { get; } = new Dictionary<ApiType, Api>
        {
            { ApiType.Development, new Api { Type = ApiType.Development, Url = "https://functions-dev.example/api/" } },
            { ApiType.PreProduction, new Api { Type = ApiType.PreProduction, Url = "https://functions-preprod.example/api/" } },
            { ApiType.Production, new Api { Type = ApiType.Production, Url = "https://functions.example/api/" } },
            { ApiType.Local, new Api { Type = ApiType.Local, Url = LocalUrl } }
        };

        public static Dictionary<ApiType, Api> ApiLoggerList { get; } = new Dictionary<ApiType, Api>
        {
            { ApiType.Production, new Api { Type = ApiType.Production, Url = "https://logger.example/" } },
            { ApiType.Local, new Api { Type = ApiType.Local, Url = LocalUrl } }
        };

        /// <summary>
        /// Url is the event hub connection string, Key the event hub name.
        /// </summary>
        public static Dictionary<ApiType, Api> EventHubsList { get; } = new Dictionary<ApiType, Api>
        {
            { ApiType.Development, new Api { Type = ApiType.Development, Url = "Endpoint=sb://sensors-dev.example/;EntityPath=sensors", Key = "sensors" } },
            { ApiType.PreProduction, new Api { Type = ApiType.PreProduction, Url = "Endpoint=sb://sensors-preprod.example/;EntityPath=sensors", Key = "sensors" } },
            { ApiType.Production, new Api { Type = ApiType.Production, Url = "Endpoint=sb://sensors.example/;EntityPath=sensors", Key = "sensors" } },
            { ApiType.Local, new Api { Type = ApiType.Local, Url = "Endpoint=" + LocalUrl + ";EntityPath=sensors", Key = "sensors" } }
        };

        /// <summary>
        /// Transactions sent per request; halved after a failed send and set back to 50.
        /// </summary>
        public static int CurrentTransactionLimit { get; set; } = 50;

        /// <summary>
        /// The main view model's Init parameter whose value tells it was opened from the login.
        /// </summary>
        public static string MainViewParametersKey { get; } = "RequestType";

        public static string MainViewParametersValue { get; } = "FromLogin";

        public static string MediaFolder { get; set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Media");

        /// <summary>
        /// Category dimensions that look up trade items while they are typed.
        /// </summary>
        public static List<string> TradeItemDimNames { get; } = new List<string>
        {
            "GTIN",
            "ExternalTradeItemNo",
            "TradeItemName",
            "Supplier",
            "PackagingLevel"
        };

        /// <summary>
        /// Scanner template dimensions that carry settings and never become label fields.
        /// </summary>
        public static List<string> IgnoredDimNames { get; } = new List<string>
        {
            "IsContinuousScanningEnabled",
            "PurchaseOrderCategory",
            "ContainerNOCategory",
            "NewLabelState"
        };

        /// <summary>
        /// GS1 application identifiers by the dimension names the scanner uses.
        /// </summary>
        public static Dictionary<string, string> AINamesToAIs { get; } = new Dictionary<string, string>
        {
            { "SSCC", "00" },
            { "GTIN", "01" },
            { "ContentGTIN", "02" },
            { "BatchLotNumber", "10" },
            { "ProductionDate", "11" },
            { "PackagingDate", "13" },
            { "BestBeforeDate", "15" },
            { "SellByDate", "16" },
            { "ExpirationDate", "17" },
            { "SerialNumber", "21" },
            { "NoOfRPacks", "30" },
            { "NumberOfUnitsContained", "37" }
        };

        public static Dictionary<string, string> AIsToAIsNames { get; } = Invert(AINamesToAIs);

        private static Dictionary<string, string> Invert(Dictionary<string, string> table)
        {
            var result = new Dictionary<string, string>();
            foreach (var pair in table)
            {
                result.Add(pair.Value, pair.Key);
            }
            return result;
        }
    }
}
