/*
 * Edits Bollinger Bands settings. The constructor stores the incoming indicator and callback,
 * fills the form from its SettingsParam or from defaults, and then creates a fresh BollingerBands
 * for Save to fill. Save rejects any non-integer among period, shift, signal bar and deviation. It
 * then joins the timeframe code, period, signal bar, shift, deviation, price index and line index
 * with semicolons. SetSettings reads that seven-field string back by position, and the form closes
 * after a save only when the values and the name pass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Shapes;
using BConstructor.Helpers;
using CTSModel.Enums;
using CTSModel.Models;

using CTSModel.Models.Indicators;
namespace BConstructor.UserControls.Constructor.Trands
{
    /// <summary>
    /// Логика взаимодействия для BCBollingerBands.xaml
    /// </summary>
    public partial class BCBollingerBands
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
        /// Called with _callbackBollingerBands once both checks in Save pass; when it is null, no
        /// one is notified.
        /// </summary>
        private readonly System.Action<CTSModel.Models.Indicators.BollingerBands> _callback = null;
        CTSModel.Models.Indicators.BollingerBands _temp = null;
        #endregion

        CTSModel.Models.Indicators.BollingerBands _callbackBollingerBands = null;

        public BCBollingerBands(CTSModel.Models.Indicators.BollingerBands bollingerBands, System.Action<CTSModel.Models.Indicators.BollingerBands> callbackAction)
        {
            _temp = bollingerBands;
            _callback = callbackAction;
            InitializeComponent();
            SetSettings();
            // Kept apart from _temp, which this form only reads; Save assigns TimeFrame, UserName
            // and SettingsParam to it.
            _callbackBollingerBands = new CTSModel.Models.Indicators.BollingerBands();
        }


        private void SetSettings()
        {
            if (_temp != null)
            {
                if (_temp.SettingsParam == null)
                {
                    // Defaults for a new indicator: period 20, shift 0, deviation 2 and signal bar
                    // 1.
                    Period.Text = "20";
                    shift.Text = "0";
                    deviation.Text = "2";
                    signalbar.Text = "1";
                    UserName.Text = "BollingerBands";
                }
                else
                {
                    // For example, "60;20;1;0;2;0;0" gives [60,20,1,0,2,0,0]. With fewer than
                    // seven fields, the indexing below throws ArgumentOutOfRangeException; an
                    // empty field makes Convert.ToInt32 throw FormatException.
                    _tep = Regex.Split(_temp.SettingsParam, @"[^\d-]+").Select(t => Convert.ToInt32(t)).ToList();
                    if (_tep != null)
                    {
                        // Order follows Save: 1 is period, 2 signal bar, 3 shift, 4 deviation, 5
                        // price and 6 line. _tep[0] is skipped, and the timeframe combo uses the
                        // enum value.
                        Period.Text = _tep[1].ToString();
                        shift.Text = _tep[3].ToString();
                        signalbar.Text = _tep[2].ToString();
                        // Deviation is kept as a whole number; a value such as 2.5 fails
                        // int.TryParse in Save and is rejected.
                        deviation.Text = _tep[4].ToString();
                        PeriodBox.SelectedIndex = (int)_temp.TimeFrame;
                        Price.SelectedIndex = _tep[5];
                        Line.SelectedIndex = _tep[6];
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
            int period, shiftValue, barId, deviationValue;
            var iTimeIndex = PeriodBox.SelectedIndex;
            bool isNumeric1 = int.TryParse(Period.Text, out period);
            bool isNumeric2 = int.TryParse(shift.Text, out shiftValue);
            bool isNumeric3 = int.TryParse(signalbar.Text, out barId);
            bool isNumeric4 = int.TryParse(deviation.Text, out deviationValue);
            // All four values must parse before anything is written, so a failed check leaves the
            // object untouched and the form open.
            if (!isNumeric1 || !isNumeric2 || !isNumeric3 || !isNumeric4)
            {
                MessageBox.Show("Введите корректное значение", "Ошибка");
                return false;
            }
            TimeFrameType time = ParserHelper.GetTradeTime(iTimeIndex);
            _callbackBollingerBands.TimeFrame = time;
            string set = "";
            set = ParserHelper.GetTradeTimeInt(time) + ";";
            // Every flag is true at this point, so each field is appended and the string always
            // has seven fields, with signal bar before shift.
            if (isNumeric1)
                set += period + ";";
            if (isNumeric3)
                set += barId + ";";
            if (isNumeric2)
                set += shiftValue + ";";
            if (isNumeric4)
                set += deviationValue + ";";

            // Combo indices are stored as plain numbers, so reloading picks the same entries only
            // if the order of the items stays the same.
            set += Price.SelectedIndex + ";";
            set += Line.SelectedIndex;


            // The name is checked after the numbers, so a missing name is reported only when they
            // are valid; TimeFrame has already been set by then.
            if (!string.IsNullOrEmpty(UserName.Text))
            {
                _callbackBollingerBands.UserName = UserName.Text;
                _callbackBollingerBands.SettingsParam = set;
                _callback?.Invoke(_callbackBollingerBands);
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
