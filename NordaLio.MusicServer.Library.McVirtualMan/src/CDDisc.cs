/*
 * Wraps one audio CD and its track collection, asks a CDDB service object (PCddb) for disc names
 * using a table of contents built from the tracks' start addresses and the last track's end
 * address, and writes the disc and its tracks into a VirtualMusicLibrary. Lookup results come back
 * through PCddb's CDDBGetEvent, which OnGetCDDB handles once the CDDB property has been set.
 * OnGetCDDB applies the match to the disc and its tracks, then passes the event on to this class's
 * own CDDBGetEvent subscribers. The fields CDDBInfoReceiveFlag, TagIDOnly, SelectDisc, TagID and
 * SelectDiscTagID carry state from each request method to that handler. The TextInfo setter can
 * itself start a new lookup.
 */
namespace NordaLio.MusicServer.Library.McVirtualMan {
	using System;
	using McDatabase;
	using McOmgWrapperLib;

	// ---------------------------------
	// class: CDDisc
	// ---------------------------------
	/// <summary>
	/// ディスクを表現するクラスです。
	/// </summary>
	public class CDDisc : ObjectCD {

		/// <summary>
		/// Property numbers passed to PCCD.GetProperty with item -1; StartTrack and EndTrack
		/// subtract 1 from the values read, while the Create methods pass them unchanged into
		/// DiscParam.
		/// </summary>
		private const int PropCurrentItemFirstOrdinalNo = 8706;
		private const int PropCurrentItemLastOrdinalNo = 8707;

		/// <summary>
		/// The delegate instance created by the CDDB setter, kept so Delete can remove that same
		/// handler from PCddb.
		/// </summary>
		private CDDBGetEventHandler CDDBEvent;
		/// <summary>
		/// CDDBより情報を取得時に発生するイベントです。
		/// </summary>
		public event CDDBGetEventHandler CDDBGetEvent;
		/// <summary>
		/// Owned by this disc; Delete sets it to null, after which TrackCount is 0 and the Create
		/// methods fail with ErrorCode.Failed.
		/// </summary>
		private CDTrackCollection PTrackCollection;
		/// <summary>
		/// Set by each request method and checked by OnGetCDDB, so events are handled only after
		/// this disc has issued a request; OnGetCDDB clears it after any event except PreSubmit.
		/// </summary>
		private bool CDDBInfoReceiveFlag;
		/// <summary>
		/// Tag IDs copied from PCddb when a match is applied, empty otherwise; the Create methods
		/// store it in the database records.
		/// </summary>
		private string TagID = "";
		/// <summary>
		/// Tag ID of the chosen match; UpdateCDDB sends it when the text source is CDDB, and
		/// PreSubmit always sends it.
		/// </summary>
		private string SelectDiscTagID = "";
		/// <summary>
		/// True only for a request made through GetCDDBInfo(false); it makes OnGetCDDB settle a
		/// SelectDisc event by itself.
		/// </summary>
		private bool TagIDOnly;
		/// <summary>
		/// Set when a tag-ID-only lookup finds two or more matches; a later switch of TextInfo to
		/// CDDB clears it and starts a full lookup.
		/// </summary>
		private bool SelectDisc;

		// ---------------------------------
		// method: CDDisc
		// ---------------------------------
		internal CDDisc(OmwPCCD ppv, DiscTextInfo textInfo) : base(ppv, textInfo) {
			PTrackCollection = new CDTrackCollection(ppv, textInfo);
			// The false branch of this class's override never reads PCddb, so it can run before
			// the CDDB property is assigned.
			SetCDDBInfo(false);
			PTrackCollection.SetCDDBInfo(false);
			// The names follow the text setting from the start (CD-Text read from the disc), so the
			// disc is stored in the library under the names it is shown with.
			TextInfo = textInfo;
		}

		// ---------------------------------
		// method: Delete
		// ---------------------------------
		internal void Delete() {
			// The handler exists only if the CDDB property was set, hence the null check.
			if (CDDBEvent != null) PCddb.CDDBGetEvent -= CDDBEvent;
			ClearInfo();
			PTrackCollection.Delete();
			PTrackCollection = null;
		}

