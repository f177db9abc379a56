// Stand-in for JsonFx's JsonReaderSettings and JsonWriterSettings (JsonFx.Json): the type converters to use.
using System;
using System.Collections.Generic;

namespace JsonFx.Json
{
    /// <summary>
    /// These settings keep only the list of type converters, where JsonFx's settings classes also
    /// hold other reading and writing options.
    /// </summary>
    public class JsonReaderSettings
    {
        internal readonly List<JsonConverter> converters = new List<JsonConverter>();

        public JsonReaderSettings()
        {
        }

        public void AddTypeConverter(JsonConverter converter)
        {
            converters.Add(converter);
        }
    }

    public class JsonWriterSettings
    {
        internal readonly List<JsonConverter> converters = new List<JsonConverter>();

        public JsonWriterSettings()
        {
        }

        public void AddTypeConverter(JsonConverter converter)
        {
            converters.Add(converter);
        }
    }
}
