namespace CTSModel.Models.Indicators
{
    /// <summary>
    /// Market Facilitation Index (iBWMFI). Its settings are packed into SettingsParam.
    /// </summary>
    public class MarketFacilitationIndex : Indicator
    {
        public MarketFacilitationIndex()
        {
            Name = "MarketFacilitationIndex";
            ScreenName = "Market Facilitation Index";
        }
    }
}
