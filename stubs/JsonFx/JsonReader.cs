// Stand-in for JsonFx's JsonReader (JsonFx.Json): the reads are handed on to Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.IO;

namespace JsonFx.Json
{
    public class JsonReader
    {
        private readonly string _input;
        private readonly JsonReaderSettings _settings;

        public JsonReader(string input, JsonReaderSettings settings)
        {
            _input = input;
            _settings = settings ?? new JsonReaderSettings();
        }

        public static T Deserialize<T>(string value)
        {
            return new JsonReader(value, new JsonReaderSettings()).Deserialize<T>();
        }

        // Malformed input, or input that does not fit T, throws.
        public T Deserialize<T>()
        {
            if (string.IsNullOrWhiteSpace(_input))
            {
                throw new Newtonsoft.Json.JsonReaderException("JsonReader: no JSON to read");
            }

            Newtonsoft.Json.JsonSerializer serializer = NewtonsoftBridge.CreateSerializer(_settings.converters);
            serializer.CheckAdditionalContent = true;

            using (StringReader text = new StringReader(_input))
            using (Newtonsoft.Json.JsonTextReader reader = new Newtonsoft.Json.JsonTextReader(text))
            {
                return serializer.Deserialize<T>(reader);
            }
        }
    }
}
