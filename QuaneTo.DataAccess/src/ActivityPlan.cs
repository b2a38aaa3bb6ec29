namespace QuaneTo.DataAccess
{
    /// <summary>
    /// Plan an activity can belong to.
    /// </summary>
    public class ActivityPlan
    {
        public long? ActivityPlanID { get; set; }

        public string PlanName { get; set; }
    }
}
