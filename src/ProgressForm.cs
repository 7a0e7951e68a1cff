/*
 * Holds the flag that the closing handler checks. Cancel and Close set it to let the form close.
 */
using System.Windows.Forms;
namespace Velnofen.DeleakerVSPackage
{
	public partial class ProgressForm
	{
        private bool AllowClosing = false;
	}
}