		// ---------------------------------
		// method: GetCDDBInfo
		// ---------------------------------
		/// <summary>
		/// CDDBよりディスク情報を取得します。
		/// </summary>
		/// <returns>取得に成功したかどうか</returns>
		public bool GetCDDBInfo() {
			// Error is reset first, so after a successful call it reads NoError.
			bool result = false;
			Error = ErrorCode.NoError;
			if (PCddb == null || !PCddb.IsInitialize()) {
				Error = ErrorCode.CDDBError;
				return result;
			}

			// A full lookup: OnGetCDDB passes SelectDisc events on to subscribers unchanged.
			TagIDOnly = false;
			SelectDisc = false;
			CDDBInfoReceiveFlag = true;
			CDDBInfo.CDDB_TOC_DATA cddbToc;
			// Slot 0 holds the lead-out (track number 0, end address of the last track) and slots
			// 1..N hold start frames. For example, starts 150, 20000 and 41000 with a last end of
			// 60000 give [{0,60000}, {1,150}, {2,20000}, {3,41000}].
			cddbToc.TrackAtimeData = new CDDBInfo.CD_ATIME_DATA[TrackCount+1];
			cddbToc.FirstTrackNo = 1;
			cddbToc.LastTrackNo = (byte)TrackCount;
			for (int i = 1; i <= TrackCount; i++) {
				int address = Tracks[i-1].StartAddress;
				int endAddress = Tracks[i-1].EndAddress;
				cddbToc.TrackAtimeData[i].TrackNo = (byte)i;
				cddbToc.TrackAtimeData[i].Frame = address;
				// The lead-out is written only on the last pass; with zero tracks the loop never
				// runs and slot 0 keeps its default values.
				if (i == TrackCount) {
					cddbToc.TrackAtimeData[0].TrackNo = 0;
					cddbToc.TrackAtimeData[0].Frame = endAddress;
				}
			}
			result = PCddb.DiscInfoReq(cddbToc);
			if (result) {
				TextInfo = DiscTextInfo.CDDB;
				Tracks.TextInfo = TextInfo;
			}
			return result;
		}

		// ---------------------------------
		// method: GetCDDBInfo(overload)
		// ---------------------------------
		/// <summary>
		/// タグID情報のみ取得し、CD-Text情報があればその情報を使用する
		/// </summary>
		/// <param name="textset">CD-Text情報をディスク情報に設定するかどうか</param>
		/// <returns>取得に成功したかどうか</returns>
		public bool GetCDDBInfo(bool textset) {
			// With textset true this is the full lookup. Otherwise only tag IDs are fetched, and
			// the names stay those from CD-Text.
			bool result = false;

			if (textset) {
				result = GetCDDBInfo();
			} else {
				// These flags are set before the PCddb check, so they change even when the call
				// fails.
				TagIDOnly = true;
				SelectDisc = false;
				Error = ErrorCode.NoError;
				if (PCddb == null || !PCddb.IsInitialize()) {
					Error = ErrorCode.CDDBError;
					return result;
				}
				CDDBInfoReceiveFlag = true;
				CDDBInfo.CDDB_TOC_DATA cddbToc;
				// The TOC table has the same layout as in GetCDDBInfo(): lead-out in slot 0, track
				// starts in slots 1..N.
				cddbToc.TrackAtimeData = new CDDBInfo.CD_ATIME_DATA[TrackCount+1];
				cddbToc.FirstTrackNo = 1;
				cddbToc.LastTrackNo = (byte)TrackCount;
				for (int i = 1; i <= TrackCount; i++) {
					int address = Tracks[i-1].StartAddress;
					int endAddress = Tracks[i-1].EndAddress;
					cddbToc.TrackAtimeData[i].TrackNo = (byte)i;
					cddbToc.TrackAtimeData[i].Frame = address;
					if (i == TrackCount) {
						cddbToc.TrackAtimeData[0].TrackNo = 0;
						cddbToc.TrackAtimeData[0].Frame = endAddress;
					}
				}
				result = PCddb.DiscInfoReq(cddbToc);
				if (result) {
					// Assigning through the setter refreshes the shown names while keeping CD-Text
					// as the source.
					TextInfo = DiscTextInfo.CDText;
					Tracks.TextInfo = TextInfo;
				}
			}
			return result;
		}


