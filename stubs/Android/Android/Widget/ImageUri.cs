// Stand-in for Mono.Android's ImageView.SetImageURI: the view shows the image at that address (kept,
// not decoded: there is no rendering).
namespace Android.Widget
{
    public partial class ImageView
    {
        public Android.Net.Uri ImageUri { get; private set; }

        public virtual void SetImageURI(Android.Net.Uri uri)
        {
            ImageUri = uri;
        }
    }
}
