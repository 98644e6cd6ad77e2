namespace CTSModel.Models.Indicators
{
    /// <summary>
    /// Gator Oscillator (iGator). Its settings are packed into SettingsParam.
    /// </summary>
    public class GatorOscillator : Indicator
    {
        public GatorOscillator()
        {
            Name = "GatorOscillator";
            ScreenName = "Gator Oscillator";
        }
    }
}
