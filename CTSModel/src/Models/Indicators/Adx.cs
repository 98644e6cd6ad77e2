namespace CTSModel.Models.Indicators
{
    /// <summary>
    /// Average Directional Movement Index (iADX). Its settings are packed into SettingsParam.
    /// </summary>
    public class Adx : Indicator
    {
        public Adx()
        {
            Name = "ADX";
            ScreenName = "ADX";
        }
    }
}
