/*
 * Sets an EditText's input type from a bound core keyboard type value, so the soft keyboard shown
 * matches the field.
 */
using Android.Text;
using Android.Widget;
using MvvmCross.Binding.Droid.Target;
using System;

namespace QuaneTo.Droid
{
    /// <summary>
    /// Maps the core keyboard type to an Android input type.
    /// </summary>
    public class KeyboardTypeBinding : MvxAndroidTargetBinding
    {
        public float lastRotation = 0;
        public KeyboardTypeBinding(EditText editText) : base(editText)
        {
        }

        public override Type TargetType => typeof(Core.KeyboardType);

        /// <summary>
        /// Runs for each new bound value; any keyboard type other than the three cases below leaves
        /// the current input type unchanged.
        /// </summary>
        protected override void SetValueImpl(object target, object value)
        {
            var editText = target as EditText;
            switch ((Core.KeyboardType)value)
            {
                case Core.KeyboardType.Default:
                    // Assigning the whole input type replaces any number flags set by an earlier
                    // value, leaving plain text.
                    editText.InputType = InputTypes.ClassText;
                    break;
                case Core.KeyboardType.Numbers:
                    // Numbers allow a sign only; Decimal also allows a decimal point.
                    editText.InputType = InputTypes.ClassNumber | InputTypes.NumberFlagSigned;
                    break;
                case Core.KeyboardType.Decimal:
                    editText.InputType = InputTypes.ClassNumber | InputTypes.NumberFlagSigned | InputTypes.NumberFlagDecimal;
                    break;
            }
        }
    }
}
