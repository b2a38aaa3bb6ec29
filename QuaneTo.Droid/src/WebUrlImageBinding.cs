using System;
using Android.Widget;
using Com.Nostra13.Universalimageloader.Core;
using MvvmCross.Binding.Droid.Target;

namespace QuaneTo.Droid
{
    /// <summary>
    /// Loads the image at a web address into the button through the image loader and its disk
    /// cache; an empty address leaves the image as it was.
    /// </summary>
    public class WebUrlImageBinding : MvxAndroidTargetBinding
    {
        public WebUrlImageBinding(ImageButton imageButton) : base(imageButton)
        {
        }

        public override Type TargetType => typeof(string);

        protected override void SetValueImpl(object target, object value)
        {
            var imageButton = target as ImageButton;
            var url = value as string;
            if (!string.IsNullOrEmpty(url))
            {
                ImageLoader.Instance.DisplayImage(url, imageButton);
            }
        }
    }
}
