namespace CTSModel.Models.Indicators
{
    /// <summary>
    /// On Balance Volume (iOBV). Its settings are packed into SettingsParam.
    /// </summary>
    public class OnBalanceVolume : Indicator
    {
        public OnBalanceVolume()
        {
            Name = "OnBalanceVolume";
            ScreenName = "On Balance Volume";
        }
    }
}
