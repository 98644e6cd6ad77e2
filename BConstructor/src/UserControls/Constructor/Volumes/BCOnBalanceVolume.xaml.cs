/*
 * Edits on balance volume settings in a window: the constructor fills the controls from the passed
 * model, and Save writes a bar count, a price choice and the timeframe into a fresh model handed
 * to the callback. SettingsParam holds "<timeframe code>;<bars>;<price index>" as integers, and
 * the period box is restored from TimeFrame, not from the string. The save button closes the
 * window only when a name is present.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using BConstructor.Helpers;
using CTSModel.Enums;
using CTSModel.Models.Indicators;

namespace BConstructor.UserControls.Constructor.Volumes
{
    public partial class BcOnBalanceVolume
    {
        private Action<CTSModel.Models.Indicators.OnBalanceVolume> _callback = null;
        private CTSModel.Models.Indicators.OnBalanceVolume _temp = null;

        private CTSModel.Models.Indicators.OnBalanceVolume _callbackOnBalanceVolume = null;
        /// <summary>
        /// Holds the parsed integers of the last loaded SettingsParam. Only SetSettings uses it.
        /// </summary>
        private List<int> _tep;

        public BcOnBalanceVolume(CTSModel.Models.Indicators.OnBalanceVolume onBalanceVolume, Action<CTSModel.Models.Indicators.OnBalanceVolume> callbackAction)
        {
            _temp = onBalanceVolume;
            _callback = callbackAction;
            InitializeComponent();
            SetSettings();
            _callbackOnBalanceVolume = new CTSModel.Models.Indicators.OnBalanceVolume();
        }

        private void SetSettings()
        {
            if (_temp != null)
            {
                if (_temp.SettingsParam == null)
                {
                    // With no saved settings only the name gets a default, and bars and price are
                    // left as they are.
                    UserName.Text = "On Balance Volume";
                }
                else
                {
                    // A leading character other than a digit or '-' would break Convert.ToInt32.
                    _tep = Regex.Split(_temp.SettingsParam, @"[^\d-]+").Select(t => Convert.ToInt32(t)).ToList();
                    if (_tep != null)
                    {
                        // Piece [1] is the bar count and [2] the price index, so "<code>;10;2"
                        // shows 10 and selects the third price. Piece [0] is not read.
                        BarBox.Text = _tep[1].ToString();
                        Price.SelectedIndex = _tep[2];

                        // The enum's numeric value is used as the combo index, so the list order
                        // must follow TimeFrameType.
                        PeriodBox.SelectedIndex = (int) _temp.TimeFrame;
                        if (!string.IsNullOrEmpty(_temp.UserName))
                            UserName.Text = _temp.UserName;
                        else
                            UserName.Text = _temp.Name;
                    }
                }
            }
        }


        private bool Save(bool withSave = true)
        {
            string setString = "";
            // A bar count that isn't a whole number is saved as 0.
            bool result = Int32.TryParse(BarBox.Text, out int barBox);
            int period = PeriodBox.SelectedIndex;
            TimeFrameType timeFrm = ParserHelper.GetTradeTime(period);

            setString = ParserHelper.GetTradeTimeInt(timeFrm) + ";";
            setString += barBox + ";";
            // With no price selected this writes -1, which reloads as no selection.
            setString += Price.SelectedIndex;
            _callbackOnBalanceVolume.TimeFrame = timeFrm;
            if (!string.IsNullOrEmpty(UserName.Text))
            {
                _callbackOnBalanceVolume.UserName = UserName.Text;
                _callbackOnBalanceVolume.SettingsParam = setString;
                if (withSave) _callback?.Invoke(_callbackOnBalanceVolume);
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
            // When Save returns false because the name is empty, the window stays open.
            if (Save()) Cancel();
        }

        private void CancelButton_OnClick(object sender, RoutedEventArgs e)
        {
            Cancel();
        }
    }
}
