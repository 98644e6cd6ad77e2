using BConstructor.Helpers;
using CTSModel.Enums;
using Xunit;

namespace ITS.Tests
{
    /// <summary>
    /// The settings windows store a time frame list position as TimeFrameType, write its minutes into
    /// SettingsParam and read the minutes back to a position; the work mode combo gives OnTick/OnBar.
    /// </summary>
    public class ParserHelperTests
    {
        [Theory]
        [InlineData(0, TimeFrameType.None, 0, IndicatorWorkMode.OnTick)]
        [InlineData(1, TimeFrameType.m1, 1, IndicatorWorkMode.OnBar)]
        [InlineData(2, TimeFrameType.m5, 5, IndicatorWorkMode.OnTick)]
        [InlineData(3, TimeFrameType.m15, 15, IndicatorWorkMode.OnTick)]
        [InlineData(4, TimeFrameType.m30, 30, IndicatorWorkMode.OnTick)]
        [InlineData(5, TimeFrameType.m60, 60, IndicatorWorkMode.OnTick)]
        [InlineData(6, TimeFrameType.m240, 240, IndicatorWorkMode.OnTick)]
        [InlineData(7, TimeFrameType.d1, 1440, IndicatorWorkMode.OnTick)]
        [InlineData(8, TimeFrameType.w1, 10080, IndicatorWorkMode.OnTick)]
        [InlineData(9, TimeFrameType.m1month, 43200, IndicatorWorkMode.OnTick)]
        public void ListPosition_ConvertsToTimeFrameMinutesAndWorkMode(int position, TimeFrameType timeFrame, int minutes, IndicatorWorkMode mode)
        {
            Assert.Equal(timeFrame, position.GetTradeTime());
            Assert.Equal(minutes, timeFrame.GetTradeTimeInt());
            Assert.Equal(position, ParserHelper.GetTradeTimeInt(minutes));
            Assert.Equal(mode, position.GetWorkMode());
        }
    }
}
