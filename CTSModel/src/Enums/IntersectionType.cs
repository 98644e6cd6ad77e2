/*
 * Three intersection kinds, High, Low or Both, written to JSON as member names.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace CTSModel.Enums
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum IntersectionType
    {
        High = 0,
        Low = 1,
        Both = 2
    }
}
