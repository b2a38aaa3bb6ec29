/*
 * Extends Question with an attached Temporary record.
 */
namespace QuaneTo.DataAccess
{
    public class QuestionDetails : Question
    {
        public Temporary Temporary { get; set; }
    }
}
