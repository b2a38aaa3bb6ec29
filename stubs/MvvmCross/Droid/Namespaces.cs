// Stand-in: namespaces of MvvmCross 5's Android and binding libraries that the project's files import
// without using a member. A namespace reaches another assembly only through a type, hence the markers.
namespace MvvmCross.Binding.Converters
{
    internal static class NamespaceMarker
    {
    }
}

namespace MvvmCross.Binding.Droid.ViewHolders
{
    internal static class NamespaceMarker
    {
    }
}

namespace MvvmCross.Droid.FullFragging.Views
{
    internal static class NamespaceMarker
    {
    }
}

namespace MvvmCross.Droid.Support.V7.AppCompat
{
    internal static class NamespaceMarker
    {
    }
}
