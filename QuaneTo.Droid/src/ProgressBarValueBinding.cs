/*
 * Binds an int to a ProgressBar's progress, set without animation (the false argument).
 */
using Android.Widget;
using MvvmCross.Binding.Droid.Target;
using System;

namespace QuaneTo.Droid
{
    public class ProgressBarValueBinding : MvxAndroidTargetBinding
    {
        public ProgressBarValueBinding(ProgressBar view) : base(view)
        {
        }

        public override Type TargetType
        {
            get
            {
                return typeof(int);
            }
        }

        protected override void SetValueImpl(object target, object value)
        {
            var pb = target as ProgressBar;
            // The value must be a boxed int; null or another type throws here.
            var progress = (int)value;

            pb.SetProgress(progress, false);
        }

    }
}
