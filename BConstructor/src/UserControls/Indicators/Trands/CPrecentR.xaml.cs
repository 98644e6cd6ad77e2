/*
 * Shows a dialog window that edits one PrecentR indicator, whose settings live in a
 * semicolon-separated integer string in SettingsParam plus the WorkMode, TimeFrame and ScreenName
 * properties. SetSettings fills the form from _temp, and Save reads the form back, validates it
 * and writes the result onto _callbackPrecentR, a separate object created in the constructor. A
 * normal save passes that object to the caller's callback and closes the window. Preset saving
 * calls Save(false) and then hands the same object to FileHelper under a user-chosen name. Stored
 * presets are listed in SaveCollection, which the items control displays; loading and deleting act
 * on its current selection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using BConstructor.UserControls.User;

using CRUD.Core;
using BConstructor.Helpers;

using CTSModel.Enums;
using CTSModel.Models.Blocks;
using CTSModel.Models.Indicators;

namespace BConstructor.UserControls.Indicators.Trands
{
    using Block = CTSModel.Models.Blocks.Block;
    /// <summary>
    /// Interaction logic for CPrecentR.xaml
    /// </summary>
    public partial class CPrecentR : CWindow
    {
        /// <summary>
        /// The indicator whose values SetSettings shows; loading a preset or resetting replaces it
        /// before the form is refreshed.
        /// </summary>
        private PrecentR _temp = null;
        /// <summary>
        /// Integers parsed from the last SettingsParam read, where position decides meaning (see
        /// the layout in SetSettings).
        /// </summary>
        private List<int> _tep;

        private bool is_cts = false;

        public CPrecentR(PrecentR precentR,Action<PrecentR> callbackAction,bool is_cts = false)
        {
            this.InitializeComponent();

            // Hidden, not Collapsed, so the panel still takes its space in the layout.
            if (!is_cts) CTSPanel.Visibility = Visibility.Hidden;

            // The collection must exist before LoadSavedSettings clears and refills it; binding
            // the same observable instance lets the control follow later Add and Remove calls.
            SaveCollection = new ObservableCollection<PrecentR>();
            LoadSavedSettings();
            SaveItemsControls.ItemsSource = SaveCollection;

            this.is_cts = is_cts;
            this._temp = precentR;
            this._callback = callbackAction;
            this.SetSettings();
            // A fresh object separate from the passed indicator, so Save never writes into the
            // caller's instance directly.
            _callbackPrecentR = new PrecentR();
        }
        #region SET SETTINGS

        private Action<PrecentR> _callback = null;

        /// <summary>
        /// A non-null set argument replaces _temp; values always come from _temp. A null
        /// SettingsParam gives defaults (period 5, zones 80/20, shift 1) and leaves the block name
        /// untouched.
        /// </summary>
        private void SetSettings(PrecentR set = null)
        {
            // A null argument reapplies the current _temp, which is how LoadButton and Reset
            // refresh the form.
            if (set != null)
                _temp = set;
            if (_temp != null)
            {

                // Only the four text boxes get defaults; combo boxes and radio buttons keep their
                // current state.
                if (this._temp.SettingsParam == null)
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
                        // Layout as Save writes it: 0 time frame, 1 period, 2 overbuy, 3 oversell,
                        // 4 work mode index, 5 flag (0 locating, 1 intersection), 6 and 7 the
                        // intersection boxes, 8 shift; fields 0 and 4 are not read back, since
                        // TimeFrame and WorkMode come from the object's properties.
                        var fields = _temp.SettingsParam.Split(';').ToList();
                        _tep = new List<int>();
                        foreach (var item in fields)
                        {

                            // A non-integer piece, including the empty piece a trailing ';'
                            // leaves, makes Convert.ToInt32 throw and lands in the catch.
                            _tep.Add(Convert.ToInt32(item));

                        }

                        if (_tep != null)
                        {
                            // Fewer than nine fields make this indexing throw
                            // ArgumentOutOfRangeException, which the catch also turns into a
                            // reset.
                            Period.Text = _tep[1].ToString();
                            // The enum value is used directly as the combo box index, so the item
                            // order in the XAML has to follow the enum order.
                            this.WorkModeBox.SelectedIndex = (int)this._temp.WorkMode;
                            OverbuyZone.Text = _tep[2].ToString();
                            OversellZone.Text = _tep[3].ToString();
                            Shift.Text = _tep[8].ToString();
                            PeriodBox.SelectedIndex = (int)this._temp.TimeFrame;
                            IntersectionBox.SelectedIndex = _tep[6];
                            IntersectionSecBox.SelectedIndex = _tep[7];
                            // Any nonzero flag selects Intersection.
                            if (_tep[5] == 0)
                                Locating.IsChecked = true;
                            else Intersection.IsChecked = true;

                        }

                    }
                    catch (Exception)
                    {
                        // On any parse failure the stored settings are dropped: _temp becomes a
                        // new PrecentR and the form is refilled from it.
                        Reset_OnClick(null, null);
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// withSave false only refreshes _callbackPrecentR.SettingsParam for preset saving; true also
        /// calls back and closes. An empty block name or a non-numeric field returns false before
        /// SettingsParam is written.
        /// </summary>
        protected override bool Save(bool withSave = true)
        {
            #region CASH

            string tmpSetting = "";
            bool isint;
            int period, overbuy, oversell,shift;


            // TryParse sets the out value to 0 on failure, so the later lines always have defined
            // values.
            isint = int.TryParse(Period.Text, out period);


            // On bool, &= does not short-circuit, so all four fields are parsed and isint stays
            // true only if every one succeeds.
            isint &= int.TryParse(OverbuyZone.Text, out overbuy);


            isint &= int.TryParse(OversellZone.Text, out oversell);
            
            isint &= int.TryParse(Shift.Text, out shift);

            if (!isint)
            {
                MessageBox.Show("Введите корректное значение", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            var periodIndex = PeriodBox.SelectedIndex;
            // The selected index is mapped to the time frame stored on the indicator, and its int
            // form becomes field 0 of the string.
            var periodIndexTime = periodIndex.GetTradeTime();

            var workMode = WorkModeBox.SelectedIndex.GetWorkMode();

            // These two are set before the name check, so an empty name returns false with
            // WorkMode and TimeFrame already changed on _callbackPrecentR.
            this._callbackPrecentR.WorkMode = workMode;
            this._callbackPrecentR.TimeFrame = periodIndexTime;

            if (!string.IsNullOrEmpty(BlockNameBox.Text))
                _callbackPrecentR.ScreenName = BlockNameBox.Text;
            else
            {
                MessageBox.Show("Имя индикатора не может быть пустым", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            // Example: period 14, zones 80/20, work mode index 0, Intersection checked,
            // intersection boxes 2 and 0, shift 1 give the time-frame number followed by
            // ";14;80;20;0;1;2;0;1".
            tmpSetting = periodIndexTime.GetTradeTimeInt() + ";";
            tmpSetting += period + ";";
            tmpSetting += overbuy + ";";
            tmpSetting += oversell + ";";
            tmpSetting += WorkModeBox.SelectedIndex + ";";
            if (Locating.IsChecked == true)
                tmpSetting += "0" + ";";
            else if (Intersection.IsChecked == true)
                tmpSetting += "1" + ";";
            // With nothing selected SelectedIndex is -1, which Convert.ToInt32 parses back as -1
            // when loading.
            tmpSetting += IntersectionBox.SelectedIndex + ";";
            tmpSetting += IntersectionSecBox.SelectedIndex + ";";
            tmpSetting += shift;

            #endregion


            this._callbackPrecentR.SettingsParam = tmpSetting;

            if (withSave)
            {
                // The callback gets the same _callbackPrecentR instance that preset saving reuses.
                this._callback?.Invoke(this._callbackPrecentR);
                Cancel();
            }
            return true;
        }

        /// <summary>
        /// Closing here does not call _callback; only Save with withSave true hands a result back.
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
        /// An indicator that is not a PrecentR becomes null from the cast, and SetSettings then
        /// just reapplies the current _temp.
        /// </summary>
        private void SetIndicatorSettings(Block block)
        {
            if (block != null && block.Indicator != null)
            {
                SetSettings((block.Indicator as PrecentR));
            }
        }

        /// <summary>
        /// Created once per window and reused by every Save, so the callback and each saved preset
        /// receive the same object holding whatever the last Save wrote.
        /// </summary>
        private PrecentR _callbackPrecentR = null;
        private ObservableCollection<PrecentR> SaveCollection = null;


        private void SaveSetting()
        {
            // A preset needs its own name in NameBox, separate from the block name that Save
            // checks.
            if (String.IsNullOrEmpty(NameBox.Text))
            {
                MessageBox.Show("Введите имя настройки", "Ошибка");
            }
            else if (Save(false))
            {
                // Fills _callbackPrecentR from the form without closing; the preset is written only
                // when that succeeds.
                FileHelper.SaveIndicatorSettingITS(this._callbackPrecentR, NameBox.Text);

                LoadSavedSettings();
            }
        }

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            this.SaveSetting();
        }


        private void LoadSavedSettings()
        {
            List<PrecentR> settings = null;

            settings = FileHelper.LoadIndicatorSettingsITS(new PrecentR());

           
            // Clearing and refilling the same collection, rather than assigning a new one, keeps
            // the items control bound to it.
            SaveCollection.Clear();
            foreach (var set in settings)
            {
                SaveCollection.Add(set);
            }

        }

        private void LoadButton_OnClick(object sender, RoutedEventArgs e)
        {
            // SelectionBoxItem is the item shown in the selector; a null item or one that is not a
            // PrecentR does nothing.
            PrecentR select = SaveItemsControls.SelectionBoxItem as PrecentR;

            if (select != null)
            {
                // The preset's UserName goes into NameBox, so saving again without editing the
                // name targets that same name.
                NameBox.Text = select.UserName;
                this._temp = select;
                SetSettings();
            }
        }

        private void MenuItem_OnClick(object sender, RoutedEventArgs e)
        {
            PrecentR selected = SaveItemsControls.SelectionBoxItem as PrecentR;

            if (selected != null)
            {
                bool result = false;
                // Deletes by UserName; the list entry is removed only when FileHelper reports
                // success.
                result = FileHelper.DeleteIndicatorSettingsITS(selected.UserName, new PrecentR());

                if (result)
                    SaveCollection.Remove(selected);
            }

        }

        private void Reset_OnClick(object sender, RoutedEventArgs e)
        {
            // Also called by SetSettings' catch with null arguments.
            this._temp = new PrecentR();
            SetSettings();
        }
    }
}
