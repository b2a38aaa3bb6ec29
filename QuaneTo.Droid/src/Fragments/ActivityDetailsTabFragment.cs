/*
 * Holds four tab fragments of the activity details screen; each takes its view model as the
 * binding context and inflates its layout with BindingInflate. The general tab edits StartDate and
 * EndDate through two calendar picker dialogs. Tapping a date row opens a picker seeded from the
 * current value, the fragment receives the picked date as IOnDateSetListener, and the dialog's tag
 * decides which date is written. The issue and log tabs only inflate their layouts. The attachment
 * tab lets the user pick a file and passes its stream to AddAttachmentCommand.
 */
using QuaneTo.Core;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.ViewPager.Widget;
using MvvmCross.Core.ViewModels;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Plugins.WebBrowser;
using MvvmCross.Binding.Droid.BindingContext;
using Android.Runtime;
using BetterPickers.CalendarDatePickers;
using System;
using Android.App;
using Android.Webkit;
using MvvmCross.Plugins.Json;
using Xamarin.Essentials;
using System.IO;

namespace QuaneTo.Droid.Fragments
{
    public class ActivityDetailsTabFragment : MvxFragment, CalendarDatePickerDialog.IOnDateSetListener
    {
        public ActivityDetailsViewModel CurrentViewModel 
        {
            get
            {
                return  ViewModel as ActivityDetailsViewModel;
            }
        }

        public ActivityDetailsTabFragment(IMvxViewModel viewModel)
        {
            DataContext = viewModel;
        }

        /// <summary>
        /// Root of the inflated layout. The getters below search it and keep their results until
        /// OnDestroyView clears them.
        /// </summary>
        View viewContext;
        RelativeLayout startDateLayout;
        public RelativeLayout StartDateLayout
        {
            get
            {
                if (startDateLayout == null)
                {
                    startDateLayout = viewContext.FindViewById<RelativeLayout>(Resource.Id.startDateLayout);
                }
                return startDateLayout;
            }
        }

        RelativeLayout endDateLayout;
        public RelativeLayout EndDateLayout
        {
            get
            {
                if (endDateLayout == null)
                {
                    endDateLayout = viewContext.FindViewById<RelativeLayout>(Resource.Id.endDateLayout);
                }
                return endDateLayout;
            }
        }

        RelativeLayout removeEndDateLayout;
        public RelativeLayout RemoveEndDateLayout
        {
            get
            {
                if (removeEndDateLayout == null)
                {
                    removeEndDateLayout = viewContext.FindViewById<RelativeLayout>(Resource.Id.removeEndDateLayout);
                }
                return removeEndDateLayout;
            }
        }

        /// <summary>
        /// Both dialogs last as long as the fragment and are initialised again before each show, so
        /// a reopened picker starts from the current value.
        /// </summary>
        CalendarDatePickerDialog startDatePickerDialog = new CalendarDatePickerDialog();
        CalendarDatePickerDialog endDatePickerDialog = new CalendarDatePickerDialog();

        #region Overrides

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            View view = this.BindingInflate(Resource.Layout.page_fragment_activity_details_general_tab, null);
            viewContext = view;

            // Handlers are attached to the new view's rows each time the view is created and
            // removed in OnDestroyView, so a recreated view has exactly one set.
            StartDateLayout.Click += StartDateLayout_Click;
            EndDateLayout.Click += EndDateLayout_Click;
            RemoveEndDateLayout.Click += RemoveEndDateLayout_Click;
            return view;
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();

            // Handlers are removed while the getters still return this view's rows. After the
            // caches are cleared, the next OnCreateView looks the rows up again.
            StartDateLayout.Click -= StartDateLayout_Click;
            EndDateLayout.Click -= EndDateLayout_Click;
            RemoveEndDateLayout.Click -= RemoveEndDateLayout_Click;

            startDateLayout = null;
            endDateLayout = null;
            removeEndDateLayout = null;
        }
        #endregion
        #region Events

        void StartDateLayout_Click(object sender, EventArgs e)
        {
            if (CurrentViewModel.StartDate.HasValue)
            {
                // A stored date is converted to local time before seeding the picker, so the
                // picker opens on the local day.
                DateTime dateTime = CurrentViewModel.StartDate.Value.ToLocalTime();

                // The picker uses zero-based months, so the 15th of March is passed as year, 2,
                // 15.
                startDatePickerDialog.Initialize(this, dateTime.Year, dateTime.Month - 1, dateTime.Day);
            }
            else
            {
                DateTime today = DateTime.Today;
                startDatePickerDialog.Initialize(this, today.Year, today.Month - 1, today.Day);
            }

            // OnDateSet matches on this tag to route the result, so the two strings must stay
            // equal.
            startDatePickerDialog.Show(Activity.SupportFragmentManager, "startDatePickerDialog");
        }

        void StartDatePickerDialog_DateSet(object sender, CalendarDatePickerDialog.DateSetEventArgs e)
        {
            // P1 to P3 are year, zero-based month and day, so 1 is added back to the month: (year,
            // 2, 15) becomes the 15th of March at midnight, with unspecified kind.
            DateTime dateTime = new DateTime(e.P1, e.P2 + 1, e.P3);
            CurrentViewModel.StartDate = dateTime;
        }

