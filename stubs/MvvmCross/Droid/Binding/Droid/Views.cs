// Stand-in for MvvmCross 5's bindable Android views (MvvmCross.Binding.Droid.Views): adapters that turn an
// items source into one bound item view per item (inflated from the item template, its data context the
// item) and follow the source's collection changes; lists and linear layouts that show them.
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;

namespace MvvmCross.Binding.Droid.Views
{
    public interface IMvxAdapter : IListAdapter, ISpinnerAdapter
    {
        int ItemTemplateId { get; set; }

        IEnumerable ItemsSource { get; set; }

        object GetRawItem(int position);

        int GetPosition(object value);
    }

    /// <summary>The item view an adapter makes: the item template, bound to the item.</summary>
    public class MvxListItemView : FrameLayout, IMvxBindingContextOwner, IMvxLayoutInflaterHolder
    {
        public MvxListItemView(Context context, IMvxLayoutInflaterHolder layoutInflaterHolder, object dataContext, int templateId)
            : base(context)
        {
            BindingContext = new MvxAndroidBindingContext(context, layoutInflaterHolder, dataContext);
            TemplateId = templateId;
            Content = this.BindingInflate(templateId, this);
        }

        public IMvxBindingContext BindingContext { get; set; }
        public int TemplateId { get; }
        public View Content { get; }
        public LayoutInflater LayoutInflater => LayoutInflater.From(Context);

        public object DataContext
        {
            get { return BindingContext.DataContext; }
            set { BindingContext.DataContext = value; }
        }
    }

    public class MvxAdapter : BaseAdapter, IMvxAdapter
    {
        IEnumerable itemsSource;
        INotifyCollectionChanged watched;

        public MvxAdapter(Context context) : this(context, new MvxAndroidBindingContext(context, null))
        {
        }

        public MvxAdapter(Context context, IMvxAndroidBindingContext bindingContext)
        {
            Context = context;
            BindingContext = bindingContext;
        }

        protected MvxAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        protected Context Context { get; }
        protected IMvxAndroidBindingContext BindingContext { get; }

        public int ItemTemplateId { get; set; }
        /// <summary>
        /// Kept but never read: with no GetDropDownView override, drop-down rows fall back to
        /// BaseAdapter, which uses GetView and ItemTemplateId, whereas MvvmCross's adapter inflates
        /// them from this template.
        /// </summary>
        public int DropDownItemTemplateId { get; set; }

        public virtual IEnumerable ItemsSource
        {
            get { return itemsSource; }
            set { SetItemsSource(value); }
        }

        protected virtual void SetItemsSource(IEnumerable value)
        {
            if (ReferenceEquals(itemsSource, value))
            {
                return;
            }
            if (watched != null)
            {
                watched.CollectionChanged -= OnItemsSourceCollectionChanged;
            }
            itemsSource = value;
            watched = value as INotifyCollectionChanged;
            if (watched != null)
            {
                watched.CollectionChanged += OnItemsSourceCollectionChanged;
            }
            NotifyDataSetChanged();
        }

        protected virtual void OnItemsSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            NotifyDataSetChanged(e);
        }

        public virtual void NotifyDataSetChanged(NotifyCollectionChangedEventArgs e)
        {
            NotifyDataSetChanged();
        }

        public override int Count => itemsSource?.Cast<object>().Count() ?? 0;

        public virtual object GetRawItem(int position) => itemsSource?.Cast<object>().ElementAt(position);

        public virtual int GetPosition(object value)
        {
            var index = 0;
            foreach (var item in itemsSource ?? new object[0])
            {
                if (Equals(item, value))
                {
                    return index;
                }
                index++;
            }
            return -1;
        }

        public override Java.Lang.Object GetItem(int position) => new MvxJavaContainer(GetRawItem(position));

