/*
 * Edits an AcceleratorOscillator in a dialog window. The constructor stores the incoming indicator
 * and callback, and SetSettings copies its saved bar, timeframe and name into the controls. Save
 * builds a fresh AcceleratorOscillator from the controls. The settings travel in SettingsParam as
 * a "timeframeCode;bar" string, which Save writes and SetSettings reads back. The callback
 * receives the new object only when the name check passes, and the Save button closes the window
 * only then; Cancel closes it without calling back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using BConstructor.Helpers;
using CTSModel.Enums;
using CTSModel.Models.Indicators;

namespace BConstructor.UserControls.Constructor.Williams
{
    public partial class BCAcceleratorOscillator : Window
    {
        /// <summary>
        /// Invoked with the edited indicator from Save; when it is null, saving still returns true
        /// but nothing is notified.
        /// </summary>
        private Action<AcceleratorOscillator> _callback = null;
        private AcceleratorOscillator _temp = null;
        private AcceleratorOscillator _callbackAcceleratorOscillator = null;
        private List<int> _tep;

        public BCAcceleratorOscillator(AcceleratorOscillator acceleratorOscillator, Action<AcceleratorOscillator> callbackAction)
        {
            _temp = acceleratorOscillator;
            _callback = callbackAction;
            // The controls must exist before SetSettings writes to them, so InitializeComponent
            // comes first.
            InitializeComponent();
            SetSettings();
            // Created after SetSettings and separate from the indicator passed in, so Save never
            // changes that object.
            _callbackAcceleratorOscillator = new AcceleratorOscillator();
        }

        /// <summary>
        /// A null SettingsParam sets only the default name. Otherwise the string is split on runs
        /// of characters other than digits and '-': index 0 is the timeframe code and index 1 is
        /// the bar.
        /// </summary>
        private void SetSettings()
        {
            if (_temp != null)
            {
                if (_temp.SettingsParam == null)
                {
                    UserName.Text = "AO";
                }
                else
                {
                    // A minus sign is kept, so "5;-3" becomes [5, -3]. A leading separator produces
                    // an empty first item, and Convert.ToInt32 throws on it.
                    _tep = Regex.Split(_temp.SettingsParam, @"[^\d-]+").Select(t => Convert.ToInt32(t)).ToList();
                    if (_tep != null)
                    {
                        // Needs at least two items, so a single value such as "5" throws here. The
                        // timeframe selection comes from the TimeFrame property, not from item 0.
                        BarBox.Text = _tep[1].ToString();
                        PeriodBox.SelectedIndex = (int)_temp.TimeFrame;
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
            string settings = "";
            int bar;
            // A bar that is not numeric leaves bar at 0, which is then saved as "code;0".
            bool b = Int32.TryParse(BarBox.Text, out bar);

            int indexPer = PeriodBox.SelectedIndex;
            TimeFrameType period = ParserHelper.GetTradeTime(indexPer);

            // For example, timeframe code 5 with bar 3 gives "5;3", which SetSettings later splits
            // back into [5, 3].
            settings = $"{ParserHelper.GetTradeTimeInt(period)};" +
                       $"{bar}";

            // Assigned before the name check, so it changes even when Save returns false.
            _callbackAcceleratorOscillator.TimeFrame = period;

            if (!string.IsNullOrEmpty(UserName.Text))
            {
                _callbackAcceleratorOscillator.UserName = UserName.Text;
                _callbackAcceleratorOscillator.SettingsParam = settings;
                if (withSave) _callback?.Invoke(_callbackAcceleratorOscillator);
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
            this.Close();
        }

        private void SaveButton_OnClick(object sender, RoutedEventArgs e)
        {
            // The window closes only after a successful save; after a name error it stays open.
            if (Save()) Cancel();
        }

        private void CancelButton_OnClick(object sender, RoutedEventArgs e)
        {
            Cancel();
        }
    }
}
