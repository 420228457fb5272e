// Stand-in for the SimpleJSON plug-in: JSON.Parse, handing the reading on to Newtonsoft.Json.
using System.Globalization;
using System.IO;
using Newtonsoft.Json;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string json)
        {
            if (string.IsNullOrWhiteSpace(json)) return null;
            // Floats are read as decimal, so a number beyond decimal's range, such as 1e30, makes
            // the reader throw, where SimpleJSON parses numbers as double.
            using (var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None, FloatParseHandling = FloatParseHandling.Decimal })
            {
                if (!reader.Read()) return null;
                return ReadValue(reader);
            }
        }

        static JSONNode ReadValue(JsonTextReader reader)
        {
            switch (reader.TokenType)
            {
                case JsonToken.StartObject:
                    var obj = new JSONObject();
                    while (reader.Read() && reader.TokenType != JsonToken.EndObject)
                    {
                        string key = (string)reader.Value;
                        reader.Read();
                        obj[key] = ReadValue(reader);
                    }
                    return obj;
                case JsonToken.StartArray:
                    var arr = new JSONArray();
                    while (reader.Read() && reader.TokenType != JsonToken.EndArray) arr.Add(ReadValue(reader));
                    return arr;
                case JsonToken.Integer:
                case JsonToken.Float:
                    return new JSONNumber(System.Convert.ToString(reader.Value, CultureInfo.InvariantCulture));
                case JsonToken.Boolean:
                    return new JSONBool((bool)reader.Value);
                case JsonToken.Null:
                case JsonToken.Undefined:
                    return JSONNull.Instance;
                default:
                    return new JSONString(System.Convert.ToString(reader.Value, CultureInfo.InvariantCulture));
            }
        }
    }
}
