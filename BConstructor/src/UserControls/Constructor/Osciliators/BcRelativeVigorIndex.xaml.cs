/*
 * Edits Relative Vigor Index settings in a dialog window. The constructor loads the passed-in
 * object into the controls, and Save sends a new RelativeVigorIndex to the callback with the
 * timeframe, the name and a four-position string. The string holds the timeframe code, period,
 * shift and line index, separated by semicolons. Loading reads positions 1 to 3 and takes the
 * timeframe from the TimeFrame property.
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
    /// Логика взаимодействия для BcRelativeVigorIndex.xaml
    /// </summary>
    public partial class BcRelativeVigorIndex : Window
    {
        Action<RelativeVigorIndex> _callback = null;
        RelativeVigorIndex _temp = null;
        RelativeVigorIndex _callbackRelativeVigorIndex = null;
        List<int> _tep;

        public BcRelativeVigorIndex(CTSModel.Models.Indicators.RelativeVigorIndex relativeVigorIndex, Action<RelativeVigorIndex> callbackAction)
        {
            _temp = relativeVigorIndex;
            _callback = callbackAction;
            InitializeComponent();
            // SetSettings needs the controls that InitializeComponent creates, so the order of
            // these calls matters.
            SetSettings();
            _callbackRelativeVigorIndex = new RelativeVigorIndex();
        }


        private void SetSettings()
        {
            if (_temp != null)
            {
                if (_temp.SettingsParam == null)
                {
                    // The defaults set no Line or PeriodBox selection, so those controls keep
                    // their initial state.
                    Period.Text = "5";
                    Shift.Text = "0";
                    UserName.Text = "Relative Vigor Index";
                }
                else
                {
                    // The string needs at least four pieces, each a valid integer, or an index
                    // read or Convert.ToInt32 throws.
                    _tep = Regex.Split(_temp.SettingsParam, @"[^\d-]+").Select(t => Convert.ToInt32(t)).ToList();
                    if (_tep != null)
                    {
                        Period.Text = _tep[1].ToString();
                        Shift.Text = _tep[2].ToString();
                        // The enum value is used directly as the combo index, so the round trip
                        // holds only while GetTradeTime maps index n back to the value n.
                        PeriodBox.SelectedIndex = (int)_temp.TimeFrame;
                        Line.SelectedIndex = _tep[3];
                        if (!String.IsNullOrEmpty(_temp.UserName)) UserName.Text = _temp.UserName;
                        else UserName.Text = _temp.Name;
                    }
                }
            }
        }

        private bool Save(bool withSave = true)
        {
            string save = "";
            int period;
            int shift;
            bool periodF = Int32.TryParse(Period.Text, out period);
            bool shiftF = Int32.TryParse(Shift.Text, out shift);
            int periodBoxSelectIndex = PeriodBox.SelectedIndex;
            TimeFrameType timeFrame = periodBoxSelectIndex.GetTradeTime();
            _callbackRelativeVigorIndex.TimeFrame = timeFrame;
            save = "" + timeFrame.GetTradeTimeInt() + ";";
            // For example, period 5, shift 0 and line index 1 give the timeframe code followed by
            // ;5;0;1; a blank box is saved as 0 because TryParse leaves 0 on failure.
            save += period + ";";
            save += "" + shift + ";";
            save += "" + Line.SelectedIndex;
            if (!string.IsNullOrEmpty(UserName.Text))
            {
                _callbackRelativeVigorIndex.UserName = UserName.Text;
                _callbackRelativeVigorIndex.SettingsParam = save;
                _callback?.Invoke(_callbackRelativeVigorIndex);
            }
            else
            {
                // Returning false keeps the window open, because SaveButton_OnClick closes only on
                // true.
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
