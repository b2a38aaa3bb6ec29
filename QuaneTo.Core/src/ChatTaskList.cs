namespace QuaneTo.Core
{
    /// <summary>
    /// Base item of a chat task grid; CheckTask and NoteTask set IsEditable differently.
    /// </summary>
    public class ChatTaskList
    {
        public string GUID { get; set; }
        public bool IsEditable { get; set; }
        /// <summary>
        /// Id kategorii chata, gdzie taki ChatTaskList się
        /// znajduje
        /// </summary>
        public int? CategoryId { get; set; }
        public string PlainText { get; set; }
        public string Key { get; set; }
        public string Name { get; set; }
    }
}
