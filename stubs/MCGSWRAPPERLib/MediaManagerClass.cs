// Stands in for the COM class MediaManagerClass (MCGSWRAPPERLib), the media metadata server ("GS").
// Its store is the generic database named by the registry value DB\ConnectString, so every process
// sees one server: objects in gs_obj (tracks under ID_AUDIO_ALL_TRACKS, playlists under
// ID_AUDIO_ALL_PLAYLISTS, album containers under ID_AUDIO_ALL_ALBUMS, ID_AUDIO_ALL_ARTISTS/artist and
// ID_AUDIO_ALL_GENRE/genre/artist with references to the tracks); for the programs that read them,
// each placement in objectInfo_table (a reference under its target's id) and each object's row in
// audioInfo_table; what those tables lack in gs_attr (every ATTRIBUTE of an object; object -1 holds
// the access mode, network visibility, list limit, manual registration state and next object id)
// and gs_mac (the access list, indexes from 1).
// Browse/search sessions belong to the instance. A manual device registration completes with the
// first unregistered client address the server is asked about (IsMacAddressRegistered or
// EnableClient, as the MimeLia service does when a device connects) or is cancelled; the instance that
// started it raises ResultManualDeviceRegistration. Errors: COMException with VENUS_ERR_RESULT codes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.Win32;
using Mono.Data.Sqlite;

namespace MCGSWRAPPERLib
{
	public class MediaManagerClass : IMediaManager, MediaManager, _IMediaManagerEvents_Event
	{
		public event _IMediaManagerEvents_ResultManualDeviceRegistrationEventHandler ResultManualDeviceRegistration;
		const int Server = -1, ModeA = 1001, VisibleA = 1002, LimitA = 1003, RegnA = 1004, NextA = 1005;
		const string Track = "object.item.audioItem.musicTrack.avMusicTrack";
		static readonly string[] Props = { "dc:title", "upnp:class", "@refID", "av:playingCount", "av:keyword", "upnp:artist", "upnp:album", "upnp:genre", "dc:creator", "dc:date", "upnp:originalTrackNumber", "av:lastPlayDateTime" };
		static readonly ATTRIBUTE[] PropAttr = { ATTRIBUTE.Title, ATTRIBUTE.ClassId, ATTRIBUTE.RefId, ATTRIBUTE.PlayCount, ATTRIBUTE.Keyword, ATTRIBUTE.Artist, ATTRIBUTE.Album, ATTRIBUTE.Genre, ATTRIBUTE.Creator, ATTRIBUTE.DC_Date, ATTRIBUTE.TrackNumber, ATTRIBUTE.LastPlayDateTime };
		SqliteConnection db;
		bool running;
		int maxCount, lastHandle;
		string[] missing = { "", "", "" };
		readonly List<int[]> sort = new List<int[]>();
		readonly Dictionary<int, Queue<int>> sessions = new Dictionary<int, Queue<int>>();

		static COMException Err(VENUS_ERR_RESULT e) { return new COMException(e.ToString(), (int)e); }

		public virtual void Init()
		{
			string path;
			using (RegistryKey k = Registry.LocalMachine.OpenSubKey(Stubs.ProductKey.Name + "\\DB")) path = k == null ? null : k.GetValue("ConnectString") as string;
			if (string.IsNullOrEmpty(path) || !System.IO.File.Exists(path)) throw Err(VENUS_ERR_RESULT.E_ERR_DATABASE_FILE_NOT_FOUND);
			db = new SqliteConnection("Data Source=" + path);
			db.Open();
			X("CREATE TABLE IF NOT EXISTS gs_obj ([@id] LONG PRIMARY KEY, [@parentID] LONG, [dbsp:objectType] LONG)");
			X("CREATE TABLE IF NOT EXISTS gs_attr (id LONG, attr LONG, value TEXT, PRIMARY KEY (id, attr))");
			X("CREATE TABLE IF NOT EXISTS gs_mac (n INTEGER PRIMARY KEY AUTOINCREMENT, mac TEXT, name TEXT, mode LONG, date TEXT)");
		}

		public virtual void Exit() { lock (this) { if (db != null) db.Close(); db = null; } }
		public virtual string GetVirsion() { return typeof(MediaManagerClass).Assembly.GetName().Version.ToString(); }
		public virtual string GetSupportedFileTypes(int nMediaType) { return nMediaType == (int)MEDIA_TYPE._AUDIO_ONLY ? ".wav,.mp3,.wma,.m4a,.oma" : ""; }
		public virtual void StartServer() { running = true; }
		public virtual void StopServer() { running = false; }
		public virtual bool IsRunningServer() { return running; }

		// ---- store
		SqliteCommand Cmd(string sql, object[] p)
		{
			if (db == null) throw Err(VENUS_ERR_RESULT.E_ERR_ON_OPEN_SESSION);
			SqliteCommand c = new SqliteCommand(sql, db);
			for (int i = 0; i < p.Length; i++) c.Parameters.AddWithValue("@p" + i, p[i] ?? DBNull.Value);
			return c;
		}
		int X(string sql, params object[] p) { lock (this) using (SqliteCommand c = Cmd(sql, p)) return c.ExecuteNonQuery(); }
		List<object[]> Q(string sql, params object[] p)
		{
			List<object[]> l = new List<object[]>();
			lock (this) using (SqliteCommand c = Cmd(sql, p)) using (SqliteDataReader r = c.ExecuteReader())
				while (r.Read()) { object[] row = new object[r.FieldCount]; r.GetValues(row); l.Add(row); }
			return l;
		}
		List<int> Ids(string sql, params object[] p) { return Q(sql, p).Select(r => Convert.ToInt32(r[0])).ToList(); }

