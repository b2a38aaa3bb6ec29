/*
 * Checks that TryCreateTransactionsFromTemporary turns a locked Temporary answer into one queued
 * transaction. The transaction keeps the answer, note and categories, takes the user id from
 * settings and gets a UniqueId beginning with the device id. It can be found by the answer's Guid,
 * and the temporaries for that object, location and control are gone afterwards.
 */
using System.Collections.Generic;
using QuaneTo.DataAccess;
using Xunit;

namespace QuaneTo.DataAccess.Tests
{
    public class TransactionQueueTests : DatabaseTest
    {
        [Fact]
        public void ALockedAnswerBecomesAQueuedTransactionFoundByItsGuid()
        {
            new SettingsDbRepositoy(Connection).SaveSettings(SettingsKeys.UserId.ToString(), "1001");
            var temporaries = new TemporaryRepository(Connection);
            var answer = new Temporary
            {
                ObjectId = 1,
                LocationId = 2,
                ControlId = 3,
                QuestionsId = 4,
                Answer = "Yes",
                Note = "checked",
                QuestionType = "YesNo",
                IsLocked = true,
                Categories = new List<TransactionCategory> { new TransactionCategory { CategoryID = 7, CategoryAnswer = "12" } }
            };
            temporaries.SaveTemporary(answer);

            var transactions = new TransactionRepository(Connection, null);
            // The first three arguments match the answer's ObjectId, LocationId and ControlId, and
            // the last one its QuestionType.
            transactions.TryCreateTransactionsFromTemporary(1, 2, 3, "device-1", "YesNo");

            Assert.Equal(1, transactions.GetTransactionCount(false));
            // The lookup uses the Guid read from the answer object after SaveTemporary.
            var queued = transactions.GetTransactionByGuid(answer.Guid);
            Assert.Equal("Yes", queued.Answer);
            Assert.Equal("checked", queued.Note);
            Assert.Equal(1001, queued.UserId);
            Assert.StartsWith("device-1:", queued.UniqueId);
            Assert.Equal("12", Assert.Single(queued.Categories).CategoryAnswer);
            Assert.Empty(temporaries.GetTemporaries(1, 2, 3));
        }
    }
}
