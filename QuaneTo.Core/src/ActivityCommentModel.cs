/*
 * Builds a display model for one ActivityComment: author name, whether the current user wrote it,
 * a date label, two-letter initials and a background colour picked from the author name. MapList
 * runs the constructor with the same user id for each comment and returns an empty list for null
 * or empty input.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using QuaneTo.DataAccess;
using MvvmCross.Platform.UI;


namespace QuaneTo.Core
{
    public class ActivityCommentModel : BaseMvxNotifyPropertyChanged
    {
        public ActivityComment Item { get; set; }

        public MvxColor Color { get; set; }

        public string Initials { get; set; }

        public string Name { get; set; }

        public DateTime CreateDate { get; set; }
        public string CreateDateText { get; set; }

        public string Comment { get; set; }

        public bool IsUserMessage { get; set; }

        public ActivityCommentModel(ActivityComment item, long userId)
        {
            Item = item;
            Name = item.CreatedByName;
            // A comment without a CreatedBy value is never counted as the user's own.
            IsUserMessage = item.CreatedBy.HasValue && item.CreatedBy.Value == userId;

            // Without CreatedDate, CreateDate keeps its default value and CreateDateText stays
            // null.
            if (item.CreatedDate.HasValue)
            {
                CreateDate = item.CreatedDate.Value;
                // A comment from today shows only the short time, one from this year shows
                // month-day plus time, and an older one also includes the four-digit year, all
                // formatted in the current culture.
                if (DateTime.Now.Year == CreateDate.Year && DateTime.Now.Day == CreateDate.Day && DateTime.Now.Month == CreateDate.Month)
                {
                    CreateDateText = CreateDate.ToString("t", CultureInfo.CurrentCulture);
                } 
                else if(DateTime.Now.Year == CreateDate.Year)
                {
                    CreateDateText = CreateDate.ToString("M", CultureInfo.CurrentCulture) + " " + CreateDate.ToString("t", CultureInfo.CurrentCulture);
                }
                else
                {
                    CreateDateText = CreateDate.ToString("M", CultureInfo.CurrentCulture) + " " + CreateDate.ToString("yyyy", CultureInfo.CurrentCulture) + " " + CreateDate.ToString("t", CultureInfo.CurrentCulture);
                }
            }

            Comment = item.CommentText;

            // Initials are the upper-cased first letters of the first and last non-blank words, so
            // "ann marie lee" gives "AL" and a single word such as "Ann" gives "AA".
            var firstInitials = item.CreatedByName.Split(' ')
                .Where(x => !string.IsNullOrWhiteSpace(x))
                .Select(x => x.Substring(0, 1).ToUpper()).ToList();

            if (firstInitials != null && firstInitials.Any())
            {
                Initials = string.Empty;
                Initials += firstInitials.FirstOrDefault();
                Initials += firstInitials.LastOrDefault();
            }

            Color = ColorsUtil.Instance.GetBackgroundColorByText(item.CreatedByName);
        }

        public static List<ActivityCommentModel> MapList(List<ActivityComment> input, long userId)
        {
            var products = new List<ActivityCommentModel>();

            if (input != null && input.Any())
            {
                products = input.Select(x => new ActivityCommentModel(x, userId)).ToList();
            }

            return products;
        }
    }
}
