/*
 * Edits a profit indicator in a dialog. The controls are filled from the incoming Profit, using
 * either defaults or numbers split from its SettingsParam on ';'. Save writes seven numbers and
 * the block name into _callbackProfit, then passes it to the callback and closes the window. Named
 * presets go through Save(false) and FileHelper, and loading a preset, Reset and a block's
 * indicator route back into SetSettings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using BConstructor.UserControls.User;
using CTSModel.Models.Blocks;
using CTSModel.Models.Indicators;
using CTSModel.Enums;
using CRUD.Core;
using BConstructor.Helpers;
using System.Collections.ObjectModel;

namespace BConstructor.UserControls.Indicators.Price
{
    using Block = CTSModel.Models.Blocks.Block;
    /// <summary>
    /// Логика взаимодействия для CProfit.xaml
    /// </summary>
    public partial class CProfit : CWindow
    {
        List<int> _tep;
        private Action<Profit> _callback = null;
        private Profit _temp = null;
        private Profit _callbackProfit = null;

        private bool is_cts = false;

        private ObservableCollection<Profit> SaveCollection = null;

        public CProfit(Profit profit, Action<Profit> callbackAction, bool is_cts = false)
        {
            InitializeComponent();
            SaveCollection = new ObservableCollection<Profit>();
            // Presets are loaded into the collection before it is bound, and the binding still
            // shows them because the same instance is bound.
            LoadSavedSettings();
            SaveItemsControls.ItemsSource = SaveCollection;
            this.is_cts = is_cts;
            _temp = profit;
            _callback = callbackAction;
            SetSettings();
            // _callbackProfit is created last, and every Save, for a preset or the final one,
            // writes into this one instance.
            _callbackProfit = new Profit();
        }

        /// <summary>
        /// A null SettingsParam sets only the four numeric text boxes to defaults, and the radio
        /// buttons, combo boxes and block name stay as they are.
        /// </summary>
        private void SetSettings(Profit set = null)
        {
            if (set != null)
                _temp = set;
            if (_temp != null)
            {
                if (_temp.SettingsParam == null)
                {
                    FixedBox.Text = "100";
                    RCountBox.Text = "10";
                    ProfitPrecentBox.Text = "1";
                    CurrencyBox.Text = "100";
                }
                else
                {
                    try
                    {
                        // Split keeps empty pieces, so a doubled or trailing ';' makes
                        // Convert.ToInt32 throw and sends control to the fallback.
                        var values = _temp.SettingsParam.Split(';').ToList();
                        _tep = new List<int>();
                        foreach(var item in values)
                        {
                            _tep.Add(Convert.ToInt32(item));
                        }
                        // The block name is shown only after every piece has parsed.
                        BlockNameBox.Text = _temp.ScreenName;

                        if (_tep != null)
                        {
                            // Mode values other than 0, 1 or 2 leave the radio buttons unchanged.
                            if (_tep[0] == 0) InPoint.IsChecked = true;
                            else if (_tep[0] == 1) InPrecent.IsChecked = true;
                            else if (_tep[0] == 2) InCurrency.IsChecked = true;

                            InPointType.SelectedIndex = _tep[1];

                            FixedBox.Text = _tep[2].ToString();

                            RCountBox.Text = _tep[3].ToString();

                            ProfitPrecentBox.Text = _tep[4].ToString();

                            CurrencyBox.Text = _tep[5].ToString();

                            // Fields past index 6 are ignored, and fewer than seven throw and fall
                            // back.
                            SignalType.SelectedIndex = _tep[6];

                        }

                    }
                    catch (Exception)
                    {
                        // Reset_OnClick replaces the source with a fresh Profit and runs
                        // SetSettings again.
                        Reset_OnClick(null, null);
                        return;
                    }

                }
            }
        }

        /// <summary>
        /// The seven fields are: mode, point type, fixed, R count, percent, currency, signal type.
        /// </summary>
        protected override bool Save(bool withSave = true)
        {
            // With InPoint checked, the first point type and signal type, and the defaults 100,
            // 10, 1 and 100, the result is 0;0;100;10;1;100;0. It has no trailing ';', so Split on
            // load yields exactly seven pieces.
            string def = "";

            int fixedValue, percent, rCount, currency;
            bool tt1 = int.TryParse(FixedBox.Text, out fixedValue);
            // Unparsable text stops the save, and percent accepts whole numbers only.
            bool tt2 = int.TryParse(RCountBox.Text, out rCount);

            bool tt3 = int.TryParse(ProfitPrecentBox.Text, out percent);

            bool tt4 = int.TryParse(CurrencyBox.Text, out currency);
            if (!tt1 || !tt2 || !tt3 || !tt4)
            {
                MessageBox.Show("Введите корректное значение", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }


            int pointType = InPointType.SelectedIndex;


            int mode = 0;
            // If no radio button is checked, mode also stays 0.
            if (InPoint.IsChecked == true) mode = 0;
            else if (InPrecent.IsChecked == true) mode = 1;
            else if (InCurrency.IsChecked == true) mode = 2;

            int signalType = SignalType.SelectedIndex;

            // An empty block name aborts before SettingsParam is written, and no preset is saved.
            if (!String.IsNullOrEmpty(BlockNameBox.Text)) _callbackProfit.ScreenName = BlockNameBox.Text;
            else
            {
                MessageBox.Show("Имя индикатора не может быть пустым", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }



            def += mode + ";";

            def += pointType + ";";

            def += fixedValue + ";";

            def += rCount + ";";

            def += percent + ";";

            def += currency + ";";

            def += signalType;

            _callbackProfit.SettingsParam = def;
            if (withSave)
            {
                // The filled object goes to the callback, if one was given, and the window then
                // closes.
                _callback?.Invoke(_callbackProfit);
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
        /// An indicator that is not a Profit casts to null, so SetSettings re-applies the current
        /// source.
        /// </summary>
        void SetIndicatorSettings(Block block)
        {
            if (block != null && block.Indicator != null)
            {
                SetSettings(block.Indicator as Profit);
            }
        }
        private void SaveSetting()
        {
            // A preset needs NameBox filled and, through Save(false), a non-empty block name and
            // parsable numbers. Otherwise nothing is written to disk.
            if (String.IsNullOrEmpty(NameBox.Text))
            {
                MessageBox.Show("Введите имя настройки", "Ошибка");
            }
            else if (Save(false))
            {
                FileHelper.SaveIndicatorSettingITS<Profit>(_callbackProfit, NameBox.Text);
                LoadSavedSettings();
            }
        }

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            SaveSetting();
        }

        private void LoadSavedSettings()
        {
            List<Profit> t = null;

            t = FileHelper.LoadIndicatorSettingsITS<Profit>(new Profit());

            // The bound collection is cleared and refilled in place, so the binding set in the
            // constructor stays valid.
            SaveCollection.Clear();
            foreach (var item in t)
            {
                SaveCollection.Add(item);
            }
        }

        private void LoadButton_OnClick(object sender, RoutedEventArgs e)
        {
            // Only a Profit shown in the selection box is loaded. Its name goes to NameBox, and
            // SetSettings reads it as the new source.
            var item = SaveItemsControls.SelectionBoxItem as Profit;
            if (item != null)
            {
                NameBox.Text = item.UserName;
                _temp = item;
                SetSettings();
            }

        }

        private void MenuItem_OnClick(object sender, RoutedEventArgs e)
        {
            var item = SaveItemsControls.SelectionBoxItem as Profit;
            if (item != null)
            {
                var t = false;

                // The item leaves the list only after a successful delete by UserName.
                t = FileHelper.DeleteIndicatorSettingsITS<Profit>(item.UserName, new Profit());
                if (t)
                    SaveCollection.Remove(item);
            }
        }

        private void Reset_OnClick(object sender, RoutedEventArgs e)
        {
            // Reset discards the current source and runs SetSettings again on a fresh Profit.
            _temp = new Profit();
            SetSettings();
        }
    }
}