		// ---------------------------------
		// method: GetGenreList
		// ---------------------------------
		/// <summary>
		/// CDDBから使用可能なジャンル一覧を取得します。
		/// </summary>
		public bool GetGenreList() {
			// Error is written only on the failure path; it is left as it was when the call goes
			// ahead. OnGetCDDB also calls this during PreSubmit.
			bool result = false;
			if (PCddb == null || !PCddb.IsInitialize()) {
				Error = ErrorCode.CDDBError;
				return result;
			}

			result = PCddb.GetGenreList();
			return result;
		}

		// ---------------------------------
		// method: UpdateCDDB
		// ---------------------------------
		/// <summary>
		/// CDDBへディスク情報を更新（登録）する情報を送信します。
		/// </summary>
		public bool UpdateCDDB() {
			bool result = false;
			Error = ErrorCode.NoError;
			if (PCddb == null || !PCddb.IsInitialize()) {
				Error = ErrorCode.CDDBError;
				return result;
			}
			// Enables OnGetCDDB to handle the PreSubmit and SubmitFinish events that belong to
			// this submission.
			CDDBInfoReceiveFlag = true;

			string toc;
			string tocStr = "";
			// Builds a space-separated list of start addresses followed by the last end address,
			// e.g. "150 20000 41000 60000". It needs at least one track, because the end address
			// is read at index TrackCount-1.
			for (int i = 1; i <= TrackCount; i++) {
				toc = String.Format("{0:0} ", Tracks[i-1].StartAddress);
				tocStr += toc;
			}
			toc = String.Format("{0:0}", Tracks[TrackCount-1].EndAddress);
			tocStr += toc;
			// The selected match's tag ID is sent only while CDDB names are shown; otherwise an
			// empty tag ID is passed.
			if (PTextInfo == DiscTextInfo.CDDB) {
				result = PCddb.SubmitDiscInfoReq(SelectDiscTagID, tocStr);
			} else {
				result = PCddb.SubmitDiscInfoReq("", tocStr);
			}
			return result;
		}

		// ---------------------------------
		// method: SetTocInfo
		// ---------------------------------
		/// <summary>
		/// CDの情報を設定します。
		/// <para>トラック数&lt;時間>
		/// &lt;サンプル番号>
		/// &lt;またはオフセット番号＞
		/// ･･･</para>
		/// </summary>
		public bool SetTocInfo() {
			bool result = false;
			Error = ErrorCode.NoError;
			if (PCddb == null || !PCddb.IsInitialize()) {
				Error = ErrorCode.CDDBError;
				return result;
			}

			string toc;
			string tocStr = "";
			// Builds the same TOC string as UpdateCDDB.
			for (int i = 1; i <= TrackCount; i++) {
				toc = String.Format("{0:0} ", Tracks[i-1].StartAddress);
				tocStr += toc;
			}
			toc = String.Format("{0:0}", Tracks[TrackCount-1].EndAddress);
			tocStr += toc;
			// The flag is not set here, so no event handling is enabled, and the result is true
			// whenever PCddb is ready.
			PCddb.SetTocInfo(tocStr);
			result = true;
			return result;
		}

		// ---------------------------------
		// method: GetCDTextInfo
		// ---------------------------------
		/// <summary>
		/// CD-Text情報を取得、設定する
		/// </summary>
		public bool GetCDTextInfo() {
			bool result = false;
			// Error starts as Failed and is set to NoError only when CD-Text is found.
			Error = ErrorCode.Failed;
			// Only when CD-Text is present does the disc and its tracks switch to it; otherwise
			// the text source is left unchanged.
			if (IsCDTextExist(32)) {
				TextInfo = DiscTextInfo.CDText;
				Tracks.TextInfo = TextInfo;
				result = true;
				Error = ErrorCode.NoError;
			}
			return result;
		}

		// ---------------------------------
		// method: GetCDDBMatchedNum
		// ---------------------------------
		/// <summary>
		/// CDDBから取得したタグIDで検索できたCDの数を取得します。
		/// </summary>
		/// <returns>CDの数</returns>
		public int GetCDDBMatchedNum() {
			Error = ErrorCode.NoError;
			if (PCddb != null) {
				// Unlike the request methods, only null is checked here, not IsInitialize.
				return PCddb.GetMatchDiscNum();
			} else {
				return 0;
			}
		}

