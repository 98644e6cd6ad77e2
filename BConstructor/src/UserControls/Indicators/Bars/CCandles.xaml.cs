/*
 * Dialog that edits a candle-pattern block: a row of clickable candles, each holding a BarType as
 * an int, plus boxes for name, timeframe and work mode. SetSettings fills the controls from _temp,
 * which is the Candles passed in, a loaded preset or a blank one on reset. Save reads the controls
 * back into _callbackCandles and, when asked, hands it to the callback and closes. Presets go
 * through FileHelper into the folder of the Candles type and are listed in SaveCollection, which
 * the constructor creates before the first load.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using BConstructor.Helpers;
using BConstructor.UserControls.User;
using CRUD.Core;
using CTSModel.Enums;
using CTSModel.Models.Indicators;

namespace BConstructor.UserControls.Indicators.Bars
{
    /// <summary>
    ///     Логика взаимодействия для CCandles.xaml
    /// </summary>
    public partial class CCandles : CWindow
    {
        private Action<Candles> _callback = null;
        /// <summary>
        /// The source that SetSettings shows; null leaves the controls untouched.
        /// </summary>
        private Candles _temp = null;
        /// <summary>
        /// Created once and refilled by every Save, so a preset save sets its UserName, and that
        /// name stays on the object the callback later receives.
        /// </summary>
        private Candles _callbackCandles = null;
        private bool is_cts = false;

        /// <summary>
        ///     Конструктор окна индикатора Свечи
        /// </summary>
        public CCandles(Candles candles, Action<Candles> callbackAction, bool is_cts = false)
        {
            InitializeComponent();
            if (!is_cts)
                CTSPanel.Visibility = Visibility.Collapsed;
            // Must exist before LoadSavedSettings, which clears and refills it.
            SaveCollection = new ObservableCollection<Candles>();
            LoadSavedSettings();
            SaveItemsControls.ItemsSource = SaveCollection;
            this.is_cts = is_cts;
            // _temp must be set before SetSettings; a null candles argument leaves the panel
            // empty.
            _temp = candles;
            _callback = callbackAction;
            SetSettings();
            _callbackCandles = new Candles();
        }

        /// <summary>
        ///     Метод установки пользовательских параметров окна
        /// </summary>
        private void SetSettings()
        {
            if (_temp != null)
            {
                // Clearing first makes a loaded preset or a reset replace the pattern instead of
                // adding to it.
                CandlesPanel.Children.Clear();
                // Only the panel changes in this branch; the name, timeframe and work mode boxes
                // keep what they show.
                if (_temp.SettingsParam == null)
                {
                    // A new block starts with three bull candles.
                    AddCandle(BarType.Bull);
                    AddCandle(BarType.Bull);
                    AddCandle(BarType.Bull);
                }
                else
                {
                    // Timeframe and work mode come from the Candles properties, the pattern from
                    // CandlesCollection.
                    BlockNameBox.Text = _temp.ScreenName;
                    // The enum value is used directly as the index, so the boxes' items follow the
                    // enums' order.
                    PeriodBox.SelectedIndex = (int)_temp.TimeFrame;
                    WorkModeBox.SelectedIndex = (int)_temp.WorkMode;
                    // A null collection leaves the panel empty after the clear above.
                    if (_temp.CandlesCollection != null)
                    {
                        foreach (var bar in _temp.CandlesCollection)
                        {
                            AddCandle(bar);
                        }
                    }
                }
            }
        }

        /// <summary>
        ///     Добавляет свечу в шаблон; щелчок по ней меняет её вид по кругу
        /// </summary>
        private void AddCandle(BarType bar)
        {
            var candle = new CCandle
            {
                Value = (int)bar,
                Width = 20,
                Height = 40,
                Margin = new Thickness(2),
                Cursor = Cursors.Hand
            };
            SetCandleView(candle);
            candle.MouseLeftButtonUp += (s, e) =>
            {
                // Cycles 0, 1, 2 and back: a value of 2 gives (2 + 1) % 3 = 0.
                candle.Value = (candle.Value + 1) % 3;
                SetCandleView(candle);
            };
            CandlesPanel.Children.Add(candle);
        }

        /// <summary>
        ///     Цвет и подсказка свечи по её виду
        /// </summary>
        private static void SetCandleView(CCandle candle)
        {
            // Any value other than Bull or Bear shows as flat.
            switch ((BarType)candle.Value)
            {
                case BarType.Bull:
                    candle.Background = Brushes.Green;
                    candle.ToolTip = "Бычья";
                    break;
                case BarType.Bear:
                    candle.Background = Brushes.Red;
                    candle.ToolTip = "Медвежья";
                    break;
                default:
                    candle.Background = Brushes.Gray;
                    candle.ToolTip = "Флэт";
                    break;
            }
        }

        /// <summary>
        ///     Метод сохранения пользовательских параметров окна
        /// </summary>
        /// <param name="withSave">Определяет передавать ли параметры и закрывать ли окно</param>
        protected override bool Save(bool withSave = true)
        {
            TimeFrameType curtime = ParserHelper.GetTradeTime(PeriodBox.SelectedIndex);
            _callbackCandles.WorkMode = ParserHelper.GetWorkMode(WorkModeBox.SelectedIndex);
            _callbackCandles.TimeFrame = curtime;

            if (!string.IsNullOrEmpty(BlockNameBox.Text))
                _callbackCandles.ScreenName = BlockNameBox.Text;
            else
            {
                // Timeframe and work mode are already written to _callbackCandles; returning false
                // keeps the window open and skips the callback.
                MessageBox.Show("Имя индикатора не может быть пустым", "Ошибка", MessageBoxButton.OK,
                    MessageBoxImage.Hand);
                return false;
            }

            // Candles are read in the order they sit in the panel; with three candles the
            // SettingsParam below ends in ";3".
            _callbackCandles.CandlesCollection = new ObservableCollection<BarType>(
                CandlesPanel.Children.OfType<CCandle>().Select(c => (BarType)c.Value));
            // "timeframe;work mode;candle count"; the pattern itself is CandlesCollection.
            _callbackCandles.SettingsParam = ParserHelper.GetTradeTimeInt(curtime) + ";" +
                                             WorkModeBox.SelectedIndex + ";" +
                                             _callbackCandles.CandlesCollection.Count;

            // SaveSetting calls with false, so a preset save only fills _callbackCandles.
            if (withSave)
            {
                _callback?.Invoke(_callbackCandles);
                Close();
            }
            return true;
        }

        private void SaveButton_OnClick(object sender, RoutedEventArgs e)
        {
            Save(true);
        }

        private void CancelButton_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void AddCandle_OnClick(object sender, RoutedEventArgs e)
        {
            AddCandle(BarType.Flat);
        }

        private void RemoveCandle_OnClick(object sender, RoutedEventArgs e)
        {
            // Removes the last candle; an empty panel is ignored.
            if (CandlesPanel.Children.Count > 0)
                CandlesPanel.Children.RemoveAt(CandlesPanel.Children.Count - 1);
        }

        /// <summary>
        ///     Метод сохранения настроек, полученных от параметров окна
        /// </summary>
        private void SaveSetting()
        {
            // The preset name comes from NameBox, apart from the block name in BlockNameBox.
            if (string.IsNullOrEmpty(NameBox.Text))
            {
                MessageBox.Show("Введите имя настройки", "Ошибка");
                return;
            }
            // Save(false) checks the block name and fills _callbackCandles without closing.
            if (!Save(false))
                return;
            // Stored in the preset folder of the Candles type; an existing preset of this name is
            // overwritten.
            FileHelper.SaveIndicatorSettingITS(_callbackCandles, NameBox.Text);
            // Reloaded so the list shows the new preset.
            LoadSavedSettings();
        }

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            SaveSetting();
        }

        private ObservableCollection<Candles> SaveCollection = null;

        private void LoadSavedSettings()
        {
            // The empty Candles only picks the type, whose name chooses the folder.
            List<Candles> lst = FileHelper.LoadIndicatorSettingsITS(new Candles());

            SaveCollection.Clear();
            foreach (Candles item in lst)
            {
                SaveCollection.Add(item);
            }
        }

        private void LoadButton_OnClick(object sender, RoutedEventArgs e)
        {
            // SelectionBoxItem is the preset the combo box shows.
            var itemselected = SaveItemsControls.SelectionBoxItem as Candles;
            if (itemselected != null)
            {
                // The preset name goes into NameBox, so saving again overwrites that preset.
                NameBox.Text = itemselected.UserName;
                // A preset saved here has SettingsParam set by Save, so SetSettings takes its
                // restoring branch.
                _temp = itemselected;
                SetSettings();
            }
        }

        /// <summary>
        /// Обработчик события удаление сохраненных настроек
        /// </summary>
        private void MenuItem_OnClick(object sender, RoutedEventArgs e)
        {
            var itemselected = SaveItemsControls.SelectionBoxItem as Candles;
            if (itemselected != null)
            {
                // The entry leaves the list only when a file was deleted.
                if (FileHelper.DeleteIndicatorSettingsITS(itemselected.UserName, new Candles()))
                    SaveCollection.Remove(itemselected);
            }
        }

        /// <summary>
        ///     Метод обработки сброса настроек
        /// </summary>
        private void Reset_OnClick(object sender, RoutedEventArgs e)
        {
            // A blank Candles replaces the source and SetSettings redraws from it.
            _temp = new Candles();
            SetSettings();
        }
    }
}
