// Part of the JsonFx stand-in (JsonFx.Json): the Newtonsoft.Json settings behind JsonReader and JsonWriter,
// and the adapter that lets a JsonFx JsonConverter write and read its dictionaries through Newtonsoft.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace JsonFx.Json
{
    internal static class NewtonsoftBridge
    {
        public static Newtonsoft.Json.JsonSerializer CreateSerializer(List<JsonConverter> converters)
        {
            Newtonsoft.Json.JsonSerializerSettings settings = new Newtonsoft.Json.JsonSerializerSettings();
            settings.Formatting = Newtonsoft.Json.Formatting.None;
            settings.DateParseHandling = Newtonsoft.Json.DateParseHandling.None;
            settings.ObjectCreationHandling = Newtonsoft.Json.ObjectCreationHandling.Replace;
            settings.MissingMemberHandling = Newtonsoft.Json.MissingMemberHandling.Ignore;
            settings.Culture = System.Globalization.CultureInfo.InvariantCulture;

            foreach (JsonConverter converter in converters)
            {
                settings.Converters.Add(new ConverterAdapter(converter));
            }

            // Enums are written by name; names and numbers are both read.
            settings.Converters.Add(new StringEnumConverter());

            return Newtonsoft.Json.JsonSerializer.Create(settings);
        }
    }

    internal sealed class ConverterAdapter : Newtonsoft.Json.JsonConverter
    {
        private readonly JsonConverter _converter;

        public ConverterAdapter(JsonConverter converter)
        {
            _converter = converter;
        }

        public override bool CanConvert(Type objectType)
        {
            return _converter.CanConvert(objectType);
        }

        public override void WriteJson(Newtonsoft.Json.JsonWriter writer, object value, Newtonsoft.Json.JsonSerializer serializer)
        {
            Dictionary<string, object> dictionary = _converter.WriteJson(value.GetType(), value);
            serializer.Serialize(writer, dictionary);
        }

        public override object ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, object existingValue, Newtonsoft.Json.JsonSerializer serializer)
        {
            JToken token = JToken.Load(reader);

            if (token.Type == JTokenType.Null && (!objectType.IsValueType || Nullable.GetUnderlyingType(objectType) != null))
            {
                return null;
            }

            JObject jsonObject = token as JObject;

            if (jsonObject == null)
            {
                throw new Newtonsoft.Json.JsonSerializationException("Expected an object for " + objectType.Name + ", got " + token.Type);
            }

            return _converter.ReadJson(objectType, ToDictionary(jsonObject));
        }

        private static Dictionary<string, object> ToDictionary(JObject jsonObject)
        {
            Dictionary<string, object> dictionary = new Dictionary<string, object>();

            foreach (JProperty property in jsonObject.Properties())
            {
                dictionary[property.Name] = ToPlain(property.Value);
            }

            return dictionary;
        }

        private static object ToPlain(JToken token)
        {
            JObject jsonObject = token as JObject;

            if (jsonObject != null)
            {
                return ToDictionary(jsonObject);
            }

            JArray array = token as JArray;

            if (array != null)
            {
                object[] items = new object[array.Count];

                for (int i = 0; i < items.Length; i++)
                {
                    items[i] = ToPlain(array[i]);
                }

                return items;
            }

            JValue value = token as JValue;

            return value == null ? null : value.Value;
        }
    }
}
