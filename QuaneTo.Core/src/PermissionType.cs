/*
 * Two permission kinds, Storage and Camera, numbered 0 and 1.
 */
namespace QuaneTo.Core
{
    public enum PermissionType
    {
        Storage,
        Camera
    }
}
