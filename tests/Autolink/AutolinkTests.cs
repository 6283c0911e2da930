/*
 * Drives the music-folder dialog end to end, within one shared install folder and registry under
 * the temp path. Static setup points Mono's registry and HOME there and runs SetupStub.exe to lay
 * the folder out. It also registers Music and its subfolder Rock as other players' folders, and
 * publishes the Remoting receiver whose updates collect in Sent. Each test's constructor and
 * Dispose reset the per-test state. Run shows the dialog through FilePanelA, while a UI timer
 * finds it, runs the test's steps and answers message boxes. Results are read from the list's
 * masks, the launcher log, the received updates and the registry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using NordaLio.MusicServer.Appli.McAutolink;
using NordaLio.MusicServer.Appli.McAutolink.Dialog;
using NordaLio.MusicServer.Appli.McAutolink.FileImport;
using NordaLio.MusicServer.Appli.McAutolink.MnControl;
using NordaLio.MusicServer.Appli.McAutolink.Resource;
using NordaLio.MusicServer.Library.McVirtualMan;
using Xunit;

namespace Tests.Autolink
{
	// Drives the music-folder dialog as FilePanelA shows it, in an install folder laid out by the install
	// stand-in. The tray is played by this process: a Remoting receiver on $port-task, and (Mono's named
	// mutexes exclude only within one process) the tray's mutex held on a thread when it "runs".
	public class AutolinkTests : IDisposable
	{
		/// <summary>
		/// The build output folder that holds the suite assemblies and the stub programs.
		/// </summary>
		static readonly string Out = Path.GetDirectoryName(typeof(FilePanelA).Assembly.Location);
		/// <summary>
		/// Static, so every test in the class shares one folder and one registry for the whole run.
		/// </summary>
		static readonly string Dir = Path.Combine(Path.GetTempPath(), "autolink-" + Guid.NewGuid().ToString("N"));
		/// <summary>
		/// Static field initializers run in order before the static constructor, so the resources
		/// are loaded before any message text is compared through MnResource.GetString.
		/// </summary>
		static readonly bool Resources = Init();
		/// <summary>
		/// The product key and the Run key are read from the dialog's own private constants, so
		/// test and code address the same registry paths.
		/// </summary>
		static readonly string Key = (string)Field(typeof(RecommendDlg), "RegKeyNameServer");
		static readonly string RunKey = (string)Field(typeof(RecommendDlg), "RegKeyName");
		static readonly string Log = Path.Combine(Dir, "started.log");
		/// <summary>
		/// Backslashed, because the dialog lists and sends folders in Windows form; Rock is Music's
		/// subfolder.
		/// </summary>
		static readonly string Music = Win(Path.Combine(Dir, "Music")), Rock = Music + "\\Rock";
		/// <summary>
		/// Filled on a Remoting thread and read on the test thread, so every access locks it.
		/// </summary>
		static readonly List<UpdateEventArgs> Sent = new List<UpdateEventArgs>();

		static AutolinkTests()
		{
			// Set before anything opens the registry. The SetupStub child process inherits these
			// variables, so it writes into the same registry folder and puts its ~/.mono/config
			// under Dir.
			Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Dir, "reg"));
			Environment.SetEnvironmentVariable("HOME", Dir);
			Environment.SetEnvironmentVariable("ICF_LAUNCHER_LOG", Log);
			Directory.CreateDirectory(Path.Combine(Dir, "Music/Rock"));
			Process p = Process.Start(new ProcessStartInfo("mono", Path.Combine(Out, "SetupStub.exe") + " " + Dir + "/") { UseShellExecute = false });
			p.WaitForExit();
			// Other players' music folders, where the library looks for them (a folder and its subfolder).
			Set(Field(typeof(VirtualMusicLibrary), "SonicRegKey"), Field(typeof(VirtualMusicLibrary), "SonicRegValue"), Music);
			Set(Field(typeof(VirtualMusicLibrary), "MusicMatchRegKey"), Field(typeof(VirtualMusicLibrary), "MusicMatchRegValue"), Rock);
			// The tray's Remoting receiver, as 018 UpdateStart registers it.
			TcpListener l = new TcpListener(IPAddress.Loopback, 0); l.Start(); int port = ((IPEndPoint)l.LocalEndpoint).Port; l.Stop();
			ChannelServices.RegisterChannel(new TcpChannel(port), false);
			RemoteEvent ev = new RemoteEvent();
			RemotingServices.Marshal(ev, "allupdate");
			ev.UpdateEvent += (s, a) => { lock (Sent) Sent.Add(a); };
			// The dialog's sender finds the receiver through this value.
			using (RegistryKey k = Registry.LocalMachine.OpenSubKey(Key, true)) k.SetValue("$port-task", port);
		}

		static bool Init() { MnResource.InitResource(); return true; }

		/// <summary>
		/// xUnit builds a new instance for each test, so this resets state that tests change. The
		/// launcher is present again, because one test deletes it. The tray program is absent,
		/// because one test copies it in. The log is emptied. Import is removed, so no folder
		/// counts as registered. An empty Run key means normal mode.
		/// </summary>
		public AutolinkTests()
		{
			File.Copy(Path.Combine(Out, "MCIcfLauncher.exe"), Path.Combine(Dir, "MCIcfLauncher.exe"), true);
			File.Delete(Path.Combine(Dir, "McTaskTray.exe"));
			File.Delete(Log);
			Registry.LocalMachine.DeleteSubKeyTree(Key + "\\Import", false);
			Registry.LocalMachine.CreateSubKey(RunKey).Close();
			lock (Sent) Sent.Clear();
		}

		/// <summary>
		/// Removes any AUTOLINK value set by LauncherMode; the next constructor recreates the key
		/// empty.
		/// </summary>
		public void Dispose() { Registry.LocalMachine.DeleteSubKeyTree(RunKey, false); }

		static string Win(string path) { return path.Replace('/', '\\'); }
		/// <summary>
		/// Constants are read with GetRawConstantValue, static readonly fields with GetValue(null).
		/// </summary>
		static object Field(Type t, string name) { FieldInfo f = t.GetField(name, BindingFlags.NonPublic | BindingFlags.Static); return f.IsLiteral ? f.GetRawConstantValue() : f.GetValue(null); }
		static object Get(object o, string name) { return o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o); }
		static void Set(object key, object name, object value) { using (RegistryKey k = Registry.LocalMachine.CreateSubKey((string)key)) k.SetValue((string)name, value); }
		/// <summary>
		/// Used to reach non-public handlers such as OnMouseDown and OnClick.
		/// </summary>
		static void Call(object o, string name, params object[] a) { o.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, a); }
		// A second of silence as PCM WAV (44.1 kHz, 16 bit, stereo).
		static void Wav(string path)
		{
			using (BinaryWriter w = new BinaryWriter(File.Create(path)))
			{
				// 176400 bytes is one second: 44100 samples × 2 channels × 2 bytes. The RIFF size
				// is the 36 bytes of header after it plus the data. The format chunk is 16 bytes,
				// format 1 is PCM, and the block align of 4 is 2 channels × 2 bytes.
				w.Write("RIFF".ToCharArray()); w.Write(36 + 176400); w.Write("WAVEfmt ".ToCharArray()); w.Write(16); w.Write((short)1); w.Write((short)2);
				w.Write(44100); w.Write(176400); w.Write((short)4); w.Write((short)16); w.Write("data".ToCharArray()); w.Write(176400); w.Write(new byte[176400]);
			}
		}
		/// <summary>
		/// An empty string when no program has started since the constructor deleted the log.
		/// </summary>
		static string Started { get { return File.Exists(Log) ? File.ReadAllText(Log) : ""; } }
		// The started program writes its line a moment later.
		static string StartedBy(string name) { for (int i = 0; i < 100 && !Started.Contains(name); i++) Thread.Sleep(100); return Started; }

		// Launcher mode: the Run value AUTOLINK names a file that exists.
		static void LauncherMode() { using (RegistryKey k = Registry.LocalMachine.CreateSubKey(RunKey)) k.SetValue("AUTOLINK", Path.Combine(Out, "McAutoLink.exe")); }

		// The tray "runs" while this holds its mutex.
		static IDisposable TrayRunning()
		{
			// The dialog's check closes the mutex it took without releasing it, and the Windows-API stand-in
			// keeps the mutex alive: a process would end there, this one lets it go.
			bool b; Mutex own = Win32Mutex.CreateMutexForEveryone(false, "Global\\McTrayIconMutex", out b);
			// WaitOne(0) succeeds for a thread that already owns the mutex. Releasing until
			// ApplicationException drops every ownership count, the one just taken included.
			if (own.WaitOne(0)) try { while (true) own.ReleaseMutex(); } catch (ApplicationException) { }
			ManualResetEvent held = new ManualResetEvent(false), done = new ManualResetEvent(false);
			// Taken on another thread because the owner of a mutex can wait on it again, so a
			// mutex held by the test thread would not stop the dialog's check there. Held tells
			// the caller that ownership is in place.
			Thread t = new Thread(() => { Mutex m = Win32Mutex.CreateMutexForEveryone(false, "Global\\McTrayIconMutex", out b); Assert.True(m.WaitOne(0)); held.Set(); done.WaitOne(); m.ReleaseMutex(); });
			t.Start(); held.WaitOne();
			// Dispose lets the thread release the mutex and waits for it, so the tray counts as
			// stopped before the next test.
			return new Releaser(() => { done.Set(); t.Join(); });
		}
		class Releaser : IDisposable { readonly Action a; public Releaser(Action a) { this.a = a; } public void Dispose() { a(); } }

		// Runs FilePanelA (which shows the dialog modally), runs the steps once the dialog is up, answers
		// every message box with OK (their texts are collected) and gives up after 30 s.
		static DialogResult Run(Action<RecommendDlg> steps, List<string> messages = null)
		{
			// Result stays None if the dialog never appears.
			RecommendDlg dlg = null; DialogResult result = DialogResult.None;
			Stopwatch w = Stopwatch.StartNew();
			// A WinForms timer ticks on the UI thread inside the modal loop, so its handler can
			// touch the forms directly.
			System.Windows.Forms.Timer t = new System.Windows.Forms.Timer { Interval = 200 };
			t.Tick += (s, e) =>
			{
				// A snapshot, because closing forms changes OpenForms while it is being walked.
				foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
				{
					// Setting DialogResult on a modal form closes it; the text comes from the
					// box's private MessageStr field.
					if (f is MessageBoxDlg) { if (messages != null) messages.Add((string)Get(f, "MessageStr")); f.DialogResult = DialogResult.OK; }
					else if (f is RecommendDlg && dlg == null) { dlg = (RecommendDlg)f; f.FormClosed += (a, b) => result = dlg.DialogResult; f.BeginInvoke(steps, dlg); }
				}
				// Closes a stuck dialog after 30 s, so the test fails on its assertions instead of
				// hanging.
				if (w.Elapsed.TotalSeconds > 30 && dlg != null && dlg.Visible) dlg.Close();
			};
			t.Start();
			// The constructor shows the dialog modally, so it returns only after the dialog has
			// closed.
			new FilePanelA();
			t.Stop();
			return result;
		}

		/// <summary>
		/// Index of the folder in the list's path list, or -1 when it is not listed.
		/// </summary>
		static int Row(RecommendDlg d, string path) { return d.TopListMan.Path.IndexOf(path); }
		static bool Has(RecommendDlg d, int mask, string path)
		{
			// The tests read MaskSelect as checked and MaskStatus6 as covered by a checked parent.
			ArrayList rows; d.TopListView.GetSelectlineMask(mask, out rows); return rows.Contains(Row(d, path));
		}

		// A mouse click on the folder's row of the list: press and release.
		static void ClickRow(RecommendDlg d, string path)
		{
			MnListView l = d.TopListView;
			// The y coordinate is the middle of the row, one line height below the top. Example:
			// row 2, TopLine 0, LineHeight 20 gives (2 − 0 + 1) × 20 + 10 = 70.
			MouseEventArgs m = new MouseEventArgs(MouseButtons.Left, 1, 60, (Row(d, path) - l.TopLine + 1) * l.LineHeight + l.LineHeight / 2, 0);
			Call(l, "OnMouseDown", m); Call(l, "OnMouseUp", m);
			// the list tells a click from a double click by its timer
			System.Windows.Forms.Timer t = (System.Windows.Forms.Timer)Get(l, "ClickTimer");
			// Pumps messages for up to 200 × 10 ms = 2 s until the click timer stops, so the click
			// is handled as a single click before the next step.
			for (int i = 0; i < 200 && t.Enabled; i++) { Application.DoEvents(); Thread.Sleep(10); }
		}

		// A mouse click on one of the dialog's buttons (part id from the XML layout).
		static void Click(RecommendDlg d, string id)
		{
			Control b = d.Controls[id];
			MouseEventArgs m = new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 0);
			// Down, click and up, in the order a real mouse click delivers them.
			Call(b, "OnMouseDown", m); Call(b, "OnClick", m); Call(b, "OnMouseUp", m);
		}

		static Dictionary<string, SuperviseFlag> LastSent()
		{
			// Exactly one update of type RecommendModified must have arrived; its folders become a
			// path-to-flag map.
			lock (Sent) { Assert.Single(Sent); Assert.Equal(UpdateType.RecommendModified, Sent[0].Type); return Sent[0].FolderInfo.ToDictionary(f => f.Path, f => f.Flag); }
		}

		[Fact]
		public void ListsTheRecommendedFoldersWithTheirState()
		{
			// Import value "1" registers Music before the dialog opens.
			Set(Key + "\\Import", "1", Music);
			bool music = false, rock = false, rockCovered = false;
			Assert.Equal(DialogResult.Cancel, Run(d =>
			{
				music = Has(d, MnListView.MaskSelect, Music); rock = Has(d, MnListView.MaskSelect, Rock); rockCovered = Has(d, MnListView.MaskStatus6, Rock);
				Assert.True(Row(d, Music) >= 0 && Row(d, Rock) >= 0);
				// Normal mode shows Ok and Cancel but no Next.
				Assert.True(d.Controls["Ok"].Visible && d.Controls["Cancel"].Visible && !d.Controls["Next"].Visible);
				Click(d, "Cancel");
			}));
			Assert.True(music);           // registered: checked
			Assert.False(rock);           // inside a registered folder: unchecked, covered
			Assert.True(rockCovered);
			Assert.Empty(Sent);
		}

		[Fact]
		public void ClickChecksAFolderWithItsSubfoldersAndUnchecks()
		{
			var seen = new List<bool[]>();
			Action<RecommendDlg> look = d => seen.Add(new[] { Has(d, MnListView.MaskSelect, Music), Has(d, MnListView.MaskSelect, Rock), Has(d, MnListView.MaskStatus6, Rock) });
			// Checks Music, tries the covered Rock, unchecks Music, then closes, recording the
			// three states after each step.
			Run(d => { look(d); ClickRow(d, Music); look(d); ClickRow(d, Rock); look(d); ClickRow(d, Music); look(d); Click(d, "close"); });
			Assert.Equal(new[] { false, false, false }, seen[0]);
			Assert.Equal(new[] { true, false, true }, seen[1]);  // the subfolder goes with its parent
			Assert.Equal(new[] { true, false, true }, seen[2]);  // a covered subfolder takes no click
			Assert.Equal(new[] { false, true, false }, seen[3]); // unchecking the parent checks the subfolder on its own
		}

		[Fact]
		public void OkStartsTheTrayAndSendsItTheChosenFolders()
		{
			File.Copy(Path.Combine(Out, "MCIcfLauncher.exe"), Path.Combine(Dir, "McTaskTray.exe"));
			Assert.Equal(DialogResult.OK, Run(d => { ClickRow(d, Music); Click(d, "Ok"); }));
			Assert.Contains("McTaskTray started", StartedBy("McTaskTray"));
			var sent = LastSent();
			Assert.Equal(SuperviseFlag.On, sent[Music]);
			Assert.Equal(SuperviseFlag.On, sent[Rock]);
			// Folders not chosen are sent as OnGray.
			Assert.True(sent.Where(f => f.Key != Music && f.Key != Rock).All(f => f.Value == SuperviseFlag.OnGray));
			// On Ok the dialog stores its window position under WinPos.
			using (RegistryKey k = Registry.LocalMachine.OpenSubKey(Key + "\\WinPos")) Assert.Equal("50,50,650,350", k.GetValue("Autolink"));
		}

		[Fact]
		public void OkWithTheTrayRunningOnlySends()
		{
			// With the tray's mutex held, Ok starts no program, so the log stays empty.
			using (TrayRunning()) Assert.Equal(DialogResult.OK, Run(d => { ClickRow(d, Rock); Click(d, "Ok"); }));
			Assert.Equal("", Started);
			var sent = LastSent();
			Assert.Equal(SuperviseFlag.OnGray, sent[Music]);
			Assert.Equal(SuperviseFlag.On, sent[Rock]);
		}

		[Fact]
		public void OkWhenTheTrayCannotBeStartedShowsTheErrorAndStays()
		{
			var messages = new List<string>();
			bool stayed = false;
			// No tray program exists and no tray runs, so Ok fails to start it.
			Run(d => { Click(d, "Ok"); stayed = d.Visible; Click(d, "Cancel"); }, messages);
			Assert.True(stayed);
			// one from the failed start, one from Ok
			Assert.Equal(new[] { MnResource.GetString("Module_Err"), MnResource.GetString("Module_Err") }, messages);
			Assert.Empty(Sent);
		}

		[Fact]
		public void LauncherModeImportsTheSamplesAndNextSendsTheFoldersAndStartsTheLauncher()
		{
			// A one-second sample, which launcher mode imports into the library before the steps
			// run.
			Directory.CreateDirectory(Path.Combine(Dir, "Content/Sample"));
			Wav(Path.Combine(Dir, "Content/Sample/Sample.wav"));
			LauncherMode();
			int tracks = -1;
			using (TrayRunning()) Assert.Equal(DialogResult.OK, Run(d =>
			{
				// The dialog's private library field, read while the dialog is open.
				tracks = ((VirtualMusicLibrary)Get(d, "MLibV")).AllTracks.Count;
				Assert.True(d.Controls["Next"].Visible && d.Controls["Skip"].Visible && !d.Controls["Ok"].Visible);
				// every folder starts checked, a subfolder covered by its parent
				Assert.True(Has(d, MnListView.MaskSelect, Music) && Has(d, MnListView.MaskStatus6, Rock) && !Has(d, MnListView.MaskSelect, Rock));
				Click(d, "Next");
			}));
			Assert.Equal(1, tracks);
			Assert.Contains("MCIcfLauncher started", StartedBy("MCIcfLauncher"));
			var sent = LastSent();
			// With every folder checked on opening, Next sends each one as On.
			Assert.True(sent.Values.All(f => f == SuperviseFlag.On));
		}

		[Fact]
		public void NextWithoutTheTrayShowsTheErrorAndStays()
		{
			LauncherMode();
			var messages = new List<string>();
			bool stayed = false;
			// No tray program and no running tray: Next shows one error and leaves the dialog
			// open, then Skip closes it.
			Run(d => { Click(d, "Next"); stayed = d.Visible; Click(d, "Skip"); }, messages);
			Assert.True(stayed);
			Assert.Equal(new[] { MnResource.GetString("Module_Err") }, messages);
			Assert.Empty(Sent);
		}

		[Fact]
		public void SkipStartsOnlyTheLauncher()
		{
			LauncherMode();
			// Skip starts the launcher but sends the tray nothing.
			Assert.Equal(DialogResult.OK, Run(d => Click(d, "Skip")));
			Assert.Contains("MCIcfLauncher started", StartedBy("MCIcfLauncher"));
			Assert.Empty(Sent);
		}

		[Fact]
		public void SkipWithoutTheLauncherShowsTheErrorAndCloses()
		{
			LauncherMode();
			// With the launcher gone, Skip shows ICF_Err and the dialog ends with Cancel.
			File.Delete(Path.Combine(Dir, "MCIcfLauncher.exe"));
			var messages = new List<string>();
			Assert.Equal(DialogResult.Cancel, Run(d => Click(d, "Skip"), messages));
			Assert.Equal(new[] { MnResource.GetString("ICF_Err") }, messages);
		}

		[Fact]
		public void WithoutTheRunKeyTheErrorShowsAndTheDialogOpensNormally()
		{
			// With the Run key gone, the dialog shows AutoLink_Err and then opens in normal mode
			// with Ok.
			Registry.LocalMachine.DeleteSubKeyTree(RunKey, false);
			var messages = new List<string>();
			bool normal = false;
			Run(d => { normal = d.Controls["Ok"].Visible; Click(d, "close"); }, messages);
			Assert.True(normal);
			Assert.Equal(new[] { MnResource.GetString("AutoLink_Err") }, messages);
		}

		[Fact]
		public void ASecondStartIsRefused()
		{
			ManualResetEvent held = new ManualResetEvent(false), done = new ManualResetEvent(false);
			// Another thread holds the Autolink mutex, as a first running instance would.
			new Thread(() => { bool b; Mutex m = Win32Mutex.CreateMutexForEveryone(false, "Global\\Autolink", out b); m.WaitOne(0); held.Set(); done.WaitOne(); m.ReleaseMutex(); }).Start();
			held.WaitOne();
			var messages = new List<string>();
			bool listShown = false;
			System.Windows.Forms.Timer t = new System.Windows.Forms.Timer { Interval = 200 };
			// A list dialog that appears is closed and recorded as shown; message boxes are
			// recorded and closed.
			t.Tick += (s, e) => { foreach (Form f in Application.OpenForms.Cast<Form>().ToArray()) { if (f is RecommendDlg) { listShown = true; f.Close(); } else if (f is MessageBoxDlg) { messages.Add((string)Get(f, "MessageStr")); f.Close(); } } };
			t.Start();
			// Main is private and static, so it is invoked through reflection; the assertions
			// below expect it to return after the refusal message.
			typeof(Form1).GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
			// Lets the holder thread release the mutex, so later tests can start the program.
			t.Stop(); done.Set();
			Assert.False(listShown);
			Assert.Equal(new[] { MnResource.GetString("Main_MutexErr") }, messages);
		}
	}
}
