/*
 * Names a block's kind. BlockHelper.GetIndicatorType derives it from an indicator's Name string,
 * and GetIndicator switches on it to build the matching subclass. JSON stores member names, so a
 * renamed member no longer reads older data, while renumbering leaves stored text unaffected. None
 * comes back only for a null indicator. Ichimoku and EnterTime have a Name mapping but no
 * GetIndicator case.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace CTSModel.Enums
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum BlockType
    {
        None = 0,
        Ichimoku = 1,
        Rsi = 2,
        Stohastic = 3,
        Time = 4,
        Bars = 5,
        EnterTime = 6,
        Ma = 7,
        DoubleMa = 8,
        PriceLevel = 9,
        ParabolicTrall = 10,
        CandleTrall = 11,
        IndicatorValue = 12,
        Point = 13,
        User = 14,
        EmptyValue = 15,
        BollingerBands = 16,
        Fractals = 17,
        ADX = 18,
        Envelopes = 19,
        StandartDeviation = 20,
        DeMarker = 21,
        ForceIndex = 22,
        MACD = 23,
        RelativeVigorIndex = 24,
        WilliamsPrecentRange = 25,
        AccumulationDistribution = 26,
        MoneyFlowIndex = 27,
        OnBalanceVolume = 28,
        Volumes = 29,
        GatorOscillator = 30,
        MarketFacilitationIndex = 31,
        Cci = 32,
        PrecentR = 33,
        Atr = 34,
        Trand = 35,
        AO = 36,
        Parabolic = 37,
        Genesis = 38,
        Candles = 39,
        ExitParams = 40,
        Levels = 41,
        Profit = 42,
        OpenOrder = 43,
        /// <summary>
        /// A trailing stop; no Name maps to it.
        /// </summary>
        Trall = 44,
    }
}
