namespace CTSModel.Models.Indicators
{
    /// <summary>
    /// The MQL4 Point() value of the symbol. Its settings are packed into SettingsParam.
    /// </summary>
    public class Point : Indicator
    {
        public Point()
        {
            Name = "Point";
            ScreenName = "Point";
        }
    }
}
