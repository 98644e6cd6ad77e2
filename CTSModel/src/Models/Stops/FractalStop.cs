using CTSModel.Models.Indicators;

namespace CTSModel.Models.Stops
{
    /// <summary>
    /// Stop loss behind a fractal; SettingsParam holds "tf;barsCount".
    /// BlockHelper has no case for its Name, so a rebuilt copy is a UserIndicator.
    /// </summary>
    public class FractalStop : Indicator
    {
        public FractalStop()
        {
            Name = "FractalStop";
            ScreenName = "Стоп по фракталу";
        }
    }
}
