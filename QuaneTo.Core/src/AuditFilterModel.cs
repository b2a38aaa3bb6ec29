/*
 * Pairs an audit list type with a display name. ToString returns that name, so anything that
 * renders the object as text shows the name.
 */
using MvvmCross.Platform;

namespace QuaneTo.Core
{
    public class AuditFilterModel : BaseMvxNotifyPropertyChanged
    {
        public AuditListType FilterType { get; set; }

        public string Name { get; set; }

        public AuditFilterModel(AuditListType filterType, string filterName)
        {
            FilterType = filterType;
            Name = filterName;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
