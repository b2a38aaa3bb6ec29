/*
 * Groups a list of text lines with a count type and an IsNoOfPalletsHidden flag.
 */
using System.Collections.Generic;

namespace QuaneTo.DataAccess
{
    public class PODataLines
    {
        public bool IsNoOfPalletsHidden { get; set; }

        public PODataCountType CountType { get; set; }

        public List<string> DataLines { get; set; }
    }
}
