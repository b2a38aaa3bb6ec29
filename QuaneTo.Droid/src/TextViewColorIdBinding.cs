/*
 * Applies a color resource id, such as one from IsScannedValidToColorConverter, as the text color
 * of a TextView.
 */
using System;
using Android.Graphics;
using Android.Widget;
using AndroidX.Core.Content;
using MvvmCross.Binding.Droid.Target;
using Xamarin.Essentials;
using Color = Android.Graphics.Color;

namespace QuaneTo.Droid
{
    public class TextViewColorIdBinding : MvxAndroidTargetBinding
    {
        public TextViewColorIdBinding(TextView view) : base(view) { }

        public override Type TargetType => typeof(int);

        protected override void SetValueImpl(object target, object value)
        {
            try
            {                
                var textView = target as TextView;
                var colorId = (int)value;
                // ContextCompat resolves the id against the view's context and theme on every API
                // level.
                var color = new Color(ContextCompat.GetColor(textView.Context, colorId));
              

                // Any failure, such as a null value, a non-int value or an unknown resource id, is
                // swallowed. The text color then stays as it was.
                textView.SetTextColor(color);
            }
            catch (Exception)
            {

            }   
        }
    }
}
