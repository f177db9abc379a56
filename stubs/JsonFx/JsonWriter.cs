// Stand-in for JsonFx's JsonWriter (JsonFx.Json): the writes are handed on to Newtonsoft.Json.
using System;
using System.IO;
using System.Text;

namespace JsonFx.Json
{
    public class JsonWriter
    {
        private readonly StringBuilder _output;
        private readonly JsonWriterSettings _settings;

        public JsonWriter(StringBuilder output, JsonWriterSettings settings)
        {
            if (output == null)
            {
                throw new ArgumentNullException("output");
            }

            _output = output;
            _settings = settings ?? new JsonWriterSettings();
        }

        // Appends value as JSON: public fields and properties, enums by name, converters' dictionaries.
        public void Write(object value)
        {
            Newtonsoft.Json.JsonSerializer serializer = NewtonsoftBridge.CreateSerializer(_settings.converters);

            using (StringWriter text = new StringWriter(_output, System.Globalization.CultureInfo.InvariantCulture))
            {
                serializer.Serialize(text, value);
            }
        }
    }
}
