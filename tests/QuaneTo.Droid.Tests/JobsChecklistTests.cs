/*
 * Each test gets a new Device with the app launched on local storage, plus a Server that Dispose
 * stops after the device's own cleanup. Most tests open a tab with OpenTab, run view-model
 * commands through Tap so their awaits stay on the UI loop, and use WaitFor because lists fill in
 * the background. A sent answer is looked for in two places, the local transaction queue and the
 * server's stored transactions, because the main screen may sync before or after the test looks.
 * Answer and the inline lambdas poll both under the store's Sync lock. Calendar tests read the
 * app's SQLite file directly.
 */
using System;
using System.Linq;
using Android.App;
using Android.Widget;
using MvvmCross.Platform;
using QuaneTo.Core;
using QuaneTo.DataAccess;
using Xunit;

namespace QuaneTo.Droid.Tests
{
    /// <summary>
    /// The checklist jobs from the program's start: tabs, drill-down, object and question screens,
    /// media, grids, issue history, scanning and the calendar, against the stand-in server's seed.
    /// </summary>
    [Collection("Mvx")]
    public class JobsChecklistTests : Device
    {
        readonly Server server = new Server();

        public override void Dispose()
        {
            // The device is cleaned up first, resetting the statics and deleting its storage
            // folder, and only then is the server disposed.
            base.Dispose();
            server.Dispose();
        }

        /// <summary>
        /// The answer to that question as the app posts it: from the queue, or, once the sync a
        /// screen starts on its return has sent it, as the server received it (the same JSON).
        /// </summary>
        System.Text.Json.Nodes.JsonObject Answer(long questionId)
        {
            System.Text.Json.Nodes.JsonObject answer = null;
            WaitFor(() =>
            {
                // The queue is checked first. A queued transaction is serialised with Newtonsoft
                // and parsed again, so both sources give a JsonObject with the same shape that the
                // asserts read.
                var queued = Mvx.Resolve<ITransactionRepository>().GetTransactions(false).FirstOrDefault(t => t.QuestionsId == questionId);
                // The server's store is read under its Sync lock, as every read of it in these
                // tests is.
                lock (server.Store.Sync)
                {
                    answer = queued != null
                        ? System.Text.Json.Nodes.JsonNode.Parse(Newtonsoft.Json.JsonConvert.SerializeObject(queued)).AsObject()
                        : server.Store.All("transactions").FirstOrDefault(t => QuaneToServer.Json.L(t["questions_id"]) == questionId);
                }
                // If neither source has the answer after 20 s, WaitFor gives up and null is
                // returned, so the caller's indexing throws.
                return answer != null;
            });
            return answer;
        }

        [Fact]
        public void IssuesTabListsProcessesAndSearchNarrowsThem()
        {
            // OpenTab signs in, declines the fingerprint offer and clicks this radio button in the
            // bottom bar, then waits for the tab's view model.
            var tab = OpenTab<IssuesViewModel>(Resource.Id.main_tab_issues);
            WaitFor(() => tab.Content != null);
            Assert.Equal(new[] { "Daily hygiene", "Weekly routines" }, tab.Content.Select(c => c.Name));

            // No wait follows, so the filter is expected to apply as soon as the property is set.
            // "DAILY" still matching "Daily hygiene" shows that the search ignores case.
            tab.SearchText = "DAILY";

            Assert.Equal("Daily hygiene", Assert.Single(tab.Content).Name);
        }

        [Fact]
        public void ProcessWithSeveralObjectsDrillsDownToItsObjects()
        {
            var tab = OpenTab<IssuesViewModel>(Resource.Id.main_tab_issues);
            WaitFor(() => tab.Content != null);

            Tap(() => tab.SelectionCommand.Execute(tab.Content.First(c => c.Name == "Daily hygiene")));

            var further = Screen<FurtherViewModel>();
            WaitFor(() => further.Content != null);
            // In the seed, Daily hygiene has a single place, Kitchen, with two objects.
            var kitchen = Assert.Single(further.Content);
            Assert.Equal("Kitchen", kitchen.Name);
            Assert.Equal(new[] { "Fridge 1", "Goods reception" }, kitchen.InnerObjects.Select(o => o.Name));
        }

