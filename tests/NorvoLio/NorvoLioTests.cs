using System;
using System.Collections;
using System.Drawing;
using System.Reflection;
using System.IO;
using System.Windows.Forms;
using NordaLio.MusicServer.Appli.NorvoLio;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl;
using NordaLio.MusicServer.Appli.NorvoLio.Resource;
using NordaLio.MusicServer.Appli.NorvoLio.Screen;
using Xunit;

namespace Tests.NorvoLio
{
	public class StartTests
	{
		// The start as GuiMain.Main makes it after the install stand-in: resources, then ScreenManager,
		// whose main screen is the launcher; closing it ends the library.
		[Fact]
		public void ScreenManagerReachesLauncher()
		{
			string dir = Path.Combine(Path.GetTempPath(), "nl" + Guid.NewGuid().ToString("N")) + "/";
			SetupStub.Program.Install(dir);
			try
			{
				MnResource.InitResource();
				ScreenManager sm = new ScreenManager();
				Assert.False(sm.InitError);
				Form launcher = sm.MainScreen;
				Assert.IsType<SmallScreen>(launcher);
				launcher.Show();
				Application.DoEvents();
				Assert.True(launcher.Visible);
				Assert.Equal(ScreenManager.LancherWinSize, launcher.Size);
				sm.Screen_ApliClose(launcher, new BaseScreen.ApliCloseEventArgs(launcher));
				Assert.True(launcher.IsDisposed);
			}
			finally { Directory.Delete(dir, true); }
		}
	}

	public class ControlTests
	{
		// PageDown in a list whose rows do not fill the view moves the focus to the last row and selects it.
		[Fact]
		public void PageDownOnShortListSelectsLastRow()
		{
			MnResource.InitResource();
			MnListView v = new MnListView();
			v.columns.Add(new MnListView.MNColumn(100));
			v.DispLine = 10;
			for (int n = 0; n < 3; n++)
			{
				int i = v.items.Add(new MnListView.MNListItem());
				v.items[i].data = n;
				v.items[i].subitems.Add(new MnListView.MNLD_String("row" + n));
			}
			typeof(MnListView).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(v, new object[] { new KeyEventArgs(Keys.Next) });
			ArrayList sel;
			v.GetSelectline(out sel);
			Assert.Equal(new object[] { 2 }, sel.ToArray());
		}

		// a control in the upper part of a dialog taller than two gradient bands gets the flat tiles
		// above the band painted behind it
		[Fact]
		public void DialogBackgroundAboveTheGradientBand()
		{
			MnResource.InitResource();
			using (Bitmap b = new Bitmap(200, 20))
			using (Graphics g = Graphics.FromImage(b))
			{
				DialogScreen2.CntrlWhiteBackDraw(new Point(10, 60), new Size(200, 20), g, 400);
				Assert.NotEqual(0, b.GetPixel(5, 5).A);
			}
		}

		// a dialog clicked on its body with the middle button stays put when the mouse then moves
		[Fact]
		public void DialogStaysAfterMiddleClick()
		{
			MnResource.InitResource();
			using (DialogScreen d = new DialogScreen())
			{
				d.StartPosition = FormStartPosition.Manual;
				d.Bounds = new Rectangle(20, 20, 200, 150);
				d.Show();
				Application.DoEvents();
				Point at = d.Location;
				foreach (string m in new[] { "OnMouseDown", "OnMouseUp", "OnMouseMove" })
					typeof(DialogScreen).GetMethod(m, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(d, new object[] { new MouseEventArgs(m == "OnMouseMove" ? MouseButtons.None : MouseButtons.Middle, 1, m == "OnMouseMove" ? 110 : 100, 75, 0) });
				Assert.Equal(at, d.Location);
			}
		}
	}
}
