namespace CTSModel.Models.Indicators
{
    /// <summary>
    /// Profit condition (no timeframe). Its settings are packed into SettingsParam.
    /// </summary>
    public class Profit : Indicator
    {
        public Profit()
        {
            Name = "Profit";
            ScreenName = "Прибыль";
        }
    }
}
