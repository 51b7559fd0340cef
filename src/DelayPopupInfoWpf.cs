/*
 * Shows a message box with no buttons that does not take focus, but only if an operation outlasts
 * a delay given in seconds. Display arms a DispatcherTimer; a tick while still armed shows the box
 * once and stops the timer, and Hide or ClearPopUp disarms it and closes the box if it was shown.
 * Every change to the armed flag, the shown flag and the message is posted to the given
 * dispatcher, so callers on other threads go through that one queue.
 */
namespace Xsa.Presentation.Host
{
	using Keysight.XFramework.Presentation;
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Media.Animation;
	using System.Diagnostics;
	using System.Threading;

	public class DelayPopupInfoWpf
	{
		private System.Windows.Threading.DispatcherTimer _delayTimer;
		private int _delay;
		private System.Windows.Threading.Dispatcher _dispatcher;
		private XMessageBox _popupBox;
		protected Timer _timer;
		private IDialogService _dialogService;
		private string _message;
		private bool _wasPopupShown;
		private bool _isPopupArmed;

		public DelayPopupInfoWpf(int delay, string msg, IDialogService dialogService, System.Windows.Threading.Dispatcher disp)
		{
			_delay = delay;
			_dispatcher = disp;
			_dialogService = dialogService;
			_message = msg;

			// A DispatcherTimer made without a dispatcher ticks on the dispatcher of the thread
			// that constructs it, so this constructor should run on the thread of disp; a delay of
			// 3 gives an interval of 3000 ms.
			_delayTimer = new System.Windows.Threading.DispatcherTimer();
			_delayTimer.Interval = new TimeSpan(0, 0, 0, 0, (delay * 1000));
			_delayTimer.Tick += OnDelayTimerTick;
			_delayTimer.IsEnabled = false;

			_popupBox = new XMessageBox();
			_popupBox.Style = MessageBoxStyle.Normal;
			_popupBox.Buttons = DialogButtons.None;
			_popupBox.TakeFocus = false;
			_popupBox.Message = msg;

			// Built with only a callback, this thread-pool timer does not fire until a due time is
			// set with Change; Hide then runs on a pool thread and posts its work to the
			// dispatcher.
			_timer = new Timer(Hide);
			PopArmed = false;
		}

		public int Delay
		{
			set
			{
				if (_delay == value) {
					return;
				}

				// The interval is changed on the dispatcher thread, as the DispatcherTimer
				// requires; _delay is updated at once, so a value set back before that runs is
				// not skipped.
				_delay = value;
				_dispatcher.BeginInvoke(new Action(() =>
				   {
					   _delayTimer.Interval = new TimeSpan(0, 0, 0, 0, (value * 1000));
				   }));
			}
		}

		protected bool PopArmed
		{
			get
			{
				return _isPopupArmed;
			}
			set
			{
				_isPopupArmed = value;

				if (value) {
					_delayTimer.IsEnabled = true;
				}
				else {
					_delayTimer.IsEnabled = false;
				}
			}
		}

		public bool IsShowingOrArmed
		{
			get
			{
				return PopArmed || _wasPopupShown;
			}
		}

		private void OnDelayTimerTick(object sender, EventArgs e)
		{
			_dispatcher.Invoke(() =>
			{
				if (!PopArmed) {
					_delayTimer.IsEnabled = false;
					return;
				}

				PopArmed = false; // sets PopArmed=false and _delayTimer.IsEnabled=false

				_dialogService.Show(_popupBox);
				_wasPopupShown = true;
			}
			, System.Windows.Threading.DispatcherPriority.Render);
		}

		public void Display()
		{
			_dispatcher.BeginInvoke(new Action(() =>
			   {
				   // A repeated Display while armed leaves the running countdown alone.
				   if (PopArmed)
					   return;

				   PopArmed = true;
			   }));
		}

		protected void Hide(object state)
		{
			_dispatcher.BeginInvoke(new Action(() =>
			   {
				   // If popup has already been shown, hide it now
				   if (_wasPopupShown) {

					   if (_popupBox.IsOpen) {
						   _popupBox.Close();
					   }

					   _wasPopupShown = false;
				   }

				   PopArmed = false;
			   }));
		}

		public void SetMessage(string msg)
		{
			_dispatcher.BeginInvoke(new Action(() =>
			   {
				   _message = msg;
				   _popupBox.Message = msg;
			   }));
		}

		public void ClearPopUp()
		{
			Hide(null);
			// Hide only posts its work, so this trace line is written before the box is actually
			// closed.
			Trace.WriteLine("Popup: Closed");
		}
	}
}
