/*
 * Dialog that edits a TimeBlock's screen name, timeframe and candle count. The constructor takes
 * the block to show and a callback. SetSettings copies that block into the controls by parsing its
 * SettingsParam. Save reads the controls into a separate new TimeBlock, encodes them as
 * "timeframe;candles", and hands that block to the callback before closing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using BConstructor.Helpers;
using BConstructor.UserControls.User;
using CTSModel.Enums;
using CTSModel.Models.Blocks;
using CTSModel.Models.Indicators;

namespace BConstructor.UserControls.Indicators.Volumes
{
	using Block = CTSModel.Models.Blocks.Block;
	/// <summary>
	/// Interaction logic for CTime.xaml
	/// </summary>
	public partial class CTime
	{
        /// <summary>
        /// Receives the filled TimeBlock only when Save runs with withSave true; it may be null,
        /// since the call uses ?.
        /// </summary>
        private Action<CTSModel.Models.Indicators.TimeBlock> _callback = null;
        private CTSModel.Models.Indicators.TimeBlock _temp = null;
        /// <summary>
        /// Numbers parsed from SettingsParam; index 1 holds the candle count that Save writes after
        /// the timeframe.
        /// </summary>
        private List<int> _tep;
        /// <summary>
        /// Output object that Save fills, kept apart from _temp so the block passed in is only
        /// read.
        /// </summary>
        private CTSModel.Models.Indicators.TimeBlock _callbackTimeBlock = null;

        public CTime(CTSModel.Models.Indicators.TimeBlock timeBlock,
                             Action<CTSModel.Models.Indicators.TimeBlock> callbackAction)
        {
            _temp = timeBlock;
            _callback = callbackAction;
            InitializeComponent();
            SetSettings();
            _callbackTimeBlock = new CTSModel.Models.Indicators.TimeBlock();
		}

        /// <summary>
        /// A non-null set replaces _temp; with null, the controls are refreshed from the current
        /// _temp, and nothing happens if that is null too.
        /// </summary>
        private void SetSettings(CTSModel.Models.Indicators.TimeBlock set = null)
        {
            if (set != null)
                _temp = set;

            if (_temp != null)
            {
                if (_temp.SettingsParam == null)
                {
                    // A block with no stored settings gets 5 candles; the name box and period keep
                    // their current state.
                    Candles.Text = "5";
                }
                else
                {
					try
					{
						BlockNameBox.Text = _temp.ScreenName;

						// Splitting on runs of characters other than digits and '-' turns "5;10"
						// into [5, 10]; a string starting with a separator yields an empty first
						// piece, which Convert.ToInt32 rejects.
						_tep = Regex.Split(_temp.SettingsParam, @"[^\d-]+")
							.Select(t => Convert.ToInt32(t))
							.ToList();

						if (_tep != null)
						{
							Candles.Text = _tep[1].ToString();
							// The combo index is taken straight from the enum's numeric value.
							PeriodBox.SelectedIndex = (int)_temp.TimeFrame;
						}

					}
					catch (Exception e)
					{
						// Any parse or index failure, such as a one-number string with no _tep[1],
						// restarts from a new TimeBlock.
						_temp = new TimeBlock();
						SetSettings();
					}
                }
            }
        }
        
        protected override bool Save(bool withSave = true)
        {
            string s = "";

            // Validation stops at the first failed check with a message and returns false, leaving
            // the window open.
            if (!Int32.TryParse(this.Candles.Text, out int candleCount))
            {
                MessageBox.Show("Введите корректное значение", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Hand);
                return false;
            }
            TimeFrameType period = ParserHelper.GetTradeTime(PeriodBox.SelectedIndex);

            _callbackTimeBlock.TimeFrame = period;
            if (!string.IsNullOrEmpty(this.BlockNameBox.Text))
                _callbackTimeBlock.ScreenName = this.BlockNameBox.Text;
            else
            {
                MessageBox.Show("Имя индикатора не может быть пустым", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Hand);
                return false;
            }
            // If GetTradeTimeInt gives 5 and Candles holds 10, SettingsParam becomes "5;10", the
            // layout SetSettings reads back.
            s = ParserHelper.GetTradeTimeInt(period) + ";";
            s += candleCount;
            _callbackTimeBlock.SettingsParam = s;
            if (withSave)
            {
                _callback?.Invoke(_callbackTimeBlock);
                this.Cancel();
            }
            return true;
        }
        private void Cancel()
        {
            this.Close();
        }

        private void SaveButton_OnClick(object sender, RoutedEventArgs e)
        {
            this.Save();
        }

        private void CancelButton_OnClick(object sender, RoutedEventArgs e)
        {
            this.Cancel();
        }

        private void SetIndicatorSettings(Block block)
        {
            if (block != null && block.Indicator != null)
            {
                // The as cast gives null for an indicator of another type, so SetSettings then
                // just reapplies the current _temp.
                SetSettings(block.Indicator as CTSModel.Models.Indicators.TimeBlock);
            }
        }
    }
}
