namespace CTSModel.Models.Indicators
{
    /// <summary>
    /// Parabolic SAR. Its settings are packed into SettingsParam.
    /// </summary>
    public class Parabolic : Indicator
    {
        public Parabolic()
        {
            Name = "Parabolic";
            ScreenName = "Parabolic SAR";
        }
    }
}
