namespace CTSModel.Models.Indicators
{
    /// <summary>
    /// Time condition, counted in candles. Its settings are packed into SettingsParam.
    /// </summary>
    public class TimeBlock : Indicator
    {
        public TimeBlock()
        {
            Name = "Time";
            ScreenName = "Время";
        }
    }
}
