/*
 * A chat task holding a free-text note; its constructor marks it not editable.
 */
namespace QuaneTo.Core
{
    public class NoteTask : ChatTaskList
    {
        public string Note { get; set; }

        public NoteTask(string note)
        {
            IsEditable = false;
            Note = note;
        }
    }
}
