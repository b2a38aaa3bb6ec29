/*
 * Sends transactions and their image attachments to the web API, and reads a filtered, paged
 * transaction list back. PostTransactions splits its input by type. Event transactions are sent
 * one request at a time, with work-in-progress ones going to a separate save endpoint. All other
 * transactions are sent together in one batch request, and every reply is merged into a single
 * TransactionsResponse. Each sender first copies Id into ControlTransId, which is the key used to
 * pair server replies with local transactions. Failures that IsInternetError classes as connection
 * problems are rethrown as ServerConnectionException; any other failure becomes a warning entry,
 * an error-carrying response or a false result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace QuaneTo.DataAccess
{
    public class TransactionWebRepository : BaseWebRepository
    {
        public TransactionWebRepository(ApiType apiType) : base(apiType)
        {
        }

        /// <summary>
        /// Event transactions are sent in input order, each awaited before the next, and a null
        /// reply is skipped. Non-event transactions are only collected in the loop and sent as one
        /// batch after it. Example: [event A (work in progress), plain B, event C, plain D] gives a
        /// save call for A, an event call for C, then one batch holding B and D.
        /// </summary>
        public async Task<TransactionsResponse> PostTransactions(string tokenId, string appVersion, string userId, List<Transaction> allTransactions)
        {
            TransactionsResponse responses = new TransactionsResponse();
            List<Transaction> transactions = new List<Transaction>();
            foreach(var transaction in allTransactions)
            {
                if(transaction is EventTransaction eventTransaction)
                {
                    if(eventTransaction.IsWorkInProgressTransaction)
                    {
                        var response = await PostEventWorkInProgressTransaction(tokenId, appVersion, eventTransaction);
                        if (response != null)
                        {
                            responses.AddResponses(response);
                        }
                    }
                    else
                    {
                        var responseEvent = await PostEventTransaction(tokenId, appVersion, eventTransaction);
                        if (responseEvent != null)
                        {
                            responses.AddResponses(responseEvent);
                        }                            
                    }
                }
                else
                {
                    transactions.Add(transaction);
                }
            }
            // The batch request is skipped when the input was empty or held only event
            // transactions.
            if (transactions != null && transactions.Any())
            {
                var response = await PostTransactions(tokenId, appVersion, transactions);
                if (response != null)
                {
                   responses.AddResponses(response);
                }
            }
            return responses;
        }

        /// <summary>
        /// Builds the reply locally without contacting the server, echoing the transaction's Id as
        /// ControlTransID.
        /// </summary>
        private TransactionResponse PostControlTrans(Transaction transaction)
        {            
            try
            {                
                return new TransactionResponse() {                             
                    ControlTransID = transaction.Id
                };
            }
            catch (Exception ex)
            {
                if (IsInternetError(ex))
                    throw ServerConnectionException.Create(ex, null);

                return null;
            }
        }

        /// <summary>
        /// userId must parse as a long; otherwise long.Parse throws into the catch and the method
        /// returns false. The response body is read but not inspected, so true means only that the
        /// request finished without an exception.
        /// </summary>
        private async Task<bool> PostConLocObjQuestionTrans(string tokenId, string appVersion, string userId, long controlTransId, long controlId)
        {
            try
            {
                var body = new ConLocObjQuestionTransRequest(controlTransId, controlId, long.Parse(userId));
                var url = CurrentApi.Url + "hms/conlocobjquestiontrans_v5";
                var req = ApiRequest.CreateSecuredApiRequest(HttpMethod.Post, url, false);
                SetHeader(req, tokenId, appVersion);

                StringContent stringContent = new StringContent(JsonConvert.SerializeObject(body, Newtonsoft.Json.Formatting.None), Encoding.UTF8, "application/json");
                req.CreateContent(stringContent);
                
                await req.GetStringRespone();                
                return true;
            }
            catch (Exception ex)
            {
                if (IsInternetError(ex))
                    throw ServerConnectionException.Create(ex, null);

                return false;
            }
        }

        /// <summary>
        /// Sends one event transaction with a PUT. On success it returns a single Successful entry;
        /// on a non-connection failure it returns a single Warning entry holding the exception text
        /// and the transaction itself.
        /// </summary>
        private async Task<TransactionsResponse> PostEventTransaction(string tokenId, string appVersion, EventTransaction transaction)
        {
            try
            {                
                // Stamped before anything that can throw, so the success reply and the warning in
                // the catch both report the same id.
                transaction.ControlTransId = transaction.Id;
                var url = CurrentApi.Url + "hms/eventInstanceTransaction";
                var req = ApiRequest.CreateSecuredApiRequest(HttpMethod.Put, url, true);                
                SetHeader(req, tokenId, appVersion);

                var requestModel = new EventTransactionRequest(transaction);

                     
                StringContent stringContent = new StringContent(JsonConvert.SerializeObject(requestModel), Encoding.UTF8, "application/json");
                req.CreateContent(stringContent);

                var jsonResponse = JsonConvert.DeserializeObject<TransactionResponse>(await req.GetStringRespone());
                
                TransactionsResponse response = new TransactionsResponse();
                // The server's reply is overwritten with the local id whatever it contained, so
                // callers can pair the reply with the transaction that was sent.
                jsonResponse.ControlTransID = transaction.ControlTransId;
                response.Successful.Add(jsonResponse);
                return response;
            }
            catch (Exception ex)
            {
                if (IsInternetError(ex))
                    throw ServerConnectionException.Create(ex, null);

                return new TransactionsResponse()
                {
                    Warning = new List<TransactionWarningResponse>()
                    {
                        new TransactionWarningResponse()
                        {
                            ControlTransID = transaction.ControlTransId,
                            ErrorMessage = ex.ToString(),
                            Transaction = transaction
                        }
                    }
                };
            }

        }

        /// <summary>
        /// Behaves like PostEventTransaction, but POSTs to the work-in-progress save endpoint. Its
        /// success and warning results have the same shape.
        /// </summary>
        private async Task<TransactionsResponse> PostEventWorkInProgressTransaction(string tokenId, string appVersion, EventTransaction transaction)
        {
            try
            {
                transaction.ControlTransId = transaction.Id;
                var url = CurrentApi.Url + "hms/eventInstanceTransaction/saveWorkInProgress";
                var req = ApiRequest.CreateSecuredApiRequest(HttpMethod.Post, url, true);
                SetHeader(req, tokenId, appVersion);

                var requestModel = new EventTransactionRequest(transaction);


                StringContent stringContent = new StringContent(JsonConvert.SerializeObject(requestModel), Encoding.UTF8, "application/json");
                req.CreateContent(stringContent);

                var jsonResponse = JsonConvert.DeserializeObject<TransactionResponse>(await req.GetStringRespone());

                jsonResponse.ControlTransID = transaction.ControlTransId;

                return new TransactionsResponse()
                { 
                    Successful = new List<TransactionResponse>()
                    { 
                        jsonResponse
                    }
                };
            }
            catch (Exception ex)
            {
                if (IsInternetError(ex))
                    throw ServerConnectionException.Create(ex, null);

                return new TransactionsResponse()
                {
                    Warning = new List<TransactionWarningResponse>()
                    {
                        new TransactionWarningResponse()
                        {
                            ControlTransID = transaction.ControlTransId,
                            ErrorMessage = ex.ToString(),
                            Transaction = transaction
                        }
                    }
                };
            }

        }

        /// <summary>
        /// Sends every non-event transaction in one POST and returns the server's
        /// TransactionsResponse, with the local transaction attached to each failed or warning
        /// entry.
        /// </summary>
        private async Task<TransactionsResponse> PostTransactions(string tokenId, string appVersion, List<Transaction> transactions)
        {
            try
            {
                foreach (var transaction in transactions)
                {                    
                    // Every item gets ControlTransId = Id before serialization, so the
                    // ControlTransID values in the server's per-item results can be matched back
                    // to this list.
                    transaction.ControlTransId = transaction.Id;
                }

                var url = CurrentApi.Url + "hms/transaction_v9/multiple";
                var req = ApiRequest.CreateSecuredApiRequest(HttpMethod.Post, url, true);                
                SetHeader(req, tokenId, appVersion);
                
                // The whole list is serialized as one JSON array in a single request body.
                StringContent stringContent = new StringContent(JsonConvert.SerializeObject(transactions), Encoding.UTF8, "application/json");
                req.CreateContent(stringContent);

                var jsonResponse = JsonConvert.DeserializeObject<TransactionsResponse>(await req.GetStringRespone());

                // FirstOrDefault leaves Transaction null when no local id matches, and takes the
                // first item when ids repeat. Successful entries are returned exactly as the
                // server sent them.
                if (jsonResponse.Failed.Any())
                {
                    foreach (var failed in jsonResponse.Failed)
                    {
                        failed.Transaction = transactions.FirstOrDefault(x => x.ControlTransId == failed.ControlTransID); 
                    }                    
                }
                if (jsonResponse.Warning.Any())
                {
                    foreach (var warning in jsonResponse.Warning)
                    {
                        warning.Transaction = transactions.FirstOrDefault(x => x.ControlTransId == warning.ControlTransID);
                    }
                }
                
                return jsonResponse;
            }
            catch (Exception ex)
            {
                if (IsInternetError(ex))
                    throw ServerConnectionException.Create(ex, null);

                // No per-item results exist after a failed batch, so each transaction gets its own
                // warning carrying the same exception text; a batch of 3 yields 3 warnings.
                var result = new TransactionsResponse();
                foreach (var transaction in transactions)
                {
                    result.Warning.Add(new TransactionWarningResponse() { ControlTransID = transaction.ControlTransId, ErrorMessage = ex.ToString(), Transaction = transaction });
                }
                return result;
            }
        }

        /// <summary>
        /// Sends a single transaction under a caller-chosen controlTransId rather than its Id. On a
        /// non-connection failure it returns a response built from the exception with the note
        /// "Transaction Exception".
        /// </summary>
        private async Task<TransactionResponse> PostTransaction(string tokenId, string appVersion, long controlTransId, Transaction transaction)
        {
            try
            {
                transaction.ControlTransId = controlTransId;
                var url = CurrentApi.Url + "hms/transaction_v9";
                var req = ApiRequest.CreateSecuredApiRequest(HttpMethod.Post, url, false);

                SetHeader(req, tokenId, appVersion);
                StringContent stringContent = new StringContent(JsonConvert.SerializeObject(transaction), Encoding.UTF8, "application/json");
                req.CreateContent(stringContent);

                var jsonResponse = JsonConvert.DeserializeObject<TransactionResponse>(await req.GetStringRespone());
                jsonResponse.ControlTransID = controlTransId;
                return jsonResponse;
            }
            catch (Exception ex)
            {
                if (IsInternetError(ex))
                    throw ServerConnectionException.Create(ex, null);

                return new TransactionResponse(ex, "Transaction Exception", transaction)
                {
                    ControlTransID = controlTransId
                };
            }

        }

        /// <summary>
        /// Chooses the sender by runtime type: event transactions are keyed by the reply's
        /// EventInstanceID, and all others by its TransactionID.
        /// </summary>
        public async Task<bool> PostTransactionAttachment(string tokenId, string appVersion, string userId, TransactionResponse transactionResponse, Transaction transaction)
        {
            if (transaction is EventTransaction eventTransaction)
            {
                return await PostImageEventTransaction(tokenId, appVersion, userId, transactionResponse, eventTransaction);
            }
            else
            {
                return await PostImageTransaction(tokenId, appVersion, userId, transactionResponse, transaction);
            }
        }

        /// <summary>
        /// Uploads files one at a time in list order, skipping any whose Base64File is null or
        /// empty. The first non-connection failure writes the exception, a diagnostic note and the
        /// transaction onto transactionResponse and returns false, so later files are not sent. The
        /// method returns true when every file went through or there were no files. If
        /// EventInstanceID has no value, .Value throws inside the try and takes the same path.
        /// </summary>
        private async Task<bool> PostImageEventTransaction(string tokenId, string appVersion, string userId, TransactionResponse transactionResponse, EventTransaction transaction)
        {
            foreach (var file in transaction.Files)
            {
                try
                { 
                    if (!string.IsNullOrEmpty(file.Base64File))
                    { 
                        // Date is parsed with the current culture, and its distance from
                        // 1970-01-01 is truncated to whole seconds with no time-zone conversion.
                        // Example: "2020-01-01 00:00:30" gives 1577836830.
                        var parsedDateTime = DateTime.Parse(transaction.Date);
                        var timeSpan = parsedDateTime.Subtract(new DateTime(1970, 1, 1));
                        long utcTime = (long)timeSpan.TotalSeconds;

                        var body = new ImageEventTransactionRequest(long.Parse(userId),
                            transaction.LocationId,
                            transactionResponse.EventInstanceID.Value,
                            file.Base64File,
                            utcTime,
                            transaction.UniqueId,
                            MimeTypeHelper.GetMimeType(file.Path),
                            System.IO.Path.GetExtension(file.Path));
                        var url = CurrentApi.Url + "hms/imagetrans_v6";
                        var req = ApiRequest.CreateSecuredApiRequest(HttpMethod.Post, url, true);
                        SetHeader(req, tokenId, appVersion);

                        StringContent stringContent = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
                        req.CreateContent(stringContent);

                        var jsonResponse = JsonConvert.DeserializeObject<TransactionResponse>(await req.GetStringRespone());
                    }
                }
                catch (Exception ex)
                {
                    if (IsInternetError(ex))
                        throw ServerConnectionException.Create(ex, $"Image Transaction Exception Path={file.Path}\nLenght={file.Base64File.Length}\nSize={GetOriginalLengthInBytes(file.Base64File)}\nMessage={ex.Message}\nTransaction={transaction.ToString()}");

                    transactionResponse.TransactionException = ex;
                    // The note records the file path, the encoded length, the decoded byte size
                    // from GetOriginalLengthInBytes and the exception message.
                    transactionResponse.TransactionExceptionNote = $"Image Transaction Exception Path={file.Path}\nLenght={file.Base64File.Length}\nSize={GetOriginalLengthInBytes(file.Base64File)}\nMessage={ex.Message}";
                    transactionResponse.Transaction = transaction;
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Works like PostImageEventTransaction, but builds an ImageTransactionRequest keyed by the
        /// reply's TransactionID.
        /// </summary>
        private async Task<bool> PostImageTransaction(string tokenId, string appVersion, string userId, TransactionResponse transactionResponse, Transaction transaction)
        {
            foreach (var file in transaction.Files)
            {
                try
                { 
                    if (!string.IsNullOrEmpty(file.Base64File))
                    { 
                        var parsedDateTime = DateTime.Parse(transaction.Date);
                        var timeSpan = parsedDateTime.Subtract(new DateTime(1970, 1, 1));
                        long utcTime = (long)timeSpan.TotalSeconds;

                        var body = new ImageTransactionRequest(long.Parse(userId),
                            transaction.LocationId,
                            transactionResponse.TransactionID.Value,
                            file.Base64File,
                            utcTime,
                            transaction.UniqueId,
                            MimeTypeHelper.GetMimeType(file.Path),
                            System.IO.Path.GetExtension(file.Path));
                        var url = CurrentApi.Url + "hms/imagetrans_v6";
                        var req = ApiRequest.CreateSecuredApiRequest(HttpMethod.Post, url, true);
                        SetHeader(req, tokenId, appVersion);

                        StringContent stringContent = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
                        req.CreateContent(stringContent);

                        var jsonResponse = JsonConvert.DeserializeObject<TransactionResponse>(await req.GetStringRespone());
                    }
                }
                catch (Exception ex)
                {
                    if (IsInternetError(ex))
                        throw ServerConnectionException.Create(ex, $"Image Transaction Exception Path={file.Path}\nLenght={file.Base64File.Length}\nSize={GetOriginalLengthInBytes(file.Base64File)}\nMessage={ex.Message}\nTransaction={transaction.ToString()}");

                    transactionResponse.TransactionException = ex;
                    transactionResponse.TransactionExceptionNote = $"Image Transaction Exception Path={file.Path}\nLenght={file.Base64File.Length}\nSize={GetOriginalLengthInBytes(file.Base64File)}\nMessage={ex.Message}";
                    transactionResponse.Transaction = transaction;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Sends paging and filter values as query parameters and deserializes the body as
        /// ChatMessageResponseResult. Errors are not caught here and reach the caller unchanged.
        /// </summary>
        public async Task<ChatMessageResponseResult> GetTransactions(string tokenId, string appVersion, int organisation, string locationId, string parentControlId, string controlId, string objectId, string questionId, DateTime dateFrom, int pageNumber, int pageSize, string type)
        {
            var url = CurrentApi.Url + "transaction_es";
            var req = ApiRequest.CreateSecuredApiRequest(HttpMethod.Get, url, false);
            SetHeader(req, tokenId, appVersion);

            req.Parameters.Add("page", pageNumber.ToString());
            req.Parameters.Add("per_page", pageSize.ToString());
            req.Parameters.Add("organisation", organisation.ToString());
            req.Parameters.Add("type", type);
            req.Parameters.Add("location_id", locationId);
            req.Parameters.Add("parent_control_id", parentControlId);
            req.Parameters.Add("control_id", controlId);
            req.Parameters.Add("object_id", objectId);
            req.Parameters.Add("question_id", questionId);
            // Only the calendar date is sent; the time of day in dateFrom is dropped.
            req.Parameters.Add("date_from", dateFrom.ToString("yyyy-MM-dd"));

            return JsonConvert.DeserializeObject<ChatMessageResponseResult>(await req.GetStringRespone());
        }

        /// <summary>
        /// Treats these as connection problems: a message containing "unable to resolve host" (any
        /// case); an inner WebException, or one wrapped in an inner HttpRequestException, with
        /// status ConnectFailure or NameResolutionFailure, or UnknownError with "timed out" in its
        /// message; any HttpRequestException; and any TaskCanceledException. Branches are checked
        /// in order. An HttpRequestException whose inner WebException has status ProtocolError
        /// therefore returns false, because the later HttpRequestException branch is never reached.
        /// </summary>
        private bool IsInternetError(Exception ex)
        {
            if (ex != null && ex.Message.ToLower().Contains("unable to resolve host"))
            {
                return true;
            }
            if (ex.InnerException is WebException)
            {
                var webException = ex.InnerException as WebException;
                // The status is compared by its enum name as a string.
                if (webException.Status.ToString() == "ConnectFailure" ||
                    webException.Status.ToString() == "NameResolutionFailure" ||
                    (webException.Status.ToString() == "UnknownError" && webException.Message.Contains("timed out")))
                {
                    return true;
                }
            }
            else if (ex.InnerException is HttpRequestException && ex.InnerException.InnerException is WebException)
            {
                var webException = ex.InnerException.InnerException as WebException;
                if (webException.Status.ToString() == "ConnectFailure" ||
                    webException.Status.ToString() == "NameResolutionFailure" ||
                    (webException.Status.ToString() == "UnknownError" && webException.Message.Contains("timed out")))
                {
                    return true;
                }
            }
            else if (ex is HttpRequestException)
            {
                return true;
            }
            else if (ex is TaskCanceledException)
            {
                return true;
            }
            return false;
        }       

        /// <summary>
        /// Estimates decoded size as 3 bytes for every 4 characters, minus the '=' padding counted
        /// in the last two characters; null or empty gives 0. Examples: "TWFu" gives 3 and "TWE="
        /// gives 2. Integer division drops any characters past the last full group of 4.
        /// </summary>
        public long GetOriginalLengthInBytes(string base64string)
        {
            if (string.IsNullOrEmpty(base64string))
            {
                return 0;
            }
            int length = base64string.Length;
            int endingPaddingChars = base64string.Substring(length - 2, 2).ToCharArray().Count(c => c == '=');
            return (3 * (length / 4)) - endingPaddingChars;
        }
    }
}
