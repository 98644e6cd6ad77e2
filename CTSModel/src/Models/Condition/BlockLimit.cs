using System.ComponentModel;
using System.Runtime.CompilerServices;
using CTSModel.Models.Blocks;

namespace CTSModel.Models.Condition
{
    /// <summary>
    /// A block of a condition with its score. Only enabled limits count in the total, and a new
    /// limit is enabled. Editing a limit replaces its StartBlock, so that one notifies the list.
    /// </summary>
    public class BlockLimit : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        Block _startBlock;
        public Block StartBlock
        {
            get { return _startBlock; }
            set { _startBlock = value; NotifyPropertyChanged(); }
        }
        public bool IsEnabled { get; set; } = true;
        public int StartPower { get; set; }
    }
}
