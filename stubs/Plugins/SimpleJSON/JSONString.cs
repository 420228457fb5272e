// Stand-in for the SimpleJSON plug-in: a JSON string.
using System.Text;

namespace SimpleJSON
{
    public class JSONString : JSONNode
    {
        string data;
        public JSONString(string value) { data = value; }
        public override JSONNodeType Tag => JSONNodeType.String;
        public override string Value { get => data; set => data = value; }
        internal override void WriteTo(StringBuilder sb) => WriteString(sb, data);
    }
}
