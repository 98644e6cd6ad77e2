namespace CTSModel.Models.Indicators
{
    /// <summary>
    /// Moving Average Convergence/Divergence (iMACD). Its settings are packed into SettingsParam.
    /// </summary>
    public class MACD : Indicator
    {
        public MACD()
        {
            Name = "MACD";
            ScreenName = "MACD";
        }
    }
}
