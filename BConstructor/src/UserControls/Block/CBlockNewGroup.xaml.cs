namespace BConstructor.UserControls.Block
{
    using System;
    using System.Windows;

    /// <summary>
    /// Логика взаимодействия для CBlockNewGroup.xaml
    /// </summary>
    public partial class CBlockNewGroup : Window
    {
        private Action<string> _callback = null;

        /// <summary>
        ///     Конструктор окна создания или переименования группы блоков
        /// </summary>
        /// <param name="callback">Получает введенное имя группы</param>
        /// <param name="name">Текущее имя группы (пустое для новой)</param>
        public CBlockNewGroup(Action<string> callback, string name)
        {
            _callback = callback;
            InitializeComponent();
            NameBox.Text = name;
            NameBox.Focus();
        }

        private void SaveButton_OnClick(object sender, RoutedEventArgs e)
        {
            _callback?.Invoke(NameBox.Text);
            Close();
        }
    }
}
