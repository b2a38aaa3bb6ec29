/*
 * Pairs a despatch advice sort type with a display name. ToString returns the name, so lists and
 * pickers show the name.
 */
using QuaneTo.DataAccess;

namespace QuaneTo.Core
{
    public class DespatchAdviceSortModel : BaseMvxNotifyPropertyChanged
    {
        public DespatchAdviceSortType SortType { get; set; }
        public string Name { get; set; }

        public DespatchAdviceSortModel(DespatchAdviceSortType sortType, string sortName)
        {
            SortType = sortType;
            Name = sortName;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
