// Stand-in for the CMS/VRS content server: a small ASP.NET Core program that answers the URLs that
// DataSourceProxy, MediaPlayerInterface and UrlsManager build (module pages, album and app details, hot-word
// lists, app list and versions, search, prices, pay records and orders, GSLB and CDN dispatch, posters and
// icons), computed from the content in data/*.json. Replies use the envelope {rtn, errMsg, errorMessage,
// status, data} except the GSLB and CDN replies. Billing stand-in: orders are recorded but nothing is ever
// paid, so a priced album's GSLB reply stays "not paid" and checkPermission is never valid.
// Start: dotnet run --project stubs/CmsServer -- --urls http://127.0.0.1:5080 (base http://127.0.0.1:5080/api/v1/).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace CmsServer
{
    public static class Program
    {
        static readonly JsonSerializerOptions Options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        static readonly byte[] Png = BlankPng(16, 16);

        public static void Main(string[] args)
        {
            Build(args).Run();
        }

        // Starts the server in-process on url (e.g. "http://127.0.0.1:0"); the bound address is in app.Urls.
        public static WebApplication Start(string url)
        {
            WebApplication app = Build(new[] { "--urls", url });
            app.Start();
            return app;
        }

        static WebApplication Build(string[] args)
        {
            WebApplicationBuilder builder = WebApplication.CreateBuilder(args);
            builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
            WebApplication app = builder.Build();
            Map(app, new Store());
            return app;
        }

        static void Map(WebApplication app, Store store)
        {
            RouteGroupBuilder api = app.MapGroup("/api/v1");

            api.MapGet("/modules/{name}", (HttpRequest req, string name) =>
            {
                JsonObject module = store.Module(name);
                return module != null ? Ok(req, module) : Fail(req, 1, "no module " + name);
            });

            api.MapGet("/vrs/api/albums/{albumId}", (HttpRequest req, string albumId) =>
            {
                JsonObject album = store.Album(albumId);
                return album != null ? Ok(req, album.DeepClone()) : Fail(req, 1, "no album " + albumId);
            });

            api.MapGet("/vrs/api/apps/{appId}", (HttpRequest req, string appId) =>
            {
                JsonObject found = store.App(appId);
                return found != null ? Ok(req, found.DeepClone()) : Fail(req, 1, "no app " + appId);
            });

            // type=APP lists the apps (type 1).
            api.MapGet("/vrs/api/apps", (HttpRequest req) =>
            {
                IEnumerable<JsonObject> list = store.apps.OfType<JsonObject>().Where(a => (int)a["type"] == 1);
                return Ok(req, Store.Page(list, Q(req, "start", 0), Q(req, "rows", 20)));
            });

            // Body: JSON array of package names; reply: the version record of each known one.
            api.MapPost("/vrs/api/apps/versions", async (HttpRequest req) =>
            {
                JsonArray names;
                try { names = JsonNode.Parse(await new StreamReader(req.Body).ReadToEndAsync()).AsArray(); }
                catch (Exception) { return Fail(req, 2, "body is not a JSON array of package names"); }
                JsonArray list = new JsonArray();
                foreach (JsonObject a in names.Select(n => n == null ? null : store.App(n.ToString())).Where(a => a != null).Distinct())
                    list.Add(new JsonObject
                    {
                        ["id"] = (int)a["id"], ["appId"] = (string)a["appId"], ["appKey"] = (int)a["appKey"], ["title"] = (string)a["title"],
                        ["type"] = (int)a["type"], ["versionName"] = (string)a["versionName"], ["versionCode"] = (int)a["versionCode"],
                        ["packageName"] = (string)a["packageName"], ["releaseDate"] = Store.Millis((string)a["releaseDate"]),
                        ["updateDate"] = Store.Millis((string)a["updateDate"]), ["fileSize"] = (long)a["fileSize"]
                    });
                return Ok(req, list);
            });

            // Titles containing searchKey (any case), one section per kind.
            api.MapGet("/vrs/api/search", (HttpRequest req) =>
            {
                string key = req.Query["searchKey"];
                int start = Q(req, "start", 0), rows = Q(req, "rows", 20);
                JsonObject result = new JsonObject();
                Action<string, IEnumerable<JsonObject>> section = (name, items) => result[name] = Store.Page(items.Where(o =>
                    !string.IsNullOrEmpty(key) && ((string)o["title"]).Contains(key, StringComparison.OrdinalIgnoreCase)), start, rows);
                IEnumerable<JsonObject> albums = store.albums.OfType<JsonObject>(), apps = store.apps.OfType<JsonObject>();
                section("ALBUM", albums.Where(a => !(bool)a["light"]));
                section("LIGHTALBUM", albums.Where(a => (bool)a["light"]));
                section("GAME", apps.Where(a => (int)a["type"] == 2));
                section("APP", apps.Where(a => (int)a["type"] == 1));
                section("BOOK", apps.Where(a => (int)a["type"] == 3));
                section("MODEL", store.pictures.OfType<JsonObject>());
                return Ok(req, result);
            });

            // The link of a hot word (see Store.HotWordContent): its albums, pictures or apps, paged.
            api.MapGet("/hotwords/{id}", (HttpRequest req, string id) =>
            {
                JsonObject hw = store.HotWord(id);
                return hw != null ? Ok(req, Store.Page(store.HotWordItems(hw), Q(req, "start", 0), Q(req, "rows", 20)))
                    : Fail(req, 1, "no hot word " + id);
            });

            api.MapGet("/pay/goods/get", (HttpRequest req) =>
            {
                string productId = req.Query["productId"];
                JsonObject price = store.Price(productId, req.Query["productType"]);
                return price != null ? Ok(req, price.DeepClone()) : Fail(req, 1, "no goods for product " + productId);
            });

            api.MapGet("/pay/present/get", (HttpRequest req) =>
                Ok(req, Store.RecordPage(store.presents, Q(req, "page", 1), Q(req, "count", 10))));

            api.MapGet("/pay/goodsSpend/get", (HttpRequest req) =>
            {
                List<JsonObject> orders;
                lock (store.orders)
                    orders = store.orders.ToList();
                return Ok(req, Store.RecordPage(orders, Q(req, "page", 1), Q(req, "count", 10)));
            });

            api.MapGet("/pay/checkPermission", (HttpRequest req) => Ok(req, new JsonObject
            {
                ["uid"] = Q(req, "uid", 0), ["productId"] = Q(req, "productId", 0), ["productType"] = Q(req, "productType", 3), ["valid"] = false
            }));

            // Records the order (status 1, not paid); the billing stand-in never completes it.
            api.MapPost("/pay/goodsSpend/addOrder", async (HttpRequest req) =>
            {
                JsonObject body;
                try { body = JsonNode.Parse(await new StreamReader(req.Body).ReadToEndAsync()).AsObject(); }
                catch (Exception) { return Fail(req, 2, "body is not an order"); }
                string productId = body["productId"]?.ToString();
                JsonObject price = store.Price(productId, body["productType"]?.ToString());
                if (price == null)
                    return Fail(req, 1, "no goods for product " + productId);
                int currencyId = (int?)body["currencyId"] ?? 0;
                JsonObject priceItem = price["prices"].AsArray().OfType<JsonObject>().FirstOrDefault(p => (int)p["currencyId"] == currencyId);
                JsonObject order;
                lock (store.orders)
                {
                    order = new JsonObject
                    {
                        ["id"] = 7001 + store.orders.Count, ["uid"] = (long?)body["uid"] ?? 0, ["productId"] = (int)price["productId"],
                        ["productName"] = (string)price["productName"], ["productType"] = (int)price["productType"],
                        ["createTime"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), ["status"] = 1, ["payTime"] = 0, ["paymentId"] = 0,
                        ["amount"] = (int?)body["amount"] ?? 0, ["currencyId"] = currencyId, ["channelId"] = 0, ["count"] = 1,
                        ["symbol"] = priceItem != null ? (string)priceItem["symbol"] : "", ["paymentName"] = ""
                    };
                    store.orders.Add(order);
                }
                return Ok(req, new JsonObject { ["rtn"] = 0, ["errMsg"] = "", ["orderId"] = order["id"].DeepClone(), ["status"] = 1 });
            });

            // GSLB (no envelope): free albums get one item per rendition (720P/1080P) listing a CDN dispatch URL per
            // CDN node (source 0), or HuaShu play info (source 1). A priced album answers UC without a login token
            // (gt) and PAY "not paid" with one.
            api.MapGet("/gslb/album/{albumId}/{videoId}", (HttpRequest req, string albumId, string videoId) =>
            {
                JsonObject album = store.Album(albumId);
                if (album == null || !int.TryParse(videoId, out int vid) || !Store.VideoIds(album).Contains(vid))
                    return Send(req, Gslb(1, "no video " + videoId + " in album " + albumId, "GSLB", null));
                if (!Store.IsFree(album))
                {
                    if (string.IsNullOrEmpty(req.Query["gt"]))
                        return Send(req, Gslb(-609, "login required", "UC", new JsonObject()));
                    return Send(req, Gslb(-607, "album " + albumId + " is not paid", "PAY",
                        new JsonObject { ["status"] = -1, ["productId"] = (int)album["albumId"], ["productType"] = 3 }));
                }
                int source = (int)album["source"];
                JsonArray items = new JsonArray();
                foreach (JsonNode r in album["renditions"].AsArray())
                {
                    string def = (string)r["name"];
                    JsonArray urls = new JsonArray();
                    if (source == 1)
                        urls.Add(new JsonObject
                        {
                            ["playUrl"] = "{base}files/media/" + albumId + "/" + videoId + "_" + def + "_hs.mp4",
                            ["name"] = (string)album["title"], ["vid"] = videoId, ["cid"] = albumId
                        }.ToJsonString(Options));
                    else
                        foreach (JsonNode cdn in store.cdns)
                            urls.Add("{base}cdn/dispatch/" + albumId + "/" + videoId + "/" + def + "/" + cdn["cdnid"]);
                    items.Add(new JsonObject { ["title"] = def, ["source"] = source, ["url"] = urls });
                }
                return Send(req, Gslb(0, "", "GSLB", items));
            });

            // CDN dispatch (no envelope, RealPlayablerUrl): the play URL of one rendition on one CDN node.
            api.MapGet("/cdn/dispatch/{albumId}/{videoId}/{definition}/{cdnId}", (HttpRequest req, string albumId, string videoId, string definition, string cdnId) =>
            {
                JsonObject album = store.Album(albumId);
                JsonObject cdn = store.Cdn(cdnId);
                if (album == null || cdn == null || !int.TryParse(videoId, out int vid) || !Store.VideoIds(album).Contains(vid)
                    || !album["renditions"].AsArray().Any(r => (string)r["name"] == definition))
                    return Results.NotFound();
                if (!Store.IsFree(album))
                    return Results.StatusCode(403);
                string url = "{base}files/media/" + albumId + "/" + videoId + "_" + definition + "_" + cdnId + ".mp4";
                return Send(req, new JsonObject
                {
                    ["ip"] = req.HttpContext.Connection.RemoteIpAddress?.ToString(), ["location"] = (string)cdn["cdndesc"], ["besturl"] = url,
                    ["urls"] = new JsonArray(new JsonObject { ["url"] = url, ["cdnid"] = (int)cdn["cdnid"], ["cdndesc"] = (string)cdn["cdndesc"] })
                });
            });

            api.MapGet("/images/{**path}", () => Results.Bytes(Png, "image/png"));
        }

        static int Q(HttpRequest req, string key, int fallback)
        {
            return int.TryParse(req.Query[key], out int v) ? v : fallback;
        }

        static JsonObject Gslb(int rtn, string errMsg, string module, JsonNode data)
        {
            return new JsonObject { ["rtn"] = rtn, ["errMsg"] = errMsg, ["module"] = module, ["data"] = data };
        }

        static IResult Ok(HttpRequest req, JsonNode data)
        {
            return Send(req, new JsonObject { ["rtn"] = 0, ["errMsg"] = "", ["errorMessage"] = "", ["status"] = "ok", ["data"] = data });
        }

        static IResult Fail(HttpRequest req, int rtn, string msg)
        {
            return Send(req, new JsonObject { ["rtn"] = rtn, ["errMsg"] = msg, ["errorMessage"] = msg, ["status"] = "error", ["data"] = null });
        }

        // Writes the reply with every "{base}" turned into this server's .../api/v1/ address.
        static IResult Send(HttpRequest req, JsonNode node)
        {
            string baseUrl = JsonEncodedText.Encode(req.Scheme + "://" + req.Host + req.PathBase + "/api/v1/", JavaScriptEncoder.UnsafeRelaxedJsonEscaping).ToString();
            return Results.Text(node.ToJsonString(Options).Replace("{base}", baseUrl), "application/json; charset=utf-8");
        }

        // A w x h grey PNG: 8-bit RGB, one zlib-compressed IDAT.
        static byte[] BlankPng(int w, int h)
        {
            byte[] raw = new byte[(w * 3 + 1) * h];
            for (int i = 0; i < raw.Length; i++)
                raw[i] = (byte)(i % (w * 3 + 1) == 0 ? 0 : 0x80);
            MemoryStream z = new MemoryStream();
            using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Optimal, true))
                zs.Write(raw, 0, raw.Length);
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
            Chunk(png, "IHDR", BigEndian(w).Concat(BigEndian(h)).Concat(new byte[] { 8, 2, 0, 0, 0 }).ToArray());
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] typed = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            uint crc = 0xFFFFFFFF;
            foreach (byte b in typed)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            s.Write(BigEndian(data.Length));
            s.Write(typed);
            s.Write(BigEndian((int)~crc));
        }

        static byte[] BigEndian(int v)
        {
            return new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };
        }
    }
}