		// ---------------------------------
		// method: GetCDDBMatchedDiscInfo
		// ---------------------------------
		/// <summary>
		/// CDDBから取得したタグIDで検索できたCDの情報を取得します。
		/// </summary>
		/// <param name="discNo">取得したいCDの番号</param>
		/// <param name="title">アルバムタイトル</param>
		/// <param name="artist">アーティスト名</param>
		/// <param name="genre">ジャンル名</param>
		/// <param name="lang">表示言語</param>
		public void GetCDDBMatchedDiscInfo(int discNo, out string title,
											out string artist, out string genre, out string lang) {
			// All four outputs are empty when PCddb is null.
			Error = ErrorCode.NoError;
			title = "";
			artist = "";
			genre = "";
			lang = "";
			if (PCddb != null) {
				// discNo is zero-based and PCddb numbers matches from 1, so discNo 0 reads match
				// 1.
				title = PCddb.GetMatchDiscProperty(discNo+1, Property.Title1);
				artist = PCddb.GetMatchDiscProperty(discNo+1, Property.Artist1);
				genre = PCddb.GetMatchDiscProperty(discNo+1, Property.Genre);
				lang = PCddb.GetMatchDiscProperty(discNo+1, Property.CDDBLanguage);
			}
		}

		// ---------------------------------
		// method: SelectCDDBMatchDisc
		// ---------------------------------
		/// <summary>
		/// CD情報選択。CDDBからGetCDDBInfoで取得したディスク情報の中から
		/// 指定したCD情報を使用してディスク情報を作成する。
		/// </summary>
		/// <param name="discNo">使用するCDの番号</param>
		public void SelectCDDBMatchDisc(int discNo) {
			Error = ErrorCode.NoError;
			if (PCddb != null) {
				// Selects the match in PCddb with a one-based number. The disc and its tracks copy
				// from it before DeleteInfo, because the true branch of SetCDDBInfo reads tag IDs
				// from PCddb.
				PCddb.SetDiscNo(discNo+1);
				SetCDDBInfo(true);
				PTrackCollection.SetCDDBInfo(true);
				PCddb.DeleteInfo();
			}
		}

		// ---------------------------------
		// method: SetCDDBInfo
		// ---------------------------------
		internal override void SetCDDBInfo(bool match) {
			// With match true, PCddb must be non-null, since both tag IDs are read from it.
			base.SetCDDBInfo(match);
			if (match) {
				TagID = PCddb.GetTagIDs();
				SelectDiscTagID = PCddb.GetSelectDiscTagID();
			} else {
				TagID = "";
				SelectDiscTagID = "";
			}
		}

		// ---------------------------------
		// method: ClearInfo
		// ---------------------------------
		internal override void ClearInfo() {
			// Clears the base information and also both tag IDs.
			base.ClearInfo();
			TagID = "";
			SelectDiscTagID = "";
		}

