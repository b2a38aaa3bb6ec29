/*
 * Drives the stock jobs from the main menu: purchase orders, despatch advices, the premium
 * scanner, inventory audits with their counts and comments, and logging. OpenFromMenu signs in and
 * opens the menu entry by its icon, OpenWeeklyCount builds on it to open the seed's open audit,
 * and Enter fills dialog prompts. Results are checked after the queued transactions drain: through
 * repositories that read back from the server, through the app's local tables, or through the
 * server's store under its lock. Scanner tests hand in PremiumScannerResult lists directly instead
 * of camera captures.
 */
using System.Linq;
using Android.App;
using MvvmCross.Core.Views;
using MvvmCross.Platform;
using QuaneTo.Core;
using QuaneTo.DataAccess;
using Xunit;

namespace QuaneTo.Droid.Tests
{
    /// <summary>
    /// The stock jobs: purchase orders, despatch advices, the premium scanner and inventory audits,
    /// each reached from the main screen's menu as the person reaches it.
    /// </summary>
    [Collection("Mvx")]
    public class JobsStockTests : Device
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test starts from its own freshly
        /// seeded server.
        /// </summary>
        readonly Server server = new Server();

        public override void Dispose()
        {
            base.Dispose();
            server.Dispose();
        }

        /// <summary>The app's database on the device.</summary>
        SQLite.SQLiteConnection Database()
        {
            // Each call opens a new connection to the app's database file, and the caller must
            // dispose it.
            return new SQLite.SQLiteConnection(System.IO.Path.Combine(App.FilesDir.AbsolutePath, Core.App.DatabaseName));
        }

        /// <summary>The rows of a local table, as the app stored them on the device.</summary>
        int Queued<T>() where T : new()
        {
            // Used on transaction tables: zero rows means that everything queued has been sent.
            using (var connection = Database())
            {
                return connection.Table<T>().Count();
            }
        }

        /// <summary>Signs in, turns down the fingerprint offer and chooses the menu entry with that icon.</summary>
        T OpenFromMenu<T>(string icon) where T : class
        {
            var main = (MainViewModel)SignIn().ViewModel;
            Press("No");
            // The entries are matched by icon name rather than by the translated label, and the
            // menu is waited for because it arrives after sign-in.
            WaitFor(() => main.Menu?.Any(x => x.Icon == icon) == true);
            // Runs the entry's Action directly instead of clicking its row. Screen<T> then yields
            // the view model of the screen that opens.
            main.Menu.Single(x => x.Icon == icon).Action();
            return Screen<T>();
        }

        /// <summary>Types into the text field of the dialog on top, then presses that button.</summary>
        static void Enter(string text, string button)
        {
            // Only the first EditText in the dialog's view tree is filled before the button is
            // pressed.
            QuaneTo.Host.Program.Views(AndroidSystem.TopDialog.Window.DecorView).OfType<Android.Widget.EditText>().First().Text = text;
            Press(button);
        }

        /// <summary>Opens the open audit of the seed for counting.</summary>
        AuditDetailsViewModel OpenWeeklyCount()
        {
            var audits = OpenFromMenu<AuditViewModel>("inventory_icon_app");
            // The open list must hold exactly one audit, and that audit is opened.
            WaitFor(() => audits.AuditList.Any());
            audits.OnAuditSelectedCommand.Execute(audits.AuditList.Single());
            var details = Screen<AuditDetailsViewModel>();
            // A non-null BlockedForUser is taken as the sign that the audit's details have loaded.
            WaitFor(() => details.Audit?.Item.BlockedForUser != null);
            return details;
        }

        [Fact]
        public void PurchaseOrdersAreFoundByAnItemsGtin()
        {
            var orders = OpenFromMenu<PurchaseOrdersViewModel>("icon_purchase_order");
            // The seed has two orders. Searching the GTIN must leave only PO-1002.
            WaitFor(() => orders.PurchaseOrderList.Count == 2);

            orders.SearchText = "17038010000239";
            WaitFor(() => orders.PurchaseOrderList.Count == 1);

            Assert.Equal("PO-1002", Assert.Single(orders.PurchaseOrderList).Item.Purchaseorder);
        }

