// Stand-in: namespaces of MvvmCross 5 that the project's files import without using a member.
namespace MvvmCross.Core
{
}

namespace MvvmCross.Core.Navigation
{
}

namespace MvvmCross.Platform.Platform
{
}

namespace MvvmCross.Platform.Exceptions
{
}
