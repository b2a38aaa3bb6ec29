namespace QuaneTo.DataAccess
{
    /// <summary>
    /// Result of receiving a despatch advice, sent as its integer: 1 received as expected, 2 not.
    /// </summary>
    public enum DespatchAdviceStatus
    {
        Completed = 1,
        Uncompleted = 2,
        Accepted = Completed,
        Done = Completed,
        Failed = Uncompleted
    }
}
