using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Velnofen.DeleakerVSPackage;

namespace Velnofen.DeleakerVSPackage.Tests
{
	/// <summary>
	/// Writes the objects file that the SDK stand-in reads, and hosts the tool window's control in a
	/// form, as Visual Studio hosts it, with the package created first.
	/// </summary>
	class Leaks
	{
		private StringBuilder _Lines = new StringBuilder();

		public Leaks Object(ulong Value, params string[] Frames)
		{
			_Lines.AppendFormat("object\t16\t{0:x}\t32\n", Value);
			foreach(string Frame in Frames)
			{
				_Lines.Append(Frame).Append('\n');
			}
			return this;
		}

		/// <summary>
		/// A frame in the user's module app.exe; the address follows the file and line.
		/// </summary>
		public static string App(string Name, string File, int Line)
		{
			return Frame(Name, File, Line, "/proj/app.exe");
		}

		public static string Frame(string Name, string File, int Line, string Module)
		{
			int Address = (File + Line + Module).GetHashCode() & 0x7fffffff;
			return string.Join("\t", "frame", Address.ToString("x"), Name, Name, File, Line.ToString(), Module);
		}

		public void Write()
		{
			string Path = System.IO.Path.GetTempFileName();
			File.WriteAllText(Path, _Lines.ToString());
			Environment.SetEnvironmentVariable("DELEAKER_OBJECTS", Path);
		}

		public static List<string> SolutionFiles = new List<string> { "/proj/main.cpp", "/proj/util.h" };
		public static List<string> ProjectOutputs = new List<string> { "/proj/app.exe" };

		public static ObjectsControl NewControl()
		{
			if(DeleakerVSPackage._Package == null)
			{
				new DeleakerVSPackage();
			}
			// The nag screen shows at random after a collection; here it never does.
			SetNagRandom(new FixedRandom(0));
			ObjectsControl Control = (ObjectsControl)new ObjectsToolWindow().Window;
			Form Host = new Form();
			Host.Controls.Add(Control);
			Host.Show();
			return Control;
		}

		public static void Collect(ObjectsControl Control, bool ShowFullStack = true, bool SkipFunctionsToSkip = false,
			bool SkipExternalLeaks = false)
		{
			Control.CollectAllocatedObjectsAsync(ShowFullStack, SkipFunctionsToSkip, new string[] { "_ioinit" },
				SkipExternalLeaks, new string[] { "MSVCR100D.dll" }, SolutionFiles, ProjectOutputs);
		}

		public static T Find<T>(Control Control, string Name) where T : Control
		{
			return (T)Control.Controls.Find(Name, true)[0];
		}

		public static void SetNagRandom(Random Random)
		{
			typeof(NagScreenForm).GetField("_Random", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, Random);
		}
	}

	class FixedRandom : Random
	{
		private int _Value;
		public FixedRandom(int Value) { _Value = Value; }
		public override int Next(int maxValue) { return _Value % maxValue; }
	}
}
