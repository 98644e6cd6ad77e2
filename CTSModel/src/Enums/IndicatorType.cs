/*
 * Indicator categories Trend, Oscilators, Volume, BillWilliams and User, serialized to JSON by
 * member name.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace CTSModel.Enums
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum IndicatorType
    {
        Trend = 0,      //Тренд
        Oscilators = 1, //Осцллятор
        Volume = 2,     //Обьем
        BillWilliams = 3,
        User = 4
    }
}
