using System;
using System.Collections;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using Microsoft.Win32;
using NordaLio.MusicServer.Appli.NorvoLio.CDRip;
using NordaLio.MusicServer.Appli.NorvoLio.Dialog;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl;
using NordaLio.MusicServer.Appli.NorvoLio.Resource;
using NordaLio.MusicServer.Library.McVirtualMan;
using Xunit;

namespace Tests.CDRip
{
	// The CD rip screen's virtual layer as ScreenManager starts it: install stand-in in a temp folder,
	// a disc folder of WAV tracks (the CD-drive stand-in), CDDB records in <install>\CDDB\.
	public class Cd : IDisposable
	{
		public readonly string Dir = Path.Combine(Path.GetTempPath(), "cdr" + Guid.NewGuid().ToString("N")) + "/";
		public readonly CDRipVirtual V;
		public readonly AutoResetEvent Created = new AutoResetEvent(false);
		public static readonly string Key = (string)typeof(VirtualMusicLibrary).GetField("RegKeyName", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);

		// tracks of 2, 3 and 2 seconds; cddb: the disc's record text (TOC added), or none
		public Cd(params string[] cddb)
		{
			SetupStub.Program.Install(Dir);
			int[] ms = { 2000, 3000, 2000 };
			int a = 150;
			string toc = "";
			Directory.CreateDirectory(Dir + "disc");
			for (int i = 0; i < ms.Length; i++)
			{
				int data = 176400 / 1000 * ms[i];
				using (BinaryWriter w = new BinaryWriter(File.Create(Dir + "disc/0" + (i + 1) + ".wav")))
				{
					w.Write(System.Text.Encoding.ASCII.GetBytes("RIFF")); w.Write(36 + data); w.Write(System.Text.Encoding.ASCII.GetBytes("WAVEfmt "));
					w.Write(16); w.Write((short)1); w.Write((short)2); w.Write(44100); w.Write(176400); w.Write((short)4); w.Write((short)16);
					w.Write(System.Text.Encoding.ASCII.GetBytes("data")); w.Write(data); w.Write(new byte[data]);
				}
				toc += a + " "; a += (data + 2351) / 2352;
			}
			for (int i = 0; i < cddb.Length; i++) File.WriteAllText(Dir + "CDDB/r" + i + ".txt", "TOC=" + toc + (a - 1) + "\n" + cddb[i]);
			File.WriteAllText(Dir + "disc/cdtext.txt", "Text Disc\tText Band\tJazz\nOne\tText Band\tJazz\nTwo\tText Band\tJazz\nThree\tText Band\tJazz\n");
			Registry.LocalMachine.CreateSubKey(Key + "\\CDDrive").SetValue("DiscFolder", Dir + "disc");
			RegistryKey k = Registry.LocalMachine.CreateSubKey(Key + "\\CDDB");
			k.SetValue("CheckRegist", 1); k.SetValue("AutoAccess", cddb.Length > 0 ? 1 : 0); k.SetValue("CDInfo", cddb.Length > 0 ? 1 : 0);
			k.SetValue("BitRate", 1411200);
			MnResource.InitResource();
			V = new CDRipVirtual();
			Assert.True(V.InitVirtual());
			V.CreateDisc += (s, e) => Created.Set();
			ManualResetEvent handled = new ManualResetEvent(false);
			V.DevChange += (s, e) => handled.Set();
			V.InitCddb(0);
			V.InitDrive();
			// the drive's notice comes through this thread's message loop when it has one (a form made first);
			// the test begins once the insert is handled, as a user's first click comes after it
			for (int i = 0; i < 200 && !Created.WaitOne(50); i++) System.Windows.Forms.Application.DoEvents();
			for (int i = 0; i < 200 && !handled.WaitOne(50); i++) System.Windows.Forms.Application.DoEvents();
			Assert.True(V.Disc != null && V.Tracks != null, "disc not inserted");
		}

		public void Dispose() { V.EndVirtual(); Directory.Delete(Dir, true); }
	}

