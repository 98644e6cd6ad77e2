/*
 * Edits an RSI indicator in a dialog. SetSettings unpacks an Rsi's semicolon-separated
 * SettingsParam into the form controls. Save validates the controls and packs them back into
 * _callbackRsi's SettingsParam, then either hands the object to the caller's callback and closes,
 * or leaves it for SaveSetting. Named presets live in SaveCollection, which LoadSavedSettings
 * refills through FileHelper and the preset combo box shows, and loading a preset swaps _temp and
 * reruns SetSettings. Reset puts a new Rsi into _temp and reruns SetSettings, and SetSettings
 * calls Reset when the stored string cannot be read.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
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
    /// Логика взаимодействия для Crsi.xaml
    /// </summary>
    public partial class Crsi : CWindow
    {
        /// <summary>
        /// Receives the Rsi built by Save on a confirmed save; it is invoked with ?. so null is
        /// allowed.
        /// </summary>
        private Action<Rsi> _callback = null;
        /// <summary>
        /// The Rsi whose settings the form shows; replaced by a SetSettings argument, a loaded
        /// preset or Reset.
        /// </summary>
        private Rsi _temp = null;

        /// <summary>
        /// Numbers parsed from SettingsParam, indexed by their position in the layout Save writes.
        /// </summary>
        private List<int> _tep;

        /// <summary>
        /// Created once in the constructor and overwritten by each Save, so preset saves and the
        /// confirmed save fill the same object.
        /// </summary>
        private Rsi _callbackRsi = null;

        private bool is_cts = false;

        /// <summary>
        /// Bound as the preset list's ItemsSource, so Clear, Add and Remove here show up in the
        /// control directly.
        /// </summary>
        private ObservableCollection<Rsi> SaveCollection = null;

        public Crsi(Rsi rsi, Action<Rsi> callbackAction, bool is_cts = false)
        {
            // The controls must exist before CTSPanel is touched and before SetSettings writes
            // into the boxes.
            InitializeComponent();
            if (!is_cts) CTSPanel.Visibility = Visibility.Hidden;
            // LoadSavedSettings clears this collection, so it has to be created first.
            SaveCollection = new ObservableCollection<Rsi>();
            LoadSavedSettings();

            SaveItemsControls.ItemsSource = SaveCollection;

            this.is_cts = is_cts;
            _temp = rsi;
            _callback = callbackAction;
            SetSettings();
            // Save writes into this object, so it must exist before any save button can run.
            _callbackRsi = new Rsi();
        }

        /// <summary>
        /// A non-null argument replaces _temp; values always come from _temp.
        /// </summary>
        private void SetSettings(Rsi set = null)
        {
            if (set != null)
                _temp = set;
            if (_temp != null)
            {
                // With no stored string only the four number boxes get defaults; the name box,
                // combo boxes and radio buttons keep what they show.
                if (_temp.SettingsParam == null)
                {
                    Period.Text = "5"; 
                    OverbuyZone.Text = "80";
                    OversellZone.Text = "20";
                    Shift.Text = "1";
                }
                else
                {
                    try
                    {
                        BlockNameBox.Text = _temp.ScreenName;
                        // Splitting on runs of characters other than digits and '-' drops the
                        // separators and keeps minus signs, so "1;14;-1" becomes [1, 14, -1]. A
                        // leading separator yields an empty first piece and Convert.ToInt32
                        // throws, which lands in the catch.
                        _tep = Regex.Split(_temp.SettingsParam, @"[^\d-]+").Select(t => Convert.ToInt32(t)).ToList();
                        // Indexes 0 and 4 (time frame and work mode codes) are not read back;
                        // those combo boxes come from the TimeFrame and WorkMode properties. A
                        // string too short for index 9 throws into the catch.
                        if (_tep != null)
                        {
                            Period.Text = _tep[1].ToString();
                            WorkModeBox.SelectedIndex = (int)_temp.WorkMode;
                            OverbuyZone.Text = _tep[2].ToString();
                            OversellZone.Text = _tep[3].ToString();
                            Shift.Text = _tep[8].ToString();
                            PeriodBox.SelectedIndex = (int)_temp.TimeFrame;

                            Price.SelectedIndex = _tep[9];

                            IntersectionBox.SelectedIndex = _tep[6];
                            IntersectionSecBox.SelectedIndex = _tep[7];
                            // Any nonzero signal code checks Intersection.
                            if (_tep[5] == 0) Locating.IsChecked = true;
                            else Intersection.IsChecked = true;
                        }
                    }
                    catch (Exception e)
                    {
                        // Any parse or index failure falls back to Reset, which reloads the form
                        // from a new Rsi.
                        Reset_OnClick(null, null);
                    }

                }
            }
        }

        /// <summary>
        /// Number checks and the name check run before the string is built, and returning false
        /// leaves the dialog open with no callback. WorkMode and TimeFrame are set on _callbackRsi
        /// before the name check.
        /// </summary>
        protected override bool Save(bool withSave = true)
        {
            string file_string = "";
            var period_valid = int.TryParse(Period.Text, out int period);
            var ob_valid = int.TryParse(OverbuyZone.Text, out int ob);
            var os_valid = int.TryParse(OversellZone.Text, out int os);
            var shift_valid = int.TryParse(Shift.Text, out int shift);
            if (!period_valid || !ob_valid || !os_valid || !shift_valid)
            {
                MessageBox.Show("Введите корректное значение", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Stop);
                return false;
            }

            int index = PeriodBox.SelectedIndex;
            TimeFrameType type = ParserHelper.GetTradeTime(index);
            _callbackRsi.WorkMode = ParserHelper.GetWorkMode(WorkModeBox.SelectedIndex);
            _callbackRsi.TimeFrame = type;
            if (!string.IsNullOrEmpty(BlockNameBox.Text)) _callbackRsi.ScreenName = BlockNameBox.Text;
            else
            {

                MessageBox.Show("Имя индикатора не может быть пустым", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Stop);
                return false;
            }
            // Example: time frame code 3, period 14, zones 80 and 20, work mode index 0, Locating
            // checked, intersection boxes 0 and 1, shift 1 and price 0 give
            // "3;14;80;20;0;0;0;1;1;0".
            file_string = ParserHelper.GetTradeTimeInt(type) + @";"; //0
            file_string += period + ";"; //1
            file_string += ob + ";"; //2
            file_string += os + ";"; //3
            file_string += WorkModeBox.SelectedIndex + ";";//4
            if (Locating.IsChecked == true) file_string += 0 + ";";
            if (Intersection.IsChecked == true) file_string += 1 + ";";
            file_string += IntersectionBox.SelectedIndex + ";";//6
            file_string += IntersectionSecBox.SelectedIndex + ";";//7
            file_string += shift + ";"; //8
            file_string += Price.SelectedIndex;  //9
            _callbackRsi.SettingsParam = file_string;
            // With withSave false the call only fills _callbackRsi; SaveSetting uses this to store
            // a preset without closing.
            if (withSave)
            {
                _callback?.Invoke(_callbackRsi);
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
        /// <summary>
        /// An Indicator that is not an Rsi casts to null, so SetSettings keeps the current _temp
        /// and just refreshes the form from it.
        /// </summary>
        private void SetIndicatorSettings(Block block)
        {
            if (block != null && block.Indicator != null)
            {
                SetSettings(block.Indicator as Rsi);
            }

        }

        /// <summary>
        /// A preset needs a setting name and a form that passes Save's checks; afterwards the list
        /// is reloaded so the new entry appears.
        /// </summary>
        private void SaveSetting()
        {
            if (string.IsNullOrEmpty(NameBox.Text))
            {
                MessageBox.Show("Введите имя настройки", "Ошибка");
                return;
            }

            if (!Save(false))
                return;
            FileHelper.SaveIndicatorSettingITS(_callbackRsi, NameBox.Text);
            LoadSavedSettings();
        }

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            SaveSetting();
        }
        /// <summary>
        /// Rebuilds the list in place, keeping the binding to SaveItemsControls.
        /// </summary>
        private void LoadSavedSettings()
        {
            List<Rsi> temp = null;
            temp = FileHelper.LoadIndicatorSettingsITS(new Rsi());
            SaveCollection.Clear();
            foreach (var set in temp)
            {
                SaveCollection.Add(set);
            }
        }

        private void LoadButton_OnClick(object sender, RoutedEventArgs e)
        {
            // SelectionBoxItem is the item the combo box currently displays; anything that is not
            // an Rsi is ignored.
            var sel = SaveItemsControls.SelectionBoxItem as Rsi;
            if (sel != null)
            {
                NameBox.Text = sel.UserName;
                _temp = sel;
                SetSettings();
            }
        }

        private void MenuItem_OnClick(object sender, RoutedEventArgs e)
        {
            var temp = SaveItemsControls.SelectionBoxItem as Rsi;

            if (temp != null)
            {
                bool del = false;
                // Presets are deleted by UserName, and the list entry is removed only when
                // FileHelper reports success.
                del = FileHelper.DeleteIndicatorSettingsITS(temp.UserName, new Rsi());
                if (del) SaveCollection.Remove(temp);
            }
         
        }

        private void Reset_OnClick(object sender, RoutedEventArgs e)
        {
            // What the new Rsi carries decides the result: a null SettingsParam loads the
            // defaults.
            _temp = new Rsi();
            SetSettings();
        }
    }
}
