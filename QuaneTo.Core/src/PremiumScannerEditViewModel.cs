/*
 * Lets the user edit the detail entries of the scanner record held in State.ScannerInfoToEdit,
 * apart from any "GS1_128" entry, which is rebuilt from the edited entries when the user accepts.
 * The constructor splits that entry off and fills DetailsToEdit with cloned copies of the others.
 * It also subscribes to quick-issue and best-before messages, and OnSuspend releases those
 * subscriptions. Accepting prunes empty entries and writes the collection back to State. Going
 * back asks for confirmation and then discards the edits. A quick-issue message can build
 * State.QuickIssueElements and open a deviation question.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using QuaneTo.Core.Utils;
using QuaneTo.DataAccess;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
using Newtonsoft.Json;

namespace QuaneTo.Core
{
    /// <summary>
    /// Edit screen for the details of one scanned record; all input and output pass through the
    /// shared State object.
    /// </summary>
    public class PremiumScannerEditViewModel : ProjectBaseViewModel
    {
        #region Properties

        /// <summary>
        /// Static, so the token outlives one instance and a new instance can drop the previous
        /// instance's subscription before adding its own.
        /// </summary>
        private static MvxSubscriptionToken quickIssueMessageToken;
        private static MvxSubscriptionToken bestBeforeDateExpiredMessageToken;

        /// <summary>
        /// Copies of the non-GS1 details that the view edits; this collection replaces the record's
        /// details in OnAccept.
        /// </summary>
        public ObservableCollection<ScannerInfoDetail> DetailsToEdit { get; set; }

        /// <summary>
        /// The record's "GS1_128" entry, or null if it has none; it is kept out of the edit list
        /// and given a generated value on accept.
        /// </summary>
        private ScannerInfoDetail gs1;
        private readonly IDataRepository dataRepository;

        private MvxCommand acceptCommand;

        /// <summary>
        /// Created on first access and reused afterwards.
        /// </summary>
        public MvxCommand AcceptCommand
        {
            get
            {
                if (acceptCommand == null)
                {
                    acceptCommand = new MvxCommand(OnAccept);
                }
                return acceptCommand;
            }
        }

        #endregion

        #region Constructors

        public PremiumScannerEditViewModel(IDataRepository dataRepository) : base(false)
        {
            this.dataRepository = dataRepository;

            // FirstOrDefault takes the first matching entry if the key appears more than once.
            gs1 = State.ScannerInfoToEdit.ScannerInfoDetails.Where(item => item.Key == "GS1_128").FirstOrDefault();

            var scannerDetailsList = State.ScannerInfoToEdit.ScannerInfoDetails.Where(item => item.Key != "GS1_128").ToList();

            if (State.ScannerInfoToEdit != null)
            {
                // The view edits the clones, so the record keeps its original details until
                // OnAccept assigns the new collection.
                var localGs1 = CloneMethod.Clone(scannerDetailsList);
                // Each clone gets its Item back from the source entry at the same index, which
                // assumes the clone keeps the list's order and count.
                for (int i = 0; i < scannerDetailsList.Count; i++)
                {
                    localGs1[i].Item = scannerDetailsList[i].Item;
                }

                DetailsToEdit = new ObservableCollection<ScannerInfoDetail>(localGs1);
            }

            // Removes a subscription left by an earlier instance so that one message does not run
            // two handlers; the check is skipped if no subscriber of that message type remains.
            if (quickIssueMessageToken != null
                && Messenger.HasSubscriptionsFor<QuickIssueMessage>())
            {
                Messenger.Unsubscribe<QuickIssueMessage>(quickIssueMessageToken);
            }

            quickIssueMessageToken = Messenger.Subscribe<QuickIssueMessage>((message) =>
            {
                QuickDeviation(message);
            });

            if (bestBeforeDateExpiredMessageToken != null
                && Messenger.HasSubscriptionsFor<BestBeforeDateExpiredMessage>())
            {
                Messenger.Unsubscribe<BestBeforeDateExpiredMessage>(bestBeforeDateExpiredMessageToken);
            }

            // Best-before expiry is only reported with a one-button alert; the edits are not
            // changed.
            bestBeforeDateExpiredMessageToken = Messenger.Subscribe<BestBeforeDateExpiredMessage>((message) =>
            {
                Notificator.ShowAlert(message.ErrorMessage, Translate.GetText("Ok"), null);
            });
        }

        #endregion

        /// <summary>
        /// Unsubscribes both handlers when the screen is suspended, under the same conditions the
        /// constructor uses.
        /// </summary>
        public override void OnSuspend()
        {
            if (quickIssueMessageToken != null
                && Messenger.HasSubscriptionsFor<QuickIssueMessage>())
            {
                Messenger.Unsubscribe<QuickIssueMessage>(quickIssueMessageToken);
            }

            if (bestBeforeDateExpiredMessageToken != null
                && Messenger.HasSubscriptionsFor<BestBeforeDateExpiredMessage>())
            {
                Messenger.Unsubscribe<BestBeforeDateExpiredMessage>(bestBeforeDateExpiredMessageToken);
            }
            
            base.OnSuspend();
        }

        /// <summary>
        /// Back does not leave at once: it asks whether to clear, and only a Yes runs OnCancel,
        /// which leaves without writing anything to State.
        /// </summary>
        protected override void OnBack()
        {
            Notificator.ShowAlert(Translate.GetText("ClearOnBackAlert"),
            Translate.GetText("Yes"), Translate.GetText("No"), OnCancel);
        }

        /// <summary>
        /// Navigation back happens first, and the pruning and write-back below then update State
        /// for the previous screen.
        /// </summary>
        private void OnAccept()
        {
            base.OnBack();
            // Only values equal to string.Empty are handled, so null or whitespace values stay as
            // they are.
            for (int i = 0; i < DetailsToEdit.Count; i++)
            {
                if (DetailsToEdit[i].Value == string.Empty)
                {
                    // In undefined-keys mode every empty entry is dropped. Otherwise a required
                    // entry stays with its value set to null, and an optional one is dropped.
                    if (State.ScannerInfoToEdit.UndefinedKeysMode)
                    {
                        DetailsToEdit.RemoveAt(i);
                        // Steps back so the entry that moved into slot i is checked. For example,
                        // with values "A", "", "B", removing index 1 sets i to 0, and the loop
                        // then checks "B" at index 1.
                        i--;
                    }
                    else if (DetailsToEdit[i].IsRequired)
                    {
                        DetailsToEdit[i].Value = null;
                    }
                    else
                    {
                        DetailsToEdit.RemoveAt(i);
                        i--;
                    }
                }
            }

            if (gs1 != null)
            {
                // Generated from the pruned list before the GS1 entry is inserted, so the entry's
                // own old value does not feed the result.
                gs1.Value = GS1128Generator.Generate(DetailsToEdit.ToList());
                // Inserted at index 0, so the GS1 entry comes first in the saved details.
                DetailsToEdit.Insert(0, gs1);
            }
            // Replaces the record's detail collection with this observable collection rather than
            // copying into the old one.
            State.ScannerInfoToEdit.ScannerInfoDetails = DetailsToEdit;
        }

        private void OnCancel()
        {
            base.OnBack();
        }

        /// <summary>
        /// Reacts only when the message comes from a ScannerInfoDetail; all work waits until the
        /// user answers Yes to the alert showing the issue value.
        /// </summary>
        private void QuickDeviation(QuickIssueMessage message)
        {
            if (message.Sender is ScannerInfoDetail)
            {
                Notificator.ShowAlert(string.Format(Translate.GetText("QuickDeviationAlert"), message.IssueValue),
                Translate.GetText("Yes"), Translate.GetText("No"), async () =>
                {
                    try
                    {
                        var scannerDetail = message.Sender as ScannerInfoDetail;

                        // A new dictionary each time, so values from an earlier quick issue do not
                        // carry over.
                        State.QuickIssueElements = new Dictionary<string, string>();

                        // Ignored entries go in first, so on a key clash their value wins over an
                        // edited entry's value. An entry whose key equals the scanned item's
                        // DimName takes the message's issue value in place of its own value. An
                        // empty key is skipped, and a duplicate key is logged and skipped.
                        if (State.IgnoredScannerInfo != null && State.IgnoredScannerInfo.Any())
                        {
                            foreach (var ignoredScannerInfoDetail in State.IgnoredScannerInfo)
                            {
                                if (!string.IsNullOrEmpty(ignoredScannerInfoDetail.Key))
                                {
                                    if (ignoredScannerInfoDetail.Key == scannerDetail.Item.DimName)
                                    {
                                        if (State.QuickIssueElements.ContainsKey(ignoredScannerInfoDetail.Key))
                                        {
                                            string log = "RelatedIssue key already exist: " + ignoredScannerInfoDetail.Key;
                                            Logger.Instance.SendLog(log, null, LogType.Error);
                                            LoggerInstance.Error(log);
                                        }
                                        else
                                        {
                                            State.QuickIssueElements.Add(ignoredScannerInfoDetail.Key, message.IssueValue);
                                        }
                                    }
                                    else
                                    {
                                        if (State.QuickIssueElements.ContainsKey(ignoredScannerInfoDetail.Key))
                                        {
                                            string log = "RelatedIssue key already exist: " + ignoredScannerInfoDetail.Key;
                                            Logger.Instance.SendLog(log, null, LogType.Error);
                                            LoggerInstance.Error(log);
                                        }
                                        else
                                        {
                                            State.QuickIssueElements.Add(ignoredScannerInfoDetail.Key, ignoredScannerInfoDetail.Value);
                                        }
                                    }
                                }
                            }
                        }

                        // Same rules for the edited entries. For example, with an ignored entry
                        // Lot=L1, edit entries Qty=5 and Lot=L2, DimName Qty and issue value 3,
                        // the result is Lot=L1, Qty=3 and NoOfRPacks=3, and the second Lot is
                        // logged.
                        if (DetailsToEdit != null && DetailsToEdit.Any())
                        {
                            foreach (var scannerInfoDetail in DetailsToEdit)
                            {
                                if (!string.IsNullOrEmpty(scannerInfoDetail.Key))
                                {
                                    if (scannerInfoDetail.Key == scannerDetail.Item.DimName)
                                    {
                                        if (State.QuickIssueElements.ContainsKey(scannerInfoDetail.Key))
                                        {
                                            string log = "RelatedIssue key already exist: " + scannerInfoDetail.Key;
                                            Logger.Instance.SendLog(log, null, LogType.Error);
                                            LoggerInstance.Error(log);
                                        }
                                        else
                                        {
                                            // NoOfRPacks is added together with the scanned item's
                                            // own key, so a second DetailsToEdit entry whose key
                                            // matches the item's DimName is logged as a duplicate
                                            // and never reaches this Add. If a DetailsToEdit key
                                            // is itself "NoOfRPacks" and comes earlier, or an
                                            // ignored field uses it, that existing value is kept.
                                            State.QuickIssueElements.Add(scannerInfoDetail.Key, message.IssueValue);
                                            if (!State.QuickIssueElements.ContainsKey("NoOfRPacks"))
                                            {
                                                State.QuickIssueElements.Add("NoOfRPacks", message.IssueValue);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (State.QuickIssueElements.ContainsKey(scannerInfoDetail.Key))
                                        {
                                            string log = "RelatedIssue key already exist: " + scannerInfoDetail.Key;
                                            Logger.Instance.SendLog(log, null, LogType.Error);
                                            LoggerInstance.Error(log);
                                        }
                                        else
                                        {
                                            State.QuickIssueElements.Add(scannerInfoDetail.Key, scannerInfoDetail.Value);
                                        }
                                    }
                                }
                            }
                        }

                        // The related issue of the scanned item names the target question through
                        // To.LoqId. A missing target or missing question gives the same
                        // RelatedIssueMissing alert.
                        var relatedIssueValue = scannerDetail.Item.RelatedIssue.GetValue<RelatedIssueValue>();

                        if (relatedIssueValue != null && relatedIssueValue.To != null)
                        {
                            var question = await dataRepository.GetQuestion(relatedIssueValue.To.LoqId);
                            if (question != null)
                            {
                                // Opens the question without a save button and requires the full
                                // checklist; controlId and parentControlId both take the
                                // question's ControlId.
                                ShowViewModel<DeviationEventQuestionViewModel>(
                                    new
                                    {
                                        questionId = question.QuestionsID,
                                        controlId = question.ControlId,
                                        locationId = question.LocalizationId,
                                        objectId = question.ObjectId,
                                        parentControlId = question.ControlId,
                                        isSaveButtonVisible = false,
                                        fullChecklistDoneRequired = true
                                    });
                            }
                            else
                            {
                                Notificator.ShowAlert(Translate.GetText("RelatedIssueMissing"));
                            }
                        }
                        else
                        {
                            Notificator.ShowAlert(Translate.GetText("RelatedIssueMissing"));
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any failure while building the elements or loading the question shows
                        // the same alert and is then passed to ExceptionHandler.
                        Notificator.ShowAlert(Translate.GetText("RelatedIssueMissing"));
                        ExceptionHandler(ex);
                    }
                });
            }
        }
    }
}
