namespace Galnolio.DataAccess
{
    /// <summary>
    /// Entities must expose their key here so the repository can find and delete rows by key.
    /// </summary>
    public abstract class BaseEntity
    {
        // getter, so it doesnt create a new column in the db.
        public abstract object PrimaryKey { get; }
    }
}