	public class CdRipTests
	{
		static readonly System.Reflection.BindingFlags Any = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;

		// Rip events of the CD rip screen's virtual layer, collected until Finished or Aborted.
		static BlockingCollection<NotifyConvert> Rips(Cd cd)
		{
			var codes = new BlockingCollection<NotifyConvert>();
			cd.V.CDRipStatus += (s, e) => { if (e.Code != NotifyConvert.Progress) codes.Add(e.Code); };
			return codes;
		}

		static void Until(BlockingCollection<NotifyConvert> codes, NotifyConvert end)
		{
			NotifyConvert c;
			do Assert.True(codes.TryTake(out c, 20000), "no " + end); while (c != end);
		}

		[Fact]
		public void InsertedDiscListsCddbTitles()
		{
			using (Cd cd = new Cd("TITLE=Found\nARTIST=Band\nTITLE1=First\nTITLE2=Second\n"))
			{
				Assert.Equal(3, cd.V.Disc.TrackCount);
				Assert.Equal("Found", cd.V.Disc.Title1);
				Assert.Equal("Second", cd.V.Tracks[1].Title1);
				Assert.Equal("00'03\"", cd.V.GetTimeString(1));
			}
		}

		[Fact]
		public void PlaybackButtonsDriveTheDisc()
		{
			using (Cd cd = new Cd())
			{
				CDTrackCollection t = cd.V.Tracks;
				Assert.True(cd.V.PlayClick(new ArrayList { 1 }));
				Assert.Equal(PlayStatus.Playing, t.Status);
				Assert.Equal(1, t.CurrentTrack);
				Assert.True(cd.V.PauseClick(new ArrayList()));
				Assert.Equal(PlayStatus.Paused, t.Status);
				Assert.True(cd.V.PauseClick(new ArrayList()));
				Assert.Equal(PlayStatus.Playing, t.Status);
				Assert.True(cd.V.NextClick());
				Assert.Equal(2, t.CurrentTrack);
				Assert.True(cd.V.PrevClick());
				Assert.Equal(1, t.CurrentTrack);
				Assert.True(cd.V.FFDown());
				Assert.Equal(PlayStatus.FastForward, t.Status);
				Assert.True(cd.V.FFFRUp());
				Assert.True(cd.V.Seek(50));
				Thread.Sleep(300);
				Assert.InRange(cd.V.Disc.Tracks.Status, PlayStatus.Playing, PlayStatus.Playing);
				Assert.True(cd.V.StopClick());
				Assert.Equal(PlayStatus.Stopped, t.Status);
				var gone = new ManualResetEvent(false);
				cd.V.DevChange += (s, e) => { if (e.Change == DeviceChange.Media_Ejected) gone.Set(); };
				Assert.True(cd.V.EjectClick());
				Assert.True(gone.WaitOne(5000));
				Assert.Null(cd.V.Tracks);
				Assert.False(cd.V.PlayClick(new ArrayList()));
			}
		}

		// Easy mode: the chosen tracks with the codec and bitrate of the settings, into the content
		// folder and the library; the disc is ejected when the rip ends.
		[Fact]
		public void EasyRipWritesTracksIntoLibraryAndEjects()
		{
			using (Cd cd = new Cd())
			{
				var codes = Rips(cd);
				Assert.Equal(Codec.PCM, cd.V.CodecType);
				int id = cd.V.CDAlbumObjID; // the eject at the end clears it
				Assert.True(cd.V.CDRip(new[] { 0, 1 }, 2));
				Until(codes, NotifyConvert.Finished);
				Assert.Equal(2, Directory.GetFiles(cd.Dir + "Content", "*.wav").Length);
				ObjectCollection tracks = cd.V.Mlib.AllDiscs.GetItemFromObjectID(id).ChildItems;
				Assert.Equal(new[] { 1, 1, 0 }, new[] { tracks[0].Existance, tracks[1].Existance, tracks[2].Existance });
				Assert.Equal(1411200, tracks[0].Bitrate);
				Assert.True(File.Exists(tracks[1].FilePath));
				// the music library's album list and track list show the ripped tracks' times, and their sizes
				int albumTime = cd.V.Mlib.AllDiscs.GetFilterCollection(new FilterOperation(Property.Title1, Operator.Like, ""), null).ChildList.Duration[0];
				Assert.Equal("2 3 5 " + new FileInfo(tracks[1].FilePath).Length, tracks[0].Duration + " " + tracks[1].Duration + " " + albumTime + " " + tracks[1].FileSize);
				Assert.True(File.Exists(cd.Dir + "disc/.ejected"));
			}
		}

