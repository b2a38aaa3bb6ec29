/*
 * Holds a text edit as inserted text, start index and replaced length.
 */
namespace QuaneTo.Core
{
    public class ShouldChangeModel
    {
        public string AddedValue { get; set; }

        public int StartIndex { get; set; }

        public int ReplaceLength { get; set; }
    }
}
