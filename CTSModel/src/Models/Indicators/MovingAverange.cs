namespace CTSModel.Models.Indicators
{
    /// <summary>
    /// Moving Average (iMA). Its settings are packed into SettingsParam.
    /// </summary>
    public class MovingAverange : Indicator
    {
        public MovingAverange()
        {
            Name = "MovingAverange";
            ScreenName = "Moving Average";
        }
    }
}