		// ---------------------------------
		// method: CreateToDatabase
		// ---------------------------------
		/// <summary>
		/// CDをオブジェクト生成して、データベースに書き込みます。
		/// </summary>
		/// <param name="musicLib">ライブラリ</param>
		/// <returns>オブジェクトID</returns>
		public int CreateToDatabase(VirtualMusicLibrary musicLib) {
			Error = ErrorCode.NoError;
			// -1 is the failure result, and it also means no existing record was found.
			int objectID = -1;

			if (musicLib == null) {
				Error = ErrorCode.Failed;
				return objectID;
			}
			if (Tracks == null) {
				Error = ErrorCode.Failed;
				return objectID;
			}

			string artist, genre;
			DiscCollection discs = null;
			Disc disc = null;
			TrackCollection vdTracks = null;

			// CDDB情報からデータベースにあるか調べる
			string toc = "";
			// Produces the same string as UpdateCDDB's TOC. It is compared, in encrypted form, for
			// exact equality with the CDDBInfo property of stored discs.
			for (int i = 1; i <= Tracks.Count; i++) {
				toc += Tracks[i-1].StartAddress.ToString() + " ";
				if (i == Tracks.Count) {
					toc += Tracks[i-1].EndAddress.ToString();
				}
			}
			string cddbInfo = Disc.EncryptionCDDBInfo(toc);
			FilterOperation fOperation1 = new FilterOperation(Property.CDDBInfo, Operator.Equal, cddbInfo);
			discs = (DiscCollection)musicLib.AllDiscs.GetFilterCollection(fOperation1, null);
			int count = discs.Count;
			// The first matching record's ObjectID is returned; any further matches only get their
			// tag IDs updated.
			if (count != 0) {
				objectID = discs[0].ObjectID;
				// タグIDの更新
				if (TagID != "") {
					bool isUpdate = false;
					for (int i = 0; i < count; i++) {
						disc = (Disc)discs[i];
						// A record is rewritten only when its TagID is null or differs, so
						// isUpdate avoids a database write when nothing changed.
						if (disc.IsNull(Property.TagID) ||
							 ! disc.TagID.Equals(TagID)) {
							disc.TagID = TagID;
							isUpdate = true;
						}
					}
					// 更新
					if (isUpdate) {
						try {
							discs.TrueCollection.Update();
						} catch (Exception) {
							// Retry with a shorter tag ID: the text before the first ';' (for
							// example "x;y" becomes "x"), or else the first 255 characters. The
							// second Update is not caught, so its exception reaches the caller.
							int index = TagID.IndexOf(";");
							string tagId;
							if (index != -1) {
								tagId = TagID.Substring(0, index);
							} else {
								tagId = TagID.Substring(0, 255);
							}
							for (int i = 0; i < count; i++) {
								disc = (Disc)discs[i];
								disc.TagID = tagId;
							}
							discs.TrueCollection.Update();
						}
					}
				}
			}
			// データベースに無い場合は、新規登録
			if (objectID == -1) {
				// No match, so a new record is made. Title1 serves as both title and reading, and
				// the plain TOC string is passed.
				int startTrack = (int)PCCD.GetProperty(-1, PropCurrentItemFirstOrdinalNo);
				int endTrack = (int)PCCD.GetProperty(-1, PropCurrentItemLastOrdinalNo);
				string cdText = GetCDTextCSV();
				DiscParam param = new DiscParam(true, Title1, Title1, toc, TagID, startTrack, endTrack, cdText);
				disc = musicLib.AllDiscs.AddItem(param);
				if (disc != null) {
					objectID = disc.ObjectID;
					vdTracks = (TrackCollection) disc.ChildItems;
					// Each track takes the disc's Artist1 and Genre where its own is empty. For
					// example, disc artist "A" with track artist "" stores "A". The loop index is
					// the track's position.
					for (int i = 0; i < Tracks.Count; i++) {
						artist = Artist1;
						genre = Genre;
						if (! Tracks[i].Artist1.Equals("")) {
							artist = Tracks[i].Artist1;
						}
						if (! Tracks[i].Genre.Equals("")) {
							genre = Tracks[i].Genre;
						}
						TrackParam tParam = new TrackParam(Tracks[i].Title1, Tracks[i].Title1, artist, artist, genre,
															Tracks[i].GetCDTextCSV());
						vdTracks.AddItem(tParam, i);
					}
				} else {
					// When AddItem returns null, no tracks are added and -1 is returned.
					Error = ErrorCode.DatabaseError;
				}
			}
			return objectID;
		}

