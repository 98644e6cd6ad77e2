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

        private TreeViewItem _selectedItem;

        /// <summary>
        /// A click on a folder makes it the target folder; a click on a file makes its folder the
        /// target (delete, cut and save work on that folder's list) and opens the file. The tree
        /// also moves the selection by itself when the selected item is removed, in the middle of
        /// a command: that choice is applied after the command and opens no file.
        /// </summary>
        private void SavedTree_OnSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            bool byUser = SavedTree.IsKeyboardFocusWithin;
            Dispatcher.BeginInvoke(new System.Action(() =>
            {
                if (e.NewValue is Folder)
                    ViewModel.SelectedFolderCommand.Execute(e.NewValue);
                else if (e.NewValue is File file)
                {
                    ViewModel.SelectedFolderCommand.Execute(FindFolder(ViewModel.NewSaveCollection, file));
                    if (byUser)
                        ViewModel.SelectedFileCommand.Execute(file);
                }
            }));
        }

        private static Folder FindFolder(Folder folder, File file)
        {
            if (folder.Files != null && folder.Files.Contains(file))
                return folder;
            if (folder.Folders != null)
            {
                foreach (var child in folder.Folders)
                {
                    var found = FindFolder(child, file);
                    if (found != null)
                        return found;
                }
            }
            return null;
        }

        private void SavedTree_OnItemSelected(object sender, RoutedEventArgs e)
        {
            _selectedItem = e.OriginalSource as TreeViewItem;
        }

        /// <summary>
        /// The root is not an item of the tree, so the tree item is unselected: the file and
        /// folder buttons would otherwise still act on it while the root is the target.
        /// </summary>
        private void RootButton_OnClick(object sender, RoutedEventArgs e)
        {
            if (_selectedItem != null)
                _selectedItem.IsSelected = false;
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
