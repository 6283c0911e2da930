/*
 * Tests two firewall setting programs. The first opens the server's ports and writes them to the
 * registry. The second lets the suite's programs through. Both run through their modules and
 * screens over a rule table file at IcfManagerClass.TablePath. The static constructor points the
 * Mono registry at a temp folder, lays out an install and starts one background thread. Every
 * screen is built and run on that thread through OnMainThread. Each test starts from an empty
 * table with no AUTOLINK entry and restores the table afterwards. Tests are not run in parallel,
 * because they share the table, the registry and that one thread.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using McIcfWrapperLib;
using Microsoft.Win32;
using NordaLio.MusicServer.Appli.MCIcfSetting;
using NordaLio.MusicServer.Appli.MCIcfSetting.Icf;
using NordaLio.MusicServer.Appli.MCIcfSetting.MnControl;
using NordaLio.MusicServer.Appli.MCIcfSetting2;
using NordaLio.MusicServer.Appli.MCIcfSetting2.Icf2;
using Xunit;
using Base1 = NordaLio.MusicServer.Appli.MCIcfSetting.Screen.BaseScreen;
using Base2 = NordaLio.MusicServer.Appli.MCIcfSetting2.Screen.BaseScreen;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests.IcfSetting
{
	// 010 (ICFSetting: the server's firewall ports) and 011 (ICFSetting2: the programs the firewall lets
	// through), driven as their screens drive ICFModule / ICFModule2, over the firewall stand-in's table.
	public class IcfSettingTests : IDisposable
	{
		/// <summary>
		/// The folder holding the built programs, which the tests copy from and point the Run entry
		/// at.
		/// </summary>
		static readonly string Out = Path.GetDirectoryName(typeof(ICFModule).Assembly.Location);
		static readonly string Dir = Path.Combine(Path.GetTempPath(), "icfsetting-" + Guid.NewGuid().ToString("N")) + "/";
		/// <summary>
		/// REG_SUBKEY is a constant, so its value is read with GetRawConstantValue.
		/// </summary>
		static readonly string Key = (string)typeof(ICFModule).GetField("REG_SUBKEY", BindingFlags.NonPublic | BindingFlags.Static).GetRawConstantValue();
		const string RunKey = @"Software\Microsoft\Windows\CurrentVersion\Run";
		/// <summary>
		/// Static field initialisers run before the static constructor's body, so this ICFModule is
		/// created before MONO_REGISTRY_PATH is set.
		/// </summary>
		static readonly string[] Names = (string[])Get(new ICFModule(), "PortServiceName");
		/// <summary>
		/// Work for the one UI thread, run in the order it was queued.
		/// </summary>
		static readonly BlockingCollection<Action> MainThreadWork = new BlockingCollection<Action>();
		readonly string saved;

		static IcfSettingTests()
		{
			// Set before the install, so every registry write lands under Dir + "reg".
			Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Dir + "reg");
			// The install stand-in lays out a fresh install folder (databases) and writes the product key.
			Assembly.LoadFrom(Path.Combine(Out, "SetupStub.exe")).GetType("SetupStub.Program").GetMethod("Install").Invoke(null, new object[] { Dir });
			File.Copy(Path.Combine(Out, "MCFirewallSettingGuide.exe"), Dir + "MCFirewallSettingGuide.exe");
			foreach (string f in Directory.GetFiles(Path.Combine(Out, "Web"), "*.xml", SearchOption.AllDirectories)) // the server that Apply restarts reads them
			{
				// Keeps the file's path relative to Web. For example, Out/Web/a/b.xml is copied to
				// Dir + "Web/a/b.xml".
				string t = Dir + "Web" + f.Substring(Path.Combine(Out, "Web").Length);
				Directory.CreateDirectory(Path.GetDirectoryName(t)); File.Copy(f, t, true);
			}
			// as both programs' Main do first
			NordaLio.MusicServer.Appli.MCIcfSetting.Resource.MnResource.InitResource();
			NordaLio.MusicServer.Appli.MCIcfSetting2.Resource.MnResource.InitResource();
			// Runs queued actions one at a time for the whole run. As a background thread, it does
			// not keep the process alive.
			new Thread(() => { foreach (Action a in MainThreadWork.GetConsumingEnumerable()) a(); }) { IsBackground = true }.Start();
		}

		public IcfSettingTests()
		{
			// Stores the table as it was before the test (null when there was none), so Dispose
			// can put it back.
			saved = File.Exists(IcfManagerClass.TablePath) ? File.ReadAllText(IcfManagerClass.TablePath) : null;
			// With no lines, this writes an empty table: no port rules and no program entries.
			Table();
			using (RegistryKey rk = Registry.LocalMachine.CreateSubKey(RunKey)) rk.DeleteValue("AUTOLINK", false);
		}

		public void Dispose()
		{
			if (saved == null) File.Delete(IcfManagerClass.TablePath); else File.WriteAllText(IcfManagerClass.TablePath, saved);
		}

		static void Table(params string[] lines)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(IcfManagerClass.TablePath));
			File.WriteAllLines(IcfManagerClass.TablePath, lines);
		}
		/// <summary>
		/// A port rule line with tab-separated fields. Protocol 6 is TCP.
		/// </summary>
		static string Rule(int proto, int port, string name) { return "PORT\t" + proto + "\t" + port + "\t" + name + "\tpc"; }
		static string[] Rules() { return Array.FindAll(File.ReadAllLines(IcfManagerClass.TablePath), l => l.StartsWith("PORT")); }
		static void AutoLink() { using (RegistryKey rk = Registry.LocalMachine.CreateSubKey(RunKey)) rk.SetValue("AUTOLINK", Path.Combine(Out, "MCIcfSetting.exe")); }
		/// <summary>
		/// Looks only at fields declared on the object's own type, unlike the walking helper in the
		/// file import tests.
		/// </summary>
		static object Get(object o, string name) { return o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o); }
		static object Call(object o, string name) { return o.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, null); }
		/// <summary>
		/// Calls a public getter on row i of the screen's ScrollData array.
		/// </summary>
		static object Row(object screen, int i, string getter) { object d = ((Array)Get(screen, "ScrollData")).GetValue(i); return d.GetType().GetMethod(getter).Invoke(d, null); }
		/// <summary>
		/// Returns null when the subkey is missing as well as when the value is missing.
		/// </summary>
		static object Value(string sub, string name) { using (RegistryKey rk = Registry.LocalMachine.OpenSubKey(Key + sub)) return rk == null ? null : rk.GetValue(name); }

		static void OnMainThread(Action a)
		{
			Exception error = null;
			ManualResetEvent done = new ManualResetEvent(false);
			// The action is wrapped so that its exception is captured and the wait is released
			// even when it throws.
			MainThreadWork.Add(() => { try { a(); } catch (Exception e) { error = e; } finally { done.Set(); } });
			// Waits up to two minutes, so a dialog nobody closes fails the test instead of hanging
			// it.
			Assert.True(done.WaitOne(120000), "the UI thread did not return (a dialog waiting?)");
			// The UI thread's exception is passed on as the inner exception, so its stack trace is
			// kept.
			if (error != null) throw new Exception("on the UI thread", error);
		}

		// Runs a on this thread, answering every message dialog it shows; returns their first lines.
		static List<string> Answering(Action a)
		{
			List<string> lines = new List<string>();
			// A dialog stays open until its BeginInvoke'd Close runs, so this set keeps a later
			// tick from counting it again.
			HashSet<Form> done = new HashSet<Form>();
			System.Windows.Forms.Timer t = new System.Windows.Forms.Timer { Interval = 100 };
			// Mono may deliver the tick on another thread's message loop: close each dialog on its own thread.
			t.Tick += delegate {
				try	// the other UI thread may open or close forms meanwhile
				{
					// Only forms of type Message that are visible are read, and each one's first
					// string is recorded.
					foreach (Form f in new List<Form>(Application.OpenForms.Cast()))
						if (f.GetType().Name == "Message" && f.Visible && done.Add(f))
						{
							lock (lines) lines.Add(((string[])Get(f, "m_string"))[0]);
							// Each dialog is closed on the thread that owns it.
							if (f.InvokeRequired) f.BeginInvoke((MethodInvoker)f.Close); else f.Close();
						}
				}
				catch (InvalidOperationException) { }
			};
			t.Start();
			try { a(); } finally { t.Stop(); t.Dispose(); }
			return lines;
		}

		/// <summary>
		/// Reads a program's strings directly from its resource set, so expected texts match what
		/// its dialogs show.
		/// </summary>
		static string S1(string key) { return new System.Resources.ResourceManager("MCIcfSetting.Resource.Strings", typeof(ICFModule).Assembly).GetString(key); }
		static string S2(string key) { return new System.Resources.ResourceManager("MCIcfSetting2.Resource.Strings", typeof(ICFModule2).Assembly).GetString(key); }

		// ---- 010: the server's ports ----

		[Fact]
		public void PreCheckWithEveryPortOpenShowsNoWindow()
		{
			AutoLink();
			ICFPreCheck pre = new ICFPreCheck();
			Assert.Equal(0, pre.CheckDialogOpen());		// CLOSE: Main then only launches the help page
			Assert.Equal(1, pre.LaunchMode);
			pre.Finish(false);
			// Finish(false) leaves one rule per service, ten in all.
			Assert.Equal(10, Rules().Length);
			// The expected line has the "\tpc" field removed, because Contains searches the joined
			// text.
			Assert.Contains(Rule(6, 50000, Names[3]).Replace("\tpc", ""), string.Join("\n", Rules()));
			// Finish removed the setup's Run entry.
			Assert.Null(Registry.LocalMachine.OpenSubKey(RunKey).GetValue("AUTOLINK"));
		}

		[Fact]
		public void PreCheckWithARefusedPortOrWithoutTheSetupEntryOpensTheList()
		{
			// Port 50000 is held by another program, so the precheck opens the list.
			Table(Rule(6, 50000, "Another program"));
			AutoLink();
			ICFPreCheck pre = new ICFPreCheck();
			Assert.Equal(1, pre.CheckDialogOpen());		// OPEN
			pre.Finish(false);
			// The first Finish removed AUTOLINK, so the second check reports LaunchMode 2 where
			// 824 reported 1.
			pre = new ICFPreCheck();
			Assert.Equal(1, pre.CheckDialogOpen());
			Assert.Equal(2, pre.LaunchMode);
			pre.Finish(false);
		}

		[Fact]
		public void ListShowsTheTenServicesWithPortsAndStatusAndApplyOpensThem()
		{
			Table(Rule(6, 50000, Names[3]), Rule(6, 52000, "Another program"));
			OnMainThread(() =>
			{
				// The screen is built on the UI thread, and the call returns once the wait dialog
				// has closed.
				Base1 b = (Base1)new NordaLio.MusicServer.Appli.MCIcfSetting.ScreenManager(2).MainScreen;	// waits behind the wait dialog
				// Rows with no port configured report -1.
				Assert.Equal(new object[] { 1900, 3536, 3536, 50000, -1, -1, -1, -1, -1, -1 }, Ten(i => Row(b, i, "GetPortNo")));
				Assert.Equal(new object[] { true, true, true, true, false, false, false, false, false, false }, Ten(i => Row(b, i, "GetStatus")));
				Assert.Equal(((string[])Get(b, "DispServiceName"))[3], Row(b, 3, "GetServiceName"));

				// Apply: every row's port is closed and opened again; out-of-range, unparsable and refused ports are NG.
				string[] typed = { "1900", "3536", "3536", "51000", "80", "52000", "x", "50400", "50500", "50600" };
				MnEditDropDown[] boxes = (MnEditDropDown[])Get(b, "PortSel");
				for (int i = 0; i < 10; i++) boxes[i].MnTextBoxText = typed[i];
				Call(b, "SettingPort");
				// Row 4 (80) is out of range, row 5 (52000) is held by another program and row 6
				// ("x") does not parse. The other seven rows are OK.
				Assert.Equal(new object[] { true, true, true, true, false, false, false, true, true, true }, Ten(i => Row(b, i, "GetStatus")));
				string table = string.Join("\n", Rules());
				Assert.Contains("\t51000\t" + Names[3], table);
				// Port 50000 is gone because row 3 moved to 51000.
				Assert.DoesNotContain("\t50000\t", table);
				Assert.Contains("\t52000\tAnother program", table);

				// Close with an NG row: the warning, the window position, the port values deleted.
				Assert.Equal(new[] { S1("Error1_1") }, Answering(() => Call(b, "BaseClose")));
				Assert.NotNull(Value(@"\WinPos", "ICFSetting"));
				Assert.Null(Value("", "$port-fixed(HTTP)"));
				Assert.Null(Value(@"\HTTP", "$port-fixed"));
				b.Dispose();
			});
		}

		/// <summary>
		/// Collects f(0) through f(9) into one array, for comparing ten rows at a time.
		/// </summary>
		static object[] Ten(Func<int, object> f) { object[] r = new object[10]; for (int i = 0; i < 10; i++) r[i] = f(i); return r; }

		[Fact]
		public void CloseAfterApplyWithEveryPortOKWritesThePortsAndRestartsTheServer()
		{
			ICFModule m = new ICFModule();
			Assert.True(m.Init());
			int[] ports = { 1900, 3536, 3536, 51000, 51100, 51200, 51300, 51400, 51500, 51600 };
			// Set so that Finish acts as it does after Apply.
			m.actapply = true;
			try
			{
				// The three HTTP/UPnP keys store strings, and the others store integers (see the
				// assertions).
				Assert.True(m.Finish(Names, ports, true));
				Assert.Equal("51000", Value(@"\HTTP", "$port-fixed"));
				Assert.Equal("51100", Value(@"\HTTP", "$sslport-fixed"));
				Assert.Equal("51200", Value(@"\UPnP", "$port-fixed"));
				Assert.Equal(51300, Value("", "$port-fixed(HTTP)"));
				Assert.Equal(51600, Value("", "$cx-port"));
				object vserver = Get(m, "VServer");
				Assert.True((bool)vserver.GetType().GetMethod("IsRunningServer").Invoke(vserver, null));
			}
			finally { m.StopVServer(); }
		}

		[Fact]
		public void SecondStartIsRefused()
		{
			MethodInfo main = typeof(ICFSetting).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
			// Cleared so the wait below sees the screen manager that this Main call creates.
			ICFSetting.screenMan = null;
			ManualResetEvent first = new ManualResetEvent(false);
			// The first Main runs on the UI thread, and its message loop blocks that thread until
			// the form closes. first is set in a finally block so a failure still releases the
			// wait.
			MainThreadWork.Add(() => { try { main.Invoke(null, null); } finally { first.Set(); } });
			for (DateTime end = DateTime.Now.AddSeconds(60); (ICFSetting.screenMan == null || !ICFSetting.screenMan.MainScreen.Visible) && DateTime.Now < end; ) Thread.Sleep(50);
			// The second Main runs on the test thread. It only shows Error4_1 and returns.
			Assert.Equal(new[] { S1("Error4_1") }, Answering(() => main.Invoke(null, null)));
			Form f = ICFSetting.screenMan.MainScreen;
			// Cancel runs on the form's own thread, inside Answering, so the dialog it opens is
			// closed.
			f.Invoke((MethodInvoker)(() => Answering(() => Call(f, "BaseCancel"))));
			f.BeginInvoke((MethodInvoker)f.Close);
			// The first Main has returned, so the UI thread is free for the next test.
			Assert.True(first.WaitOne(30000));
		}

		// ---- 011: the programs let through ----

		[Fact]
		public void ProgramListShowsEachProgramWithItsState()
		{
			ICFModule2 m = new ICFModule2();
			Assert.True(m.Init());
			// Program lines hold path, name and an enabled flag (1 for the first program, 0 for
			// the second).
			Table("APP\t" + m.GetAppliPath(0) + "\t" + m.GetAppliName(0) + "\t1", "APP\t" + m.GetAppliPath(1) + "\t" + m.GetAppliName(1) + "\t0");
			Assert.Equal(1, m.CheckWindowsFirewallIsOn());
			Assert.Equal(Path.Combine(Out, "MimeLia.exe"), m.GetAppliPath(0));
			Assert.Equal(0, m.CheckAppICFEnabled(m.GetAppliPath(0)));		// set
			Assert.Equal(1, m.CheckAppICFEnabled(m.GetAppliPath(1)));		// authorised but not enabled
			Assert.Equal(1, m.CheckAppIsAuthorized(m.GetAppliName(1)));
			// The third program has no line in the table and is reported as blocked.
			Assert.Equal(2, m.CheckAppIsAuthorized(m.GetAppliName(2)));		// blocked
			OnMainThread(() =>
			{
				Base2 b = (Base2)new NordaLio.MusicServer.Appli.MCIcfSetting2.ScreenManager().MainScreen;
				Assert.Equal(m.GetAppliName(8), Row(b, 8, "GetApplicationName"));
				Assert.Equal(1, Row(b, 0, "GetStatus"));
				Assert.Equal(0, Row(b, 1, "GetStatus"));
				b.Dispose();
			});
		}

		[Fact]
		public void ApplyAuthorisesEveryInstalledProgramAndCloseStartsTheGuide()
		{
			OnMainThread(() =>
			{
				Base2 b = (Base2)new NordaLio.MusicServer.Appli.MCIcfSetting2.ScreenManager().MainScreen;
				ICFModule2 m = (ICFModule2)Get(b, "IcfModule");
				bool all = true;
				for (int i = 0; i < 9; i++) all &= File.Exists(m.GetAppliPath(i));
				// The return value is true only when all nine programs' files exist.
				Assert.Equal(all, Call(b, "ALLAppliIcfOff"));
				for (int i = 0; i < 9; i++)
				{
					bool installed = File.Exists(m.GetAppliPath(i));
					Assert.Equal(installed ? 1 : 0, Row(b, i, "GetStatus"));
					Assert.Equal(installed ? 0 : 1, m.CheckAppICFEnabled(m.GetAppliPath(i)));
				}
				// The guide adds one line to this log each time it is started, so its line count
				// shows how many starts happened.
				string log = Dir + "run/MCFirewallSettingGuide.log";
				int before = File.Exists(log) ? File.ReadAllLines(log).Length : 0;
				Assert.Equal(all ? new string[0] : new[] { S2("Error1_1") }, Answering(() => Call(b, "BaseClose")));
				Assert.NotNull(Value(@"\WinPos", "ICFSetting2"));
				// Waits up to 30 seconds for the guide started by Close to write its line.
				for (DateTime end = DateTime.Now.AddSeconds(30); (!File.Exists(log) || File.ReadAllLines(log).Length == before) && DateTime.Now < end; ) Thread.Sleep(100);
				Assert.Equal(before + 1, File.ReadAllLines(log).Length);
				b.Dispose();
			});
		}

		[Fact]
		public void CloseWhileApplyRunsWaitsForIt()
		{
			ICFModule2 m = new ICFModule2();
			List<string> rows = new List<string>();
			for (int i = 0; i < 9; i++) rows.Add("APP\t" + m.GetAppliPath(i) + "\t" + m.GetAppliName(i) + "\t1");
			// 20000 extra rules make Apply slow enough that Close comes while it is still running.
			for (int i = 0; i < 20000; i++) rows.Add(Rule(6, 10000 + i, "Other" + i));	// a long table: the apply takes a while
			Table(rows.ToArray());
			OnMainThread(() =>
			{
				Base2 b = (Base2)new NordaLio.MusicServer.Appli.MCIcfSetting2.ScreenManager().MainScreen;
				b.Show();
				string log = Dir + "run/MCFirewallSettingGuide.log";
				int before = File.Exists(log) ? File.ReadAllLines(log).Length : 0;
				b.GetType().GetMethod("Btn_MnButtonClickEvent", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(b, new object[] { Get(b, "SettingBtn"), new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 0) });
				Answering(() => Call(b, "BaseClose"));
				// By the time Close returns, the apply thread has ended.
				Assert.False(((Thread)Get(b, "ApplyThread")).IsAlive);
				// The guide's line is waited for here so that a later test does not count it.
				for (DateTime end = DateTime.Now.AddSeconds(30); (!File.Exists(log) || File.ReadAllLines(log).Length == before) && DateTime.Now < end; ) Thread.Sleep(100);
				b.Dispose();
			});
		}

		[Fact]
		public void AProgramThatIsAbsentOrAFirewallThatIsOffIsNotAuthorised()
		{
			ICFModule2 m = new ICFModule2();
			Assert.True(m.Init());
			// Authorising a program whose file is absent returns 0, and turning it off returns 1.
			Assert.Equal(0, m.SetAppliFirewallAuthorize(Dir + "NoSuchProgram.exe", "NoSuchProgram"));
			Assert.Equal(1, m.SetAppliFirewallOff(Dir + "NoSuchProgram.exe", "NoSuchProgram"));
			// A table line "OFF" turns the firewall off.
			Table("OFF");
			Assert.Equal(0, m.CheckWindowsFirewallIsOn());
			Assert.Equal(0, m.CheckAppIsAuthorized(m.GetAppliName(0)));		// the screen marks it NG
		}

		[Fact]
		public void PreCheck2OpensTheListUnlessStartedAfterSetupWithEveryProgramSet()
		{
			ICFModule2 m = new ICFModule2();
			Assert.True(m.Init());
			// Without AUTOLINK the launch status is 2, and with it the status is 1.
			Assert.Equal(2, m.ReadRegLaunchStatus(false));
			Assert.Equal(2, m.CheckDialogOpen(2));
			AutoLink();
			Assert.Equal(1, m.ReadRegLaunchStatus(false));
			Assert.Equal(0, m.CheckDialogOpen(1));
			List<string> all = new List<string>();
			for (int i = 0; i < 9; i++) all.Add("APP\t" + m.GetAppliPath(i) + "\t" + m.GetAppliName(i) + "\t1");
			Table(all.ToArray());
			// Passing true also removes the entry, as the next line checks.
			Assert.Equal(1, m.CheckDialogOpen(m.ReadRegLaunchStatus(true)));
			Assert.Equal(2, m.ReadRegLaunchStatus(false));		// the entry is gone
		}

		[Fact]
		public void SecondStartOfTheProgramSettingsIsRefused()
		{
			MethodInfo main = typeof(ICFSetting2).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
			ICFSetting2.screenMan = null;
			ManualResetEvent first = new ManualResetEvent(false);
			MainThreadWork.Add(() => { try { main.Invoke(null, null); } finally { first.Set(); } });
			for (DateTime end = DateTime.Now.AddSeconds(60); (ICFSetting2.screenMan == null || !ICFSetting2.screenMan.MainScreen.Visible) && DateTime.Now < end; ) Thread.Sleep(50);
			Assert.Equal(new[] { S2("Error4_1") }, Answering(() => main.Invoke(null, null)));
			Form f = ICFSetting2.screenMan.MainScreen;
			string log = Dir + "run/MCFirewallSettingGuide.log";
			int before = File.Exists(log) ? File.ReadAllLines(log).Length : 0;
			f.Invoke((MethodInvoker)(() => Answering(() => Call(f, "BaseCancel"))));
			f.BeginInvoke((MethodInvoker)f.Close);
			Assert.True(first.WaitOne(30000));
			// Cancel starts the guide too: its line is waited for here, not counted by the next test
			for (DateTime end = DateTime.Now.AddSeconds(30); (!File.Exists(log) || File.ReadAllLines(log).Length == before) && DateTime.Now < end; ) Thread.Sleep(100);
			Assert.Equal(before + 1, File.ReadAllLines(log).Length);
		}
	}

	static class FormsExt
	{
		/// <summary>
		/// Enumerates a FormCollection as Forms, for the copy taken in Answering.
		/// </summary>
		public static IEnumerable<Form> Cast(this FormCollection c) { foreach (Form f in c) yield return f; }
	}
}
