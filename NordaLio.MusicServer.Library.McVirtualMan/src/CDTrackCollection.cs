/*
 * Presents the tracks of the disc in an OmwPCCD drive as a zero-based list. It converts between
 * indexes and the drive's track numbers using First, which is read at construction. Playback calls
 * go through Do, which records an ErrorCode for GetLastError and refuses while ripping. Ripping
 * turns chosen indexes into track numbers and optionally finds the library disc whose encrypted
 * TOC matches. OnRipping then counts per-track results, writes finished files into that disc's
 * tracks, and clears the ripping flag when all are reported. Drive events are re-raised with
 * indexes, and Delete must run to detach the handlers.
 */
using System;
using System.Collections;
using McOmgWrapperLib;

namespace NordaLio.MusicServer.Library.McVirtualMan
{
	/// <summary>
	/// CD のトラック一覧。再生操作とリッピング(進捗イベント付き)、リッピング候補を OmwPCCD 経由で扱う。
	/// 添え字は 0 から、トラック番号(OmwPCCD と CDDB の番号)はディスクの最初の曲番号から。
	/// </summary>
	public class CDTrackCollection
	{
		private OmwPCCD PCCD;
		private CDTrack[] PTracks;
		private int First = 1;
		private CDDBInfo PCddb;
		private ErrorCode Error = ErrorCode.NoError;
		private bool Ripping_;
		private VirtualMusicLibrary RipLib;
		private int RipDiscID = -1;
		private int RipCodec, RipFormat, RipBitrate, RipLeft;
		private _IOmwPCCDEvents_StateChangeEventHandler StateEvent;
		private _IOmwPCCDEvents_RippingStateEventHandler RipEvent;
		private _IOmwPCCDEvents_PlayTimerEventHandler TimerEvent;

		public event StatusChangeEventHandler StatusChangeEvent;
		public event ConvEventHandler RippingEvent;
		public event PlayTimerEventHandler PlayTimerEvent;

		internal CDTrackCollection(OmwPCCD ppv, DiscTextInfo textInfo)
		{
			PCCD = ppv;
			int count = 0;
			try
			{
				// The second value read is used as the last track number, so count = value − First
				// + 1; for example, 3 and 14 give 12 tracks, indexed 0..11. If a read throws,
				// count stays 0 and the collection is empty.
				First = (int)PCCD.GetProperty(-1, 8706);
				count = (int)PCCD.GetProperty(-1, 8707) - First + 1;
			}
			catch (Exception) { }
			PTracks = new CDTrack[count];
			for (int i = 0; i < count; i++)
			{
				PTracks[i] = new CDTrack(ppv, textInfo);
				PTracks[i].TrackNo = First + i;
			}
			// The delegates are kept in fields so that Delete removes the same instances it added.
			StateEvent = new _IOmwPCCDEvents_StateChangeEventHandler(OnState);
			RipEvent = new _IOmwPCCDEvents_RippingStateEventHandler(OnRipping);
			TimerEvent = new _IOmwPCCDEvents_PlayTimerEventHandler(OnTimer);
			PCCD.StateChange += StateEvent;
			PCCD.RippingState += RipEvent;
			PCCD.PlayTimer += TimerEvent;
		}

		/// <summary>
		/// Afterwards Count is 0 and any index throws.
		/// </summary>
		internal void Delete()
		{
			PCCD.StateChange -= StateEvent;
			PCCD.RippingState -= RipEvent;
			PCCD.PlayTimer -= TimerEvent;
			foreach (CDTrack t in PTracks) t.ClearInfo();
			PTracks = new CDTrack[0];
		}

		internal void SetCDDBInfo(bool match)
		{
			foreach (CDTrack t in PTracks) t.SetCDDBInfo(match);
		}

		public CDTrack this[int index] { get { return PTracks[index]; } }
		public int Count { get { return PTracks.Length; } }
		/// <summary>
		/// Drive exceptions are stored as OpenMGError but reported to callers as Failed.
		/// </summary>
		public ErrorCode GetLastError() { return (Error == ErrorCode.OpenMGError) ? ErrorCode.Failed : Error; }
		public bool IsCDRippingProcess { get { return Ripping_; } }

		internal CDDBInfo CDDB
		{
			get { return PCddb; }
			set { PCddb = value; foreach (CDTrack t in PTracks) t.CDDB = value; }
		}

		internal DiscTextInfo TextInfo
		{
			set { foreach (CDTrack t in PTracks) t.TextInfo = value; }
		}

		/// <summary>再生中トラックの添え字(なければ -1)</summary>
		public int CurrentTrack
		{
			// The drive's track number minus First; for example, track 5 on a disc starting at 1
			// gives index 4. An exception gives -1.
			get { try { return PCCD.GetCurrentTrack() - First; } catch (Exception) { return -1; } }
		}

		public PlayStatus Status
		{
			get { try { return (PlayStatus)PCCD.GetState(); } catch (Exception) { return PlayStatus.Error; } }
		}

