// Stand-in for Mono.Android's Animation.Infinite: a repeat count without end.
namespace Android.Views.Animations
{
    public abstract partial class Animation
    {
        public const int Infinite = -1;
    }
}
