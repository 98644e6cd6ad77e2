namespace CTSModel.Models.Indicators
{
    /// <summary>
    /// Standard Deviation (iStdDev). Its settings are packed into SettingsParam.
    /// </summary>
    public class StandartDeviation : Indicator
    {
        public StandartDeviation()
        {
            Name = "StandartDeviation";
            ScreenName = "Standart Deviation";
        }
    }
}
