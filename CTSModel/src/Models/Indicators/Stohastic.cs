namespace CTSModel.Models.Indicators
{
    /// <summary>
    /// Stochastic Oscillator (iStochastic). Its settings are packed into SettingsParam.
    /// </summary>
    public class Stohastic : Indicator
    {
        public Stohastic()
        {
            Name = "Stohastic";
            ScreenName = "Stochastic";
        }
    }
}
