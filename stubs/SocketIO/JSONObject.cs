// Stand-in for JSONObject (bundled with the SocketIO for Unity asset): one JSON value over
// System.Text.Json, with the members the game calls. ToString gives compact JSON text.
using System.Collections.Generic;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

public class JSONObject
{
    static readonly JsonSerializerOptions Text = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
    readonly JsonNode node;

    JSONObject(JsonNode node) { this.node = node; }
    public JSONObject(string str) : this(JsonNode.Parse(str)) { }
    public JSONObject(Dictionary<string, string> dic)
        : this(new JsonObject(dic.Select(p => new KeyValuePair<string, JsonNode>(p.Key, p.Value)))) { }
    public JSONObject(JSONObject[] objs)
        : this(new JsonArray(objs.Select(o => JsonNode.Parse(o == null ? "null" : o.ToString())).ToArray())) { }

    public List<string> keys
    {
        get { var o = node as JsonObject; return o == null ? new List<string>() : o.Select(p => p.Key).ToList(); }
    }

    public bool HasField(string name) { var o = node as JsonObject; return o != null && o.ContainsKey(name); }

    public JSONObject GetField(string name) { return HasField(name) ? new JSONObject(node[name]) : null; }

    public override string ToString() { return node == null ? "null" : node.ToJsonString(Text); }
}
