/*
 * Holds string values by string key, synchronously; Clean takes the keys to clean, CleanExept the
 * keys to spare, and GetDBMissingKeys returns a list of keys.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace QuaneTo.DataAccess
{
    /// <summary>
    /// Contract for the key/value settings table.
    /// </summary>
    public interface ISettingsRepository
    {
        string GetSettingsValue(string key);
        void SaveSettings(string key, string value);
        void Clean(string[] forCleanKey);
        void CleanExept(params string[] notForCleanKey);
        List<string> GetDBMissingKeys();
        int GetDBCount();
    }
}
