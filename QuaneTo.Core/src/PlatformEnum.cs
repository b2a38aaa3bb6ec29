/*
 * Platforms numbered from 1: iOS is 1 and Android is 2.
 */
namespace QuaneTo.Core
{
    public enum PlatformEnum
    {
        iOS = 1,
        Android
    }
}