		// ---------------------------------
		// method: CreateToDatabases
		// ---------------------------------
		/// <summary>
		/// CDをオブジェクト生成して、データベースに書き込みます
		/// 同じ物があるときは、複数作成する
		/// </summary>
		/// <param name="musicLib">ライブラリ</param>
		/// <returns>オブジェクトIDの一覧</returns>
		public int[] CreateToDatabases(VirtualMusicLibrary musicLib) {
			// Collects the ObjectID of every matched record, or of the one new record.
			System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
			int[] objectIDs = new int[0];
			
			Error = ErrorCode.NoError;

			if (musicLib == null) {
				Error = ErrorCode.Failed;
				return objectIDs;
			}
			if (Tracks == null) {
				Error = ErrorCode.Failed;
				return objectIDs;
			}

			string artist, genre;
			DiscCollection discs = null;
			Disc disc = null;
			TrackCollection vdTracks = null;

			// CDDB情報からデータベースにあるか調べる
			string toc = "";
			for (int i = 1; i <= Tracks.Count; i++) {
				toc += Tracks[i-1].StartAddress.ToString() + " ";
				if (i == Tracks.Count) {
					toc += Tracks[i-1].EndAddress.ToString();
				}
			}
			string cddbInfo = Disc.EncryptionCDDBInfo(toc);
			FilterOperation fOperation1 = new FilterOperation(Property.CDDBInfo, Operator.Equal, cddbInfo);
			discs = (DiscCollection)musicLib.AllDiscs.GetFilterCollection(fOperation1, null);
			int count = discs.Count;
			bool isUpdate = false;
			// Unlike CreateToDatabase, every match contributes its ID, and the tag ID update is
			// judged across all of them.
			for (int i = 0; i < count; i++) {
				disc = (Disc)discs[i];
				arrayList.Add(disc.ObjectID);
				// タグIDの更新
				if (TagID != "") {
					if (disc.IsNull(Property.TagID) ||
						 ! disc.TagID.Equals(TagID)) {
						disc.TagID = TagID;
						isUpdate = true;
					}
				}
			}
			// 更新
			if (isUpdate) {
				try {
					discs.TrueCollection.Update();
				} catch (Exception) {
					// The same shortening retry as in CreateToDatabase: cut at the first ';', or
					// else to 255 characters.
					int index = TagID.IndexOf(";");
					string tagId;
					if (index != -1) {
						tagId = TagID.Substring(0, index);
					} else {
						tagId = TagID.Substring(0, 255);
					}
					for (int i = 0; i < count; i++) {
						disc = (Disc)discs[i];
						disc.TagID = tagId;
					}
					discs.TrueCollection.Update();
				}
			}

			// データベースに無い場合は、新規登録
			if (arrayList.Count == 0) {
				int startTrack = (int)PCCD.GetProperty(-1, PropCurrentItemFirstOrdinalNo);
				int endTrack = (int)PCCD.GetProperty(-1, PropCurrentItemLastOrdinalNo);
				string cdText = GetCDTextCSV();
				DiscParam param = new DiscParam(true, Title1, Title1, toc, TagID, startTrack, endTrack, cdText);
				disc = musicLib.AllDiscs.AddItem(param);
				if (disc != null) {
					vdTracks = (TrackCollection) disc.ChildItems;
					for (int i = 0; i < Tracks.Count; i++) {
						artist = Artist1;
						genre = Genre;
						if (! Tracks[i].Artist1.Equals("")) {
							artist = Tracks[i].Artist1;
						}
						if (! Tracks[i].Genre.Equals("")) {
							genre = Tracks[i].Genre;
						}
						TrackParam tParam = new TrackParam(Tracks[i].Title1, Tracks[i].Title1, artist, artist, genre,
															Tracks[i].GetCDTextCSV());
						vdTracks.AddItem(tParam, i);
					}
					// The new ID is added only after all tracks are written.
					arrayList.Add(disc.ObjectID);
				} else {
					// Here the library's last error is reported, not DatabaseError.
					Error = musicLib.AllDiscs.GetLastError();
				}
			}
			// The result stays an empty array when nothing was found or created.
			if (arrayList.Count != 0) {
				objectIDs = new int[arrayList.Count];
				arrayList.CopyTo(0, objectIDs, 0, arrayList.Count);
			}
			return objectIDs;
		}

