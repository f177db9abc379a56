// Stand-in for JsonFx's JsonConverter (JsonFx.Json): a type converter that writes a value as a dictionary and reads it back.
using System;
using System.Collections.Generic;

namespace JsonFx.Json
{
    public abstract class JsonConverter
    {
        public abstract bool CanConvert(Type t);

        public abstract Dictionary<string, object> WriteJson(Type type, object value);

        public abstract object ReadJson(Type type, Dictionary<string, object> value);
    }
}
