/*
 * Edits a PriceChannel in a CWindow dialog and manages named presets for it. SetSettings reads an
 * 18-value ';'-separated SettingsParam into the controls, and Save writes the same layout back
 * into a new PriceChannel, passes it to the callback and closes the window. Presets are listed
 * from FileHelper into SaveCollection. Saving, loading or deleting a preset goes through the same
 * SetSettings and Save paths. When is_cts is true the file calls are skipped and the list stays
 * empty. The radio buttons and signal selection handlers only switch which grids are visible.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Microsoft.ApplicationInsights;
using BConstructor.Helpers;
using BConstructor.UserControls.User;
using CRUD.Core;
using CTSModel.Enums;
using CTSModel.Models.Indicators;

namespace BConstructor.UserControls.Indicators.Price
{
    public partial class CPriceChannel : CWindow
    {
        private Action<PriceChannel> _callback = null;
        private PriceChannel _temp = null;
        private PriceChannel _callbackPriceChannel = null;
        private List<int> _tep;
        bool is_cts = false;

        /// <summary>
        /// Bound as the ItemsSource of the presets list; LoadSavedSettings refills it from
        /// FileHelper.
        /// </summary>
        private ObservableCollection<PriceChannel> SaveCollection = null;

        /// <summary>
        /// is_cts is assigned before LoadSavedSettings, which reads it to skip the file presets.
        /// </summary>
        public CPriceChannel(PriceChannel priceChannel, Action<PriceChannel> callbackAction, bool is_cts = false)
        {
            InitializeComponent();
            // Must exist before LoadSavedSettings, which clears and fills it.
            SaveCollection = new ObservableCollection<PriceChannel>();
            this.is_cts = is_cts;
            LoadSavedSettings();
            SaveItemsControls.ItemsSource = SaveCollection;
            _temp = priceChannel;
            _callback = callbackAction;
            SetSettings();
            // A separate instance, so Save and SaveSetting never change the indicator passed in.
            _callbackPriceChannel = new PriceChannel();
        }

        private void SetSettings(PriceChannel set = null)
        {
            if (_temp != null)
            {
                // A null SettingsParam leaves every control at its current value.
                if (_temp.SettingsParam == null)
                {

                }
                else
                {
                    try
                    {
                        // Set before parsing, so the block name stays even if the values fail and
                        // the catch resets them.
                        BlockNameBox.Text = _temp.ScreenName;

                        // Each item must be an integer. An empty item, such as one produced by a
                        // trailing ';', makes Convert.ToInt32 throw and sends control to the
                        // catch.
                        List<string> setings = _temp.SettingsParam.Split(new char[] { ';' }).ToList();
                        _tep = new List<int>();
                        foreach (string s in setings)
                        {
                            _tep.Add(Convert.ToInt32(s));
                        }

                        if (_tep != null)
                        {
                            // Item 0 picks the channel source: 0 is time, 1 is extremum and 2 is
                            // fractal; any other value checks none of the buttons.
                            if (_tep[0] == 0)
                                Time.IsChecked = true;
                            else if (_tep[0] == 1)
                                Extremum.IsChecked = true;
                            else if(_tep[0] == 2)
                                Fractal.IsChecked = true;

                            // Items 1 to 4 are used directly as combo box indices for the start
                            // and end hour and minute.
                            TimeStartHour.SelectedIndex = _tep[1];
                            TimeStartMinute.SelectedIndex = _tep[2];
                            TimeEndHour.SelectedIndex = _tep[3];
                            TimeEndMinute.SelectedIndex = _tep[4];

                            ExtremumBarsCount.Text = _tep[5].ToString();
                            // Timeframe items 6, 9 and 17 pass through
                            // ParserHelper.GetTradeTimeInt before being used as box indices.
                            ExtremumPeriodBox.SelectedIndex = ParserHelper.GetTradeTimeInt(_tep[6]);
                            ExtremumStartBar.Text = _tep[7].ToString();

                            FractalsBarsCount.Text = _tep[8].ToString();
                            FractalPeriodBox.SelectedIndex = ParserHelper.GetTradeTimeInt(_tep[9]);

                            FilterUpper.Text = _tep[10].ToString();
                            FilterLower.Text = _tep[11].ToString();
                            LimitMin.Text = _tep[12].ToString();
                            LimitMax.Text = _tep[13].ToString();

                            // Items 14 to 17 describe the signal. A list with fewer than 18 items
                            // throws on an index and also ends in the catch.
                            SignalsBreak.SelectedIndex = _tep[14];
                            SignalsBreakType.SelectedIndex = _tep[15];
                            SignalsBarNumber.Text = _tep[16].ToString();
                            SignalsPeriodBox.SelectedIndex = ParserHelper.GetTradeTimeInt(_tep[17]);
                        }
                    }
                    catch (Exception e)
                    {
                        // Any parse or index failure is handled by Reset_OnClick, which replaces
                        // _temp with a new PriceChannel and calls this method again.
                        Reset_OnClick(null, null);
                    }

                }
            }
        }

        protected override bool Save(bool withSave = true)
        {
            string settings = "";

            int channelSource;
            int startHour;
            int startMinute;
            int endHour;
            int endMinute;
            int barsCount;
            int times;
            int startBars;
            int barsFractalCount;
            int timesFractal;
            int filterUpper;
            int filterLower;
            int minLimit;
            int maxLimit;
            int signalBar;

            // With no source button checked, the time source 0 is written.
            if (Time.IsChecked == true)
                channelSource = 0;
            else if (Extremum.IsChecked == true)
                channelSource = 1;
            else if (Fractal.IsChecked == true)
                channelSource = 2;
            else
                channelSource = 0;

            startHour = TimeStartHour.SelectedIndex;
            startMinute = TimeStartMinute.SelectedIndex;

            endHour = TimeEndHour.SelectedIndex;
            endMinute = TimeEndMinute.SelectedIndex;

            // Text that fails to parse is saved as 0 rather than rejected.
            Int32.TryParse(ExtremumBarsCount.Text, out barsCount);
            Int32.TryParse(ExtremumStartBar.Text, out startBars);
            Int32.TryParse(FractalsBarsCount.Text, out barsFractalCount);
            Int32.TryParse(FilterUpper.Text, out filterUpper);
            Int32.TryParse(FilterLower.Text, out filterLower);
            Int32.TryParse(LimitMin.Text, out minLimit);
            Int32.TryParse(LimitMax.Text, out maxLimit);
            Int32.TryParse(SignalsBarNumber.Text, out signalBar);

            // Each period box index goes through GetTradeTime and then GetTradeTimeInt, so the
            // string holds the codes that SetSettings reads at items 6, 9 and 17.
            TimeFrameType period = ParserHelper.GetTradeTime(ExtremumPeriodBox.SelectedIndex);
            times = ParserHelper.GetTradeTimeInt(period);

            TimeFrameType fractalPeriod = ParserHelper.GetTradeTime(FractalPeriodBox.SelectedIndex);
            timesFractal = ParserHelper.GetTradeTimeInt(fractalPeriod);

            // Each of the first sixteen values ends with ';', so the two appended later become
            // items 16 and 17. For example, break index 0, break type 1, signal bar 3 and signal
            // timeframe code 5 end the string with "...;0;1;3;5".
            settings =
                $"{channelSource};"
                + $"{startHour};"
                + $"{startMinute};"
                + $"{endHour};"
                + $"{endMinute};"
                + $"{barsCount};"
                + $"{times};"
                + $"{startBars};"
                + $"{barsFractalCount};"
                + $"{timesFractal};"
                +  $"{filterUpper};"
                + $"{filterLower};"
                + $"{minLimit};"
                + $"{maxLimit};"
                + $"{SignalsBreak.SelectedIndex};"
                +  $"{SignalsBreakType.SelectedIndex};"

                ;

            // An empty block name returns before SettingsParam is assigned, so _callbackPriceChannel keeps
            // whatever it held before.
            if (!string.IsNullOrEmpty(BlockNameBox.Text))
                _callbackPriceChannel.ScreenName = BlockNameBox.Text;
            else
            {
                string indicatorName = (string) FindResource("indicator_name_cant_empty");
                string messageError = (string) FindResource("error");
                MessageBox.Show(indicatorName, messageError, MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            TimeFrameType periods = ParserHelper.GetTradeTime(SignalsPeriodBox.SelectedIndex);
            int timess = ParserHelper.GetTradeTimeInt(periods);

            // Completes the 18-item layout that SetSettings expects.
            settings += $"{signalBar};" + $"{timess}";

            _callbackPriceChannel.SettingsParam = settings;
            // With withSave false, only _callbackPriceChannel is filled: no callback runs and the window
            // stays open.
            if (withSave)
            {
                _callback?.Invoke(_callbackPriceChannel);
                // The window is closed here, so SaveButton_OnClick does not close it itself.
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

        private void SaveSetting()
        {
            // The preset name comes from NameBox, not from the block name that Save checks.
            if (string.IsNullOrEmpty(NameBox.Text))
            {
                MessageBox.Show("Введите имя настройки", "Ошибка");
                return;
            }

            // Save(false) checks the block name and fills _callbackPriceChannel without calling
            // back or closing the window.
            if (!Save(false))
                return;
            if (!is_cts)
                FileHelper.SaveIndicatorSettingITS(_callbackPriceChannel, NameBox.Text);
            // Reloaded so the new preset appears in the list; in cts mode this only empties the
            // list.
            LoadSavedSettings();
        }

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            SaveSetting();
        }

        private void LoadSavedSettings()
        {
            List<PriceChannel> savedSettings = null;
            if (!is_cts)
                savedSettings = FileHelper.LoadIndicatorSettingsITS(new PriceChannel());
            // Cleared before the null check, so no stale entries remain when nothing is loaded.
            SaveCollection.Clear();

            if (savedSettings == null)
                return;

            foreach (PriceChannel c in savedSettings)
            {
                SaveCollection.Add(c);
            }
        }

        private void LoadButton_OnClick(object sender, RoutedEventArgs e)
        {
            // SelectionBoxItem is the item the combo box currently shows; nothing happens if it is
            // not a PriceChannel.
            PriceChannel set = SaveItemsControls.SelectionBoxItem as PriceChannel;
            if (set != null)
            {
                NameBox.Text = set.UserName;
                // Replacing _temp lets SetSettings apply the preset, including its ScreenName as
                // the block name.
                _temp = set;
                SetSettings();
            }
        }

        private void MenuItem_OnClick(object sender, RoutedEventArgs e)
        {
            PriceChannel selected = SaveItemsControls.SelectionBoxItem as PriceChannel;
            if (selected != null)
            {
                bool res = false;
                // The entry leaves the list only when the file deletion reports success; in cts
                // mode res stays false and nothing is removed.
                if (!is_cts)
                    res = FileHelper.DeleteIndicatorSettingsITS(selected.UserName, new PriceChannel());

                if (res)
                    SaveCollection.Remove(selected);
            }
        }

        private void Reset_OnClick(object sender, RoutedEventArgs e)
        {
            // The controls follow whatever SettingsParam a new PriceChannel carries; if it is
            // null, they keep their values.
            _temp = new PriceChannel();
            SetSettings();
        }

        private void CurrentBarBox_OnSelected(object sender, RoutedEventArgs e)
        {
            // Hidden keeps the grid's layout space, and Save still writes the grid's values.
            SignalGrid.Visibility = Visibility.Hidden;
        }

        private void BarCloseBox_OnSelected(object sender, RoutedEventArgs e)
        {
            SignalGrid.Visibility = Visibility.Visible;
        }

        private void Time_OnChecked(object sender, RoutedEventArgs e)
        {
            // Only visibility changes; Save writes the values of all three grids whichever source
            // is chosen.
            TimeGrid.Visibility = Visibility.Visible;
            ExtremumGrid.Visibility = Visibility.Hidden;
            FractalGrid.Visibility = Visibility.Hidden;
        }

        private void Extremum_OnChecked(object sender, RoutedEventArgs e)
        {
            TimeGrid.Visibility = Visibility.Hidden;
            ExtremumGrid.Visibility = Visibility.Visible;
            FractalGrid.Visibility = Visibility.Hidden;
        }

        private void Fractal_OnChecked(object sender, RoutedEventArgs e)
        {
            TimeGrid.Visibility = Visibility.Hidden;
            ExtremumGrid.Visibility = Visibility.Hidden;
            FractalGrid.Visibility = Visibility.Visible;
        }
    }
}
