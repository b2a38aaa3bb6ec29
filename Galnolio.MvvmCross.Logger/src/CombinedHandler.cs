/*
 * Sends each message through a primary handler, and if that send reports an error, passes the same
 * message and callbacks to a secondary handler. After every successful primary send, it drains the
 * log files the reader lists, resending each one through the primary handler and deleting it only
 * after that resend finishes. The drain pops file names from a stack one at a time, moving on from
 * inside the send callbacks. A pending flag, set under a lock, stops a second drain from starting
 * while one is in progress, and it clears when the stack runs empty.
 */
namespace Galnolio.MvvmCross.Logger
{
    using System;
    using System.Collections.Generic;

    public class CombinedHandler : ILogHandler
    {
        /// <summary>
        /// Static, so one lock is shared by every CombinedHandler instance, while the pending flag
        /// it guards belongs to each instance.
        /// </summary>
        private static object synchronizationLock = new object();
        private ILogHandler primaryHandler;
        private ILogHandler secondaryHandler;
        private ILogReader reader;
        private Action<Exception> whenError;
        private Action whenFinish;
        private string message;
        /// <summary>
        /// Set when a drain starts and cleared only when SynchronizeStack finds the stack empty, so
        /// it stays set while resends are still waiting for their callbacks.
        /// </summary>
        private bool synchronizationPending;

        public CombinedHandler(ILogHandler primary, ILogHandler secondary, ILogReader reader)
        {
            this.primaryHandler = primary;
            this.secondaryHandler = secondary;
            this.reader = reader;
            this.synchronizationPending = false;
        }

        public void Send(string message, Action whenFinish, Action<Exception> whenError)
        {
            // Only the latest message and callbacks are stored; each primary send carries its own,
            // so the error path resends the message that failed, with its callbacks.
            this.message = message;
            this.whenError = whenError;
            this.whenFinish = whenFinish;

            // The error lambda ignores the exception and reroutes to the secondary handler; the
            // caller's whenError is handed to that handler and is reached only through it.
            this.primaryHandler.Send(message, () => this.OnPrimaryHandlerFinish(whenFinish), ex => this.OnPrimaryHandlerError(message, whenFinish, whenError));
        }
        
        public void Dispose()
        {
            if (this.primaryHandler != null)
            {
                this.primaryHandler.Dispose();
                this.primaryHandler = null;
            }

            if (this.secondaryHandler != null)
            {
                this.secondaryHandler.Dispose();
                this.secondaryHandler = null;
            }

            this.whenFinish = null;
            this.whenError = null;
        }

        private void TrySynchronise()
        {
            lock (synchronizationLock)
            {
                if (!this.synchronizationPending)
                {
                    this.synchronizationPending = true;
                    // Popping returns the last listed file first: files a, b, c are resent as c,
                    // b, a.
                    var logfiles = new Stack<string>(this.reader.GetLogFiles());
                    this.SynchronizeStack(logfiles);
                }
            }
        }
        
        private void SynchronizeStack(Stack<string> logfiles)
        {
            if (logfiles.Count > 0)
            {
                var filename = logfiles.Pop();
                var data = this.reader.GetLogFromFile(filename);
                // Deletes the file only once its resend has finished, then continues with the next
                // name.
                Action whenFinish = () =>
                {
                    this.reader.RemoveLogFile(filename);
                    this.SynchronizeStack(logfiles);
                };
                // A failed resend leaves the file in place for a later drain and carries on with
                // the remaining names.
                Action<Exception> whenError = (obj) =>
                {
                    this.SynchronizeStack(logfiles);
                };
                
                // Sent straight to the primary handler rather than through Send, so a failed
                // resend never goes to the secondary handler and a finished one does not start
                // another drain.
                this.primaryHandler.Send(data, whenFinish, whenError);
            }
            else
            {
                this.synchronizationPending = false;
            }
        }
        
        private void OnPrimaryHandlerFinish(Action whenFinish)
        {
            // The drain starts before the caller's whenFinish runs; if the primary handler calls
            // back synchronously, all queued files are resent first.
            this.TrySynchronise();
            this.OnFinish(whenFinish);
        }
        
        private void OnPrimaryHandlerError(string message, Action whenFinish, Action<Exception> whenError)
        {
            this.secondaryHandler.Send(message, whenFinish, whenError);
        }
        
        private void OnFinish(Action whenFinish)
        {
            if (whenFinish != null)
                whenFinish();
        }
    }
}
