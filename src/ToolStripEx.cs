using System;
using System.Windows.Forms;

namespace Velnofen.DeleakerVSPackage
{
	// Fix annoying ToolStrip behavior that when Tool Window is docked and active, and you press one of the ToolStrip buttons, 
	// the Tool Window becomes inactive
	public class ToolStripEx : ToolStrip
	{
		// WM_MOUSEACTIVATE  return codes
		internal const uint WM_MOUSEACTIVATE = 0x0021u;
		internal const uint MA_ACTIVATE = 0x0001u;
		internal const uint MA_ACTIVATEANDEAT = 0x0002u;
		internal const uint MA_NOACTIVATE = 0x0003u;
		internal const uint MA_NOACTIVATEANDEAT = 0x0004u;

		protected override void WndProc(ref Message m)
		{
			// Base handling runs first so that its activation result can be changed.
			base.WndProc(ref m);

			if(m.Msg == WM_MOUSEACTIVATE)
			{
				// MA_ACTIVATE activates the window without discarding the click, so the button
				// still acts on that click.
				if(m.Result == (IntPtr)MA_ACTIVATEANDEAT)
				{
					m.Result = (IntPtr)MA_ACTIVATE;
				}
			}
		}
	}
}
