namespace CTSModel.Models.Indicators
{
    /// <summary>
    /// Levels condition (no timeframe). Its settings are packed into SettingsParam.
    /// </summary>
    public class Levels : Indicator
    {
        public Levels()
        {
            Name = "Levels";
            ScreenName = "Уровни";
        }
    }
}
