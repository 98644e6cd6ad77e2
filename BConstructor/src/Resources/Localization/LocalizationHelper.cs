using System;
using System.Linq;
using System.Windows;

namespace BConstructor.Resources.Localization
{
    /// <summary>
    /// Keeps the language of the message strings and swaps the string dictionary merged into the
    /// application's resources. The choice lives for the run only; every start is Russian.
    /// </summary>
    public static class LocalizationHelper
    {
        private static LanguageType _languageType = LanguageType.Russian;

        /// <summary>
        /// Возникает после смены языка
        /// </summary>
        public static event EventHandler LanguageChanged;

        /// <summary>
        /// Возвращает текущий язык
        /// </summary>
        public static LanguageType GetLanguageType()
        {
            return _languageType;
        }

        /// <summary>
        /// Устанавливает язык и подключает его словарь строк
        /// </summary>
        public static void SetLanguageType(LanguageType type)
        {
            _languageType = type;

            var application = Application.Current;
            if (application != null)
            {
                // The dictionary of the other language is found by its file name, whether
                // App.xaml or an earlier call merged it, and is replaced at the same place.
                var dictionaries = application.Resources.MergedDictionaries;
                var old = dictionaries.FirstOrDefault(t => t.Source != null
                    && t.Source.OriginalString.IndexOf("/Localization/Strings.", StringComparison.OrdinalIgnoreCase) >= 0);

                var dictionary = new ResourceDictionary
                {
                    Source = new Uri(type == LanguageType.English
                        ? "pack://application:,,,/BConstructor;component/src/Resources/Localization/Strings.en.xaml"
                        : "pack://application:,,,/BConstructor;component/src/Resources/Localization/Strings.ru.xaml")
                };

                if (old != null)
                    dictionaries[dictionaries.IndexOf(old)] = dictionary;
                else
                    dictionaries.Add(dictionary);
            }

            LanguageChanged?.Invoke(null, EventArgs.Empty);
        }
    }
}
