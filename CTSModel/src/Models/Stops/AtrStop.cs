using CTSModel.Models.Indicators;

namespace CTSModel.Models.Stops
{
    /// <summary>
    /// Stop loss by ATR; SettingsParam holds "tf;period".
    /// BlockHelper has no case for its Name, so a rebuilt copy is a UserIndicator.
    /// </summary>
    public class AtrStop : Indicator
    {
        public AtrStop()
        {
            Name = "AtrStop";
            ScreenName = "Стоп по ATR";
        }
    }
}
