/*
 * Drives the virtual music server library against a freshly installed temp folder. Lib opens it in
 * a fixed order: SetupStub install, Init on the database, AppliOmg, AppliGS, then the music
 * library from GetObject. Its Dispose calls Exit and deletes the folder, and most tests wrap one
 * in using. Tests write short silent PCM WAV files, import them asynchronously and wait for the
 * Finished event. They then call Reading so the collections reload before anything is checked.
 * Import, supervised folders, conversion, playback, CDDB and ripping report through events, whose
 * codes are collected and waited on with timeouts.
 */
using System;
using System.IO;
using NordaLio.MusicServer.Library.McVirtualMan;
using Xunit;

namespace McVirtualManTests
{
	// The library as the programs open it: install stand-in in a temp folder, Init on its database,
	// AppliOmg, AppliGS, GetObject.
	public class Lib : IDisposable
	{
		/// <summary>
		/// Ends with "/" so that paths such as Dir + "DB\\McServer.mdb" can be appended directly;
		/// the library accepts the mixed separators.
		/// </summary>
		public readonly string Dir = Path.Combine(Path.GetTempPath(), "vmm" + Guid.NewGuid().ToString("N")) + "/";
		public readonly VirtualPCManager Man = new VirtualPCManager();
		public readonly VirtualMusicLibrary Music;

		/// <summary>
		/// The private registry root of the library; CdTests writes its CDDrive subkey under it.
		/// </summary>
		public static readonly string Key = (string)typeof(VirtualMusicLibrary).GetField("RegKeyName", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);

		public Lib()
		{
			// no supervised folders left from an earlier library
			Microsoft.Win32.Registry.LocalMachine.DeleteSubKeyTree(Key + "\\Import", false);
			SetupStub.Program.Install(Dir);
			// Each step is asserted, so a setup failure shows up here rather than in a later
			// check.
			Assert.True(Man.Init(Dir + "DB\\McServer.mdb"));
			Assert.True(Man.AppliOmg(-1));
			Assert.True(Man.AppliGS());
			Music = (VirtualMusicLibrary)Man.GetObject(ObjectType.MusicLibrary);
			Assert.NotNull(Music);
			Music.Init(Dir + "Content\\");
		}

		/// <summary>
		/// Exit runs before the recursive delete, so the library has shut down before its folder
		/// disappears.
		/// </summary>
		public void Dispose() { Man.Exit(); Directory.Delete(Dir, true); }

		// A PCM WAV file (44.1 kHz stereo, ms long); the path with Windows separators, as the code splits it.
		public static string Wav(string dir, string name, int ms)
		{
			Directory.CreateDirectory(dir);
			// Backslashes throughout, because the library splits paths on them.
			string path = (dir + "/" + name).Replace('/', '\\');
			// 176400 bytes a second (44100 Hz, 2 channels, 2 bytes). The integer division runs
			// first, giving 176 bytes per ms, so 2000 ms gives 352000 bytes of data.
			int data = 176400 / 1000 * ms;
			using (BinaryWriter w = new BinaryWriter(File.Create(path))) {
				// The RIFF size is 36 plus the data: 4 bytes of "WAVE", a 24-byte fmt chunk and an
				// 8-byte data header.
				w.Write(System.Text.Encoding.ASCII.GetBytes("RIFF")); w.Write(36 + data); w.Write(System.Text.Encoding.ASCII.GetBytes("WAVEfmt "));
				// fmt chunk: length 16, format 1 (PCM), 2 channels, 44100 Hz, 176400 bytes a
				// second, 4-byte blocks, 16 bits.
				w.Write(16); w.Write((short)1); w.Write((short)2); w.Write(44100); w.Write(176400); w.Write((short)4); w.Write((short)16);
				// All-zero samples, so the track is silence of the requested length.
				w.Write(System.Text.Encoding.ASCII.GetBytes("data")); w.Write(data); w.Write(new byte[data]);
			}
			return path;
		}

		// Imports files through AllTracks.AsyncAddItems and waits for Finished; returns the events' codes.
		public NotifyImport[] Import(params string[] files)
		{
			var codes = new System.Collections.Generic.List<NotifyImport>();
			var done = new System.Threading.ManualResetEvent(false);
			// Locked because the import raises its events from its own thread; only Finished
			// releases the wait.
			ImportEventHandler h = (s, e) => { lock (codes) codes.Add(e.Code); if (e.Code == NotifyImport.Finished) done.Set(); };
			TrackCollection tracks = Music.AllTracks;
			tracks.ImportEvent += h;
			tracks.AsyncAddItems(files.Length, files, false);
			// Fails after 30 seconds without Finished instead of hanging.
			Assert.True(done.WaitOne(30000));
			// Unsubscribed so later imports on the same collection do not add to this list.
			tracks.ImportEvent -= h;
			return codes.ToArray();
		}
	}

