/*
 * Edits DeMarker settings. The constructor stores the incoming indicator and callback, fills the
 * form from the indicator's SettingsParam, and then creates a fresh DeMarker for Save to fill and
 * pass to the callback. Settings travel as a semicolon-joined string of timeframe code, bar and
 * period, and SetSettings reads that string back into _tep by position. The save button closes the
 * form only when Save succeeds, which needs a non-empty name.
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
using CTSModel.Models;

using CTSModel.Models.Indicators;
namespace BConstructor.UserControls.Constructor.Osciliators
{
    /// <summary>
    /// Логика взаимодействия для BcDeMarker.xaml
    /// </summary>
    public partial class BcDeMarker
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
        /// Receives _callbackDeMarker on each successful Save; when it is null, Save still fills
        /// the object but notifies no one.
        /// </summary>
        private readonly System.Action<CTSModel.Models.Indicators.DeMarker> _callback = null;
        CTSModel.Models.Indicators.DeMarker _temp = null;
        #endregion

        CTSModel.Models.Indicators.DeMarker _callbackDeMarker = null;

        public BcDeMarker(CTSModel.Models.Indicators.DeMarker deMarker, System.Action<CTSModel.Models.Indicators.DeMarker> callbackAction)
        {
            _temp = deMarker;
            _callback = callbackAction;
            InitializeComponent();
            SetSettings();
            // Created after SetSettings and kept apart from _temp, which this form only reads;
            // Save sets only TimeFrame, UserName and SettingsParam on it.
            _callbackDeMarker = new CTSModel.Models.Indicators.DeMarker();
        }

        private void SetSettings()
        {
            // With no indicator, no control is filled in.
            if (_temp != null)
            {
                // An indicator with no saved settings only gets a default name.
                if (_temp.SettingsParam == null)
                {
                    UserName.Text = "DeMarker";
                }
                else
                {
                    // For example, "60;1;14" gives [60,1,14]. An empty or non-numeric field makes
                    // Convert.ToInt32 throw FormatException.
                    _tep = Regex.Split(_temp.SettingsParam, @"[^\d-]+").Select(t => Convert.ToInt32(t)).ToList();
                    if (_tep != null)
                    {
                        BarBox.Text = _tep[1].ToString();
                        Period.Text = _tep[2].ToString();
                        // The timeframe code at _tep[0] is not read back; the combo index is the
                        // numeric value of the TimeFrame enum.
                        PeriodBox.SelectedIndex = (int)_temp.TimeFrame;


                        // Falls back to the indicator's Name when no user name was saved.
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
            string set = "";
            int barid, period;

            // A non-numeric entry leaves 0, and that 0 is still written into the string.
            bool isNumeric1 = int.TryParse(BarBox.Text, out barid);
            bool isNumeric2 = int.TryParse(Period.Text, out period);

            var iTimeIndex = PeriodBox.SelectedIndex;

            // Maps the combo index to a timeframe; GetTradeTimeInt then gives the code that starts
            // the string.
            TimeFrameType time = ParserHelper.GetTradeTime(iTimeIndex);

            set = ParserHelper.GetTradeTimeInt(time) + ";";

            // Bar comes before period, matching the _tep[1] and _tep[2] that SetSettings reads.
            set += barid + ";";
            set += period;

            // Set before the name check, so a rejected save still changes TimeFrame on the object.
            _callbackDeMarker.TimeFrame = time;
            if (!string.IsNullOrEmpty(UserName.Text))
            {
                _callbackDeMarker.UserName = UserName.Text;
                _callbackDeMarker.SettingsParam = set;

                // With withSave false, the object is filled but the callback is not called.
                if (withSave)
                    _callback?.Invoke(_callbackDeMarker);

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
