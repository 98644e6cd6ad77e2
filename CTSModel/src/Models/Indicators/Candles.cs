using System.Collections.ObjectModel;
using CTSModel.Enums;

namespace CTSModel.Models.Indicators
{
    /// <summary>
    /// A sequence of candles (bull, bear, flat).
    /// </summary>
    public class Candles : Indicator
    {
        public Candles()
        {
            Name = "Candles";
            ScreenName = "Свечи";
        }

        public ObservableCollection<BarType> CandlesCollection { get; set; }
    }
}
