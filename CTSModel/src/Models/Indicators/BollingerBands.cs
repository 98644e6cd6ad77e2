namespace CTSModel.Models.Indicators
{
    /// <summary>
    /// Bollinger Bands (iBands). Its settings are packed into SettingsParam.
    /// </summary>
    public class BollingerBands : Indicator
    {
        public BollingerBands()
        {
            Name = "BollingerBands";
            ScreenName = "Bollinger Bands";
        }
    }
}
