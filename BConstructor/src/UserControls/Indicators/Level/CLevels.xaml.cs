/*
 * Edits the settings of a Levels indicator in a dialog. The constructor fills the form from the
 * given Levels, and Save packs the form back into one semicolon-separated SettingsParam string on
 * a separate Levels object, which is then handed to the callback. SetSettings and Save share a
 * fixed field order, so a change to one must be mirrored in the other. Named presets are kept
 * through FileHelper: SaveCollection mirrors the stored list and is rebuilt after each write, and
 * loading a preset sends it back through SetSettings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using BConstructor.Helpers;
using CRUD.Core;
using CTSModel.Enums;
using CTSModel.Models.Blocks;
using CTSModel.Models.Indicators;

namespace BConstructor.UserControls.Indicators.Level
{
    using Block = CTSModel.Models.Blocks.Block;
    /// <summary>
    /// Логика взаимодействия для CLevels.xaml
    /// </summary>
    public partial class CLevels
    {
        /// <summary>
        /// Receives the edited Levels when Save runs with withSave true; when it is null, Save only
        /// closes the window.
        /// </summary>
        private readonly Action<Levels> _callback = null;
        /// <summary>
        /// Source the form is filled from; it is replaced by a loaded preset, a block's indicator
        /// or a new Levels on reset.
        /// </summary>
        private Levels _temp = null;
        private Levels _callbackLevels = null;
        private readonly bool is_cts = false;
        /// <summary>
        /// Parts of the last parsed SettingsParam, indexed in the order Save writes them.
        /// </summary>
        List<string> _tep;
        System.Collections.ObjectModel.ObservableCollection<Levels> SaveCollection = null;

        public CLevels(Levels levels, Action<Levels> callbackAction, bool is_cts = false)
        {
            this.InitializeComponent();

            // Uses the constructor parameter, since the field of the same name is only assigned
            // further down.
            if(!is_cts)
                CTSPanel.Visibility = Visibility.Collapsed;
            
            // The collection must exist before LoadSavedSettings clears and fills it, and it is
            // bound afterwards so the list shows the presets at once.
            this.SaveCollection = new System.Collections.ObjectModel.ObservableCollection<Levels>();
            this.LoadSavedSettings();
            this.SaveItemsControls.ItemsSource = this.SaveCollection;

            this.is_cts = is_cts;
            this._temp = levels;
            this._callback = callbackAction;

            this.SetSettings();
            // _callbackLevels is created after SetSettings and is the only object Save fills and
            // returns.
            _callbackLevels = new Levels();
        }

        private void SetSettings(Levels set = null)
        {
            // A non-null set argument replaces _temp; values always come from _temp.
            if (set != null) _temp = set;
            if (_temp == null) return;
            // With no stored string, only Shift and Interval get defaults; every other control,
            // the name included, keeps its current state.
            if (this._temp.SettingsParam == null)
            {
                Shift.Text = "1";
                Interval.Text = "200";

            }
            else
            {
                try
                {
                    BlockNameBox.Text = _temp.ScreenName;
                    // For "200;1;1;3;0;50;1;20;0;A" the steps below set Interval 200, Shift 1,
                    // GunBox checked, BothBreakdown, TopPlusBox, TopLevel 50, LowMinusBox,
                    // LowLevel 20, LevelOrient index 0 and LevelNameBox "A".
                    List<string> m_SettingList = this._temp.SettingsParam.Split(';').ToList();
                    _tep = new List<string>();
                    foreach (var it in m_SettingList)
                    {
                        _tep.Add(it);
                    }

                    if (this._tep != null)
                    {
                        Interval.Text = this._tep[0];
                        Shift.Text = this._tep[1];
                        // The work mode's enum value is used directly as the combo box index.
                        WorkModeBox.SelectedIndex = (int)_temp.WorkMode;

                        //gun
                        if (this._tep[2] == "0") GunBox.IsChecked = false;
                        if (this._tep[2] == "1") GunBox.IsChecked = true;

                        //top plus                  
                        switch (this._tep[3])
                        {
                            case "0":
                                Between.IsChecked = true;
                                break;
                            case "1":
                                Out.IsChecked = true;
                                break;

                            case "2":
                                OneBreakdown.IsChecked = true;
                                break;

                            case "3":
                                BothBreakdown.IsChecked = true;
                                break;
                        }

                        //low plus
                        if (this._tep[4] == "0") TopPlusBox.IsChecked = true;
                        if (this._tep[4] == "1") LowPlusBox.IsChecked = true;

                        //toplevel
                        TopLevel.Text = this._tep[5];

                        //top minus
                        if (this._tep[6] == "0") TopMinusBox.IsChecked = true;
                        if (this._tep[6] == "1") LowMinusBox.IsChecked = true;

                        //low level
                        LowLevel.Text = this._tep[7];

                        //level orient
                        LevelOrient.SelectedIndex = Convert.ToInt16(this._tep[8]);                        

                        //OffsetLevel
                        LevelNameBox.Text = this._tep[9];
                    }
                }
                catch (Exception)
                {                    
                    // Controls set before the failure keep their new values; the reset then
                    // replaces _temp with a new Levels and runs SetSettings again on it.
                    Reset_OnClick(null, null);
                }
            }
        }

        /// <summary>
        /// withSave false only fills _callbackLevels so a preset can be written to file; the caller is
        /// not invoked and the window stays open.
        /// </summary>
        protected override bool Save(bool withSave = true)
        {
            string m_SettingString = "";

            //Shift
            int m_ShiftInt;
            // A failed TryParse leaves the out value at 0; only the two levels, which have no
            // default, are then stored as "0" with no message.
            bool m_ShiftBool = int.TryParse(Shift.Text, out m_ShiftInt);

            //TopLevel
            int m_TopLevelInt;
            bool m_TopLevelBool = int.TryParse(TopLevel.Text, out m_TopLevelInt);

            //LowLevel
            int m_LowLevelInt;
            bool m_LowLevelBool = int.TryParse(LowLevel.Text, out m_LowLevelInt);

            //Interval
            int m_IntervalInt;
            bool m_IntervalBool = int.TryParse(Interval.Text, out m_IntervalInt);
            // Only Shift and Interval block saving; a level value that does not parse does not
            // stop it.
            if (!m_ShiftBool || !m_IntervalBool)
            {
                MessageBox.Show("Введите корректное значение", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            // The selected index is mapped through ParserHelper here, rather than cast as
            // SetSettings does when reading.
            IndicatorWorkMode workMode = ParserHelper.GetWorkMode(WorkModeBox.SelectedIndex);
            _callbackLevels.WorkMode = workMode;

            // The empty-name check runs after work mode is already set on _callbackLevels; on return
            // nothing else changes, and SaveSetting writes no preset.
            if (!string.IsNullOrEmpty(BlockNameBox.Text)) this._callbackLevels.ScreenName = BlockNameBox.Text;
            else
            {
                MessageBox.Show("Имя индикатора не может быть пустым", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            //Interval
            m_SettingString = m_IntervalInt + ";";

            //Shift
            m_SettingString += m_ShiftInt + ";";

            //Gun
            if (GunBox.IsChecked == false) m_SettingString += "0;";
            if (GunBox.IsChecked == true) m_SettingString += "1;";

            //Top plus close / Top high
            if (Between.IsChecked == true) m_SettingString += "0;";
            else if (Out.IsChecked == true) m_SettingString += "1;";
            else if (OneBreakdown.IsChecked == true) m_SettingString += "2;";
            else if (BothBreakdown.IsChecked == true) m_SettingString += "3;";

            //TopPlusBox low close / low high
            if (TopPlusBox.IsChecked == true) m_SettingString += "0;";
            else if (LowPlusBox.IsChecked == true) m_SettingString += "1;";

            //TopLevel value
            m_SettingString += m_TopLevelInt + ";";

            //TopMinusBox Open / Close
            if (TopMinusBox.IsChecked == true) m_SettingString += "0;";
            else if (LowMinusBox.IsChecked == true) m_SettingString += "1;";

            //LowLevel value
            m_SettingString += m_LowLevelInt + ";";


            //Level orient
            m_SettingString += LevelOrient.SelectedIndex + ";";
            
            //Offset Level
            m_SettingString += LevelNameBox.Text;

            //Save object
            _callbackLevels.SettingsParam = m_SettingString;            

            if (withSave)
            {
                // The same _callbackLevels instance is passed on every save; the window closes
                // right after, so the callback receives the final values.
                _callback?.Invoke(_callbackLevels);
                Cancel();
            }
            return true;
        }

        private void Cancel()
        {
            this.Close();
        }

        private void SaveButton_OnClick(object sender, RoutedEventArgs e)
        {
            Save(true);
        }

        private void CancelButton_OnClick(object sender, RoutedEventArgs e)
        {
            Cancel();
        }

        private void SetIndicatorSettings(Block block)
        {
            // If the indicator is not a Levels, the cast gives null and SetSettings refills the
            // form from the current _temp.
            if (block?.Indicator != null)
            {
                this.SetSettings(block.Indicator as Levels);
            }
        }

        private void SaveSetting()
        {
            // Checked before Save(false), so a missing preset name stops the write without
            // touching _callbackLevels.
            if (string.IsNullOrEmpty(NameBox.Text))
            {
                MessageBox.Show("Введите имя настройки", "Ошибка");
                return;
            }

            // Save must succeed before writing so _callbackLevels holds the current form values under
            // the preset name.
            if (!this.Save(false))
                return;

            FileHelper.SaveIndicatorSettingITS(this._callbackLevels, this.NameBox.Text);
            // Reloads from file rather than adding the object, so the list shows what FileHelper
            // actually stored.
            this.LoadSavedSettings();
        }

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            this.SaveSetting();
        }


        private void LoadSavedSettings()
        {
            List<Levels> list = null;
            list = FileHelper.LoadIndicatorSettingsITS(new Levels());

            // Clearing keeps the same collection instance, so the binding set in the constructor
            // stays valid.
            this.SaveCollection.Clear();
            foreach (Levels saved in list)
            {
                this.SaveCollection.Add(saved);
            }
        }

        private void LoadButton_OnClick(object sender, RoutedEventArgs e)
        {
            // SelectionBoxItem is the item currently shown in the combo box; it is null when
            // nothing is chosen, and the click then does nothing.
            var set = this.SaveItemsControls.SelectionBoxItem as Levels;
            if (set != null)
            {
                // Copying the preset's UserName into NameBox means a later preset save reuses that
                // name.
                this.NameBox.Text = set.UserName;
                this._temp = set;
                this.SetSettings(set);
            }
        }

        private void MenuItem_OnClick(object sender, RoutedEventArgs e)
        {
            var setItem = this.SaveItemsControls.SelectionBoxItem as Levels;
            if (setItem != null)
            {
                bool res = false;
                res = FileHelper.DeleteIndicatorSettingsITS(setItem.UserName, new Levels());

                // The list entry is removed only when FileHelper reports that the delete
                // succeeded, which keeps the list and the file in step.
                if (res == true)
                    this.SaveCollection.Remove(setItem);
            }
        }
        private void Reset_OnClick(object sender, RoutedEventArgs e)
        {
            // A fresh Levels discards the loaded values; SetSettings then fills the form from it.
            _temp = new Levels();
            SetSettings();
        }
    }
}
