// Stand-in for Mono.Android's Android.Widget.AbsSpinner/Spinner: the adapter's items with one selected
// (the first once there are items); choosing one (SetSelection) selects it at once and, as Android
// reports a selection when the spinner lays itself out, raises ItemSelected for the position then
// selected once the UI loop's current work is done.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public abstract partial class AdapterView
    {
        public const int InvalidPosition = -1;

        public event EventHandler<ItemSelectedEventArgs> ItemSelected;

        protected void RaiseItemSelected(int position)
        {
            // The view passed is always null and the id is the position in this stub, unlike
            // Android, which passes the selected item's view and the adapter's item id for that
            // position.
            ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, null, position, position));
        }

        public partial class ItemSelectedEventArgs : EventArgs
        {
            public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id)
            {
                Parent = parent;
                View = view;
                Position = position;
                Id = id;
            }

            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }
    }

    [Register("android/widget/AbsSpinner", DoNotGenerateAcw = true)]
    public abstract partial class AbsSpinner : AdapterView<ISpinnerAdapter>
    {
        ISpinnerAdapter adapter;
        SelectionObserver observer;
        int reported = InvalidPosition;

        protected AbsSpinner(Context context) : base(context) { }
        protected AbsSpinner(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected AbsSpinner(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public int SelectedItemPosition { get; private set; } = InvalidPosition;

        protected override Java.Lang.Object RawAdapter
        {
            get { return adapter as Java.Lang.Object; }
            set { Adapter = value as ISpinnerAdapter; }
        }

        public override ISpinnerAdapter Adapter
        {
            get { return adapter; }
            set
            {
                // Only a BaseAdapter gets the observer in this stub, so other adapters never
                // reselect when their data changes; Android registers the observer on any adapter
                // it is given.
                if (adapter is BaseAdapter oldAdapter && observer != null)
                {
                    oldAdapter.UnregisterDataSetObserver(observer);
                }
                adapter = value;
                observer = observer ?? new SelectionObserver(this);
                (adapter as BaseAdapter)?.RegisterDataSetObserver(observer);
                SelectedItemPosition = InvalidPosition;
                observer.OnChanged();
            }
        }

        public void SetSelection(int position)
        {
            if (position == SelectedItemPosition)
            {
                return;
            }
            SelectedItemPosition = position;
            Android.App.AndroidSystem.Post(() =>
            {
                if (SelectedItemPosition != reported)
                {
                    reported = SelectedItemPosition;
                    if (reported != InvalidPosition)
                    {
                        RaiseItemSelected(reported);
                    }
                }
            });
        }

        sealed class SelectionObserver : Android.Database.DataSetObserver
        {
            readonly AbsSpinner spinner;

            public SelectionObserver(AbsSpinner spinner)
            {
                this.spinner = spinner;
            }

            public override void OnChanged()
            {
                var count = spinner.adapter?.Count ?? 0;
                if (spinner.SelectedItemPosition >= count || (spinner.SelectedItemPosition == InvalidPosition && count > 0))
                {
                    spinner.SetSelection(count > 0 ? 0 : InvalidPosition);
                }
            }

            public override void OnInvalidated()
            {
                OnChanged();
            }
        }
    }

    [Register("android/widget/Spinner", DoNotGenerateAcw = true)]
    public partial class Spinner : AbsSpinner
    {
        public Spinner(Context context) : base(context) { }
        public Spinner(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected Spinner(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }
}
