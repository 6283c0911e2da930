/*
 * Tests for the file import screen in its Easy and Manual modes and for its dialogs, each run
 * against a fresh install folder holding three short WAV files. Fi builds the screen the way the
 * main screen does, and Dispose tears it down again. The tests press buttons by calling the
 * screens' private handlers through Fi.Get and Fi.Call, with the same sender and arguments a click
 * would give. Fi.Answering closes any modal dialog an action opens, so a test never blocks, and it
 * returns the dialogs' titles for checking. Fi.Pump runs the message loop until a background
 * import raises its finish event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using NordaLio.MusicServer.Appli.NorvoLio;
using NordaLio.MusicServer.Appli.NorvoLio.CDRip;
using NordaLio.MusicServer.Appli.NorvoLio.FileImport;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl;
using NordaLio.MusicServer.Appli.NorvoLio.PanelCommon;
using NordaLio.MusicServer.Appli.NorvoLio.Resource;
using NordaLio.MusicServer.Library.McVirtualMan;
using Xunit;

namespace Tests.FileImport
{
	// The file import screen as the main screen builds it: install stand-in in a temp folder, the
	// library opened by CDRipVirtual.InitVirtual, FilePanelMan on a shown form; the user's music
	// folder (XDG_MUSIC_DIR) holds three WAV files.
	public class Fi : IDisposable
	{
		/// <summary>
		/// A per-run folder with a trailing slash, so later paths are built by plain concatenation,
		/// as in Dir + "Music".
		/// </summary>
		public readonly string Dir = Path.Combine(Path.GetTempPath(), "fi" + Guid.NewGuid().ToString("N")) + "/";
		public readonly CDRipVirtual V;
		public readonly Form F = new Form { Size = new System.Drawing.Size(1000, 700) };
		public readonly FilePanelMan Man;
		/// <summary>
		/// Reads a private static field of the library by reflection, so the tests use the same
		/// registry key the library uses.
		/// </summary>
		public static readonly string Key = (string)typeof(VirtualMusicLibrary).GetField("RegKeyName", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

		public Fi(ScreenManager.RegistMode mode)
		{
			// Clears every registered watch folder left by an earlier run. The false argument
			// means a missing key is not an error.
			Registry.LocalMachine.DeleteSubKeyTree(Key + "\\Import", false);
			SetupStub.Program.Install(Dir);
			// Set before the panel is built, so the tree's first node is this folder (ManualTests
			// checks its text, with backslashes).
			Environment.SetEnvironmentVariable("XDG_MUSIC_DIR", Dir + "Music");
			// The durations of 2, 3 and 4 seconds reappear in the expected titles "one 2,three
			// 4,two 3". The text file is there to show that only music files are listed and
			// imported.
			Wav("Music/a", "one.wav", 2000); Wav("Music/a", "two.wav", 3000); Wav("Music/a", "three.wav", 4000);
			File.WriteAllText(Dir + "Music/a/notes.txt", "not music");
			// Resources are loaded before any screen or library object is created.
			MnResource.InitResource();
			V = new CDRipVirtual();
			// Every later step uses the library this call opens, so a failure here stops the test
			// at once.
			Assert.True(V.InitVirtual());
			Man = new FilePanelMan(F, F.Controls, V.Mlib, mode);
			F.Show();
			// The form is shown before the panel, and DoEvents then handles the pending messages
			// so the tree is filled before the test starts.
			Man.Show();
			Application.DoEvents();
		}

		// as closing the main screen does
		public void Dispose() { Man.StopDriveWatch(); F.Dispose(); V.EndVirtual(); Directory.Delete(Dir, true); }

		/// <summary>
		/// Writes a 16-bit stereo 44.1 kHz PCM WAV of silence. The integer division drops any part
		/// of a second: 2000 ms gives 2 × 176400 = 352800 data bytes, and 1500 ms would give
		/// 176400.
		/// </summary>
		public void Wav(string sub, string name, int ms)
		{
			Directory.CreateDirectory(Dir + sub);
			// 176400 is 44100 samples × 2 channels × 2 bytes, the byte rate written in the header
			// below.
			int data = 176400 * (ms / 1000);
			using (BinaryWriter w = new BinaryWriter(File.Create(Dir + sub + "/" + name)))
			{
				// The RIFF size, 36 + data, covers "WAVE" (4 bytes), the fmt chunk (24) and the
				// data chunk's header (8). The whole file is therefore data + 44 bytes.
				w.Write(System.Text.Encoding.ASCII.GetBytes("RIFF")); w.Write(36 + data); w.Write(System.Text.Encoding.ASCII.GetBytes("WAVEfmt "));
				// fmt chunk: size 16, format 1 (PCM), 2 channels, 44100 Hz, 176400 bytes/s, block
				// align 4, 16 bits per sample.
				w.Write(16); w.Write((short)1); w.Write((short)2); w.Write(44100); w.Write(176400); w.Write((short)4); w.Write((short)16);
				w.Write(System.Text.Encoding.ASCII.GetBytes("data")); w.Write(data); w.Write(new byte[data]);
			}
		}

		/// <summary>
		/// Reads an instance field of any visibility, walking up the base types. GetField with
		/// NonPublic does not return private fields declared in a base class. If no type has the
		/// field, MissingFieldException is thrown.
		/// </summary>
		public static object Get(object o, string field)
		{
			for (Type t = o.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
				if (f != null) return f.GetValue(o);
			}
			throw new MissingFieldException(field);
		}

		/// <summary>
		/// Invokes a method of any visibility, starting at the most derived type. DeclaredOnly
		/// makes each step look only at that type's own declarations. Exceptions thrown by the
		/// method arrive wrapped in TargetInvocationException.
		/// </summary>
		public static object Call(object o, string method, params object[] args)
		{
			for (Type t = o.GetType(); t != null; t = t.BaseType)
			{
				MethodInfo m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
				if (m != null) return m.Invoke(o, args);
			}
			throw new MissingMethodException(method);
		}

		/// <summary>
		/// These properties read private fields each time they are used, so they always return the
		/// manager's current panels.
		/// </summary>
		public FilePanelM FileM { get { return (FilePanelM)Get(Man, "FileM"); } }
		public HDDPanelA HDDA { get { return (HDDPanelA)Get(Man, "HDDA"); } }
		public SlidePanelHDD HDDM { get { return (SlidePanelHDD)Get(Man, "HDDM"); } }
		public MNTreeView Tree { get { return (MNTreeView)Get(FileM, "TopTreeView"); } }

		// Selects the music folder's node, then its subfolder "a", as clicks in the tree do (expanding each).
		public void SelectFolder(params string[] sub) { SelectFrom(Tree.Nodes[0], sub); }

		/// <summary>
		/// Each name is looked for among the children of the node before it. The node is selected
		/// and expanded first, as a user's click would do, and only the last node is left selected.
		/// </summary>
		public void SelectFrom(TreeNode n, params string[] sub)
		{
			foreach (string s in sub)
			{
				Tree.SelectedNode = n;
				Tree.NodeExpand(n);
				n = Find(n.Nodes, s);
			}
			Tree.SelectedNode = n;
		}

		static TreeNode Find(TreeNodeCollection c, string text)
		{
			// An unknown folder name fails the test here with InvalidOperationException, not later
			// with a null node.
			foreach (TreeNode t in c) if (t.Text == text) return t;
			throw new InvalidOperationException("no node " + text);
		}


		// Runs a on this thread, closing every dialog it shows there; returns their titles.
		public static List<string> Answering(Action a, Action<Form> answer = null)
		{
			List<string> titles = new List<string>();
			// A Windows Forms timer ticks on this thread's message loop. A modal dialog keeps that
			// loop running, so the tick fires while a() is still blocked in ShowDialog.
			Timer t = new Timer { Interval = 200 };
			t.Tick += delegate {
				// The open forms are copied first, because closing a dialog changes
				// Application.OpenForms during the loop. The progress dialog is skipped, so it is
				// neither counted nor closed.
				foreach (Form f in new List<Form>(Application.OpenForms.Cast<Form>()))
					if (f.Modal && !(f is NordaLio.MusicServer.Appli.NorvoLio.Dialog.ExecutingDlg)) { titles.Add(f.Text); if (answer != null) answer(f); else f.DialogResult = DialogResult.OK; }
			};
			t.Start();
			// The finally block stops the timer even when a() throws, so no later tick closes
			// dialogs that belong to another test.
			try { a(); } finally { t.Stop(); t.Dispose(); }
			return titles;
		}

		public static void Pump(Func<bool> until)
		{
			// Pumps messages every 20 ms, for at most 30 seconds, so the import's callbacks on
			// this thread can run. The final assertion turns a timeout into a test failure.
			for (DateTime end = DateTime.Now.AddSeconds(30); !until() && DateTime.Now < end; System.Threading.Thread.Sleep(20)) Application.DoEvents();
			Assert.True(until());
		}

		// The file list's lines chosen as the user clicks them.
		public void SelectLines(params int[] lines)
		{
			// Lines are marked as selected one by one, and the selection handler then runs once,
			// with the first line, as a single click would.
			MnListView v = (MnListView)Get(FileM, "DownListView");
			foreach (int l in lines) v.SetLineStatus(l, MnListView.MaskSelect, true);
			Call(FileM, "DownListView_LineSelect", v, new MnListView.LineSelectEventArgs(lines[0]));
		}

		/// <summary>
		/// Joins the first text of column col from every row, in list order. For example:
		/// "one.wav,three.wav,two.wav".
		/// </summary>
		public static string Cells(MnListView v, int col)
		{
			List<string> t = new List<string>();
			for (int i = 0; i < v.items.Count; i++) t.Add(((MnListView.MNLD_String)v.items[i].subitems[col]).text1);
			return string.Join(",", t);
		}

		/// <summary>
		/// Builds the click arguments the button panel passes for a named button.
		/// </summary>
		public static RunBtnPanel.BtnClickEventArgs Btn(string name) { return new RunBtnPanel.BtnClickEventArgs(name); }
	}

	public class EasyTests
	{
		[Fact]
		public void RegisterUpdateUnregisterWatchedFolder()
		{
			// A folder is registered, updated after a new file arrives, then unregistered, all on
			// the same screen.
			using (Fi fi = new Fi(ScreenManager.RegistMode.Easy))
			{
				fi.SelectFolder("a");
				// The fixture is passed as the sender, and the handler tells the action apart by
				// the button name.
				Fi.Call(fi.Man, "BtnPanelA_BtnClick", fi, Fi.Btn("regist"));
				// The selected node's FullPath is the same string the watch list keeps for that
				// folder.
				string dir = fi.Tree.SelectedNode.FullPath;
				Assert.Equal(new[] { dir }, fi.HDDA.TopListMan.Listitem);
				// The tracks are checked right after registering, with no waiting, so this import
				// completes inside the click handler.
				Assert.Equal("one 2,three 4,two 3", Titles(fi.V.Mlib.AllTracks));

				// update: a file added to the watched folder is imported
				fi.Wav("Music/a", "four.wav", 1000);
				// The list's row 1 holds the folder that was just registered.
				SelectRow(fi.HDDA, 1);
				Fi.Call(fi.HDDA, "UpdateBtn_Click", fi, EventArgs.Empty);
				// Reading is called before AllTracks is checked again, here and after every later
				// library change in these tests.
				fi.V.Mlib.Reading();
				Assert.Equal("four 1,one 2,three 4,two 3", Titles(fi.V.Mlib.AllTracks));

				// unregister: the folder leaves the list and its tracks the library
				SelectRow(fi.HDDA, 1);
				Fi.Call(fi.Man, "BtnPanelA_BtnClick", fi, Fi.Btn("unregist"));
				Assert.Empty(fi.HDDA.TopListMan.Listitem);
				fi.V.Mlib.Reading();
				Assert.Equal(0, fi.V.Mlib.AllTracks.Count);
			}
		}

		// The same folder reached from the root "/" is registered and imported.
		[Fact]
		public void RegistersFolderUnderRoot()
		{
			using (Fi fi = new Fi(ScreenManager.RegistMode.Easy))
			{
				// Starts at the second tree node and splits the absolute path into folder names.
				// RemoveEmptyEntries drops the empty name before the leading slash.
				fi.SelectFrom(fi.Tree.Nodes[1], (fi.Dir + "Music/a").Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries));
				Fi.Call(fi.Man, "BtnPanelA_BtnClick", fi, Fi.Btn("regist"));
				// The registered path uses backslashes even though it was reached through "/".
				Assert.Equal(new[] { (fi.Dir + "Music/a").Replace('/', '\\') }, fi.HDDA.TopListMan.Listitem);
				Assert.Equal("one 2,three 4,two 3", Titles(fi.V.Mlib.AllTracks));
			}
		}

		/// <summary>
		/// Marks the row as selected, then calls the panel's own selection handler, as a click
		/// would.
		/// </summary>
		public static void SelectRow(HDDPanelA p, int line)
		{
			p.TopListView.SetLineStatus(line, MnListView.MaskSelect, true);
			Fi.Call(p, "TopListView_LineSelect", p.TopListView, new MnListView.LineSelectEventArgs(line));
		}

		// each track's title and duration (s), sorted
		public static string Titles(ObjectCollection c)
		{
			List<string> t = new List<string>();
			for (int i = 0; i < c.Count; i++) t.Add(c[i].Title1 + " " + c[i].Duration);
			// An ordinal sort makes the order fixed: "four" < "one" < "three" < "two".
			t.Sort(StringComparer.Ordinal);
			return string.Join(",", t);
		}
	}

	public class ManualTests
	{
		[Fact]
		public void ListsSupportedFilesPlaysAndShowsProperties()
		{
			using (Fi fi = new Fi(ScreenManager.RegistMode.Manual))
			{
				// The music folder's node shows its path with backslashes.
				Assert.Equal(fi.Dir.Replace('/', '\\') + "Music", fi.Tree.Nodes[0].Text);
				fi.SelectFolder("a");
				MnListView list = (MnListView)Fi.Get(fi.FileM, "DownListView");
				// notes.txt is missing from the list, and the WAV files appear in name order.
				Assert.Equal("one.wav,three.wav,two.wav", Fi.Cells(list, 1));
				fi.SelectLines(2);
				Fi.Call(fi.FileM, "MakePropety", 1);
				string props = Fi.Cells((MnListView)Fi.Get(fi.FileM, "ProListView"), 1);
				// three.wav is 4 seconds long, so the properties begin with 00'04" and the type
				// WAV.
				Assert.StartsWith("00'04\",WAV,", props);
				Fi.Call(fi.Man, "RunPanel_BtnClick", fi, Fi.Btn("Play"));
				Assert.Equal(PlayStatus.Playing, fi.FileM.PlayFile.Status);
				// The path checks that the file playing is the one chosen in the list.
				Assert.EndsWith("three.wav", fi.FileM.PlayFile.FilePath);
				Fi.Call(fi.Man, "RunPanel_BtnClick", fi, Fi.Btn("Stop"));
				Assert.Equal(PlayStatus.Stopped, fi.FileM.PlayFile.Status);
			}
		}

		// The same folder reached from the root "/" lists its music files.
		[Fact]
		public void ListsFolderUnderRoot()
		{
			using (Fi fi = new Fi(ScreenManager.RegistMode.Manual))
			{
				fi.SelectFrom(fi.Tree.Nodes[1], (fi.Dir + "Music/a").Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries));
				Assert.Equal("one.wav,three.wav,two.wav", Fi.Cells((MnListView)Fi.Get(fi.FileM, "DownListView"), 1));
			}
		}

		[Fact]
		public void ImportsChosenFilesIntoNewAlbum()
		{
			using (Fi fi = new Fi(ScreenManager.RegistMode.Manual))
			{
				fi.SelectFolder("a");
				fi.SelectLines(1, 2, 3);
				// no album yet: the import is refused
				Assert.Equal(1, Fi.Answering(() => Fi.Call(fi.Man, "BtnPanel_BtnClick", fi, Fi.Btn("Import"))).Count);
				// Presses the HDD panel's New button by calling its handler with that button as
				// the sender.
				Fi.Call(fi.HDDM, "Btn_MnButtonClickEvent", Fi.Get(fi.HDDM, "NewBtn"), EventArgs.Empty);
				Assert.Equal(1, fi.V.Mlib.AllDiscs.Count);
				bool done = false;
				// The handler is attached before the import starts, so the finish event cannot be
				// missed.
				fi.FileM.ImportFinish += (s, e) => done = true;
				// progress on the HDD side, then the result dialog
				Assert.Equal(1, Fi.Answering(() => { Fi.Call(fi.Man, "BtnPanel_BtnClick", fi, Fi.Btn("Import")); Fi.Pump(() => done); }).Count);
				fi.V.Mlib.Reading();
				Assert.Equal("one 2,three 4,two 3", EasyTests.Titles(fi.V.Mlib.AllTracks));
				Assert.Equal(3, fi.V.Mlib.AllDiscs[0].ChildItems.Count);

				// the HDD side lists the album's tracks
				Fi.Call(fi.Man, "HDDM_SlidePanelEnter", fi.HDDM, EventArgs.Empty);
				Assert.Equal(3, ((MnListView)Fi.Get(fi.HDDM, "DownListView")).items.Count);
			}
		}

		// Play on the HDD side right after an import plays the chosen imported track, without an error dialog.
		[Fact]
		public void PlaysImportedTrackOnHddSide()
		{
			using (Fi fi = new Fi(ScreenManager.RegistMode.Manual))
			{
				fi.SelectFolder("a");
				fi.SelectLines(1, 2);
				Fi.Call(fi.HDDM, "Btn_MnButtonClickEvent", Fi.Get(fi.HDDM, "NewBtn"), EventArgs.Empty);
				bool done = false;
				fi.FileM.ImportFinish += (s, e) => done = true;
				Fi.Answering(() => { Fi.Call(fi.Man, "BtnPanel_BtnClick", fi, Fi.Btn("Import")); Fi.Pump(() => done); });
				Fi.Call(fi.Man, "HDDM_SlidePanelEnter", fi.HDDM, EventArgs.Empty);
				MnListView down = (MnListView)Fi.Get(fi.HDDM, "DownListView");
				// Row 2 of the HDD list is track index 1 of the playing collection (see the last
				// assertion).
				down.SetLineStatus(2, MnListView.MaskSelect, true);
				Fi.Call(fi.HDDM, "DownListView_LineSelect", down, new MnListView.LineSelectEventArgs(2));
				// An empty list means Play opened no dialog.
				Assert.Empty(Fi.Answering(() => Fi.Call(fi.Man, "RunPanel_BtnClick", fi, Fi.Btn("Play"))));
				Assert.Equal(PlayStatus.Playing, fi.V.Mlib.CurrentTrackCollection.Status);
				Assert.Equal(1, fi.V.Mlib.CurrentTrackIndex);
			}
		}

		// Two drops on the album in a row: the second import counts the size of its own file only.
		[Fact]
		public void SecondDropCountsOnlyItsOwnSizes()
		{
			using (Fi fi = new Fi(ScreenManager.RegistMode.Manual))
			{
				fi.SelectFolder("a");
				Fi.Call(fi.HDDM, "Btn_MnButtonClickEvent", Fi.Get(fi.HDDM, "NewBtn"), EventArgs.Empty);
				ArrayList sizes = null;
				bool done = false;
				// Each ImportStart replaces the sizes with a copy of that import's own list, so
				// after the loop only the second import's sizes remain.
				fi.FileM.ImportStart += (s, e) => sizes = new ArrayList(e.Size);
				fi.FileM.ImportFinish += (s, e) => done = true;
				// one.wav, then two.wav (lines 0 and 2 of the list)
				foreach (int line in new[] { 0, 2 })
				{
					done = false;
					// Each drop gets its own clone of the album's track collection, taken after
					// the earlier drop has finished.
					TrackCollection album = (TrackCollection)((TrackCollection)fi.V.Mlib.AllDiscs[0].ChildItems).Clone();
					Fi.Answering(() => { fi.FileM.DragDrop_ImportStart(new ArrayList { line }, album, 0, "a"); Fi.Pump(() => done); });
				}
				// two.wav is 3000 ms long, so 3 × 176400 + 44 = 529244 bytes. This one size should
				// be the only entry.
				Assert.Equal(new ArrayList { (int)new FileInfo(fi.Dir + "Music/a/two.wav").Length }, sizes);
			}
		}

		// New album from the menu when the library is full: the library's refusal is shown, nothing is added.
		[Fact]
		public void MenuNewAlbumRefusedWhenLibraryIsFull()
		{
			using (Fi fi = new Fi(ScreenManager.RegistMode.Manual))
			{
				DiscCollection discs = fi.V.Mlib.AllDiscs;
				while (discs.Count + fi.V.Mlib.AllPlayLists.Count < VirtualMusicLibrary.MAX_ALBUM) discs.AddItemNonUpdate(ObjectClass.ImportDisc);
				discs.Update();
				int n = discs.Count;
				// Exactly one dialog is expected, and its title is the rip error title.
				Assert.Equal(new[] { MnResource.GetString("CDRip_ErrTitle") }, Fi.Answering(() => Fi.Call(fi.HDDM, "MenuSel_MenuSelect", null, new MnDropDown.MenuSelectEventArgs("", 0))));
				// The disc count is unchanged, so the refused menu command added no album.
				Assert.Equal(n, discs.Count);
			}
		}

		// Stop while importing: the import ends early and says so.
		[Fact]
		public void StopEndsImport()
		{
			using (Fi fi = new Fi(ScreenManager.RegistMode.Manual))
			{
				fi.SelectFolder("a");
				fi.SelectLines(1, 2, 3);
				Fi.Call(fi.HDDM, "Btn_MnButtonClickEvent", Fi.Get(fi.HDDM, "NewBtn"), EventArgs.Empty);
				bool done = false;
				fi.FileM.ImportFinish += (s, e) => done = true;
				List<string> titles = Fi.Answering(() => {
					Fi.Call(fi.Man, "BtnPanel_BtnClick", fi, Fi.Btn("Import"));
					// Stop is pressed right after Import, before the message loop has run, so the
					// import is stopped near its start.
					Fi.Call(fi.Man, "BtnPanel_BtnClick", fi, Fi.Btn("ImportStop"));
					Fi.Pump(() => done);
				});
				Assert.Contains(MnResource.GetString("Information_title"), titles);
				fi.V.Mlib.Reading();
				// Fewer than three tracks shows that the stop cut the import short.
				Assert.True(fi.V.Mlib.AllTracks.Count < 3);
			}
		}
	}

	public class DialogTests
	{
		/// <summary>
		/// Calls a dialog's private click handler, with that dialog's button field as the sender.
		/// </summary>
		static void Press(Form dlg, string handler, string button) { Fi.Call(dlg, handler, Fi.Get(dlg, button), EventArgs.Empty); }

		// The recommended folders (the player's rip folder, the music folder) are offered unselected; the one chosen is watched and imported.
		[Fact]
		public void RecommendDialogRegistersChosenFolder()
		{
			using (Fi fi = new Fi(ScreenManager.RegistMode.Easy))
			{
				// The library's private static key names are read so the rip folder is written
				// where the library reads it.
				const BindingFlags S = BindingFlags.NonPublic | BindingFlags.Static;
				Type t = typeof(VirtualMusicLibrary);
				string rec = (fi.Dir + "Music/a").Replace('/', '\\');
				using (RegistryKey k = Registry.CurrentUser.CreateSubKey((string)t.GetField("ConnectRegKey", S).GetValue(null)))
					k.SetValue((string)t.GetField("ConnectRegValue", S).GetValue(null), rec);
				int selected = -1;
				// Dialogs other than RecommendDlg are passed over by this callback and are not
				// closed by it.
				Fi.Answering(() => Fi.Call(fi.FileM, "Btn_MnButtonClickEvent", Fi.Get(fi.FileM, "RecommendBtn"), EventArgs.Empty), f => {
					RecommendDlg d = f as RecommendDlg;
					if (d == null) return;
					MnListView v = (MnListView)Fi.Get(d, "TopListView");
					ArrayList sel;
					v.GetSelectline(out sel);
					// Counts the lines selected when the dialog opens. The test expects zero.
					selected = sel.Count;
					// The row is the folder's position in the dialog's path list plus one.
					v.SetLineStatus(d.TopListMan.Path.IndexOf(rec) + 1, MnListView.MaskSelect, true);
					Press(d, "PartsMan_MnButtonClick", "OkBtn");
				});
				Assert.Equal(0, selected);
				Assert.Equal(new[] { rec }, fi.HDDA.TopListMan.Listitem);
				fi.V.Mlib.Reading();
				Assert.Equal(3, fi.V.Mlib.AllTracks.Count);
			}
		}

		// With the autolink entry installed the dialog offers Next, which starts the firewall-settings program.
		[Fact]
		public void RecommendNextStartsFirewallSettings()
		{
			using (Fi fi = new Fi(ScreenManager.RegistMode.Easy))
			{
				// A copy of SetupStep.exe is placed under the name the dialog starts for Next.
				File.Copy(Path.Combine(Path.GetDirectoryName(typeof(Fi).Assembly.Location), "SetupStep.exe"), fi.Dir + "MCIcfSetting.exe");
				// The Run entry named AUTOLINK is what makes the dialog show its Next button.
				Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run").SetValue("AUTOLINK", fi.Dir + "MCIcfSetting.exe");
				DialogResult r = DialogResult.None;
				Fi.Answering(() => {
					// The dialog is built here on this thread from the panel's library, so
					// ShowDialog blocks until the callback presses Next.
					RecommendDlg d = new RecommendDlg((NordaLio.MusicServer.Appli.NorvoLio.MusicLib.MLibVirtual)Fi.Get(fi.FileM, "MLibV"));
					r = d.ShowDialog();
				}, f => {
					if (!(f is RecommendDlg)) return;
					Assert.True(((MnButton)Fi.Get(f, "NextBtn")).Visible);
					Press(f, "PartsMan_MnButtonClick", "NextBtn");
				});
				Assert.Equal(DialogResult.OK, r);
			}
		}

		// The settings dialog starts from the panel's settings; choosing the folder name as priority is kept on OK.
		[Fact]
		public void SettingFileKeepsImportPriority()
		{
			using (Fi fi = new Fi(ScreenManager.RegistMode.Manual))
			{
				bool fromInfo = false;
				string options = "";
				Fi.Answering(() => Fi.Call(fi.FileM, "Btn_MnButtonClickEvent", Fi.Get(fi.FileM, "SetBtn"), EventArgs.Empty), f => {
					if (!(f is NordaLio.MusicServer.Appli.NorvoLio.Dialog.SettingFILE)) return;
					// both options tall enough for their caption, apart
					System.Drawing.Rectangle a = ((Control)Fi.Get(f, "FileInformatonbtn")).Bounds, b = ((Control)Fi.Get(f, "DirectoryNamebtn")).Bounds;
					// Holds "ok" when both options are at least 16 pixels tall and do not overlap.
					// Otherwise it holds both rectangles, so the failed assertion shows them.
					options = a.Height >= 16 && b.Height >= 16 && !a.IntersectsWith(b) ? "ok" : a + " " + b;
					fromInfo = ((MnOnOffButton)Fi.Get(f, "FileInformatonbtn")).CheckStatus == MnOnOffButton.BtnStatus.On;
					((MnOnOffButton)Fi.Get(f, "DirectoryNamebtn")).CheckStatus = MnOnOffButton.BtnStatus.On;
					((MnOnOffButton)Fi.Get(f, "FileInformatonbtn")).CheckStatus = MnOnOffButton.BtnStatus.Off;
					// OK is pressed only after the options are switched, so the priority that was
					// read before the switch is the one from the panel's settings.
					Press(f, "btn_MnButtonStartEvent", "OKbtn");
				});
				Assert.True(fromInfo);
				Assert.Equal("ok", options);
				// After OK, the panel's settings object holds the folder-name priority.
				Assert.True(((NordaLio.MusicServer.Appli.NorvoLio.Dialog.FileSET)Fi.Get(fi.FileM, "SettingDlg")).ImportPri);
			}
		}
	}
}
