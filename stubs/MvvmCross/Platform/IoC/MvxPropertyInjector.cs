// Stand-in for MvvmCross 5's property injector (MvvmCross.Platform.IoC.MvxPropertyInjector): the app
// only names it (to keep it from the linker); the stand-in container injects constructors only.
namespace MvvmCross.Platform.IoC
{
    public class MvxPropertyInjector
    {
    }
}

namespace MvvmCross.Plugin.Messenger
{
    // The messenger's namespace as MvvmCross 6 names it, imported by the app without a member used;
    // a namespace needs a type to exist.
    internal static class NamespaceMarker
    {
    }
}
