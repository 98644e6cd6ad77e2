namespace CTSModel.Models.Indicators
{
    /// <summary>
    /// The MQL4 constant EMPTY_VALUE. Its settings are packed into SettingsParam.
    /// </summary>
    public class EmptyValue : Indicator
    {
        public EmptyValue()
        {
            Name = "EmptyValue";
            ScreenName = "EMPTY_VALUE";
        }
    }
}
