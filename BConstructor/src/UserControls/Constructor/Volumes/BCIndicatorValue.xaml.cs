/*
 * Edits a single numeric level in a window. The box is filled from the model's SettingsParam, and
 * Save parses and normalizes the text, then passes a fresh model holding only that text to the
 * callback before closing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using CTSModel.Models.Indicators;
using System.Windows;
using BConstructor.Helpers;
using CTSModel.Enums;


namespace BConstructor.UserControls.Constructor.Volumes
{
    public partial class BCIndicatorValue
    {
        private Action<IndicatorValue> _callback = null;
        private IndicatorValue _temp = null;

        private IndicatorValue _callbackIndicatorValue = null;
        private List<double> _tep;

        public BCIndicatorValue(IndicatorValue indicatorValue, Action<IndicatorValue> callbackAction)
        {
            _temp = indicatorValue;
            _callback = callbackAction;
            InitializeComponent();
            SetSettings();
            _callbackIndicatorValue = new IndicatorValue();
        }

        private void SetSettings(IndicatorValue set = null)
        {
            if (_temp != null)
            {
                if (_temp.SettingsParam == null)
                {
                    Level.Text = "50";
                }
                else
                {
                    // The stored text is shown as is, without parsing.
                    Level.Text = _temp.SettingsParam;
                }
            }
        }


        private void Save(bool withSave = true)
        {
            string setString = "";
            try
            {
                // Commas become dots so either decimal mark works. "12,5" saves as "12.5", but
                // "1,000" turns into "1.000" and saves as 1.
                string val = Level.Text.Replace(",", ".");
                double level = double.Parse(val, CultureInfo.GetCultureInfo("en-Us"));
                _callbackIndicatorValue.SettingsParam = level.ToString(CultureInfo.GetCultureInfo("en-Us"));
                if (withSave) _callback?.Invoke(_callbackIndicatorValue);
                // Closing happens inside the try, so an error from parsing, the callback or Close
                // shows a message and leaves the window open.
                Cancel();
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, "Ошибка");
            }
        }

        private void Cancel()
        {
            Close();
        }

        private void SaveButton_OnClick(object sender, RoutedEventArgs e)
        {
            Save();
        }

        private void CancelButton_OnClick(object sender, RoutedEventArgs e)
        {
            Cancel();
        }
    }
}