		// OmwPCCD の操作を実行し、例外は OpenMGError として false を返す
		private delegate void Op();
		/// <summary>
		/// Error is reset first, so a successful call leaves NoError. While ripping, no drive call
		/// is made and NowRipping is recorded.
		/// </summary>
		private bool Do(Op op)
		{
			Error = ErrorCode.NoError;
			if (Ripping_) { Error = ErrorCode.NowRipping; return false; }
			try { op(); return true; }
			catch (Exception) { Error = ErrorCode.OpenMGError; return false; }
		}

		public bool PlayTrack(int index)
		{
			// This check returns before Do, so InvalidArg is not overwritten by Do's reset.
			if (index < 0 || index >= Count) { Error = ErrorCode.InvalidArg; return false; }
			return Do(delegate { PCCD.PlayTrack(index + First); });
		}
		public bool Pause() { return Do(delegate { PCCD.Pause(); }); }
		/// <summary>
		/// If PlayTrack fails, Pause is skipped and PlayTrack's error stays.
		/// </summary>
		public bool PauseTrack(int index) { return PlayTrack(index) && Pause(); }
		public bool Unpause() { return Do(delegate { PCCD.Unpause(); }); }
		public bool Stop() { return Do(delegate { PCCD.Stop(); }); }
		public bool Next() { return Do(delegate { PCCD.Next(); }); }
		public bool Previous() { return Do(delegate { PCCD.Previous(); }); }
		public bool FastForward() { return Do(delegate { PCCD.FastForward(); }); }
		public bool Rewind() { return Do(delegate { PCCD.Rewind(); }); }
		public bool ReleaseFF_FR() { return Do(delegate { PCCD.ReleaseFF_FR(); }); }
		/// <summary>
		/// SeekOrigin is passed as its integer value: Begin 0, Current 1, End 2.
		/// </summary>
		public bool Seek(int distance, System.IO.SeekOrigin origin) { return Do(delegate { PCCD.Seek(distance, (int)origin); }); }

		/// <summary>リッピング候補に加える(disc の trackNo 番目の曲)</summary>
		public void AddRippingCandidate(int discID, int trackNo, VirtualMusicLibrary musicLib)
		{
			// A missing disc or an out-of-range track makes CandidateID record InvalidArg, and
			// nothing is added. A track that is already a candidate is not added twice.
			int id = CandidateID(discID, trackNo, musicLib);
			if (id != -1 && !musicLib.IsRippingCandidate(id)) musicLib.AddRippingCandidate(id);
		}

		public void UndoRippingCandidate(int discID, int trackNo, VirtualMusicLibrary musicLib)
		{
			int id = CandidateID(discID, trackNo, musicLib);
			if (id != -1) musicLib.RemoveRippingCandidate(id);
		}

		/// <summary>
		/// trackNo here is a zero-based position among the library disc's child items, not a drive
		/// track number.
		/// </summary>
		private int CandidateID(int discID, int trackNo, VirtualMusicLibrary musicLib)
		{
			Error = ErrorCode.NoError;
			ObjectItem disc = musicLib.AllDiscs.GetItemFromObjectID(discID);
			if (disc == null || trackNo < 0 || trackNo >= disc.ChildItems.Count) { Error = ErrorCode.InvalidArg; return -1; }
			return disc.ChildItems[trackNo].ObjectID;
		}

		public bool Ripping(int count, Array tracks, Codec codec, int bitrate, string outputPath, VirtualMusicLibrary musicLib)
		{
			Array ripTracks;
			return Ripping(count, tracks, codec, bitrate, outputPath, out ripTracks, musicLib);
		}

		/// <summary>
		/// 指定トラック(添え字)をリッピングする。TOC の一致するライブラリのディスクがあれば、出来たファイルをその曲に登録する。
		/// </summary>
		public bool Ripping(int count, Array tracks, Codec codec, int bitrate, string outputPath, out Array ripTracks, VirtualMusicLibrary musicLib)
		{
			ripTracks = null;
			int discID = -1;
			if (musicLib != null)
			{
				string toc = "";
				// Each track's start address, then the last track's end address, in the same
				// space-separated shape that CDDBInfo.DiscInfoReq builds. No tracks give "".
				for (int i = 0; i < Count; i++) toc += PTracks[i].StartAddress + " ";
				if (Count > 0) toc += PTracks[Count - 1].EndAddress;
				ObjectCollection discs = musicLib.AllDiscs.GetFilterCollection(
					new FilterOperation(Property.CDDBInfo, Operator.Equal, Disc.EncryptionCDDBInfo(toc)), null);
				// Only the first matching library disc is used. With no match, discID stays -1 and
				// the files are ripped but not registered.
				if (discs.Count > 0) discID = discs[0].ObjectID;
			}
			int[] list = new int[count];
			// tracks must hold at least count elements or Array.Copy throws; any further elements
			// are ignored.
			Array.Copy(tracks, list, count);
			return StartRipping(list, discID, codec, bitrate, outputPath, out ripTracks, musicLib);
		}

