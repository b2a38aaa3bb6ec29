using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using MvvmCross.Binding;
using MvvmCross.Binding.Droid.Target;

namespace QuaneTo.Droid
{
    /// <summary>
    /// A row that shows a date or time and opens a picker when tapped; what is picked replaces
    /// Value and raises ValueChanged.
    /// </summary>
    public abstract class PickerRelativeLayout : RelativeLayout
    {
        public event EventHandler ValueChanged;

        public DateTime? Value { get; set; }

        protected PickerRelativeLayout(Context context) : base(context)
        {
            Click += OnClick;
        }

        protected PickerRelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Click += OnClick;
        }

        protected PickerRelativeLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Click += OnClick;
        }

        /// <summary>
        /// Opens the picker on the current value, or on now when there is none.
        /// </summary>
        protected abstract void ShowPicker(DateTime current);

        protected void SetPickedValue(DateTime value)
        {
            Value = value;
            ValueChanged?.Invoke(this, EventArgs.Empty);
        }

        private void OnClick(object sender, EventArgs e)
        {
            ShowPicker(Value ?? DateTime.Now);
        }
    }

    /// <summary>
    /// Two-way binding of a date and time to a picker row: the bound value is shown in the
    /// picker, and a picked value is written back.
    /// </summary>
    public abstract class PickerRelativeLayoutBinding : MvxAndroidTargetBinding
    {
        protected PickerRelativeLayoutBinding(PickerRelativeLayout view) : base(view)
        {
        }

        public override Type TargetType => typeof(DateTime);

        public override MvxBindingMode DefaultMode => MvxBindingMode.TwoWay;

        protected override void SetValueImpl(object target, object value)
        {
            (target as PickerRelativeLayout).Value = value as DateTime?;
        }

        public override void SubscribeToEvents()
        {
            if (Target is PickerRelativeLayout view)
            {
                view.ValueChanged += OnValueChanged;
            }
        }

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing && Target is PickerRelativeLayout view)
            {
                view.ValueChanged -= OnValueChanged;
            }
            base.Dispose(isDisposing);
        }

        private void OnValueChanged(object sender, EventArgs e)
        {
            FireValueChanged((sender as PickerRelativeLayout).Value);
        }
    }
}
