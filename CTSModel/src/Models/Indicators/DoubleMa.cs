namespace CTSModel.Models.Indicators
{
    /// <summary>
    /// Two moving averages: the fast one against the slow one. Its settings are packed into SettingsParam.
    /// </summary>
    public class DoubleMa : Indicator
    {
        public DoubleMa()
        {
            Name = "DoubleMA";
            ScreenName = "Double MA";
        }
    }
}
