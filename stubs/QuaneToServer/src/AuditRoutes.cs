// Part of the stand-in server (see Program.cs): stock-count audits (inventory reports) with their
// lines, counts, comments and the one user working on an audit at a time.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace QuaneToServer
{
    public static class AuditRoutes
    {
        public static void Map(IEndpointRouteBuilder api, Store store)
        {
            api.MapGet("inventory/categories", (HttpContext context) =>
            {
                var organisation = Json.QL(context, "organisation");
                lock (store.Sync)
                {
                    return Json.Ok(Json.OutList(store.OfOrganisation("auditCategories", organisation, "#Organisation")));
                }
            });

            api.MapGet("inventory/suppliers", (HttpContext context) =>
            {
                var organisation = Json.QL(context, "organisation");
                lock (store.Sync)
                {
                    return Json.Ok(Json.OutList(store.OfOrganisation("auditSuppliers", organisation, "#Organisation")));
                }
            });

            // A new audit at a location, with one line per trade item of the chosen categories
            // (and their sub-categories; none chosen is any) and suppliers (by external id); no audit
            // (null) when no item is chosen.
            api.MapPost("inventory/audit", async (HttpContext context) =>
            {
                var body = await Json.Body(context);
                lock (store.Sync)
                {
                    var user = store.CurrentUser(context);
                    var organisation = Json.L(body["organisation"]);
                    var location = Json.L(body["location"]);
                    var categories = new HashSet<long?>();
                    foreach (var id in (body["productCategories"] as JsonArray ?? new JsonArray()).Select(Json.L))
                    {
                        AddCategory(store.OfOrganisation("auditCategories", organisation, "#Organisation"), id, false, categories);
                    }
                    var suppliers = (body["supplierNames"] as JsonArray ?? new JsonArray()).Select(x => (string)x).ToList();
                    var now = Json.Now();
                    var audit = new JsonObject
                    {
                        ["LIRID"] = Store.NextId(store.List("audits"), "LIRID"),
                        ["Name"] = (string)body["name"],
                        ["Organisation"] = organisation,
                        ["CreationDateTime"] = now,
                        ["DocumentStatusCode"] = "active",
                        ["DocumentActionCode"] = "add",
                        ["LastUpdateDateTime"] = now,
                        ["RevisionNumber"] = 0,
                        ["DocumentEffectiveDate"] = Json.Text(body["endDate"]),
                        ["CreatedDate"] = now,
                        ["UpdatedDate"] = now,
                        ["CreatedBy"] = Store.UserId(user),
                        ["UpdatedBy"] = null,
                        ["AGR_Closed"] = false,
                        ["AGR_UserInProgress"] = null,
                        ["Username"] = (string)user["UserName"],
                        ["GivenName"] = (string)user["GivenName"],
                        ["FamilyName"] = (string)user["FamilyName"],
                        ["Items"] = new JsonArray(),
                        ["#LocationID"] = location
                    };
                    var items = store.OfOrganisation("tradeItems", organisation)
                        .Where(x => (!categories.Any() || categories.Contains(Json.L(x["#CategoryID"]))) && (!suppliers.Any() || suppliers.Contains((string)x["SupplierExternalId"])))
                        .GroupBy(x => (string)x["ExternalItemID"]).ToList();
                    if (!items.Any())
                    {
                        return Json.Ok(null);
                    }
                    foreach (var item in items)
                    {
                        AddLine(store, audit, item.ToList(), user);
                    }
                    Count(audit);
                    store.List("audits").Add(audit);
                    return Json.Ok(Json.Out(audit));
                }
            });

            // A line for a scanned GTIN that the audit does not hold yet.
            api.MapPut("inventory/audit", async (HttpContext context) =>
            {
                var body = await Json.Body(context);
                lock (store.Sync)
                {
                    var audit = FindAudit(store, Json.L(body["organisation"]), Json.L(body["lirID"]));
                    var gtin = ((string)body["gtin"] ?? string.Empty).TrimStart('0');
                    var item = store.OfOrganisation("tradeItems", Json.L(body["organisation"])).FirstOrDefault(x => ((string)x["GTIN"] ?? string.Empty).TrimStart('0') == gtin);
                    if (audit == null || item == null || gtin.Length == 0)
                    {
                        return Results.NotFound();
                    }
                    var rows = store.OfOrganisation("tradeItems", Json.L(body["organisation"])).Where(x => (string)x["ExternalItemID"] == (string)item["ExternalItemID"]).ToList();
                    var line = AddLine(store, audit, rows, store.CurrentUser(context));
                    Count(audit);
                    return Json.Ok(Json.Out(line));
                }
            });

            api.MapGet("inventory/audit", (HttpContext context) =>
            {
                var organisation = Json.QL(context, "organisation");
                var location = Json.QL(context, "locationID");
                var after = Json.QL(context, "lastLirID") ?? 0;
                var perPage = (int)(Json.QL(context, "perPage") ?? 100);
                lock (store.Sync)
                {
                    var audits = store.OfOrganisation("audits", organisation)
                        .Where(x => Json.L(x["#LocationID"]) == location && Json.L(x["LIRID"]) > after)
                        .OrderBy(x => Json.L(x["LIRID"]))
                        .Take(perPage);
                    return Json.Ok(Json.OutList(audits));
                }
            });

            api.MapGet("inventory/audit/{id}", (HttpContext context, long id) =>
            {
                lock (store.Sync)
                {
                    var audit = FindAudit(store, Json.QL(context, "organisation"), id);
                    return audit == null ? Results.NotFound() : Json.Ok(Json.Out(audit));
                }
            });

            // Counted quantities per line (by StatusIdentifier).
            api.MapPost("inventory/report", async (HttpContext context) =>
            {
                var body = await Json.Body(context);
                lock (store.Sync)
                {
                    var audit = FindAudit(store, Json.L(body["organisationId"]), Json.L(body["liriId"]));
                    if (audit == null)
                    {
                        return Results.NotFound();
                    }
                    var user = store.CurrentUser(context);
                    foreach (var count in (body["items"] as JsonArray ?? new JsonArray()).OfType<JsonObject>())
                    {
                        var line = ((JsonArray)audit["Items"]).OfType<JsonObject>().FirstOrDefault(x => Json.L(x["StatusIdentifier"]) == Json.L(count["id"]));
                        if (line != null)
                        {
                            line["InventoryQuantity"] = Json.L(count["quantity"]);
                            line["InventoryDateTime"] = Json.Text(count["eventDateTime"]) ?? Json.Now();
                            line["UpdatedDate"] = Json.Now();
                            line["UpdatedBy"] = Store.UserId(user);
                        }
                    }
                    audit["LastUpdateDateTime"] = Json.Now();
                    audit["UpdatedBy"] = Store.UserId(user);
                    Count(audit);
                    return Json.Ok(new JsonObject());
                }
            });

            api.MapPost("inventory/closeReport", async (HttpContext context) =>
            {
                var body = await Json.Body(context);
                lock (store.Sync)
                {
                    var audit = FindAudit(store, Json.L(body["organisation"]), Json.L(body["lirID"]));
                    if (audit == null)
                    {
                        return Results.NotFound();
                    }
                    audit["AGR_Closed"] = true;
                    audit["AGR_UserInProgress"] = null;
                    audit["DocumentStatusCode"] = "final";
                    audit["LastUpdateDateTime"] = Json.Now();
                    audit["UpdatedBy"] = Store.UserId(store.CurrentUser(context));
                    return Json.Ok(new JsonObject());
                }
            });

            // Marks the caller as the one working on the audit; 403 while another user holds it.
            api.MapPost("inventory/activeUserMe", async (HttpContext context) =>
            {
                var body = await Json.Body(context);
                lock (store.Sync)
                {
                    var audit = FindAudit(store, Json.L(body["organisation"]), Json.L(body["lirID"]));
                    if (audit == null)
                    {
                        return Results.NotFound();
                    }
                    var userId = Store.UserId(store.CurrentUser(context));
                    var holder = Json.L(audit["AGR_UserInProgress"]);
                    if (holder != null && holder != userId)
                    {
                        return Results.StatusCode(403);
                    }
                    audit["AGR_UserInProgress"] = userId;
                    return Json.Ok(new JsonObject());
                }
            });

            api.MapPost("inventory/clearActiveUser", async (HttpContext context) =>
            {
                var body = await Json.Body(context);
                lock (store.Sync)
                {
                    var audit = FindAudit(store, Json.L(body["organisation"]), Json.L(body["lirID"]));
                    if (audit == null)
                    {
                        return Results.NotFound();
                    }
                    if (Json.L(audit["AGR_UserInProgress"]) == Store.UserId(store.CurrentUser(context)))
                    {
                        audit["AGR_UserInProgress"] = null;
                    }
                    return Json.Ok(new JsonObject());
                }
            });

            api.MapPost("inventory/comment", async (HttpContext context) =>
            {
                var body = await Json.Body(context);
                lock (store.Sync)
                {
                    if (FindAudit(store, Json.L(body["organisation"]), Json.L(body["lirID"])) == null)
                    {
                        return Results.NotFound();
                    }
                    var comment = new JsonObject
                    {
                        ["LIRCID"] = Store.NextId(store.List("auditComments"), "LIRCID"),
                        ["LIRID"] = Json.L(body["lirID"]),
                        ["Comment"] = (string)body["comment"],
                        ["UserID"] = Store.UserId(store.CurrentUser(context)),
                        ["CreatedDate"] = Json.Now(),
                        ["UpdatedDate"] = null
                    };
                    store.List("auditComments").Add(comment);
                    return Json.Ok(Json.Out(comment));
                }
            });

            api.MapPut("inventory/comment", async (HttpContext context) =>
            {
                var body = await Json.Body(context);
                lock (store.Sync)
                {
                    var comment = FindComment(store, Json.L(body["lirID"]), Json.L(body["lircID"]));
                    if (comment == null)
                    {
                        return Results.NotFound();
                    }
                    comment["Comment"] = (string)body["comment"];
                    comment["UpdatedDate"] = Json.Now();
                    return Json.Ok(Json.Out(comment));
                }
            });

            api.MapGet("inventory/comment", (HttpContext context) =>
            {
                var lirId = Json.QL(context, "lirID");
                lock (store.Sync)
                {
                    return Json.Ok(Json.OutList(store.All("auditComments").Where(x => Json.L(x["LIRID"]) == lirId)));
                }
            });

            api.MapDelete("inventory/comment", (HttpContext context) =>
            {
                lock (store.Sync)
                {
                    var comment = FindComment(store, Json.QL(context, "lirID"), Json.QL(context, "lircID"));
                    if (comment == null)
                    {
                        return Results.NotFound();
                    }
                    store.List("auditComments").Remove(comment);
                    return Json.Ok(new JsonObject());
                }
            });
        }

        private static JsonObject FindAudit(Store store, long? organisation, long? lirId)
        {
            return store.OfOrganisation("audits", organisation).FirstOrDefault(x => Json.L(x["LIRID"]) == lirId);
        }

        private static JsonObject FindComment(Store store, long? lirId, long? lircId)
        {
            return store.All("auditComments").FirstOrDefault(x => Json.L(x["LIRID"]) == lirId && Json.L(x["LIRCID"]) == lircId);
        }

        /// <summary>
        /// Adds the category with the given id (or, once found, every category below) to the set.
        /// </summary>
        private static void AddCategory(IEnumerable<JsonObject> categories, long? id, bool below, HashSet<long?> result)
        {
            foreach (var category in categories)
            {
                var match = below || Json.L(category["ID"]) == id;
                if (match)
                {
                    result.Add(Json.L(category["ID"]));
                }
                AddCategory((category["Children"] as JsonArray ?? new JsonArray()).OfType<JsonObject>(), id, match, result);
            }
        }

        /// <summary>
        /// One line for a trade item (its rows per GTIN), with the stock held at the audit's
        /// location as expected quantity.
        /// </summary>
        private static JsonObject AddLine(Store store, JsonObject audit, List<JsonObject> rows, JsonObject user)
        {
            var item = rows.FirstOrDefault(x => (string)x["PackagingLevel"] == "BASE_UNIT_OR_EACH") ?? rows.First();
            var stock = store.OfOrganisation("itemQuantities", Json.L(audit["Organisation"]), "#Organisation")
                .FirstOrDefault(x => Json.L(x["#LocationID"]) == Json.L(audit["#LocationID"]) && Json.Text(x["ExternalItemID"]) == (string)item["ExternalItemID"]);
            var allLines = store.All("audits").SelectMany(x => x["Items"] as JsonArray ?? new JsonArray()).ToList();
            var now = Json.Now();
            var line = new JsonObject
            {
                ["LIRID"] = audit["LIRID"].DeepClone(),
                ["LIRILID"] = Store.NextId(allLines.Concat(audit["Items"] as JsonArray), "LIRILID"),
                ["StatusIdentifier"] = Store.NextId(allLines.Concat(audit["Items"] as JsonArray), "StatusIdentifier"),
                ["Organisation"] = audit["Organisation"].DeepClone(),
                ["GTIN"] = string.Join(", ", rows.Select(x => (string)x["GTIN"])),
                ["TradeItemID"] = (string)item["ExternalItemID"],
                ["TradeItemQuantity"] = Json.L(stock?["StockQTY"]) ?? 0,
                ["InventoryQuantity"] = null,
                ["TradeItemUom"] = (string)item["UnitOfMeasure"],
                ["TradeItemDescription"] = (string)item["ItemDescription"],
                ["InventoryDateTime"] = null,
                ["CreatedDate"] = now,
                ["UpdatedDate"] = now,
                ["CreatedBy"] = Store.UserId(user),
                ["UpdatedBy"] = null,
                ["ItemName"] = (string)item["ItemName"],
                ["SupplierName"] = (string)item["SupplierName"]
            };
            ((JsonArray)audit["Items"]).Add(line);
            return line;
        }

        private static void Count(JsonObject audit)
        {
            var lines = ((JsonArray)audit["Items"]).OfType<JsonObject>().ToList();
            audit["NumberOfItems"] = lines.Count;
            audit["CheckedItems"] = lines.Count(x => x["InventoryQuantity"] != null);
            audit["Abnormalities"] = lines.Count(x => x["InventoryQuantity"] != null && Json.L(x["InventoryQuantity"]) != Json.L(x["TradeItemQuantity"]));
        }
    }
}
