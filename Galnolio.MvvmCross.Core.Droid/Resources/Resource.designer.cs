// The resource ids of this library (what the Android build generates from its Resources folder): the
// layout, style and boolean that ProgressIndicator and DroidDeviceInformation read.
namespace Galnolio.MvvmCross.Core.Droid
{
    public partial class Resource
    {
        public partial class Boolean
        {
            public static int isTablet = 2131034112;
        }

        public partial class Layout
        {
            public static int view_progress_dialog = 2131296256;
        }

        public partial class Style
        {
            public static int TransparentProgressDialog = 2131361792;
        }
    }
}
