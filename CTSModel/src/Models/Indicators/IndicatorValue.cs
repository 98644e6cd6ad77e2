namespace CTSModel.Models.Indicators
{
    /// <summary>
    /// A fixed number to compare an indicator with. Its settings are packed into SettingsParam.
    /// </summary>
    public class IndicatorValue : Indicator
    {
        public IndicatorValue()
        {
            Name = "IndicatorValue";
            ScreenName = "Значение";
        }
    }
}
