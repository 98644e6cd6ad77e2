using CTSModel.Models.Indicators;

namespace CTSModel.Models.Exit
{
    /// <summary>
    /// Closes the whole order or a part of it; SettingsParam holds "mode;percent;closeNew".
    /// </summary>
    public class ExitParamsBlock : Indicator
    {
        public ExitParamsBlock()
        {
            Name = "ExitParamsBlock";
            ScreenName = "Закрыть ордер";
        }
    }
}
