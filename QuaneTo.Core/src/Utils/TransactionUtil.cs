/*
 * Uploads queued transactions and then despatch advice transactions, tagging both with a
 * platform-prefixed release version. Files are loaded as base64 and transactions posted in pages
 * sized by the shared Constants.CurrentTransactionLimit. A failure halves that limit for the next
 * call, and a complete upload restores it to 50.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using QuaneTo.DataAccess;
using Galnolio.MvvmCross.Core;
using MvvmCross.Platform;

namespace QuaneTo.Core.Utils
{
    public static class TransactionUtil
    {
        /// <summary>
        /// Returns true whenever transactions were found, even if posting then failed; exceptions
        /// in either step are logged rather than rethrown.
        /// </summary>
        public static async Task<bool> SendTransactions()
        {
            bool needsRefresh = false;
            string appVersion = string.Empty;

            try
            {
                var transactionRepository = Mvx.Resolve<ITransactionRepository>();
                var fileService = Mvx.Resolve<IFileService>();
                IDeviceInformation deviceInformation = Mvx.Resolve<IDeviceInformation>();

                transactionRepository.CancelTransactions();
                // Any platform other than IOS is labelled Android.
                if (deviceInformation.Platform == PlatformType.IOS)
                {
                    appVersion = "iOS_" + deviceInformation.ReleaseVersion;
                }
                else
                {
                    appVersion = "Android_" + deviceInformation.ReleaseVersion;
                }

                // This is a workaround when the App was closed, but the transaction counter was done from former value
                if (Constants.CurrentTransactionLimit == 0)
                {
                    // Repeated halving goes 50, 25, 12, 6, 3, 1, 0 by integer division, and 0
                    // leaves no usable page size, so it is reset here.
                    Constants.CurrentTransactionLimit = 50;
                }

                var transactions = transactionRepository.GetTransactionsByGuid();

                if (transactions != null && transactions.Any())
                {
                    // This flag is set before any posting, so a later failure still reports that a
                    // refresh is needed.
                    needsRefresh = true;

                    foreach (var transaction in transactions)
                    {
                        if (transaction.Files != null && transaction.Files.Any())
                        {
                            // Every file's content is read and stored as base64 before the first
                            // page is posted.
                            foreach (var file in transaction.Files)
                            {
                                var base64 = await fileService.GetBase64FromPath(file.Path);
                                file.Base64File = base64;
                            }
                        }
                    }
                    // The page count is rounded up. For example, 120 transactions at a limit of 50
                    // give 2.4, so pages of 50, 50 and 20; at a limit of 25 they take five pages.
                    double pagesCount = transactions.Count() / (double)Constants.CurrentTransactionLimit;

                    for (int i = 0; i < (int)Math.Ceiling(pagesCount); i++)
                    {
                        var currentTransactions = transactions
                                                    .Skip(i * Constants.CurrentTransactionLimit)
                                                    .Take(Constants.CurrentTransactionLimit)
                                                    .ToList();

                        if (currentTransactions != null && currentTransactions.Any())
                        {
                            // Pages are posted in sequence, and a throw stops the remaining pages
                            // for this call.
                            await transactionRepository.PostTransactions(appVersion, currentTransactions, null);
                        }

                    }
                    // Reached only after every page has been posted.
                    Constants.CurrentTransactionLimit = 50;
                }

            }
            catch (Exception e)
            {
                Logger.Instance.SendLog(e);
                // Lowering transaction limit, so it won't cause error further
                Constants.CurrentTransactionLimit /= 2;
            }

            // Runs after both a successful and a failed transaction upload.
            await SendDespatchAdviceTransactions(appVersion);

            return needsRefresh;
        }

        /// <summary>
        /// Messages passed to the callback are logged at Info level, and any exception is logged
        /// and swallowed.
        /// </summary>
        private static async Task SendDespatchAdviceTransactions(string appVersion)
        {
            try
            {
                var despatchAdviceLines = Mvx.Resolve<IDespatchAdviceRepository>();
                await despatchAdviceLines.SendDespatchAdviceTransactions(appVersion,
                                                (message) =>
                                                {
                                                    Logger.Instance.SendLog("TransactionUtil.SendDespatchAdviceTransactions()", message, LogType.Info);
                                                });
            }
            catch (Exception e)
            {
                Logger.Instance.SendLog(e);
            }
        }
    }
}
