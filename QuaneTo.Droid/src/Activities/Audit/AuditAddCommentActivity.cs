/*
 * Shows the add-comment screen for an audit and hides the soft keyboard whenever the root linear
 * layout is tapped. The click handler is attached in OnCreate and detached in OnDestroy.
 */
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using System;
using QuaneTo.Core;
using QuaneTo.Core.Utils;
using QuaneTo.Droid;

namespace QuaneTo.Droid.Activities.Audit
{
    [Activity(Label = "AuditAddCommentActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    public class AuditAddCommentActivity : BasicActivity<AuditAddCommentViewModel>
    {
        LinearLayout parentLayout;
        /// <summary>
        /// Looked up by id on first access and cached. It must be read after SetContentView. Before
        /// that the lookup yields null, and because null is not kept, the lookup runs again on the
        /// next access.
        /// </summary>
        public LinearLayout ParentLayout
        {
            get
            {
                if(parentLayout == null)
                {
                    parentLayout = (LinearLayout)FindViewById(Resource.Id.audit_add_comment_activity_layout);
                }
                return parentLayout;
            }
        }
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            

            SetContentView(Resource.Layout.audit_add_comment);

            // Tapping empty space in the root layout closes the keyboard opened by a text field.
            ParentLayout.Click += HideKeyboard;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            ParentLayout.Click -= HideKeyboard;
        }
        private void HideKeyboard(object sender, EventArgs e)
        {
            ActivityHelper.HideSoftKeyboard(this);
        }
    }
}
