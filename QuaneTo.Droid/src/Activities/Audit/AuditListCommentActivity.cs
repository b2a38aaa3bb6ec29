/*
 * Activity for the audit comment list, bound to AuditListCommentViewModel. It only inflates the
 * audit_list_comment layout after base setup and is locked to portrait.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using QuaneTo.Core;
using QuaneTo.Core.Utils;

namespace QuaneTo.Droid.Activities.Audit
{
    [Activity(Label = "AuditListCommentActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    public class AuditListCommentActivity : BasicActivity<AuditListCommentViewModel>
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.audit_list_comment);
        }
    }
}
