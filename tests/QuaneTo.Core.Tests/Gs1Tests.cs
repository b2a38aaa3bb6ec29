/*
 * Checks GS1 helpers. A GTIN or SSCC with a wrong last check digit is rejected, and the valid
 * codes are accepted with their (01) or (00) prefix. The label generator writes known AIs in AI
 * order.
 */
using System.Collections.Generic;
using QuaneTo.Core.Utils;
using Xunit;

namespace QuaneTo.Core.Tests
{
    public class Gs1Tests
    {
        [Fact]
        public void PalletLabelCodesAreCheckedByTheirCheckDigitAndTheLabelIsWrittenInAIOrder()
        {
            Assert.True("(01)07038010000218".IsGTIN());
            Assert.False("07038010000219".IsGTIN());
            Assert.True(BarcodeParser.IsSSCC("(00)370380100000000011"));
            Assert.False(BarcodeParser.IsSSCC("370380100000000012"));

            var label = GS1128Generator.Generate(new List<ScannerInfoDetail>
            {
                new ScannerInfoDetail { Id = "10", Value = "L121" },
                new ScannerInfoDetail { Id = "00", Value = "370380100000000011" },
                new ScannerInfoDetail { Id = "99", Value = "not an AI of the label" },
                new ScannerInfoDetail { Id = "01", Value = "07038010000218" }
            });

            // Input order 10, 00, 99, 01 comes out as 00, 01, 10, and 99 is left out.
            Assert.Equal("(00)370380100000000011(01)07038010000218(10)L121", label);
        }
    }
}
