// Stand-in for the CMS/VRS content server's content store: albums, apps, pictures, hot words, modules,
// prices, present records and CDN nodes read from data/*.json (compiled into the assembly), and the orders
// recorded while the server runs. "{base}" in the data stands for the server's own .../api/v1/ address.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

namespace CmsServer
{
    public class Store
    {
        public readonly JsonArray albums = Load("albums.json").AsArray();
        public readonly JsonArray apps = Load("apps.json").AsArray();
        public readonly JsonArray pictures = Load("pictures.json").AsArray();
        public readonly JsonArray hotwords = Load("hotwords.json").AsArray();
        public readonly JsonArray prices = Load("prices.json").AsArray();
        public readonly JsonArray presents = Load("presents.json").AsArray();
        public readonly JsonArray cdns = Load("cdns.json").AsArray();
        public readonly JsonObject modules = Load("modules.json").AsObject();
        public readonly List<JsonObject> orders = new List<JsonObject>();

        static JsonNode Load(string name)
        {
            using (Stream s = typeof(Store).Assembly.GetManifestResourceStream("data/" + name))
                return JsonNode.Parse(s);
        }

        static JsonObject Find(JsonArray list, string field, string key)
        {
            return list.OfType<JsonObject>().FirstOrDefault(o => o[field] != null && o[field].ToString() == key);
        }

        public JsonObject Album(string id) { return Find(albums, "albumId", id); }
        public JsonObject Picture(string id) { return Find(pictures, "id", id); }
        public JsonObject HotWord(string id) { return Find(hotwords, "id", id); }
        public JsonObject Cdn(string id) { return Find(cdns, "cdnid", id); }

        // An app is named by its appId, its package name or its numeric id.
        public JsonObject App(string key)
        {
            return Find(apps, "appId", key) ?? Find(apps, "packageName", key) ?? Find(apps, "id", key);
        }

        public JsonObject Price(string productId, string productType)
        {
            return prices.OfType<JsonObject>().FirstOrDefault(p => p["productId"].ToString() == productId
                && (productType == null || p["productType"].ToString() == productType));
        }

        public static bool IsFree(JsonObject album) { return (bool)album["isFree"]; }

        public static List<int> VideoIds(JsonObject album)
        {
            return album["films"].AsArray().Concat(album["trailers"].AsArray()).Select(v => (int)v["videoId"]).ToList();
        }

        // The items a hot word names: apps for "games", pictures for "models", albums otherwise.
        public List<JsonObject> HotWordItems(JsonObject hw)
        {
            string type = (string)hw["type"];
            Func<string, JsonObject> look = type == "games" ? App : type == "models" ? Picture : Album;
            return hw["items"].AsArray().Select(i => look(i.ToString())).Where(o => o != null).ToList();
        }

        // A hot word as a module item (BoxHostwordInfo): its link lists the items through the hotwords path.
        public static JsonObject HotWordContent(JsonObject hw)
        {
            string id = hw["id"].ToString();
            return new JsonObject
            {
                ["title"] = (string)hw["title"],
                ["description"] = (string)hw["description"],
                ["poster"] = "{base}images/hotwords/" + id + "/poster.png",
                ["poster3d"] = (int)hw["poster3d"],
                ["type"] = (string)hw["type"],
                ["updatedAt"] = (string)hw["updatedAt"],
                ["createdAt"] = (string)hw["createdAt"],
                ["links"] = new JsonArray(new JsonObject { ["label"] = (string)hw["title"], ["link"] = "{base}hotwords/" + id + "?sort=common" }),
                ["filters"] = new JsonArray()
            };
        }

        // A module (CmsModuleInfo) with each content item resolved to its typed content.
        public JsonObject Module(string name)
        {
            JsonObject m = modules[name] as JsonObject;
            if (m == null)
                return null;
            JsonArray data = new JsonArray();
            foreach (JsonObject sub in m["data"].AsArray())
            {
                JsonArray contents = new JsonArray();
                foreach (JsonObject c in sub["contents"].AsArray())
                {
                    string type = (string)c["type"];
                    string id = c["id"].ToString();
                    JsonNode content = type == "HOTWORD" ? HotWordContent(HotWord(id))
                        : type == "GAME" || type == "APP" ? App(id)
                        : type == "models" ? Picture(id) : Album(id);
                    contents.Add(new JsonObject
                    {
                        ["type"] = new JsonObject { ["value"] = type, ["title"] = TypeTitle(type), ["path"] = new JsonArray(name, (string)sub["name"]) },
                        ["content"] = content.DeepClone()
                    });
                }
                JsonObject item = sub.DeepClone().AsObject();
                item["contents"] = contents;
                data.Add(item);
            }
            return new JsonObject { ["name"] = name, ["title"] = (string)m["title"], ["description"] = (string)m["description"], ["data"] = data };
        }

        static string TypeTitle(string type)
        {
            switch (type)
            {
                case "HOTWORD": return "Hot word";
                case "GAME": return "Game";
                case "APP": return "App";
                case "models": return "Picture";
                default: return "Album";
            }
        }

        // One page of a list in the paging shape the client reads (total, start, rows, length, list).
        public static JsonObject Page(IEnumerable<JsonNode> all, int start, int rows)
        {
            List<JsonNode> list = all.ToList();
            JsonNode[] page = list.Skip(Math.Max(start, 0)).Take(Math.Max(rows, 0)).Select(n => n.DeepClone()).ToArray();
            return new JsonObject { ["total"] = list.Count, ["start"] = start, ["rows"] = rows, ["length"] = page.Length, ["list"] = new JsonArray(page) };
        }

        // One page of records in the pay service's shape (curPage, totalPage, hasNext ..., data); pages count from 1.
        public static JsonObject RecordPage(IEnumerable<JsonNode> all, int page, int count)
        {
            List<JsonNode> list = all.ToList();
            page = Math.Max(page, 1);
            count = count > 0 ? count : 10;
            int totalPage = (list.Count + count - 1) / count;
            JsonNode[] data = list.Skip((page - 1) * count).Take(count).Select(n => n.DeepClone()).ToArray();
            return new JsonObject
            {
                ["curPage"] = page, ["curCount"] = data.Length, ["totalPage"] = totalPage, ["totalCount"] = list.Count,
                ["countOfPage"] = count, ["from"] = (page - 1) * count, ["to"] = (page - 1) * count + data.Length,
                ["hasNext"] = page < totalPage, ["hasPrevious"] = page > 1, ["data"] = new JsonArray(data)
            };
        }

        public static long Millis(string date)
        {
            return new DateTimeOffset(DateTime.SpecifyKind(DateTime.Parse(date, System.Globalization.CultureInfo.InvariantCulture), DateTimeKind.Utc)).ToUnixTimeMilliseconds();
        }
    }
}
