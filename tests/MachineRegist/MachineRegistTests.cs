using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using MCGSWRAPPERLib;
using Microsoft.Win32;
using Mono.Data.Sqlite;
using NordaLio.MusicServer.Appli.MCMachineRegist;
using NordaLio.MusicServer.Appli.MCMachineRegist.MachineRegist;
using NordaLio.MusicServer.Appli.MCMachineRegist.MnControl;
using NordaLio.MusicServer.Appli.MCMachineRegist.Resource;
using NordaLio.MusicServer.Appli.MCMachineRegist.Screen;
using NordaLio.MusicServer.Library.McVirtualMan;
using Xunit;

namespace Tests.MachineRegist
{
	// The device list through RegistModule and its screen, on the media-server stand-in (its access list and
	// manual registration live in the install's generic database, shared by every instance).
	public class MachineRegistTests
	{
		static readonly string Dir = Path.Combine(Path.GetTempPath(), "machineregist-" + Guid.NewGuid().ToString("N")) + "/";
		/// <summary>
		/// Actions queued here run one after another on the single window thread. Every form must
		/// be created and used on that thread, so screens are only touched inside OnUi.
		/// </summary>
		static readonly BlockingCollection<Action> UiWork = new BlockingCollection<Action>();
		/// <summary>
		/// NewMac is never passed to Reset, so it can only appear in the list through a
		/// registration.
		/// </summary>
		const string Mac1 = "00-11-22-33-44-01", Mac2 = "00-11-22-33-44-02", NewMac = "00-11-22-33-44-99";

		static MachineRegistTests()
		{
			Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Dir + "reg");
			SetupStub.Program.Install(Dir);
			MnResource.InitResource();
			// one thread runs every window, as the program's one thread does
			new Thread(() => { foreach (Action a in UiWork.GetConsumingEnumerable()) a(); }) { IsBackground = true }.Start();
		}

