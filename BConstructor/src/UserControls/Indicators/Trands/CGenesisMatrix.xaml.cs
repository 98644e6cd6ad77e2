using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using CRUD.Core;
using CTSModel.Enums;
using CTSModel.Models.Blocks;
using CTSModel.Models.Indicators;
using BConstructor.Helpers;
using BConstructor.UserControls.User;

namespace BConstructor.UserControls.Indicators.Trands
{
    using Block = CTSModel.Models.Blocks.Block;
    /// <summary>
    /// Логика взаимодействия для CGenesisMatrix.xaml
    /// </summary>
    public partial class CGenesisMatrix : CWindow
    {
        /// <summary>
        /// Holds the integers parsed from SettingsParam by SetSettings. Save does not read it.
        /// </summary>
        private List<int> _tep;
        private Action<Genesis> _callback = null;
        private Genesis _temp = null;
        private Genesis _callbackGenesis = null;
        private bool is_cts = false;

        private ObservableCollection<Genesis> SaveCollection = null;

        /// <summary>
        /// Dialog for the Genesis matrix indicator. Its parameters travel as one semicolon string
        /// in SettingsParam, so the positions Save writes must match the indexes SetSettings reads.
        /// </summary>
        public CGenesisMatrix( Genesis genesis, System.Action<Genesis> callbackAction, bool is_cts = false)
        {
            InitializeComponent();

            // This tests the parameter, because the is_cts field is assigned only a few lines
            // later.
            if(!is_cts)
                CTSPanel.Visibility = Visibility.Collapsed;

            // The collection must exist before LoadSavedSettings, which clears and refills it.
            SaveCollection = new ObservableCollection<Genesis>();

            LoadSavedSettings();

            SaveItemsControls.ItemsSource = SaveCollection;
            this.is_cts = is_cts;
            _temp = genesis;
            _callback = callbackAction;
            // SetSettings runs before _callbackGenesis is created, so it must not touch
            // _callbackGenesis.
            SetSettings();
            _callbackGenesis = new Genesis();
        }

        /// <summary>
        /// A non-null set argument replaces _temp, and the method always reads _temp. A null
        /// SettingsParam gives the defaults and leaves the name box and combo boxes as they are.
        /// </summary>
        private void SetSettings(Genesis set = null)
        {
            if (set != null)
                _temp = set;
            if (_temp != null)
            {
                if (_temp.SettingsParam == null)
                {
                    Tvir.Text = "12";
                    Tvis.Text = "12";
                    Tviu.Text = "5";
                    CciPeriod.Text = "20";
                    CciLimit.Text = "60";
                    T3Period.Text = "8";
                    T3BarsCount.Text = "1500";
                    GannPeriod.Text = "10";
                    

                }
                else
                        try
                        {
                            BlockNameBox.Text = _temp.ScreenName;
                            // Splitting on runs of characters other than digits and '-' keeps
                            // minus signs. A leading or trailing separator yields an empty piece
                            // that Convert.ToInt32 rejects, which ends in the reset below.
                            _tep = Regex.Split(_temp.SettingsParam, "[^\\d-]+").Select(t => Convert.ToInt32(t)).ToList();

                            if (_tep != null)
                            {
                                // Work mode and time frame come from the object, so index 0 (time
                                // frame) and index 9 (work mode index) are never read back.
                                WorkModeBox.SelectedIndex = (int) _temp.WorkMode;
                                PeriodBox.SelectedIndex = (int) _temp.TimeFrame;
                                Tvir.Text = _tep[1].ToString();
                                Tvis.Text = _tep[2].ToString();
                                Tviu.Text = _tep[3].ToString();
                                CciPeriod.Text = _tep[4].ToString();
                                CciLimit.Text = _tep[5].ToString();
                                T3Period.Text = _tep[6].ToString();
                                T3BarsCount.Text = _tep[7].ToString();
                                GannPeriod.Text = _tep[8].ToString();

                                // Index 10 is the start flag. 0 selects flat start, and any other
                                // value selects trend start with index 11 as the box selection. A
                                // string with fewer than 12 fields throws here and resets.
                                if(_tep[10] == 0)
                                    FlatStart.IsChecked = true;
                                else
                                {
                                    TrendStart.IsChecked = true;
                                    TrendStartBox.SelectedIndex = _tep[11];
                                }
                            }
                        }
                        catch (Exception )
                        {
                            // Reset sets _temp to a new Genesis and calls SetSettings again. That
                            // ends only because a fresh Genesis is assumed to have a null
                            // SettingsParam.
                            Reset_OnClick(null, null);
                        }
            }
        }