	public class LibraryTests
	{
		// Two files in folder a (album a), one in folder b.
		static Lib Filled()
		{
			Lib l = new Lib();
			string d = l.Dir + "music/";
			// Begin, one Succeeded for each of the three files, then Finished.
			Assert.Equal(new[] { NotifyImport.Begin, NotifyImport.Succeeded, NotifyImport.Succeeded, NotifyImport.Succeeded, NotifyImport.Finished },
				l.Import(Lib.Wav(d + "a", "1.wav", 3000), Lib.Wav(d + "a", "2.wav", 2000), Lib.Wav(d + "b", "3.wav", 2000)));
			Artists(l.Music);
			return l;
		}

		// The WAV files carry no artist (the metadata server gives none): one per folder.
		static void Artists(VirtualMusicLibrary m)
		{
			TrackCollection all = m.AllTracks;
			// The paths use backslashes, so "\\a\\" picks out folder a: tracks 1 and 2 get Band,
			// track 3 gets Solo.
			for (int i = 0; i < all.Count; i++) all[i].Artist1 = all[i].FilePath.Contains("\\a\\") ? "Band" : "Solo";
			Assert.True(all.Update());
			// Update writes the edits to the database; Reading reloads the collections so the new
			// artists show up.
			m.Reading();
		}

		static string Titles(ObjectCollection c)
		{
			string[] t = new string[c.Count];
			for (int i = 0; i < t.Length; i++) t[i] = c[i].Title1;
			// An empty collection gives "".
			return string.Join(",", t);
		}

		[Fact]
		public void ReadsLibrary()
		{
			using (Lib l = Filled())
			{
				VirtualMusicLibrary m = l.Music;
				// Albums take their folder names, a and b, and tracks their file names without the
				// extension.
				Assert.Equal("a,b", Titles(m.AllDiscs));
				Assert.Equal("1,2", Titles(m.AllDiscs[0].ChildItems));
				Assert.Equal(3, m.AllTracks.Count);
				// Two artists are expected, in the order Band then Solo.
				Assert.Equal("Band,Solo", m.AllArtists[0].Name + "," + m.AllArtists[1].Name);
				Assert.Equal(1, m.AllGenres.Count);
				// The untagged tracks all fall into one genre, which holds all three.
				Assert.Equal(3, m.AllGenres[0].ChildItems.Count);
				Assert.Equal(0, m.AllProfiles.Count + m.AllClients.Count + m.AllPlayLists.Count);
			}
		}

		[Fact]
		public void ImportRefusesKnownFileAndAborts()
		{
			using (Lib l = Filled())
			{
				string f = l.Music.AllTracks[0].FilePath;
				// Importing a path already in the library gives Failed as the code after Begin.
				Assert.Equal(NotifyImport.Failed, l.Import(f)[1]);
				var codes = new System.Collections.Generic.List<NotifyImport>();
				var done = new System.Threading.ManualResetEvent(false);
				TrackCollection tracks = l.Music.AllTracks;
				// Aborting from inside the Begin handler stops the import before its one file:
				// Begin, Aborted, Finished.
				tracks.ImportEvent += (s, e) => { codes.Add(e.Code); if (e.Code == NotifyImport.Begin) tracks.AbortAsyncAddItems(); if (e.Code == NotifyImport.Finished) done.Set(); };
				tracks.AsyncAddItems(1, new[] { Lib.Wav(l.Dir + "music/c", "4.wav", 2000) }, false);
				Assert.True(done.WaitOne(30000));
				Assert.Equal(new[] { NotifyImport.Begin, NotifyImport.Aborted, NotifyImport.Finished }, codes.ToArray());
				l.Music.Reading();
				// The aborted file was not added, so the count is still 3.
				Assert.Equal(3, l.Music.AllTracks.Count);
			}
		}
	
