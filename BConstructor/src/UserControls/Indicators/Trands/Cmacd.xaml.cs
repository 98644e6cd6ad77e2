using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using CRUD.Core;
using CTSModel.Enums;
using CTSModel.Models.Blocks;
using CTSModel.Models.Indicators;
using BConstructor.Helpers;
using BConstructor.UserControls.User;

namespace BConstructor.UserControls.Indicators.Trands
{
    using Block = CTSModel.Models.Blocks.Block;
    /// <summary>
    /// Логика взаимодействия для Cmacd.xaml
    /// </summary>
    public partial class Cmacd : CWindow
    {
        /// <summary>
        /// Integer parts of the last SettingsParam parsed; reassigned on every read.
        /// </summary>
        private List<int> _tep;
        private Action<MACD> _callback = null;
        private MACD _temp = null;
        private MACD _callbackMacd = null;
        private bool is_cts = false;

        private ObservableCollection<MACD> SaveCollection = null;

        /// <summary>
        /// The indicator and callback are stored before SetSettings, which reads _temp; a fresh
        /// MACD is created afterwards to receive Save's output.
        /// </summary>
        public Cmacd( MACD macd, System.Action<MACD> callbackAction, bool is_cts = false)
        {
            InitializeComponent();

            if(!is_cts)
                CTSPanel.Visibility = Visibility.Collapsed;

            // Must exist before LoadSavedSettings fills it; the same instance then stays bound as
            // ItemsSource.
            SaveCollection = new ObservableCollection<MACD>();

            LoadSavedSettings();

            SaveItemsControls.ItemsSource = SaveCollection;
            this.is_cts = is_cts;
            _temp = macd;
            _callback = callbackAction;
            SetSettings();
            _callbackMacd = new MACD();
        }

        /// <summary>
        /// A non-null set replaces _temp. A null SettingsParam gives defaults (fast 12, slow 26,
        /// signal 9, shift 1) and leaves the block name and combo boxes untouched.
        /// </summary>
        private void SetSettings(MACD set = null)
        {
            if (set != null)
                _temp = set;
            if (_temp != null)
            {
                if (_temp.SettingsParam == null)
                {
                    FastEMA.Text = "12";
                    SlowEMA.Text = "26";
                    MacdEMA.Text = "9";
                    Shift.Text = "1";
                }
                else
                        try
                        {
                            BlockNameBox.Text = _temp.ScreenName;
                            // Slot order matches Save:
                            // timeframe;fast;slow;macdEma;0;price;workmode;signal;six box
                            // indices;shift, so "5;12;26;9;0;0;0;1;0;2;0;0;0;0;1" selects
                            // SignalLine with box index 2 and shift 1.
                            var split = _temp.SettingsParam.Split(new char[] { ';' });
                            _tep = new List<int>{ };
                            foreach (var t in split)
                            {
                                // An empty or non-numeric part throws and falls into the reset
                                // below.
                                _tep.Add(Convert.ToInt32(t));
                            }

                            if (_tep != null)
                            {
                                FastEMA.Text = _tep[1].ToString();
                                SlowEMA.Text = _tep[2].ToString();
                                MacdEMA.Text = _tep[3].ToString();
                                // Index 14 requires all fifteen parts; a shorter string throws
                                // here and resets.
                                Shift.Text = _tep[14].ToString();
                                Price.SelectedIndex = _tep[5];
                                // Work mode and timeframe come from the model properties, not from
                                // slots 6 and 0.
                                WorkModeBox.SelectedIndex = (int) _temp.WorkMode;
                                PeriodBox.SelectedIndex = (int) _temp.TimeFrame;
                                // Only the chosen radio and its own box are set; the other five
                                // boxes keep their current values, and a value outside 0–5 checks
                                // nothing.
                                switch (_tep[7])
                                {
                                    case 0:
                                        IntersectionSignal.IsChecked = true;
                                        IntersectionSignalBox.SelectedIndex = _tep[8];
                                        break;

                                    case 1:
                                        SignalLine.IsChecked = true;
                                        SignalLineBox.SelectedIndex = _tep[9];
                                        break;

                                    case 2:
                                        Direction.IsChecked = true;
                                        DirectionBox.SelectedIndex = _tep[10];
                                        break;

                                    case 3:
                                        Locating.IsChecked = true;
                                        LocatingnBox.SelectedIndex = _tep[11];
                                        break;

                                    case 4:
                                        Intersection.IsChecked = true;
                                        IntersectionBox.SelectedIndex = _tep[12];
                                        break;

                                    case 5:
                                        TrandChange.IsChecked = true;
                                        TrandChangeBox.SelectedIndex = _tep[13];
                                        break;
                                }
                            }
                        }
                        catch (Exception )
                        {
                            // A fresh MACD has no SettingsParam, so this refills the default
                            // values.
                            Reset_OnClick(null, null);
                        }
            }
        }

