/*
 * Edits the settings of an Envelopes indicator in a window and returns them through a callback.
 * SetSettings splits the indicator's SettingsParam on ';' and puts each of eight fields in its box
 * by position, or writes defaults when the string is null. Save checks the four number boxes, then
 * writes them in the same order into a new Envelopes and passes it to the callback. The Save
 * button closes the window only if Save returns true.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using BConstructor.Helpers;
using CTSModel.Enums;
using CTSModel.Models.Indicators;

namespace BConstructor.UserControls.Constructor.Trands
{
    public partial class BcEnvelopes
    {
        private Action<Envelopes> _callback = null;
        private Envelopes _temp = null;
        private Envelopes _callbackEnvelopes = null;
        private List<string> _tep;

        public BcEnvelopes(Envelopes envelopes, Action<Envelopes> callbackAction)
        {
            _temp = envelopes;
            _callback = callbackAction;
            InitializeComponent();


            SetSettings();
            _callbackEnvelopes = new Envelopes();

        }

        private void SetSettings()
        {
            if (_temp != null)
            {
                if (_temp.SettingsParam == null)
                {
                    Period.Text = "14";
                    Bar.Text = "0";
                    shift.Text = "0";
                    deviation.Text = "0.1";
                    UserName.Text = "Envelopes";
                }
                else
                {
                    // A plain split keeps a decimal such as 0.1 in one piece, which the digit-only
                    // split in the other indicator windows would cut apart; fewer than eight
                    // fields makes the indexing below throw.
                    _tep = _temp.SettingsParam.Split(';').ToList();
                    if (_tep != null)
                    {
                        PeriodBox.SelectedIndex = (int)_temp.TimeFrame;
                        Price.SelectedIndex = Convert.ToInt32(_tep[3]);
                        Line.SelectedIndex = Convert.ToInt32(_tep[4]);

                        // Shift, deviation, period and bar go back into the boxes as raw text and
                        // are checked only on Save.
                        shift.Text = _tep[5];
                        deviation.Text = _tep[6];

                        method.SelectedIndex = Convert.ToInt32(_tep[7]);
                        Period.Text = _tep[2];
                        Bar.Text = _tep[1];

                        if (!string.IsNullOrEmpty(_temp.UserName))
                            UserName.Text = _temp.UserName;
                        else UserName.Text = _temp.Name;
                    }
                }
            }
        }

        private bool Save()
        {
  
            int period;
            int shiftValue;
            double deviationValue;
           
            var perParse = int.TryParse(Period.Text, out period);
            var shiftParse = int.TryParse(shift.Text, out shiftValue);
            // A comma is turned into a point and read with en-US rules, so "0,1" and "0.1" both
            // give 0.1.
            string strValue = this.deviation.Text.Replace(",", ".");
            var devParse = Double.TryParse(strValue, NumberStyles.Float, CultureInfo.GetCultureInfo("en-Us"), out deviationValue);
            int barShift;
            var barParse = int.TryParse(Bar.Text, out barShift);
            // All four numbers are checked before the time frame is written to the indicator
            // passed in, so a rejected entry leaves that indicator unchanged.
            if (!perParse || !shiftParse || !devParse || !barParse)
            {
                MessageBox.Show("Введите корректное значение", "Ошибка");
                return false;
            }
            var per = ParserHelper.GetTradeTime(PeriodBox.SelectedIndex);
            _temp.TimeFrame = per;
            _callbackEnvelopes.TimeFrame = per;
            var param = "";
          
            // Order is time frame, bar shift, period, price, line, shift, deviation, method; a
            // deviation of 0.1 is written as 0.1 under en-US whatever the system culture.
            param = ParserHelper.GetTradeTimeInt(per) + ";";
            param += barShift + ";";
            param += period + ";";
            param += Price.SelectedIndex + ";";
            param += Line.SelectedIndex + ";";
            param += shiftValue + ";";
            param += deviationValue.ToString(CultureInfo.GetCultureInfo("en-Us")) + ";";
            param += method.SelectedIndex;
           

            // The name is checked after the time frame of the passed-in indicator has already been
            // set, so an empty name still leaves that change in place.
            if (!string.IsNullOrEmpty(UserName.Text))
            {
                _callbackEnvelopes.UserName = UserName.Text;
                _callbackEnvelopes.SettingsParam = param;
                if (_callback != null)
                    _callback(_callbackEnvelopes);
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