        [Fact]
        public void ConfirmingAnOrderFromItsRowReceivesItsOpenLinesAndSendsTheAnswer()
        {
            var orders = OpenFromMenu<PurchaseOrdersViewModel>("icon_purchase_order");
            WaitFor(() => orders.PurchaseOrderList.Count == 2);

            // Confirms PO-1002 from its row. Accepting all open lines must mark it done and drain
            // the queued transactions, leaving its received quantity at 6.
            TapRow(orders.PurchaseOrderList.Single(x => x.Item.Purchaseorder == "PO-1002"), Resource.Id.confirmButton);
            WaitFor(() => AndroidSystem.TopDialog?.Describe().Contains("Accept all open lines?") == true);
            Press("Yes");

            var purchaseOrders = Mvx.Resolve<IPurchaseOrderRepository>();
            WaitFor(() => purchaseOrders.GetPurchaseOrders("PO-1002").Single().DoneStatus == true);
            WaitFor(() => Mvx.Resolve<ITransactionRepository>().GetTransactionCount(false) == 0);
            Assert.Equal(6, purchaseOrders.GetPurchaseOrders("PO-1002").Single().QTYReceived);
            // The server's store is shared with the server's own threads, so it is read only under
            // its Sync lock.
            lock (server.Store.Sync)
            {
                // The answer reaches the server as a transaction for question 5012 with the answer
                // "true".
                Assert.Contains(server.Store.All("transactions"), t => QuaneToServer.Json.L(t["questions_id"]) == 5012 && (string)t["answer"] == "true");
            }
        }

        [Fact]
        public void TodayListsTheOrdersDueToday()
        {
            lock (server.Store.Sync)
            {
                // Moves PO-1002's delivery to tomorrow before the app downloads the orders, under
                // the store's lock, so that only PO-1001 stays due today.
                server.Store.All("purchaseOrders").Single(x => (string)x["Purchaseorder"] == "PO-1002")["PODeliveryDate"] = System.DateTime.Today.AddDays(1).ToString("yyyy-MM-ddTHH:mm:ss");
            }
            var orders = OpenFromMenu<PurchaseOrdersViewModel>("icon_purchase_order");
            WaitFor(() => orders.PurchaseOrderList.Count == 2);

            // The today filter is clicked on the UI thread.
            AndroidSystem.RunOnUiThread(() => AndroidSystem.TopActivity.FindViewById(Resource.Id.today_container).PerformClick());
            WaitFor(() => orders.PurchaseOrderList.Count == 1);

            Assert.Equal("PO-1001", Assert.Single(orders.PurchaseOrderList).Item.Purchaseorder);
        }

        [Fact]
        public void ConfirmingAShipmentMarksItsDespatchAdvicesReceivedOnTheServer()
        {
            var advices = OpenFromMenu<DespatchAdviceViewModel>("distribution_order");
            WaitFor(() => advices.DespatchAdviceList.Any());

            // The seed's single despatch advice is confirmed for all open lines. The wait holds
            // until each advice is done and no DespatchAdviceTransaction row is left.
            Assert.Single(advices.DespatchAdviceList).ConfirmCommand.Execute();
            WaitFor(() => AndroidSystem.TopDialog?.Describe().Contains("Accept all open lines?") == true);
            Press("Yes");
            var repository = Mvx.Resolve<IDespatchAdviceRepository>();
            WaitFor(() => repository.GetDespatchAdvice().All(x => x.DoneStatus == true) && Queued<DespatchAdviceTransaction>() == 0);

            // Keeps the current list so the wait can notice when the refresh replaces it. The
            // refresh asks first, so Yes is pressed.
            var shown = advices.DespatchAdviceList;
            advices.RefreshPurchaseOrdersCommand.Execute();
            WaitFor(() => AndroidSystem.TopDialog?.Describe().Contains("refresh master data") == true);
            Press("Yes");
            WaitFor(() => advices.DespatchAdviceList != shown);

            // Read back from the server: each line carries its new status and the server's update time.
            Assert.Equal(3, repository.GetDespatchAdvice().Count(x => x.Status == (int)DespatchAdviceStatus.Completed && x.UpdatedDate > System.DateTime.Now.AddHours(-12)));
        }

