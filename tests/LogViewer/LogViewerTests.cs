/*
 * Builds a throwaway install under its own Mono registry path, with a library holding one imported
 * one-second WAV track and a server access list holding one named device. Each test then writes
 * error-log XML to the path the registry gives LogList and reads back the text rows that
 * LogList.InitData puts into a bare MnListView. Rows is the only way the tests reach the list: it
 * writes or deletes the log, fills a fresh list and returns the second subitem text of every row.
 * The tests cover entry order, the 30-entry cap, empty and missing logs, and the window position
 * saved on each way of closing the dialog.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Win32;
using NordaLio.MusicServer.Appli.McLogViewer.Dialog;
using NordaLio.MusicServer.Appli.McLogViewer.MnControl;
using NordaLio.MusicServer.Appli.McLogViewer.Resource;
using NordaLio.MusicServer.Library.McVirtualMan;
using Xunit;

namespace Tests.LogViewer
{
	// LogList.InitData on a server error log written here: the rows the log dialog shows.
	public class LogListTests
	{
		/// <summary>
		/// One folder per run, keyed by a GUID, so install files, database and registry from
		/// different runs never mix.
		/// </summary>
		static readonly string Dir = Path.Combine(Path.GetTempPath(), "logviewer-" + Guid.NewGuid().ToString("N")) + "/";
		static readonly string Log = Dir + "errorlog.xml";
		static readonly string Track;

		static LogListTests()
		{
			// Set before the first registry call in the constructor, so this and every later
			// Registry use in the process reads and writes under Dir instead of the machine's
			// registry.
			Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Dir + "reg");
			SetupStub.Program.Install(Dir);
			MnResource.InitResource();
			// LogList takes the log's path from the errorlog value under its private RegKeyNameG
			// key; Const reads that same constant, so the test writes exactly where LogList will
			// look.
			using (RegistryKey k = Registry.LocalMachine.CreateSubKey(Const("RegKeyNameG"))) k.SetValue("errorlog", Log);
			// the library holds one track, the server's access list one device
			Track = Wav(Dir + "music/Blue Song.wav");
			VirtualPCManager man = new VirtualPCManager();
			man.Init(Dir + "DB\\McServer.mdb"); man.AppliOmg(274); man.AppliGS();
			VirtualMusicLibrary lib = (VirtualMusicLibrary)man.GetObject(ObjectType.MusicLibrary);
			lib.Init(Dir + "Content\\");
			System.Threading.ManualResetEvent done = new System.Threading.ManualResetEvent(false);
			// The handler is attached before AsyncAddItems starts, so a Finished notice that comes
			// quickly cannot be missed; the 30 s wait fails the whole class if the import never
			// finishes.
			lib.AllTracks.ImportEvent += (s, e) => { if (e.Code == NotifyImport.Finished) done.Set(); };
			lib.AllTracks.AsyncAddItems(1, new[] { Track }, false);
			Assert.True(done.WaitOne(30000));
			man.Exit();
			MCGSWRAPPERLib.MediaManagerClass gs = new MCGSWRAPPERLib.MediaManagerClass();
			// The access list gives the device name that the Equipment row shows in front of the
			// address.
			gs.Init(); gs.AddToAccessList("00-11-22-33-44-55", "Living Room", 1); gs.Exit();
		}

		/// <summary>
		/// Reads a private static string field of LogList through reflection.
		/// </summary>
		static string Const(string name) { return (string)typeof(LogList).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null); }
		static string S(string key) { return MnResource.GetString(key); }

		// a second of PCM WAV; the library titles it by its file name
		static string Wav(string path)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			using (BinaryWriter w = new BinaryWriter(File.Create(path))) {
				// 176400 bytes is one second of audio: 44100 samples × 2 channels × 2 bytes. 36 +
				// data is the RIFF size, which counts everything after the size field itself.
				w.Write("RIFF".ToCharArray()); w.Write(36 + 176400); w.Write("WAVEfmt ".ToCharArray());
				w.Write(16); w.Write((short)1); w.Write((short)2); w.Write(44100); w.Write(176400); w.Write((short)4); w.Write((short)16);
				w.Write("data".ToCharArray()); w.Write(176400); w.Write(new byte[176400]);
			}
			// The path comes back with backslashes, as the library stores it, so a log entry built
			// from it matches the imported track.
			return path.Replace('/', '\\');
		}

		/// <summary>
		/// A negative omgError leaves out the OMGError element altogether; in
		/// ListsEachEntryNewestFirst such an entry is shown as an unsupported format.
		/// </summary>
		static string Entry(string file, string context, int omgError, string date, string client)
		{
			return "<Error File=\"" + file + "\" Context=\"" + context + "\" Client=\"" + client + "\">" +
				(omgError < 0 ? "" : "<OMGError dt:dt=\"i4\">" + omgError + "</OMGError>") +
				"<HResult dt:dt=\"i4\">-2147467259</HResult><Date dt:dt=\"dateTime\">" + date + "</Date></Error>";
		}

		static List<string> Rows(string log)
		{
			// A null log deletes the file, which tests the missing-log case; an empty string
			// writes an empty file.
			if (log == null) File.Delete(Log); else File.WriteAllText(Log, log);
			MnListView view = new MnListView();
			LogList list = new LogList(view);
			list.InitData();
			list.vPCman_exit();
			// AllLine has to agree with the number of items actually added.
			Assert.Equal(view.items.Count, view.AllLine);
			return Enumerable.Range(0, view.items.Count).Select(i => ((MnListView.MNLD_String)view.items[i].subitems[1]).text1).ToList();
		}

		const string Head = "<?xml version=\"1.0\"?><ErrorLog xmlns:dt=\"urn:schemas-microsoft-com:datatypes\">";

		[Fact]
		public void ListsEachEntryNewestFirst()
		{
			// The log holds the dates without a zone, and each row is expected to show the UTC
			// value converted to local time.
			DateTime d1 = new DateTime(2026, 12, 1, 10, 0, 0, DateTimeKind.Utc), d2 = d1.AddDays(1);
			List<string> rows = Rows(Head + Entry(Track, "Open", 18, "2026-12-01T10:00:00", "00-11-22-33-44-55")
				+ Entry("C:\\Music\\Other.xyz", "GetPlayer", -1, "2026-12-02T10:00:00", "00-AA-BB-CC-DD-EE") + "</ErrorLog>");
			// The newer entry comes first. Each entry takes six rows followed by a null row. The
			// second entry's path is not in the library and its address is not in the access list,
			// so both show ---.
			Assert.Equal(new[] {
				S("LogDlg_err_FormatNotSupported"),
				"  " + S("LISTTITLE3") + " : " + d2.ToLocalTime(),
				"  " + S("MusicLib_TitleBarTrack") + " : ---",
				"  " + S("LogDlg_Path") + " : C:\\Music\\Other.xyz",
				"  " + S("LogDlg_Equipment_Name") + " : --- ( 00-AA-BB-CC-DD-EE ) ",
				"  " + S("LogDlg_navi") + " : " + S("LogDlg_navi_FormatErr"),
				null,
				// OMG error 18 is FileNotFound
				S("LogDlg_err_FileNotFound"),
				"  " + S("LISTTITLE3") + " : " + d1.ToLocalTime(),
				"  " + S("MusicLib_TitleBarTrack") + " : Blue Song",
				"  " + S("LogDlg_Path") + " : " + Track,
				"  " + S("LogDlg_Equipment_Name") + " : Living Room ( 00-11-22-33-44-55 ) ",
				"  " + S("LogDlg_navi") + " : " + S("LogDlg_navi_FileNotFound"),
				null }, rows);
		}

		[Fact]
		public void ShowsTheLast30Entries()
		{
			string log = Head;
			// All 35 entries carry the same date, so only their position in the file decides the
			// order. The 30 shown run from 34 down to 5, and entries 0 to 4 are dropped.
			for (int i = 0; i < 35; i++) log += Entry("C:\\Music\\" + i + ".wav", "Open", 18, "2026-12-01T10:00:00", "00-11-22-33-44-55");
			List<string> rows = Rows(log + "</ErrorLog>");
			List<string> paths = rows.Where(r => r != null && r.StartsWith("  " + S("LogDlg_Path"))).ToList();
			Assert.Equal(30, paths.Count);
			Assert.EndsWith("\\34.wav", paths[0]);
			Assert.EndsWith("\\5.wav", paths[29]);
		}

		[Theory]
		[InlineData("Esc")]
		[InlineData("Close")]
		[InlineData("Cancel")]
		public void ClosingWritesTheWindowPosition(string how)
		{
			// Deleting the log lets the dialog open with an empty list.
			Rows(null);
			// The WinPos key sits beside the HTTP key that RegKeyNameG names.
			string winPos = Const("RegKeyNameG").Replace("\\HTTP", "\\WinPos");
			Registry.LocalMachine.CreateSubKey(winPos).Close();
			// The timer ticks on the message loop that the LogViewer constructor runs; the
			// assertion after the constructor relies on it returning only once the dialog has
			// closed.
			System.Windows.Forms.Timer t = new System.Windows.Forms.Timer { Interval = 200 };
			t.Tick += delegate {
				LogDlg d = System.Windows.Forms.Application.OpenForms.OfType<LogDlg>().FirstOrDefault();
				if (d == null) return;
				// The timer is stopped first so that a later tick cannot act on a dialog that is
				// already closing.
				t.Stop();
				// The top coordinate depends on how.Length, so each way of closing writes its own
				// value: Esc gives y = 23.
				d.Location = new System.Drawing.Point(30, 20 + how.Length);
				if (how == "Esc")
					typeof(LogDlg).GetMethod("OnKeyUp", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(d, new object[] { new System.Windows.Forms.KeyEventArgs(System.Windows.Forms.Keys.Escape) });
				else
					typeof(LogDlg).GetMethod("PartsMan_MnButtonClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(d, new object[] {
						typeof(LogDlg).GetField(how == "Close" ? "CloseBtn" : "Cancelbtn", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(d), EventArgs.Empty });
			};
			t.Start();
			new NordaLio.MusicServer.Appli.McLogViewer.LogViewer();
			// The third and fourth numbers move with the location: 510 = 30 + 480, and for Esc 353
			// = 23 + 330.
			using (RegistryKey k = Registry.LocalMachine.OpenSubKey(winPos))
				Assert.Equal("30," + (20 + how.Length) + ",510," + (350 + how.Length), k.GetValue("ErrLog"));
		}

		[Fact]
		public void EmptyOrMissingLogShowsNothing()
		{
			// A log with no entries, an empty file and a missing file all give zero rows.
			Assert.Empty(Rows(Head + "</ErrorLog>"));
			Assert.Empty(Rows(""));
			Assert.Empty(Rows(null));
		}
	}
}
