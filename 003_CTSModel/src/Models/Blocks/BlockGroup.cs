using System.Collections.ObjectModel;

namespace CTSModel.Models.Blocks
{
    /// <summary>
    /// A named group of user blocks, listed by their ScreenName.
    /// </summary>
    public class BlockGroup
    {
        public string Name { get; set; }
        public ObservableCollection<string> Blocks { get; set; }
    }
}
