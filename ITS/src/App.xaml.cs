using System;
using System.Windows;
using BConstructor.Resources.Localization;
using ITS.Views;

namespace ITS
{
    /// <summary>
    /// Программа ITS: подключает словарь строк текущего языка и открывает главное окно
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Возникает после смены языка; передаёт событие LocalizationHelper
        /// </summary>
        public static event EventHandler LanguageChanged;

        /// <summary>
        /// The string dictionary is merged before the main window is built.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            LocalizationHelper.LanguageChanged += (s, a) => LanguageChanged?.Invoke(s, a);
            LocalizationHelper.SetLanguageType(LocalizationHelper.GetLanguageType());
            new MainWindow().Show();
        }
    }
}
