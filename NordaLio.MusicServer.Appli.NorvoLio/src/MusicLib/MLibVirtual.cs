/*
 * Wraps a VirtualMusicLibrary for the UI. It exposes the library's collections, plays a
 * caller-chosen track collection through an MLibWrapper, runs CDDB and CD-Text lookups on CD
 * discs, and reports results through three events. Callers must set CurrentTracks before the play
 * controls do anything. Play, pause and stop raise StatusChg when the wrapper reports success.
 * Library timer and status events are relayed as TimeUpdate and StatusChg, and finished or chosen
 * CDDB lookups refresh AllDiscs and raise DataUpdate.
 */
using System;
using System.Diagnostics;
using System.Collections;
using System.Windows.Forms;

using NordaLio.MusicServer.Library.McVirtualMan;
using NordaLio.MusicServer.Appli.NorvoLio.Dialog;
using NordaLio.MusicServer.Appli.NorvoLio.Resource;

namespace NordaLio.MusicServer.Appli.NorvoLio.MusicLib
{
	/// <summary>
	/// MLibVirtual の概要の説明です。
	/// </summary>
	public class MLibVirtual
	{
		# region 変数
		/// <summary>
		/// Set only by the parameterless constructor, which opens the database through it and
		/// obtains the music library from it.
		/// </summary>
		private VirtualPCManager PCMan = null;

		/// <summary>MusicLibraryオブジェクト</summary>
		private VirtualMusicLibrary MusicLib = null;

		/// <summary>
		/// Every transport operation goes through this wrapper; both constructors build it around
		/// the same MusicLib instance.
		/// </summary>
		private MLibWrapper MLibWrap = null;

		/// <summary>
		/// Remembered by CDDBSearch so the CDDB event handler can show the match-selection dialog
		/// for that disc and apply the choice to it.
		/// </summary>
		private Disc CddbDisc = null;
		private DataUpdateEventHandler dataUpdateHandler = null;
		private TimeUpdateEventHandler timeUpdateHandler = null;
		/// <summary>
		/// Collection that play, pause, seek and skip act on; it is set from outside through
		/// CurrentTracks, and the constructors leave it null.
		/// </summary>
		private TrackCollection currentTracks = null;
		private Codec codecType;
		private int curBitrate = 0;
		/// <summary>
		/// Bitrate lists filled by GetBitrateInfo, and only when the second constructor runs; the
		/// parameterless constructor leaves them null.
		/// </summary>
		private ArrayList A3bitrate = null;
		private ArrayList A3Pbitrate = null;
		private StatusChgEventHandler statusChgHandler = null;
		#endregion

