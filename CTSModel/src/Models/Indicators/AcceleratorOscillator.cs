namespace CTSModel.Models.Indicators
{
    /// <summary>
    /// Accelerator Oscillator; its Name "AO" maps to BlockType.AO. Its settings are packed into SettingsParam.
    /// </summary>
    public class AcceleratorOscillator : Indicator
    {
        public AcceleratorOscillator()
        {
            Name = "AO";
            ScreenName = "AO";
        }
    }
}
