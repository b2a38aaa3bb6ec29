// Stand-in for Mono.Android's Android.App.Service: the base of the services an app declares with
// [Service] (the Firebase stand-in's messaging and instance-id services derive from it). A service is
// a context of the app; nothing runs it in the background here.
using System;
using Android.Content;
using Android.Runtime;

namespace Android.App
{
    [Register("android/app/Service", DoNotGenerateAcw = true)]
    public abstract partial class Service : ContextWrapper
    {
        protected Service() : base(Application.Context)
        {
        }

        protected Service(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}