		static object Get(object o, string name) { return o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o); }
		static object Call(object o, string name, params object[] args) { return o.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, args); }
		static string S(string key) { return MnResource.GetString(key); }

		// the server as another program (or a device's connection) sees it
		static MediaManagerClass Server() { MediaManagerClass gs = new MediaManagerClass(); gs.Init(); return gs; }

		/// <summary>
		/// Puts the server into a known state before a test. A registration an earlier test left
		/// InProcess is cancelled, and entries are removed at position 1 until none remain. The
		/// given addresses are then added in order as "Device 1", "Device 2", and so on.
		/// </summary>
		static void Reset(RegisterMode mode, params string[] macs)
		{
			MediaManagerClass gs = Server();
			if (gs.GetManualDeviceRegistrationStatus() == (int)ManualDeviceRegisterStatus.InProcess) gs.CancelManualDeviceRegistration();
			while (gs.GetAccessListCount() > 0) gs.RemoveFromAccessList(1);
			gs.SetServerAccessMode((int)mode);
			for (int i = 0; i < macs.Length; i++) gs.AddToAccessList(macs[i], "Device " + (i + 1), 1);
			gs.Exit();
		}

		static void Pump(Func<bool> until)
		{
			// Runs DoEvents every 20 ms so timers and server events reach the windows, until the
			// condition holds or 20 s pass; the final assert turns a timeout into a failure.
			for (DateTime end = DateTime.Now.AddSeconds(20); !until() && DateTime.Now < end; Thread.Sleep(20)) Application.DoEvents();
			Assert.True(until());
		}

		// Runs a on the window thread, closing every message it shows there; returns the messages' first lines.
		static List<string> OnUi(Action a)
		{
			// The timer below runs on the window thread, so each message shown while a runs is
			// closed at the next tick the thread processes, and its first line is recorded.
			List<string> shown = new List<string>();
			Exception error = null;
			ManualResetEvent done = new ManualResetEvent(false);
			UiWork.Add(() => {
				System.Windows.Forms.Timer t = new System.Windows.Forms.Timer { Interval = 100 };
				t.Tick += delegate {
					foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
						if (f is MessageDlg && f.Visible) { shown.Add(((string[])Get(f, "m_string"))[0]); f.Close(); }
				};
				t.Start();
				// An exception is stored and rethrown on the test thread so xUnit reports it. done
				// is set in finally, so a failing action never leaves the test waiting the full 60
				// s.
				try { a(); } catch (Exception e) { error = e; } finally { t.Stop(); t.Dispose(); done.Set(); }
			});
			Assert.True(done.WaitOne(60000));
			if (error != null) throw new Exception("on the window thread", error);
			return shown;
		}

		static BaseScreen Open()
		{
			// InitRun must be true before the screen is shown.
			BaseScreen b = (BaseScreen)new ScreenManager().MainScreen;
			Assert.True(b.InitRun);
			b.Show();
			// Lets the new screen handle its pending messages before the test reads its controls.
			Application.DoEvents();
			return b;
		}

		static void Press(Form f, string field)
		{
			// Simulates a left click by calling the form's private click handler with the named
			// button field as the sender.
			Call(f, "Btn_MnButtonClickEvent", Get(f, field), new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
		}

		/// <summary>
		/// Each row becomes name|address|date, built from the first three subitems with their
		/// padding trimmed.
		/// </summary>
		static string[] Rows(BaseScreen b)
		{
			MnListView v = (MnListView)Get(b, "RegListView");
			return Enumerable.Range(0, v.items.Count).Select(i => string.Join("|",
				Enumerable.Range(0, 3).Select(c => ((MnListView.MNLD_String)v.items[i].subitems[c]).text1.Trim()))).ToArray();
		}

		static List<RegistEventArgs> Events(RegistModule m)
		{
			List<RegistEventArgs> l = new List<RegistEventArgs>();
			m.RegistEvent += (s, e) => { lock (l) l.Add(e); };
			return l;
		}

		static string Today { get { return DateTime.Today.ToString("d"); } }

		[Fact]
		public void ListShowsTheRegisteredDevices()
		{
			Reset(RegisterMode.Manual, Mac1, Mac2);
			RegistModule m = new RegistModule();
			Assert.Equal(2, m.RegistNum);
			Assert.Equal(new[] { "Device 1", "Device 2" }, new[] { m.GetRegistName(0), m.GetRegistName(1) });
			Assert.Equal(Mac2, m.GetMACAddress(1));
			// Reset has just added both devices, so their registration date is today.
			Assert.Equal(DateTime.Today, DateTime.Parse(m.GetDate(0)).Date);
			m.PCManExit();
			OnUi(() => {
				BaseScreen b = Open();
				string[] rows = Rows(b);
				Assert.Equal(2, rows.Length);
				Assert.StartsWith("Device 2|" + Mac2 + "|", rows[1]);
				b.Close();
			});
		}

		[Fact]
		public void ModeDropDownSwitchesAutomaticAndManual()
		{
			Reset(RegisterMode.Auto);
			OnUi(() => {
				BaseScreen b = Open();
				MnDropDown mode = (MnDropDown)Get(b, "RegModeDown");
				Control register = (Control)Get(b, "RegisterBtn");
				Assert.Equal(S("MenuMode1"), mode.DownBtnStr);
				Assert.False(register.Enabled);
				// Changing the index runs the screen's change handler, which stores the mode on
				// the server. A fresh RegistModule reads it back to show the change really reached
				// the server.
				mode.ComboBox.baseComboBox.SelectedIndex = 1;
				RegistModule saved = new RegistModule();
				Assert.Equal(RegisterMode.Manual, saved.RegistMode);
				saved.PCManExit(); // its server-watch thread would keep Mono from ending
				Assert.Equal(S("MenuMode2"), mode.DownBtnStr);
				Assert.True(register.Enabled);
				mode.ComboBox.baseComboBox.SelectedIndex = 0;
				// Switching back is checked on the screen's own module.
				Assert.Equal(RegisterMode.Auto, ((RegistModule)Get(b, "RegModule")).RegistMode);
				Assert.False(register.Enabled);
				b.Close();
			});
		}

		[Fact]
		public void RegisterRunsAManualRegistrationAndAddsTheDevice()
		{
			Reset(RegisterMode.Manual, Mac1);
			List<string> shown = OnUi(() => {
				BaseScreen b = Open();
				Press(b, "RegisterBtn");
				ProgressDlg p = (ProgressDlg)Get(b, "ProgDialog");
				Assert.True(p.Visible);
				Assert.Equal(ManualDeviceRegisterStatus.InProcess, ((RegistModule)Get(b, "RegModule")).ManualRegistStatus);
				// the device connects: the server registers it and reports the result
				MediaManagerClass device = Server(); device.IsMacAddressRegistered(NewMac); device.Exit();
				// The server's result reaches the screen and the list reloads. Until a name
				// arrives, the device's address also serves as its name.
				Pump(() => Rows(b).Length == 2);
				Assert.Equal(3, Get(p, "ProgState"));   // COMPLETE
				Assert.StartsWith(NewMac + "|" + NewMac + "|", Rows(b)[1]);
				// then it sends its name, which the UPnP service keeps as the library's client (017 RegistClient)
				using (SqliteConnection c = new SqliteConnection("Data Source=" + Dir + "DB/McServer.mdb")) {
					c.Open();
					SqliteCommand cmd = new SqliteCommand("INSERT INTO t_object(ObjectClassID, Title1, ClientInfo) VALUES (900, 'Kitchen', @m)", c);
					cmd.Parameters.AddWithValue("@m", NewMac);
					cmd.ExecuteNonQuery();
				}
				// Closing the progress dialog reloads the list, which now picks up the name stored
				// against the address.
				Press(p, "CloseBtn");
				Assert.StartsWith("Kitchen|" + NewMac + "|", Rows(b)[1]);
				b.Close();
			});
			// A successful registration shows no message.
			Assert.Empty(shown);
		}

		[Fact]
		public void CancelStopsARunningRegistration()
		{
			Reset(RegisterMode.Manual);
			List<string> shown = OnUi(() => {
				BaseScreen b = Open();
				Press(b, "RegisterBtn");
				ProgressDlg p = (ProgressDlg)Get(b, "ProgDialog");
				Press(p, "CloseBtn");
				// Pressing Close while registration is InProcess cancels it. The dialog is gone
				// once the status reads Cancelled.
				Pump(() => Get(b, "ProgDialog") == null && ((RegistModule)Get(b, "RegModule")).ManualRegistStatus == ManualDeviceRegisterStatus.Cancelled);
				Pump(() => !((RegistModule)Get(b, "RegModule")).RegistProcessing() && Application.OpenForms.OfType<MessageDlg>().Count() == 0);
				// Gives any late server event time to arrive before the list is checked to be
				// empty.
				Thread.Sleep(1500); Application.DoEvents();
				Assert.Empty(Rows(b));
				b.Close();
			});
			// The only message shown is the one that the cancelled-registration result also shows
			// in RegisterErrorsAreReported.
			Assert.Equal(new[] { S("Error4") }, shown);
		}

		[Fact]
		public void TimeUpIsShownInTheProgressDialog()
		{
			Reset(RegisterMode.Manual);
			OnUi(() => {
				BaseScreen b = Open();
				Press(b, "RegisterBtn");
				ProgressDlg p = (ProgressDlg)Get(b, "ProgDialog");
				// The screen's timer handler is called 31 times directly, with no real timer; this
				// runs the registration past its time limit.
				for (int i = 0; i <= 30; i++) Call(b, "OnTime", null, EventArgs.Empty);
				Assert.Equal(1, Get(p, "ProgState"));   // TIMEUP
				p.Close();
				b.Close();
			});
		}

		[Fact]
		public void ServerResultsReachTheModuleAsTheirStates()
		{
			Reset(RegisterMode.Manual);
			RegistModule m = new RegistModule();
			List<RegistEventArgs> events = Events(m);
			// VServer is the module's server wrapper; its OnManualRegist handler is called
			// directly with each result code.
			object server = Get(m, "VServer");
			// the server's result codes, as its ResultManualDeviceRegistration event delivers them
			foreach (VENUS_ERR_RESULT code in new[] { (VENUS_ERR_RESULT)0, VENUS_ERR_RESULT.E_ERR_VNAC_CLIENT_ALREADY_REGISTERED, VENUS_ERR_RESULT.E_ERR_VNAC_CLIENT_REGN_FAILED,
				VENUS_ERR_RESULT.E_ERR_VNAC_CLIENT_CANCELLED_REGN, VENUS_ERR_RESULT.E_ERR_VNAC_MULTI_CLIENTS, VENUS_ERR_RESULT.E_ERR_FAILED })
				Call(server, "OnManualRegist", (int)code);
			// Result code 0 maps to COMPLETE, and E_ERR_FAILED maps to FAILADD just as a failed
			// registration does; MULTIPULE is spelled as the enum spells it.
			Assert.Equal(new[] { "COMPLETE", "ALREADY", "FAILADD", "CANCEL", "MULTIPULE", "FAILADD" }, events.Select(e => e.RegisterState.ToString()));
			Assert.All(events, e => Assert.Equal(RegisterMode.Manual, e.RegisterMode));
			m.PCManExit();
		}

		[Fact]
		public void RegisterErrorsAreReported()
		{
			Reset(RegisterMode.Manual, Mac1);
			List<string> shown = OnUi(() => {
				BaseScreen b = Open();
				RegistModule m = (RegistModule)Get(b, "RegModule");
				foreach (VENUS_ERR_RESULT code in new[] { VENUS_ERR_RESULT.E_ERR_VNAC_CLIENT_ALREADY_REGISTERED, VENUS_ERR_RESULT.E_ERR_VNAC_CLIENT_REGN_FAILED,
					VENUS_ERR_RESULT.E_ERR_VNAC_CLIENT_CANCELLED_REGN, VENUS_ERR_RESULT.E_ERR_VNAC_MULTI_CLIENTS })
					Call(Get(m, "VServer"), "OnManualRegist", (int)code);
				b.Close();
			});
			// One message per result, in the same order the codes were sent.
			Assert.Equal(new[] { S("Error2"), S("Error3"), S("Error4"), S("Error5_1") }, shown);
		}

		[Fact]
		public void RegisterIsRefusedWithTwentyDevices()
		{
			// Twenty distinct addresses whose last byte is i written as two hex digits, so 10
			// gives 0A.
			Reset(RegisterMode.Manual, Enumerable.Range(1, 20).Select(i => "00-11-22-33-45-" + i.ToString("X2")).ToArray());
			List<string> shown = OnUi(() => {
				BaseScreen b = Open();
				Assert.Equal(20, Rows(b).Length);
				Press(b, "RegisterBtn");
				// The refusal comes before a registration starts, so no progress dialog exists.
				Assert.Null(Get(b, "ProgDialog"));
				b.Close();
			});
			Assert.Equal(new[] { S("Error8_1") }, shown);
		}

		[Fact]
		public void DeleteRemovesTheChosenDevice()
		{
			Reset(RegisterMode.Manual, Mac1, Mac2);
			RegistModule m = new RegistModule();
			// RegistDelete takes a 1-based position, while GetMACAddress is 0-based: deleting 1
			// removes the first device and leaves the second at index 0.
			Assert.True(m.RegistDelete(1));
			m.InitData();
			Assert.Equal(1, m.RegistNum);
			Assert.Equal(Mac2, m.GetMACAddress(0));
			m.PCManExit();
			// The delete above changed the server's list, so the state is set up again for the
			// screen part of the test.
			Reset(RegisterMode.Manual, Mac1, Mac2);
			OnUi(() => {
				BaseScreen b = Open();
				((MnListView)Get(b, "RegListView")).SetLineStatus(2, MnListView.MaskSelect, true);
				b.GetType().GetField("indexNow", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(b, 2);
				Press(b, "DeleteBtn");
				Assert.Equal(new[] { "Device 1|" + Mac1 }, Rows(b).Select(r => r.Substring(0, r.LastIndexOf('|'))));
				b.Close();
			});
			// A new connection to the server confirms the delete was stored there, not only shown
			// on screen.
			Assert.Equal(1, Server().GetAccessListCount());
		}

		[Fact]
		public void AutomaticRegistrationShowsItsNotice()
		{
			Reset(RegisterMode.Auto);
			List<string> shown = OnUi(() => {
				BaseScreen b = Open();
				// the server registers a device on its own
				MediaManagerClass gs = Server(); gs.AddToAccessList(NewMac, "Kitchen", 1); gs.Exit();
				// First wait for the automatically registered device to appear, then for its
				// notice to be closed.
				Pump(() => Rows(b).Length == 1);
				Pump(() => Application.OpenForms.OfType<MessageDlg>().Count() == 0);
				b.Close();
			});
			Assert.Equal(new[] { S("Message2") }, shown);
		}

		[Fact]
		public void CloseWritesTheWindowPosition()
		{
			Reset(RegisterMode.Auto);
			OnUi(() => {
				BaseScreen b = Open();
				b.Location = new System.Drawing.Point(40, 30);
				Press(b, "CloseBtn");
				Assert.True(b.IsDisposed);
			});
			// Left, top, then 608 = 40 + 568 and 335 = 30 + 305, so the last two numbers move with
			// the location.
			using (RegistryKey k = Registry.LocalMachine.OpenSubKey(SetupStub.Program.ProductKey() + "\\WinPos"))
				Assert.Equal("40,30,608,335", k.GetValue("Equip"));
		}

		[Fact]
		public void ASecondStartIsRefused()
		{
			Reset(RegisterMode.Auto);
			MethodInfo main = typeof(NordaLio.MusicServer.Appli.MCMachineRegist.MCMachineRegist).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
			// The first Main runs on the window thread; its timer sets first once that thread's
			// message loop is running.
			ManualResetEvent first = new ManualResetEvent(false);
			UiWork.Add(() => {
				System.Windows.Forms.Timer t = new System.Windows.Forms.Timer { Interval = 100 };
				t.Tick += delegate { first.Set(); };
				t.Start();
				main.Invoke(null, null);
				t.Dispose();
			});
			Assert.True(first.WaitOne(30000));
			List<string> shown = new List<string>();
			Thread second = new Thread(() => {
				System.Windows.Forms.Timer t = new System.Windows.Forms.Timer { Interval = 100 };
				t.Tick += delegate {
					// Only dialogs owned by this second thread are closed, leaving the first
					// instance's forms alone.
					foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
						if (f is MessageDlg && !f.InvokeRequired) { shown.Add(((string[])Get(f, "m_string"))[0]); f.Close(); }
				};
				t.Start();
				main.Invoke(null, null);
				t.Dispose();
			});
			second.Start();
			// The refused second start must return by itself within 30 s.
			Assert.True(second.Join(30000));
			Assert.Equal(new[] { S("Error10") }, shown);
			// screenMan holds the first instance's screen. It is closed through Invoke on its own
			// thread, and the empty OnUi waits until the first Main has returned and the window
			// thread is free for the other tests.
			Form screen = NordaLio.MusicServer.Appli.MCMachineRegist.MCMachineRegist.screenMan.MainScreen;
			screen.Invoke(new Action(() => Press(screen, "CloseBtn")));
			OnUi(() => { });
		}
	}
}
