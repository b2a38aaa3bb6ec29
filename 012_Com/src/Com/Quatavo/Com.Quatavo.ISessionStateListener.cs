using Android.Runtime;

namespace Com.Quatavo
{
    /// <summary>
    /// Metadata.xml removes the long parameter from the four-argument callbacks and renames this
    /// type, so the managed signature differs from the Java one.
    /// </summary>
    [Register("com/quatavo/SessionStateListener", "", "Com.Quatavo.ISessionStateListenerInvoker")]
    public interface ISessionStateListener : IJavaObject
    {
        [Register("onSessionStarted", "(Ljava/lang/String;)V", "GetOnSessionStarted_Ljava_lang_String_Handler:Com.Quatavo.ISessionStateListenerInvoker, QuataVo.Android")]
        void OnSessionStarted(string p0);
    }
}