		[Fact]
		public void EditsAndDeletesItems()
		{
			using (Lib l = Filled())
			{
				VirtualMusicLibrary m = l.Music;
				ObjectCollection tracks = m.AllDiscs[0].ChildItems;
				tracks[0].Title1 = "First";
				tracks[0].Artist1 = "Band";
				// Update on the collection writes the edited title and artist.
				Assert.True(tracks.Update());
				m.Reading();
				Assert.Equal("First,2", Titles(m.AllDiscs[0].ChildItems));
				Assert.Equal("Band", m.AllArtists[0].Name);
				// Deleting track First leaves 2 tracks (2 in album a, 3 in b). Deleting album b
				// below then removes track 3, leaving only a with one track.
				Assert.True(m.AllTracks.DeleteItemFromObjectID(m.AllDiscs[0].ChildItems[0].ObjectID));
				m.Reading();
				Assert.Equal(2, m.AllTracks.Count);
				Assert.True(m.AllDiscs.DeleteItemFromObjectID(m.AllDiscs[1].ObjectID));
				m.Reading();
				Assert.Equal("a", Titles(m.AllDiscs));
				Assert.Equal(1, m.AllTracks.Count);
			}
		}

		[Fact]
		public void Playlists()
		{
			using (Lib l = Filled())
			{
				VirtualMusicLibrary m = l.Music;
				Client c = m.AllClients.AddItem(new ClientParam("Room", "Room", "0011AABBCCDD"));
				// A new client comes with DEFAULT_PROFILE profiles.
				Assert.Equal(ProfileCollection.DEFAULT_PROFILE, c.ChildItems.Count);
				// item objects are reused by their collection: read them again after a change
				Func<PlayListCollection> lists = () => (PlayListCollection)c.ChildItems[0].ChildItems;
				// The favorite list comes first; the second list titled Mix is expected to become
				// Mix(2).
				Assert.NotNull(lists().AddItem(new PlayListParam(ObjectClass.FavoritePlayList)));
				Assert.NotNull(lists().AddItem(new PlayListParam(ObjectClass.NormalPlayList, "Mix", "Mix")));
				Assert.NotNull(lists().AddItem(new PlayListParam(ObjectClass.NormalPlayList, "Mix", "Mix")));
				Assert.NotNull(lists().AddItem(new PlayListParam(ObjectClass.SmartPlayList, "New", "New", new SmartCondition(CollectCondition.NonListenSongs, ""))));
				Assert.Equal("Mix,Mix(2)", lists()[1].Title1 + "," + lists()[2].Title1);
				// Inserts tracks 0 and 2 at position 0. Moving item 1 to 0 then puts track 2
				// first.
				Assert.True(((TrackCollection)lists()[1].ChildItems).AddContainments(0, new[] { m.AllTracks[0].ObjectID, m.AllTracks[2].ObjectID }));
				Assert.True(((TrackCollection)lists()[1].ChildItems).MoveContainementInside(1, 0));
				Assert.Equal(m.AllTracks[2].ObjectID, lists()[1].ChildItems[0].ObjectID);
				// Moves New from index 3 to 1, giving Favorite, New, Mix, Mix(2).
				Assert.True(lists().MoveContainementInside(3, 1));
				Assert.Equal("New,Mix", lists()[1].Title1 + "," + lists()[2].Title1);
				// Kept in one variable so GetLastError is read from the same collection whose move
				// failed; lists() reads a fresh one each time.
				PlayListCollection pl = lists();
				// Moving a list into index 0, the favorite's place, is refused with
				// NotEditPlaylistOfFavorite.
				Assert.False(pl.MoveContainementInside(1, 0));
				Assert.Equal(ErrorCode.NotEditPlaylistOfFavorite, pl.GetLastError());
				// Deleting Mix at index 2 leaves New and Mix(2).
				Assert.True(lists().DeleteItemFromObjectID(lists()[2].ObjectID));
				Assert.Equal("New,Mix(2)", lists()[1].Title1 + "," + lists()[2].Title1);
			}
		}

		// The media manager creates a playlist under "0" and then renames it: a playlist named "0"
		// makes the next one try "1".
		[Fact]
		public void PlaylistAfterOneNamedZero()
		{
			using (Lib l = new Lib())
			{
				Client c = l.Music.AllClients.AddItem(new ClientParam("Room", "Room", "0011AABBCCDD"));
				Func<PlayListCollection> lists = () => (PlayListCollection)c.ChildItems[0].ChildItems;
				Assert.NotNull(lists().AddItem(new PlayListParam(ObjectClass.NormalPlayList, "0", "0")));
				Assert.NotNull(lists().AddItem(new PlayListParam(ObjectClass.NormalPlayList, "Mix", "Mix")));
				// The second list must get a non-zero GenericID even though the first is titled
				// "0".
				Assert.NotEqual(0, lists()[1].GenericID);
			}
		}

