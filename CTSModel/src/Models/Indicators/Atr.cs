namespace CTSModel.Models.Indicators
{
    /// <summary>
    /// Average True Range. Its settings are packed into SettingsParam.
    /// </summary>
    public class Atr : Indicator
    {
        public Atr()
        {
            Name = "ATR";
            ScreenName = "ATR";
        }
    }
}
