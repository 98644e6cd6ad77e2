namespace CTSModel.Models.Indicators
{
    /// <summary>
    /// Relative Vigor Index (iRVI). Its settings are packed into SettingsParam.
    /// </summary>
    public class RelativeVigorIndex : Indicator
    {
        public RelativeVigorIndex()
        {
            Name = "RelativeVigorIndex";
            ScreenName = "Relative Vigor Index";
        }
    }
}
