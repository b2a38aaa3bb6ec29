/*
 * Runs BoolQuestionViewModel on the real App setup. The constructor initializes the app, stores
 * user 7 and organization 30 as settings, and inserts one yes/no question with a mandatory string
 * category. Open loads the view model for that question through MvvmCross, runs OnCreate and
 * OnResume, and waits for its content. The tests check that Yes queues a transaction only once the
 * mandatory remark is filled, and that a saved draft comes back without being queued.
 */
using System;
using System.Linq;
using System.Threading;
using Galnolio.DataAccess;
using MvvmCross.Core.Platform;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using QuaneTo.DataAccess;
using Xunit;

namespace QuaneTo.Core.Tests
{
    [Collection("Mvx")]
    public class QuestionTests : IDisposable
    {
        /// <summary>
        /// Created for each test instance and disposed after each test.
        /// </summary>
        readonly TestPlatform platform = new TestPlatform();

        public QuestionTests()
        {
            new App().Initialize();
            var settings = Mvx.Resolve<ISettingsRepository>();
            settings.SaveSettings(SettingsKeys.UserId.ToString(), "7");
            settings.SaveSettings(SettingsKeys.OrganizationId.ToString(), "30");
            var connection = Mvx.Resolve<IDatabase>().GetConnection(App.DatabaseName);
            connection.Insert(new Question { QuestionsID = 11, QuestionName = "Door closed?", QuestionType = "YesNo", ObjectId = 3, ControlId = 2, LocalizationId = 1, OrganisationId = 30 });
            // The category points at question 11 and uses the object 3, control 2 and location 1
            // that Open passes, which is why the question's content is expected to be this single
            // cell.
            connection.Insert(new Category { CategoryId = 21, CategoryName = "Remark", CategoryType = "String", CategoryIsMandatory = true, QuestionId = 11, LocationId = 1, ObjectId = 3, ControlId = 2, OrganisationId = 30 });
        }

        public void Dispose()
        {
            platform.Dispose();
        }

        [Fact]
        public void YesAnswerWithItsCategoryIsQueuedAsATransaction()
        {
            var question = Open();
            var remark = Assert.IsType<CellCustomValueCategory>(question.Content.Single());

            question.YesCommand.Execute();
            // The mandatory remark is still empty, so the first Yes must queue nothing.
            Assert.Equal(0, Mvx.Resolve<ITransactionRepository>().GetTransactionCount());

            remark.Value = "hinge loose";
            question.YesCommand.Execute();
            WaitFor(() => Mvx.Resolve<ITransactionRepository>().GetTransactionCount() == 1);

            var transaction = Mvx.Resolve<ITransactionRepository>().GetTransactionsByGuid().Single();
            Assert.Equal("true", transaction.Answer);
            Assert.Equal(11, transaction.QuestionsId);
            Assert.Equal("hinge loose", transaction.Categories.Single().CategoryAnswer);
        }

        [Fact]
        public void SavedDraftIsShownAgainAndNotQueued()
        {
            var question = Open();
            ((CellCustomValueCategory)question.Content.Single()).Value = "hinge loose";

            question.SaveCommand.Execute();
            // Saving finishes in the background, so the test polls until a temporary entry
            // appears.
            WaitFor(() => Mvx.Resolve<ITemporaryRepository>().GetTemporaries(3, 1, 2).Any());

            var reopened = Open();
            Assert.Equal("hinge loose", ((CellCustomValueCategory)reopened.Content.Single()).Value);
            Assert.Equal(0, Mvx.Resolve<ITransactionRepository>().GetTransactionCount());
        }

        BoolQuestionViewModel Open()
        {
            var values = new { questionId = 11L, controlId = 2L, locationId = 1L, objectId = 3L, parentControlId = 2L, isSaveButtonVisible = true, fullChecklistDoneRequired = false };
            var request = new MvxViewModelRequest(typeof(BoolQuestionViewModel), new MvxBundle(values.ToSimplePropertyDictionary()), null);
            var question = (BoolQuestionViewModel)new MvxViewModelLoader().LoadViewModel(request, null);
            question.OnCreate();
            question.OnResume();
            WaitFor(() => question.Content != null);
            return question;
        }

        /// <summary>
        /// Checks the condition every 50 ms, up to 100 times (about five seconds), then asserts it
        /// once more so that a timeout fails the test.
        /// </summary>
        static void WaitFor(Func<bool> condition)
        {
            for (var i = 0; i < 100 && !condition(); i++)
            {
                Thread.Sleep(50);
            }
            Assert.True(condition());
        }
    }
}
