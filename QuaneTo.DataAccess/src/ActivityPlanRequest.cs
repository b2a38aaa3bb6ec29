/*
 * Request body that pairs an operation code with an activity plan ID. The empty constructor leaves
 * both at zero until they are set.
 */
using Newtonsoft.Json;

namespace QuaneTo.DataAccess
{
	public class ActivityPlanRequest
	{
		public ActivityPlanRequest()
		{
		}

		[JsonProperty("operation")]
		public long Operation { get; set; }

		[JsonProperty("activityPlanID")]
		public long ActivityPlanID { get; set; }
	}
}
