namespace CTSModel.Models.Indicators
{
    /// <summary>
    /// Accumulation/Distribution (iAD). Its settings are packed into SettingsParam.
    /// </summary>
    public class AccumulationDistribution : Indicator
    {
        public AccumulationDistribution()
        {
            Name = "AccumulationDistribution";
            ScreenName = "Accumulation/Distribution";
        }
    }
}