        void EndDateLayout_Click(object sender, EventArgs e)
        {
            if (CurrentViewModel.EndDate.HasValue)
            {
                DateTime dateTime = CurrentViewModel.EndDate.Value.ToLocalTime();

                endDatePickerDialog.Initialize(this, dateTime.Year, dateTime.Month - 1, dateTime.Day);

            }
            else
            {
                // With no end date the picker opens at the start date, or today without one.
                DateTime dateTime = (CurrentViewModel.StartDate ?? DateTime.Today).ToLocalTime();

                endDatePickerDialog.Initialize(this, dateTime.Year, dateTime.Month - 1, dateTime.Day);
            }

            endDatePickerDialog.Show(Activity.SupportFragmentManager, "endDatePickerDialog");
        }

        void EndDatePickerDialog_DateSet(object sender, CalendarDatePickerDialog.DateSetEventArgs e)
        {
            DateTime dateTime = new DateTime(e.P1, e.P2 + 1, e.P3);
            // An end day before the start day is replaced by the start value, including its time
            // of day, so the end never comes before the start; with no start any day is taken.
            DateTime date = CurrentViewModel.StartDate.HasValue && dateTime.Date < CurrentViewModel.StartDate.Value.Date ? CurrentViewModel.StartDate.Value : dateTime;

            CurrentViewModel.EndDate = date;
        }


        void RemoveEndDateLayout_Click(object sender, EventArgs e)
        {
            // With EndDate null, the next time the end picker opens it is seeded from the start
            // date.
            CurrentViewModel.EndDate = null;
        }

        #endregion

        #region IOnDateSetListener

        /// <summary>
        /// The fragment listens to both dialogs, so this one callback serves both and rebuilds the
        /// event args the handlers expect.
        /// </summary>
        public void OnDateSet(CalendarDatePickerDialog p0, int p1, int p2, int p3)
        {
            CalendarDatePickerDialog.DateSetEventArgs e = new CalendarDatePickerDialog.DateSetEventArgs(p0, p1, p2, p3);

            // C# compares string content with ==; a dialog with any other tag is ignored.
            if (p0.Tag == "startDatePickerDialog")
            {
                StartDatePickerDialog_DateSet(p0, e);
            }
            else if (p0.Tag == "endDatePickerDialog")
            {
                EndDatePickerDialog_DateSet(p0, e);
            }
        }

        #endregion
    }

    public class ActivityDetailsIssueTabFragment : MvxFragment
    {
        public ActivityDetailsIssueTabFragment(IMvxViewModel viewModel)
        {
            DataContext = viewModel;
        }

        #region Overrides

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            View view = this.BindingInflate(Resource.Layout.page_fragment_activity_details_issue_tab, null);
            return view;
        }

        #endregion
    }

    public class ActivityDetailsLogTabFragment : MvxFragment
    {
        public ActivityDetailsLogTabFragment(IMvxViewModel viewModel)
        {
            DataContext = viewModel;
        }

        #region Overrides

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            View view = this.BindingInflate(Resource.Layout.page_fragment_activity_details_log_tab, null);
            return view;
        }

        #endregion
    }

    public class ActivityDetailsAttachmentTabFragment : MvxFragment
    {
        public ActivityDetailsViewModel CurrentViewModel
        {
            get
            {
                return ViewModel as ActivityDetailsViewModel;
            }
        }

        /// <summary>
        /// Root of the inflated layout, searched by AddAttachmentLayout. OnCreateView clears the
        /// cached row so each new view is searched again.
        /// </summary>
        View viewContext;

        LinearLayout addAttachmentLayout;
        public LinearLayout AddAttachmentLayout
        {
            get
            {
                if (addAttachmentLayout == null)
                {
                    addAttachmentLayout = viewContext.FindViewById<LinearLayout>(Resource.Id.addAttachmentLayout);
                }
                return addAttachmentLayout;
            }
        }

        public ActivityDetailsAttachmentTabFragment(IMvxViewModel viewModel)
        {
            DataContext = viewModel;
        }

        #region Overrides

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            View view = this.BindingInflate(Resource.Layout.page_fragment_activity_details_attachment_tab, null);
            viewContext = view;
            addAttachmentLayout = null;

            AddAttachmentLayout.Click += AddAttachmentLayout_Click;

            return view;
        }

        /// <summary>
        /// Async event handler: picking the file and opening its stream are awaited without
        /// blocking the UI thread. A cancelled pick returns null and nothing happens.
        /// </summary>
        async void AddAttachmentLayout_Click(object sender, EventArgs e)
        {
            var fileWrapper = await FilePicker.PickAsync();
            
            if (fileWrapper != null)
            {
                // This method does not dispose the stream. It passes the stream to the command
                // inside FileStreamResult, together with the content type, full path and file
                // name.
                Stream stream = await fileWrapper.OpenReadAsync();
                if (stream == null) return;

                FileStreamResult result = new FileStreamResult(stream, fileWrapper.ContentType, fileWrapper.FullPath, fileWrapper.FileName);
  
                CurrentViewModel.AddAttachmentCommand.Execute(result);
            }
        }

        #endregion
    }

}
