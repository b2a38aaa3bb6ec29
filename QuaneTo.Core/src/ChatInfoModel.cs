namespace QuaneTo.Core
{
    /// <summary>
    /// One label and value row of the chat case details.
    /// </summary>
    public class ChatInfoModel
    {
        public string Name { get; private set; }
        public string Value { get; private set; }

        public ChatInfoModel(string name, string value)
        {
            Name = name;
            Value = value;
        }
    }
}
