/*
 * Wraps a CddbControl behind an asynchronous request API. Lookups by TOC or tag ID, and submit
 * preparation, each run on a new thread that stores its results in the shared Matches and Info
 * fields and then raises CDDBGetEvent through one lock. The request, cache, genre and submit
 * methods return false until InitControl has succeeded. After a SelectDisc event, SetDiscNo
 * chooses which match becomes Info. The property getters and setters read and edit Info, and
 * SubmitDisc sends it back to the control.
 */
using System;
using System.Collections;
using System.Threading;

namespace NordaLio.MusicServer.Library.McVirtualMan
{
	/// <summary>
	/// CDDB コントロールのラッパー。問い合わせの結果は CDDBGetEvent で非同期に通知する
	/// (1件: Finish、複数: SelectDisc、なし: Finish で 0 件)。トラック番号は 1 から、-1 はディスク。
	/// </summary>
	public class CDDBInfo
	{
		public struct CD_ATIME_DATA
		{
			public byte TrackNo;
			public int Frame;
		}

		/// <summary>TrackAtimeData[0] はリードアウト、[n] はトラック n の開始フレーム</summary>
		public struct CDDB_TOC_DATA
		{
			public byte FirstTrackNo;
			public byte LastTrackNo;
			public CD_ATIME_DATA[] TrackAtimeData;
		}

		public event CDDBGetEventHandler CDDBGetEvent;

		private VelroRix.CddbControl Control;
		private string DataPath;
		private bool Initialized;
		private Hashtable[] Matches = new Hashtable[0];
		private Hashtable Info;
		private string Toc = "";
		private string[] Genres = new string[0];

		/// <summary>
		/// cddbPath is kept as the data folder that InitControl later passes to Control.Init; no
		/// control exists until then.
		/// </summary>
		public CDDBInfo(int handle, string cddbPath)
		{
			DataPath = cddbPath;
		}

		/// <summary>
		/// A new control is built when create is true or none exists; otherwise the existing one is
		/// initialised again. Initialized follows the result of Init, so a failed re-init turns
		/// requests off again.
		/// </summary>
		public bool InitControl(string cachePath, string proxyHost, int proxyPort, string userName, string password, bool create)
		{
			if (create || Control == null) Control = new VelroRix.CddbControl();
			Initialized = Control.Init(DataPath, cachePath);
			return Initialized;
		}

		public bool IsInitialize() { return Initialized; }

		public bool SetCacheFlash()
		{
			if (!Initialized) return false;
			try { Control.ClearCache(); return true; }
			catch (Exception) { return false; }
		}

		// 問い合わせをスレッドで行い、結果を通知する
		private delegate Hashtable[] Query();
		/// <summary>
		/// Returns at once. The worker sets Info only when exactly one record matched. It raises
		/// SelectDisc for two or more matches and Finish with the count otherwise; an exception in
		/// the query counts as 0 matches. For example, 3 matches give SelectDisc with num 3, and
		/// Info stays null until SetDiscNo.
		/// </summary>
		private bool Request(Query query)
		{
			if (!Initialized) return false;
			new Thread(delegate()
			{
				Hashtable[] found;
				try { found = query(); } catch (Exception) { found = new Hashtable[0]; }
				Matches = found;
				Info = (found.Length == 1) ? found[0] : null;
				Raise(found.Length > 1 ? CDDBGetMode.SelectDisc : CDDBGetMode.Finish, found.Length);
			}).Start();
			return true;
		}

		private readonly object raising = new object();
		private void Raise(CDDBGetMode mode, int num)
		{
			// one event at a time, in the order raised, as the control's events come through its message loop
			lock (raising) if (CDDBGetEvent != null) CDDBGetEvent(this, new CDDBGetEventArgs(mode, num));
		}

		/// <summary>
		/// The key is the start frames of FirstTrackNo..LastTrackNo, then the lead-out from slot 0,
		/// space separated. For example, tracks 1 and 2 at 150 and 20000 with lead-out 35000 give
		/// "150 20000 35000". TrackAtimeData needs at least LastTrackNo + 1 entries.
		/// </summary>
		public bool DiscInfoReq(CDDB_TOC_DATA toc)
		{
			string s = "";
			for (int i = toc.FirstTrackNo; i <= toc.LastTrackNo; i++) s += toc.TrackAtimeData[i].Frame + " ";
			Toc = s + toc.TrackAtimeData[0].Frame;
			// Copied to a local so the thread looks up the key built by this call, even if Toc is
			// replaced before the thread runs.
			string key = Toc;
			return Request(delegate { return Control.Lookup(key); });
		}

