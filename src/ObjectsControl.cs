using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using DeleakerSDK;
using EnvDTE;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;

namespace Velnofen.DeleakerVSPackage
{
	/// <summary>
	/// The leak list hosted by ObjectsToolWindow: collects the objects that the SDK reports, one row
	/// per allocation stack, and shows the stack of the selected row.
	/// </summary>
	public partial class ObjectsControl : UserControl, NativeMethods.IDeNewObjectCallback
	{
		private ProgressForm _ProgressForm;
		/// <summary>
		/// The objects of the collection in progress; null once it has ended, so that objects that
		/// arrive after Cancel are dropped.
		/// </summary>
		private List<AllocatedObject> _AllocatedObjects;

		// The options and the solution data of the last collection.
		private bool _ShowFullStack;
		private bool _SkipFunctionsToSkip;
		private string[] _FunctionsToSkip;
		private bool _SkipExternalLeaks;
		private string[] _IntermediateModules;
		private List<string> _SolutionFiles = new List<string>();
		private List<string> _ProjectOutputs = new List<string>();

		private int _SortColumn = -1;
		private SortOrder _SortOrder = SortOrder.None;

		/// <summary>
		/// Touches no Visual Studio service, so the tool window can be created before the shell
		/// is ready.
		/// </summary>
		public ObjectsControl()
		{
			InitializeComponent();
			// The trial hides file names and lines, so there is no source code to go to.
			toolStripButtonGoToSourceCode.Enabled = DeleakerVSPackage._Package.Registered;
			DeleakerVSPackage._Package.PropertyChanged += Package_PropertyChanged;
		}

		/// <summary>
		/// Reads the options and the solution from Visual Studio, then collects with them.
		/// </summary>
		public void CollectAllocatedObjectsAsync()
		{
			DeleakerVSPackage Package = DeleakerVSPackage._Package;
			List<string> ProjectOutputs = VSUtils.GetProjectOutputs();
			CollectAllocatedObjectsAsync(
				(bool)Package.GetProperty("Settings", "ShowFullStack"),
				(bool)Package.GetProperty("Settings", "SkipFunctionsToSkip"),
				(string[])Package.GetProperty("Settings", "FunctionsToSkip"),
				(bool)Package.GetProperty("Settings", "SkipExternalLeaks"),
				(string[])Package.GetProperty("Settings", "IntermediateModules"),
				VSUtils.GetSolutionFiles(),
				ProjectOutputs != null ? ProjectOutputs : new List<string>());
		}

		/// <summary>
		/// Enumerates the SDK's objects on a background thread while ProgressForm is shown over
		/// the tool window, then fills the list; solution files and project outputs are lower-case.
		/// </summary>
		internal void CollectAllocatedObjectsAsync(bool ShowFullStack, bool SkipFunctionsToSkip, string[] FunctionsToSkip,
			bool SkipExternalLeaks, string[] IntermediateModules, List<string> SolutionFiles, List<string> ProjectOutputs)
		{
			_ShowFullStack = ShowFullStack;
			toolStripButtonShowFullStack.Checked = ShowFullStack;
			_SkipFunctionsToSkip = SkipFunctionsToSkip;
			_FunctionsToSkip = FunctionsToSkip;
			_SkipExternalLeaks = SkipExternalLeaks;
			_IntermediateModules = IntermediateModules;
			_SolutionFiles = SolutionFiles;
			_ProjectOutputs = ProjectOutputs;

			listViewObjects.Items.Clear();
			listViewStack.Items.Clear();

			lock(this)
			{
				_AllocatedObjects = new List<AllocatedObject>();
			}
			_ProgressForm = new ProgressForm();
			_ProgressForm.buttonCancelEnumerating.Click += buttonCancelEnumerating_Click;

			System.Threading.Thread Thread = new System.Threading.Thread(EnumAllocatedObjects);
			Thread.IsBackground = true;
			Thread.Start();
			_ProgressForm.ShowDialog(this);
			_ProgressForm.Dispose();

			if(false == DeleakerVSPackage._Package.Registered)
			{
				NagScreenForm.ShowNagScreenForm();
			}
		}

		private void EnumAllocatedObjects()
		{
			NativeMethods.DeleakerSDK_EnumAllocatedObjects(this);
		}

