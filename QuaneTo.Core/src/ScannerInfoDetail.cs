using System;
using System.Globalization;
using QuaneTo.DataAccess;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using Newtonsoft.Json;

namespace QuaneTo.Core
{
    /// <summary>
    /// One field of a premium scanner label: the GS1 application identifier (Id, e.g. "00"), its
    /// name (Key, e.g. "SSCC") and the scanned or typed value. A value that arrives checks the
    /// best-before rule; a count typed lower than the scanned one reports the difference as a
    /// quick issue. The category objects are not part of the JSON copy the screens make.
    /// </summary>
    public class ScannerInfoDetail : BaseMvxNotifyPropertyChanged
    {
        private static IMvxMessenger messenger;
        private static IMvxMessenger Messenger => messenger ?? (messenger = Mvx.Resolve<IMvxMessenger>());

        /// <summary>
        /// GS1 application identifier of the best-before date.
        /// </summary>
        private const string BestBeforeDateAI = "15";

        private string value;

        public string Id { get; set; }

        public string Key { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }

        public bool IsRequired { get; set; }

        public long? CategoryId { get; set; }

        /// <summary>
        /// True when the value was read from a GS1 barcode rather than typed or taken from order data.
        /// </summary>
        public bool IsGS1 { get; set; }

        [JsonIgnore]
        public Category Item { get; set; }

        [JsonIgnore]
        public Config BestBeforeDateConfig { get; set; }

        public string Value
        {
            get => value;
            set
            {
                var previous = this.value;
                SetProperty(ref this.value, value);
                if (previous != value)
                {
                    CheckBestBeforeDate();
                    CheckQuickIssue(previous);
                }
            }
        }

        private MvxCommand removeCommand;
        /// <summary>
        /// Empties the field and tells the scanner to forget the code it came from.
        /// </summary>
        [JsonIgnore]
        public MvxCommand RemoveCommand => removeCommand ?? (removeCommand = new MvxCommand(() =>
        {
            Messenger.Publish(new UpdateScannedCodesListMessage(this));
            Value = null;
        }));

        public ScannerInfoDetail()
        {
        }

        public ScannerInfoDetail(string id, string key, string value, bool isRequired, long? categoryId = null, Category item = null,
            Config bestBeforeDateConfig = null, string title = null, string description = null, bool isGS1 = false)
        {
            Id = id;
            Key = key;
            IsRequired = isRequired;
            CategoryId = categoryId;
            Item = item;
            BestBeforeDateConfig = bestBeforeDateConfig;
            Title = title ?? key;
            Description = description ?? item?.CategoryDescription;
            IsGS1 = isGS1;
            Value = value;
        }

        /// <summary>
        /// A best-before date (YYMMDD) that fails the configured rule, e.g. "earlier than 30 days
        /// from now", raises BestBeforeDateExpiredMessage with the configured message.
        /// </summary>
        private void CheckBestBeforeDate()
        {
            var config = BestBeforeDateConfig ?? Item?.BestBeforeDate;
            if (config == null || Id != BestBeforeDateAI || string.IsNullOrEmpty(value))
            {
                return;
            }

            var rule = config.GetValue<BestBeforeDateValue>();
            int days;
            DateTime date;
            if (rule != null && int.TryParse(rule.Value, out days)
                && DateTime.TryParseExact(value, "yyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out date)
                && Config.Compare(date.Ticks, rule.Operator, DateTime.Now.AddDays(days).Ticks))
            {
                Messenger.Publish(new BestBeforeDateExpiredMessage(this, rule.Message));
            }
        }

        /// <summary>
        /// With a related issue configured for the field, typing 14 where 20 was scanned reports
        /// "6" as the quantity of the issue.
        /// </summary>
        private void CheckQuickIssue(string previous)
        {
            int before, now;
            if (Item?.RelatedIssue != null && int.TryParse(previous, out before) && int.TryParse(value, out now) && now < before)
            {
                Messenger.Publish(new QuickIssueMessage(this, (before - now).ToString()));
            }
        }

        public override string ToString()
        {
            return $"{Key}: {Value}";
        }
    }
}
