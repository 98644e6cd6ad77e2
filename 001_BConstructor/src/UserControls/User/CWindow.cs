using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace BConstructor.UserControls.User
{
    /// <summary>
    /// Базовое окно настроек индикатора: Enter сохраняет, Escape закрывает
    /// </summary>
    public class CWindow : Window
    {
        public CWindow()
        {
            // The dialogs ask for CenterOwner, so the active window becomes the owner.
            Owner = Application.Current?.Windows.OfType<Window>().FirstOrDefault(w => w.IsActive);
            KeyDown += (s, e) =>
            {
                if (e.Key == Key.Enter)
                    Save();
                else if (e.Key == Key.Escape)
                    Close();
            };
        }

        /// <summary>
        ///     Метод сохранения параметров окна
        /// </summary>
        /// <param name="withSave">Определяет передавать ли параметры и закрывать ли окно</param>
        protected virtual void Save(bool withSave = true)
        {
        }
    }
}
