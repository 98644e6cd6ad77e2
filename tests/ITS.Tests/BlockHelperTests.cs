/*
 * Tests that an indicator rebuilds from its Name alone. Each indicator class reports a Name and a
 * BlockType that lead back to that same class. A UserIndicator carrying that Name, as a JSON read
 * leaves it, rebuilds into a new object of that class with its common settings copied. Further
 * cases cover collections passed on by reference, the user block's own fields, names that map to
 * no class or to no type, and a null indicator.
 */
using System;
using System.Collections.ObjectModel;
using CTSModel.Enums;
using CTSModel.Models.Blocks;
using CTSModel.Models.Exit;
using CTSModel.Models.Indicators;
using CTSModel.Models.Line;
using CTSModel.Models.Orders;
using CTSModel.Models.Template;
using CTSModel.Models.Tralls;
using Xunit;

namespace ITS.Tests
{
    /// <summary>
    /// BlockHelper rebuilds a saved indicator (read back from JSON as a UserIndicator) by its Name.
    /// </summary>
    public class BlockHelperTests
    {
        /// <summary>
        /// Each row gives the exact Name string, the class it must rebuild into and its BlockType.
        /// Names are matched as written, spaces and symbols included, as with "Genesis Matrix" and
        /// "%R". Point is written with its namespace so the row names exactly that class.
        /// </summary>
        [Theory]
        [InlineData("MovingAverange", typeof(MovingAverange), BlockType.Ma)]
        [InlineData("DoubleMA", typeof(DoubleMa), BlockType.DoubleMa)]
        [InlineData("Stohastic", typeof(Stohastic), BlockType.Stohastic)]
        [InlineData("Time", typeof(TimeBlock), BlockType.Time)]
        [InlineData("PriceLevel", typeof(PriceLevel), BlockType.PriceLevel)]
        [InlineData("RSI", typeof(Rsi), BlockType.Rsi)]
        [InlineData("IndicatorValue", typeof(IndicatorValue), BlockType.IndicatorValue)]
        [InlineData("Bars", typeof(Bars), BlockType.Bars)]
        [InlineData("CandleTrall", typeof(CandleTrall), BlockType.CandleTrall)]
        [InlineData("ParabolicTrall", typeof(ParabolicTrall), BlockType.ParabolicTrall)]
        [InlineData("Fractals", typeof(Fractals), BlockType.Fractals)]
        [InlineData("BollingerBands", typeof(BollingerBands), BlockType.BollingerBands)]
        [InlineData("ADX", typeof(Adx), BlockType.ADX)]
        [InlineData("Envelopes", typeof(Envelopes), BlockType.Envelopes)]
        [InlineData("AccumulationDistribution", typeof(AccumulationDistribution), BlockType.AccumulationDistribution)]
        [InlineData("Volumes", typeof(Volumes), BlockType.Volumes)]
        [InlineData("MarketFacilitationIndex", typeof(MarketFacilitationIndex), BlockType.MarketFacilitationIndex)]
        [InlineData("OnBalanceVolume", typeof(OnBalanceVolume), BlockType.OnBalanceVolume)]
        [InlineData("MoneyFlowIndex", typeof(MoneyFlowIndex), BlockType.MoneyFlowIndex)]
        [InlineData("DeMarker", typeof(DeMarker), BlockType.DeMarker)]
        [InlineData("WilliamsPrecentRange", typeof(WilliamsPrecentRange), BlockType.WilliamsPrecentRange)]
        [InlineData("RelativeVigorIndex", typeof(RelativeVigorIndex), BlockType.RelativeVigorIndex)]
        [InlineData("ForceIndex", typeof(ForceIndex), BlockType.ForceIndex)]
        [InlineData("StandartDeviation", typeof(StandartDeviation), BlockType.StandartDeviation)]
        [InlineData("MACD", typeof(MACD), BlockType.MACD)]
        [InlineData("GatorOscillator", typeof(GatorOscillator), BlockType.GatorOscillator)]
        [InlineData("CCI", typeof(Cci), BlockType.Cci)]
        [InlineData("%R", typeof(PrecentR), BlockType.PrecentR)]
        [InlineData("ATR", typeof(Atr), BlockType.Atr)]
        [InlineData("Trend", typeof(Trend), BlockType.Trand)]
        [InlineData("AO", typeof(AcceleratorOscillator), BlockType.AO)]
        [InlineData("Parabolic", typeof(Parabolic), BlockType.Parabolic)]
        [InlineData("Genesis Matrix", typeof(Genesis), BlockType.Genesis)]
        [InlineData("Candles", typeof(Candles), BlockType.Candles)]
        [InlineData("ExitParamsBlock", typeof(ExitParamsBlock), BlockType.ExitParams)]
        [InlineData("Levels", typeof(Levels), BlockType.Levels)]
        [InlineData("Profit", typeof(Profit), BlockType.Profit)]
        [InlineData("OpenOrder", typeof(OpenOrder), BlockType.OpenOrder)]
        [InlineData("EmptyValue", typeof(EmptyValue), BlockType.EmptyValue)]
        [InlineData("Point", typeof(CTSModel.Models.Indicators.Point), BlockType.Point)]
        [InlineData("UserIndicator", typeof(UserIndicator), BlockType.User)]
        public void SavedIndicatorComesBackAsItsClassWithItsSettings(string name, Type type, BlockType blockType)
        {
            // A fresh object from the lists must carry the name that maps back to its class.
            var fresh = (Indicator)Activator.CreateInstance(type);
            // The default Name of a new instance must be the key in the row, or a saved block of
            // this class could not find its way back.
            Assert.Equal(name, fresh.Name);
            Assert.Equal(blockType, fresh.GetIndicatorType());
            // Even a ready object goes through the same rebuild, so GetIndicator on an instance
            // yields its own class.
            Assert.IsType(type, fresh.GetIndicator());

            // SettingsParam is only carried and compared as text; its fields are not read here.
            var saved = new UserIndicator
            {
                Name = name,
                UserName = "preset",
                ScreenName = "my block",
                SettingsParam = "60;14;0;0;0;0;0;0;1;0",
                TimeFrame = TimeFrameType.m60,
                WorkMode = IndicatorWorkMode.OnBar,
            };

            // GetIndicator picks the class from Name alone; the runtime type of the receiver does
            // not decide it.
            var rebuilt = saved.GetIndicator();

            Assert.IsType(type, rebuilt);
            // A new object is made even for the "UserIndicator" row, where the source already has
            // the target class.
            Assert.NotSame(saved, rebuilt);
            // Name, UserName, ScreenName, SettingsParam, TimeFrame and WorkMode must all be copied
            // over to the rebuilt object.
            Assert.Equal(name, rebuilt.Name);
            Assert.Equal("preset", rebuilt.UserName);
            Assert.Equal("my block", rebuilt.ScreenName);
            Assert.Equal("60;14;0;0;0;0;0;0;1;0", rebuilt.SettingsParam);
            Assert.Equal(TimeFrameType.m60, rebuilt.TimeFrame);
            Assert.Equal(IndicatorWorkMode.OnBar, rebuilt.WorkMode);
        }

