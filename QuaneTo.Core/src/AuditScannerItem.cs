/*
 * Bindable row for a scanned trade item whose quantity the user adjusts with increase and decrease
 * commands. The Count setter clamps values to the range 0 to 1000. The commands step it by one and
 * stamp EventDateTime with the local time only when a step actually happens. Deleting publishes a
 * message carrying this item through a static messenger shared by all instances, which the
 * constructor taking the translation plugin sets.
 */
using QuaneTo.DataAccess;
using Galnolio.MvvmCross.TranslatePlugin;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using System;
using System.Collections.Generic;

namespace QuaneTo.Core
{
    public class AuditScannerItem : BaseMvxNotifyPropertyChanged
    {
        [Newtonsoft.Json.JsonIgnore]
        public ITranslatePlugin Translate { get; private set; }

        public DateTime? EventDateTime { get; set; }

        private string name;
        public string Name
        {
            get { return name; }
            set { name = value; RaisePropertyChanged(() => Name); }
        }

        public string GTIN
        {
            // Joins the GTIN list with ", " and gives null when GTINs is null. It has no field of
            // its own, so the GTINs setter also raises its change.
            get { return GTINs?.ListToString(", "); }
        }

        private List<string> gtins;
        public List<string> GTINs
        {
            get { return gtins; }
            set
            {
                gtins = value;
                RaisePropertyChanged(() => GTINs);
                RaisePropertyChanged(() => GTIN);
            }
        }

        private string tradeItemID;
        public string TradeItemID
        {
            get { return tradeItemID; }
            set { tradeItemID = value; RaisePropertyChanged(() => TradeItemID); }
        }

        private int? stockQTY;
        public int? StockQTY
        {
            get { return stockQTY; }
            set { stockQTY = value; RaisePropertyChanged(() => StockQTY); }
        }

        private int count;
        public int Count
        {
            get { return count; }
            set
            {
                // Out-of-range values are clamped rather than rejected: 1500 stores 1000 and -3
                // stores 0. The change notification is raised even when the stored value ends up
                // the same.
                if (value >= MIN_COUNT_VALUE && value <= MAX_COUNT_VALUE)
                {
                    count = value;
                }
                else
                {
                    if (value > MAX_COUNT_VALUE)
                    {
                        count = MAX_COUNT_VALUE;
                    }
                    if (value < MIN_COUNT_VALUE)
                    {
                        count = MIN_COUNT_VALUE;
                    }
                }

                RaisePropertyChanged(() => Count);
            }
        }

        /// <summary>
        /// Starts true, so an item counts as valid until something sets it otherwise.
        /// </summary>
        private bool isItemValid = true;
        public bool IsItemValid
        {
            get { return isItemValid; }
            set { isItemValid = value; RaisePropertyChanged(() => IsItemValid); }
        }

        #region Commands

        private MvxCommand increaseCountCommand;
        public MvxCommand IncreaseCountCommand
        {
            get { return increaseCountCommand ?? (increaseCountCommand = new MvxCommand(OnIncreaseCount)); }
        }

        private MvxCommand decreaseCountCommand;
        public MvxCommand DecreaseCountCommand
        {
            get { return decreaseCountCommand ?? (decreaseCountCommand = new MvxCommand(OnDecreaseCount)); }
        }

        private MvxCommand deleteCommand;
        public MvxCommand DeleteCommand
        {
            get { return deleteCommand ?? (deleteCommand = new MvxCommand(OnDeleteCommand)); }
        }

        #endregion

        public AuditScannerItem()
        {
        }

        public AuditScannerItem(ITranslatePlugin translate)
        {
            Translate = translate;
            messenger = Mvx.Resolve<IMvxMessenger>();
        }

        [Newtonsoft.Json.JsonIgnore]
        private static IMvxMessenger messenger;

        public const int MIN_COUNT_VALUE = 0;
        private const int MAX_COUNT_VALUE = 1000;

        void OnIncreaseCount()
        {
            // At 1000 the press does nothing, and both Count and EventDateTime stay unchanged.
            if (count + 1 <= MAX_COUNT_VALUE)
            {
                Count++;
                EventDateTime = DateTime.Now;
            }
        }

        void OnDecreaseCount()
        {
            // At 0 the press does nothing, so this command never makes the count negative.
            if (count - 1 >= MIN_COUNT_VALUE)
            {
                Count--;
                EventDateTime = DateTime.Now;
            }
        }

        void OnDeleteCommand()
        {
            // Sends this item to whichever listener handles the removal; the item does not remove
            // itself.
            messenger.Publish(new DeleteInventoryScannedItemMessage(this));
        }
    }
}
