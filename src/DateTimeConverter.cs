/*
 * Serializes DateTime values for JsonFx as a dictionary of six integer fields and rebuilds them
 * from the same keys, so WriteJson and ReadJson must keep the key names in step.
 */
using System;
using System.Collections.Generic;
using JsonFx.Json;

public class DateTimeConverter : JsonConverter
{
    public override bool CanConvert(Type t)
    {
        return t == typeof(DateTime);
    }

    public override Dictionary<string, object> WriteJson(Type type, object value)
    {
        // Only whole seconds are kept: milliseconds, smaller ticks and the DateTimeKind are lost,
        // so a read-back value can differ from the written one by less than a second.
        DateTime date = (DateTime)value;

        Dictionary<string, object> dictionaryDateTime = new Dictionary<string, object>();
        dictionaryDateTime.Add("y", date.Year);
        dictionaryDateTime.Add("m", date.Month);
        dictionaryDateTime.Add("d", date.Day);
        dictionaryDateTime.Add("hh", date.Hour);
        dictionaryDateTime.Add("mm", date.Minute);
        dictionaryDateTime.Add("ss", date.Second);

        return dictionaryDateTime;
    }

    public override object ReadJson(Type type, Dictionary<string, object> value)
    {
        // Each field is parsed from its string form, so a number deserialized as any numeric type
        // still works. A missing key throws KeyNotFoundException, and out-of-range parts make the
        // DateTime constructor throw.
        int year = int.Parse(value["y"].ToString());
        int month = int.Parse(value["m"].ToString());
        int day = int.Parse(value["d"].ToString());
        int hours = int.Parse(value["hh"].ToString());
        int minutes = int.Parse(value["mm"].ToString());
        int seconds = int.Parse(value["ss"].ToString());

        DateTime dateTime = new DateTime(year, month, day, hours, minutes, seconds);

        return dateTime;
    }
}
