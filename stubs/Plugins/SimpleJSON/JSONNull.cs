// Stand-in for the SimpleJSON plug-in: the JSON null, which compares equal to null.
using System.Text;

namespace SimpleJSON
{
    public class JSONNull : JSONNode
    {
        public static readonly JSONNull Instance = new JSONNull();
        public override JSONNodeType Tag => JSONNodeType.NullValue;
        public override string Value { get => "null"; set { } }
        public override bool AsBool { get => false; set { } }
        internal override void WriteTo(StringBuilder sb) => sb.Append("null");
    }
}
