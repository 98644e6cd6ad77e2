using System.Configuration;

namespace BConstructor.Version
{
    /// <summary>
    /// Addresses of the help, support and projects pages, read from the appSettings of the
    /// program's App.config, and the sections of the block constructor left open when it closed.
    /// </summary>
    public static class SDK
    {
        /// <summary>
        /// Адрес справки (appSettings "HelpPath")
        /// </summary>
        public static string HelpPath => ConfigurationManager.AppSettings["HelpPath"];

        /// <summary>
        /// Адрес страницы поддержки (appSettings "SupportPath")
        /// </summary>
        public static string SupportPath => ConfigurationManager.AppSettings["SupportPath"];

        /// <summary>
        /// Адрес страницы проектов (appSettings "ProjectsPage")
        /// </summary>
        public static string ProjectsPage => ConfigurationManager.AppSettings["ProjectsPage"];

        /// <summary>
        /// Раздел "Дополнительно" конструктора блоков раскрыт
        /// </summary>
        public static bool Advanced { get; set; }

        /// <summary>
        /// Раздел "Пользовательские" конструктора блоков раскрыт
        /// </summary>
        public static bool User { get; set; }

        /// <summary>
        /// Раздел "Стандартные" конструктора блоков раскрыт
        /// </summary>
        public static bool Standart { get; set; }
    }
}
