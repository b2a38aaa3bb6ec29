/*
 * Extends Object with progress counters, a sample question, and a flag that marks a full checklist
 * as required.
 */
namespace QuaneTo.DataAccess
{
    public class ObjectFacade : Object
    {
        public long RequiredElements { get; set; }

        public long CompletedElements { get; set; }

        public long QuestionCount { get; set; }

        public long TemporaryCount { get; set; }

        public long SavedCount { get; set; }

        public Question OneQuestion { get; set; }

        public bool MarkedFullChecklistRequired { get; set; }
    }
}
