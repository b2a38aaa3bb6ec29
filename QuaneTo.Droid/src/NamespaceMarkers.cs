// Namespaces the app's files import without using a member of them (the types they name stand in
// other namespaces). A namespace holding no type does not exist for the compiler, so each holds an
// internal marker.
namespace QuaneTo.Core.Model { internal static class NamespaceMarker { } }
namespace QuaneTo.Core.Models { internal static class NamespaceMarker { } }
namespace QuaneTo.Core.Services { internal static class NamespaceMarker { } }
namespace QuaneTo.Core.Interfaces { internal static class NamespaceMarker { } }
namespace QuaneTo.Core.Converters { internal static class NamespaceMarker { } }
namespace QuaneTo.DataAccess.Database { internal static class NamespaceMarker { } }
namespace QuaneTo.DataAccess.Models { internal static class NamespaceMarker { } }
namespace QuaneTo.DataAccess.Application { internal static class NamespaceMarker { } }
namespace QuaneTo.DataAccess.Data.View { internal static class NamespaceMarker { } }
namespace QuaneTo.DataAccess.User.Interface { internal static class NamespaceMarker { } }
namespace Galnolio.MvvmCross.Core.BaseView { internal static class NamespaceMarker { } }
namespace BetterPickers.NumberPicker { internal static class NamespaceMarker { } }
