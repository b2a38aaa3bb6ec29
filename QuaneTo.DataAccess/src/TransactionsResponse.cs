/*
 * Groups transaction results into warning, successful and failed lists under the JSON keys of
 * those names. AddResponses merges another instance's lists into this one.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;

namespace QuaneTo.DataAccess
{
    public class TransactionsResponse
    {
        [JsonProperty("warning")]
        public List<TransactionWarningResponse> Warning { get; set; }

        [JsonProperty("successful")]
        public List<TransactionResponse> Successful { get; set; }

        [JsonProperty("failed")]
        public List<TransactionFailedResponse> Failed { get; set; }

        /// <summary>
        /// Lists start empty, so AddRange in AddResponses has a list on this side.
        /// </summary>
        public TransactionsResponse()
        {
            Warning = new List<TransactionWarningResponse>();
            Successful = new List<TransactionResponse>();
            Failed = new List<TransactionFailedResponse>();
        }

        /// <summary>
        /// References are appended, so both instances then share the same response objects. A null
        /// argument throws a NullReferenceException, while null or empty lists inside it are
        /// skipped.
        /// </summary>
        public void AddResponses(TransactionsResponse transactionsResponse)
        {
            if (transactionsResponse.Warning != null && transactionsResponse.Warning.Any())
            {
                this.Warning.AddRange(transactionsResponse.Warning);
            }

            if (transactionsResponse.Successful != null && transactionsResponse.Successful.Any())
            {
                this.Successful.AddRange(transactionsResponse.Successful);
            }

            if (transactionsResponse.Failed != null && transactionsResponse.Failed.Any())
            {
                this.Failed.AddRange(transactionsResponse.Failed);
            }
        }
    }
}
