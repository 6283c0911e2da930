using System;
using System.IO;
using System.Windows.Forms;
using NordaLio.MusicServer.Appli.NorvoLio;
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
}