		/// <summary>ライブラリのディスク discID のうちリッピング候補の曲をリッピングする。</summary>
		public bool RippingDisc(int discID, Codec codec, int bitrate, string outputPath, out Array ripTracks, VirtualMusicLibrary musicLib)
		{
			ripTracks = null;
			ObjectItem disc = musicLib.AllDiscs.GetItemFromObjectID(discID);
			if (disc == null) { Error = ErrorCode.InvalidArg; return false; }
			ObjectCollection children = disc.ChildItems;
			ArrayList list = new ArrayList();
			// The loop stops at the shorter of the library track list and the drive's tracks.
			// Position i is used as the drive index.
			for (int i = 0; i < children.Count && i < Count; i++)
				if (musicLib.IsRippingCandidate(children[i].ObjectID)) list.Add(i);
			return StartRipping((int[])list.ToArray(typeof(int)), discID, codec, bitrate, outputPath, out ripTracks, musicLib);
		}

		private bool StartRipping(int[] list, int discID, Codec codec, int bitrate, string outputPath, out Array ripTracks, VirtualMusicLibrary musicLib)
		{
			ripTracks = null;
			Error = ErrorCode.NoError;
			if (list.Length == 0) { Error = ErrorCode.InvalidArg; return false; }
			if (Ripping_) { Error = ErrorCode.NowRipping; return false; }
			RipLib = musicLib;
			RipDiscID = discID;
			RipCodec = (int)codec;
			// PCM is written as WAV; every other codec is written as UnprotectedOMA.
			RipFormat = (int)(codec == Codec.PCM ? Format.WAV : Format.UnprotectedOMA);
			RipBitrate = bitrate;
			int[] numbers = new int[list.Length];
			// For example, on a disc starting at track 1, indexes {0, 2} become track numbers {1,
			// 3}.
			for (int i = 0; i < list.Length; i++) numbers[i] = list[i] + First;
			// 曲ごとの成功／失敗の通知を数え、全曲そろえば終了
			RipLeft = numbers.Length;
			// The flag is set before the drive call so playback requests fail with NowRipping at
			// once; it is cleared again if the call throws.
			Ripping_ = true;
			try { PCCD.Ripping(numbers.Length, numbers, RipCodec, RipFormat, RipBitrate, outputPath); }
			catch (Exception) { Error = ErrorCode.OpenMGError; Ripping_ = false; return false; }
			// The caller gets back the indexes it asked for, not track numbers.
			ripTracks = list;
			return true;
		}

		public bool AbortRipping()
		{
			Error = ErrorCode.NoError;
			// On success the flag is cleared right away, so playback works again without waiting
			// for per-track results.
			try { PCCD.AbortRipping(); Ripping_ = false; return true; }
			catch (Exception) { Error = ErrorCode.OpenMGError; return false; }
		}

		private void OnRipping(int trackNo, int trackMax, int code, int statusLong, string path)
		{
			// 出来上がったファイルはライブラリの同じ曲に登録する
			if (code == (int)NotifyConvert.Succeeded && RipDiscID != -1 && RipLib != null)
			{
				try
				{
					// trackNo − First turns the drive number back into the library position. Any
					// failure in this block, such as a vanished disc, a position out of range or a
					// missing file, is swallowed, so the event below is still raised.
					ObjectCollection children = RipLib.AllDiscs.GetItemFromObjectID(RipDiscID).ChildItems;
					ObjectItem track = children[trackNo - First];
					track.FilePath = path;
					track.Codec = RipCodec;
					track.Format = RipFormat;
					track.Bitrate = RipBitrate;
					track.Duration = PTracks[trackNo - First].Duration * 1000;	// 曲の秒数をライブラリのミリ秒で
					track.FileSize = new System.IO.FileInfo(path).Length;
					track.Existance = (int)ExistCode.Exist;
					children.Update();
					RipLib.RemoveRippingCandidate(track.ObjectID);
				}
				catch (Exception) { }
			}
			// Only Succeeded and Failed count as a finished track; other codes leave RipLeft
			// alone. For example, when 3 tracks are ripped, the third such result clears the flag.
			if ((code == (int)NotifyConvert.Succeeded || code == (int)NotifyConvert.Failed) && --RipLeft == 0) Ripping_ = false;
			// Forwarded for every code, with the track number turned into an index.
			if (RippingEvent != null) RippingEvent(this, new ConvEventArgs(trackNo - First, trackMax, (NotifyConvert)code, statusLong, path));
		}

		private void OnState(short status, int param)
		{
			// The drive's param is dropped, and the index is read fresh from the drive.
			if (StatusChangeEvent != null) StatusChangeEvent(this, new StatusChangeEventArgs((PlayStatus)status, CurrentTrack));
		}

		private void OnTimer(int position, int duration, int param)
		{
			// Both values are divided by 1000 with truncation; for example, 61500 gives 61.
			if (PlayTimerEvent != null) PlayTimerEvent(this, new PlayTimerEventArgs(position / 1000, duration / 1000, CurrentTrack));
		}
	}
}
