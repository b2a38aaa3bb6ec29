/*
 * Holds a category id with its answer text; unlike the other types here, it does not derive from
 * BaseEntity.
 */
namespace QuaneTo.DataAccess
{
    public class Grid
    {
        public int CategoryId { get; set; }
        public string CategoryAnswer { get; set; }

        public Grid(int categoryId, string categoryAnswer)
        {
            CategoryId = categoryId;
            CategoryAnswer = categoryAnswer;
        }
    }
}
