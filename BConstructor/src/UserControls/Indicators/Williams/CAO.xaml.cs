/*
 * Dialog that edits an AcceleratorOscillator block: its name, timeframe, shift, work mode, and one
 * of four signal conditions, each with its own combo box. SetSettings loads a block into the
 * controls by parsing its ';'-separated SettingsParam. Save encodes the controls into a new
 * AcceleratorOscillator and passes it to the callback. Named presets go through FileHelper:
 * SaveSetting stores the object that Save(false) fills, and LoadSavedSettings refills the
 * observable SaveCollection bound to SaveItemsControls. The load, delete and reset handlers move
 * presets in and out of the form.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using BConstructor.Helpers;
using BConstructor.UserControls.User;
using CRUD.Core;
using CTSModel.Enums;
using CTSModel.Models.Blocks;
using CTSModel.Models.Indicators;

namespace BConstructor.UserControls.Indicators.Williams
{
	using Block = CTSModel.Models.Blocks.Block;
	/// <summary>
	/// Interaction logic for CAO.xaml
	/// </summary>
	public partial class CAO : CWindow
	{
        /// <summary>
        /// Called with the finished object only when Save runs with withSave true.
        /// </summary>
        private Action<CTSModel.Models.Indicators.AcceleratorOscillator> _callback = null;
        private CTSModel.Models.Indicators.AcceleratorOscillator _temp = null;
        private List<int> _tep;
        /// <summary>
        /// Output object that Save fills; this one instance is reused by every Save call during the
        /// window's lifetime.
        /// </summary>
        private CTSModel.Models.Indicators.AcceleratorOscillator _callbackAcceleratorOscillator = null;

		/// <summary>
		/// Stored after the visibility check, which reads the constructor parameter directly.
		/// </summary>
		private bool is_cts = false;

		/// <summary>
		/// Preset list bound to SaveItemsControls; because it is observable, Add, Remove and Clear
		/// update the list on screen.
		/// </summary>
		private ObservableCollection<CTSModel.Models.Indicators.AcceleratorOscillator> SaveCollection = null;

        public CAO(CTSModel.Models.Indicators.AcceleratorOscillator acceleratorOscillator,
                             Action<CTSModel.Models.Indicators.AcceleratorOscillator> callbackAction,
                             bool is_cts = false)
        {
            InitializeComponent();

			// CTSPanel is shown only when is_cts is true.
			if (!is_cts)
				this.CTSPanel.Visibility = Visibility.Collapsed;

			// The collection must exist before LoadSavedSettings clears and fills it, and before
			// it is bound below.
			SaveCollection = new ObservableCollection<CTSModel.Models.Indicators.AcceleratorOscillator>();
			LoadSavedSettings();

			this.SaveItemsControls.ItemsSource = SaveCollection;

            this.is_cts = is_cts;
            _temp = acceleratorOscillator;
            _callback = callbackAction;
            SetSettings();
            _callbackAcceleratorOscillator = new CTSModel.Models.Indicators.AcceleratorOscillator();


        }

        private void SetSettings(CTSModel.Models.Indicators.AcceleratorOscillator set = null)
        {
            if (set != null)
                _temp = set;
            if (_temp != null)
            {
                if (_temp.SettingsParam == null)
                {
                    // A block with no stored settings only resets Shift to 1; the other controls
                    // keep their state.
                    Shift.Text = "1";
                }
                else
                {
					try
					{
						BlockNameBox.Text = _temp.ScreenName;

						// SettingsParam is the ';'-joined string built by Save; splitting on
						// characters other than digits and '-' yields its numbers in order:
						// timeframe, shift, work mode, selected condition (0-3), then the four
						// condition combo indexes. Example "5;1;0;2;0;0;1;0" selects Intersection
						// with IntersectionBox index 1.
						_tep = Regex.Split(_temp.SettingsParam, @"[^\d-]+")
							.Select(t => Convert.ToInt32(t))
							.ToList();

						if (_tep != null)
						{
							Shift.Text = _tep[1].ToString();
							WorkModeBox.SelectedIndex = (int)_temp.WorkMode;
							PeriodBox.SelectedIndex = (int)_temp.TimeFrame;

							// _tep[3] picks which radio button to check and which one of _tep[4]
							// to _tep[7] to apply. Only the chosen condition's combo is restored,
							// and any other value leaves all four conditions untouched.
							switch (_tep[3])
							{
								case 0:
									Direction.IsChecked = true;
									DirectionBox.SelectedIndex = _tep[4];
									break;
								case 1:
									Locating.IsChecked = true;
									LocatingnBox.SelectedIndex = _tep[5];
									break;
								case 2:
									Intersection.IsChecked = true;
									IntersectionBox.SelectedIndex = _tep[6];
									break;
								case 3:
									TrandChange.IsChecked = true;
									TrandChangeBox.SelectedIndex = _tep[7];
									break;
							}
						}
					}
					catch (Exception e)
					{
						// A malformed string or a missing position falls back, through the reset
						// handler, to a new empty AcceleratorOscillator.
						Reset_OnClick(null,null);
					}

                }
            }
        }
        
        protected override bool Save(bool withSave = true)
        {
            string s = "";

            // Checks run in order, shift then name; the first failure shows a message and returns
            // false, and nothing is passed on.
            if (!Int32.TryParse(this.Shift.Text, out int shift))
            {
                MessageBox.Show("Введите корректное значение", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Hand);
                return false;
            }
            TimeFrameType period = ParserHelper.GetTradeTime(PeriodBox.SelectedIndex);

            IndicatorWorkMode mode = ParserHelper.GetWorkMode(WorkModeBox.SelectedIndex);
            _callbackAcceleratorOscillator.WorkMode = mode;
            _callbackAcceleratorOscillator.TimeFrame = period;
            if (!string.IsNullOrEmpty(this.BlockNameBox.Text))
                _callbackAcceleratorOscillator.ScreenName = this.BlockNameBox.Text;
            else
            {
                MessageBox.Show("Имя индикатора не может быть пустым", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Hand);
                return false;
            }
            s = ParserHelper.GetTradeTimeInt(period) + ";";
            s += shift + ";";
            s += WorkModeBox.SelectedIndex + ";";

            if (Direction.IsChecked == true)
                s += "0;";
            else if (Locating.IsChecked == true)
                s += "1;";
            else if (Intersection.IsChecked == true)
                s += "2;";
            else if (TrandChange.IsChecked == true)
                s += "3;";

            // All four condition combo indexes are written after the condition code, not just the
            // one for the chosen condition.
            s += DirectionBox.SelectedIndex + ";";
            s += LocatingnBox.SelectedIndex + ";";
            s += IntersectionBox.SelectedIndex + ";";
            s += TrandChangeBox.SelectedIndex;
            _callbackAcceleratorOscillator.SettingsParam = s;
            // withSave false only fills _callbackAcceleratorOscillator for preset storage, leaving the window open
            // and the callback untouched.
            if (withSave)
            {
                _callback?.Invoke(_callbackAcceleratorOscillator);
                this.Cancel();
            }
            return true;
        }
        private void Cancel()
        {
            this.Close();
        }

        private void SaveButton_OnClick(object sender, RoutedEventArgs e)
        {
            this.Save();
        }

        private void CancelButton_OnClick(object sender, RoutedEventArgs e)
        {
            this.Cancel();
        }

        private void SetIndicatorSettings(Block block)
        {
            if (block != null && block.Indicator != null)
            {
                // The as cast gives null for an indicator of another type, so SetSettings then
                // reapplies the current _temp.
                SetSettings(block.Indicator as CTSModel.Models.Indicators.AcceleratorOscillator);
            }
        }

	    /// <summary>
	    /// Needs a preset name first. Save(false) both validates the form and fills
	    /// _callbackAcceleratorOscillator, which is then stored under that name, and the list is
	    /// reloaded so the new preset appears.
	    /// </summary>
	    private void SaveSetting()
	    {
		    if (String.IsNullOrEmpty(this.NameBox.Text))
		    {
			    MessageBox.Show("Введите имя настройки", "Ошибка");
		    }
			else if (Save(false))
		    {
				FileHelper.SaveIndicatorSettingITS<CTSModel.Models.Indicators.AcceleratorOscillator>(_callbackAcceleratorOscillator, this.NameBox.Text);
				LoadSavedSettings();
		    }
	    }

	    private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
	    {
		    SaveSetting();
	    }

	    /// <summary>
	    /// Rebuilds SaveCollection from what FileHelper returns for this indicator type, replacing
	    /// every entry rather than merging.
	    /// </summary>
	    private void LoadSavedSettings()
	    {
		    List<CTSModel.Models.Indicators.AcceleratorOscillator> settings = null;
		    settings = FileHelper.LoadIndicatorSettingsITS<CTSModel.Models.Indicators.AcceleratorOscillator>(new CTSModel.Models.Indicators.AcceleratorOscillator() );

			SaveCollection.Clear();
		    foreach (AcceleratorOscillator setting in settings)
		    {
				SaveCollection.Add( setting );
		    }
		}

		private void LoadButton_OnClick(object sender, RoutedEventArgs e)
		{
			// SelectionBoxItem is the item shown as selected in the box; nothing happens when it
			// is not an AcceleratorOscillator.
			var selected = SaveItemsControls.SelectionBoxItem as AcceleratorOscillator;
			if (selected != null)
			{
				// Putting the preset's name into NameBox means a following SaveSetting uses that
				// same name.
				NameBox.Text = selected.UserName;
				_temp = selected;
				SetSettings();
			}
		}

		private void MenuItem_OnClick(object sender, RoutedEventArgs e)
		{
			var selected = SaveItemsControls.SelectionBoxItem as AcceleratorOscillator;
			if (selected != null)
			{
				bool res = false;
				// Deletion goes by UserName, and the entry leaves the list only if FileHelper
				// reports success, so the list and storage stay in step.
				res = FileHelper.DeleteIndicatorSettingsITS<CTSModel.Models.Indicators.AcceleratorOscillator>(selected.UserName, new CTSModel.Models.Indicators.AcceleratorOscillator());
				if (res)
					SaveCollection.Remove(selected);
			}
		}

        private void Reset_OnClick(object sender, RoutedEventArgs e)
        {
            // Replaces _temp with a fresh object, so the controls end up as SetSettings leaves
            // them for that object.
            _temp = new CTSModel.Models.Indicators.AcceleratorOscillator();
            SetSettings();
        }
    }
}
