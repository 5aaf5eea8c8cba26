// Stand-in for the "JSONObject" Unity asset (global class JSONObject; not on NuGet): parse a JSON text,
// read fields, build an array with Add, and write it back with ToString. The JSON work is done by
// Newtonsoft.Json (a JToken inside); text that does not parse gives an empty (null) object, as the asset does.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class JSONObject
{
    public delegate void FieldNotFound(string name);

    JToken token;

    public JSONObject() { }

    public JSONObject(string str)
    {
        try { token = JToken.Parse(str); }
        catch (JsonException) { token = null; }
    }

    JSONObject(JToken token) { this.token = token; }

    // Adds a string to this object as an array (an empty object becomes an array).
    public void Add(string str)
    {
        if (!(token is JArray)) token = new JArray();
        ((JArray)token).Add(str);
    }

    JToken Field(string name)
    {
        var obj = token as JObject;
        return obj == null ? null : obj[name];
    }

    public JSONObject GetField(string name)
    {
        JToken f = Field(name);
        return f == null ? null : new JSONObject(f);
    }

    public void GetField(ref int field, string name, FieldNotFound fail)
    {
        JToken f = Field(name);
        if (f == null) { if (fail != null) fail(name); return; }
        field = (int)Number(f);
    }

    public void GetField(ref long field, string name, FieldNotFound fail)
    {
        JToken f = Field(name);
        if (f == null) { if (fail != null) fail(name); return; }
        field = f.Type == JTokenType.Integer ? f.Value<long>() : (long)Number(f);
    }

    static double Number(JToken f)
    {
        return f.Type == JTokenType.Integer || f.Type == JTokenType.Float ? f.Value<double>() : 0;
    }

    public override string ToString()
    {
        return token == null ? "null" : token.ToString(Formatting.None);
    }
}
