// Stand-in for the SimpleJSON plug-in: a JSON true or false.
using System.Text;

namespace SimpleJSON
{
    public class JSONBool : JSONNode
    {
        bool data;
        public JSONBool(bool value) { data = value; }
        public override JSONNodeType Tag => JSONNodeType.Boolean;
        /// <summary>
        /// Value gives lowercase true or false, and any text but true or True sets false, whereas
        /// SimpleJSON gives True or False and, through bool.TryParse, ignores case and keeps its
        /// value on other text.
        /// </summary>
        public override string Value { get => data ? "true" : "false"; set => data = value == "true" || value == "True"; }
        public override bool AsBool { get => data; set => data = value; }
        public override double AsDouble { get => data ? 1 : 0; set => data = value != 0; }
        internal override void WriteTo(StringBuilder sb) => sb.Append(Value);
    }
}