		// Every shared sort key can be added to a sort; an Add on one changes neither it nor the
		// database's default order.
		[Fact]
		public void SharedSortKeys()
		{
			SortOperation sort = new SortOperation();
			sort.Add(SortOperation.Title2Sort);
			sort.Add(SortOperation.Artist2Sort);
			Assert.False(sort.IsEmpty);
			// Captured before Add is called on the shared instances, so the last assert can
			// compare the database's order string.
			string orders = NordaLio.MusicServer.Library.McDatabase.SortCondition.OrdersSort.ToString();
			SortOperation.Empty.Add(SortOperation.Title1Sort);
			SortOperation.OrdersSort.Add(SortOperation.GenreSort);
			Assert.True(SortOperation.Empty.IsEmpty);
			Assert.Equal(orders, NordaLio.MusicServer.Library.McDatabase.SortCondition.OrdersSort.ToString());
		}

		[Fact]
		public void Search()
		{
			using (Lib l = Filled())
			{
				SearchCollection found = l.Music.Search;
				// The filter value B is expected to match album b, so only track 3 is found; with
				// both names all three tracks are found.
				found.SetFilter(Property.DiscName, new[] { "B" });
				Assert.Equal("3", Titles(found.AllTracks));
				found.SetFilter(Property.DiscName, new[] { "a", "b" });
				Assert.Equal(3, found.AllTracks.Count);
			}
		}
	
