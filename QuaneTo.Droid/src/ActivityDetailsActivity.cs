/*
 * Shows one activity's details as a sheet sliding up from the bottom, with tab pages in a
 * ViewPager and a RadioGroup as the tab strip. Tab choice runs through the view model: a radio
 * check executes SelectTabCommand, and a SelectedTab change checks the matching radio button, so
 * radio child order must follow the ActivityDetailsTab values. Dragging the top bar down moves the
 * sheet; on release it either slides off and runs BackCommand or springs back.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.ViewPager.Widget;
using QuaneTo.Core;
using QuaneTo.Core.Utils;
using QuaneTo.Droid.Fragments;
using Java.Lang;
using MvvmCross.Droid.Support.V4;

namespace QuaneTo.Droid
{
    [Activity(Label = "ActivityDetailsActivity", Theme = "@style/Theme.Main.Transluent", ScreenOrientation = ScreenOrientation.Sensor)]
    public class ActivityDetailsActivity : BasicActivity<ActivityDetailsViewModel>
    {
        /// <summary>
        /// Real display metrics: Density turns the drag distance into dp, and HeightPixels is the
        /// slide-out target.
        /// </summary>
        private DisplayMetrics displayMetrics;
        /// <summary>
        /// Raw screen Y at the last touch-down on the top bar; drag offsets are measured from it.
        /// </summary>
        private float startDragY = 0;

        private RelativeLayout dialogTopBarLayout;
        /// <summary>
        /// Looked up on first access and cached. All four view properties follow this pattern, so
        /// they return null until SetContentView has run.
        /// </summary>
        public RelativeLayout DialogTopBarLayout
        {
            get { return dialogTopBarLayout ?? (dialogTopBarLayout = (RelativeLayout)this.FindViewById(Resource.Id.dialog_top_bar_layout)); }
        }

        private LinearLayout parentLayout;
        public LinearLayout ParentLayout
        {
            get { return parentLayout ?? (parentLayout = (LinearLayout)this.FindViewById(Resource.Id.parent_layout)); }
        }

        private FrameLayout parentBackgroundLayout;
        public FrameLayout ParentBackgroundLayout
        {
            get { return parentBackgroundLayout ?? (parentBackgroundLayout = (FrameLayout)this.FindViewById(Resource.Id.parent_background_layout)); }
        }

        private RadioGroup tabsRadioGroup;
        public RadioGroup TabsRadioGroup
        {
            get { return tabsRadioGroup ?? (tabsRadioGroup = (RadioGroup)this.FindViewById(Resource.Id.tabs_radio_group)); }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            this.SetContentView(Resource.Layout.activity_details);

            Window window = this.Window;
            window.AddFlags(WindowManagerFlags.DrawsSystemBarBackgrounds);
            // Black with alpha 77 of 255, a tint of about 30 percent over the content.
            window.SetStatusBarColor(new Color(0, 0, 0, 77));
            this.DialogTopBarLayout.Touch += this.DialogTopBarLayout_Touch;

            this.OverridePendingTransition(Resource.Animation.slide_from_bottom, Resource.Animation.slide_to_bottom);

            DisplayMetrics metrics = new DisplayMetrics();
            // GetRealMetrics includes the system bars, so HeightPixels is the full screen height.
            Application.Context.GetSystemService(Context.WindowService).JavaCast<global::Android.Views.IWindowManager>().DefaultDisplay.GetRealMetrics(metrics);
            this.displayMetrics = metrics;

            
                this.CurrentViewModel.PropertyChanged += CurrentViewModel_PropertyChanged;
            var viewPager = (ViewPager)this.FindViewById(Resource.Id.view_pager);

            // After a recreate, the fragment manager restores earlier pages; instances of the
            // first two tab types are removed so they do not sit alongside the fresh ones built
            // below.
            var fragments = this.SupportFragmentManager.Fragments;
            if (fragments != null)
            {
                var tr = this.SupportFragmentManager.BeginTransaction();
                foreach (var item in fragments)
                {
                    if (item is ActivityDetailsTabFragment || item is ActivityDetailsIssueTabFragment)
                    {
                        tr.Remove(item);
                    }
                }
                tr.CommitAllowingStateLoss();
            }

            List<MvxFragment> fragmentsList = new List<MvxFragment>();
            fragmentsList.Add(new ActivityDetailsTabFragment(this.ViewModel));
            fragmentsList.Add(new ActivityDetailsIssueTabFragment(this.ViewModel));
            fragmentsList.Add(new ActivityDetailsAttachmentTabFragment(this.ViewModel));
            // When creating a new activity, only three pages exist, since the message and log tabs
            // are added for existing activities alone.
            if (!CurrentViewModel.IsActivityCreate)
            {
                fragmentsList.Add(new ActivityDetailsMessageTabFragment(this.ViewModel));
                fragmentsList.Add(new ActivityDetailsLogTabFragment(this.ViewModel));
            }

            var pagerAdapter = new ActivityDetailsTabsViewPagerAdapter(this.SupportFragmentManager);

            pagerAdapter.SetData(fragmentsList, this.CurrentViewModel.SelectTabCommand);
            // Keeping as many offscreen pages as there are tabs, 3 or 5, leaves every page alive
            // while swiping.
            viewPager.OffscreenPageLimit = fragmentsList.Count;
            viewPager.Adapter = pagerAdapter;
            // The same adapter that holds the pages and SelectTabCommand also receives page-change
            // callbacks.
            viewPager.SetOnPageChangeListener(pagerAdapter);


            this.TabsRadioGroup.CheckedChange += TabsRadioGroup_CheckedChange;
            // Checking the Info radio button raises CheckedChange when it changes the checked
            // button, which sends the first selection to the view model.
            this.SelectTab(ActivityDetailsTab.Info);

        }

        public override void OnBackPressed()
        {

            base.OnBackPressed();
        }

        protected override void SetupOrientation()
        {
            // Base orientation setup is skipped on API level 26 only; every other version runs it.
            if (Android.OS.Build.VERSION.SdkInt != BuildVersionCodes.O)
            {
                base.SetupOrientation();
            }
        }

        void TabsRadioGroup_CheckedChange(object sender, RadioGroup.CheckedChangeEventArgs e)
        {
            var selectedView = (RadioButton)this.FindViewById(e.CheckedId);
            if (selectedView != null)
            {

                ActivityHelper.HideSoftKeyboard(this, null);

                // The child index is cast straight to ActivityDetailsTab, so child 2 means the
                // enum value 2.
                var index = this.TabsRadioGroup.IndexOfChild(selectedView);
                this.CurrentViewModel.SelectTabCommand.Execute((ActivityDetailsTab)index);
            }

        }

        private void CurrentViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ActivityDetailsViewModel.SelectedTab))
            {
                this.SelectTab(this.CurrentViewModel.SelectedTab);
            }
        }

        private void SelectTab(ActivityDetailsTab tabIndex)
        {
            var selectedView = this.TabsRadioGroup.GetChildAt((int)tabIndex);
            if (selectedView != null)
            {
                this.TabsRadioGroup.Check(selectedView.Id);
            }
        }
        private void DialogTopBarLayout_Touch(object sender, View.TouchEventArgs e)
        {
            Console.WriteLine($"DialogTopBarLayout_Touch= {e.Event.Action}, {e.Event.RawY}");

            if (e.Event.Action == MotionEventActions.Down)
            {
                this.startDragY = e.Event.RawY;
            }
            else if (e.Event.Action == MotionEventActions.Move)
            {
                float yOffset = e.Event.RawY - this.startDragY;

                // Only downward drags move the sheet; dragging back above the start point leaves
                // the last downward offset in place.
                if (yOffset > 0)
                {
                    this.ParentLayout.TranslationY = yOffset;
                }

            }
            else if (e.Event.Action == MotionEventActions.Up)
            {
                this.startDragY = 0;
                // The threshold is in dp: at density 2.0, a 700 px drag is 350 dp and dismisses,
                // while 500 px is 250 dp and springs back.
                if ((this.ParentLayout.TranslationY / this.displayMetrics.Density) > 300)
                {
                    // Slides from the current offset to the full screen height, so the sheet
                    // leaves the screen before BackCommand closes it.
                    Android.Animation.ValueAnimator childAnimator = AnimationHelper.CreateTranslateYAnimation(this.ParentLayout.TranslationY,
                  this.displayMetrics.HeightPixels,
                  this.ParentLayout,
                  200);

                    childAnimator.AnimationEnd += (s, args) =>
                    {

                        this.CurrentViewModel.BackCommand.Execute();
                    };

                    childAnimator.Start();
                }
                else
                {
                    Android.Animation.ValueAnimator childAnimator = AnimationHelper.CreateTranslateYAnimation(this.ParentLayout.TranslationY,
                0,
                this.ParentLayout,
                200);


                    childAnimator.Start();

                }
            }
        }
    }
}
