namespace CTSModel.Models.App
{
    /// <summary>
    /// Settings of the program (Settings\settings.ini).
    /// </summary>
    public class ApplicationSettings
    {
        /// <summary>
        /// Warn when a user block in use is changed.
        /// </summary>
        public bool UserIndicatorPopupUsage { get; set; }
    }
}
