/*
 * Walks both strings together, comparing a whole run of digits as one number and any other pair of
 * characters singly with the current culture, ignoring case.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace QuaneTo.Core
{
    /// <summary>
    /// Orders names the way people read them: runs of digits compare by their number, so "2 Hall"
    /// comes before "10 Hall"; other text compares case-insensitively.
    /// </summary>
    public class StringNumberComparer : IComparer<string>
    {
        public int Compare(string x, string y)
        {
            if (x == null || y == null)
            {
                // Null sorts before any string, and two nulls are equal.
                return x == null ? (y == null ? 0 : -1) : 1;
            }

            int i = 0, j = 0;
            while (i < x.Length && j < y.Length)
            {
                // A digit facing a non-digit is compared as a single character below.
                if (char.IsDigit(x[i]) && char.IsDigit(y[j]))
                {
                    int startX = i, startY = j;
                    while (i < x.Length && char.IsDigit(x[i])) i++;
                    while (j < y.Length && char.IsDigit(y[j])) j++;
                    // Leading zeros are trimmed, so "007" and "7" compare equal, and scanning goes
                    // on past both runs.
                    var numberX = x.Substring(startX, i - startX).TrimStart('0');
                    var numberY = y.Substring(startY, j - startY).TrimStart('0');
                    // A longer number (without leading zeros) is the larger one.
                    int result = numberX.Length != numberY.Length
                        ? numberX.Length.CompareTo(numberY.Length)
                        : string.CompareOrdinal(numberX, numberY);
                    if (result != 0)
                    {
                        return result;
                    }
                }
                else
                {
                    int result = string.Compare(x[i].ToString(), y[j].ToString(), CultureInfo.CurrentCulture, CompareOptions.IgnoreCase);
                    if (result != 0)
                    {
                        return result;
                    }
                    i++;
                    j++;
                }
            }
            // When one string runs out, the one with more characters left sorts after, so "Hall"
            // comes before "Hall 2". Equal remainders give 0, so "07" and "7" compare equal.
            return (x.Length - i).CompareTo(y.Length - j);
        }
    }
}
