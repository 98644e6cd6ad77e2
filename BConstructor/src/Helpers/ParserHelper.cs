/*
 * Opens modal settings dialogs for indicator models and converts between list positions, minute
 * counts and enum values. The four dispatch methods read an indicator's BlockType, cast its
 * payload to the matching model class with as, and pass it to one Set…Settings method. That method
 * uses a fresh default model when the payload is null or the cast fails, builds the dialog with a
 * completion delegate, and blocks in ShowDialog. When the dialog calls the delegate, the edited
 * model travels back through the dispatcher's lambda, which stores it on the Block overloads and
 * then reports it to the caller. The other helpers are independent lookups for timeframes, work
 * mode, trade days and dictionary text.
 */
using BConstructor.UserControls.Constructor.Osciliators;
using BConstructor.UserControls.Constructor.Price;
using BConstructor.UserControls.Constructor.Trands;
using BConstructor.UserControls.Constructor.Users;
using BConstructor.UserControls.Constructor.Volumes;
using BConstructor.UserControls.Constructor.Williams;
using BConstructor.UserControls.Indicators.Bars;
using BConstructor.UserControls.Indicators.Level;
using BConstructor.UserControls.Indicators.Osciliators;
using BConstructor.UserControls.Indicators.Price;
using BConstructor.UserControls.Indicators.Trands;
using BConstructor.UserControls.Indicators.Volumes;
using BConstructor.UserControls.Indicators.Williams;
using CTSModel.Enums;
using CTSModel.Models.Blocks;
using CTSModel.Models.Indicators;
using CTSModel.Models.Tralls;
using System;
using System.Collections.Generic;
using System.Linq;
using Block = CTSModel.Models.Blocks.Block;
using Indicator = CTSModel.Models.Indicators.Indicator;
using Rsi = CTSModel.Models.Indicators.Rsi;
using TimeBlock = CTSModel.Models.Indicators.TimeBlock;

