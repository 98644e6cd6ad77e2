/*
 * Rebuilds a generic Indicator as the concrete subclass its Name calls for. GetIndicatorType turns
 * the Name string into a BlockType by exact, case-sensitive match. It sends a null indicator to
 * None and an unknown or null Name to User. GetIndicator switches on that result, creates a new
 * object of the matching type and sets Name, UserName, ScreenName, SettingsParam, TimeFrame and
 * WorkMode from the source. The Candles and User cases also take type-specific data when the
 * source's runtime type has it. BlockType values with no case, such as None, Ichimoku, EnterTime
 * and Trall, give null.
 */
namespace CTSModel.Models.Blocks
{
    public static class BlockHelper
    {
        /// <summary>
        /// Dispatch rests on Name, not on the runtime type: an Indicators.Rsi object whose Name is
        /// "MyRsi" maps to User and comes back as a UserIndicator. Callers must expect null, which
        /// is returned for a null source and for the names "Ichimoku" and "EnterTime". The six
        /// shared properties are listed in every initializer, so a property added to Indicator
        /// reaches the result only if it is added to each case.
        /// </summary>
        public static Indicators.Indicator GetIndicator(this Indicators.Indicator indicator)
        {
            switch (GetIndicatorType(indicator))
            {
                // Name "MovingAverange" maps to member Ma and yields a MovingAverange; the enum
                // member and the class are spelled differently.
                case Enums.BlockType.Ma:
                {
                    return new Indicators.MovingAverange()
                    {
                        Name = indicator.Name,
                        UserName = indicator.UserName,
                        ScreenName = indicator.ScreenName,
                        SettingsParam = indicator.SettingsParam,
                        TimeFrame = indicator.TimeFrame,
                        WorkMode = indicator.WorkMode,
                    };
                }
                // Name "DoubleMA" with a capital A lands here; "DoubleMa" would not match and
                // would fall to User instead.
                case Enums.BlockType.DoubleMa:
                {
                    return new Indicators.DoubleMa()
                    {
                        Name = indicator.Name,
                        UserName = indicator.UserName,
                        ScreenName = indicator.ScreenName,
                        SettingsParam = indicator.SettingsParam,
                        TimeFrame = indicator.TimeFrame,
                        WorkMode = indicator.WorkMode,
                    };
                }
                // Only the exact Name "Stohastic" reaches this case; any other casing or spelling
                // becomes a user indicator.
                case Enums.BlockType.Stohastic:
                {
                    return new Indicators.Stohastic()
                    {
                        Name = indicator.Name,
                        UserName = indicator.UserName,
                        ScreenName = indicator.ScreenName,
                        SettingsParam = indicator.SettingsParam,
                        TimeFrame = indicator.TimeFrame,
                        WorkMode = indicator.WorkMode,
                    };
                }
                // Name "Time" builds a TimeBlock. The similar "EnterTime" maps to its own member,
                // which has no case here, so it returns null.
                case Enums.BlockType.Time:
                {
                    return new Indicators.TimeBlock()
                    {
                        Name = indicator.Name,
                        UserName = indicator.UserName,
                        ScreenName = indicator.ScreenName,
                        SettingsParam = indicator.SettingsParam,
                        TimeFrame = indicator.TimeFrame,
                        WorkMode = indicator.WorkMode,
                    };
                }
                // Name "PriceLevel" builds a PriceLevel carrying only the six shared properties.
                case Enums.BlockType.PriceLevel:
                {
                    return new Indicators.PriceLevel()
                    {
                        Name = indicator.Name,
                        UserName = indicator.UserName,
                        ScreenName = indicator.ScreenName,
                        SettingsParam = indicator.SettingsParam,
                        TimeFrame = indicator.TimeFrame,
                        WorkMode = indicator.WorkMode,
                    };
                }
                // Only the upper-case Name "RSI" reaches Rsi; a source named "Rsi" would be
                // rebuilt as a UserIndicator.
                case Enums.BlockType.Rsi:
                {
                    return new Indicators.Rsi()
                    {
                        Name = indicator.Name,
                        UserName = indicator.UserName,
                        ScreenName = indicator.ScreenName,
                        SettingsParam = indicator.SettingsParam,
                        TimeFrame = indicator.TimeFrame,
                        WorkMode = indicator.WorkMode,
                    };
                }
                // Name "IndicatorValue" builds an IndicatorValue; nothing beyond the six shared
                // properties is taken from the source.
                case Enums.BlockType.IndicatorValue:
                {
                    return new Indicators.IndicatorValue()
                    {
                        Name = indicator.Name,
                        UserName = indicator.UserName,
                        ScreenName = indicator.ScreenName,
                        SettingsParam = indicator.SettingsParam,
                        TimeFrame = indicator.TimeFrame,
                        WorkMode = indicator.WorkMode,
                    };
                }
                // Name "Bars" builds a Bars block with the six shared properties.
                case Enums.BlockType.Bars:
                {
                    return new Indicators.Bars()
                    {
                        Name = indicator.Name,
                        UserName = indicator.UserName,
                        ScreenName = indicator.ScreenName,
                        SettingsParam = indicator.SettingsParam,
                        TimeFrame = indicator.TimeFrame,
                        WorkMode = indicator.WorkMode,
                    };
                }
                // This case and the next build types from the Tralls namespace; Name "CandleTrall"
                // gives a Tralls.CandleTrall, returned typed as Indicator.
                case Enums.BlockType.CandleTrall:
                {
                    return new Tralls.CandleTrall()
                    {
                        Name = indicator.Name,
                        UserName = indicator.UserName,
                        ScreenName = indicator.ScreenName,
                        SettingsParam = indicator.SettingsParam,
                        TimeFrame = indicator.TimeFrame,
                        WorkMode = indicator.WorkMode,
                    };
                }
                // Name "ParabolicTrall" gives Tralls.ParabolicTrall, which is distinct from
                // "Parabolic", the Name that builds Indicators.Parabolic further down.
                case Enums.BlockType.ParabolicTrall:
                {
                    return new Tralls.ParabolicTrall()
                    {
                        Name = indicator.Name,
                        UserName = indicator.UserName,
                        ScreenName = indicator.ScreenName,
                        SettingsParam = indicator.SettingsParam,
                        TimeFrame = indicator.TimeFrame,
                        WorkMode = indicator.WorkMode,
                    };
                }
                // Name "Fractals" builds a Fractals indicator with the six shared properties.
                case Enums.BlockType.Fractals:
                {
                    return new Indicators.Fractals()
                    {
                        Name = indicator.Name,
                        UserName = indicator.UserName,
                        ScreenName = indicator.ScreenName,
                        SettingsParam = indicator.SettingsParam,
                        TimeFrame = indicator.TimeFrame,
                        WorkMode = indicator.WorkMode,
                    };
                }
                // Name "BollingerBands" builds a BollingerBands indicator with the six shared
                // properties.
                case Enums.BlockType.BollingerBands:
                {
                    return new Indicators.BollingerBands()
                    {
                        Name = indicator.Name,
                        UserName = indicator.UserName,
                        ScreenName = indicator.ScreenName,
                        SettingsParam = indicator.SettingsParam,
                        TimeFrame = indicator.TimeFrame,
                        WorkMode = indicator.WorkMode,
                    };
                }
                // Name "ADX" maps to member ADX, but the class built is spelled Adx.
                case Enums.BlockType.ADX:
                {
                    return new Indicators.Adx()
                    {
                        Name = indicator.Name,
                        UserName = indicator.UserName,
                        ScreenName = indicator.ScreenName,
                        SettingsParam = indicator.SettingsParam,
                        TimeFrame = indicator.TimeFrame,
                        WorkMode = indicator.WorkMode,
                    };
                }
                // Name "Envelopes" builds an Envelopes indicator with the six shared properties.
                case Enums.BlockType.Envelopes:
                {
                    return new Indicators.Envelopes()
                    {
                        Name = indicator.Name,
                        UserName = indicator.UserName,
                        ScreenName = indicator.ScreenName,
                        SettingsParam = indicator.SettingsParam,
                        TimeFrame = indicator.TimeFrame,
                        WorkMode = indicator.WorkMode,
                    };
                }
                // Name "AccumulationDistribution" builds the class of the same name, carrying only
                // the shared properties.
                case Enums.BlockType.AccumulationDistribution:
                {
                    return new Indicators.AccumulationDistribution()
                    {
                        Name = indicator.Name,
                        UserName = indicator.UserName,
                        ScreenName = indicator.ScreenName,
                        SettingsParam = indicator.SettingsParam,
                        TimeFrame = indicator.TimeFrame,
                        WorkMode = indicator.WorkMode,
                    };
                }
                // Name "Volumes" builds a Volumes indicator with the six shared properties.
                case Enums.BlockType.Volumes:
                {
                    return new Indicators.Volumes()
                    {
                        Name = indicator.Name,
                        UserName = indicator.UserName,
                        ScreenName = indicator.ScreenName,
                        SettingsParam = indicator.SettingsParam,
                        TimeFrame = indicator.TimeFrame,
                        WorkMode = indicator.WorkMode,
                    };
                }
                // Name "MarketFacilitationIndex" builds the class of the same name, carrying only
                // the shared properties.
                case Enums.BlockType.MarketFacilitationIndex:
                {
                    return new Indicators.MarketFacilitationIndex()
                    {
                        Name = indicator.Name,
                        UserName = indicator.UserName,
                        ScreenName = indicator.ScreenName,
                        SettingsParam = indicator.SettingsParam,
                        TimeFrame = indicator.TimeFrame,
                        WorkMode = indicator.WorkMode,
                    };
                }
                // Name "OnBalanceVolume" builds the class of the same name, carrying only the
                // shared properties.
                case Enums.BlockType.OnBalanceVolume:
                {
                    return new Indicators.OnBalanceVolume()
                    {
                        Name = indicator.Name,
                        UserName = indicator.UserName,
                        ScreenName = indicator.ScreenName,
                        SettingsParam = indicator.SettingsParam,
                        TimeFrame = indicator.TimeFrame,
                        WorkMode = indicator.WorkMode,
                    };
                }
                // Name "MoneyFlowIndex" builds the class of the same name, carrying only the
                // shared properties.
                case Enums.BlockType.MoneyFlowIndex:
                {
                    return new Indicators.MoneyFlowIndex()
                    {
                        Name = indicator.Name,
                        UserName = indicator.UserName,
                        ScreenName = indicator.ScreenName,
                        SettingsParam = indicator.SettingsParam,
                        TimeFrame = indicator.TimeFrame,
                        WorkMode = indicator.WorkMode,
                    };
                }
                // Name "DeMarker", with the capital M, is the only spelling that reaches this
                // case.
                case Enums.BlockType.DeMarker:
                {
                    return new Indicators.DeMarker()
                    {
                        Name = indicator.Name,
                        UserName = indicator.UserName,
                        ScreenName = indicator.ScreenName,
                        SettingsParam = indicator.SettingsParam,
                        TimeFrame = indicator.TimeFrame,
                        WorkMode = indicator.WorkMode,
                    };
                }
                // Only the Name "WilliamsPrecentRange", spelled exactly as here, reaches this
                // case.
                case Enums.BlockType.WilliamsPrecentRange:
                {
                    return new Indicators.WilliamsPrecentRange()
                    {
                        Name = indicator.Name,
                        UserName = indicator.UserName,
                        ScreenName = indicator.ScreenName,
                        SettingsParam = indicator.SettingsParam,
                        TimeFrame = indicator.TimeFrame,
                        WorkMode = indicator.WorkMode,
                    };
                }
                // Name "RelativeVigorIndex" builds the class of the same name, carrying only the
                // shared properties.
                case Enums.BlockType.RelativeVigorIndex:
                {
                    return new Indicators.RelativeVigorIndex()
                    {
                        Name = indicator.Name,
                        UserName = indicator.UserName,
                        ScreenName = indicator.ScreenName,
                        SettingsParam = indicator.SettingsParam,
                        TimeFrame = indicator.TimeFrame,
                        WorkMode = indicator.WorkMode,
                    };
                }
                // Name "ForceIndex" builds a ForceIndex indicator with the six shared properties.
                case Enums.BlockType.ForceIndex:
                {
                    return new Indicators.ForceIndex()
                    {
                        Name = indicator.Name,
                        UserName = indicator.UserName,
                        ScreenName = indicator.ScreenName,
                        SettingsParam = indicator.SettingsParam,
                        TimeFrame = indicator.TimeFrame,
                        WorkMode = indicator.WorkMode,
                    };
                }
                // Name "StandartDeviation", spelled exactly as here, builds the class of the same
                // name.
                case Enums.BlockType.StandartDeviation:
                {
                    return new Indicators.StandartDeviation()
                    {
                        Name = indicator.Name,
                        UserName = indicator.UserName,
                        ScreenName = indicator.ScreenName,
                        SettingsParam = indicator.SettingsParam,
                        TimeFrame = indicator.TimeFrame,
                        WorkMode = indicator.WorkMode,
                    };
                }
                // Name "MACD" in capitals builds an Indicators.MACD with the six shared
                // properties.
                case Enums.BlockType.MACD:
                {
                    return new Indicators.MACD()
                    {
                        Name = indicator.Name,
                        UserName = indicator.UserName,
                        ScreenName = indicator.ScreenName,
                        SettingsParam = indicator.SettingsParam,
                        TimeFrame = indicator.TimeFrame,
                        WorkMode = indicator.WorkMode,
                    };
                }
                // Name "GatorOscillator" builds the class of the same name, carrying only the
                // shared properties.
                case Enums.BlockType.GatorOscillator:
                {
                    return new Indicators.GatorOscillator()
                    {
                        Name = indicator.Name,
                        UserName = indicator.UserName,
                        ScreenName = indicator.ScreenName,
                        SettingsParam = indicator.SettingsParam,
                        TimeFrame = indicator.TimeFrame,
                        WorkMode = indicator.WorkMode,
                    };
                }
                // Name "CCI" in capitals maps to member Cci and builds class Cci; a source named
                // "Cci" would not match and would become User.
                case Enums.BlockType.Cci:
                {
                    return new Indicators.Cci()
                    {
                        Name = indicator.Name,
                        UserName = indicator.UserName,
                        ScreenName = indicator.ScreenName,
                        SettingsParam = indicator.SettingsParam,
                        TimeFrame = indicator.TimeFrame,
                        WorkMode = indicator.WorkMode,
                    };
                }
                // Name "%R" maps to PrecentR; the string and the member share no spelling, so
                // trace this path by searching for "%R".
                case Enums.BlockType.PrecentR:
                {
                    return new Indicators.PrecentR()
                    {
                        Name = indicator.Name,
                        UserName = indicator.UserName,
                        ScreenName = indicator.ScreenName,
                        SettingsParam = indicator.SettingsParam,
                        TimeFrame = indicator.TimeFrame,
                        WorkMode = indicator.WorkMode,
                    };
                }
                // Name "ATR" in capitals maps to member Atr and builds an Indicators.Atr.
                case Enums.BlockType.Atr:
                {
                    return new Indicators.Atr()
                    {
                        Name = indicator.Name,
                        UserName = indicator.UserName,
                        ScreenName = indicator.ScreenName,
                        SettingsParam = indicator.SettingsParam,
                        TimeFrame = indicator.TimeFrame,
                        WorkMode = indicator.WorkMode,
                    };
                }
                // Name "Trend" maps to member Trand, which builds Indicators.Trend; the enum
                // spelling and the class name differ.
                case Enums.BlockType.Trand:
                {
                    return new Indicators.Trend()
                    {
                        Name = indicator.Name,
                        UserName = indicator.UserName,
                        ScreenName = indicator.ScreenName,
                        SettingsParam = indicator.SettingsParam,
                        TimeFrame = indicator.TimeFrame,
                        WorkMode = indicator.WorkMode,
                    };
                }
                // Name "AO" maps to member AO and builds an AcceleratorOscillator instance.
                case Enums.BlockType.AO:
                {
                    return new Indicators.AcceleratorOscillator()
                    {
                        Name = indicator.Name,
                        UserName = indicator.UserName,
                        ScreenName = indicator.ScreenName,
                        SettingsParam = indicator.SettingsParam,
                        TimeFrame = indicator.TimeFrame,
                        WorkMode = indicator.WorkMode,
                    };
                }
                // Name "Parabolic" builds Indicators.Parabolic, not the Tralls.ParabolicTrall
                // built earlier for "ParabolicTrall".
                case Enums.BlockType.Parabolic:
                {
                    return new Indicators.Parabolic()
                    {
                        Name = indicator.Name,
                        UserName = indicator.UserName,
                        ScreenName = indicator.ScreenName,
                        SettingsParam = indicator.SettingsParam,
                        TimeFrame = indicator.TimeFrame,
                        WorkMode = indicator.WorkMode,
                    };
                }
                // Name "Genesis Matrix", including its space, maps to Genesis and builds an
                // Indicators.Genesis.
                case Enums.BlockType.Genesis:
                {
                    return new Indicators.Genesis()
                    {
                        Name = indicator.Name,
                        UserName = indicator.UserName,
                        ScreenName = indicator.ScreenName,
                        SettingsParam = indicator.SettingsParam,
                        TimeFrame = indicator.TimeFrame,
                        WorkMode = indicator.WorkMode,
                    };
                }
                // Name "ExitParamsBlock" gives an Exit.ExitParamsBlock, a type outside Indicators
                // that is still returned as Indicator.
                case Enums.BlockType.ExitParams:
                {
                    return new Exit.ExitParamsBlock()
                    {
                        Name = indicator.Name,
                        UserName = indicator.UserName,
                        ScreenName = indicator.ScreenName,
                        SettingsParam = indicator.SettingsParam,
                        TimeFrame = indicator.TimeFrame,
                        WorkMode = indicator.WorkMode,
                    };
                }
                // Name "Levels" builds a Levels indicator with the six shared properties.
                case Enums.BlockType.Levels:
                {
                    return new Indicators.Levels()
                    {
                        Name = indicator.Name,
                        UserName = indicator.UserName,
                        ScreenName = indicator.ScreenName,
                        SettingsParam = indicator.SettingsParam,
                        TimeFrame = indicator.TimeFrame,
                        WorkMode = indicator.WorkMode,
                    };
                }
                // Name "Profit" builds a Profit indicator with the six shared properties.
                case Enums.BlockType.Profit:
                {
                    return new Indicators.Profit()
                    {
                        Name = indicator.Name,
                        UserName = indicator.UserName,
                        ScreenName = indicator.ScreenName,
                        SettingsParam = indicator.SettingsParam,
                        TimeFrame = indicator.TimeFrame,
                        WorkMode = indicator.WorkMode,
                    };
                }
                // Name "OpenOrder" builds an Orders.OpenOrder, typed as Indicator on return.
                case Enums.BlockType.OpenOrder:
                {
                    return new Orders.OpenOrder()
                    {
                        Name = indicator.Name,
                        UserName = indicator.UserName,
                        ScreenName = indicator.ScreenName,
                        SettingsParam = indicator.SettingsParam,
                        TimeFrame = indicator.TimeFrame,
                        WorkMode = indicator.WorkMode,
                    };
                }

                // Name "EmptyValue" builds an EmptyValue indicator with the six shared properties.
                case Enums.BlockType.EmptyValue:
                {
                    return new Indicators.EmptyValue()
                    {
                        Name = indicator.Name,
                        UserName = indicator.UserName,
                        ScreenName = indicator.ScreenName,
                        SettingsParam = indicator.SettingsParam,
                        TimeFrame = indicator.TimeFrame,
                        WorkMode = indicator.WorkMode,
                    };
                }
                // Name "Point" builds an Indicators.Point with the six shared properties.
                case Enums.BlockType.Point:
                {
                    return new Indicators.Point()
                    {
                        Name = indicator.Name,
                        UserName = indicator.UserName,
                        ScreenName = indicator.ScreenName,
                        SettingsParam = indicator.SettingsParam,
                        TimeFrame = indicator.TimeFrame,
                        WorkMode = indicator.WorkMode,
                    };
                }
                // Name "Candles" lands here. CandlesCollection is taken from the source when its
                // runtime type has one, checking UserIndicator first and then Candles.
                case Enums.BlockType.Candles:
                {
                    // A UserIndicator whose Name is "Candles" passes its CandlesCollection to the
                    // new Candles object; its other user data, such as Code and Lines, is not
                    // carried over.
                    if (indicator is Indicators.UserIndicator ind)
                    {
                        return new Indicators.Candles()
                        {
                            CandlesCollection = ind.CandlesCollection,
                            Name = indicator.Name,
                            UserName = indicator.UserName,
                            ScreenName = indicator.ScreenName,
                            SettingsParam = indicator.SettingsParam,
                            TimeFrame = indicator.TimeFrame,
                            WorkMode = indicator.WorkMode,
                        };
                    }
                    else if (indicator is Indicators.Candles candle)
                    {
                        // A source that is already a Candles passes its CandlesCollection on to
                        // the new object.
                        return new Indicators.Candles()
                        {
                            CandlesCollection = candle.CandlesCollection,
                            Name = indicator.Name,
                            UserName = indicator.UserName,
                            ScreenName = indicator.ScreenName,
                            SettingsParam = indicator.SettingsParam,
                            TimeFrame = indicator.TimeFrame,
                            WorkMode = indicator.WorkMode,
                        };
                    }

                    // Any other source type, for example a plain Indicator named "Candles", yields
                    // a Candles whose CandlesCollection keeps its default value.
                    return new Indicators.Candles()
                    {
                        Name = indicator.Name,
                        UserName = indicator.UserName,
                        ScreenName = indicator.ScreenName,
                        SettingsParam = indicator.SettingsParam,
                        TimeFrame = indicator.TimeFrame,
                        WorkMode = indicator.WorkMode,
                    };
                }
                // Reached for Name "UserIndicator", for any unrecognised Name and for a null Name,
                // so this is the catch-all case for non-null indicators.
                case Enums.BlockType.User:
                {
                    // The as operator gives null rather than throwing when the source is some
                    // other Indicator subclass, and the next check relies on that.
                    var ind = indicator as Indicators.UserIndicator;
                    if (ind != null)
                    {
                        // Only a UserIndicator source has its ParamsDictionary, SelectedLine,
                        // LineCount, Code, Methods, Path and Lines carried over. ScreenName is
                        // read through ind, which is the same object as indicator.
                        return new Indicators.UserIndicator()
                        {
                            Name = indicator.Name,
                            UserName = indicator.UserName,
                            ParamsDictionary = ind.ParamsDictionary,
                            SelectedLine = ind.SelectedLine,
                            LineCount = ind.LineCount,
                            ScreenName = ind.ScreenName,
                            SettingsParam = indicator.SettingsParam,
                            TimeFrame = indicator.TimeFrame,
                            WorkMode = indicator.WorkMode,
                            Code = ind.Code,
                            Methods = ind.Methods,
                            Path = ind.Path,
                            Lines = ind.Lines,
                        };
                    }

                    // An unknown-named indicator of another type, for example an Indicators.Rsi
                    // named "X", becomes a bare UserIndicator with only the six shared properties;
                    // Code, Lines and the other user fields keep their defaults.
                    return new Indicators.UserIndicator()
                    {
                        Name = indicator.Name,
                        UserName = indicator.UserName,
                        ScreenName = indicator.ScreenName,
                        SettingsParam = indicator.SettingsParam,
                        TimeFrame = indicator.TimeFrame,
                        WorkMode = indicator.WorkMode,
                    };
                }
                // Reached only by BlockType values without a case: None for a null source,
                // Ichimoku, EnterTime, and Trall, which GetIndicatorType never returns.
                default:
                    return null;
            }
        }
        /// <summary>
        /// Maps an indicator's Name string to a BlockType with the ordinal, case-sensitive
        /// comparison a C# string switch uses. Several strings differ from the member they select,
        /// for example "MovingAverange" gives Ma, "%R" gives PrecentR and "Genesis Matrix" gives
        /// Genesis. The runtime type of indicator plays no part.
        /// </summary>
        public static Enums.BlockType GetIndicatorType(this Indicators.Indicator indicator)
        {
            // None survives only when indicator is null; every non-null indicator gets a member
            // from the switch, falling back to User.
            Enums.BlockType type = Enums.BlockType.None;
            if (indicator != null)
            {
                // A null Name matches no case label and goes to default, giving User.
                switch (indicator.Name)
                {
                    // Ichimoku has a Name mapping, but GetIndicator has no case for it, so an
                    // indicator named "Ichimoku" rebuilds to null.
                    case "Ichimoku":
                        type = Enums.BlockType.Ichimoku;
                        break;
                    case "RSI":
                        type = Enums.BlockType.Rsi;
                        break;
                    case "Stohastic":
                        type = Enums.BlockType.Stohastic;
                        break;
                    case "Time":
                        type = Enums.BlockType.Time;
                        break;
                    case "MovingAverange":
                        type = Enums.BlockType.Ma;
                        break;
                    // As with Ichimoku, an indicator named "EnterTime" gets a type here but
                    // rebuilds to null in GetIndicator.
                    case "EnterTime":
                        type = Enums.BlockType.EnterTime;
                        break;
                    case "DoubleMA":
                        type = Enums.BlockType.DoubleMa;
                        break;
                    case "PriceLevel":
                        type = Enums.BlockType.PriceLevel;
                        break;
                    case "CandleTrall":
                        type = Enums.BlockType.CandleTrall;
                        break;
                    case "ParabolicTrall":
                        type = Enums.BlockType.ParabolicTrall;
                        break;
                    case "Bars":
                        type = Enums.BlockType.Bars;
                        break;
                    case "IndicatorValue":
                        type = Enums.BlockType.IndicatorValue;
                        break;
                    case "Point":
                        type = Enums.BlockType.Point;
                        break;
                    // The literal "UserIndicator" and the default branch both give User, so a user
                    // indicator does not need this exact name.
                    case "UserIndicator":
                        type = Enums.BlockType.User;
                        break;
                    case "EmptyValue":
                        type = Enums.BlockType.EmptyValue;
                        break;
                    case "BollingerBands":
                        type = Enums.BlockType.BollingerBands;
                        break;
                    case "Fractals":
                        type = Enums.BlockType.Fractals;
                        break;
                    case "ADX":
                        type = Enums.BlockType.ADX;
                        break;
                    case "Envelopes":
                        type = Enums.BlockType.Envelopes;
                        break;
                    case "AccumulationDistribution":
                        type = Enums.BlockType.AccumulationDistribution;
                        break;
                    case "Volumes":
                        type = Enums.BlockType.Volumes;
                        break;
                    case "MarketFacilitationIndex":
                        type = Enums.BlockType.MarketFacilitationIndex;
                        break;
                    case "OnBalanceVolume":
                        type = Enums.BlockType.OnBalanceVolume;
                        break;
                    case "MoneyFlowIndex":
                        type = Enums.BlockType.MoneyFlowIndex;
                        break;
                    case "DeMarker":
                        type = Enums.BlockType.DeMarker;
                        break;
                    case "WilliamsPrecentRange":
                        type = Enums.BlockType.WilliamsPrecentRange;
                        break;
                    case "RelativeVigorIndex":
                        type = Enums.BlockType.RelativeVigorIndex;
                        break;
                    case "ForceIndex":
                        type = Enums.BlockType.ForceIndex;
                        break;
                    case "StandartDeviation":
                        type = Enums.BlockType.StandartDeviation;
                        break;
                    case "MACD":
                        type = Enums.BlockType.MACD;
                        break;
                    case "GatorOscillator":
                        type = Enums.BlockType.GatorOscillator;
                        break;
                    case "CCI":
                        type = Enums.BlockType.Cci;
                        break;
                    // The two-character string "%R" is the only Name that selects PrecentR.
                    case "%R":
                        type = Enums.BlockType.PrecentR;
                        break;
                    case "ATR":
                        type = Enums.BlockType.Atr;
                        break;
                    case "Trend":
                        type = Enums.BlockType.Trand;
                        break;
                    case "AO":
                        type = Enums.BlockType.AO;
                        break;
                    case "Parabolic":
                        type = Enums.BlockType.Parabolic;
                        break;
                    // The space in "Genesis Matrix" is part of the match; "GenesisMatrix" would
                    // fall to User.
                    case "Genesis Matrix":
                        type = Enums.BlockType.Genesis;
                        break;
                    case "Candles":
                        type = Enums.BlockType.Candles;
                        break;

                    // The Name for ExitParams is "ExitParamsBlock", matching the class name rather
                    // than the enum member.
                    case "ExitParamsBlock":
                        type = Enums.BlockType.ExitParams;
                        break;
                    case "Levels":
                        type = Enums.BlockType.Levels;
                        break;
                    case "Profit":
                        type = Enums.BlockType.Profit;
                        break;
                    case "OpenOrder":
                        type = Enums.BlockType.OpenOrder;
                        break;
                    // Unknown names, different casing such as "rsi" or "Atr", and a null Name all
                    // end here as User, so GetIndicator rebuilds them as user indicators instead
                    // of returning null.
                    default:
                        type = Enums.BlockType.User;
                        break;
                }
            }
            return type;
        }
    }
}
