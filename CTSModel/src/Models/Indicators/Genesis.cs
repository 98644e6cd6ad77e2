namespace CTSModel.Models.Indicators
{
    /// <summary>
    /// Genesis Matrix. Its settings are packed into SettingsParam.
    /// </summary>
    public class Genesis : Indicator
    {
        public Genesis()
        {
            Name = "Genesis Matrix";
            ScreenName = "Genesis Matrix";
        }
    }
}
