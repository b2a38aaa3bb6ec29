// Stand-in for AndroidX's PagerAdapter.PositionNone/PositionUnchanged, what GetItemPosition answers
// for a page that is gone or that stays where it is.
namespace AndroidX.ViewPager.Widget
{
    public abstract partial class PagerAdapter
    {
        public const int PositionUnchanged = -1;
        public const int PositionNone = -2;
    }
}