        /// <summary>
        /// Candles keep their bar list whether rebuilt from a saved UserIndicator or from a Candles
        /// object.
        /// </summary>
        [Fact]
        public void CandlesKeepTheirCollectionFromEitherSource()
        {
            var bars = new ObservableCollection<BarType> { BarType.Bull, BarType.Bear };

            var fromJson = new UserIndicator { Name = "Candles", CandlesCollection = bars }.GetIndicator();
            var fromCandles = new Candles { CandlesCollection = bars }.GetIndicator();

            // Assert.Same requires the very same collection instance, so a later edit through one
            // object shows in the other.
            Assert.Same(bars, Assert.IsType<Candles>(fromJson).CandlesCollection);
            Assert.Same(bars, Assert.IsType<Candles>(fromCandles).CandlesCollection);
        }

        [Fact]
        public void UserBlockKeepsCodeLinesAndParameters()
        {
            // "block3" matches no class, so the rebuild yields a UserIndicator. Lines and
            // ParamsDictionary must come back as the same instances, while the text and number
            // fields are copied.
            var lines = new ObservableCollection<IndicatorLine> { new IndicatorLine { Name = "линия 0" } };
            var parameters = new ObservableCollection<TplDataType> { new TplDataType { Key = "Period", Value = "14" } };
            var saved = new UserIndicator
            {
                Name = "block3",
                ScreenName = "My block",
                SettingsParam = "0;1;0;14",
                Code = "return(1);",
                Methods = "int f(){}",
                Path = "Custom\\",
                Lines = lines,
                ParamsDictionary = parameters,
                LineCount = 2,
                SelectedLine = 1,
            };

            // IsType checks the exact type and returns it typed, so the user-block fields below
            // can be read.
            var rebuilt = Assert.IsType<UserIndicator>(saved.GetIndicator());

            Assert.NotSame(saved, rebuilt);
            Assert.Equal("block3", rebuilt.Name);
            Assert.Equal("My block", rebuilt.ScreenName);
            Assert.Equal("0;1;0;14", rebuilt.SettingsParam);
            Assert.Equal("return(1);", rebuilt.Code);
            Assert.Equal("int f(){}", rebuilt.Methods);
            Assert.Equal("Custom\\", rebuilt.Path);
            Assert.Same(lines, rebuilt.Lines);
            Assert.Same(parameters, rebuilt.ParamsDictionary);
            Assert.Equal(2, rebuilt.LineCount);
            Assert.Equal(1, rebuilt.SelectedLine);
        }

        /// <summary>
        /// AtrStop is not in the table above, so any name on it, even an empty or null one, gives
        /// BlockType.User and a UserIndicator.
        /// </summary>
        [Theory]
        [InlineData("rsi")]
        [InlineData("")]
        [InlineData(null)]
        public void UnknownNameOfAnyClassGivesUserIndicator(string name)
        {
            // The match is exact and case-sensitive; an unmapped class loses its type.
            var stop = new CTSModel.Models.Stops.AtrStop { Name = name, SettingsParam = "60;14" };

            Assert.Equal(BlockType.User, stop.GetIndicatorType());
            // The wrapper keeps the Name and SettingsParam of the source, so those settings
            // survive a rebuild even though the class is lost.
            var rebuilt = Assert.IsType<UserIndicator>(stop.GetIndicator());
            Assert.Equal(name, rebuilt.Name);
            Assert.Equal("60;14", rebuilt.SettingsParam);
        }

        /// <summary>
        /// These names have a BlockType of their own but no class to build, so GetIndicator returns
        /// null instead of a UserIndicator.
        /// </summary>
        [Theory]
        [InlineData("Ichimoku", BlockType.Ichimoku)]
        [InlineData("EnterTime", BlockType.EnterTime)]
        public void NamesWithoutClassGiveNull(string name, BlockType blockType)
        {
            var saved = new UserIndicator { Name = name };

            Assert.Equal(blockType, saved.GetIndicatorType());
            Assert.Null(saved.GetIndicator());
        }

        [Fact]
        public void NullGivesNull()
        {
            // Both calls work on a null receiver, so they must be extension methods. They give
            // BlockType.None and null instead of throwing.
            Indicator none = null;

            Assert.Equal(BlockType.None, none.GetIndicatorType());
            Assert.Null(none.GetIndicator());
        }
    }
}
