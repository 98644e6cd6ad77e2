using CTSModel.Models.Indicators;

namespace CTSModel.Models.Tralls
{
    /// <summary>
    /// Trailing stop by candles.
    /// </summary>
    public class CandleTrall : Indicator
    {
        public CandleTrall()
        {
            Name = "CandleTrall";
            ScreenName = "Трал по свечам";
        }
    }
}