		private void buttonCancelEnumerating_Click(object sender, EventArgs e)
		{
			EndCollection();
		}

		/// <summary>
		/// Runs on the UI thread once, when the SDK finishes or Cancel is pressed, whichever is first.
		/// </summary>
		private void EndCollection()
		{
			List<AllocatedObject> AllocatedObjects;
			lock(this)
			{
				AllocatedObjects = _AllocatedObjects;
				_AllocatedObjects = null;
			}
			if(AllocatedObjects == null)
				return;

			_ProgressForm.Close();
			FillObjects(AllocatedObjects);
		}

		#region IDeNewObjectCallback Members

		public void OnNewObject(NativeMethods.IDeObject pObject)
		{
			AllocatedObject AllocatedObject = new AllocatedObject(pObject);
			Marshal.ReleaseComObject(pObject);
			lock(this)
			{
				if(_AllocatedObjects != null)
					_AllocatedObjects.Add(AllocatedObject);
			}
		}

		public void OnInfo(string Message)
		{
			ProgressForm ProgressForm = _ProgressForm;
			BeginInvoke((MethodInvoker)delegate { ProgressForm.labelInProgress.Text = Message; });
		}

		public void OnProgress(int nCurrent, int nTotal)
		{
			ProgressForm ProgressForm = _ProgressForm;
			BeginInvoke((MethodInvoker)delegate
			{
				ProgressForm.progressBarEnumerating.Maximum = nTotal;
				ProgressForm.progressBarEnumerating.Value = nCurrent;
			});
		}

		public void OnFinished()
		{
			BeginInvoke((MethodInvoker)EndCollection);
		}

		#endregion

		/// <summary>
		/// Objects with equal stacks make one row, whose count is the number of them.
		/// </summary>
		private void FillObjects(List<AllocatedObject> AllocatedObjects)
		{
			Dictionary<StackTrace, ObjectItem> Items = new Dictionary<StackTrace, ObjectItem>();
			listViewObjects.BeginUpdate();
			foreach(AllocatedObject AllocatedObject in AllocatedObjects)
			{
				if(_SkipFunctionsToSkip && IsKnownLeak(AllocatedObject, _FunctionsToSkip))
					continue;
				if(_SkipExternalLeaks && IsExternalLeak(AllocatedObject, _IntermediateModules, _ProjectOutputs))
					continue;

				ObjectItem Item;
				if(Items.TryGetValue(AllocatedObject.StackTrace, out Item))
				{
					Item.HitCount++;
					Item.SubItems[columnHeaderCount.Index].Text = Item.HitCount.ToString();
				} else
				{
					Item = new ObjectItem(AllocatedObject, FindCaller(AllocatedObject, _SolutionFiles));
					Items.Add(AllocatedObject.StackTrace, Item);
					listViewObjects.Items.Add(Item);
				}
			}
			listViewObjects.EndUpdate();
		}

