namespace BConstructor.Resources.Localization
{
    /// <summary>
    /// Язык строк сообщений программы
    /// </summary>
    public enum LanguageType
    {
        Russian,
        English
    }
}
