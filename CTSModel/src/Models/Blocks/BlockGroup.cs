using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace CTSModel.Models.Blocks
{
    /// <summary>
    /// A named group of user blocks, listed by their ScreenName. Adding a block to a group replaces
    /// Blocks, so that one notifies the view.
    /// </summary>
    public class BlockGroup : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public string Name { get; set; }

        ObservableCollection<string> _blocks;
        public ObservableCollection<string> Blocks
        {
            get { return _blocks; }
            set { _blocks = value; NotifyPropertyChanged(); }
        }
    }
}
