/*
 * Declares an empty class whose only member is a parameterless constructor.
 */
namespace QuaneTo.DataAccess
{
    public class LoggerDbRepository
    {
        public LoggerDbRepository()
        {

        }
    }
}
