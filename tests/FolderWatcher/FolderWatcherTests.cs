using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Win32;
using NordaLio.MusicServer.Library.McVirtualMan;
using NordaLio.MusicServer.Service.McFolderWatcher;
using Xunit;

namespace FolderWatcherTests
{
	// Runs the service's own classes in an application domain whose entry assembly is the service
	// program (as under mono-service), so its Strings resource is found.
	public class Driver : MarshalByRefObject
	{
		FolderWatcher watcher;
		Service service;

		public bool Init() { watcher = new FolderWatcher(); return watcher.Init(); }
		public void Start() { watcher.Start(); }
		public void Stop() { watcher.Stop(); watcher.Exit(); }
		public void ServiceCall(string method)
		{
			if (service == null) service = new Service();
			try { typeof(Service).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(service, new object[method == "OnStart" ? 1 : 0]); }
			catch (TargetInvocationException e) { throw new ApplicationException(e.InnerException.Message); }
		}
	}

	// Install stand-in in a temp folder, one watched folder under Import (with backslashes, as the
	// library and 016's file import keep paths), the watcher started, and the library opened beside it
	// to read what the watcher did.
	public class Watched : IDisposable
	{
		public static readonly string Key = (string)typeof(VirtualMusicLibrary).GetField("RegKeyName", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		public readonly string Dir = Path.Combine(Path.GetTempPath(), "fw" + Guid.NewGuid().ToString("N")) + "/";
		public readonly string Music;
		public readonly AppDomain Domain;
		public readonly Driver Watcher;
		public readonly VirtualPCManager Man = new VirtualPCManager();
		public readonly VirtualMusicLibrary Lib;

		public Watched(bool start = true)
		{
			SetupStub.Program.Install(Dir);
			Music = Dir + "Music"; // mixed case, as a user's folder is
			Directory.CreateDirectory(Music);
			Registry.LocalMachine.DeleteSubKeyTree(Key + "\\Import", false);
			using (RegistryKey k = Registry.LocalMachine.CreateSubKey(Key + "\\Import")) { k.SetValue("index", 1); k.SetValue("1", Music.Replace('/', '\\')); }
			string exe = typeof(FolderWatcher).Assembly.Location;
			Domain = AppDomain.CreateDomain("watcher", null, new AppDomainSetup { ApplicationBase = Path.GetDirectoryName(exe) });
			Domain.ExecuteAssembly(exe); // sets the entry assembly; ServiceBase.Run returns at once outside mono-service
			Watcher = (Driver)Domain.CreateInstanceAndUnwrap(typeof(Driver).Assembly.FullName, typeof(Driver).FullName);
			Assert.True(Man.Init(Dir + "DB\\McServer.mdb"));
			Assert.True(Man.AppliOmg(-1));
			Assert.True(Man.AppliGS());
			Lib = (VirtualMusicLibrary)Man.GetObject(ObjectType.MusicLibrary);
			if (start) { Assert.True(Watcher.Init()); Watcher.Start(); }
		}

		public void Dispose() { try { Watcher.Stop(); } catch (Exception) { } Man.Exit(); AppDomain.Unload(Domain); Directory.Delete(Dir, true); }

		// The library's tracks under a path (case-insensitive substring, as the watcher searches; the library keeps backslashes).
		public TrackCollection Tracks(string path) { return Lib.GetTracksDirect(new FilterOperation(Property.FilePath, Operator.LikeNoCase, path.Replace('/', '\\')), null); }

		// Waits until the library holds n tracks under path (the watcher imports 4 s after the last change).
		public TrackCollection WaitFor(string path, int n, int seconds = 25)
		{
			TrackCollection t = null;
			for (DateTime end = DateTime.UtcNow.AddSeconds(seconds); DateTime.UtcNow < end; Thread.Sleep(500))
				if ((t = Tracks(path)).Count == n) break;
			return t;
		}

		// Waits until done() holds, as WaitFor does for tracks; false when it never did.
		public static bool Until(Func<bool> done, int seconds = 25)
		{
			for (DateTime end = DateTime.UtcNow.AddSeconds(seconds); DateTime.UtcNow < end; Thread.Sleep(500))
				if (done()) return true;
			return false;
		}

		// A PCM WAV file, 44.1 kHz stereo, ms long, written beside and then moved in (as a copy lands).
		public static string Wav(string dir, string name, int ms)
		{
			Directory.CreateDirectory(dir);
			string tmp = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")), path = Path.Combine(dir, name);
			int data = 176400 * ms / 1000;
			using (BinaryWriter w = new BinaryWriter(File.Create(tmp)))
			{
				w.Write(System.Text.Encoding.ASCII.GetBytes("RIFF")); w.Write(36 + data); w.Write(System.Text.Encoding.ASCII.GetBytes("WAVEfmt "));
				w.Write(16); w.Write((short)1); w.Write((short)2); w.Write(44100); w.Write(176400); w.Write((short)4); w.Write((short)16);
				w.Write(System.Text.Encoding.ASCII.GetBytes("data")); w.Write(data); w.Write(new byte[data]);
			}
			Rename(tmp, path);
			return path;
		}

		// A rename as a user's mv does it (Mono's File.Move links and unlinks instead).
		[DllImport("libc", EntryPoint = "rename")] static extern int rename(string from, string to);
		public static void Rename(string from, string to) { Assert.Equal(0, rename(from, to)); }
	}

