/*
 * Signal direction. None is 2 rather than the zero default, so an unset field reads Up.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace CTSModel.Enums
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum SignalDirection
    {
        Up = 0,
        Down = 1,
        None = 2
    }
}
