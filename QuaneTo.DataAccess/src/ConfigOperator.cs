namespace QuaneTo.DataAccess
{
    /// <summary>
    /// Comparison of a config rule.
    /// </summary>
    public enum ConfigOperator
    {
        Equal,
        NotEqual,
        Lesser,
        Greater,
        LessOrEqual,
        GreaterOrEqual
    }
}
