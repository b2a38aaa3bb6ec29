using Android.OS;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Droid.Support.V4;
using QuaneTo.Core;

namespace QuaneTo.Droid
{
    /// <summary>
    /// One page of the media gallery: the photo or video of one element, filling the page.
    /// </summary>
    public class MediaElementFragment : MvxFragment
    {
        public MediaElementFragment(CellMedia mediaElement)
        {
            DataContext = mediaElement;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var image = new ImageView(Activity);

            var set = this.CreateBindingSet<MediaElementFragment, CellMedia>();
            set.Bind(image).For("MediaFile").To(vm => vm.File);
            set.Apply();

            return image;
        }
    }
}
