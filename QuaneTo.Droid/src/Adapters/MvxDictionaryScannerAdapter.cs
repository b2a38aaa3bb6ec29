/*
 * Lines up the key column of scanner detail rows. When a non-empty
 * ObservableCollection<ScannerInfoDetail> is set, the longest Key is measured once and the width
 * is cached. GetView then sets that width on each row's DictionaryItemKey view. Other source types
 * keep whatever width was cached before.
 */
using System.Collections;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.Droid.Views;
using QuaneTo.Core;
using System.Collections.ObjectModel;

namespace QuaneTo.Droid.Adapters
{
    public class MvxDictionaryScannerAdapter : MvxAdapterWithChangedEvent
    {
        /// <summary>
        /// Null until the first non-empty scanner collection. It is not cleared when a later source
        /// is empty or of another type.
        /// </summary>
        private int? maxKeyItemViewWidth;

        public MvxDictionaryScannerAdapter(Context context) : base(context)
        {
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = base.GetView(position, convertView, parent);
            // If nothing was measured yet, the row keeps its layout width.
            if (maxKeyItemViewWidth != null)
                view.FindViewById(Resource.Id.DictionaryItemKey).LayoutParameters.Width = (int)maxKeyItemViewWidth;
            return view;
        }

        protected override void SetItemsSource(IEnumerable value)
        {
            ObservableCollection<ScannerInfoDetail> list = value as ObservableCollection<ScannerInfoDetail>;
            if (list != null && list.Count > 0)
            {
                // Compares keys by character count. A tie keeps the earlier entry because the
                // comparison is strict.
                var maxKeyItem = list.Aggregate((max, cur) => max.Key.Length > cur.Key.Length ? max : cur).Key;
                maxKeyItemViewWidth = (int)CalculateWidth(maxKeyItem);
            }
            base.SetItemsSource(value);
        }

        public double CalculateWidth(string text)
        {
            // Adds one "_" of padding to the measured text.
            text = $"{text}{"_"}";

            Rect textRect = new Rect();
            TextView textView = new TextView(this.Context);
            textView.TextSize = this.Context.Resources.GetDimension(Resource.Dimension.text_size_small);
            textView.Paint.GetTextBounds(text, 0, text.Length, textRect);
            // Pixel width divided by scaled density. For example, 240 px at a scale of 2 gives
            // 120.
            float keyWidth = (textRect.Width() / this.Context.Resources.DisplayMetrics.ScaledDensity);
            // The result is capped at 40% of the screen width. For example, 720 px gives 288.
            double maxWidth = this.Context.Resources.DisplayMetrics.WidthPixels * 0.4;

            return keyWidth > maxWidth ? maxWidth : keyWidth;
        }
    }
}