        [Fact]
        public void APalletLabelFromThePremiumScannerFindsItsOrder()
        {
            var main = (MainViewModel)SignIn().ViewModel;
            Press("No");
            // The organisation as a premium-scanner customer: the flag the organisation record carries.
            using (var connection = Database())
            {
                // Sets the flag in the local Organisation table after sign-in and before the
                // orders screen opens, so that screen offers the premium scanner.
                connection.Execute("UPDATE Organisation SET PremiumScanner = 1");
            }
            WaitFor(() => main.Menu?.Any(x => x.Icon == "icon_purchase_order") == true);
            main.Menu.Single(x => x.Icon == "icon_purchase_order").Action();
            var orders = Screen<PurchaseOrdersViewModel>();
            WaitFor(() => orders.PurchaseOrderList.Count == 2);

            orders.ScanCommand.Execute();
            var scanner = Screen<PremiumScannerViewModel>();
            // The camera's capture stands behind the scanner SDK's licence: the label is handed on as it would deliver it.
            var label = new PremiumScannerResult { Code = "(00)370380100000000028(01)17038010000239", IsGS1 = true, Data = new System.Collections.Generic.Dictionary<string, string> { { "00", "370380100000000028" }, { "01", "17038010000239" } } };
            // The label is passed as the scanner would report it: the full GS1 code and its parsed
            // data.
            scanner.AddBarcodeCommand.Execute(new System.Collections.Generic.List<PremiumScannerResult> { label });
            WaitFor(() => scanner.ScannerInfoList.Any());
            scanner.AcceptCommand.Execute();

            // Accepting returns to the same orders screen, and its list must narrow to PO-1002.
            Assert.Same(orders, Screen<PurchaseOrdersViewModel>());
            WaitFor(() => orders.PurchaseOrderList.Count == 1);
            Assert.Equal("PO-1002", Assert.Single(orders.PurchaseOrderList).Item.Purchaseorder);
        }

        [Fact]
        public void InventoryListsOpenAndFinishedAuditsOfTheWarehouse()
        {
            var audits = OpenFromMenu<AuditViewModel>("inventory_icon_app");
            WaitFor(() => audits.AuditList.Any());
            Assert.Equal("Weekly stock count", Assert.Single(audits.AuditList).Item.Name);

            // After the Finished filter is chosen, the wait watches the first item's name because
            // the list is replaced as the filter applies.
            audits.SelectFilterCommand.Execute(AuditListType.Finished);
            WaitFor(() => audits.AuditList.FirstOrDefault()?.Item.Name == "Monthly count");

            Assert.Equal("Monthly count", Assert.Single(audits.AuditList).Item.Name);

            // A refresh downloads the audits again and lists them from the first page.
            var shown = audits.AuditList;
            audits.RefreshAuditsCommand.Execute();
            WaitFor(() => audits.AuditList != shown && audits.AuditList.Any());
            // Finding "Monthly count" again after the refresh shows that the Finished filter is
            // kept across it.
            Assert.Equal("Monthly count", Assert.Single(audits.AuditList).Item.Name);
        }

