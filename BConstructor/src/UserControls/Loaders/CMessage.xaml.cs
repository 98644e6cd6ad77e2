using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using System.Windows.Threading;

namespace BConstructor.UserControls.Loaders
{
	/// <summary>
	/// Interaction logic for CMessage.xaml
	/// </summary>
	public partial class CMessage
	{
		/// <summary>
		/// Ticks every 10 ms; 160 ticks, so the window lives about 1.6 s before closing itself.
		/// </summary>
		private DispatcherTimer _timer = new DispatcherTimer();
			
		public CMessage()
		{
			int ticksLeft = count;
			InitializeComponent();

			Window window = Application.Current.MainWindow;

			Owner = window;
			_timer.Interval = new TimeSpan(0, 0, 0, 0, 10);
			_timer.Tick += (s, e) =>
				      {

					      // The first 100 ticks keep full opacity; fading starts only after the
					      // delay.
					      if (_tick > delay)
					      {
						      Root.Opacity = _opacity;
					      }

					      if (_tick == count)
					      {
						      _timer.Stop();
						      Close();
					      }

					      // Opacity for the next tick: ticksLeft counts down from 160, so after tick
					      // 100 _opacity is 60/100 = 0.6, reaching 0.01 at tick 159 before the close
					      // at tick 160.
					      _opacity = (double) ticksLeft/(double) delay;
					      ticksLeft--;
					      _tick++;
				      };
			_timer.Start();

			if (window != null)
			{
				Left = window.Left;
				Top = window.Top;
			}
		}

		private int count = 160;
		private int delay = 100;
		private int _tick = 0;
		private double _opacity = 1;
	}
}
