/*
 * A Newtonsoft.Json converter that writes Guid.Empty as JSON null and any other Guid as its usual
 * value. Because CanRead is false, reading uses the default handling and ReadJson is not called.
 * CanConvert matches only the exact Guid type.
 */
using Newtonsoft.Json;
using System;

namespace RalnoNex.Clases.Sistema.JSonConverters
{
    public class EmptyGuidConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(Guid);
        }

        public override bool CanRead
        {
            get { return false; }
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (((Guid)value) != Guid.Empty)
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
