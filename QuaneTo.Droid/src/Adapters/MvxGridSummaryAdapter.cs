/*
 * Lines up the label column of grid summary rows. When a non-empty List<GridSummaryItem> is set,
 * every Name is measured in bold and the largest width is kept. GetView sets that width on each
 * row's dynamicControlContainerText view. Unlike the dictionary adapters, it measures each name
 * rather than picking by character count.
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
    public class MvxGridSummaryAdapter : MvxAdapterWithChangedEvent
    {
        /// <summary>
        /// Only ever grows. The loop starts from the current value, so a later list with shorter
        /// names keeps an earlier, larger width.
        /// </summary>
        private int? maxKeyItemViewWidth;

        public MvxGridSummaryAdapter(Context context) : base(context)
        {
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = base.GetView(position, convertView, parent);
            if (maxKeyItemViewWidth != null)
                view.FindViewById(Resource.Id.dynamicControlContainerText).LayoutParameters.Width = (int)maxKeyItemViewWidth;
            return view;
        }

        protected override void SetItemsSource(IEnumerable value)
        {
            List<GridSummaryItem> list = value as List<GridSummaryItem>;

            if (list != null && list.Any())
            {
                foreach (var v in list)
                {
                    int width = (int)CalculateWidth(v.Name);
                    // Null counts as smaller than any width, so the first measured name always
                    // sets the value.
                    if (maxKeyItemViewWidth == null || maxKeyItemViewWidth < width)
                        maxKeyItemViewWidth = width;
                }
            }

            base.SetItemsSource(value);
        }

        public double CalculateWidth(string text)
        {
            text = $"{text}{"_"}";

            Rect textRect = new Rect();
            TextView textView = new TextView(this.Context);
            textView.TextSize = this.Context.Resources.GetDimension(Resource.Dimension.text_size_small);
            // Measured in bold, so the width fits the bold label text.
            textView.SetTypeface(null, TypefaceStyle.Bold);
            textView.Paint.GetTextBounds(text, 0, text.Length, textRect);
            float keyWidth = (textRect.Width() / this.Context.Resources.DisplayMetrics.ScaledDensity);
            // The cap is the screen width minus 150 dp. For example, 1080 px at a density of 3
            // gives 1080 − 450 = 630.
            float maxWidth = this.Context.Resources.DisplayMetrics.WidthPixels - (150f * this.Context.Resources.DisplayMetrics.Density);

            return keyWidth > maxWidth ? maxWidth : keyWidth;
        }
    }
}
