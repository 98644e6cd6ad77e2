using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using CTSModel.Enums;
using CTSModel.Models.Indicators;
using Newtonsoft.Json;

namespace CTSModel.Models.Blocks
{
    /// <summary>
    /// A step of a condition: either one indicator or a group of nested blocks. Name is the system
    /// name "block&lt;N&gt;", ScreenName the name the user gave. An empty block has neither
    /// Indicator nor NestedBlock, so both start as null.
    /// </summary>
    public class Block : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public string Name { get; set; }
        public string ScreenName { get; set; }
        public Indicator Indicator { get; set; }
        public ObservableCollection<Block> NestedBlock { get; set; }
        public Block CancelBlock { get; set; }
        public ConditionType Condition { get; set; }
        public MathType MathType { get; set; }
        public RelationType NextRelationType { get; set; }

        bool _isSetected;
        /// <summary>
        /// Selection in the constructor view; screen state, not saved.
        /// </summary>
        [JsonIgnore]
        public bool IsSetected
        {
            get { return _isSetected; }
            set { _isSetected = value; NotifyPropertyChanged(); }
        }
    }
}
