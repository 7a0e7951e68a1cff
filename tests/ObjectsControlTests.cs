/*
 * Drives ObjectsControl as its users do: each test writes an objects file with Leaks, creates a
 * hosted control with NewControl, calls Collect, then reads the rows back through Column or the
 * stack list. Collect returns only when the collection has ended, because the progress form is
 * shown with ShowDialog, so assertions can follow it directly. Every Collect passes the same
 * solution files, project outputs, "_ioinit" as the function to skip and "MSVCR100D.dll" as the
 * intermediate module. The expected texts are the trial texts, in which file names, function names
 * and lines are masked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static Velnofen.DeleakerVSPackage.Tests.Leaks;

namespace Velnofen.DeleakerVSPackage.Tests
{
	public class ObjectsControlTests
	{
		/// <summary>
		/// Presses Cancel on the progress form at the first message dispatched once it is shown.
		/// </summary>
		private class CancelOnFirstMessage : IMessageFilter
		{
			public ProgressForm Progress;

			/// <summary>
			/// ShowDialog's modal loop dispatches messages, so this filter runs while the dialog is
			/// up; the null check makes it press Cancel once, and returning false lets every
			/// message through unchanged.
			/// </summary>
			public bool PreFilterMessage(ref Message m)
			{
				ProgressForm Shown = Application.OpenForms.OfType<ProgressForm>().FirstOrDefault();
				if(Progress == null && Shown != null && Shown.Visible)
				{
					Progress = Shown;
					Progress.buttonCancelEnumerating.PerformClick();
				}
				return false;
			}
		}

		/// <summary>
		/// Reads sub-item Index of every row in display order; the designer's columns are 0 Caller,
		/// 1 Pointer, 2 Source File and 3 Count.
		/// </summary>
		private static string[] Column(ObjectsControl Control, int Index)
		{
			return Find<ListView>(Control, "listViewObjects").Items.Cast<ListViewItem>().Select(Item => Item.SubItems[Index].Text).ToArray();
		}

		[Fact]
		public void CollectionGroupsEqualStacksIntoCountsWithTrialTexts()
		{
			new Leaks()
				.Object(0x1000, App("Leak", "/proj/main.cpp", 10), App("main", "/proj/main.cpp", 20))
				.Object(0x2000, App("Leak", "/proj/main.cpp", 10), App("main", "/proj/main.cpp", 20))
				.Object(0x3000, App("Make", "/proj/main.cpp", 30), App("main", "/proj/main.cpp", 20))
				.Write();
			ObjectsControl Control = NewControl();

			Collect(Control);

			// The first two objects have equal frames, so one stack and one row with count 2; rows
			// keep the order in which their first object arrived.
			Assert.Equal(new[] { "0x00001000", "0x00003000" }, Column(Control, 1));
			Assert.Equal(new[] { "2", "1" }, Column(Control, 3));
			Assert.Equal("?????.cpp, line ? (file name and line number are available in full version)", Column(Control, 0)[0]);
			Assert.Equal("/proj\\?????.cpp", Column(Control, 2)[0]);

			// A new collection replaces the rows.
			new Leaks().Object(0x4000, App("Leak", "/proj/main.cpp", 10)).Write();
			Collect(Control);
			Assert.Equal(new[] { "0x00004000" }, Column(Control, 1));
		}

		[Fact]
		public void CancelClosesTheProgressFormAndDropsLaterObjects()
		{
			Leaks Leaks = new Leaks();
			// Enough objects that the enumeration is still running when the first dispatched
			// message presses Cancel.
			for(int i = 0; i < 20000; i++)
			{
				Leaks.Object((ulong)i, App("Leak", "/proj/main.cpp", 10));
			}
			Leaks.Write();
			ObjectsControl Control = NewControl();
			CancelOnFirstMessage Filter = new CancelOnFirstMessage();
			Application.AddMessageFilter(Filter);

			Collect(Control);

			Application.RemoveMessageFilter(Filter);
			// The SDK goes on to report every object; the rows keep only those before Cancel.
			DateTime Deadline = DateTime.Now.AddSeconds(60);
			// The SDK keeps calling OnProgress after Cancel, and its BeginInvoke updates still
			// reach the closed form; DoEvents pumps them until the bar reaches 20000 or a minute
			// passes.
			while(Filter.Progress.progressBarEnumerating.Value < 20000 && DateTime.Now < Deadline)
			{
				Application.DoEvents();
			}
			Assert.Equal(20000, Filter.Progress.progressBarEnumerating.Value);
			Assert.Equal("Collecting allocated objects...", Filter.Progress.labelInProgress.Text);
			// EndCollection nulled the list at Cancel, so OnNewObject dropped the rest and the
			// counts sum to fewer than 20000.
			Assert.True(Column(Control, 3).Sum(int.Parse) < 20000);
		}

		[Fact]
		public void ExternalLeaksAreHiddenUnlessTheFirstNonIntermediateModuleIsAProjectOutput()
		{
			// Traced through IsExternalLeak: 0x1 starts in app.exe, a project output, so it stays;
			// 0x2 passes over msvcr100d.dll, matched without case, then reaches app.exe and stays;
			// 0x3 stops at kernel32.dll, which is not an output; 0x4 has only intermediate frames,
			// so the loop ends and it counts as external.
			new Leaks()
				.Object(0x1, App("Leak", "/proj/main.cpp", 1))
				.Object(0x2, Frame("malloc", "/crt/malloc.c", 2, "/win/msvcr100d.dll"), App("Leak", "/proj/main.cpp", 2))
				.Object(0x3, Frame("HeapAlloc", "", 0, "/win/kernel32.dll"), App("Leak", "/proj/main.cpp", 3))
				.Object(0x4, Frame("malloc", "/crt/malloc.c", 4, "/win/msvcr100d.dll"))
				.Write();
			ObjectsControl Control = NewControl();

			Collect(Control, SkipExternalLeaks: true);
			Assert.Equal(new[] { "0x00000001", "0x00000002" }, Column(Control, 1));

			Collect(Control, SkipExternalLeaks: false);
			Assert.Equal(4, Column(Control, 1).Length);
		}

		[Fact]
		public void KnownLeaksAreHiddenOnlyWhenSkipped()
		{
			// Only 0x2 has a frame named "_ioinit", so only it is a known leak.
			new Leaks()
				.Object(0x1, App("Leak", "/proj/main.cpp", 1))
				.Object(0x2, Frame("_ioinit", "/crt/ioinit.c", 2, "/win/msvcr100d.dll"), App("main", "/proj/main.cpp", 2))
				.Write();
			ObjectsControl Control = NewControl();

			Collect(Control, SkipFunctionsToSkip: true);
			Assert.Equal(new[] { "0x00000001" }, Column(Control, 1));

			Collect(Control, SkipFunctionsToSkip: false);
			Assert.Equal(2, Column(Control, 1).Length);
		}

		[Fact]
		public void CallerIsTheFirstEntryInASolutionFile()
		{
			// For 0x1, malloc.c is not a solution file but util.h is, so util.h gives the caller;
			// 0x2 has no entry in a solution file, so FindCaller returns null and both columns
			// show "<Unknown>".
			new Leaks()
				.Object(0x1, Frame("malloc", "/crt/malloc.c", 1, "/win/msvcr100d.dll"), App("Make", "/proj/util.h", 1), App("main", "/proj/main.cpp", 1))
				.Object(0x2, Frame("malloc", "/crt/malloc.c", 2, "/win/msvcr100d.dll"), App("Other", "/other/other.cpp", 2))
				.Write();
			ObjectsControl Control = NewControl();

			Collect(Control);

			Assert.StartsWith("?????.h, line ?", Column(Control, 0)[0]);
			Assert.Equal(new[] { "/proj\\?????.h", "<Unknown>" }, Column(Control, 2));
			Assert.Equal("<Unknown>", Column(Control, 0)[1]);
		}

		[Fact]
		public void SelectingALeakShowsItsStackFullOrOnlyUserEntries()
		{
			new Leaks()
				.Object(0x1, Frame("malloc", "/crt/malloc.c", 1, "/win/msvcr100d.dll"), App("Leak", "/proj/main.cpp", 1), Frame("start", "", 0, ""))
				.Write();
			ObjectsControl Control = NewControl();
			ListView Objects = Find<ListView>(Control, "listViewObjects");
			ListView Stack = Find<ListView>(Control, "listViewStack");

			// With the full stack off only the main.cpp entry is a solution file, so the stack
			// list has one row.
			Collect(Control, ShowFullStack: false);
			Objects.Items[0].Selected = true;
			Assert.Equal(new[] { "app.exe!(function name and line number are available in full version)" },
				Stack.Items.Cast<ListViewItem>().Select(Item => Item.Text).ToArray());

			Collect(Control, ShowFullStack: true);
			Objects.Items[0].Selected = true;
			Assert.Equal(3, Stack.Items.Count);
			Assert.Equal("msvcr100d.dll!(function name and line number are available in full version)", Stack.Items[0].Text);
			Assert.Matches("^[0-9a-f]{8}$", Stack.Items[2].Text);
		}

		[Fact]
		public void ColumnClickSortsCountsAsIntegersAndReversesOnTheSameColumn()
		{
			Leaks Leaks = new Leaks();
			// Three stacks with 9, 10 and 2 objects; sorting as text would order the counts "10",
			// "2", "9".
			foreach(int Count in new[] { 9, 10, 2 })
			{
				for(int i = 0; i < Count; i++)
				{
					Leaks.Object((ulong)(Count * 100 + i), App("Leak", "/proj/main.cpp", Count));
				}
			}
			Leaks.Write();
			ObjectsControl Control = NewControl();
			Collect(Control);
			ListView Objects = Find<ListView>(Control, "listViewObjects");
			// OnColumnClick is protected, so it is invoked through reflection to raise ColumnClick
			// without a mouse.
			Action<int> Click = Index => typeof(ListView).GetMethod("OnColumnClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
				.Invoke(Objects, new object[] { new ColumnClickEventArgs(Index) });

			Click(3);
			Assert.Equal(new[] { "2", "9", "10" }, Column(Control, 3));
			Click(3);
			Assert.Equal(new[] { "10", "9", "2" }, Column(Control, 3));
			// A new column starts ascending; the rows' pointers are their first objects, 200, 900
			// and 1000, shown as hex text.
			Click(1);
			Assert.Equal(new[] { "0x000000c8", "0x00000384", "0x000003e8" }, Column(Control, 1));
		}

		[Fact]
		public void CopyPutsTheSelectedRowsOrAllRowsOnTheClipboard()
		{
			new Leaks().Object(0x1, App("Leak", "/proj/main.cpp", 1)).Object(0x2, App("Make", "/proj/main.cpp", 2)).Write();
			ObjectsControl Control = NewControl();
			Collect(Control);
			ListView Objects = Find<ListView>(Control, "listViewObjects");
			ToolStrip ToolStrip = Find<ToolStrip>(Control, "toolStrip");

			Objects.Items[1].Selected = true;
			ToolStrip.Items["toolStripButtonCopy"].PerformClick();
			Assert.Equal(Objects.Items[1].ToString(), Clipboard.GetText());

			ToolStrip.Items["toolStripButtonCopyAll"].PerformClick();
			Assert.Equal(Objects.Items[0] + Environment.NewLine + Objects.Items[1], Clipboard.GetText());
		}
	}
}
