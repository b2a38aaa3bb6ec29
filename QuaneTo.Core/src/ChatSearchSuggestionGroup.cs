/*
 * Groups chat search suggestions under a type label; SuggestionType goes through SetProperty,
 * while Suggestions is a plain property, so replacing the list raises no change notice here.
 */
using System.Collections.Generic;

namespace QuaneTo.Core
{
    public class ChatSearchSuggestionGroup  :BaseMvxNotifyPropertyChanged
    { 
        private string suggestionType;
     
        public string SuggestionType
        {
            get
            {
                return suggestionType;
            }
            set
            {
                SetProperty(ref this.suggestionType, value, nameof(SuggestionType));
            }
        }

        public List<ChatSearchSuggestion> Suggestions
        { get; set; }
    }
}
