namespace CTSModel.Models.Indicators
{
    /// <summary>
    /// Awesome Oscillator. Its settings are packed into SettingsParam.
    /// BlockHelper has no case for its Name, so a rebuilt copy is a UserIndicator.
    /// </summary>
    public class AwesomeOscillator : Indicator
    {
        public AwesomeOscillator()
        {
            Name = "AwesomeOscillator";
            ScreenName = "Awesome Oscillator";
        }
    }
}
