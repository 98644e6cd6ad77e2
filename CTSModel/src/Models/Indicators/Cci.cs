namespace CTSModel.Models.Indicators
{
    /// <summary>
    /// Commodity Channel Index. Its settings are packed into SettingsParam.
    /// </summary>
    public class Cci : Indicator
    {
        public Cci()
        {
            Name = "CCI";
            ScreenName = "CCI";
        }
    }
}