		// Runs a supervise-folder call and waits for its thread's Finished.
		static NotifySuperviseProc[] Supervise(VirtualMusicLibrary m, Func<bool> call)
		{
			var codes = new System.Collections.Generic.List<NotifySuperviseProc>();
			var done = new System.Threading.ManualResetEvent(false);
			SuperviseProcEventHandler h = (s, e) => { codes.Add(e.Code); if (e.Code == NotifySuperviseProc.Finished) done.Set(); };
			m.SuperviseFolderEvent += h;
			// The call returns false when refused; its work continues on a thread that reports
			// through the event.
			Assert.True(call());
			Assert.True(done.WaitOne(30000));
			// Finished is sent from the run's thread before it ends, and a next call is refused until it has.
			((System.Threading.Thread)typeof(VirtualMusicLibrary).GetField("SuperviseProcThread", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(m)).Join();
			m.SuperviseFolderEvent -= h;
			// Reloads the collections so the caller sees the tracks the run added or removed.
			m.Reading();
			return codes.ToArray();
		}

		[Fact]
		public void SupervisedFolders()
		{
			using (Lib l = new Lib())
			{
				VirtualMusicLibrary m = l.Music;
				// Built with backslashes because GetSuperviseFolder reports this exact string.
				string dir = (l.Dir + "watch").Replace('/', '\\');
				Lib.Wav(l.Dir + "watch", "1.wav", 2000);
				Supervise(m, () => m.AddSuperviseFolder(dir));
				SuperviseFolderInfo[] folders;
				Assert.Equal(1, m.GetSuperviseFolder(out folders));
				Assert.Equal(dir, folders[0].Path);
				Assert.Equal(1, m.AllTracks.Count);
				// A folder inside a supervised folder is refused.
				Assert.False(m.AddSuperviseFolder(dir + "\\sub"));
				Lib.Wav(l.Dir + "watch", "2.wav", 2000);
				// Rescanning the folder picks up 2.wav, written after it was added.
				Supervise(m, () => m.ModifiedSuperviseFolder(new[] { dir }));
				Assert.Equal(2, m.AllTracks.Count);
				Artists(m);
				// Removing the folder also removes its tracks, leaving none.
				Supervise(m, () => m.DeleteSuperviseFolder(new[] { dir }));
				Assert.Equal(0, m.GetSuperviseFolder(out folders));
				Assert.Equal(0, m.AllTracks.Count);
			}
		}

		[Fact]
		public void RecommendFolder()
		{
			using (Lib l = new Lib())
			{
				const System.Reflection.BindingFlags F = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static;
				Type t = typeof(VirtualMusicLibrary);
				string dir = (l.Dir + "player").Replace('/', '\\');
				Directory.CreateDirectory(l.Dir + "player");
				// Both private names are read by reflection so the test writes the current-user
				// value the library looks at.
				string key = (string)t.GetField("ConnectRegKey", F).GetValue(null), value = (string)t.GetField("ConnectRegValue", F).GetValue(null);
				using (Microsoft.Win32.RegistryKey k = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(key))
					k.SetValue(value, dir);
				try
				{
					SuperviseFolderInfo[] folders;
					l.Music.GetRecommendFolder(out folders);
					SuperviseFolderInfo f = Array.Find(folders, x => x.Path == dir);
					// The folder from that value is offered as a recommendation, switched off at
					// first.
					Assert.Equal(SuperviseFlag.Off, f.Flag);
					f.Flag = SuperviseFlag.On;
					// Passing the entry back with Flag On is expected to switch it on, as the
					// second GetRecommendFolder checks.
					Supervise(l.Music, () => l.Music.ModifiedRecommendSuperviseFolder(new[] { f }));
					l.Music.GetRecommendFolder(out folders);
					Assert.Equal(SuperviseFlag.On, Array.Find(folders, x => x.Path == dir).Flag);
				}
				finally { using (Microsoft.Win32.RegistryKey k = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(key)) k.DeleteValue(value, false); } // HKCU is the user's own
			}
		}

		[Fact]
		public void Converts()
		{
			using (Lib l = Filled())
			{
				VirtualMusicLibrary m = l.Music;
				var codes = new System.Collections.Generic.List<NotifyConvert>();
				var done = new System.Threading.ManualResetEvent(false);
				m.ConvertedEvent += (s, e) => { codes.Add(e.Code); if (e.Code == NotifyConvert.Finished) done.Set(); };
				string outDir = l.Dir + "conv";
				Directory.CreateDirectory(outDir);
				int tracks, steps;
				TrackCollection disc = (TrackCollection)m.AllDiscs[0].ChildItems;
				// Converts the first two tracks of album a (indices 0 and 1) to ATRAC3plus at
				// 64000; on failure the message shows the collection's last error.
				Assert.True(disc.Convert(2, new[] { 0, 1 }, Codec.ATRAC3plus, 64000, outDir.Replace('/', '\\'), out tracks, out steps), disc.GetLastError().ToString());
				Assert.Equal(2, tracks);
				Assert.True(done.WaitOne(30000), string.Join(",", codes));
				// One output file for each converted track.
				Assert.Equal(2, Directory.GetFiles(outDir).Length);
			}
		}

		[Fact]
		public void PlaysTrack()
		{
			using (Lib l = Filled())
			{
				VirtualMusicLibrary m = l.Music;
				var states = new System.Collections.Concurrent.BlockingCollection<PlayStatus>();
				var tick = new System.Threading.ManualResetEvent(false);
				m.StatusChangeEvent += (s, e) => states.Add(e.Status);
				m.PlayTimerEvent += (s, e) => tick.Set();
				PlayStatus st;
				TrackCollection disc = (TrackCollection)m.AllDiscs[0].ChildItems;
				Assert.True(disc.PlayTrack(0));
				// The first timer tick shows that playback has started; the wait is capped at 5
				// seconds.
				Assert.True(tick.WaitOne(5000));
				Assert.Equal(PlayStatus.Playing, disc.Status);
				Assert.True(disc.Pause());
				// without a message loop the player's events come on another thread: the first Playing may beat PlayTrack recording its track
				while (states.TryTake(out st, 5000) && st == PlayStatus.Playing) { }
				Assert.Equal(PlayStatus.Paused, st);
				Assert.True(disc.Stop());
				Assert.Equal(PlayStatus.Stopped, disc.Status);
			}
		}

		// At the end of a track the album plays on with its next track by itself.
		[Fact]
		public void PlaysNextTrackAtEnd()
		{
			using (Lib l = new Lib())
			{
				// A 1-second track followed by a 3-second one, so the first ends well within the
				// 10-second wait below.
				l.Import(Lib.Wav(l.Dir + "music/a", "1.wav", 1000), Lib.Wav(l.Dir + "music/a", "2.wav", 3000));
				l.Music.Reading();
				var states = new System.Collections.Concurrent.BlockingCollection<PlayStatus>();
				l.Music.StatusChangeEvent += (s, e) => states.Add(e.Status);
				TrackCollection disc = (TrackCollection)l.Music.AllDiscs[0].ChildItems;
				Assert.True(disc.PlayTrack(0));
				PlayStatus st;
				while (states.TryTake(out st, 10000) && st != PlayStatus.TrackChange) { }
				Assert.Equal(PlayStatus.TrackChange, st);
				// After the TrackChange the album is playing its second track, index 1.
				Assert.Equal(1, disc.CurrentTrack);
				Assert.Equal(PlayStatus.Playing, disc.Status);
				Assert.True(disc.Stop());
			}
		}

		[Fact]
		public void DeletingByIdsLeavesTracksNotAskedFor()
		{
			using (Lib l = Filled())
			{
				VirtualMusicLibrary m = l.Music;
				Client c = m.AllClients.AddItem(new ClientParam("Room", "Room", "0011AABBCCDD"));
				Func<PlayListCollection> lists = () => (PlayListCollection)c.ChildItems[0].ChildItems;
				Assert.NotNull(lists().AddItem(new PlayListParam(ObjectClass.NormalPlayList, "Mix", "Mix")));
				int[] ids = { m.AllTracks[0].ObjectID, m.AllTracks[1].ObjectID, m.AllTracks[2].ObjectID };
				Assert.True(((TrackCollection)lists()[0].ChildItems).AddContainments(0, ids));
				// one track of the list and one that is not in it
				Assert.True(((TrackCollection)lists()[0].ChildItems).DeleteItemsFromObjectID(new[] { ids[2], ids[2] + 1000 }));
				ObjectCollection left = lists()[0].ChildItems;
				// The remaining tracks keep their order: ids[0], then ids[1].
				Assert.Equal(ids[0] + "," + ids[1], left[0].ObjectID + "," + left[1].ObjectID);
				Assert.Equal(2, left.Count);
			}
		}

		// A WAV whose artist tag is a blank gets no artist, and its album cannot be deleted: asked
		// for with an album that can, the call reports the one kept.
		[Fact]
		public void DeletingDiscsReportsOneKept()
		{
			using (Lib l = new Lib())
			{
				string blank = Lib.Wav(l.Dir + "music/a", "1.wav", 2000);
				File.AppendAllText(blank, "LIST\x0e\0\0\0INFOIART\x02\0\0\0 \0", System.Text.Encoding.ASCII);
				l.Import(blank, Lib.Wav(l.Dir + "music/b", "2.wav", 2000));
				VirtualMusicLibrary m = l.Music;
				m.Reading();
				// Returns false because album a is kept; album b is still deleted, as the titles
				// after Reading show.
				Assert.False(m.AllDiscs.DeleteItemsFromObjectID(new[] { m.AllDiscs[0].ObjectID, m.AllDiscs[1].ObjectID }));
				m.Reading();
				Assert.Equal("a", Titles(m.AllDiscs));
			}
		}

		[Fact]
		public void FindsTheITunesFolderAfterALongLine()
		{
			string music = VirtualMusicLibrary.GetMyMusicPath();
			string dir = Path.Combine(music, "iTunes");
			// Remembers whether the test created the iTunes folder, so cleanup removes only a
			// folder it made.
			bool made = !Directory.Exists(dir);
			Directory.CreateDirectory(dir);
			string file = Path.Combine(dir, "iTunes Music Library.xml");
			try
			{
				// a line longer than one 256-byte read before the music folder line
				File.WriteAllText(file, "<plist><dict><key>Comment</key><string>" + new string('x', 300) + "</string>\n"
					+ "<key>Music Folder</key><string>file://localhost/C:/Tunes/iTunes%20Music/</string>\n</dict></plist>\n");
				string found = null;
				// Run on a background thread with a 10-second Join, so a reader that never returns
				// fails the test instead of blocking it.
				System.Threading.Thread t = new System.Threading.Thread(() => found = VirtualMusicLibrary.GetiTuneDestAudioPath());
				t.IsBackground = true;
				t.Start();
				Assert.True(t.Join(10000));
				// The file URL becomes a Windows path: prefix dropped, %20 decoded, slashes turned
				// into backslashes and the trailing separator removed.
				Assert.Equal("C:\\Tunes\\iTunes Music", found);
			}
			finally
			{
				File.Delete(file);
				if (made) Directory.Delete(dir);
			}
		}
	}

