using System.Collections.ObjectModel;

namespace CTSModel.Models.Condition
{
    /// <summary>
    /// Start and end limits of one direction with their total scores. Both lists exist from the
    /// start.
    /// </summary>
    public class ConditionLimit
    {
        public ConditionLimit()
        {
            BlockLimitStart = new ObservableCollection<BlockLimit>();
            BlockLimitEnd = new ObservableCollection<BlockLimit>();
        }

        public ObservableCollection<BlockLimit> BlockLimitStart { get; set; }
        public ObservableCollection<BlockLimit> BlockLimitEnd { get; set; }
        public int StartTotalPower { get; set; }
        public int EndTotalPower { get; set; }
        public bool StartPowerEnabled { get; set; }
        public bool EndPowerEnabled { get; set; }
    }
}
