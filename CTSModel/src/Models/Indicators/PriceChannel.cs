namespace CTSModel.Models.Indicators
{
    /// <summary>
    /// Price channel. Its settings are packed into SettingsParam.
    /// BlockHelper has no case for its Name, so a rebuilt copy is a UserIndicator.
    /// </summary>
    public class PriceChannel : Indicator
    {
        public PriceChannel()
        {
            Name = "PriceChannel";
            ScreenName = "Ценовой канал";
        }
    }
}