        public override long GetItemId(int position) => position;

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            return GetBindableView(convertView, GetRawItem(position), parent, ItemTemplateId);
        }

        protected virtual View GetBindableView(View convertView, object dataContext, ViewGroup parent, int templateId)
        {
            var itemView = convertView as MvxListItemView;
            if (itemView != null && itemView.TemplateId == templateId)
            {
                itemView.DataContext = dataContext;
                return itemView;
            }
            return new MvxListItemView(Context ?? parent?.Context, BindingContext?.LayoutInflaterHolder, dataContext, templateId);
        }
    }

    public class MvxAdapterWithChangedEvent : MvxAdapter
    {
        public MvxAdapterWithChangedEvent(Context context) : base(context)
        {
        }

        public MvxAdapterWithChangedEvent(Context context, IMvxAndroidBindingContext bindingContext) : base(context, bindingContext)
        {
        }

        protected MvxAdapterWithChangedEvent(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public event EventHandler<NotifyCollectionChangedEventArgs> DataSetChanged;

        public override void NotifyDataSetChanged(NotifyCollectionChangedEventArgs e)
        {
            base.NotifyDataSetChanged(e);
            DataSetChanged?.Invoke(this, e);
        }
    }

    /// <summary>A managed item handed to Java as a Java object.</summary>
    public class MvxJavaContainer : Java.Lang.Object
    {
        public MvxJavaContainer(object value)
        {
            Object = value;
        }

        public object Object { get; }
    }

    public class MvxListView : ListView
    {
        public MvxListView(Context context, IAttributeSet attrs) : this(context, attrs, new MvxAdapter(context))
        {
        }

        /// <summary>
        /// The item template is not read from attrs, unlike MvvmCross's MvxListView, which sets the
        /// adapter's ItemTemplateId from MvxItemTemplate; here it stays 0 until set.
        /// </summary>
        public MvxListView(Context context, IAttributeSet attrs, IMvxAdapter adapter) : base(context, attrs)
        {
            Adapter = adapter;
            base.ItemClick += (sender, e) => Execute(ItemClick, e.Position);
        }

        protected MvxListView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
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

        /// <summary>
        /// Only ItemClick is bound here; MvvmCross's MvxListView also has an ItemLongClick command.
        /// </summary>
        public new ICommand ItemClick { get; set; }

        void Execute(ICommand command, int position)
        {
            var item = Adapter?.GetRawItem(position);
            if (command != null && command.CanExecute(item))
            {
                command.Execute(item);
            }
        }
    }

    public class MvxLinearLayout : LinearLayout
    {
        MvxAdapterWithChangedEvent adapter;

        /// <summary>
        /// Likewise, MvxItemTemplate is not read from attrs here.
        /// </summary>
        public MvxLinearLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Adapter = new MvxAdapterWithChangedEvent(context);
        }

        protected MvxLinearLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public MvxAdapterWithChangedEvent Adapter
        {
            get { return adapter; }
            protected set
            {
                if (adapter != null)
                {
                    adapter.DataSetChanged -= OnDataSetChanged;
                }
                adapter = value;
                if (adapter != null)
                {
                    adapter.DataSetChanged += OnDataSetChanged;
                }
                Refill();
            }
        }

        public IEnumerable ItemsSource
        {
            get { return adapter?.ItemsSource; }
            set
            {
                adapter.ItemsSource = value;
                Refill();
            }
        }

        public int ItemTemplateId
        {
            get { return adapter.ItemTemplateId; }
            set { adapter.ItemTemplateId = value; }
        }

        void OnDataSetChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Refill();
        }

        /// <summary>
        /// Rebuilds every child on each change, unlike MvvmCross, which adds, removes or replaces
        /// only the children that a collection change names.
        /// </summary>
        void Refill()
        {
            RemoveAllViews();
            if (adapter == null)
            {
                return;
            }
            for (int position = 0; position < adapter.Count; position++)
            {
                AddView(adapter.GetView(position, null, this));
            }
        }
    }
}
