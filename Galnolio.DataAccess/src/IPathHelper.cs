/*
 * Exposes the directories used for database files and temporary files.
 */
namespace Galnolio.DataAccess
{
    public interface IPathHelper
    {
        string DatabaseDirectory { get; }

        string TemporaryDirectory { get; }
    }
}
