/*
 * Edits a user indicator whose extra parameters come from its ParamsDictionary, and returns a new
 * UserIndicator through a callback. SetSettings fills the line list, shift, time frame, screen
 * name and parameter grid from the passed-in indicator. At the same time it copies that
 * indicator's name, path, line count and lines onto the object that Save later completes. Save
 * writes time frame, selected line, shift and then each parameter value into SettingsParam. The
 * Save button first requires a screen name and a selected line, and closes the window only when
 * Save succeeds.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using BConstructor.Helpers;
using CTSModel.Models.Indicators;

namespace BConstructor.UserControls.Constructor.Users
{
    public partial class BCUserIndicator
    {
        /// <summary>
        /// The callback receives _callbackUserIndicator, a new object built from _temp, so the caller's
        /// instance is not edited in place except for its ParamsDictionary.
        /// </summary>
        private Action<UserIndicator> _callback = null;
        private UserIndicator _temp = null;
        private UserIndicator _callbackUserIndicator = null;
        private List<string> _tep;

        public BCUserIndicator(UserIndicator userIndicator, Action<UserIndicator> callbackAction)
        {
            _temp = userIndicator;
            _callback = callbackAction;
            InitializeComponent();

            // Must exist before SetSettings runs, since SetSettings assigns its lines, names and
            // parameters; creating it afterwards, as the other indicator windows do, would make
            // SetSettings throw.
            _callbackUserIndicator = new UserIndicator();

            
            SetSettings();

        }

        private void SetSettings()
        {
            if (_temp != null)
            {
                // With no SettingsParam only the shift default is set, so the object sent back
                // carries none of the passed-in name, path or lines.
                if (_temp.SettingsParam == null)
                {
                    shift.Text = "1";

                }
                else
                {
                    // Splits on runs of characters other than digits and '-', so "5;2;-1;3"
                    // gives 5, 2, -1 and 3, while "0.5" gives 0 and 5 and breaks the position of
                    // every later field.
                    _tep = Regex.Split(_temp.SettingsParam, @"[^\d-]+").ToList();

                    if (_tep != null)
                    {
                        var lines = new ObservableCollection<CTSModel.Models.Line.IndicatorLine>();
                        if (_temp.Lines != null)
                        {
                            lines = _temp.Lines;
                            line.ItemsSource = lines;
                            // The list shows the original lines while the callback gets copies of
                            // their color, type, name and weight, so the two objects do not share
                            // line instances.
                            var linesCopy = new ObservableCollection<CTSModel.Models.Line.IndicatorLine>();

                            foreach (var item in lines)
                            {
                                linesCopy.Add(new CTSModel.Models.Line.IndicatorLine()
                                {
                                    Color = item.Color,
                                    Type = item.Type,
                                    Name = item.Name,
                                    Weigth = item.Weigth
                                });
                            }

                            _callbackUserIndicator.Lines = linesCopy;

                            
                        }
                        else
                        {
                            line.ItemsSource = lines;
                            for (int i = 0; i <= _temp.LineCount; i++)
                            {
                                if (i == 0)
                                    line.SelectedIndex = 0;
                                lines.Add(new CTSModel.Models.Line.IndicatorLine()
                                {
                                    Name = "линия " + i
                                });
                            }

                            _callbackUserIndicator.Lines = lines;
                        }
                        line.Text = _tep[1];
                        shift.Text = _tep[2];

                        // Position 1 is the selected line and position 2 the shift, the order Save
                        // writes them in; this index overrides the selection made above.
                        line.SelectedIndex = Convert.ToInt32(_tep[1]);

                        PeriodBox.SelectedIndex = (int)_temp.TimeFrame;

                        name.Text = _temp.ScreenName;

                        _callbackUserIndicator.UserName = _temp.UserName;
                        _callbackUserIndicator.Name = _temp.Name;

                        _callbackUserIndicator.LineCount = _temp.LineCount;
                        _callbackUserIndicator.Path = _temp.Path;

                        // Entries with a null key or value are dropped, and the filtered list
                        // replaces the passed-in indicator's collection; the callback object
                        // shares that same collection, so edits in the grid reach both.
                        if (_temp.ParamsDictionary.Count != 0)
                        {
                            var observableCollection = new ObservableCollection<CTSModel.Models.Template.TplDataType>();

                            for (int i = 0; i < _temp.ParamsDictionary.Count; i++)
                            {
                                var param = _temp.ParamsDictionary[i];

                                if (param.Key != null && param.Value != null)
                                {
                                    observableCollection.Add(_temp.ParamsDictionary[i]);
                                }
                            }
                            _temp.ParamsDictionary = observableCollection;

                            _callbackUserIndicator.ParamsDictionary = _temp.ParamsDictionary;

                            // The window is taller only when some parameter survives filtering; if
                            // every entry was dropped it uses the shorter height.
                            if (_temp.ParamsDictionary.Count > 0)
                                Windo.Height = 400;
                            else Windo.Height = 250;

                            Param.ItemsSource = _temp.ParamsDictionary;
                        }
                    }
                }
            }
        }

        private bool Save()
        {
            var periodParamId = PeriodBox.SelectedIndex;
            int shiftInt;
            var parseShift = Int32.TryParse(shift.Text, out shiftInt);
            // Only shift is validated here; the screen name and line selection are checked by the
            // Save button beforehand.
            if (!parseShift)
            {
                MessageBox.Show("Введите корректное значение", "Ошибка");
                return false;
            }

            // Unlike the other indicator windows, the time frame is set only on the returned
            // object, not on the one passed in.
            var per = ParserHelper.GetTradeTime(periodParamId);
            _callbackUserIndicator.TimeFrame = per;
            var param = "";
           
            _callbackUserIndicator.ScreenName = name.Text;

            param = ParserHelper.GetTradeTimeInt(per) + ";";
            param += line.SelectedIndex + ";";
            if (parseShift) param += shiftInt + ";";

            if (_callbackUserIndicator.ParamsDictionary != null)
            {
                for (int i = 0; i < _callbackUserIndicator.ParamsDictionary.Count; i++)
                {
                    if (i != _callbackUserIndicator.ParamsDictionary.Count - 1)
                        param += _callbackUserIndicator.ParamsDictionary[i].Value + ";";
                    else param += _callbackUserIndicator.ParamsDictionary[i].Value;
                }
            }

            _callbackUserIndicator.SelectedLine = line.SelectedIndex;

            _callbackUserIndicator.SettingsParam = param;

            if (_callback != null)
                _callback(_callbackUserIndicator);
            return true;
        }

        private void Cancel()
        {
            Close();
        }

        private void SaveButton_OnClick(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(name.Text))
            {
                MessageBox.Show("Введите имя индикатора", "Ошибка");
            }
            else if (line.SelectedIndex < 0)
            {
                MessageBox.Show("Выберите сигнальную линию", "Ошибка");
            }
            else
            {
                if (Save()) Cancel();
            }
        }

        private void CancelButton_OnClick(object sender, RoutedEventArgs e)
        {
            Cancel();
        }
    }
}
