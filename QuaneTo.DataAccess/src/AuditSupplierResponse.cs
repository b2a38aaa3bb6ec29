/*
 * Holds a supplier's id, external id and name from a JSON reply.
 */
using Newtonsoft.Json;

namespace QuaneTo.DataAccess
{
    public class AuditSupplierResponse
    {
        public long SupplierId { get; set; }
        public string SupplierExternalId { get; set; }
        public string SupplierName { get; set; }

        public override string ToString()
        {
            // External id X1 and name Mill give X1.Mill.
            return $"{ SupplierExternalId }.{ SupplierName }";
        }
    }
}
