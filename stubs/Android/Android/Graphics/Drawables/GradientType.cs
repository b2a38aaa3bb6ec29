// Stand-in for Mono.Android's gradient kinds (Android.Graphics.Drawables.GradientType).
namespace Android.Graphics.Drawables
{
    public enum GradientType
    {
        LinearGradient = 0,
        RadialGradient = 1,
        SweepGradient = 2,
    }

    public partial class GradientDrawable
    {
        public void SetGradientType(GradientType gradient) => SetGradientType((int)gradient);
    }
}
