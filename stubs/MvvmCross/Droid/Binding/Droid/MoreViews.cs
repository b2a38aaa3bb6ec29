// Stand-in for more of MvvmCross 5's bindable Android views (MvvmCross.Binding.Droid.Views): a grid of
// bound item views and an auto-complete text field.
using System;
using System.Collections;
using System.Windows.Input;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace MvvmCross.Binding.Droid.Views
{
    public class MvxGridView : GridView
    {
        /// <summary>
        /// MvxItemTemplate is not read from attrs here, unlike MvvmCross; ItemTemplateId stays 0
        /// until set.
        /// </summary>
        public MvxGridView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Adapter = new MvxAdapter(context);
            base.ItemClick += (sender, e) =>
            {
                var item = Adapter?.GetRawItem(e.Position);
                if (ItemClick != null && ItemClick.CanExecute(item))
                {
                    ItemClick.Execute(item);
                }
            };
        }

        protected MvxGridView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public new IMvxAdapter Adapter
        {
            get { return base.Adapter as IMvxAdapter; }
            set { base.Adapter = value; }
        }

        public IEnumerable ItemsSource
        {
            get { return Adapter?.ItemsSource; }
            set { Adapter.ItemsSource = value; }
        }

        public int ItemTemplateId
        {
            get { return Adapter.ItemTemplateId; }
            set { Adapter.ItemTemplateId = value; }
        }

        public new ICommand ItemClick { get; set; }
    }

    public class MvxAutoCompleteTextView : AutoCompleteTextView
    {
        /// <summary>
        /// Adds nothing to AutoCompleteTextView here, unlike MvvmCross, whose version has
        /// ItemsSource, PartialText and SelectedObject.
        /// </summary>
        public MvxAutoCompleteTextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected MvxAutoCompleteTextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}
