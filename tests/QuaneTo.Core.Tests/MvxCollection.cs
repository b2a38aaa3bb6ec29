using Xunit;

namespace QuaneTo.Core.Tests
{
    /// <summary>Tests that use the static MvvmCross container run one at a time.</summary>
    [CollectionDefinition("Mvx", DisableParallelization = true)]
    public class MvxCollection
    {
    }
}
