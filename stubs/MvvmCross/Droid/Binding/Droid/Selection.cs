// Stand-in for MvvmCross 5's selection views and bindings (MvvmCross.Binding.Droid.Views.MvxSpinner,
// MvvmCross.Binding.Droid.Target's SelectedItem bindings of MvxSpinner and MvxListView): a spinner of
// bound item views; SelectedItem follows the item the person picks (a spinner's selection, a list's
// clicked item) and, on a spinner, selects the item the source sets.
using System;
using System.Collections;
using System.Windows.Input;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using MvvmCross.Binding.Droid.Views;

namespace MvvmCross.Binding.Droid.Views
{
    public class MvxSpinner : Spinner
    {
        public MvxSpinner(Context context, IAttributeSet attrs) : this(context, attrs, new MvxAdapter(context))
        {
        }

        /// <summary>
        /// Neither constructor reads MvxItemTemplate or MvxDropDownItemTemplate from attrs, unlike
        /// MvvmCross, so ItemTemplateId stays 0 until it is set.
        /// </summary>
        public MvxSpinner(Context context, IAttributeSet attrs, IMvxAdapter adapter) : base(context, attrs)
        {
            Adapter = adapter;
            ItemSelected += (sender, e) =>
            {
                var item = Adapter?.GetRawItem(e.Position);
                if (HandleItemSelected != null && HandleItemSelected.CanExecute(item))
                {
                    HandleItemSelected.Execute(item);
                }
            };
        }

        protected MvxSpinner(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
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
        /// This stub spinner has no DropDownItemTemplateId property, unlike the MvvmCross
        /// MvxSpinner.
        /// </summary>
        public ICommand HandleItemSelected { get; set; }
    }
}

namespace MvvmCross.Binding.Droid.Target
{
    public class MvxSpinnerSelectedItemBinding : MvxAndroidTargetBinding
    {
        object currentValue;

        public MvxSpinnerSelectedItemBinding(MvxSpinner spinner) : base(spinner)
        {
        }

        public override Type TargetType => typeof(object);

        public override MvxBindingMode DefaultMode => MvxBindingMode.TwoWay;

        protected override void SetValueImpl(object target, object value)
        {
            var spinner = (MvxSpinner)target;
            currentValue = value;
            var position = spinner.Adapter?.GetPosition(value) ?? -1;
            if (position >= 0)
            {
                spinner.SetSelection(position);
            }
        }

        public override void SubscribeToEvents()
        {
            var spinner = Target as MvxSpinner;
            if (spinner != null)
            {
                spinner.ItemSelected += OnItemSelected;
            }
        }

        void OnItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            var item = ((MvxSpinner)sender).Adapter?.GetRawItem(e.Position);
            if (!Equals(item, currentValue))
            {
                currentValue = item;
                FireValueChanged(item);
            }
        }

        protected override void Dispose(bool isDisposing)
        {
            var spinner = Target as MvxSpinner;
            if (spinner != null)
            {
                spinner.ItemSelected -= OnItemSelected;
            }
        }
    }

    public class MvxListViewSelectedItemTargetBinding : MvxAndroidTargetBinding
    {
        public MvxListViewSelectedItemTargetBinding(MvxListView view) : base(view)
        {
        }

        public override Type TargetType => typeof(object);

        public override MvxBindingMode DefaultMode => MvxBindingMode.TwoWay;

        /// <summary>The list draws no selection here, so the source's value needs no showing.</summary>
        protected override void SetValueImpl(object target, object value)
        {
        }

        public override void SubscribeToEvents()
        {
            var view = Target as ListView;
            if (view != null)
            {
                view.ItemClick += OnItemClick;
            }
        }

        void OnItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            FireValueChanged(((MvxListView)sender).Adapter?.GetRawItem(e.Position));
        }

        protected override void Dispose(bool isDisposing)
        {
            var view = Target as ListView;
            if (view != null)
            {
                view.ItemClick -= OnItemClick;
            }
        }
    }
}
