/*
 * Edits an RSI indicator's settings in a dialog window. The constructor loads the passed-in Rsi
 * into the controls, and Save packs the controls into a new Rsi that goes to the callback. That
 * Rsi carries a ten-position string of semicolon-separated integers: position 0 is the timeframe
 * code, 1 the period, 8 the shift and 9 the price index, and positions 2 to 7 are written as 0.
 * Loading reads back positions 1, 8 and 9 and takes the timeframe from the TimeFrame property
 * rather than from position 0.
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
    /// Логика взаимодействия для BCRSI.xaml
    /// </summary>
    public partial class BCRSI : Window
    {
        Action<Rsi> _callback = null;
        Rsi _temp = null;
        Rsi _callbackRsi = null;
        List<int> _tep;

        public BCRSI(Rsi rsi, Action<Rsi> callbackAction)
        {
            _temp = rsi;
            _callback = callbackAction;
            // The controls exist only after InitializeComponent, so SetSettings has to run after
            // it.
            InitializeComponent();
            SetSettings();
            _callbackRsi = new Rsi();
        }

        private void SetSettings(Rsi set = null)
        {
            if (_temp != null)
            {
                if (_temp.SettingsParam == null)
                {
                    Period.Text = "5";
                    Shift.Text = "0";
                    UserName.Text = "RSI";
                }
                else
                {
                    // The string must start and end with a digit or '-', because an empty piece
                    // makes Convert.ToInt32 throw, and it needs at least ten pieces for the index
                    // reads below.
                    _tep = Regex.Split(_temp.SettingsParam, @"[^\d-]+").Select(t => Convert.ToInt32(t)).ToList();
                    if (_tep != null)
                    {
                        Period.Text = _tep[1].ToString();
                        Shift.Text = _tep[8].ToString();
                        // The enum value is used directly as the combo index, so the round trip
                        // holds only while GetTradeTime maps index n back to the value n.
                        PeriodBox.SelectedIndex = (int)_temp.TimeFrame;
                        Price.SelectedIndex = _tep[9];
                        if (!String.IsNullOrEmpty(_temp.UserName)) UserName.Text = _temp.UserName;
                        else UserName.Text = _temp.Name;
                    }
                }
            }
        }

        private bool Save(bool withSave = true)
        {
            string save = "";
            int rsiPeriod;
            int shift;
            // A failed parse leaves the out value at 0, so a blank or non-numeric Period box is
            // saved as 0.
            bool rsiPeriodF = Int32.TryParse(Period.Text, out rsiPeriod);
            bool shiftF = Int32.TryParse(Shift.Text, out shift);
            int periodBoxSelectIndex = PeriodBox.SelectedIndex;
            TimeFrameType timeFrame = periodBoxSelectIndex.GetTradeTime();
            _callbackRsi.TimeFrame = timeFrame;
            save = "" + timeFrame.GetTradeTimeInt() + ";";
            save += "" + rsiPeriod + ";";
            save += "0;";
            save += "0;";
            save += "0;";
            save += "0;";
            save += "0;";
            save += "0;";
            save += "" + shift + ";";
            // With nothing chosen SelectedIndex is -1, which the '-' in the load regex lets parse
            // back; for example, period 14, shift 2 and no price give the timeframe code followed
            // by ;14;0;0;0;0;0;0;2;-1.
            save += "" + Price.SelectedIndex;
            // An empty name is rejected with a message and the window stays open.
            if (!string.IsNullOrEmpty(UserName.Text))
            {
                _callbackRsi.UserName = UserName.Text;
                _callbackRsi.SettingsParam = save;
                _callback?.Invoke(_callbackRsi);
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
            if (Save()) Cancel();
        }

        private void CancelButton_OnClick(object sender, RoutedEventArgs e)
        {
            Cancel();
        }
    }
}
