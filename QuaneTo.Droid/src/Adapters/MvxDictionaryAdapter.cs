/*
 * Gives every row's key view the same width so the key column lines up. When a non-empty
 * List<ChatInfoModel> is set as the source, the longest Name is measured and the width is cached.
 * GetView then applies that width to each row's DictionaryItemKey view. Sources of any other type
 * leave the cached width unchanged.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using QuaneTo.Core;
using MvvmCross.Binding.Droid.Views;
using MvvmCross.Platform.Converters;
using MvvmCross.Platform.UI;

namespace QuaneTo.Droid.Adapters
{
    public class MvxDictionaryAdapter : MvxAdapterWithChangedEvent
    {
        /// <summary>
        /// Null until a non-empty ChatInfoModel list arrives. It keeps its last value when a later
        /// source is empty or of another type.
        /// </summary>
        private int? maxKeyItemViewWidth;

        public MvxDictionaryAdapter(Context context) : base(context)
        {
        }
        
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = base.GetView(position, convertView, parent);
            // With no measured width, rows keep the width from their layout.
            if (maxKeyItemViewWidth != null)
                view.FindViewById(Resource.Id.DictionaryItemKey).LayoutParameters.Width = (int)maxKeyItemViewWidth;
            return view;
        }

        protected override void SetItemsSource(IEnumerable value)
        {
            List<ChatInfoModel> list = value as List<ChatInfoModel>;
            if (list != null && list.Count > 0)
            {
                // Picks the longest name by character count, not by drawn width. Because the
                // comparison is strict, a tie keeps the earlier item: "Ann", "Bob" gives "Ann".
                var maxKeyItem = list.Aggregate((max, cur) => max.Name.Length > cur.Name.Length ? max : cur).Name;
                maxKeyItemViewWidth = (int)CalculateWidth(maxKeyItem);
            }
            base.SetItemsSource(value);
        }
        
        public double CalculateWidth(string text)
        {
            // The appended "_" adds one character of slack to the measured text.
            text = $"{text}{"_"}";

            Rect textRect = new Rect();
            TextView textView = new TextView(this.Context);
            textView.TextSize = this.Context.Resources.GetDimension(Resource.Dimension.text_size_small);
            textView.Paint.GetTextBounds(text, 0, text.Length, textRect);
            // Converts the pixel bounds using the scaled density. For example, 300 px at a scale
            // of 3 gives 100.
            float keyWidth = (textRect.Width() / this.Context.Resources.DisplayMetrics.ScaledDensity);
            // The cap is 40% of the screen width in pixels. For example, 1080 px gives 432.
            double maxWidth = this.Context.Resources.DisplayMetrics.WidthPixels * 0.4;

            return keyWidth > maxWidth ? maxWidth : keyWidth;
        }
    }
}
