using CTSModel.Models.Blocks;

namespace CTSModel.Models.Tralls
{
    /// <summary>
    /// A trailing stop started by a block.
    /// </summary>
    public class Trall
    {
        public Block StartBlock { get; set; }
    }
}