	public class ServerTests
	{
		[Fact]
		public void WebRadioStations()
		{
			using (Lib l = new Lib())
			{
				VirtualWebRadio radio = (VirtualWebRadio)l.Man.GetObject(ObjectType.WebRadio);
				StationCollection st = radio.AllStation;
				// Three entries; the middle one has a blank station name and is expected to be
				// skipped, leaving two defaults.
				File.WriteAllText(l.Dir + "DB/WebRadio_def.inf", "BAND=1,AREA=x,STNAME=One,URL=http://127.0.0.1:9/a.asx,TEXT=UTF-8\nBAND=1,AREA=x,STNAME= ,URL=http://127.0.0.1:9/b,TEXT=\nBAND=1,AREA=x,STNAME=Two,URL=http://127.0.0.1:9/c,TEXT=\n");
				st.read_default(l.Dir + "DB\\WebRadio_def.inf");
				Assert.Equal(2, st.Default_stcount);
				Assert.Equal("Two", st.Default_st[1].Web_STname);
				foreach (StationCollection.Web_station w in st.Default_st)
					Assert.NotNull(st.AddStation(new StationParam(w.Web_STname, w.Web_STname, w.Web_URL, w.Web_TxtCodec)));
				st.AddStation(new StationParam("Three", "Three", "http://127.0.0.1:9/d", AsxEncoding.Default));
				// Moving Three from index 2 to 0 gives Three, One, Two; deleting index 1 then
				// leaves Three, Two.
				Assert.True(st.MoveStation(2, 0));
				radio.Reading();
				Assert.True(st.DeleteStation(1));
				radio.Reading();
				Assert.Equal("Three,Two", radio.AllStation[0].Title1 + "," + radio.AllStation[1].Title1);
				// A missing file leaves FileNoExist as the last error.
				st.read_default(l.Dir + "DB\\none.inf");
				Assert.Equal(ErrorCode.FileNoExist, st.GetLastError());
			}
		}

