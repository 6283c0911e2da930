/*
 * Checks the ASX playlist reader against a LocalHttpServer that serves each playlist from memory.
 * A whole playlist must yield its entries in order, with title, author and reference. A playlist
 * cut off before its closing tag must still open. A path the server never serves must make
 * ASX_open return false.
 */
using System.Text;
using System.Threading;
using NordaLio.MusicServer.Library.McAsxReader;
using Tests.Common;
using Xunit;

namespace Tests.AsxReader
{
	public class AsxReaderTests
	{
		[Fact]
		public void OpensServedPlaylistAndReadsItsEntries()
		{
			using (LocalHttpServer http = new LocalHttpServer())
			{
				// Each REF points back at the same server, so GetASXref can be compared with
				// http.Url; the second entry has no AUTHOR.
				string asx = "<ASX version=\"3.0\"><TITLE>Station</TITLE>" +
					"<ENTRY><TITLE>First Song</TITLE><AUTHOR>Band</AUTHOR><REF HREF=\"" + http.Url("/one.wav") + "\"/></ENTRY>" +
					"<ENTRY><TITLE>Second Song</TITLE><REF HREF=\"" + http.Url("/two.wav") + "\"/></ENTRY></ASX>";
				http.Serve("/list.asx", "video/x-ms-asf", Encoding.ASCII.GetBytes(asx));
				McAsxReader reader = new McAsxReader();

				Assert.True(reader.ASX_open(http.Url("/list.asx")));
				// Two ENTRY elements give a count of 2; the playlist's own TITLE outside them is
				// not an entry.
				Assert.Equal(2, reader.GetASXMaxProgram());
				Assert.Equal("First Song", reader.GetASXtitle(0));
				Assert.Equal("Band", reader.GetASXauthor(0));
				Assert.Equal(http.Url("/one.wav"), reader.GetASXref(0));
				Assert.Equal("Second Song", reader.GetASXtitle(1));
			}
		}

		[Fact]
		public void PlaylistWithoutClosingTagStillOpens()
		{
			using (LocalHttpServer http = new LocalHttpServer())
			{
				string asx = "<ASX version=\"3.0\"><ENTRY><TITLE>First Song</TITLE><REF HREF=\"" + http.Url("/one.wav") + "\"/></ENTRY>";
				http.Serve("/cut.asx", "video/x-ms-asf", Encoding.ASCII.GetBytes(asx));
				McAsxReader reader = new McAsxReader();
				bool opened = false;
				// ASX_open runs on a background thread so that, if it never returns, the join
				// times out and the test fails instead of hanging the run.
				Thread open = new Thread(() => opened = reader.ASX_open(http.Url("/cut.asx"))) { IsBackground = true };
				open.Start();

				Assert.True(open.Join(10000)); // returns instead of spinning at the end of the text
				Assert.True(opened);
				Assert.Equal(1, reader.GetASXMaxProgram());
				Assert.Equal("First Song", reader.GetASXtitle(0));
			}
		}

		[Fact]
		public void MissingPlaylistFailsToOpen()
		{
			using (LocalHttpServer http = new LocalHttpServer())
			{
				// "/none.asx" was never registered with Serve; the call is made with the extra
				// argument 2000.
				Assert.False(new McAsxReader().ASX_open(http.Url("/none.asx"), 2000));
			}
		}
	}
}