		// Manual mode: candidates added and undone on the library album, then that album ripped.
		[Fact]
		public void ManualRipRipsTheCandidates()
		{
			using (Cd cd = new Cd())
			{
				var codes = Rips(cd);
				int album = cd.V.CreateToDatabaseSurely();
				Assert.NotEqual(-1, album);
				cd.V.Tracks.AddRippingCandidate(album, 0, cd.V.Mlib);
				cd.V.Tracks.AddRippingCandidate(album, 2, cd.V.Mlib);
				cd.V.Tracks.UndoRippingCandidate(album, 0, cd.V.Mlib);
				Assert.True(cd.V.CDRipMan(album));
				Until(codes, NotifyConvert.Finished);
				ObjectCollection tracks = cd.V.Mlib.AllDiscs.GetItemFromObjectID(album).ChildItems;
				Assert.Equal(new[] { 0, 0, 1 }, new[] { tracks[0].Existance, tracks[1].Existance, tracks[2].Existance });
				Assert.False(File.Exists(cd.Dir + "disc/.ejected"));
			}
		}

		[Fact]
		public void CancelStopsTheRip()
		{
			using (Cd cd = new Cd())
			{
				var codes = Rips(cd);
				Assert.True(cd.V.CDRip(new[] { 0, 1, 2 }, 3));
				Assert.True(cd.V.CDRipCancel());
				Until(codes, NotifyConvert.Aborted);
				Assert.True(Directory.GetFiles(cd.Dir + "Content", "*.wav").Length < 3);
				Assert.False(File.Exists(cd.Dir + "disc/.ejected"));
			}
		}

		// A left click on the part of a panel where the mouse would hit it.
		static void Click(System.Windows.Forms.Control b)
		{
			Assert.NotNull(b);
			var me = new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.Left, 1, 5, 5, 0);
			foreach (string m in new[] { "OnMouseDown", "OnClick", "OnMouseUp" })
				typeof(System.Windows.Forms.Control).GetMethod(m, Any).Invoke(b, new object[] { me });
		}

		// Easy mode as the program builds it: Record, then during the rip Stop, where Record was.
		[Fact]
		public void StopButtonCancelsTheRip()
		{
			using (System.Windows.Forms.Form f = new System.Windows.Forms.Form())
			using (Cd cd = new Cd())
			{
				var codes = Rips(cd);
				CDRipPanelMan man = new CDRipPanelMan(f, f.Controls, cd.V, NordaLio.MusicServer.Appli.NorvoLio.ScreenManager.RegistMode.Easy);
				f.Show();
				man.Show();
				var btns = (System.Windows.Forms.Control)typeof(CDRipPanelMan).GetField("BtnPanelE", Any).GetValue(man);
				Func<System.Windows.Forms.Control> record = () => btns.GetChildAtPoint(new System.Drawing.Point(10, 10), System.Windows.Forms.GetChildAtPointSkip.Invisible);
				Click(record());
				Pump(() => record() == null || record().Name != "RecStart"); // the rip waits for this thread at each notice
				var shown = new System.Collections.Generic.List<string>();
				string stopped = MnResource.GetString("CDRip_Err");
				// the notices' dialogs answered until the abort's
				Answer(f, d => { if (!(d is MessageBoxDlg)) return false; shown.Add((string)typeof(MessageBoxDlg).GetField("MessageStr", Any).GetValue(d)); d.BeginInvoke(new Action(d.Close)); return shown.Contains(stopped); });
				Click(record());
				Pump(() => shown.Contains(stopped));
				Assert.Equal(new[] { stopped }, shown); // "Recording was stopped.", no error first
				Assert.Contains(NotifyConvert.Aborted, codes);
			}
		}

