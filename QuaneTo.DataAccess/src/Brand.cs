/*
 * Holds color settings as plain strings, one per themed interface element. It has no attributes,
 * so JSON mapping uses the property names as they stand.
 */
namespace QuaneTo.DataAccess
{
    public class Brand
    {
        public string PrimaryColor { get; set; }

        public string AccentColor { get; set; }

        public string TopbarColor { get; set; }

        public string ButtonColor { get; set; }

        public string TabbarSelectedColor { get; set; }

        public string TabbarUnselectedColor { get; set; }

        public string ListFirstAccentColor { get; set; }

        public string ListSecondAccentColor { get; set; }

        public string ChatMessageAccentColor { get; set; }
    }
}
