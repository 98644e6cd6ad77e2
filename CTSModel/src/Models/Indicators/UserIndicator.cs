using System.Collections.ObjectModel;
using CTSModel.Enums;
using CTSModel.Models.Line;
using CTSModel.Models.Template;

namespace CTSModel.Models.Indicators
{
    /// <summary>
    /// A user block or custom indicator. JSON reads every Indicator slot into this class, so it
    /// also carries the extras of the other kinds (CandlesCollection of Candles).
    /// </summary>
    public class UserIndicator : Indicator
    {
        public UserIndicator()
        {
            Name = "UserIndicator";
            ParamsDictionary = new ObservableCollection<TplDataType>();
        }

        /// <summary>
        /// MQL4 body of a coded user block.
        /// </summary>
        public string Code { get; set; }
        public string Methods { get; set; }
        /// <summary>
        /// Folder prefix of the custom indicator file for iCustom.
        /// </summary>
        public string Path { get; set; }
        public string GroupName { get; set; }
        public int LineCount { get; set; }
        public int SelectedLine { get; set; }
        public ObservableCollection<IndicatorLine> Lines { get; set; }
        /// <summary>
        /// Input parameters of the custom indicator, in call order.
        /// </summary>
        public ObservableCollection<TplDataType> ParamsDictionary { get; set; }
        public ObservableCollection<BarType> CandlesCollection { get; set; }
    }
}
