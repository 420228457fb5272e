// Stand-in for the SimpleJSON plug-in: a JSON number, kept as its text so that long values stay exact.
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
    public class JSONNumber : JSONNode
    {
        string text;
        public JSONNumber(double value) { text = value.ToString("R", CultureInfo.InvariantCulture); }
        public JSONNumber(long value) { text = value.ToString(CultureInfo.InvariantCulture); }
        public JSONNumber(string value) { text = value; }
        public override JSONNodeType Tag => JSONNodeType.Number;
        public override string Value { get => text; set => text = value; }
        public override bool AsBool { get => AsDouble != 0; set => text = value ? "1" : "0"; }
        internal override void WriteTo(StringBuilder sb) => sb.Append(text);
    }
}
