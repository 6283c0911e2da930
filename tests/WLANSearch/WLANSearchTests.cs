/*
 * Drives the wireless search dialog in-process. A click on Next starts a search, and the first
 * answering client's page is opened through a browser program found on PATH. Each test gets a temp
 * folder prepared by the browser script, placed first on PATH, with BROWSER_LOG naming the log
 * from which tests read the opened URL. Show runs the dialog modally with a close timer and
 * performs the steps from its Shown handler. Until keeps pumping messages inside those steps so
 * the dialog's own timers run. Answer starts a Python SSDP responder only in tests that need a
 * client to reply.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Threading;
using NordaLio.MusicServer.Appli.McWLANSearch;
using NordaLio.MusicServer.Appli.McWLANSearch.Common;
using NordaLio.MusicServer.Appli.McWLANSearch.Dialog;
using NordaLio.MusicServer.Appli.McWLANSearch.McVirtualMan;
using NordaLio.MusicServer.Appli.McWLANSearch.Resource;
using NordaLio.MusicServer.Service.MimeLia;
using Xunit;

namespace Tests.WLANSearch
{
	// The search multicasts: .ci/run runs this assembly inside stubs/wlanclient/netns.
	public class WLANSearchTests : IDisposable
	{
		static readonly string Stubs = Path.Combine(Path.GetDirectoryName(typeof(WLANSearchTests).Assembly.Location), "..", "stubs");
		/// <summary>
		/// The page the responder advertises, and the URL the browser log must hold.
		/// </summary>
		const string Url = "http://127.0.0.1:8080/wlan/setup.html";
		const string Client = "av=5.0; cn=\"SonyCorporation\"; mn=\"CPF-IX001\""; // the maker and model the search asks for
		readonly string dir = Path.Combine(Path.GetTempPath(), "wlan" + Guid.NewGuid().ToString("N"));
		readonly string log;
		Process responder;

		public WLANSearchTests()
		{
			MnResource.InitResource();
			Directory.CreateDirectory(dir);
			log = Path.Combine(dir, "browser.log");
			// Runs the browser script from the stubs folder with --at set to the temp folder, plus
			// the URL.
			Run("/bin/sh", Path.Combine(Stubs, "browser", "open-url") + " --at " + dir + " " + Url).WaitForExit();
			// The temp folder goes first, so a program there is found before any of the same name
			// elsewhere.
			Environment.SetEnvironmentVariable("PATH", dir + ":" + Environment.GetEnvironmentVariable("PATH"));
			Environment.SetEnvironmentVariable("BROWSER_LOG", log);
		}

		public void Dispose()
		{
			// Waits for the killed responder, so its UDP socket is gone before the next test
			// starts one.
			if (responder != null) { responder.Kill(); responder.WaitForExit(); }
			Directory.Delete(dir, true);
		}

		static Process Run(string file, string args)
		{
			return Process.Start(new ProcessStartInfo(file, args) { UseShellExecute = false });
		}

		/// <summary>
		/// /proc/net/udp lists local ports in hexadecimal after the address. Until gives up after
		/// about six seconds without failing.
		/// </summary>
		void Answer() { responder = Run("python3", Path.Combine(Stubs, "wlanclient", "ssdp-responder.py") + " " + Url); Until(() => File.ReadAllText("/proc/net/udp").Contains(":076C ")); } // listening on 1900

		/// <summary>
		/// Looks the control up by its Name and returns null when no control has that name.
		/// </summary>
		static Control Btn(Form f, string id) { return f.Controls[id]; }

		// A mouse click on an MnButton: press, click, release.
		static void Click(Form f, string id)
		{
			Control b = Btn(f, id);
			MouseEventArgs m = new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 0);
			// All three methods are protected, so they are invoked through reflection.
			Call(b, "OnMouseDown", m); Call(b, "OnClick", m); Call(b, "OnMouseUp", m);
		}

		static void Call(object o, string name, params object[] a)
		{
			o.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, a);
		}

		// Shows the dialog modally as WLANSearch does, runs the steps once it is up, and gives up after the time.
		static DialogResult Show(WLANSearchDlg dlg, int seconds, Action<WLANSearchDlg> steps)
		{
			System.Windows.Forms.Timer stop = new System.Windows.Forms.Timer { Interval = seconds * 1000 };
			// Closing a modal form without setting a result makes ShowDialog return Cancel.
			stop.Tick += (s, e) => { stop.Stop(); dlg.Close(); };
			// The close timer starts when the form appears, and the steps run in the Shown handler
			// inside the modal loop. The steps must therefore pump messages themselves while
			// waiting.
			dlg.Shown += (s, e) => { stop.Start(); steps(dlg); };
			return dlg.ShowDialog();
		}

		static void Until(Func<bool> done)
		{
			// Makes at most 300 passes of 20 ms, about six seconds, and returns quietly if done
			// never holds.
			for (int i = 0; i < 300 && !done(); i++) { Application.DoEvents(); Thread.Sleep(20); }
		}

		[Fact]
		public void NextFindsTheAnsweringClientAndOpensItsPage()
		{
			Answer();
			WLANSearchDlg dlg = new WLANSearchDlg();
			Stopwatch w = Stopwatch.StartNew();
			Assert.Equal(DialogResult.Cancel, Show(dlg, 20, d => Click(d, "Next")));
			// Under 15 seconds shows that the dialog closed itself rather than the 20-second timer
			// closing it.
			Assert.True(w.Elapsed.TotalSeconds < 15);
			Until(() => File.Exists(log) && new FileInfo(log).Length > 0); // the browser stand-in creates the file before it writes the URL
			Assert.Equal(Url, File.ReadAllText(log).Trim());
		}

		[Fact]
		public void NoAnswerUntilTheCountdownEndsShowsTheErrorStepAndRetrySearchesAgain()
		{
			WLANSearchDlg dlg = new WLANSearchDlg();
			Show(dlg, 20, d =>
			{
				Click(d, "Next");
				Until(() => !Btn(d, "Next").Visible);
				// The dialog is 230 pixels high while searching and 320 on the error step.
				Assert.Equal(230, d.Height);
				// Setting the private countdown to 2 ends the search early instead of waiting the
				// full count.
				typeof(WLANSearchDlg).GetField("timerCount", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(d, 2);
				Until(() => Btn(d, "Retry").Visible);
				Assert.Equal(320, d.Height);
				// No browser was opened, because no client answered.
				Assert.False(File.Exists(log));
				Answer();
				// Retry returns to the start page, where Next searches again.
				Click(d, "Retry");
				Until(() => Btn(d, "Next").Visible);
				Click(d, "Next");
			});
			Until(() => File.Exists(log) && new FileInfo(log).Length > 0);
			Assert.Equal(Url, File.ReadAllText(log).Trim());
		}

		[Fact]
		public void CancelDuringTheSearchStopsItAndCancelAgainCloses()
		{
			WLANSearchDlg dlg = new WLANSearchDlg();
			bool stayed = false;
			Assert.Equal(DialogResult.Cancel, Show(dlg, 20, d =>
			{
				Click(d, "Next");
				Click(d, "Cancel");
				Until(() => Btn(d, "Retry").Visible);
				// Cancel during the search leads to the error step with the dialog still open;
				// only the second Cancel closes it.
				stayed = d.Visible;
				Click(d, "Cancel");
			}));
			Assert.True(stayed);
		}

		[Fact]
		public void CloseEndsTheDialogDuringTheSearch()
		{
			WLANSearchDlg dlg = new WLANSearchDlg();
			Stopwatch w = Stopwatch.StartNew();
			Assert.Equal(DialogResult.Cancel, Show(dlg, 20, d => { Click(d, "Next"); Click(d, "close"); }));
			Assert.True(w.Elapsed.TotalSeconds < 15);
		}

		[Fact]
		public void ASecondStartIsRefused()
		{
			// A first copy holds the instance mutex on its own thread (Mono's named mutexes exclude within one process).
			ManualResetEvent held = new ManualResetEvent(false), done = new ManualResetEvent(false);
			// WaitOne(0) takes ownership without blocking, and the thread keeps the mutex until
			// done is set.
			new Thread(() => { bool b; Mutex m = Win32Mutex.CreateMutexForEveryone(false, "Global\\WLANSearch", out b); m.WaitOne(0); held.Set(); done.WaitOne(); m.ReleaseMutex(); }).Start();
			held.WaitOne();
			string shown = null;
			System.Windows.Forms.Timer t = new System.Windows.Forms.Timer { Interval = 500 };
			// Runs every 500 ms on the running message loop, closing the first open form and
			// recording its type name.
			t.Tick += (s, e) => { foreach (Form f in Application.OpenForms) { t.Stop(); shown = f.GetType().Name; f.Close(); break; } };
			t.Start();
			// Main finds the mutex held and shows a message box. The timer closes that box so Main
			// returns.
			typeof(Form1).GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
			done.Set();
			Assert.Equal("MessageBoxDlg", shown);
		}

		[Fact]
		public void OnlyAnAnswerWithClientInfoAndLocationIsReported()
		{
			string got = null;
			SSDPControl ssdp = new SSDPControl("127.0.1.1");
			ssdp.WLAN_URLGet += l => got = l;
			// Packets lacking either the client info header or a Location are ignored.
			ssdp.parseSSDPPacket("HTTP/1.1 200 OK\r\nLocation: " + Url + "\r\n\r\n");
			ssdp.parseSSDPPacket("HTTP/1.1 200 OK\r\nX-AV-Client-Info: " + Client + "\r\n\r\n");
			// Client info with only the first one or two of its three fields is ignored too, even
			// with a Location.
			ssdp.parseSSDPPacket("HTTP/1.1 200 OK\r\nX-AV-Client-Info: av=5.0\r\nLocation: " + Url + "\r\n\r\n");
			ssdp.parseSSDPPacket("HTTP/1.1 200 OK\r\nX-AV-Client-Info: av=5.0; cn=\"SonyCorporation\"\r\nLocation: " + Url + "\r\n\r\n");
			Assert.Null(got);
			// All three fields plus a Location: the location is reported.
			ssdp.parseSSDPPacket("HTTP/1.1 200 OK\r\nX-AV-Client-Info: " + Client + "\r\nLocation: " + Url + "\r\n\r\n");
			Assert.Equal(Url, got);
		}

		[Fact]
		public void RetryAfterACancelledSearchStaysOnTheStartPage()
		{
			WLANSearchDlg dlg = new WLANSearchDlg();
			bool start = false, error = true;
			Show(dlg, 20, d =>
			{
				Click(d, "Next");
				Click(d, "Cancel");
				Until(() => Btn(d, "Retry").Visible);
				// With the countdown at 2, a countdown still running from the cancelled search
				// would end within the 3.5 seconds waited below. The start page must still be
				// showing after that wait.
				typeof(WLANSearchDlg).GetField("timerCount", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(d, 2);
				Click(d, "Retry");
				Until(() => Btn(d, "Next").Visible);
				for (Stopwatch w = Stopwatch.StartNew(); w.Elapsed.TotalSeconds < 3.5; ) { Application.DoEvents(); Thread.Sleep(20); }
				start = Btn(d, "Next").Visible;
				error = Btn(d, "Retry").Visible;
				d.Close();
			});
			Assert.True(start);
			Assert.False(error);
		}

		[Fact]
		public void SelfClosingPartsStayInTheirPanel()
		{
			Form f = new Form();
			string xml = "<Panel id=\"P\"><MnButton id=\"a\" picName=\"dialog_bar_e.png\" pw=\"80\" ph=\"110\"/><MnButton id=\"b\" picName=\"dialog_bar_e.png\" pw=\"80\" ph=\"110\"/></Panel>";
			// "P" names the panel whose parts are built onto form f.
			MnPartsManager parts = new MnPartsManager(f, new MemoryStream(System.Text.Encoding.UTF8.GetBytes(xml)), "P");
			// Both buttons land on the form; the second is not nested under the first,
			// self-closing one.
			Assert.Same(f, ((Control)parts.GetPartsObj("a")).Parent);
			Assert.Same(f, ((Control)parts.GetPartsObj("b")).Parent);
		}
	}
}
