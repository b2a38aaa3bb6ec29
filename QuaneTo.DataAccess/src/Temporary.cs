/*
 * Extends Transaction with a count of completed required elements, a lock flag and a question
 * type, and computes that count for a question or for a grid.
 */
using System;
using System.Linq;

namespace QuaneTo.DataAccess
{
    public class Temporary : Transaction
    {
        public long CompletedElements { get; set; }

        public bool IsLocked { get; set; }

        public string QuestionType { get; set; }

        /// <summary>
        /// Counts met requirements: files for a mandatory image, a non-empty note when mandatory, a
        /// non-empty answer for a mandatory temperature or sensor question, plus each mandatory
        /// category marked valid. E.g. two files, empty mandatory note, two of three mandatory
        /// categories valid gives 1 + 0 + 2 = 3. Categories must not be null.
        /// </summary>
        public void CalculateCompletedElements(Question q)
        {
            var requiredCounter = 0L;

            if (q.MandatoryImage && Files != null && Files.Count > 0)
                requiredCounter += 1;

            if (q.MandatoryNote && !string.IsNullOrEmpty(Note))
                requiredCounter += 1;

            if ((q.QuestionType == QuaneTo.DataAccess.QuestionType.TEMPERATURE.ToString() || q.QuestionType == QuaneTo.DataAccess.QuestionType.TMPSENSOR.ToString()) && q.TemperatureIsMandatory)
            {
                if (!string.IsNullOrEmpty(Answer))
                    requiredCounter += 1;
            }

            requiredCounter += Categories.Where(x => x.IsValid && x.WasMandatory).Count();

            CompletedElements = requiredCounter;
        }

        /// <summary>
        /// Counts only mandatory categories marked valid.
        /// </summary>
        public void CalculateCompletedElementsForGrid()
        {
            var requiredCounter = 0L;

            requiredCounter += Categories.Where(x => x.IsValid && x.WasMandatory).Count();

            CompletedElements = requiredCounter;
        }

        /// <summary>
        /// Counts all mandatory categories, valid or not.
        /// </summary>
        public long CalculateRequiredElementsForGrid()
        {
            var requiredCounter = 0L;

            requiredCounter += Categories.Where(x => x.WasMandatory).Count();

            return requiredCounter;
        }
    }
}
