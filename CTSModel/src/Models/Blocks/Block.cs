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
        Indicator _indicator;
        public Indicator Indicator
        {
            get { return _indicator; }
            set { _indicator = value; NotifyPropertyChanged(); }
        }
        public ObservableCollection<Block> NestedBlock { get; set; }
        public Block CancelBlock { get; set; }

        ConditionType _condition;
        /// <summary>
        /// The operators after this block; the constructor's operator commands change them in place.
        /// </summary>
        public ConditionType Condition
        {
            get { return _condition; }
            set { _condition = value; NotifyPropertyChanged(); }
        }
        MathType _mathType;
        public MathType MathType
        {
            get { return _mathType; }
            set { _mathType = value; NotifyPropertyChanged(); }
        }
        RelationType _nextRelationType;
        public RelationType NextRelationType
        {
            get { return _nextRelationType; }
            set { _nextRelationType = value; NotifyPropertyChanged(); }
        }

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
