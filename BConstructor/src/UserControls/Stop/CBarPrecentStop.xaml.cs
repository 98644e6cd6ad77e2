/*
 * Edits a percent-based stop. The constructor fills the text box and the period combo box from an
 * existing Indicator, and Save builds the result into this control's own BarPrecentStop. The
 * incoming indicator is only read. The BarPrecentStop is created once per control, so every Save
 * call refills and returns that same object. SettingsParam is a semicolon-joined string with the
 * percent first and the time-frame code second, the order SetSettings reads back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using BConstructor.Helpers;
using CTSModel.Models.Indicators;
using CTSModel.Models.Stops;

namespace BConstructor.UserControls.Stop
{
    /// <summary>
    /// Логика взаимодействия для CBarPrecentStop.xaml
    /// </summary>
    public partial class CBarPrecentStop : UserControl
    {
        /// <summary>
        /// Integers parsed from the stored SettingsParam; only index 0, the percent, is used here.
        /// </summary>
        private List<int> _tep;
        private readonly Indicator _temp = null;
        public Indicator CallbackStop = null;
        public CBarPrecentStop(Indicator stop)
        {
            _temp = stop;
            InitializeComponent();
            SetSettings();
            // Created after SetSettings, so loading the old values never touches the object Save
            // fills.
            CallbackStop = new BarPrecentStop();
        }
        private void SetSettings()
        {
            if (_temp != null)
            {
                if (_temp.SettingsParam == null)
                {
                    PrecentBox.Text = "0";
                }
                else
                {
                    // Splitting on runs of anything other than digits and minus signs turns, for
                    // example, "3;2" into [3, 2], so the percent sits at index 0.
                    _tep = Regex.Split(_temp.SettingsParam, @"[^\d-]+").Select(t => Convert.ToInt32(t)).ToList();
                    if (_tep != null)
                    {
                        PrecentBox.Text = _tep[0].ToString();
                        // Relies on the TimeFrame enum value matching the combo box item order,
                        // the same mapping Save reverses through ParserHelper.GetTradeTime.
                        PeriodBox.SelectedIndex = (int)_temp.TimeFrame;
                    }
                }
            }
            else
                PrecentBox.Text = "0";
            UpdateLayout();
        }
        public Indicator Save(bool withSave = true)
        {
            string text = "";
            // Non-numeric text leaves precent at 0. Decimal percentages cannot be stored, because
            // the reader keeps only digits and minus signs.
            var ok = int.TryParse(PrecentBox.Text, out var precent);
            var time = ParserHelper.GetTradeTime(PeriodBox.SelectedIndex);
            CallbackStop.TimeFrame = time;
            text = precent + ";";
            text += ParserHelper.GetTradeTimeInt(time);
            CallbackStop.SettingsParam = text;
            return CallbackStop;
        }
    }
}
