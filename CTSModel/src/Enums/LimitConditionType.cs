using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace CTSModel.Enums
{
    /// <summary>
    /// Serialized by name; choose between a combined score and a single indicator's score.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum LimitConditionType
    {
        OnSummarySignal = 0,        //По достижению суммарного счета всех активных индикаторов
        OnOneSignal = 1             //По достижению счета одного индикатора
    }
}