        [Fact]
        public void AnsweredObjectChecklistIsQueuedAndSentToTheServer()
        {
            var tab = OpenTab<EventsViewModel>(Resource.Id.main_tab_events);
            WaitFor(() => tab.Content != null);
            Tap(() => tab.SelectionCommand.Execute(tab.Content.First(c => c.Name == "Weekly routines")));
            var coldRoom = Screen<ObjectViewModel>();
            WaitFor(() => coldRoom.Content != null);
            Tap(() => coldRoom.SelectionCommand.Execute(coldRoom.Content.First(q => q.Name == "Door seals intact?")));
            var question = Screen<BoolQuestionViewModel>();
            WaitFor(() => question.Content != null);
            Tap(() => question.YesCommand.Execute());
            // TransactionNumber reaching 1 shows the yes answer was queued locally before anything
            // is sent.
            WaitFor(() => coldRoom.TransactionNumber == 1);

            // SendCommand asks for confirmation first. Press clicks that dialog's Yes button.
            Tap(() => coldRoom.SendCommand.Execute());
            Press("Yes");

            WaitFor(() => AndroidSystem.TopActivity is MainActivity);
            // The main screen may have sent the queue already on its return; a sync sends what is left.
            Tap(() => ((MainViewModel)((MainActivity)AndroidSystem.TopActivity).ViewModel).SyncCommand.Execute());
            // Finds the server's copy of the answer by both its question id and its object id.
            Func<System.Text.Json.Nodes.JsonObject> sent = () =>
            {
                lock (server.Store.Sync)
                {
                    return server.Store.All("transactions").FirstOrDefault(t =>
                        QuaneToServer.Json.L(t["questions_id"]) == 5004 && QuaneToServer.Json.L(t["object_id"]) == 1003);
                }
            };
            // The test waits for both conditions, the server holding the answer and the local
            // queue being empty, so it does not pass while a send is still under way.
            WaitFor(() => sent() != null && Mvx.Resolve<ITransactionRepository>().GetTransactionCount(false) == 0);
            // The yes answer is stored as the string "true".
            Assert.Equal("true", (string)sent()["answer"]);
            Assert.Equal(0, Mvx.Resolve<ITransactionRepository>().GetTransactionCount(false));
        }

        /// <summary>Issues tab, Daily hygiene, Kitchen's Fridge 1: its one issue question opens directly.</summary>
        DeviationEventQuestionViewModel OpenFridgeIssue()
        {
            var tab = OpenTab<IssuesViewModel>(Resource.Id.main_tab_issues);
            WaitFor(() => tab.Content != null);
            Tap(() => tab.SelectionCommand.Execute(tab.Content.First(c => c.Name == "Daily hygiene")));
            var further = Screen<FurtherViewModel>();
            WaitFor(() => further.Content != null);
            // further.Content[0] is Kitchen, the only place in Daily hygiene. Choosing Fridge 1
            // opens its issue question directly.
            Tap(() => further.SelectionCommand.Execute(further.Content[0].InnerObjects.First(o => o.Name == "Fridge 1")));
            var question = Screen<DeviationEventQuestionViewModel>();
            WaitFor(() => question.Content != null);
            return question;
        }

        [Fact]
        public void IssueIsQueuedOnceItsRequiredCategoryIsFilled()
        {
            var question = OpenFridgeIssue();
            var categories = question.Content.OfType<CellCustomValueCategory>().ToList();
            // Only the first category is filled, so the second is left empty for the first OK.
            categories[0].Value = "Door left open";

            Tap(() => question.OkCommand.Execute());
            // With a required category empty, OK shows a dialog that names the missing Corrective
            // action, and nothing is queued.
            Assert.Contains("Corrective action", AndroidSystem.TopDialog.Describe());
            Press("OK");
            Assert.Null(AndroidSystem.TopDialog);
            Assert.Equal(0, Mvx.Resolve<ITransactionRepository>().GetTransactionCount(false));

            // With the second category filled, the same OK now passes and queues the issue.
            categories[1].Value = "Door closed";
            Tap(() => question.OkCommand.Execute());

            var answer = Answer(5003);
            // Each category is written as "id=note", so both the order and the pairing of the
            // seed's category ids with the typed notes are checked.
            Assert.Equal(new[] { "7001=Door left open", "7006=Door closed" }, answer["categories"].AsArray().Select(k => QuaneToServer.Json.Text(k["id"]) + "=" + QuaneToServer.Json.Text(k["note"])));
        }

