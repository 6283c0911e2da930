/*
 * Drives the web radio screen end to end by reaching its private fields and handlers through
 * reflection. Radio installs a fresh program tree in a temp folder and builds the panel on a
 * visible form. It also serves ASX playlists and generated WAVs from a local HTTP server. A modal
 * dialog is answered by calling Answer before the menu or button that opens it, because the
 * opening call blocks until the dialog closes. Playback and list updates happen later on the UI
 * thread, so assertions poll with Until, which pumps messages while it waits.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using NordaLio.MusicServer.Appli.NorvoLio.CDRip;
using NordaLio.MusicServer.Appli.NorvoLio.Dialog;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl;
using NordaLio.MusicServer.Appli.NorvoLio.PanelCommon;
using NordaLio.MusicServer.Appli.NorvoLio.Resource;
using NordaLio.MusicServer.Appli.NorvoLio.WebRadio;
using NordaLio.MusicServer.Library.McVirtualMan;
using Tests.Common;
using Xunit;

namespace Tests.WebRadio
{
	// The web radio screen as FullScreen builds it (RadioPanelMan on a form, the library from the start's
	// CDRipVirtual), on the install stand-in in a temp folder; station playlists and WAV streams are
	// served on 127.0.0.1.
	public class Radio : IDisposable
	{
		/// <summary>
		/// The trailing slash matters because paths below are built by plain concatenation, such as
		/// Dir + "DB/WebRadio_def.inf"; the GUID keeps separate instances apart.
		/// </summary>
		public readonly string Dir = Path.Combine(Path.GetTempPath(), "wr" + Guid.NewGuid().ToString("N")) + "/";
		public readonly LocalHttpServer Http = new LocalHttpServer();
		public readonly CDRipVirtual V;
		public readonly Form F;
		public readonly RadioPanelMan Man;
		public readonly StationPanel Panel;

		public Radio(string defaults = null)
		{
			SetupStub.Program.Install(Dir);
			// Overwrites or creates the defaults file after the install and before InitVirtual
			// runs.
			if (defaults != null) File.WriteAllText(Dir + "DB/WebRadio_def.inf", defaults);
			MnResource.InitResource();
			V = new CDRipVirtual();
			Assert.True(V.InitVirtual());
			F = new Form { Size = new Size(830, 600) };
			Man = new RadioPanelMan(F, F.Controls, V.WRadio, V.PCManager);
			Panel = Get<StationPanel>(Man, "StationPanel");
			F.Show();
			// Calls the resize handler by hand so the manager is sized to the 830x600 form before
			// Man.Show; DoEvents then runs the pending window messages.
			Man.ParentForm_Resize(F, EventArgs.Empty);
			Man.Show();
			Application.DoEvents();
		}

		// a PCM WAV of the given length (8 kHz mono 16 bit) whose INFO title is title
		public static byte[] Wav(string title, int ms)
		{
			MemoryStream m = new MemoryStream();
			BinaryWriter w = new BinaryWriter(m);
			byte[] t = Encoding.UTF8.GetBytes(title + "\0");
			// list counts "INFO", then the INAM id and size (8), then the NUL-terminated title
			// padded to an even length. data is 16 bytes per millisecond: 8000 samples of 2 bytes
			// each second. For "One stream" (11 bytes, padded to 12) at 1000 ms, list = 24 and
			// data = 16000.
			int list = 4 + 8 + t.Length + (t.Length & 1), data = 16 * ms;
			// The RIFF size is "WAVE" (4) + fmt chunk (24) + LIST header (8) + list + data header
			// (8) + data, which gives 16068 in the example above.
			w.Write(Encoding.ASCII.GetBytes("RIFF")); w.Write(4 + 24 + 8 + list + 8 + data); w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
			// fmt chunk: size 16, PCM (1), one channel, 8000 Hz, 16000 bytes per second, block
			// align 2, 16 bits.
			w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(8000); w.Write(16000); w.Write((short)2); w.Write((short)16);
			w.Write(Encoding.ASCII.GetBytes("LIST")); w.Write(list); w.Write(Encoding.ASCII.GetBytes("INFOINAM")); w.Write(t.Length); w.Write(t);
			// Chunks start on even offsets, so an odd-length title gets one pad byte, matching the
			// (t.Length & 1) already counted in list.
			if ((t.Length & 1) == 1) w.Write((byte)0);
			// The samples are all zero bytes, which is silence.
			w.Write(Encoding.ASCII.GetBytes("data")); w.Write(data); w.Write(new byte[data]);
			return m.ToArray();
		}

		// serves an ASX at path listing the given (title, wav path) entries, and those WAVs
		public string Station(string path, int ms, params string[] titleAndWav)
		{
			StringBuilder asx = new StringBuilder("<ASX version=\"3.0\"><TITLE>Local</TITLE>");
			// Arguments come in (title, path) pairs; an odd count fails on titleAndWav[i + 1].
			for (int i = 0; i < titleAndWav.Length; i += 2)
			{
				asx.Append("<ENTRY><TITLE>" + titleAndWav[i] + "</TITLE><REF HREF=\"" + Http.Url(titleAndWav[i + 1]) + "\"/></ENTRY>");
				// Each WAV's INFO title is the entry title plus " stream". The track list
				// therefore shows which entries have had their stream read, for example "Two"
				// versus "Two stream".
				Http.Serve(titleAndWav[i + 1], "audio/wav", Wav(titleAndWav[i] + " stream", ms));
			}
			Http.Serve(path, "video/x-ms-asf", Encoding.ASCII.GetBytes(asx + "</ASX>"));
			return Http.Url(path);
		}

		// adds a station through the panel's New button and points it at url (as SetURL's Apply does)
		public int Add(string title, string url)
		{
			Panel.addStation();
			// addStation selects the new station. AlbumList lines are numbered from 1, so i + 1
			// selects it before it is edited.
			int i = Panel.StationPanel_SelectStation;
			Call(Panel, "AlbumList_LineSelect", null, new MnListView.LineSelectEventArgs(i + 1));
			SetUrl(title, url);
			return i;
		}

		public void SetUrl(string title, string url)
		{
			// Registered before Menu(4), which opens the SetURL dialog modally and returns only
			// after the timer has clicked OKbtn.
			Answer<SetURL>(d =>
			{
				Get<MnTextBox>(d, "TextBoxTitle").Text = title;
				Get<MnTextBox>(d, "TextBoxURL").Text = url;
				Call(d, "Btn_MnButtonClickEvent", Get<MnButton>(d, "OKbtn"), EventArgs.Empty);
			});
			Menu(4);
		}

		public void Menu(int n) { Call(Panel, "MenuBtn_MenuSelect", null, new MnDropDown.MenuSelectEventArgs("", n)); }
		public void Run(string btn) { Panel.RunButtonClick(F, new RunBtnPanelW.BtnClickEventArgs(btn)); }

		// answers the next modal dialog of type T with act, from a timer on the UI thread
		public static void Answer<T>(Action<T> act) where T : Form
		{
			// A Forms timer ticks on the UI thread, including inside a modal dialog's message
			// loop, which is how act runs while the opener is blocked.
			System.Windows.Forms.Timer t = new System.Windows.Forms.Timer { Interval = 100 };
			t.Tick += (s, e) =>
			{
				foreach (Form f in Application.OpenForms)
					if (f is T && f.Visible) { t.Stop(); t.Dispose(); act((T)f); return; }
			};
			t.Start();
		}

		/// <summary>
		/// Read through the selected station on every access, so it follows the AlbumList
		/// selection. Capture it before closing the form if it is needed afterwards.
		/// </summary>
		public ProgramCollection Programs { get { return ((Station)V.WRadio.AllStation[Panel.StationPanel_SelectStation]).ProgramItems; } }

		// the rows of a panel list as "text|text" lines
		public string Rows(string list)
		{
			StringBuilder b = new StringBuilder();
			MnListView v = Get<MnListView>(Panel, list);
			// Appends each row's second subitem text followed by ";", so three rows give
			// "One;Two;Three;" and an empty list gives "".
			for (int i = 0; i < v.items.Count; i++)
				b.Append(((MnListView.MNLD_String)v.items[i].subitems[1]).text1).Append(";");
			return b.ToString();
		}

		public string Message()
		{
			foreach (Form f in Application.OpenForms)
				if (f is MessageBoxDlg && f.Visible) return Get<string>(f, "MessageStr");
			return null;
		}

		public static bool Until(Func<bool> cond, int ms = 15000)
		{
			DateTime end = DateTime.UtcNow.AddMilliseconds(ms);
			// DoEvents keeps timers, playback events and Answer handlers running while this polls
			// every 20 ms. A timeout returns false instead of throwing, so callers pass their own
			// message to Assert.True.
			while (!cond()) { if (DateTime.UtcNow > end) return false; Application.DoEvents(); Thread.Sleep(20); }
			return true;
		}

		public static T Get<T>(object o, string name)
		{
			// Walks the base types because a private field declared in a base class is not found
			// through the derived type.
			for (Type t = o.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
				if (f != null) return (T)f.GetValue(o);
			}
			throw new MissingFieldException(name);
		}

		public static void Call(object o, string name, params object[] args)
		{
			// Looks the method up by name on the runtime type. An unknown name leaves GetMethod
			// null and Invoke throws NullReferenceException; overloads of that name throw
			// AmbiguousMatchException.
			o.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(o, args);
		}

		public void Dispose()
		{
			// Message boxes are closed first. The loop runs over a copy because closing a form
			// changes Application.OpenForms.
			foreach (Form f in new ArrayList(Application.OpenForms)) if (f is MessageBoxDlg) f.Close();
			// The finally block stops the server and deletes the temp folder even if closing the
			// form or EndVirtual throws.
			try { F.Close(); V.EndVirtual(); } finally { Http.Dispose(); Directory.Delete(Dir, true); }
		}
	}

	public class WebRadioTests
	{
		[Fact]
		public void StationPlaysFirstEntryThenSecond()
		{
			using (Radio r = new Radio())
			{
				// 1000 ms streams end quickly, so playback moves on to the second entry by itself.
				r.Add("Local", r.Station("/list.asx", 1000, "One", "/one.wav", "Two", "/two.wav"));
				r.Run(" Play ");
				Assert.True(Radio.Until(() => r.Programs.Status == PlayStatus.Playing && r.Programs.CurrentProgram == 0), "first entry not playing");
				// The row of the entry that is playing shows its stream's INFO title, while the
				// next row still shows its ASX title.
				Assert.True(Radio.Until(() => r.Rows("TrackList") == "One stream;Two;"), r.Rows("TrackList"));
				Assert.True(Radio.Until(() => r.Programs.Status == PlayStatus.Playing && r.Programs.CurrentProgram == 1), "second entry not playing");
				Assert.True(Radio.Until(() => r.Rows("TrackList") == "One stream;Two stream;"), r.Rows("TrackList"));
				r.Run(" Stop ");
				Assert.True(Radio.Until(() => r.Programs.Status == PlayStatus.Stopped), r.Programs.Status.ToString());
			}
		}

		[Fact]
		public void NextAndPreviousStepThroughTheEntries()
		{
			using (Radio r = new Radio())
			{
				// 20000 ms streams do not end during the test, so only the buttons change the
				// entry.
				r.Add("Local", r.Station("/list.asx", 20000, "One", "/one.wav", "Two", "/two.wav", "Three", "/three.wav"));
				r.Run(" Next "); // not read yet: its list is read and shown, nothing plays
				Assert.True(Radio.Until(() => r.Rows("TrackList") == "One;Two;Three;"), r.Rows("TrackList"));
				Assert.Equal(PlayStatus.AMSStop, r.Programs.Status);
				r.Run(" Play ");
				Assert.True(Radio.Until(() => r.Programs.Status == PlayStatus.Playing && r.Programs.CurrentProgram == 0), "not playing");
				// the entry number moves before the old stream stops: wait for the new entry's own stream
				r.Run(" Next ");
				Assert.True(Radio.Until(() => r.Programs.Status == PlayStatus.Playing && r.Programs.CurrentProgram == 1 && r.Programs.GetFileTitle == "Two stream"), "next: " + r.Programs.CurrentProgram);
				r.Run(" Prev ");
				Assert.True(Radio.Until(() => r.Programs.Status == PlayStatus.Playing && r.Programs.CurrentProgram == 0 && r.Programs.GetFileTitle == "One stream"), "prev: " + r.Programs.CurrentProgram);
			}
		}

		// the stations come from the defaults file and the New button; the menu sets URL and text
		// encoding, a drag moves one, Delete removes one after StationDelete's OK; all kept in the database
		[Fact]
		public void StationsAreAddedEditedMovedAndDeleted()
		{
			// Two default stations with different TEXT settings; none of these URLs is played in
			// this test.
			using (Radio r = new Radio("BAND=1,AREA=Local,STNAME=First,URL=http://127.0.0.1:9/1.asx,TEXT=Default\nBAND=1,AREA=Local,STNAME=Second,URL=http://127.0.0.1:9/2.asx,TEXT=UTF8\n"))
			{
				r.Menu(5);
				Assert.Equal("First;Second;", r.Rows("AlbumList"));
				int i = r.Add("Third", "http://127.0.0.1:9/3.asx");
				// After the two defaults, the new station has zero-based index 2.
				Assert.Equal(2, i);
				Radio.Answer<SetTextEncode>(d =>
				{
					// The final assertion expects this choice, index 4, to be stored as
					// AsxEncoding.UTF8 on the third station, which is still selected.
					Radio.Get<MnDropDown>(d, "DDboxTextEncode").ComboBox.SelectedIndex = 4;
					Radio.Call(d, "Btn_MnButtonClickEvent", Radio.Get<MnButton>(d, "OKbtn"), EventArgs.Empty);
				});
				r.Menu(3);
				MnListView list = Radio.Get<MnListView>(r.Panel, "AlbumList");
				MnDragData drag = new MnDragData();
				drag.ParentObjNo = (int)StationPanel.GroupID.Station;
				Radio.Call(r.Panel, "AlbumList_ListDrop", list, new MnListView.ListDropEventArgs(1, drag));
				Assert.Equal("Third;First;Second;", r.Rows("AlbumList"));
				Radio.Call(r.Panel, "AlbumList_LineSelect", null, new MnListView.LineSelectEventArgs(2));
				Radio.Answer<StationDelete>(d => Radio.Call(d, "Btn_MnButtonClickEvent", Radio.Get<MnButton>(d, "OKbtn"), EventArgs.Empty));
				r.Panel.Delete();
				Assert.Equal("Third;Second;", r.Rows("AlbumList"));
				// Reloads the stations from the database, so the assertions check what was stored
				// rather than the in-memory list.
				r.V.WRadio.Reading();
				StationCollection st = r.V.WRadio.AllStation;
				Assert.Equal("Third,Second", st[0].Title1 + "," + st[1].Title1);
				Assert.Equal("http://127.0.0.1:9/3.asx", st[0].URL);
				Assert.Equal(AsxEncoding.UTF8, st[0].TextEncode);
			}
		}

		// the proxy dialog's setting is what the station's playlist and stream are fetched through: the
		// station's host is known only to the proxy (a small one on 127.0.0.1 that forwards to the server)
		[Fact]
		public void ProxySettingIsUsedForTheStation()
		{
			using (Radio r = new Radio())
			{
				r.Station("/list.asx", 20000, "One", "/one.wav");
				// Re-serves the list so its only entry points at a host under the reserved
				// .invalid name, which only the proxy can reach. The earlier Station call still
				// serves /one.wav.
				r.Http.Serve("/list.asx", "video/x-ms-asf", Encoding.ASCII.GetBytes("<ASX version=\"3.0\"><ENTRY><TITLE>One</TITLE><REF HREF=\"http://station.invalid/one.wav\"/></ENTRY></ASX>"));
				// Port 0 lets the system pick a free port, which is read back from LocalEndpoint
				// for the dialog.
				TcpListener proxy = new TcpListener(IPAddress.Loopback, 0);
				proxy.Start();
				ArrayList asked = ArrayList.Synchronized(new ArrayList());
				// Background thread that serves one connection at a time. proxy.Stop makes
				// AcceptTcpClient throw, and the empty catch turns that into the end of the loop.
				new Thread(() =>
				{
					try
					{
						for (;;)
							using (TcpClient c = proxy.AcceptTcpClient())
							{
								StreamReader rd = new StreamReader(c.GetStream(), Encoding.ASCII);
								string url = rd.ReadLine().Split(' ')[1];
								while (rd.ReadLine() != "") { }
								asked.Add(url);
								// Keeps only the path and fetches it from the local server, with
								// Proxy = null so this fetch goes straight there.
								byte[] body = new WebClient { Proxy = null }.DownloadData(r.Http.Url(new Uri(url).AbsolutePath));
								byte[] head = Encoding.ASCII.GetBytes("HTTP/1.0 200 OK\r\nContent-Length: " + body.Length + "\r\n\r\n");
								c.GetStream().Write(head, 0, head.Length);
								c.GetStream().Write(body, 0, body.Length);
							}
					}
					catch { }
				}) { IsBackground = true }.Start();
				r.Add("Far", "http://station.invalid/list.asx");
				Radio.Answer<ProxySetting>(d =>
				{
					Radio.Get<MnOnOffButton>(d, "UseProxybtn").CheckStatus = MnOnOffButton.BtnStatus.On;
					Radio.Get<Control>(d, "ProxyEdit").Text = "127.0.0.1";
					Radio.Get<Control>(d, "PortEdit").Text = ((IPEndPoint)proxy.LocalEndpoint).Port.ToString();
					Radio.Call(d, "Btn_MnButtonClickEvent", Radio.Get<MnButton>(d, "OKbtn"), EventArgs.Empty);
				});
				r.Menu(2);
				r.Run(" Play ");
				Assert.True(Radio.Until(() => r.Programs.Status == PlayStatus.Playing), r.Programs.Status.ToString());
				// Both the playlist and the stream went through the proxy, in that order.
				Assert.Equal("http://station.invalid/list.asx,http://station.invalid/one.wav", string.Join(",", (string[])asked.ToArray(typeof(string))));
				proxy.Stop();
			}
		}

		// Ctrl+C copies the selected property row; closing the screen ends the station's stream
		[Fact]
		public void CopyAndClose()
		{
			using (Radio r = new Radio())
			{
				r.Add("Local", r.Station("/list.asx", 20000, "One", "/one.wav"));
				r.Run(" Play ");
				Assert.True(Radio.Until(() => r.Programs.Status == PlayStatus.Playing), "not playing");
				r.Man.PropertyDispF = true;
				Radio.Call(r.Panel, "AlbumList_LineSelect", null, new MnListView.LineSelectEventArgs(1));
				// Waits for the panel's LineSelectTime timer to stop before ProListView is read.
				Radio.Until(() => !Radio.Get<System.Windows.Forms.Timer>(r.Panel, "LineSelectTime").Enabled);
				MnListView prop = Radio.Get<MnListView>(r.Panel, "ProListView");
				Assert.True(prop.items.Count > 0);
				prop.Focus();
				prop.SetFocusByLine_Focus(1);
				r.Man.ReceiveShortcutKey(true, false, new KeyEventArgs(Keys.Control | Keys.C));
				Assert.Equal(MnResource.GetString("WebRadio_Station") + "\tLocal", Clipboard.GetText());
				// Captured before closing, because Programs reads through the panel's selection.
				ProgramCollection p = r.Programs;
				r.F.Close();
				// Closing the form must leave the collection's WebPlay field null.
				Assert.Null(Radio.Get<object>(p, "WebPlay"));
			}
		}

		[Fact]
		public void UnreachableOrBadPlaylistShowsConnectionError()
		{
			using (Radio r = new Radio())
			{
				r.Http.Serve("/bad.asx", "video/x-ms-asf", Encoding.ASCII.GetBytes("not a playlist"));
				// One URL that nothing answers and one that answers with text that is not an ASX;
				// each is added as a new station.
				foreach (string url in new[] { "http://127.0.0.1:9/none.asx", r.Http.Url("/bad.asx") })
				{
					r.Add("Bad", url);
					r.Run(" Play ");
					Assert.True(Radio.Until(() => r.Message() != null), url);
					Assert.Equal(MnResource.GetString("WebRadio_Connection_Error"), r.Message());
					// Closed before the next URL, so Message reads the new box and not this one.
					foreach (Form f in Application.OpenForms) if (f is MessageBoxDlg) { f.Close(); break; }
				}
			}
		}

		[Fact]
		public void MissingStreamShowsProgramReadErrorAndGoesOn()
		{
			using (Radio r = new Radio())
			{
				string url = r.Station("/list.asx", 20000, "One", "/one.wav", "Two", "/two.wav");
				// Replaces the first entry's WAV with bytes that are not a WAV. The message box
				// stays open, and Dispose closes it.
				r.Http.Serve("/one.wav", "audio/wav", Encoding.ASCII.GetBytes("not a wav"));
				r.Add("Local", url);
				r.Run(" Play ");
				Assert.True(Radio.Until(() => r.Message() != null), "no message");
				Assert.Equal(MnResource.GetString("WebRadio_ProgramRead_Error"), r.Message());
				Assert.True(Radio.Until(() => r.Programs.Status == PlayStatus.Playing && r.Programs.CurrentProgram == 1), "second not playing");
			}
		}
	}
}
