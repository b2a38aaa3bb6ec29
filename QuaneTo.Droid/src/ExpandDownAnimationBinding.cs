/*
 * Binds a boolean to a rotation of the target view. True flips the view to 180 degrees and false
 * turns it back to 0.
 */
using Android.Animation;
using Android.Content.Res;
using Android.Graphics;
using Android.Views;
using Android.Views.Animations;
using Galnolio.MvvmCross.Logger;
using MvvmCross.Binding.Droid.Target;
using System;
using Size = Android.Animation.ValueAnimator;
using Color = Android.Graphics.Color;

namespace QuaneTo.Droid
{
    public class ExpandDownAnimationBinding : MvxAndroidTargetBinding
    {
        public ExpandDownAnimationBinding(object target) : base(target) { }

        public override Type TargetType => typeof(bool);

        protected override void SetValueImpl(object target, object value)
        {
            var view = target as View;

            if (value != null)
            {
                if (value is bool expanded)
                {
                    // Both directions pivot on the view's own centre (0.5 of its width and height)
                    // and run for 80 ms.
                    if (expanded)
                    {
                        var animation = new RotateAnimation(0f, 180f, Dimension.RelativeToSelf, 0.5f,
                                                            Dimension.RelativeToSelf, 0.5f)
                        {
                            Duration = 80,
                            FillAfter = true
                        };
                        view.StartAnimation(animation);
                    }
                    else
                    {
                        var animation = new RotateAnimation(180, 0f, Dimension.RelativeToSelf, 0.5f,
                                                            Dimension.RelativeToSelf, 0.5f)
                        {
                            Duration = 80,
                            FillAfter = true
                        };
                        view.StartAnimation(animation);
                    }
                }
            }
            
        }
    }
}
