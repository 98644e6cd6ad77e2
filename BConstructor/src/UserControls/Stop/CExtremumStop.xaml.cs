/*
 * Edits an extremum stop defined by a candle count and a time frame. The constructor loads an
 * existing Indicator's settings into CandleCount and PeriodBox, and Save writes them into this
 * control's own ExtremumStop. SettingsParam holds the time-frame code first and the candle count
 * second, separated by a semicolon, which is why loading reads index 1. Without stored settings
 * the count defaults to 14.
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
    /// Логика взаимодействия для CExtremumStop.xaml
    /// </summary>
    public partial class CExtremumStop : UserControl
    {
        private List<int> _tep;
        private readonly Indicator _temp = null;
        public Indicator CallbackStop = null;
        public CExtremumStop(Indicator stop)
        {
            _temp = stop;
            InitializeComponent();
            SetSettings();
            CallbackStop = new ExtremumStop();
        }
        private void SetSettings()
        {
            if (_temp != null)
            {
                if (_temp.SettingsParam == null)
                {
                    CandleCount.Text = "14";
                }
                else
                {
                    // For example "2;14" splits into [2, 14], and index 1 supplies the candle
                    // count shown in the box.
                    _tep = Regex.Split(_temp.SettingsParam, @"[^\d-]+").Select(t => Convert.ToInt32(t)).ToList();
                    if (_tep != null)
                    {
                        CandleCount.Text = _tep[1].ToString();
                        // The enum value is used directly as the combo box index, mirrored in Save
                        // by ParserHelper.GetTradeTime.
                        PeriodBox.SelectedIndex = (int)_temp.TimeFrame;
                    }
                }
            }
            else
                CandleCount.Text = "14";
            UpdateLayout();
        }
        public Indicator Save(bool withSave = true)
        {
            string text = "";
            // Text that is not an integer leaves candle at 0, and that 0 is what gets stored.
            var ok = int.TryParse(CandleCount.Text, out var candle);
            var time = ParserHelper.GetTradeTime(PeriodBox.SelectedIndex);
            CallbackStop.TimeFrame = time;
            // Time-frame code goes first here, the reverse of the percent stop's layout.
            text = ParserHelper.GetTradeTimeInt(time) + ";";
            text += candle;
            CallbackStop.SettingsParam = text;
            return CallbackStop;
        }
    }
}
