/*
 * Edits Stochastic settings in a dialog window. The passed-in Stohastic fills the controls, and on
 * save a new Stohastic receives the timeframe, the name and a 21-position string of
 * semicolon-separated integers, and is handed to the callback. Position 0 is the timeframe code, 1
 * slowing, 2 the K period, 3 the D period, 8 the shift, 15 the method index, 16 the price index
 * and 20 the line index; every other position is written as 0. Loading reads the same positions
 * but takes the timeframe from the TimeFrame property.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using BConstructor.Helpers;
using CTSModel.Enums;
using CTSModel.Models.Indicators;

namespace BConstructor.UserControls.Constructor.Osciliators
{
    /// <summary>
    /// Логика взаимодействия для BCStochastic.xaml
    /// </summary>
    public partial class BCStochastic : Window
    {
        private Action<Stohastic> _callback = null;
        private Stohastic _temp = null;
        private Stohastic _callbackStohastic = null;

        List<int> _tep;


        public BCStochastic(Stohastic stohastic, Action<Stohastic> callbackAction)
        {
            _temp = stohastic;
            _callback = callbackAction;
            // SetSettings writes into controls, so it has to follow InitializeComponent.
            InitializeComponent();
            SetSettings();
            _callbackStohastic = new Stohastic();
        }

        /// <summary>
        /// Заполнение данных
        /// </summary>
        private void SetSettings()
        {
            if (_temp != null)
            {
                if (_temp.SettingsParam == null)
                {
                    PeriodD.Text = "3";
                    PeriodK.Text = "5";
                    Slowing.Text = "3";
                    Shift.Text = "0";
                    UserName.Text = "Stohastic";
                }
                else
                {
                    // The string needs at least 21 pieces and must begin and end with a digit or
                    // '-'; otherwise an index read or Convert.ToInt32 throws.
                    _tep = Regex.Split(_temp.SettingsParam, @"[^\d-]+").Select(t => Convert.ToInt32(t)).ToList();
                    if (_tep != null)
                    {
                        // The enum value is used directly as the combo index, which matches what
                        // Save stores only while GetTradeTime maps index n back to the value n.
                        PeriodBox.SelectedIndex = (int) _temp.TimeFrame;
                        MethodA.SelectedIndex = _tep[15];
                        Price.SelectedIndex = _tep[16];
                        Line.SelectedIndex = _tep[20];
                        PeriodD.Text = _tep[3].ToString();
                        PeriodK.Text = _tep[2].ToString();
                        Slowing.Text = _tep[1].ToString();
                        Shift.Text = _tep[8].ToString();
                        if (!string.IsNullOrEmpty(_temp.UserName)) UserName.Text = _temp.UserName;
                        else UserName.Text = _temp.Name;
                    }
                }
            }
        }

        /// <summary>
        /// Сохранение введенных данных
        /// </summary>
        private bool Save()
        {
            int dPeriod;
            int kPeriod;
            int slowing;
            int shift;
            bool dPeriodF = Int32.TryParse(PeriodD.Text, out dPeriod);
            bool kPeriodF = Int32.TryParse(PeriodK.Text, out kPeriod);
            bool slowingF = Int32.TryParse(Slowing.Text, out slowing);
            // Any box that fails to parse is saved as 0, because TryParse leaves the out value at
            // 0 on failure.
            bool shiftF = Int32.TryParse(Shift.Text, out shift);

            TimeFrameType Period = BConstructor.Helpers.ParserHelper.GetTradeTime(PeriodBox.SelectedIndex);
            // This also writes the timeframe onto the object passed to the constructor, so the
            // caller's object changes even if the name check below fails, and a null passed-in
            // object makes this line throw.
            _temp.TimeFrame = Period;
            _callbackStohastic.TimeFrame = Period;

            string save = "";
            GetSignalDierction();
            save = "" + Period.GetTradeTimeInt() + ";";
            save += "" + slowing + ";";
            save += "" + kPeriod + ";";
            save += "" + dPeriod + ";";
            save += "0;";
            save += "0;";
            save += "0;";
            save += "0;";
            save += "" + shift + ";";
            save += "0;";
            save += "0;";
            save += "0;";
            save += "0;";
            save += "0;";
            save += "0;";
            save += MethodA.SelectedIndex + ";";
            save += "" + Price.SelectedIndex + ";";
            save += "0;";
            save += "0;";
            save += "0;";
            save += "" + Line.SelectedIndex;
            // An empty name shows a message and returns false, so the callback is not called and
            // SaveButton_OnClick keeps the window open.
            if (!string.IsNullOrEmpty(UserName.Text))
            {
                _callbackStohastic.UserName = UserName.Text;
                _callbackStohastic.SettingsParam = save;
                _callback?.Invoke(_callbackStohastic);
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

        private void GetSignalDierction()
        {
        }

        private void SaveButton_OnClick(object sender, RoutedEventArgs e)
        {
            if (Save()) Cancel();
        }

        private void CancelButton_OnClick(object sender, RoutedEventArgs e)
        {
            // Closing this way never invokes the callback.
            Cancel();
        }
    }
}
