namespace CTSModel.Models.Indicators
{
    /// <summary>
    /// Force Index (iForce). Its settings are packed into SettingsParam.
    /// </summary>
    public class ForceIndex : Indicator
    {
        public ForceIndex()
        {
            Name = "ForceIndex";
            ScreenName = "Force Index";
        }
    }
}
