/*
 * Models one node of a category tree; Children holds nested nodes of the same type.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace QuaneTo.DataAccess
{
    public class AuditCategoryResponse
    {
        public long ID { get; set; }
        public string Code { get; set; }
        public string CategoryDescription { get; set; }
        public string ParentCode { get; set; }

        [JsonProperty("Children")]
        public List<AuditCategoryResponse> Children { get; set; }
         public override string ToString()
         {
             // Code A1 with description Food gives A1 Food; a null part renders as empty text.
             return $"{ Code } { CategoryDescription }";
         }
    }
}
