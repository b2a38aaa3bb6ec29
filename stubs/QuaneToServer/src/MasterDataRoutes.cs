// Part of the stand-in server (see Program.cs): contacts, procedures and their documents, report
// types, purchase orders, despatch advice, barcodes, trade items, stock and product search.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace QuaneToServer
{
    public static class MasterDataRoutes
    {
        // GS1 application identifiers of fixed length; the others run to a group separator.
        private static readonly Dictionary<string, int> FixedLength = new Dictionary<string, int>
        {
            { "00", 18 }, { "01", 14 }, { "02", 14 }, { "11", 6 }, { "12", 6 }, { "13", 6 }, { "15", 6 }, { "16", 6 }, { "17", 6 }, { "20", 2 }
        };

        private const char GroupSeparator = '\u001d';

        public static void Map(IEndpointRouteBuilder open, IEndpointRouteBuilder api, Store store)
        {
            api.MapGet("crisisPlan/GetContacts", (HttpContext context) => OfOrganisation(store, context, "contacts"));

            api.MapGet("crisisPlan/GetFullPlan", (HttpContext context) =>
            {
                lock (store.Sync)
                {
                    var file = store.File(Json.L(store.Organisation(Json.QL(context, "organisation"))?["#FullPlanFile"]));
                    return FileRoutes.Send(file);
                }
            });

            // Procedures of a report type: the top documents, or the children of one document.
            api.MapGet("procedures", (HttpContext context) =>
            {
                var organisation = Json.QL(context, "organisation");
                var reportType = Json.QL(context, "report_type_id");
                var parent = Json.QL(context, "report_documents_id");
                lock (store.Sync)
                {
                    var all = store.OfOrganisation("procedures", organisation, "#Organisation").Where(x => Json.L(x["ReportTypeID"]) == reportType).ToList();
                    var results = all
                        .Where(x => Json.L(x["#ParentID"]) == parent)
                        .OrderBy(x => Json.L(x["SortOrder"]))
                        .Select(x =>
                        {
                            var result = (JsonObject)Json.Out(x);
                            var children = all.Where(c => Json.L(c["#ParentID"]) == Json.L(x["ReportDocumentID"]));
                            result["RelatedReports"] = new JsonArray(children.Select(c => (JsonNode)new JsonObject { ["ReportDocumentID"] = c["ReportDocumentID"].DeepClone() }).ToArray());
                            return (JsonNode)result;
                        });
                    return Json.Ok(new JsonObject { ["Results"] = new JsonArray(results.ToArray()) });
                }
            });

            api.MapGet("reportTypes", (HttpContext context) => OfOrganisation(store, context, "reportTypes"));
            api.MapGet("procedures/reportTypes", (HttpContext context) => OfOrganisation(store, context, "reportTypes"));

            // The handbook of a procedure document as PDF.
            api.MapGet("handbook/pdf", (HttpContext context) =>
            {
                lock (store.Sync)
                {
                    var document = store.OfOrganisation("procedures", Json.QL(context, "organisation"), "#Organisation")
                        .FirstOrDefault(x => Json.L(x["ReportDocumentID"]) == Json.QL(context, "reportdocumentid") && Json.L(x["ReportTypeID"]) == Json.QL(context, "reporttypeid"));
                    return FileRoutes.Send(store.File(Json.L(document?["#PdfFile"])));
                }
            });

            api.MapGet("masterData/despatchAdvice", (HttpContext context) => KeysetPage(store, context, "despatchAdvices", "ID", "InventoryLocation", "PurchaseOrder"));

            // Sets the receiving status of despatch advice lines.
            api.MapMethods("DespatchAdviceSetStatus", new[] { "PATCH" }, async (HttpContext context) =>
            {
                var body = await Json.Body(context);
                lock (store.Sync)
                {
                    var organisation = Json.L(body["organisationId"]);
                    var ids = (body["despatchAdviceIds"] as JsonArray ?? new JsonArray()).Select(Json.L).ToList();
                    var lines = store.OfOrganisation("despatchAdvices", organisation).Where(x => ids.Contains(Json.L(x["ID"]))).ToList();
                    foreach (var line in lines)
                    {
                        line["Status"] = Json.L(body["status"]);
                        line["UpdatedDate"] = Json.Now();
                    }
                    store.Touch(organisation, "despatchAdvice");
                    return lines.Count == ids.Count ? Json.Ok(new JsonObject()) : Results.NotFound();
                }
            });

            api.MapGet("masterData/purchaseOrder", (HttpContext context) => KeysetPage(store, context, "purchaseOrders", "POID", "Warehouse", "Purchaseorder"));
            api.MapGet("masterData/purchaseOrders", (HttpContext context) => KeysetPage(store, context, "purchaseOrders", "POID", "Warehouse", "Purchaseorder"));

            open.MapGet("barcode/gs1_128", (HttpContext context) => Json.Ok(Gs1(context.Request.Query["barcode"].ToString())));

            // Trade items matching every filter sent; the GTIN arrives without leading zeros.
            api.MapGet("MasterData/tradeItem", (HttpContext context) =>
            {
                var gtin = Json.Q(context, "gtin")?.TrimStart('0');
                var externalId = Json.Q(context, "externalItemID");
                var name = Json.Q(context, "itemName");
                var level = Json.Q(context, "packageLevel");
                var supplier = Json.Q(context, "supplierName");
                lock (store.Sync)
                {
                    var items = store.OfOrganisation("tradeItems", Json.QL(context, "organisation")).Where(x =>
                        (gtin == null || ((string)x["GTIN"] ?? string.Empty).TrimStart('0') == gtin)
                        && (externalId == null || (string)x["ExternalItemID"] == externalId)
                        && (name == null || Contains((string)x["ItemName"], name))
                        && (level == null || (string)x["PackagingLevel"] == level)
                        && (supplier == null || Contains((string)x["SupplierName"], supplier)));
                    return Json.Ok(Json.OutList(items));
                }
            });

            api.MapGet("masterData/itemQuantity", (HttpContext context) =>
            {
                var location = Json.QL(context, "locationId");
                var externalId = Json.Q(context, "externalItemId");
                lock (store.Sync)
                {
                    var rows = store.OfOrganisation("itemQuantities", Json.QL(context, "organisation"), "#Organisation")
                        .Where(x => Json.L(x["#LocationID"]) == location && (externalId == null || Json.Text(x["ExternalItemID"]) == externalId));
                    return Json.Ok(Json.OutList(rows));
                }
            });

            // Product search of the functions API: trade items whose properties or GTINs hold the
            // search text, one result per trade item with all its GTINs.
            api.MapGet("searchTradeItem", (HttpContext context) =>
            {
                var search = Json.Q(context, "SearchString") ?? string.Empty;
                var language = Json.Q(context, "LanguageCode");
                var properties = (Json.Q(context, "SearchProperties") ?? "ItemName").Split(',', StringSplitOptions.RemoveEmptyEntries);
                lock (store.Sync)
                {
                    var products = store.OfOrganisation("tradeItems", Json.QL(context, "Organisation"))
                        .GroupBy(x => (string)x["ExternalItemID"])
                        .Where(g => g.Any(x => properties.Any(p => Contains(Property(x, p), search)) || ((string)x["GTIN"] ?? string.Empty).TrimStart('0').Contains(search.TrimStart('0'))))
                        .Select(g => (JsonNode)new JsonObject
                        {
                            ["tradeItemId"] = g.Key,
                            ["organisation"] = g.First()["Organisation"].DeepClone(),
                            ["gtins"] = new JsonArray(g.Select(x => (JsonNode)new JsonObject { ["gtin"] = (string)x["GTIN"], ["Level"] = (string)x["PackagingLevel"] }).ToArray()),
                            ["properties"] = new JsonArray(properties.Select(p => (JsonNode)new JsonObject
                            {
                                ["property"] = p,
                                ["propertyValue"] = Property(g.First(), p),
                                ["languageCode"] = language,
                                ["uniqueDimName"] = null
                            }).ToArray())
                        })
                        .ToArray();
                    return Json.Ok(new JsonObject { ["results"] = new JsonArray(products), ["hasNextPage"] = false, ["currentPage"] = 1, ["rowsPerPage"] = products.Length });
                }
            });
        }

        /// <summary>
        /// Reads GS1-128 data: "(01)…(15)…(10)…" or the same without brackets, variable fields
        /// ending at a group separator; a bare 8-14 digit code is a GTIN.
        /// </summary>
        public static JsonObject Gs1(string barcode)
        {
            var fields = new Dictionary<string, string>();
            var code = (barcode ?? string.Empty).Trim();
            if (code.StartsWith("]C1"))
            {
                code = code.Substring(3);
            }
            if (code.Contains('('))
            {
                foreach (Match match in Regex.Matches(code, @"\((\d{2,4})\)([^(]*)"))
                {
                    fields[match.Groups[1].Value] = match.Groups[2].Value.Trim(GroupSeparator);
                }
            }
            else if (Regex.IsMatch(code, @"^\d{8}$|^\d{12,14}$"))
            {
                fields["01"] = code.PadLeft(14, '0');
            }
            else
            {
                var position = 0;
                while (position + 2 <= code.Length)
                {
                    var ai = code.Substring(position, 2);
                    if (!FixedLength.TryGetValue(ai, out var length))
                    {
                        // Variable-length fields, with three-digit identifiers for counts and dates.
                        if (ai == "10" || ai == "21" || ai == "37")
                        {
                            length = -1;
                        }
                        else
                        {
                            break;
                        }
                    }
                    position += 2;
                    string value;
                    if (length > 0)
                    {
                        value = code.Substring(position, Math.Min(length, code.Length - position));
                        position += value.Length;
                    }
                    else
                    {
                        var end = code.IndexOf(GroupSeparator, position);
                        value = end < 0 ? code.Substring(position) : code.Substring(position, end - position);
                        position += value.Length;
                    }
                    fields[ai] = value;
                    if (position < code.Length && code[position] == GroupSeparator)
                    {
                        position++;
                    }
                }
            }
            string Field(params string[] ais) => ais.Select(x => fields.TryGetValue(x, out var v) ? v : null).FirstOrDefault(x => x != null);
            return new JsonObject
            {
                ["GTIN"] = Field("01", "02"),
                ["SSCC"] = Field("00"),
                ["NoOfRPacks"] = Field("37"),
                ["BestBeforeDate"] = Field("15", "17"),
                ["BatchLotNumber"] = Field("10")
            };
        }

        private static IResult OfOrganisation(Store store, HttpContext context, string name)
        {
            var organisation = Json.QL(context, "organisation");
            lock (store.Sync)
            {
                var key = name == "contacts" ? "#Organisation" : "Organisation";
                return Json.Ok(Json.OutList(store.OfOrganisation(name, organisation, key).OrderBy(x => Json.L(x["SortOrder"]) ?? 0)));
            }
        }

        /// <summary>
        /// Lines of the organisation (of one warehouse when inventoryLocation is sent, of one order
        /// when purchaseOrder is sent) after lastId, at most per_page.
        /// </summary>
        private static IResult KeysetPage(Store store, HttpContext context, string name, string idKey, string warehouseKey, string orderKey)
        {
            var organisation = Json.QL(context, "organisation");
            var warehouse = Json.Q(context, "inventoryLocation");
            var order = Json.Q(context, "purchaseOrder");
            var after = Json.QL(context, "lastId") ?? 0;
            var perPage = (int)(Json.QL(context, "per_page") ?? 5000);
            lock (store.Sync)
            {
                var lines = store.All(name)
                    .Where(x => Json.L(x["Organisation"] ?? x["OrganisationId"]) == organisation)
                    .Where(x => warehouse == null || (string)x[warehouseKey] == warehouse)
                    .Where(x => order == null || (string)x[orderKey] == order)
                    .Where(x => Json.L(x[idKey]) > after)
                    .OrderBy(x => Json.L(x[idKey]))
                    .ToList();
                return Json.Ok(new JsonObject
                {
                    ["HasNextPage"] = lines.Count > perPage,
                    ["CurrentPage"] = 1,
                    ["RowsPerPage"] = perPage,
                    ["Results"] = Json.OutList(lines.Take(perPage))
                });
            }
        }

        private static string Property(JsonObject item, string property)
        {
            // Item and product names are one name here.
            return (string)item[property] ?? (string)item["ItemName"];
        }

        private static bool Contains(string text, string part)
        {
            return text != null && text.IndexOf(part, StringComparison.OrdinalIgnoreCase) >= 0;
        }
    }
}
