using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using MCGSWRAPPERLib;
using Microsoft.Win32;
using NordaLio.MusicServer.Library.McVirtualMan;
using Xunit;

namespace Tests.McOmg
{
	// The audio-file, CD-drive and media-server stand-ins (001, 003) through McVirtualMan, over an
	// install laid out by the setup stand-in in a temp folder and a disc folder of WAV tracks.
	public class McOmgTests : IDisposable
	{
		/// <summary>
		/// This reads the library's private key name so the CD settings are written where the
		/// library looks for them.
		/// </summary>
		static readonly string Key = (string)typeof(VirtualMusicLibrary).GetField("RegKeyName", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		readonly string dir = Path.Combine(Path.GetTempPath(), "mcomg" + Guid.NewGuid().ToString("N"));
		readonly VirtualPCManager pc = new VirtualPCManager();

		public McOmgTests()
		{
			SetupStub.Program.Install(dir);
			Directory.CreateDirectory(Path.Combine(dir, "disc"));
			// Each test starts with an empty disc folder. PCCD reads this value at its own Init,
			// so a test can still point it elsewhere.
			Registry.LocalMachine.CreateSubKey(Key + "\\CDDrive").SetValue("DiscFolder", Path.Combine(dir, "disc"));
			Assert.True(pc.Init(Path.Combine(dir, "DB", "McServer.mdb")));
			Assert.True(pc.AppliOmg(-1));
			Assert.True(pc.AppliGS());
		}

		/// <summary>
		/// The objects end before the folder they use is deleted.
		/// </summary>
		public void Dispose() { pc.Exit(); Directory.Delete(dir, true); }

		// A 16-bit stereo 44.1 kHz PCM WAV of the given length, titled in its LIST/INFO chunk (more tags as "IARTtext").
		static string Wav(string path, string title, int ms, params string[] tags)
		{
			// 44100 frames × 2 channels × 2 bytes = 176400 bytes a second, so 3000 ms gives 529200
			// bytes.
			int n = 176400 * ms / 1000;
			MemoryStream info = new MemoryStream();
			BinaryWriter l = new BinaryWriter(info);
			foreach (string tag in tags.Concat(new[] { "INAM" + title })) {
				// The text after the four-letter id is NUL-terminated.
				byte[] t = Encoding.UTF8.GetBytes(tag.Substring(4) + "\0");
				l.Write(Encoding.ASCII.GetBytes(tag.Substring(0, 4))); l.Write(t.Length); l.Write(t);
				// RIFF chunks are padded to an even length, and the size field leaves the pad out.
				if ((t.Length & 1) == 1) l.Write((byte)0);
			}
			using (BinaryWriter w = new BinaryWriter(File.Create(path))) {
				w.Write(Encoding.ASCII.GetBytes("RIFF")); w.Write(48 + (int)info.Length + 8 + n); w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
				// These fields are PCM format 1, 2 channels, 44100 Hz, 176400 bytes/s, block align
				// 4, and 16 bits.
				w.Write(16); w.Write((short)1); w.Write((short)2); w.Write(44100); w.Write(176400); w.Write((short)4); w.Write((short)16);
				// The LIST size counts "INFO" plus the entries.
				w.Write(Encoding.ASCII.GetBytes("LIST")); w.Write(4 + (int)info.Length); w.Write(Encoding.ASCII.GetBytes("INFO")); w.Write(info.ToArray());
				w.Write(Encoding.ASCII.GetBytes("data")); w.Write(n); w.Write(new byte[n]);
			}
			return path;
		}

		[Fact]
		public void LocalFileReadsDurationAndTitleOfAWav()
		{
			LocalFile file = ((VirtualMusicLibrary)pc.GetObject(ObjectType.MusicLibrary)).GeneralFile;
			Assert.True(file.Open(Wav(Path.Combine(dir, "song.wav"), "Morning Song", 3000)));
			Assert.Equal(3, file.Duration);
			Assert.Equal("Morning Song", file.Title);
		}

		[Fact]
		public void LocalFileRefusesAFileThatIsNoAudio()
		{
			string path = Path.Combine(dir, "notes.wav");
			File.WriteAllText(path, "not audio");
			LocalFile file = ((VirtualMusicLibrary)pc.GetObject(ObjectType.MusicLibrary)).GeneralFile;
			Assert.False(file.Open(path));
		}

		[Fact]
		public void PCCDReadsTheDiscFolderAndEjects()
		{
			Wav(Path.Combine(dir, "disc", "01.wav"), "", 2000);
			Wav(Path.Combine(dir, "disc", "02.wav"), "", 1000);
			VirtualPCCD cd = (VirtualPCCD)pc.GetObject(ObjectType.PCCD);
			Assert.True(cd.Init());
			Assert.Equal(CDSlotState.HAVETOCSLOT, cd.SlotStatus);
			Assert.Equal(2, cd.Disc.TrackCount);
			Assert.True(cd.Eject());
			Assert.Equal(CDSlotState.NODISCSLOT, cd.SlotStatus);
			// Eject leaves an ".ejected" marker in the disc folder.
			Assert.True(File.Exists(Path.Combine(dir, "disc", ".ejected")));
		}

		[Fact]
		public void PCCDSeesItsDiscWhileAnotherThreadAsks()
		{
			Wav(Path.Combine(dir, "disc", "01.wav"), "", 1000);
			VirtualPCCD cd = (VirtualPCCD)pc.GetObject(ObjectType.PCCD);
			Assert.True(cd.Init());
			int empty = 0;
			// Each of the two threads reads 20000 times, and any read that does not see the disc
			// is counted.
			ThreadStart ask = () => { for (int i = 0; i < 20000; i++) if (cd.SlotStatus != CDSlotState.HAVETOCSLOT) Interlocked.Increment(ref empty); };
			Thread other = new Thread(ask);
			other.Start(); ask(); other.Join();
			Assert.Equal(0, empty);
		}

		[Fact]
		public void PCCDRipKeepsAnEarlierDiscsFileOfTheSameName()
		{
			Wav(Path.Combine(dir, "disc", "01.wav"), "", 1000);
			string rip = Path.Combine(dir, "Content");
			// A file of the same name already in the rip folder must stay untouched, so the ripped
			// track is reported at another path.
			File.WriteAllText(Path.Combine(rip, "01.wav"), "first disc");
			VirtualPCCD cd = (VirtualPCCD)pc.GetObject(ObjectType.PCCD);
			Assert.True(cd.Init());
			var done = new System.Collections.Concurrent.BlockingCollection<string>();
			cd.Disc.Tracks.RippingEvent += (s, e) => { if (e.Code == NotifyConvert.Succeeded) done.Add(e.Path); };
			Assert.True(cd.Disc.Tracks.Ripping(1, new[] { 0 }, Codec.PCM, 1411200, rip, null));
			string path;
			Assert.True(done.TryTake(out path, 10000));
			Assert.Equal("first disc", File.ReadAllText(Path.Combine(rip, "01.wav")));
			Assert.True(File.Exists(path));
		}

		[Fact]
		public void PCCDWithoutADiscFolderHasAnEmptySlot()
		{
			// A folder that does not exist still lets Init succeed, but it leaves no disc.
			Registry.LocalMachine.CreateSubKey(Key + "\\CDDrive").SetValue("DiscFolder", Path.Combine(dir, "none"));
			VirtualPCCD cd = (VirtualPCCD)pc.GetObject(ObjectType.PCCD);
			Assert.True(cd.Init());
			Assert.Equal(CDSlotState.NODISCSLOT, cd.SlotStatus);
			Assert.Null(cd.Disc);
		}

		[Fact]
		public void ServerControlKeepsAccessListAndMode()
		{
			VirtualServerControl server = (VirtualServerControl)pc.GetObject(ObjectType.ServerControl);
			// The access list is 1-based.
			Assert.True(server.AddToAccessList("00-1A-2B-3C-4D-5E", "Living Room", RegisterMode.Auto));
			Assert.Equal(1, server.GetAccessListCount());
			Assert.Equal("00-1A-2B-3C-4D-5E", server.GetMacAddress(1));
			Assert.Equal("Living Room", server.GetMacAddressName(1));
			Assert.True(server.SetServerAccessMode(RegisterMode.Manual));
			Assert.Equal(RegisterMode.Manual, server.GetServerAccessMode());
		}

		[Fact]
		public void ServerControlRejectsABadMacAddress()
		{
			VirtualServerControl server = (VirtualServerControl)pc.GetObject(ObjectType.ServerControl);
			Assert.False(server.AddToAccessList("not-a-mac", "x", RegisterMode.Auto));
			Assert.Equal(0, server.GetAccessListCount());
		}

		[Fact]
		public void ManualRegistrationCompletesWithTheNextClientAskedAbout()
		{
			VirtualServerControl server = (VirtualServerControl)pc.GetObject(ObjectType.ServerControl);
			ManualResetEvent done = new ManualResetEvent(false);
			ManualDeviceRegisterEventArgs result = null;
			server.ManualDeviceRegisterEvent += (o, a) => { result = a; done.Set(); };
			Assert.True(server.SetServerAccessMode(RegisterMode.Manual));
			Assert.True(server.StartManualDeviceRegistration());
			Assert.Equal(ManualDeviceRegisterStatus.InProcess, server.GetManualDeviceRegistrationStatus());
			// During manual registration the next MAC asked about is registered. The result event
			// arrives asynchronously, hence the wait.
			Assert.True(server.IsMacAddressRegistered("00-1A-2B-3C-4D-5F"));
			Assert.True(done.WaitOne(5000));
			// 0 is the success code.
			Assert.Equal(0, (int)result.Code);
			Assert.Equal("00-1A-2B-3C-4D-5F", server.GetMacAddress(1));
		}

		[Fact]
		public void CancelledManualRegistrationReportsIt()
		{
			VirtualServerControl server = (VirtualServerControl)pc.GetObject(ObjectType.ServerControl);
			ManualResetEvent done = new ManualResetEvent(false);
			ManualDeviceRegisterEventArgs result = null;
			server.ManualDeviceRegisterEvent += (o, a) => { result = a; done.Set(); };
			Assert.True(server.SetServerAccessMode(RegisterMode.Manual));
			Assert.True(server.StartManualDeviceRegistration());
			Assert.True(server.CancelManualDeviceRegistration());
			Assert.True(done.WaitOne(5000));
			Assert.Equal(ServerErrorCode.ERROR_VNAC_CLIENT_CANCELLED_REGN, result.Code);
			// A cancelled registration adds nothing.
			Assert.Equal(0, server.GetAccessListCount());
		}

		[Fact]
		public void ImportedWavKeepsTheArtistAlbumAndGenreOfItsTags()
		{
			// The tags IART, IPRD and IGNR come back as artist, disc name and genre.
			string path = Wav(Path.Combine(dir, "Content") + "\\Night Song.wav", "Night Song", 2000, "IARTThe Band", "IPRDLive", "IGNRJazz");
			VirtualMusicLibrary lib = (VirtualMusicLibrary)pc.GetObject(ObjectType.MusicLibrary);
			lib.AllTracks.SyncAddItems(1, new[] { path }, false);
			ObjectItem track = lib.AllTracks[0];
			Assert.Equal("Night Song|The Band|Live|Jazz", track.Title1 + "|" + track.Artist1 + "|" + track.DiscName + "|" + track.Genre);
		}

		[Fact]
		public void ImportedTrackIsRegisteredAndBrowsed()
		{
			// a Windows-style last separator, as the importer takes the title from the text after it
			string path = Wav(Path.Combine(dir, "Content") + "\\Evening Song.wav", "Evening Song", 2000);
			VirtualMusicLibrary lib = (VirtualMusicLibrary)pc.GetObject(ObjectType.MusicLibrary);
			lib.AllTracks.SyncAddItems(1, new[] { path }, false);
			MediaManager gs = new MediaManagerClass();
			gs.Init();
			// The server finds the object by the exact path string that was imported.
			int id = gs.GetObjectIdByFilename(path), n;
			// n receives the item count, and the session has to be closed.
			int h = gs.OpenBrowseSession((int)OBJECT_ID.ID_AUDIO_ALL_TRACKS, 0, out n);
			Assert.Equal(1, n);
			Assert.Equal(id, gs.GetNextObjectId(h));
			gs.CloseSession(h);
			Assert.Equal("Evening Song", gs.GetObjectTitle(id));
			gs.Exit();
		}
	}
}
