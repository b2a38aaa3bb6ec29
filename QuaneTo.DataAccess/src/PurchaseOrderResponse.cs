/*
 * Holds purchase order and shipment fields from a JSON reply, all as strings bound by property
 * name, since no key is renamed.
 */
using Newtonsoft.Json;

namespace QuaneTo.DataAccess
{
     public class PurchaseOrderResponse
     {
           public string Purchaseorder { get; set; }
          
           public string Supplier { get; set; }
          
           public string Carrier { get; set; }
          
           public string ExternalOrgId { get; set; }
          
           public string ExternalTradeItemNo { get; set; }
          
           public string GTIN { get; set; }
          
           public string SSCC { get; set; }
          
           public string TradeItemName { get; set; }
          public string GlobalShipmentIdentificationNumber { get; set; }

           /// <summary>
           /// Kept as text; no number parsing happens here.
           /// </summary>
           public string PurchaseOrderPrice { get; set; }
        
     }
}
