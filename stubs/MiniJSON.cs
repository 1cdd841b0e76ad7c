// Stand-in for the MiniJSON helper (MiniJSON.Json): JSON text to and from plain collections, handed on
// to System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;

namespace MiniJSON
{
    public static class Json
    {
        // Objects become Dictionary<string, object>, arrays List<object>, numbers long or double;
        // text that is not JSON gives null.
        public static object Deserialize(string json)
        {
            if (json == null) return null;
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(json)) return Read(doc.RootElement);
            }
            catch (JsonException) { return null; }
        }

        static object Read(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var dict = new Dictionary<string, object>();
                    foreach (JsonProperty p in e.EnumerateObject()) dict[p.Name] = Read(p.Value);
                    return dict;
                case JsonValueKind.Array:
                    var list = new List<object>();
                    foreach (JsonElement item in e.EnumerateArray()) list.Add(Read(item));
                    return list;
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number: return e.TryGetInt64(out long l) ? (object)l : e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }

        // Dictionaries, lists, strings, numbers, bools and null are written as JSON; any other
        // value as its string, so serializing never throws.
        public static string Serialize(object obj)
        {
            var stream = new MemoryStream();
            using (var w = new Utf8JsonWriter(stream)) Write(w, obj);
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        static void Write(Utf8JsonWriter w, object v)
        {
            if (v == null) { w.WriteNullValue(); return; }
            if (v is string s) { w.WriteStringValue(s); return; }
            if (v is bool b) { w.WriteBooleanValue(b); return; }
            if (v is Enum) { w.WriteStringValue(v.ToString()); return; }
            if (v is IDictionary dict)
            {
                w.WriteStartObject();
                foreach (DictionaryEntry entry in dict) { w.WritePropertyName(entry.Key.ToString()); Write(w, entry.Value); }
                w.WriteEndObject();
                return;
            }
            // Any IEnumerable that is not a dictionary becomes a JSON array here, while MiniJSON
            // writes only an IList as an array and writes other enumerables as their ToString
            // text.
            if (v is IEnumerable items)
            {
                w.WriteStartArray();
                foreach (object item in items) Write(w, item);
                w.WriteEndArray();
                return;
            }
            switch (Type.GetTypeCode(v.GetType()))
            {
                case TypeCode.SByte: case TypeCode.Byte: case TypeCode.Int16: case TypeCode.UInt16:
                case TypeCode.Int32: case TypeCode.UInt32: case TypeCode.Int64:
                    w.WriteNumberValue(Convert.ToInt64(v)); return;
                case TypeCode.UInt64: w.WriteNumberValue((ulong)v); return;
                case TypeCode.Decimal: w.WriteNumberValue((decimal)v); return;
                case TypeCode.Single:
                case TypeCode.Double:
                    double d = Convert.ToDouble(v);
                    if (double.IsFinite(d)) { if (v is float f) w.WriteNumberValue(f); else w.WriteNumberValue(d); return; }
                    break;
            }
            w.WriteStringValue(v.ToString());
        }
    }
}
