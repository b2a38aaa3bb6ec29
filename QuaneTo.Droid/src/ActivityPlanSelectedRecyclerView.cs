/*
 * Holds three widgets for the activity screens. ActivityPlanSelectedRecyclerView shows the
 * selected ActivityPlanModel items in a two-column grid, and while drawing it resets its own
 * layout height to fit the rows, capped by MaxItemRows. ActivityDetailsTabsViewPagerAdapter gives
 * a ViewPager a list of fragments and, when a page is selected, runs a command with the page index
 * cast to ActivityDetailsTab. ActivityDetailsMessageEditText lets its owner handle the Enter and
 * Back keys through delegate properties.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using QuaneTo.Core;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Droid.Support.V7.RecyclerView;

namespace QuaneTo.Droid
{
    public class ActivityPlanSelectedRecyclerView : MvxRecyclerView
    {
        /// <summary>
        /// Height of the first child as of the last draw that had one, kept so the view can still
        /// be sized on a draw with no child; it starts at zero.
        /// </summary>
        int storedHeight;

        /// <summary>
        /// Upper bound on the grid rows used for sizing; zero or a negative value means no cap.
        /// </summary>
        public int MaxItemRows
        {
            get;
            set;
        }

        /// <summary>
        /// Null when ItemsSource is not an ObservableCollection&lt;ActivityPlanModel&gt;, which
        /// sends OnDraw to its plain drawing branch.
        /// </summary>
        ObservableCollection<ActivityPlanModel> SelectedList
        {
            get
            {
                return ItemsSource as ObservableCollection<ActivityPlanModel>;
            }
        }

        public ActivityPlanSelectedRecyclerView(Android.Content.Context context, Android.Util.IAttributeSet attrs)
            : base(context, attrs)
        {}
        public ActivityPlanSelectedRecyclerView(Android.Content.Context context, Android.Util.IAttributeSet attrs, int defStyleAttr)
            : base(context, attrs, defStyleAttr)
        {
        }
        public ActivityPlanSelectedRecyclerView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {}

        protected override void OnMeasure(int widthSpec, int heightSpec)
        {
            base.OnMeasure(widthSpec, heightSpec);
            // A two-column grid manager is set whenever no such manager is in place, so any other
            // manager set from outside is replaced.
            if (!(GetLayoutManager() is GridLayoutManager current && current.SpanCount == 2))
            {
                GridLayoutManager gridLayoutManager =  new GridLayoutManager(Context, 2);
                this.SetLayoutManager(gridLayoutManager);
            }
        }

        public override void OnDraw(Android.Graphics.Canvas canvas)
        {
            // Row height comes from the first child, so every row is sized as tall as that one.
            var view = GetChildAt(0);

            // With items present, this method only adjusts the height and does not call base
            // drawing.
            if (SelectedList != null && SelectedList.Count > 0)
            {
                // Rows are the item count divided by two, rounded up: 5 items give 2 + 1 = 3 rows,
                // and with MaxItemRows 2 that becomes 2.
                int numRows = SelectedList.Count / 2;
                numRows += (SelectedList.Count % 2) > 0 ? 1 : 0;
                if (MaxItemRows > 0 && numRows > MaxItemRows) numRows = MaxItemRows;

                if (view != null) 
                {
                    storedHeight = view.Height;
                }

                // For example, 3 rows of a 120 px child give 360 px; before any child has been
                // seen this is 0.
                int firstChildHeight = numRows * storedHeight;
                // Layout is requested only when the height actually changes, so the draw that
                // follows the new layout does not request it again.
                if (LayoutParameters.Height != firstChildHeight)
                {
                    LayoutParameters.Height = firstChildHeight;
                    RequestLayout();
                } 
            }
            else 
            {
                // An empty collection collapses the view to zero height. A null source or a
                // zero-height canvas falls through to normal drawing.
                if (canvas.Height > 0 && SelectedList != null && SelectedList.Count == 0)
                {
                    LayoutParameters.Height = 0;
                    RequestLayout();
                }
                else{
                    base.OnDraw (canvas);
                }
            }
        }
    }

    public class ActivityDetailsTabsViewPagerAdapter : AndroidX.Fragment.App.FragmentStatePagerAdapter, AndroidX.ViewPager.Widget.ViewPager.IOnPageChangeListener
    {
        /// <summary>
        /// Pages in position order. Count returns itemsCount, which SetData keeps equal to this
        /// list's size, so the pager asks only for positions inside it.
        /// </summary>
        List<AndroidX.Fragment.App.Fragment> tabsList;
        int itemsCount;
        MvvmCross.Core.ViewModels.IMvxCommand selectCommand;

        public ActivityDetailsTabsViewPagerAdapter(AndroidX.Fragment.App.FragmentManager fm) : base(fm) { }
        public override int Count => itemsCount;
        public override AndroidX.Fragment.App.Fragment GetItem(int position) => tabsList[position];
        public void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels) { }
        public void OnPageScrollStateChanged(int state) { }
        /// <summary>
        /// Replaces the pages and the selection command together, then notifies the pager so it
        /// reads Count and the fragments again.
        /// </summary>
        public void SetData(List<MvvmCross.Droid.Support.V4.MvxFragment> list, MvvmCross.Core.ViewModels.IMvxCommand selectCommand)
        {
            this.selectCommand = selectCommand;
            tabsList = list.Cast<AndroidX.Fragment.App.Fragment>().ToList();
            itemsCount = list != null ? list.Count : 0;
            NotifyDataSetChanged();
        }

        public void OnPageSelected(int position)
        {
            // ElementAtOrDefault skips positions outside the list. The index maps to
            // ActivityDetailsTab by numeric value, so page 0 runs the command with the tab whose
            // value is 0, and page order must follow the enum order.
            if (tabsList.ElementAtOrDefault(position) != null) 
            {
                selectCommand?.Execute((ActivityDetailsTab)position);
            }
        }
    }

    public class ActivityDetailsMessageEditText : Android.Widget.EditText
    {
		/// <summary>
		/// Runs before the input method handles Back, so it fires even while the soft keyboard is
		/// open; the key is still passed on to the base class afterwards.
		/// </summary>
		public Action OnBackPressed { get; set; }
		/// <summary>
		/// When set, it decides Enter outright: its result is returned as the handled flag and base
		/// key handling is skipped.
		/// </summary>
		public Func<bool> OnEnterPressed { get; set; }

		public ActivityDetailsMessageEditText(Android.Content.Context context) 
			: base(context) {}

		public ActivityDetailsMessageEditText(Android.Content.Context context, Android.Util.IAttributeSet attrs) 
			: base(context, attrs) {}

		public ActivityDetailsMessageEditText(Android.Content.Context context, Android.Util.IAttributeSet attrs, int defStyle) 
			: base(context, attrs, defStyle) {}

		public ActivityDetailsMessageEditText(IntPtr javaReference, Android.Runtime.JniHandleOwnership handle)
			: base(javaReference, handle) {}

		protected override void OnFocusChanged(bool gainFocus, Android.Views.FocusSearchDirection direction, 
                                               Android.Graphics.Rect previouslyFocusedRect)
		{
			base.OnFocusChanged(gainFocus, direction, previouslyFocusedRect);
		}

		public override bool OnKeyDown([Android.Runtime.GeneratedEnum] Android.Views.Keycode keyCode, Android.Views.KeyEvent e)
		{
			if (keyCode == Android.Views.Keycode.Enter && OnEnterPressed != null)
			{
				return OnEnterPressed();
			}

			return base.OnKeyDown(keyCode, e);
		}

		public override bool OnKeyPreIme([Android.Runtime.GeneratedEnum] Android.Views.Keycode keyCode, Android.Views.KeyEvent e)
		{
			if (keyCode == Android.Views.Keycode.Back)
			{
				if (OnBackPressed != null) OnBackPressed();
			}
			return base.OnKeyPreIme(keyCode, e);
		}
    }
}
