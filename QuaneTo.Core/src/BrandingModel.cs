/*
 * Exposes a Brand's color strings as MvxColor values for binding. Both constructors run
 * InitDefaultColors, which creates an empty Brand when none was given and fills every empty color
 * field with a fixed hex default, so each getter has a string to convert after construction. The
 * getters convert through HexToRGBConverter on every read instead of caching. After Brand's
 * strings change, Refresh must be called for bindings to read the new colors.
 */
using QuaneTo.DataAccess;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform.UI;

namespace QuaneTo.Core
{
    public class BrandingModel : MvxNotifyPropertyChanged
    {
        /// <summary>
        /// Only the constructors can set it, so the Brand instance stays fixed for the model's
        /// life, though its fields can still change.
        /// </summary>
        public Brand Brand { get; private set; }

        public MvxColor PrimaryColor
        {
            get
            {
                // Returns null instead of converting when the string is missing, which the
                // defaults prevent unless the field is cleared later. Every color property below
                // follows the same pattern.
                if (string.IsNullOrEmpty(Brand?.PrimaryColor))
                    return null;

                return HexToRGBConverter.HexToColor(Brand.PrimaryColor);
            }
        }

        public MvxColor AccentColor
        {
            get
            {
                if (string.IsNullOrEmpty(Brand?.AccentColor))
                    return null;

                return HexToRGBConverter.HexToColor(Brand.AccentColor);
            }
        }

        public MvxColor TopbarColor
        {
            get
            {
                if (string.IsNullOrEmpty(Brand?.TopbarColor))
                    return null;

                return HexToRGBConverter.HexToColor(Brand.TopbarColor);
            }
        }

        public MvxColor ButtonColor
        {
            get
            {
                if (string.IsNullOrEmpty(Brand?.ButtonColor))
                    return null;

                return HexToRGBConverter.HexToColor(Brand.ButtonColor);
            }
        }

        public MvxColor TabbarSelectedColor
        {
            get
            {
                if (string.IsNullOrEmpty(Brand?.TabbarSelectedColor))
                    return null;

                return HexToRGBConverter.HexToColor(Brand.TabbarSelectedColor);
            }
        }

        public MvxColor TabbarUnselectedColor
        {
            get
            {
                if (string.IsNullOrEmpty(Brand?.TabbarUnselectedColor))
                    return null;

                return HexToRGBConverter.HexToColor(Brand.TabbarUnselectedColor);
            }
        }

        public MvxColor ListFirstAccentColor
        {
            get
            {
                if (string.IsNullOrEmpty(Brand?.ListFirstAccentColor))
                    return null;

                return HexToRGBConverter.HexToColor(Brand.ListFirstAccentColor);
            }
        }

        public MvxColor ListSecondAccentColor
        {
            get
            {
                if (string.IsNullOrEmpty(Brand?.ListSecondAccentColor))
                    return null;

                return HexToRGBConverter.HexToColor(Brand.ListSecondAccentColor);
            }
        }

        public MvxColor ChatMessageAccentColor
        {
            get
            {
                if (string.IsNullOrEmpty(Brand?.ChatMessageAccentColor))
                    return null;

                return HexToRGBConverter.HexToColor(Brand.ChatMessageAccentColor);
            }
        }

        public BrandingModel(Brand brand)
        {
            Brand = brand;
            // Defaults are applied after assignment, so a supplied brand keeps its own values and
            // only the gaps are filled.
            InitDefaultColors();
        }

        public BrandingModel()
        {
            InitDefaultColors();
        }

        public void Refresh()
        {
            // Raises change for every color property at once, since all of them are derived from
            // Brand.
            RaiseAllPropertiesChanged();
        }

        private void InitDefaultColors()
        {
            if (Brand == null)
            {
                // With no brand supplied, an empty one is created so the checks below can fill in
                // every color.
                Brand = new Brand();
            }

            // Each field is checked on its own, so a brand that sets some colors keeps them and
            // only the empty ones get defaults.
            if (string.IsNullOrEmpty(Brand.PrimaryColor))
            {
                Brand.PrimaryColor = "E4AA17";
            }

            if (string.IsNullOrEmpty(Brand.AccentColor))
            {
                Brand.AccentColor = "E4AA17";
            }

            if (string.IsNullOrEmpty(Brand.TopbarColor))
            {
                Brand.TopbarColor = "E4AA17";
            }

            if (string.IsNullOrEmpty(Brand.ButtonColor))
            {
                Brand.ButtonColor = "E4AA17";
            }

            if (string.IsNullOrEmpty(Brand.TabbarSelectedColor))
            {
                Brand.TabbarSelectedColor = "E4AA17";
            }

            if (string.IsNullOrEmpty(Brand.TabbarUnselectedColor))
            {
                // The unselected tab color and the list and chat accents have defaults of their
                // own, distinct from the one shared by the first five colors.
                Brand.TabbarUnselectedColor = "FFFFFF";
            }

            if (string.IsNullOrEmpty(Brand.ListFirstAccentColor))
            {
                Brand.ListFirstAccentColor = "009e96";
            }

            if (string.IsNullOrEmpty(Brand.ListSecondAccentColor))
            {
                Brand.ListSecondAccentColor = "757575";
            }

            if (string.IsNullOrEmpty(Brand.ChatMessageAccentColor))
            {
                Brand.ChatMessageAccentColor = "FFECB3";
            }
        }
    }
}
