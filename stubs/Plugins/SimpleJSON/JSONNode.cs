// Stand-in for the SimpleJSON plug-in: the base of every JSON value, written from the scripts' calls.
// Parsing hands on to Newtonsoft.Json; ToString() writes compact JSON.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
    /// <summary>
    /// The members are numbered from 0 here and there is no Custom member, while SimpleJSON numbers
    /// them from Array = 1 and adds Custom, so a tag cast to an int gives other numbers in this
    /// stub.
    /// </summary>
    public enum JSONNodeType { Array, Object, String, Number, NullValue, Boolean, None }

    public abstract class JSONNode : IEnumerable<KeyValuePair<string, JSONNode>>
    {
        public abstract JSONNodeType Tag { get; }
        public bool IsObject => Tag == JSONNodeType.Object;
        public bool IsString => Tag == JSONNodeType.String;

        public virtual JSONNode this[int index] { get => null; set { } }
        public virtual JSONNode this[string key] { get => null; set { } }
        public virtual string Value { get => ""; set { } }
        public virtual int Count => 0;

        public virtual void Add(string key, JSONNode item) { }
        public void Add(JSONNode item) => Add(null, item);
        public virtual JSONNode Remove(string key) => null;
        public virtual JSONNode Remove(int index) => null;
        public virtual JSONNode Remove(JSONNode node) => node;
        protected virtual IEnumerable<KeyValuePair<string, JSONNode>> Pairs() { yield break; }
        public IEnumerator<KeyValuePair<string, JSONNode>> GetEnumerator() => Pairs().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public virtual double AsDouble
        {
            get => double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out double v) ? v : 0.0;
            set => Value = value.ToString("R", CultureInfo.InvariantCulture);
        }
        public virtual int AsInt { get => (int)AsDouble; set => AsDouble = value; }
        public virtual float AsFloat { get => (float)AsDouble; set => AsDouble = value; }
        public virtual long AsLong
        {
            get => long.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out long v) ? v : (long)AsDouble;
            set => Value = value.ToString(CultureInfo.InvariantCulture);
        }
        public virtual bool AsBool
        {
            get => bool.TryParse(Value, out bool v) ? v : !string.IsNullOrEmpty(Value);
            set => Value = value ? "true" : "false";
        }
        public virtual JSONArray AsArray => this as JSONArray;

        public static JSONNode Parse(string json) => JSON.Parse(json);

        public override string ToString()
        {
            var sb = new StringBuilder();
            WriteTo(sb);
            return sb.ToString();
        }

        internal abstract void WriteTo(StringBuilder sb);

        internal static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s ?? "")
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    default:
                        if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
                        else sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }

        public static implicit operator JSONNode(string s) => s == null ? (JSONNode)JSONNull.Instance : new JSONString(s);
        public static implicit operator string(JSONNode d) => d == null ? null : d.Value;
        public static implicit operator JSONNode(double n) => new JSONNumber(n);
        public static implicit operator double(JSONNode d) => d == null ? 0 : d.AsDouble;
        public static implicit operator JSONNode(float n) => new JSONNumber(n);
        public static implicit operator float(JSONNode d) => d == null ? 0 : d.AsFloat;
        public static implicit operator JSONNode(int n) => new JSONNumber(n);
        public static implicit operator int(JSONNode d) => d == null ? 0 : d.AsInt;
        public static implicit operator JSONNode(long n) => new JSONNumber(n);
        public static implicit operator long(JSONNode d) => d == null ? 0 : d.AsLong;
        public static implicit operator JSONNode(bool b) => new JSONBool(b);
        public static implicit operator bool(JSONNode d) => d != null && d.AsBool;
        public static implicit operator JSONNode(KeyValuePair<string, JSONNode> pair) => pair.Value;

        /// <summary>A missing key or a JSON null equals null; a string compares with the node's value.</summary>
        public static bool operator ==(JSONNode a, object b)
        {
            if (ReferenceEquals(a, b)) return true;
            bool aNull = ReferenceEquals(a, null) || a is JSONNull || a is JSONLazyCreator;
            if (b == null || b is JSONNull || b is JSONLazyCreator) return aNull;
            if (aNull) return false;
            if (b is string s) return a.Value == s;
            return false;
        }
        public static bool operator !=(JSONNode a, object b) => !(a == b);
        public override bool Equals(object obj) => this == obj;
        public override int GetHashCode() => base.GetHashCode();
    }
}
