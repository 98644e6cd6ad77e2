namespace ITS.Views
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using CTSModel.Models.FolderAndFile;
    using ITS.ViewModels.Base;
    using File = CTSModel.Models.FolderAndFile.File;

    /// <summary>
    /// Главное окно ITS; его модель представления ITSMainViewModel
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        private ITSMainViewModel ViewModel => (ITSMainViewModel)DataContext;

        /// <summary>
        /// A click on a folder makes it the target folder; a click on a file opens it.
        /// </summary>
        private void SavedTree_OnSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (e.NewValue is Folder)
                ViewModel.SelectedFolderCommand.Execute(e.NewValue);
            else if (e.NewValue is File)
                ViewModel.SelectedFileCommand.Execute(e.NewValue);
        }

        /// <summary>
        /// The edit box of a folder marked by RenameFolderCommand starts with its name and takes
        /// the focus.
        /// </summary>
        private void RenameBox_OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var box = (TextBox)sender;
            if (box.IsVisible)
            {
                box.Text = ((Folder)box.DataContext).Name;
                box.Focus();
                box.SelectAll();
            }
        }

        private void RenameBox_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
                Rename((TextBox)sender);
        }

        private void RenameBox_OnLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            Rename((TextBox)sender);
        }

        /// <summary>
        /// Enter or leaving the box confirms the new name; RenameFolder clears the mark, so the
        /// second of the two events does nothing.
        /// </summary>
        private void Rename(TextBox box)
        {
            if (box.DataContext is Folder folder && folder.IsNewFolder)
                ViewModel.RenameFolder(folder, box.Text);
        }
    }
}
