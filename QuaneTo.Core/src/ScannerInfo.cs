using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using QuaneTo.DataAccess;
using Galnolio.MvvmCross.TranslatePlugin;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;

namespace QuaneTo.Core
{
    /// <summary>
    /// One pallet label on the premium scanner: the fields of the label template, filled from
    /// scans, order data or the edit screen. When every required field has a value the label is
    /// complete and says so with ScannerDataCompletedMessage. In undefined-keys mode there is no
    /// template: every scanned field is kept and the screen decides when the label is complete.
    /// </summary>
    public class ScannerInfo : BaseMvxNotifyPropertyChanged
    {
        private static IMvxMessenger messenger;
        private static IMvxMessenger Messenger => messenger ?? (messenger = Mvx.Resolve<IMvxMessenger>());

        private readonly IRemove remover;
        private readonly Action onUpdateView;
        private ObservableCollection<ScannerInfoDetail> scannerInfoDetails;
        private bool isDataComplete;
        private bool isEnable;

        public ITranslatePlugin Translate { get; private set; }

        public bool UndefinedKeysMode { get; set; }

        public bool IsNewLabelEnabled { get; private set; }

        /// <summary>
        /// The new-label switch of the label; sent with the transaction as "RequirePalletLabel".
        /// </summary>
        public bool IsEnable
        {
            get => isEnable;
            set => SetProperty(ref isEnable, value);
        }

        public bool IsSent { get; set; }

        public PurchaseOrder PurchaseOrder { get; set; }

        public PurchaseOrder PurchaseOrderForReport { get; set; }

        public DespatchAdvice DespatchAdvice { get; set; }

        public bool IsDataComplete
        {
            get => isDataComplete;
            set => SetProperty(ref isDataComplete, value);
        }

        /// <summary>
        /// The edit screen hands back its edited copy here; the label then checks again whether
        /// it is complete.
        /// </summary>
        public ObservableCollection<ScannerInfoDetail> ScannerInfoDetails
        {
            get => scannerInfoDetails;
            set
            {
                SetProperty(ref scannerInfoDetails, value);
                CheckDataComplete();
                Messenger.Publish(new CountCompletedLabelsMessage(this));
                onUpdateView?.Invoke();
            }
        }

        private MvxCommand editCommand;
        public MvxCommand EditCommand => editCommand ?? (editCommand = new MvxCommand(() => Messenger.Publish(new EditLabelMessage(this))));

        private MvxCommand removeCommand;
        public MvxCommand RemoveCommand => removeCommand ?? (removeCommand = new MvxCommand(() => remover?.RemoveByItemCommand.Execute(this)));

        private MvxCommand finishCommand;
        public MvxCommand FinishCommand => finishCommand ?? (finishCommand = new MvxCommand(() => Messenger.Publish(new FinishPremiumScanningMessage(this))));

        public ScannerInfo(PremiumScannerViewModel viewModel, ITranslatePlugin translate, List<ScannerInfoDetail> details, bool newLabelIsChecked, bool isNewLabelEnabled, Action onUpdateView = null)
        {
            remover = viewModel;
            Translate = translate;
            this.onUpdateView = onUpdateView;
            IsNewLabelEnabled = isNewLabelEnabled;
            IsEnable = newLabelIsChecked;
            scannerInfoDetails = new ObservableCollection<ScannerInfoDetail>(details ?? new List<ScannerInfoDetail>());
        }

        /// <summary>
        /// Fills the label with scanned or looked-up fields. A field of the template takes the new
        /// value; a field the label does not have yet is added. With newLabel set (the label was
        /// already complete when the scan came), the fields go to a new label instead.
        /// </summary>
        public void AddScannerDetails(List<ScannerInfoDetail> details, Action onChanged = null, bool newLabel = false)
        {
            if (details == null || !details.Any())
            {
                return;
            }

            if (newLabel)
            {
                Messenger.Publish(new CreateNewLabelMessage(this, details));
                return;
            }

            foreach (var detail in details)
            {
                var existing = scannerInfoDetails.FirstOrDefault(x => x.Key == detail.Key);
                if (existing == null)
                {
                    scannerInfoDetails.Add(detail);
                    continue;
                }

                existing.IsGS1 = detail.IsGS1;
                existing.CategoryId = existing.CategoryId ?? detail.CategoryId;
                existing.Item = existing.Item ?? detail.Item;
                existing.Value = detail.Value;
            }

            RaisePropertyChanged(() => ScannerInfoDetails);
            onChanged?.Invoke();
            CheckDataComplete();
            onUpdateView?.Invoke();
        }

        /// <summary>
        /// Empties the label for the next scan: the template fields lose their values, fields
        /// without a template are dropped.
        /// </summary>
        public void ClearList()
        {
            if (UndefinedKeysMode)
            {
                scannerInfoDetails.Clear();
            }
            else
            {
                foreach (var detail in scannerInfoDetails)
                {
                    detail.Value = null;
                }
            }

            PurchaseOrder = null;
            DespatchAdvice = null;
            IsDataComplete = false;
            RaisePropertyChanged(() => ScannerInfoDetails);
            onUpdateView?.Invoke();
        }

        /// <summary>
        /// Announces the label once, when its last required field gets a value.
        /// </summary>
        private void CheckDataComplete()
        {
            if (UndefinedKeysMode || scannerInfoDetails == null)
            {
                return;
            }

            var required = scannerInfoDetails.Where(x => x.IsRequired).ToList();
            var complete = required.Any() && required.All(x => !string.IsNullOrEmpty(x.Value));
            if (complete && !IsDataComplete)
            {
                IsDataComplete = true;
                Messenger.Publish(new ScannerDataCompletedMessage(this));
            }
            else if (!complete)
            {
                IsDataComplete = false;
            }
        }
    }
}
