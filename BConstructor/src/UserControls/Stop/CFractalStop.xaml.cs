/*
 * Edits a fractal stop configured by a bar count and a time frame. Existing settings from the
 * passed Indicator fill BarsCount and PeriodBox, and Save packs them into this control's own
 * FractalStop. The stored string puts the time-frame code before the bar count, so the reader
 * takes the second number. With no settings the bar count starts at 5.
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
using CTSModel.Models.Stops;

namespace BConstructor.UserControls.Stop
{
    /// <summary>
    /// Логика взаимодействия для CFractalStop.xaml
    /// </summary>
    public partial class CFractalStop : UserControl
    {
        private List<int> _tep;
        private readonly Indicator _temp = null;
        public Indicator CallbackStop = null;
        public CFractalStop(Indicator stop)
        {
            _temp = stop;
            InitializeComponent();
            SetSettings();
            CallbackStop = new FractalStop();
        }
        private void SetSettings()
        {
            if (_temp != null)
            {
                if (_temp.SettingsParam == null)
                {
                    BarsCount.Text = "5";
                }
                else
                {
                    // A value such as "2;5" becomes [2, 5]; index 1 is the bar count, index 0 the
                    // time-frame code, which PeriodBox gets from TimeFrame instead.
                    _tep = Regex.Split(_temp.SettingsParam, @"[^\d-]+").Select(t => Convert.ToInt32(t)).ToList();
                    if (_tep != null)
                    {
                        BarsCount.Text = _tep[1].ToString();
                        // Works only while the TimeFrame enum order lines up with the combo box
                        // items.
                        PeriodBox.SelectedIndex = (int)_temp.TimeFrame;
                    }
                }
            }
            else
                BarsCount.Text = "5";
            UpdateLayout();
        }
        public Indicator Save(bool withSave = true)
        {
            string text = "";
            // Non-integer input silently becomes 0 bars rather than being rejected.
            var ok = int.TryParse(BarsCount.Text, out var bars);
            var time = ParserHelper.GetTradeTime(PeriodBox.SelectedIndex);
            CallbackStop.TimeFrame = time;
            text = ParserHelper.GetTradeTimeInt(time) + ";";
            // Result looks like "code;bars", matching what SetSettings expects to read.
            text += bars;
            CallbackStop.SettingsParam = text;
            return CallbackStop;
        }
    }
}
