// Stand-in for ZXing.Net.Mobile's Android namespace (ZXing.Net.Mobile.Android): QuaneTo.Droid imports it and
// calls nothing in it; the stand-in device grants the camera permission the handler would ask for.
namespace ZXing.Net.Mobile.Android
{
    public static class PermissionsHandler
    {
    }
}
