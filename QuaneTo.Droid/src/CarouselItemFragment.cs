using Android.OS;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Droid.Support.V4;
using QuaneTo.Core;

namespace QuaneTo.Droid
{
    /// <summary>
    /// One page of the media carousel: the photo or video of one gallery slot. The placeholder
    /// slot offers adding a picture; a filled slot opens for editing and has a remove button in
    /// its title, which the carousel shows only on the centred page.
    /// </summary>
    public class CarouselItemFragment : MvxFragment
    {
        private readonly float scale;
        private readonly ViewStates titleVisibility;

        public CellMedia MediaElement => DataContext as CellMedia;

        public CarouselItemFragment(CellMedia mediaElement, float scale, ViewStates titleVisibility)
        {
            // The page is built in code from this element, not restored from a layout.
            DataContext = mediaElement;
            this.scale = scale;
            this.titleVisibility = titleVisibility;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var root = new CarouselRelativeLayout(Activity) { Id = Resource.Id.root };
            root.SetScaleBoth(scale);

            var image = new ImageView(Activity);
            root.AddView(image);

            var titleView = new LinearLayout(Activity) { Id = Resource.Id.titleView, Visibility = titleVisibility };
            var removeButton = new ImageButton(Activity);
            titleView.AddView(removeButton);
            root.AddView(titleView);

            var set = this.CreateBindingSet<CarouselItemFragment, CellMedia>();
            set.Bind(image).For("MediaFile").To(vm => vm.File);
            set.Bind(removeButton).For("Click").To(vm => vm.RemoveCommand);
            if (MediaElement.IsEmpty)
            {
                set.Bind(image).For("Click").To(vm => vm.AddCommand);
            }
            else
            {
                set.Bind(image).For("Click").To(vm => vm.EditCommand);
            }
            set.Apply();

            return root;
        }
    }
}
