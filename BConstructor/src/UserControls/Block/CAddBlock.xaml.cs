/*
 * A dialog that shows built-in indicators and saved user blocks in two lists. Adding the selected
 * entry, by button or through SetCommand, wraps it in a new Block inside a BlockLimit with
 * StartPower 1. It hands that BlockLimit to the caller's callback and closes the window. The
 * constructor fills both collections before binding them to the lists. User blocks come from
 * BcHelper.GetBlocks or GetITSBlocks, depending on is_cts. Escape closes the window without a
 * callback.
 */
namespace BConstructor.UserControls.Block
{
    using System;
    using System.Collections.ObjectModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Input;
    using BConstructor.Models;
    using CTSModel.Models;
    using CTSModel.Models.Blocks;
    using CTSModel.Models.Condition;
    using CTSModel.Models.Indicators;
    using Commands;
    using Block = CTSModel.Models.Blocks.Block;

    /// <summary>
    /// Логика взаимодействия для CAddBlock.xaml
    /// </summary>
    public partial class CAddBlock : Window
    {
        /// <summary>
        /// Runs the add logic only when the command parameter is non-null; a null parameter does
        /// nothing.
        /// </summary>
        public ICommand SetCommand { get; set; }

        /// <summary>
        /// Called with the chosen BlockLimit; invoked with a null check, so a null callback still
        /// lets Add close the window.
        /// </summary>
        private Action<BlockLimit> CallbackAction = null;

        /// <summary>
        /// Overwritten on each add from the standard list.
        /// </summary>
        private Indicator indicator = null;

        private ObservableCollection<Indicator> _userIndicators = null;

        private ObservableCollection<Indicator> _indicators = null;

        /// <summary>
        /// Picks which BcHelper source fills the user-block list.
        /// </summary>
        private bool is_cts = false;

        private bool use_power = true;

        /// <summary>
        /// InitializeComponent must run before LoadUserIndicators, because that method can collapse
        /// UserExpander, which the markup creates.
        /// </summary>
        public CAddBlock(Action<BlockLimit> CallbackAction, bool is_cts = false, bool use_power = true )
        {
            this.use_power = use_power;
            this.is_cts = is_cts;
            this._indicators = new ObservableCollection<Indicator>();
            this._userIndicators = new ObservableCollection<Indicator>();
            this.SetCommand = new DelegateCommand(t =>
            {
                if (t != null)
                {
                    this.Add_OnClick(null, null);
                }
            }, null);

            this.CallbackAction = CallbackAction;
            this.InitializeComponent();
            this.LoadUserIndicators();
            this.LoadIndicators();
            this.UserBlocks.ItemsSource = this._userIndicators;
            this.StandartBlocks.ItemsSource = this._indicators;
            PreviewKeyDown += (n, t) =>
            {
                if (t.Key == Key.Escape)
                {
                    this.Close();
                }
            };

        }

        /// <summary>
        /// Fills the standard list with 17 fresh indicator instances in display order; the order
        /// here is the order the user sees.
        /// </summary>
        private void LoadIndicators()
        {
            this._indicators.Add(new AcceleratorOscillator());
            this._indicators.Add(new Adx());
            this._indicators.Add(new Atr());
            this._indicators.Add(new Cci());
            this._indicators.Add(new DoubleMa());
            this._indicators.Add(new Genesis());
            this._indicators.Add(new MACD());
            this._indicators.Add(new Parabolic());
            this._indicators.Add(new PrecentR());
            this._indicators.Add(new Rsi());
            this._indicators.Add(new Stohastic());
            this._indicators.Add(new Trend());
            this._indicators.Add(new TimeBlock());
            this._indicators.Add(new Profit());
            this._indicators.Add(new Candles());
            this._indicators.Add(new Levels());
            this._indicators.Add(new PriceLevel());
        }

        /// <summary>
        /// Each non-null saved block becomes a UserIndicator carrying only its Name and ScreenName;
        /// null entries are skipped.
        /// </summary>
        private void LoadUserIndicators()
        {
            if (is_cts)
            {
                var userIndicators = BConstructor.Helpers.BlockConstr.BcHelper.GetBlocks();
                foreach (var block in userIndicators)
                {
                    if (block != null)
                    {
                        this._userIndicators.Add(new UserIndicator()
                        {
                            Name = block.Name,
                            ScreenName = block.ScreenName,
                        });
                    }
                }

                // Counts the returned list with null entries included, so the expander is hidden
                // only when the source returned nothing at all.
                if (userIndicators.Count == 0)
                    this.UserExpander.Visibility = Visibility.Collapsed;
            }
            else
            {
                var userIndicators = BConstructor.Helpers.BlockConstr.BcHelper.GetITSBlocks();
                foreach (var block in userIndicators)
                {
                    if (block != null)
                    {
                        this._userIndicators.Add(new UserIndicator()
                        {
                            Name = block.Name,
                            ScreenName = block.ScreenName,
                        });
                    }
                }

                // Same rule as the CTS branch: only an empty source list hides the user section.
                if (userIndicators.Count == 0)
                    this.UserExpander.Visibility = Visibility.Collapsed;
            }
        }

        private void Cancel_OnClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Checks the standard list first, so if both lists have a selection, the standard
        /// indicator wins.
        /// </summary>
        private void Add_OnClick(object sender, RoutedEventArgs e)
        {
            // Every block added from this dialog starts with power 1.
            var power = 1;
            if (this.StandartBlocks.SelectedIndex >= 0)
            {
                // The selected list item goes through BlockHelper.GetIndicator, and the Block
                // holds whatever that returns.
                this.indicator = BlockHelper.GetIndicator(this.StandartBlocks.SelectedItem as Indicator);
                this.CallbackAction?.Invoke(new BlockLimit()
                {
                    StartBlock = new Block()
                    {
                        Indicator = this.indicator,
                    },

                    StartPower = power
                });

                this.Close();
            }
            else if (this.UserBlocks.SelectedIndex >= 0)
            {
                // If the selected item is not a UserIndicator, the cast gives null: no callback
                // runs and the window stays open.
                var userIndicator = this.UserBlocks.SelectedItem as UserIndicator;
                if (userIndicator != null)
                {
                    this.CallbackAction?.Invoke(new BlockLimit()
                    {
                        StartBlock = new Block()
                        {
                            Indicator = userIndicator,
                        },
                        StartPower = power
                    });

                    this.Close();
                }
            }
        }

        /// <summary>
        /// Scrolls by the raw wheel delta. For example, one notch up gives Delta 120, so an offset
        /// of 300 becomes 180. Marking the event handled stops nested controls from also reacting
        /// to the wheel.
        /// </summary>
        private void UIElement_OnPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            var scrollViewer = (ScrollViewer)sender;
            scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - e.Delta);
            e.Handled = true;
        }
    }
}
