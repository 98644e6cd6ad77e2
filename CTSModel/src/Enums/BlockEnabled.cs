/*
 * Block on/off switch, written to JSON as "Disabled" or "Enabled".
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace CTSModel.Enums
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum BlockEnabled
    {
        Disabled = 0,
        Enabled = 1
    }
}
