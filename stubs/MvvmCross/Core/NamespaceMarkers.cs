// Stand-in: MvvmCross 5 namespaces the project's files import without using a member. A namespace
// holding no type is not part of the compiled assembly, so each one holds an internal marker.
namespace MvvmCross.Core.Navigation
{
    internal static class NamespaceMarker
    {
    }
}

namespace MvvmCross.Platform.Exceptions
{
    internal static class NamespaceMarker
    {
    }
}
