/*
 * Adds two converters to one shared Newtonsoft.Json settings object so that PropertyTree and
 * ICustomJsonSerialization types round-trip as JSON objects. Reading loads the JSON into a JToken
 * and walks it with FromToken, which turns objects into PropertyTrees, arrays into lists and
 * primitives into their raw values. Writing emits each tree property by name and hands its value
 * back to the serializer, so nested trees and custom types go through the same converters again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Valtanix.Data;

namespace Valtanix.Serialization.Json
{
    /// <summary>
    /// JSON through Newtonsoft.Json. A PropertyTree reads and writes as a JSON object, and a type
    /// implementing ICustomJsonSerialization goes through its own PropertyTree.
    /// </summary>
    public static class Json
    {
        /// <summary>
        /// Every call shares this one settings instance, so both converters apply at any depth, not
        /// just at the top level.
        /// </summary>
        private static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            Converters = { new PropertyTreeConverter(), new CustomSerializationConverter() }
        };

        public static string SerializeToString(object value)
        {
            return JsonConvert.SerializeObject(value, settings);
        }

        public static T DeserializeFromString<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json, settings);
        }

        private static object FromToken(JToken token)
        {
            var jObject = token as JObject;
            if (jObject != null)
            {
                var tree = new PropertyTree();
                foreach (var property in jObject.Properties())
                {
                    tree.AddProperty(property.Name, FromToken(property.Value));
                }
                return tree;
            }
            var jArray = token as JArray;
            if (jArray != null)
            {
                // Arrays become a List<object> whose items are converted the same way, so an array
                // of objects gives a list of PropertyTrees.
                return jArray.Select(FromToken).ToList();
            }
            // Any other token is cast to JValue and its raw value returned. JSON null gives null,
            // and numbers come back as long or double, so 3 gives a long and 3.5 gives a double.
            return ((JValue)token).Value;
        }

        private static void WriteTree(JsonWriter writer, PropertyTree tree, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            foreach (var property in tree.Properties)
            {
                writer.WritePropertyName(property.Key);
                // Values go back through the serializer, so a nested tree or custom type reaches
                // these converters again, and a list is written as a JSON array.
                serializer.Serialize(writer, property.Value);
            }
            writer.WriteEndObject();
        }

        private class PropertyTreeConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType)
            {
                return objectType == typeof(PropertyTree);
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                // JSON null gives null rather than an empty tree, and CoreConfig covers that case
                // with a new PropertyTree.
                return reader.TokenType == JsonToken.Null ? null : FromToken(JToken.Load(reader));
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                WriteTree(writer, (PropertyTree)value, serializer);
            }
        }

        private class CustomSerializationConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType)
            {
                // Matches the interface itself and every type that implements it.
                return typeof(ICustomJsonSerialization).IsAssignableFrom(objectType);
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                if (reader.TokenType == JsonToken.Null)
                {
                    return null;
                }
                // The concrete type needs a public parameterless constructor; otherwise
                // Activator.CreateInstance throws, and it also throws when the target type is an
                // interface or abstract.
                var value = (ICustomJsonSerialization)Activator.CreateInstance(objectType);
                // The as-cast yields null when the JSON is an array or a plain value, so
                // Deserialize can receive null.
                value.Deserialize(FromToken(JToken.Load(reader)) as PropertyTree);
                return value;
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                // The tree that Serialize returns is written exactly like a plain PropertyTree, so
                // ReadJson can load it back through FromToken.
                WriteTree(writer, ((ICustomJsonSerialization)value).Serialize(), serializer);
            }
        }
    }
}
