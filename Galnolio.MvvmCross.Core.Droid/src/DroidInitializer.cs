/*
 * Registers the Android timer and device information services as singletons, and also the
 * notificator unless withNotificator is false.
 */
using MvvmCross.Platform;

namespace Galnolio.MvvmCross.Core.Droid
{
    public static class DroidInitializer
    {
        public static void RegisterTypes(bool withNotificator = true)
        {
            if (withNotificator)
            {
                Mvx.RegisterSingleton<INotificator>(new DroidNotificator());
            }
            Mvx.RegisterSingleton<ITimer>(new DroidTimer());
            Mvx.RegisterSingleton<IDeviceInformation>(new DroidDeviceInformation());
        }
    }
}