        [Fact]
        public void ANewAuditOfTheChosenItemTypeIsCreatedOnTheServerAndOpensForCounting()
        {
            OpenFromMenu<AuditViewModel>("inventory_icon_app").AddNewAuditCommand.Execute();
            var creation = Screen<AuditCreationViewModel>();
            // The item-type section is waited for; the option "20 Frozen" is then chosen. Creating
            // prompts for a name, which Enter fills before pressing Create.
            WaitFor(() => creation.Content?.Any(x => x.AuditCreationItemType == AuditCreationItemTypeEnum.ItemType) == true);

            creation.Content.Single(x => x.AuditCreationItemType == AuditCreationItemTypeEnum.ItemType)
                .AuditCreationItemModels.Single(x => x.Value == "20 Frozen").SelectionCommand.Execute();
            creation.AddNewAuditCommand.Execute();
            Enter("Freezer count", "Create");

            var details = Screen<AuditDetailsViewModel>();
            WaitFor(() => details.Audit?.Item.BlockedForUser != null);
            Assert.Equal("Freezer count", details.Audit.Item.Name);
            // The new audit must have an id above 2, and its items must all be the one item of
            // that type.
            Assert.True(details.Audit.Item.LIRID > 2);
            Assert.Equal(new[] { "Vanilla ice cream" }, details.Audit.AuditItems.Select(x => x.ItemName).Distinct());
        }

        [Fact]
        public void ASupplierCheckedBeforeASearchHidesItIsSentWithTheNewAudit()
        {
            OpenFromMenu<AuditViewModel>("inventory_icon_app").AddNewAuditCommand.Execute();
            var creation = Screen<AuditCreationViewModel>();
            WaitFor(() => creation.Content?.Any(x => x.AuditCreationItemType == AuditCreationItemTypeEnum.ItemType) == true);

            // The supplier is checked first. The search then hides it, yet the new audit must
            // still hold only that supplier's item.
            creation.Content.Single(x => x.AuditCreationItemType == AuditCreationItemTypeEnum.Suppliers)
                .AuditCreationItemModels.Single(x => x.SupplierItem.SupplierName == "Acme Foods").SelectionCommand.Execute();
            creation.SearchText = "Nordic";
            creation.AddNewAuditCommand.Execute();
            Enter("Acme count", "Create");

            var details = Screen<AuditDetailsViewModel>();
            WaitFor(() => details.Audit?.Item.BlockedForUser != null);
            Assert.Equal(new[] { "Vanilla ice cream" }, details.Audit.AuditItems.Select(x => x.ItemName).Distinct());
        }

        [Fact]
        public void ACountedQuantityIsReportedAndTheAuditClosedOnTheServer()
        {
            // Counts 20 of "Milk 1L". The first send opens a second details screen, which is an
            // overview, and sending from there closes the audit. After the report queue drains,
            // the audits are fetched again, and audit 1 must be closed with one checked line and
            // one abnormality.
            var details = OpenWeeklyCount();

            var milk = details.Audit.AuditItems.Single(x => x.ItemName == "Milk 1L");
            milk.ChangeInventoryQTYCommand.Execute();
            Enter("20", "Accept");
            WaitFor(() => milk.InventoryQTY == 20);
            details.CreateAndSendAuditCommand.Execute();
            var overview = Screen<AuditDetailsViewModel>();
            // This must be a new instance, because the overview is a separate details screen.
            Assert.NotSame(details, overview);
            overview.CreateAndSendAuditCommand.Execute();

            Screen<AuditViewModel>();
            var repository = Mvx.Resolve<IAuditRepository>();
            WaitFor(() => repository.GetAuditReportTransactionsCount() == 0);

            // Read back from the server: closed, one line counted, and its count differs from the stock.
            repository.FetchAudits(10005, "test", 101).Wait();
            // The fetch has replaced the local audits with the server's, so these values are the
            // server's.
            var closed = repository.GetAudits(10005).Single(x => x.LIRID == 1);
            Assert.True(closed.IsClosed);
            Assert.Equal(1, closed.CheckedItems);
            Assert.Equal(1, closed.Abnormalities);
        }

