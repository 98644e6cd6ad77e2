/*
 * Link between items, Or or And, with None as zero; JSON stores names.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace CTSModel.Enums
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum RelationType
    {
        None = 0,
        Or = 1,
        And = 2
    }
}
