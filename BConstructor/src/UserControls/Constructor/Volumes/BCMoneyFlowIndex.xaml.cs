/*
 * Edits money flow index settings in a window: the constructor fills the controls from the passed
 * model, and Save packs a bar count and a period with the timeframe into a fresh model handed to
 * the callback. SettingsParam holds "<timeframe code>;<bars>;<period>" as integers, and the period
 * box is restored from TimeFrame rather than from that string. The window closes only after a save
 * with a non-empty name.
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
    public partial class BcMoneyFlowIndex
    {
        private Action<CTSModel.Models.Indicators.MoneyFlowIndex> _callback = null;
        private CTSModel.Models.Indicators.MoneyFlowIndex _temp = null;

        private CTSModel.Models.Indicators.MoneyFlowIndex _callbackMoneyFlowIndex = null;
        private List<int> _tep;

        public BcMoneyFlowIndex(CTSModel.Models.Indicators.MoneyFlowIndex moneyFlowIndex, Action<CTSModel.Models.Indicators.MoneyFlowIndex> callbackAction)
        {
            _temp = moneyFlowIndex;
            _callback = callbackAction;
            InitializeComponent();
            SetSettings();
            _callbackMoneyFlowIndex = new CTSModel.Models.Indicators.MoneyFlowIndex();
        }

        private void SetSettings()
        {
            if (_temp != null)
            {
                if (_temp.SettingsParam == null)
                {
                    // Without saved settings only the name is filled, and the bar and period boxes
                    // are left untouched.
                    UserName.Text = "Money Flow Index";
                }
                else
                {
                    // Pieces map as [0] timeframe code, [1] bars and [2] period, so "<code>;3;14"
                    // shows 3 and 14. Fewer than three pieces throws on indexing.
                    _tep = Regex.Split(_temp.SettingsParam, @"[^\d-]+").Select(t => Convert.ToInt32(t)).ToList();
                    if (_tep != null)
                    {
                        BarBox.Text = _tep[1].ToString();
                        Period.Text = _tep[2].ToString();

                        // The enum's numeric value is used as the combo index, so its item order
                        // must match TimeFrameType.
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
            bool result = Int32.TryParse(BarBox.Text, out int barBox);
            // Here period is the text-box value and periodType the combo index. Text that isn't a
            // whole number is saved as 0.
            bool resultPeriod = Int32.TryParse(Period.Text, out int period);
            
            int periodType = PeriodBox.SelectedIndex;
            TimeFrameType timeFrm = ParserHelper.GetTradeTime(periodType);

            setString = ParserHelper.GetTradeTimeInt(timeFrm) + ";";
            setString += barBox + ";";
            setString += period;
            _callbackMoneyFlowIndex.TimeFrame = timeFrm;
            // TimeFrame is set even when the empty-name branch stops the save.
            if (!string.IsNullOrEmpty(UserName.Text))
            {
                _callbackMoneyFlowIndex.UserName = UserName.Text;
                _callbackMoneyFlowIndex.SettingsParam = setString;
                if (withSave) _callback?.Invoke(_callbackMoneyFlowIndex);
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
