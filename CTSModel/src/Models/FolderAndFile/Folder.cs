using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace CTSModel.Models.FolderAndFile
{
    /// <summary>
    /// A folder of the saved indicators or templates tree. Files is null when the folder holds no
    /// file. Changes are notified because the tree is highlighted and refilled from code.
    /// </summary>
    public class Folder : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        string _name;
        public string Name
        {
            get { return _name; }
            set { _name = value; NotifyPropertyChanged(); }
        }
        public string Path { get; set; }

        bool _isSelected;
        public bool IsSelected
        {
            get { return _isSelected; }
            set { _isSelected = value; NotifyPropertyChanged(); }
        }

        bool _isNewFolder;
        public bool IsNewFolder
        {
            get { return _isNewFolder; }
            set { _isNewFolder = value; NotifyPropertyChanged(); }
        }

        ObservableCollection<Folder> _folders;
        public ObservableCollection<Folder> Folders
        {
            get { return _folders; }
            set { _folders = value; NotifyPropertyChanged(); }
        }

        ObservableCollection<File> _files;
        public ObservableCollection<File> Files
        {
            get { return _files; }
            set { _files = value; NotifyPropertyChanged(); }
        }
    }
}
