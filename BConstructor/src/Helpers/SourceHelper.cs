using System.Windows;

namespace BConstructor.Helpers
{
    /// <summary>
    /// Reads message strings from the application's resources (the string dictionary of the
    /// current language, see LocalizationHelper).
    /// </summary>
    public static class SourceHelper
    {
        /// <summary>
        /// Возвращает строку по ключу, а если её нет, сам ключ
        /// </summary>
        public static string GetStringSource(string key)
        {
            return Application.Current?.TryFindResource(key) as string ?? key;
        }
    }
}