        [Fact]
        public void PhotoTakenForAnIssueIsViewedAndSentWithIt()
        {
            var question = OpenFridgeIssue();
            var gallery = question.Content.OfType<CellMediaGallery>().Single();
            // The image is written into the app's files folder. Its path, queued in Answers, is
            // what the device hands back when TakePictureCommand asks for a picture.
            var seen = System.IO.Path.Combine(App.FilesDir.AbsolutePath, "shelf.png");
            using (var bitmap = new SkiaSharp.SKBitmap(40, 30))
            using (var file = System.IO.File.Create(seen))
            {
                bitmap.Erase(SkiaSharp.SKColors.Orange);
                bitmap.Encode(file, SkiaSharp.SKEncodedImageFormat.Png, 100);
            }
            Answers.Enqueue(seen);

            Tap(() => gallery.TakePictureCommand.Execute());
            // The gallery keeps empty placeholder items, so a non-empty item marks the photo's
            // arrival.
            WaitFor(() => gallery.Items.Any(i => !i.IsEmpty));
            var photo = gallery.Items.First(i => !i.IsEmpty);
            // EditCommand opens the media gallery on this photo. As the only photo it sits at
            // index 0, and Back returns to the question.
            Tap(() => photo.EditCommand.Execute());
            Assert.Equal(0, Screen<Core.ViewModels.MediaGalleryViewModel>().SelectedItemIndex);
            AndroidSystem.Back();
            // Every category is filled so that OK passes the required check.
            foreach (var category in question.Content.OfType<CellCustomValueCategory>())
            {
                category.Value = "Shelf dirty";
            }
            Tap(() => question.OkCommand.Execute());

            var answer = Answer(5003);
            // The answer carries exactly one file, named as the gallery item's file.
            Assert.Equal(photo.File.Name, QuaneToServer.Json.Text(Assert.Single(answer["Files"].AsArray())["Path"]));
        }

        [Fact]
        public void PhotoTakenUpsideDownIsTurnedUpright()
        {
            var question = OpenFridgeIssue();
            var gallery = question.Content.OfType<CellMediaGallery>().Single();
            var seen = System.IO.Path.Combine(App.FilesDir.AbsolutePath, "upside-down.jpg");
            using (var bitmap = new SkiaSharp.SKBitmap(40, 30))
            {
                bitmap.Erase(SkiaSharp.SKColors.Orange);
                var jpeg = bitmap.Encode(SkiaSharp.SKEncodedImageFormat.Jpeg, 100).ToArray();
                // An Exif segment after the start marker whose one entry is the orientation 3 (turned 180 degrees).
                var exif = new byte[] { 0xFF, 0xE1, 0, 34, 69, 120, 105, 102, 0, 0, 73, 73, 42, 0, 8, 0, 0, 0, 1, 0, 0x12, 1, 3, 0, 1, 0, 0, 0, 3, 0, 0, 0, 0, 0, 0, 0 };
                // Take(2) is the JPEG start marker. The Exif segment is spliced in right after it,
                // ahead of the encoder's own segments.
                System.IO.File.WriteAllBytes(seen, jpeg.Take(2).Concat(exif).Concat(jpeg.Skip(2)).ToArray());
            }
            Answers.Enqueue(seen);

            Tap(() => gallery.TakePictureCommand.Execute());
            WaitFor(() => gallery.Items.Any(i => !i.IsEmpty));

            // The saved photo is read back from the DCIM Camera folder under the name the gallery
            // item holds.
            var camera = System.IO.Path.Combine(Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDcim).AbsolutePath, "Camera");
            using (var photo = SkiaSharp.SKBitmap.Decode(System.IO.Path.Combine(camera, gallery.Items.First(i => !i.IsEmpty).File.Name)))
            {
                // SKColors.Orange has a green channel of 165. The range leaves room for JPEG loss
                // at the middle pixel of the saved photo.
                Assert.InRange(photo.GetPixel(photo.Width / 2, photo.Height / 2).Green, 140, 190);
            }
        }