		// ---------------------------------
		// method: CreateToDatabaseSurely
		// ---------------------------------
		/// <summary>
		/// CDをオブジェクト生成して、データベースに書き込みます
		/// （同じCD-Textが出てきた場合には、CDとしてのCD-Textである可能性が高いため、
		///   CDDB情報のみ書き換えて、オブジェクトを作成する。
		///   起動時のCD挿入に使用するメソッドなので同じ物があっても作成する。）
		/// </summary>
		/// <param name="musicLib">ライブラリ</param>
		/// <returns>オブジェクトID</returns>
		public int CreateToDatabaseSurely(VirtualMusicLibrary musicLib) {
			int objectID = -1;
			
			Error = ErrorCode.NoError;

			if (musicLib == null) {
				Error = ErrorCode.Failed;
				return objectID;
			}
			if (Tracks == null) {
				Error = ErrorCode.Failed;
				return objectID;
			}

			string artist, genre;
			Disc disc;
			TrackCollection vdTracks;
			// The TOC string is stored with the record, but no lookup of existing discs is made,
			// so a new record is added each time.
			string toc = "";
			for (int i = 1; i <= Tracks.Count; i++) {
				toc += Tracks[i-1].StartAddress.ToString() + " ";
				if (i == Tracks.Count) {
					toc += Tracks[i-1].EndAddress.ToString();
				}
			}
			// データベースを調べずに、新規登録
			if (objectID == -1) {
				int startTrack = (int)PCCD.GetProperty(-1, PropCurrentItemFirstOrdinalNo);
				int endTrack = (int)PCCD.GetProperty(-1, PropCurrentItemLastOrdinalNo);
				string cdText = GetCDTextCSV();
				DiscParam param = new DiscParam(true, Title1, Title1, toc, TagID, startTrack, endTrack, cdText);
				disc = musicLib.AllDiscs.AddItem(param);
				if (disc != null) {
					objectID = disc.ObjectID;
					vdTracks = (TrackCollection) disc.ChildItems;
					for (int i = 0; i < Tracks.Count; i++) {
						artist = Artist1;
						genre = Genre;
						if (! Tracks[i].Artist1.Equals("")) {
							artist = Tracks[i].Artist1;
						}
						if (! Tracks[i].Genre.Equals("")) {
							genre = Tracks[i].Genre;
						}
						TrackParam tParam = new TrackParam(Tracks[i].Title1, Tracks[i].Title1, artist, artist, genre,
															Tracks[i].GetCDTextCSV());
						vdTracks.AddItem(tParam, i);
					}
				} else {
					// On failure the library's last error is reported and -1 is returned.
					Error = musicLib.AllDiscs.GetLastError();
				}
			}
			return objectID;
		}

		// ---------------------------------
		// method: OnGetCDDB
		// ---------------------------------
		private void OnGetCDDB(object sender, CDDBGetEventArgs args) {
			// Events that arrive while no request from this disc is pending are neither handled
			// nor passed on.
			if (CDDBInfoReceiveFlag) {
				if (args.Mode == CDDBGetMode.Finish) {
					// Only a single match is applied; zero or several matches clear the tag IDs.
					// PCddb's info is deleted either way.
					if (args.MatchedNum == 1) {
						SetCDDBInfo(true);
						PTrackCollection.SetCDDBInfo(true);
						PCddb.DeleteInfo();
					} else {
						SetCDDBInfo(false);
						PTrackCollection.SetCDDBInfo(false);
						PCddb.DeleteInfo();
					}						
				} else if (args.Mode == CDDBGetMode.SelectDisc) {
					// Clears any previous match before deciding.
					SetCDDBInfo(false);
					PTrackCollection.SetCDDBInfo(false);
					if (TagIDOnly) {
						// One match or none is settled with the first match. With two or more, all
						// tag IDs are kept and SelectDisc defers the choice until TextInfo is
						// switched to CDDB.
						if (PCddb.GetMatchDiscNum() < 2) {
							SelectCDDBMatchDisc(0);
						} else {
							TagID = PCddb.GetTagIDs();
							SelectDisc = true;
						}
						// The event is rewritten as a finished single match, so subscribers see a
						// completed lookup and the TextInfo line below runs. A full lookup leaves
						// the mode as SelectDisc.
						args.Mode = CDDBGetMode.Finish;
						args.MatchedNum = 1;
					}
				} else if (args.Mode == CDDBGetMode.SubmitFinish) {
					if (args.MatchedNum == 1) {
						PCddb.DeleteInfo();
					}
				} else if (args.Mode == CDDBGetMode.PreSubmit) {
					// Before submitting, the current disc title and artist and every track's
					// title, artist and genre are pushed to PCddb. The genre list is fetched, then
					// the disc is sent with the selected tag ID and the TOC string.
					if (args.MatchedNum == 1) {
						UpdateCDDBInfo(Property.Title1);
						UpdateCDDBInfo(Property.Artist1);
						GetGenreList();
						int count = TrackCount;
						for (int i = 1; i <= count; i++) {
							Tracks[i-1].UpdateCDDBInfo(Property.Title1);
							Tracks[i-1].UpdateCDDBInfo(Property.Artist1);
							Tracks[i-1].UpdateCDDBInfo(Property.Genre);
						}
						string toc;
						string tocStr = "";
						for (int i = 1; i <= TrackCount; i++) {
							toc = String.Format("{0:0} ", Tracks[i-1].StartAddress);
							tocStr += toc;
						}
						toc = String.Format("{0:0}", Tracks[TrackCount-1].EndAddress);
						tocStr += toc;
						PCddb.SubmitDisc(SelectDiscTagID, tocStr);
					}
				}
				// A lookup of the tag ID only (names from CD-Text) leaves the CD-Text names shown when it ends.
				if (TagIDOnly && args.Mode == CDDBGetMode.Finish) TextInfo = PTextInfo;
				// After PreSubmit the flag stays set, so later events of the same submission are
				// still handled. It is cleared before the subscribers run, so a request one of
				// them starts is not cancelled.
				if (args.Mode != CDDBGetMode.PreSubmit)
					CDDBInfoReceiveFlag = false;
				// Subscribers get the same args object, including any rewrite made above.
				if (CDDBGetEvent != null)
					CDDBGetEvent(this, args);
			}
		}

