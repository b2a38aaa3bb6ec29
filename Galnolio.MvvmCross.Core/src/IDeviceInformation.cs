/*
 * Platform and idiom enums plus a read-only contract for device details such as identifier, OS
 * name and version, model, language, app versions and whether the device is rooted.
 */
namespace Galnolio.MvvmCross.Core
{
  public enum PlatformType
  {
    IOS,
    Droid,
    Windows,
    WindowsPhone
  }

  public enum IdiomType
  {
    Phone,
    Pad
  }

  public interface IDeviceInformation
  {
    string ID { get; }
    string Name { get; }
    string System { get; }
    string SystemVersion { get; }
    PlatformType Platform { get; }
    IdiomType Idiom { get; }
    string Model { get; }
    string CurrentLanguage { get; }
    string ReleaseVersion { get; }
    string BuildVersion { get; }
    bool IsDeviceRooted { get; }
  }
}
