/*
 * Runs the install wizard against a throwaway install folder. The static constructor builds that
 * folder, launcher.ini and the registry keys, and starts one background thread, all before any
 * test runs. Tests drive the wizard in two ways: directly, through ScreenManager and BaseScreen,
 * pressing buttons by calling the private click handler through reflection, or through
 * InstallLauncher.Main, queued to that one thread. Answering closes every message box raised
 * during an action and collects its title, so refusals and warnings are checked as lists of
 * resource-string titles. All tests share Dir and the registry, so tests that change launcher.ini
 * or the install key restore them in finally blocks.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using NordaLio.MusicServer.Appli.MCInstall;
using NordaLio.MusicServer.Appli.MCInstall.Install;
using NordaLio.MusicServer.Appli.MCInstall.MnControl;
using NordaLio.MusicServer.Appli.MCInstall.Screen;
using Xunit;

namespace Tests.MCInstall
{
	public class MCInstallTests
	{
		// The wizard reads launcher.ini, the steps and the sample music from Application.StartupPath,
		// which Mono takes from argv[0]: point argv[0] at a temp install folder.
		[DllImport("__Internal")] static extern int mono_runtime_set_main_args(int argc, string[] argv);

		/// <summary>
		/// A new GUID per run keeps this folder apart from folders left by earlier runs; the
		/// File.Copy calls below rely on it being empty.
		/// </summary>
		static readonly string Dir = Path.Combine(Path.GetTempPath(), "mcinstall-" + Guid.NewGuid().ToString("N"));
		/// <summary>
		/// The wizard executables are copied from the folder that holds the built InstallModule
		/// assembly.
		/// </summary>
		static readonly string Out = Path.GetDirectoryName(typeof(InstallModule).Assembly.Location);
		/// <summary>
		/// Read through reflection from the private constant, so the tests write exactly the subkey
		/// the wizard opens.
		/// </summary>
		static readonly string Key = (string)Const(typeof(InstallModule), "GUIDGEN_REG_SUBKEY");
		const string RunKey = @"Software\Microsoft\Windows\CurrentVersion\Run";
		/// <summary>
		/// Actions queued here run one after another on the single background thread started at the
		/// end of the constructor.
		/// </summary>
		static readonly BlockingCollection<Action> MainThreadWork = new BlockingCollection<Action>();

		static MCInstallTests()
		{
			// The install test later expects Song.wav from this sample folder to appear under
			// ContentPath/Sample.
			Directory.CreateDirectory(Path.Combine(Dir, "INSTMODULE/SAMPLEMUSIC(EN)"));
			Directory.CreateDirectory(Path.Combine(Dir, "Music"));
			// The install test checks only that the copy exists, so the content is just four
			// bytes.
			File.WriteAllText(Path.Combine(Dir, "INSTMODULE/SAMPLEMUSIC(EN)/Song.wav"), "RIFF");
			foreach (string f in new[] { "MCInstall.exe", "SetupStep.exe", "OrgGuidGen.exe" }) File.Copy(Path.Combine(Out, f), Path.Combine(Dir, f));
			// Empty, because the install test only checks that the Run key's AUTOLINK value points
			// at this path.
			File.WriteAllText(Path.Combine(Dir, "McAutoLink.exe"), "");
			Ini("[LANG]EN");
			// Mono keeps its emulated registry under MONO_REGISTRY_PATH, so every
			// Registry.LocalMachine write below lands inside Dir.
			Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Dir, "reg"));
			Environment.SetEnvironmentVariable("HOME", Dir);
			// Has to run before anything reads Application.StartupPath.
			StartupPath(Dir);
			// Written with a trailing slash; MissingInstallKeyIsReported recreates the same value
			// after deleting the key.
			using (RegistryKey rk = Registry.LocalMachine.CreateSubKey(Key)) rk.SetValue("InstallPath", Dir + "/");
			// Creates the Run key empty so the install has an existing key to write AUTOLINK into.
			Registry.LocalMachine.CreateSubKey(RunKey).Close();
			// Windows has a system folder, Mono none (the wizard then warns): give the OMG key its repository.
			using (RegistryKey rk = Registry.LocalMachine.CreateSubKey((string)Const(typeof(InstallModule), "OMG_REG_SUBKEY"))) rk.SetValue("Repository", Dir);
			// One thread starts the wizard every time, as one process does: it keeps the wizard's mutex.
			new Thread(() => { foreach (Action a in MainThreadWork.GetConsumingEnumerable()) a(); }) { IsBackground = true }.Start();
		}

		/// <summary>
		/// GetField returns null for an unknown name, so a misspelt constant fails here with a
		/// NullReferenceException.
		/// </summary>
		static object Const(Type t, string name) { return t.GetField(name, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null); }
		static object Get(object o, string name) { return o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o); }
		/// <summary>
		/// argc 1, with argv[0] set to MCInstall.exe inside dir, so Application.StartupPath
		/// resolves to dir.
		/// </summary>
		static void StartupPath(string dir) { mono_runtime_set_main_args(1, new[] { Path.Combine(dir, "MCInstall.exe") }); }
		/// <summary>
		/// Looks the key up in the wizard's own string resources for the current UI culture. Button
		/// names and box titles are compared against these strings.
		/// </summary>
		static string S(string key) { return new System.Resources.ResourceManager("MCInstall.Resource.Strings", typeof(InstallModule).Assembly).GetString(key); }
		/// <summary>
		/// Main is private, so it is reached by reflection; an exception inside it surfaces wrapped
		/// in a TargetInvocationException.
		/// </summary>
		static void Start(string[] args) { typeof(InstallLauncher).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { args }); }
		/// <summary>
		/// The argument Main expects; the refusal theory drops it to trigger ErrorTitle_10.
		/// </summary>
		static string Guid0 { get { return (string)Const(typeof(InstallLauncher), "LAUNCH_GUID"); } }

		/// <summary>
		/// Two modules, Programs and Services, both running SetupStep.exe; the install test expects
		/// them announced as [1/2] and [2/2]. Only the first carries [OPSW]1.
		/// </summary>
		static void Ini(string lang)
		{
			File.WriteAllText(Path.Combine(Dir, "launcher.ini"), lang + "\r\n[INSTPATH]\\\r\n[INSTEXE]SetupStep.exe\r\n[OPSW]1\r\n[MODULE]Programs\r\n" +
				"[INSTPATH]\\\r\n[INSTEXE]SetupStep.exe\r\n[MODULE]Services\r\n");
		}

		// Runs a on this thread, answering every message box it shows there; returns their titles.
		static List<string> Answering(Action a)
		{
			List<string> titles = new List<string>();
			// A Forms timer ticks only on the thread that created it, and only while that thread
			// pumps messages, as a modal message box does. It must therefore be created on the
			// thread that runs a.
			System.Windows.Forms.Timer t = new System.Windows.Forms.Timer { Interval = 100 };
			t.Tick += delegate {
				// Copied into an array first, because closing a form while enumerating OpenForms
				// would change the collection.
				Form[] fs = new Form[Application.OpenForms.Count];
				((System.Collections.ICollection)Application.OpenForms).CopyTo(fs, 0);
				// Skips the wizard window itself and any form owned by another thread, which could
				// not be closed from here.
				foreach (Form f in fs)
					if (!(f is BaseScreen) && !f.InvokeRequired) { titles.Add(f.Text); f.Close(); }
			};
			t.Start();
			// The timer is stopped and disposed even when a throws, so it cannot close forms in
			// later tests.
			try { a(); } finally { t.Stop(); t.Dispose(); }
			return titles;
		}

		static ManualResetEvent OnMainThread(Action a)
		{
			ManualResetEvent done = new ManualResetEvent(false);
			// done is set in finally, so a waiter is released even when the action throws.
			MainThreadWork.Add(() => { try { a(); } finally { done.Set(); } });
			return done;
		}

		static List<string> RunMain(params string[] args)
		{
			List<string> titles = null;
			// Blocks until Main has returned on the background thread; titles is assigned before
			// done is set.
			OnMainThread(() => titles = Answering(() => Start(args))).WaitOne();
			return titles;
		}

		static void Pump(Func<bool> until)
		{
			// Polls for up to 30 seconds, pumping this thread's messages every 20 ms. The final
			// Assert turns a timeout into a failure.
			for (DateTime end = DateTime.Now.AddSeconds(30); !until() && DateTime.Now < end; Thread.Sleep(20)) Application.DoEvents();
			Assert.True(until());
		}

		static BaseScreen Wizard()
		{
			BaseScreen b = (BaseScreen)new ScreenManager().MainScreen;
			// Show followed by DoEvents lets the form handle its load before the test inspects its
			// controls.
			b.Show();
			Application.DoEvents();
			return b;
		}

		static void Press(BaseScreen b, string buttonKey)
		{
			// Controls[string] finds a control by Name, and each button is named with its
			// localized caption.
			Control btn = b.Controls[S(buttonKey)];
			// Calls the click handler directly with a single left click, without real mouse input.
			typeof(BaseScreen).GetMethod("Btn_MnButtonClickEvent", BindingFlags.NonPublic | BindingFlags.Instance)
				.Invoke(b, new object[] { btn, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0) });
		}

		[Fact]
		public void WizardOpensWithItsButtons()
		{
			BaseScreen b = Wizard();
			Assert.True(b.run);
			Assert.Equal(S("ErrorTitle_11"), b.Text);
			Assert.True(b.Controls[S("INSTALLBUTTON_STR")].Visible);
			b.Close();
		}

		[Fact]
		public void InstallRunsEachStepThenFinishes()
		{
			// Removes both values first (false: no error when absent), so the assertions below
			// prove that this run wrote them.
			using (RegistryKey rk = Registry.LocalMachine.OpenSubKey(Key, true)) { rk.DeleteValue("$cx-id", false); rk.DeleteValue("ContentPath", false); }
			BaseScreen b = Wizard();
			List<string> notices = new List<string>();
			((InstallModule)Get(b, "InstModule")).ModuleChangeEvent += (s, e) => { lock (notices) notices.Add(e.str); };
			Press(b, "INSTALLBUTTON_STR");
			Pump(() => Get(b, "InstStatus").ToString() == "FINISH");

			// One notice per module, in launcher.ini order, followed by Finish.
			Assert.Equal(new[] { "Programs [1/2]", "Services [2/2]", "Finish" }, notices);
			using (RegistryKey rk = Registry.LocalMachine.OpenSubKey(Key))
			{
				Assert.True(File.Exists(rk.GetValue("ContentPath") + "/Sample/Song.wav"));
				Assert.NotEmpty((string)rk.GetValue("$cx-id"));
			}
			using (RegistryKey rk = Registry.LocalMachine.OpenSubKey(RunKey)) Assert.Equal(Dir + "/McAutoLink.exe", rk.GetValue("AUTOLINK"));
			foreach (string k in new[] { "OMG_CSW03_REG_SUBKEY", "OMG_CSW1123_REG_SUBKEY" })
				using (RegistryKey rk = Registry.LocalMachine.OpenSubKey((string)Const(typeof(InstallModule), k))) Assert.Equal(new byte[] { 0xA0, 0x03, 0x02, 0x00 }, rk.GetValue("PBR"));
			b.Close();
		}

		[Fact]
		public void StepThatCannotStartIsReportedNotFinished()
		{
			// A text file that cannot start as a process.
			File.WriteAllText(Path.Combine(Dir, "Broken.exe"), "not a program");
			File.WriteAllText(Path.Combine(Dir, "launcher.ini"), "[LANG]EN\r\n[INSTPATH]\\\r\n[INSTEXE]Broken.exe\r\n[MODULE]Programs\r\n");
			try
			{
				BaseScreen b = Wizard();
				Press(b, "INSTALLBUTTON_STR");
				Form box = null;
				// Stops on FINISH or on the error box, whichever comes first. The assignment
				// inside the condition keeps the box found, so reaching FINISH leaves box null and
				// fails the next assert.
				Pump(() => Get(b, "InstStatus").ToString() == "FINISH" || (box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == S("ErrorTitle_2"))) != null);
				Assert.NotNull(box);
				// Closed through Invoke on the box's own thread, since another thread may have
				// shown it.
				box.Invoke((MethodInvoker)box.Close);
				// After the failed step the wizard stays in INSTALLING instead of moving on to
				// FINISH.
				Assert.Equal("INSTALLING", Get(b, "InstStatus").ToString());
				b.Close();
			}
			finally { Ini("[LANG]EN"); }
		}

		[Fact]
		public void MissingInstallKeyIsReported()
		{
			Registry.LocalMachine.DeleteSubKeyTree(Key);
			// Without the install key, building ScreenManager shows exactly one box, ErrorTitle_7.
			try { Assert.Equal(new[] { S("ErrorTitle_7") }, Answering(() => new ScreenManager().MainScreen.Close())); }
			finally { using (RegistryKey rk = Registry.LocalMachine.CreateSubKey(Key)) rk.SetValue("InstallPath", Dir + "/"); }
		}

		[Theory]
		[InlineData("CANCELBUTTON_STR")]
		[InlineData("CLOSEBUTTON_STR")]
		public void CancelAndCloseWarnThenClose(string button)
		{
			BaseScreen b = Wizard();
			// Both buttons show one ErrorTitle_8 box and, once it is answered, dispose the wizard.
			Assert.Equal(new[] { S("ErrorTitle_8") }, Answering(() => Press(b, button)));
			Assert.True(b.IsDisposed);
		}

		[Fact]
		public void AltF4WarnsThenCloses()
		{
			BaseScreen b = Wizard();
			// The overload is picked by its parameter types: the sender and
			// MnButton.OrgKeyEventArgs.
			MethodInfo key = typeof(BaseScreen).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(object), typeof(MnButton.OrgKeyEventArgs) }, null);
			Assert.Equal(new[] { S("ErrorTitle_8") }, Answering(() => key.Invoke(b, new object[] { b, new MnButton.OrgKeyEventArgs { ke = new KeyEventArgs(Keys.F4 | Keys.Alt) } })));
			Assert.True(b.IsDisposed);
		}

		[Fact]
		public void RebootAsksWindowsAndCloses()
		{
			BaseScreen b = Wizard();
			// Reboot shows no message box of its own before the wizard is disposed.
			Assert.Empty(Answering(() => Press(b, "REBOOTBUTTON_STR")));
			Assert.True(b.IsDisposed);
		}

		[Fact]
		public void SecondStartIsRefused()
		{
			// Cleared so the Pump below waits for the screen of this start, not one left by an
			// earlier test.
			InstallLauncher.screenMan = null;
			// The first Main keeps running on the background thread, inside its message loop,
			// until its window closes. The second Start runs on the test thread while the first
			// still holds the mutex.
			ManualResetEvent first = OnMainThread(() => Start(new[] { Guid0 }));
			Pump(() => InstallLauncher.screenMan != null && InstallLauncher.screenMan.MainScreen.Visible);
			Assert.Equal(new[] { S("ErrorTitle_11") }, Answering(() => Start(new[] { Guid0 })));
			Form f = InstallLauncher.screenMan.MainScreen;
			// BeginInvoke closes the window on its own thread; first is then set once the first
			// Main returns.
			f.BeginInvoke((MethodInvoker)f.Close);
			Assert.True(first.WaitOne(10000));
		}

		/// <summary>
		/// No argument gives ErrorTitle_10; no launcher.ini gives ErrorTitle_1; a [LANG]FR line
		/// gives ErrorTitle_1 and then ErrorTitle_7.
		/// </summary>
		[Theory]
		[InlineData(false, "[LANG]EN", new[] { "ErrorTitle_10" })]
		[InlineData(true, null, new[] { "ErrorTitle_1" })]
		[InlineData(true, "[LANG]FR", new[] { "ErrorTitle_1", "ErrorTitle_7" })]
		public void StartWithoutArgumentOrLauncherIniIsRefused(bool argument, string lang, string[] titles)
		{
			if (lang == null) File.Delete(Path.Combine(Dir, "launcher.ini")); else Ini(lang);
			// The resource keys are mapped to their localized titles before being compared with
			// the titles answered during Main.
			try { Assert.Equal(Array.ConvertAll(titles, S), RunMain(argument ? new[] { Guid0 } : new string[0])); }
			finally { Ini("[LANG]EN"); }
		}
	}
}