		// ---------------------------------
		// property: CDDB
		// ---------------------------------
		internal CDDBInfo CDDB {
			get {return PCddb;}
			set {
				// Subscribes at once, so value must not be null; the same object is handed to the
				// track collection.
				PCddb = value;
				CDDBEvent = new CDDBGetEventHandler(OnGetCDDB);
				PCddb.CDDBGetEvent += CDDBEvent;
				if (PTrackCollection != null)
					PTrackCollection.CDDB = PCddb;
			}
		}

		// ---------------------------------
		// property: this
		// ---------------------------------
		/// <summary>
		/// トラック情報を格納しているコレクションのインデクサです。
		/// </summary>
		public CDTrack this[int index] {get {return PTrackCollection[index];}}

		// ---------------------------------
		// property: Tracks
		// ---------------------------------
		/// <summary>
		/// トラック情報を格納しているコレクションへのアクセサです。
		/// </summary>
		public CDTrackCollection Tracks {get {return PTrackCollection;}}

		// ---------------------------------
		// property: TrackCount
		// ---------------------------------
		/// <summary>
		/// トラックの総数を取得します。
		/// </summary>
		public int TrackCount {
			get {
				// 0 after Delete.
				if (PTrackCollection == null) return 0;
				return PTrackCollection.Count;
			}
		}

		// ---------------------------------
		// property: StartTrack
		// ---------------------------------
		/// <summary>
		/// トラック情報を格納しているコレクションでの、
		/// 最初の曲の添え字を取得します。
		/// </summary>
		public int StartTrack {
			get {
				// The one-based ordinal becomes a zero-based collection index: ordinal 1 gives 0.
				return (int)PCCD.GetProperty(-1, PropCurrentItemFirstOrdinalNo) - 1;
			}
		}

		/// <summary>
		/// Zero-based index of the last track: the ordinal read from PCCD minus 1.
		/// </summary>
		public int EndTrack {
			get {
				return (int)PCCD.GetProperty(-1, PropCurrentItemLastOrdinalNo) - 1;
			}
		}

		// ---------------------------------
		// property: IsCDRippingProcess
		// ---------------------------------
		/// <summary>
		/// アンリップ中かどうか
		/// </summary>
		public bool IsCDRippingProcess {
			get {
				// false after Delete.
				if (PTrackCollection == null) return false;
				return PTrackCollection.IsCDRippingProcess;
			}
		}

		// ---------------------------------
		// property: TextInfo
		// ---------------------------------
		/// <summary>
		/// 表示テキスト情報
		/// </summary>
		internal DiscTextInfo TextInfo {
			// The setter also pushes the value to the tracks. It then either refreshes the names
			// or, when a deferred match choice is pending and CDDB is chosen, starts a full
			// lookup. SelectDisc is cleared first, so the lookup's own TextInfo assignment ends in
			// ChangeTextInfo and does not recurse.
			get{ return PTextInfo;}
			set{
				PTextInfo = value;
				if (Tracks != null) {
					Tracks.TextInfo = value;
				}
				if (SelectDisc && value == DiscTextInfo.CDDB) {
					SelectDisc = false;
					GetCDDBInfo();
				} else {
					ChangeTextInfo();
				}
			}
		}
	}
}// namespace NordaLio.MusicServer.Library.McVirtualMan
