/*
 * A Newtonsoft.Json converter that writes null and empty strings as JSON null and other strings
 * unchanged; whitespace-only text such as " " is kept. Because CanRead is false, reading uses the
 * default handling and ReadJson is not called.
 */
using Newtonsoft.Json;
using System;

namespace RalnoNex.Clases.Sistema.JSonConverters
{
    public class EmptyStringConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(string);
        }

        public override bool CanRead
        {
            get { return false; }
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (!string.IsNullOrEmpty((value as string)))
            {
                writer.WriteValue(value);
            }
            else
            {
                writer.WriteNull();
            }
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            throw new NotImplementedException();
        }
    }
}
