/*
 * Edits fractals indicator settings in a window: the constructor fills the controls from the
 * passed model, and Save packs them into a fresh model handed to the callback. SettingsParam holds
 * "<timeframe code>;<signal bars>;<line index>" as integers, while the period box is restored from
 * TimeFrame. The window closes only after a save with a non-empty name.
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
    public partial class BCFractals
    {
        private Action<CTSModel.Models.Indicators.Fractals> _callback = null;
        private CTSModel.Models.Indicators.Fractals _temp = null;

        /// <summary>
        /// Created after SetSettings and reused on each Save in this window. It receives only
        /// TimeFrame, UserName and SettingsParam.
        /// </summary>
        private CTSModel.Models.Indicators.Fractals _callbackFractals = null;
        private List<int> _tep;

        public BCFractals(CTSModel.Models.Indicators.Fractals fractals, Action<CTSModel.Models.Indicators.Fractals> callbackAction)
        {
            _temp = fractals;
            _callback = callbackAction;
            InitializeComponent();
            SetSettings();
            _callbackFractals = new CTSModel.Models.Indicators.Fractals();
        }

        private void SetSettings(IndicatorValue set = null)
        {
            if (_temp != null)
            {
                if (_temp.SettingsParam == null)
                {
                    signalbar.Text = "50";
                    UserName.Text = "Fractals";
                }
                else
                {
                    // Piece [1] is the signal bar count and [2] the line index. For example,
                    // "<code>;20;1" shows 20 and selects the second line. Fewer than three pieces
                    // throws on indexing.
                    _tep = Regex.Split(_temp.SettingsParam, @"[^\d-]+").Select(t => Convert.ToInt32(t)).ToList();
                    if (_tep != null)
                    {
                        signalbar.Text = _tep[1].ToString();
                        Line.SelectedIndex = _tep[2];

                        // Piece [0] is not read. The enum's numeric value is used as the combo
                        // index, so the list order must follow TimeFrameType.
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
            // Text that isn't a whole number leaves signal at 0, which is saved as is.
            bool result = Int32.TryParse(signalbar.Text, out int signal);
            int period = PeriodBox.SelectedIndex;
            TimeFrameType timeFrm = ParserHelper.GetTradeTime(period);

            // The format is "<timeframe code>;<signal bars>;<line index>". With no line selected,
            // -1 is written and reloads as no selection.
            setString = ParserHelper.GetTradeTimeInt(timeFrm) + ";";
            setString += signal + ";";
            setString += Line.SelectedIndex;
            _callbackFractals.TimeFrame = timeFrm;
            // An empty name stops the save with a message. TimeFrame is already set by this point,
            // but the callback is not called.
            if (!string.IsNullOrEmpty(UserName.Text))
            {
                _callbackFractals.UserName = UserName.Text;
                _callbackFractals.SettingsParam = setString;
                if (withSave) _callback?.Invoke(_callbackFractals);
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