        /// <summary>
        /// Builds SettingsParam from the controls. With withSave false it only fills
        /// _callbackGenesis for a preset, without firing the callback or closing the dialog.
        /// </summary>
        protected override bool Save(bool withSave = true)
        {
            string val = "";
            int tvir, tvis, tviu, cciPeriod, cciLimit, t3Period, t3BarsCount, gannPeriod;
            bool res = int.TryParse(Tvir.Text, out tvir);
            bool res1 = int.TryParse(Tvis.Text, out tvis);
            bool res2 = int.TryParse(Tviu.Text, out tviu);
            bool res3 = int.TryParse(CciPeriod.Text, out cciPeriod);
            bool res4 = int.TryParse(CciLimit.Text, out cciLimit);
            bool res5 = int.TryParse(T3Period.Text, out t3Period);
            bool res6 = int.TryParse(T3BarsCount.Text, out t3BarsCount);
            bool res7 = int.TryParse(GannPeriod.Text, out gannPeriod);
            // All eight numeric fields must parse. Negative numbers pass this check.
            if (!res || !res1 || !res2 || !res3 || !res4 || !res5 || !res6 || !res7)
            {
                MessageBox.Show("Введите корректное значение", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Hand);
                return false;
            }

            
            TimeFrameType tf = ParserHelper.GetTradeTime(PeriodBox.SelectedIndex);

            _callbackGenesis.WorkMode = ParserHelper.GetWorkMode(WorkModeBox.SelectedIndex);
            _callbackGenesis.TimeFrame = tf;

            if (!string.IsNullOrEmpty(BlockNameBox.Text))
                _callbackGenesis.ScreenName = BlockNameBox.Text;
            else
            {
                MessageBox.Show("Имя индикатора не может быть пустым", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Hand);
                return false;
            }

          


            // The field order is time frame, the eight numbers, work mode index, start flag and
            // trend box index. An example is "tf;12;12;5;20;60;8;1500;10;w;0;i", which gives
            // indexes 0 to 11.
            val += ParserHelper.GetTradeTimeInt(tf) + ";";
            val += tvir + ";";
            val += tvis + ";";
            val += tviu + ";";
            val += cciPeriod + ";";
            val += cciLimit + ";";
            val += t3Period +";";
            val += t3BarsCount +";";
            val += gannPeriod +";";

            val += WorkModeBox.SelectedIndex + ";";

            if(FlatStart.IsChecked == true)
                val += "0;";
            if (TrendStart.IsChecked == true)
                val += "1;";

            // The trend box index is written even for flat start. It has no trailing ';' because
            // the reload split would turn one into an empty piece that fails to parse.
            val += TrendStartBox.SelectedIndex;

            _callbackGenesis.SettingsParam = val;

            if (withSave)
            {
                // _callbackGenesis is created once per dialog, so the callback and every preset
                // save receive the same instance.
                _callback?.Invoke(_callbackGenesis);
                Cancel();
            }
            return true;
        }

        private void Cancel()
        {
            Close();
        }



        private void SaveButton_OnClick( object sender, RoutedEventArgs e )
        {
            Save();
        }

        private void CancelButton_OnClick( object sender, RoutedEventArgs e )
        {
            Cancel();
        }

        // Редакировать существуйщий
        private void SetIndicatorSettings( Block block )
        {
            if (block != null && block.Indicator != null)
            {
                // An indicator that is not a Genesis becomes null here, and SetSettings then keeps
                // the current _temp.
                SetSettings(block.Indicator as Genesis);
            }
        }

        private void SaveSetting()
        {
            if (string.IsNullOrEmpty(NameBox.Text))
                MessageBox.Show("Введите имя настройки", "Ошибка");
            else if (Save(false))
            {
                // The preset is stored under the NameBox text, and the list is then reloaded from
                // storage.
                FileHelper.SaveIndicatorSettingITS(_callbackGenesis, NameBox.Text);
                LoadSavedSettings();
            }
        }

        private void ButtonBase_OnClick( object sender, RoutedEventArgs e )
        {
            SaveSetting();
        }

        private void LoadSavedSettings()
        {
            List<Genesis> savedSettings = null;
            savedSettings = FileHelper.LoadIndicatorSettingsITS(new Genesis());
            // Clearing first keeps a reload from duplicating items.
            SaveCollection.Clear();
            foreach (Genesis saved in savedSettings)
            {
                SaveCollection.Add(saved);
            }
        }

        private void LoadButton_OnClick( object sender, RoutedEventArgs e )
        {
            // Nothing happens when the shown item is null or is not a Genesis.
            if (SaveItemsControls.SelectionBoxItem is Genesis genesis)
            {
                NameBox.Text = genesis.UserName;
                _temp = genesis;
                SetSettings();
            }
        }

        private void MenuItem_OnClick( object sender, RoutedEventArgs e )
        {
            if (SaveItemsControls.SelectionBoxItem is Genesis genesis)
            {
                bool result = false;
                result = FileHelper.DeleteIndicatorSettingsITS(genesis.UserName, new Genesis());
                // The item leaves the list only if deleting it from storage succeeds.
                if (result)
                    SaveCollection.Remove(genesis);
            }
        }

        private void Reset_OnClick( object sender, RoutedEventArgs e )
        {
            _temp = new Genesis();
            SetSettings();
        }
    }
}
