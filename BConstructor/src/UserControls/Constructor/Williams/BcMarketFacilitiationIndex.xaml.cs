/*
 * Edits the settings of a Market Facilitation Index indicator in a dialog window, storing only a
 * bar count and a time frame. The incoming indicator only fills the controls. Save writes the
 * control values into a separate object created in the constructor and passes that object to the
 * callback. The Save button closes the window only when Save returns true.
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

namespace BConstructor.UserControls.Constructor.Williams
{
    public partial class BcMarketFacilitiationIndex : Window
    {
        private Action<MarketFacilitationIndex> _callback;
        private MarketFacilitationIndex _temp;
        private List<int> _tep;
        private MarketFacilitationIndex _callbackMarketFacilitationIndex;

        public BcMarketFacilitiationIndex(MarketFacilitationIndex marketFacilitationIndex, Action<MarketFacilitationIndex> callbackAction)
        {
            _temp = marketFacilitationIndex;
            _callback = callbackAction;
            InitializeComponent();
            // SetSettings needs the controls created by InitializeComponent, so it runs after it.
            SetSettings();
            _callbackMarketFacilitationIndex = new MarketFacilitationIndex();
        }

        private void SetSettings()
        {
            if (_temp != null)
            {
                // Without stored settings, only the default name is filled in.
                if (_temp.SettingsParam == null)
                {
                    UserName.Text = "Market Facilitation Index";
                }
                else
                {
                    // Reads the "timeframe;bars" string written by Save: "5;20" becomes [5, 20],
                    // so index 1 holds the bar count. A leading separator or empty text produces
                    // an empty piece that Convert.ToInt32 rejects, and the exception reaches the
                    // caller of the constructor.
                    _tep = Regex.Split(_temp.SettingsParam, @"[^\d-]+").Select(t => Convert.ToInt32(t)).ToList();
                    if (_tep != null)
                    {
                        BarBox.Text = _tep[1].ToString();
                        PeriodBox.SelectedIndex = (int) _temp.TimeFrame;
                        // A blank stored user name falls back to the indicator's Name.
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
            // Non-numeric bar text leaves val at 0, which is written unchanged.
            bool res = int.TryParse(BarBox.Text, out val);
            int index = PeriodBox.SelectedIndex;
            TimeFrameType typePeriod = ParserHelper.GetTradeTime(index);
            settingsParam = ParserHelper.GetTradeTimeInt(typePeriod) + ";";
            settingsParam = settingsParam + val;

            _callbackMarketFacilitationIndex.TimeFrame = typePeriod;

            // An empty name blocks both the callback and the stored settings.
            if (!string.IsNullOrEmpty(UserName.Text))
            {
                _callbackMarketFacilitationIndex.UserName = UserName.Text;
                _callbackMarketFacilitationIndex.SettingsParam = settingsParam;

                if (withSave)
                    _callback?.Invoke(_callbackMarketFacilitationIndex);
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
