// Stand-in for the SimpleJSON plug-in: a JSON array.
using System.Collections.Generic;
using System.Text;

namespace SimpleJSON
{
    public class JSONArray : JSONNode
    {
        readonly List<JSONNode> items = new List<JSONNode>();
        public override JSONNodeType Tag => JSONNodeType.Array;
        public override int Count => items.Count;

        public override JSONNode this[int index]
        {
            get => index >= 0 && index < items.Count ? items[index] : new JSONLazyCreator(this);
            set
            {
                if (value == null) value = JSONNull.Instance;
                if (index >= 0 && index < items.Count) items[index] = value;
                else items.Add(value);
            }
        }
        public override JSONNode this[string key] { get => new JSONLazyCreator(this); set => Add(key, value); }

        public override void Add(string key, JSONNode item) => items.Add(item ?? JSONNull.Instance);
        public override JSONNode Remove(int index)
        {
            if (index < 0 || index >= items.Count) return null;
            JSONNode n = items[index];
            items.RemoveAt(index);
            return n;
        }
        public override JSONNode Remove(JSONNode node) { items.Remove(node); return node; }
        protected override IEnumerable<KeyValuePair<string, JSONNode>> Pairs()
        {
            // The loop walks a copy, so the array may change while its pairs are enumerated,
            // whereas SimpleJSON walks its live list, which throws on such a change.
            foreach (JSONNode n in items.ToArray()) yield return new KeyValuePair<string, JSONNode>(string.Empty, n);
        }

        internal override void WriteTo(StringBuilder sb)
        {
            sb.Append('[');
            for (int i = 0; i < items.Count; i++)
            {
                if (i > 0) sb.Append(',');
                items[i].WriteTo(sb);
            }
            sb.Append(']');
        }
    }
}
