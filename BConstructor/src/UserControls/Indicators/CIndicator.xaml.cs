using System.Windows.Controls;

namespace BConstructor.UserControls.Indicators
{
    /// <summary>
    /// Логика взаимодействия для CIndicator.xaml
    /// </summary>
    public partial class CIndicator : UserControl
    {

        public CIndicator()
        {
            // Loads the XAML layout; without this call the panel renders empty.
            InitializeComponent();
        }

    }
}
