/*
 * Events tab on the shared processes/locations tab base, supplying a fixed TypesList of three
 * question type names: read-only text, date-time and yes/no.
 */
namespace QuaneTo.Core {
    using QuaneTo.DataAccess;
    using System.Collections.Generic;

    public class EventsViewModel : BaseProcessesLocationsTab {
        public override List<string> TypesList {
            get { return this.typesList; }
        }

        private List<string> typesList = new List<string>() { QuestionType.TextReadOnly.ToString(), QuestionType.DateTime.ToString(), QuestionType.YesNo.ToString() };
    }
}
