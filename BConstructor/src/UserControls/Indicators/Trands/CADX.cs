/*
 * A WPF settings window for an ADX indicator. It shows an Adx's parameters in form fields, checks
 * them, packs them into a semicolon-separated SettingsParam string and hands the result to a
 * caller-supplied callback. SetSettings reads that string from _temp into the controls by fixed
 * positions, and Save writes the same positions back, so the two must change together. Named
 * presets go through FileHelper: SaveSetting fills _callbackAdx with Save(false) and stores it,
 * and LoadSavedSettings refills the collection bound to the presets list. The radio-button
 * handlers switch which condition panels are visible.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using BConstructor.UserControls.User;
using CRUD.Core;
using CTSModel.Enums;
using CTSModel.Models.Blocks;
using CTSModel.Models.Indicators;
using Newtonsoft.Json;
using BConstructor.Helpers;

namespace BConstructor.UserControls.Indicators.Trands
{
    using Block = CTSModel.Models.Blocks.Block;
    /// <summary>
    ///     Логика взаимодействия для CADX.xaml
    /// </summary>
    public partial class CADX : CWindow
    {
        /// <summary>
        /// Receives the filled Adx when the user confirms. It is invoked only from Save(true), just
        /// before the window closes.
        /// </summary>
        private Action<Adx> _callback = null;
        /// <summary>
        /// The Adx whose settings the form currently shows. It is replaced by SetSettings(set), by
        /// loading a preset and by Reset_OnClick.
        /// </summary>
        private Adx _temp = null;
        /// <summary>
        /// Created after SetSettings in the constructor, so it exists before any Save call can
        /// reach it.
        /// </summary>
        private Adx _callbackAdx = null;
        private bool is_cts = false;
        /// <summary>
        ///     Конструктор окна Индикатора ADX
        /// </summary>
        public CADX(Adx adx, Action<Adx> callbackAction, bool is_cts = false)
        {
            InitializeComponent();
            if (!is_cts)
                CTSPanel.Visibility = Visibility.Collapsed;
            // SaveCollection must exist before LoadSavedSettings, because that method clears it
            // and then adds to it.
            SaveCollection = new ObservableCollection<Adx>();
            LoadSavedSettings();
            SaveItemsControls.ItemsSource = SaveCollection;
            this.is_cts = is_cts;
            _temp = adx;
            _callback = callbackAction;
            SetSettings();
            _callbackAdx = new Adx();
        }
        /// <summary>
        /// Numeric values parsed from the last SettingsParam that SetSettings read. The positions
        /// match the order in which Save builds the string.
        /// </summary>
        private List<double> _tep;
        /// <summary>
        ///     Метод установки пользовательских параметров окна
        /// </summary>
        private void SetSettings(Adx set = null)
        {
            // A null argument keeps the current _temp. This lets LoadButton_OnClick and
            // Reset_OnClick assign _temp first and then call SetSettings() with no argument.
            if (set != null)
                _temp = set;
            if (_temp != null)
            {
                if (_temp.SettingsParam == null)
                {
                    Period.Text = "18";
                    PositiveIndex.Text = "1";
                    NegativeIndex.Text = "-0.5";
                    BarsCount.Text = "300";

                    NumZero.Text = "0";
                    NumOne.Text = "20";
                    NumTwo.Text = "40";
                    NumThree.Text = "60";

                    AutoBarsCount.Text = "10";
                    Shift.Text = "1";
                    // Not in XAML: Down_OnChecked touches panels declared after the radio buttons.
                    Down.IsChecked = true;
                }
                else
                {
                    try
                    {
                        BlockNameBox.Text = _temp.ScreenName;
                        // Save builds 20 fields, 0 through 19, when one of the four mode buttons
                        // is checked. A string with fewer fields throws IndexOutOfRange below, and
                        // a non-numeric or empty field throws FormatException. Both go to the
                        // catch.
                        var fields = _temp.SettingsParam.Split(';').ToList();
                        _tep = new List<double>();
                        foreach (var d in fields)
                        {
                            _tep.Add(Convert.ToDouble(d, CultureInfo.GetCultureInfo("en-Us")));
                        }
                        if (_tep != null)
                        {
                            Period.Text = _tep[2].ToString(CultureInfo.InvariantCulture);

                            // The work mode and time frame come from the Adx's enum properties,
                            // not from fields 13 and 0 of the string.
                            WorkModeBox.SelectedIndex = (int)_temp.WorkMode;
                            PeriodBox.SelectedIndex = (int)_temp.TimeFrame;
                            Period.Text = _tep[2].ToString(CultureInfo.InvariantCulture);
                            
                            // Fields 5 and 6 are written with en-US formatting, so a value such as
                            // -0.5 keeps its dot when shown.
                            PositiveIndex.Text = _tep[5].ToString(CultureInfo.GetCultureInfo("en-Us"));
                            NegativeIndex.Text = _tep[6].ToString(CultureInfo.GetCultureInfo("en-Us"));
                            BarsCount.Text = _tep[7].ToString(CultureInfo.InvariantCulture);

                            NumOne.Text = _tep[8].ToString(CultureInfo.InvariantCulture);
                            NumTwo.Text = _tep[9].ToString(CultureInfo.InvariantCulture);
                            NumThree.Text = _tep[10].ToString(CultureInfo.InvariantCulture);

                            AutoBarsCount.Text = _tep[12].ToString(CultureInfo.InvariantCulture);
                            Shift.Text = _tep[19].ToString(CultureInfo.InvariantCulture);
                            // Field 3 is the Price combo index. The cast from double truncates it,
                            // so 2.0 gives index 2.
                            Price.SelectedIndex = (int)_tep[3];

                            // Field 11 holds the auto flag: 1 checks AutoCheck, and any other
                            // value clears it.
                            if (Convert.ToInt32(_tep[11]) == 1)
                            {
                                AutoCheck.IsChecked = true;
                            }
                            else
                            {
                                AutoCheck.IsChecked = false;
                            }


                            // Field 14 selects the condition: 0 Down, 1 Up, 2 Locating using
                            // fields 15 and 16, 3 crossing using fields 17 and 18, and any other
                            // value falls back to Down. Checking a radio button runs its OnChecked
                            // handler, which switches the panels.
                            if (Convert.ToInt32(_tep[14]) == 0)
                            {
                                Down.IsChecked = true;
                            }
                            else if (Convert.ToInt32(_tep[14]) == 1)
                            {
                                Up.IsChecked = true;
                            }
                            else if (Convert.ToInt32(_tep[14]) == 2)
                            {
                                Locating.IsChecked = true;
                                BetweenFrom.SelectedIndex = Convert.ToInt32(_tep[15]);
                                BetweenTo.SelectedIndex = Convert.ToInt32(_tep[16]);
                            }
                            else if (Convert.ToInt32(_tep[14]) == 3)
                            {
                                Interseption.IsChecked = true;
                                Level.SelectedIndex = Convert.ToInt32(_tep[17]);
                                Direction.SelectedIndex = Convert.ToInt32(_tep[18]);
                            }
                            else
                                Down.IsChecked = true;
                        }
                    }
                    catch
                    {
                        // On any parse or index error, the form falls back to a fresh Adx. The
                        // defaults branch applies when that new object's SettingsParam is null.
                        Reset_OnClick(null, null);
                    }
                }
            }
        }

        /// <summary>
        ///     Метод сохранения пользовательских параметров окна
        /// </summary>
        /// <param name="withSave">Определяет производить ли отправку на сервер</param>
        protected override bool Save(bool withSave = true)
        {
            int barsCount;
            var settingsParam = "";
            double pos_d = 0, neg_d = 0;

            int period;
            int level1, level2, level3, auto_bc, shift;

            try
            {
                // A comma is replaced by a dot before parsing with en-US rules, so "-0,5" and
                // "-0.5" both give -0.5.
                var pos_str = PositiveIndex.Text.Replace(",", ".");
                var neg_str = NegativeIndex.Text.Replace(",", ".");

                pos_d = double.Parse(pos_str, CultureInfo.GetCultureInfo("en-Us"));
                neg_d = double.Parse(neg_str, CultureInfo.GetCultureInfo("en-Us"));
            }
            catch (Exception)
            {
                MessageBox.Show("Неверный формат числа", "Ошибка");
                return false;
            }

            // Empty or non-numeric text, and "1.5" in an integer field, stop the save.
            if (!int.TryParse(BarsCount.Text, out barsCount)
                || !int.TryParse(Period.Text, out period)
                || !int.TryParse(NumOne.Text, out level1)
                || !int.TryParse(NumTwo.Text, out level2)
                || !int.TryParse(NumThree.Text, out level3)
                || !int.TryParse(AutoBarsCount.Text, out auto_bc)
                || !int.TryParse(Shift.Text, out shift))
            {
                MessageBox.Show("Неверный формат числа", "Ошибка");
                return false;
            }

            TimeFrameType curtime;
            // The time-frame combo index is converted to a TimeFrameType here. GetTradeTimeInt
            // below turns it into the number stored in field 0.
            curtime = ParserHelper.GetTradeTime(PeriodBox.SelectedIndex);

            // _callbackAdx is the single object handed to the callback and to preset saving. Each
            // Save overwrites its fields in place.
            _callbackAdx.WorkMode = ParserHelper.GetWorkMode(WorkModeBox.SelectedIndex);
            _callbackAdx.TimeFrame = curtime;

            // A missing block name stops the save before SettingsParam is rebuilt, so the previous
            // string stays in _callbackAdx.
            if (!string.IsNullOrEmpty(BlockNameBox.Text))
                _callbackAdx.ScreenName = BlockNameBox.Text;
            else
            {
                MessageBox.Show("Имя индикатора не может быть пустым", "Ошибка", MessageBoxButton.OK,
                    MessageBoxImage.Hand);
                return false;
            }
            // Field order: 0 time frame, 1 constant 1, 2 period, 3 price index, 4 constant 1, 5
            // positive, 6 negative, 7 bar count, 8-10 levels, 11 auto flag, 12 auto bar count, 13
            // work mode, 14 condition, 15-18 combo indexes, 19 shift. Example: period 18 and Price
            // index 0 start fields 2-3 as "18;0;".
            settingsParam = ParserHelper.GetTradeTimeInt(curtime) + ";";
            settingsParam += 1 + ";";
            settingsParam += period + ";";
            settingsParam += Price.SelectedIndex + ";";
            settingsParam += 1 + ";";
            // Values are written with en-US formatting, so the string always uses a dot.
            // SetSettings reads them back with the same culture.
            settingsParam += pos_d.ToString(CultureInfo.GetCultureInfo("en-Us")) + ";";
            settingsParam += neg_d.ToString(CultureInfo.GetCultureInfo("en-Us")) + ";";
            settingsParam += barsCount + ";";
            settingsParam += level1 + ";";
            settingsParam += level2 + ";";
            settingsParam += level3 + ";";
            if (AutoCheck.IsChecked == true)
            {
                settingsParam += 1 + ";";
            }
            else
            {
                settingsParam += 0 + ";";
            }
            settingsParam += auto_bc + ";";

            #region

            // The work mode index is stored as field 13. SetSettings restores the work mode from
            // _temp.WorkMode instead.
            settingsParam += WorkModeBox.SelectedIndex + ";";

            if (Down.IsChecked == true)
                settingsParam += 0 + ";";
            else if (Up.IsChecked == true)
                settingsParam += 1 + ";";
            else if (Locating.IsChecked == true)
                settingsParam += 2 + ";";
            else if (Interseption.IsChecked == true)
                settingsParam += 3 + ";";
            // All four combo indexes are written whatever the condition. When reading back,
            // SetSettings uses only the pair that belongs to the stored condition.
            settingsParam += BetweenFrom.SelectedIndex + ";";
            settingsParam += BetweenTo.SelectedIndex + ";";
            settingsParam += Level.SelectedIndex + ";";
            settingsParam += Direction.SelectedIndex + ";";
            settingsParam += shift;

            #endregion

            _callbackAdx.SettingsParam = settingsParam;


            // When withSave is false, only _callbackAdx is filled, for preset saving. The callback
            // is not invoked and the window stays open.
            if (withSave)
            {
                _callback?.Invoke(_callbackAdx);
                // The window closes only after the callback has received _callbackAdx.
                Cancel();
            }
            return true;
        }
        /// <summary>
        ///     Обработчик события закрытия окна
        /// </summary>
        private void Cancel()
        {
            Close();
        }
        private void SaveButton_OnClick(object sender, RoutedEventArgs e)
        {
            Save(true);
        }
        /// <summary>
        ///     Обработчик события нажатия кнопки "Отмена"
        /// </summary>
        /// <param name="sender">Объект вызвавший событие</param>
        /// <param name="e">Аргументы события</param>
        private void CancelButton_OnClick(object sender, RoutedEventArgs e)
        {
            Cancel();
        }
        /// <summary>
        ///     Метод предварительной установки параметров окна
        /// </summary>
        /// <param name="block">Параметры элемента</param>
        private void SetIndicatorSettings(Block block)
        {
            // A block without an indicator is ignored. A non-Adx indicator becomes null through
            // the "as" cast, so SetSettings keeps the current _temp.
            if (block != null && block.Indicator != null)
            {
                SetSettings(block.Indicator as Adx);
            }
        }
        /// <summary>
        ///     Метод сохранения настроек, полученных от параметров окна
        /// </summary>
        private void SaveSetting()
        {
            if (string.IsNullOrEmpty(NameBox.Text))
            {
                MessageBox.Show("Введите имя настройки", "Ошибка");
                return;
            }
            // Save(false) builds SettingsParam before the preset is written. If it returns false
            // on a bad number or an empty block name, nothing is written.
            if (!Save(false))
                return;
            // The preset is stored under the name typed in NameBox. The list is then reloaded from
            // FileHelper, so it shows what the helper returns rather than a local insert.
            FileHelper.SaveIndicatorSettingITS(_callbackAdx, NameBox.Text);
            LoadSavedSettings();
        }
        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            SaveSetting();
        }
        private ObservableCollection<Adx> SaveCollection = null;
        private void LoadSavedSettings()
        {
            List<Adx> lst = null;

            // The empty Adx passed in here and in the delete call is what the helper uses to
            // choose the indicator's preset store.
            lst = FileHelper.LoadIndicatorSettingsITS(new Adx());

            // Clearing and refilling the same collection keeps the ItemsSource binding set in the
            // constructor valid.
            SaveCollection.Clear();
            foreach (Adx item in lst)
            {
                SaveCollection.Add(item);
            }
        }


        private void LoadButton_OnClick(object sender, RoutedEventArgs e)
        {
            // SelectionBoxItem is the item the combo box shows as selected. The cast gives null
            // when nothing is selected, and then nothing happens.
            var itemselected = SaveItemsControls.SelectionBoxItem as Adx;
            if (itemselected != null)
            {
                NameBox.Text = itemselected.UserName;
                _temp = itemselected;
                // SetSettings reads the preset's own SettingsParam, WorkMode and TimeFrame into
                // the form. It also sets BlockNameBox from the preset's ScreenName.
                SetSettings();
            }
        }
        /// <summary>
        /// Обработчик события удаление сохраненных настроек
        /// </summary>
        private void MenuItem_OnClick(object sender, RoutedEventArgs e)
        {
            var itemselected = SaveItemsControls.SelectionBoxItem as Adx;
            if (itemselected != null)
            {
                bool t = false;
                t = FileHelper.DeleteIndicatorSettingsITS(itemselected.UserName, new Adx());

                // The item leaves the list only when the helper reports that the deletion
                // succeeded.
                if (t)
                    SaveCollection.Remove(itemselected);
            }
        }
        /// <summary>
        ///     Метод обработки сброса настроек
        /// </summary>
        private void Reset_OnClick(object sender, RoutedEventArgs e)
        {
            // This replaces _temp, not _callbackAdx, so fields already written by an earlier
            // Save(false) stay in _callbackAdx until the next Save.
            _temp = new Adx();
            SetSettings();
        }
        private void Down_OnChecked(object sender, RoutedEventArgs e)
        {
            // Down and Up show the same panels: the growth group and its text, with the level and
            // location/crossing group hidden.
            Growing.Visibility = Visibility.Visible;
            Leveltext.Visibility = Visibility.Collapsed;
            LocatingInterseption.Visibility = Visibility.Collapsed;
            Powertext.Visibility = Visibility.Visible;
        }
        private void Up_OnChecked(object sender, RoutedEventArgs e)
        {
            Growing.Visibility = Visibility.Visible;
            Leveltext.Visibility = Visibility.Collapsed;
            LocatingInterseption.Visibility = Visibility.Collapsed;
            Powertext.Visibility = Visibility.Visible;
        }

        private void Locating_OnChecked(object sender, RoutedEventArgs e)
        {
            // Locating shows the shared location/crossing group with the location line, and hides
            // the crossing line.
            Growing.Visibility = Visibility.Collapsed;
            Powertext.Visibility = Visibility.Collapsed;
            Leveltext.Visibility = Visibility.Visible;
            LocatingInterseption.Visibility = Visibility.Visible;
            LineInterseption.Visibility = Visibility.Collapsed;
            LineLocating.Visibility = Visibility.Visible;
        }
        private void Interseption_OnChecked(object sender, RoutedEventArgs e)
        {
            // The crossing mode shows the same group as Locating, but with the crossing line in
            // place of the location line.
            Growing.Visibility = Visibility.Collapsed;
            Leveltext.Visibility = Visibility.Visible;
            Powertext.Visibility = Visibility.Collapsed;
            LocatingInterseption.Visibility = Visibility.Visible;
            LineInterseption.Visibility = Visibility.Visible;
            LineLocating.Visibility = Visibility.Collapsed;
        }
    }
}
