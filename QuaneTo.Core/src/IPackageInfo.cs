/*
 * Exposes the running platform as a PlatformEnum and returns the package name.
 */
namespace QuaneTo.Core
{
    public interface IPackageInfo
    {
        PlatformEnum PlatformName { get; }
        string GetPackageName();
    }
}
