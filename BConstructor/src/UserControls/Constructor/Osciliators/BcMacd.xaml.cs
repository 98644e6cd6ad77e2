/*
 * Edits MACD settings in a dialog window. The passed-in MACD fills the controls, and on save a new
 * MACD carries the timeframe, the name and a seven-position string of semicolon-separated integers
 * to the callback. Position 0 is the timeframe code, then come the fast EMA, slow EMA, signal EMA,
 * price index, line index and shift. Loading reads positions 1 to 6 and takes the timeframe from
 * the TimeFrame property. A failed name check keeps the window open and skips the callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using BConstructor.Helpers;
using CTSModel.Enums;
using CTSModel.Models.Indicators;

namespace BConstructor.UserControls.Constructor.Osciliators
{
    /// <summary>
    /// Логика взаимодействия для BcMacd.xaml
    /// </summary>
    public partial class BcMacd : Window
    {
        Action<MACD> _callback = null;
        MACD _temp = null;
        MACD _callbackMacd = null;
        List<int> _tep;

        /// <summary>
        /// Settings are loaded before _callbackMacd exists, so SetSettings must not touch it; a
        /// fresh MACD is returned on save rather than the passed-in one.
        /// </summary>
        public BcMacd(CTSModel.Models.Indicators.MACD macd, Action<MACD> callbackAction)
        {
            _temp = macd;
            _callback = callbackAction;
            InitializeComponent();
            SetSettings();
            _callbackMacd = new MACD();
        }


        private void SetSettings()
        {
            if (_temp != null)
            {
                if (_temp.SettingsParam == null)
                {
                    Shift.Text = "0";
                    FastEMA.Text = "1";
                    SlowEMA.Text = "26";
                    MacdEMA.Text = "12";
                    UserName.Text = "MACD";
                }
                else
                {
                    // Splitting on runs of characters other than digits and '-' turns "a;b;c" into
                    // integers; index 0 is the timeframe code, so fields start at 1.
                    _tep = Regex.Split(_temp.SettingsParam, @"[^\d-]+").Select(t => Convert.ToInt32(t)).ToList();
                    if (_tep != null)
                    {
                        // A string with fewer than seven pieces makes one of these index reads
                        // throw.
                        FastEMA.Text = _tep[1].ToString();
                        SlowEMA.Text = _tep[2].ToString();
                        MacdEMA.Text = _tep[3].ToString();
                        Price.SelectedIndex = _tep[4];
                        Line.SelectedIndex = _tep[5];
                        Shift.Text = _tep[6].ToString();
                        // The enum value is used directly as the combo index, so the round trip
                        // holds only while GetTradeTime maps index n back to the value n.
                        PeriodBox.SelectedIndex = (int) _temp.TimeFrame;
                        if (!String.IsNullOrEmpty(_temp.UserName)) UserName.Text = _temp.UserName;
                        else UserName.Text = _temp.Name;
                    }
                }
            }
        }

        private bool Save(bool withSave = true)
        {
            string save = "";
            int fastPeriod;
            int slowPeriod;
            int signalPeriod;
            int shift;
            // TryParse leaves 0 on failure, so blank or non-numeric boxes are saved as 0.
            bool fastPeriodF = Int32.TryParse(FastEMA.Text, out fastPeriod);
            bool slowPeriodF = Int32.TryParse(SlowEMA.Text, out slowPeriod);
            bool signalPeriodF = Int32.TryParse(MacdEMA.Text, out signalPeriod);
            bool shiftF = Int32.TryParse(Shift.Text, out shift);
            int periodBoxSelectIndex = PeriodBox.SelectedIndex;
            TimeFrameType Period = periodBoxSelectIndex.GetTradeTime();
            _callbackMacd.TimeFrame = Period;
            // For example, fast 12, slow 26, signal 9, price index 0, line index 1 and shift 0
            // give the timeframe code followed by ;12;26;9;0;1;0.
            save = "" + Period.GetTradeTimeInt() + ";";
            save += "" + fastPeriod + ";";
            save += "" + slowPeriod + ";";
            save += "" + signalPeriod + ";";
            save += "" + Price.SelectedIndex + ";";
            save += "" + Line.SelectedIndex + ";";
            save += "" + shift;
            if (!string.IsNullOrEmpty(UserName.Text))
            {
                _callbackMacd.UserName = UserName.Text;
                _callbackMacd.SettingsParam = save;
                // A null callback is skipped by the ?. operator, and the object sent is the one
                // created in the constructor, not the one passed in.
                _callback?.Invoke(_callbackMacd);
            }
            else
            {
                MessageBox.Show("Введите имя", "Ошибка");
                return false;
            }
            return true;
        }

        private void Cancel()
        {
            Close();
        }

        private void SaveButton_OnClick(object sender, RoutedEventArgs e)
        {
            // Only a successful save closes the dialog.
            if (Save()) Cancel();
        }

        private void CancelButton_OnClick(object sender, RoutedEventArgs e)
        {
            Cancel();
        }
    }
}
