using System.Windows;
using System.Windows.Controls;

namespace BConstructor.UserControls.Constructor
{
    /// <summary>
    /// Логика взаимодействия для CCBlock.xaml
    /// </summary>
    public partial class CCBlock : UserControl
    {
        public CCBlock()
        {
            // Builds the XAML tree; CIndicator and RelationBlock are null before this call.
            InitializeComponent();
        }
    }

}
