/*
 * Wraps a list of chat tasks, which may hold CheckTask or NoteTask items.
 */
using System.Collections.Generic;

namespace QuaneTo.Core
{
    public class GridContent
    {
        public List<ChatTaskList> TaskList { get; set; }
    }
}
