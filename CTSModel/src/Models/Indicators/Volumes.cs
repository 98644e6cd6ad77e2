namespace CTSModel.Models.Indicators
{
    /// <summary>
    /// Volumes (iVolume). Its settings are packed into SettingsParam.
    /// </summary>
    public class Volumes : Indicator
    {
        public Volumes()
        {
            Name = "Volumes";
            ScreenName = "Volumes";
        }
    }
}
