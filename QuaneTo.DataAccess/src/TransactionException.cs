/*
 * Signals a failed transaction and carries the TransactionsResponse it concerns, with or without
 * an inner exception; the response is set only by the constructors.
 */
using System;

namespace QuaneTo.DataAccess
{
    public class TransactionException : Exception
    {
        public TransactionsResponse InvalidTransaction { get; private set; }

        public TransactionException(string message, TransactionsResponse invalidTransaction) : base(message)
        {
            InvalidTransaction = invalidTransaction;
        }

        public TransactionException(string message, Exception inner, TransactionsResponse invalidTransaction) : base(message, inner)
        {
            InvalidTransaction = invalidTransaction;
        }
    }
}
