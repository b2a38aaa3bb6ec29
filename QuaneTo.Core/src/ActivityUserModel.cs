/*
 * Wraps an activity user record in a bindable row with the user's name, two-letter initials and a
 * background color taken from the name. MapList converts a list and returns an empty list for null
 * or empty input.
 */
using QuaneTo.DataAccess;
using MvvmCross.Platform.UI;
using System.Collections.Generic;
using System.Linq;

namespace QuaneTo.Core
{
    public class ActivityUserModel : BaseMvxNotifyPropertyChanged
    {
        // ------------------- Properties -------------------
        // --------------------------------------------------

        public ActivityUser Item { get; set; }

        public MvxColor Color { get; set; }

        public string Initials { get; set; }

        public string Name { get; set; }

        // ------------------- Constructors -------------------
        // ----------------------------------------------------

        public ActivityUserModel(ActivityUser item)
        {
            Item = item;
            Name = item.UserName;

            // This is the same initials rule as the activity log rows. "Mary Ann Smith" gives
            // "MS", a single word "Mary" gives "MM", and a blank name leaves Initials null.
            // UserName must not be null, or Split throws.
            var initials = item.UserName.Split(' ').Where(x => !string.IsNullOrWhiteSpace(x)).Select(x => x.Substring(0, 1).ToUpper()).ToList();
            if (initials != null && initials.Any())
            {
                Initials = string.Empty;
                Initials += initials.FirstOrDefault();
                Initials += initials.LastOrDefault();
            }

            // The color is computed from the full user name, not from the initials.
            Color = ColorsUtil.Instance.GetBackgroundColorByText(item.UserName);
        }

        // ------------------- Static methods -------------------
        // ------------------------------------------------------

        public static List<ActivityUserModel> MapList(List<ActivityUser> input)
        {
            var output = new List<ActivityUserModel>();

            if (input?.Any() == true)
            {
                output = input.Select(x => new ActivityUserModel(x)).ToList();
            }

            return output;
        }
    }
}
