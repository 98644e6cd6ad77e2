/*
 * Edits moving average settings. The constructor stores the incoming indicator and callback, fills
 * the form from its SettingsParam or from defaults, and then creates a fresh MovingAverange object
 * for Save to fill. Save requires integer period, shift and signal bar. It then writes the
 * timeframe code, period, bar, shift, method index and price index joined by semicolons.
 * SetSettings reads those six fields back by fixed position, and the save button closes the form
 * only when Save returns true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using BConstructor.Helpers;
using CTSModel.Enums;
using CTSModel.Models;

using CTSModel.Models.Indicators;

namespace BConstructor.UserControls.Constructor.Trands
{
    public partial class BCMAverage
    {
        #region variables

        /// <summary>
        /// Fields of the saved SettingsParam, split on any run of characters other than digits and
        /// '-'; index 0 is the timeframe code.
        /// </summary>
        List<int> _tep = new List<int>();
        #endregion

        #region CallBack
        /// <summary>
        /// Receives _callbackMa once Save's numeric and name checks pass; when it is null, no one
        /// is notified.
        /// </summary>
        private readonly System.Action<CTSModel.Models.Indicators.MovingAverange> _callback = null;
        CTSModel.Models.Indicators.MovingAverange _temp = null;
        #endregion


        CTSModel.Models.Indicators.MovingAverange _callbackMa = null;
        
        public BCMAverage(CTSModel.Models.Indicators.MovingAverange ma, System.Action<CTSModel.Models.Indicators.MovingAverange> callbackAction)
        {
            _temp = ma;
            _callback = callbackAction;
            InitializeComponent();
            SetSettings();
            // Kept apart from _temp, so this form never changes the edited indicator itself; Save
            // sets TimeFrame, UserName and SettingsParam here.
            _callbackMa = new CTSModel.Models.Indicators.MovingAverange();
        }

        
        private void SetSettings()
        {
            if (_temp != null)
            {
                if (_temp.SettingsParam == null)
                {
                    // Defaults for an average that has never been saved: period 7, shift 0 and
                    // signal bar 1. The method and price combos keep their initial selection.
                    Period.Text = "7";
                    mashift.Text = "0";
                    signalbar.Text = "1";
                    UserName.Text = "MovingAverange";
                }
                else
                {
                    // Parses "tf;period;bar;shift;method;price", e.g. "5;7;1;0;-1;0" gives
                    // [5,7,1,0,-1,0].
                    _tep = Regex.Split(_temp.SettingsParam, @"[^\d-]+").Select(t => Convert.ToInt32(t)).ToList();
                    if (_tep != null)
                    {
                        // Fixed positions; Save writes every field.
                        Period.Text = _tep[1].ToString();
                        // Shift is stored after the bar, so it sits at index 3 while the signal
                        // bar is at index 2.
                        mashift.Text = _tep[3].ToString();                       
                        signalbar.Text = _tep[2].ToString();
                        fmethod.SelectedIndex = _tep[4];
                        // The timeframe code at _tep[0] is not used; the combo index is the
                        // numeric value of TimeFrame.
                        PeriodBox.SelectedIndex = (int)_temp.TimeFrame;
                        fPrice.SelectedIndex = _tep[5];
                        if (!string.IsNullOrEmpty(_temp.UserName))
                            UserName.Text = _temp.UserName;
                        else
                            UserName.Text = _temp.Name;
                    }
                }
            }
        }

        private bool Save()
        {
            int period, shift, barId;
            var iTimeIndex = PeriodBox.SelectedIndex;

            bool isNumeric1 = int.TryParse(Period.Text, out period);

            bool isNumeric2 = int.TryParse(mashift.Text, out shift);
            bool isNumeric3 = int.TryParse(signalbar.Text, out barId);
            // Any number that fails to parse stops the save before the object is touched, and the
            // window stays open.
            if (!isNumeric1 || !isNumeric2 || !isNumeric3)
            {
                MessageBox.Show("Введите корректное значение", "Ошибка");
                return false;
            }

            TimeFrameType time = ParserHelper.GetTradeTime(iTimeIndex);
            _callbackMa.TimeFrame = time;
            string set = "";
            set = ParserHelper.GetTradeTimeInt(time) + ";";

            // All three flags are true here, so each value is appended, with bar before shift to
            // match the indices read back.
            if (isNumeric1)
                set += period + ";";

            if (isNumeric3)
                set += barId + ";";

            if (isNumeric2)
                set += shift + ";";


            // When nothing is selected, SelectedIndex is -1. Loading accepts it because the split
            // pattern keeps '-' inside fields.
            set += fmethod.SelectedIndex + ";";


            set += fPrice.SelectedIndex;

            // The name is checked last; if this check fails, TimeFrame is already set on
            // _callbackMa.
            if (!string.IsNullOrEmpty(UserName.Text))
            {
                _callbackMa.UserName = UserName.Text;
                _callbackMa.SettingsParam = set;
                _callback?.Invoke(_callbackMa);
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
