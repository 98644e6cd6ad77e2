namespace CTSModel.Models.Indicators
{
    /// <summary>
    /// Envelopes (iEnvelopes). Its settings are packed into SettingsParam.
    /// </summary>
    public class Envelopes : Indicator
    {
        public Envelopes()
        {
            Name = "Envelopes";
            ScreenName = "Envelopes";
        }
    }
}
