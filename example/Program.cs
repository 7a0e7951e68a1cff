using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Velnofen.DeleakerVSPackage;

namespace Example
{
	/// <summary>
	/// Does Visual Studio's part and no more: creates the package, hosts the tool window in a plain
	/// frame, and collects once, as at the end of a debugging session.
	/// </summary>
	static class Program
	{
		[STAThread]
		static void Main()
		{
			new DeleakerVSPackage();
			ObjectsToolWindow ToolWindow = new ObjectsToolWindow();
			ObjectsControl Control = (ObjectsControl)ToolWindow.Window;
			Control.Dock = DockStyle.Fill;

			Form Frame = new Form();
			Frame.Text = ToolWindow.Caption;
			Frame.Width = 900;
			Frame.Height = 500;
			Frame.Controls.Add(Control);
			Frame.Shown += delegate
			{
				// The options page's defaults: Show Full Stack off, both filters on.
				Control.CollectAllocatedObjectsAsync(false,
					true, new string[] { "_ioinit" },                // stands for SettingsPage.FunctionsToSkip
					true, new string[] { "msvcr100d.dll" },          // stands for SettingsPage.IntermediateModules
					new List<string> { "c:/app/main.cpp", "c:/app/config.cpp" }, // stands for VSUtils.GetSolutionFiles()
					new List<string> { "c:/app/debug/app.exe" });    // stands for VSUtils.GetProjectOutputs()
			};
			Application.Run(Frame);
		}
	}
}
