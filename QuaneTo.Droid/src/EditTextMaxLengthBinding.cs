/*
 * Binds an integer to the maximum number of characters an EditText accepts by installing a length
 * input filter.
 */
using System;
using Android.Text;
using Android.Widget;
using MvvmCross.Binding.Droid.Target;
using MvvmCross.Platform.Droid;

namespace QuaneTo.Droid
{
    public class EditTextMaxLengthBinding : MvxAndroidTargetBinding
    {
        public EditTextMaxLengthBinding(EditText view) : base(view)
        {
        }

        public override Type TargetType
        {
            get { return typeof(Int32); }
        }

        protected override void SetValueImpl(object target, object value)
        {
            try
            {
                var editText = target as EditText;
                int newValue = (int)value;
                // Zero or negative values leave the current filters untouched. A positive value
                // replaces all existing filters with the single length filter. A non-int value
                // makes the cast above throw, and the exception is logged as an error.
                if (newValue > 0)
                {
                    editText.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(newValue) });
                }
            }
            catch (Exception ex)
            {
                QuaneTo.Core.Utils.Logger.Instance.SendLog(ex, DataAccess.LogType.Error);
            }
        }
    }
}
