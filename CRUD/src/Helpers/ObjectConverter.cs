/*
 * Turns objects into compact JSON and back with Newtonsoft.Json. Reading installs
 * IndicatorConverter, so any value whose declared type is exactly Indicator is built as a
 * UserIndicator. Writing does not install it, and it omits null properties and skips references
 * that would loop.
 */
using Newtonsoft.Json;
using System;
using CTSModel.Models.Indicators;

namespace CRUD.Helpers
{
    public static class ObjectConverter
    {
        public static T StringToType<T>(string value)
        {
            var settings = new JsonSerializerSettings();
            settings.Converters.Add(new IndicatorConverter());
            return JsonConvert.DeserializeObject<T>(value, settings);
        }

        public static string TypeToString<T>(T value)
        {
            return JsonConvert.SerializeObject(value, Formatting.None,
                  new JsonSerializerSettings()
                  {
                       NullValueHandling = NullValueHandling.Ignore,
                       ReferenceLoopHandling = ReferenceLoopHandling.Ignore
                  });
        }

        public class IndicatorConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType)
            {
                // Only an exact type match counts, so subclasses of Indicator and all other types
                // use default handling.
                return objectType == typeof(Indicator);
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                // The declared objectType and any existingValue are ignored, and the JSON is
                // always read as UserIndicator.
                return serializer.Deserialize(reader, typeof(UserIndicator));
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                serializer.Serialize(writer, value);
            }
        }
    }
}
