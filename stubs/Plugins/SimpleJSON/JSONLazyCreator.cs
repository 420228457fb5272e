// Stand-in for the SimpleJSON plug-in: what a missing key or index reads as. It equals null, reads as
// empty or zero, and becomes a real object or array in its parent when something is written into it.
using System.Text;

namespace SimpleJSON
{
    public class JSONLazyCreator : JSONNode
    {
        JSONNode parent;
        readonly string key;
        JSONNode made;

        public JSONLazyCreator(JSONNode parent, string key = null) { this.parent = parent; this.key = key; }
        public override JSONNodeType Tag => made?.Tag ?? JSONNodeType.None;

        T Make<T>() where T : JSONNode, new()
        {
            if (made == null)
            {
                made = new T();
                if (parent != null) parent.Add(key, made);
                parent = null;
            }
            return made as T;
        }

        public override JSONNode this[int index]
        {
            get => made != null ? made[index] : new JSONLazyCreator(this);
            set => ((JSONNode)made ?? Make<JSONArray>())[index] = value;
        }
        public override JSONNode this[string k]
        {
            get => made != null ? made[k] : new JSONLazyCreator(this, k);
            set => ((JSONNode)made ?? Make<JSONObject>())[k] = value;
        }
        public override void Add(string k, JSONNode item)
        {
            if (made != null) made.Add(k, item);
            else if (k == null) Make<JSONArray>().Add(k, item);
            else Make<JSONObject>().Add(k, item);
        }
        public override string Value { get => made?.Value ?? ""; set { } }
        public override int Count => made?.Count ?? 0;
        public override JSONArray AsArray => made as JSONArray ?? Make<JSONArray>();
        public override double AsDouble { get => 0; set => parent?.Add(key, new JSONNumber(value)); }
        public override bool AsBool { get => false; set => parent?.Add(key, new JSONBool(value)); }
        internal override void WriteTo(StringBuilder sb) { if (made != null) made.WriteTo(sb); else sb.Append("null"); }
    }
}