		int Obj(int id) { if (Ids("SELECT [@id] FROM gs_obj WHERE [@id]=@p0", id).Count == 0) throw Err(VENUS_ERR_RESULT.E_ERR_OBJECT_NOT_FOUND); return id; }
		string A(int id, int a) { List<object[]> r = Q("SELECT value FROM gs_attr WHERE id=@p0 AND attr=@p1", id, a); return r.Count == 0 ? "" : (string)r[0][0]; }
		string S(int id, ATTRIBUTE a) { return A(Obj(id), (int)a); }
		int N(int id, ATTRIBUTE a) { int n; int.TryParse(S(id, a), out n); return n; }
		void Put(int id, int a, object v) { X("INSERT OR REPLACE INTO gs_attr VALUES (@p0,@p1,@p2)", id, a, Convert.ToString(v, CultureInfo.InvariantCulture)); }
		void Set(int id, ATTRIBUTE a, object v) { Put(Obj(id), (int)a, v); }
		int Setting(int a, int dflt) { string v = A(Server, a); return v == "" ? dflt : int.Parse(v); }

		int New(int parent, OBJECT_TYPE type, string cls, string title)
		{
			lock (this) {
				int id = Setting(NextA, 100); // ids are never reused
				Put(Server, NextA, id + 1);
				X("INSERT INTO gs_obj ([@id],[@parentID],[dbsp:objectType]) VALUES (@p0,@p1,@p2)", id, parent, (int)type);
				Set(id, ATTRIBUTE.ClassId, cls); Set(id, ATTRIBUTE.Title, title); Set(id, ATTRIBUTE.ParentId, parent);
				Set(id, ATTRIBUTE.RegisterdDateTime, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
				return id;
			}
		}

		int Ref(int parent, int target) { int r = New(parent, OBJECT_TYPE.OBJECT_REFERENCE, S(target, ATTRIBUTE.ClassId), ""); Set(r, ATTRIBUTE.RefId, target); Row(r); return r; }
		int Target(int id) { string r = A(id, (int)ATTRIBUTE.RefId); return r == "" ? id : int.Parse(r); }
		List<int> Refs(int target) { return Ids("SELECT id FROM gs_attr WHERE attr=@p0 AND value=@p1", (int)ATTRIBUTE.RefId, target.ToString()); }

		static readonly string[] Cls = { "object.container.album.musicAlbum", "object.container.person.musicArtist", "object.container.genre.musicGenre" };
		static readonly int[] Roots = { (int)OBJECT_ID.ID_AUDIO_ALL_ALBUMS, (int)OBJECT_ID.ID_AUDIO_ALL_ARTISTS, (int)OBJECT_ID.ID_AUDIO_ALL_GENRE };
		int Parent(int id) { List<int> p = Ids("SELECT [@parentID] FROM gs_obj WHERE [@id]=@p0", id); return p.Count == 0 ? -1 : p[0]; }

		// an album/artist/genre container goes with its last child
		void Delete(int id)
		{
			foreach (int r in Refs(id)) Delete(r);
			int p = Parent(id), t = Target(id);
			X("DELETE FROM gs_obj WHERE [@id]=@p0", id); X("DELETE FROM objectInfo_table WHERE [@id]=@p0 AND [@parentID]=@p1", t, p);
			if (t == id) X("DELETE FROM audioInfo_table WHERE [@id]=@p0", id);
			X("DELETE FROM gs_attr WHERE id=@p0", id);
			if (Cls.Contains(A(p, (int)ATTRIBUTE.ClassId)) && Children(p).Count == 0) Delete(p);
		}

		static object Date(string s) { DateTime d; return DateTime.TryParse(s, out d) ? d.ToString("yyyy-MM-dd HH:mm:ss") : null; }
		static object Num(string s) { int n; return int.TryParse(s, out n) ? (object)n : null; }

		// the object's placement in objectInfo_table and its audioInfo_table row (a reference's are its target's)
		void Row(int id)
		{
			int t = Target(id);
			X("INSERT OR REPLACE INTO objectInfo_table SELECT @p1, [@parentID], [dbsp:objectType] FROM gs_obj WHERE [@id]=@p0", id, t);
			Func<ATTRIBUTE, string> a = x => A(t, (int)x);
			X("INSERT OR REPLACE INTO audioInfo_table ([@id],[upnp:class],[dc:title],[upnp:album],[upnp:artist],[upnp:genre],[upnp:originalTrackNumber],[av:registeredDateTime],[av:playingCount],[av:lastPlayDateTime],[dbsp:fileLocation],[res@bitrate],[res@duration],[res@size]) VALUES (@p0,@p1,@p2,@p3,@p4,@p5,@p6,@p7,@p8,@p9,@p10,@p11,@p12,@p13)",
				t, a(ATTRIBUTE.ClassId), a(ATTRIBUTE.Title), a(ATTRIBUTE.Album), a(ATTRIBUTE.Artist), a(ATTRIBUTE.Genre), Num(a(ATTRIBUTE.TrackNumber)),
				Date(a(ATTRIBUTE.RegisterdDateTime)), Num(a(ATTRIBUTE.PlayCount)) ?? 0, Date(a(ATTRIBUTE.LastPlayDateTime)), a(ATTRIBUTE.Filelocation), Num(a(ATTRIBUTE.Bitrate)), Num(a(ATTRIBUTE.Duration)), Num(a(ATTRIBUTE.Res_Size)));
		}

		public virtual void UpdateObject(int nObjectId)
		{
			Set(nObjectId, ATTRIBUTE.ModifiedDateTime, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
			Row(nObjectId);
			if (S(nObjectId, ATTRIBUTE.ClassId) != Track || Target(nObjectId) != nObjectId) return;
			// the track's album container under each root (album; artist/album; genre/artist/album) holds a reference to it
			string al = S(nObjectId, ATTRIBUTE.Album), ar = S(nObjectId, ATTRIBUTE.Artist), g = S(nObjectId, ATTRIBUTE.Genre);
			string[][] path = { new[] { al }, new[] { ar, al }, new[] { g, ar, al } };
			List<int> kept = new List<int>();
			foreach (int r in Refs(nObjectId)) {
				List<string> titles = new List<string>();
				int c = Parent(r);
				for (; c != -1 && !Roots.Contains(c); c = Parent(c)) titles.Insert(0, A(c, (int)ATTRIBUTE.Title));
				int k = Array.IndexOf(Roots, c);
				if (k >= 0 && !titles.SequenceEqual(path[k], StringComparer.OrdinalIgnoreCase)) Delete(r);
				else { Row(r); kept.Add(k); }
			}
			for (int i = 0; i < 3; i++) {
				if (path[i].Contains("") || kept.Contains(i)) continue;
				int cid = Roots[i];
				for (int j = 0; j <= i; j++) {
					List<int> c = Ids("SELECT o.[@id] FROM gs_obj o JOIN gs_attr g ON g.id=o.[@id] AND g.attr=@p2 WHERE o.[@parentID]=@p0 AND g.value=@p1 COLLATE NOCASE", cid, path[i][j], (int)ATTRIBUTE.Title);
					cid = c.Count > 0 ? c[0] : New(cid, OBJECT_TYPE.OBJECT_CONTAINER, Cls[i - j], path[i][j]);
					if (c.Count == 0) Row(cid);
				}
				Ref(cid, nObjectId);
			}
		}

		// ---- files
		public virtual void SetMissingData(string sAlbum, string sArtist, string sGenre) { missing = new[] { sAlbum ?? "", sArtist ?? "", sGenre ?? "" }; }

		public virtual void AddFileMetadata(string strFilename)
		{
			if (!System.IO.File.Exists(strFilename)) throw Err(VENUS_ERR_RESULT.E_ERR_FILE_NOT_FOUND);
			if (!GetSupportedFileTypes((int)MEDIA_TYPE._AUDIO_ONLY).Split(',').Contains(System.IO.Path.GetExtension(strFilename).ToLower())) throw Err(VENUS_ERR_RESULT.E_ERR_UNSUPPORTED_FILETYPE);
			if (Ids("SELECT id FROM gs_attr WHERE attr=@p0 AND value=@p1 COLLATE NOCASE", (int)ATTRIBUTE.Filelocation, strFilename).Count > 0)
				throw new COMException("metadata already registered", (int)VENUS_ERR_RESULT.E_ERR_BASE_CODE + 708);
			// the file's own album, artist and genre as the audio-file stand-in reads them; the missing values for what it lacks
			Dictionary<int, object> tags = new McOmgWrapperLib.AudioFile(strFilename).Tags;
			Func<int, int, object> tag = (p, m) => tags.ContainsKey(p) ? tags[p] : missing[m];
			int id = New((int)OBJECT_ID.ID_AUDIO_ALL_TRACKS, OBJECT_TYPE.OBJECT_ITEM, Track, System.IO.Path.GetFileNameWithoutExtension(strFilename.Replace('\\', '/')));
			Set(id, ATTRIBUTE.Filelocation, strFilename); Set(id, ATTRIBUTE.Res, strFilename);
			Set(id, ATTRIBUTE.Res_Size, new System.IO.FileInfo(strFilename).Length); Set(id, ATTRIBUTE.MediaType, (int)MEDIA_TYPE._AUDIO_ONLY);
			object artist = tag((int)McOmgWrapperLib.FILE_PROPERTYID.Prop_artist_principal, 1);
			Set(id, ATTRIBUTE.Album, tag((int)McOmgWrapperLib.FILE_PROPERTYID.Prop_album, 0)); Set(id, ATTRIBUTE.Artist, artist);
			Set(id, ATTRIBUTE.Creator, artist); Set(id, ATTRIBUTE.Genre, tag((int)McOmgWrapperLib.FILE_PROPERTYID.Prop_genre, 2));
			// a PCM WAV's format and length from its header (res@bitrate in bytes per second)
			using (System.IO.BinaryReader r = new System.IO.BinaryReader(System.IO.File.OpenRead(strFilename))) {
				long len = r.BaseStream.Length;
				if (len >= 12 && System.Text.Encoding.ASCII.GetString(r.ReadBytes(12)).StartsWith("RIFF"))
					for (int rate = 0; r.BaseStream.Position + 8 <= len; ) {
						string c = System.Text.Encoding.ASCII.GetString(r.ReadBytes(4));
						uint n = r.ReadUInt32();
						long next = r.BaseStream.Position + n + (n & 1);
						if (c == "fmt ") {
							r.ReadInt16(); Set(id, ATTRIBUTE.NrAudioChannels, r.ReadInt16()); Set(id, ATTRIBUTE.Samplefrequency, r.ReadInt32());
							Set(id, ATTRIBUTE.Bitrate, rate = r.ReadInt32()); r.ReadInt16(); Set(id, ATTRIBUTE.BitsPerSample, r.ReadInt16());
						}
						else if (c == "data" && rate > 0) Set(id, ATTRIBUTE.Duration, Math.Min(n, len - r.BaseStream.Position) * 1000 / rate);
						r.BaseStream.Position = next;
					}
			}
			UpdateObject(id);
		}

		int ByAttr(ATTRIBUTE a, string v)
		{
			List<int> r = Ids("SELECT id FROM gs_attr WHERE attr=@p0 AND value=@p1 COLLATE NOCASE", (int)a, v);
			if (r.Count == 0) throw Err(VENUS_ERR_RESULT.E_ERR_FILE_NOT_IN_DATABASE);
			return r[0];
		}
		public virtual int GetObjectIdByFilename(string strFilename) { return ByAttr(ATTRIBUTE.Filelocation, strFilename); }
		public virtual int GetObjectIdByResUrl(string strResUrl) { return ByAttr(ATTRIBUTE.Res, strResUrl); }
		public virtual string GetFilenameByObjectId(int nObjectId) { return S(nObjectId, ATTRIBUTE.Filelocation); }
		public virtual void RemoveFileMetadata(string strFilename) { Delete(GetObjectIdByFilename(strFilename)); }

		public virtual void RemoveObject(int nObjectId, int nParentId)
		{
			Obj(nObjectId);
			List<int> inParent = Ids("SELECT o.[@id] FROM gs_obj o JOIN gs_attr g ON g.id=o.[@id] AND g.attr=@p2 WHERE o.[@parentID]=@p0 AND g.value=@p1", nParentId, nObjectId.ToString(), (int)ATTRIBUTE.RefId);
			Delete(inParent.Count > 0 ? inParent[0] : nObjectId);
		}

		// ---- attributes
		public virtual string GetObjectAttributeValue(int nObjectId, int nAttributeId)
		{
			if (Q("SELECT value FROM gs_attr WHERE id=@p0 AND attr=@p1", Obj(nObjectId), nAttributeId).Count == 0) throw Err(VENUS_ERR_RESULT.E_ERR_VALUE_NOT_FOUND);
			return A(nObjectId, nAttributeId);
		}
		public virtual void SetObjectAttributeValue(int nObjectId, int nAttributeId, string sAttributeValue) { Put(Obj(nObjectId), nAttributeId, sAttributeValue); }
		public virtual string GetObjectTitle(int nObjectId) { return S(nObjectId, ATTRIBUTE.Title); }
		public virtual void SetObjectTitle(int nObjectId, string strTitle) { Set(nObjectId, ATTRIBUTE.Title, strTitle); }
		public virtual string GetObjectAlbum(int nObjectId) { return S(nObjectId, ATTRIBUTE.Album); }
		public virtual void SetObjectAlbum(int nObjectId, string strAlbum) { Set(nObjectId, ATTRIBUTE.Album, strAlbum); }
		public virtual string GetObjectGenre(int nObjectId) { return S(nObjectId, ATTRIBUTE.Genre); }
		public virtual void SetObjectGenre(int nObjectId, string strGenre) { Set(nObjectId, ATTRIBUTE.Genre, strGenre); }
		public virtual string GetObjectDate(int nObjectId) { return S(nObjectId, ATTRIBUTE.DC_Date); }
		public virtual void SetObjectDate(int nObjectId, string strDate) { Set(nObjectId, ATTRIBUTE.DC_Date, strDate); }
		public virtual string GetObjectKeywords(int nObjectId) { return S(nObjectId, ATTRIBUTE.Keyword); }
		public virtual void SetObjectKeywords(int nObjectId, string strCVSKeywords) { Set(nObjectId, ATTRIBUTE.Keyword, strCVSKeywords); }
		public virtual string GetObjectRegisteredDateTime(int nObjectId) { return S(nObjectId, ATTRIBUTE.RegisterdDateTime); }
		public virtual int GetObjectDuration(int nObjectId) { return N(nObjectId, ATTRIBUTE.Duration); }
		public virtual string GetAudioObjectArtist(int nObjectId) { return S(nObjectId, ATTRIBUTE.Artist); }
		public virtual void SetAudioObjectArtist(int nObjectId, string strArtist) { Set(nObjectId, ATTRIBUTE.Artist, strArtist); }
		public virtual int GetAudioObjectTrackNumber(int nObjectId) { return N(nObjectId, ATTRIBUTE.TrackNumber); }
		public virtual void SetAudioObjectTrackNumber(int nObjectId, int nTrackNumber) { Set(nObjectId, ATTRIBUTE.TrackNumber, nTrackNumber); }
		public virtual int GetAudioObjectBitRate(int nObjectId) { return N(nObjectId, ATTRIBUTE.Bitrate); }
		public virtual int GetAudioObjectSampleFrequency(int nObjectId) { return N(nObjectId, ATTRIBUTE.Samplefrequency); }
		public virtual short GetAudioObjectNrAudioChannels(int nObjectId) { return (short)N(nObjectId, ATTRIBUTE.NrAudioChannels); }
		public virtual int GetAudioObjectPlayingCount(int nObjectId) { return N(nObjectId, ATTRIBUTE.PlayCount); }
		public virtual void SetAudioObjectPlayingCount(int nObjectId, int nPlayingCount) { Set(nObjectId, ATTRIBUTE.PlayCount, nPlayingCount); }
		public virtual string GetAudioObjectLastPlayDateTime(int nObjectId) { return S(nObjectId, ATTRIBUTE.LastPlayDateTime); }
		public virtual void SetAudioObjectLastPlayDateTime(int nObjectId, string strLastPlayDateTime) { Set(nObjectId, ATTRIBUTE.LastPlayDateTime, strLastPlayDateTime); }
		public virtual int GetAudioObjectOrderOfPlaylist(int nObjectId) { return N(nObjectId, ATTRIBUTE.OrderOfPlaylist); }
		public virtual void SetAudioObjectOrderOfPlaylist(int nObjectId, int nPlaylistOrder) { Set(nObjectId, ATTRIBUTE.OrderOfPlaylist, nPlaylistOrder); }

		// ---- playlists: a member is a reference under the playlist; its order is the reference's PlaylistOrder
		public virtual void CreatePlaylist(string strName, bool nRestricted, out int nPlaylistId)
		{
			if (Children((int)OBJECT_ID.ID_AUDIO_ALL_PLAYLISTS).Any(c => string.Equals(A(c, (int)ATTRIBUTE.Title), strName, StringComparison.OrdinalIgnoreCase)))
				throw Err(VENUS_ERR_RESULT.E_ERR_PLAYLIST_ALREADY_EXISTS);
			nPlaylistId = New((int)OBJECT_ID.ID_AUDIO_ALL_PLAYLISTS, OBJECT_TYPE.OBJECT_CONTAINER, "object.container.playlistContainer.avMusicPlaylist", strName);
			Set(nPlaylistId, ATTRIBUTE.Restricted, nRestricted ? 1 : 0);
			Row(nPlaylistId);
		}

		public virtual void AddObjectToPlaylist(int nPlaylistId, int nObjectId) { Obj(nPlaylistId); Ref(nPlaylistId, nObjectId); }

		int Member(int obj, int pl)
		{
			List<int> r = Ids("SELECT o.[@id] FROM gs_obj o JOIN gs_attr g ON g.id=o.[@id] AND g.attr=@p2 WHERE o.[@parentID]=@p0 AND g.value=@p1", Obj(pl), obj.ToString(), (int)ATTRIBUTE.RefId);
			if (r.Count == 0) throw Err(VENUS_ERR_RESULT.E_ERR_OBJECT_NOT_FOUND);
			return r[0];
		}
		public virtual int GetObjectPlaylistOrder(int nObjectId, int nPlaylistId) { string v = A(Member(nObjectId, nPlaylistId), (int)ATTRIBUTE.PlaylistOrder); return v == "" ? int.MaxValue : int.Parse(v); }
		public virtual void SetObjectPlaylistOrder(int nObjectId, int nPlaylistId, int nPlaylistOrder) { Put(Member(nObjectId, nPlaylistId), (int)ATTRIBUTE.PlaylistOrder, nPlaylistOrder); }
		public virtual void SetSimplePlaylistInfo(int nPlaylistId, int PlaylistType, string PlaylistSearchText) { Set(nPlaylistId, ATTRIBUTE.PlaylistType, PlaylistType); Set(nPlaylistId, ATTRIBUTE.PlaylistSearchText, PlaylistSearchText); }

		// ---- browse and search sessions (references give their target's id, sorted by the sort keys)
		List<int> Children(int c) { return Ids("SELECT [@id] FROM gs_obj WHERE [@parentID]=@p0 ORDER BY [@id]", c); }

		public virtual void SetMaxCount(int nMaxCount) { maxCount = nMaxCount; }
		public virtual void SetSortAttribute(int nSortAttributeId, int nPriority, bool bAscending)
		{
			if (nSortAttributeId < 0) { sort.Clear(); return; }
			sort.Add(new[] { nSortAttributeId, bAscending ? 1 : -1 });
		}
		public virtual void ResetObjectList() { sort.Clear(); maxCount = 0; }

		int Compare(int x, int y)
		{
			foreach (int[] k in sort) {
				string a = A(k[0] == (int)ATTRIBUTE.PlaylistOrder || k[0] == (int)ATTRIBUTE.OrderOfPlaylist ? x : Target(x), k[0] == (int)ATTRIBUTE.OrderOfPlaylist ? (int)ATTRIBUTE.PlaylistOrder : k[0]);
				string b = A(k[0] == (int)ATTRIBUTE.PlaylistOrder || k[0] == (int)ATTRIBUTE.OrderOfPlaylist ? y : Target(y), k[0] == (int)ATTRIBUTE.OrderOfPlaylist ? (int)ATTRIBUTE.PlaylistOrder : k[0]);
				double m, n;
				int c = double.TryParse(a, out m) && double.TryParse(b, out n) ? m.CompareTo(n) : string.Compare(a, b, StringComparison.OrdinalIgnoreCase);
				if (c != 0) return c * k[1];
			}
			return x.CompareTo(y);
		}

		int Open(List<int> ids, int start, out int n)
		{
			ids.Sort(Compare);
			IEnumerable<int> r = ids.Skip(start).Select(Target);
			Queue<int> q = new Queue<int>(maxCount > 0 ? r.Take(maxCount) : r);
			n = q.Count;
			lock (sessions) { sessions[++lastHandle] = q; return lastHandle; }
		}

		public virtual int OpenBrowseSession(int nContainerId, int nStartingIndex, out int nNumberOfObjects) { return Open(Children(nContainerId), nStartingIndex, out nNumberOfObjects); }
		public virtual int BrowseGetNumberOfObjects(int nContainerId) { return Children(nContainerId).Count; }

		public virtual int OpenSearchSession(int nContainerId, int nStartingIndex, string strSearchString, out int nNumberOfObjects)
		{
			List<int> all = new List<int>(), next = nContainerId == (int)OBJECT_ID.ID_ROOT ? Ids("SELECT [@id] FROM gs_obj") : Children(nContainerId);
			while (next.Count > 0) { all.AddRange(next); next = nContainerId == (int)OBJECT_ID.ID_ROOT ? new List<int>() : next.SelectMany(Children).ToList(); }
			return Open(all.Where(id => Match(id, strSearchString)).ToList(), nStartingIndex, out nNumberOfObjects);
		}

		// UPnP search criteria: "*", or terms "property op value" joined by "and"/"or" (left to right)
		bool Match(int id, string criteria)
		{
			if (criteria.Trim() == "*") return true;
			bool result = false, and = false;
			foreach (Match m in Regex.Matches(criteria, @"\s*(?:(and|or)\s+)?(\S+)\s+(=|!=|<=|>=|<|>|contains|doesNotContain|derivedfrom|exists)\s+(""(?:[^""\\]|\\.)*""|\S+)", RegexOptions.IgnoreCase)) {
				int i = Array.IndexOf(Props, m.Groups[2].Value);
				if (i < 0) throw Err(VENUS_ERR_RESULT.E_ERR_SEARCHCRITERIA_NOT_SUPPORTED);
				string v = A(id, (int)PropAttr[i]), want = Regex.Unescape(m.Groups[4].Value.Trim('"')), op = m.Groups[3].Value.ToLower();
				double a, b;
				int c = double.TryParse(v, out a) && double.TryParse(want, out b) ? a.CompareTo(b) : string.Compare(v, want, StringComparison.OrdinalIgnoreCase);
				bool t = op == "=" ? c == 0 : op == "!=" ? c != 0 : op == "<" ? c < 0 : op == ">" ? c > 0 : op == "<=" ? c <= 0 : op == ">=" ? c >= 0
					: op == "contains" ? v.IndexOf(want, StringComparison.OrdinalIgnoreCase) >= 0 : op == "doesnotcontain" ? v.IndexOf(want, StringComparison.OrdinalIgnoreCase) < 0
					: op == "derivedfrom" ? v.StartsWith(want, StringComparison.OrdinalIgnoreCase) : (v != "") == (want.ToLower() == "true");
				and = m.Groups[1].Value.ToLower() == "and";
				result = m.Groups[1].Value == "" ? t : and ? result && t : result || t;
			}
			return result;
		}

		public virtual int GetNextObjectId(int handle)
		{
			Queue<int> q;
			lock (sessions) if (!sessions.TryGetValue(handle, out q)) throw Err(VENUS_ERR_RESULT.E_ERR_INVALID_HANDLE);
			if (q.Count == 0) throw Err(VENUS_ERR_RESULT.E_ERR_NOROWSRETURNED);
			return q.Dequeue();
		}
		public virtual void CloseSession(int handle) { lock (sessions) if (!sessions.Remove(handle)) throw Err(VENUS_ERR_RESULT.E_ERR_INVALID_HANDLE); }

		// ---- access list, access mode, network visibility
		List<object[]> Macs() { return Q("SELECT n, mac, name, mode, date FROM gs_mac ORDER BY n"); }
		object[] Mac(int index) { List<object[]> l = Macs(); if (index < 1 || index > l.Count) throw Err(VENUS_ERR_RESULT.E_ERR_INVALID_PARAM); return l[index - 1]; }
		static string Norm(string mac)
		{
			if (mac == null || !Regex.IsMatch(mac, "^[0-9A-Fa-f]{2}([-:]?[0-9A-Fa-f]{2}){5}$")) throw Err(VENUS_ERR_RESULT.E_ERR_INVALID_MAC_ADDRESS);
			return mac;
		}
		object[] Find(string mac) { string k = Regex.Replace(Norm(mac), "[-:]", "").ToLower(); return Macs().FirstOrDefault(r => Regex.Replace((string)r[1], "[-:]", "").ToLower() == k); }

		public virtual void AddToAccessList(string macAddress, string macName, int nRegFlag)
		{
			if (Find(macAddress) != null) throw Err(VENUS_ERR_RESULT.E_ERR_VNAC_CLIENT_ALREADY_REGISTERED);
			if (GetAccessListCount() >= GetAccessListLimit()) throw Err(VENUS_ERR_RESULT.E_ERR_FULL_MAC_LIST);
			X("INSERT INTO gs_mac (mac, name, mode, date) VALUES (@p0,@p1,@p2,@p3)", macAddress, macName ?? "", nRegFlag, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
		}
		public virtual void RemoveFromAccessList(int nMacAddressID) { X("DELETE FROM gs_mac WHERE n=@p0", Mac(nMacAddressID)[0]); }
		public virtual int GetAccessListCount() { return Macs().Count; }
		public virtual int GetAccessListLimit() { return Setting(LimitA, 20); }
		public virtual void SetAccessListLimit(int nLimit) { if (nLimit < 0) throw Err(VENUS_ERR_RESULT.E_ERR_INVALID_PARAM); Put(Server, LimitA, nLimit); }
		public virtual string GetMacAddress(int nMacAddessID) { return (string)Mac(nMacAddessID)[1]; }
		public virtual string GetMacAddressName(int nMacAddressID) { return (string)Mac(nMacAddressID)[2]; }
		public virtual int GetMacAddressRegisteredMode(int nMacAddressID) { return Convert.ToInt32(Mac(nMacAddressID)[3]); }
		public virtual void GetMacRegisteredDatetime(int nMacAddressID, out int wkYear, out int wkMonth, out int wkDate, out int wkHour, out int wkMinute, out int wkSecond)
		{
			DateTime d = DateTime.Parse((string)Mac(nMacAddressID)[4], CultureInfo.InvariantCulture);
			wkYear = d.Year; wkMonth = d.Month; wkDate = d.Day; wkHour = d.Hour; wkMinute = d.Minute; wkSecond = d.Second;
		}

		void SetClientMode(string mac, int mode)
		{
			Announce(mac);
			object[] r = Find(mac);
			if (r == null) throw Err(VENUS_ERR_RESULT.E_ERR_VNAC_INVALID_CLIENT);
			X("UPDATE gs_mac SET mode=@p0 WHERE n=@p1", mode, r[0]);
		}
		public virtual void EnableClient(string strClientMacAddress) { SetClientMode(strClientMacAddress, 3); }
		public virtual void DisableClient(string strClientMacAddress) { SetClientMode(strClientMacAddress, 4); }
		public virtual bool IsMacAddressRegistered(string macAddress) { Announce(macAddress); return Find(macAddress) != null; }

		public virtual int GetServerAccessMode() { return Setting(ModeA, (int)VNAC_MODE.AUTO_PENDING); }
		public virtual void SetServerAccessMode(int nModeFlag) { if (nModeFlag < 0 || nModeFlag > 5) throw Err(VENUS_ERR_RESULT.E_ERR_INVALID_PARAM); Put(Server, ModeA, nModeFlag); }
		public virtual bool GetNetworkVisibility() { return Setting(VisibleA, 1) != 0; }
		public virtual void SetNetworkVisibility(bool nVisibility) { Put(Server, VisibleA, nVisibility ? 1 : 0); }

		// ---- manual device registration
		public virtual int GetManualDeviceRegistrationStatus() { return Setting(RegnA, (int)VNAC_REGN_MODE.MAN_REGN_NOT_STARTED); }

		public virtual void StartManualDeviceRegistration(bool bPwdNeeded)
		{
			if (GetManualDeviceRegistrationStatus() == (int)VNAC_REGN_MODE.MAN_REGN_INPROCESS) throw Err(VENUS_ERR_RESULT.E_ERR_VNAC_MULTI_CLIENTS);
			Put(Server, RegnA, (int)VNAC_REGN_MODE.MAN_REGN_INPROCESS);
			new Thread(() => {
				int s;
				try { while ((s = GetManualDeviceRegistrationStatus()) == (int)VNAC_REGN_MODE.MAN_REGN_INPROCESS) Thread.Sleep(500); }
				catch (Exception) { return; } // the server was closed
				var h = ResultManualDeviceRegistration;
				if (h != null) h(s == (int)VNAC_REGN_MODE.MAN_REGN_COMPLETED ? 0 : s == (int)VNAC_REGN_MODE.MAN_REGN_CANCELLED ? (int)VENUS_ERR_RESULT.E_ERR_VNAC_CLIENT_CANCELLED_REGN : (int)VENUS_ERR_RESULT.E_ERR_VNAC_CLIENT_REGN_FAILED);
			}) { IsBackground = true }.Start();
		}

		public virtual void CancelManualDeviceRegistration()
		{
			if (GetManualDeviceRegistrationStatus() != (int)VNAC_REGN_MODE.MAN_REGN_INPROCESS) throw Err(VENUS_ERR_RESULT.E_ERR_FAILED);
			Put(Server, RegnA, (int)VNAC_REGN_MODE.MAN_REGN_CANCELLED);
		}

		// a client the server is asked about completes a manual registration in progress
		void Announce(string mac)
		{
			lock (this) {
				if (GetManualDeviceRegistrationStatus() != (int)VNAC_REGN_MODE.MAN_REGN_INPROCESS || Find(mac) != null) return;
				AddToAccessList(mac, mac, 5);
				Put(Server, RegnA, (int)VNAC_REGN_MODE.MAN_REGN_COMPLETED);
			}
		}

		// ---- members the suite does not call
		public virtual void RemoveFileAndMetadata(string strFilename) { throw new NotSupportedException(); }
		public virtual int RepairBrokenLinks() { throw new NotSupportedException(); }
		public virtual string GetFirstPropertyDesc(int nPropertyMediaType) { throw new NotSupportedException(); }
		public virtual string GetNextPropertyDesc(int nPropertyMediaType) { throw new NotSupportedException(); }
		public virtual int SearchGetNumberOfObjects(int nContainerId, string strSearchString) { throw new NotSupportedException(); }
		public virtual int GetNumberOfObjectAttributes(int nObjectId) { throw new NotSupportedException(); }
		public virtual int GetObjectAttributeName(int nObjectId, int nIndex) { throw new NotSupportedException(); }
		public virtual void SetObjectDescription(int nObjectId, string strDescription) { throw new NotSupportedException(); }
		public virtual void SetObjectLongDescription(int nObjectId, string strLongDescription) { throw new NotSupportedException(); }
		public virtual void SetObjectAuthor(int nObjectId, string strAuthor) { throw new NotSupportedException(); }
		public virtual int GetObjectType(int nObjectId) { throw new NotSupportedException(); }
		public virtual int GetObjectMediaType(int nObjectId) { throw new NotSupportedException(); }
		public virtual string GetObjectDescription2(int nObjectId) { throw new NotSupportedException(); }
		public virtual string GetObjectLongDescription(int nObjectId) { throw new NotSupportedException(); }
		public virtual string GetObjectAuthor(int nObjectId) { throw new NotSupportedException(); }
		public virtual string GetObjectModifiedDateTime(int nObjectId) { throw new NotSupportedException(); }
		public virtual string GetObjectCodec(int nObjectId) { throw new NotSupportedException(); }
		public virtual int GetObjectSize(int nObjectId) { throw new NotSupportedException(); }
		public virtual int OpenValueList(int nAttributeId, int nMediaType, out int nCount) { throw new NotSupportedException(); }
		public virtual string GetAttributeValue(int nHandle, int nIndex) { throw new NotSupportedException(); }
		public virtual string GetNextAttributeValue(int nHandle) { throw new NotSupportedException(); }
		public virtual void CloseValueList(int nHandle) { throw new NotSupportedException(); }
		public virtual int GetMacAddressNameAttribute(int nMacAddressID) { throw new NotSupportedException(); }
		public virtual short GetAudioObjectBitsPerSample(int nObjectId) { throw new NotSupportedException(); }
		public virtual string GetAudioObjectRelation(int nObjectId) { throw new NotSupportedException(); }
		public virtual string GetAudioObjectCreator(int nObjectId) { throw new NotSupportedException(); }
		public virtual void SetAudioObjectCreator(int nObjectId, string strCreator) { throw new NotSupportedException(); }
		public virtual void SetAudioObjectRelation(int nObjectId, string strRelation) { throw new NotSupportedException(); }
		public virtual int OpenArtistList(out int nCount) { throw new NotSupportedException(); }
		public virtual int OpenGenreList(out int nCount) { throw new NotSupportedException(); }
		public virtual void ImportPlaylist(string strPlayListPath, string strName, bool nRestricted, out int nPlaylistId) { throw new NotSupportedException(); }
		public virtual void SetMacAddressNameAttribute(int nMacAddressID, int nAttribute) { throw new NotSupportedException(); }
		public virtual void SetDefaultClientName(string MacAddrName, int nMacNameAttri) { throw new NotSupportedException(); }
		public virtual void AddLocalNameToAccessList(string macAddress, string macName, int nRegFlag) { throw new NotSupportedException(); }
		public virtual string GetMacAddressLocalName(int nMacAddressID) { throw new NotSupportedException(); }
		public virtual void RemoveFromPendingList(int nMacAddressID) { throw new NotSupportedException(); }
		public virtual void ClearPendingList() { throw new NotSupportedException(); }
		public virtual int GetPendingListCount() { throw new NotSupportedException(); }
		public virtual int GetPendingListLimit() { throw new NotSupportedException(); }
		public virtual void SetPendingListLimit(int nLimit) { throw new NotSupportedException(); }
		public virtual string GetPendingMacAddress(int nMacAddressID) { throw new NotSupportedException(); }
		public virtual string GetPendingMacAddressName(int nMacAddressID) { throw new NotSupportedException(); }
		public virtual string GetPendingMacAddressLocalName(int nMacAddressID) { throw new NotSupportedException(); }
		public virtual void GetMacPendingDatetime(int nMacAddressID, out int wkYear, out int wkMonth, out int wkDate, out int wkHour, out int wkMinute, out int wkSecond) { throw new NotSupportedException(); }
		public virtual bool IsMacAddressPending(string macAddress) { throw new NotSupportedException(); }
		public virtual void MovePendingMacToAccessList(int nMacAddressID) { throw new NotSupportedException(); }
		public virtual void MoveAccessListMacToPendingList(int nMacAddressID) { throw new NotSupportedException(); }
		public virtual int GetSimplePlaylistInfo(int nPlaylistId, out string PlaylistSearchText) { throw new NotSupportedException(); }
		public virtual void AddPCMFileMetadata(string strFilename, short nNrAudioChannels, short nBitPerSample, int nSampleFrequency) { throw new NotSupportedException(); }
	}
}
