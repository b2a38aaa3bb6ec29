/*
 * Exposes the Java session-state listener registration as a .NET SessionState event, routing every
 * subscribed handler through one shared listener implementor object.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Quatavo
{
    public partial class QuataVo
    {
        public event EventHandler<SessionStateEventArgs> SessionState
        {
            add
            {
                // Reuses the implementor kept in the weak field, or creates one and registers it
                // through AddSessionStateListener, then appends the handler to it.
                EventHelper.AddEventHandler<ISessionStateListener, ISessionStateListenerImplementor>(
                    ref weak_implementor_AddSessionStateListener,
                    __CreateISessionStateListenerImplementor,
                    AddSessionStateListener,
                    __h => __h.Handler += value);
            }
            remove
            {
                // Detaches the handler; the unregister callback throws NotSupportedException
                // because the Java side offers no matching removal method.
                EventHelper.RemoveEventHandler<ISessionStateListener, ISessionStateListenerImplementor>(
                    ref weak_implementor_AddSessionStateListener,
                    ISessionStateListenerImplementor.__IsEmpty,
                    __v => { throw new NotSupportedException("Cannot unregister from Com.Quatavo.ISessionStateListener.AddSessionStateListener"); },
                    __h => __h.Handler -= value);
            }
        }
    }
}
