/*
 * Edits an ATR stop. Period is the text box for the numeric length, and PeriodBox is the combo box
 * for the time frame. The constructor copies an existing Indicator's values into them, defaulting
 * the length to 14. Save writes the time-frame code and the length, in that order and joined by a
 * semicolon, into this control's own AtrStop.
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
    /// Логика взаимодействия для CatrStop.xaml
    /// </summary>
    public partial class CatrStop : UserControl
    {
        private List<int> _tep;
        private readonly Indicator _temp = null;
        public Indicator CallbackStop = null;
        public CatrStop(Indicator stop)
        {
            _temp = stop;
            InitializeComponent();
            SetSettings();
            CallbackStop = new AtrStop();
        }
        private void SetSettings()
        {
            if (_temp != null)
            {
                if (_temp.SettingsParam == null)
                {
                    Period.Text = "14";
                }
                else
                {
                    // "2;14" yields [2, 14]; the second number is the length, the first is ignored
                    // in favour of TimeFrame.
                    _tep = Regex.Split(_temp.SettingsParam, @"[^\d-]+").Select(t => Convert.ToInt32(t)).ToList();
                    if (_tep != null)
                    {
                        Period.Text = _tep[1].ToString();
                        // Casting the enum to an index assumes its values follow the combo box
                        // item order.
                        PeriodBox.SelectedIndex = (int)_temp.TimeFrame;
                    }
                }
            }
            else
                Period.Text = "14";
            UpdateLayout();
        }
        public Indicator Save(bool withSave = true)
        {
            string text = "";
            // Failed parsing leaves period at 0, which is saved as is.
            var ok = int.TryParse(Period.Text, out var period);
            var time = ParserHelper.GetTradeTime(PeriodBox.SelectedIndex);
            CallbackStop.TimeFrame = time;
            // Same "code;value" layout as the extremum and fractal stops.
            text = ParserHelper.GetTradeTimeInt(time) + ";";
            text += period;
            CallbackStop.SettingsParam = text;
            return CallbackStop;
        }
    }
}
