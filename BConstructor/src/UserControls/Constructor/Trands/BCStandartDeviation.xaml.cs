/*
 * Edits the settings of a standard deviation indicator in a window and returns them through a
 * callback. SetSettings fills the form with defaults when the indicator has no SettingsParam;
 * otherwise it reads six integer fields from that string by position. Save writes the form back in
 * the same order into a new StandartDeviation and passes it to the callback. The Save button
 * closes the window only when Save returns true, which needs a non-empty user name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using BConstructor.Helpers;
using CTSModel.Enums;
using CTSModel.Models.Indicators;

namespace BConstructor.UserControls.Constructor.Trands
{
    public partial class BcStandartDeviation
    {
        private Action<StandartDeviation> _callback = null;
        private StandartDeviation _temp = null;
        private StandartDeviation _callbackStandartDeviation = null;
        private List<int> _tep;

        public BcStandartDeviation(StandartDeviation standartDeviation, Action<StandartDeviation> callbackAction)
        {
            _temp = standartDeviation;
            _callback = callbackAction;
            InitializeComponent();


            SetSettings();

            // Created after SetSettings and filled by Save, so the callback never receives the
            // object passed in, although Save does set that object's TimeFrame.
            _callbackStandartDeviation = new StandartDeviation();
        }

        private void SetSettings()
        {
            if (_temp != null)
            {
                if (_temp.SettingsParam == null)
                {
                    // Only period, shift and name get defaults; the MA shift box and the method
                    // list keep their initial state.
                    PeriodK.Text = "20";
                    Shift.Text = "0";
                    UserName.Text = "Standart Deviation";
                }
                else
                {
                    // Any empty piece, as when the string starts or ends with a separator, makes
                    // Convert.ToInt32 throw.
                    _tep = Regex.Split(_temp.SettingsParam, @"[^\d-]+").Select(t => Convert.ToInt32(t)).ToList();

                    if (_tep != null)
                    {
                        PeriodBox.SelectedIndex = (int) _temp.TimeFrame;

                        // Positions differ from the ADX window: here 1 is period, 2 MA shift, 3
                        // method, 4 price and 5 shift.
                        Price.SelectedIndex = _tep[4];


                        mashift.Text = _tep[2].ToString();
                        fmethod.SelectedIndex = _tep[3];
                        PeriodK.Text = _tep[1].ToString();
                        Shift.Text = _tep[5].ToString();
                        if (!string.IsNullOrEmpty(_temp.UserName))
                            UserName.Text = _temp.UserName;
                        else UserName.Text = _temp.Name;
                    }
                }
            }
        }

        private bool Save()
        {
            int shiftInt;
            int periodInt;
            int shiftMaInt;
            var parsePeriodK = int.TryParse(PeriodK.Text, out periodInt);
            var parseShift = int.TryParse(Shift.Text, out shiftInt);
            // A failed parse leaves 0 in the value and nothing is rejected, so an empty MA shift
            // box is saved as 0.
            var parseMaShift = int.TryParse(mashift.Text, out shiftMaInt);

            var per = ParserHelper.GetTradeTime(PeriodBox.SelectedIndex);
            _temp.TimeFrame = per;
            _callbackStandartDeviation.TimeFrame = per;
            var param = "";
            GetSignalDierction();

            param = ParserHelper.GetTradeTimeInt(per) + ";";
            param += periodInt + ";";
            param += shiftMaInt + ";";
            param += fmethod.SelectedIndex + ";";
            param += Price.SelectedIndex + ";";
            param += shiftInt;

            if (!string.IsNullOrEmpty(UserName.Text))
            {
                _callbackStandartDeviation.UserName = UserName.Text;
                _callbackStandartDeviation.SettingsParam = param;
                if (_callback != null)
                    _callback(_callbackStandartDeviation);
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