        [Fact]
        public void ScannedItemsAreCountedInTheAudit()
        {
            var details = OpenWeeklyCount();
            details.ScanCommand.Execute();
            var scanner = Screen<AuditScannerViewModel>();

            // The camera's capture stands behind the scanner SDK's licence: the scan is handed on as it would deliver it.
            var cream = new PremiumScannerResult { Code = "0107038010000225", IsGS1 = true, Data = new System.Collections.Generic.Dictionary<string, string> { { "01", "07038010000225" } } };
            // The first batch holds only the cream, and it must appear in the scanner's list.
            scanner.AddBarcodeCommand.Execute(new System.Collections.Generic.List<PremiumScannerResult> { cream });
            WaitFor(() => scanner.InvetoryItems.Any());
            // A code already listed doesn't end the batch: the milk after it is still counted.
            var milk = new PremiumScannerResult { Code = "0107038010000218", IsGS1 = true, Data = new System.Collections.Generic.Dictionary<string, string> { { "01", "07038010000218" } } };
            // This second batch repeats the cream and adds the milk. The list must grow to two,
            // and the cream, scanned twice, must still end with a quantity of 1.
            scanner.AddBarcodeCommand.Execute(new System.Collections.Generic.List<PremiumScannerResult> { cream, milk });
            WaitFor(() => scanner.InvetoryItems.Count == 2);
            scanner.FinishScanningCommand.Execute();

            // Finishing returns to the same details screen, where the scanned quantities are
            // filled in once they arrive.
            Assert.Same(details, Screen<AuditDetailsViewModel>());
            WaitFor(() => details.Audit.AuditItems.Single(x => x.ItemName == "Cream 0.5L").InventoryQTY != null);
            Assert.Equal(1, details.Audit.AuditItems.Single(x => x.ItemName == "Cream 0.5L").InventoryQTY);
            Assert.Equal(1, details.Audit.AuditItems.Single(x => x.ItemName == "Milk 1L").InventoryQTY);
        }

        [Fact]
        public void ACommentOnAnAuditReachesTheServerWhenTheAuditIsLeft()
        {
            // Adds a comment from the audit's comment list. The list must then hold two comments,
            // the new one first. Leaving the audit, after a confirmation, must send the comment,
            // which the server then returns for audit 1 with user 1001.
            var details = OpenWeeklyCount();
            details.CommentCommand.Execute();
            var comments = Screen<AuditListCommentViewModel>();
            comments.AddNewCommentCommand.Execute();
            var adding = Screen<AuditAddCommentViewModel>();
            adding.Comment = "Freezer door was open";
            adding.AddCommentCommand.Execute();

            // Adding returns to the same comment list, not a new one.
            Assert.Same(comments, Screen<AuditListCommentViewModel>());
            WaitFor(() => comments.Comments.Count == 2);
            Assert.Equal("Freezer door was open", comments.Comments.First().Comment);
            comments.BackCommand.Execute();
            Assert.Same(details, Screen<AuditDetailsViewModel>());
            details.BackCommand.Execute();
            WaitFor(() => AndroidSystem.TopDialog?.Describe().Contains("Leave this inventory list?") == true);
            Press("Yes");

            Screen<AuditViewModel>();
            var repository = Mvx.Resolve<IAuditRepository>();
            WaitFor(() => repository.GetAuditCommentTransactionsCount() == 0);
            Assert.Contains(repository.FetchComments(10005, "test", 1).Result, x => x.Comment == "Freezer door was open" && x.UserId == 1001);
        }

        [Fact]
        public void ALoggedWarningIsKeptByTheLoggerApiWithTheUserAndDevice()
        {
            SignIn();
            Press("No");
            // The app's logger lives once per process; each test device is a new process.
            typeof(Core.Utils.Logger).GetField("instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);

            // Sends a warning with nothing for the second argument.
            Core.Utils.Logger.Instance.SendLog("Scanner lost its connection", null, LogType.Warning);

            var logger = Mvx.Resolve<ILoggerRepository>();
            // The log is read back from the logger API, waited for because sending happens in the
            // background. It must be there exactly once, as a "Warning" carrying user 1001 and
            // this device's ID.
            WaitFor(() => logger.GetLogs("test").Result.Any(x => x.Message == "Scanner lost its connection"));
            var log = Assert.Single(logger.GetLogs("test").Result, x => x.Message == "Scanner lost its connection");
            Assert.Equal("Warning", log.Type);
            Assert.Equal(1001, log.UserId);
            Assert.Equal(Mvx.Resolve<Galnolio.MvvmCross.Core.IDeviceInformation>().ID, log.DeviceId);
        }
    }
}
