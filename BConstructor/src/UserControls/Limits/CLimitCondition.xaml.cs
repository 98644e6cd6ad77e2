/*
 * Window that edits a BlockLimit, setting its start indicator block and start power. It fills the
 * controls from the given limit, or creates a new limit when none is given. The user picks the
 * start block in a ConstructorView while this window is hidden. On save, the same BlockLimit
 * object goes to the callback once a block is set and the power is positive.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace BConstructor.UserControls.Limits
{
    public partial class CLimitCondition : Window
    {
		private Action<CTSModel.Models.Condition.BlockLimit> _callback = null;
		/// <summary>
		/// The limit being edited; the caller's object is changed in place.
		/// </summary>
		private CTSModel.Models.Condition.BlockLimit _callbackConditionLimit = null;

		public CLimitCondition(Action<CTSModel.Models.Condition.BlockLimit> callback,
											  CTSModel.Models.Condition.BlockLimit callbackConditionLimit)
		{
			InitializeComponent();
			_callback = callback;
			_callbackConditionLimit = callbackConditionLimit;
			// With no limit supplied, SetSettings creates one, so later steps always have an
			// object to write to.
			SetSettings();
		}

		private void SetSettings()
		{
			if (_callbackConditionLimit != null)
			{
				if (_callbackConditionLimit.StartBlock != null)
				{
					AddStartButton.Content = _callbackConditionLimit.StartBlock.Indicator.Name;
					StartScore.Text = _callbackConditionLimit.StartPower.ToString();
				}
			}
			else
				_callbackConditionLimit = new CTSModel.Models.Condition.BlockLimit();
		}

		private void SaveSettings()
		{
			// Text that is not a whole number leaves StartPower at its previous value instead of
			// failing.
			if (Int32.TryParse(StartScore.Text, out int power))
				_callbackConditionLimit.StartPower = power;

			// A power of 0 or -3, or no chosen block, keeps the window open with an error message.
			if (_callbackConditionLimit.StartBlock != null && _callbackConditionLimit.StartPower > 0)
			{
				_callback?.Invoke(_callbackConditionLimit);
				this.Close();
			}
			else
				System.Windows.Forms.MessageBox.Show("Проверьте правильность введенных данных", "Ошибка");
		}

		private void Save_OnClick(object sender, RoutedEventArgs e)
		{
			SaveSettings();
		}

		private void Cancel_OnClick(object sender, RoutedEventArgs e)
		{
			this.Close();
		}

		private void AddStartButton_OnClick(object sender, RoutedEventArgs e)
		{
			// Hidden rather than closed, so the callback below can show it again.
			this.Hide();
			Views.Main.ConstructorView vw =
				new Views.Main.ConstructorView((k) =>
											   {
												   // A null result clears the start block and restores
												   // the default button text.
												   if (k != null)
												   {
													   if (k.Indicator != null)
														   AddStartButton.Content = k.Indicator.Name;

													   _callbackConditionLimit.StartBlock = k;
												   }
												   else
												   {
													   _callbackConditionLimit.StartBlock = null;
													   AddStartButton.Content = "Добавить";
												   }

												   // Reopening this window modally is what brings it
												   // back after the picker reports its choice.
												   this.ShowDialog();
											   },
											   _callbackConditionLimit.StartBlock,
											   CTSModel.Enums.CreateBlockType.Indicator);

			vw.ShowDialog();
		}
	}
}
