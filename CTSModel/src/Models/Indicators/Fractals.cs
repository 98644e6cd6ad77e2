namespace CTSModel.Models.Indicators
{
    /// <summary>
    /// Fractals (iFractals). Its settings are packed into SettingsParam.
    /// </summary>
    public class Fractals : Indicator
    {
        public Fractals()
        {
            Name = "Fractals";
            ScreenName = "Fractals";
        }
    }
}
