/*
 * Builds GS1-128 human-readable strings by joining each detail as "(Id)Value" in Id order.
 * Generate works only on its argument. GenerateDynamically adds to a static list that persists
 * across calls until Clear empties it.
 */
using System.Collections.Generic;
using QuaneTo.DataAccess;
using System.Linq;

namespace QuaneTo.Core
{
    /// <summary>
    /// Static class that implements the GS1 128 barcode generator.
    /// </summary>
    public static class GS1128Generator
    {
        /// <summary>
        /// Shared by every GenerateDynamically call; Generate's parameter of the same name hides
        /// it.
        /// </summary>
        static List<ScannerInfoDetail> scannerInfoDetails = new List<ScannerInfoDetail>();

        /// <summary>
        /// Generate the barcode code.
        /// </summary>
        public static string Generate(List<ScannerInfoDetail> scannerInfoDetails)
        {
            string code = string.Empty;

            // Keeps details whose Id is a key of Constants.AIsToAIsNames, sorted by Id, and skips
            // null Values. For example, Id "10" with "A" and Id "01" with "B" give "(01)B(10)A".
            foreach (var item in scannerInfoDetails.Where(x => x.Id != null && Constants.AIsToAIsNames.ContainsKey(x.Id)).ToList().OrderBy(item => item.Id).ToList())
            {
                if (item.Id != null && item.Value != null)
                {
                    code += "(" + item.Id + ")" + item.Value;
                }
            }

            return code;
        }

        /// <summary>
        /// Generate code in dynamic view.
        /// </summary>
        public static string GenerateDynamically(List<ScannerInfoDetail> newScannerInfoDetails)
        {
            string code = string.Empty;

            foreach (var item in newScannerInfoDetails)
            {
                // Appends without removing duplicates, so a detail passed in two calls appears
                // twice until Clear.
                scannerInfoDetails.Add(item);
            }

            foreach (var item in scannerInfoDetails.OrderBy(item => item.Id).ToList())
            {
                // Unlike Generate, there is no AI filter and no Value check, so a null Value adds
                // just "(Id)".
                if (item.Id != null)
                {
                    code += "(" + item.Id + ")" + item.Value;
                }
            }

            return code;
        }

        /// <summary>
        /// Clear the scannerInfoDetails list.
        /// </summary>
        public static void Clear()
        {
            scannerInfoDetails.Clear();
        }
    }
}
