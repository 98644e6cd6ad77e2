using System;
using System.Windows;

namespace BConstructor.UserControls.Folders
{
    /// <summary>
    /// Логика взаимодействия для CNewFolder.xaml
    /// </summary>
    public partial class CNewFolder : Window
    {
        private Action<string> _callback = null;

        /// <summary>
        ///     Конструктор окна создания папки; введенное имя передается в callback
        /// </summary>
        public CNewFolder(Action<string> callback)
        {
            _callback = callback;
            InitializeComponent();
            NameBox.Focus();
        }

        private void SaveButton_OnClick(object sender, RoutedEventArgs e)
        {
            _callback?.Invoke(NameBox.Text);
            Close();
        }
    }
}
