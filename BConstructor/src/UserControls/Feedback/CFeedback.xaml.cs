using System.Diagnostics;
using System.Windows;
using BConstructor.Version;

namespace BConstructor.UserControls.Feedback
{
    /// <summary>
    /// Логика взаимодействия для CFeedback.xaml
    /// </summary>
    public partial class CFeedback : Window
    {
        public CFeedback()
        {
            InitializeComponent();
        }

        /// <summary>
        ///     Открывает страницу поддержки и закрывает окно
        /// </summary>
        private void SupportButton_OnClick(object sender, RoutedEventArgs e)
        {
            Process.Start(SDK.SupportPath);
            Close();
        }
    }
}
