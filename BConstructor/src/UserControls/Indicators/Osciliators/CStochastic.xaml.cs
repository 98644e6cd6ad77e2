/*
 * Edits a stochastic oscillator indicator in a dialog, using a 21-field semicolon-separated
 * string. SetSettings unpacks _temp's SettingsParam into text boxes, combo boxes and six
 * signal-type radio buttons. Save validates the boxes and packs them in a fixed order into
 * _callbackStohastic's SettingsParam, then either hands the object to the callback and closes, or
 * leaves it for SaveSetting to store as a named preset. SaveCollection holds presets read through
 * FileHelper and backs the preset combo box. Loading a preset swaps _temp and reruns SetSettings,
 * and Reset does the same with a new Stohastic.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using BConstructor.Helpers;
using BConstructor.UserControls.User;
using CRUD.Core;
using CTSModel.Enums;
using CTSModel.Models.Blocks;
using CTSModel.Models.Indicators;

namespace BConstructor.UserControls.Indicators.Osciliators
{
    /// <summary>
    /// Логика взаимодействия для CStochastic.xaml
    /// </summary>
    public partial class CStochastic : CWindow
    {
        /// <summary>
        /// Called with the built object on a confirmed save; it is invoked with ?. so null is
        /// allowed.
        /// </summary>
        private Action<Stohastic> _callback = null;
        /// <summary>
        /// The indicator whose settings fill the form; Save also writes the chosen time frame back
        /// into it.
        /// </summary>
        private Stohastic _temp = null;

        /// <summary>
        /// Parsed numbers by position: 0 time frame, 1 slowing, 2 PeriodK, 3 PeriodD, 4 overbuy, 5
        /// oversell, 6 work mode, 7 signal type, 8 shift, 9 to 12 the signal, direction and two
        /// intersection boxes, 13 candle, 14 peak, 15 MethodA, 16 Price, 17 to 20 the
        /// signal-direction, peak-formed, peak-direction and lines-position boxes.
        /// </summary>
        private List<int> _tep;
        /// <summary>
        /// Created once in the constructor and overwritten by each Save, so preset saves and the
        /// confirmed save share it.
        /// </summary>
        private Stohastic _callbackStohastic = null;

        private bool is_cts = false;

        /// <summary>
        /// Bound to SaveItemsControls.ItemsSource and edited in place, so the list view follows it.
        /// </summary>
        private  ObservableCollection<Stohastic> SaveCollection = null;

        public CStochastic(Stohastic stohastic, Action<Stohastic> callbackAction, bool is_cts = false)
        {
            SaveCollection = new ObservableCollection<Stohastic>();
            this.is_cts = is_cts;
            _temp = stohastic;
            _callback = callbackAction;
            // SetSettings below writes into controls, so InitializeComponent must run before it;
            // the plain field assignments above can come earlier.
            InitializeComponent();
        
            SetSettings();
            // Must exist before any Save runs; SetSettings does not touch it, so creating it after
            // SetSettings works.
            _callbackStohastic = new Stohastic();
            if (!is_cts) CTSPanel.Visibility = Visibility.Hidden;
            LoadSavedSettings();

            SaveItemsControls.ItemsSource = SaveCollection;
        }

        /// <summary>
        /// Takes no argument; callers assign _temp before calling it.
        /// </summary>
        private void SetSettings()
        {
            if (_temp != null)
            {
                // Only the six number boxes get defaults; the name box, combo boxes, candle and
                // peak boxes and radio buttons keep their current contents.
                if (_temp.SettingsParam == null)
                {
                    PeriodD.Text = "3";
                    PeriodK.Text = "5";
                    Slowing.Text = "3";
                    OverbuyZone.Text = "80";
                    OversellZone.Text = "20";
                    Shift.Text = "1";
                }
                else
                {
                    try
                    {
                        BlockNameBox.Text = _temp.ScreenName;
                        // Same split as in Crsi: separators are dropped and minus signs kept, and a
                        // separator at the start makes Convert throw into the catch.
                        _tep = Regex.Split(_temp.SettingsParam, @"[^\d-]+").Select(t => Convert.ToInt32(t)).ToList();//по цифрам
                        // Indexes 0 and 6 are not read back; the time frame and work mode boxes
                        // come from the TimeFrame and WorkMode properties. A string with fewer
                        // than 21 numbers throws at the first missing index and lands in the
                        // catch, and controls set before that point keep their new values.
                        if (_tep != null)
                        {
                            PeriodBox.SelectedIndex = (int)_temp.TimeFrame;
                            MethodA.SelectedIndex = _tep[15];
                            Price.SelectedIndex = _tep[16];
                            WorkModeBox.SelectedIndex = (int)_temp.WorkMode;
                            // Signal codes 0 to 5 each check one radio button; any other value
                            // checks none and leaves the previous choice showing.
                            if (_tep[7] == 0)
                            {
                                Locating.IsChecked = true;
                            }
                            if (_tep[7] == 1)
                            {
                                Intersection.IsChecked = true;
                            }

                            if (_tep[7] == 2)
                            {
                                Direction.IsChecked = true;
                            }

                            if (_tep[7] == 3)
                            {
                                IntersectionSignal.IsChecked = true;
                            }

                            if (_tep[7] == 4)
                            {
                                Peak.IsChecked = true;
                            }
                            if (_tep[7] == 5)
                            {
                                LinesPosition.IsChecked = true;
                            }
                            PeriodD.Text = _tep[3].ToString();
                            PeriodK.Text = _tep[2].ToString();
                            Slowing.Text = _tep[1].ToString();
                            Shift.Text = _tep[8].ToString();
                            OverbuyZone.Text = _tep[4].ToString();
                            OversellZone.Text = _tep[5].ToString();
                            IntersectionSignalBox.SelectedIndex = _tep[9];
                            DirectionBox.SelectedIndex = _tep[10];
                            IntersectionBox.SelectedIndex = _tep[11];
                            IntersectionSecBox.SelectedIndex = _tep[12];
                            CandleBox.Text = _tep[13].ToString();
                            PeakBox.Text = _tep[14].ToString();
                            IntersectionSignalDirectionBox.SelectedIndex = _tep[17];
                            PeakFormedBox.SelectedIndex = _tep[18];
                            PeakDirectionBox.SelectedIndex = _tep[19];
                            LinesPositionBox.SelectedIndex = _tep[20];
                        }
                    }
                    catch (Exception)
                    {
                        // Falls back to a new Stohastic through Reset, which runs SetSettings
                        // again.
                        Reset_OnClick(null, null);

                    }
                }
            }
        }

        /// <summary>
        /// Clears and refills in place so the binding stays; a null result from FileHelper leaves
        /// the list empty.
        /// </summary>
        private void LoadSavedSettings()
        {
            List<Stohastic> temp = null;
            temp = FileHelper.LoadIndicatorSettingsITS(new Stohastic());
            SaveCollection.Clear();
            if (temp != null)
            {
                foreach (var set in temp)
                {
                    SaveCollection.Add(set);
                }
            }
        }

        /// <summary>
        /// Requires a setting name, then runs Save(false) so the same checks apply and
        /// _callbackStohastic is filled without closing; the list is reloaded afterwards so the new
        /// entry appears.
        /// </summary>
        private void SaveSetting()
        {
            if (string.IsNullOrEmpty(NameBox.Text))
            {
                MessageBox.Show("Введите имя настройки", "Ошибка");
                return;
            }

            if (!Save(false))
                return;
            FileHelper.SaveIndicatorSettingITS(_callbackStohastic, NameBox.Text);
            LoadSavedSettings();
        }

        /// <summary>
        /// Failed parses of the candle and peak boxes become 0 in the string. With withSave false
        /// this only prepares _callbackStohastic for a named preset.
        /// </summary>
        protected override bool Save(bool withSave = true)
        {
            var periodD_valid = int.TryParse(PeriodD.Text, out int periodD);
            var periodK_valid = int.TryParse(PeriodK.Text, out int periodK);
            var slowing_valid = int.TryParse(Slowing.Text, out int slowing);
            var ob_valid = int.TryParse(OverbuyZone.Text, out int ob);
            var os_valid = int.TryParse(OversellZone.Text, out int os);
            var shift_valid = int.TryParse(Shift.Text, out int shift);
            var candleValid = int.TryParse(CandleBox.Text, out int candle);
            var peakValid = int.TryParse(PeakBox.Text, out int peak);
            if (!periodD_valid || !periodK_valid || !slowing_valid || !ob_valid || !os_valid || !shift_valid)
            {
                MessageBox.Show("Введите корректное значение", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Stop);
                return false;
            }
            IndicatorWorkMode workMode = ParserHelper.GetWorkMode(WorkModeBox.SelectedIndex);
            TimeFrameType type = ParserHelper.GetTradeTime(PeriodBox.SelectedIndex);
            // The chosen time frame goes to _temp as well as to the new object, and this happens
            // before the name check.
            if (_temp != null)
                _temp.TimeFrame = type;
            _callbackStohastic.WorkMode = workMode;
            _callbackStohastic.TimeFrame = type;
            if (!string.IsNullOrEmpty(BlockNameBox.Text)) _callbackStohastic.ScreenName = BlockNameBox.Text;
            else
            {
                MessageBox.Show("Имя индикатора не может быть пустым", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Stop);
                return false;
            }
            string file_string = "";
            GetSignalDierction();
            //0
            file_string = ParserHelper.GetTradeTimeInt(type) + @";";
            file_string += slowing + ";";
            file_string += periodK + ";";
            file_string += periodD + ";";
            file_string += ob + ";";
            file_string += os + ";";
            file_string += WorkModeBox.SelectedIndex + ";";
            // These codes 0 to 5 land at index 7 and match the values SetSettings tests at
            // _tep[7].
            if (Locating.IsChecked == true) file_string += 0 + ";";
            if (Intersection.IsChecked == true) file_string += 1 + ";";
            if (Direction.IsChecked == true) file_string += 2 + ";";
            if (IntersectionSignal.IsChecked == true) file_string += 3 + ";";
            if (Peak.IsChecked == true) file_string += 4 + ";";
            if (LinesPosition.IsChecked == true) file_string += 5 + ";";
            file_string += shift + ";";
            file_string += IntersectionSignalBox.SelectedIndex + ";";
            file_string += DirectionBox.SelectedIndex + ";";
            file_string += IntersectionBox.SelectedIndex + ";";
            file_string += IntersectionSecBox.SelectedIndex + ";";
            file_string += candle + ";";
            file_string += peak + ";";
            file_string += MethodA.SelectedIndex + ";";
            file_string += Price.SelectedIndex + ";";
            file_string += IntersectionSignalDirectionBox.SelectedIndex + ";";
            file_string += PeakFormedBox.SelectedIndex + ";";
            file_string += PeakDirectionBox.SelectedIndex + ";";
            file_string += LinesPositionBox.SelectedIndex;
            _callbackStohastic.SettingsParam = file_string;
            
            // With withSave false nothing is sent and the dialog stays open; SaveSetting uses that
            // path.
            if (withSave)
            {
                _callback?.Invoke(_callbackStohastic);
                Cancel();
            }
            return true;
        }

        private void Cancel()
        {
            Close();
        }



        private void GetSignalDierction()
        {
        }

        /// <summary>
        /// Maps a SignalType to its radio button for Locating, Intersection, Direction and Peak;
        /// any other value leaves the radios unchanged.
        /// </summary>
        private void SetSignalType(SignalType type)
        {
            switch (type)
            {
                case SignalType.Locating:
                {
                    Locating.IsChecked = true;
                    break;
                }
                case SignalType.Intersection:
                {
                    Intersection.IsChecked = true;
                    break;
                }
                case SignalType.Direction:
                {
                    Direction.IsChecked = true;
                    break;
                }
                case SignalType.Peak:
                {
                    Peak.IsChecked = true;
                    break;
                }
            }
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
            // SelectionBoxItem is the item shown in the preset combo box; items that are not
            // Stohastic are ignored.
            var sel = SaveItemsControls.SelectionBoxItem as Stohastic;
            if (sel != null)
            {
                NameBox.Text = sel.UserName;
                _temp = sel;
                SetSettings();
            }

        }

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            SaveSetting();
        }

        private void MenuItem_OnClick(object sender, RoutedEventArgs e)
        {
            var temp = SaveItemsControls.SelectionBoxItem as Stohastic;

            if (temp != null)
            {
                bool del = false;
                // Deletes by UserName and drops the list entry only when FileHelper reports
                // success.
                del = FileHelper.DeleteIndicatorSettingsITS(temp.UserName, new Stohastic());
                if (del) SaveCollection.Remove(temp);
            }
        }

        private void Reset_OnClick(object sender, RoutedEventArgs e)
        {
            // A new Stohastic goes through SetSettings; with a null SettingsParam that means the
            // six default values.
            _temp = new Stohastic();
            SetSettings();
        }
    }
}