        [Fact]
        public void ScannedObjectCodeOpensItsCheckFromTheTab()
        {
            var tab = OpenTab<IssuesViewModel>(Resource.Id.main_tab_issues);
            WaitFor(() => tab.Content != null);
            var main = (MainViewModel)AndroidSystem.Activities.OfType<MainActivity>().Single().ViewModel;
            // The queued code answers the scanner's prompt when ScannerCommand asks for it.
            Answers.Enqueue("QR-FRIDGE-1");

            Tap(() => main.ScannerCommand.Execute());

            var question = Screen<DeviationEventQuestionViewModel>();
            WaitFor(() => question.Content != null);
            // The code leads straight to the fridge's issue screen, with no list in between, and
            // the title confirms which screen opened.
            Assert.Equal("Report an issue", question.Title);
        }

        [Fact]
        public void ScanOnTheDrillDownOpensItsOneMatchAtOnceAndReturningShowsTheList()
        {
            var tab = OpenTab<IssuesViewModel>(Resource.Id.main_tab_issues);
            WaitFor(() => tab.Content != null);
            Tap(() => tab.SelectionCommand.Execute(tab.Content.First(c => c.Name == "Daily hygiene")));
            var further = Screen<FurtherViewModel>();
            WaitFor(() => further.Content != null);
            Answers.Enqueue("QR-FRIDGE-1");

            Tap(() => further.ScannerCommand.Execute());

            var question = Screen<DeviationEventQuestionViewModel>();
            WaitFor(() => question.Content != null);
            Assert.Equal("Report an issue", question.Title);
            // The list shown before the scan is kept, so the wait below ends only when returning
            // has replaced Content with a new list.
            var shown = further.Content;
            AndroidSystem.Back();
            WaitFor(() => further.Content != shown);
            Assert.IsType<Activities.FurtherActivity>(AndroidSystem.TopActivity);
            // After returning, the drill-down again lists both of Kitchen's objects, not just the
            // one the scan matched.
            Assert.Equal(new[] { "Fridge 1", "Goods reception" }, Assert.Single(further.Content).InnerObjects.Select(o => o.Name));
        }

        [Fact]
        public void TodaysScheduledCheckAnsweredFromTheCalendarIsDone()
        {
            var calendar = OpenTab<CalendarViewModel>(Resource.Id.main_tab_calendar);
            // The selected day fills in the background. Exactly one of its events must be a
            // non-backlog event, and it must be due today.
            WaitFor(() => calendar.SelectedDay != null && calendar.SelectedDay.HaveEvents);
            var due = calendar.SelectedDay.Events.OfType<EventItem>().Single(e => !e.IsBacklog);
            Assert.Equal(DateTime.Today, due.DateRun.Date);

            // TapRow finds the RecyclerView row bound to this event and clicks it, as a touch
            // would, instead of running a command.
            TapRow(due);
            var question = Screen<BoolQuestionViewModel>();
            WaitFor(() => question.Content != null);
            Tap(() => question.YesCommand.Execute());

            WaitFor(() => AndroidSystem.TopActivity is MainActivity);
            using (var connection = new SQLite.SQLiteConnection(System.IO.Path.Combine(App.FilesDir.AbsolutePath, Core.App.DatabaseName)))
            {
                // The answer lands on the Event row itself, and exactly one EventTransaction is
                // queued with the event's instance id.
                Assert.Equal("true", connection.Table<Event>().First(e => e.ID == due.Item.ID).Answer);
                Assert.Equal(due.Item.EventInstanceID, Assert.Single(connection.Table<EventTransaction>().ToList()).EventId);
            }
        }

        [Fact]
        public void ObjectsIssueHistoryListsItsIssuesNewestFirst()
        {
            var tab = OpenTab<IssuesViewModel>(Resource.Id.main_tab_issues);
            WaitFor(() => tab.Content != null);
            Tap(() => tab.SelectionCommand.Execute(tab.Content.First(c => c.Name == "Daily hygiene")));
            var further = Screen<FurtherViewModel>();
            WaitFor(() => further.Content != null);

            // The history is opened from the object's own command in the drill-down, not from a
            // question.
            Tap(() => further.Content[0].InnerObjects.First(o => o.Name == "Fridge 1").IssueHistoryCommand.Execute());

            var history = Screen<IssueHistoryViewModel>();
            WaitFor(() => history.Content != null);
            // The expected notes are listed newest first, so this assert checks the order as well
            // as the contents.
            Assert.Equal(new[] { "Milk stored above 4 °C", "Broken seal on fridge door", "Light in fridge broken" }, history.Content.Select(i => i.Item.Note));
        }

