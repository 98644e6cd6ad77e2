/*
 * Edits the settings of an Atr indicator in a window. SetSettings fills the controls from the
 * indicator's semicolon-separated SettingsParam. Save checks the controls, rebuilds that string
 * and writes it into one shared _callbackAtr, along with the work mode, time frame and screen
 * name. Saving from the button passes _callbackAtr to the callback and closes the window, while
 * saving a named preset calls Save(false) and hands the same object to FileHelper. Presets are
 * kept in SaveCollection, which the combo box shows and LoadSavedSettings refills; loading or
 * resetting a preset replaces _temp and runs SetSettings again.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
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
    /// Логика взаимодействия для CATR.xaml
    /// </summary>
    public partial class CATR : CWindow
    {
        /// <summary>
        /// Receives the filled _callbackAtr when the window is saved; it may be null, since Save
        /// calls it with ?.Invoke.
        /// </summary>
        private Action<Atr> _callback = null;
        /// <summary>
        /// The indicator whose settings are currently shown; SetSettings reads it, and
        /// LoadButton_OnClick and Reset_OnClick replace it.
        /// </summary>
        private Atr _temp = null;
        /// <summary>
        /// Output object written by every successful Save; the callback and a stored preset both
        /// receive this same instance.
        /// </summary>
        private Atr _callbackAtr = null;
        private bool is_cts = false;

        private ObservableCollection<Atr> SaveCollection = null;

        /// <summary>
        /// Loads the saved presets before binding them to the combo box, then applies the incoming
        /// indicator's settings; _callbackAtr is created last and reused, so every Save fills and
        /// hands back this same instance.
        /// </summary>
        public CATR(Atr atr, Action<Atr> callbackAction, bool is_cts = false)
        {
            InitializeComponent();
            if (!is_cts)
                CTSPanel.Visibility = Visibility.Hidden;
            SaveCollection = new ObservableCollection<Atr>();

            LoadSavedSettings();

            SaveItemsControls.ItemsSource = SaveCollection;
            this.is_cts = is_cts;
            _temp = atr;
            _callback = callbackAction;
            SetSettings();
            _callbackAtr = new Atr();
        }

        /// <summary>
        /// Numbers parsed from SettingsParam by the last SetSettings, in field order; only indexes
        /// 1, 2, 3, 5, 6, 8 and 9, and index 7 in mode 3, are read back into controls.
        /// </summary>
        private List<double> _tep;

        /// <summary>
        /// Passing an Atr replaces _temp first, while a call with no argument shows the current
        /// _temp again. A null SettingsParam gives the defaults; otherwise each field is read by
        /// its position.
        /// </summary>
        private void SetSettings(Atr set = null)
        {
            if (set != null)
                _temp = set;
            if (_temp != null)
            {
                if (_temp.SettingsParam == null)
                {
                    Period.Text = "14";
                    PositivePower.Text = "0";
                    NegativePower.Text = "0";
                    BarsCount.Text = "300";
                    Shift.Text = "1";
                    // Not in XAML: Up_OnChecked touches panels declared after the radio buttons.
                    Up.IsChecked = true;
                }
                else
                {
                    try
                    {
                        BlockNameBox.Text = _temp.ScreenName;
                        List<string> fields = _temp.SettingsParam.Split(';').ToList();
                        _tep = new List<double>();
                        foreach (string m in fields)
                        {
                            // Every field, including the time frame and work mode at indexes 0 and
                            // 4, must parse as an invariant-culture double, so "0.5" reads as one
                            // half. A bad field throws and goes to the catch.
                            _tep.Add(Convert.ToDouble(m, CultureInfo.InvariantCulture));
                        }

                        if (_tep != null)
                        {
                            // Indexes follow the order Save writes: 1 period, 2 and 3 positive and
                            // negative power, 5 mode, 6 bars count, 7 signal line, 8 middle-range
                            // bars, 9 shift. Time frame and work mode come from the Atr's own
                            // properties, not from fields 0 and 4.
                            Period.Text = _tep[1].ToString();
                            WorkModeBox.SelectedIndex = (int)_temp.WorkMode;
                            PositivePower.Text = _tep[2].ToString(CultureInfo.InvariantCulture);
                            NegativePower.Text = _tep[3].ToString(CultureInfo.InvariantCulture);
                            BarsCount.Text = _tep[6].ToString();
                            BarsCountSer.Text = _tep[8].ToString();
                            PeriodBox.SelectedIndex = (int)_temp.TimeFrame;
                            Shift.Text = _tep[9].ToString(CultureInfo.InvariantCulture);
                            // Field 5 selects a radio button, whose Checked handler then shows the
                            // fields of that mode; unknown values fall back to Up.
                            switch ((int)_tep[5])
                            {
                                case 0:
                                    {
                                        Up.IsChecked = true;
                                        break;
                                    }
                                case 1:
                                    {
                                        Down.IsChecked = true;
                                        break;
                                    }
                                case 2:
                                    {
                                        Breakdown.IsChecked = true;
                                        break;
                                    }
                                case 3:
                                    {
                                        UpperMiddle.IsChecked = true;
                                        SignalLineBox.SelectedIndex = (int)_tep[7];
                                        break;
                                    }
                                default:
                                    {
                                        Up.IsChecked = true;
                                        break;
                                    }
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // Reached on an unparsable field or on fewer than ten fields, because
                        // _tep[9] is then out of range. Reset_OnClick swaps in a fresh Atr and
                        // runs SetSettings again, which takes the default branch when that Atr has
                        // no SettingsParam.
                        Reset_OnClick(null, null);
                    }
                }
            }
        }

        protected override bool Save(bool withSave = true)
        {
            string save = "";

            // Only BarsCountSer, hidden in the Up and Down modes, is written as 0 when it fails to
            // parse.
            bool r = int.TryParse(Period.Text, out int p);
            // The two power values use the invariant culture both ways, matching how SetSettings
            // reads them back.
            bool rp = double.TryParse(PositivePower.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out double pp);
            bool rn = double.TryParse(NegativePower.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out double np);
            bool b = int.TryParse(BarsCount.Text, out int cc);
            bool bb = int.TryParse(BarsCountSer.Text, out int cs);
            bool bbb = int.TryParse(Shift.Text, out int sh);
            if (!r || !rp || !rn || !b || !bbb)
            {
                MessageBox.Show("Введите корректное значение", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            TimeFrameType SelectedTimeFrame = ParserHelper.GetTradeTime(PeriodBox.SelectedIndex);
            IndicatorWorkMode SelectWorkMode = ParserHelper.GetWorkMode(WorkModeBox.SelectedIndex);
            // WorkMode and TimeFrame are written to _callbackAtr before the name check, so they
            // stay updated even when an empty name makes Save return false.
            _callbackAtr.WorkMode = SelectWorkMode;
            _callbackAtr.TimeFrame = SelectedTimeFrame;
            if (!string.IsNullOrEmpty(BlockNameBox.Text))
                _callbackAtr.ScreenName = BlockNameBox.Text;
            else
            {
                MessageBox.Show("Имя индикатора не может быть пустым", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            // Builds ten fields in the order SetSettings expects. For example, period 14, powers
            // 0.5 and 1, work mode index 0, mode Up, 300 bars, signal line index 0, middle-range
            // bars 0 and shift 1 give 14;0.5;1;0;0;300;0;0;1 after the time frame.
            save = ParserHelper.GetTradeTimeInt(SelectedTimeFrame) + ";";
            save = save + p.ToString() + ";";
            save = save + pp.ToString(CultureInfo.InvariantCulture) + ";";
            save = save + np.ToString(CultureInfo.InvariantCulture) + ";";
            save = save + WorkModeBox.SelectedIndex + ";";
            // Field 5 encodes the mode: 0 Up, 1 Down, 2 Breakdown, 3 UpperMiddle, the same values
            // SetSettings switches on.
            if (Up.IsChecked == true)
                save += "0;";
            else if (Down.IsChecked == true)
                save += "1;";
            else if (Breakdown.IsChecked == true)
                save += "2;";
            else if (UpperMiddle.IsChecked == true)
                save += "3;";
            save = save + cc + ";";
            save = save + SignalLineBox.SelectedIndex + ";";
            save = save + cs + ";";
            save = save + sh;
            _callbackAtr.SettingsParam = save;
            // SaveSetting passes withSave false, so the string is rebuilt but the callback is not
            // called and the window stays open.
            if (withSave)
            {
                _callback?.Invoke(_callbackAtr);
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
                SetSettings(block.Indicator as Atr);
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
                // Save(false) refreshes _callbackAtr from the controls, and only a completed
                // refresh is written under the preset name.
                FileHelper.SaveIndicatorSettingITS(_callbackAtr, NameBox.Text);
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
            List<Atr> tempSaveSittings = null;
            // The new Atr tells FileHelper which indicator's presets to load. The bound collection
            // is cleared first, so a refill after saving does not add the old entries a second
            // time, and a null result leaves it empty.
            tempSaveSittings = FileHelper.LoadIndicatorSettingsITS(new Atr());
            SaveCollection.Clear();
            if (tempSaveSittings != null)
            {
                foreach (Atr saved in tempSaveSittings)
                {
                    SaveCollection.Add(saved);
                }
            }
        }

        private void LoadButton_OnClick(object sender, RoutedEventArgs e)
        {
            // SelectionBoxItem is the entry shown in the combo box; its UserName is copied into
            // NameBox before its settings are applied.
            if (SaveItemsControls.SelectionBoxItem is Atr item)
            {
                NameBox.Text = item.UserName;
                _temp = item;
                SetSettings();
            }
        }

        private void MenuItem_OnClick(object sender, RoutedEventArgs e)
        {
            if (SaveItemsControls.SelectionBoxItem is Atr item)
            {
                bool removed = false;
                // The entry leaves the list only when FileHelper reports that the deletion
                // succeeded.
                removed = FileHelper.DeleteIndicatorSettingsITS(item.UserName, new Atr());
                if (removed)
                    SaveCollection.Remove(item);
            }
        }

        private void Reset_OnClick(object sender, RoutedEventArgs e)
        {
            // The default branch sets only the numeric boxes and the Up mode, leaving the name and
            // combo boxes as they were.
            _temp = new Atr();
            SetSettings();
        }

        /// <summary>
        /// Up mode uses the power and bars count fields, so the middle-range bars and signal line
        /// controls are hidden.
        /// </summary>
        private void Up_OnChecked(object sender, RoutedEventArgs e)
        {
            PowerBlock.Text = "Индекс силы";
            BarsSer.Visibility = Visibility.Hidden;
            Line.Visibility = Visibility.Hidden;
            Polozh.Visibility = Visibility.Visible;
            Otriz.Visibility = Visibility.Visible;
            BarsPower.Visibility = Visibility.Visible;
        }

        private void Breakdown_OnChecked(object sender, RoutedEventArgs e)
        {
            PowerBlock.Text = "Расчёт середины диапазона";
            BarsSer.Visibility = Visibility.Visible;
            Line.Visibility = Visibility.Hidden;
            Polozh.Visibility = Visibility.Hidden;
            Otriz.Visibility = Visibility.Hidden;
            BarsPower.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Same as Breakdown, except that the signal line control is visible; this is the only mode
        /// whose signal line SetSettings restores.
        /// </summary>
        private void UpperMiddle_OnChecked(object sender, RoutedEventArgs e)
        {
            PowerBlock.Text = "Расчёт середины диапазона";
            BarsSer.Visibility = Visibility.Visible;
            Line.Visibility = Visibility.Visible;
            Polozh.Visibility = Visibility.Hidden;
            Otriz.Visibility = Visibility.Hidden;
            BarsPower.Visibility = Visibility.Hidden;
        }
    }
}
