using CTSModel.Models.Indicators;

namespace CTSModel.Models.Stops
{
    /// <summary>
    /// Stop loss behind the extremum of candles; SettingsParam holds "tf;candleCount".
    /// BlockHelper has no case for its Name, so a rebuilt copy is a UserIndicator.
    /// </summary>
    public class ExtremumStop : Indicator
    {
        public ExtremumStop()
        {
            Name = "ExtremumStop";
            ScreenName = "Стоп по экстремуму";
        }
    }
}
