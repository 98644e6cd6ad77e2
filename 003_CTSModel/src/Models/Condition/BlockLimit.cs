using CTSModel.Models.Blocks;

namespace CTSModel.Models.Condition
{
    /// <summary>
    /// A block of a condition with its score. Only enabled limits count in the total, and a new
    /// limit is enabled.
    /// </summary>
    public class BlockLimit
    {
        public Block StartBlock { get; set; }
        public bool IsEnabled { get; set; } = true;
        public int StartPower { get; set; }
    }
}
