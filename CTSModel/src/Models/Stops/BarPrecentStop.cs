using CTSModel.Models.Indicators;

namespace CTSModel.Models.Stops
{
    /// <summary>
    /// Stop loss in percent of a bar; SettingsParam holds "percent;tf".
    /// BlockHelper has no case for its Name, so a rebuilt copy is a UserIndicator.
    /// </summary>
    public class BarPrecentStop : Indicator
    {
        public BarPrecentStop()
        {
            Name = "BarPrecentStop";
            ScreenName = "Стоп в % бара";
        }
    }
}
