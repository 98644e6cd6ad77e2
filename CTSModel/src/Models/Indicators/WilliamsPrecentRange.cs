namespace CTSModel.Models.Indicators
{
    /// <summary>
    /// Williams' Percent Range (iWPR). Its settings are packed into SettingsParam.
    /// </summary>
    public class WilliamsPrecentRange : Indicator
    {
        public WilliamsPrecentRange()
        {
            Name = "WilliamsPrecentRange";
            ScreenName = "William's Precent Range";
        }
    }
}
