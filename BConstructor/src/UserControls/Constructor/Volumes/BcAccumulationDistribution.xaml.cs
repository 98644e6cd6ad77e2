/*
 * Edits the settings of an Accumulation/Distribution indicator in a dialog window. The constructor
 * keeps the incoming indicator and callback, fills the controls from it, then creates a fresh
 * result object. Save writes the control values into that fresh object, not into the incoming one,
 * and passes it to the callback. After that, the Save button closes the window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using BConstructor.Helpers;
using CTSModel.Enums;
using CTSModel.Models.Indicators;

namespace BConstructor.UserControls.Constructor.Volumes
{
    public partial class BcAccumulationDistribution : Window
    {
        private Action<AccumulationDistribution> _callback;
        private AccumulationDistribution _temp;
        private List<int> _tep;
        private AccumulationDistribution _callbackAccumulationDistribution;

        public BcAccumulationDistribution(AccumulationDistribution accumulationDistribution, Action<AccumulationDistribution> callbackAction)
        {
            _temp = accumulationDistribution;
            _callback = callbackAction;
            // Must run before SetSettings, which writes to the controls this call creates.
            InitializeComponent();
            SetSettings();
            _callbackAccumulationDistribution = new AccumulationDistribution();
        }

        private void SetSettings()
        {
            if (_temp != null)
            {
                // A null settings string means a new indicator: only the default name is set.
                if (_temp.SettingsParam == null)
                {
                    UserName.Text = "Accumulation/Distribution";
                }
                else
                {
                    // Save writes "timeframe;bars", so "3;14" gives [3, 14] and index 1 is the bar
                    // count. Empty or malformed text yields a piece that Convert.ToInt32 rejects,
                    // and the exception leaves the constructor.
                    _tep = Regex.Split(_temp.SettingsParam, @"[^\d-]+").Select(t => Convert.ToInt32(t)).ToList();
                    if (_tep != null)
                    {
                        BarBox.Text = _tep[1].ToString();
                        // The time frame is restored from the enum value used as an index, not
                        // from the number at index 0.
                        PeriodBox.SelectedIndex = (int) _temp.TimeFrame;
                        if (!string.IsNullOrEmpty(_temp.UserName)) UserName.Text = _temp.UserName;
                        else UserName.Text = _temp.Name;
                    }
                }
            }

        }

        private bool Save(bool withSave = true)
        {
            string settingsParam = "";
            int val;
            // On unparsable text, val stays 0 and 0 is stored as the bar count.
            bool res = int.TryParse(BarBox.Text, out val);
            int index = PeriodBox.SelectedIndex;
            TimeFrameType typePeriod = ParserHelper.GetTradeTime(index);
            settingsParam = ParserHelper.GetTradeTimeInt(typePeriod) + ";";
            settingsParam = settingsParam + val;

            _callbackAccumulationDistribution.TimeFrame = typePeriod;

            // An empty name skips the callback and keeps the window open.
            if (!string.IsNullOrEmpty(UserName.Text))
            {
                _callbackAccumulationDistribution.UserName = UserName.Text;
                _callbackAccumulationDistribution.SettingsParam = settingsParam;

                if (withSave)
                    _callback?.Invoke(_callbackAccumulationDistribution);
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
            if (Save(true)) Cancel();
        }

        private void CancelButton_OnClick(object sender, RoutedEventArgs e)
        {
            Cancel();
        }
    }
}
