/*
 * Converts JSON in two ways. Typed values go through DataContractJsonSerializer, and the caller
 * casts the result to the type it asked for. Untyped values go through System.Text.Json:
 * JsonDecode parses the text into a JsonDocument, and ToValue walks it recursively into nested
 * dictionaries, lists and plain values. JsonEncode writes any object with relaxed escaping.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace SyriNor.Net.Common
{
    /// <summary>
    /// JSON text to and from the [DataContract] types, and to and from plain values:
    /// Dictionary&lt;string, object&gt;, List&lt;object&gt;, string, long for whole numbers, double,
    /// bool and null.
    /// </summary>
    class JSON
    {
        /// <summary>
        /// With the simple dictionary format, a Dictionary&lt;string, T&gt; is written as an object
        /// keyed by its keys, such as {"sina":{...}}, not as an array of Key/Value pairs. Files
        /// written with one format are not read back the same way with the other.
        /// </summary>
        private static readonly DataContractJsonSerializerSettings Settings = new DataContractJsonSerializerSettings { UseSimpleDictionaryFormat = true };
        private static readonly JsonSerializerOptions EncodeOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        /// <summary>
        /// Null for null or empty text.
        /// </summary>
        public static object Deserialize(string json, Type type)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(json)))
            {
                return new DataContractJsonSerializer(type, Settings).ReadObject(stream);
            }
        }

        public static string Serialize(object obj)
        {
            using (var stream = new MemoryStream())
            {
                // The serializer is built for the object's runtime type, so Serialize(null) throws
                // rather than writing "null".
                new DataContractJsonSerializer(obj.GetType(), Settings).WriteObject(stream, obj);
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        /// <summary>
        /// Null for text that is not JSON.
        /// </summary>
        public static object JsonDecode(string json)
        {
            try
            {
                // The document is disposed once ToValue has copied every element into .NET values,
                // since JsonElement values rest on the document's buffers.
                using (JsonDocument document = JsonDocument.Parse(json))
                {
                    return ToValue(document.RootElement);
                }
            }
            catch (JsonException)
            {
                // Null also comes back for the JSON literal null, so a caller cannot tell that
                // apart from unreadable text. Only JsonException is caught here.
                return null;
            }
        }

        public static string JsonEncode(object value)
        {
            return JsonSerializer.Serialize(value, EncodeOptions);
        }

        private static object ToValue(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    // An object that repeats a property name makes ToDictionary throw
                    // ArgumentException, which the catch in JsonDecode does not take.
                    return element.EnumerateObject().ToDictionary(p => p.Name, p => ToValue(p.Value));
                case JsonValueKind.Array:
                    return element.EnumerateArray().Select(ToValue).ToList();
                case JsonValueKind.String:
                    return element.GetString();
                case JsonValueKind.Number:
                    long whole;
                    // 42 gives a long of 42. 3.5, 2.0 and 1e30 each give a double, because
                    // TryGetInt64 fails on a fraction, an exponent beyond the long range, or a
                    // decimal point.
                    return element.TryGetInt64(out whole) ? (object)whole : element.GetDouble();
                case JsonValueKind.True:
                case JsonValueKind.False:
                    return element.GetBoolean();
                // This covers JSON null as well as an undefined element.
                default:
                    return null;
            }
        }
    }
}
