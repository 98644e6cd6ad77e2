/*
 * Holds Block lists for buys and sells; Buys holds a list of Block lists.
 */
using System.Collections.Generic;

namespace CTSModel.Models.Blocks
{
    public class BlockSequence
    {
        public List<Block> BuyBlocks { get; set; }
        public List<List<Block>> Buys { get; set; }
        public List<Block> SellBlocks { get; set; }
    }
}
