/*
 * Wraps an activity plan record in a bindable row that exposes the plan name. MapList converts a
 * list of records and returns an empty list for null or empty input.
 */
using QuaneTo.DataAccess;
using System.Collections.Generic;
using System.Linq;

namespace QuaneTo.Core
{
    public class ActivityPlanModel : BaseMvxNotifyPropertyChanged
    {
        // ------------------- Properties -------------------
        // --------------------------------------------------

        public ActivityPlan Item { get; set; }

        public string Name { get; set; }

        // ------------------- Constructors -------------------
        // ----------------------------------------------------

        public ActivityPlanModel(ActivityPlan item)
        {
            Item = item;
            // The name is copied once at construction, so later changes to item.PlanName are not
            // reflected and raise no notification.
            Name = item.PlanName;
        }

        // ------------------- Methods -------------------
        // -----------------------------------------------

        public static List<ActivityPlanModel> MapList(List<ActivityPlan> input)
        {
            var output = new List<ActivityPlanModel>();

            if (input?.Any() == true)
            {
                output = input.Select(x => new ActivityPlanModel(x)).ToList();
            }

            return output;
        }
    }
}
