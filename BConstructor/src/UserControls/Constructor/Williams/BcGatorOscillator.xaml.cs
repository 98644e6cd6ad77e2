/*
 * Edits a Gator Oscillator indicator in a dialog window: the jaw, teeth and lips periods and
 * shifts, the smoothing method, price, line, bar count and time frame. The constructor keeps the
 * incoming indicator and callback, fills the controls from it, then creates a fresh result object
 * that Save fills and passes to the callback. The settings travel as one semicolon-separated
 * string of eleven integers, which SetSettings reads back by position.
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
    public partial class BcGatorOscillator : Window
    {
        private Action<GatorOscillator> _callback;
        private GatorOscillator _temp;
        private List<int> _tep;
        private GatorOscillator _callbackGatorOscillator;

        public BcGatorOscillator(GatorOscillator gatorOscillator, Action<GatorOscillator> callbackAction)
        {
            _temp = gatorOscillator;
            _callback = callbackAction;
            InitializeComponent();
            SetSettings();
            _callbackGatorOscillator = new GatorOscillator();
        }

        private void SetSettings()
        {
            if (_temp != null)
            {
                // A new indicator gets default values: periods 13, 8 and 5 with shifts 8, 5 and 3,
                // plus preset combo indices. The line, bar and time frame controls keep their XAML
                // state.
                if (_temp.SettingsParam == null)
                {
                    jawperiod.Text = "13";
                    jawshift.Text = "8";
                    teethperiod.Text = "8";
                    teethshift.Text = "5";
                    lipsperiod.Text = "5";
                    lipsshift.Text = "3";
                    fmethod.SelectedIndex = 2;
                    fPrice.SelectedIndex = 4;
                    UserName.Text = "Gator Oscillator";
                }
                else
                {
                    // The split keeps minus signs, so an unselected combo stored as -1 comes back
                    // as -1. For "3;13;8;8;5;5;3;2;4;0;10" the list is [3, 13, 8, 8, 5, 5, 3, 2,
                    // 4, 0, 10]. Index 0 is the time frame number and is not read here.
                    _tep = Regex.Split(_temp.SettingsParam, @"[^\d-]+").Select(t => Convert.ToInt32(t)).ToList();
                    if (_tep != null)
                    {
                        // Indices 1 to 6 follow Save's order: jaw, then teeth, then lips, each
                        // period before its shift. A string with fewer than eleven numbers throws
                        // when indexed.
                        jawperiod.Text = _tep[1].ToString();
                        jawshift.Text = _tep[2].ToString();
                        teethperiod.Text = _tep[3].ToString();
                        teethshift.Text = _tep[4].ToString();
                        lipsperiod.Text = _tep[5].ToString();
                        lipsshift.Text = _tep[6].ToString();
                        fmethod.SelectedIndex = _tep[7];
                        fPrice.SelectedIndex = _tep[8];
                        Line.SelectedIndex = _tep[9];
                        BarBox.Text = _tep[10].ToString();
                        // Restored from the enum value used as an index, not from the number at
                        // index 0.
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
            int teethPeriod;
            int jawPeriod;
            int lipsPeriod;
            int teethShift;
            int jawShift;
            int lipsShift;
            int bar;

            // SetSettings reads the fields in the write order below; changing it breaks SetSettings.
            bool resP1 = Int32.TryParse(teethperiod.Text, out teethPeriod);
            bool resP2 = Int32.TryParse(jawperiod.Text, out jawPeriod);
            bool resP3 = Int32.TryParse(lipsperiod.Text, out lipsPeriod);
            bool resP4 = Int32.TryParse(teethshift.Text, out teethShift);
            bool resP5 = Int32.TryParse(jawshift.Text, out jawShift);
            bool resP6 = Int32.TryParse(lipsshift.Text, out lipsShift);
            // Each failed parse leaves its variable at 0, and that 0 is stored.
            bool resP7 = Int32.TryParse(BarBox.Text, out bar);

            int index = PeriodBox.SelectedIndex;
            TimeFrameType typePeriod = ParserHelper.GetTradeTime(index);
            // Written layout: timeframe;jaw period;jaw shift;teeth period;teeth shift;lips
            // period;lips shift;method;price;line;bars, with no trailing separator.
            settingsParam = ParserHelper.GetTradeTimeInt(typePeriod) + ";";
            settingsParam = settingsParam + jawPeriod + ";";
            settingsParam = settingsParam + jawShift + ";";
            settingsParam = settingsParam + teethPeriod + ";";
            settingsParam = settingsParam + teethShift + ";";
            settingsParam = settingsParam + lipsPeriod + ";";
            settingsParam = settingsParam + lipsShift + ";";
            // An unselected combo writes -1, which reloads as no selection.
            settingsParam = settingsParam + fmethod.SelectedIndex + ";";
            settingsParam = settingsParam + fPrice.SelectedIndex + ";";
            settingsParam = settingsParam + Line.SelectedIndex + ";";
            settingsParam += bar;

            _callbackGatorOscillator.TimeFrame = typePeriod;

            // An empty name shows an error and returns false, so the Save button keeps the window
            // open and the callback is not called.
            if (!string.IsNullOrEmpty(UserName.Text))
            {
                _callbackGatorOscillator.UserName = UserName.Text;
                _callbackGatorOscillator.SettingsParam = settingsParam;

                if (withSave)
                    _callback?.Invoke(_callbackGatorOscillator);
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