		/// <summary>constructor</summary>
		public MLibVirtual()
		{
			// Both the database file and the content folder are located relative to ProgramPath.
			MnEnv Env = new MnEnv();

			if (this.PCMan == null)
			{
 				PCMan = new VirtualPCManager();
				PCMan.Init(Env.ProgramPath + @"DB\McServer.mdb");
				PCMan.AppliOmg(0);
				PCMan.AppliGS();
			}
			
			// The library object comes from the PC manager and must be initialised with the
			// content folder before its events are hooked.
			this.MusicLib = (VirtualMusicLibrary)PCMan.GetObject(ObjectType.MusicLibrary);
			this.MusicLib.Init(Env.ProgramPath + @"Content\");
			this.MusicLib.PlayTimerEvent += new PlayTimerEventHandler(MusicLib_PlayTimerEvent);
			this.MusicLib.StatusChangeEvent += new StatusChangeEventHandler(MusicLib_StatusChangeEvent);
			// Unlike the other constructor, this path does not query codec information, so
			// CodecType and CurBitrate keep their default values.
			MLibWrap = new MLibWrapper(this.MusicLib);
		}

		/// <summary>constructor</summary>
		public MLibVirtual(VirtualMusicLibrary mlib)
		{
			this.MusicLib = mlib;
			MLibWrap = new MLibWrapper(this.MusicLib);
			// Subscribing here means library timer and status notifications reach TimeUpdate and
			// StatusChg listeners for the life of this object.
			this.MusicLib.PlayTimerEvent += new PlayTimerEventHandler(MusicLib_PlayTimerEvent);
			this.MusicLib.StatusChangeEvent += new StatusChangeEventHandler(MusicLib_StatusChangeEvent);

			//使用しているマシン情報を取得(Codec, Bitrate)
			GetCodecInfo();
			//初期値ATRAC3+, 64Kbps(CDDAToolでディスク作成時使用)
			CodecType = Codec.ATRAC3plus;
			// This requires the library to report an ATRAC3plus type with Major 1 or 9 that has at
			// least one bitrate; otherwise the list is null or empty when indexed.
			CurBitrate = (int)Atrac3PlusBitrate[0];
		}

		/// <summary>コーデック情報の取得</summary>
		private void GetCodecInfo()
		{
			Array TypeArray = null;
			int Num = 0;
			uint TypeNum;

			// Each returned entry is a packed type number that GetBitrateInfo splits into its
			// parts.
			Num = Mlib.GetAvailableDstFileTypes(out TypeArray);
			for(int i=0; i<Num; i++)
			{
				TypeNum = (uint)TypeArray.GetValue(i);
				GetBitrateInfo(TypeNum);
			}
		}
		/// <summary>ビットレート情報の取得</summary>
		private void GetBitrateInfo(uint type)
		{
			uint Type = type;
			int Major;
			int Minor;
			Array BitrateArray;
			ArrayList AL = new ArrayList();

			// The upper 16 bits are Major and the lower 16 bits are Minor; for example 0x00090000
			// plus a Minor value gives Major 9.
			Major = (int)((type & 0xffff0000) >> 16);
			Minor = (int)(type & 0xffff);

			// Only the Minor part selects the codec, and types for other codecs are ignored.
			switch((Codec)Minor)
			{
				case Codec.ATRAC3 :
					int CntA3 = Mlib.GetAvailableDstBitRates(type, out BitrateArray);
					for(int i=0; i<CntA3; i++)
					{
						AL.Add(BitrateArray.GetValue(i));
					}
					// If several ATRAC3 types are reported, the list from the last one processed
					// replaces the earlier ones.
					Atrac3Bitrate = new ArrayList(AL);
					break;
				case Codec.ATRAC3plus:
					//64Kbps-Monoral
					if(Major == 1)
					{
						int CntBit = Mlib.GetAvailableDstBitRates(type, out BitrateArray);
						for(int i=0; i<CntBit; i++)
						{
							AL.Add(BitrateArray.GetValue(i));
						}
						Atrac3PlusBitrate = new ArrayList(AL);
					}

					//151Kbps-Stereo
					if(Major == 9)
					{
						int CntBit = Mlib.GetAvailableDstBitRates(type, out BitrateArray);
						for(int i=0; i<CntBit; i++)
						{
							AL.Add(BitrateArray.GetValue(i));
						}
						Atrac3PlusBitrate = new ArrayList(AL);
					}
					break;
			}
		}

		/// <summary>残り時間の表示文字列 取得</summary>
		/// <param name="discobj">ディスクオブジェクト</param>
		/// <param name="trackNo">曲番</param>
		/// <returns>Ex) xx'xx"</returns>
		public string GetTimeString(ObjectItem discobj, int trackNo)
		{
			// A null disc yields an empty string rather than the "--'--" placeholder.
			if(discobj == null)
				return "";

			int sec;
			// A trackNo below 1 selects the whole disc's duration, and a missing duration becomes
			// -1 so the placeholder is shown.
			if(trackNo < 1)
			{
				if(discobj.IsNull(Property.Duration))
					sec = -1;
				else
					sec = discobj.Duration;
			}
			else
			{
				// Here the track's Duration is read directly, with no IsNull test.
				TrackCollection tracks = (TrackCollection)discobj.ChildItems;
				sec = tracks[trackNo].Duration;
			}

			return GetTimeString(sec);
		}
		/// <summary>残り時間の表示文字列 取得</summary>
		/// <param name="discNo">ディスク No（０始まり）</param>
		/// <param name="trackNo">曲 No（０始まり）</param>
		/// <returns>Ex) xx'xx"</returns>
		public string GetTimeString(int discNo, int trackNo)
		{
			if(this.MusicLib == null)
				return "";

			int sec;
			if(trackNo < 1)
			{
				// discNo indexes AllDiscs directly, so it must be within that collection's range.
				ObjectItem discobj = this.MusicLib.AllDiscs[discNo];
				if(discobj.IsNull(Property.Duration))
					sec = -1;
				else
					sec = discobj.Duration;
			}
			else
			{
				TrackCollection tracks = (TrackCollection)this.MusicLib.AllDiscs[discNo].ChildItems;
				sec = tracks[trackNo].Duration;
			}

			return GetTimeString(sec);
		}
		/// <summary>残り時間の表示文字列 取得</summary>
		/// <param name="tracks">トラック一覧</param>
		/// <param name="trackNo">曲 No（０始まり）</param>
		/// <returns>Ex) xx'xx"</returns>
		public string GetTimeString(TrackCollection tracks, int trackNo)
		{
			int sec;
			// Unlike the overloads above, trackNo is always treated as a track index here, with no
			// disc-total case.
			if (tracks[trackNo].IsNull(Property.Duration ) )
				sec = -1;
			else
				sec = tracks[trackNo].Duration;

			return GetTimeString(sec);
		}
		/// <summary>
		/// Formats seconds as minutes and seconds, each padded to two digits. For example, 125
		/// gives 02'05", and 3725 gives 62'05" because minutes are not wrapped into hours. Any
		/// negative value gives --'--".
		/// </summary>
		public string GetTimeString(int sec)
		{
			string str;
			if (sec >= 0)
				str = string.Format("{0:00}'{1:00}\"", sec / 60, sec % 60);
			else
				str = "--'--\"";

			return str;
		}

		/// <summary>Playボタン 処理</summary>
		/// <param name="selTrack">選択トラック</param>
		public bool PlayClick(ArrayList selTrack)
		{
			int p, selno;
			bool ret = false;

			if(MLibWrap == null || CurrentTracks == null)
				return ret;

			// The first selected entry wins. Without a selection, the collection's current track
			// is used if it is positive; otherwise -1 is handed to the wrapper.
			if(selTrack.Count > 0)
				selno = (int)selTrack[0];
			else
			{
				p = CurrentTracks.CurrentTrack;
				if(p > 0)
					selno = p;
				else
					selno = -1;
			}

			ret = MLibWrap.Play(CurrentTracks, selno);
			if(ret)
				this.OnStatusChg(new StatusChgEventArgs(PlayStatus.Playing, -1));

			return ret;
		}
		//強制再生
		public bool PlayClick(ArrayList selTrack, bool compelF)
		{
			bool ret = false;

			// Without compelF this behaves exactly like PlayClick(selTrack). With it, the same
			// track choice goes to MLibWrap.PlayTrack instead of Play.
			if(!compelF)
				ret = PlayClick(selTrack);
			else 
			{
				if(MLibWrap == null || CurrentTracks == null)
					return ret;

				int p, selno;
				if(selTrack.Count > 0)
					selno = (int)selTrack[0];
				else
				{
					p = CurrentTracks.CurrentTrack;
					if(p > 0)
						selno = p;
					else
						selno = -1;
				}

				ret = MLibWrap.PlayTrack(CurrentTracks, selno);
				if(ret)
					this.OnStatusChg(new StatusChgEventArgs(PlayStatus.Playing, -1));
			}

			return ret;
		}
		/// <summary>
		/// Plays the given track number without looking at any selection, and reports Param 0
		/// instead of -1 on success.
		/// </summary>
		public bool PlayTrack(int trackNo)
		{
			bool ret = false;

			if(MLibWrap == null || CurrentTracks == null)
				return ret;

			ret = MLibWrap.Play(CurrentTracks, trackNo);
			if(ret)
				this.OnStatusChg(new StatusChgEventArgs(PlayStatus.Playing, 0));

			return ret;
		}

		/// <summary>Stopボタン クリック</summary>
		public bool StopClick()
		{			
			bool ret = false;

			if(MLibWrap == null)
				return ret;

			// Unlike the other controls, stop does not require CurrentTracks, so a null collection
			// is passed to the wrapper as is.
			ret = MLibWrap.Stop(CurrentTracks);
			if(ret)
				this.OnStatusChg(new StatusChgEventArgs(PlayStatus.Stopped, 0));

			return ret;
		}

		/// <summary>PausePlayボタン 処理</summary>
		/// <param name="selTrack">選択トラック</param>
		public bool PauseClick(ArrayList selTrack)
		{
			bool ret = false;
			PlayStatus Status = PlayStatus.Stopped;			

			if(MLibWrap == null || CurrentTracks == null)
				return ret;

			// The state is read from the library's own current collection, not from CurrentTracks;
			// with none, the state is treated as Stopped.
			if(this.MusicLib.CurrentTrackCollection != null)
				Status = this.MusicLib.CurrentTrackCollection.Status;
			
			// A paused collection is resumed and reported as Playing; any other state leads to a
			// pause request reported as Paused.
			if(Status == PlayStatus.Paused)
			{
				ret = MLibWrap.Unpause(CurrentTracks);
				if(ret)
					this.OnStatusChg(new StatusChgEventArgs(PlayStatus.Playing, -1));
			}
			else
			{
				int p, selno;
				// While playing, -1 is passed so the pause applies as is; from Stopped, the track
				// is chosen the same way as in PlayClick.
				if(Status == PlayStatus.Playing)
					selno = -1;
				else if(selTrack.Count > 0)
					selno = (int)selTrack[0];
				else
				{
					p = CurrentTracks.CurrentTrack;
					if(p > 0)
						selno = p;
					else
						selno = -1;
				}

				ret = MLibWrap.Pause(CurrentTracks, selno);
				if(ret)
					this.OnStatusChg(new StatusChgEventArgs(PlayStatus.Paused, -1));
			}

			return ret;
		}

		/// <summary>Nextボタン クリック</summary>
		public bool NextClick()
		{
			bool ret = false;

			if(MLibWrap == null || CurrentTracks == null)
				return ret;
			
			// Next, Prev and the fast-forward and rewind calls raise no StatusChg here; listeners
			// only see changes the library reports through its own status event.
			ret = MLibWrap.Next(CurrentTracks);

			return ret;
		}
		/// <summary>Prevボタン クリック</summary>
		public bool PrevClick()
		{
			bool ret = false;

			if(MLibWrap == null || CurrentTracks == null)
				return ret;
			
			ret = MLibWrap.Prev(CurrentTracks);

			return ret;
		}

		/// <summary>FFボタン 押す </summary>
		public bool FFDown()
		{
			bool ret = false;

			if(MLibWrap == null || CurrentTracks == null)
				return ret;

			Trace.WriteLine("FFDown");
			ret = MLibWrap.FastForward(CurrentTracks);

			return ret;
		}
		/// <summary>FRボタン 押す </summary>
		public bool FRDown()
		{
			bool ret = false;

			if(MLibWrap == null || CurrentTracks == null)
				return ret;

			Trace.WriteLine("FRDown");
			ret = MLibWrap.FastRewind(CurrentTracks);

			return ret;
		}
		/// <summary>FF/FRボタン 離す </summary>
		public bool FFFRUp()
		{
			bool ret = false;

			if(MLibWrap == null || CurrentTracks == null)
				return ret;

			Trace.WriteLine("FRUp");
			ret = MLibWrap.FastOff(CurrentTracks);

			return ret;
		}

		/// <summary>指定したクラスID情報の読み込み</summary>
		/// <param name="classData">取得クラスID</param>
		public void Reading(ObjectClass classData)
		{
			// This is forwarded without a null check on MusicLib.
			this.MusicLib.Reading(classData);
		}

		/// <summary>部分再生（シーク seek = ０～１００％）</summary>
		public bool Seek(int percent)
		{
			bool ret = false;

			if(MLibWrap == null || CurrentTracks == null)
				return ret;

			if(this.MusicLib.CurrentTrackCollection != null){
				// A seek is attempted only while the library's collection is playing or paused;
				// otherwise the method returns false.
				if(this.MusicLib.CurrentTrackCollection.Status == PlayStatus.Playing
					|| this.MusicLib.CurrentTrackCollection.Status == PlayStatus.Paused){
					int dur = this.MusicLib.CurrentTrackCollection[this.MusicLib.CurrentTrackCollection.CurrentTrack].Duration;

					// The offset is percent × duration × 10 relative to the current position. For
					// example, 50 percent of a 200-second track gives 50 × 200 × 10 = 100000.
					ret = MLibWrap.Seek(percent * dur * 10, System.IO.SeekOrigin.Current);
				}
			}

			return ret;
		}

		/// <summary>CDDB取得 処理</summary>
		/// <param name="objID">オブジェクトID</param>
		public bool CDDBSearch(int objID) 
		{
			bool ret = false;

			if(this.MusicLib == null || this.MusicLib.AllDiscs == null)
				return ret;
	
			// The object found for objID is cast to Disc, so the ID must belong to a disc.
			Disc discobj = (Disc)this.MusicLib.AllDiscs.GetItemFromObjectID(objID);

			// Only CD discs are looked up. The handler is attached before the request so
			// completion and selection callbacks arrive at discobj_CDDBGetEvent.
			if(discobj.ClassID == ObjectClass.CDDisc) {
				discobj.CDDBGetEvent+=new CDDBGetEventHandler(discobj_CDDBGetEvent);
				ret = discobj.GetCDDBInfo();
				this.CddbDisc = discobj;
			}

			return ret;	
		}
		/// <summary>CDDBGetEventハンドラ</summary> CDDB取得終了通知
		private void discobj_CDDBGetEvent(object sender, CDDBGetEventArgs args)
		{
			if(this.MusicLib == null || this.MusicLib.AllDiscs == null)
				return ;

			// On Finish, a zero match count shows an error dialog. In either case the disc
			// collection is then refreshed and DataUpdate is raised.
			if(args.Mode == CDDBGetMode.Finish){
				if(args.MatchedNum == 0){
					string title = MnResource.GetString("CDRip_ErrTitle");
					string btnok = MnResource.GetString("Dlg_OK");
					string msg = MnResource.GetString("CDRip_CDDBInfoERR");
					MessageBoxDlg dlg = new MessageBoxDlg(title, msg, "E", DialogResult.OK, "", DialogResult.OK, btnok);
					dlg.ShowDialog();
				}
				this.MusicLib.AllDiscs.Update();
				this.OnDataUpdate();
			}
			else if(args.Mode == CDDBGetMode.SelectDisc){
				//-----------------------------------------------------------------
				// Set CDDB Browse Dlg
				CDDBSel dlg = new CDDBSel(this.CddbDisc);
				DialogResult ret = dlg.ShowDialog();

				if(ret == DialogResult.OK){
					this.CddbDisc.SelectCDDBMatchDisc(dlg.SelNo);
					this.MusicLib.AllDiscs.Update();
					this.OnDataUpdate();
				}
			}
		}

		/// <summary>CDdText取得 処理</summary>
		/// <param name="objID">オブジェクトID</param>
		public bool CDtextSearch(int objID) 
		{
			bool ret = false;

			if(this.MusicLib == null || this.MusicLib.AllDiscs == null)
				return ret;
	
			Disc discobj = (Disc)this.MusicLib.AllDiscs.GetItemFromObjectID(objID);

			// Unlike CDDB, CD-Text is read in one call, and the refresh and DataUpdate follow
			// whether or not the read succeeded.
			if(discobj.ClassID == ObjectClass.CDDisc) {
				ret = discobj.GetCDTextInfo();
				this.MusicLib.AllDiscs.Update();
				this.OnDataUpdate();
			}

			return ret;
		}


		public delegate void DataUpdateEventHandler(object sender, EventArgs e);

		/// <summary>データ更新時のイベントハンドラ</summary>
		public event DataUpdateEventHandler DataUpdate
		{
			// Adding and removing handlers is serialised on the instance lock. Raising copies
			// nothing and only checks the field for null.
			add{ lock(this){ dataUpdateHandler += value; } }
			remove{ lock(this){ dataUpdateHandler -= value; } }
		}
		private void OnDataUpdate()
		{
			if(dataUpdateHandler != null){
				dataUpdateHandler(this, new EventArgs());
			}		
		}


		private void MusicLib_PlayTimerEvent(object sender, PlayTimerEventArgs args)
		{
			// Ticks arriving while the library has no current collection are dropped.
			if(this.MusicLib == null || this.MusicLib.CurrentTrackCollection == null)
				return;

			int current = args.Position;
			int trackTime = args.Duration;

			this.OnTimeUpdate(new TimeUpdateEventArgs(current, trackTime));
		}

		private void OnTimeUpdate(TimeUpdateEventArgs e)
		{
			if(timeUpdateHandler != null){
				timeUpdateHandler(this, e);
			}
		}
		/// <summary>
		/// Current carries the position and TrackTime the duration, both taken unchanged from the
		/// library's timer arguments.
		/// </summary>
		public class TimeUpdateEventArgs : EventArgs {
			int current;
			int trackTime;

			public TimeUpdateEventArgs(int sec, int track){
				this.Current = sec;
				this.TrackTime = track;
			}

			public int Current{
				set{this.current = value;}
				get{return this.current;}
			}
			public int TrackTime{
				set{this.trackTime = value;}
				get{return this.trackTime;}
			}
		}

		public delegate void TimeUpdateEventHandler(object sender, TimeUpdateEventArgs e);
		public event TimeUpdateEventHandler TimeUpdate
		{
			add{ lock(this){ timeUpdateHandler += value; } }
			remove{ lock(this){ timeUpdateHandler -= value; } }
		}

		#region プロパティ
		/// <summary>ディスクの全情報</summary>
		public DiscCollection AllDiscs
		{
			// Every collection property below returns null when no library is set, so callers must
			// handle null.
			get{ if(this.MusicLib == null) return null; return this.MusicLib.AllDiscs; }
		}

		/// <summary>アーティストの全情報</summary>
		public GroupObjectCollection AllArtists
		{
			get{ if(this.MusicLib == null) return null; return this.MusicLib.AllArtists; }
		}

		/// <summary>ジャンルの全情報</summary>
		public GroupObjectCollection AllGenres
		{
			get{ if(this.MusicLib == null) return null; return this.MusicLib.AllGenres; }
		}
		
		/// <summary>トラック（曲）の全情報</summary>
		public TrackCollection AllTracks
		{
			get{ if(this.MusicLib == null) return null; return this.MusicLib.AllTracks; }
		}

		/// <summary>クライアント情報の全情報</summary>
		public ClientCollection AllClients
		{
			get{ if(this.MusicLib == null) return null; return this.MusicLib.AllClients; }
		}

		/// <summary>アイテム情報の全情報</summary>
		public ObjectCollection AllItem
		{
			get{ if(this.MusicLib == null) return null; return this.MusicLib.AllItem; }
		}

		/// <summary>屋内機器プロファイル情報の全情報</summary>
		public ProfileCollection AllProfiles
		{
			get{ if(this.MusicLib == null) return null; return this.MusicLib.AllProfiles; }
		}

		/// <summary>プレイリスト情報の全情報 </summary>
		public PlayListCollection AllPlayLists
		{
			get{ if(this.MusicLib == null) return null; return this.MusicLib.AllPlayLists; }
		}

		/// <summary>コピー&ペースト情報</summary>
		public CutPasteInfo CutPaste
		{
			// With no library, a fresh empty CutPasteInfo (Unknown class, -1, no IDs) is returned,
			// and assignments are ignored.
			get{ if(this.MusicLib == null) return new CutPasteInfo(ObjectClass.Unknown, -1, (int[])null); return this.MusicLib.CutPaste; }
			set{ if(this.MusicLib != null) this.MusicLib.CutPaste = value; }
		}

		/// <summary>現在再生対象トラック</summary>
		public TrackCollection CurrentTracks
		{
			get { return currentTracks; }
			set { currentTracks = value; }
		}

		/// <summary>General情報</summary>
		public LocalFile GeneralFile
		{
			get{ if(this.MusicLib == null) return null; return this.MusicLib.GeneralFile; }
		}

		public VirtualMusicLibrary Mlib
		{
			get { return MusicLib; }
		}

		/// <summary>検索情報</summary>
		public SearchCollection Search
		{
			get{ if(this.MusicLib == null) return null; return this.MusicLib.Search; }
		}

		/// <summary>
		/// Set only by the second constructor (ATRAC3plus and the first ATRAC3plus bitrate);
		/// nothing in this class applies these values to playback.
		/// </summary>
		public Codec CodecType
		{
			get{ return this.codecType; }
			set{ codecType = value; }
		}

		public int CurBitrate
		{
			get{ return this.curBitrate; }
			set{ curBitrate = value; }
		}
		public ArrayList Atrac3Bitrate
		{
			get{ return A3bitrate; }
			set{ A3bitrate = value; }
		}
		public ArrayList Atrac3PlusBitrate
		{
			get{ return A3Pbitrate; }
			set{ A3Pbitrate = value; }
		}
		#endregion


		/// <summary>プレイステートイベント</summary>
		private void MusicLib_StatusChangeEvent(object sender, StatusChangeEventArgs args)
		{
			// Library status changes are passed on with their status and parameter unchanged,
			// alongside the ones raised by the play, pause and stop controls.
			this.OnStatusChg(new StatusChgEventArgs(args.Status, args.Param));
		}

		/// <summary>プレイステートイベント 生成</summary>
		private void OnStatusChg(StatusChgEventArgs e)
		{
			if(statusChgHandler != null){
				statusChgHandler(this, e);
			}
		}
		/// <summary>プレイステートイベント型</summary>
		public class StatusChgEventArgs : EventArgs {
			PlayStatus st;
			int pa;

			public StatusChgEventArgs(PlayStatus s, int p){
				this.st = s;
				this.pa = p;
			}			
			public PlayStatus Status{
				set{this.st = value;}
				get{return this.st;}
			}
			public int Param{
				set{this.pa = value;}
				get{return this.pa;}
			}
		}
		public delegate void StatusChgEventHandler(object sender, StatusChgEventArgs e);
		public event StatusChgEventHandler StatusChg
		{
			add{ lock(this){ statusChgHandler += value; } }
			remove{ lock(this){ statusChgHandler -= value; } }
		}

	}
}