		[Fact]
		public void RemovingAClientFreesItsProfiles()
		{
			using (Lib l = new Lib())
			{
				VirtualServerControl sc = (VirtualServerControl)l.Man.GetObject(ObjectType.ServerControl);
				l.Music.AllClients.AddItem(new ClientParam("Room", "Room", "0011AABBCCDD"));
				Assert.True(sc.AddToAccessList("0011AABBCCDD", "Room", RegisterMode.Manual));
				// Removing the access entry is expected to remove its client as well and to mark
				// every profile free again.
				Assert.True(sc.RemoveFromAccessList(1));
				Assert.Equal(0, sc.GetAccessListCount());
				l.Music.Reading();
				Assert.Equal(0, l.Music.AllClients.Count);
				ProfileCollection all = l.Music.AllProfiles;
				Assert.Equal(ProfileCollection.DEFAULT_PROFILE, all.Count);
				for (int i = 0; i < all.Count; i++) Assert.Equal(Profile.FREE_PROFILE_STRING, all[i].ClientInfo);
			}
		}
	}

	// The CD: its disc is a folder of WAV tracks (the CD-drive stand-in), the CDDB service a
	// folder of disc records (the CDDB stand-in, CDDBParam.CDDBPath).
	public class CdTests
	{
		/// <summary>
		/// Worked example: for {2000, 3000}, 352000 bytes round up to 150 frames of 2352 bytes, and
		/// 528000 bytes to 225 frames. The TOC is therefore "150 300 524", the last number being
		/// the final frame.
		/// </summary>
		static string Toc(int[] ms)
		{
			// frame addresses as the drive reports them: track 1 at 150, 75 frames a second
			int a = 150;
			string toc = "";
			foreach (int t in ms) { toc += a + " "; a += (176400 / 1000 * t + 2351) / 2352; }
			return toc + (a - 1);
		}

