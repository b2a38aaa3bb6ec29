// Stand-in for Xamarin.Essentials' runtime permissions (Permissions, PermissionStatus): the permission
// types QuaneTo.Droid asks for and their check and request. The stand-in device grants every permission, as its
// Android stand-in does.
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum PermissionStatus
    {
        Unknown,
        Denied,
        Disabled,
        Granted,
        Restricted,
    }

    public static partial class Permissions
    {
        public static Task<PermissionStatus> CheckStatusAsync<TPermission>() where TPermission : BasePermission, new()
        {
            return new TPermission().CheckStatusAsync();
        }

        public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission, new()
        {
            return new TPermission().RequestAsync();
        }

        public abstract partial class BasePermission
        {
            public virtual Task<PermissionStatus> CheckStatusAsync()
            {
                return Task.FromResult(PermissionStatus.Granted);
            }

            public virtual Task<PermissionStatus> RequestAsync()
            {
                return CheckStatusAsync();
            }
        }

        public partial class Camera : BasePermission
        {
        }

        public partial class StorageRead : BasePermission
        {
        }

        public partial class StorageWrite : BasePermission
        {
        }
    }
}