	public class JobTests
	{
		[Fact]
		public void FileCopiedIn_IsImportedWithDuration()
		{
			using (Watched w = new Watched())
			{
				string f = Watched.Wav(w.Music, "one.wav", 2000);
				TrackCollection t = w.WaitFor(f, 1);
				Assert.Equal(1, t.Count);
				Assert.Equal(f.Replace('/', '\\'), t[0].FilePath);
				Assert.Equal(2, t[0].Duration); // seconds
				Assert.Equal("one", t[0].Title1); // the file's name, cut at the last backslash
			}
		}

		[Fact]
		public void NewSubfolderWithFiles_IsImportedAsItsAlbum()
		{
			using (Watched w = new Watched())
			{
				string src = w.Dir + "album";
				Watched.Wav(src, "1.wav", 1000); Watched.Wav(src, "2.wav", 1000);
				Watched.Rename(src, w.Music + "/album");
				TrackCollection t = w.WaitFor(w.Music + "/album/", 2);
				Assert.Equal(2, t.Count);
				Assert.Equal("album", t[0].DiscName);
			}
		}

		[Fact]
		public void DeletedFile_LeavesTheLibrary_AndItsEmptiedAlbumGoes()
		{
			using (Watched w = new Watched())
			{
				string f = Watched.Wav(w.Music + "/gone", "1.wav", 1000);
				Assert.Equal(1, w.WaitFor(f, 1).Count);
				File.Delete(f);
				Assert.Equal(0, w.WaitFor(f, 0).Count);
				// the album goes after its last track, in the same pass of the watcher
				Assert.True(Watched.Until(() => w.Lib.AllDiscs.GetFilterCollection(new FilterOperation(Property.Title1, Operator.Equal, "gone"), null).Count == 0));
			}
		}

		[Fact]
		public void RenamedFile_KeepsItsTrackWithTheNewPath()
		{
			using (Watched w = new Watched())
			{
				string f = Watched.Wav(w.Music, "old.wav", 1000);
				int id = w.WaitFor(f, 1)[0].ObjectID;
				Watched.Rename(f, w.Music + "/new.wav");
				TrackCollection t = w.WaitFor(w.Music + "/new.wav", 1);
				Assert.Equal(1, t.Count);
				Assert.Equal(id, t[0].ObjectID);
				Assert.Equal(0, w.Tracks(f).Count);
				// an upper-case extension is matched as the import matches it
				string g = Watched.Wav(w.Music, "UP.WAV", 1000);
				id = w.WaitFor(g, 1)[0].ObjectID;
				Watched.Rename(g, w.Music + "/DOWN.WAV");
				t = w.WaitFor(w.Music + "/DOWN.WAV", 1);
				Assert.Equal(1, t.Count);
				Assert.Equal(id, t[0].ObjectID);
			}
		}

