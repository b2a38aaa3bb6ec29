/*
 * Extends Control with progress counters, a sample question and object, and nested lists of
 * sub-controls, questions and objects.
 */
using System.Collections.Generic;

namespace QuaneTo.DataAccess
{
    public class ControlFacade : Control
    {
        public long RequiredElements { get; set; }

        public long CompletedElements { get; set; }

        public long ObjectsCount { get; set; }

        public long QuestionCount { get; set; }

        public long SubProcessCount { get; set; }

        public long SavedCount { get; set; }

        public Question OneQuestion { get; set; }

        public Object OneObject { get; set; }

        public long TemporaryCount { get; set; }

        /// <summary>
        /// Holds more ControlFacade items, so a control tree can nest to any depth.
        /// </summary>
        public List<ControlFacade> SubControls { get; set; }

        public List<Question> Questions { get; set; }

        public List<Object> Objects { get; set; }
    }
}
