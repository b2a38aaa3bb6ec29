/*
 * Extends Question with a completed count, a temporary count, and locked and blocked flags.
 */
namespace QuaneTo.DataAccess
{
    public class QuestionFacade : Question
    {
        public long CompletedElements { get; set; }

        public bool IsLocked { get; set; }

        public long TemporaryCount { get; set; }

        public bool IsBlocked { get; set; }
    }
}
