namespace CTSModel.Models.Indicators
{
    /// <summary>
    /// Relative Strength Index (iRSI). Its settings are packed into SettingsParam.
    /// </summary>
    public class Rsi : Indicator
    {
        public Rsi()
        {
            Name = "RSI";
            ScreenName = "RSI";
        }
    }
}
