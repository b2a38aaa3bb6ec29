/*
 * Checks that DroidDeviceInformation reports Phone or Pad from the isTablet boolean resource, and
 * that an instance keeps the idiom it has already read.
 */
using Galnolio.MvvmCross.Core;
using Galnolio.MvvmCross.Core.Droid;
using Xunit;

namespace Galnolio.Droid.Tests
{
    [Collection("Mvx")]
    public class DroidDeviceInformationTests
    {
        [Fact]
        public void IdiomFollowsTheTabletResource()
        {
            var app = Setup.Start();
            try
            {
                var phone = new DroidDeviceInformation();
                Assert.Equal(IdiomType.Phone, phone.Idiom);
                Assert.Equal(PlatformType.Droid, phone.Platform);
                Assert.Equal("Android", phone.System);

                app.Resources.AddValue(Resource.Boolean.isTablet, true);

                Assert.Equal(IdiomType.Pad, new DroidDeviceInformation().Idiom);
                // The first instance, read before the resource changed, still reports Phone.
                Assert.Equal(IdiomType.Phone, phone.Idiom);
            }
            finally
            {
                // Puts the resource back to false even when an assert fails.
                app.Resources.AddValue(Resource.Boolean.isTablet, false);
            }
        }
    }
}
