/*
 * Sets a SeekBar's maximum from a bound integer.
 */
using Android.Widget;
using MvvmCross.Binding.Droid.Target;
using System;

namespace QuaneTo.Droid
{
    public class SeekBarMaxValueBinding : MvxAndroidTargetBinding
    {
        public SeekBarMaxValueBinding(SeekBar seekBar) : base(seekBar)
        {
        }

        public override Type TargetType => typeof(int);

        protected override void SetValueImpl(object target, object value)
        {
            var seekBar = target as SeekBar;
            // The unboxing cast needs a boxed int; a long or a string would throw
            // InvalidCastException.
            seekBar.Max = (int)value;
        }
    }
}
