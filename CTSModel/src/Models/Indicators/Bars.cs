namespace CTSModel.Models.Indicators
{
    /// <summary>
    /// Price of a bar: close, open, high or low. Its settings are packed into SettingsParam.
    /// </summary>
    public class Bars : Indicator
    {
        public Bars()
        {
            Name = "Bars";
            ScreenName = "Bars";
        }
    }
}