		// Manual mode as the program lays it out: both top panels lie inside the window, the centre
		// buttons apart inside their panel, and the track list's time column holds a time.
		[Fact]
		public void ManualModeIsDrawnWhole()
		{
			using (System.Windows.Forms.Form f = new System.Windows.Forms.Form { StartPosition = System.Windows.Forms.FormStartPosition.Manual, Location = new System.Drawing.Point(100, 100), Size = new System.Drawing.Size(800, 600) })
			using (Cd cd = new Cd())
			{
				CDRipPanelMan man = new CDRipPanelMan(f, f.Controls, cd.V, NordaLio.MusicServer.Appli.NorvoLio.ScreenManager.RegistMode.Easy);
				f.Show();
				man.ParentForm_Resize(f, EventArgs.Empty);
				man.CurMode = NordaLio.MusicServer.Appli.NorvoLio.ScreenManager.RegistMode.Manual;
				man.Show();
				Pump(() => false, 10);
				foreach (string panel in new[] { "CDPanel", "HDPanel" })
				{
					var top = ((NordaLio.MusicServer.Appli.NorvoLio.PanelCommon.SlidePanelTrans)typeof(CDRipPanelMan).GetField(panel, Any).GetValue(man)).TopPanel;
					Assert.Equal(f.PointToScreen(top.Location), top.PointToScreen(System.Drawing.Point.Empty));
				}
				var btns = (System.Windows.Forms.Control)typeof(CDRipPanelMan).GetField("BtnPanel", Any).GetValue(man);
				foreach (System.Windows.Forms.Control a in btns.Controls)
					foreach (System.Windows.Forms.Control b in btns.Controls)
						Assert.True(!a.Visible || btns.ClientRectangle.Contains(a.Location) && (a == b || !b.Visible || !a.Bounds.IntersectsWith(b.Bounds)), a.Name + " " + b.Name);
				var list = ManualDiscList(man);
				Assert.True(list.columns[2].width > System.Windows.Forms.TextRenderer.MeasureText(cd.V.GetTimeString(1), list.Font).Width, "time column " + list.columns[2].width);
			}
		}

		// Manual mode as the program builds it: a disc track picked and Add pressed is marked as a rip
		// candidate in the library album's track list, where Record looks for candidates.
		[Fact]
		public void ManualAddMarksTheCandidate()
		{
			using (System.Windows.Forms.Form f = new System.Windows.Forms.Form())
			using (Cd cd = new Cd())
			{
				CDRipPanelMan man = new CDRipPanelMan(f, f.Controls, cd.V, NordaLio.MusicServer.Appli.NorvoLio.ScreenManager.RegistMode.Manual);
				f.Show();
				man.Show();
				object hd = typeof(CDRipPanelMan).GetField("HDPanel", Any).GetValue(man);
				cd.Created.Reset();
				Assert.True(cd.V.EjectClick());
				File.Delete(cd.Dir + "disc/.ejected"); // the disc put in with the screen built, as in the program
				Pump(() => cd.Created.WaitOne(0));
				Pump(() => false, 10);
				ManualDiscList(man).SetLineStatus(3, MnListView.MaskSelect, true);
				Click(Part((System.Windows.Forms.Control)typeof(CDRipPanelMan).GetField("BtnPanel", Any).GetValue(man), "Add"));
				ArrayList marked;
				((MnListView)typeof(CDRipHDPanel).GetField("DownListView", Any).GetValue(hd)).GetSelectlineMask(MnListView.MaskStatus4, out marked);
				Assert.Equal(new ArrayList { 2 }, marked);
			}
		}