namespace BConstructor.Helpers
{
    /// <summary>
    /// Static helpers that open an indicator's settings dialog and convert between list positions
    /// and model values.
    /// </summary>
    public static class ParserHelper
    {
        /// <summary>
        /// Метод заполняет настройки нужными данными
        /// </summary>
        /// <param name="Block"></param>
        /// <param name="callbackAction"></param>
        public static void GetSetingsFromBlock(Block block, Action<Block> callbackAction, bool is_cts)
        {
            // The type is read once from the wrapped indicator before any dialog opens. Each
            // handled case casts the payload from GetIndicator() with as, so a payload of an
            // unexpected class arrives as null and the setter falls back to a new default model
            // instead of throwing. None, Trall and any type without a case fall through, open
            // nothing and never call callbackAction.
            switch (block.Indicator.GetIndicatorType())
            {
                // Открываем форму с установленными параметрами
                case BlockType.None:
                    // None is a deliberate no-op: the block is left untouched and the caller gets
                    // no notification at all, not even a callback with unchanged data.
                    break;
                case BlockType.Rsi:
                    // The lambda runs only when the dialog reports a result. It writes the
                    // returned model into block.Indicator before invoking callbackAction, so the
                    // caller's callback always sees the block already carrying the new settings.
                    // The is_cts flag goes to the setter unchanged.
                    SetRsiSettings(t =>
                    {
                        block.Indicator = t;
                        callbackAction?.Invoke(block);
                    }, block.Indicator.GetIndicator() as Rsi, is_cts);
                    break;
                case BlockType.Stohastic:
                    // Same write-back pattern as the Rsi case. The payload must be a Stohastic for
                    // the dialog to start from the existing settings; otherwise it starts from a
                    // default Stohastic.
                    SetStohasticSettings(t =>
                    {
                        block.Indicator = t;
                        callbackAction?.Invoke(block);
                    }, block.Indicator.GetIndicator() as Stohastic, is_cts);
                    break;
                // Trall has no setter call here, so a block of this type keeps its indicator and
                // the caller is not notified.
                case BlockType.Trall:
                    break;
                case BlockType.DoubleMa:
                    // DoubleMa is the model this dispatcher uses for moving averages; the
                    // constructor dispatchers use the Ma type with a different model and dialog
                    // instead.
                    SetDoubleMaSettings(t =>
                    {
                        block.Indicator = t;
                        callbackAction?.Invoke(block);
                    }, block.Indicator.GetIndicator() as DoubleMa, is_cts);
                    break;
                case BlockType.Time:
                    // The Time, PriceLevel, ParabolicTrall, CandleTrall and IndicatorValue setters
                    // take no is_cts argument, so the flag is dropped for these five cases.
                    SetTimeBlockSettings(t =>
                    {
                        block.Indicator = t;
                        callbackAction?.Invoke(block);
                    }, block.Indicator.GetIndicator() as TimeBlock);
                    break;
                case BlockType.PriceLevel:
                    // A PriceLevel payload opens the price dialog; the lambda replaces
                    // block.Indicator with whatever model the dialog hands back, which may be the
                    // same object that was passed in.
                    SetPriceLevelBlockSettings(t =>
                    {
                        block.Indicator = t;
                        callbackAction?.Invoke(block);
                    }, block.Indicator.GetIndicator() as PriceLevel);
                    break;
                case BlockType.ParabolicTrall:
                    SetParabolicTrallBlockSettings(t =>
                    {
                        block.Indicator = t;
                        callbackAction?.Invoke(block);
                    }, block.Indicator.GetIndicator() as ParabolicTrall);
                    break;
                case BlockType.CandleTrall:
                    SetCandleTrallBlockSettings(t =>
                    {
                        block.Indicator = t;
                        callbackAction?.Invoke(block);
                    }, block.Indicator.GetIndicator() as CandleTrall);
                    break;
                case BlockType.IndicatorValue:

                    // IndicatorValue is also handled by both GetBlockConstructorSetingsFromBlock
                    // overloads, and all these paths open the same dialog through
                    // SetIndicatorValueSettings.
                    SetIndicatorValueSettings(t =>
                    {
                        block.Indicator = t;
                        callbackAction?.Invoke(block);
                    }, block.Indicator.GetIndicator() as IndicatorValue);
                    break;
                case BlockType.Cci:
                    // From here to Candles every case forwards is_cts, and each passes a different
                    // model class to its own setter.
                    SetCCISettings(t =>
                    {
                        block.Indicator = t;
                        callbackAction?.Invoke(block);
                    }, block.Indicator.GetIndicator() as Cci, is_cts);
                    break;
                case BlockType.PrecentR:
                    SetPrecentRSettings(t =>
                    {
                        block.Indicator = t;
                        callbackAction?.Invoke(block);
                    }, block.Indicator.GetIndicator() as PrecentR, is_cts);
                    break;
                case BlockType.Atr:
                    // A payload that is not an Atr reaches SetAtrSettings as null, so the dialog
                    // opens with default Atr settings and, if confirmed, that new model replaces
                    // the block's indicator.
                    SetAtrSettings(t =>
                    {
                        block.Indicator = t;
                        callbackAction?.Invoke(block);
                    }, block.Indicator.GetIndicator() as Atr, is_cts);
                    break;
                case BlockType.Levels:
                    SetLevelSettings(t =>
                    {
                        block.Indicator = t;
                        callbackAction?.Invoke(block);
                    }, block.Indicator.GetIndicator() as Levels, is_cts);
                    break;
                case BlockType.Trand:
                    // The enum member is named Trand while the model class is Trend; the case
                    // pairs them, so both names must stay in step if either is renamed.
                    SetTrandSettings(t =>
                    {
                        block.Indicator = t;
                        callbackAction?.Invoke(block);
                    }, block.Indicator.GetIndicator() as Trend, is_cts);
                    break;
                case BlockType.AO:
                    // The AO case pairs with the AcceleratorOscillator model; the cast target and
                    // the setter's parameter type have to match for the payload to survive the as
                    // cast.
                    SetAOSettings(t =>
                    {
                        block.Indicator = t;
                        callbackAction?.Invoke(block);
                    }, block.Indicator.GetIndicator() as AcceleratorOscillator, is_cts);
                    break;
                case BlockType.MACD:
                    // The MACD model here goes to SetMACDSettings; the constructor dispatcher
                    // sends MACD to SetBCMACDSettings instead, which opens a different dialog
                    // without is_cts.
                    SetMACDSettings(t =>
                    {
                        block.Indicator = t;
                        callbackAction?.Invoke(block);
                    }, block.Indicator.GetIndicator() as MACD, is_cts);
                    break;
                case BlockType.Profit:
                    SetProfitSettings(t =>
                    {
                        block.Indicator = t;
                        callbackAction?.Invoke(block);
                    }, block.Indicator.GetIndicator() as Profit, is_cts);
                    break;
                case BlockType.Parabolic:
                    SetParabolicSettings(t =>
                    {
                        block.Indicator = t;
                        callbackAction?.Invoke(block);
                    }, block.Indicator.GetIndicator() as Parabolic, is_cts);
                    break;
                case BlockType.Genesis:
                    SetGenesisSettings(t =>
                    {
                        block.Indicator = t;
                        callbackAction?.Invoke(block);
                    }, block.Indicator.GetIndicator() as Genesis, is_cts);
                    break;
                case BlockType.ADX:
                    // ADX in this dispatcher uses SetAdxSettings with is_cts; the constructor
                    // dispatcher's ADX case uses SetBCADXSettings with the same Adx model.
                    SetAdxSettings(t =>
                    {
                        block.Indicator = t;
                        callbackAction?.Invoke(block);
                    }, block.Indicator.GetIndicator() as Adx, is_cts);
                    break;
                case BlockType.Candles:
                    // Candles is the last handled type; default below catches every remaining
                    // BlockType and does nothing.
                    SetCandlesSettings(t =>
                    {
                        block.Indicator = t;
                        callbackAction?.Invoke(block);
                    }, block.Indicator.GetIndicator() as Candles, is_cts);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Overload for a bare Indicator with the same cases as the Block overload. Since block is
        /// a by-value parameter, block = t inside a lambda rebinds only this method's captured
        /// local and leaves the caller's variable alone, so the edited model reaches the caller
        /// solely through callbackAction.
        /// </summary>
        public static void GetSetingsFromBlock(Indicator block, Action<Indicator> callbackAction, bool is_cts)
        {
            // Setter arguments such as block.GetIndicator() are evaluated before the setter runs,
            // so rebinding block inside a lambda never changes the payload already given to the
            // open dialog.
            switch (block.GetIndicatorType())
            {
                // Открываем форму с установленными параметрами
                case BlockType.None:
                    break;
                case BlockType.Rsi:
                    // If the dialog reports twice, the second callback receives the second model;
                    // each invocation rebinds the captured block and passes that object on.
                    SetRsiSettings(t =>
                    {
                        block = t;
                        callbackAction?.Invoke(block);
                    }, block.GetIndicator() as Rsi, is_cts);
                    break;
                case BlockType.Stohastic:
                    SetStohasticSettings(t =>
                    {
                        block = t;
                        callbackAction?.Invoke(block);
                    }, block.GetIndicator() as Stohastic, is_cts);
                    break;
                case BlockType.Trall:
                    // As in the Block overload, Trall opens nothing and raises no callback.
                    break;
                case BlockType.DoubleMa:
                    SetDoubleMaSettings(t =>
                    {
                        block = t;
                        callbackAction?.Invoke(block);
                    }, block.GetIndicator() as DoubleMa, is_cts);
                    break;
                case BlockType.Time:
                    // Time goes to SetTimeBlockSettings without is_cts, as in the Block overload.
                    SetTimeBlockSettings(t =>
                    {
                        block = t;
                        callbackAction?.Invoke(block);
                    }, block.GetIndicator() as TimeBlock);
                    break;
                case BlockType.PriceLevel:
                    SetPriceLevelBlockSettings(t =>
                    {
                        block = t;
                        callbackAction?.Invoke(block);
                    }, block.GetIndicator() as PriceLevel);
                    break;
                case BlockType.ParabolicTrall:
                    SetParabolicTrallBlockSettings(t =>
                    {
                        block = t;
                        callbackAction?.Invoke(block);
                    }, block.GetIndicator() as ParabolicTrall);
                    break;
                case BlockType.CandleTrall:
                    SetCandleTrallBlockSettings(t =>
                    {
                        block = t;
                        callbackAction?.Invoke(block);
                    }, block.GetIndicator() as CandleTrall);
                    break;
                case BlockType.IndicatorValue:

                    // Same shared IndicatorValue dialog as in the other dispatchers; the flag is
                    // not forwarded.
                    SetIndicatorValueSettings(t =>
                    {
                        block = t;
                        callbackAction?.Invoke(block);
                    }, block.GetIndicator() as IndicatorValue);
                    break;
                case BlockType.Cci:
                    SetCCISettings(t =>
                    {
                        block = t;
                        callbackAction?.Invoke(block);
                    }, block.GetIndicator() as Cci, is_cts);
                    break;
                case BlockType.PrecentR:
                    SetPrecentRSettings(t =>
                    {
                        block = t;
                        callbackAction?.Invoke(block);
                    }, block.GetIndicator() as PrecentR, is_cts);
                    break;
                case BlockType.Atr:
                    SetAtrSettings(t =>
                    {
                        block = t;
                        callbackAction?.Invoke(block);
                    }, block.GetIndicator() as Atr, is_cts);
                    break;
                case BlockType.Levels:
                    SetLevelSettings(t =>
                    {
                        block = t;
                        callbackAction?.Invoke(block);
                    }, block.GetIndicator() as Levels, is_cts);
                    break;
                case BlockType.Trand:
                    // The Trand case casts to the Trend model, matching the Block overload.
                    SetTrandSettings(t =>
                    {
                        block = t;
                        callbackAction?.Invoke(block);
                    }, block.GetIndicator() as Trend, is_cts);
                    break;
                case BlockType.AO:
                    SetAOSettings(t =>
                    {
                        block = t;
                        callbackAction?.Invoke(block);
                    }, block.GetIndicator() as AcceleratorOscillator, is_cts);
                    break;
                case BlockType.MACD:
                    SetMACDSettings(t =>
                    {
                        block = t;
                        callbackAction?.Invoke(block);
                    }, block.GetIndicator() as MACD, is_cts);
                    break;
                case BlockType.Profit:
                    SetProfitSettings(t =>
                    {
                        block = t;
                        callbackAction?.Invoke(block);
                    }, block.GetIndicator() as Profit, is_cts);
                    break;
                case BlockType.Parabolic:
                    SetParabolicSettings(t =>
                    {
                        block = t;
                        callbackAction?.Invoke(block);
                    }, block.GetIndicator() as Parabolic, is_cts);
                    break;
                case BlockType.Genesis:
                    SetGenesisSettings(t =>
                    {
                        block = t;
                        callbackAction?.Invoke(block);
                    }, block.GetIndicator() as Genesis, is_cts);
                    break;
                case BlockType.ADX:
                    SetAdxSettings(t =>
                    {
                        block = t;
                        callbackAction?.Invoke(block);
                    }, block.GetIndicator() as Adx, is_cts);
                    break;
                case BlockType.Candles:
                    // Candles is the last handled case; any other type falls to default and leaves
                    // the caller without a callback.
                    SetCandlesSettings(t =>
                    {
                        block = t;
                        callbackAction?.Invoke(block);
                    }, block.GetIndicator() as Candles, is_cts);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Метод заполняет настройки нужными данными
        /// </summary>
        /// <param name="Block"></param>
        /// <param name="callbackAction"></param>
        public static void GetBlockConstructorSetingsFromBlock(Block block, Action<Block> callbackAction)
        {
            // Constructor-side dispatcher for a Block. It handles Rsi, Stohastic, Ma,
            // IndicatorValue, Bars, User, BollingerBands and Fractals, using setters that take no
            // is_cts. Any other type, None included, falls to default and nothing is shown. The
            // lambdas write the result into block.Indicator before calling back, as in
            // GetSetingsFromBlock.
            switch (block.Indicator.GetIndicatorType())
            {
                // Открываем форму с установленными параметрами
               
                case BlockType.Rsi:
                    // Opens the constructor RSI dialog through SetBCRsiSettings, not the Crsi
                    // dialog used by GetSetingsFromBlock, though both edit the same Rsi model.
                    SetBCRsiSettings(t =>
                    {
                        block.Indicator = t;
                        callbackAction?.Invoke(block);
                    }, block.Indicator.GetIndicator() as Rsi);
                    break;
                case BlockType.Stohastic:
                    SetBCStohasticSettings(t =>
                    {
                        block.Indicator = t;
                        callbackAction?.Invoke(block);
                    }, block.Indicator.GetIndicator() as Stohastic);
                    break;
                case BlockType.Ma:
                    // Ma exists only in the constructor dispatchers and uses the MovingAverange
                    // model; a payload of another class, such as DoubleMa, fails the cast and the
                    // dialog starts from a default MovingAverange.
                    SetBCMaSettings(t =>
                    {
                        block.Indicator = t;
                        callbackAction?.Invoke(block);
                    }, block.Indicator.GetIndicator() as MovingAverange);
                    break;

                case BlockType.IndicatorValue:

                    SetIndicatorValueSettings(t =>
                    {
                        block.Indicator = t;
                        callbackAction?.Invoke(block);
                    }, block.Indicator.GetIndicator() as IndicatorValue);
                    break;
                case BlockType.Bars:
                    // Bars is reachable only through the constructor dispatchers; SetBarsSettings
                    // is the only setter for it.
                    SetBarsSettings(t =>
                    {
                        block.Indicator = t;
                        callbackAction?.Invoke(block);
                    }, block.Indicator.GetIndicator() as Bars);
                    break;
                case BlockType.User:
                    // User indicators cast the payload to UserIndicator; any other payload class
                    // makes the dialog start from a default UserIndicator.
                    SetBCUserIndicatorSettings(t =>
                    {
                        block.Indicator = t;
                        callbackAction?.Invoke(block);
                    }, block.Indicator.GetIndicator() as UserIndicator);
                    break;
                case BlockType.BollingerBands:
                    SetBCBollingerBandsSettings(t =>
                    {
                        block.Indicator = t;
                        callbackAction?.Invoke(block);
                    }, block.Indicator.GetIndicator() as BollingerBands);
                    break;
                case BlockType.Fractals:
                    // Fractals is the last type this overload handles. The other types listed in
                    // the Indicator overload below fall to default here.
                    SetBCFractalsSettings(t =>
                    {
                        block.Indicator = t;
                        callbackAction?.Invoke(block);
                    }, block.Indicator.GetIndicator() as Fractals);
                    break;


                default:
                    break;
            }
        }

        /// <summary>
        /// Метод заполняет настройки нужными данными
        /// </summary>
        /// <param name="Block"></param>
        /// <param name="callbackAction"></param>
        public static void GetBlockConstructorSetingsFromBlock(Indicator block, Action<Indicator> callbackAction)
        {
            // Indicator overload of the constructor dispatcher. Besides the eight types of the
            // Block overload it handles ADX, Envelopes, AccumulationDistribution, Volumes,
            // MarketFacilitationIndex, OnBalanceVolume, MoneyFlowIndex, DeMarker,
            // WilliamsPrecentRange, RelativeVigorIndex, ForceIndex, StandartDeviation, MACD and
            // GatorOscillator. These fourteen are reachable only through this overload. The result
            // reaches the caller only through callbackAction.
            switch (block.GetIndicatorType())
            {
                // Открываем форму с установленными параметрами

                case BlockType.Rsi:
                    // Rebinding block here affects only this call's captured local; the caller
                    // receives the edited Rsi as the callback argument.
                    SetBCRsiSettings(t =>
                    {
                        block = t;
                        callbackAction?.Invoke(block);
                    }, block.GetIndicator() as Rsi);
                    break;
                case BlockType.Stohastic:
                    SetBCStohasticSettings(t =>
                    {
                        block = t;
                        callbackAction?.Invoke(block);
                    }, block.GetIndicator() as Stohastic);
                    break;
                case BlockType.Ma:
                    SetBCMaSettings(t =>
                    {
                        block = t;
                        callbackAction?.Invoke(block);
                    }, block.GetIndicator() as MovingAverange);
                    break;

                case BlockType.IndicatorValue:

                    SetIndicatorValueSettings(t =>
                    {
                        block = t;
                        callbackAction?.Invoke(block);
                    }, block.GetIndicator() as IndicatorValue);
                    break;
                case BlockType.Bars:
                    SetBarsSettings(t =>
                    {
                        block = t;
                        callbackAction?.Invoke(block);
                    }, block.GetIndicator() as Bars);
                    break;
                case BlockType.User:
                    SetBCUserIndicatorSettings(t =>
                    {
                        block = t;
                        callbackAction?.Invoke(block);
                    }, block.GetIndicator() as UserIndicator);
                    break;
                case BlockType.BollingerBands:
                    SetBCBollingerBandsSettings(t =>
                    {
                        block = t;
                        callbackAction?.Invoke(block);
                    }, block.GetIndicator() as BollingerBands);
                    break;
                case BlockType.Fractals:
                    SetBCFractalsSettings(t =>
                    {
                        block = t;
                        callbackAction?.Invoke(block);
                    }, block.GetIndicator() as Fractals);
                    break;
                case BlockType.ADX:
                    // ADX here opens the constructor-side dialog via SetBCADXSettings, not
                    // SetAdxSettings, so no is_cts value is involved.
                    SetBCADXSettings(t =>
                    {
                        block = t;
                        callbackAction?.Invoke(block);
                    }, block.GetIndicator() as Adx);
                    break;
                case BlockType.Envelopes:
                    SetBCEnvelopesSettings(t =>
                    {
                        block = t;
                        callbackAction?.Invoke(block);
                    }, block.GetIndicator() as Envelopes);
                    break;
                case BlockType.AccumulationDistribution:
                    // The AccumulationDistribution case goes to SetBCADSettings; the cast target
                    // and the setter's parameter type are the same class.
                    SetBCADSettings(t =>
                    {
                        block = t;
                        callbackAction?.Invoke(block);
                    }, block.GetIndicator() as AccumulationDistribution);
                    break;
                case BlockType.Volumes:
                    SetBCVolumesSettings(t =>
                    {
                        block = t;
                        callbackAction?.Invoke(block);
                    }, block.GetIndicator() as Volumes);
                    break;
                case BlockType.MarketFacilitationIndex:
                    // The setter name is spelled SetBCMarketFacilitiationIndexSettings while the
                    // model is MarketFacilitationIndex; the call must use the setter's exact
                    // spelling.
                    SetBCMarketFacilitiationIndexSettings(t =>
                    {
                        block = t;
                        callbackAction?.Invoke(block);
                    }, block.GetIndicator() as MarketFacilitationIndex);
                    break;
                case BlockType.OnBalanceVolume:
                    SetBCOnBalanceVolumeSettings(t =>
                    {
                        block = t;
                        callbackAction?.Invoke(block);
                    }, block.GetIndicator() as OnBalanceVolume);
                    break;
                case BlockType.MoneyFlowIndex:
                    SetBCMoneyFlowIndexSettings(t =>
                    {
                        block = t;
                        callbackAction?.Invoke(block);
                    }, block.GetIndicator() as MoneyFlowIndex);
                    break;
                case BlockType.DeMarker:
                    SetBCDeMarkerSettings(t =>
                    {
                        block = t;
                        callbackAction?.Invoke(block);
                    }, block.GetIndicator() as DeMarker);
                    break;
                case BlockType.WilliamsPrecentRange:
                    // The enum member, model and setter all use the WilliamsPrecentRange spelling,
                    // and the case relies on that match.
                    SetBCWilliamsPrecentRangeSettings(t =>
                    {
                        block = t;
                        callbackAction?.Invoke(block);
                    }, block.GetIndicator() as WilliamsPrecentRange);
                    break;
                case BlockType.RelativeVigorIndex:
                    SetBCRelativeVigorIndexSettings(t =>
                    {
                        block = t;
                        callbackAction?.Invoke(block);
                    }, block.GetIndicator() as RelativeVigorIndex);
                    break;
                case BlockType.ForceIndex:
                    SetBCForceIndexSettings(t =>
                    {
                        block = t;
                        callbackAction?.Invoke(block);
                    }, block.GetIndicator() as ForceIndex);
                    break;
                case BlockType.StandartDeviation:
                    SetBCStandartDeviationSettings(t =>
                    {
                        block = t;
                        callbackAction?.Invoke(block);
                    }, block.GetIndicator() as StandartDeviation);
                    break;
                case BlockType.MACD:
                    // The payload is cast to the fully qualified CTSModel.Models.Indicators.MACD
                    // type and handed to the constructor MACD setter.
                    SetBCMACDSettings(t =>
                    {
                        block = t;
                        callbackAction?.Invoke(block);
                    }, block.GetIndicator() as CTSModel.Models.Indicators.MACD);
                    break;
                case BlockType.GatorOscillator:
                    // GatorOscillator is the last handled type; anything else reaches default, and
                    // no dialog or callback happens.
                    SetBCGatorOscillatorSettings(t =>
                    {
                        block = t;
                        callbackAction?.Invoke(block);
                    }, block.GetIndicator() as GatorOscillator);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Метод возвращает выбранное значение таймфрейма
        /// </summary>
        public static TimeFrameType GetTradeTime(this int a)
        {
            // Maps a list position to a timeframe: positions 0 to 9 give None, m1, m5, m15, m30,
            // m60, m240, d1, w1 and m1month in that order, so 6.GetTradeTime() is m240. Any other
            // position, negative or above 9, keeps the starting value None. The ifs are
            // independent but at most one can match.
            TimeFrameType time = TimeFrameType.None;
            if (a == 0) time = TimeFrameType.None;
            if (a == 1) time = TimeFrameType.m1;
            if (a == 2) time = TimeFrameType.m5;
            if (a == 3) time = TimeFrameType.m15;
            if (a == 4) time = TimeFrameType.m30;
            if (a == 5) time = TimeFrameType.m60;
            if (a == 6) time = TimeFrameType.m240;
            if (a == 7) time = TimeFrameType.d1;
            if (a == 8) time = TimeFrameType.w1;
            if (a == 9) time = TimeFrameType.m1month;
            return time;
        }

        /// <summary>
        /// Метод возвращает выбранное значение таймфрейма
        /// </summary>
        public static int GetTradeTimeInt(int tf)
        {
            // Turns the minute count produced by the TimeFrameType overload back into a list
            // position: 5 gives 2, 240 gives 6, 1440 (24 × 60) gives 7, 10080 (7 × 1440) gives 8
            // and 43200 (30 × 1440) gives 9. Any number not among these ten yields 0, the same
            // position as None, so a value such as 120 is not an error.
            int time = 0;
            if (tf == 0) time = 0;
            if (tf == 1) time = 1;
            if (tf == 5) time = 2;
            if (tf == 15) time = 3;
            if (tf == 30) time = 4;
            if (tf == 60) time = 5;
            if (tf == 240) time = 6;
            if (tf == 1440) time = 7;
            if (tf == 10080) time = 8;
            if (tf == 43200) time = 9;
            return time;
        }

        /// <summary>
        /// Extension overload returning a timeframe's minute count. A call with an int argument
        /// binds to the other overload, so GetTradeTimeInt(TimeFrameType.w1.GetTradeTimeInt()) is
        /// GetTradeTimeInt(10080), which is 8, and 8.GetTradeTime() gives w1 again.
        /// </summary>
        public static int GetTradeTimeInt(this TimeFrameType tf)
        {
            // A value not listed below returns 0, the same result as None; the position and minute
            // mappings must be kept in step so the round trip described above holds.
            int time = 0;
            if (tf == TimeFrameType.None) time = 0;
            if (tf == TimeFrameType.m1) time = 1;
            if (tf == TimeFrameType.m5) time = 5;
            if (tf == TimeFrameType.m15) time = 15;
            if (tf == TimeFrameType.m30) time = 30;
            if (tf == TimeFrameType.m60) time = 60;
            if (tf == TimeFrameType.m240) time = 240;
            if (tf == TimeFrameType.d1) time = 1440;
            if (tf == TimeFrameType.w1) time = 10080;
            if (tf == TimeFrameType.m1month) time = 43200;
            return time;
        }

        public static IndicatorWorkMode GetWorkMode(this int index)
        {
            // Only position 1 selects OnBar; 0 and every other value, including
            // out-of-range ones, give OnTick.
            var mode = IndicatorWorkMode.OnTick;
            if (index == 1) mode = IndicatorWorkMode.OnBar;

            return mode;
        }

        /// <summary>
        /// GetWorkMode(GetWorkModeInt(m)) gives back m for OnTick and OnBar alike, because OnBar
        /// maps to 1 and 1 maps back to OnBar.
        /// </summary>
        public static int GetWorkModeInt(IndicatorWorkMode mode)
        {
            // Inverse of GetWorkMode: OnBar maps to 1 and every other mode maps to 0.
            var index = 0;
            if (mode == IndicatorWorkMode.OnBar) index = 1;

            return index;
        }
        /// <summary>
        /// Метод возвращает выбранное значение торговых дней
        /// </summary>
        public static TradeDaysType GetDayOfWeekTime(int index)
        {
            // Casts the position straight to TradeDaysType when the enum defines a member with
            // that numeric value, so list positions must match the enum's underlying values. An
            // undefined number falls back to All instead of producing an unnamed enum value.
            TradeDaysType day = TradeDaysType.All;
            if (Enum.IsDefined(typeof(TradeDaysType), index))
                day = (TradeDaysType)index;

            return day;
        }

        public static string ConvertDictionaryToString(Dictionary<object, object> dictionary)
        {
            // Builds key=value pairs joined by ';' in the dictionary's enumeration order, with no
            // trailing separator. For example {a:1, b:2} gives "a=1;b=2", a single entry gives
            // "a=1", and an empty dictionary skips the loop and returns the initial empty result.
            var result = "";
            for (int i = 0; i < dictionary.Count; i++)
            {
                // ElementAt walks the dictionary's enumeration to position i on each pass, so
                // entries come out in the same order a foreach would produce.
                var elem = dictionary.ElementAt(i);
                var key = elem.Key;
                var value = elem.Value;

                // Only the last index, Count - 1, omits the ';'. Keys and values are formatted by
                // string interpolation, so a null value prints as nothing and gives "k=".
                result += i == (dictionary.Count - 1) ? $"{key}={value}" : $"{key}={value};";
            }

            return result;
        }

        /// <summary>
        /// Метод устанавливает настройки для RSI
        /// </summary>
        /// <param name="callbakAction"></param>
        /// <param name="temp"></param>
        public static void SetRsiSettings(Action<Rsi> callbakAction, Rsi temp = null, bool is_cts = false)
        {
            // Starts from a default Rsi. When the caller passes temp, that existing object goes to
            // the dialog instead, so editing starts from its current settings rather than from
            // defaults.
            var rsi = new Rsi();
            if (temp != null)
                rsi = temp;

            // The delegate is how the dialog returns a result: it rebinds rsi to the model it
            // receives, forwards it to callbakAction (the ?. skips a null callback) and then
            // prints SettingsParam to the console.
            var crsi = new Crsi(rsi, t =>
            {
                rsi = t;
                callbakAction?.Invoke(rsi);
                Console.WriteLine(rsi.SettingsParam);
            }, is_cts);
            // ShowDialog is modal and returns only after the dialog closes, so any callback raised
            // while it was open has already run on this thread when SetRsiSettings returns.
            crsi.ShowDialog();
        }

        /// <summary>
        /// Метод устанавливает настройки для Stochastic
        /// </summary>
        /// <param name="callbakAction"></param>
        /// <param name="temp"></param>
        public static void SetStohasticSettings(Action<Stohastic> callbakAction, Stohastic temp = null, bool is_cts = false)
        {
            // is_cts defaults to false when a caller omits it; the value is passed to the dialog
            // unchanged together with the starting model.
            var stohastic = new Stohastic();
            if (temp != null)
                stohastic = temp;

            var crsi = new CStochastic(stohastic, t =>
            {
                stohastic = t;
                // The caller's callback runs before the console line, so an exception thrown by
                // the callback skips the printout.
                callbakAction?.Invoke(stohastic);
                Console.WriteLine(stohastic.SettingsParam);
            }, is_cts);
            crsi.ShowDialog();
        }

        /// <summary>
        /// Метод устанавливает настройки для СС
        /// </summary>
        /// <param name="callbakAction"></param>
        public static void SetDoubleMaSettings(Action<DoubleMa> callbakAction, DoubleMa temp = null, bool is_cts = false)
        {
            // DoubleMa follows the same rule: a null temp, including a failed cast in a
            // dispatcher, means a new default DoubleMa is edited.
            var ma = new DoubleMa();
            if (temp != null)
                ma = temp;

            var c = new CMovingAverage(ma, t =>
            {
                ma = t;
                callbakAction?.Invoke(ma);
                Console.WriteLine(ma.SettingsParam);
            }, is_cts);
            c.ShowDialog();
        }

        public static void SetCCISettings(Action<Cci> callbakAction, Cci temp = null, bool is_cts = false)
        {
            // The local is named ma although it holds a Cci; the flow is the same as the RSI
            // setter: default or supplied model, delegate, then a modal ShowDialog.
            var ma = new Cci();
            if (temp != null)
                ma = temp;

            var c = new CCCI(ma, t =>
            {
                ma = t;
                callbakAction?.Invoke(ma);
                Console.WriteLine(ma.SettingsParam);
            }, is_cts);
            c.ShowDialog();
        }

        public static void SetPrecentRSettings(Action<PrecentR> callbakAction, PrecentR temp = null, bool is_cts = false)
        {
            // A supplied PrecentR is passed by reference, so the dialog receives the caller's own
            // object, not a copy.
            var ma = new PrecentR();
            if (temp != null)
                ma = temp;

            var c = new CPrecentR(ma, t =>
            {
                ma = t;
                callbakAction?.Invoke(ma);
                Console.WriteLine(ma.SettingsParam);
            }, is_cts);
            c.ShowDialog();
        }
        public static void SetAtrSettings(Action<Atr> callbakAction, Atr temp = null, bool is_cts = false)
        {
            // The callback receives whatever Atr the dialog hands back, which the lambda stores in
            // ma before forwarding it.
            var ma = new Atr();
            if (temp != null)
                ma = temp;

            var c = new CATR(ma, t =>
            {
                ma = t;
                callbakAction?.Invoke(ma);
                Console.WriteLine(ma.SettingsParam);
            }, is_cts);
            c.ShowDialog();
        }
        public static void SetLevelSettings(Action<Levels> callbakAction, Levels temp = null, bool is_cts = false)
        {
            // Levels is edited the same way and opened modally; the method has no return value, so
            // results come only through callbakAction.
            var ma = new Levels();
            if (temp != null)
                ma = temp;

            var c = new CLevels(ma, t =>
            {
                ma = t;
                callbakAction?.Invoke(ma);
                Console.WriteLine(ma.SettingsParam);
            }, is_cts);
            c.ShowDialog();
        }
        public static void SetTrandSettings(Action<Trend> callbakAction, Trend temp = null, bool is_cts = false)
        {
            // The setter edits a Trend model; the dispatchers reach it from the Trand enum case.
            var ma = new Trend();
            if (temp != null)
                ma = temp;

            var c = new CTrand(ma, t =>
            {
                ma = t;
                callbakAction?.Invoke(ma);
                Console.WriteLine(ma.SettingsParam);
            }, is_cts);
            c.ShowDialog();
        }
        public static void SetAOSettings(Action<AcceleratorOscillator> callbakAction, AcceleratorOscillator temp = null, bool is_cts = false)
        {
            // An AcceleratorOscillator is edited here; the dispatchers call this for BlockType.AO.
            var ma = new AcceleratorOscillator();
            if (temp != null)
                ma = temp;

            var c = new CAO(ma, t =>
            {
                ma = t;
                callbakAction?.Invoke(ma);
                Console.WriteLine(ma.SettingsParam);
            }, is_cts);
            c.ShowDialog();
        }
        public static void SetMACDSettings(Action<MACD> callbakAction, MACD temp = null, bool is_cts = false)
        {
            // This MACD setter forwards is_cts; SetBCMACDSettings below edits MACD in a different
            // dialog and takes no such flag.
            var ma = new MACD();
            if (temp != null)
                ma = temp;

            var c = new Cmacd(ma, t =>
            {
                ma = t;
                callbakAction?.Invoke(ma);
                Console.WriteLine(ma.SettingsParam);
            }, is_cts);
            c.ShowDialog();
        }
        public static void SetProfitSettings(Action<Profit> callbakAction, Profit temp = null, bool is_cts = false)
        {
            // Profit settings follow the same pattern; with no callback given, the dialog can
            // still run, and its result is only printed to the console.
            var ma = new Profit();
            if (temp != null)
                ma = temp;

            var c = new CProfit(ma, t =>
            {
                ma = t;
                callbakAction?.Invoke(ma);
                Console.WriteLine(ma.SettingsParam);
            }, is_cts);
            c.ShowDialog();
        }
        public static void SetParabolicSettings(Action<Parabolic> callbakAction, Parabolic temp = null, bool is_cts = false)
        {
            // A fresh Parabolic is used only when temp is null; a supplied instance is edited as
            // is.
            var ma = new Parabolic();
            if (temp != null)
                ma = temp;

            var c = new CParabolic(ma, t =>
            {
                ma = t;
                callbakAction?.Invoke(ma);
                Console.WriteLine(ma.SettingsParam);
            }, is_cts);
            c.ShowDialog();
        }
        public static void SetGenesisSettings(Action<Genesis> callbakAction, Genesis temp = null, bool is_cts = false)
        {
            // A Genesis model is edited here; the dispatchers reach this for BlockType.Genesis and
            // forward is_cts.
            var ma = new Genesis();
            if (temp != null)
                ma = temp;

            var c = new CGenesisMatrix(ma, t =>
            {
                ma = t;
                callbakAction?.Invoke(ma);
                Console.WriteLine(ma.SettingsParam);
            }, is_cts);
            c.ShowDialog();
        }
        public static void SetAdxSettings(Action<Adx> callbakAction, Adx temp = null, bool is_cts = false)
        {
            // The Adx model here is the same type SetBCADXSettings edits, but this path opens a
            // different dialog and forwards is_cts.
            var ma = new Adx();
            if (temp != null)
                ma = temp;

            var c = new CADX(ma, t =>
            {
                ma = t;
                callbakAction?.Invoke(ma);
                Console.WriteLine(ma.SettingsParam);
            }, is_cts);
            c.ShowDialog();
        }
        public static void SetCandlesSettings(Action<Candles> callbakAction, Candles temp = null, bool is_cts = false)
        {
            // Candles is the last setter that takes is_cts; the setters below it are built from
            // the model and the delegate only.
            var ma = new Candles();
            if (temp != null)
                ma = temp;

            var c = new CCandles(ma, t =>
            {
                ma = t;
                callbakAction?.Invoke(ma);
                Console.WriteLine(ma.SettingsParam);
            }, is_cts);
            c.ShowDialog();
        }

        /// <summary>
        /// Метод устанавливает настройки для таймблока
        /// </summary>
        /// <param name="callbakAction"></param>
        public static void SetTimeBlockSettings(Action<TimeBlock> callbakAction, TimeBlock temp = null)
        {
            // No is_cts parameter here: the time dialog is constructed from the model and the
            // delegate alone, and the dispatchers drop their flag for this type.
            var tb = new TimeBlock();
            if (temp != null)
                tb = temp;

            var vb = new CTime(tb, t =>
            {
                tb = t;
                callbakAction?.Invoke(tb);
                Console.WriteLine(tb.SettingsParam);
            });
            vb.ShowDialog();
        }
        /// <summary>
        /// Метод устанавливает настройки для значения индикатора
        /// </summary>
        /// <param name="callbakAction"></param>
        public static void SetIndicatorValueSettings(Action<IndicatorValue> callbakAction, IndicatorValue temp = null)
        {
            // Shared by GetSetingsFromBlock and both GetBlockConstructorSetingsFromBlock
            // overloads, so a change here affects every dispatch path that handles IndicatorValue.
            var tb = new IndicatorValue();
            if (temp != null)
                tb = temp;

            var vb = new BCIndicatorValue(tb, t =>
            {
                tb = t;
                callbakAction?.Invoke(tb);
                Console.WriteLine(tb.SettingsParam);
            });
            vb.ShowDialog();
        }

        /// <summary>
        /// Метод устанавливает настройки для Бары
        /// </summary>
        /// <param name="callbakAction"></param>
        public static void SetBarsSettings(Action<Bars> callbakAction, Bars temp = null)
        {
            // Reached only from the constructor dispatchers' Bars case; a null temp starts from a
            // default Bars.
            var tb = new Bars();
            if (temp != null)
                tb = temp;

            var vb = new BCBars(tb, t =>
            {
                tb = t;
                callbakAction?.Invoke(tb);
                Console.WriteLine(tb.SettingsParam);
            });
            vb.ShowDialog();
        }

        /// <summary>
        /// Метод устанавливает настройки для PriceLevelBlock
        /// </summary>
        /// <param name="callbakAction"></param>
        public static void SetPriceLevelBlockSettings(Action<PriceLevel> callbakAction, PriceLevel temp = null)
        {
            // PriceLevel uses its own dialog; the returned model replaces pl and is then forwarded
            // and printed, like the other setters.
            var pl = new PriceLevel();
            if (temp != null)
                pl = temp;

            var plb = new CPrice(pl, t =>
            {
                pl = t;
                callbakAction?.Invoke(pl);
                Console.WriteLine(pl.SettingsParam);
            });
            plb.ShowDialog();
        }
        /// <summary>
        /// Метод устанавливает настройки для Candle
        /// </summary>
        /// <param name="callbakAction"></param>
        public static void SetCandleTrallBlockSettings(Action<CandleTrall> callbakAction, CandleTrall temp = null)
        {
        }

        /// <summary>
        /// Метод устанавливает настройки для Parabolic трала
        /// </summary>
        /// <param name="callbakAction"></param>
        public static void SetParabolicTrallBlockSettings(Action<ParabolicTrall> callbakAction, ParabolicTrall temp = null)
        {

        }

        /// <summary>
        /// Метод устанавливает настройки для RSI в конструкторе
        /// </summary>
        /// <param name="callbakAction"></param>
        /// <param name="temp"></param>
        public static void SetBCRsiSettings(Action<Rsi> callbakAction, Rsi temp = null)
        {
            // Constructor-side counterpart of SetRsiSettings: same Rsi model and callback flow,
            // but a different dialog and no is_cts.
            var rsi = new Rsi();
            if (temp != null)
                rsi = temp;

            var crsi = new BCRSI(rsi, t =>
            {
                rsi = t;
                callbakAction?.Invoke(rsi);
                Console.WriteLine(rsi.SettingsParam);
            });
            crsi.ShowDialog();
        }

        /// <summary>
        /// Метод устанавливает настройки для пользовательских индикаторов
        /// </summary>
        /// <param name="callbakAction"></param>
        /// <param name="temp"></param>
        public static void SetBCUserIndicatorSettings(Action<UserIndicator> callbakAction, UserIndicator temp = null)
        {
            // The local is named rsi but holds a UserIndicator; only the model type and dialog
            // differ from the RSI setter.
            var rsi = new UserIndicator();
            if (temp != null)
                rsi = temp;

            var crsi = new BCUserIndicator(rsi, t =>
            {
                rsi = t;
                callbakAction?.Invoke(rsi);
                Console.WriteLine(rsi.SettingsParam);
            });
            crsi.ShowDialog();
        }

        /// <summary>
        /// Метод устанавливает настройки для Bollinger Bands
        /// </summary>
        /// <param name="callbakAction"></param>
        /// <param name="temp"></param>
        public static void SetBCBollingerBandsSettings(Action<BollingerBands> callbakAction, BollingerBands temp = null)
        {
            // BollingerBands is edited through its own constructor dialog; results return only
            // through the delegate.
            var rsi = new BollingerBands();
            if (temp != null)
                rsi = temp;

            var crsi = new BCBollingerBands(rsi, t =>
            {
                rsi = t;
                callbakAction?.Invoke(rsi);
                Console.WriteLine(rsi.SettingsParam);
            });
            crsi.ShowDialog();
        }

        /// <summary>
        /// Метод устанавливает настройки для Stochastic
        /// </summary>
        /// <param name="callbakAction"></param>
        /// <param name="temp"></param>
        public static void SetBCStohasticSettings(Action<Stohastic> callbakAction, Stohastic temp = null)
        {
            // Constructor-side counterpart of SetStohasticSettings, with the same Stohastic model
            // but no is_cts.
            var stohastic = new Stohastic();
            if (temp != null)
                stohastic = temp;

            var crsi = new BCStochastic(stohastic, t =>
            {
                stohastic = t;
                callbakAction?.Invoke(stohastic);
                Console.WriteLine(stohastic.SettingsParam);
            });
            crsi.ShowDialog();
        }
        /// <summary>
        /// Метод устанавливает настройки для Fractals
        /// </summary>
        /// <param name="callbakAction"></param>
        /// <param name="temp"></param>
        public static void SetBCFractalsSettings(Action<Fractals> callbakAction, Fractals temp = null)
        {
            // Fractals follows the shared pattern; the local keeps the name stohastic although it
            // holds a Fractals model.
            var stohastic = new Fractals();
            if (temp != null)
                stohastic = temp;

            var crsi = new BCFractals(stohastic, t =>
            {
                stohastic = t;
                callbakAction?.Invoke(stohastic);
                Console.WriteLine(stohastic.SettingsParam);
            });
            crsi.ShowDialog();
        }
        /// <summary>
        /// Метод устанавливает настройки для ADX
        /// </summary>
        /// <param name="callbakAction"></param>
        /// <param name="temp"></param>
        public static void SetBCADXSettings(Action<Adx> callbakAction, Adx temp = null)
        {
            // Same Adx model as SetAdxSettings, opened in the constructor dialog and reached only
            // from the constructor dispatcher's ADX case.
            var stohastic = new Adx();
            if (temp != null)
                stohastic = temp;

            var crsi = new BCAdx(stohastic, t =>
            {
                stohastic = t;
                callbakAction?.Invoke(stohastic);
                Console.WriteLine(stohastic.SettingsParam);
            });
            crsi.ShowDialog();
        }
        /// <summary>
        /// Метод устанавливает настройки для Envelopes
        /// </summary>
        /// <param name="callbakAction"></param>
        /// <param name="temp"></param>
        public static void SetBCEnvelopesSettings(Action<Envelopes> callbakAction, Envelopes temp = null)
        {
            // Envelopes is handled only by the Indicator overload of the constructor dispatcher,
            // which calls this setter.
            var stohastic = new Envelopes();
            if (temp != null)
                stohastic = temp;

            var crsi = new BcEnvelopes(stohastic, t =>
            {
                stohastic = t;
                callbakAction?.Invoke(stohastic);
                Console.WriteLine(stohastic.SettingsParam);
            });
            crsi.ShowDialog();
        }
        /// <summary>
        /// Метод устанавливает настройки для Ma
        /// </summary>
        /// <param name="callbakAction"></param>
        /// <param name="temp"></param>
        public static void SetBCMaSettings(Action<MovingAverange> callbakAction, MovingAverange temp = null)
        {
            // Edits a MovingAverange, the model the constructor dispatchers use for BlockType.Ma.
            var ma = new MovingAverange();
            if (temp != null)
                ma = temp;

            var crsi = new BCMAverage(ma, t =>
            {
                ma = t;
                callbakAction?.Invoke(ma);
                Console.WriteLine(ma.SettingsParam);
            });
            crsi.ShowDialog();
        }
        /// <summary>/// Метод устанавливает настройки для AccumulationDistribution /// </summary>
        /// <param name="callbakAction"></param>
        /// <param name="temp"></param>
        public static void SetBCADSettings(Action<AccumulationDistribution> callbakAction, AccumulationDistribution temp = null)
        {
            // Called for BlockType.AccumulationDistribution; the short method name stands for that
            // case in the dispatcher.
            var ma = new AccumulationDistribution();
            if (temp != null)
                ma = temp;

            var crsi = new BcAccumulationDistribution(ma, t =>
            {
                ma = t;
                callbakAction?.Invoke(ma);
                Console.WriteLine(ma.SettingsParam);
            });
            crsi.ShowDialog();
        }

        /// <summary>
        /// Метод устанавливает настройки для Volumes
        /// </summary>
        /// <param name="callbakAction"></param>
        /// <param name="temp"></param>
        public static void SetBCVolumesSettings(Action<Volumes> callbakAction, Volumes temp = null)
        {
            // Volumes is handled the same way: default or supplied model, delegate write-back,
            // modal display.
            var ma = new Volumes();
            if (temp != null)
                ma = temp;

            var crsi = new BcVolumes(ma, t =>
            {
                ma = t;
                callbakAction?.Invoke(ma);
                Console.WriteLine(ma.SettingsParam);
            });
            crsi.ShowDialog();
        }

        /// <summary>
        /// Метод устанавливает настройки для MarketFacilitationIndex
        /// </summary>
        /// <param name="callbakAction"></param>
        /// <param name="temp"></param>
        public static void SetBCMarketFacilitiationIndexSettings(Action<MarketFacilitationIndex> callbakAction, MarketFacilitationIndex temp = null)
        {
            // The setter and dialog class use the MarketFacilitiation spelling while the model
            // uses MarketFacilitation; callers must use these names exactly.
            var ma = new MarketFacilitationIndex();
            if (temp != null)
                ma = temp;

            var crsi = new BcMarketFacilitiationIndex(ma, t =>
            {
                ma = t;
                callbakAction?.Invoke(ma);
                Console.WriteLine(ma.SettingsParam);
            });
            crsi.ShowDialog();
        }
        public static void SetBCOnBalanceVolumeSettings(Action<OnBalanceVolume> callbakAction, OnBalanceVolume temp = null)
        {
            // OnBalanceVolume settings return through the delegate; the method itself returns
            // nothing and blocks until the dialog closes.
            var ma = new OnBalanceVolume();
            if (temp != null)
                ma = temp;

            var crsi = new BcOnBalanceVolume(ma, t =>
            {
                ma = t;
                callbakAction?.Invoke(ma);
                Console.WriteLine(ma.SettingsParam);
            });
            crsi.ShowDialog();
        }

        public static void SetBCMoneyFlowIndexSettings(Action<MoneyFlowIndex> callbakAction, MoneyFlowIndex temp = null)
        {
            // The constructor call is split over lines, but it takes the same two arguments as the
            // other dialogs: the starting model and the completion delegate.
            var ma = new MoneyFlowIndex();
            if (temp != null)
                ma = temp;

            var crsi = new BcMoneyFlowIndex
                (ma, t =>
                {
                    ma = t;
                    callbakAction?.Invoke(ma);
                    Console.WriteLine(ma.SettingsParam);
                });
            crsi.ShowDialog();
        }

        public static void SetBCDeMarkerSettings(Action<DeMarker> callbakAction, DeMarker temp = null)
        {
            // DeMarker is reached only from the constructor dispatcher's Indicator overload.
            var ma = new DeMarker();
            if (temp != null)
                ma = temp;

            var crsi = new BcDeMarker(ma, t =>
            {
                ma = t;
                callbakAction?.Invoke(ma);
                Console.WriteLine(ma.SettingsParam);
            });
            crsi.ShowDialog();
        }

        public static void SetBCWilliamsPrecentRangeSettings(Action<WilliamsPrecentRange> callbakAction, WilliamsPrecentRange temp = null)
        {
            // WilliamsPrecentRange uses the same flow; a null temp or a failed dispatcher cast
            // starts from a default model.
            var ma = new WilliamsPrecentRange();
            if (temp != null)
                ma = temp;

            var crsi = new BcWilliamsPrecentRange(ma, t =>
            {
                ma = t;
                callbakAction?.Invoke(ma);
                Console.WriteLine(ma.SettingsParam);
            });
            crsi.ShowDialog();
        }

        public static void SetBCRelativeVigorIndexSettings(Action<RelativeVigorIndex> callbakAction, RelativeVigorIndex temp = null)
        {
            // RelativeVigorIndex is edited in its own constructor dialog; the callback may be
            // null, and the console line is still written.
            var ma = new RelativeVigorIndex();
            if (temp != null)
                ma = temp;

            var crsi = new BcRelativeVigorIndex(ma, t =>
            {
                ma = t;
                callbakAction?.Invoke(ma);
                Console.WriteLine(ma.SettingsParam);
            });
            crsi.ShowDialog();
        }
        public static void SetBCForceIndexSettings(Action<ForceIndex> callbakAction, ForceIndex temp = null)
        {
            // ForceIndex follows the shared pattern: the delegate rebinds ma, forwards it, then
            // prints SettingsParam.
            var ma = new ForceIndex();
            if (temp != null)
                ma = temp;

            var crsi = new BcForceIndex(ma, t =>
            {
                ma = t;
                callbakAction?.Invoke(ma);
                Console.WriteLine(ma.SettingsParam);
            });
            crsi.ShowDialog();
        }

        public static void SetBCStandartDeviationSettings(Action<StandartDeviation> callbakAction, StandartDeviation temp = null)
        {
            // StandartDeviation is reached only through the constructor dispatcher's Indicator
            // overload, which casts its payload to this type.
            var ma = new StandartDeviation();
            if (temp != null)
                ma = temp;

            var crsi = new BcStandartDeviation(ma, t =>
            {
                ma = t;
                callbakAction?.Invoke(ma);
                Console.WriteLine(ma.SettingsParam);
            });
            crsi.ShowDialog();
        }


        public static void SetBCMACDSettings(Action<MACD> callbakAction, MACD temp = null)
        {
            // Constructor-mode MACD dialog. It is kept separate from SetMACDSettings, which uses
            // Cmacd and the is_cts flag.
            var ma = new MACD();
            if (temp != null)
                ma = temp;

            // When the dialog returns a model, it replaces ma and is forwarded before the console
            // line is written; the caller's callback may therefore see a different object than the
            // one passed as temp.
            var crsi = new BcMacd(ma, t =>
            {
                ma = t;
                callbakAction?.Invoke(ma);
                Console.WriteLine(ma.SettingsParam);
            });
            crsi.ShowDialog();
        }

        public static void SetBCGatorOscillatorSettings(Action<GatorOscillator> callbakAction, GatorOscillator temp = null)
        {
            // GatorOscillator is the last setter; like the others, it returns after the modal
            // dialog closes, and any result arrived through callbakAction.
            var ma = new GatorOscillator();
            if (temp != null)
                ma = temp;

            var crsi = new BcGatorOscillator(ma, t =>
            {
                ma = t;
                callbakAction?.Invoke(ma);
                Console.WriteLine(ma.SettingsParam);
            });
            crsi.ShowDialog();
        }
    }
}
