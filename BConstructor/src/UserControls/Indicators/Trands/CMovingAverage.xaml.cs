/*
 * Edits a two-moving-average indicator in a dialog. The constructor fills the form from the given
 * DoubleMa through SetSettings. Save reads the form back into a semicolon-separated integer string
 * on a separate DoubleMa and hands that object to the callback. Named presets use the same string:
 * LoadSavedSettings fills SaveCollection, SaveSetting stores the current form under NameBox, and
 * the load and delete handlers act on the preset shown in SaveItemsControls. SetSettings reads
 * fields by fixed position, so the order in which Save appends values is what keeps the two in
 * step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using BConstructor.Helpers;
using BConstructor.UserControls.User;
using CRUD.Core;
using CTSModel.Enums;
using CTSModel.Models.Indicators;

namespace BConstructor.UserControls.Indicators.Trands
{    
    public partial class CMovingAverage : CWindow
    {
        /// <summary>
        /// Receives _callbackMa only when Save runs with withSave true and every check passes.
        /// </summary>
        private Action<DoubleMa> _callback = null;
        /// <summary>
        /// Source that SetSettings reads: it starts as the constructor argument and is replaced by
        /// a loaded preset or, on reset, by a new DoubleMa.
        /// </summary>
        private DoubleMa _temp = null;
        /// <summary>
        /// Output object that Save fills; created after SetSettings in the constructor and reused
        /// by every later Save call, preset saves included.
        /// </summary>
        private DoubleMa _callbackMa = null;
        private bool is_cts = false;
        /// <summary>
        /// Bound to SaveItemsControls in the constructor, so clearing and refilling it in
        /// LoadSavedSettings updates the shown list in place.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<DoubleMa> SaveCollection = null;
        /// <summary>
        /// Integers parsed from SettingsParam; positions 2 to 16 map back to the form as Save
        /// writes them, while positions 0 and 1 are not read back.
        /// </summary>
        private List<int> _tep;
        /// <summary>
        /// _temp and _callback are stored before SetSettings runs, and CTSPanel stays visible only
        /// when is_cts is true.
        /// </summary>
        public CMovingAverage(DoubleMa ma, Action<DoubleMa> callbackAction, bool is_cts = false)
        {
            SaveCollection = new System.Collections.ObjectModel.ObservableCollection<DoubleMa>();
            this.is_cts = is_cts;
            _temp = ma;
            _callback = callbackAction;
            InitializeComponent();
            SetSettings();
            this._callbackMa = new DoubleMa();
            if (!is_cts)
                CTSPanel.Visibility = Visibility.Collapsed;
            LoadSavedSettings();
            SaveItemsControls.ItemsSource = SaveCollection;
        }

        /// <summary>
        /// Fills the period, offset and shift boxes, with periods 7 and 14 for the fast and slow
        /// averages; MaxDistance, MinDistance and all selections keep their current values.
        /// </summary>
        private void SetDefaultSettings()
        {
            ffastMA.Text = "7";
            fmaoffset.Text = "0";
            fshift.Text = "0";
            sslowMA.Text = "14";
            smaoffset.Text = "0";
            sshift.Text = "0";
            Shift.Text = "1";
        }

        /// <summary>
        /// Does nothing when _temp is null, and with no SettingsParam only the defaults are
        /// applied, leaving BlockNameBox untouched.
        /// </summary>
        private void SetSettings()
        {
            if (_temp != null)
            {
                if (_temp.SettingsParam == null)
                {
                    SetDefaultSettings();
                    return;
                }
                try
                {

                    BlockNameBox.Text = _temp.ScreenName;
                    // Splitting on runs of characters other than digits and '-' keeps minus signs
                    // but loses decimal points, so "-3" reads as -3 and "0.5" as 0 and 5. A
                    // leading or trailing separator yields an empty item that Convert.ToInt32
                    // rejects.
                    _tep = Regex.Split(_temp.SettingsParam, @"[^\d-]+").Select(t => Convert.ToInt32(t)).ToList();
                    if (_tep != null)
                    {
                        // The time-frame and work-mode lists are indexed by the enum's numeric
                        // value on _temp, not by integers from SettingsParam.
                        PeriodBox.SelectedIndex = (int)_temp.TimeFrame;
                        // Field 2 picks the radio button, 1 for Locating and 0 for Intersection;
                        // any other value leaves both as they were.
                        int fMod = _tep[2];
                        if (fMod == 1)
                        {
                            Locating.IsChecked = true;
                        }
                        else if (fMod == 0)
                        {
                            Intersection.IsChecked = true;
                        }
                        int fStat = _tep[3];
                        // Field 3 holds one of four conditions: 0 and 1 select in the intersection
                        // list, 2 and 3 in the locating list, so only one of the two lists
                        // changes.
                        switch (fStat)
                        {
                            case 0:
                                {
                                    InterseptionBox.SelectedIndex = 0;
                                    break;
                                }
                            case 1:
                                {
                                    InterseptionBox.SelectedIndex = 1;
                                    break;
                                }
                            case 2:
                                {
                                    TypeConditionBox.SelectedIndex = 0;
                                    break;
                                }
                            case 3:
                                {
                                    TypeConditionBox.SelectedIndex = 1;
                                    break;
                                }
                        }
                        WorkModeBox.SelectedIndex = (int)_temp.WorkMode;
                        ffastMA.Text = _tep[4].ToString();
                        fmaoffset.Text = _tep[5].ToString();
                        fshift.Text = _tep[6].ToString();
                        fmethod.SelectedIndex = _tep[7];
                        fPrice.SelectedIndex = _tep[8];
                        sslowMA.Text = _tep[9].ToString();
                        smaoffset.Text = _tep[10].ToString();
                        sshift.Text = _tep[11].ToString();
                        smethod.SelectedIndex = _tep[12];
                        sPrice.SelectedIndex = _tep[13];
                        // Position 14 is the maximum and 15 the minimum, matching the order in
                        // which Save appends fmax and fmin.
                        MaxDistance.Text = _tep[14].ToString();
                        MinDistance.Text = _tep[15].ToString();
                        Shift.Text = _tep[16].ToString();
                    }

                }
                catch (Exception)
                {
                    // Any exception, such as an item that does not parse or fewer than 17 values,
                    // lands here; controls already set keep their new values until SetSettings
                    // runs again on the fresh DoubleMa.
                    Reset_OnClick(null, null);
                }
            }
        }

        protected override bool Save(bool withSave = true)
        {
            int fmafast;
            int fmaoffset;
            int fshift;
            int sslow;
            int smaoffset;
            int sshift;
            int fmin;
            int fmax;
            int shift;
            // Only the distances, which have no default, are written as 0 when they do not parse,
            // because TryParse sets its out value to 0 on failure.
            bool isSuccess = int.TryParse(ffastMA.Text, out fmafast);
            bool isSuccess2 = int.TryParse(this.fmaoffset.Text, out fmaoffset);
            bool isSuccess3 = int.TryParse(this.fshift.Text, out fshift);
            bool isSuccess4 = int.TryParse(this.sslowMA.Text, out sslow);
            bool isSuccess5 = int.TryParse(this.smaoffset.Text, out smaoffset);
            bool isSuccess6 = int.TryParse(this.sshift.Text, out sshift);
            bool isSuccess7 = int.TryParse(this.MinDistance.Text, out fmin);
            bool isSuccess8 = int.TryParse(this.MaxDistance.Text, out fmax);
            bool isSuccess9 = int.TryParse(this.Shift.Text, out shift);
            if (!isSuccess || !isSuccess2 || !isSuccess3 || !isSuccess4 || !isSuccess5 || !isSuccess6 || !isSuccess9)
            {
                MessageBox.Show("Введите корректное значение", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }
            // TimeFrame and WorkMode are assigned before the name check, so a rejected save still
            // leaves them changed on _callbackMa.
            TimeFrameType fTf = ParserHelper.GetTradeTime(this.PeriodBox.SelectedIndex);
            IndicatorWorkMode workM = ParserHelper.GetWorkMode(WorkModeBox.SelectedIndex);
            _callbackMa.TimeFrame = fTf;
            _callbackMa.WorkMode = workM;
            // An empty display name stops the save before SettingsParam is written, so no preset
            // is stored.
            if (!string.IsNullOrEmpty(BlockNameBox.Text))
                _callbackMa.ScreenName = BlockNameBox.Text;
            else
            {
                MessageBox.Show("Имя индикатора не может быть пустым", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }
            // With Intersection checked, InterseptionBox index 1 and the default periods, the
            // string reads: time-frame
            // code;1;0;1;7;0;0;fmethod;fPrice;14;0;0;smethod;sPrice;max;min;1, which is 17 fields.
            string setting = "";
            setting += ParserHelper.GetTradeTimeInt(fTf) + ";";
            // Field 1 is a constant that SetSettings does not read back.
            setting += "1;";// FastMode
            if (Intersection.IsChecked == true)
            {
                setting += "0;";//FastStat
                if (InterseptionBox.SelectedIndex == 0)
                    setting += "0;";
                else if (InterseptionBox.SelectedIndex == 1)
                    setting += "1;";
            }
            else if (Locating.IsChecked == true)
            {
                // Locating writes 1 followed by 2 or 3, so SetSettings can tell from field 3 alone
                // which list to restore.
                setting += "1;";//FastStat
                if (TypeConditionBox.SelectedIndex == 0)
                    setting += "2;";
                else if (TypeConditionBox.SelectedIndex == 1)
                    setting += "3;";
            }
            // The parsed integers are written rather than the raw text, so a value such as "07" is
            // stored as 7.
            setting += fmafast + ";";
            setting += fmaoffset + ";";
            setting += fshift + ";";
            setting += fmethod.SelectedIndex + ";";
            setting += fPrice.SelectedIndex + ";";
            setting += sslow + ";";
            setting += smaoffset + ";";
            setting += sshift + ";";
            setting += smethod.SelectedIndex + ";";
            setting += sPrice.SelectedIndex + ";";
            // fmax is written before fmin, the reverse of the order in which they are parsed
            // above.
            setting += fmax + ";";
            setting += fmin + ";";
            setting += shift;

            _callbackMa.SettingsParam = setting;
            // With withSave false the dialog stays open and the string is left on _callbackMa for
            // SaveSetting to store.
            if (withSave)
            {
                _callback?.Invoke(_callbackMa);
                Cancel();
            }
            return true;
        }

        private void Cancel()
        {
           this.Close();
        }

        private void LoadSavedSettings()
        {
            List<DoubleMa> tempList = null;;
            // A null result leaves the list empty instead of failing.
            tempList = FileHelper.LoadIndicatorSettingsITS(new DoubleMa());
            SaveCollection.Clear();
            if (tempList != null)
            {
                foreach (DoubleMa setting in tempList)
                {
                    SaveCollection.Add(setting);
                }
            }
        }

        private void SaveButton_OnClick(object sender, RoutedEventArgs e)
        {
            Save(true);
        }

        private void CancelButton_OnClick(object sender, RoutedEventArgs e)
        {
            Cancel();
        }

        private void LoadButton_OnClick(object sender, RoutedEventArgs e)
        {
            // SelectionBoxItem is the item shown in the combo box's selection area, so the preset
            // used is the one currently displayed.
            DoubleMa m = SaveItemsControls.SelectionBoxItem as DoubleMa;
            if (m != null)
            {
                // Copying the preset name into NameBox means a later preset save uses that same
                // name.
                NameBox.Text = m.UserName;
                _temp = m;
                // SetSettings now fills the form, BlockNameBox included, from the loaded preset.
                SetSettings();
            }
        }

        private void SaveSetting()
        {


            if (string.IsNullOrEmpty(NameBox.Text))
            {
                MessageBox.Show("Введите имя настройки", "Ошибка");
                return;
            }

            // Save(false) builds the string without closing the dialog. On success the preset is
            // stored under NameBox and the list is then reloaded from storage.
            if (!Save(false))
                return;
            FileHelper.SaveIndicatorSettingITS(_callbackMa, NameBox.Text);
            LoadSavedSettings();
        }

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            SaveSetting();
        }

        private void MenuItem_OnClick(object sender, RoutedEventArgs e)
        {
            DoubleMa m = SaveItemsControls.SelectionBoxItem as DoubleMa;
            if (m != null)
            {
                bool isRemove = false;
                // The entry is removed from the list only when FileHelper reports that the
                // deletion succeeded.
                isRemove = FileHelper.DeleteIndicatorSettingsITS(m.UserName, new DoubleMa());
                if (isRemove)
                    SaveCollection.Remove(m);
            }
        }

        private void Reset_OnClick(object sender, RoutedEventArgs e)
        {
            // SetSettings also reaches this through its own catch block; it then works on the new
            // DoubleMa rather than on the one that failed to parse.
            this._temp = new DoubleMa();
            SetSettings();
        }
    }
}