		// The rip screen as the program builds it: the eject (as at the end of a rip) empties the disc's
		// list in Easy and Manual mode.
		[Fact]
		public void EjectEmptiesTheDiscList()
		{
			using (System.Windows.Forms.Form f = new System.Windows.Forms.Form())
			using (Cd cd = new Cd())
			{
				CDRipPanelMan man = new CDRipPanelMan(f, f.Controls, cd.V, NordaLio.MusicServer.Appli.NorvoLio.ScreenManager.RegistMode.Easy);
				f.Show();
				man.Show();
				object panel = typeof(CDRipPanelMan).GetField("CDPanelE", Any).GetValue(man);
				var list = (MnListView)typeof(CDRipCDPanelE).GetField("TrackView", Any).GetValue(panel);
				var manual = ManualDiscList(man);
				Assert.Equal("3 3", list.items.Count + " " + manual.items.Count);
				ManualResetEvent gone = new ManualResetEvent(false);
				cd.V.DevChange += (s, e) => gone.Set(); // after the panels' own handlers, which run on this thread
				Assert.True(cd.V.EjectClick());
				Pump(() => gone.WaitOne(0));
				Assert.Equal("0 0", list.items.Count + " " + manual.items.Count);
			}
		}

		// The Easy CD panel's own edit handlers write album, artist and track names to the disc.
		[Fact]
		public void PanelEditsNames()
		{
			using (System.Windows.Forms.Form f = new System.Windows.Forms.Form())
			using (Cd cd = new Cd())
			{
				CDRipCDPanelE p = new CDRipCDPanelE(cd.V, f);
				foreach (string[] box in new[] { new[] { "CurDiscName", "CurDiscName_Write", "Album" }, new[] { "CurATTitleName", "CurATTitleName_Write", "Player" } })
				{
					((System.Windows.Forms.Control)typeof(CDRipCDPanelE).GetField(box[0], Any).GetValue(p)).Text = box[2];
					typeof(CDRipCDPanelE).GetMethod(box[1], Any).Invoke(p, null);
				}
				typeof(CDRipCDPanelE).GetMethod("TrackView_ListTextChange", Any).Invoke(p, new object[] { null,
					new NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnListView.ListTextChangeEventArgs(2, 1, "Tune") });
				Assert.Equal("Album|Player|Tune", cd.V.Disc.Title1 + "|" + cd.V.Disc.Artist1 + "|" + cd.V.Tracks[1].Title1);
			}
		}

		// Shown, the Easy HDD panel reads the content drive's free space through WMI (its stand-in:
		// the file system holding "/"): the real free bytes, painted as G.M GB, not 0.0.
		[Fact]
		public void HddPanelShowsRealFreeSpace()
		{
			using (System.Windows.Forms.Form f = new System.Windows.Forms.Form())
			using (Cd cd = new Cd())
			{
				CDRipHDPanelE p = new CDRipHDPanelE(cd.V, f);
				p.Visible = true;
				double shown = (ulong)typeof(CDRipHDPanelE).GetField("Gremain", Any).GetValue(p) + (ulong)typeof(CDRipHDPanelE).GetField("Mremain", Any).GetValue(p) / 10.0;
				double free = new DriveInfo("/").AvailableFreeSpace / 1e9;
				Assert.True(free > 1 && Math.Abs(shown - free) < 1, shown + " GB shown, " + free + " GB free");
			}
		}

		// Answers the modal dialogs a menu opens, in order: each step acts on the newest open form.
		static void Answer(System.Windows.Forms.Form host, params Func<System.Windows.Forms.Form, bool>[] steps)
		{
			int n = 0;
			System.Windows.Forms.Timer t = new System.Windows.Forms.Timer { Interval = 100 };
			t.Tick += (s, e) =>
			{
				var forms = System.Windows.Forms.Application.OpenForms;
				System.Windows.Forms.Form top = forms.Count > 0 ? forms[forms.Count - 1] : null;
				if (n < steps.Length && top != null && top != host && top.Visible && steps[n](top)) n++;
				if (n == steps.Length) t.Stop();
			};
			t.Start();
		}

