/*
 * Shows a dialog window that edits one Trend indicator, whose settings are a semicolon-separated
 * integer string in SettingsParam plus WorkMode, TimeFrame and ScreenName. SetSettings fills the
 * form from _temp. Save validates the form and writes onto _callbackTrend, a single object made in
 * the constructor, never onto the trend passed in. Save then either gives that object to the
 * callback and closes, or, when called with false, leaves it for preset saving. Named presets come
 * from FileHelper into SaveCollection, the items control's source. Loading copies the selected
 * preset into _temp and refreshes the form, and deleting removes a preset from storage and from
 * the list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using CRUD.Core;

using BConstructor.Helpers;
using BConstructor.UserControls.User;

using CTSModel.Enums;
using CTSModel.Models.Blocks;
using CTSModel.Models.Indicators;

namespace BConstructor.UserControls.Indicators.Trands
{
    using Block = CTSModel.Models.Blocks.Block;
    /// <summary>
    /// Interaction logic for CTrand.xaml
    /// </summary>
    public partial class CTrand : CWindow
    {
        /// <summary>
        /// Source of the values SetSettings displays; preset loading and reset replace it.
        /// </summary>
        private Trend _temp = null;
        /// <summary>
        /// The parsed integer fields; their positions are fixed by the order Save writes them.
        /// </summary>
        private List<int> _tep;

        private bool is_cts = false;

        public CTrand(Trend trend,Action<Trend> callbackAction,bool is_cts = false)
        {
            this.InitializeComponent();
            // Hidden keeps the panel's layout space, unlike Collapsed.
            if (!is_cts) CTSPanel.Visibility = Visibility.Hidden;
            // Must be created before LoadSavedSettings fills it; the items control is then bound
            // to this same observable instance.
            SaveCollection = new ObservableCollection<Trend>();
            LoadSavedSettings();
            SaveItemsControls.ItemsSource = SaveCollection;

            this.is_cts = is_cts;
            this._temp = trend;
            this._callback = callbackAction;
            this.SetSettings();
            // Separate from the trend argument, so edits reach the caller only through the
            // callback.
            _callbackTrend = new Trend();
        }
        #region SET SETTINGS
        private Action<Trend> _callback = null;

        /// <summary>
        /// A non-null set replaces _temp; values always come from _temp. A null SettingsParam gives
        /// defaults: period 1, bars 5, shift 1, wave bars 0–1000, trend points 0–10000.
        /// </summary>
        private void SetSettings(Trend set = null)
        {
            // Called with no argument, this re-reads the current _temp, as LoadButton and Reset
            // rely on.
            if (set != null)
                _temp = set;
            if (_temp != null)
            {

                // Only the text boxes are defaulted; WorkModeBox, PeriodBox, Price, MethodA and
                // the trend radio buttons are left as they are.
                if (this._temp.SettingsParam == null)
                {
                    Period.Text = "1";
                    PointMin.Text = "0";
                    BarsCount.Text = "5";
                    Shift.Text = "1";
                    MaxWaveSize.Text = "0";
                    WaveBarsCountFrom.Text = "0";
                    WaveBarsCountTo.Text = "1000";
                    PointCountInTrandFrom.Text = "0";
                    PointCountInTrandTo.Text = "10000";
                }
                else
                {

                    try
                    {
                        BlockNameBox.Text = this._temp.ScreenName;

                        // Splits on any run of characters other than digits and '-', not only ';',
                        // so "-5" stays negative; a trailing ';' gives an empty piece and
                        // Convert.ToInt32 throws.
                        _tep = Regex
                            .Split(this._temp.SettingsParam, @"[^\d-]+")
                            .Select(t => Convert.ToInt32(t))
                            .ToList();

                        
                        if (_tep != null)
                        {
                            // Layout: 0 time frame, 1 period, 2 point min, 3 bars count, 4 work
                            // mode index, 5 direction (0 low, 1 up), 6 max wave size, 7–8 wave bar
                            // range, 9–10 point count range, 11 shift, 12 Price index, 13 MethodA
                            // index; 0 and 4 are skipped because TimeFrame and WorkMode are read
                            // from the object itself.
                            Period.Text = _tep[1].ToString();
                            // The enum value serves directly as the combo box index, so the XAML
                            // items must follow the enum order.
                            this.WorkModeBox.SelectedIndex = (int)this._temp.WorkMode;
                            PointMin.Text = _tep[2].ToString();
                            BarsCount.Text = _tep[3].ToString();
                            Shift.Text = _tep[11].ToString();
                            MaxWaveSize.Text = _tep[6].ToString();
                            WaveBarsCountFrom.Text = _tep[7].ToString();
                            WaveBarsCountTo.Text = _tep[8].ToString();
                            PointCountInTrandFrom.Text = _tep[9].ToString();
                            PointCountInTrandTo.Text = _tep[10].ToString();
                            PeriodBox.SelectedIndex = (int)this._temp.TimeFrame;
                            // Fewer than fourteen fields throw here or earlier, and the catch
                            // resets the form.
                            Price.SelectedIndex = _tep[12];
                            MethodA.SelectedIndex = _tep[13];
                            // Any value other than 0 selects UpTrand.
                            if (_tep[5] == 0)
                                LowTrand.IsChecked = true;
                            else UpTrand.IsChecked = true;

                        }

                    }
                    catch (Exception)
                    {
                        // A bad SettingsParam discards the stored settings in favour of a new
                        // Trend.
                        Reset_OnClick(null, null);
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// withSave false only rebuilds SettingsParam for presets; true also calls back and closes.
        /// An empty block name or a non-numeric field returns false before SettingsParam changes.
        /// </summary>
        protected override bool Save(bool withSave = true)
        {
            #region CASH

            string tmpSetting = "";
            bool isint;
            int period, pointMin, barsCount, shift, maxWaveSize, waveBarsMin, waveBarsMax, pointCountInTrand, pointCountInTrandTo;


            // A failed TryParse leaves 0 in the out variable; the combined flag is what decides
            // success.
            isint = int.TryParse(Period.Text, out period);


            // On bool, &= evaluates both sides, so all nine fields are parsed and one bad field
            // makes isint false.
            isint &= int.TryParse(PointMin.Text, out pointMin);


            isint &= int.TryParse(BarsCount.Text, out barsCount);


            isint &= int.TryParse(Shift.Text, out shift);

            isint &= int.TryParse(MaxWaveSize.Text, out maxWaveSize);


            isint &= int.TryParse(WaveBarsCountFrom.Text, out waveBarsMin);


            isint &= int.TryParse(WaveBarsCountTo.Text, out waveBarsMax);

            isint &= int.TryParse(PointCountInTrandFrom.Text, out pointCountInTrand);

            isint &= int.TryParse(PointCountInTrandTo.Text, out pointCountInTrandTo);

            if (!isint)
            {
                MessageBox.Show("Введите корректное значение", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            var periodIndex = PeriodBox.SelectedIndex;
            // The combo index is turned into the time frame kept on the indicator; its int form is
            // written as field 0.
            var periodIndexTime = periodIndex.GetTradeTime();

            var workMode = WorkModeBox.SelectedIndex.GetWorkMode();

            // These are assigned before the block name is checked, so a false return for an empty
            // name still leaves them changed.
            this._callbackTrend.WorkMode = workMode;
            this._callbackTrend.TimeFrame = periodIndexTime;

            if (!string.IsNullOrEmpty(BlockNameBox.Text))
                _callbackTrend.ScreenName = BlockNameBox.Text;
            else
            {
                MessageBox.Show("Имя индикатора не может быть пустым", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            // Example with the default values, work mode index 0, LowTrand, and Price and MethodA
            // at index 0: the time-frame number followed by ";1;0;5;0;0;0;0;1000;0;10000;1;0;0".
            tmpSetting = periodIndexTime.GetTradeTimeInt() + ";";
            tmpSetting += period + ";";
            tmpSetting += pointMin + ";";
            tmpSetting += barsCount + ";";
            tmpSetting += WorkModeBox.SelectedIndex + ";";

            // The direction flag is field 5, which SetSettings reads back to choose the radio
            // button.
            if (LowTrand.IsChecked == true)
                tmpSetting += "0" + ";";
            else if (UpTrand.IsChecked == true)
                tmpSetting += "1" + ";";

            tmpSetting += maxWaveSize + ";";
            tmpSetting += waveBarsMin + ";";

            tmpSetting += waveBarsMax + ";";

            tmpSetting += pointCountInTrand + ";";

            tmpSetting += pointCountInTrandTo + ";";

            // Shift is written after the ranges, at position 11, not next to the period.
            tmpSetting += shift + ";";

            tmpSetting += Price.SelectedIndex + ";";

            // The last field has no trailing ';'; the existing note in SetSettings explains why
            // one would break parsing.
            tmpSetting += MethodA.SelectedIndex;

            #endregion

            this._callbackTrend.SettingsParam = tmpSetting;

            if (withSave)
            {
                this._callback?.Invoke(this._callbackTrend);
                Cancel();
            }
            return true;
        }

        /// <summary>
        /// Closes without calling _callback.
        /// </summary>
        private void Cancel()
        {
            this.Close();
        }



        /// <summary>
        /// Save button
        /// </summary>
        private void SaveButton_OnClick(object sender, RoutedEventArgs e)
        {
            Save();
        }

        /// <summary>
        /// Cancel button
        /// </summary>
        private void CancelButton_OnClick(object sender, RoutedEventArgs e)
        {
            Cancel();
        }

        /// <summary>
        /// A block whose indicator is not a Trend yields null from the cast, so SetSettings only
        /// re-reads the current _temp.
        /// </summary>
        private void SetIndicatorSettings(Block block)
        {
            if (block != null && block.Indicator != null)
            {
                SetSettings((block.Indicator as Trend));
            }
        }

        /// <summary>
        /// One object per window, overwritten by each Save; the callback and every saved preset get
        /// this same instance.
        /// </summary>
        private Trend _callbackTrend = null;
        private ObservableCollection<Trend> SaveCollection = null;


        private void SaveSetting()
        {
            // The preset name in NameBox is required on its own, apart from the block name Save
            // validates.
            if (String.IsNullOrEmpty(NameBox.Text))
            {
                MessageBox.Show("Введите имя настройки", "Ошибка");
            }
            else if (Save(false))
            {
                // Builds the settings without closing; the preset is written only when that
                // succeeds.
                FileHelper.SaveIndicatorSettingITS(this._callbackTrend, NameBox.Text);

                // Re-reads presets from storage so the new one shows in the list.
                LoadSavedSettings();
            }
        }

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            this.SaveSetting();
        }


        private void LoadSavedSettings()
        {
            List<Trend> settings = null;

            settings = FileHelper.LoadIndicatorSettingsITS(new Trend());


            // Reuses the bound collection instead of replacing it, so the items control sees the
            // change.
            SaveCollection.Clear();
            foreach (var set in settings)
            {
                SaveCollection.Add(set);
            }

        }

        private void LoadButton_OnClick(object sender, RoutedEventArgs e)
        {
            // The item shown in the selector; nothing happens unless it is a Trend.
            Trend select = SaveItemsControls.SelectionBoxItem as Trend;

            if (select != null)
            {
                // Keeps the preset's UserName in NameBox, so a later preset save uses the same
                // name unless edited.
                NameBox.Text = select.UserName;
                this._temp = select;
                SetSettings();
            }
        }

        private void MenuItem_OnClick(object sender, RoutedEventArgs e)
        {
            Trend selected = SaveItemsControls.SelectionBoxItem as Trend;

            if (selected != null)
            {
                bool result = false;
                // Deletes by UserName and removes the list entry only if FileHelper returns true.
                result = FileHelper.DeleteIndicatorSettingsITS(selected.UserName, new Trend());

                if (result)
                    SaveCollection.Remove(selected);
            }

        }


        private void Reset_OnClick(object sender, RoutedEventArgs e)
        {
            // Also reached from SetSettings' catch, with null arguments.
            this._temp = new Trend();
            SetSettings();
        }
    }
}
