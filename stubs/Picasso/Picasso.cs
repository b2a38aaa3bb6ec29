// Stand-in for the Square Picasso image loader binding (Square.Picasso): QuaneTo.Droid imports the namespace
// (Setup, MediaGalleryActivity) and calls nothing in it, so the loader here has no members.
using Android.Runtime;

namespace Square.Picasso
{
    [Register("com/squareup/picasso/Picasso", DoNotGenerateAcw = true)]
    public partial class Picasso : Java.Lang.Object
    {
        Picasso()
        {
        }
    }
}
