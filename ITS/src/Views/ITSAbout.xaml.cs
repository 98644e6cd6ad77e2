namespace ITS.Views
{
    using System.Reflection;
    using System.Windows;

    /// <summary>
    /// Окно "О программе": имя и версия программы
    /// </summary>
    public partial class ITSAbout : Window
    {
        public ITSAbout()
        {
            InitializeComponent();
            var name = Assembly.GetExecutingAssembly().GetName();
            NameText.Text = name.Name;
            VersionText.Text = "Версия " + name.Version;
        }
    }
}
