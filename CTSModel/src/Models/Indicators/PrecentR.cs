namespace CTSModel.Models.Indicators
{
    /// <summary>
    /// Percent Range (%R). Its settings are packed into SettingsParam.
    /// </summary>
    public class PrecentR : Indicator
    {
        public PrecentR()
        {
            Name = "%R";
            ScreenName = "%R";
        }
    }
}
