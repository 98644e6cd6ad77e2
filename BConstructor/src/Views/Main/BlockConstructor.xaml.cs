/*
 * Code-behind for a WPF window where the user builds a tree of Block objects from indicators,
 * links blocks with comparison, arithmetic or logical connectors, and saves the result. The
 * constructor fills the indicator palettes, creates the working collection _blocks bound to
 * BlockList, and exposes ICommands to the XAML through DataContext = this. Buttons and context
 * menus then reshape _blocks: they wrap selected blocks into a new parent Block, ungroup or
 * duplicate blocks, or rewrite a connector deep inside the tree. Save and SaveSetting first
 * validate the tree through CheckSaveAvailable, then pass the chosen block to BcHelper or
 * FileHelper. Expander states are copied into SDK whenever they change or the window closes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BConstructor.Commands;
using BConstructor.Helpers;
using BConstructor.Helpers.BlockConstr;
using BConstructor.UserControls.Constructor;
using BConstructor.Version;
using CRUD.Core;
using CTSModel.Enums;
using CTSModel.Models.Blocks;
using CTSModel.Models.Indicators;

namespace BConstructor.Views.Main
{
    public partial class BlockConstructor
    {
        #region Variables

        private ObservableCollection<string> Names = null;

        /// <summary>
        /// Built-in indicator palette, filled once in InitializeIndicators and bound to
        /// IndicatorsList; items are templates that AddBlockCommand copies rather than places
        /// directly.
        /// </summary>
        private ObservableCollection<Indicator> _indicators = null;

        /// <summary>
        /// User indicators read through FileHelper, bound to UserList; it is cleared and reloaded
        /// after a block is added or a user indicator is deleted, and template loading appends to
        /// it.
        /// </summary>
        private ObservableCollection<Indicator> _userIndicators = null;

        /// <summary>
        /// Named saved settings shown in SaveItemsControls; LoadSavedSettings rebuilds it after
        /// each successful SaveSetting, and deleting a setting removes the entry here.
        /// </summary>
        private ObservableCollection<Block> SaveCollection = null;
        /// <summary>
        /// Extra palette items (point, empty value, indicator value, bars) bound to MoreList.
        /// </summary>
        private ObservableCollection<Indicator> _moreIndicators = null;

        /// <summary>
        /// Top-level blocks on the canvas, bound to BlockList; every edit in this window works on
        /// this collection, and CheckSaveAvailable reads it to decide what gets saved.
        /// </summary>
        private ObservableCollection<Block> _blocks = null;

        /// <summary>
        /// Chooses between the two BcHelper paths when deleting a user indicator or loading
        /// templates; Save persists only when this is false.
        /// </summary>
        private bool is_cts = true;
        #endregion

        #region Constructors

        /// <summary>
        /// callbackAction receives the saved block, changeBlock is an existing block to edit,
        /// createMode only changes the window title, and name is the block name used when no
        /// changeBlock is given.
        /// </summary>
        public BlockConstructor(Action<Block> callbackAction = null, Block changeBlock = null, bool createMode = false, bool is_cts = true, string name = "")
        {
            // Must run first: everything below reads named controls (BlockList, Constr, BlockName
            // and others) that it creates.
            InitializeComponent();

            // Delete removes every selected top-level block. Presses that come from a TextBox are
            // skipped so that deleting text in a name box leaves the blocks alone.
            PreviewKeyDown += (n, t) =>
                              {
                                  if (t.Key == Key.Delete && !(t.OriginalSource is TextBox))
                                  {
                                      if (BlockList.SelectedItems.Count > 0)
                                      {
                                          // SelectedItems shrinks as items leave _blocks, so the
                                          // selection is copied to a list before anything is
                                          // removed.
                                          var collection = BlockList.SelectedItems.Cast<object>().Select(k => k as Block).ToList();
                                          foreach (var block in collection)
                                          {
                                              _blocks.Remove(block);
                                          }
                                      }
                                  }
                              };

            // Kept for SetBlocks, which uses it as the block name only when no editable
            // ChangeBlock is given.
            this.name = name;

            // Each connector command takes the Block passed as its parameter and sets one
            // connector while clearing the other two. For example, ChangeConditionMoreCommand sets
            // Condition to More and MathType and NextRelationType to None. A block can therefore
            // carry only one of relation, math or condition after any of these commands runs.
            ChangeRelationAndCommand = new DelegateCommand(t =>
                                                            {
                                                                if (t is Block block)
                                                                {
                                                                    ChangeBlockcondition(block, RelationType.And, MathType.None, ConditionType.None);
                                                                }
                                                            });

            ChangeConditionMoreCommand = new DelegateCommand(t =>
                                                            {
                                                                if (t is Block block)
                                                                {
                                                                    ChangeBlockcondition(block, RelationType.None, MathType.None, ConditionType.More);
                                                                }
                                                            });

            ChangeConditionMoreEqualCommand = new DelegateCommand(t =>
                                                                 {
                                                                     if (t is Block block)
                                                                     {
                                                                         ChangeBlockcondition(block, RelationType.None, MathType.None, ConditionType.MoreOrEqual);
                                                                     }
                                                                 });

            ChangeConditionLessCommand = new DelegateCommand(t =>
                                                            {
                                                                if (t is Block block)
                                                                {
                                                                    ChangeBlockcondition(block, RelationType.None, MathType.None, ConditionType.Less);
                                                                }
                                                            });

            ChangeConditionLessEqualCommand = new DelegateCommand(t =>
                                                                 {
                                                                     if (t is Block block)
                                                                     {
                                                                         ChangeBlockcondition(block, RelationType.None, MathType.None, ConditionType.LessOrEqual);
                                                                     }
                                                                 });

            ChangeConditionEqualCommand = new DelegateCommand(t =>
                                                             {
                                                                 if (t is Block block)
                                                                 {
                                                                     ChangeBlockcondition(block, RelationType.None, MathType.None, ConditionType.Equal);
                                                                 }
                                                             });

            ChangeConditionNotEqualCommand = new DelegateCommand(t =>
                                                                {
                                                                    if (t is Block block)
                                                                    {
                                                                        ChangeBlockcondition(block, RelationType.None, MathType.None, ConditionType.NotEqual);
                                                                    }
                                                                });

            // Same as the And command but with RelationType.Or; comparison and math connectors on
            // the block are cleared.
            ChangeRelationOrCommand = new DelegateCommand(t =>
                                                           {
                                                               if (t is Block block)
                                                               {
                                                                   ChangeBlockcondition(block, RelationType.Or, MathType.None, ConditionType.None);
                                                               }
                                                           });

            // The four math commands follow: each sets MathType and resets Condition and
            // NextRelationType to None.
            ChangeMathMinusCommand = new DelegateCommand(t =>
                                                         {
                                                             if (t is Block block)
                                                             {
                                                                 ChangeBlockcondition(block, RelationType.None, MathType.Minus, ConditionType.None);
                                                             }
                                                         });

            ChangeMathPlusCommand = new DelegateCommand(t =>
                                                        {
                                                            if (t is Block block)
                                                            {
                                                                ChangeBlockcondition(block, RelationType.None, MathType.Plus, ConditionType.None);
                                                            }
                                                        });

            ChangeMathMultiplyCommand = new DelegateCommand(t =>
                                                            {
                                                                if (t is Block block)
                                                                {
                                                                    ChangeBlockcondition(block, RelationType.None, MathType.Multiply, ConditionType.None);
                                                                }
                                                            });

            ChangeMathDivideCommand = new DelegateCommand(t =>
                                                          {
                                                              if (t is Block block)
                                                              {
                                                                  ChangeBlockcondition(block, RelationType.None, MathType.Divide, ConditionType.None);
                                                              }
                                                          });

            // Both collections must exist before LoadSavedSettings runs at the end of the
            // constructor, because it calls SaveCollection.Clear.
            SaveCollection = new ObservableCollection<Block>();
            Names = new ObservableCollection<string>();

            CallbackAction = callbackAction;
            ChangeBlock = changeBlock;
            // Assigned to the field; the lambdas below read the constructor parameter of the same
            // name, which holds the same value.
            this.is_cts = is_cts;
            // createMode only changes the window title; loading and saving work the same either
            // way.
            if (createMode) Constr.Title = "Создать блок";
            // Order matters: InitializeIndicators creates _userIndicators, which InitializeBlocks
            // binds to UserList, and SetBlocks adds to _blocks, which InitializeBlocks creates.
            InitializeIndicators();
            InitializeBlocks();
            SetBlocks();


            #region Commands



            // Adding an indicator wraps a copy made by BlockHelper.GetIndicator in a new top-level
            // Block, so editing the block's settings later does not change the palette item. The
            // user list is then cleared and reloaded from disk.
            AddBlockCommand = new DelegateCommand(t =>
                                                  {
                                                      if (t is Indicator ind)
                                                      {
                                                          _blocks.Add(new Block { Indicator = BlockHelper.GetIndicator(ind) });
                                                          _userIndicators.Clear();
                                                          LoadUserIndicators();
                                                      }
                                                  });

            // Deletes the user indicator by its ScreenName through the BcHelper path chosen by
            // is_cts, then reloads the list so the UI shows what is stored.
            DeleteUserCommand = new DelegateCommand(t =>
                                                    {
                                                        if (t is UserIndicator ind)
                                                        {
                                                            if (is_cts)
                                                                BcHelper.DeleteUserIndicator(ind.ScreenName);
                                                            else
                                                                BcHelper.DeleteUserIndicatorITS(ind.ScreenName);
                                                            _userIndicators.Clear();
                                                            LoadUserIndicators();
                                                        }
                                                    });

            // The parameter is expected to be an object array: element 0 is the indicator whose
            // settings were requested, element 1 is the CCBlock control that shows it.
            // GetBlockFromTag walks up to the Block that owns that control. ParserHelper then
            // reports the edited indicator through the callback, which swaps it into the tree.
            SettingsCommand = new DelegateCommand(y =>
                                                    {
                                                        if (y is object[] temp)
                                                        {
                                                            var indicator = temp[0] as UserIndicator;
                                                            var ccb = temp[1] as CCBlock;
                                                            Block block = null;
                                                            GetBlockFromTag(ccb, (qq) => { block = qq; });
                                                            if (block != null)
                                                            {
                                                                // User-indicator branch. A leaf top-level block is
                                                                // changed only if it is the block found above. Every
                                                                // group block is searched with ReplaceIndicator for
                                                                // the old indicator, whether or not it is that
                                                                // block.
                                                                if (indicator != null)
                                                                {
                                                                    ParserHelper.GetBlockConstructorSetingsFromBlock(indicator, (ttt) =>
                                                                                                                                {
                                                                                                                                    for (var i = 0; i < _blocks.Count; i++)
                                                                                                                                    {
                                                                                                                                        var bbb = _blocks[i];
                                                                                                                                        if (bbb.Indicator != null)
                                                                                                                                        {
                                                                                                                                            if (block == bbb)
                                                                                                                                            {
                                                                                                                                                _blocks[i].Indicator = ttt;
                                                                                                                                            }
                                                                                                                                        }
                                                                                                                                        else
                                                                                                                                        {
                                                                                                                                            if (bbb.NestedBlock != null)
                                                                                                                                            {
                                                                                                                                                // ReplaceIndicator returns the same instance it was
                                                                                                                                                // given. Setting it back through the indexer raises
                                                                                                                                                // a Replace notification on the
                                                                                                                                                // ObservableCollection, so bound views refresh the
                                                                                                                                                // item.
                                                                                                                                                _blocks[i] = ReplaceIndicator(indicator, ttt, _blocks[i]);
                                                                                                                                            }
                                                                                                                                        }
                                                                                                                                    }
                                                                                                                                });
                                                                }
                                                                else
                                                                {
                                                                    // Standard-indicator branch. Only the top-level
                                                                    // block that matches the found block is touched. If
                                                                    // it holds this exact indicator it gets the new one
                                                                    // directly; otherwise its nested tree is searched.
                                                                    var ind = temp[0] as Indicator;
                                                                    ParserHelper.GetBlockConstructorSetingsFromBlock(ind, (ttt) =>
                                                                                                                                {
                                                                                                                                    for (var i = 0; i < _blocks.Count; i++)
                                                                                                                                    {
                                                                                                                                        var bbb = _blocks[i];
                                                                                                                                        if (block == bbb)
                                                                                                                                        {
                                                                                                                                            if (bbb.Indicator != null && ind == bbb.Indicator)
                                                                                                                                            {
                                                                                                                                                _blocks[i].Indicator = ttt;
                                                                                                                                            }
                                                                                                                                            else
                                                                                                                                            {
                                                                                                                                                if (bbb.NestedBlock != null)
                                                                                                                                                {
                                                                                                                                                    _blocks[i] = ReplaceIndicator(ind, ttt, _blocks[i]);
                                                                                                                                                }
                                                                                                                                            }
                                                                                                                                        }
                                                                                                                                    }
                                                                                                                                });
                                                                }


                                                            }
                                                        }
                                                    });
            #endregion

            // Commands are plain auto-properties, so they are all assigned above before
            // DataContext is set. The XAML bindings then find them filled when they are evaluated.
            DataContext = this;

            // Fills SaveCollection from disk before it is bound as the combo box source on the
            // next line.
            LoadSavedSettings();

            SaveItemsControls.ItemsSource = SaveCollection;
        }

        /// <summary>
        /// Returns the indicator directory for path from FileHelper, with a leading slash and
        /// backslashes turned into forward slashes. For example, a directory of a\b yields /a/b. A
        /// null or empty path yields just /.
        /// </summary>
        private string CutPath(string path)
        {
            if (!string.IsNullOrEmpty(path))
            {
                var temp = $"/{FileHelper.GetITSIndicatorDirectory(path)}";
                var temp2 = FileHelper.GetMtFilesDirectoryITS(false);

                return temp.Replace("\\", "/");
            }
            else
            {
                return "/";
            }
        }

        /// <summary>
        /// Looks up where the named block is used in the stored nested settings and lists each
        /// place in a tooltip on ToolTipBlock. If any usage is found, BlockName is disabled so the
        /// name of a block that is in use cannot be edited here. With an empty name, or no stored
        /// settings, nothing changes.
        /// </summary>
        public void CheckBlockITS(string name)
        {
            var used = false;

            var toolTip = new ToolTip { HasDropShadow = true };

            var container = new StackPanel();


            if (!string.IsNullOrEmpty(name))
            {
                var collection = FileHelper.GetNestedSettingsListITS(null);

                if (collection != null)
                {
                    // Each check writes its results into the usage fields through out parameters,
                    // so values from an earlier call are overwritten rather than kept.
                    BcHelper.EnterCheck(collection, name, out EnterUsageSell, out EnterUsageBuy);

                    BcHelper.ExitCheck(collection, name, out ExitUsageSell, out ExitUsageBuy);

                    BcHelper.ConditionCheck(collection, name, out ConditionUsageSell, out ConditionUsageBuy);

                    BcHelper.TrallCheck(collection, name, out TrallUsage);

                    // Each non-empty usage string adds a larger heading line followed by the usage
                    // text; empty strings add nothing.
                    if (!string.IsNullOrEmpty(EnterUsageBuy))
                    {
                        used = true;
                        container.Children.Add(new TextBlock { Text = "Блок используется в анализе входа на покупку:", FontSize = 16 });
                        container.Children.Add(new TextBlock { Text = EnterUsageBuy });
                    }

                    if (!string.IsNullOrEmpty(EnterUsageSell))
                    {
                        used = true;
                        container.Children.Add(new TextBlock { Text = "Блок используется в анализе входа на продажу:", FontSize = 16 });
                        container.Children.Add(new TextBlock { Text = EnterUsageSell });
                    }

                    if (!string.IsNullOrEmpty(ExitUsageBuy))
                    {
                        used = true;
                        container.Children.Add(new TextBlock { Text = "Блок используется в анализе выхода на покупку:", FontSize = 16 });
                        container.Children.Add(new TextBlock { Text = ExitUsageBuy });
                    }

                    if (!string.IsNullOrEmpty(ExitUsageSell))
                    {
                        used = true;
                        container.Children.Add(new TextBlock { Text = "Блок используется в анализе выхода на продажу:", FontSize = 16 });
                        container.Children.Add(new TextBlock { Text = ExitUsageSell });
                    }

                    if (!string.IsNullOrEmpty(ConditionUsageBuy))
                    {
                        used = true;
                        container.Children.Add(new TextBlock { Text = "Блок используется в анализе условий и ограничений на покупку:", FontSize = 16 });
                        container.Children.Add(new TextBlock { Text = ConditionUsageBuy });
                    }

                    if (!string.IsNullOrEmpty(ConditionUsageSell))
                    {
                        used = true;
                        container.Children.Add(new TextBlock { Text = "Блок используется в анализе условий и ограничений на продажу:", FontSize = 16 });
                        container.Children.Add(new TextBlock { Text = ConditionUsageSell });
                    }

                    if (!string.IsNullOrEmpty(TrallUsage))
                    {
                        used = true;
                        container.Children.Add(new TextBlock { Text = "Блок используется в анализе трелинг стопа:", FontSize = 16 });
                        container.Children.Add(new TextBlock { Text = TrallUsage });
                    }

                    // The tooltip is attached and the name locked only when at least one usage was
                    // found; otherwise the container is discarded.
                    if (used)
                    {
                        toolTip.Content = container;

                        ToolTipBlock.ToolTip = toolTip;

                        BlockName.IsEnabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// Follows the Tag chain while it points to another CCBlock and hands the outermost
        /// control's DataContext to blockAction. For example, an inner CCBlock tagged with an outer
        /// one whose Tag is not a CCBlock yields the outer control's Block. block must not be null,
        /// and a DataContext that is not a Block is passed on as null.
        /// </summary>
        private void GetBlockFromTag(CCBlock block, Action<Block> blockAction)
        {
            if (block.Tag is CCBlock)
            {
                GetBlockFromTag(block.Tag as CCBlock, blockAction);
            }
            else
            {
                blockAction?.Invoke(block.DataContext as Block);
            }
        }

        /// <summary>
        /// Finds block by reference among the children of each top-level block, at any depth, and
        /// writes the three connector values into it. Top-level blocks themselves are not compared,
        /// only their nested blocks. Every matching occurrence is updated, not just the first.
        /// </summary>
        private void ChangeBlockcondition(Block block, RelationType relation, MathType math, ConditionType condition)
        {
            if (_blocks != null)
            {
                for (var i = 0; i < _blocks.Count; i++)
                {
                    var tmp = _blocks[i];
                    for (var j = 0; tmp.NestedBlock != null && j < tmp.NestedBlock.Count; j++)
                    {
                        var tm = tmp.NestedBlock[j];
                        if (tm == block)
                        {
                            _blocks[i].NestedBlock[j].Condition = condition;
                            _blocks[i].NestedBlock[j].MathType = math;
                            _blocks[i].NestedBlock[j].NextRelationType = relation;
                        }
                        else
                        {
                            // The call returns the same child it received after editing its
                            // subtree in place. The assignment raises a Replace notification on
                            // NestedBlock so the view refreshes. Note that math comes before
                            // relation in the callee's parameter list.
                            _blocks[i].NestedBlock[j] = ChangeNestedBlockCondition(_blocks[i].NestedBlock[j], block, math, relation, condition);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Depth-first search of block's subtree for current, which writes condition, math and
        /// relation into each match and returns block itself. The parameter defaults are None, so a
        /// call that omits a connector clears it.
        /// </summary>
        private Block ChangeNestedBlockCondition(Block block, Block current, MathType math = MathType.None, RelationType relation = RelationType.None, ConditionType condition = ConditionType.None)
        {
            if (block.NestedBlock != null)
            {
                for (var i = 0; i < block.NestedBlock.Count; i++)
                {
                    var nestedBlock = block.NestedBlock[i];
                    if (nestedBlock == current)
                    {
                        block.NestedBlock[i].Condition = condition;
                        block.NestedBlock[i].MathType = math;
                        block.NestedBlock[i].NextRelationType = relation;

                    }
                    else
                        ChangeNestedBlockCondition(nestedBlock, current, math, relation, condition);
                }
            }
            return block;
        }

        /// <summary>
        /// Replaces old_indicator with new_indicator wherever a block's Indicator equals it
        /// (compared with ==) in the subtree, and returns the same block. Descent stops at a block
        /// whose own indicator matched, and all other branches are still searched.
        /// </summary>
        private Block ReplaceIndicator(Indicator old_indicator, Indicator new_indicator, Block block)
        {
            if (block.Indicator == old_indicator)
            {
                block.Indicator = new_indicator;
            }
            else
            {
                if (block.NestedBlock != null)
                {
                    foreach (var bl in block.NestedBlock)
                    {
                        ReplaceIndicator(old_indicator, new_indicator, bl);
                    }
                }
            }

            return block;
        }

        /// <summary>
        /// Chooses the starting state. An editable ChangeBlock that has nested blocks or an
        /// indicator is placed on the canvas. Otherwise the name parameter is shown. Otherwise
        /// BcHelper supplies the next free name.
        /// </summary>
        private void SetBlocks()
        {
            if (ChangeBlock != null && (ChangeBlock.NestedBlock != null || ChangeBlock.Indicator != null))
            {
                _blocks.Add(ChangeBlock);
                if (!string.IsNullOrEmpty(ChangeBlock.ScreenName))
                {
                    // in_name and old_name are recorded so that Save keeps the block's internal
                    // Name and overwrites the entry stored under its previous screen name instead
                    // of creating a new one.
                    in_name = ChangeBlock.Name;
                    old_name = ChangeBlock.ScreenName;
                    BlockName.Text = ChangeBlock.ScreenName;
                    // Locks the name box if the edited block is already referenced by stored
                    // settings.
                    CheckBlockITS(ChangeBlock.ScreenName);
                }
            }
            else if (!string.IsNullOrEmpty(name))
                BlockName.Text = name;
            else
            {
                var temp = BcHelper.GetNextNameToSaveITS();

                BlockName.Text = temp;
                // In this branch in_name is set to the generated name; in the name-parameter
                // branch above it stays empty.
                in_name = temp;
            }
        }

        /// <summary>
        /// Appends rather than replaces; callers clear _userIndicators first to avoid duplicates. A
        /// null list from FileHelper adds nothing.
        /// </summary>
        private void LoadUserIndicators()
        {
            List<UserIndicator> temp = FileHelper.GetUserIndicatosITS();


            if (temp != null)
            {
                foreach (var indicator in temp)
                {
                    _userIndicators.Add(indicator);
                }
            }
        }

        /// <summary>
        /// Builds all three palettes and binds the two built-in ones. The order of the Add calls is
        /// the order the items appear in the lists.
        /// </summary>
        private void InitializeIndicators()
        {
            _indicators = new ObservableCollection<Indicator>();
            _userIndicators = new ObservableCollection<Indicator>();
            _moreIndicators = new ObservableCollection<Indicator>();
            LoadUserIndicators();

            _indicators.Add(new AccumulationDistribution());
            _indicators.Add(new Adx());
            _indicators.Add(new BollingerBands());
            _indicators.Add(new DeMarker());
            _indicators.Add(new Envelopes());
            _indicators.Add(new Fractals());
            _indicators.Add(new ForceIndex());
            _indicators.Add(new GatorOscillator());
            _indicators.Add(new MACD());
            _indicators.Add(new MarketFacilitationIndex());
            _indicators.Add(new MoneyFlowIndex());
            _indicators.Add(new MovingAverange());
            _indicators.Add(new OnBalanceVolume());
            _indicators.Add(new Rsi());
            _indicators.Add(new RelativeVigorIndex());
            _indicators.Add(new StandartDeviation());
            _indicators.Add(new Stohastic());
            _indicators.Add(new Volumes());
            _indicators.Add(new WilliamsPrecentRange());



            _moreIndicators.Add(new CTSModel.Models.Indicators.Point());
            _moreIndicators.Add(new EmptyValue());
            _moreIndicators.Add(new IndicatorValue());
            _moreIndicators.Add(new Bars());


            IndicatorsList.ItemsSource = _indicators;
            MoreList.ItemsSource = _moreIndicators;
        }

        /// <summary>
        /// Binds UserList here, which requires InitializeIndicators to have created _userIndicators
        /// already.
        /// </summary>
        private void InitializeBlocks()
        {
            _blocks = new ObservableCollection<Block>();
            BlockList.ItemsSource = _blocks;
            UserList.ItemsSource = _userIndicators;
        }

        /// <summary>
        /// Removes the block the context menu was opened on, then every selected block as well.
        /// Removing a block that is already gone does nothing, because ObservableCollection.Remove
        /// just returns false.
        /// </summary>
        private void Delete_OnClick(object sender, RoutedEventArgs e)
        {
            if (sender is MenuItem item)
            {
                if (item.DataContext is Block block)
                    _blocks.Remove(block);

                if (BlockList.SelectedItems.Count > 0)
                {
                    var collection = BlockList.SelectedItems.Cast<object>().Select(k => k as Block).ToList();
                    foreach (var bloc in collection)
                    {
                        _blocks.Remove(bloc);
                    }
                }
            }
        }
        /// <summary>
        /// Enables the More and Less buttons once two or more blocks are selected. ConnectBlocks
        /// checks the selection count again, so grouping does not rely on the button state.
        /// </summary>
        private void BlockList_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (BlockList.SelectedItems.Count > 1)
            {
                MoreButton.IsEnabled = true;
                LessButton.IsEnabled = true;
            }
        }

        /// <summary>
        /// Groups the selected blocks, in selection order, under a new parent with a math
        /// connector. The originals are removed from the top level and the parent is appended at
        /// the end. With more than five selected, MuilpluIndicators returns null and _blocks is
        /// left unchanged.
        /// </summary>
        private void ConnectBlocks(MathType type)
        {
            var blocks = BlockList.SelectedItems;

            if (blocks != null && blocks.Count > 1)
            {
                // The selection is copied before blocks are removed, because removal changes
                // SelectedItems.
                var collection = BlockList.SelectedItems.Cast<object>().Select(r => r as Block).ToList();

                var temp = MuilpluIndicators(type, collection);
                if (temp != null)
                {
                    foreach (var col in collection.Where(r => blocks.Cast<Block>().Any(k => r == k)))
                    {
                        _blocks.Remove(col);
                    }

                    _blocks.Add(temp);
                }
            }
        }
        /// <summary>
        /// Same flow as the math overload, using a comparison connector.
        /// </summary>
        private void ConnectBlocks(ConditionType type)
        {
            var blocks = BlockList.SelectedItems;

            if (blocks != null && blocks.Count > 1)
            {
                var collection = BlockList.SelectedItems.Cast<object>().Select(r => r as Block).ToList();

                var temp = MuilpluIndicators(type, collection);
                if (temp != null)
                {
                    foreach (var col in collection.Where(r => blocks.Cast<Block>().Any(k => r == k)))
                    {
                        _blocks.Remove(col);
                    }

                    _blocks.Add(temp);
                }
            }
        }

        /// <summary>
        /// Moves (does not copy) the given blocks into a new parent and sets Condition on every
        /// child except the last, so each connector links a child to the one after it. For example,
        /// A, B, C with More give NestedBlock [A, B, C] with A and B set to More and C unchanged.
        /// More than five blocks shows an error and returns null; a null list returns a parent
        /// whose NestedBlock is null.
        /// </summary>
        private Block MuilpluIndicators(ConditionType type, List<Block> indicators)
        {
            var temp = new Block();

            if (indicators != null)
            {
                temp.NestedBlock = new ObservableCollection<Block>();

                if (indicators.Count > 5)
                {
                    MessageBox.Show("Нельзя группировать более 5 блоков", "Ошибка");
                    return null;
                }

                for (var i = 0; i < indicators.Count; i++)
                {
                    // The first-child and middle branches do the same thing; only the last child
                    // is left without a connector.
                    if (i == 0)
                    {
                        var newBlock = indicators[i];
                        newBlock.Condition = type;
                        temp.NestedBlock.Add(newBlock);
                    }
                    else if (i == indicators.Count - 1)
                    {
                        // The last child's existing Condition is kept, whatever it was before
                        // grouping.
                        var newBlock = indicators[i];
                        temp.NestedBlock.Add(newBlock);

                    }
                    else
                    {
                        var newBlock = indicators[i];
                        newBlock.Condition = type;
                        temp.NestedBlock.Add(newBlock);
                    }

                }
            }

            return temp;
        }

        /// <summary>
        /// Same shape as the condition overload, but it writes MathType on every child except the
        /// last. For example, A, B with Plus give A.MathType = Plus, and B keeps its own MathType.
        /// </summary>
        private Block MuilpluIndicators(MathType type, List<Block> indicators)
        {
            var temp = new Block();

            if (indicators != null)
            {
                temp.NestedBlock = new ObservableCollection<Block>();

                if (indicators.Count > 5)
                {
                    MessageBox.Show("Нельзя группировать более 5 блоков", "Ошибка");
                    return null;
                }

                for (var i = 0; i < indicators.Count; i++)
                {

                    if (i == 0)
                    {
                        var newBlock = indicators[i];
                        newBlock.MathType = type;
                        temp.NestedBlock.Add(newBlock);
                    }
                    else if (i == indicators.Count - 1)
                    {
                        var newBlock = indicators[i];
                        temp.NestedBlock.Add(newBlock);

                    }
                    else
                    {
                        var newBlock = indicators[i];
                        newBlock.MathType = type;
                        temp.NestedBlock.Add(newBlock);
                    }

                }
            }

            return temp;
        }

        /// <summary>
        /// Returns true when block has at least two direct children and one of them has a Condition
        /// or a NextRelationType set. MathType alone does not count: a group A + B returns false,
        /// while A &gt; B returns true. The value is decided by the direct children of block.
        /// </summary>
        private bool HaveNested(Block block)
        {
            if (block.NestedBlock != null)
            {
                if (block.NestedBlock.Count > 1)
                {
                    for (var i = 0; i < block.NestedBlock.Count; i++)
                    {
                        var bl = block.NestedBlock[i];
                        if (bl.Condition != ConditionType.None) return true;
                        if (bl.NextRelationType != RelationType.None) return true;
                        HaveNested(bl);
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Chooses the block to save. A single top-level block must pass HaveNested and is
        /// returned. With several top-level blocks, each must pass HaveNested, and only the first
        /// one is returned. An empty canvas returns null without a message.
        /// </summary>
        private Block CheckSaveAvailable()
        {
            Block temp = null;

            var nested = false;
            foreach (var block in _blocks)
            {
                if (block.NestedBlock != null && block.NestedBlock.Count > 1)
                    nested = true;
            }


            // A lone leaf block, or a group with only math connectors, fails here and shows an
            // error that a condition is required.
            if (_blocks.Count == 1)
            {
                if (HaveNested(_blocks.FirstOrDefault()))
                    temp = _blocks.FirstOrDefault();
                else
                {
                    MessageBox.Show("Необходимо условие", "Ошибка");
                    return null;
                }
            }
            else
            {
                foreach (var block in _blocks)
                {
                    // The first top-level block that fails stops the check with an error saying
                    // the blocks must be linked.
                    if (HaveNested(block) == false)
                    {
                        MessageBox.Show("Необходимо свзять блоки", "Ошибка");
                        return null;
                    }
                    temp = _blocks.FirstOrDefault();
                }
            }
            return temp;
        }

        /// <summary>
        /// Persists only when is_cts is false and BcHelper.CanSaveITSSettings accepts the name. When
        /// old_name is set, the save replaces the entry stored under that name.
        /// </summary>
        private void Save(bool with_callback = true)
        {
            // Validation runs before the name check, so an empty name together with an invalid
            // tree shows two message boxes in a row.
            var temp = CheckSaveAvailable();

            if (string.IsNullOrEmpty(BlockName.Text))
            {
                MessageBox.Show("Введите имя блока", "Ошибка");
            }
            else if (temp != null)
            {
                if (!is_cts)
                {
                    if (BcHelper.CanSaveITSSettings(BlockName.Text))
                    {
                        // ScreenName comes from the text box and Name from in_name, which
                        // SetBlocks set to the edited block's Name or to a generated name.
                        temp.ScreenName = BlockName.Text;
                        temp.Name = in_name;

                        // Writes BcHelper's string form of the block to the console output.
                        Console.WriteLine(BcHelper.CreateStringBlockConection(temp, is_cts));

                        if (!string.IsNullOrEmpty(old_name))
                            BcHelper.SaveITSBlock(temp, old_name, temp.ScreenName);
                        else
                            BcHelper.SaveITSBlock(temp, temp.ScreenName, "");

                        // The saved block becomes ChangeBlock, so a later save from this window
                        // writes the same instance.
                        ChangeBlock = temp;

                        // With with_callback the caller receives the block, the expander states
                        // are stored in SDK and the window closes. Without it the window stays
                        // open.
                        if (with_callback)
                        {
                            CallbackAction?.Invoke(temp);
                            SDK.Advanced = Advanced.IsExpanded;
                            SDK.User = User.IsExpanded;
                            SDK.Standart = Standart.IsExpanded;
                            Close();
                        }
                    }

                }
            }
        }

        private void Save_OnClick(object sender, RoutedEventArgs e)
        {
            Save();
        }

        /// <summary>
        /// Empties only the canvas; saved settings and stored blocks are not touched.
        /// </summary>
        private void Clear_OnClick(object sender, RoutedEventArgs e)
        {
            _blocks.Clear();
        }

        /// <summary>
        /// Closes without calling CallbackAction, but still stores the expander states just as Save
        /// does.
        /// </summary>
        private void Cancel_OnClick(object sender, RoutedEventArgs e)
        {
            SDK.Advanced = Advanced.IsExpanded;
            SDK.User = User.IsExpanded;
            SDK.Standart = Standart.IsExpanded;
            Close();
        }

        /// <summary>
        /// Same shape as the other overloads, but it writes NextRelationType. Any type other than
        /// And becomes Or, including None. For example, A, B, C with And give A and B set to And,
        /// and C keeps its own value.
        /// </summary>
        private Block MuilpluIndicators(RelationType type, List<Block> indicators)
        {
            var temp = new Block();

            if (indicators != null)
            {
                temp.NestedBlock = new ObservableCollection<Block>();

                if (indicators.Count > 5)
                {
                    MessageBox.Show("Нельзя группировать более 5 блоков", "Ошибка");
                    return null;
                }

                for (var i = 0; i < indicators.Count; i++)
                {
                    if (i == 0)
                    {
                        var newBlock = indicators[i];
                        newBlock.NextRelationType = type == RelationType.And ? RelationType.And : RelationType.Or;
                        temp.NestedBlock.Add(newBlock);
                    }
                    else if (i == indicators.Count - 1)
                    {
                        var newBlock = indicators[i];
                        temp.NestedBlock.Add(newBlock);

                    }
                    else
                    {
                        var newBlock = indicators[i];
                        newBlock.NextRelationType = type == RelationType.And ? RelationType.And : RelationType.Or;
                        temp.NestedBlock.Add(newBlock);
                    }

                }
            }

            return temp;
        }

        /// <summary>
        /// Same flow as the other ConnectBlocks overloads, using a logical relation connector.
        /// </summary>
        private void ConnectBlocks(RelationType type)
        {
            var blocks = BlockList.SelectedItems;

            if (blocks != null && blocks.Count > 1)
            {
                var collection = BlockList.SelectedItems.Cast<object>().Select(r => r as Block).ToList();

                var temp = MuilpluIndicators(type, collection);
                if (temp != null)
                {
                    foreach (var col in collection.Where(r => blocks.Cast<Block>().Any(k => r == k)))
                    {
                        _blocks.Remove(col);
                    }

                    _blocks.Add(temp);
                }
            }
        }

        /// <summary>
        /// Each button handler below groups the current selection with one fixed connector through
        /// the matching ConnectBlocks overload; fewer than two selected blocks leave _blocks
        /// unchanged.
        /// </summary>
        private void MoreButton_OnClick(object sender, RoutedEventArgs e)
        {
            ConnectBlocks(ConditionType.More);
        }

        private void LessButton_OnClick(object sender, RoutedEventArgs e)
        {
            ConnectBlocks(ConditionType.Less);
        }

        private void EqualButton_OnClick(object sender, RoutedEventArgs e)
        {
            ConnectBlocks(ConditionType.Equal);
        }

        private void LessEqualButton_OnClick(object sender, RoutedEventArgs e)
        {
            ConnectBlocks(ConditionType.LessOrEqual);
        }

        private void MoreEqualButton_OnClick(object sender, RoutedEventArgs e)
        {
            ConnectBlocks(ConditionType.MoreOrEqual);
        }

        private void NoneEqualButton_OnClick(object sender, RoutedEventArgs e)
        {
            ConnectBlocks(ConditionType.NotEqual);
        }

        /// <summary>
        /// And and Or produce a relation group, which HaveNested accepts, so such a group can be
        /// saved on its own.
        /// </summary>
        private void And_OnClick(object sender, RoutedEventArgs e)
        {
            ConnectBlocks(RelationType.And);
        }

        private void Or_OnClick(object sender, RoutedEventArgs e)
        {
            ConnectBlocks(RelationType.Or);
        }

        /// <summary>
        /// Math groups alone do not pass CheckSaveAvailable; they must sit inside a group with a
        /// condition or relation.
        /// </summary>
        private void PlusButton_OnClick(object sender, RoutedEventArgs e)
        {
            ConnectBlocks(MathType.Plus);
        }

        private void MinusButton_OnClick(object sender, RoutedEventArgs e)
        {
            ConnectBlocks(MathType.Minus);
        }

        private void MultiplyButton_OnClick(object sender, RoutedEventArgs e)
        {
            ConnectBlocks(MathType.Multiply);
        }

        private void DivideButton_OnClick(object sender, RoutedEventArgs e)
        {
            ConnectBlocks(MathType.Divide);
        }

        /// <summary>
        /// Loads template indicators, records a page view with Application Insights, and adds each
        /// non-null indicator whose ScreenName is not yet in the user list. Each one added is also
        /// persisted through the BcHelper path chosen by is_cts. Because each one is added to
        /// _userIndicators straight away, a screen name repeated within the template is added only
        /// once.
        /// </summary>
        private void FromTemplateButton_OnClick(object sender, RoutedEventArgs e)
        {
            var temp = TPLHelper.GetTpl();
            if (temp != null)
            {
                ApplicationInsightsHelper.ApplicationInsights.TrackPageView("Load Template");
                foreach (var userIndicator in temp)
                {
                    if (userIndicator != null)
                    {
                        if (!_userIndicators.Any(tt => tt.ScreenName == userIndicator.ScreenName))
                        {
                            _userIndicators.Add(userIndicator);
                            if (is_cts)
                                BcHelper.SaveUserIndicators(userIndicator);
                            else
                                BcHelper.SaveUserIndicatorsITS(userIndicator);
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Scrolls the ScrollViewer itself and marks the event handled so that inner controls do
        /// not take the wheel. A wheel notch up, with a Delta of 120, lowers VerticalOffset by 120.
        /// </summary>
        private void UIElement_OnPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            var scrollViewer = (ScrollViewer)sender;
            scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - e.Delta);
            e.Handled = true;
        }

        /// <summary>
        /// Replaces SaveCollection with the stored settings list; a null result leaves it empty.
        /// </summary>
        private void LoadSavedSettings()
        {
            List<Block> temp = FileHelper.LoadUserIndicatorSettingsITS();

            SaveCollection.Clear();
            if (temp != null)
            {
                foreach (var block in temp)
                {
                    SaveCollection.Add(block);
                }
            }
        }

        /// <summary>
        /// Requires a setting name in NameBox and a tree that passes CheckSaveAvailable.
        /// ChangeBlock is replaced by the validation result, so it becomes null when validation
        /// fails. On success the chosen top-level block's Name is set to the setting name before it
        /// is stored, and the list is reloaded.
        /// </summary>
        private void SaveSetting()
        {
            if (string.IsNullOrEmpty(NameBox.Text))
            {
                MessageBox.Show("Введите имя настройки", "Ошибка");
            }
            else
            {
                ChangeBlock = CheckSaveAvailable();
                if (ChangeBlock != null)
                {
                    // This is the same instance that sits in _blocks, so the canvas block now
                    // carries the setting name as well.
                    ChangeBlock.Name = NameBox.Text;
                    FileHelper.SaveUserIndicatorSettingITS(ChangeBlock, NameBox.Text);
                    LoadSavedSettings();
                }
                else
                    MessageBox.Show("Нет содержимого блока", "Ошибка");
            }
        }

        /// <summary>
        /// Puts the block shown in the settings combo box onto an emptied canvas and copies its
        /// Name into NameBox. The canvas then holds the same instance as SaveCollection, not a
        /// copy, so edits also show up in that list entry.
        /// </summary>
        private void LoadButton_OnClick(object sender, RoutedEventArgs e)
        {
            var temp = SaveItemsControls.SelectionBoxItem as Block;

            if (temp != null)
            {
                NameBox.Text = temp.Name;
                _blocks.Clear();
                _blocks.Add(temp);
            }
        }

        private void SaveButton_OnClick(object sender, RoutedEventArgs e)
        {
            SaveSetting();
        }

        /// <summary>
        /// The entry leaves the list only when FileHelper reports that the stored setting was
        /// deleted.
        /// </summary>
        private void DeleteSettingButton_OnClick(object sender, RoutedEventArgs e)
        {
            if (SaveItemsControls.SelectionBoxItem is Block item)
            {
                bool result = FileHelper.DeleteUserIndicatorSettingsITS(item.Name);

                if (result)
                    SaveCollection.Remove(item);
            }
        }

        /// <summary>
        /// Replaces the canvas with a block loaded through FileHelper; if nothing is loaded, the
        /// canvas is kept.
        /// </summary>
        private void LoadMenu_OnClick(object sender, RoutedEventArgs e)
        {
            var temp = FileHelper.LoadBlockITS();
            if (temp != null)
                SetITS(temp);
        }

        /// <summary>
        /// Stores the block chosen by CheckSaveAvailable under the current NameBox text, which may
        /// be empty.
        /// </summary>
        private void SaveAsMenu_OnClick(object sender, RoutedEventArgs e)
        {
            var temp = CheckSaveAvailable();
            if (temp != null)
                FileHelper.SaveBlockITS(temp, NameBox.Text);
        }

        /// <summary>
        /// With with_clear the canvas is emptied and NameBox takes the block's ScreenName before
        /// the block is added. Without it the block is appended and the name box keeps its text.
        /// </summary>
        private void SetITS(Block block, bool with_clear = true)
        {
            if (block != null)
            {
                if (with_clear)
                {
                    NameBox.Text = block.ScreenName;
                    _blocks.Clear();
                }
                _blocks.Add(block);
            }

        }

        /// <summary>
        /// These six expander handlers copy the current IsExpanded value into SDK on every change,
        /// so SDK already holds the latest state even if the window is not closed through Save or
        /// Cancel.
        /// </summary>
        private void Advanced_OnExpanded(object sender, RoutedEventArgs e)
        {
            SDK.Advanced = Advanced.IsExpanded;
        }

        private void Standart_OnExpanded(object sender, RoutedEventArgs e)
        {
            SDK.Standart = Standart.IsExpanded;
        }

        private void User_OnExpanded(object sender, RoutedEventArgs e)
        {
            SDK.User = User.IsExpanded;
        }

        private void Standart_OnCollapsed(object sender, RoutedEventArgs e)
        {
            SDK.Standart = Standart.IsExpanded;
        }

        private void Advanced_OnCollapsed(object sender, RoutedEventArgs e)
        {
            SDK.Advanced = Advanced.IsExpanded;
        }

        private void User_OnCollapsed(object sender, RoutedEventArgs e)
        {
            SDK.User = User.IsExpanded;
        }

        /// <summary>
        /// Selected blocks take precedence over the block the menu was opened on. The error appears
        /// only when nothing is selected and the sender is not a MenuItem, and a menu item whose
        /// parameter is not a Block does nothing.
        /// </summary>
        private void Ungroup_OnClick(object sender, RoutedEventArgs e)
        {
            if (BlockList.SelectedItems.Count > 0)
            {
                var collection = BlockList.SelectedItems.Cast<object>().Select(k => k as Block).ToList();
                Ungroup(collection);
            }
            else
            if (sender is MenuItem item)
            {
                if (item.CommandParameter is Block temp)
                {
                    Ungroup(new List<Block> { temp });
                }
            }
            else
                MessageBox.Show("Необходимо выбрать хотя бы один блок для разгруппировки", "Ошибка");
        }

        /// <summary>
        /// Removes one level of grouping. Each group is taken off the top level, and deep copies of
        /// its direct children are appended at the end with all three connectors reset to None. For
        /// example, a group [A(More), B(None)] becomes copies A' and B', both with no connectors.
        /// Leaf blocks are left as they are, and grandchildren keep their connectors inside the
        /// copies.
        /// </summary>
        private void Ungroup(List<Block> temp)
        {
            foreach (var block in temp)
            {
                if (block.NestedBlock != null && block.NestedBlock.Count > 0)
                {
                    _blocks.Remove(block);
                    foreach (var nestedBlock in block.NestedBlock)
                    {
                        var tmp = DuplicateBlock(nestedBlock);
                        tmp.NextRelationType = RelationType.None;
                        tmp.MathType = MathType.None;
                        tmp.Condition = ConditionType.None;
                        _blocks.Add(tmp);
                    }
                }
            }
        }

        /// <summary>
        /// Selected blocks take precedence over the menu's block. On the menu path the block is
        /// copied, and Duplicate copies that copy again before adding it, so one independent copy
        /// lands on the canvas.
        /// </summary>
        private void Duplicate_OnClick(object sender, RoutedEventArgs e)
        {
            if (BlockList.SelectedItems.Count > 0)
            {
                var collection = BlockList.SelectedItems.Cast<object>().Select(k => k as Block).ToList();
                Duplicate(collection);
            }
            else
            if (sender is MenuItem item)
            {
                if (item.CommandParameter is Block temp)
                {
                    var newBlock = DuplicateBlock(temp);
                    Duplicate(new List<Block> { newBlock });
                }
            }
            else
                MessageBox.Show("Необходимо выбрать блок для дублирования", "Ошибка");
        }

        /// <summary>
        /// Builds a deep copy: connectors and names are copied, the indicator is rebuilt through
        /// BlockHelper.GetIndicator, and nested blocks are copied recursively. An empty NestedBlock
        /// collection becomes null in the copy, and a null argument returns an empty Block.
        /// </summary>
        public static Block DuplicateBlock(Block duplicate)
        {
            var temp = new Block();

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

                temp.NextRelationType = duplicate.NextRelationType;

                if (duplicate.NestedBlock != null && duplicate.NestedBlock.Count > 0)
                {
                    temp.NestedBlock = new ObservableCollection<Block>();
                    foreach (var nestedBlock in duplicate.NestedBlock)
                    {
                        temp.NestedBlock.Add(DuplicateBlock(nestedBlock));
                    }
                }
            }

            return temp;
        }

        /// <summary>
        /// Appends a deep copy of each block at the end of _blocks, so the originals stay in place
        /// and the copies share no nested objects with them.
        /// </summary>
        private void Duplicate(List<Block> temp)
        {
            foreach (var block in temp)
            {
                _blocks.Add(DuplicateBlock(block));
            }
        }

        /// <summary>
        /// Same loading as LoadMenu_OnClick, but the loaded block is appended to the current canvas
        /// instead of replacing it.
        /// </summary>
        private void AddToCurrentMenu_OnClick(object sender, RoutedEventArgs e)
        {
            var temp = FileHelper.LoadBlockITS();
            if (temp != null)
                SetITS(temp, false);
        }



        #endregion

        #region Properties

        public ICommand AddBlockCommand { get; set; }
        /// <summary>
        /// Invoked by Save with the stored block just before the window closes.
        /// </summary>
        public Action<Block> CallbackAction = null;
        /// <summary>
        /// Block being edited. The constructor sets it from its argument; Save and SaveSetting
        /// overwrite it with the block they chose.
        /// </summary>
        public Block ChangeBlock = null;

        public ICommand SettingsCommand { get; set; }

        private bool can_save = false;
        public ICommand DeleteUserCommand { get; set; }

        public ICommand ChangeRelationAndCommand { get; set; }

        public ICommand ChangeRelationOrCommand { get; set; }

        public ICommand ChangeConditionMoreCommand { get; set; }

        public ICommand ChangeConditionMoreEqualCommand { get; set; }

        public ICommand ChangeConditionLessCommand { get; set; }

        public ICommand ChangeConditionLessEqualCommand { get; set; }

        public ICommand ChangeConditionEqualCommand { get; set; }

        public ICommand ChangeConditionNotEqualCommand { get; set; }


        public ICommand ChangeMathPlusCommand { get; set; }

        public ICommand ChangeMathMinusCommand { get; set; }

        public ICommand ChangeMathDivideCommand { get; set; }

        public ICommand ChangeMathMultiplyCommand { get; set; }
        /// <summary>
        /// Fallback block name from the constructor, read only by SetBlocks.
        /// </summary>
        private string name = "";
        #endregion

        #region DeleteSettings

        /// <summary>
        /// Internal Name written into the block on Save, taken from the edited block or from the
        /// generated name.
        /// </summary>
        private string in_name = "";
        /// <summary>
        /// Screen name the edited block was loaded under; when it is non-empty, Save replaces the
        /// stored entry with that name.
        /// </summary>
        private string old_name = "";

        /// <summary>
        /// These usage strings are filled through out parameters in CheckBlockITS; an empty string
        /// means no usage in that category.
        /// </summary>
        private string EnterUsageBuy = "";
        private string EnterUsageSell = "";


        private string ExitUsageBuy = "";
        private string ExitUsageSell = "";


        private string ConditionUsageBuy = "";
        private string ConditionUsageSell = "";

        private string TrallUsage = "";

        #endregion


    }
}
