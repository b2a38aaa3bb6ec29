using System;
using Android.Graphics;
using Android.Views;
using AndroidX.Core.Content;
using MvvmCross.Binding.Droid.Target;

namespace QuaneTo.Droid
{
    /// <summary>
    /// Applies a colour resource id as background colour; a non-int value or an unknown id leaves
    /// the background as it was.
    /// </summary>
    public class BackgroundColorIdBinding : MvxAndroidTargetBinding
    {
        public BackgroundColorIdBinding(View view) : base(view) { }

        public override Type TargetType => typeof(int);

        protected override void SetValueImpl(object target, object value)
        {
            try
            {
                var view = target as View;
                var colorId = (int)value;
                view.SetBackgroundColor(new Color(ContextCompat.GetColor(view.Context, colorId)));
            }
            catch (Exception)
            {
            }
        }
    }
}
