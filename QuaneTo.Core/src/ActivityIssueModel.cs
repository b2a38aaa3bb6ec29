/*
 * Wraps an ActivityIssue for display with assignee name, initials, colour, issue id and note, plus
 * bindable IsExpanded and IsUserAssigned flags. The constructor rejects a null issue. Failures
 * while deriving assignee details or the id are rethrown as exceptions with fixed messages. The
 * translation plugin is resolved from the Mvx container on the first read of Translate and then
 * kept in a static field shared by all instances. MapList maps each issue and returns an empty
 * list for null or empty input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaneTo.DataAccess;
using Galnolio.MvvmCross.TranslatePlugin;
using MvvmCross.Platform;
using MvvmCross.Platform.UI;


namespace QuaneTo.Core
{
    public class ActivityIssueModel : BaseMvxNotifyPropertyChanged
    {
        static ITranslatePlugin translate;

        bool isExpanded;
        bool isUserAssigned;

        public ActivityIssue Item { get; set; }

        public MvxColor Color { get; set; }

        public string Initials { get; set; }

        public string UserName { get; set; }

        public string IssueID { get; set; }

        public string Note { get; set; }

        public ITranslatePlugin Translate
        {
            get
            {
                if (translate == null)
                {
                    translate = Mvx.Resolve<ITranslatePlugin>();
                }
                return translate;
            }
        }

        public bool IsExpanded
        {
            get => isExpanded;
            set => SetProperty(ref isExpanded, value, nameof(IsExpanded));
        }

        public bool IsUserAssigned
        {
            get => isUserAssigned;
            set => SetProperty(ref isUserAssigned, value, nameof(IsUserAssigned));
        }


        public ActivityIssueModel(ActivityIssue item)
        {
            if (item == null)
            {
                throw new Exception("ActivityIssue can not be null");
            }

            Item = item;
            // IsUserAssigned is set only for a non-empty UserName; otherwise it stays false and
            // UserName, Initials and Color stay unset.
            if (!string.IsNullOrEmpty(item.UserName))
            {
                IsUserAssigned = true;
                UserName = item.UserName;
                try
                {
                    // Initials use the first and last words, so "Jo Park" gives "JP". Any
                    // exception in this block, including one from the colour lookup, is replaced
                    // by the UserName message.
                    var firstInitials = item.UserName.Split(' ')
                        .Where(x => !string.IsNullOrWhiteSpace(x))
                        .Select(x => x.Substring(0, 1).ToUpper()).ToList();

                    if (firstInitials != null && firstInitials.Any())
                    {
                        Initials = string.Empty;
                        Initials += firstInitials.FirstOrDefault();
                        Initials += firstInitials.LastOrDefault();
                    }

                    Color = ColorsUtil.Instance.GetBackgroundColorByText(item.UserName);
                }
                catch
                {
                    throw new Exception("ActivityIssue.UserName can not be null");
                }
            }

            try
            {
                // A failure here surfaces as an exception with the CaseTransactionID message
                // instead of the original one.
                IssueID = item.CaseTransactionID.ToString();
            }
            catch
            {
                throw new Exception("ActivityIssue.CaseTransactionID can not be null");
            }

            Note = item.Note;
        }

        public static List<ActivityIssueModel> MapList(List<ActivityIssue> input)
        {
            var products = new List<ActivityIssueModel>();

            if (input != null && input.Any())
            {
                products = input.Select(x => new ActivityIssueModel(x)).ToList();
            }

            return products;
        }
    }
}
