/*
 * Dialog window for editing a trading time interval: a start and an end day of week, each with an
 * hour and minute. Given a TradeTime, it preselects the controls from it; otherwise it creates a
 * blank one. Save validates the four numbers, writes the result into that same TradeTime object,
 * passes it to CallbackAction and closes. Cancel just closes. Because the object is changed in
 * place, a caller that passed its own TradeTime sees the edits even without a callback.
 */
using System;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using BConstructor.Helpers;
using CTSModel.Models.Time;

namespace BConstructor.UserControls.Time
{
    /// <summary>
    /// Логика взаимодействия для CTradeTime.xaml
    /// </summary>
    public partial class CTradeTime : Window
    {
        public Action<TradeTime> CallbackAction = null;
        public TradeTime ChangeTradeTime = null;
        public CTradeTime(Action<TradeTime> callbackAction = null, TradeTime changeTradeTime = null)
        {
            CallbackAction = callbackAction;
            ChangeTradeTime = changeTradeTime;
            InitializeComponent();
            SetSettings();
        }

        private void SetSettings()
        {
            // Creating the object here gives Save_OnClick an instance to write into even when the
            // caller passed none.
            if (ChangeTradeTime == null)
            {
                ChangeTradeTime = new TradeTime();
                StartHour.SelectedIndex = 0;
                StartMinutes.SelectedIndex = 0;
                EndHour.SelectedIndex = 0;
                EndMinutes.SelectedIndex = 0;
            }
            else
            {
                // Day enums are cast straight to combo box indexes, so enum order must match item
                // order; Save maps indexes back with ParserHelper.GetDayOfWeekTime.
                StartOnDayofWeekBox.SelectedIndex = (int)ChangeTradeTime.StartTradeDays;
                EndOnDayofWeekBox.SelectedIndex = (int)ChangeTradeTime.EndTradeDays;
                // A stored "09:30" splits on non-digits into [9, 30], giving hour index 9 and
                // minute index 30. This assumes the combo items run from 0 upward in order. Fewer
                // than two numbers leaves the selection as designed in XAML.
                var startTime = Regex.Split(ChangeTradeTime.StartHoursAndMinTrade, @"\D+").Select(t => Convert.ToInt32(t)).ToList();
                if (startTime.Count > 1)
                {
                    StartHour.SelectedIndex = startTime[0];
                    StartMinutes.SelectedIndex = startTime[1];
                }

                var endTime = Regex.Split(ChangeTradeTime.EndHoursAndMinTrade, @"\D+").Select(t => Convert.ToInt32(t)).ToList();
                if (endTime.Count > 1)
                {
                    EndHour.SelectedIndex = endTime[0];
                    EndMinutes.SelectedIndex = endTime[1];
                }
            }
        }
        private void Save_OnClick(object sender, RoutedEventArgs e)
        {
            var start = "";
            var end = "";
            int startHour;
            int startMin;
            int endHour;
            int endMin;
            // Reads the combo boxes' displayed text, not their selected indexes.
            var ok = int.TryParse(StartHour.Text, out startHour);
            var ok1 = int.TryParse(StartMinutes.Text, out startMin);
            var ok2 = int.TryParse(EndHour.Text, out endHour);
            var ok3 = int.TryParse(EndMinutes.Text, out endMin);
            // Only upper bounds are checked. If any parse fails, an error box is shown, nothing is
            // written and the window stays open.
            if (ok && startHour < 24 && ok1 && startMin < 60 && ok2 && endHour < 24 && ok3 && endMin < 60)
            {
                var fromDay = ParserHelper.GetDayOfWeekTime(StartOnDayofWeekBox.SelectedIndex);
                var tillDay = ParserHelper.GetDayOfWeekTime(EndOnDayofWeekBox.SelectedIndex);
                // Every saved interval is marked as TimeInterval regardless of the type it had
                // before.
                ChangeTradeTime.TradeTimeType = CTSModel.Enums.TradeTimeType.TimeInterval;
                ChangeTradeTime.StartTradeDays = fromDay;
                ChangeTradeTime.EndTradeDays = tillDay;
                start += StartOnDayofWeekBox.Text;
                // The 00 format pads to two digits, so hour 9 and minute 5 give "09:05", placed
                // after a tab that follows the day name.
                start = start + "\t" + $"{startHour:00}:{startMin:00}";
                end += EndOnDayofWeekBox.Text;
                end = end + "\t" + $"{endHour:00}:{endMin:00}";
                ChangeTradeTime.Start = start;
                ChangeTradeTime.End = end;
                // These plain "HH:MM" strings are what SetSettings parses when the dialog is
                // reopened.
                ChangeTradeTime.StartHoursAndMinTrade = $"{startHour:00}:{startMin:00}";
                ChangeTradeTime.EndHoursAndMinTrade = $"{endHour:00}:{endMin:00}";
                // The callback runs before Close and receives the same object that was just
                // edited.
                CallbackAction?.Invoke(ChangeTradeTime);
                Close();
            }
            else
                MessageBox.Show("Неверный формат даты", "Ошибка");
        }

        /// <summary>
        /// Closes without calling CallbackAction or changing ChangeTradeTime.
        /// </summary>
        private void Cancel_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