		// Manual mode's list of the disc's tracks
		static MnListView ManualDiscList(CDRipPanelMan man)
		{
			return (MnListView)typeof(CDRipCDPanel).GetField("DownListView", Any).GetValue(typeof(CDRipPanelMan).GetField("CDPanel", Any).GetValue(man));
		}

		static System.Windows.Forms.Control Part(System.Windows.Forms.Control c, string name)
		{
			if (c.Name == name) return c;
			foreach (System.Windows.Forms.Control k in c.Controls) { var r = Part(k, name); if (r != null) return r; }
			return null;
		}

		// Presses a part of a dialog through the dialog's own button handler (after setting an
		// on/off part when on is given).
		static Func<System.Windows.Forms.Form, bool> Press(Type dlg, string part, string handler = "Btn_MnButtonClickEvent", string onPart = null)
		{
			return f =>
			{
				if (f.GetType() != dlg) return false;
				// posted, so that a dialog this opens runs its modal loop outside the timer's tick
				f.BeginInvoke(new Action(() => {
				if (onPart != null)
				{
					foreach (string off in new[] { "WAVE", "ATRAC3", "ATRAC3plus", "Connect" })
						if (Part(f, off) != null) ((MnOnOffButton)Part(f, off)).CheckStatus = MnOnOffButton.BtnStatus.Off;
					if (onPart != "") ((MnOnOffButton)Part(f, onPart)).CheckStatus = MnOnOffButton.BtnStatus.On;
				}
				dlg.GetMethod(handler, Any).Invoke(f, new object[] { Part(f, part), EventArgs.Empty });
				}));
				return true;
			};
		}

		// Runs this thread's message loop (as the program's would) until done, at most n×50 ms.
		static void Pump(Func<bool> done, int n = 200)
		{
			for (int i = 0; i < n && !done(); i++) { System.Windows.Forms.Application.DoEvents(); Thread.Sleep(50); }
		}

		static void Menu(object panel, int item)
		{
			panel.GetType().GetMethod("MenuBtn_MenuSelect", Any).Invoke(panel, new object[] { null, new MnDropDown.MenuSelectEventArgs("", item) });
		}

		// The CD panel menu: rip settings (codec and bitrate), CDDB settings with the cache dialog,
		// proxy settings with the password dialog.
		[Fact]
		public void MenuSettingDialogs()
		{
			using (System.Windows.Forms.Form f = new System.Windows.Forms.Form())
			using (Cd cd = new Cd())
			{
				CDRipCDPanelE p = new CDRipCDPanelE(cd.V, f);
				cd.V.CodecType = Codec.ATRAC3plus;
				cd.V.CurBitrate = 64000;
				Answer(f, Press(typeof(SettingCD), "WAVE", "BtnWave_Click", "WAVE"), Press(typeof(SettingCD), "OK"));
				Menu(p, 0);
				Assert.Equal(Codec.PCM, cd.V.CodecType);
				Assert.Equal(1411200, cd.V.CurBitrate);

				File.WriteAllText(cd.Dir + "CDDB/cache/x.txt", "");
				Answer(f, Press(typeof(CDDBSetting), "CDDBCacheClear"), Press(typeof(CDDBCache), "CacheOK"), Press(typeof(CDDBSetting), "CDDBOK", onPart: ""));
				Menu(p, 1);
				Assert.False(File.Exists(cd.Dir + "CDDB/cache/x.txt"));
				Assert.False(new NordaLio.MusicServer.Appli.NorvoLio.MnEnv().CDDBAutoAccess);

				Answer(f, f2 => { if (!(f2 is CDDBPassword)) return Press(typeof(ProxySetting), "SetPassword")(f2); return false; },
					f2 => { if (!(f2 is CDDBPassword)) return false; Part(f2, "trackEdit").Text = "me"; return Press(typeof(CDDBPassword), "PassOK")(f2); },
					Press(typeof(ProxySetting), "ProxyOK"));
				Menu(p, 2);
				Assert.Equal("me", NordaLio.MusicServer.Appli.NorvoLio.MnEnv.SaveUserName);
				Assert.True(new NordaLio.MusicServer.Appli.NorvoLio.MnEnv().CDDBRegistCheck);
			}
		}