		public bool DiscInfoReqByTagID(string tagID)
		{
			return Request(delegate { return Control.LookupByTagID(tagID); });
		}

		public int GetMatchDiscNum() { return Matches.Length; }

		/// <summary>discNo は 1 から</summary>
		public string GetMatchDiscProperty(int discNo, Property property)
		{
			// Reads the disc-level field (track -1) of any match, so candidates can be shown
			// before one is chosen; an out-of-range discNo gives "".
			return (discNo < 1 || discNo > Matches.Length) ? "" : Text(Matches[discNo - 1], -1, property);
		}

		public void SetDiscNo(int discNo)
		{
			// An out-of-range number leaves the current Info unchanged.
			if (discNo >= 1 && discNo <= Matches.Length) Info = Matches[discNo - 1];
		}

		/// <summary>
		/// The four supported properties map to record keys, with the track number appended for
		/// tracks 1 and up. For example, (3, Artist1) gives "ARTIST3" and (-1, Genre) gives
		/// "GENRE"; any other property gives null.
		/// </summary>
		private static string Key(int trackNo, Property property)
		{
			string key = property == Property.Title1 ? "TITLE" : property == Property.Artist1 ? "ARTIST"
				: property == Property.Genre ? "GENRE" : property == Property.CDDBLanguage ? "LANG" : null;
			return (key == null || trackNo <= 0) ? key : key + trackNo;
		}

		private static string Text(Hashtable r, int trackNo, Property property)
		{
			string key = Key(trackNo, property);
			// A null record, an unsupported property or an absent key all give "".
			return (r == null || key == null || r[key] == null) ? "" : (string)r[key];
		}

		public string GetPropertyText(int trackNo, Property property) { return Text(Info, trackNo, property); }

		public void SetPropertyText(int trackNo, Property property, string text)
		{
			string key = Key(trackNo, property);
			// Info is the same Hashtable held in Matches, so the edit shows through
			// GetMatchDiscProperty too; without a selection nothing changes.
			if (Info != null && key != null) Info[key] = text;
		}

		public string GetTagIDs()
		{
			string[] ids = new string[Matches.Length];
			// No matches give ""; String.Join turns a record without TAGID into an empty segment.
			for (int i = 0; i < ids.Length; i++) ids[i] = (string)Matches[i]["TAGID"];
			return String.Join(";", ids);
		}

		public string GetSelectDiscTagID() { return (Info == null) ? "" : (string)Info["TAGID"]; }

		public void DeleteInfo()
		{
			// Only the results are forgotten; Toc and the genre list stay.
			Matches = new Hashtable[0];
			Info = null;
		}

		public void SetTocInfo(string toc) { Toc = toc; }

		public bool GetGenreList()
		{
			if (!Initialized) return false;
			Genres = Control.Genres();
			return true;
		}

		/// <summary>
		/// 登録の準備: tagID の記録(なければ空)を編集対象にして PreSubmit を通知する。
		/// </summary>
		public bool SubmitDiscInfoReq(string tagID, string toc)
		{
			if (!Initialized) return false;
			Toc = toc;
			new Thread(delegate()
			{
				Hashtable[] found = Control.LookupByTagID(tagID);
				// When no record exists, an empty Hashtable becomes Info, so SubmitDisc can fill
				// in a new record.
				Info = (found.Length > 0) ? found[0] : new Hashtable();
				Raise(CDDBGetMode.PreSubmit, 1);
			}).Start();
			return true;
		}

		/// <summary>編集した情報を TOC とともに登録し、SubmitFinish(失敗なら SubmitCancel)を通知する。</summary>
		public bool SubmitDisc(string tagID, string toc)
		{
			if (!Initialized || Info == null) return false;
			Info["TAGID"] = tagID;
			Info["TOC"] = toc;
			// Submit runs on the caller's thread. Only the result event goes to a new thread, so
			// it passes the same lock as lookup events and does not run on the caller's stack.
			bool ok = Control.Submit(Info);
			new Thread(delegate() { Raise(ok ? CDDBGetMode.SubmitFinish : CDDBGetMode.SubmitCancel, ok ? 1 : 0); }).Start();
			return ok;
		}
	}
}
