/*
 * Edits the settings of an ADX indicator in a window and returns them through a callback. The
 * constructor keeps the given indicator and callback. SetSettings fills the form either with fixed
 * defaults or from the indicator's SettingsParam string. Save encodes the form into a new string
 * of five semicolon-separated fields on a fresh Adx and passes that to the callback. The Save
 * button closes the window only when Save returns true, which needs a non-empty user name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using BConstructor.Helpers;
using CTSModel.Models.Indicators;

namespace BConstructor.UserControls.Constructor.Trands
{
    public partial class BCAdx
    {
        private Action<Adx> _callback = null;
        private Adx _temp = null;
        private Adx _callbackAdx = null;
        private List<int> _tep;

        public BCAdx(Adx adx, Action<Adx> callbackAction)
        {
            _temp = adx;
            _callback = callbackAction;
            InitializeComponent();


            SetSettings();

            // Created after SetSettings and filled only by Save, so the callback gets this new
            // object while the one passed in keeps its old SettingsParam and user name.
            _callbackAdx = new Adx();
        }

        private void SetSettings()
        {
            if (_temp != null)
            {
                if (_temp.SettingsParam == null)
                {
                    PeriodK.Text = "14";
                    Shift.Text = "0";
                    UserName.Text = "ADX";
                }
                else
                {
                    // Fields are taken by position after splitting on characters other than digits
                    // and '-', so the layout written by Save must stay the same.
                    _tep = Regex.Split(_temp.SettingsParam, @"[^\d-]+").Select(t => Convert.ToInt32(t)).ToList();

                    if (_tep != null)
                    {
                        // The time frame comes from the object itself; field 0 of the string is
                        // read but not used.
                        PeriodBox.SelectedIndex = (int)_temp.TimeFrame;

                        Price.SelectedIndex = _tep[3];
                        Line.SelectedIndex = _tep[4];
                        
                        PeriodK.Text = _tep[2].ToString();
                        Shift.Text = _tep[1].ToString();

                        if (!string.IsNullOrEmpty(_temp.UserName))
                            UserName.Text = _temp.UserName;
                        else UserName.Text = _temp.Name;
                    }
                }
            }
        }

        private bool Save()
        {
            int period;
            int shift;
            // A text that is not an integer leaves the value at 0, and that 0 is written without a
            // check.
            var parsePeriodK = Int32.TryParse(PeriodK.Text, out period);
            var parseShift = Int32.TryParse(Shift.Text, out shift);
           
            var per = ParserHelper.GetTradeTime(PeriodBox.SelectedIndex);
            _temp.TimeFrame = per;
            _callbackAdx.TimeFrame = per;
            var param = "";
            GetSignalDierction();

            param = ParserHelper.GetTradeTimeInt(per) + ";";
            param += shift + ";";
            param += period + ";";
            param += Price.SelectedIndex + ";";
            param += Line.SelectedIndex;

            if (!string.IsNullOrEmpty(UserName.Text))
            {
                
                _callbackAdx.UserName = UserName.Text;
                _callbackAdx.SettingsParam = param;

                if (_callback != null)
                    _callback(_callbackAdx);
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

        private void GetSignalDierction()
        {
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
