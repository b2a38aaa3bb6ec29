/*
 * Declares an empty repository class with only a parameterless constructor.
 */
namespace QuaneTo.DataAccess
{
    public class GridRepository
    {
        public GridRepository()
        {
        }
    }
}
