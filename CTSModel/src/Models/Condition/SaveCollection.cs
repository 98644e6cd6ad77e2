using System.Collections.ObjectModel;
using CTSModel.Models.Blocks;
using CTSModel.Models.Tralls;

namespace CTSModel.Models.Condition
{
    /// <summary>
    /// A saved ITS indicator (.its file): the buy and sell conditions. Patn is the path of the file
    /// it was loaded from. Both ConditionLimits exist from the start.
    /// </summary>
    public class SaveCollection
    {
        public SaveCollection()
        {
            ConditionLimitBuy = new ConditionLimit();
            ConditionLimitSell = new ConditionLimit();
        }

        public string Name { get; set; }
        public string Patn { get; set; }
        public ConditionLimit ConditionLimitBuy { get; set; }
        public ConditionLimit ConditionLimitSell { get; set; }
        public ObservableCollection<ObservableCollection<Block>> OpenBuy { get; set; }
        public ObservableCollection<ObservableCollection<Block>> OpenSell { get; set; }
        public ObservableCollection<ObservableCollection<Block>> CloseBuy { get; set; }
        public ObservableCollection<ObservableCollection<Block>> CloseSell { get; set; }
        public ObservableCollection<Trall> Tralls { get; set; }
    }
}
