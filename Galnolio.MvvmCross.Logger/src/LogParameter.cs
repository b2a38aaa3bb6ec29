/*
 * A key and value pair whose equality considers only the key, so list searches such as IndexOf
 * find an entry by key whatever its value.
 */
namespace Galnolio.MvvmCross.Logger
{
    using System;
    public class LogParameter : IEquatable<LogParameter>
    {
        public LogParameter(string key, string value)
        {
            this.Key = key;
            this.Value = value;
        }

        public string Key { get; private set; }
        
        /// <summary>
        /// Settable so an existing entry's value can be replaced while its key stays the same.
        /// </summary>
        public string Value { get; set; }

        public bool Equals(LogParameter other)
        {
            if (this.Key != other.Key)
                return false;

            return true;
        }
    }
}
