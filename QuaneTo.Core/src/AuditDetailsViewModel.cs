/*
 * A view model for one audit's item list, which runs in one of three modes that Init picks before
 * OnCreate: Details (counting is editable, with scanning and saving), Overview (a read-only review
 * that sends the report) or any other value (read-only). OnCreate reads the user, the organization
 * and the warehouse and, in Details, subscribes to quantity-change messages; it then calls
 * LoadData, which takes the audit from the shared State object, marks its items and loads the
 * comments. The scanner and comment screens also exchange data through State, and OnResume merges
 * what they hand back. isAuditItemsUpdated records counts not yet sent, and SendAudit or OnSave
 * push them through GenerateAuditReport.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using QuaneTo.DataAccess;
using Galnolio.MvvmCross.Core;
using MvvmCross.Plugins.Messenger;

namespace QuaneTo.Core
{
  public class AuditDetailsViewModel : ProjectBaseViewModel
  {
    /// <summary>
    /// Nearly every method branches on this mode, so it must be set by Init before OnCreate or
    /// LoadData run.
    /// </summary>
    private AuditDetailsTypeEnum auditDetailsType;
    private IAuditRepository auditRepository;
    private AuditModel audit;
    /// <summary>
    /// Stays 0 when GetOrganization returns null, and 0 is then passed to the warehouse lookup and
    /// every repository call.
    /// </summary>
    private int organizationId;
    private Warehouse warehouse;
    /// <summary>
    /// Stays 0 when the setting is empty, and TryParse also writes 0 when parsing fails.
    /// </summary>
    private long userId;
    public AuditModel Audit
    {
      get { return audit; }
      set { SetProperty(ref audit, value); }
    }

    private string createAndSendAuditText;
    public string CreateAndSendAuditText
    {
      get { return createAndSendAuditText; }
      set { SetProperty(ref createAndSendAuditText, value); }
    }

    /// <summary>
    /// Set by quantity messages, scans and resume reloads. It is cleared before a send and set
    /// again when the send throws, so a failed send can be retried.
    /// </summary>
    private bool isAuditItemsUpdated;

    private bool isSearch;
    public bool IsSearch
    {
      get { return isSearch; }
      set { SetProperty(ref isSearch, value); }
    }

    private bool isSearchOpen;
    public bool IsSearchOpen
    {
      get { return isSearchOpen; }
      set { SetProperty(ref isSearchOpen, value); }
    }

    private bool showAbnormalities;
    public bool ShowAbnormalities
    {
      get { return showAbnormalities; }
      set { SetProperty(ref showAbnormalities, value); }
    }

    private bool isCreateAndSendAuditEnabled;
    public bool IsCreateAndSendAuditEnabled
    {
      get { return isCreateAndSendAuditEnabled; }
      set { SetProperty(ref isCreateAndSendAuditEnabled, value); }
    }

    private bool isScanner;
    public bool IsScanner
    {
      get { return isScanner; }
      set { SetProperty(ref isScanner, value); }
    }

    private bool isSave;
    public bool IsSave
    {
      get { return isSave; }
      set { SetProperty(ref isSave, value); }
    }

    private Galnolio.MvvmCross.Core.ITimer searchTimer;
    /// <summary>
    /// Set when the comment screen opens, so that OnResume fetches the comments again exactly once.
    /// </summary>
    private bool needsToReloadComments;

    private bool hasComments;
    public bool HasComments
    {
      get { return hasComments; }
      set { SetProperty(ref hasComments, value); }
    }

    private int commentsNumber;
    public int CommentsNumber
    {
      get { return commentsNumber; }
      set { SetProperty(ref commentsNumber, value); }
    }

    private string searchText;
    public string SearchText
    {
      get { return searchText; }
      set
      {
        var force = false;
        // Filtering runs at once on a jump of more than one character and waits for the timer
        // otherwise. For example, null to "ab" (length 2) or "abc" to "abcde" (difference 2)
        // forces it, while "ab" to "abc" or empty to "a" restarts the timer.
        if (((string.IsNullOrEmpty(searchText) && !string.IsNullOrEmpty(value)) && value.Length > 1) || (searchText != null && value != null && Math.Abs(value.Length - searchText.Length) > 1))
        {
          force = true;
        }

        SetProperty(ref searchText, value);
        // The timer is stopped in both branches, so steady typing filters only after a pause of
        // one full interval.
        searchTimer.Stop();

        if (force)
        {
          // In forced cases value is non-null, so searchText is non-null here and the filter runs
          // even though force is false.
          SearchTimerAction(false);
        }
        else
        {
          searchTimer.Start();
        }
      }
    }

    public AuditDetailsViewModel(IAuditRepository auditRepository, Galnolio.MvvmCross.Core.ITimer searchTimer)
    : base(false)
    {
      this.auditRepository = auditRepository;
      this.searchTimer = searchTimer;
      this.searchTimer.Interval = 1000;
      // A timer tick filters with force false, so nothing is filtered while searchText is null.
      this.searchTimer.OnTick = () =>
      {
        SearchTimerAction();
      };
    }

    /// <summary>
    /// Static, so all instances share it: a new Details screen removes the previous subscription
    /// before adding its own, and only the latest Details instance receives quantity changes.
    /// </summary>
    private static MvxSubscriptionToken changeStockQTYMessageToken = null;

    /// <summary>
    /// The ShowViewModel calls in this class pass auditDetailsType by name to reach this method.
    /// </summary>
    public void Init(AuditDetailsTypeEnum auditDetailsType)
    {
      this.auditDetailsType = auditDetailsType;

      IsSearch = true;
      switch (auditDetailsType)
      {
        case AuditDetailsTypeEnum.Details:
          this.IsSave = true;
          this.IsScanner = true;
          this.ShowAbnormalities = false;
          CreateAndSendAuditText = Translate.GetText("CreateReport");
          this.IsCreateAndSendAuditEnabled = true;
          break;
        case AuditDetailsTypeEnum.Overview:
          this.IsSave = false;
          this.IsScanner = false;
          this.ShowAbnormalities = true;
          CreateAndSendAuditText = Translate.GetText("SendReport");
          this.IsCreateAndSendAuditEnabled = true;
          break;
        // Any other mode leaves CreateAndSendAuditText unset and disables the button.
        default:
          this.IsSave = false;
          this.IsScanner = false;
          this.ShowAbnormalities = true;
          this.IsCreateAndSendAuditEnabled = false;
          break;
      }
    }

    /// <summary>
    /// This is async void, so callers do not wait for it; LoadData starts only after the
    /// organization lookup completes, which means organizationId is set first.
    /// </summary>
    public override async void OnCreate()
    {
      base.OnCreate();

      var userIdString = settingsRepository.GetSettingsValue(SettingsKeys.USER_ID.ToString());
      if (!string.IsNullOrEmpty(userIdString))
      {
        long.TryParse(userIdString, out userId);
      }

      var org = await organizationRepository.GetOrganization();

      if (org != null)
      {
        organizationId = (int)org.OrganisationId;
      }

      warehouse = dataRepository.GetWarehouse(organizationId);

      if (auditDetailsType == AuditDetailsTypeEnum.Details)
      {
        // Unsubscribing first keeps a reopened Details screen from leaving an earlier handler
        // attached.
        if (changeStockQTYMessageToken != null && this.Messenger.HasSubscriptionsFor<ChangeInventoryQTYMessage>())
        {
          this.Messenger.Unsubscribe<ChangeInventoryQTYMessage>(changeStockQTYMessageToken);
        }

        changeStockQTYMessageToken = this.Messenger.Subscribe<ChangeInventoryQTYMessage>((message) =>
        {
          // The handler only forwards the message to OnChangeInventoryQTY through RunInAsync.
          RunInAsync(() =>
          {
            OnChangeInventoryQTY(message);
          });
        });
      }

      LoadData();
    }

    /// <summary>
    /// In Details, the action passed to the alert unblocks the audit on the server and clears
    /// BlockedForUser. It then flags the list for refresh and goes back, and it goes back even when
    /// unblocking fails, because navigation runs after the finally block.
    /// </summary>
    protected override void OnBack()
    {
      if (auditDetailsType == AuditDetailsTypeEnum.Details)
      {
        Notificator.ShowAlert(Translate.GetText("InventoryQuitWarning"), Translate.GetText("No"), Translate.GetText("Yes"), null, async () =>
        {
          try
          {
            ProgressView.Show();
            await auditRepository.UnblockAudit(organizationId, GetAppVersion(), Audit.Item.LIRID);
            Audit.Item.BlockedForUser = null;
          }
          catch (Exception ex)
          {
            ExceptionHandler(ex);
          }
          finally
          {
            ProgressView.Hide();
          }

          State.AuditListNeedsRefresh = true;
          base.OnBack();
        });
      }
      else if (auditDetailsType == AuditDetailsTypeEnum.Overview)
      {
        // OnCreateAndSendAudit hands the Details screen's own Audit instance to Overview, so on
        // the way back the item flags are reset for editing. Here a null or 0 count leaves
        // IsChecked false.
        foreach (var item in Audit.AuditItems)
        {
          item.IsEditable = true;
          item.IsChecked = item.InventoryQTY > 0;

          if (item.InventoryQTY != null && item.StockQTY != item.InventoryQTY)
          {
            item.HasAbnormalities = true;
          }
          else
          {
            item.HasAbnormalities = false;
          }
        }

        State.AuditListNeedsRefresh = true;
        base.OnBack();
      }
      else
      {
        base.OnBack();
      }
    }

    /// <summary>
    /// This is async void and is called from OnCreate and OnResume; Audit is reassigned from State
    /// before the first await.
    /// </summary>
    private async void LoadData()
    {
      try
      {
        ProgressView.Show();

        Audit = State.SelectedAudit;

        if (auditDetailsType == AuditDetailsTypeEnum.Details)
        {
          // The audit is blocked only when no user holds it, and the local BlockedForUser is set
          // only after the server call succeeds. If the call throws, item marking is skipped but
          // the progress view is still hidden.
          if (Audit.Item.BlockedForUser == null)
          {
            await auditRepository.BlockAuditForUser(organizationId, GetAppVersion(), Audit.Item.LIRID, userId);
            Audit.Item.BlockedForUser = userId;
          }

          foreach (var item in Audit.AuditItems)
          {
            // A count of 0 still counts as checked, because only null means not counted.
            item.IsChecked = item.InventoryQTY != null;
            item.IsEditable = true;

            // In Details, items not yet counted are never abnormal.
            if (item.InventoryQTY != null && item.StockQTY != item.InventoryQTY)
            {
              item.HasAbnormalities = true;
            }
            else
            {
              item.HasAbnormalities = false;
            }
          }

          Audit.Checked = Audit.AuditItems.Count(x => x.IsChecked);
        }
        else
        {
          // In read-only modes every item counts as checked and its count is compared as it
          // stands, so a missing count that differs from the stock is an abnormality.
          foreach (var item in Audit.AuditItems)
          {
            item.IsEditable = false;
            item.IsChecked = true;

            if (item.StockQTY != item.InventoryQTY)
            {
              item.HasAbnormalities = true;
            }
            else
            {
              item.HasAbnormalities = false;
            }
          }

          Audit.Abnormalities = Audit.AuditItems.Count(x => x.HasAbnormalities);
          // HasAbnormalities is only ever set to true here and is not reset to false.
          if (Audit.Abnormalities > 0)
          {
            Audit.HasAbnormalities = true;
          }
        }

        await LoadComments();
      }
      catch (Exception ex)
      {
        ExceptionHandler(ex);
      }
      finally
      {
        ProgressView.Hide();
      }
    }

    /// <summary>
    /// Comments are fetched by LIRID and copied both to the audit and to this view model's
    /// properties. Errors go to ExceptionHandler, so awaiting callers never see an exception.
    /// </summary>
    private async Task LoadComments()
    {
      try
      {
        var auditComments = auditRepository.GetComments(Audit.Item.LIRID);

        if (auditComments != null && auditComments.Any())
        {
          Audit.Comments = auditComments.Select(x => new AuditCommentModel(Translate, x)).ToList();
          Audit.HasComments = true;

          HasComments = true;
          CommentsNumber = auditComments.Count;
        }
        else
        {
          Audit.HasComments = false;

          HasComments = false;
          CommentsNumber = 0;
        }
      }
      catch (Exception ex)
      {
        ExceptionHandler(ex);
      }
    }

    /// <summary>
    /// In Details, pending changes are sent first. SendAudit sets the flag again when it fails, so
    /// checking it afterwards keeps the user on this screen instead of opening Overview with unsent
    /// counts.
    /// </summary>
    private async void OnCreateAndSendAudit()
    {
      if (auditDetailsType == AuditDetailsTypeEnum.Details)
      {
        if (isAuditItemsUpdated)
        {
          isAuditItemsUpdated = false;

          await this.SendAudit();
          if (isAuditItemsUpdated)
          {
            return;
          }
        }

        // The same instance is shared, not a clone, so Overview sees the current counts and its
        // OnBack edits affect this screen.
        State.SelectedAudit = Audit;
        ShowViewModel<AuditDetailsViewModel>(new { auditDetailsType = AuditDetailsTypeEnum.Overview });
      }
      else if (auditDetailsType == AuditDetailsTypeEnum.Overview)
      {
        await this.CloseAudit();

        State.AuditListNeedsRefresh = true;
        GalnolioShowViewModel<AuditViewModel>(null, true);
      }
    }

    /// <summary>
    /// Only items whose count differs from the last sent quantity go out. For example, a count of 5
    /// with an InventoryQuantity of 3 is sent, and InventoryQuantity then becomes 5, so the next
    /// send skips that item.
    /// </summary>
    private async Task SendAudit()
    {
      try
      {
        ProgressView.Show();
        isAuditItemsUpdated = false;

        var auditItems = Audit.AuditItems.Where(x => x.InventoryQTY != null && x.InventoryQTY != x.Item.InventoryQuantity).Select(x => new AuditItemRequest(x.Item.StatusIdentifier, x.InventoryQTY.Value, x.EventDateTime)).ToList();
        if (auditItems != null && auditItems.Any())
        {
          auditRepository.GenerateAuditReport(organizationId, Audit.Item.LIRID, auditItems);

          foreach (var auditItem in auditItems)
          {
            // The first item with the same StatusIdentifier receives the sent quantity.
            var item = Audit.AuditItems.FirstOrDefault(x => x.Item.StatusIdentifier == auditItem.StatusIdentifier);
            if (item != null)
            {
              item.Item.InventoryQuantity = auditItem.InventoryQTY;
            }
          }
        }
      }
      catch (Exception ex)
      {
        isAuditItemsUpdated = true;
        ExceptionHandler(ex);
      }
      finally
      {
        ProgressView.Hide();
      }
    }

    private async Task CloseAudit()
    {
      try
      {
        ProgressView.Show();

        // The form is "deviceID:ticks", so each close call gets a distinct id from the current UTC
        // tick count.
        var deviceId = string.Format("{0}:{1}", deviceInfo.ID, DateTime.UtcNow.Ticks);
        // The LIRILID of the first item is used, or 0 when the list is empty or null.
        var itemLirilId = Audit.AuditItems?.FirstOrDefault()?.Item.LIRILID;
        if (itemLirilId == null)
        {
          itemLirilId = 0;
        }

        auditRepository.CloseAudit(organizationId, Audit.Item.LIRID, deviceId, itemLirilId.Value);
      }
      catch (Exception ex)
      {
        ExceptionHandler(ex);
      }
      finally
      {
        ProgressView.Hide();
      }
    }

    /// <summary>
    /// Comments reload first, then audit items added on the scanner screen are taken over, and
    /// scanned counts are merged last.
    /// </summary>
    public override async void OnResume()
    {
      base.OnResume();

      if (needsToReloadComments)
      {
        needsToReloadComments = false;

        ProgressView.Show();
        await LoadComments();
        ProgressView.Hide();
      }

      // The scanner screen worked on a clone in State. If that clone holds more items, LoadData
      // switches Audit to it synchronously before its first await, so Update acts on the reloaded
      // audit.
      if (State.SelectedAudit != null && State.SelectedAudit.AuditItems != null && State.SelectedAudit.AuditItems.Count > Audit.AuditItems.Count)
      {
        isAuditItemsUpdated = true;
        LoadData();
        Audit.Update();
      }

      if (State.InventoryScannedItems != null && State.InventoryScannedItems.Any())
      {
        // The scan list is cloned and State is cleared before merging, so the same scans are
        // applied only once even if OnResume runs again.
        var scannedData = State.InventoryScannedItems.Clone();
        State.InventoryScannedItems = null;
        FillScannedData(scannedData);
      }
    }

    public override void OnDestroy()
    {
      base.OnDestroy();
      // The check mirrors the one in OnCreate, so only Details instances try to unsubscribe.
      if (auditDetailsType == AuditDetailsTypeEnum.Details && changeStockQTYMessageToken != null && this.Messenger.HasSubscriptionsFor<ChangeInventoryQTYMessage>())
      {
        this.Messenger.Unsubscribe<ChangeInventoryQTYMessage>(changeStockQTYMessageToken);
      }
    }

    private MvvmCross.Core.ViewModels.MvxCommand createAndSendAuditCommand;
    /// <summary>
    /// The command is created on first access and the same instance is returned afterwards; the
    /// commands below follow the same pattern.
    /// </summary>
    public MvvmCross.Core.ViewModels.MvxCommand CreateAndSendAuditCommand
    {
      get
      {
        if (createAndSendAuditCommand == null)
        {
          createAndSendAuditCommand = new MvvmCross.Core.ViewModels.MvxCommand(OnCreateAndSendAudit);
        }
        return createAndSendAuditCommand;
      }
    }

    private MvvmCross.Core.ViewModels.MvxCommand scanCommand;
    public MvvmCross.Core.ViewModels.MvxCommand ScanCommand
    {
      get
      {
        if (scanCommand == null)
        {
          scanCommand = new MvvmCross.Core.ViewModels.MvxCommand(OnScan);
        }
        return scanCommand;
      }
    }

    private MvvmCross.Core.ViewModels.MvxCommand saveCommand;
    public MvvmCross.Core.ViewModels.MvxCommand SaveCommand
    {
      get
      {
        if (saveCommand == null)
        {
          saveCommand = new MvvmCross.Core.ViewModels.MvxCommand(OnSave);
        }
        return saveCommand;
      }
    }

    private MvvmCross.Core.ViewModels.MvxCommand commentCommand;
    public MvvmCross.Core.ViewModels.MvxCommand CommentCommand
    {
      get
      {
        if (commentCommand == null)
        {
          commentCommand = new MvvmCross.Core.ViewModels.MvxCommand(OnComment);
        }
        return commentCommand;
      }
    }

    private void OnScan()
    {
      // A clone is passed, so scanner edits do not reach this screen until OnResume picks them up.
      State.SelectedAudit = Audit.Clone();
      GalnolioShowViewModel<AuditScannerViewModel>();
    }

    /// <summary>
    /// This method sends the same changed items as SendAudit but does not update
    /// Item.InventoryQuantity, and it leaves the screen on success. Without pending changes it just
    /// leaves.
    /// </summary>
    private async void OnSave()
    {
      if (isAuditItemsUpdated)
      {
        isAuditItemsUpdated = false;
        try
        {
          ProgressView.Show();

          var auditItems = Audit.AuditItems.Where(x => x.InventoryQTY != null && x.InventoryQTY != x.Item.InventoryQuantity).Select(x => new AuditItemRequest(x.Item.StatusIdentifier, x.InventoryQTY.Value, x.EventDateTime)).ToList();
          if (auditItems != null && auditItems.Any())
          {
            auditRepository.GenerateAuditReport(organizationId, Audit.Item.LIRID, auditItems);
          }

          State.AuditListNeedsRefresh = true;
          base.OnBack();
        }
        catch (Exception ex)
        {
          isAuditItemsUpdated = true;
          ExceptionHandler(ex);
          // On failure the screen stays open with the change flag set again, so saving again
          // sends the counts once more.
          Notificator.ShowAlert(Translate.GetText("InventorySaveConnectionError"));
        }
        finally
        {
          ProgressView.Hide();
        }
      }
      else
      {
        State.AuditListNeedsRefresh = true;
        base.OnBack();
      }
    }

    private async void OnChangeInventoryQTY(ChangeInventoryQTYMessage message)
    {
      try
      {
        ProgressView.Show();
        // Equal values are ignored, so isAuditItemsUpdated is only set by a real change. Clearing
        // a count to null unchecks the item, the timestamp uses local time, and Checked is
        // recounted.
        if (message.AuditItemModel.InventoryQTY != message.InventoryQTY)
        {
          isAuditItemsUpdated = true;
          message.AuditItemModel.InventoryQTY = message.InventoryQTY;
          message.AuditItemModel.IsChecked = message.AuditItemModel.InventoryQTY != null;
          message.AuditItemModel.EventDateTime = DateTime.Now;
          Audit.Checked = Audit.AuditItems.Count(x => x.IsChecked);
        }
      }
      catch (Exception ex)
      {
        ExceptionHandler(ex);
      }
      finally
      {
        ProgressView.Hide();
      }
    }

    /// <summary>
    /// The current audit is shared by reference, and only Details opens the comment screen in edit
    /// mode.
    /// </summary>
    private void OnComment()
    {
      State.SelectedAudit = Audit;
      needsToReloadComments = true;

      if (auditDetailsType == AuditDetailsTypeEnum.Details)
      {
        ShowViewModel<AuditListCommentViewModel>(new { isEditModeActive = true });
      }
      else
      {
        ShowViewModel<AuditListCommentViewModel>();
      }
    }

    /// <summary>
    /// Items are matched by ItemId with leading zeros stripped on both sides, and failing that by a
    /// GTIN equal to the scanned GTINs joined with ", ". Scanned counts add to an existing count,
    /// so 3 plus a scan of 2 gives 5, and a null count becomes 2.
    /// </summary>
    private void FillScannedData(List<AuditScannerItem> scannedData)
    {
      if (scannedData != null && scannedData.Any())
      {
        isAuditItemsUpdated = true;
        foreach (var scannedItem in scannedData)
        {
          var item = Audit.AuditItems.FirstOrDefault(x => x.ItemId.ClearLeadingZeros() == scannedItem.TradeItemID.ClearLeadingZeros());
          if (item == null)
          {
            item = Audit.AuditItems.FirstOrDefault(x => x.GTIN == scannedItem.GTINs.ListToString(", "));
          }

          if (item != null)
          {
            if (scannedItem.EventDateTime != null)
            {
              // A scan without a time keeps the item's earlier EventDateTime.
              item.EventDateTime = scannedItem.EventDateTime;
            }

            if (item.InventoryQTY != null)
            {
              item.InventoryQTY = item.InventoryQTY + scannedItem.Count;
            }
            else
            {
              item.InventoryQTY = scannedItem.Count;
            }
          }
        }

        Audit.Checked = Audit.AuditItems.Count(x => x.IsChecked);
      }
    }

    /// <summary>
    /// The filter is a substring match on name, id or GTIN, using string.Contains, which is
    /// case-sensitive; an empty searchText matches every item, so all items become visible. Errors
    /// go to ExceptionHandler instead of reaching the setter or the timer.
    /// </summary>
    private void SearchTimerAction(bool force = false)
    {
      try
      {
        searchTimer.Stop();

        if (searchText != null || force)
        {
          foreach (var item in Audit.AuditItems)
          {
            item.IsVisible = item.ItemName.Contains(searchText) || item.ItemId.Contains(searchText) || item.GTIN.Contains(searchText);
          }

          // Update runs once after all visibility flags are set, not once per item.
          Audit.Update();
        }
      }
      catch (Exception ex)
      {
        ExceptionHandler(ex);
      }
    }
  }
}
