/*
 * Rotates an image to follow a bound angle in radians, animating from the previous angle to the
 * new one over 500 ms around the image's bottom centre.
 */
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using Java.Lang;
using MvvmCross.Binding.Droid.Target;
using System;

namespace QuaneTo.Droid
{
    public class RotationImageBinding : MvxAndroidTargetBinding
    {
        public float lastRotation = 0;
        public RotationImageBinding(ImageView imageView) : base(imageView)
        {
        }

        public override Type TargetType => typeof(float);

        protected override void SetValueImpl(object target, object value)
        {
            var imageView = target as ImageView;
            // Radians become degrees shifted by -90, so π/2 gives 0 degrees and π gives 90.
            float fAng = (float)(((float)value) * 180 / System.Math.PI - 90);
            var a = new RotateAnimation(lastRotation, fAng, Dimension.RelativeToSelf, 0.5f, Dimension.RelativeToSelf, 1f);
            a.Duration = 500;
            a.FillAfter = true;
            a.FillEnabled = true;
            imageView.StartAnimation(a);
            // Remembered so that the next animation starts where this one ended.
            lastRotation = fAng;
        }
    }
}
