using System.Linq;
using System.Windows;

namespace BConstructor.UserControls.User
{
    /// <summary>
    /// Базовое окно настроек индикатора
    /// </summary>
    public class CWindow : Window
    {
        public CWindow()
        {
            // The dialogs ask for CenterOwner, so the active window becomes the owner.
            Owner = Application.Current?.Windows.OfType<Window>().FirstOrDefault(w => w.IsActive);
        }

        /// <summary>
        ///     Метод сохранения параметров окна
        /// </summary>
        /// <param name="withSave">Определяет передавать ли параметры и закрывать ли окно</param>
        /// <returns>false, если сохранение прервано</returns>
        protected virtual bool Save(bool withSave = true)
        {
            return true;
        }
    }
}
