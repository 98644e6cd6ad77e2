using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using BConstructor.Helpers;
using CTSModel.Enums;
using CTSModel.Models;

using CTSModel.Models.Indicators;

namespace BConstructor.UserControls.Constructor.Trands
{
    public partial class BCMAverage
    {
        #region variables

        /// <summary>
        /// Fields of the saved SettingsParam, split on any run of non-digits; index 0 is the
        /// timeframe code.
        /// </summary>
        List<int> _tep = new List<int>();
        #endregion

        #region CallBack
        private readonly System.Action<CTSModel.Models.Indicators.MovingAverange> _callback = null;
        CTSModel.Models.Indicators.MovingAverange _temp = null;
        #endregion


        CTSModel.Models.Indicators.MovingAverange _callbackMa = null;
        
        public BCMAverage(CTSModel.Models.Indicators.MovingAverange ma, System.Action<CTSModel.Models.Indicators.MovingAverange> callbackAction)
        {
            _temp = ma;
            _callback = callbackAction;
            InitializeComponent();
            SetSettings();
            _callbackMa = new CTSModel.Models.Indicators.MovingAverange();
        }

        
        private void SetSettings()
        {
            if (_temp != null)
            {
                if (_temp.SettingsParam == null)
                {
                    Period.Text = "7";
                    mashift.Text = "0";
                    signalbar.Text = "1";
                    UserName.Text = "MovingAverange";
                }
                else
                {
                    // Parses "tf;period;bar;shift;method;price", e.g. "5;7;1;0;0;0" gives
                    // [5,7,1,0,0,0]. A leading non-digit yields an empty first field that
                    // Convert.ToInt32 rejects.
                    _tep = Regex.Split(_temp.SettingsParam, @"\D+").Select(t => Convert.ToInt32(t)).ToList();
                    if (_tep != null)
                    {
                        // Fixed positions assume Save wrote every field; a skipped non-numeric
                        // field shifts later ones down.
                        Period.Text = _tep[1].ToString();
                        mashift.Text = _tep[3].ToString();                       
                        signalbar.Text = _tep[2].ToString();
                        fmethod.SelectedIndex = _tep[4];
                        // The timeframe comes from the model's TimeFrame rather than _tep[0], cast
                        // straight to the combo index.
                        PeriodBox.SelectedIndex = (int)_temp.TimeFrame;
                        fPrice.SelectedIndex = _tep[5];
                        if (!string.IsNullOrEmpty(_temp.UserName))
                            UserName.Text = _temp.UserName;
                        else
                            UserName.Text = _temp.Name;
                    }
                }
            }
        }

        /// <summary>
        /// Builds "tf;period;bar;shift;method;price". Note bar is written before shift, matching
        /// SetSettings reading _tep[2] as bar.
        /// </summary>
        private void Save()
        {
            int period, shift, barId;
            var iTimeIndex = PeriodBox.SelectedIndex;

            bool isNumeric1 = int.TryParse(Period.Text, out period);

            bool isNumeric2 = int.TryParse(mashift.Text, out shift);
            bool isNumeric3 = int.TryParse(signalbar.Text, out barId);

            TimeFrameType time = ParserHelper.GetTradeTime(iTimeIndex);
            _callbackMa.TimeFrame = time;
            string set = "";
            set = ParserHelper.GetTradeTimeInt(time) + ";";

            // A field that fails to parse is left out entirely, so the string loses a position.
            if (isNumeric1)
                set += period + ";";

            if (isNumeric3)
                set += barId + ";";

            if (isNumeric2)
                set += shift + ";";


            set += fmethod.SelectedIndex + ";";


            set += fPrice.SelectedIndex;

            // Without a name the callback is never invoked, yet the click handler still closes the
            // window.
            if (!string.IsNullOrEmpty(UserName.Text))
            {
                _callbackMa.UserName = UserName.Text;
                _callbackMa.SettingsParam = set;
                _callback?.Invoke(_callbackMa);
            }
            else
                MessageBox.Show("Введите имя", "Ошибка");
        }
        private void Cancel()
        {
            Close();
        }

        private void SaveButton_OnClick(object sender, RoutedEventArgs e)
        {
            Save();
            Cancel();
        }
        private void CancelButton_OnClick(object sender, RoutedEventArgs e)
        {
            Cancel();
        }
    }
}
