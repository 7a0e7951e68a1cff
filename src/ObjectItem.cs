/*
 * Builds list rows for allocation views. ObjectItem shows an allocated object's caller location,
 * pointer and count, and StackEntryItem shows one stack frame. Both hide file names, function
 * names and line numbers unless the package reports that it is registered, and keep only the
 * extension, directory or module name.
 */
using System.Windows.Forms;
using System.IO;
using Microsoft.VisualStudio.Shell.Interop;
using DeleakerSDK;
namespace Velnofen.DeleakerVSPackage
{
	class ObjectItem : ListViewItem
	{
		public AllocatedObject AllocatedObject;
		/// <summary>
		/// Starts at 1 to match the count column that the constructor adds.
		/// </summary>
		public int HitCount = 1;

		public ObjectItem(AllocatedObject AllocatedObject, StackEntry pCaller)
		{
			// After Text the columns are pointer, path and count. The pointer is zero-padded to 8
			// hex digits for 32-bit processes and 16 otherwise, so 0x1a2b becomes 0x00001a2b.
			this.AllocatedObject = AllocatedObject;

			// Get pointer
			SubItems.Add("0x" + AllocatedObject.Value.ToString(AllocatedObject.Is32BitProcess ? "x8" : "x16"));

			string SourceFilePath;
			int SourceFileLine;
			
			if(pCaller != null)
			{
				SourceFilePath = pCaller.SourceFilePath;
				SourceFileLine = pCaller.SourceFileLine;	

				// Format caller
				if(DeleakerVSPackage._Package.Registered)
				{
					Text = string.Format("{0}, line {1}", Path.GetFileName(SourceFilePath), SourceFileLine);
				} else
				{
					Text = string.Format("?????{0}, line ? (file name and line number are available in full version)", Path.GetExtension(SourceFilePath), SourceFileLine);
				}
				if(DeleakerVSPackage._Package.Registered)
				{
					SubItems.Add(SourceFilePath);
				} else
				{
					SubItems.Add(Path.GetDirectoryName(SourceFilePath) + "\\?????" + Path.GetExtension(SourceFilePath));
				}
			} else
			{
				// With no caller frame, both the caption and the path column read <Unknown>, so
				// the row keeps the same number of columns.
				SourceFilePath = "<Unknown>";
				Text = "<Unknown>";
				SubItems.Add(SourceFilePath);
			}

			// Add Count
			SubItems.Add("1");
		}

		public override string ToString()
		{
			string ResultString = "";
			for(int i = 0; i < SubItems.Count; i++)
			{
				if(ResultString.Length > 0)
				{
					ResultString += "\t";
				}
				ResultString += SubItems[i].Text;
			}
			return ResultString;
		}
	}

	class StackEntryItem : ListViewItem
	{
		public StackEntry StackEntry;

		public StackEntryItem(StackEntry StackEntry)
		{
			this.StackEntry = StackEntry;


			if(DeleakerVSPackage._Package.Registered)
			{
				Text = this.StackEntry.Name;
			} else
			{
				if(this.StackEntry.ModulePath.Length > 0)
				{
					Text = Path.GetFileName(this.StackEntry.ModulePath) + "!(function name and line number are available in full version)";
				} else
				{
					// With no module path, the raw address is the only text that identifies the
					// frame.
					Text = this.StackEntry.Address.ToString(this.StackEntry.Is32BitProcess ? "x8" : "x16");
				}
			}

			if(DeleakerVSPackage._Package.Registered)
			{
				Text += " " + this.StackEntry.Address.ToString(this.StackEntry.Is32BitProcess ? "x8" : "x16");
			}
		}
	}
}
