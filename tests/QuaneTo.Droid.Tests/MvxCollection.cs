using Xunit;

namespace QuaneTo.Droid.Tests
{
    /// <summary>Tests that use the static MvvmCross container and the Android screen run one at a time.</summary>
    [CollectionDefinition("Mvx", DisableParallelization = true)]
    public class MvxCollection
    {
    }
}
