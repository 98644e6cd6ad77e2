/*
 * Runs a WPF window where the user builds a condition as a tree of Block objects. Each block holds
 * an indicator or a NestedBlock list of children, and siblings are linked left to right by
 * NextRelationType (And/Or). The constructor fills the indicator palettes, seeds the top-level
 * _blocks list (bound to BlockList) with the block being edited, and builds three commands that
 * XAML reaches through DataContext = this. The button handlers read IsSetected flags on the top
 * level and one level down to delete, group, ungroup and duplicate blocks, mostly rebuilding
 * groups from DuplicateBlock copies. Save hands the first top-level block to CallbackAction, and
 * the Closing handler clears every selection flag in the tree.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using BConstructor.Commands;
using BConstructor.Helpers;
using BConstructor.Helpers.BlockConstr;
using BConstructor.UserControls.Constructor;
using BConstructor.UserControls.Constructor.Code;
using BConstructor.Utils;
using CRUD.Core;
using CTSModel.Enums;
using CTSModel.Models.Blocks;
using CTSModel.Models.Indicators;

namespace BConstructor.Views.Main
{
    using Block = CTSModel.Models.Blocks.Block;
    /// <summary>
    /// Логика взаимодействия для ConstructorView.xaml
    /// </summary>
    public partial class ConstructorView : Window
    {
        /// <summary>
        /// All three commands are assigned in the constructor before DataContext is set, so XAML
        /// bindings find them already built. The window raises no property change notifications, so
        /// replacing a command later would not reach existing bindings.
        /// </summary>
        public ICommand AddBlockCommand { get; set; }
        public ICommand SettingsCommand { get; set; }
        public ICommand EditCommand { get; set; }

        /// <summary>
        /// _indicators holds the built-in palette and user_indicators holds the saved user blocks.
        /// InitializeIndicators replaces both with new collections on every call and rebinds them
        /// to their lists.
        /// </summary>
        ObservableCollection<Indicator> _indicators = null;
        ObservableCollection<Indicator> user_indicators = null;
        /// <summary>
        /// This is the same instance that the handlers later read back through
        /// BlockList.Items.SourceCollection, so changing either reference changes the visible tree.
        /// </summary>
        private ObservableCollection<Block> _blocks = null;

        /// <summary>
        /// Receives the finished root block when Save succeeds. If it is null, Save only closes the
        /// window.
        /// </summary>
        public Action<Block> CallbackAction = null;

        /// <summary>
        /// SetBlocks puts this very instance into _blocks. In-place edits made here, such as
        /// removing its nested children, therefore change the caller's object even when the window
        /// is cancelled.
        /// </summary>
        public Block ChangeBlock = null;

        /// <summary>
        /// Passed unchanged to every ParserHelper.GetSetingsFromBlock call.
        /// </summary>
        private bool is_cts = false;

        public ConstructorView(Action<Block> callbackAction = null, Block changeBlock = null, CreateBlockType type = CreateBlockType.AddNewStep, bool is_cts = false)
        {
            // Subscribed first so that selection flags are cleared whichever way the window
            // closes.
            this.Closing += new CancelEventHandler(ConstructorView_Closing);
            this.is_cts = is_cts;

            CallbackAction = callbackAction;
            ChangeBlock = changeBlock;
            // Flips IsSetected on the Block passed as the command parameter, so a second click
            // deselects it. Parameters that are not a Block are ignored.
            EditCommand = new DelegateCommand(
                t =>
                {
                    Block block = t as Block;
                    SetSelectedBlock(block);
                }, null
            );
            // Must run before the switch and the Initialize calls, because they use the XAML-named
            // elements Constr, IndicatorsList, UserList, UserExp and BlockList.
            InitializeComponent();

            // A CreateBlockType not listed here leaves the window title as XAML set it.
            switch (type)
            {
                case CreateBlockType.AddNewStep: Constr.Title = "Добавить шаг"; break;
                case CreateBlockType.EditStep: Constr.Title = "Редактировать шаг"; break;
                case CreateBlockType.AddCancelBlock: Constr.Title = "Добавить отменящий блок"; break;
                case CreateBlockType.EditCancelBlock: Constr.Title = "Редактировать отменяющий блок"; break;
                case CreateBlockType.InsertStepBefore: Constr.Title = "Вставить шаг слева"; break;
                case CreateBlockType.InsertStepAfter: Constr.Title = "Вставить шаг справа"; break;
            }
            // The order matters: InitializeBlocks creates _blocks, and SetBlocks then adds
            // ChangeBlock to it. Calling SetBlocks first would dereference a null collection.
            InitializeIndicators();
            InitializeBlocks();
            SetBlocks();
            // A palette Indicator parameter is matched by reference to the block holding it, and
            // the settings result is stored back on that block. A Block parameter opens its
            // settings. If its indicator is a UserIndicator, the saved definition is then loaded
            // by ScreenName and opened for viewing.
            SettingsCommand = new DelegateCommand(
                t =>
                {
                    Block block = t as Block;
                    if (block == null)
                    {
                        if (t is UserIndicator)
                        {
                            Console.WriteLine("USER INDICATOR");
                        }
                        Indicator indicator = t as Indicator;
                        Block tempBlock = null;
                        if (indicator != null)
                        {
                            // tempBlock is null when no block in the tree holds this exact
                            // indicator instance. The callback then assigns nothing, because no
                            // tree entry equals null.
                            tempBlock = Searchindicator(indicator, _blocks);
                            ParserHelper.GetSetingsFromBlock(indicator,
                                    tt =>
                                    {
                                        SetBlockIndicator(tt, tempBlock, _blocks);
                                    }, is_cts
                                );
                        }
                    }
                    if (block != null)
                    {
                        ParserHelper.GetSetingsFromBlock(block,
                                new Action<Block>(tt =>
                                    {
                                        SetBlockParam(tt, _blocks);
                                    }), is_cts
                            );
                        if (block.Indicator is UserIndicator userIndicator)
                        {
                            // The full saved block is fetched by ScreenName, because palette
                            // UserIndicators carry only Name and ScreenName. A saved UserIndicator
                            // with non-empty Code opens the code editor, and a saved block whose
                            // indicator is not a UserIndicator opens the visual BlockConstructor.
                            // A saved UserIndicator with empty Code opens nothing. Both dialogs
                            // are modal, and their result callbacks are empty.
                            Block userBlock = FileHelper.GetItsUserIndicator(userIndicator.ScreenName);
                            if(userBlock != null)
                            {
                                if (userBlock.Indicator is UserIndicator savedIndicator)
                                {
                                    if (!String.IsNullOrEmpty(savedIndicator.Code))
                                    {
                                        BCCodeEditor bcCodeEditor = new BCCodeEditor(result =>
                                        {
                                        }, BConstructor.Helpers.BlockConstr.BcHelper.GetBlockITS(userBlock.ScreenName), true);
                                        bcCodeEditor.ShowDialog();
                                    }
                                }
                                else
                                {
                                    BlockConstructor blockCode = new BlockConstructor(result =>
                                        {

                                        }, BConstructor.Helpers.BlockConstr.BcHelper.GetBlockITS(userBlock.ScreenName),
                                        false, true, userIndicator.ScreenName);
                                    blockCode.ShowDialog();
                                }
                            }
                        }
                    }
                }, null
            );

            // The palettes are rebuilt before the add, so the clicked Indicator object goes into
            // the tree while the palette shows fresh instances. Clicking the same entry twice
            // therefore yields two separate indicator objects, and the user list is reloaded from
            // the saved blocks. A parameter that is not an Indicator still rebuilds the palettes
            // but adds nothing.
            AddBlockCommand = new DelegateCommand(
                t =>
                {
                    if (_indicators != null)
                        _indicators.Clear();
                    InitializeIndicators();
                    Indicator item = t as Indicator;
                    if (item != null)
                    {
                        _blocks.Add(new Block()
                        {
                            Indicator = item
                        });
                    }
                }, null
            );
            // Set last, so that bindings evaluated from here on see all three commands already
            // constructed.
            DataContext = this;
        }

        /// <summary>
        /// Blocks, including ChangeBlock and the block handed to the callback, outlive the window,
        /// so their selection flags are cleared throughout the tree.
        /// </summary>
        private void ConstructorView_Closing(object sender, CancelEventArgs e)
        {
            if (_blocks != null)
            {
                foreach (var block in _blocks)
                {
                    ResetBlockSelection(block);
                }
            }
        }

        private void SetSelectedBlock(Block block)
        {
            if (block != null)
            {
                block.IsSetected = !block.IsSetected;
            }
        }

        /// <summary>
        /// Depth-first search that compares Indicator by reference. The loop never stops at a hit,
        /// so the last match in list order wins, and a later sibling's nested match overrides an
        /// earlier direct match. A matching block's own children are not searched. Returns null for
        /// a null list or when nothing matches.
        /// </summary>
        private Block Searchindicator(Indicator indicator, ObservableCollection<Block> blocks)
        {
            Block block = null;
            if (blocks != null)
            {
                for (int i = 0; i < blocks.Count; i++)
                {
                    if (blocks[i].Indicator == indicator)
                        block = blocks[i];
                    else
                    {
                        if (blocks[i].NestedBlock != null && blocks[i].NestedBlock.Count > 0)
                        {
                            var found = Searchindicator(indicator, blocks[i].NestedBlock);
                            if (found != null)
                                block = found;
                        }
                    }
                }
            }
            return block;
        }

        /// <summary>
        /// Sets Indicator on every tree entry that is the given block, compared by reference. The
        /// children of a matching block are not visited.
        /// </summary>
        private void SetBlockIndicator(Indicator indicator, Block block, ObservableCollection<Block> blocks)
        {
            if (blocks != null)
            {
                for (int i = 0; i < blocks.Count; i++)
                {
                    if (blocks[i] == block)
                        blocks[i].Indicator = indicator;
                    else
                    {
                        if (blocks[i].NestedBlock != null && blocks[i].NestedBlock.Count > 0)
                        {
                            SetBlockIndicator(indicator, block, blocks[i].NestedBlock);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Assigning an ObservableCollection slot raises a Replace change even when the item is the
        /// same instance, so the bound list refreshes that entry.
        /// </summary>
        private void SetBlockParam(Block block, ObservableCollection<Block> blocks)
        {
            if (blocks != null)
            {
                for (int i = 0; i < blocks.Count; i++)
                {
                    if (blocks[i] == block)
                        blocks[i] = block;
                    else
                    {
                        if (blocks[i].NestedBlock != null && blocks[i].NestedBlock.Count > 0)
                        {
                            SetBlockParam(block, blocks[i].NestedBlock);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// ChangeBlock is added only when it has an indicator or a NestedBlock list, and an empty
        /// list also counts. A null or bare block starts the window with an empty tree.
        /// </summary>
        private void SetBlocks()
        {
            if (ChangeBlock != null && (ChangeBlock.NestedBlock != null || ChangeBlock.Indicator != null))
            {
                _blocks.Add(ChangeBlock);
            }
        }

        /// <summary>
        /// Each call creates new indicator objects, so previously shown palette instances are no
        /// longer referenced by the lists.
        /// </summary>
        private void InitializeIndicators()
        {
            _indicators = new ObservableCollection<Indicator>();
            user_indicators = new ObservableCollection<Indicator>();

            _indicators.Add(new AcceleratorOscillator());
            _indicators.Add(new Adx());
            _indicators.Add(new Atr());
            _indicators.Add(new Cci());
            _indicators.Add(new DoubleMa());
            _indicators.Add(new Genesis());
            _indicators.Add(new MACD());
            _indicators.Add(new Parabolic());
            _indicators.Add(new PrecentR());
            _indicators.Add(new Rsi());
            _indicators.Add(new Stohastic());
            _indicators.Add(new Trend());
            _indicators.Add(new TimeBlock());
            _indicators.Add(new Profit());
            _indicators.Add(new Candles());
            _indicators.Add(new Levels());
            _indicators.Add(new PriceLevel());

            List<Block> blocks = BConstructor.Helpers.BlockConstr.BcHelper.GetBlocks();
            // The user-indicator section is hidden when nothing has been saved.
            if(blocks.Count == 0)
            {
                UserExp.Visibility = Visibility.Collapsed;
            }

            foreach(Block block in blocks)
            {
                // Only Name and ScreenName are carried over. SettingsCommand later reloads the
                // full saved block by ScreenName.
                user_indicators.Add(new UserIndicator()
                {
                    Name = block.Name,
                    ScreenName = block.ScreenName
                });
            }

            IndicatorsList.ItemsSource = _indicators;
            UserList.ItemsSource = user_indicators;
        }

        private void InitializeBlocks()
        {
            _blocks = new ObservableCollection<Block>();
            BlockList.ItemsSource = _blocks;
        }

        /// <summary>
        /// Deep copy like DuplicateBlock, but the root's NextRelationType is left at the new
        /// Block's default. That lets the copy become a group's last item or a top-level block
        /// without carrying its old link. Children are copied with DuplicateBlock and keep their
        /// links. A null input gives a blank Block, and an empty NestedBlock list is not copied.
        /// </summary>
        private Block DuplicateWithoutNext(Block duplicate)
        {
            Block temp = new Block();
            if(duplicate != null)
            {
                temp.Condition = duplicate.Condition;
                temp.MathType = duplicate.MathType;
                temp.Name = duplicate.Name;
                temp.ScreenName = duplicate.ScreenName;
                if(duplicate.Indicator != null)
                {
                    temp.Indicator = BlockHelper.GetIndicator(duplicate.Indicator);
                }
                if(duplicate.NestedBlock != null && duplicate.NestedBlock.Count > 0)
                {
                    temp.NestedBlock = new ObservableCollection<Block>();
                    foreach(Block block in duplicate.NestedBlock)
                    {
                        temp.NestedBlock.Add(DuplicateBlock(block));
                    }
                }
            }
            return temp;
        }

        /// <summary>
        /// Recursive deep copy of the condition, math type, names, indicator (via
        /// BlockHelper.GetIndicator), link and children. IsSetected is not copied, so a copy does
        /// not carry the source's selection. An empty child list is left at the Block default.
        /// </summary>
        private Block DuplicateBlock(Block duplicate)
        {
            Block temp = new Block();
            if (duplicate != null)
            {
                temp.Condition = duplicate.Condition;
                temp.MathType = duplicate.MathType;
                temp.Name = duplicate.Name;
                temp.ScreenName = duplicate.ScreenName;
                if (duplicate.Indicator != null)
                {
                    temp.Indicator = BlockHelper.GetIndicator(duplicate.Indicator);
                }
                // Unlike DuplicateWithoutNext, this carries over the link to the next sibling.
                temp.NextRelationType = duplicate.NextRelationType;
                if (duplicate.NestedBlock != null && duplicate.NestedBlock.Count > 0)
                {
                    temp.NestedBlock = new ObservableCollection<Block>();
                    foreach (Block block in duplicate.NestedBlock)
                    {
                        temp.NestedBlock.Add(DuplicateBlock(block));
                    }
                }
            }
            return temp;
        }

        private void Delete_OnClick(object sender, RoutedEventArgs e)
        {
            // temp is the same collection as _blocks, so removing through either one changes both.
            ObservableCollection<Block> temp = BlockList.Items.SourceCollection as ObservableCollection<Block>;
            // The error message appears only for an empty tree. A non-empty tree with nothing
            // selected still goes through the nested passes below.
            if (temp != null && temp.Count > 0)
            {
                // Selected top-level blocks are removed together with their whole subtrees.
                var selected = temp.Where(t => t.IsSetected).ToList();

                foreach (var block in selected)
                {
                    _blocks.Remove(block);
                }

                // A snapshot, so that copies the dissolve step appends to temp are not visited
                // again.
                var copy = temp.ToList();

                for (int index = 0; index < copy.Count; index++)
                {
                    var block = copy[index];
                    if(block.NestedBlock != null)
                    {
                        // Links are repaired before removal. For a selected child at index i > 0,
                        // the previous sibling's link becomes None unless either of the two links
                        // is Or, and at the last index it always becomes None. Example: in [A And
                        // B And C] with C selected, B's link goes from And to None, giving [A And
                        // B]. A selected first child changes no link.
                        for (int i = 0; i < block.NestedBlock.Count; i++)
                        {
                            var t = block.NestedBlock[i];
                            if (i > 0)
                            {
                                if(t.IsSetected)
                                {
                                    if(!(block.NestedBlock[i - 1].NextRelationType == RelationType.Or || block.NestedBlock[i].NextRelationType == RelationType.Or) || i == block.NestedBlock.Count - 1)
                                        block.NestedBlock[i - 1].NextRelationType = RelationType.None;
                                }
                            }
                        }
                    }
                    if (block.NestedBlock != null)
                    {
                        // A group with exactly one child and no selection also meets the
                        // single-remaining-child test and is dissolved.
                        var temporary = block.NestedBlock.Where(tt => tt.IsSetected).ToList();
                        // When exactly one child would remain, the group is dissolved. A copy of
                        // the remaining child, with that child's relation, is appended at the top
                        // level, and the group is emptied but left in place.
                        if (block.NestedBlock.Count - temporary.Count == 1)
                        {
                            var i = DuplicateBlock(block.NestedBlock.FirstOrDefault(tt => !tt.IsSetected));
                            temp.Add(i);

                            block.NestedBlock.Clear();
                        }
                        else
                        {
                            // When every child is selected, all of them are removed, and an empty
                            // group stays at the top level.
                            block.NestedBlock.RemoveAll(temporary);
                        }
                    }
                }
            }
            else
                System.Windows.MessageBox.Show("Необходимо выбрать хотя бы один блок для удаления", "Ошибка");
        }

        private void ConnectAnd_OnClick(object sender, RoutedEventArgs e)
        {
            ConnectBlocks(RelationType.And);
        }

        private void ConnectOr_OnClick(object sender, RoutedEventArgs e)
        {
            ConnectBlocks(RelationType.Or);
        }

        /// <summary>
        /// Collects selected children exactly one level below the given blocks, in tree order.
        /// Selected top-level blocks and deeper descendants are not included.
        /// </summary>
        private List<Block> GetSelectedBlockList(List<Block> blocks)
        {
            List<Block> temp = new List<Block>();
            if (blocks != null)
            {
                foreach (var t in blocks)
                {
                    if (t.NestedBlock != null)
                    {
                        foreach (var ttt in t.NestedBlock)
                        {
                            if (ttt.IsSetected)
                                temp.Add(ttt);
                        }
                    }
                }
            }
            return temp;
        }
        private void ConnectBlocks(RelationType type)
        {
            ObservableCollection<Block> temp = BlockList.Items.SourceCollection as ObservableCollection<Block>;
            // The shape of the current selection, classified by CheckMultipluType, decides which
            // grouping routine applies the requested relation.
            var muiltiplyType = CheckMultipluType();
            Console.WriteLine(muiltiplyType);
            switch (muiltiplyType)
            {
                case MultipluType.BlockByBlock:
                    // BlockByBlock mode needs at least two top-level blocks. Combining one block is
                    // ignored without a message.
                    if (temp != null && temp.Count > 1)
                    {
                        // Members follow top-level list order, not the order in which they were
                        // clicked.
                        var selected = temp.Where(t => t.IsSetected);

                        Block block = MuilpluIndicators(type, selected.ToList());

                        if (block != null)
                        {
                            // The new group is appended at the end, and the selected originals are
                            // removed afterwards. The combined block therefore appears after the
                            // unselected ones.
                            _blocks.Add(block);
                            var items = temp.Where(t => t.IsSetected).ToList();
                            foreach (var item in items)
                            {
                                _blocks.Remove(item);
                            }

                            foreach (var t in temp)
                            {
                                ResetBlockSelection(t);
                            }
                        }
                    }
                    break;
                case MultipluType.OrGroupByBlock:
                    // Most OrGroupByBlock paths edit existing groups in place and return an empty group.
                    // That empty result is only added if it received content or an indicator.
                    Block newBlock = MultipluOrAndBlocks(type, temp.ToList());
                    if (newBlock != null)
                    {
                        if (newBlock.NestedBlock.Count != 0 || newBlock.Indicator != null)
                        {
                            _blocks.Add(newBlock);
                        }
                        // Selected top-level blocks are removed after their copies have been
                        // merged, and all flags are then cleared.
                        var items = temp.Where(t => t.IsSetected).ToList();
                        foreach (var item in items)
                        {
                            _blocks.Remove(item);
                        }
                        foreach (var t in temp)
                        {
                            ResetBlockSelection(t);
                        }
                    }
                    break;
                case MultipluType.OrGroupByOrGroup:
                    MultipluOrAndOr();
                    break;
                case MultipluType.Unknow:
                    System.Windows.MessageBox.Show("Ошибка группировки блоков", "Ошибка");
                    break;
            }
        }

        private void ResetBlockSelection(Block block)
        {
            if (block != null)
            {
                block.IsSetected = false;
                if (block.NestedBlock != null)
                {
                    foreach (var t in block.NestedBlock)
                    {
                        ResetBlockSelection(t);
                    }
                }
            }
        }

        /// <summary>
        /// The checks run in order, and the first match wins. BlockByBlock: two or more top blocks,
        /// two or more of them selected, none nested. OrGroupByBlock: exactly one nested block
        /// selected. OrGroupByOrGroup: the number of top blocks equals the number of selected nested
        /// blocks. Anything else gives Unknow and an error message.
        /// </summary>
        private MultipluType CheckMultipluType()
        {
            MultipluType multipluType = MultipluType.Unknow;
            ObservableCollection<Block> temp = BlockList.Items.SourceCollection as ObservableCollection<Block>;
            if (temp != null)
            {
                var selected = GetSelectedBlockList(temp.ToList());
                // Example: with three top blocks, two of them selected and no selected children,
                // the result is BlockByBlock. With one selected child, the result is
                // OrGroupByBlock whatever the top-level selection is. An empty tree matches the
                // last check, because zero equals zero.
                if (temp.Count > 1 && selected.Count == 0)
                {
                    var temporary = temp.Where(t => t.IsSetected);
                    if (temporary.Count() > 1)
                        return MultipluType.BlockByBlock;
                }
                if (temp.Count >= 1 && selected.Count == 1)
                    return MultipluType.OrGroupByBlock;
                if (temp.Count == selected.Count)
                    return MultipluType.OrGroupByOrGroup;
            }
            return multipluType;
        }

        /// <summary>
        /// сгруппировать  1 блок +
        /// </summary>
        /// <param name="type"></param>
        /// <param name="indicators"></param>
        /// <returns></returns>
        private Block MultipluOrAndBlocks(RelationType type, List<Block> indicators)
        {
            Block block = null;
            if (indicators != null)
            {
                // Every branch below edits groups already in the tree. This returned group is not
                // filled anywhere in this method.
                block = new Block();
                block.NestedBlock = new ObservableCollection<Block>();
                // First would throw if no top-level block had a NestedBlock list. In this mode one
                // always does, because the selected child lives in such a list.
                var firstGroup = indicators.First(r => r.NestedBlock != null);

                // Every top-level block with an indicator counts as an outlier, whether it is
                // selected or not.
                var outliers = indicators.Where(t => t.Indicator != null).ToList();
                // With no top-level indicators, only And does anything. Copies of the last top-level
                // group's children are appended to the selected nested block's own children, and the
                // link before them becomes And. A child of the last group itself is left as it is.
                if (outliers.Count == 0)
                {
                    var toAdd = GetSelectedBlockList(indicators).FirstOrDefault();
                    if (toAdd != null && firstGroup != null)
                    {
                        for (int i = 0; i < indicators.Count; i++)
                        {
                            var item = indicators[i];
                            if (firstGroup == item)
                            {
                                if (item.NestedBlock != null)
                                {
                                    for (int j = 0; j < item.NestedBlock.Count; j++)
                                    {
                                        var tt = item.NestedBlock[j];
                                        if (tt == toAdd)
                                        {
                                            // Only a selection inside the first group is handled,
                                            // and only with And. Example: with first group [A Or
                                            // B] where A is selected, and last group [C And D],
                                            // the first group becomes [[A' And C' And D'] Or B].
                                            // The second group is unchanged.
                                            var lastBlock = indicators.LastOrDefault();
                                            if (lastBlock != null && lastBlock != item)
                                            {
                                                if (type == RelationType.And)
                                                {
                                                    if (lastBlock.NestedBlock != null)
                                                    {
                                                        // A selected single indicator is first replaced by a
                                                        // group holding its copy, which takes over its link.
                                                        if (tt.NestedBlock == null)
                                                        {
                                                            tt = new Block
                                                            {
                                                                NextRelationType = tt.NextRelationType,
                                                                NestedBlock = new ObservableCollection<Block> { DuplicateWithoutNext(tt) }
                                                            };
                                                            item.NestedBlock[j] = tt;
                                                        }
                                                        tt.NestedBlock.LastOrDefault().NextRelationType =
                                                            RelationType.And;
                                                        foreach (var ttt in lastBlock.NestedBlock)
                                                        {
                                                            tt.NestedBlock.Add(DuplicateBlock(ttt));
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // With one outlier X and And, a selected group S gets its last link set to And and
                // a copy of X appended. A selected single indicator S is replaced in its parent by
                // [S' And X'], which takes over S's outer link. Example: [A Or S] becomes [A Or
                // [S' And X']].
                if (outliers.Count == 1)
                {
                    if (type == RelationType.And)
                    {
                        var toAdd = GetSelectedBlockList(indicators).FirstOrDefault();
                        var outIndicator = outliers[0];
                        for (int i = 0; i < indicators.Count; i++)
                        {
                            var item = indicators[i];
                            if (item.NestedBlock != null)
                            {
                                for (int j = 0; j < item.NestedBlock.Count; j++)
                                {
                                    var tt = item.NestedBlock[j];
                                    if (tt == toAdd)
                                    {
                                        if (toAdd != null)
                                        {
                                            if (toAdd.NestedBlock != null)
                                            {
                                                toAdd.NestedBlock.LastOrDefault().NextRelationType =
                                                    RelationType.And;
                                                toAdd.NestedBlock.Add(DuplicateBlock(outIndicator));
                                            }
                                            else
                                            {
                                                var newBlock = new Block()
                                                {
                                                    NextRelationType = toAdd.NextRelationType
                                                };
                                                var t = new ObservableCollection<Block>();

                                                var tempBlock = DuplicateBlock(outIndicator);
                                                var toAddBlock = DuplicateBlock(toAdd);
                                                toAddBlock.NextRelationType = RelationType.And;

                                                t.Add(toAddBlock);
                                                t.Add(tempBlock);

                                                newBlock.NestedBlock = t;
                                                item.NestedBlock[j] = newBlock;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // With Or, the parent group's last link becomes Or and a copy of X is
                        // appended there. Example: [A And S] becomes [A And S Or X']. The break
                        // stops only the inner scan.
                        var toAdd = GetSelectedBlockList(indicators).FirstOrDefault();
                        var outIndicator = outliers[0];
                        for (int i = 0; i < indicators.Count; i++)
                        {
                            var item = indicators[i];
                            if (item.NestedBlock != null)
                            {
                                for (int j = 0; j < item.NestedBlock.Count; j++)
                                {
                                    var tt = item.NestedBlock[j];
                                    if (tt == toAdd)
                                    {
                                        item.NestedBlock.LastOrDefault().NextRelationType = RelationType.Or;
                                        item.NestedBlock.Add(DuplicateBlock(outIndicator));
                                        break;
                                    }
                                }
                            }

                        }
                    }
                }

                if (outliers.Count > 1)
                {
                    // The single selected child. The And and Or cases below rebuild around it, and
                    // the other case merges into the first group.
                    var toAdd = GetSelectedBlockList(indicators).FirstOrDefault();

                    if (toAdd != null)
                    {
                        if (type == RelationType.And)
                        {
                            for (int i = 0; i < indicators.Count; i++)
                            {
                                var item = indicators[i];
                                if (item.NestedBlock != null)
                                {
                                    for (int j = 0; j < item.NestedBlock.Count; j++)
                                    {
                                        var tt = item.NestedBlock[j];
                                        if (tt == toAdd)
                                        {
                                            // With And, the selected child is replaced by a group
                                            // made of all top-level indicators followed by a copy
                                            // of the selected child. All these links are set to
                                            // And, and the group takes over the child's outer
                                            // link. The indicators go in as copies.
                                            var tempBlock = new Block();
                                            var tempCollection = new ObservableCollection<Block>();
                                            foreach (var outl in outliers)
                                            {
                                                var copy = DuplicateBlock(outl);
                                                copy.NextRelationType = RelationType.And;
                                                tempCollection.Add(copy);
                                            }

                                            tempCollection.Add(DuplicateWithoutNext(toAdd));

                                            tempBlock.NestedBlock = tempCollection;
                                            item.NestedBlock[j] = tempBlock;
                                            tempBlock.NextRelationType = toAdd.NextRelationType;
                                        }
                                    }
                                }
                            }
                        }

                        if (type == RelationType.Or)
                        {
                            for (int i = 0; i < indicators.Count; i++)
                            {
                                var item = indicators[i];
                                if (item.NestedBlock != null)
                                {
                                    for (int j = 0; j < item.NestedBlock.Count; j++)
                                    {
                                        var tt = item.NestedBlock[j];
                                        if (tt == toAdd)
                                        {
                                            // With Or, copies of the top-level indicators are
                                            // appended to the end of the child's group. Each link
                                            // becomes Or, and the last indicator keeps its own
                                            // link. For example, [A And B] plus X, Y becomes [A
                                            // And B Or X Or Y].
                                            item.NestedBlock.LastOrDefault().NextRelationType = RelationType.Or;
                                            for (int n = 0; n < outliers.Count; n++)
                                            {
                                                var bb = DuplicateBlock(outliers[n]);

                                                if (n != outliers.Count - 1)
                                                    bb.NextRelationType = RelationType.Or;

                                                item.NestedBlock.Add(bb);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Copies of every outlier are appended to the first group. Because the
                        // group's last link is reset to type before each append, every copy except
                        // the last ends up linked by type. The last copy keeps its source's link.
                        // Example with And: [A] plus X, Y gives [A And X' And Y'].
                        for (int i = 0; i < outliers.Count; i++)
                        {
                            var tt = outliers[i];
                            firstGroup.NestedBlock.Last().NextRelationType = type;

                            if (i == 0)
                            {
                                var copy = DuplicateBlock(tt);

                                if (tt.NextRelationType != RelationType.None)
                                    copy.NextRelationType = tt.NextRelationType;
                                else
                                    copy.NextRelationType = type == RelationType.And
                                        ? RelationType.And : RelationType.Or;
                                firstGroup.NestedBlock.Add(copy);
                            }
                            else if (i == outliers.Count - 1)
                            {
                                Block copy = DuplicateBlock(tt);
                                firstGroup.NestedBlock.Add(copy);
                            }
                            else
                            {
                                var copy = DuplicateBlock(tt);
                                if (tt.NextRelationType != RelationType.None)
                                    copy.NextRelationType = tt.NextRelationType;
                                else
                                    copy.NextRelationType = type == RelationType.And
                                        ? RelationType.And : RelationType.Or;
                                firstGroup.NestedBlock.Add(copy);
                            }
                        }
                    }
                }
            }
            return block;
        }

        private void MultipluOrAndOr()
        {

        }

        /// <summary>
        /// Builds a new group from the selected top-level blocks. With And, groups are flattened:
        /// each group gives its children, and a child that is itself a group gives its own
        /// children. With Or, groups join whole. Each member copy keeps a link other than None,
        /// otherwise takes type, and the last member keeps its own link. Example: X plus [A Or B]
        /// with And gives [X' And A' Or B'].
        /// </summary>
        private Block MuilpluIndicators(RelationType type, List<Block> indicators)
        {
            Block block = null;
            if (indicators != null)
            {
                block = new Block();
                block.NestedBlock = new ObservableCollection<Block>();
                List<Block> indicatorsToRemake = new List<Block>();
                if (type == RelationType.And)
                {
                    for (int i = 0; i < indicators.Count; i++)
                    {
                        var ind = indicators[i];
                        if (ind.NestedBlock != null)
                        {
                            foreach (var nested in ind.NestedBlock)
                            {
                                if (nested.NestedBlock != null)
                                {
                                    foreach (var nestt in nested.NestedBlock)
                                    {
                                        Block t = nestt;
                                        indicatorsToRemake.Add(t);
                                    }
                                }
                                else
                                {
                                    Block t = nested;
                                    indicatorsToRemake.Add(t);
                                }
                            }
                        }
                        else
                            indicatorsToRemake.Add(indicators[i]);
                    }
                    // An empty flattening result, for instance when all selected groups are empty,
                    // leaves the original list in use.
                    if (indicatorsToRemake.Count > 0)
                    {
                        indicators = indicatorsToRemake;
                    }
                }
                // With fewer than two members, the group is returned empty.
                if (indicators.Count > 1)
                {
                    for (int i = 0; i < indicators.Count; i++)
                    {
                        var item = indicators[i];
                        if (i == 0)
                        {
                            var tempBlock = DuplicateBlock(item);
                            if (item.NextRelationType != RelationType.None)
                                tempBlock.NextRelationType = item.NextRelationType;
                            else
                                tempBlock.NextRelationType = type == RelationType.And ? RelationType.And : RelationType.Or;
                            block.NestedBlock.Add(tempBlock);
                        }
                        else if (i == indicators.Count - 1)
                        {
                            var tempBlock = DuplicateBlock(item);
                            block.NestedBlock.Add(tempBlock);
                        }
                        else
                        {
                            var tempBlock = DuplicateBlock(item);
                            if (item.NextRelationType != RelationType.None)
                                tempBlock.NextRelationType = item.NextRelationType;
                            else
                                tempBlock.NextRelationType = type == RelationType.And ? RelationType.And : RelationType.Or;
                            block.NestedBlock.Add(tempBlock);
                        }
                    }
                }
            }
            return block;
        }

        /// <summary>
        /// An empty tree returns null silently, and a single block is returned as it is. With
        /// several blocks, a scan in order stops with the link error at the first block that has no
        /// link and no NestedBlock list. A linked block makes the result the first top-level block.
        /// A group with no link sets nothing, so a tree made only of such groups returns null
        /// without a message.
        /// </summary>
        private Block CheckSaveAvailable()
        {
            Block block = null;

            if (_blocks.Count == 0)
                return null;
            if (_blocks.Count == 1)
            {
                block = _blocks.FirstOrDefault();
            }
            else
            {
                foreach (var t in _blocks)
                {
                    if (t.NextRelationType == RelationType.None)
                    {
                        if (t.NestedBlock == null)
                        {
                            System.Windows.MessageBox.Show("Необходимо свзять блоки", "Ошибка");
                            return null;
                        }
                    }
                    else
                        block = _blocks.FirstOrDefault();
                }
            }

            return block;
        }

        /// <summary>
        /// ResetBlockSelection here clears flags only inside the returned block. Close then raises
        /// Closing, which clears the rest of the tree.
        /// </summary>
        private void Save_OnClick(object sender, RoutedEventArgs e)
        {
            var block = CheckSaveAvailable();
            if (block != null)
            {
                ResetBlockSelection(block);
                CallbackAction?.Invoke(block);
                Close();
            }
        }

        /// <summary>
        /// Empties only the top-level list. ChangeBlock leaves the list but is not itself modified.
        /// </summary>
        private void Clear_OnClick(object sender, RoutedEventArgs e)
        {
            _blocks.Clear();
        }

        /// <summary>
        /// Closes without invoking CallbackAction, so the caller receives no block.
        /// </summary>
        private void Cancel_OnClick(object sender, RoutedEventArgs e)
        {
            if (_blocks != null)
            {
                foreach (var block in _blocks)
                {
                    ResetBlockSelection(block);
                }
            }
            Close();
        }

        /// <summary>
        /// Opens the settings for the Block bound as the clicked menu item's DataContext. Any other
        /// sender or context does nothing.
        /// </summary>
        private void SettingsMenu_OnClick(object sender, RoutedEventArgs e)
        {
            MenuItem t = sender as MenuItem;

            if (t != null)
            {
                Block block = t.DataContext as Block;
                if (block != null)
                {
                    ParserHelper.GetSetingsFromBlock(block,
                            new Action<Block>(tt =>
                            {
                                block = tt;
                            }), is_cts
                    );
                }
            }
        }

        /// <summary>
        /// разгруппировать
        /// </summary>
        /// <param name="temp"></param>

        private void Ungroup(List<Block> temp)
        {
            foreach (var t in temp)
            {
                if (t.NestedBlock != null && t.NestedBlock.Count > 0)
                {
                    _blocks.Remove(t);
                    foreach (var ttt in t.NestedBlock)
                    {
                        var tempBlock = DuplicateBlock(ttt);
                        tempBlock.NextRelationType = RelationType.None;
                        tempBlock.MathType = MathType.None;
                        tempBlock.Condition = ConditionType.None;
                        _blocks.Add(tempBlock);
                    }
                }
            }
        }

        /// <summary>
        /// Selected top-level groups are split into copies of their children, which get
        /// Block-default links. Inside groups with a selected child, children are pulled out as
        /// top-level copies. Afterwards, selected blocks are removed, or nested selections are
        /// pruned.
        /// </summary>
        private void Ungroup(ObservableCollection<Block> temp)
        {
            // Copies are gathered first and appended only after the scan, because adding to temp
            // inside the foreach would invalidate its enumerator.
            List<Block> tempToAdd = new List<Block>();

            foreach (var t in temp)
            {
                if (t.IsSetected)
                {
                    if (t.NestedBlock != null)
                    {
                        foreach (var nested in t.NestedBlock)
                        {
                            tempToAdd.Add(DuplicateWithoutNext(nested));
                        }
                    }
                }

                if(t.NestedBlock != null)
                {
                    var temporary = t.NestedBlock.Where(tt => tt.IsSetected).ToList();
                    if (temporary.Count > 0)
                    {
                        // If only one child would stay, every child is copied out, including the
                        // unselected one. Otherwise only selected children that carry an indicator
                        // or nested blocks are copied out.
                        if (t.NestedBlock.Count - temporary.Count == 1)
                        {
                            foreach (var block in t.NestedBlock)
                            {
                                tempToAdd.Add(DuplicateWithoutNext(block));
                            }
                        }
                        else
                        {
                            // Example: in [A And B And C And D] with A selected, only A is copied
                            // out here. The pruning pass later removes A from the group, leaving
                            // [B And C And D] with A' at the top level.
                            foreach (var block in t.NestedBlock)
                            {
                                if (block.Indicator != null || block.NestedBlock != null)
                                {
                                    if (block.IsSetected)
                                        tempToAdd.Add(DuplicateWithoutNext(block));
                                }
                            }
                        }
                    }
                }
            }

            foreach (var b in tempToAdd)
            {
                temp.Add(b);
            }

            // The newly appended copies carry no selection, so only the original selected
            // top-level blocks are removed.
            var removableBlocks = temp.Where(t => t.IsSetected).ToList();

            foreach (var removable in removableBlocks)
            {
                _blocks.Remove(removable);
            }

            // Nested pruning runs only when no top-level block was selected. A group with one or
            // no unselected child left is removed entirely, because its children were already
            // copied out above.
            if (removableBlocks.Count == 0)
            {
                removableBlocks = temp.ToList();
                for (int i = 0; i < removableBlocks.Count; i++)
                {
                    var block = removableBlocks[i];
                    if (block.NestedBlock != null)
                    {
                        var selected =
                            block.NestedBlock.Where(ht => ht.IsSetected).ToList();
                        if (block.NestedBlock.Count - selected.Count == 1)
                        {
                            temp.Remove(block);
                        }
                        else if(block.NestedBlock.Count - selected.Count == 0)
                        {
                            temp.Remove(block);
                        }
                        else
                        {
                            // After each removal, j steps back so that the next child, now shifted
                            // into slot j, is not skipped.
                            for(int j = 0; j < block.NestedBlock.Count; j++)
                            {
                                var item = block.NestedBlock[j];
                                if (item.IsSetected)
                                {
                                    block.NestedBlock.Remove(item);
                                    j--;
                                }
                            }
                        }
                    }
                }
            }

            // Clears the remaining flags on every top-level block and its descendants.
            foreach (var block in temp)
            {
                ResetBlockSelection(block);
            }
        }

        private void Ungroup_OnClick(object sender, RoutedEventArgs e)
        {
            ObservableCollection<Block> temp = BlockList.Items.SourceCollection as ObservableCollection<Block>;
            Ungroup(temp);
        }

        private void Duplicate_OnClick(object sender, RoutedEventArgs e)
        {
            // Copies are staged in temp because adding to _blocks while enumerating it would
            // throw. Each selected top-level block is copied and the copy copied again, and that
            // second copy is appended. The originals stay selected, and selected nested children
            // are not duplicated.
            if (sender != null)
            {
                List<Block> temp = new List<Block>();
                foreach (var item in _blocks)
                {
                    if (item.IsSetected)
                    {
                        temp.Add(DuplicateBlock(item));
                    }
                }
                foreach (var t in temp)
                {
                    _blocks.Add(DuplicateBlock(t));
                }
            }
        }
    }
}