		// The proxy password, as the program writes it on exit: the registry does not hold it as typed.
		[Fact]
		public void ProxyPasswordIsNotStoredAsTyped()
		{
			NordaLio.MusicServer.Appli.NorvoLio.MnEnv.SavePassword = "pa55word";
			NordaLio.MusicServer.Appli.NorvoLio.MnEnv.SavePassF = true;
			new NordaLio.MusicServer.Appli.NorvoLio.MnEnv().WriteProxyPassword();
			NordaLio.MusicServer.Appli.NorvoLio.MnEnv.SavePassword = null;
			Assert.NotEqual("pa55word", Registry.LocalMachine.OpenSubKey(Cd.Key + "\\Proxy").GetValue("Password"));
			Assert.Equal("pa55word", new NordaLio.MusicServer.Appli.NorvoLio.MnEnv().Password);
		}

		// Recording settings opened while the ripper holds a codec the dialog lists no bitrate for:
		// it opens, and OK keeps that codec and bitrate.
		[Fact]
		public void SettingDialogWithUnlistedCodec()
		{
			using (System.Windows.Forms.Form f = new System.Windows.Forms.Form())
			using (Cd cd = new Cd())
			{
				CDRipCDPanelE p = new CDRipCDPanelE(cd.V, f);
				cd.V.CodecType = Codec.ADPCM_G726;
				Answer(f, Press(typeof(SettingCD), "OK"));
				Menu(p, 0);
				Assert.Equal(Codec.ADPCM_G726, cd.V.CodecType);
				Assert.Equal(1411200, cd.V.CurBitrate);
			}
		}

		// The settings drop-down as the mouse picks Recording settings: its list is closed while the
		// dialog is open (Mono closes it only after the pick), so it does not lie over the dialog.
		[Fact]
		public void MenuListClosedWhileItsDialogIsOpen()
		{
			using (System.Windows.Forms.Form f = new System.Windows.Forms.Form())
			using (Cd cd = new Cd())
			{
				CDRipCDPanelE p = new CDRipCDPanelE(cd.V, f);
				MnDropDown menu = (MnDropDown)typeof(CDRipCDPanelE).GetField("MenuSel", Any).GetValue(p);
				bool? open = null;
				Answer(f, d => { if (!(d is SettingCD)) return false; open = menu.ComboBox.DroppedDown; return Press(typeof(SettingCD), "Cancel")(d); });
				typeof(MnDropDown).GetMethod("DownButton_OnClick", Any).Invoke(menu, new object[] { null, EventArgs.Empty });
				Assert.True(menu.ComboBox.DroppedDown);
				// the pick of the first item, as Mono's list raises it
				typeof(System.Windows.Forms.ComboBox).GetMethod("OnSelectionChangeCommitted", Any).Invoke(menu.ComboBox, new object[] { EventArgs.Empty });
				Assert.Equal(false, open);
			}
		}

		// Several records match the disc: the selection dialog picks one. CD-text names when the
		// settings choose them.
		[Fact]
		public void SeveralMatchesAskWhichDiscAndCdTextNames()
		{
			Answer(null, f => { if (!(f is CDDBSel)) return false; f.BeginInvoke(new Action(() => ((CDDBSel)f).SelNo = 1)); return true; },
				Press(typeof(CDDBSel), "AcceptMatch"));
			using (Cd cd = new Cd("TITLE=One\n", "TITLE=Other\n"))
			{
				for (int i = 0; i < 100 && cd.V.Disc.Title1 != "Other"; i++) { Thread.Sleep(50); System.Windows.Forms.Application.DoEvents(); }
				Assert.Equal("Other", cd.V.Disc.Title1);
			}
			using (Cd cd = new Cd())
			{
				cd.V.CurTextInfo = DiscTextInfo.CDText;
				Assert.Equal("Text Disc|Two", cd.V.Disc.Title1 + "|" + cd.V.Tracks[1].Title1);
			}
		}

