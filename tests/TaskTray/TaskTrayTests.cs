/*
 * Drives the task-tray control on the test thread, calling its private menu handlers, timer tick
 * and status refresh by reflection. Each test then checks the tray icon, its text and the menu
 * items. Before the control is created, Tray sets up a fresh world: an install under a temp
 * folder, one watched music folder in the Import list, script programs that append their arguments
 * to a log, and cleared service status values. Service state reaches the control only through the
 * startup values that Status writes, which are read on each tick or refresh. Library scans are
 * observed through Events, Imported and WaitUntil, which pump messages while they wait.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using NordaLio.MusicServer.Appli.McTaskTray;
using NordaLio.MusicServer.Library.McVirtualMan;
using Xunit;

namespace TaskTrayTests
{
	// The tray control as Main builds it, over the install stand-in in a temp folder with one watched
	// folder; the programs it starts are small scripts there that log their arguments.
	public class Tray : IDisposable
	{
		/// <summary>
		/// These flags cover the control's constants, private fields and static members alike.
		/// </summary>
		const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;
		/// <summary>
		/// A const field, so its literal is read with GetRawConstantValue instead of GetValue.
		/// </summary>
		public static readonly string Key = (string)typeof(TrayIconCtrl).GetField("BaseRegKeyName", Any).GetRawConstantValue();
		/// <summary>
		/// The trailing slash lets file names be appended by plain concatenation.
		/// </summary>
		public readonly string Dir = Path.Combine(Path.GetTempPath(), "tray" + Guid.NewGuid().ToString("N")) + "/";
		public readonly string Music;
		public readonly TrayIconCtrl Ctrl;

		public Tray()
		{
			SetupStub.Program.Install(Dir);
			Music = Dir + "music";
			Directory.CreateDirectory(Music);
			// Clears any list a previous test left; false means a missing key is not an error.
			Registry.LocalMachine.DeleteSubKeyTree(Key + "\\Import", false);
			// Writing index 1 with a single entry named "1" gives exactly one watched folder.
			using (RegistryKey k = Registry.LocalMachine.CreateSubKey(Key + "\\Import")) { k.SetValue("index", 1); k.SetValue("1", Music); }
			foreach (string c in new[] { "NorvoLioExeName", "MimeLiaStopperExeName", "McLogExeName" })
			{
				string exe = Dir + Const(c);
				// Each script appends its command line as one line to a log beside itself, named
				// Dir + name + ".log".
				File.WriteAllText(exe, "#!/bin/sh\necho \"$@\" >> \"$0.log\"\n");
				// Waits for chmod to finish, so each script is executable before the control can
				// start it.
				Process.Start("chmod", "+x " + exe).WaitForExit();
			}
			// Removes startup values another test left, so the control first shows every service
			// stopped. This is done before the control is built.
			Status(null);
			Ctrl = new TrayIconCtrl();
		}

		public void Dispose() { Ctrl.Dispose(); Directory.Delete(Dir, true); }

		public static string Const(string name) { return (string)typeof(TrayIconCtrl).GetField(name, Any).GetRawConstantValue(); }
		/// <summary>
		/// Reads the runtime value, so it works for static readonly fields as well as constants.
		/// </summary>
		public static object Static(Type t, string name) { return t.GetField(name, Any).GetValue(null); }
		public object Field(string name) { return typeof(TrayIconCtrl).GetField(name, Any).GetValue(Ctrl); }
		/// <summary>
		/// Looks methods up by name only, so args must match the method's parameters, such as
		/// sender and EventArgs for a handler.
		/// </summary>
		public object Call(string name, params object[] args) { return typeof(TrayIconCtrl).GetMethod(name, Any).Invoke(Ctrl, args); }
		/// <summary>
		/// Passes a null sender and EventArgs.Empty, the two arguments a handler's signature takes.
		/// </summary>
		public void Click(string handler) { Call(handler, null, EventArgs.Empty); }
		public MenuItem Item(string name) { return (MenuItem)Field(name); }
		public NotifyIcon Icon { get { return (NotifyIcon)Field("trayIcon"); } }
		public static VirtualMusicLibrary Lib { get { return (VirtualMusicLibrary)Static(typeof(TrayIconCtrl), "MLibV"); } }

		// The services' startup values as they write them (null: none written): main key, HTTP, UPnP, PCCD.
		public static void Status(params int[] v)
		{
			// The PCCD value lives in the main key under its own name, so two entries share that
			// key.
			string[] keys = { Key, Key + "\\HTTP", Key + "\\UPnP", Key };
			for (int i = 0; i < 4; i++)
				using (RegistryKey k = Registry.LocalMachine.CreateSubKey(keys[i]))
				{
					string name = i == 3 ? "startup-status(PCCD)" : "startup-status";
					// v needs four entries, in the order of keys; null deletes the values instead
					// of writing 0.
					if (v == null) k.DeleteValue(name, false); else k.SetValue(name, v[i]);
				}
		}

		// The lines the stand-in program named by the constant logged, waiting for n of them.
		public string[] Started(string constName, int n)
		{
			string log = Dir + Const(constName) + ".log";
			// Polls up to 50 times at 100 ms, about five seconds, until the log holds n lines.
			// Callers that expect nothing pay the full wait.
			for (int i = 0; i < 50 && (!File.Exists(log) || File.ReadAllLines(log).Length < n); i++) Thread.Sleep(100);
			// Returns whatever the log holds when the wait ends, which can be fewer than n lines
			// or none.
			return File.Exists(log) ? File.ReadAllLines(log) : new string[0];
		}

		public static string Wav(string dir, string name)
		{
			Directory.CreateDirectory(dir);
			string path = Path.Combine(dir, name);
			using (BinaryWriter w = new BinaryWriter(File.Create(path)))
			{
				w.Write(System.Text.Encoding.ASCII.GetBytes("RIFF")); w.Write(36 + 17640); w.Write(System.Text.Encoding.ASCII.GetBytes("WAVEfmt "));
				w.Write(16); w.Write((short)1); w.Write((short)2); w.Write(44100); w.Write(176400); w.Write((short)4); w.Write((short)16);
				// 17640 data bytes at 176400 bytes per second is one tenth of a second of silence.
				w.Write(System.Text.Encoding.ASCII.GetBytes("data")); w.Write(17640); w.Write(new byte[17640]);
			}
			return path;
		}

		// the library keeps the rescanned files' paths as Windows writes them, with backslashes.
		// The waits pump this thread's messages, as Main's message loop does: the control was made on
		// this thread, and the scan's events reach it from the library's worker thread through Invoke.
		public static bool Imported(string path, int seconds = 20)
		{
			// Each pass checks, then sleeps 300 ms and pumps messages, until the deadline. On
			// timeout it returns false rather than failing.
			for (DateTime end = DateTime.UtcNow.AddSeconds(seconds); DateTime.UtcNow < end; Thread.Sleep(300), Application.DoEvents())
				if (Lib.GetTracksDirect(new FilterOperation(Property.FilePath, Operator.LikeNoCase, path.Replace('/', '\\')), null).Count == 1) return true;
			return false;
		}

		// Records the scan events of the library the control holds.
		public List<NotifySuperviseProc> Events()
		{
			var codes = new List<NotifySuperviseProc>();
			// The handler may run on the library's worker thread, so the list is locked while
			// adding.
			Lib.SuperviseFolderEvent += (s, e) => { lock (codes) codes.Add(e.Code); };
			// The list fills as events arrive after this call, so call it before starting a scan.
			return codes;
		}

		public static void WaitUntil(Func<bool> done, int seconds = 20)
		{
			// Returns quietly at the deadline, and callers assert afterwards. done is checked
			// before each sleep, so a condition already met costs no wait.
			for (DateTime end = DateTime.UtcNow.AddSeconds(seconds); !done() && DateTime.UtcNow < end; Application.DoEvents()) Thread.Sleep(100);
		}
	}

	public class JobTests
	{
		[Theory]
		[InlineData(2, "ServerRunningText", "ServerRunningIcon", false, true)]
		[InlineData(1, "ServerStartingText", "ServerStartingIcon", false, false)]
		[InlineData(3, "ServerStoppedText", "ServerStoppedIcon", true, false)]
		[InlineData(4, "ServerStoppingText", "ServerStoppingIcon", false, false)]
		public void IconAndMenu_ShowTheServicesState_AndRefresh(int value, string text, string icon, bool start, bool stop)
		{
			using (Tray t = new Tray())
			{
				Assert.Equal(Tray.Static(typeof(TrayIconCtrl), "ServerStoppedText"), t.Icon.Text);
				// Puts the same value in all four entries; the tick is what reads them.
				Tray.Status(value, value, value, value);
				t.Call("timerIntervalCheck_Tick", null, EventArgs.Empty);
				Assert.Equal(Tray.Static(typeof(TrayIconCtrl), text), t.Icon.Text);
				// Checks for the same instance, not just an equal picture, because the control
				// assigns its static icons.
				Assert.Same(Tray.Static(typeof(TrayIconCtrl), icon), t.Icon.Icon);
				Assert.NotNull(t.Icon.Icon);
				// Start is enabled only when stopped and Stop only when running; starting and
				// stopping disable both.
				Assert.Equal(start, t.Item("menuItemStartService").Enabled);
				Assert.Equal(stop, t.Item("menuItemStopService").Enabled);
			}
		}

		[Fact]
		public void ApplicationAndDoubleClick_StartTheMainProgram()
		{
			using (Tray t = new Tray())
			{
				t.Click("menuItemApplication_Click");
				t.Click("trayIcon_DoubleClick");
				// The menu item and a double-click each start the main program once, each adding
				// one log line.
				Assert.Equal(2, t.Started("NorvoLioExeName", 2).Length);
			}
		}

		[Fact]
		public void StartAndStop_RunTheServiceStopperWithTheFiveServices()
		{
			using (Tray t = new Tray())
			{
				// Builds the expected arguments: the service short names, then the folder
				// watchers' short names, whose field is found by the end of its name.
				string names = string.Join(" ", (string[])Tray.Static(typeof(TrayIconCtrl), "ServiceShortNames")) + " " + Array.Find(typeof(TrayIconCtrl).GetFields(BindingFlags.NonPublic | BindingFlags.Static), x => x.Name.EndsWith("FolderWatcherShortNames")).GetValue(null);
				Tray.Status(3, 3, 3, 3);
				// With every status stopped, Start runs the stopper with /start followed by the
				// names.
				t.Click("menuItemStartService_Click");
				Assert.Equal(new[] { "/start " + names }, t.Started("MimeLiaStopperExeName", 1));
				Tray.Status(2, 2, 2, 2);
				t.Click("menuItemStopService_Click");
				// The log keeps the first call's line; Stop passes the same names with no flag.
				Assert.Equal(new[] { "/start " + names, names }, t.Started("MimeLiaStopperExeName", 2));
			}
		}

		[Fact]
		public void StopService_WithEveryServiceRunning_StopsTheHttpAndUPnPServices()
		{
			using (Tray t = new Tray())
			{
				string stopper = Path.GetDirectoryName(typeof(TrayIconCtrl).Assembly.Location) + "/" + Tray.Const("MimeLiaStopperExeName");
				string[] names = (string[])Tray.Static(typeof(TrayIconCtrl), "ServiceShortNames");
				// Here the stopper script runs the real stopper from the build folder, so the
				// services really stop.
				File.WriteAllText(t.Dir + Tray.Const("MimeLiaStopperExeName"), "#!/bin/sh\nexec mono " + stopper + " \"$@\"\n");
				using (RegistryKey k = Registry.LocalMachine.CreateSubKey(Tray.Key)) { k.SetValue("startup-status", 2); k.SetValue("startup-status(PCCD)", 2); } // as 017 and 015 run
				// Starts the services named second and third. With the main and PCCD values set to
				// 2 above, all four statuses read as running.
				Process.Start("mono", stopper + " /start " + names[1] + " " + names[2]).WaitForExit();
				try
				{
					t.Call("timerIntervalCheck_Tick", null, EventArgs.Empty);
					Assert.Equal(Tray.Static(typeof(TrayIconCtrl), "ServerRunningText"), t.Icon.Text);
					t.Click("menuItemStopService_Click");
					// Ticks until the Start item is enabled again. Then UPnP's own status value
					// must read 3.
					Tray.WaitUntil(() => { t.Call("timerIntervalCheck_Tick", null, EventArgs.Empty); return t.Item("menuItemStartService").Enabled; });
					Assert.Equal(3, Registry.LocalMachine.OpenSubKey(Tray.Key + "\\UPnP").GetValue("startup-status"));
				}
				finally { Process.Start("mono", stopper + " " + names[1] + " " + names[2]).WaitForExit(); } // none left running
			}
		}

		[Fact]
		public void StartedByTheInstallPathAsTheCompactToolRestartsIt_TheTrayRuns()
		{
			using (Tray t = new Tray())
			{
				string home = Environment.GetEnvironmentVariable("HOME");
				// HOME points at the temp folder during the install and the start, so the Mono
				// config lands there and the new process inherits it.
				Environment.SetEnvironmentVariable("HOME", t.Dir);
				SetupStub.Program.Install(t.Dir); // writes the user's Mono config
				using (Process p = Process.Start(Path.GetDirectoryName(typeof(TrayIconCtrl).Assembly.Location) + "/\\McTaskTray.exe"))
				{
					// Restored right away, since the child took its environment when it started.
					Environment.SetEnvironmentVariable("HOME", home);
					// A process still running after five seconds means the tray came up instead of
					// exiting; it is then killed.
					Assert.False(p.WaitForExit(5000));
					p.Kill();
				}
			}
		}

		[Fact]
		public void LogViewer_StartsTheLogViewer()
		{
			using (Tray t = new Tray())
			{
				t.Click("menuItemLogViewer_Click");
				Assert.Single(t.Started("McLogExeName", 1));
			}
		}

		[Fact]
		public void Update_RescansTheWatchedFolders()
		{
			using (Tray t = new Tray())
			{
				// Subscribed before the click, so Begin is the first recorded code.
				List<NotifySuperviseProc> codes = t.Events();
				string f = Tray.Wav(t.Music, "new.wav");
				t.Click("menuItemUpdate_Click");
				Assert.True(Tray.Imported(f));
				Tray.WaitUntil(() => { lock (codes) return codes.Contains(NotifySuperviseProc.Finished); });
				Assert.Equal(NotifySuperviseProc.Begin, codes[0]);
				// Once the scan finishes, UpdateF goes back to false and the menu text back to its
				// normal label.
				Assert.False((bool)t.Field("UpdateF"));
				Assert.Equal(Tray.Static(typeof(TrayIconCtrl), "MenuItemUpdate"), t.Item("menuItemUpdate").Text);
			}
		}

		[Fact]
		public void Update_WhileScanning_AbortsTheScan()
		{
			using (Tray t = new Tray())
			{
				// Sixty files in a subfolder make the scan last long enough to click again while
				// UpdateF is still true.
				for (int i = 0; i < 60; i++) Tray.Wav(t.Music + "/many", i + ".wav");
				List<NotifySuperviseProc> codes = t.Events();
				t.Click("menuItemUpdate_Click");
				Tray.WaitUntil(() => (bool)t.Field("UpdateF"));
				// A second click during the scan aborts it. The scan still ends with Finished,
				// with Aborted among the codes.
				t.Click("menuItemUpdate_Click");
				Tray.WaitUntil(() => { lock (codes) return codes.Contains(NotifySuperviseProc.Finished); }, 60);
				Assert.Contains(NotifySuperviseProc.Aborted, codes);
				Assert.False((bool)t.Field("UpdateF"));
			}
		}

		[Fact]
		public void ScanEvents_AnimateTheIcon_AndSetTheMenu()
		{
			using (Tray t = new Tray())
			{
				// The handler is called directly on this thread, so no message pump is needed.
				t.Call("MLibV_SuperviseFolderEvent", null, new SuperviseProcEventArgs(0, 0, "", NotifySuperviseProc.Begin, ErrorCode.NoError));
				Assert.Equal(Tray.Static(typeof(TrayIconCtrl), "UpdatingText"), t.Icon.Text);
				Assert.NotEqual(Tray.Static(typeof(TrayIconCtrl), "MenuItemUpdate"), t.Item("menuItemUpdate").Text);
				// services stopped: the turn starts at frame 4
				foreach (int frame in new[] { 4, 5, 6, 7, 8, 1 })
				{
					// Each call advances one frame; the six calls show frames 4 to 8 and then 1,
					// wrapping after 8.
					t.Call("UpdateTrayIconStatus");
					Assert.NotNull(t.Icon.Icon);
					Assert.Same(Tray.Static(typeof(TrayIconCtrl), "UpdateAnimetionIcon" + frame), t.Icon.Icon);
				}
				t.Call("MLibV_SuperviseFolderEvent", null, new SuperviseProcEventArgs(0, 0, "", NotifySuperviseProc.Finished, ErrorCode.NoError));
				Assert.Equal(Tray.Static(typeof(TrayIconCtrl), "MenuItemUpdate"), t.Item("menuItemUpdate").Text);
				for (int i = 0; i < 4; i++) t.Call("UpdateTrayIconStatus"); // the turn ends at frame 4
				t.Call("UpdateTrayIconStatus");
				// Once the turn is over, the icon returns to the services' state, here stopped.
				Assert.Same(Tray.Static(typeof(TrayIconCtrl), "ServerStoppedIcon"), t.Icon.Icon);
			}
		}

		[Fact]
		public void UpdateRequestOverRemoting_AndAutolinkArgument_Rescan()
		{
			using (Tray t = new Tray())
			{
				new UpdateStart(Tray.Lib);
				int port = (int)Registry.LocalMachine.OpenSubKey(Tray.Key).GetValue("$port-task");
				// as 006 asks for it
				string f = Tray.Wav(t.Music, "remote.wav");
				((RemoteEvent)Activator.GetObject(typeof(RemoteEvent), "tcp://localhost:" + port + "/allupdate")).SendEvent2(UpdateType.AllModified, null);
				Assert.True(Tray.Imported(f));
				// Only pumps messages for one second, since the condition never becomes true.
				Tray.WaitUntil(() => false, 1);
				string g = Tray.Wav(t.Music, "autolink.wav");
				// Main with the "autolink" argument rescans the watched folder, shown by the
				// second file being imported.
				typeof(TrayIconCtrl).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { new[] { "autolink" } });
				Assert.True(Tray.Imported(g));
			}
		}

		[Fact]
		public void Exit_RemovesTheIcon()
		{
			using (Tray t = new Tray())
			{
				Assert.True(t.Icon.Visible);
				// After Exit the icon is hidden.
				t.Click("menuItemExit_Click");
				Assert.False(t.Icon.Visible);
			}
		}
	}

	public class RuleTests
	{
		[Fact]
		public void Start_WhileRunning_StartsNothing()
		{
			using (Tray t = new Tray())
			{
				Tray.Status(2, 2, 2, 2);
				t.Click("menuItemStartService_Click");
				// Started waits its full five seconds and finds no log.
				Assert.Empty(t.Started("MimeLiaStopperExeName", 1));
			}
		}

		[Fact]
		public void OneServiceStillStarting_AmongRunningOnes_ShowsStopped()
		{
			using (Tray t = new Tray())
			{
				// One service still starting among running ones is shown as stopped, with Start
				// enabled.
				Tray.Status(2, 1, 2, 2);
				t.Call("UpdateTrayIconStatus");
				Assert.Equal(Tray.Static(typeof(TrayIconCtrl), "ServerStoppedText"), t.Icon.Text);
				Assert.True(t.Item("menuItemStartService").Enabled);
			}
		}

		[Fact]
		public void Update_WhileTheMainProgramRuns_DoesNothing()
		{
			using (Tray t = new Tray())
			{
				bool created;
				// the main program's instance mutex, named after it
				string name = "Global\\" + Path.GetFileNameWithoutExtension(Tray.Const("NorvoLioExeName"));
				// While this mutex exists, the Update item is disabled and its handler starts no
				// scan.
				using (Mutex main = Win32Mutex.CreateMutexForEveryone(false, name, out created))
				{
					List<NotifySuperviseProc> codes = t.Events();
					t.Call("UpdateTrayIconStatus");
					Assert.False(t.Item("menuItemUpdate").Enabled);
					t.Click("menuItemUpdate_Click");
					// Allows three seconds for any scan to begin; no event may arrive in that
					// time.
					Thread.Sleep(3000);
					Assert.Empty(codes);
				}
			}
		}
	}
}
