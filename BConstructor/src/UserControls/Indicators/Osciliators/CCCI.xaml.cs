/*
 * Edits the settings of a Cci indicator in the same way as the Atr window. SetSettings parses a
 * semicolon-separated SettingsParam of integers into the controls. Save checks the controls and
 * writes a new string, work mode, time frame and screen name into the shared _callbackCci. Save
 * with its default true passes that object to the callback and closes the window, while
 * SaveSetting uses Save(false) and stores the same object as a named preset through FileHelper.
 * Presets sit in SaveCollection, which is bound to the combo box and refilled by
 * LoadSavedSettings; loading or resetting replaces _temp and reruns SetSettings.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using BConstructor.Helpers;
using BConstructor.UserControls.User;
using CRUD.Core;
using CTSModel.Enums;
using CTSModel.Models.Blocks;
using CTSModel.Models.Indicators;

namespace BConstructor.UserControls.Indicators.Osciliators
{
    using Block = CTSModel.Models.Blocks.Block;
    /// <summary>
    /// Логика взаимодействия для CCCI.xaml
    /// </summary>
    public partial class CCCI : CWindow
    {
        private Action<Cci> _callback = null;
        private Cci _temp = null;
        private Cci _callbackCci = null;
        private bool is_cts = false;

        private ObservableCollection<Cci> SaveCollection = null;

        public CCCI(Cci cci, Action<Cci> callbackAction, bool is_cts = false)
        {
            InitializeComponent();
            if (!is_cts)
                CTSPanel.Visibility = Visibility.Hidden;
            SaveCollection = new ObservableCollection<Cci>();

            LoadSavedSettings();

            SaveItemsControls.ItemsSource = SaveCollection;
            this.is_cts = is_cts;
            _temp = cci;
            _callback = callbackAction;
            SetSettings();
            _callbackCci = new Cci();
        }

        /// <summary>
        /// Integers parsed from SettingsParam; every field must be a whole number, since each one
        /// goes through Convert.ToInt32.
        /// </summary>
        private List<int> _tep;

        private void SetSettings(Cci set = null)
        {
            if (set != null)
                _temp = set;
            if (_temp != null)
            {
                // Default branch: period 5, zones 100 and -100, shift 1; the other controls keep
                // whatever they held.
                if (_temp.SettingsParam == null)
                {
                    Period.Text = "5";
                    OverbuyZone.Text = "100";
                    OversellZone.Text = "-100";
                    Shift.Text = "1";

                }
                else
                {
                    try
                    {
                        BlockNameBox.Text = _temp.ScreenName;

                        List<string> fields = _temp.SettingsParam.Split(';').ToList();
                        _tep = new List<int>();
                        foreach (string m in fields)
                        {
                            // A decimal or empty field throws here, and the catch then resets to a
                            // fresh Cci.
                            _tep.Add(Convert.ToInt32(m));
                        }

                        if (_tep != null)
                        {
                            // Field indexes: 1 period, 2 overbuy zone, 3 oversell zone, 5 position
                            // mode, 6 and 7 the two intersection choices, 8 shift, 9 price. Fields
                            // 0 and 4 are skipped in favour of the Cci's TimeFrame and WorkMode
                            // properties.
                            Period.Text = _tep[1].ToString();
                            WorkModeBox.SelectedIndex = (int)_temp.WorkMode;
                            OverbuyZone.Text = _tep[2].ToString();
                            OversellZone.Text = _tep[3].ToString();
                            Shift.Text = _tep[8].ToString();
                            PeriodBox.SelectedIndex = (int)_temp.TimeFrame;
                            Price.SelectedIndex = _tep[9];
                            IntersectionBox.SelectedIndex = _tep[6];
                            IntersectionSecBox.SelectedIndex = _tep[7];
                            // Only 0 selects Locating; any other value selects Intersection.
                            if (_tep[5] == 0)
                                Locating.IsChecked = true;
                            else
                                Intersection.IsChecked = true;
                        }
                    }
                    catch (Exception)
                    {
                        // Also reached when there are fewer than ten fields, because _tep[9] is
                        // then out of range.
                        Reset_OnClick(null, null);
                    }
                }
            }
        }

        /// <summary>
        /// Writes the fields in the order SetSettings reads them, and the price index always comes
        /// last. Unparsable text boxes stop the save.
        /// </summary>
        protected override bool Save(bool withSave = true)
        {
            string save = "";

            bool r = int.TryParse(Period.Text, out int p);
            bool f = int.TryParse(OverbuyZone.Text, out int ob);
            bool rr = int.TryParse(OversellZone.Text, out int os);
            bool sh = int.TryParse(Shift.Text, out int s);
            if (!r || !f || !rr || !sh)
            {
                MessageBox.Show("Введите корректное значение", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            TimeFrameType SelectedTimeFrame = ParserHelper.GetTradeTime(PeriodBox.SelectedIndex);
            IndicatorWorkMode SelectWorkMode = ParserHelper.GetWorkMode(WorkModeBox.SelectedIndex);
            // WorkMode and TimeFrame are set before the name check and stay set if an empty name
            // makes Save return false.
            _callbackCci.WorkMode = SelectWorkMode;
            _callbackCci.TimeFrame = SelectedTimeFrame;
            if (!string.IsNullOrEmpty(BlockNameBox.Text))
                _callbackCci.ScreenName = BlockNameBox.Text;
            else
            {
                MessageBox.Show("Имя индикатора не может быть пустым", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }
            // For example, period 5, zones 100 and -100, work mode index 0, Locating, both
            // intersection indexes 0, shift 1 and price index 2 give 5;100;-100;0;0;0;0;1;2 after
            // the time frame.
            save = ParserHelper.GetTradeTimeInt(SelectedTimeFrame) + ";";
            save = save + p + ";";
            save = save + ob + ";";
            save = save + os + ";";
            save = save + WorkModeBox.SelectedIndex + ";";
            if (Locating.IsChecked == true)
                save += "0;";
            if (Intersection.IsChecked == true)
                save += "1;";
            save = save + IntersectionBox.SelectedIndex + ";";
            save = save + IntersectionSecBox.SelectedIndex + ";";
            save = save + s + ";";
            save = save + Price.SelectedIndex;
            _callbackCci.SettingsParam = save;
            // With withSave false, as in SaveSetting, the string is built but the callback and
            // Close are skipped.
            if (withSave)
            {
                _callback?.Invoke(_callbackCci);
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
            Save();
        }

        private void CancelButton_OnClick(object sender, RoutedEventArgs e)
        {
            Cancel();
        }

        private void SetIndicatorSettings(Block block)
        {
            if (block != null && block.Indicator != null)
            {
                SetSettings(block.Indicator as Cci);
            }
        }

        private void SaveSetting()
        {
            if (string.IsNullOrEmpty(NameBox.Text))
            {
                MessageBox.Show("Введите имя настройки", "Ошибка");
            }
            else if (Save(false))
            {
                // Stored only after Save(false) has succeeded; the list is then reloaded so that
                // the new preset appears.
                FileHelper.SaveIndicatorSettingITS(_callbackCci, NameBox.Text);
                LoadSavedSettings();
            }
        }

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            SaveSetting();
        }

        /// <summary>
        /// Загрузка сохранённых настроек
        /// </summary>
        private void LoadSavedSettings()
        {
            List<Cci> tempSaveSittings = null;
            // The new Cci selects which indicator's presets FileHelper loads; the bound collection
            // is cleared and refilled in place.
            tempSaveSittings = FileHelper.LoadIndicatorSettingsITS(new Cci());
            SaveCollection.Clear();
            foreach (Cci saved in tempSaveSittings)
            {
                SaveCollection.Add(saved);
            }
        }

        private void LoadButton_OnClick(object sender, RoutedEventArgs e)
        {
            if (SaveItemsControls.SelectionBoxItem is Cci item)
            {
                NameBox.Text = item.UserName;
                _temp = item;
                SetSettings();
            }
        }

        private void MenuItem_OnClick(object sender, RoutedEventArgs e)
        {
            if (SaveItemsControls.SelectionBoxItem is Cci item)
            {
                bool removed = false;
                // The list entry is removed only when FileHelper reports that the deletion
                // succeeded.
                removed = FileHelper.DeleteIndicatorSettingsITS(item.UserName, new Cci());
                if (removed)
                    SaveCollection.Remove(item);
            }
        }

        private void Reset_OnClick(object sender, RoutedEventArgs e)
        {
            // SetSettings takes the default branch when the fresh Cci has a null SettingsParam.
            _temp = new Cci();
            SetSettings();
        }
    }
}
