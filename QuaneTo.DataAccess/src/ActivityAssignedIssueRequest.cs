/*
 * Request body that pairs an operation code with a case transaction ID, both written as JSON
 * numbers under the given names.
 */
using Newtonsoft.Json;

namespace QuaneTo.DataAccess
{
	public class ActivityAssignedIssueRequest
	{		
		[JsonProperty("operation")]
		public long Operation { get; set; }

		[JsonProperty("caseTransactionID")]
		public long CaseTransactionID { get; set; }
	}
}