		[Fact]
		public void FolderAddedAndRemovedThroughTheLibrary_StartsAndStopsBeingWatched()
		{
			using (Watched w = new Watched())
			{
				string other = w.Dir + "other";
				Directory.CreateDirectory(other);
				MethodInfo send = typeof(VirtualMusicLibrary).GetMethod("RemoteSendEvent", BindingFlags.NonPublic | BindingFlags.Instance);
				send.Invoke(w.Lib, new object[] { other, true });
				string f = Watched.Wav(other, "1.wav", 1000);
				Assert.Equal(1, w.WaitFor(f, 1).Count);
				send.Invoke(w.Lib, new object[] { other, false });
				string g = Watched.Wav(other, "2.wav", 1000);
				Thread.Sleep(8000);
				Assert.Equal(0, w.Tracks(g).Count);
			}
		}

		[Fact]
		public void ServiceStartAndStop_OpenAndCloseTheRemotePort()
		{
			using (Watched w = new Watched(false))
			{
				w.Watcher.ServiceCall("OnStart");
				int port = (int)Registry.LocalMachine.OpenSubKey(Watched.Key).GetValue("$port-fw");
				using (var c = new System.Net.Sockets.TcpClient()) c.Connect("127.0.0.1", port);
				w.Watcher.ServiceCall("OnStop");
				Assert.Throws<System.Net.Sockets.SocketException>(() => new System.Net.Sockets.TcpClient().Connect("127.0.0.1", port));
			}
		}
	}

	public class RuleTests
	{
		[Fact]
		public void StopDuringAFolderImport_Returns()
		{
			Watched w = new Watched(); // not disposed when Stop hangs: its Dispose would hang as well
			string src = w.Dir + "many";
			for (int i = 0; i < 40; i++) Watched.Wav(src, i + ".wav", 200);
			Watched.Rename(src, w.Music + "/many");
			Assert.True(Watched.Until(() => w.Tracks(w.Music + "/many/").Count > 0));
			Thread stop = new Thread(w.Watcher.Stop) { IsBackground = true };
			stop.Start();
			Assert.True(stop.Join(20000)); // the folder's remaining files are given up, and the database lock is passed on
			w.Dispose();
		}

		[Fact]
		public void StartedAgain_KeepsImporting()
		{
			using (Watched w = new Watched())
			{
				string f = Watched.Wav(w.Music, "one.wav", 1000);
				Assert.Equal(1, w.WaitFor(f, 1).Count); // the import thread runs now
				w.Watcher.Start(); // which stops it first
				string g = Watched.Wav(w.Music, "two.wav", 1000);
				Assert.Equal(1, w.WaitFor(g, 1).Count);
			}
		}

		[Fact]
		public void FileGoneBeforeItsImport_IsNotMadeAgain()
		{
			using (Watched w = new Watched())
			{
				string f = Watched.Wav(w.Music, "brief.wav", 1000);
				Thread.Sleep(1500); // queued by now
				File.Delete(f); // within the 4 s the watcher waits after a change
				Thread.Sleep(8000);
				Assert.False(File.Exists(f));
				Assert.Equal(0, w.Tracks(f).Count);
			}
		}

		[Fact]
		public void ServiceStart_FailsWithoutTheDatabase()
		{
			using (Watched w = new Watched(false))
			{
				File.Delete(w.Dir + "DB/McServer.mdb");
				ApplicationException e = Assert.Throws<ApplicationException>(() => w.Watcher.ServiceCall("OnStart"));
				Assert.Equal("Communication preparation failure.", e.Message);
			}
		}

		[Fact]
		public void UnsupportedFilesAndTheContentFolder_AreNotImported()
		{
			using (Watched w = new Watched(false))
			{
				// the content folder (registry ContentPath) holds the server's own files
				Directory.CreateDirectory(w.Music + "/content");
				using (RegistryKey k = Registry.LocalMachine.OpenSubKey(Watched.Key, true)) k.SetValue("ContentPath", w.Music + "/content");
				Assert.True(w.Watcher.Init()); w.Watcher.Start();
				File.WriteAllText(w.Music + "/notes.txt", "not audio");
				string own = Watched.Wav(w.Music + "/content", "own.wav", 1000);
				string f = Watched.Wav(w.Music, "music.wav", 1000);
				Assert.Equal(1, w.WaitFor(f, 1).Count);
				Thread.Sleep(2000);
				Assert.Equal(0, w.Tracks(".txt").Count);
				Assert.Equal(0, w.Tracks(own).Count);
			}
		}
	}
}
