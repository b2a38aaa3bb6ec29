/*
 * End-to-end tests of the signed-in app's work screens, run on a fresh device from the Device
 * base. The server field is initialised before the base constructor runs, so it exists before the
 * device launches the app. Most tests sign in, reach a screen through a tab or the drawer menu,
 * drive its view model's commands, and poll with WaitFor while the app's background work finishes.
 * The results are then checked on the view model, on the requests the server recorded, or by
 * reading data back through repositories resolved from the container. Tests that need to see
 * intents redirect AndroidSystem.Screen and read what is written to it.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Android.App;
using Android.Widget;
using MvvmCross.Platform;
using QuaneTo.Core;
using QuaneTo.DataAccess;
using Xunit;

namespace QuaneTo.Droid.Tests
{
    /// <summary>
    /// The work jobs from the start: activities in the calendar, issues and their chat, procedures,
    /// the full plan, contacts and the temperature sensors.
    /// </summary>
    [Collection("Mvx")]
    public class JobsWorkTests : Device
    {
        readonly Server server = new Server();

        public override void Dispose()
        {
            // The device is torn down first: the container and Android system are reset and
            // storage is deleted. Then the server is disposed.
            base.Dispose();
            server.Dispose();
            // The intent tests redirect the screen to a StringWriter, so it is set back to the
            // console for the tests that follow.
            AndroidSystem.Screen = Console.Out;
        }

        /// <summary>Signs in, dismisses the fingerprint offer and taps an item of the drawer menu.</summary>
        T OpenMenu<T>(string item) where T : class
        {
            var main = SignIn();
            Press("No");
            var menu = ((MainViewModel)main.ViewModel).Menu;
            // The drawer row is clicked at the index of the menu entry with that name; FindIndex
            // gives -1 when no entry has it.
            main.FindViewById<ListView>(Resource.Id.main_menuList).PerformItemClick(null, menu.FindIndex(m => m.Name == item), 0);
            WaitFor(() => (AndroidSystem.TopActivity as MvvmCross.Droid.Views.IMvxAndroidView)?.ViewModel is T);
            // If the wait runs out without a screen of that kind, this cast throws, so the test
            // fails here instead of carrying on with null.
            return (T)((MvvmCross.Droid.Views.IMvxAndroidView)AndroidSystem.TopActivity).ViewModel;
        }

        /// <summary>Taps the row with that text in the list popup on top.</summary>
        static void PickFromList(string text)
        {
            ListView list = null;
            // The list is looked up again on each poll, because the popup may not exist yet; a set
            // adapter means its rows are filled.
            WaitFor(() => (list = AndroidSystem.TopDialog?.FindViewById<ListView>(Resource.Id.popup_listview))?.Adapter != null);
            var adapter = (ListPopupDialogAdapter)list.Adapter;
            // The row to click is found by title in the adapter's items, not by the text shown.
            list.PerformItemClick(null, adapter.List.FindIndex(item => item.Title == text), 0);
        }

        [Fact]
        public void CreatingAnActivityWithAFileStoresItOnTheServer()
        {
            var calendar = OpenTab<CalendarViewModel>(Resource.Id.main_tab_calendar);
            calendar.AddActivityCommand.Execute();
            var details = (ActivityDetailsViewModel)((ActivityDetailsActivity)AndroidSystem.TopActivity).ViewModel;
            // Waits until the details screen has loaded its initial type, so the picked type is
            // set only after that load.
            WaitFor(() => details.SelectedType != null);

            details.Title = "Defrost the freezer";
            // The command opens the type popup and waits for the choice, so it is started without
            // waiting, the row is picked, and only then is it awaited.
            var picking = details.SelectTypeCommand.ExecuteAsync();
            PickFromList("Inspection");
            picking.Wait();
            // A five-byte text file is attached from memory, as a picked file would be.
            details.AddAttachmentCommand.ExecuteAsync(new FileStreamResult(new MemoryStream(Encoding.UTF8.GetBytes("steps")), "text/plain", null, "steps.txt")).Wait();
            details.SaveCommand.Execute();
            WaitFor(() => AndroidSystem.TopActivity is MainActivity);

            var activities = Mvx.Resolve<IActivityRepository>();
            // The activity is read back through the app's repository, so the assertions check what
            // the server stored, not what the screen shows.
            var saved = activities.GetActivities(10005).Single(a => a.Title == "Defrost the freezer");
            Assert.Equal("Inspection", saved.TypeText);
            Assert.Equal("steps.txt", activities.GetAttachments("1.0", 10005, saved.ActivityID).Result.Single().FileName);
        }

        /// <summary>Opens the seed's "Service the freezer" activity from the calendar.</summary>
        ActivityDetailsViewModel OpenFreezerService()
        {
            var calendar = OpenTab<CalendarViewModel>(Resource.Id.main_tab_calendar);
            // Weeks is filled in the background and may be null; the comparison with true turns a
            // null result into "not yet".
            WaitFor(() => calendar.Weeks?.SelectMany(w => w.Days).SelectMany(d => d.Events).OfType<ActivityEventItem>().Any() == true);
            calendar.Weeks.SelectMany(w => w.Days).SelectMany(d => d.Events).OfType<ActivityEventItem>().First(e => e.Title == "Service the freezer").SelectCommand.Execute();
            return (ActivityDetailsViewModel)((ActivityDetailsActivity)AndroidSystem.TopActivity).ViewModel;
        }

        [Fact]
        public void ACommentOnAnActivityOpenedFromTheCalendarIsListedAsTheUsers()
        {
            var details = OpenFreezerService();
            WaitFor(() => details.Comments != null);

            details.Message = "Parts are ordered";
            details.SendMessageCommand.ExecuteAsync().Wait();

            // The sent comment must be the newest in the list and marked as the user's own.
            var comment = details.Comments.Last();
            Assert.Equal(("Parts are ordered", true), (comment.Comment, comment.IsUserMessage));
            // The message box is cleared after a send.
            Assert.Null(details.Message);
        }

        [Fact]
        public void TappingTheEndDateOfAnActivityWithoutDatesOpensThePicker()
        {
            var details = OpenFreezerService();
            WaitFor(() => details.StartDate != null);

            details.EndDate = null;
            // Both dates are cleared, so tapping the end date meets the case of an activity that
            // has no dates.
            details.StartDate = null;
            var shown = AndroidSystem.TopDialog;

            // Tap runs the click on the UI loop outside the test runner's context, as a touch
            // would.
            Tap(() => QuaneTo.Host.Program.Views(AndroidSystem.TopActivity.Window.DecorView).Single(v => v.Id == Resource.Id.endDateLayout).PerformClick());

            // A different dialog on top shows that the tap opened the picker.
            Assert.NotSame(shown, AndroidSystem.TopDialog);
        }

        [Fact]
        public void CompletingAnActivityInTheCalendarClosesItOnTheServer()

        {
            var calendar = OpenTab<CalendarViewModel>(Resource.Id.main_tab_calendar);
            // The item is searched for anew on each call, because the calendar's lists are
            // replaced when it reloads.
            Func<ActivityEventItem> cleaning = () => calendar.Weeks?.SelectMany(w => w.Days).SelectMany(d => d.Events)
                .OfType<ActivityEventItem>().FirstOrDefault(e => e.Title == "Clean cold room");
            WaitFor(() => cleaning() != null);

            cleaning().CompleteActivityCommand.Execute();
            // The status text changes only once the completion has been handled, so the server is
            // read after this point.
            WaitFor(() => cleaning()?.StatusText == "Done");

            Assert.Equal(3, Mvx.Resolve<IActivityRepository>().GetActivity("1.0", 10005, cleaning().Item.ActivityID).Result.ActivityStatusCodeID);
        }

        [Fact]
        public void TheChatTabOpensOnTheIssuesAssignedToTheUser()
        {
            var chat = OpenTab<ChatViewModel>(Resource.Id.chat_radioButton);
            WaitFor(() => chat.Content?.Any() == true);

            Assert.Equal(ChatIssueTypeEnum.AssignedToMe, chat.SelectedChatIssueType.Type);
            // The server adds requests from its own threads, so the list is locked while it is
            // read.
            lock (server.Requests)
            {
                var lists = server.Requests.Where(r => r.StartsWith("/casetransaction")).ToList();
                Assert.NotEmpty(lists);
                // Every issue-list request made while the tab opened carries the user's id as the
                // assigned-user filter.
                Assert.All(lists, r => Assert.Contains("assigned_user_id=1001", r));
            }
        }

        [Fact]
        public void SearchingTheGroupsIssuesListsTheMatchingIssue()
        {
            var chat = OpenTab<ChatViewModel>(Resource.Id.chat_radioButton);
            WaitFor(() => chat.Content?.Any() == true);
            // The assigned-to-me list holds a single issue, so the next wait for more than one
            // shows that the group list has loaded.
            Assert.Equal(new[] { "Broken seal on fridge door" }, chat.Content.Select(i => i.Item.Note));

            chat.SelectedChatIssueType = chat.ChatIssueTypes.Single(t => t.Type == ChatIssueTypeEnum.AssignedToGroup);
            WaitFor(() => chat.Content?.Count > 1);
            chat.SearchText = "Milk";
            chat.OnSearchCommand.Execute();
            // The search runs only once the group list is shown, so it narrows that list and not
            // the earlier one.
            WaitFor(() => chat.Content?.Count == 1);

            Assert.Equal("Milk stored above 4 °C", chat.Content.Single().Item.Note);
        }

        /// <summary>Opens the Chat tab and the issue with that note.</summary>
        ChatDetailsViewModel OpenIssue(string note)
        {
            var chat = OpenTab<ChatViewModel>(Resource.Id.chat_radioButton);
            WaitFor(() => chat.Content?.Any() == true);
            chat.IssueSelectedCommand.Execute(chat.Content.Single(i => i.Item.Note == note));
            var details = (ChatDetailsViewModel)((Activities.ChatDetailsActivity)AndroidSystem.TopActivity).ViewModel;
            WaitFor(() => details.Content != null);
            return details;
        }

        [Fact]
        public void AMessageSentOnAnIssueIsInItsConversationAndOnTheServer()
        {
            var details = OpenIssue("Broken seal on fridge door");

            details.Text = "The new seal comes on Monday";
            details.SendCommand.Execute();
            // A cleared text box and a hidden progress view together show that the send has
            // finished.
            WaitFor(() => details.Text == null && !details.ProgressView.IsShown);

            // Exactly one match shows the message is not listed twice, for example once when sent
            // and again when the conversation reloads.
            Assert.Equal(1, details.Content.Count(m => m.Text == "The new seal comes on Monday" && m.IsMine));

            Assert.Contains(Mvx.Resolve<IChatRepository>().GetMessage("1.0", 3001, 10005).Result.Logs, l => l.Note == "The new seal comes on Monday");
        }

        [Fact]
        public void ReassigningAnIssueAndTickingATaskUpdateItOnTheServer()
        {
            OpenIssue("Broken seal on fridge door").InfoCommand.Execute();
            var info = (ChatInfoViewModel)((Activities.ChatInfoActivity)AndroidSystem.TopActivity).ViewModel;
            WaitFor(() => info.Statuses != null && info.TaskList.Any());

            // The single unticked task is ticked; Single fails the test if the data has none or
            // more than one.
            info.TaskList.SelectMany(g => g.TaskList).OfType<CheckTask>().Single(t => !t.IsSelected).IsSelected = true;
            // Each picker is opened before its value is set, in the order the screen offers them,
            // so a member is chosen from the group picked just before.
            info.OpenStatusPickerCommand.Execute();
            info.SelectedStatus = info.Statuses.Single(s => s.StatusDefinition == "In progress");
            info.OpenGroupPickerCommand.Execute();
            info.SelectedGroup = info.Groups.Single(g => g.Name == "Maintenance");
            info.OpenGroupMemberPickerCommand.Execute();
            info.SelectedGroupMember = info.GroupMembers.Single(m => m.Name == "Bob Builder");
            info.SaveCommand.Execute();
            WaitFor(() => AndroidSystem.TopActivity is Activities.ChatDetailsActivity);

            var issue = Mvx.Resolve<IChatRepository>().GetMessage("1.0", 3001, 10005).Result;
            Assert.Equal(("In progress", "Maintenance", "Bob Builder"), (issue.CaseStatus.Name, issue.CaseWorkerGroup.Name, issue.CaseWorker.Name));
            // Every row of the task list must be marked done, not only the row ticked here.
            Assert.All(issue.Categories.Single(c => c.DimName == "TaskList").GridContent, row => Assert.Equal("true", row["Done"].Content.ToString()));
        }

        [Fact]
        public void AStatusPickedForAnIssueWithoutOneIsSaved()
        {
            // The server's store is locked while the test edits it, because the server may be
            // reading it at the same time.
            lock (server.Store.Sync)
            {
                // The issue's status is removed on the server, so the info screen opens an issue
                // that has none.
                server.Store.List("cases").Single(c => (long)c["CaseTransactionID"] == 3001)["CaseStatus"] = null;
            }
            OpenIssue("Broken seal on fridge door").InfoCommand.Execute();
            var info = (ChatInfoViewModel)((Activities.ChatInfoActivity)AndroidSystem.TopActivity).ViewModel;
            WaitFor(() => info.Statuses != null);

            info.SelectedStatus = info.Statuses.Single(s => s.StatusDefinition == "In progress");
            info.SaveCommand.Execute();
            WaitFor(() => AndroidSystem.TopActivity is Activities.ChatDetailsActivity);

            Assert.Equal("In progress", Mvx.Resolve<IChatRepository>().GetMessage("1.0", 3001, 10005).Result.CaseStatus?.Name);
        }

        /// <summary>Opens the menu's procedures of the seed's one report type.</summary>
        ProceduresViewModel OpenRoutines()
        {
            var types = OpenMenu<ReportTypeSelectionViewModel>("Procedures");
            WaitFor(() => types.Content != null);
            types.SelectionCommand.Execute(types.Content.Single(t => t.Name == "Routines"));
            var procedures = (ProceduresViewModel)((Activities.ProceduresActivity)AndroidSystem.TopActivity).ViewModel;
            // The report type has two top-level procedures; waiting for both means the list has
            // finished loading.
            WaitFor(() => procedures.Content?.Count == 2);
            return procedures;
        }

        [Fact]
        public void PullingTheProcedureTypesToRefreshReturnsAtOnceAndReloadsThem()
        {
            var types = OpenMenu<ReportTypeSelectionViewModel>("Procedures");
            WaitFor(() => types.Content != null && types.SelectionCommand.CanExecute(types.Content[0]));
            var shown = types.Content;
            var loading = false;

            // The pull runs on the UI loop, which the refresh's progress view needs too.
            var pulled = Task.Run(() => AndroidSystem.RunOnUiThread(() =>
            {
                types.SyncDataCommand.Execute();
                // This is read right after Execute on the UI loop. A disabled selection there
                // means the reload is still running, so the command returned before the reload
                // ended.
                loading = !types.SelectionCommand.CanExecute(shown[0]);
            }));

            // If the pull blocked the UI loop until its reload ended, this wait would time out.
            Assert.True(pulled.Wait(TimeSpan.FromSeconds(20)));
            Assert.True(loading);
            // A different list instance, with selection enabled again, shows that the reload has
            // finished.
            WaitFor(() => types.Content != shown && types.SelectionCommand.CanExecute(types.Content[0]));
            Assert.Equal("Routines", Assert.Single(types.Content).Name);
        }

        [Fact]
        public void ProceduresOfAReportTypeAreListedAsATreeAndFoundBySearch()
        {
            var procedures = OpenRoutines();

            // The routine's child procedure is listed under it, not beside it, which is the tree
            // shape.
            Assert.Equal("Fridge cleaning", procedures.Content.Single(p => p.Name == "Cleaning routine").InnerObjects.Single().Name);
            procedures.SearchText = "Pest";
            WaitFor(() => procedures.Content.Count == 1);
            Assert.Equal("Pest control", procedures.Content.Single().Name);
        }

        [Fact]
        public void AProceduresSectionIsReadAndItsPdfSavedAndOpened()
        {
            var procedures = OpenRoutines();
            procedures.SelectionCommand.Execute(procedures.Content.Single(p => p.Name == "Cleaning routine"));
            var procedure = (ProcedureDetailViewModel)((Activities.ProcedureDetailActivity)AndroidSystem.TopActivity).ViewModel;
            WaitFor(() => procedure.ListContent?.Count == 2);

            procedure.OnSelectionCommand.Execute(procedure.ListContent.Single(s => s.Name == "Purpose"));
            Assert.Contains("Keep the kitchen clean and safe.", procedure.Html);
            var screen = new StringWriter();
            // Intents the app starts are written to the screen, so it is captured here to find the
            // file the app opened.
            AndroidSystem.Screen = screen;
            var getting = procedure.GetAttachmentsCommand.ExecuteAsync();
            PickFromList("Get PDF");
            getting.Wait();

            var opened = screen.ToString().Split('\n').Single(l => l.StartsWith("[intent] android.intent.action.VIEW file://"));
            // The opened file must begin with the PDF header, which is checked by its first bytes
            // as text.
            Assert.StartsWith("%PDF", File.ReadAllText(opened.Substring(opened.IndexOf("file://") + 7).Trim()));
        }

        [Fact]
        public void TheOrganisationsFullPlanIsSavedOnTheDevice()
        {
            var plan = OpenMenu<FullPlanViewModel>("Full plan");
            WaitFor(() => plan.FilePath != null);

            Assert.EndsWith("fullplan10005.pdf", plan.FilePath);
            Assert.StartsWith("%PDF", File.ReadAllText(plan.FilePath));
        }

        [Fact]
        public void AContactFoundBySearchIsCalledWithTheNumberDialled()
        {
            var contacts = OpenMenu<ContactsViewModel>("Contacts");
            WaitFor(() => contacts.Content?.Count == 2);
            contacts.SearchText = "fire";
            // The lower-case search still finds "Fire brigade", so matching ignores case.
            WaitFor(() => contacts.Content.Count == 1);
            contacts.SelectionCommand.Execute(contacts.Content.Single().InnerObjects.Single());
            var contact = (ContactDetailsViewModel)((Activities.ContactDetailsActivity)AndroidSystem.TopActivity).ViewModel;
            var screen = new StringWriter();
            AndroidSystem.Screen = screen;

            contact.CallCommand.Execute();

            Assert.Equal(("Fire brigade", "Emergency", "Main site"), (contact.Name, contact.Group, contact.Location));
            // The call is made as a DIAL intent with the contact's number, which asks the dialler
            // to show the number without calling it.
            Assert.Contains("[intent] android.intent.action.DIAL tel:110", screen.ToString());
        }

        [Fact]
        public void AGroupFilterTickedAndSavedWithBackNarrowsTheContacts()
        {
            var contacts = OpenMenu<ContactsViewModel>("Contacts");
            WaitFor(() => contacts.Content?.Count == 2);
            contacts.FilterCommand.Execute();
            var filters = (ContactsFilterViewModel)((Activities.ContactsFilterActivity)AndroidSystem.TopActivity).ViewModel;
            WaitFor(() => filters.Content != null);

            filters.Content.Single(g => g.ContactFilterType == ContactFilterEnum.Group).ContactsFilterModels.Single(f => f.Value == "Quality").SelectionCommand.Execute();
            // Going back saves the ticked filter, and the contacts list is then filtered to the
            // one contact in that group.
            filters.BackCommand.Execute();
            WaitFor(() => contacts.Content.Count == 1);

            Assert.Equal("Quality manager", contacts.Content.Single().InnerObjects.Single().Name);
            // The filter count is a string, holding the number of ticked filters.
            Assert.Equal("1", contacts.FiltersCount);
        }

        [Fact]
        public void SensorsFilteredByNameShowTheirCurrentReading()
        {
            var sensors = OpenMenu<TemperatureSensorsViewModel>("Sensors");
            WaitFor(() => sensors.Content?.Count == 3);

            sensors.FilterName = "freezer";
            // The lower-case name filter keeps "Freezer sensor", so it ignores case.
            WaitFor(() => sensors.Content.Count == 1);

            var freezer = sensors.Content.Single().Item;
            Assert.Equal("Freezer sensor", freezer.DisplayName);
            // The current reading is the newest one in the history below, -19.9.
            Assert.Equal(-19.9f, freezer.Temperature);
        }

        [Fact]
        public void ASensorsHistoryIsChartedForTheChosenTimeRange()
        {
            var sensors = OpenMenu<TemperatureSensorsViewModel>("Sensors");
            WaitFor(() => sensors.Content?.Count == 3);
            sensors.SensorSelectedCommand.Execute(sensors.Content.Single(s => s.Item.DisplayName == "Freezer sensor"));
            var details = (TemperatureSensorDetailsViewModel)((Activities.TemperatureSensorDetailsActivity)AndroidSystem.TopActivity).ViewModel;
            WaitFor(() => details.Content != null);
            // The default time range holds eight readings.
            Assert.Equal(8, details.Content.Count);

            details.DateFrom = DateTime.Now.AddHours(-5);
            // With the range starting five hours ago, two readings remain, listed oldest first:
            // -20.1, then the current -19.9.
            WaitFor(() => details.Content.Count == 2);

            Assert.Equal(new float?[] { -20.1f, -19.9f }, details.Content.Select(r => r.Temperature));
            Assert.False(details.ShowNoResult);
        }
    }
}
