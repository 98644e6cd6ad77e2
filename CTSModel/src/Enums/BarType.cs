/*
 * Three bar kinds, written to JSON as member names, with Flat as the zero default.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace CTSModel.Enums
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum BarType
    {
        Flat = 0,

        Bull = 1,

        Bear = 2
    }
}