		[Fact]
		public void LooksUpDiscByToc()
		{
			using (Lib l = new Lib())
			{
				int[] ms = { 2000, 3000 };
				// Track files named 01.wav and 02.wav.
				for (int i = 0; i < ms.Length; i++) Lib.Wav(l.Dir + "disc", "0" + (i + 1) + ".wav", ms[i]);
				// The library's CDDrive key gets DiscFolder pointing at the folder of WAV tracks.
				Microsoft.Win32.Registry.LocalMachine.CreateSubKey(Lib.Key + "\\CDDrive").SetValue("DiscFolder", l.Dir + "disc");
				// The record's TOC matches the disc. Plain keys describe the disc and its first
				// track; keys ending in 2 describe the second track.
				File.WriteAllText(l.Dir + "CDDB/1a.txt", "TOC=" + Toc(ms) + "\nTITLE=Found\nARTIST=Band\nGENRE=Jazz\nTITLE2=Second\nARTIST2=Guest\n");
				Assert.True(l.Man.AppliCDDB(new CDDBParam(l.Dir + "CDDB\\", l.Dir + "CDDB\\cache", null, 0, "", ""), 0));
				VirtualPCCD cd = (VirtualPCCD)l.Man.GetObject(ObjectType.PCCD);
				Assert.True(cd.Init());
				CDDisc disc = cd.Disc;
				var got = new System.Collections.Concurrent.BlockingCollection<CDDBGetEventArgs>();
				disc.CDDBGetEvent += (s, e) => got.Add(e);
				CDDBGetEventArgs ev = null;
				// Each event is awaited for at most 10 seconds; lookup starts a lookup first and
				// then takes its event.
				Func<CDDBGetEventArgs> next = () => { Assert.True(got.TryTake(out ev, 10000)); return ev; };
				Func<CDDBGetEventArgs> lookup = () => { Assert.True(disc.GetCDDBInfo()); return next(); };

				Assert.Equal(1, lookup().MatchedNum);
				Assert.Equal("Found|Band|Jazz", disc.Title1 + "|" + disc.Artist1 + "|" + disc.Genre);
				Assert.Equal("Band", disc[0].Artist1);
				// Track 1 has its own title and artist and takes the disc's genre; track 0 takes
				// the disc's artist.
				Assert.Equal("Second|Guest|Jazz", disc[1].Title1 + "|" + disc[1].Artist1 + "|" + disc[1].Genre);

				// an edited title submitted: the record is stored again
				disc.Title1 = "Renamed";
				// Submitting the edit raises PreSubmit and then SubmitFinish, and the record file
				// is rewritten with the new title.
				Assert.True(disc.UpdateCDDB());
				Assert.Equal(CDDBGetMode.PreSubmit, next().Mode);
				Assert.Equal(CDDBGetMode.SubmitFinish, next().Mode);
				Assert.Contains("TITLE=Renamed", File.ReadAllText(l.Dir + "CDDB/1a.txt"));

				// a second record of the same TOC: both offered for selection
				File.WriteAllText(l.Dir + "CDDB/2b.txt", "TOC=" + Toc(ms) + "\nTITLE=Other\n");
				// Clearing the cache makes the next lookup read the record folder again and find
				// both records.
				Assert.True(l.Man.CDDBCacheClear());
				CDDBGetEventArgs e2 = lookup();
				Assert.Equal(CDDBGetMode.SelectDisc, e2.Mode);
				Assert.Equal(2, disc.GetCDDBMatchedNum());
				disc.SelectCDDBMatchDisc(1);
				Assert.Equal("Other", disc.Title1);

				// no record: no match, placeholder titles
				File.Delete(l.Dir + "CDDB/1a.txt");
				File.Delete(l.Dir + "CDDB/2b.txt");
				Assert.True(l.Man.CDDBCacheClear());
				// With no records and an empty cache the lookup matches nothing, and the disc
				// title is NOTITLE.
				Assert.Equal(0, lookup().MatchedNum);
				Assert.Equal(VirtualPCManager.NOTITLE, disc.Title1);
			}
		}
	
		[Fact]
		public void RipsDiscIntoLibrary()
		{
			using (Lib l = new Lib())
			{
				for (int i = 1; i <= 2; i++) Lib.Wav(l.Dir + "disc", "0" + i + ".wav", 2000);
				Microsoft.Win32.Registry.LocalMachine.CreateSubKey(Lib.Key + "\\CDDrive").SetValue("DiscFolder", l.Dir + "disc");
				VirtualPCCD cd = (VirtualPCCD)l.Man.GetObject(ObjectType.PCCD);
				Assert.True(cd.Init());
				int id = cd.Disc.CreateToDatabase(l.Music);
				// A second call for the same disc returns the same album ID instead of creating
				// another.
				Assert.Equal(id, cd.Disc.CreateToDatabase(l.Music));
				var codes = new System.Collections.Concurrent.BlockingCollection<NotifyConvert>();
				CDTrackCollection tracks = cd.Disc.Tracks;
				tracks.RippingEvent += (s, e) => { if (e.Code == NotifyConvert.Succeeded) codes.Add(e.Code); };
				Array ripped;
				Directory.CreateDirectory(l.Dir + "rip");
				// Rips track index 1 as PCM at 1411200 bits a second (44100 Hz, 16 bits, 2
				// channels) into the rip folder and the library.
				Assert.True(tracks.Ripping(1, new[] { 1 }, Codec.PCM, 1411200, l.Dir + "rip", out ripped, l.Music));
				NotifyConvert c;
				Assert.True(codes.TryTake(out c, 10000));
				// The ripped track, index 1 of the album created above, should now have a file on
				// disk and an Existance of 1.
				ObjectItem track = l.Music.AllDiscs.GetItemFromObjectID(id).ChildItems[1];
				Assert.True(File.Exists(track.FilePath));
				Assert.Equal(1, track.Existance);
				Assert.False(tracks.IsCDRippingProcess);
			}
		}
	}
}
