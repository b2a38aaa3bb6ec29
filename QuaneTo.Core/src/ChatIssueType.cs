namespace QuaneTo.Core
{
    /// <summary>
    /// One entry of the chat issue type picker: the translated name shown and the type it selects.
    /// </summary>
    public class ChatIssueType
    {
        public string Name { get; private set; }
        public ChatIssueTypeEnum Type { get; private set; }

        public ChatIssueType(string name, ChatIssueTypeEnum type)
        {
            Name = name;
            Type = type;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
