namespace QuaneTo.DataAccess
{
    /// <summary>
    /// Question types, parsed from and compared with the server's type names, so each spelling
    /// is its own value.
    /// </summary>
    public enum QuestionType
    {
        Issue,
        IssueNoAttachment,
        Attachment,
        Deviation,
        YesNo,
        Scale,
        Temperature,
        TemperatureScannable,
        TEMPERATURE,
        TMPSENSOR,
        DateTime,
        TextReadOnly
    }
}
