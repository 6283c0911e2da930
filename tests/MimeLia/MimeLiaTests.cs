/*
 * Runs the MimeLia service in-process against a throwaway install and checks it from outside over
 * sockets. The `Svc` fixture builds one temp directory with a single web-radio station: a
 * generated 16-bit mono WAV, a local HTTP process that serves it, and an ASX plus a database row
 * pointing at that process. It then starts the service and reads the service's ports from the
 * registry. The test class shares that one fixture. Its tests drive SSDP, description, SOAP, GENA,
 * SENA, streaming, access control and the masked Assist protocol, and they also import a WAV track
 * through the library manager. Tests that restart the service or register clients change the
 * shared state that later tests see.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Win32;
using Mono.Data.Sqlite;
using NordaLio.MusicServer.Service.MimeLia;
using Vmm = NordaLio.MusicServer.Library.McVirtualMan;
using Xunit;

namespace MimeLiaTests
{
	// The service started in-process (OnStart/OnStop) on a temp install with one station whose ASX and
	// WAV come from the station server stand-in (stubs/webradio) on 127.0.0.1. Runs inside a network namespace whose loopback also holds
	// 127.0.1.1 (stubs/wlanclient/netns): the service binds the host's addresses and multicasts.
	public class Svc : IDisposable
	{
		/// <summary>
		/// Covers both static and instance non-public members, so the same flags serve the private
		/// static registry key name and the non-public OnStart/OnStop and field chain.
		/// </summary>
		const BindingFlags F = BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;
		public static readonly string Key = (string)typeof(RegEdit).GetField("RegKeyName", F).GetValue(null);
		/// <summary>
		/// The trailing slash lets every other path be built by plain concatenation, as in Dir +
		/// "radio/a.wav".
		/// </summary>
		public readonly string Dir = Path.Combine(Path.GetTempPath(), "mimelia" + Guid.NewGuid().ToString("N")) + "/";
		public readonly UPnPService Service = new UPnPService();
		public readonly Process Station;
		/// <summary>
		/// Pcm holds the raw sample bytes the stream must reproduce, and Wav is the whole file with
		/// its 44-byte header.
		/// </summary>
		public byte[] Pcm = new byte[8000], Wav;
		public int Soap, Media, Sena;

		public Svc()
		{
			// The description XML files next to the service assembly are copied into Dir/Web,
			// keeping their relative subfolders.
			SetupStub.Program.Install(Dir);
			string web = Path.Combine(Path.GetDirectoryName(typeof(UPnPService).Assembly.Location), "Web");
			foreach (string f in Directory.GetFiles(web, "*.xml", SearchOption.AllDirectories)) {
				string t = Dir + "Web" + f.Substring(web.Length);
				Directory.CreateDirectory(Path.GetDirectoryName(t));
				File.Copy(f, t);
			}
			// The pattern is fixed so the stream can be compared byte for byte; for example, i =
			// 40 gives 280, which is stored as 24.
			for (int i = 0; i < Pcm.Length; i++) Pcm[i] = (byte)(i * 7);
			MemoryStream m = new MemoryStream();
			BinaryWriter w = new BinaryWriter(m);
			// Standard RIFF/WAVE header. The RIFF size is 36 + 8000 = 8036. The fmt chunk gives
			// PCM, 1 channel, 8000 Hz, 16000 bytes/s, block align 2 and 16 bits. So 8000 bytes are
			// 4000 samples, or 0.5 s.
			w.Write(Encoding.ASCII.GetBytes("RIFF")); w.Write(36 + Pcm.Length); w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
			w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(8000); w.Write(16000); w.Write((short)2); w.Write((short)16);
			w.Write(Encoding.ASCII.GetBytes("data")); w.Write(Pcm.Length); w.Write(Pcm);
			Directory.CreateDirectory(Dir + "radio");
			File.WriteAllBytes(Dir + "radio/a.wav", Wav = m.ToArray());
			// The process prints its base URL as its first stdout line, and ReadLine blocks until
			// it does. The ASX can only be written after that, because its ref embeds the URL.
			Station = Process.Start(new ProcessStartInfo("python3", Path.Combine(Path.GetDirectoryName(typeof(Svc).Assembly.Location), "..", "stubs", "webradio", "station-server.py") + " " + Dir + "radio 0") { UseShellExecute = false, RedirectStandardOutput = true });
			string url = Station.StandardOutput.ReadLine();
			File.WriteAllText(Dir + "radio/s.asx", "<asx version=\"3.0\"><entry><title>Tone</title><ref href=\"" + url + "a.wav\"/></entry></asx>");
			using (SqliteConnection c = new SqliteConnection("Data Source=" + Dir + "DB/McServer.mdb")) {
				c.Open();
				// Both statements run in one command on one connection, so last_insert_rowid() is
				// the id of the t_object row just inserted, and it is placed under parent 0.
				SqliteCommand cmd = new SqliteCommand("INSERT INTO t_object(ObjectClassID, Title1, URL, TextEncode) VALUES (700, @t, @u, 'utf-8'); INSERT INTO t_containment(ParentID, ChildID, Orders) VALUES (0, last_insert_rowid(), 1)", c);
				cmd.Parameters.AddWithValue("@t", "Local"); cmd.Parameters.AddWithValue("@u", url + "s.asx");
				cmd.ExecuteNonQuery();
			}
			Start();
			// Ports are read only after Start, from values the service keeps in the registry.
			Soap = (int)Value("$port-fixed(UPnP)"); Media = (int)Value("$port-fixed(HTTP)"); Sena = (int)Value("$port-fixed(SENA)");
		}

		public static object Value(string name) { using (RegistryKey k = Registry.LocalMachine.OpenSubKey(Key)) return k.GetValue(name); }
		public void Start()
		{
			// OnStart is invoked by reflection with an empty argument array, as a service host
			// would pass it.
			Service.GetType().GetMethod("OnStart", F).Invoke(Service, new object[] { new string[0] });
			// The strings come from the entry assembly, the service's exe under mono-service; here it is the test runner.
			object o = Service;
			// Walks UPnP, then ServerMan, then HTTPAssist, then Assist. Start is also used to
			// restart the service, so the field is set again on every start.
			foreach (string f in new[] { "UPnP", "ServerMan", "HTTPAssist", "Assist" }) o = o.GetType().GetField(f, F).GetValue(o);
			o.GetType().GetField("StringRes", F).SetValue(o, new System.Resources.ResourceManager("NordaLio.MusicServer.Service.MimeLia.Resource.Strings", typeof(UPnPService).Assembly));
		}
		public void Stop() { Service.GetType().GetMethod("OnStop", F).Invoke(Service, null); }

		// One request on a new connection; the answer up to the server's close (or a 3 s lull).
		public static string Http(int port, string request, int codepage = 65001)
		{
			using (TcpClient c = new TcpClient("127.0.0.1", port)) {
				c.ReceiveTimeout = 3000;
				byte[] b = Encoding.UTF8.GetBytes(request);
				c.GetStream().Write(b, 0, b.Length);
				return Encoding.GetEncoding(codepage).GetString(ReadAll(c.GetStream()));
			}
		}
		public static byte[] ReadAll(Stream s)
		{
			MemoryStream m = new MemoryStream();
			byte[] b = new byte[65536];
			try { for (int n; (n = s.Read(b, 0, b.Length)) > 0; ) m.Write(b, 0, n); } catch (IOException) { }
			return m.ToArray();
		}

		public string Action(string service, string action, string args)
		{
			string body = "<?xml version=\"1.0\"?><s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body><u:" + action + " xmlns:u=\"urn:schemas-upnp-org:service:" + service + ":1\">" + args + "</u:" + action + "></s:Body></s:Envelope>";
			return WebUtility.HtmlDecode(Http(Soap, "POST " + Desc("MediaServer/" + service + "/control") + " HTTP/1.1\r\nHOST: 127.0.0.1\r\nCONTENT-TYPE: text/xml; charset=\"utf-8\"\r\nSOAPACTION: \"urn:schemas-upnp-org:service:" + service + ":1#" + action + "\"\r\nCONTENT-LENGTH: " + Encoding.UTF8.GetByteCount(body) + "\r\n\r\n" + body));
		}
		public string Browse(string id, string flag)
		{
			return Action("ContentDirectory", "Browse", "<ObjectID>" + id + "</ObjectID><BrowseFlag>" + flag + "</BrowseFlag><Filter>*</Filter><StartingIndex>0</StartingIndex><RequestedCount>10</RequestedCount><SortCriteria></SortCriteria>");
		}
		// A path under the device's URL base (taken from the description the service wrote).
		public string Desc(string rel) { return new Uri(Regex.Match(Http(Soap, "GET " + DescPath + " HTTP/1.1\r\nHOST: 127.0.0.1\r\n\r\n"), "<URLBase>(.*)</URLBase>").Groups[1].Value + rel).AbsolutePath; }
		/// <summary>
		/// Cached per fixture instance, so only the first DescPath read sends an M-SEARCH. It takes
		/// the first reply's LOCATION and would fail if no reply came.
		/// </summary>
		string desc;
		public string DescPath { get { return desc ?? (desc = new Uri(Regex.Match(Search("upnp:rootdevice", "\"ssdp:discover\"")[0], "LOCATION: *(\\S+)", RegexOptions.IgnoreCase).Groups[1].Value).AbsolutePath); } }

		// M-SEARCH multicast on 127.0.1.1's network; the replies within 2 s.
		public static string[] Search(string st, string man)
		{
			// Bound to a loopback ephemeral port, so unicast replies come back to this socket.
			using (UdpClient u = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0))) {
				byte[] b = Encoding.ASCII.GetBytes("M-SEARCH * HTTP/1.1\r\nHOST: 239.255.255.250:1900\r\nMAN: " + man + "\r\nMX: 1\r\nST: " + st + "\r\n\r\n");
				u.Client.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastInterface, IPAddress.Parse("127.0.1.1").GetAddressBytes());
				u.Send(b, b.Length, new IPEndPoint(IPAddress.Parse("239.255.255.250"), 1900));
				u.Client.ReceiveTimeout = 1000;
				var r = new System.Collections.Generic.List<string>();
				IPEndPoint from = null;
				// Each Receive waits up to 1 s, so collection stops at the first 1 s gap after the
				// last reply.
				try { while (true) r.Add(Encoding.ASCII.GetString(u.Receive(ref from))); } catch (SocketException) { }
				return r.ToArray();
			}
		}

		/// <summary>
		/// Stops the service before removing its directory, and kills the station process.
		/// </summary>
		public void Dispose() { Stop(); Station.Kill(); Directory.Delete(Dir, true); }
	}

	public class MimeLiaTests : IClassFixture<Svc>
	{
		/// <summary>
		/// Shared fixture: tests change its service state, such as restarts and registered clients,
		/// in full view of each other.
		/// </summary>
		readonly Svc S;
		public MimeLiaTests(Svc s) { S = s; }

		[Fact]
		public void SsdpAnswersEachSearchTarget()
		{
			// The device UDN read from the description is one of the search targets too.
			string udn = Regex.Match(Svc.Http(S.Soap, "GET " + S.DescPath + " HTTP/1.1\r\n\r\n"), "<UDN>(.*)</UDN>").Groups[1].Value;
			foreach (string st in new[] { "upnp:rootdevice", udn, "urn:schemas-upnp-org:device:MediaServer:1", "urn:schemas-upnp-org:service:ContentDirectory:1", "urn:schemas-upnp-org:service:ConnectionManager:1" }) {
				string[] r = Svc.Search(st, "\"ssdp:discover\"");
				Assert.Single(r);
				Assert.Contains("ST: " + st + "\r\n", r[0]);
				Assert.Contains("LOCATION: http://127.0.1.1:" + S.Soap + "/", r[0]);
			}
			// ssdp:all returns one reply per target checked above, five in all.
			Assert.Equal(5, Svc.Search("ssdp:all", "\"ssdp:discover\"").Length);
		}

		[Fact]
		public void SsdpRefusesWrongManAndUnknownTarget()
		{
			// The MAN value lacks its required quotes, so the answer is an error reply rather than
			// a match.
			Assert.StartsWith("HTTP/1.1 412 Precondition Failed", Svc.Search("upnp:rootdevice", "ssdp:discover").Single());
			Assert.Empty(Svc.Search("urn:schemas-upnp-org:device:MediaRenderer:1", "\"ssdp:discover\""));
		}

		[Fact]
		public void NotifyByebyeAtStopAndAliveAtStart()
		{
			using (UdpClient u = new UdpClient()) {
				// ReuseAddress lets this socket bind the SSDP group port alongside other sockets
				// on it.
				u.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
				u.Client.Bind(new IPEndPoint(IPAddress.Parse("239.255.255.250"), 1900));
				u.JoinMulticastGroup(IPAddress.Parse("239.255.255.250"), IPAddress.Parse("127.0.1.1"));
				u.Client.ReceiveTimeout = 3000;
				S.Stop();
				S.Start();
				var got = new System.Collections.Generic.List<string>();
				IPEndPoint from = null;
				// Collects up to 40 datagrams, ending early after a 3 s gap.
				try { while (got.Count < 40) got.Add(Encoding.ASCII.GetString(u.Receive(ref from))); } catch (SocketException) { }
				Assert.Equal(15, got.Count(m => m.Contains("NTS: ssdp:byebye")));
				Assert.Contains(got, m => m.Contains("NTS: ssdp:alive") && m.Contains("NT: urn:schemas-upnp-org:device:MediaServer:1"));
			}
		}

		[Fact]
		public void DescriptionsAreServed()
		{
			string d = Svc.Http(S.Soap, "GET " + S.DescPath + " HTTP/1.1\r\n\r\n");
			Assert.Contains("<deviceType>urn:schemas-upnp-org:device:MediaServer:1</deviceType>", d);
			Assert.Contains("<URLBase>http://127.0.1.1:" + S.Soap + "/", d);
			Assert.Contains("<name>Browse</name>", Svc.Http(S.Soap, "GET " + S.Desc("MediaServer/ContentDirectory.xml") + " HTTP/1.1\r\n\r\n"));
			Assert.Contains("<name>GetProtocolInfo</name>", Svc.Http(S.Soap, "GET " + S.Desc("MediaServer/ConnectionManager.xml") + " HTTP/1.1\r\n\r\n"));
			// Any path outside the served descriptions must give 404.
			Assert.StartsWith("HTTP/1.1 404", Svc.Http(S.Soap, "GET /nothing.xml HTTP/1.1\r\n\r\n"));
		}

		[Fact]
		public void ContentDirectoryListsTheStation()
		{
			Assert.Contains("<SearchCaps>upnp:class</SearchCaps>", S.Action("ContentDirectory", "GetSearchCapabilities", ""));
			Assert.Contains("<SortCaps></SortCaps>", S.Action("ContentDirectory", "GetSortCapabilities", ""));
			Assert.Contains("<Id>0</Id>", S.Action("ContentDirectory", "GetSystemUpdateID", ""));
			// The station row inserted under parent 0 shows up as the "Local" container in this
			// listing.
			string st = S.Browse("webradio_all", "BrowseDirectChildren");
			Assert.Contains("<dc:title>Local</dc:title>", st);
			string id = Regex.Match(st, "<container id=\"(\\d+)\"").Groups[1].Value;
			string p = S.Browse(id, "BrowseDirectChildren");
			Assert.Contains("<dc:title>Tone</dc:title>", p);
			// The protocolInfo matches the generated WAV: 8000 Hz, 1 channel.
			Assert.Contains("protocolInfo=\"http-get:*:audio/L16;rate=8000;channels=1:*\"", p);
			Assert.Contains(">http://127.0.0.1:" + S.Media + "/", p);
			Assert.Contains("<dc:title>Local</dc:title>", S.Action("ContentDirectory", "Search", "<ContainerID>0</ContainerID><SearchCriteria>upnp:class derivedfrom \"object.container.album\"</SearchCriteria><Filter>*</Filter><StartingIndex>0</StartingIndex><RequestedCount>10</RequestedCount><SortCriteria></SortCriteria>"));
			// 701 is the ContentDirectory error for an object that does not exist.
			Assert.Contains("<errorCode>701</errorCode>", S.Browse("99999", "BrowseMetadata"));
		}

		[Fact]
		public void ConnectionManagerAnswers()
		{
			Assert.Contains("<Source>http-get:*:audio/L16", S.Action("ConnectionManager", "GetProtocolInfo", ""));
			Assert.Contains("<ConnectionIDs>0</ConnectionIDs>", S.Action("ConnectionManager", "GetCurrentConnectionIDs", ""));
			Assert.Contains("<Direction>Output</Direction>", S.Action("ConnectionManager", "GetCurrentConnectionInfo", "<ConnectionID>0</ConnectionID>"));
		}

		[Fact]
		public void SoapTakesAChunkedBody()
		{
			string body = "<?xml version=\"1.0\"?><s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body><u:GetCurrentConnectionInfo xmlns:u=\"urn:schemas-upnp-org:service:ConnectionManager:1\"><ConnectionID>0</ConnectionID></u:GetCurrentConnectionInfo></s:Body></s:Envelope>";
			// The body is ASCII, so 100 chars are 100 bytes, and each chunk size is written in
			// hex. The zero-length chunk ends the body.
			string a = body.Substring(0, 100), b = body.Substring(100);
			string r = Svc.Http(S.Soap, "POST " + S.Desc("MediaServer/ConnectionManager/control") + " HTTP/1.1\r\nHOST: 127.0.0.1\r\nCONTENT-TYPE: text/xml; charset=\"utf-8\"\r\nSOAPACTION: \"urn:schemas-upnp-org:service:ConnectionManager:1#GetCurrentConnectionInfo\"\r\nTransfer-Encoding: chunked\r\n\r\n"
				+ a.Length.ToString("x") + "\r\n" + a + "\r\n" + b.Length.ToString("x") + "\r\n" + b + "\r\n0\r\n\r\n");
			Assert.Contains("<Direction>Output</Direction>", r);
		}

		[Fact]
		public void GenaSubscribeSendsInitialNotify()
		{
			// Ephemeral loopback listener that receives the service's NOTIFY callback.
			TcpListener cb = new TcpListener(IPAddress.Loopback, 0);
			cb.Start();
			string ev = S.Desc("MediaServer/ContentDirectory/event");
			string r = Svc.Http(S.Soap, "SUBSCRIBE " + ev + " HTTP/1.1\r\nHOST: 127.0.0.1\r\nCALLBACK: <http://127.0.0.1:" + ((IPEndPoint)cb.LocalEndpoint).Port + "/cb>\r\nNT: upnp:event\r\nTIMEOUT: Second-300\r\n\r\n");
			string sid = Regex.Match(r, "SID: *(\\S+)").Groups[1].Value;
			Assert.StartsWith("uuid:", sid);
			Assert.Contains("TIMEOUT: Second-300", r);
			using (TcpClient c = cb.AcceptTcpClient()) {
				c.ReceiveTimeout = 3000;
				byte[] b = new byte[8192];
				string n = "";
				// k starts at 1 so the first read runs. Reading stops at the closing propertyset
				// tag or when the peer closes (k = 0).
				for (int k = 1; k > 0 && !n.Contains("</e:propertyset>"); n += Encoding.UTF8.GetString(b, 0, k)) k = c.GetStream().Read(b, 0, b.Length);
				Assert.StartsWith("NOTIFY /cb HTTP/1.1", n);
				Assert.Contains("SID: " + sid, n);
				Assert.Contains("<SystemUpdateID>0</SystemUpdateID>", n);
			}
			cb.Stop();
			Assert.StartsWith("HTTP/1.1 200 OK", Svc.Http(S.Soap, "UNSUBSCRIBE " + ev + " HTTP/1.1\r\nHOST: 127.0.0.1\r\nSID: " + sid + "\r\n\r\n"));
			// The same SID is gone after the first UNSUBSCRIBE, so a repeat gets 412.
			Assert.StartsWith("HTTP/1.1 412", Svc.Http(S.Soap, "UNSUBSCRIBE " + ev + " HTTP/1.1\r\nHOST: 127.0.0.1\r\nSID: " + sid + "\r\n\r\n"));
		}

		/// <summary>
		/// Browses the station container to reach its entry and returns the path of the entry's
		/// media URL after the host and port.
		/// </summary>
		string EntryPath { get { return "/" + Regex.Match(S.Browse(Regex.Match(S.Browse("webradio_all", "BrowseDirectChildren"), "<container id=\"(\\d+)\"").Groups[1].Value, "BrowseDirectChildren"), ">http://127.0.0.1:\\d+/([^<]*)<").Groups[1].Value; } }

		[Fact]
		public void StationStreamsAsL16WithSenaEvents()
		{
			string path = EntryPath;
			using (TcpClient sena = new TcpClient("127.0.0.1", S.Sena)) {
				// body.Length serves as Content-Length because the body is ASCII.
				string body = "Request SENA/1.0\r\nMethod: Subscribe\r\n\r\n";
				byte[] q = Encoding.UTF8.GetBytes("POST " + Define.SENA_URL + " HTTP/1.1\r\nHOST: 127.0.0.1\r\nContent-Length: " + body.Length + "\r\n\r\n" + body);
				sena.GetStream().Write(q, 0, q.Length);
				sena.ReceiveTimeout = 3000;
				byte[] b = new byte[4096];
				string s = "";
				// Reads until a full "SessionID:<word>" line has arrived; that id is then passed
				// with the stream request.
				for (int n = 1; n > 0 && !Regex.IsMatch(s, "SessionID:\\w+\r\n"); s += Encoding.UTF8.GetString(b, 0, n)) n = sena.GetStream().Read(b, 0, b.Length);
				string sid = Regex.Match(s, "SessionID:(\\w+)").Groups[1].Value;
				string r = Svc.Http(S.Media, "GET " + path + " HTTP/1.0\r\nHOST: 127.0.0.1\r\nX-Sena-SessionID: " + sid + "\r\n\r\n");
				Assert.Contains("Content-Type: audio/L16;rate=8000;channels=1\r\n", r);
				// Content-Length is the 8000 PCM bytes, without the WAV header.
				Assert.Contains("Content-Length: " + S.Pcm.Length + "\r\n", r);
				// Read as Latin-1 and split at the first blank line, the body turns back into its
				// exact bytes.
				byte[] all = Encoding.GetEncoding(28591).GetBytes(Svc.Http(S.Media, "GET " + path + " HTTP/1.0\r\n\r\n", 28591).Split(new[] { "\r\n\r\n" }, 2, StringSplitOptions.None)[1]);
				Assert.Equal(S.Pcm.Length, all.Length);
				// L16 is big-endian, so each little-endian sample from the WAV arrives with its
				// two bytes swapped.
				for (int i = 0; i < all.Length; i += 2) { Assert.Equal(S.Pcm[i + 1], all[i]); Assert.Equal(S.Pcm[i], all[i + 1]); }
				// The SENA connection is read to its close or a 3 s lull, to gather every event
				// sent during the two plays.
				string e = Encoding.UTF8.GetString(Svc.ReadAll(sena.GetStream()));
				foreach (string x in new[] { "Event:START", "Event:Connecting", "Event:BufferInfo=100/100", "Event:Played", "Event:Stopped", "Event:LAST=200" })
					Assert.Contains(x + "\r\n", e);
			}
			// A Range request on the stream is refused with 406.
			Assert.StartsWith("HTTP/1.1 406", Svc.Http(S.Media, "GET " + path + " HTTP/1.1\r\nHOST: 127.0.0.1\r\nRange: bytes=0-\r\n\r\n"));
		}

		[Fact]
		public void KeptAliveConnectionHoldsUpNoOtherClient()
		{
			string path = EntryPath;
			using (TcpClient a = new TcpClient("127.0.0.1", S.Media)) {
				// HTTP/1.1 keeps this connection open, and it is never read, while a second client
				// must still get its headers.
				byte[] q = Encoding.UTF8.GetBytes("GET " + path + " HTTP/1.1\r\nHOST: 127.0.0.1\r\n\r\n");
				a.GetStream().Write(q, 0, q.Length);
				Assert.Contains("Content-Type: audio/L16", Svc.Http(S.Media, "GET " + path + " HTTP/1.0\r\n\r\n"));
			}
		}

		// 127.0.0.5 is none of this machine's addresses, and no hardware address is known for it.
		[Fact]
		public void DeviceNotAllowedIsRefused()
		{
			using (TcpClient c = new TcpClient(new IPEndPoint(IPAddress.Parse("127.0.0.5"), 0))) {
				c.Connect(IPAddress.Loopback, S.Soap);
				c.ReceiveTimeout = 3000;
				byte[] q = Encoding.UTF8.GetBytes("GET " + S.DescPath + " HTTP/1.1\r\n\r\n");
				c.GetStream().Write(q, 0, q.Length);
				Assert.StartsWith("HTTP/1.1 403 Forbidden", Encoding.UTF8.GetString(Svc.ReadAll(c.GetStream())));
			}
		}

		// Assist SOAP: requests and answers XOR-masked with 'M' as the protocol does it; plain text gets 400.
		string Assist(string action, string args, bool mask = true)
		{
			string body = "<?xml version=\"1.0\"?><s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body><u:" + action + " xmlns:u=\"urn:a\">" + args + "</u:" + action + "></s:Body></s:Envelope>";
			// The length is counted before masking, and XOR keeps the byte count, so it still
			// matches the masked body.
			byte[] q = Encoding.UTF8.GetBytes("POST / HTTP/1.1\r\nHOST: 127.0.0.1\r\nCONTENT-TYPE: text/xml; charset=\"utf-8\"\r\nSOAPACTION: \"urn:a#" + action + "\"\r\nCONTENT-LENGTH: " + Encoding.UTF8.GetByteCount(body) + "\r\n\r\n" + body);
			using (TcpClient c = new TcpClient("127.0.0.1", (int)Svc.Value("$cx-port"))) {
				c.ReceiveTimeout = 3000;
				// Every byte is masked, headers included; with mask false the plain request is
				// sent to check the 400 answer.
				c.GetStream().Write(mask ? q.Select(x => (byte)(x ^ 'M')).ToArray() : q, 0, q.Length);
				byte[] r = Svc.ReadAll(c.GetStream());
				return Encoding.UTF8.GetString(mask ? r.Select(x => (byte)(x ^ 'M')).ToArray() : r);
			}
		}

		[Fact]
		public void AssistRegistersClientAndProfiles()
		{
			string id = "<ClientID>02:00:00:00:00:01</ClientID>";
			Assert.StartsWith("HTTP/1.1 200 OK", Assist("RegistClient", id + "<ClientName>Kitchen</ClientName><ProfileCount>1</ProfileCount><ClientNameLimit>16</ClientNameLimit><ClientNameReadOnly>no</ClientNameReadOnly><ModelName>X</ModelName>"));
			Assert.Contains("<ClientName>Kitchen</ClientName>", Assist("GetClientName", id));
			// With ProfileCount 1 the client gets profile 1, whose default name is checked here.
			Assert.Contains("<ProfileName>Profile 01</ProfileName>", Assist("GetProfileName", "<ProfileID>1</ProfileID>"));
			Assert.StartsWith("HTTP/1.1 200 OK", Assist("SetProfileBackupInfo", "<ProfileID>1</ProfileID><BackupInfo>b1</BackupInfo>"));
			Assert.Contains("<BackupInfo>b1</BackupInfo>", Assist("GetProfileBackupInfo", "<ProfileID>1</ProfileID>"));
			Assert.StartsWith("HTTP/1.1 200 OK", Assist("UpdateClientName", id + "<ClientName>Den</ClientName><ClientNameReadOnly>no</ClientNameReadOnly>"));
			Assert.Contains("<ClientName>Den</ClientName>", Assist("GetClientName", id));
			Assert.StartsWith("HTTP/1.1 400", Assist("GetClientName", id, false));
			// "maybe" is neither yes nor no for ClientNameReadOnly, so registration fails with
			// 500.
			Assert.StartsWith("HTTP/1.1 500", Assist("RegistClient", "<ClientID>02:00:00:00:00:02</ClientID><ClientName>K</ClientName><ClientNameReadOnly>maybe</ClientNameReadOnly>"));
		}

		[Fact]
		public void AssistTakesABodyWithMultibyteText()
		{
			string id = "<ClientID>02:00:00:00:00:04</ClientID>";
			// Two characters at code points above U+07FF take 3 UTF-8 bytes each, so
			// CONTENT-LENGTH (6 bytes) differs from the char count (2).
			Assert.StartsWith("HTTP/1.1 200 OK", Assist("RegistClient", id + "<ClientName>\u53f0\u6240</ClientName><ProfileCount>1</ProfileCount><ClientNameLimit>16</ClientNameLimit><ClientNameReadOnly>no</ClientNameReadOnly><ModelName>X</ModelName>"));
			Assert.Contains("<ClientName>\u53f0\u6240</ClientName>", Assist("GetClientName", id));
		}

		// A PCM WAV file imported through the library (019) as the programs add one: the track is then in the
		// library database and in the media server's store (title from the file name, album from its folder).
		static int track = -1;
		/// <summary>
		/// The library is given this path with backslashes, matching the backslash paths passed to
		/// Init calls below.
		/// </summary>
		string Song { get { return (S.Dir + "Album/Song.wav").Replace('/', '\\'); } }
		int Track()
		{
			if (track != -1) return track;
			var man = new Vmm.VirtualPCManager();
			// All three calls must succeed before the library object is used.
			Assert.True(man.Init(S.Dir + "DB\\McServer.mdb") && man.AppliOmg(-1) && man.AppliGS());
			var music = (Vmm.VirtualMusicLibrary)man.GetObject(Vmm.ObjectType.MusicLibrary);
			music.Init(S.Dir + "Content\\");
			Directory.CreateDirectory(S.Dir + "Album");
			File.WriteAllBytes(Song, S.Wav);
			var done = new System.Threading.ManualResetEvent(false);
			// The handler is attached before AsyncAddItems so a fast Finished event is not lost;
			// the wait allows up to 30 s.
			music.AllTracks.ImportEvent += (o, e) => { if (e.Code == Vmm.NotifyImport.Finished) done.Set(); };
			music.AllTracks.AsyncAddItems(1, new[] { Song }, false);
			Assert.True(done.WaitOne(30000));
			man.Exit();
			// Looks up the imported track in Generic.mdb by the title taken from the file name.
			return track = (int)Generic("SELECT [@id] FROM audioInfo_table WHERE [dc:title] = 'Song'");
		}
		long Generic(string sql)
		{
			using (SqliteConnection c = new SqliteConnection("Data Source=" + S.Dir + "DB/Generic.mdb")) {
				c.Open();
				// The cast requires a non-null integer result, so a query that finds no row throws
				// here.
				return (long)new SqliteCommand(sql, c).ExecuteScalar();
			}
		}

		[Fact]
		public void AssistFavoriteItemsOfAProfile()
		{
			int id = Track();
			Assert.StartsWith("HTTP/1.1 200 OK", Assist("RegistClient", "<ClientID>02:00:00:00:00:03</ClientID><ClientName>Hall</ClientName><ProfileCount>1</ProfileCount><ClientNameLimit>16</ClientNameLimit><ClientNameReadOnly>no</ClientNameReadOnly><ModelName>X</ModelName>"));
			// The ProfileID is the client id, an underscore and the profile number.
			string fav = "<ProfileID>02:00:00:00:00:03_1</ProfileID><ItemID></ItemID><ItemRes>" + Song + "</ItemRes>";
			string places = "SELECT COUNT(*) FROM objectInfo_table WHERE [@id] = " + id;
			Assert.StartsWith("HTTP/1.1 200 OK", Assist("RegistFavoriteItem", fav));
			Assert.StartsWith("HTTP/1.1 200 OK", Assist("RegistFavoriteItem", fav));
			// A second registration of the same item adds no row, so the count stays at five.
			Assert.Equal(5, Generic(places)); // its own, its album's under each root, the favorites'
			Assert.StartsWith("HTTP/1.1 200 OK", Assist("UnregistFavoriteItem", fav));
			Assert.Equal(4, Generic(places));
			Assert.StartsWith("HTTP/1.1 500", Assist("UnregistFavoriteItem", fav));
			// An ItemRes naming a file that was never imported fails, as does profile 9 on a
			// client registered with one profile.
			Assert.StartsWith("HTTP/1.1 500", Assist("RegistFavoriteItem", fav.Replace("Song", "None")));
			Assert.StartsWith("HTTP/1.1 500", Assist("RegistFavoriteItem", fav.Replace("_1<", "_9<")));
		}

		[Fact]
		public void AssistSurfinInfoAndGenreAlbums()
		{
			// Track ids are given as "<id>ZZ<n>", and returned object ids follow the same
			// digits-ZZ-digits form.
			string t = "<TrackID>" + Track() + "ZZ1</TrackID><SurfinMode>";
			string r = Assist("GetSurfinInfo", t + "g,a,d</SurfinMode>");
			foreach (string x in new[] { "GenreObjectID", "ArtistObjectID", "AlbumObjectID" }) Assert.Matches("<" + x + ">\\d+ZZ\\d+</" + x + ">", r);
			// The track's object id pairs the track id with the album's container id.
			Assert.Contains("<TrackObjectID>" + Track() + "ZZ" + Regex.Match(r, "<AlbumObjectID>(\\d+)ZZ").Groups[1].Value + "</TrackObjectID>", r);
			Assert.Contains("<TrackIndex>0</TrackIndex>", Assist("GetSurfinInfo", t + "at</SurfinMode>"));
			Assert.Contains("<ContainerIndex>0</ContainerIndex>", Assist("GetSurfinInfo", t + "d</SurfinMode>"));
			string g = "<GenreContainerID>" + Regex.Match(r, "<GenreObjectID>(.*)</GenreObjectID>").Groups[1].Value + "</GenreContainerID><GenreName>Unknown</GenreName><StartingIndex>0</StartingIndex><RequestedCount>0</RequestedCount>";
			// Decoded twice so the DIDL nested inside the result can be matched as markup.
			string a = WebUtility.HtmlDecode(WebUtility.HtmlDecode(Assist("GetGenreAlbum", g)));
			// The album lasts 0.5 s: 4000 samples at 8000 Hz.
			Assert.Matches("<container id=\"\\d+ZZ\\d+\" childCount=\"1\">\\s*<dc:title>Album</dc:title>\\s*<av:totalDuration>00:00:00.500</av:totalDuration>", a);
			Assert.Contains("<TotalMatches>1</TotalMatches>", a);
			// Inserting a 0 before ZZ changes the genre number into one that does not exist, so
			// the answer is 701; removing ZZ gives a malformed id and 500.
			Assert.Contains("<errorCode>701</errorCode>", Assist("GetGenreAlbum", g.Replace("ZZ", "0ZZ")));
			Assert.StartsWith("HTTP/1.1 500", Assist("GetGenreAlbum", g.Replace("ZZ", "")));
			Assert.StartsWith("HTTP/1.1 500", Assist("GetSurfinInfo", t + "x</SurfinMode>"));
			Assert.Contains("<errorCode>701</errorCode>", Assist("GetSurfinInfo", "<TrackID>99999ZZ1</TrackID><SurfinMode>at</SurfinMode>"));
		}

		[Fact]
		public void StartupStatusSucceeded()
		{
			// The service writes its startup result to the registry, and the stored value must
			// equal Succeeded.
			Assert.Equal((int)StartupStatus.Succeeded, Svc.Value("startup-status"));
		}
	}
}
