/*
 * Single lock object, static, so every class deriving from here shares it.
 */
namespace Galnolio.DataAccess
{
    public class BaseDatabaseLock
    {
        protected static object DatabaseLock = new object();

    }
}
