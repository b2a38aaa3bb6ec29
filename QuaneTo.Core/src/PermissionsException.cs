using System;

namespace QuaneTo.Core
{
    /// <summary>
    /// Thrown by the platform when the user has not granted the permission a media action needs.
    /// </summary>
    public class PermissionsException : Exception
    {
        public PermissionType PermissionType { get; private set; }

        public PermissionsException(PermissionType permissionType) : base("Permission denied: " + permissionType)
        {
            PermissionType = permissionType;
        }
    }
}
