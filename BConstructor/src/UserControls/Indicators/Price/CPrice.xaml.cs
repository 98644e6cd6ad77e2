/*
 * Edits a price-level indicator in a dialog. The constructor binds the saved-preset list, loads
 * presets from disk and fills the controls from the incoming PriceLevel, using either defaults or
 * values parsed from its SettingsParam. Save turns the controls back into a 16-number string on
 * _callbackPriceLevel, then passes that object to the callback and closes the window. Presets
 * reuse Save with withSave false, are stored by name through FileHelper, and the list is then
 * reloaded. Loading a preset, Reset and a block's indicator all feed SetSettings.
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
using System.Text.RegularExpressions;
using CTSModel.Enums;
using CRUD.Core;
using BConstructor.Helpers;
using System.Collections.ObjectModel;

namespace BConstructor.UserControls.Indicators.Price
{
    using Block = CTSModel.Models.Blocks.Block;
    /// <summary>
    /// Логика взаимодействия для CPrice.xaml
    /// </summary>
    public partial class CPrice : CWindow
    {
        /// <summary>
        /// Numbers parsed from the last SettingsParam read, indexed by their field position in the
        /// string that Save builds.
        /// </summary>
        List<int> _tep;

        private Action<PriceLevel> _callback = null;
        /// <summary>
        /// Source of the values shown. The constructor argument, a loaded preset, a reset or a
        /// block's indicator replaces it before SetSettings reads it.
        /// </summary>
        private PriceLevel _temp = null;
        private PriceLevel _callbackPriceLevel = null;

        /// <summary>
        /// Presets bound to SaveItemsControls. LoadSavedSettings refills it from disk, and a
        /// successful delete removes one item in place.
        /// </summary>
        private ObservableCollection<PriceLevel> SaveCollection = null;

        public CPrice(PriceLevel priceLevel, Action<PriceLevel> callbackAction)
        {
            _temp = priceLevel;
            SaveCollection = new ObservableCollection<PriceLevel>();
            _callback = callbackAction;
            InitializeComponent();
            // The collection instance is bound once. Later reloads clear and refill it rather than
            // replace it, so this binding stays valid.
            SaveItemsControls.ItemsSource = SaveCollection;
            LoadSavedSettings();
            SetSettings();
            // _callbackPriceLevel is created after SetSettings, so every Save writes into this one
            // instance, including preset saves.
            _callbackPriceLevel = new PriceLevel();
        }

        /// <summary>
        /// A non-null argument replaces the stored source first, and a null source leaves the
        /// controls as they are. A null SettingsParam sets only the numeric text boxes to defaults
        /// and leaves the combo boxes, Shift and the check boxes untouched.
        /// </summary>
        private void SetSettings(PriceLevel set = null)
        {
            if (set != null)
                _temp = set;
            if (_temp != null)
            {
                if (_temp.SettingsParam == null)
                {
                    ArmTopLevel.Text = "10";
                    ArmLowLevel.Text = "10";
                    ExtCandle.Text = "5";
                    ExtTopLevel.Text = "10";
                    ExtLowLevel.Text = "10";
                    levelmax.Text = "5000";
                    levelmin.Text = "0";
                }
                else
                {
                    try
                    {
                        // Regex.Split on runs of characters other than digits and '-' turns the
                        // stored string into integers and keeps a negative value negative. A
                        // trailing separator yields an empty last piece that Convert.ToInt32
                        // rejects, which lands in the catch below.
                        _tep = Regex.Split(_temp.SettingsParam, @"[^\d-]+").Select<string, int>(t => Convert.ToInt32(t)).ToList();
                        if (_tep != null)
                        {
                            // Work mode and time frame come from the object's properties, not from
                            // the string, so field 0 is parsed but not read here.
                            WorkModeBox1.SelectedIndex = (int)_temp.WorkMode;
                            PeriodBox.SelectedIndex = (int) _temp.TimeFrame;

                            Shift.Text = _tep[1].ToString();

                            PriceModeBox.SelectedIndex = _tep[2];
                            IntersectionBox.SelectedIndex = _tep[9];
                            // Field 13 holds the graph period as Save stored it, and
                            // ParserHelper.GetTradeTimeInt turns it into the list position.
                            GraphPeriodBox.SelectedIndex = ParserHelper.GetTradeTimeInt(_tep[13]);


                            ArmTopLevel.Text = _tep[3].ToString();
                            ArmLowLevel.Text = _tep[4].ToString();

                            ExtCandle.Text = _tep[5].ToString();

                            ExtTopLevel.Text = _tep[6].ToString();
                            ExtLowLevel.Text = _tep[7].ToString();
                            levelmax.Text = _tep[11].ToString();
                            levelmin.Text = _tep[12].ToString();


                            // Values other than 0 or 1 leave the check box as it was, and the same
                            // holds for field 15 below.
                            if (_tep[14] == 0)
                                CancelSignalBox.IsChecked = false;
                            else if (_tep[14] == 1)
                                CancelSignalBox.IsChecked = true;

                            if (_tep[15] == 0)
                                TransferBox.IsChecked = false;
                            else if (_tep[15] == 1)
                                TransferBox.IsChecked = true;

                            // Only field 8 picks between the two options: 0 checks Locating, and
                            // any other value checks Intersection.
                            if (_tep[8] == 0)
                                Locating.IsChecked = true;
                            else Intersection.IsChecked = true;
                        }

                    }
                    catch (Exception)
                    {
                        // Any failure, such as a string with fewer than 16 numbers or a
                        // non-numeric piece, falls back to a fresh PriceLevel, the same path Reset
                        // takes. Controls set before the failure keep their values unless that
                        // path overwrites them.
                        _temp = new PriceLevel();
                        SetSettings();
                        return;
                    }

                }

            }
        }

        /// <summary>
        /// Builds the 16-field string read by SetSettings, in this order: time frame, shift, price
        /// mode, arm top, arm low, candles, extremum top, extremum low, intersection flag,
        /// intersection index, locating flag, level max, level min, graph period, cancel flag,
        /// transfer flag. The field positions must match the _tep indexes used there. With withSave
        /// false, only _callbackPriceLevel is filled and the window stays open.
        /// </summary>
        protected override bool Save(bool withSave = true)
        {
            // With Locating checked, Shift 0, the first entry in every list, both flags cleared
            // and the default numbers, the result is X;0;0;10;10;5;10;10;0;0;1;5000;0;Y;0;0, where
            // X and Y are the numbers ParserHelper gives for the two periods. Read back, field 8
            // being 0 checks Locating again.
            string def = "";

            int armTop, armLow, extTop, extLow, extCandles, levelMax, levelMin, shift;
            // A failed TryParse leaves the out value at 0, so a non-numeric shift, which has no
            // default, is stored as 0.
            bool tt1 = int.TryParse(ArmTopLevel.Text, out armTop);
            bool tt2 = int.TryParse(ArmLowLevel.Text, out armLow);

            bool tt3 = int.TryParse(ExtTopLevel.Text, out extTop);
            bool tt4 = int.TryParse(ExtLowLevel.Text, out extLow);

            bool tt5 = int.TryParse(ExtCandle.Text, out extCandles);

            bool tt6 = int.TryParse(levelmax.Text, out levelMax);
            bool tt7 = int.TryParse(levelmin.Text, out levelMin);
            bool tt8 = int.TryParse(Shift.Text, out shift);
            if (!tt1 || !tt2 || !tt3 || !tt4 || !tt5 || !tt6 || !tt7)
            {
                MessageBox.Show("Введите корректное значение", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            var trPeriod = ParserHelper.GetTradeTime(PeriodBox.SelectedIndex);
            // The graph period goes from list index to trade time to integer, and SetSettings
            // passes field 13 back through GetTradeTimeInt.
            var grPeriod = ParserHelper.GetTradeTimeInt(ParserHelper.GetTradeTime(GraphPeriodBox.SelectedIndex));

            _callbackPriceLevel.WorkMode = ParserHelper.GetWorkMode(WorkModeBox1.SelectedIndex);

            _callbackPriceLevel.TimeFrame = trPeriod;
            // The time frame is stored twice: as the TimeFrame property and, converted to an
            // integer, as field 0.
            def = ParserHelper.GetTradeTimeInt(trPeriod) + ";";

            def += shift + ";";

            def += PriceModeBox.SelectedIndex + ";";

            def += armTop + ";";
            def += armLow + ";";

            def += extCandles + ";";

            def += extTop + ";";
            def += extLow + ";";

            if (Intersection.IsChecked == true) def += "1;";
            else def += "0;";

            def += IntersectionBox.SelectedIndex + ";";
            if (Locating.IsChecked == true) def += "1;";
            else def += "0;";

            def += levelMax + ";";
            def += levelMin + ";";

            def += grPeriod + ";";

            if (CancelSignalBox.IsChecked == true) def += "1;";
            else if (CancelSignalBox.IsChecked == false) def += "0;";
            if (TransferBox.IsChecked == true) def += "1";
            else if (TransferBox.IsChecked == false) def += "0";


            _callbackPriceLevel.SettingsParam = def;
            // With withSave true, the filled object goes to the callback, if one was given, and
            // the window closes.
            if (withSave)
            {
                _callback?.Invoke(_callbackPriceLevel);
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

        private void LoadButton_OnClick(object sender, RoutedEventArgs e)
        {
            // SelectionBoxItem is the preset shown in the combo box's selection area, and anything
            // that is not a PriceLevel does nothing.
            var item = SaveItemsControls.SelectionBoxItem as PriceLevel;
            if (item != null)
            {
                // The preset's name is copied to NameBox, and the preset itself becomes the source
                // that SetSettings reads.
                NameBox.Text = item.UserName;
                _temp = item;
                SetSettings();
            }

        }
        private void LoadSavedSettings()
        {
            List<PriceLevel> t = null;

            t = FileHelper.LoadIndicatorSettingsITS<PriceLevel>(new PriceLevel());

            // The list is emptied first, so a null result from FileHelper leaves it empty.
            SaveCollection.Clear();
            if (t != null)
            {
                foreach (var item in t)
                {
                    SaveCollection.Add(item);
                }
            }
        }

        private void SaveSetting()
        {
            // A name is required first. Save(false) then validates and fills _callbackPriceLevel
            // without invoking the callback or closing, and only on success is the preset written
            // under that name and the list reloaded.
            if (String.IsNullOrEmpty(NameBox.Text))
            {
                MessageBox.Show("Введите имя настройки", "Ошибка");
            }
            else if (Save(false))
            {
                FileHelper.SaveIndicatorSettingITS<PriceLevel>(_callbackPriceLevel, NameBox.Text);
                LoadSavedSettings();
            }
        }

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            SaveSetting();
        }

        private void MenuItem_OnClick(object sender, RoutedEventArgs e)
        {
            var item = SaveItemsControls.SelectionBoxItem as PriceLevel;
            if (item != null)
            {
                var t = false;

                // The preset is deleted by its UserName and leaves the bound list only when
                // FileHelper reports success, so a failed delete keeps it listed.
                t = FileHelper.DeleteIndicatorSettingsITS<PriceLevel>(item.UserName, new PriceLevel());
                if (t)
                    SaveCollection.Remove(item);
            }
        }

        private void Reset_OnClick(object sender, RoutedEventArgs e)
        {
            _temp = new PriceLevel();
            SetSettings();

        }
        void SetIndicatorSettings(Block block)
        {
            if (block != null && block.Indicator != null)
            {
                // An indicator that is not a PriceLevel casts to null, and SetSettings then
                // re-applies the current source.
                SetSettings(block.Indicator as PriceLevel);
            }
        }

        private void ArmItem_OnSelected(object sender, RoutedEventArgs e)
        {
            // Selecting the arm item resizes the window to 360, and the extremum item resizes it
            // to 600.
            Windo.Height = 360;
        }

        private void ExtrItem_OnSelected(object sender, RoutedEventArgs e)
        {
            Windo.Height = 600;
        }

        private void IntersectionBox_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index 2 hides the cancel-signal check box, and the ?. covers the handler running
            // during XAML loading before that control exists. A hidden box still writes its flag
            // in Save.
            if(IntersectionBox.SelectedIndex == 2)
            {
                CancelSignalBox?.SetValue(VisibilityProperty, Visibility.Collapsed);
            } else CancelSignalBox?.SetValue(VisibilityProperty, Visibility.Visible);
        }
    }
}