        [Fact]
        public void YesNoQuestionsIssueHistoryListsItsIssue()
        {
            var tab = OpenTab<EventsViewModel>(Resource.Id.main_tab_events);
            WaitFor(() => tab.Content != null);
            Tap(() => tab.SelectionCommand.Execute(tab.Content.First(c => c.Name == "Weekly routines")));
            var coldRoom = Screen<ObjectViewModel>();
            WaitFor(() => coldRoom.Content != null);

            Tap(() => coldRoom.Content.First(q => q.Name == "Door seals intact?").IssueHistoryCommand.Execute());

            var history = Screen<IssueHistoryViewModel>();
            WaitFor(() => history.Content != null);
            // Here the history is opened from a question row, and it holds a single issue.
            Assert.Equal("Door seal torn at the bottom", Assert.Single(history.Content).Item.Note);
        }

        [Fact]
        public void GridRowEnteredForAQuestionIsSentInItsAnswer()
        {
            var tab = OpenTab<EventsViewModel>(Resource.Id.main_tab_events);
            WaitFor(() => tab.Content != null);
            Tap(() => tab.SelectionCommand.Execute(tab.Content.First(c => c.Name == "Weekly routines")));
            var coldRoom = Screen<ObjectViewModel>();
            WaitFor(() => coldRoom.Content != null);
            Tap(() => coldRoom.SelectionCommand.Execute(coldRoom.Content.First(q => q.Name == "Date of last defrost")));
            var question = Screen<DeviationEventQuestionViewModel>();
            WaitFor(() => question.Content != null);

            // Adding a row shows the entries screen and then a row editor on top of it. Each
            // Screen call waits for its kind to be on top, so the two calls come in that order.
            Tap(() => question.Content.OfType<CellGridCategory>().Single().AddNewItemCommand.Execute());
            var entries = Screen<GridEntriesViewModel>();
            var row = Screen<GridViewModel>();
            WaitFor(() => row.Content != null);
            row.Content.OfType<CellCustomValueCategory>().Single().Value = "Top shelf";
            Tap(() => row.AcceptCommand.Execute());
            // Accepting the row returns to the entries screen, which must now hold exactly one
            // row.
            WaitFor(() => AndroidSystem.TopActivity is Activities.GridEntriesActivity && entries.Content?.Count == 1);
            Tap(() => entries.AcceptCommand.Execute());
            WaitFor(() => AndroidSystem.TopActivity is Activities.DeviationEventQuestionActivity);
            Tap(() => question.OkCommand.Execute());
            // Each accept steps back one screen. The object screen's counter reaching 1 shows the
            // grid answer was queued.
            WaitFor(() => AndroidSystem.TopActivity is Activities.ObjectActivity && coldRoom.TransactionNumber == 1);
            Tap(() => coldRoom.SendCommand.Execute());
            Press("Yes");

            // Queued, its rows are kept as JSON text; sent (the main screen may sync at once), as the
            // grid's rows the server received.
            string firstRow = null;
            WaitFor(() =>
            {
                var queued = Mvx.Resolve<ITransactionRepository>().GetTransactions(false).FirstOrDefault(t => t.QuestionsId == 5005);
                lock (server.Store.Sync)
                {
                    var sent = server.Store.All("transactions").FirstOrDefault(t => QuaneToServer.Json.L(t["questions_id"]) == 5005);
                    // Both sources give the rows as JSON text: the queued category's stored text,
                    // or the server's grid insert array written back out as a string.
                    firstRow = queued?.Categories.Single(k => k.CategoryID == 7005).GridCategories.JsonElements
                        ?? sent?["categories"].AsArray().Single(k => QuaneToServer.Json.L(k["id"]) == 7005)["grid"]["insert"].ToJsonString();
                }
                return firstRow != null;
            });
            // Only the first row's column "1" is checked. The rest of the row is left open.
            Assert.StartsWith("[{\"1\":\"Top shelf\",\"2\":", firstRow);
        }

