using Galnolio.DataAccess;
using SQLite;

namespace QuaneTo.DataAccess
{
    /// <summary>
    /// Activity status of an organisation, cached locally; StatusCodeType is an
    /// ActivityStatusCodeTypeEnum value, 2 meaning completed.
    /// </summary>
    public class ActivityStatus : BaseEntity
    {
        public override object PrimaryKey
        {
            get
            {
                return StatusCodeID;
            }
        }

        [PrimaryKey]
        public long StatusCodeID { get; set; }

        public string StatusText { get; set; }

        public int? StatusCodeType { get; set; }

        public long Organisation { get; set; }
    }
}
