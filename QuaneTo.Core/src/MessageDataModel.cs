/*
 * Holds the content of an incoming push message. ParseAndSetData pulls title, body and badge keys
 * into properties and keeps every other key in Data.
 */
using System;
using System.Collections.Generic;
using Galnolio.MvvmCross.Logger;

namespace QuaneTo.Core
{
    public class MessageDataModel : BaseMvxNotifyPropertyChanged
    {
        private const string TITLE_KEY = "title";
        private const string BODY_KEY = "body";
        private const string BADGE_KEY = "badge";

        public string Title { get; set; }
        public string Body { get; set; }
        public string Sound { get; set; }
        public int BadgeCount { get; set; }
        public IDictionary<string, string> Data { get; set; } = new Dictionary<string, string>();

        /// <summary>
        /// Keys are matched after ToLower, so "Title" and "TITLE" both set Title. Keys that don't
        /// match keep their original casing in Data. Data is replaced rather than merged. Title,
        /// Body and BadgeCount keep their old values when their key is absent, and Sound is never
        /// set here.
        /// </summary>
        public void ParseAndSetData(IDictionary<string, string> newData)
        {            
            var data = new Dictionary<string, string>();

            foreach (var keyValuePair in newData)
            {
                switch (keyValuePair.Key.ToLower())
                {
                    case TITLE_KEY:
                        Title = keyValuePair.Value;
                        break;
                    case BODY_KEY:
                        Body = keyValuePair.Value;
                        break;
                    case BADGE_KEY:
                        BadgeCount = GetBadgeCount(keyValuePair.Value);                        
                        break;
                    default:
                        data.Add(keyValuePair.Key, keyValuePair.Value);
                        break;
                }                
            }

            Data = data;
        }

        /// <summary>
        /// When the value isn't an integer, TryParse leaves the result at 0. A warning is logged
        /// and 0 becomes the badge count, so "abc" yields 0.
        /// </summary>
        private int GetBadgeCount(string messageCount)
        {
            int newMessageCount = 0;

            if (!int.TryParse(messageCount, out newMessageCount))
            {
                Logger.Instance.Warning($"Firebase Cloud Message. Badge value is not a number: {messageCount}.");
            }

            return newMessageCount;
        }
    }  
}
