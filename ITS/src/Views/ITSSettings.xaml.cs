namespace ITS.Views
{
    using System.Windows;
    using CRUD.Core;
    using CTSModel.Models.App;

    /// <summary>
    /// Окно настроек программы (Settings\settings.ini)
    /// </summary>
    public partial class ITSSettings : Window
    {
        public ITSSettings()
        {
            InitializeComponent();
            DataContext = FileHelper.GetAppSettingsITS();
        }

        /// <summary>
        /// Cancel closes without saving, so the edited copy is dropped.
        /// </summary>
        private void SaveButton_OnClick(object sender, RoutedEventArgs e)
        {
            FileHelper.SaveAppSettingsITS((ApplicationSettings)DataContext);
            Close();
        }
    }
}
