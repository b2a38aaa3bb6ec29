/*
 * Checks how DataRepository filters master data by the organisation id stored in settings. The
 * first test seeds controls and questions for two organisations. It expects only organisation
 * 10005's control that has a question of type Issue, returned together with that question. The
 * second test expects GetQuestions(0, 0, 2) to return only question 12 of the organisation.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using QuaneTo.DataAccess;
using Xunit;

namespace QuaneTo.DataAccess.Tests
{
    public class MasterDataTests : DatabaseTest
    {
        [Fact]
        public async Task TheOrganisationsControlsWithQuestionsOfTheTypeAreListed()
        {
            // The organisation id is saved as a string setting, as the repository reads it from
            // settings rather than taking it as an argument.
            new SettingsDbRepositoy(Connection).SaveSettings(SettingsKeys.OrganizationId.ToString(), "10005");
            Connection.InsertAll(new[]
            {
                new Control { ControlId = 1, ControlName = "Kitchen", OrganisationId = 10005 },
                new Control { ControlId = 2, ControlName = "Bakery", OrganisationId = 10005 },
                new Control { ControlId = 3, ControlName = "Other site", OrganisationId = 2 }
            });
            Connection.InsertAll(new[]
            {
                new Question { QuestionsID = 11, QuestionName = "Any issue?", QuestionType = "Issue", ControlId = 1, OrganisationId = 10005 },
                new Question { QuestionsID = 12, QuestionName = "Clean?", QuestionType = "YesNo", ControlId = 2, OrganisationId = 10005 },
                new Question { QuestionsID = 13, QuestionName = "Any issue?", QuestionType = "Issue", ControlId = 3, OrganisationId = 2 }
            });

            // Control 3 also has an Issue question but belongs to organisation 2, and control 2
            // belongs to 10005 but its question is YesNo, so only control 1 remains.
            var controls = await new DataRepository(Connection, null).GetControls(new List<string> { "Issue" });

            var control = Assert.Single(controls);
            Assert.Equal("Kitchen", control.ControlName);
            Assert.Equal(11, control.OneQuestion.QuestionsID);
        }

        [Fact]
        public async Task QuestionsAreFoundByTheirProcessAlone()
        {
            new SettingsDbRepositoy(Connection).SaveSettings(SettingsKeys.OrganizationId.ToString(), "10005");
            Connection.InsertAll(new[]
            {
                new Question { QuestionsID = 11, QuestionName = "Any issue?", QuestionType = "Issue", ControlId = 1, OrganisationId = 10005 },
                new Question { QuestionsID = 12, QuestionName = "Clean?", QuestionType = "YesNo", ControlId = 2, OrganisationId = 10005 }
            });

            // The first two arguments are zero, yet a single question still comes back.
            var questions = await new DataRepository(Connection, null).GetQuestions(0, 0, 2);

            Assert.Equal(12, Assert.Single(questions).QuestionsID);
        }
    }
}