		// The rip screen built as the program builds it, hidden: the lookup's disc notice comes on the
		// CDDB thread, then a CD-text switch on the UI thread is handled there and returns.
		[Fact]
		public void WorkerNoticeBeforeShownLeavesUiThreadFree()
		{
			using (Cd cd = new Cd("TITLE=Found\n"))
			{
				Thread ui = new Thread(() =>
				{
					System.Windows.Forms.Form f = new System.Windows.Forms.Form();
					new CDRipPanelMan(f, f.Controls, cd.V, NordaLio.MusicServer.Appli.NorvoLio.ScreenManager.RegistMode.Easy);
					cd.Created.Reset();
					cd.V.Disc.GetCDDBInfo();
					Pump(() => cd.Created.WaitOne(0));
					Pump(() => false, 20);
					cd.V.CurTextInfo = DiscTextInfo.CDText;
				}) { IsBackground = true };
				ui.Start();
				Assert.True(ui.Join(20000), "UI thread blocked");
			}
		}

		// Names from CD-Text (the setting without CDDB records): the inserted disc is stored under them,
		// and they stay shown after the lookup of its tag ID that an insert makes with automatic lookup.
		[Fact]
		public void CdTextNamesAreStored()
		{
			using (Cd cd = new Cd())
			{
				ObjectItem album = cd.V.Mlib.AllDiscs.GetItemFromObjectID(cd.V.CDAlbumObjID);
				Assert.Equal("Text Disc|Two|Text Band", album.Title1 + "|" + album.ChildItems[1].Title1 + "|" + album.ChildItems[1].Artist1);
				ManualResetEvent looked = new ManualResetEvent(false);
				cd.V.Disc.CDDBGetEvent += (s, e) => looked.Set();
				Assert.True(cd.V.Disc.GetCDDBInfo(false));
				Assert.True(looked.WaitOne(10000));
				Assert.Equal("Text Disc|Two", cd.V.Disc.Title1 + "|" + cd.V.Tracks[1].Title1);
			}
		}

		// The menu's CDDB lookup and submit, and the rip folder (Manual panel: a folder on a fixed disk).
		[Fact]
		public void MenuLooksUpSubmitsAndSetsRipFolder()
		{
			using (System.Windows.Forms.Form f = new System.Windows.Forms.Form())
			using (Cd cd = new Cd("TITLE=Found\n"))
			{
				CDRipCDPanel p = new CDRipCDPanel(cd.V, f);
				cd.V.Disc.Title1 = "Renamed";
				ManualResetEvent updated = new ManualResetEvent(false);
				cd.V.DataUpdate += (s, e) => updated.Set(); // after the panel's own handler, which redraws through this thread
				Menu(p, 4);
				Pump(() => updated.WaitOne(0));
				Assert.Equal("Found", cd.V.Disc.Title1);
				cd.V.Disc.Title1 = "Sent";
				Menu(p, 5);
				Pump(() => File.ReadAllText(cd.Dir + "CDDB/r0.txt").Contains("TITLE=Sent"));
				Assert.Contains("TITLE=Sent", File.ReadAllText(cd.Dir + "CDDB/r0.txt"));

				Answer(f, f2 => { if (f2.GetType().Name != "DialogForm") return false; f2.DialogResult = System.Windows.Forms.DialogResult.OK; return true; });
				Menu(p, 6);
				Assert.Equal(cd.Dir + "Content\\", new NordaLio.MusicServer.Appli.NorvoLio.MnEnv().ContentPath);
			}
		}
	}
}
