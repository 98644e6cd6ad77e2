/*
 * Edits Bars settings. The constructor keeps the incoming indicator and callback, fills the form
 * from its SettingsParam or from defaults, and then creates the separate Bars object that Save
 * fills. The string has three semicolon-separated fields: timeframe code, price index and bar
 * count. SetSettings reads them back by position, and saving closes the form only when a name is
 * present.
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

namespace BConstructor.UserControls.Constructor.Price
{
    public partial class BCBars
    {
        #region variables

        /// <summary>
        /// Fields of the saved SettingsParam split on characters other than digits and '-'; index 0
        /// is the timeframe code.
        /// </summary>
        List<int> _tep = new List<int>();
        #endregion

        #region CallBack
        /// <summary>
        /// Receives _callbackBars when Save runs with withSave true and a name is entered.
        /// </summary>
        private System.Action<CTSModel.Models.Indicators.Bars> _callback = null;
        CTSModel.Models.Indicators.Bars _temp = null;
        #endregion

        CTSModel.Models.Indicators.Bars _callbackBars = null;

        public BCBars(CTSModel.Models.Indicators.Bars bars, System.Action<CTSModel.Models.Indicators.Bars> callbackAction)
        {
            _temp = bars;
            _callback = callbackAction;
            InitializeComponent();
            SetSettings();
            // Kept apart from _temp; Save sets only TimeFrame, UserName and SettingsParam on it.
            _callbackBars = new CTSModel.Models.Indicators.Bars();
        }

        /// <summary>
        /// Fills the controls from _temp; with no _temp, no control changes.
        /// </summary>
        private void SetSettings(IndicatorValue set = null)
        {
            if (_temp != null)
            {
                if (_temp.SettingsParam == null)
                {
                    // Default for an indicator that has never been saved: 50 bars.
                    BarNum.Text = "50";
                    UserName.Text = "Bars";
                }
                else
                {
                    // For example, "60;0;50" gives [60,0,50], meaning price index 0 and 50 bars.
                    // An empty or non-numeric field throws FormatException.
                    _tep = Regex.Split(_temp.SettingsParam, @"[^\d-]+").Select(t => Convert.ToInt32(t)).ToList();
                    if (_tep != null)
                    {
                        // The bar count is the last field and price the middle one, matching
                        // Save's order. The timeframe field is skipped, and the combo uses the
                        // TimeFrame enum value.
                        BarNum.Text = _tep[2].ToString();
                        Price.SelectedIndex = _tep[1];
                        PeriodBox.SelectedIndex = (int)_temp.TimeFrame;



                        if (!string.IsNullOrEmpty(_temp.UserName))
                            UserName.Text = _temp.UserName;
                        else
                            UserName.Text = _temp.Name;
                    }
                }
            }
        }

        /// <summary>
        /// withSave false fills _callbackBars without invoking the callback.
        /// </summary>
        private bool Save(bool withSave = true)
        {
            string set = "";
            // On parse failure bar is 0 and is still written, so the string always has three
            // fields.
            int bar; bool isNumeric1 = int.TryParse(BarNum.Text, out bar);

            var iTimeIndex = PeriodBox.SelectedIndex;

            // Maps the combo index to a TimeFrameType; GetTradeTimeInt turns it into the code that
            // starts the string.
            TimeFrameType time = ParserHelper.GetTradeTime(iTimeIndex);

            set = ParserHelper.GetTradeTimeInt(time) + ";";

            set += Price.SelectedIndex + ";";
            set += bar;
            // Assigned before the name check, so TimeFrame changes even when Save returns false.
            _callbackBars.TimeFrame = time;
            // Without a name nothing is stored or returned and the window stays open.
            if (!string.IsNullOrEmpty(UserName.Text))
            {
                _callbackBars.UserName = UserName.Text;
                _callbackBars.SettingsParam = set;
                if (withSave)
                    _callback?.Invoke(_callbackBars);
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
