// ICFModule2 exists nowhere in the first commit: written from its callers (ICFSetting2.Main and
// Screen/BaseScreen). It authorises the suite's programs in the firewall through the firewall
// manager (McIcfWrapperLib.IcfManagerClass) and reads the start-up entry as 010's ICFModule does.
using System;
using System.IO;
using Microsoft.Win32;

namespace NordaLio.MusicServer.Appli.MCIcfSetting2.Icf2
{
	public class ICFModule2
	{
		private const string RUN_REG_SUBKEY = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Run";
		private const string REG_VALNAME_AUTOLINK = "AUTOLINK";

		/// <summary>The programs authorised in the firewall, in the install folder (this assembly's folder).</summary>
		private static readonly string[] AppliFile = {
			"MimeLia.exe", "McPccdService.exe", "McFolderWatcher.exe", "McWLANSearch.exe", "McAutoLink.exe",
			"McTaskTray.exe", "McLogViewer.exe", "MCMachineRegist.exe", "CompactDatabase.exe" };

		private McIcfWrapperLib.IIcfManager ICFManager;
		private int launchResult = -1;

		/// <summary>Set by the screen when Apply runs.</summary>
		public bool actapply;

		public ICFModule2()
		{
			actapply = false;
		}

		/// <summary>Starts the firewall manager; false when it cannot be used.</summary>
		public bool Init()
		{
			try
			{
				ICFManager = new McIcfWrapperLib.IcfManagerClass();
				ICFManager.Init();
			}
			catch
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// The launch status from the start-up entry (Run\AUTOLINK): 1 the setup's entry names an
		/// existing program (started after the installation), 2 no such entry, 0 the entry could not
		/// be read. With delete true the entry is removed afterwards.
		/// </summary>
		public int ReadRegLaunchStatus(bool delete)
		{
			int rtn = 2;
			try
			{
				RegistryKey regKey = Registry.LocalMachine.OpenSubKey(RUN_REG_SUBKEY, delete);
				if (regKey != null)
				{
					string a = (string)regKey.GetValue(REG_VALNAME_AUTOLINK);
					if (a != null && File.Exists(a))
					{
						rtn = 1;
					}
					if (delete)
					{
						regKey.DeleteValue(REG_VALNAME_AUTOLINK, false);
					}
					regKey.Close();
				}
			}
			catch
			{
				rtn = 0;
			}
			return rtn;
		}

		/// <summary>
		/// 1: started after the installation and every program is already authorised (no screen);
		/// 0: some program is not authorised; 2: not started after the installation (the screen opens).
		/// </summary>
		public int CheckDialogOpen(int status)
		{
			if (status != 1)
			{
				return 2;
			}
			if (CheckWindowsFirewallIsOn() == 0)
			{
				return 1;
			}
			for (int i = 0; i < AppliFile.Length; i++)
			{
				if (CheckAppICFEnabled(GetAppliPath(i)) != 0)
				{
					return 0;
				}
			}
			return 1;
		}

		/// <summary>As 010's ICFModule.LaunchHTML, which does nothing.</summary>
		public void LaunchHTML(int launchmode)
		{
		}

		/// <summary>Ends the pre-check with its result (-1 failure, else CheckDialogOpen's value).</summary>
		public void PreFinish(int result)
		{
			launchResult = result;
			if (ICFManager != null)
			{
				ICFManager.Finish();
			}
		}

		/// <summary>Ends the screen's use of the firewall manager.</summary>
		public void UIClose()
		{
			if (ICFManager != null)
			{
				ICFManager.Finish();
			}
		}

		/// <summary>Releases the firewall manager.</summary>
		public void Finish()
		{
			ICFManager = null;
		}

		/// <summary>1 when the firewall is on, 0 when it is off.</summary>
		public int CheckWindowsFirewallIsOn()
		{
			return ICFManager.IsFirewallOn() ? 1 : 0;
		}

		public string GetAppliName(int i)
		{
			return Path.GetFileNameWithoutExtension(AppliFile[i]);
		}

		public string GetAppliPath(int i)
		{
			return Path.Combine(Path.GetDirectoryName(typeof(ICFModule2).Assembly.Location), AppliFile[i]);
		}

		/// <summary>0 when the program is authorised and enabled in the firewall, 1 when not.</summary>
		public int CheckAppICFEnabled(string path)
		{
			return ICFManager.IsAppEnabled(path) ? 0 : 1;
		}

		/// <summary>1 authorised (not blocked), 2 blocked (not authorised), 0 the firewall is off.</summary>
		public int CheckAppIsAuthorized(string name)
		{
			if (!ICFManager.IsFirewallOn())
			{
				return 0;
			}
			return ICFManager.IsAppAuthorized(name) ? 1 : 2;
		}

		/// <summary>Adds the program to the authorised programs: 1 done, 0 failed (no such program).</summary>
		public int SetAppliFirewallAuthorize(string path, string name)
		{
			return ICFManager.AuthorizeApp(path, name) ? 1 : 0;
		}

		/// <summary>Lets the authorised program through the firewall: 0 done, 1 failed.</summary>
		public int SetAppliFirewallOff(string path, string name)
		{
			return ICFManager.EnableApp(path, name) ? 0 : 1;
		}
	}
}
