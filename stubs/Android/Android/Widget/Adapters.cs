// Stand-in for Mono.Android's adapter base (Android.Widget.BaseAdapter): tells its observers when its data
// changed so the list shown from it is built again.
using System;
using System.Collections.Generic;
using Android.Database;
using Android.Runtime;
using Android.Views;

namespace Android.Widget
{
    [Register("android/widget/SpinnerAdapter", "", "Android.Widget.ISpinnerAdapterInvoker")]
    public partial interface ISpinnerAdapter : IAdapter
    {
        View GetDropDownView(int position, View convertView, ViewGroup parent);
    }

    [Register("android/widget/BaseAdapter", DoNotGenerateAcw = true)]
    public abstract partial class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
    {
        readonly List<DataSetObserver> observers = new List<DataSetObserver>();

        protected BaseAdapter()
        {
        }

        protected BaseAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public abstract int Count { get; }

        public abstract Java.Lang.Object GetItem(int position);

        public abstract long GetItemId(int position);

        public abstract View GetView(int position, View convertView, ViewGroup parent);

        public virtual View GetDropDownView(int position, View convertView, ViewGroup parent)
        {
            return GetView(position, convertView, parent);
        }

        public virtual int ViewTypeCount => 1;

        public virtual int GetItemViewType(int position) => 0;

        public virtual bool HasStableIds => false;

        public virtual bool IsEmpty => Count == 0;

        public virtual void RegisterDataSetObserver(DataSetObserver observer)
        {
            // Accepts null and the same observer twice, while Android's DataSetObservable throws
            // for both.
            observers.Add(observer);
        }

        public virtual void UnregisterDataSetObserver(DataSetObserver observer)
        {
            // An observer that was never registered is ignored here, while Android throws
            // IllegalStateException for it.
            observers.Remove(observer);
        }

        public virtual void NotifyDataSetChanged()
        {
            foreach (var observer in observers.ToArray())
            {
                observer.OnChanged();
            }
        }

        public virtual void NotifyDataSetInvalidated()
        {
            foreach (var observer in observers.ToArray())
            {
                observer.OnInvalidated();
            }
        }
    }

    [Register("android/widget/BaseAdapter", DoNotGenerateAcw = true)]
    public abstract partial class BaseAdapter<T> : BaseAdapter
    {
        protected BaseAdapter()
        {
        }

        protected BaseAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public abstract T this[int position] { get; }

        public override Java.Lang.Object GetItem(int position)
        {
            var item = this[position];
            return item as Java.Lang.Object;
        }
    }

    /// <summary>Lays out every item of an adapter as the list's children, again whenever the adapter changes.</summary>
    internal sealed class AdapterItemsObserver : DataSetObserver
    {
        readonly ViewGroup list;
        readonly Func<IAdapter> adapter;

        public AdapterItemsObserver(ViewGroup list, Func<IAdapter> adapter)
        {
            this.list = list;
            this.adapter = adapter;
        }

        public override void OnChanged()
        {
            Relayout(list, adapter());
        }

        public override void OnInvalidated()
        {
            Relayout(list, adapter());
        }

        public static void Relayout(ViewGroup list, IAdapter adapter)
        {
            App.AndroidSystem.RunOnUiThread(() =>
            {
                list.RemoveAllViews();
                if (adapter == null)
                {
                    return;
                }
                // A view is made for every item, each time with no view to reuse, while Android's
                // ListView makes only the rows on screen and passes recycled rows in as
                // convertView.
                for (int position = 0; position < adapter.Count; position++)
                {
                    var view = adapter.GetView(position, null, list);
                    if (view != null && view.Parent == null)
                    {
                        list.AddView(view);
                    }
                }
            });
        }
    }
}
