/*
 * Calls the Android value converters directly through IMvxValueConverter.Convert with the
 * invariant culture. The tab converter gives Visible only when the parameter names a tab in the
 * enabled list. The boolean converters take the first comma-separated part for true and the second
 * for false, and their single-part and empty cases are checked too. The date converter uses the
 * parameter as its format string.
 */
using System.Collections.Generic;
using System.Globalization;
using Android.Views;
using QuaneTo.DataAccess;
using QuaneTo.Droid.Converters;
using Xunit;

namespace QuaneTo.Droid.Tests
{
    public class ConverterTests
    {
        /// <summary>
        /// The invariant culture keeps the formatting results the same on every machine.
        /// </summary>
        static object Convert(MvvmCross.Platform.Converters.IMvxValueConverter converter, object value, object parameter)
        {
            return converter.Convert(value, typeof(object), parameter, CultureInfo.InvariantCulture);
        }

        [Fact]
        public void TheTabBarShowsOnlyTheEnabledTabs()
        {
            var converter = new TabsToVisibilityConverter();
            var enabled = new List<Tabs> { Tabs.Issues, Tabs.Chat };

            Assert.Equal(ViewStates.Visible, Convert(converter, enabled, "Chat"));
            Assert.Equal(ViewStates.Gone, Convert(converter, enabled, "Calendar"));
            // A parameter that names no tab gives Gone rather than an error, as does an empty
            // enabled list.
            Assert.Equal(ViewStates.Gone, Convert(converter, enabled, "NoSuchTab"));
            Assert.Equal(ViewStates.Gone, Convert(converter, new List<Tabs>(), "Issues"));
        }

        [Fact]
        public void BoolToParamPicksTheFirstTextForTrueAndTheSecondForFalse()
        {
            var converter = new BoolToParamConverter();

            Assert.Equal("Open", Convert(converter, true, "Open,Closed"));
            Assert.Equal("Closed", Convert(converter, false, "Open,Closed"));
            // With a single part, that part is returned for false as well; an empty parameter
            // gives null.
            Assert.Equal("Always", Convert(converter, false, "Always"));
            Assert.Null(Convert(converter, true, ""));
        }

        [Fact]
        public void BoolToParamColorPicksTheFirstColourForTrueAndBlackWithoutTwo()
        {
            var converter = new BoolToParamColorConverter();

            Assert.Equal(new Android.Graphics.Color(255, 0, 0, 255), Convert(converter, true, "#FF0000,#00FF00"));
            Assert.Equal(new Android.Graphics.Color(0, 255, 0, 255), Convert(converter, false, "#FF0000,#00FF00"));
            // With a single colour, Black is returned even for true.
            Assert.Equal(Android.Graphics.Color.Black, Convert(converter, true, "#FF0000"));
        }

        [Fact]
        public void FormattedDateUsesTheGivenFormat()
        {
            var converter = new FormattedDateConverter();

            // 13 December 2026 formatted with dd.MM.yyyy gives 13.12.2026, and the time of day is
            // dropped.
            Assert.Equal("13.12.2026", Convert(converter, new System.DateTime(2026, 12, 13, 10, 15, 0), "dd.MM.yyyy"));
        }
    }
}
