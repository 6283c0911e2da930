/*
 * Runs the PCCD service inside the test process and sends it requests over loopback TCP, one
 * connection per request. Svc builds a shared disc folder once, holding three WAV files and a
 * tab-separated text file, and points the service's registry setting at that folder. It then calls
 * the protected OnStart and OnStop through reflection and reads the port the service publishes in
 * the registry. xUnit gives PccdServiceTests one Svc for the whole class, so drive selection, lock
 * and eject state carry from one test to the next. Tests that need their own start and stop build
 * a second Svc beside the shared one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.ServiceProcess;
using System.Text;
using Microsoft.Win32;
using Xunit;

namespace PccdServiceTests
{
	// The service started in-process (OnStart/OnStop as the service manager calls them) over a temp
	// disc of three WAV tracks and a cdtext.txt; requests go over TCP on 127.0.0.1.
	public class Svc : IDisposable
	{
		/// <summary>
		/// These flags reach the service's private static fields and its protected instance
		/// methods.
		/// </summary>
		const BindingFlags F = BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;
		/// <summary>
		/// Read from the service itself, so the tests open the same registry key the service
		/// writes.
		/// </summary>
		public static readonly string Key = Const("RegKeyName");
		/// <summary>
		/// Each test process gets a fresh folder name, so separate runs never share disc contents.
		/// </summary>
		public static readonly string Disc = Path.Combine(Path.GetTempPath(), "pccd" + Guid.NewGuid().ToString("N"));
		public readonly McPccdService.PccdService Service = new McPccdService.PccdService();
		public int Port;

		/// <summary>
		/// Works only for string-typed static fields; the cast throws for any other type.
		/// </summary>
		public static string Const(string name) { return (string)typeof(McPccdService.PccdService).GetField(name, F).GetValue(null); }
		/// <summary>
		/// Returns null when the service has not written the value.
		/// </summary>
		public static object Value(string name) { using (RegistryKey k = Registry.LocalMachine.OpenSubKey(Key)) return k.GetValue(name); }

		public Svc() { Start(); }

		/// <summary>
		/// Runs once, before the first Svc is built, so the disc and its registry entry exist
		/// before any OnStart reads them.
		/// </summary>
		static Svc()
		{
			Directory.CreateDirectory(Disc);
			// The sizes are chosen against 2352-byte frames: one partial frame count, one exact,
			// one tiny.
			int[] sizes = { 12000, 176400, 40 };
			for (int i = 0; i < 3; i++) {
				using (BinaryWriter w = new BinaryWriter(File.Create(Path.Combine(Disc, "0" + (i + 1) + ".wav")))) {
					// Writes a 44-byte header. The RIFF size is 36 plus the data length. A 16-byte
					// PCM format chunk follows, for 16-bit stereo at 44100 Hz: 176400 bytes per
					// second and 4 bytes per sample frame.
					w.Write(Encoding.ASCII.GetBytes("RIFF")); w.Write(36 + sizes[i]); w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
					w.Write(16); w.Write((short)1); w.Write((short)2); w.Write(44100); w.Write(176400); w.Write((short)4); w.Write((short)16);
					w.Write(Encoding.ASCII.GetBytes("data")); w.Write(sizes[i]); w.Write(new byte[sizes[i]]);
				}
			}
			// Line one describes the disc (track 0), then each line gives one track's title,
			// artist and genre. Track 3 has no line, and track 2's title has no ASCII form.
			File.WriteAllText(Path.Combine(Disc, "cdtext.txt"), "Disc One\tThe Band\tJazz\nFirst\tSinger A\tRock\n\u65e5\u672c\u8a9e\t\u6b4c\u624b\tPop\n", Encoding.UTF8);
			Registry.LocalMachine.CreateSubKey(Key + "\\CDDrive").SetValue("DiscFolder", Disc);
		}

		public void Start()
		{
			// The argument array holds a single null, which OnStart receives as its string[] args.
			Service.GetType().GetMethod("OnStart", F).Invoke(Service, new object[] { null });
			// Read only after OnStart, because the service writes the port during start.
			Port = (int)Value("$port-pccd");
		}

		public void Stop() { Service.GetType().GetMethod("OnStop", F).Invoke(Service, null); }

		public string Ask(params string[] lines)
		{
			using (TcpClient c = new TcpClient("127.0.0.1", Port)) {
				NetworkStream s = c.GetStream();
				// A blank line ends the request. ReadToEnd then returns only once the service
				// closes the connection after its reply.
				byte[] b = Encoding.UTF8.GetBytes(string.Join("\r\n", lines) + "\r\n\r\n");
				s.Write(b, 0, b.Length);
				return new StreamReader(s, Encoding.UTF8).ReadToEnd();
			}
		}

		/// <summary>
		/// Deletes the shared disc folder; this runs when xUnit disposes the class's Svc.
		/// </summary>
		public void Dispose() { Stop(); Directory.Delete(Disc, true); }
	}

	public class PccdServiceTests : IClassFixture<Svc>
	{
		readonly Svc svc;
		public PccdServiceTests(Svc s) { svc = s; }

		static string Reply(params string[] lines) { return string.Join("\r\n", lines) + "\r\n\r\n"; }

		[Fact]
		public void StartWritesStatusAndPortStopClosesSocket()
		{
			// Starts a second service beside the shared one. It overwrites the registry port and
			// status; the shared Svc read its own port at its own start.
			Svc other = new Svc();
			try {
				// Startup reads 2 after OnStart and 3 after OnStop.
				Assert.Equal(2, Svc.Value(Svc.Const("Startup")));
				Assert.Equal(other.Port, Svc.Value("$port-pccd"));
				Assert.Equal(Reply("STATUS: OK", "DRIVE: 0"), other.Ask("COMMAND: GetDrive"));
				other.Stop();
				Assert.Equal(3, Svc.Value(Svc.Const("Startup")));
				// Once the listener is closed, the connect itself fails.
				Assert.Throws<SocketException>(() => other.Ask("COMMAND: GetDrive"));
			} finally { other.Stop(); }
		}

		[Fact]
		public void AutomaticResumeAfterSuspend_OpensTheSocketAgainOnce()
		{
			Svc other = new Svc();
			MethodInfo power = typeof(McPccdService.PccdService).GetMethod("OnPowerEvent", BindingFlags.NonPublic | BindingFlags.Instance);
			try {
				power.Invoke(other.Service, new object[] { PowerBroadcastStatus.QuerySuspend });
				Assert.Throws<SocketException>(() => other.Ask("COMMAND: GetDrive"));
				// a wake without user input brings only ResumeAutomatic; ResumeSuspend follows once the user acts
				power.Invoke(other.Service, new object[] { PowerBroadcastStatus.ResumeAutomatic });
				// Resume may bind a different port, so the port is read again.
				other.Port = (int)Svc.Value("$port-pccd");
				Assert.Equal(Reply("STATUS: OK", "DRIVE: 0"), other.Ask("COMMAND: GetDrive"));
				// A later ResumeSuspend must not reopen the socket; the port stays as
				// ResumeAutomatic left it.
				power.Invoke(other.Service, new object[] { PowerBroadcastStatus.ResumeSuspend });
				Assert.Equal(other.Port, Svc.Value("$port-pccd"));
				Assert.Equal(2, Svc.Value(Svc.Const("Startup")));
			} finally { other.Stop(); }
		}

		[Fact]
		public void AllTenPortsTaken_StartFails()
		{
			List<Socket> held = new List<Socket>();
			try {
				// Holds ports 54000 to 54009 on loopback. A port already in use elsewhere is
				// skipped, since it is kept from the service either way.
				for (int port = 54000; port < 54010; port++) {
					Socket s = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
					try { s.Bind(new IPEndPoint(IPAddress.Loopback, port)); s.Listen(1); held.Add(s); } catch (SocketException) { s.Close(); }
				}
				McPccdService.PccdService service = new McPccdService.PccdService();
				// Reflection wraps the service's ApplicationException in a
				// TargetInvocationException.
				TargetInvocationException e = Assert.Throws<TargetInvocationException>(() => service.GetType().GetMethod("OnStart", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(service, new object[] { null }));
				Assert.IsType<ApplicationException>(e.InnerException);
				Assert.Equal(3, Svc.Value(Svc.Const("Startup")));
			} finally {
				foreach (Socket s in held) s.Close();
			}
		}

		[Fact]
		public void SelectDriveSelectsClearsAndRejectsNonNumbers()
		{
			// DRIVE -1 clears the selection, after which InsertCheck reports no disc; DRIVE 0
			// selects the folder again.
			Assert.Equal(Reply("STATUS: OK", "EXCUTE: TRUE"), svc.Ask("COMMAND: SelectDrive", "DRIVE: -1"));
			Assert.Equal(Reply("STATUS: OK", "DRIVE: -1"), svc.Ask("COMMAND: GetDrive"));
			Assert.Equal(Reply("STATUS: OK", "INSERT: FALSE"), svc.Ask("COMMAND: InsertCheck"));
			Assert.Equal(Reply("STATUS: OK", "EXCUTE: TRUE"), svc.Ask("COMMAND: SelectDrive", "DRIVE: 0"));
			Assert.Equal(Reply("STATUS: OK", "DRIVE: 0"), svc.Ask("COMMAND: GetDrive"));
			Assert.Equal(Reply("STATUS: ERROR"), svc.Ask("COMMAND: SelectDrive", "DRIVE: x"));
		}

		[Fact]
		public void GetTocGivesFrameAddressesPerTrack()
		{
			// 12000, 176400 and 40 data bytes: 6, 75 and 1 frames of 2352 bytes
			int[] starts = { 150, 156, 231, 232 };
			// Each start is the previous start plus that track's frames, beginning at 150:
			// 150+6=156, 156+75=231, 231+1=232. Track 4 answers the address just past track 3.
			for (int t = 1; t <= 4; t++)
				Assert.Equal(Reply("STATUS: OK", "ADDRESS: " + starts[t - 1]), svc.Ask("COMMAND: GetToc", "TRACK: " + t));
			// Track 0 answers -1, while a request with no TRACK line is an error.
			Assert.Equal(Reply("STATUS: OK", "ADDRESS: -1"), svc.Ask("COMMAND: GetToc", "TRACK: 0"));
			Assert.Equal(Reply("STATUS: ERROR"), svc.Ask("COMMAND: GetToc"));
		}

		[Fact]
		public void GetCDTextAnswersEachPropertyInAsciiAndSjis()
		{
			Assert.Equal(Reply("STATUS: OK", "EXIST: TRUE", "STRING: Disc One"), svc.Ask("COMMAND: GetCDText", "TRACK: 0", "CODE: ascii", "PROPERTY: Title"));
			Assert.Equal(Reply("STATUS: OK", "EXIST: TRUE", "STRING: \u65e5\u672c\u8a9e"), svc.Ask("COMMAND: GetCDText", "TRACK: 2", "CODE: SJIS", "PROPERTY: title"));
			// An ASCII request for a title with no ASCII form gives one '?' per character.
			Assert.Equal(Reply("STATUS: OK", "EXIST: TRUE", "STRING: ???"), svc.Ask("COMMAND: GetCDText", "TRACK: 2", "CODE: ascii", "PROPERTY: Title"));
			Assert.Equal(Reply("STATUS: OK", "EXIST: TRUE", "STRING: Singer A"), svc.Ask("COMMAND: GetCDText", "TRACK: 1", "CODE: ascii", "PROPERTY: Artist"));
			// Genre answers also carry GENREID. Both CODE values and property names match
			// regardless of case.
			Assert.Equal(Reply("STATUS: OK", "EXIST: TRUE", "STRING: Jazz", "GENREID: 14"), svc.Ask("COMMAND: GetCDText", "TRACK: 0", "CODE: sjis", "PROPERTY: Genre"));
			// A track with no text line answers EXIST FALSE with an empty string, not an error.
			Assert.Equal(Reply("STATUS: OK", "EXIST: FALSE", "STRING: "), svc.Ask("COMMAND: GetCDText", "TRACK: 3", "CODE: ascii", "PROPERTY: Title"));
			Assert.Equal(Reply("STATUS: ERROR"), svc.Ask("COMMAND: GetCDText", "TRACK: 1", "CODE: utf8", "PROPERTY: Title"));
			Assert.Equal(Reply("STATUS: ERROR"), svc.Ask("COMMAND: GetCDText", "TRACK: 1", "CODE: ascii", "PROPERTY: Year"));
		}

		[Fact]
		public void EjectIsRefusedWhileLockedAndEmptiesTheSlot()
		{
			try {
				// While the drive is locked, Eject answers FALSE and the disc stays inserted.
				Assert.Equal(Reply("STATUS: OK", "EXCUTE: TRUE"), svc.Ask("COMMAND: EjectLock", "LOCK: TRUE"));
				Assert.Equal(Reply("STATUS: OK", "EXCUTE: FALSE"), svc.Ask("COMMAND: Eject"));
				Assert.Equal(Reply("STATUS: OK", "INSERT: TRUE"), svc.Ask("COMMAND: InsertCheck"));
				// EjectLock with no LOCK line releases the lock.
				Assert.Equal(Reply("STATUS: OK", "EXCUTE: TRUE"), svc.Ask("COMMAND: EjectLock"));
				Assert.Equal(Reply("STATUS: OK", "EXCUTE: TRUE"), svc.Ask("COMMAND: Eject"));
				Assert.Equal(Reply("STATUS: OK", "INSERT: FALSE"), svc.Ask("COMMAND: InsertCheck"));
			} finally {
				// Deletes both marker names from the shared disc folder whether or not the asserts
				// passed, so later tests see the disc unlocked and inserted.
				File.Delete(Path.Combine(Svc.Disc, ".ejected"));
				File.Delete(Path.Combine(Svc.Disc, ".locked"));
			}
		}

		[Fact]
		public void UnknownOrMissingCommandIsAnError()
		{
			// Play is not a command the service knows, and a request with no COMMAND line is
			// rejected the same way.
			Assert.Equal(Reply("STATUS: ERROR"), svc.Ask("COMMAND: Play"));
			Assert.Equal(Reply("STATUS: ERROR"), svc.Ask("TRACK: 1"));
		}
	}
}