        [Fact]
        public void FridgeTemperatureIsQueuedAsTheAnswer()
        {
            var tab = OpenTab<TemperatureViewModel>(Resource.Id.main_tab_temperature);
            WaitFor(() => tab.Content != null);
            // On this tab the process's inner objects are groups, and choosing Fridges opens the
            // drill-down for them.
            Tap(() => tab.SelectionCommand.Execute(tab.Content.First(c => c.Name == "Daily hygiene").InnerObjects.First(p => p.Name == "Fridges")));
            var further = Screen<FurtherViewModel>();
            WaitFor(() => further.Content != null);
            Tap(() => further.SelectionCommand.Execute(further.Content[0].InnerObjects.First(o => o.Name == "Fridge 1")));
            var question = Screen<TemperatureQuestionViewModel>();
            WaitFor(() => question.Content != null);

            // The temperature is set as text, and the same text is expected in the answer's
            // temperature field.
            question.Content.OfType<CellTemperature>().Single().Value = "3.5";
            Tap(() => question.OkCommand.Execute());

            Assert.Equal("3.5", QuaneToServer.Json.Text(Answer(5001)["temperature"]));
        }

        [Fact]
        public void TodaysRowOfATableQuestionIsSent()
        {
            var tab = OpenTab<IssuesViewModel>(Resource.Id.main_tab_issues);
            WaitFor(() => tab.Content != null);
            Tap(() => tab.SelectionCommand.Execute(tab.Content.First(c => c.Name == "Weekly routines")));
            // On the issues tab, Weekly routines opens a table question directly instead of a
            // drill-down.
            var table = Screen<TableQuestionViewModel>();
            WaitFor(() => table.TableContent != null);
            Assert.Equal(new[] { "Count", "Checks" }, table.Columns);

            // The last row of the table is the one the test treats as today's. Only its one value
            // cell is filled.
            table.TableContent.Last().OfType<CellCustomValueCategory>().Single().Value = "12";
            Tap(() => table.OkCommand.Execute());

            // Back on the main screen, which may send the queue at once; a sync sends what is left.
            WaitFor(() => AndroidSystem.TopActivity is MainActivity);
            Tap(() => ((MainViewModel)((MainActivity)AndroidSystem.TopActivity).ViewModel).SyncCommand.Execute());
            Func<System.Text.Json.Nodes.JsonObject> sent = () =>
            {
                lock (server.Store.Sync)
                {
                    return server.Store.All("transactions").FirstOrDefault(t => QuaneToServer.Json.L(t["questions_id"]) == 5011);
                }
            };
            WaitFor(() => sent() != null && Mvx.Resolve<ITransactionRepository>().GetTransactionCount(false) == 0);
            // The typed count arrives as the note of that category in the sent answer.
            var count = sent()["categories"].AsArray().Single(k => QuaneToServer.Json.L(k["id"]) == 7003);
            Assert.Equal("12", QuaneToServer.Json.Text(count["note"]));
        }

        [Fact]
        public void ScaleChosenForAComingCalendarCheckIsItsAnswer()
        {
            var calendar = OpenTab<CalendarViewModel>(Resource.Id.main_tab_calendar);
            // The check is a coming one, so it is searched for across every week and day rather
            // than only on the selected day.
            Func<EventItem> rating = () => calendar.Weeks?.SelectMany(w => w.Days).SelectMany(d => d.Events).OfType<EventItem>().FirstOrDefault(e => e.questionID == 5009);
            WaitFor(() => rating() != null);

            Tap(() => rating().SelectCommand.Execute());
            var question = Screen<ScaleQuestionViewModel>();
            WaitFor(() => question.Content != null);
            // The scale takes an int. It is stored as the text "4" in the Event row's Answer.
            question.Content.OfType<CellScale>().Single().Value = 4;
            Tap(() => question.OkCommand.Execute());

            WaitFor(() => AndroidSystem.TopActivity is MainActivity);
            using (var connection = new SQLite.SQLiteConnection(System.IO.Path.Combine(App.FilesDir.AbsolutePath, Core.App.DatabaseName)))
            {
                Assert.Equal("4", connection.Table<Event>().First(e => e.QuestionID == 5009).Answer);
            }
        }
    }
}
