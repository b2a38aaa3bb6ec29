using System;
using Android.Views.Animations;
using Android.Widget;
using MvvmCross.Binding.Droid.Target;

namespace QuaneTo.Droid
{
    /// <summary>
    /// While true the image turns round its centre once a second, e.g. the sync icon while a sync
    /// runs; false stops it.
    /// </summary>
    public class AnimateImageBinding : MvxAndroidTargetBinding
    {
        public AnimateImageBinding(ImageView imageView) : base(imageView)
        {
        }

        public override Type TargetType => typeof(bool);

        protected override void SetValueImpl(object target, object value)
        {
            var imageView = target as ImageView;
            if (value is bool isAnimating && isAnimating)
            {
                var animation = new RotateAnimation(0, 360, Dimension.RelativeToSelf, 0.5f, Dimension.RelativeToSelf, 0.5f);
                animation.Duration = 1000;
                animation.RepeatCount = Animation.Infinite;
                animation.Interpolator = new LinearInterpolator();
                imageView.StartAnimation(animation);
            }
            else
            {
                imageView.ClearAnimation();
            }
        }
    }
}
