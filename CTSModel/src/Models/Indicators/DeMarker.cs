namespace CTSModel.Models.Indicators
{
    /// <summary>
    /// DeMarker (iDeMarker). Its settings are packed into SettingsParam.
    /// </summary>
    public class DeMarker : Indicator
    {
        public DeMarker()
        {
            Name = "DeMarker";
            ScreenName = "DeMarker";
        }
    }
}
