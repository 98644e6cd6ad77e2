/*
 * Keeps a list of block limits, each with a start score, plus a total score (Power) and a switch
 * (PowerEnabled), and raises property-change notifications so a WPF view can bind to them. Two
 * methods reconcile the total with the per-block scores. One recomputes or checks the total before
 * finishing. The other keeps values above zero or lowers the total after edits. The constructor
 * builds three commands: two open modal dialogs to add or edit a limit, and one removes a limit,
 * with edit results reported through EditBlockAction. The is_cts flag given to the constructor is
 * only forwarded to the settings parser when a non-user indicator is edited.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using BConstructor.Commands;
using BConstructor.Helpers;
using BConstructor.Helpers.BlockConstr;
using BConstructor.UserControls.Block;
using BConstructor.UserControls.Constructor.Code;
using BConstructor.Views.Main;
using CRUD.Core;
using CTSModel.Models.Blocks;
using CTSModel.Models.Condition;
using CTSModel.Models.Indicators;
using Newtonsoft.Json;

namespace BConstructor.Models
{
    public class LimitCollection : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The setters pass their property name explicitly, so they do not rely on the caller-name
        /// default.
        /// </summary>
        void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Raised after an edit dialog returns: the sender is the edited result from the dialog,
        /// and the argument is the BlockLimit that was edited.
        /// </summary>
        public event EventHandler<BlockLimit> EditBlockAction;

        /// <summary>
        /// The commands are left out of JSON, while Limits, PowerEnabled and Power are serialized.
        /// </summary>
        [JsonIgnore]
        public ICommand AddNewBlockCommand { get; set; }
        [JsonIgnore]
        public ICommand EditBlockCommand { get; set; }
        [JsonIgnore]
        public ICommand RemoveBlockCommand { get; set; }

        private ObservableCollection<BlockLimit> _limits;
        /// <summary>
        /// Replacing the collection notifies the view, and the commands read this property when
        /// they run, so they always work on the current collection.
        /// </summary>
        public ObservableCollection<BlockLimit> Limits
        {
            get => _limits;
            set
            {
                _limits = value;
                NotifyPropertyChanged("Limits");
            }
        }
        bool _powerEnabled;
        /// <summary>
        /// When set, Power is a user-entered total that is checked against the block scores; when
        /// clear, Power is derived from those scores.
        /// </summary>
        public bool PowerEnabled
        {
            get { return _powerEnabled; }
            set { _powerEnabled = value; NotifyPropertyChanged("PowerEnabled"); }
        }
        int _power;
        public int Power
        {
            get { return _power; }
            set { _power = value; NotifyPropertyChanged("Power"); }
        }

        /// <summary>
        /// Обновить сумму минимальных балов блоков 
        /// </summary>
        public bool SetFinaleLimitSum()
        {
            // Returns false only in the checked error case below; every other path returns true.
            bool done = false;
            if (PowerEnabled)
            {
                var enabledLimits = Limits.Where<BlockLimit>(x => x.IsEnabled);
                int minPower = 0;
                // With no enabled limits the minimum stays 0, so any positive Power goes on to the
                // sum check, where a sum of 0 fails.
                if (enabledLimits.Count() > 0) minPower = enabledLimits.Min(limit => limit.StartPower);

                int limitsSum = Limits.Where(x => x.IsEnabled).Sum(x => x.StartPower);
                // Example: enabled scores 2 and 3 give a minimum of 2 and a sum of 5. Power 6 is
                // above 2 and the sum is below it, so an error is shown and false is returned.
                // Power 4 passes, and Power 2 is not above the minimum, so the sum is not checked.
                if (Power > minPower)
                {
                    if (limitsSum < Power)
                    {
                        MessageBox.Show("Сумма балов блоков должна быть не меньше суммарного бала", "Ошибка");
                        return false;
                    }
                    return true;
                }
                done = true;
            }
            else
            {
                // Without a user total, Power becomes the sum of the enabled scores, and disabled
                // limits add nothing.
                Power = Limits.Where<BlockLimit>(x => x.IsEnabled).Sum(x => x.StartPower);
                done = true;
            }
            return done;
        }
        public void SetLimitSum()
        {
            if (!PowerEnabled)
            {
                // This sum includes disabled limits, but the new value sums only enabled ones;
                // scores 3 and 4 with Power 5 and both enabled set Power to 7.
                int allLimitsSum = Limits.Sum(x => x.StartPower);
                if (allLimitsSum > Power)
                    Power = Limits.Where(t => t.IsEnabled).Sum(t => t.StartPower);
            }
            else
            {
                // With a user total, a zero is raised to 1, both for the total and for each
                // limit's score, including disabled limits.
                if (Power == 0)
                {
                    Power = 1;
                }
                foreach (var l in Limits)
                {
                    if (l.StartPower == 0)
                        l.StartPower = 1;
                }
            }
        }

        bool is_cts = false;
        /// <summary>
        /// Power starts at 1 and the list starts empty; is_cts is kept for the settings parser used
        /// by the edit command.
        /// </summary>
        public LimitCollection(bool is_cts = false)
        {
            this.is_cts = is_cts;
            Power = 1;
            Limits = new ObservableCollection<BlockLimit>();
            // PowerEnabled is read when the command runs, not when it is built, so the dialog gets
            // the current switch. A result is added only if it and its StartBlock are non-null.
            AddNewBlockCommand = new DelegateCommand((t) =>
            {
                CAddBlock c = new CAddBlock((y) =>
                    {
                        if (y != null)
                        {
                            if (y.StartBlock != null)
                                Limits.Add(y);
                        }
                    },
                    false,
                    PowerEnabled);
                c.ShowDialog();
            }, null);
            EditBlockCommand = new DelegateCommand((t) =>
            {
                SaveInvokeHelper.RunSave(() =>
                {

                    // Anything other than a BlockLimit that has both a StartBlock and an Indicator
                    // is ignored.
                    if (t is BlockLimit l)
                    {
                        if (l.StartBlock != null)
                        {
                            if (l.StartBlock.Indicator != null)
                            {
                                // User indicators are looked up by screen name and reopened in an
                                // editor: the code editor when the stored indicator is a user
                                // indicator with code, otherwise the block constructor. If it is a
                                // user indicator with empty code, nothing opens.
                                if (l.StartBlock.Indicator is UserIndicator)
                                {
                                    var b = FileHelper.GetItsUserIndicator(l.StartBlock.Indicator.ScreenName);
                                    if (b != null)
                                    {
                                        Block bl = FileHelper.GetItsUserIndicator(l.StartBlock.Indicator.ScreenName);
                                        if (bl != null)
                                        {
                                            if (bl.Indicator is UserIndicator ui)
                                            {
                                                if (!string.IsNullOrEmpty(ui.Code))
                                                {
                                                    var bw = new BCCodeEditor((y) =>
                                                    {
                                                        EditBlockAction?.Invoke(y, l);
                                                    }, BcHelper.GetBlockITS(bl.ScreenName), false);
                                                    bw.ShowDialog();
                                                }
                                            }
                                            else
                                            {
                                                var bc = new BlockConstructor((y) =>
                                                {
                                                    if (y != null)
                                                        EditBlockAction?.Invoke(y, l);
                                                }, BcHelper.GetBlockITS(bl.ScreenName), false, false, l.StartBlock.Indicator.ScreenName);
                                                bc.ShowDialog();
                                            }
                                        }
                                    }
                                }
                                else
                                    ParserHelper.GetSetingsFromBlock(BlockHelper.GetIndicator(l.StartBlock.Indicator), (y) =>
                                    {
                                        // For other indicators, a non-null result from the
                                        // settings parser gives every list entry equal to l a new
                                        // Block that holds only the returned indicator. This
                                        // replaces the old StartBlock before the event is raised.
                                        if (y != null)
                                        {
                                            for (int i = 0; i < Limits.Count; i++)
                                            {
                                                if (Limits[i] == l)
                                                {
                                                    Limits[i].StartBlock = new Block() { Indicator = y };
                                                }
                                            }
                                            EditBlockAction?.Invoke(y, l);
                                        }
                                    }, is_cts);
                            }
                        }
                    }
                }, null, true);
            }, null);
            RemoveBlockCommand = new DelegateCommand((t) =>
            {
                // Parameters that are not a BlockLimit are ignored, and removing a limit that is
                // not in the list changes nothing.
                if (t is BlockLimit l)
                {
                    Limits.Remove(l);
                }
            }, null);
        }
    }
}
