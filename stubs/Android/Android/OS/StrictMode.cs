// Stand-in for Mono.Android's Android.OS.StrictMode: the app's virtual-machine policy, kept; the
// stand-in device checks nothing against it.
using Android.Runtime;

namespace Android.OS
{
    [Register("android/os/StrictMode", DoNotGenerateAcw = true)]
    public sealed partial class StrictMode : Java.Lang.Object
    {
        public static VmPolicy CurrentVmPolicy { get; private set; }

        public static void SetVmPolicy(VmPolicy policy)
        {
            CurrentVmPolicy = policy;
        }

        [Register("android/os/StrictMode$VmPolicy", DoNotGenerateAcw = true)]
        public sealed partial class VmPolicy : Java.Lang.Object
        {
            VmPolicy()
            {
            }

            [Register("android/os/StrictMode$VmPolicy$Builder", DoNotGenerateAcw = true)]
            public sealed partial class Builder : Java.Lang.Object
            {
                /// <summary>
                /// An empty policy; Android's policy keeps the builder's detections.
                /// </summary>
                public VmPolicy Build()
                {
                    return new VmPolicy();
                }
            }
        }
    }
}
