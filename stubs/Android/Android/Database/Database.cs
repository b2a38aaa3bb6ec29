// Stand-in for Mono.Android's Android.Database (the observer type adapters use).
using System;
using Android.Runtime;

namespace Android.Database
{
    [Register("android/database/DataSetObserver", DoNotGenerateAcw = true)]
    public abstract partial class DataSetObserver : Java.Lang.Object
    {
        public virtual void OnChanged()
        {
        }

        public virtual void OnInvalidated()
        {
        }
    }
}