        /// <summary>
        /// withSave false only rebuilds SettingsParam for presets; true also calls back and closes.
        /// A non-numeric field or an empty block name returns false before SettingsParam is
        /// written.
        /// </summary>
        protected override bool Save(bool withSave = true)
        {
            string val = "";
            int fastEmaInt, slowEmaInt, macdEmaInt, shift;
            bool res = int.TryParse(FastEMA.Text, out fastEmaInt);
            bool res1 = int.TryParse(SlowEMA.Text, out slowEmaInt);
            bool res2 = int.TryParse(MacdEMA.Text, out macdEmaInt);
            bool res5 = int.TryParse(Shift.Text, out shift);
            if (!res || !res1 || !res2 || !res5)
            {
                MessageBox.Show("Введите корректное значение", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Hand);
                return false;
            }

            TimeFrameType tf = ParserHelper.GetTradeTime(PeriodBox.SelectedIndex);

            // Set before the name check, so a rejected empty name still changes WorkMode and
            // TimeFrame.
            _callbackMacd.WorkMode = ParserHelper.GetWorkMode(WorkModeBox.SelectedIndex);
            _callbackMacd.TimeFrame = tf;

            if (!string.IsNullOrEmpty(BlockNameBox.Text))
                _callbackMacd.ScreenName = BlockNameBox.Text;
            else
            {
                MessageBox.Show("Имя индикатора не может быть пустым", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Hand);
                return false;
            }

            val += ParserHelper.GetTradeTimeInt(tf) + ";";
            val += fastEmaInt + ";";
            val += slowEmaInt + ";";
            val += macdEmaInt + ";";
            val += "0;";
            val += Price.SelectedIndex + ";";
            val += WorkModeBox.SelectedIndex + ";";
            // With no radio checked, slot 7 is left out and the string has fourteen parts, which
            // SetSettings cannot read back.
            if (IntersectionSignal.IsChecked == true)
                val += "0;";
            else if (SignalLine.IsChecked == true)
                val += "1;";
            else if (Direction.IsChecked == true)
                val += "2;";
            else if (Locating.IsChecked == true)
                val += "3;";
            else if (Intersection.IsChecked == true)
                val += "4;";
            else if (TrandChange.IsChecked == true)
                val += "5;";
            
            // All six box indices are written whatever signal type is chosen, keeping every slot
            // position fixed.
            val += IntersectionSignalBox.SelectedIndex + ";";
            val += SignalLineBox.SelectedIndex + ";";
            val += DirectionBox.SelectedIndex + ";";
            val += LocatingnBox.SelectedIndex + ";";
            val += IntersectionBox.SelectedIndex + ";";
            val += TrandChangeBox.SelectedIndex + ";";
            // No trailing ';', so the last part parses on reload.
            val += shift;
          
            // Assigned only after validation passes, so a failed save keeps the previous string.
            _callbackMacd.SettingsParam = val;

            if (withSave)
            {
                _callback?.Invoke(_callbackMacd);
                Cancel();
            }
            return true;
        }

        private void Cancel()
        {
            Close();
        }



        private void SaveButton_OnClick( object sender, RoutedEventArgs e )
        {
            Save();
        }

        private void CancelButton_OnClick( object sender, RoutedEventArgs e )
        {
            Cancel();
        }

        // Редакировать существуйщий
        private void SetIndicatorSettings( Block block )
        {
            if (block != null && block.Indicator != null)
            {
                SetSettings(block.Indicator as MACD);
            }
        }

        private void SaveSetting()
        {
            if (string.IsNullOrEmpty(NameBox.Text))
                MessageBox.Show("Введите имя настройки", "Ошибка");
            else if (Save(false))
            {
                // Runs only when Save(false) succeeded, so the preset always holds a validated
                // string.
                FileHelper.SaveIndicatorSettingITS(_callbackMacd, NameBox.Text);
                LoadSavedSettings();
            }
        }

        private void ButtonBase_OnClick( object sender, RoutedEventArgs e )
        {
            SaveSetting();
        }

        private void LoadSavedSettings()
        {
            List<MACD> savedSettings = null;
            savedSettings = FileHelper.LoadIndicatorSettingsITS(new MACD());
            SaveCollection.Clear();
            foreach (MACD saved in savedSettings)
            {
                SaveCollection.Add(saved);
            }
        }

        private void LoadButton_OnClick( object sender, RoutedEventArgs e )
        {
            // The pattern match skips both an empty selection and an item of another type.
            if (SaveItemsControls.SelectionBoxItem is MACD macd)
            {
                NameBox.Text = macd.UserName;
                // The preset replaces _temp, so a later Reset or failed parse no longer refers to
                // the original indicator.
                _temp = macd;
                SetSettings();
            }
        }

        private void MenuItem_OnClick( object sender, RoutedEventArgs e )
        {
            if (SaveItemsControls.SelectionBoxItem is MACD macd)
            {
                bool result = false;
                result = FileHelper.DeleteIndicatorSettingsITS(macd.UserName, new MACD());
                // The list entry is removed only when the file store reports a successful delete.
                if (result)
                    SaveCollection.Remove(macd);
            }
        }

        private void Reset_OnClick( object sender, RoutedEventArgs e )
        {
            _temp = new MACD();
            SetSettings();
        }
    }
}
