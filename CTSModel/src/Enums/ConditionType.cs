/*
 * Comparison kinds a condition can use, serialized to JSON by name, with None as the zero default.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace CTSModel.Enums
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum ConditionType
    {
        None = 0,
        More = 1,
        Less = 2,
        Equal = 3,
        NotEqual = 4,
        MoreOrEqual = 5,
        LessOrEqual = 6
    }
}
