/*
 * Edits Force Index settings. The constructor keeps the incoming indicator and callback, fills the
 * form from its SettingsParam or from defaults, and then creates a fresh ForceIndex for Save to
 * fill. Save joins the timeframe code, period, method index, price index and shift with
 * semicolons, and SetSettings reads that string back by position. The form closes after a save
 * only when a name was given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using BConstructor.Helpers;
using CTSModel.Enums;
using CTSModel.Models;
using CTSModel.Models.Indicators;

namespace BConstructor.UserControls.Constructor.Osciliators
{
    public partial class BcForceIndex
    {
        #region variables

        /// <summary>
        /// Fields of the saved SettingsParam split on characters other than digits and '-'; index 0
        /// is the timeframe code.
        /// </summary>
        List<int> _tep = new List<int>();
        #endregion

        #region CallBack
        /// <summary>
        /// Called with _callbackForceIndex whenever Save finds a non-empty name; every save passes
        /// the same instance.
        /// </summary>
        private System.Action<CTSModel.Models.Indicators.ForceIndex> _callback = null;
        CTSModel.Models.Indicators.ForceIndex _temp = null;
        #endregion

        CTSModel.Models.Indicators.ForceIndex _callbackForceIndex = null;

        public BcForceIndex(CTSModel.Models.Indicators.ForceIndex forceIndex, System.Action<CTSModel.Models.Indicators.ForceIndex> callbackAction)
        {
            _temp = forceIndex;
            _callback = callbackAction;
            InitializeComponent();
            SetSettings();
            // A new instance kept apart from _temp; Save sets only TimeFrame, UserName and
            // SettingsParam on it.
            _callbackForceIndex = new CTSModel.Models.Indicators.ForceIndex();
        }

        private void SetSettings()
        {
            if (_temp != null)
            {
                // Defaults for an indicator that has never been saved: period 5 and shift 0.
                if (_temp.SettingsParam == null)
                {
                    Period.Text = "5";
                    Shift.Text = "0";
                    UserName.Text = "Force Index";
                }
                else
                {
                    // For example, "60;13;0;0;0" gives [60,13,0,0,0]. A field that is not a whole
                    // number makes Convert.ToInt32 throw FormatException.
                    _tep = Regex.Split(_temp.SettingsParam, @"[^\d-]+").Select(t => Convert.ToInt32(t)).ToList();
                    if (_tep != null)
                    {
                        // Indices follow Save's order: 1 is period, 2 method, 3 price and 4 shift.
                        // _tep[0] is not used, because the timeframe combo takes the TimeFrame
                        // enum value instead.
                        Period.Text = _tep[1].ToString();

                        Shift.Text = _tep[4].ToString();
                        // Combo indices are restored exactly as saved, so the order of the combo
                        // items must match between saving and loading.
                        method.SelectedIndex = _tep[2];
                        PeriodBox.SelectedIndex = (int)_temp.TimeFrame;
                        Price.SelectedIndex = _tep[3];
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
            string set = "";
            int period;
            int shift;
            // Text that does not parse leaves 0, which is written anyway.
            bool isNumeric1 = int.TryParse(Period.Text, out period);
            bool isNumeric3 = int.TryParse(Shift.Text, out shift);

            var iTimeIndex = PeriodBox.SelectedIndex;
            TimeFrameType time = ParserHelper.GetTradeTime(iTimeIndex);

            // Set before the name check, so a rejected save still changes TimeFrame on the object.
            _callbackForceIndex.TimeFrame = time;
            set = ParserHelper.GetTradeTimeInt(time) + ";";
            set += period + ";";
            set += method.SelectedIndex + ";";
            set += Price.SelectedIndex + ";";
            set += shift;

            if (!string.IsNullOrEmpty(UserName.Text))
            {
                _callbackForceIndex.UserName = UserName.Text;
                _callbackForceIndex.SettingsParam = set;

                _callback?.Invoke(_callbackForceIndex);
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
