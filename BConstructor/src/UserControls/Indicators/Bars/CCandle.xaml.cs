/*
 * WPF user control exposing an integer Value as a dependency property, so XAML can bind or style
 * it.
 */
using System.Windows;
using System.Windows.Controls;

namespace BConstructor.UserControls.Indicators.Bars
{
    public partial class CCandle : UserControl
    {
        public CCandle()
        {
            InitializeComponent();
        }
        public int Value
        {
            get => (int)GetValue(ValueDependencyProperty);
            set => SetValue(ValueDependencyProperty, value);
        }

        /// <summary>
        /// Registered without metadata, so Value defaults to 0 and changes run no callback.
        /// </summary>
        public static DependencyProperty ValueDependencyProperty =
            DependencyProperty.Register("Value", typeof(int), typeof(CCandle));
    }
}
