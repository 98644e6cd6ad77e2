namespace CTSModel.Models.Indicators
{
    /// <summary>
    /// Money Flow Index (iMFI). Its settings are packed into SettingsParam.
    /// </summary>
    public class MoneyFlowIndex : Indicator
    {
        public MoneyFlowIndex()
        {
            Name = "MoneyFlowIndex";
            ScreenName = "Money Flow Index";
        }
    }
}
