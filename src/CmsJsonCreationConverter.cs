/*
 * Reads a CMS module response into CmsModuleInfo, then replaces each content entry with a concrete
 * object chosen by that entry's type value. The serializer first fills the whole object, after
 * which ReadJson walks the raw data and contents arrays in step with the populated lists, matching
 * them by position. Serializing through this converter throws NotImplementedException.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class CmsJsonCreationConverter : JsonConverter
{

    public static string TYPE_ALBUM = "ALBUM";
    public static string ALBUM_JCPH = "ALBUM_JCPH";
    public static string ALBUM_YXYL = "ALBUM_YXYL";
    public static string ALBUM_DCSH = "ALBUM_DCSH";
    public static string HOTWORD = "HOTWORD";
    public static string MODELS = "models";
    public static string TYPE_BOOK = "book";
    public static string TYPE_GAME = "GAME";
    public static string TYPE_APP = "APP";

    public override bool CanConvert(Type objectType)
    {
        return typeof(CmsModuleInfo).IsAssignableFrom(objectType);
    }

    /// <summary>
    /// Returns null when the JSON has no data array. The walk relies on Populate having filled
    /// response.data, and each item's contents, in the same order as the JSON arrays.
    /// </summary>
    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
        JObject jo = JObject.Load(reader);

        // Create target object based on JObject  
        CmsModuleInfo response = new CmsModuleInfo();

        // Populate the object properties  
        serializer.Populate(jo.CreateReader(), response);

        JToken j_data = null;
        try
        {
            // JObject's indexer returns null for a missing key, so an absent data field leads to
            // the null return below.
            j_data = jo["data"];
        }
        catch (Exception)
        {

        }

        if (j_data == null)
            return null;

        JArray array = j_data.ToObject<JArray>();
        if (array == null)
            return null;

        int j = 0;
        foreach (JObject j_item in array)
        {
            CmsModuleInfoItem item = response.data[j];
            JToken j_contents = j_item["contents"];
            JArray j_contentsArray = j_contents.ToObject<JArray>();

            int i = 0;
            foreach (JObject j_contextItem in j_contentsArray)
            {
                CmsContextItem context = item.contents[i];

                JToken j_type = j_contextItem["type"];
                JToken j_content = j_contextItem["content"];
                JObject j_typeObject = j_type.ToObject<JObject>();
                // The type token is an object whose value string selects the content class. The
                // comparisons are ordinal and case-sensitive, so "MODELS" would not match models.
                String type = (string)j_typeObject.GetValue("value");
                context.type = JsonConvert.DeserializeObject<CmsItemType>(j_typeObject.ToString());
                // Types that match none of the branches keep whatever content Populate produced.
                if (type.Equals(HOTWORD))
                {
                    context.content = JsonConvert.DeserializeObject<BoxHostwordInfo>(j_content.ToString());
                }
                else if (type.Equals(TYPE_GAME) || type.Equals(TYPE_APP))
                {
                    context.content = JsonConvert.DeserializeObject<BoxApkInfo>(j_content.ToString());
                }
                else if (type.Equals(ALBUM_JCPH) || type.Equals(TYPE_ALBUM) || type.Equals(ALBUM_YXYL) || type.Equals(ALBUM_DCSH))
                {
                    context.content = JsonConvert.DeserializeObject<MovieInfo>(j_content.ToString());
                }
                else if (type.Equals(MODELS))
                {
                    context.content = JsonConvert.DeserializeObject<PictureInfo>(j_content.ToString());
                }
                i++;
            }
            j++;
        }

        return response;
    }

    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
        throw new NotImplementedException();
    }
}
