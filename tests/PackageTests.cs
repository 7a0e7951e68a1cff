/*
 * Exercises the package's trial-mode behaviour through its public surface: the About box answers,
 * the leak-list tool window and its toolbar, the converter for settings string lists, and the nag
 * dialog. The nag test shows the modal dialog on the test thread and drives it from WinForms
 * timers. Their Tick handlers run inside the dialog's message loop, so each timer is started
 * before ShowNagScreenForm is called.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Resources;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using Velnofen.DeleakerVSPackage;

namespace Velnofen.DeleakerVSPackage.Tests
{
	public class PackageTests
	{
		[Fact]
		public void PackageStartsAsTheTrialAndAnswersTheAboutBox()
		{
			DeleakerVSPackage Package = new DeleakerVSPackage();
			string Name, Details, Id;
			uint Icon;

			// Constructing the package stores that instance in the static _Package field.
			Assert.Same(Package, DeleakerVSPackage._Package);
			Assert.False(Package.Registered);
			Package.OfficialName(out Name);
			Package.ProductDetails(out Details);
			Package.ProductID(out Id);
			Package.IdIcoLogoForAboutbox(out Icon);
			Assert.Equal("Deleaker", Name);
			Assert.StartsWith("Adding Deleaker to your project", Details);
			Assert.Equal("Add to Deleaker", Id);
			ResourceManager PackageResources = new ResourceManager("Velnofen.DeleakerVSPackage.VSPackage", typeof(DeleakerVSPackage).Assembly);
			// The icon id, as text, is the resource key in the package's VSPackage resources.
			Assert.IsType<Icon>(PackageResources.GetObject(Icon.ToString()));
		}

		[Fact]
		public void ObjectsToolWindowHostsTheLeakListWithItsToolbar()
		{
			ObjectsControl Control = Leaks.NewControl();
			ObjectsToolWindow Window = new ObjectsToolWindow();

			Assert.Equal("Dynamic Allocations", Window.Caption);
			Assert.IsType<ObjectsControl>(Window.Window);
			ToolStrip ToolStrip = Leaks.Find<ToolStrip>(Control, "toolStrip");
			Assert.Equal(new[] { "Refresh", "Copy", "Copy All", "Go To Source Code", "Show Full Stack", "Options" },
				ToolStrip.Items.Cast<ToolStripItem>().Select(Item => Item.Text).ToArray());
			Assert.All(ToolStrip.Items.Cast<ToolStripItem>(), Item => Assert.IsType<Bitmap>(Item.Image));
			// The trial hides file names and lines, so there is no source to go to.
			Assert.False(ToolStrip.Items["toolStripButtonGoToSourceCode"].Enabled);
		}

		[Fact]
		public void SettingsListsGoToTextAndBackThroughTheirConverter()
		{
			TypeConverter Converter = TypeDescriptor.GetProperties(typeof(SettingsPage))["FunctionsToSkip"].Converter;
			string[] Names = { "_ioinit", "AFX_MODULE_STATE::AFX_MODULE_STATE" };

			Assert.IsType<StringArrayConverter>(Converter);
			// Converting an array to text and back gives the same names in the same order.
			Assert.Equal(Names, Converter.ConvertFromInvariantString(Converter.ConvertToInvariantString(Names)));
			// Parsing trims each entry and drops empty ones, so " a ,, b c ," yields just "a" and
			// "b c".
			Assert.Equal(new[] { "a", "b c" }, Converter.ConvertFromString(" a ,, b c ,"));
		}

		[Fact]
		public void NagScreenHoldsUntilTheCountdownEndsOrALicenseIsClaimed()
		{
			Leaks.SetNagRandom(new FixedRandom(1));
			string Caption = null, Notice = null;
			bool ClosedEarly = true;
			System.Windows.Forms.Timer Timer = new System.Windows.Forms.Timer { Interval = 1500 };
			Timer.Tick += delegate
			{
				Timer.Stop();
				Form Nag = Application.OpenForms.OfType<NagScreenForm>().Single();
				Button Continue = (Button)Nag.Controls["buttonContinue"];
				Caption = Continue.Text + (Continue.Enabled ? "" : ", disabled");
				Notice = Nag.Controls["label1"].Text;
				// Close is refused while the countdown runs, so the form stays visible and
				// ClosedEarly ends false.
				Nag.Close();
				ClosedEarly = !Nag.Visible;
				((Button)Nag.Controls["buttonEnterLicense"]).PerformClick();
			};
			Timer.Start();

			// Clicking Enter License from the tick handler ends the dialog with OK.
			Assert.Equal(DialogResult.OK, NagScreenForm.ShowNagScreenForm());
			Assert.Matches(@"^Continue \([1-5]\), disabled$", Caption);
			Assert.False(ClosedEarly);
			Assert.StartsWith("This is the trial version of Deleaker.", Notice);

			// Continue does nothing until the countdown has ended, about six seconds in.
			int Clicks = 0;
			Timer = new System.Windows.Forms.Timer { Interval = 500 };
			Timer.Tick += delegate
			{
				Form Nag = Application.OpenForms.OfType<NagScreenForm>().First();
				((Button)Nag.Controls[++Clicks < 40 ? "buttonContinue" : "buttonEnterLicense"]).PerformClick();
			};
			// Continue is clicked every 500 ms, and the 40th tick, about 20 seconds in, clicks
			// Enter License instead.
			Timer.Start();
			// A Cancel result shows that Continue closed the dialog before the 40th tick.
			Assert.Equal(DialogResult.Cancel, NagScreenForm.ShowNagScreenForm());
			Timer.Stop();
			// The Continue click that worked came on tick 11 or later, that is, at least 5.5
			// seconds in at 500 ms per tick.
			Assert.True(Clicks >= 11);
		}
	}
}
