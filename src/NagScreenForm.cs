/*
 * Shows a trial reminder dialog on some calls, with its three buttons shuffled and Continue locked
 * behind a countdown. The constructor starts a one-second timer whose ticks count the Continue
 * caption down and then enable it. The FormClosing handler cancels every close until the countdown
 * finishes or the license button sets _AllowClosing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
namespace Velnofen.DeleakerVSPackage
{
	public partial class NagScreenForm
	{
		/// <summary>
		/// The caption shows 5, 4, 3, 2, 1, and the button unlocks on the tick that finds 0, so the
		/// wait is six ticks, about six seconds at the 1000 ms interval.
		/// </summary>
		private int _CurrentTickCount = 5;

		private string _ContinueBaseCaption;
		private bool _AllowClosing = false;

		private NagScreenForm()
		{
			InitializeComponent();
			_ContinueBaseCaption = buttonContinue.Text;
			timerContinueButton.Enabled = true;
			// Six random pair swaps. A pair can pick the same button twice, which leaves that
			// button where it is.
			for(int i = 0; i < 6; i++)
			{
				SwitchButtons();
			}
		}

		private static Random _Random = new Random((int)DateTime.Now.Ticks);

		public static DialogResult ShowNagScreenForm()
		{
			// Next(10) returns 0 to 9, so the dialog appears about one time in ten. Otherwise
			// Cancel comes back without showing anything.
			if(1 == NagScreenForm._Random.Next(10))
			{
				NagScreenForm Dlg = new NagScreenForm();

				return Dlg.ShowDialog();
			} else
			{
				return DialogResult.Cancel;
			}
		}

		private void SwitchButtons()
		{
			Button[] Buttons = {
				buttonBuy,
				buttonContinue,
				buttonEnterLicense
			};

			int B1 = _Random.Next(Buttons.Length);
			int B2 = _Random.Next(Buttons.Length);
			SwitchButtons(Buttons[B1], Buttons[B2]);
		}

		private void SwitchButtons(Button button1, Button button2)
		{
			Point t = button1.Location;
			Point t2 = button2.Location;
			button2.Location = t;
			button1.Location = t2;
		}

		private void buttonContinue_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void timerUpdateContinueButtonCaption_Tick(object sender, EventArgs e)
		{
			if(0 == _CurrentTickCount)
			{
				buttonContinue.Text = _ContinueBaseCaption;
				buttonContinue.Enabled = true;
				timerContinueButton.Enabled = false;
				_AllowClosing = true;
			} else
			{
				buttonContinue.Text = String.Format("{0} ({1})", _ContinueBaseCaption, _CurrentTickCount);
				_CurrentTickCount--;
			}
		}

		private void buttonBuy_Click(object sender, EventArgs e)
		{
			Process proc = new Process();
			Process.Start("http://shop.example/order.html");
		}

		private void NagScreenForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			if(false == _AllowClosing)
			{
				e.Cancel = true;
			}
		}

		private void buttonEnterLicense_Click(object sender, EventArgs e)
		{
			// This is set before Close so that the FormClosing handler lets this close through.
			_AllowClosing = true;
			DialogResult = System.Windows.Forms.DialogResult.OK;
			Close();
		}
	}
}
