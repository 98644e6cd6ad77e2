namespace CTSModel.Models.Indicators
{
    /// <summary>
    /// Trend condition; its Name maps to BlockType.Trand. Its settings are packed into SettingsParam.
    /// </summary>
    public class Trend : Indicator
    {
        public Trend()
        {
            Name = "Trend";
            ScreenName = "Тренд";
        }
    }
}