		/// <summary>
		/// A known leak has a stack entry named as one of the functions to skip.
		/// </summary>
		internal static bool IsKnownLeak(AllocatedObject AllocatedObject, string[] FunctionsToSkip)
		{
			foreach(StackEntry Entry in AllocatedObject.StackTrace.StackEntries)
			{
				if(Array.IndexOf(FunctionsToSkip, Entry.Name) >= 0)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Going down the stack from the allocation, intermediate modules are passed over; the leak
		/// is internal only when the first other module is a project output.
		/// </summary>
		internal static bool IsExternalLeak(AllocatedObject AllocatedObject, string[] IntermediateModules, List<string> ProjectOutputs)
		{
			foreach(StackEntry Entry in AllocatedObject.StackTrace.StackEntries)
			{
				string ModuleName = Path.GetFileName(Entry.ModulePath);
				bool Intermediate = Array.Exists(IntermediateModules, delegate(string Module)
				{
					return string.Equals(Module, ModuleName, StringComparison.OrdinalIgnoreCase);
				});
				if(false == Intermediate)
					return false == ProjectOutputs.Contains(Entry.ModulePath.ToLowerInvariant());
			}
			return true;
		}

		/// <summary>
		/// The caller is the first stack entry in a file of the solution; null when there is none.
		/// </summary>
		internal static StackEntry FindCaller(AllocatedObject AllocatedObject, List<string> SolutionFiles)
		{
			foreach(StackEntry Entry in AllocatedObject.StackTrace.StackEntries)
			{
				if(IsSolutionFile(Entry, SolutionFiles))
					return Entry;
			}
			return null;
		}

		private static bool IsSolutionFile(StackEntry Entry, List<string> SolutionFiles)
		{
			return Entry.SourceFilePath != null && SolutionFiles.Contains(Entry.SourceFilePath.ToLowerInvariant());
		}

		/// <summary>
		/// The full stack, or only the entries in files of the solution.
		/// </summary>
		internal static List<StackEntry> GetShownStackEntries(StackTrace StackTrace, bool ShowFullStack, List<string> SolutionFiles)
		{
			List<StackEntry> Entries = new List<StackEntry>();
			foreach(StackEntry Entry in StackTrace.StackEntries)
			{
				if(ShowFullStack || IsSolutionFile(Entry, SolutionFiles))
					Entries.Add(Entry);
			}
			return Entries;
		}

		private void FillStack()
		{
			listViewStack.Items.Clear();
			if(listViewObjects.SelectedItems.Count == 0)
				return;

			ObjectItem Item = (ObjectItem)listViewObjects.SelectedItems[0];
			foreach(StackEntry Entry in GetShownStackEntries(Item.AllocatedObject.StackTrace, _ShowFullStack, _SolutionFiles))
			{
				listViewStack.Items.Add(new StackEntryItem(Entry));
			}
		}

		private void listViewObjects_SelectedIndexChanged(object sender, EventArgs e)
		{
			FillStack();
		}

		/// <summary>
		/// Forwarded by the package from the settings page, which is the sender.
		/// </summary>
		private void Package_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if(e.PropertyName == "ShowFullStack")
			{
				_ShowFullStack = ((SettingsPage)sender).ShowFullStack;
				toolStripButtonShowFullStack.Checked = _ShowFullStack;
				FillStack();
			}
		}

		/// <summary>
		/// The Count column sorts as integers, the others as text; the same column again reverses
		/// the order.
		/// </summary>
		private void listViewObjects_ColumnClick(object sender, ColumnClickEventArgs e)
		{
			if(e.Column == _SortColumn && _SortOrder == SortOrder.Ascending)
			{
				_SortOrder = SortOrder.Descending;
			} else
			{
				_SortOrder = SortOrder.Ascending;
			}
			_SortColumn = e.Column;
			listViewObjects.ListViewItemSorter = new ObjectListViewItemComparer(e.Column, e.Column == columnHeaderCount.Index, _SortOrder);
			listViewObjects.Sort();
		}

		private void CopyItems(IEnumerable Items)
		{
			List<string> Lines = new List<string>();
			foreach(ObjectItem Item in Items)
			{
				Lines.Add(Item.ToString());
			}
			if(Lines.Count > 0)
			{
				Clipboard.SetText(string.Join(Environment.NewLine, Lines.ToArray()));
			}
		}

		private void toolStripButtonCopy_Click(object sender, EventArgs e)
		{
			CopyItems(listViewObjects.SelectedItems);
		}

		private void toolStripButtonCopyAll_Click(object sender, EventArgs e)
		{
			CopyItems(listViewObjects.Items);
		}

		private void toolStripButtonRefresh_Click(object sender, EventArgs e)
		{
			CollectAllocatedObjectsAsync();
		}

		private void toolStripButtonGoToSourceCode_Click(object sender, EventArgs e)
		{
			if(listViewStack.SelectedItems.Count == 0)
				return;

			StackEntry Entry = ((StackEntryItem)listViewStack.SelectedItems[0]).StackEntry;
			DTE DTE = (DTE)Package.GetGlobalService(typeof(SDTE));
			DTE.ItemOperations.OpenFile(Entry.SourceFilePath, EnvDTE.Constants.vsViewKindCode);
			((TextSelection)DTE.ActiveDocument.Selection).GotoLine(Entry.SourceFileLine, true);
		}

		private void toolStripButtonShowFullStack_Click(object sender, EventArgs e)
		{
			DeleakerVSPackage._Package.SetProperty("Settings", "ShowFullStack", toolStripButtonShowFullStack.Checked);
		}

		private void toolStripButtonOptions_Click(object sender, EventArgs e)
		{
			DeleakerVSPackage._Package.ShowOptionPage(typeof(SettingsPage));
		}
	}
}
