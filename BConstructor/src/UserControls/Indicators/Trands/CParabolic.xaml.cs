/*
 * Edits a parabolic indicator in a dialog. SetSettings fills the form from _temp, and Save writes
 * the form into a semicolon-separated string on _callbackParabolic and passes that object to the
 * callback. Named presets are listed, stored, loaded and deleted through FileHelper using the same
 * string. Step, maximum and shift are decimals, so both directions format and parse with the
 * invariant culture, keeping a dot as the decimal separator whatever the machine's culture. Save
 * writes eight fields, and SetSettings reads them back by position.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using BConstructor.Helpers;
using BConstructor.UserControls.User;
using CRUD.Core;
using CTSModel.Enums;
using CTSModel.Models.Blocks;
using CTSModel.Models.Indicators;

namespace BConstructor.UserControls.Indicators.Trands
{    
    public partial class CParabolic : CWindow
    {
        /// <summary>
        /// Invoked with _callbackParabolic when Save(true) passes its checks.
        /// </summary>
        private Action<Parabolic> _callback = null;
        /// <summary>
        /// Source that SetSettings reads; it is replaced by the set argument, by a loaded preset
        /// or, on reset, by a new Parabolic.
        /// </summary>
        private Parabolic _temp = null;
        private Parabolic _callbackParabolic = null;
        private bool is_cts = false;
        private System.Collections.ObjectModel.ObservableCollection<Parabolic> SaveCollection = null;
        /// <summary>
        /// Values from SettingsParam as doubles; flag and index fields are turned back into
        /// integers with Convert.ToInt32.
        /// </summary>
        private List<double> _tep;

        public CParabolic(Parabolic parabolic, Action<Parabolic> callbackAction, bool is_cts = false)
        {
            // InitializeComponent runs first so that CTSPanel and SaveItemsControls exist before
            // they are used here.
            InitializeComponent();
            if (!is_cts)
                CTSPanel.Visibility = Visibility.Collapsed;
            SaveCollection = new System.Collections.ObjectModel.ObservableCollection<Parabolic>();
            LoadSavedSettings();
            SaveItemsControls.ItemsSource = SaveCollection;
            this.is_cts = is_cts;
            _temp = parabolic;
            _callback = callbackAction;
            // SetSettings runs before _callbackParabolic exists, so it must not touch _callbackParabolic.
            SetSettings();
            this._callbackParabolic = new Parabolic();
        }

        /// <summary>
        /// A non-null set argument replaces _temp; the method always reads _temp.
        /// </summary>
        private void SetSettings(Parabolic set = null)
        {
            if (set != null)
                _temp = set;
            if (_temp != null)
            {
                // With no SettingsParam, the name, time frame and mode selections keep whatever
                // the form already shows.
                if (_temp.SettingsParam == null)
                {
                   
                    Step.Text = "0.02";
                    Max.Text = "0.2";
                    Shift.Text = "1";
                }
                else
                {
                    try
                    {
                       
                        BlockNameBox.Text = _temp.ScreenName;

                        List<string> strs = _temp.SettingsParam.Split(';').ToList();
                        _tep = new List<double>();
                        foreach(string str in strs)
                        {
                            _tep.Add(Convert.ToDouble(str, CultureInfo.InvariantCulture));
                        }
                        if (_tep != null)
                        {
                            // Work mode comes from the object's WorkMode rather than from field 3,
                            // although Save writes the list index there too.
                            WorkModeBox.SelectedIndex = (int)_temp.WorkMode;
                            // Position 1 holds the step, 2 the maximum and 7 the shift; field 0 is
                            // not read back, because the time frame comes from _temp.TimeFrame.
                            Step.Text = _tep[1].ToString(CultureInfo.InvariantCulture);
                            Max.Text = _tep[2].ToString(CultureInfo.InvariantCulture);
                            Shift.Text = _tep[7].ToString(CultureInfo.InvariantCulture);
                            PeriodBox.SelectedIndex = (int)_temp.TimeFrame;
                            
                            // Field 4 is 0 for Jumping and any other value for TrendFind; only the
                            // matching list gets its stored index, from position 5 or 6.
                            if (Convert.ToInt32(_tep[4]) == 0)
                            {
                                Jumping.IsChecked = true;
                                JumpingBox.SelectedIndex = Convert.ToInt32(_tep[5]);
                            }
                            else
                            {
                                TrendFind.IsChecked = true;
                                TrendFindBox.SelectedIndex = Convert.ToInt32(_tep[6]);
                            }
                          
                        }

                    }
                    catch (Exception)
                    {
                        // Reset replaces _temp with a fresh Parabolic and reruns SetSettings;
                        // controls set before the failure keep their values until then.
                        Reset_OnClick(null, null);
                    }
                }
            }
        }

        /// <summary>
        /// With Step 0.02, Max 0.2, WorkModeBox index 0, Jumping checked, JumpingBox 1,
        /// TrendFindBox 0 and Shift 1, the string becomes: time-frame code;0.02;0.2;0;0;1;0;1.
        /// </summary>
        protected override bool Save(bool withSave = true)
        {
            string setting = "";
            // Shift is parsed as a decimal as well, so a value such as 1.5 is accepted and stored
            // as 1.5.
            if (!double.TryParse(Step.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out double fStep)
                || !double.TryParse(Max.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out double max)
                || !double.TryParse(Shift.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out double shift))
            {
                MessageBox.Show("Введите корректное значение", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }
            int index = PeriodBox.SelectedIndex;
            TimeFrameType fTf = ParserHelper.GetTradeTime(index);
            IndicatorWorkMode workM = ParserHelper.GetWorkMode(WorkModeBox.SelectedIndex);
            // WorkMode and TimeFrame are assigned before the name check, so a rejected save still
            // leaves them changed.
            _callbackParabolic.WorkMode = workM;
            _callbackParabolic.TimeFrame = fTf;
            if (!string.IsNullOrEmpty(BlockNameBox.Text))
                _callbackParabolic.ScreenName = BlockNameBox.Text;
            else
            {
                MessageBox.Show("Имя индикатора не может быть пустым", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            setting = ParserHelper.GetTradeTimeInt(fTf).ToString(CultureInfo.InvariantCulture) + ";";
             setting += fStep.ToString(CultureInfo.InvariantCulture) + ";";
            setting += max.ToString(CultureInfo.InvariantCulture) + ";";
            setting += this.WorkModeBox.SelectedIndex + ";";
            if(Jumping.IsChecked==true)
            {
                setting += "0;";
            }
            if (TrendFind.IsChecked == true)
            {
                setting += "1;";
            }
            // Both list indices are written whatever the mode, which keeps the shift at position
            // 7.
            setting += JumpingBox.SelectedIndex + ";";
            setting += TrendFindBox.SelectedIndex + ";";
            setting += shift.ToString(CultureInfo.InvariantCulture);
            _callbackParabolic.SettingsParam = setting;
            if (withSave)
            {
                _callback?.Invoke(_callbackParabolic);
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

        /// <summary>
        /// A block whose Indicator is not a Parabolic gives null here, so SetSettings simply reads
        /// the current _temp again.
        /// </summary>
        private void SetIndicatorSettings(CTSModel.Models.Blocks.Block block)
        {
            if (block != null && block.Indicator != null)
            {
                SetSettings(block.Indicator as Parabolic);
            }
        }


        private void SaveSetting()
        {


            if (string.IsNullOrEmpty(NameBox.Text))
            {
                MessageBox.Show("Введите имя настройки", "Ошибка");
                return;
            }

            // Save(false) builds the string without closing the dialog; the preset is stored only
            // if that succeeds, and the list is then reloaded.
            if (!Save(false))
                return;
            FileHelper.SaveIndicatorSettingITS(_callbackParabolic, NameBox.Text);
            LoadSavedSettings();
        }

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            SaveSetting();
        }

        private void LoadSavedSettings()
        {
            List<Parabolic> tempList = null;;
            tempList = FileHelper.LoadIndicatorSettingsITS(new Parabolic());
            // The list is cleared and refilled, so it shows exactly what storage returns.
            SaveCollection.Clear();
            foreach (Parabolic setting in tempList)
            {
                SaveCollection.Add(setting);
            }
        }


        private void LoadButton_OnClick(object sender, RoutedEventArgs e)
        {
          // SelectionBoxItem is the item shown in the combo box's selection area, so loading uses
          // the preset currently displayed.
          Parabolic m = SaveItemsControls.SelectionBoxItem as  Parabolic;
            if (m != null)
            {
                NameBox.Text = m.UserName;
                _temp = m;
                SetSettings();
            }
        }

        private void MenuItem_OnClick(object sender, RoutedEventArgs e)
        {
           Parabolic m = SaveItemsControls.SelectionBoxItem as  Parabolic;
            if (m != null)
            {
                bool isRemove = false;
                // The entry is removed from the list only when FileHelper reports that the
                // deletion succeeded.
                isRemove = FileHelper.DeleteIndicatorSettingsITS(m.UserName, new Parabolic());
                if (isRemove)
                    SaveCollection.Remove(m);
            }
        }

        private void Reset_OnClick(object sender, RoutedEventArgs e)
        {
            // SetSettings also reaches this from its own catch block; it then reads the new
            // Parabolic instead of the one that failed to parse.
            this._temp = new Parabolic();
            SetSettings();
        }
    }
}
