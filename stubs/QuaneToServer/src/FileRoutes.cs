// Part of the stand-in server (see Program.cs): stored files (photos, attachments, PDFs) at the
// links the server hands out; the storage query after "?" is accepted as is.
using System;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace QuaneToServer
{
    public static class FileRoutes
    {
        public static void Map(IEndpointRouteBuilder open, Store store)
        {
            open.MapGet("files/{id}/{name}", (long id) =>
            {
                lock (store.Sync)
                {
                    return Send(store.File(id));
                }
            });
        }

        public static IResult Send(JsonObject file)
        {
            if (file == null)
            {
                return Results.NotFound();
            }
            return Results.Bytes(Convert.FromBase64String((string)file["Base64"] ?? string.Empty), (string)file["MimeType"] ?? "application/octet-stream", (string)file["FileName"]);
        }
    }
}
