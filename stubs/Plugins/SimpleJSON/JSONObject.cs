// Stand-in for the SimpleJSON plug-in: a JSON object, its keys in the order they were added.
using System.Collections.Generic;
using System.Text;

namespace SimpleJSON
{
    public class JSONObject : JSONNode
    {
        readonly List<KeyValuePair<string, JSONNode>> pairs = new List<KeyValuePair<string, JSONNode>>();
        public override JSONNodeType Tag => JSONNodeType.Object;
        public override int Count => pairs.Count;

        int IndexOf(string key) => pairs.FindIndex(p => p.Key == key);

        public override JSONNode this[string key]
        {
            get { int i = IndexOf(key); return i >= 0 ? pairs[i].Value : new JSONLazyCreator(this, key); }
            set => Add(key, value);
        }
        public override JSONNode this[int index]
        {
            get => index >= 0 && index < pairs.Count ? pairs[index].Value : null;
            set { if (index >= 0 && index < pairs.Count) pairs[index] = new KeyValuePair<string, JSONNode>(pairs[index].Key, value ?? JSONNull.Instance); }
        }

        public override void Add(string key, JSONNode item)
        {
            item = item ?? JSONNull.Instance;
            if (key == null) key = System.Guid.NewGuid().ToString();
            int i = IndexOf(key);
            if (i >= 0) pairs[i] = new KeyValuePair<string, JSONNode>(key, item);
            else pairs.Add(new KeyValuePair<string, JSONNode>(key, item));
        }
        public override JSONNode Remove(string key)
        {
            int i = IndexOf(key);
            if (i < 0) return null;
            JSONNode n = pairs[i].Value;
            pairs.RemoveAt(i);
            return n;
        }
        public override JSONNode Remove(int index)
        {
            if (index < 0 || index >= pairs.Count) return null;
            JSONNode n = pairs[index].Value;
            pairs.RemoveAt(index);
            return n;
        }
        public override JSONNode Remove(JSONNode node)
        {
            int i = pairs.FindIndex(p => ReferenceEquals(p.Value, node));
            if (i >= 0) pairs.RemoveAt(i);
            // Gives the node back even when no pair held it; SimpleJSON gives null in that case.
            return node;
        }
        /// <summary>
        /// Enumerates a copy, so a foreach over the object may add or remove pairs; SimpleJSON
        /// walks its dictionary itself, and that throws after such a change.
        /// </summary>
        protected override IEnumerable<KeyValuePair<string, JSONNode>> Pairs() => pairs.ToArray();

        internal override void WriteTo(StringBuilder sb)
        {
            sb.Append('{');
            for (int i = 0; i < pairs.Count; i++)
            {
                if (i > 0) sb.Append(',');
                WriteString(sb, pairs[i].Key);
                sb.Append(':');
                pairs[i].Value.WriteTo(sb);
            }
            sb.Append('}');
        }
    }
}
