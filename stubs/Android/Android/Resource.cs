// Stand-in for Mono.Android's framework resource ids (Android.Resource).
namespace Android
{
    public sealed partial class Resource
    {
        public sealed partial class Id
        {
            public const int Content = 16908290;
            public const int Home = 16908332;
            public const int Text1 = 16908308;
            public const int Button1 = 16908313;
            public const int Button2 = 16908314;
            public const int Button3 = 16908315;
        }

        public sealed partial class Style
        {
            public const int ThemeTranslucentNoTitleBar = 16973839;
            public const int ThemeLightNoTitleBarFullscreen = 16973835;
            public const int ThemeDeviceDefaultLightDialog = 16974130;
        }

        public sealed partial class Layout
        {
            public const int SimpleListItem1 = 17367043;
            public const int SimpleSpinnerItem = 17367048;
            public const int SimpleSpinnerDropDownItem = 17367049;
        }

        public sealed partial class Color
        {
            public const int Transparent = 17170445;
            public const int White = 17170443;
            public const int Black = 17170444;
        }
    }
}
