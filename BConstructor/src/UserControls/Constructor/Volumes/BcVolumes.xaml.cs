/*
 * Edits volumes indicator settings in a window: the constructor fills the name, bar count and
 * period box from the passed model, and Save writes them into a fresh model handed to the
 * callback. SettingsParam holds just "<timeframe code>;<bars>", and the period box is restored
 * from TimeFrame rather than from that string. The window closes only after a save with a
 * non-empty name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using BConstructor.Helpers;
using CTSModel.Enums;
using CTSModel.Models.Indicators;

namespace BConstructor.UserControls.Constructor.Volumes
{
    public partial class BcVolumes
    {
        private Action<CTSModel.Models.Indicators.Volumes> _callback = null;
        private CTSModel.Models.Indicators.Volumes _temp = null;

        private CTSModel.Models.Indicators.Volumes _callbackVolumes = null;
        private List<int> _tep;

        public BcVolumes(CTSModel.Models.Indicators.Volumes volumes, Action<CTSModel.Models.Indicators.Volumes> callbackAction)
        {
            _temp = volumes;
            _callback = callbackAction;
            InitializeComponent();
            SetSettings();
            // Created after the controls are filled and reused on each Save in this window, so a
            // repeated save hands the callback the same instance.
            _callbackVolumes = new CTSModel.Models.Indicators.Volumes();
        }

        private void SetSettings()
        {
            if (_temp != null)
            {
                if (_temp.SettingsParam == null)
                {
                    UserName.Text = "Volumes";
                }
                else
                {
                    // Splits on runs of characters other than digits and '-', so a saved string
                    // like "15;20" yields [15, 20]. A leading separator gives an empty first
                    // piece, which Convert.ToInt32 rejects.
                    _tep = Regex.Split(_temp.SettingsParam, @"[^\d-]+").Select(t => Convert.ToInt32(t)).ToList();
                    if (_tep != null)
                    {
                        // Only piece [1] is read. Piece [0] is the timeframe code, and a string
                        // with one piece throws on indexing.
                        BarBox.Text = _tep[1].ToString();

                        PeriodBox.SelectedIndex = (int) _temp.TimeFrame;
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
            string setString = "";
            // Text that isn't a whole number leaves barBox at 0, which is what gets saved.
            bool result = Int32.TryParse(BarBox.Text, out int barBox);
            int period = PeriodBox.SelectedIndex;
            TimeFrameType timeFrm = ParserHelper.GetTradeTime(period);

            setString = ParserHelper.GetTradeTimeInt(timeFrm) + ";";
            setString += barBox;
            _callbackVolumes.TimeFrame = timeFrm;
            // An empty name stops here with a message. TimeFrame is already set, but nothing
            // reaches the callback.
            if (!string.IsNullOrEmpty(UserName.Text))
            {
                _callbackVolumes.UserName = UserName.Text;
                _callbackVolumes.SettingsParam = setString;
                if (withSave) _callback?.Invoke(_callbackVolumes);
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
