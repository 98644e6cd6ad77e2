/*
 * Edits WilliamsPrecentRange settings in a dialog window. The constructor loads the passed-in
 * object into the controls. Save builds a three-position string of timeframe code, BarBox value
 * and period, and hands it to the callback on a new WilliamsPrecentRange. Loading reads positions
 * 1 and 2 and takes the timeframe from the TimeFrame property.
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
    /// Логика взаимодействия для BcWilliamsPrecentRange.xaml
    /// </summary>
    public partial class BcWilliamsPrecentRange : Window
    {
        Action<WilliamsPrecentRange> _callback = null;
        WilliamsPrecentRange _temp = null;
        WilliamsPrecentRange _callbackWilliamsPrecentRange = null;
        List<int> _tep;

        public BcWilliamsPrecentRange(WilliamsPrecentRange williamsPrecentRange, Action<WilliamsPrecentRange> callbackAction)
        {
            _temp = williamsPrecentRange;
            _callback = callbackAction;
            InitializeComponent();
            SetSettings();
            _callbackWilliamsPrecentRange = new WilliamsPrecentRange();
        }


        private void SetSettings()
        {
            if (_temp != null)
            {
                if (_temp.SettingsParam == null)
                {
                    // Only the name gets a default; BarBox and Period keep their initial text, and
                    // blank text is saved as 0.
                    UserName.Text = "William's Precent Range";
                }
                else
                {
                    // The string needs at least three pieces, each a valid integer, or an index
                    // read or Convert.ToInt32 throws.
                    _tep = Regex.Split(_temp.SettingsParam, @"[^\d-]+").Select(t => Convert.ToInt32(t)).ToList();
                    if (_tep != null)
                    {
                        BarBox.Text = _tep[1].ToString();
                        Period.Text = _tep[2].ToString();
                        // The enum value is used directly as the combo index, so the round trip
                        // holds only while GetTradeTime maps index n back to the value n.
                        PeriodBox.SelectedIndex = (int)_temp.TimeFrame;
                        if (!String.IsNullOrEmpty(_temp.UserName)) UserName.Text = _temp.UserName;
                        else UserName.Text = _temp.Name;
                    }
                }
            }
        }

        private bool Save(bool withSave = true)
        {
            string save = "";
            int bar;
            int period;
            bool barF = Int32.TryParse(BarBox.Text, out bar);
            bool periodF = Int32.TryParse(Period.Text, out period);
            int periodBoxSelectIndex = PeriodBox.SelectedIndex;
            TimeFrameType timeFrame = periodBoxSelectIndex.GetTradeTime();
            save = "" + timeFrame.GetTradeTimeInt() + ";";
            save += "" + bar + ";";
            // For example, a bar value of 1 and period 14 give the timeframe code followed by
            // ;1;14.
            save += "" + period;
            _callbackWilliamsPrecentRange.TimeFrame = timeFrame;
            if (!string.IsNullOrEmpty(UserName.Text))
            {
                _callbackWilliamsPrecentRange.UserName = UserName.Text;
                _callbackWilliamsPrecentRange.SettingsParam = save;
                // With withSave false, the object is filled but the callback is skipped; the
                // button handler passes the default true.
                if (withSave) _callback?.Invoke(_callbackWilliamsPrecentRange);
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
