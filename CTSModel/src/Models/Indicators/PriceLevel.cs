namespace CTSModel.Models.Indicators
{
    /// <summary>
    /// Price level condition. Its settings are packed into SettingsParam.
    /// </summary>
    public class PriceLevel : Indicator
    {
        public PriceLevel()
        {
            Name = "PriceLevel";
            ScreenName = "Уровень цены";
        }
    }
}
