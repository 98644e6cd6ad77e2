/*
 * Edits an exit block that closes an order fully or by a percentage, in a CWindow dialog. The
 * constructor keeps the incoming block and callback, fills the controls from it, then creates a
 * fresh block that the overridden Save fills and passes to the callback. The settings travel as
 * "mode;percent;closeNew", where mode 0 is a full close and 1 a partial one. Save also builds the
 * screen name and closes the window itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using BConstructor.Helpers;
using BConstructor.UserControls.User;
using CTSModel.Enums;
using CTSModel.Models.Exit;
using CTSModel.Models.Indicators;

namespace BConstructor.UserControls.Exit
{
    /// <summary>
    /// Логика взаимодействия для CLotClosePrecent.xaml
    /// </summary>
    public partial class CLotClosePrecent : CWindow
    {
        private Action<ExitParamsBlock> _callback;
        private ExitParamsBlock _temp;
        private List<int> _tep;
        private ExitParamsBlock _callbackExitParamsBlock;

        public CLotClosePrecent(ExitParamsBlock exitParamsBlock, Action<ExitParamsBlock> callbackAction)
        {
            _temp = exitParamsBlock;
            _callback = callbackAction;
            InitializeComponent();
            SetSettings();
            _callbackExitParamsBlock = new ExitParamsBlock();
        }

        private void SetSettings(ExitParamsBlock set = null)
        {
            // A missing block is replaced by an empty one, so the code below always has a block to
            // read.
            if (_temp == null)
            {
                _temp = new ExitParamsBlock();
            }
            if (_temp != null)
            {
                if(_temp.SettingsParam==null)
                {
                    FullRadio.IsChecked = true;
                    PrecentBox.SelectedIndex = 0;
                }
                else
                {
                    try
                    {
                        BlockNameBox.Text = _temp.ScreenName;
                        // Any run of non-digits separates the numbers, so "1;25;0" gives [1, 25,
                        // 0]. Empty or malformed text makes Convert.ToInt32 throw, and the catch
                        // below handles it.
                        _tep = System.Text.RegularExpressions.Regex.Split(_temp.SettingsParam, @"\D+").Select(t => Convert.ToInt32(t)).ToList();
                        if (_tep != null)
                        {
                            if (_tep[0] == 0) FullRadio.IsChecked = true;
                            if (_tep[0] == 1) PartRadio.IsChecked = true;
                            int selectedIndex = 0;
                            var items = PrecentBox.Items;
                            if (items.Count > 0)
                            {
                                for (int j = 0; j < items.Count; j++)
                                {
                                    ComboBoxItem item = items[j] as ComboBoxItem;
                                    // Items are matched by their displayed text "N %", for example
                                    // "25 %" for a stored 25. If no item matches, selectedIndex stays 0 and
                                    // the first item is selected.
                                    string itemText = string.Format("{0} %", _tep[1]);
                                    // An entry that is not a ComboBoxItem makes item null, and the
                                    // dereference throws into the catch below.
                                    if (item.Content.ToString().Trim() == itemText.Trim())
                                    {
                                        selectedIndex = j;
                                        break;
                                    }
                                }
                            }
                            if (_tep[2] == 0) CloseNew.IsChecked = false;
                            if (_tep[2] == 1) CloseNew.IsChecked = true;
                            PrecentBox.SelectedIndex = selectedIndex;
                            PeriodBox.SelectedIndex = (int)_temp.TimeFrame;
                        }
                    }
                    catch (Exception e)
                    {
                        // Any failure while parsing replaces the block with a fresh one and loads
                        // again. The controls then follow the branch that the fresh block's
                        // settings select.
                        _temp = new ExitParamsBlock();
                        SetSettings();
                    }
                }
            }
        }

        protected override bool Save(bool withSave = true)
        {
            string settingsParam = "";
            // Selected text such as "25 %" has its percent sign turned into a space and is
            // trimmed, giving val 25. Unparsable text leaves val at 0.
            string text = PrecentBox.Text;
            string replace = text.Replace('%',' ');
            replace = replace.Trim();
            int val = 0;
            bool res = Int32.TryParse(replace, out val);

            int index = PeriodBox.SelectedIndex;
            TimeFrameType typePeriod = ParserHelper.GetTradeTime(index);
            _callbackExitParamsBlock.TimeFrame = typePeriod;

            int closeMode = 0;
            // If neither radio button is checked, the mode stays 0 and the screen name is left
            // unset.
            if (FullRadio.IsChecked == true)
            {
                closeMode = 0;
                _callbackExitParamsBlock.ScreenName = "Закрыть ордер";
            }
            if (PartRadio.IsChecked == true)
            {
                closeMode = 1;
                _callbackExitParamsBlock.ScreenName = "Закрыть " + text + " от ордера";
            }
            settingsParam = closeMode.ToString() + ";";
            settingsParam = settingsParam + val.ToString() + ";";

            int closeNew = 0;
            if (CloseNew.IsChecked == true) closeNew = 1;
            // If IsChecked is null (indeterminate), closeNew stays 0.
            if (CloseNew.IsChecked == false) closeNew = 0;
            settingsParam += closeNew.ToString();

            // A partial 25 % close with CloseNew checked gives "1;25;1".
            _callbackExitParamsBlock.SettingsParam = settingsParam;

            
            // The method returns true in every case. The window closes here only when withSave is
            // true.
            if (withSave)
            {
                _callback?.Invoke(_callbackExitParamsBlock);
                Cancel();
            }
            return true;
        }

        private void Cancel()
        {
            Close();
        }

        private void SaveButton_OnClick(object sender, RoutedEventArgs e)
        {
            // Save closes the window itself, so no Cancel follows here.
            Save(true); 
        }

        private void CancelButton_OnClick(object sender, RoutedEventArgs e)
        {
            Cancel();
        }
    }
}
