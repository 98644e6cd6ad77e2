/*
 * Holds one file node of a tree for binding: Name and IsSelected raise PropertyChanged through one
 * helper, so a bound view updates when either changes, while Path is a plain property.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace CTSModel.Models.FolderAndFile
{
    /// <summary>
    /// A file of the saved indicators or templates tree; Name is given without extension.
    /// </summary>
    public class File : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName fills in the calling property's name, so setters pass nothing; the
        /// event fires even when the new value equals the old one.
        /// </summary>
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
        /// <summary>
        /// Raises no event, so a bound view is not told when Path changes.
        /// </summary>
        public string Path { get; set; }

        bool _isSelected;
        public bool IsSelected
        {
            get { return _isSelected; }
            set { _isSelected = value; NotifyPropertyChanged(); }
        }
    }
}
