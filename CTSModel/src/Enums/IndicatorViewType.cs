using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace CTSModel.Enums
{
    /// <summary>
    /// Serialized by name; renaming members breaks stored settings.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum IndicatorViewType
    {
        Windowed = 0,       //В окне с настройками
        OnGraphic = 1       //в окне с графиком
    }
}
