/*
 * Recognises GTIN and SSCC barcodes by length, prefix and a mod-10 check digit. IsGTIN accepts 8
 * to 14 digits, optionally after a (01) or (02) prefix. IsSSCC accepts 18 significant digits,
 * either left-padded or led by 00 or (00). Each error is logged and turned into false, and the
 * Without helpers strip the same prefixes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using QuaneTo.DataAccess;

namespace QuaneTo.Core.Utils
{
    public static class BarcodeParser
    {
        /// <summary>
        /// Removes every (01) and (02), not only a leading one. The string must be non-null because
        /// Replace is called on it.
        /// </summary>
        public static string WithoutGTINAI(this string gtin)
        {
            return gtin.Replace("(02)", "").Replace("(01)", "");
        }

        /// <summary>
        /// Check if barcode is GTIN
        /// </summary>
        public static bool IsGTIN(this string barcode)
        {
            try
            {
                if (string.IsNullOrEmpty(barcode))
                {
                    return false;
                }
                // A parenthesised prefix is checked only above 11 characters, and only (01) or
                // (02) is stripped; any other prefix fails. A shorter string starting with ( fails
                // the digit test instead.
                if (barcode.Length > 11 && barcode.Substring(0, 1) == "(")
                {
                    if (barcode.Substring(0, 4) == "(02)" || barcode.Substring(0, 4) == "(01)")
                    {
                        barcode = barcode.Remove(0, 4);
                    }

                    else
                    {
                        return false;
                    }
                }
                var digitsRegex = new Regex("^[0-9]*$");

                // Only 8 to 14 ASCII digits, the GTIN-8 to GTIN-14 lengths, go on to the check
                // digit test.
                if (digitsRegex.IsMatch(barcode) && barcode.Length < 15 && barcode.Length > 7)
                {
                    int barcodeLength = barcode.Length;

                    if (barcodeLength >= 8 && barcodeLength < 15)
                    {
                        // The last digit is removed and the rest weighted 3,1,3,… from the right;
                        // it must equal (10 − sum mod 10) mod 10. For example, in 4006381333931
                        // the reversed body 3,9,3,3,3,1,8,3,6,0,0,4 sums to 89, and 10 − 9 = 1
                        // matches the final 1.
                        List<char> barcodeChars = barcode.ToCharArray().ToList();
                        int checkNumber = int.Parse(barcodeChars.LastOrDefault().ToString());
                        barcodeChars.RemoveAt(barcodeChars.Count - 1);
                        barcodeChars.Reverse();
                        int sum = 0;
                        for (int i = 0; i < barcodeChars.Count; i++)
                        {
                            int charNumber = int.Parse(barcodeChars.ElementAt(i).ToString());
                            int sumFactor = i % 2 == 0 ? 3 : 1;
                            sum += (charNumber * sumFactor);
                        }
                        var leftSum = sum % 10;
                        var calculatedSum = leftSum == 0 ? 0 : 10 - leftSum;
                        if (calculatedSum == checkNumber)
                        {
                            return true;
                        }
                        return false;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                // Logs the barcode as it stood when the exception occurred, possibly already
                // stripped, and then falls through to return false.
                Logger.Instance.SendLog($"IsGTIN({barcode}) Error:\n{e.Message}", null, LogType.Error);
            }
        return false;
        }

        /// <summary>
        /// Strips 00 only when the length is exactly 20, and (00) only when it is exactly 22. Every
        /// other input, null and empty included, comes back unchanged.
        /// </summary>
        public static string WithoutSSCCAI(string barcode)
        {
            if (string.IsNullOrEmpty(barcode))
            {
                return barcode;
            }

            if (barcode.Length == 20)
            {
                if (barcode.Substring(0, 2) == "00")
                    return barcode.Remove(0, 2);
                return barcode;
            }
            if (barcode.Length == 22)
            {
                if (barcode.Substring(0, 4) == "(00)")
                    return barcode.Remove(0, 4);
                return barcode;
            }
            return barcode;
        }

        /// <summary>
        /// Check if barcode is SSCC
        /// </summary>
        public static bool IsSSCC(string barcode)
        {
            try
            {
                if (string.IsNullOrEmpty(barcode))
                {
                    return false;
                }
                // Fewer than 18 characters can never be an SSCC here.
                if (barcode.Length < 18)
                {
                    return false;
                }
                // A 20-character value must start with 00 and a 22-character one with (00); either
                // way it reduces to 18 characters.
                if (barcode.Length == 20)
                {
                    if (barcode.Substring(0, 2) == "00")
                    {
                        barcode = barcode.Remove(0, 2);
                    }
                    else
                    {
                        return false;
                    }
                }
                else if (barcode.Length == 22)
                {
                    if (barcode.Substring(0, 4) == "(00)")
                    {
                        barcode = barcode.Remove(0, 4);
                    }
                    else
                    {
                        return false;
                    }
                }
                else if (barcode.Length < 20)
                {
                    // Lengths 18 and 19 are zero-padded to 20, which leaves the weights from the
                    // right unchanged, since zeros add nothing. Length 21, or anything longer than
                    // 22, is not altered.
                    var missingZeros = 20 - barcode.Length;
                    for (int i = 0; i < missingZeros; i++)
                    {
                        barcode = "0" + barcode;
                    }
                }
                var digitsRegex = new Regex("^[0-9]*$");

                if (digitsRegex.IsMatch(barcode))
                {
                    // Parsing as long drops leading zeros, so at most 18 significant digits pass.
                    // A 19-digit input passes only if it starts with 0, and values beyond long's
                    // range throw, are caught, and give false.
                    if (long.Parse(barcode).ToString().Length <= 18)
                    {
                        // Same mod-10 check digit calculation as in IsGTIN.
                        List<char> barcodeChars = barcode.ToCharArray().ToList();
                        int checkNumber = int.Parse(barcodeChars.LastOrDefault().ToString());
                        barcodeChars.RemoveAt(barcodeChars.Count - 1);
                        barcodeChars.Reverse();
                        int sum = 0;
                        for (int i = 0; i < barcodeChars.Count; i++)
                        {
                            int charNumber = int.Parse(barcodeChars.ElementAt(i).ToString());
                            int sumFactor = i % 2 == 0 ? 3 : 1;
                            sum += (charNumber * sumFactor);
                        }
                        var leftSum = sum % 10;
                        var calculatedSum = leftSum == 0 ? 0 : 10 - leftSum;
                        if (calculatedSum == checkNumber)
                        {
                            return true;
                        }
                        return false;
                    }
                    return false;
                }
                return false;
            }
            catch (Exception e)
            {
                Logger.Instance.SendLog($"IsSSCC({barcode}) Error:\n{e.Message}", null, LogType.Error);
            }
            return false;
        }
    }
}
