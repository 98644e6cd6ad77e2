using CTSModel.Enums;

namespace CTSModel.Models.Indicators
{
    /// <summary>
    /// Base of every block a step can hold. Name is the type key that BlockHelper reads to rebuild
    /// the concrete class; all settings of a block are packed into the ";"-separated
    /// SettingsParam. A JSON slot typed as Indicator is read back as a UserIndicator.
    /// </summary>
    public abstract class Indicator
    {
        public string Name { get; set; }
        /// <summary>
        /// Name of a saved preset.
        /// </summary>
        public string UserName { get; set; }
        /// <summary>
        /// Label shown in lists and on the block.
        /// </summary>
        public string ScreenName { get; set; }
        public string SettingsParam { get; set; }
        public TimeFrameType TimeFrame { get; set; }
        public IndicatorWorkMode WorkMode { get; set; }
    }
}
