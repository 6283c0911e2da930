/*
 * Keeps the list of web radio stations in the shared database and drives station switching and
 * playback on background threads. Each start method stores the target row in CurrentIndex, then a
 * worker builds a StationParam from that station's URL and text encoding, clears the previously
 * loaded program collection, and loads and sometimes plays the station's own ProgramCollection.
 * PPCollection and CurrentIndex are shared by every worker, so the Wait and cancel methods, and
 * the thread status properties, are how callers order these steps. Add, delete and move calls keep
 * CurrentIndex pointing at the same station after rows shift. A separate loader reads a preset
 * station list from a UTF-8 text file.
 */
namespace NordaLio.MusicServer.Library.McVirtualMan {

using System;
using System.Diagnostics;
using System.Text;
using System.IO;
using System.Threading;

public class StationCollection : ObjectCollection
{
	/// <summary>
	/// Program collection of the station currently loaded for playback; each load path clears the
	/// old one with clearStop before adopting the new station's ProgramItems.
	/// </summary>
	private ProgramCollection PPCollection;
	/// <summary>
	/// Each thread field stays non-null after start until a Wait, cancel or restart clears it,
	/// which is what the Status properties report.
	/// </summary>
	public Thread StationChangePlayThread;		// プログラムコレクションのスレッド
	public Thread StationReadInitThread;		// プログラムコレクションのスレッド
	public Thread StationReadInitPlayThread;	// プログラムコレクションのスレッド
	/// <summary>
	/// Program number that StatuionChangePlaySub plays; SSCollectionPlay sets it, and the load
	/// paths lower it to MaxPrograms when it is larger.
	/// </summary>
	private int SetCurrentProgram;	// SSCollectionPlay()のメソッドで使う

	/// <summary>
	/// Stays -1 until read_default succeeds, then holds the number of named presets kept.
	/// </summary>
	public int Default_stcount=-1;

	/// <summary>
	/// One preset entry read by read_default; the encoding falls back to AsxEncoding.Default when a
	/// line has no TEXT field.
	/// </summary>
	public struct Web_station
	{
		public string Web_STname;
		public string Web_URL;
		public AsxEncoding Web_TxtCodec;
	}

	public Web_station[] Default_st;

	/// <summary>
	/// Row index of the selected station, -1 when none; the worker threads read it through
	/// this[CurrentIndex].
	/// </summary>
	private int CurrentIndex;

	// コンストラクタ
	internal StationCollection( VirtualWebRadio ppvWebRadio ) : base( ppvWebRadio )
	{
		PCollectionID = ObjectClass.Station;

		// Starts with no station selected, so CurrentStation reports -1 until a start method sets
		// an index.
		CurrentIndex = -1;
	}

	//特定のオブジェクトIDのStatinItemを取得する
	public override ObjectItem GetItemFromObjectID( int ObjectID )
	{
		// Any object class in the switch is wrapped in the one cached StationItem, so each call
		// overwrites the object returned by the previous call; an unlisted class returns null with
		// NoError, and an unknown ID gives InvalidArg.
		Error = ErrorCode.NoError;
		ObjectItem retItem = null;
		NordaLio.MusicServer.Library.McDatabase.DataItem item = Collection.GetItemFromObjectID( ObjectID );

		if( item != null )
		{
			ObjectClass classid = ( ObjectClass ) item.ObjectClassID;
			switch( classid )
			{
			case ObjectClass.Track:
			case ObjectClass.CDDisc:
			case ObjectClass.ImportDisc:
			case ObjectClass.NormalPlayList:
			case ObjectClass.FavoritePlayList:
			case ObjectClass.SmartPlayList:
			case ObjectClass.Station:
			case ObjectClass.Profile:
			case ObjectClass.Client:
				if( StationItem == null )
				{
					StationItem = new Station( WebRadio );
				}
				StationItem.Set( item );
				retItem = StationItem;
				break;
            default:
                break;
			}
		}
		else
		{
			Error = ErrorCode.InvalidArg;
		}

		return retItem;
	}

	// デフォルトBANDの場所を読む
	public void read_default( string FilePath )
	{
		// Each line holds comma-separated KEY=VALUE fields and must have at least five of them,
		// e.g. "BAND=x,AREA=y,STNAME=A,URL=u,TEXT=t" gives a preset named A; BAND and AREA are
		// read past.
		Error = ErrorCode.NoError;

		if (System.IO.File.Exists(FilePath))
		{
			System.IO.StreamReader sr=new System.IO.StreamReader(FilePath, System.Text.Encoding.UTF8);
			string oneline = null;
			int index=0;
			Web_station[] tw_st;
			// Scratch buffer with room for 99 entries; only the named ones are copied into
			// Default_st afterwards.
			tw_st = new Web_station[99];
			string [] fields = null;
			string [] Meta = null;

			while (sr.Peek() >= 0) // peek stream returns -1 when end of stream
			{
				tw_st[index].Web_TxtCodec = AsxEncoding.Default; // for more safety
				oneline = sr.ReadLine();
				fields = oneline.Split(',');                                    
				for (int i=0;i<5;i++)
				{
					// Splitting into at most two parts keeps any '=' inside a value, such as a URL
					// query, in Meta[1].
					Meta = fields[i].Split(new char[] { '=' }, 2);

					switch(Meta[0])
					{
					case "BAND":
					case "AREA":
						break;
					case "STNAME":
						tw_st[index].Web_STname = Meta[1];
						break;
					case "URL":
						tw_st[index].Web_URL = Meta[1];
						break;
					case "TEXT":
						tw_st[index].Web_TxtCodec = VirtualWebRadio.ConvertTextEncode(Meta[1]);
						break;
					}
				}
				// A line with a blank or missing STNAME does not advance index, so the next line
				// reuses the same slot.
				if (tw_st[index].Web_STname != null && tw_st[index].Web_STname.Trim() != "")
					index++;
				Thread.Sleep(10);
			}
			Default_stcount = index;
			// Trims the result to the exact count, e.g. three named lines give a three-element
			// Default_st.
			Default_st = new  Web_station[index];
			for (int i=0;i<index;i++)
			{
				Default_st[i] = tw_st[i];
			}

			sr.Close();
		}
		else
		{
			Trace.WriteLine("ファイルのOPENに失敗");
			Error = McVirtualMan.ErrorCode.FileNoExist;
		}
	}

	public Station AddStation( StationParam station )
	{
		Error = ErrorCode.NoError;

		// Refuses a new station once Count reaches VirtualWebRadio.MaxmumStation, returning null
		// with StationMaxOver.
		if( Count >= VirtualWebRadio.MaxmumStation )
		{
			// Station最大数に達している場合
			Error = ErrorCode.StationMaxOver;
			return null;
		}

		Station retItem = ( Station ) AddItem( ObjectClass.Station );
		if( retItem != null )
		{
			retItem.Title1 = station.Title1;
			retItem.Title2 = station.Title2;
			retItem.URL    = station.URL;
			retItem.TextEncode = station.TextEncode;

			// Registers the new object ID in containment list 0 at index Collection.Count - 1
			// before saving.
			Collection.AddContainment( 0, Collection.Count - 1, retItem.ObjectID );
			// Runs this class's Update override, so the new title passes through DoublePrevention
			// before the database write.
			Update();

			// WebRadioのリストを更新する
			if( WebRadio != null )
			{
				WebRadio.Reading();
			}
		}
		else
		{
			Error = ErrorCode.DatabaseError;
		}

		return retItem;
	}

	public bool DeleteStation( int index )
	{
		Error = ErrorCode.NoError;
		bool ret = true;
		try
		{
			// Playback is stopped only when the row being removed is the selected one and its
			// program collection is neither Stopped nor in Error.
			if( index == CurrentIndex &&
				this.PPCollection != null &&
				this.PPCollection.Status != PlayStatus.Stopped &&
				this.PPCollection.Status != PlayStatus.Error
			)
			{
				// 現在放送中のstationを削除する場合は、放送を停止する
				this.PPCollection.StopCurrentOff();
			}

			// The ID is read before deletion because the row at this index is gone afterwards.
			int StationID = Collection[index].ObjectID;

			Collection.DeleteItemFromObjectID( StationID );
			Collection.Update();

			if( WebRadio != null )
			{
				WebRadio.Reading();
			}

			// currentstationid の面倒を見る
			if( index == CurrentIndex )
			{
				CurrentIndex = -1;
				if( WebRadio != null )
				{
					WebRadio.SetCurrentStationID(-1, null);
				}
			}
			else if( index < CurrentIndex )
			{
				CurrentIndex--;
				if( WebRadio != null )
				{
					WebRadio.SetCurrentStationID( this[CurrentIndex].ObjectID, ((Station)this[CurrentIndex]).ProgramItems );
				}
			}
		}
		catch( System.Exception )
		{
			Error = ErrorCode.DatabaseError;
			ret = false;
		}

		return ret;
	}

	public bool MoveStation( int oldindex, int newindex )
	{
		Error = ErrorCode.NoError;
		bool ret = true;
		try
		{
			// Reorders containment list 0 first, so the ID check below reads the row that now sits
			// at CurrentIndex.
			Collection.MoveContainment(0, oldindex, newindex);
			Collection.Update();

			// currentstationid の面倒を見る
			if( CurrentIndex != -1 && (this[CurrentIndex].ObjectID == WebRadio.CurrentStationID) )
			{
				if( oldindex == CurrentIndex )
				{
					CurrentIndex = newindex;
				}
				else if( newindex == CurrentIndex )
				{
					if( oldindex < CurrentIndex ) CurrentIndex--; else CurrentIndex++;
				}
				// 移動元と移動先にCurrentIndexをまたがせた移動
				else if( oldindex < CurrentIndex && CurrentIndex < newindex ) // 元newindexをCurrentIndexの後ろ側に移動
				{
					CurrentIndex--;
				}
				// 移動元と移動先にCurrentIndexをまたがせた移動
				else if( oldindex > CurrentIndex && CurrentIndex > newindex ) // 元newindexをCurrentIndexの前側に移動
				{
					CurrentIndex++;
				}
			}
		}
		catch( System.Exception )
		{
			Error = ErrorCode.DatabaseError;
			ret = false;
		}

		return ret;
	}

	// 現在再生中のStation
	public int CurrentStation
	{
		// Returns CurrentIndex only when it points at the station WebRadio reports and that
		// station's programs are Playing; loading, stopped or paused stations give -1.
		get
		{
			int retIndex = -1;

			if( WebRadio != null )
			{
				if(
					CurrentIndex != -1 &&
					this[CurrentIndex].ObjectID == WebRadio.CurrentStationID
				)
				{
					ProgramCollection DPPCollection = ((Station)this[CurrentIndex]).ProgramItems;
					if( 
						DPPCollection != null &&
						DPPCollection.Status == PlayStatus.Playing 
					)
					{
						retIndex = CurrentIndex; // 放送中
					}
				}
			}

	        return retIndex;
	    }
	}

	public int CurrentStationID
	{
		// -1 when no WebRadio is attached; otherwise the ID WebRadio holds, which may name a
		// station not in this collection's rows.
		get
		{
			int retStationID = -1;

			if( WebRadio != null )
			{
				retStationID = WebRadio.CurrentStationID;
			}

			return retStationID;
		}
	}

	/// <summary>
	/// True means the worker was started, not that reading finished; use WaitStationReadInitThread
	/// or StatusStationReadInitThread to learn when it ends.
	/// </summary>
	public bool StationReadInit()
	{
		Error = ErrorCode.NoError;

		// The three guards refuse to start while the loaded collection forbids it, while its ASX
		// reader runs, or while a previous read worker is alive, all with NowReading.
		if( this.PPCollection != null && this.PPCollection.IsProhibitionStatus() )
		{
			Error = ErrorCode.NowReading;
			return false;
		}
		if( this.PPCollection != null && this.PPCollection.StatusAsxReadThread == ThreadStatus.progress )
		{
			Error = ErrorCode.NowReading;
			return false;
		}
	    if( StationReadInitThread != null && StationReadInitThread.IsAlive )
	    {
			Error = ErrorCode.NowReading;
			return false;
		}

		StationReadInitThread = new Thread( new ThreadStart( real_StationReadInit ) );
		StationReadInitThread.Name = "StationReadInitThread";
		StationReadInitThread.Start();
		return true;
	}

	/// <summary>
	/// Loads the selected station's program list without starting playback, ending with SetAMSStop.
	/// </summary>
	private void real_StationReadInit()
	{
		string filepath = ( ( Station )this[CurrentIndex] ).URL;	// ASXのURL
		StationParam asxitem = new StationParam("","","",AsxEncoding.Default);	// ProgramCollectionに渡すASX情報
		asxitem.URL = filepath;
		asxitem.TextEncode = ( ( Station )this[CurrentIndex] ).TextEncode;

		// ここで今までのPPCollectionのクラスを消去
		if( PPCollection != null )
		{
			// The previous station's collection is stopped and released before the new one is
			// adopted, so only one station's programs are loaded at a time.
			this.PPCollection.clearStop();
			this.PPCollection = null;
		}

		// PPCollectionにStationのProgramCollectionを代入
		if( WebRadio != null )
		{
			WebRadio.SetCurrentStationID( this[CurrentIndex].ObjectID, ( ( Station )this[CurrentIndex] ).ProgramItems );
		}
		PPCollection = ( ( Station )this[CurrentIndex] ).ProgramItems;
		PPCollection.SetParentStationID(this[CurrentIndex].ObjectID);

		if( PPCollection != null ) PPCollection.ASXReadedFlgInfo = true;

		// init reads the ASX; WaitAsxReadThread then blocks this worker until that reader ends, so
		// MaxPrograms is valid afterwards.
		if( PPCollection != null && PPCollection.init( asxitem, true ) )
		{
			// 実際のプログラムがゲットできるタイミングでは、ASXにたいする値はまだとれていないので、ここでとる。
			if( PPCollection != null ) PPCollection.WaitAsxReadThread();
			if( PPCollection != null ) PPCollection.ASXReadedFlgInfo = true;

			// A negative MaxPrograms ends the worker here, leaving the field set, so
			// StatusStationReadInitThread reports end rather than still.
			if( PPCollection != null && PPCollection.MaxPrograms < 0 ) return;

			// Clamps the saved program number, e.g. SetCurrentProgram 5 with MaxPrograms 3 becomes
			// 3; smaller values are left as they are.
			if( PPCollection != null && SetCurrentProgram > PPCollection.MaxPrograms ) // より大きくないと代入しない
			{
				if( PPCollection != null ) SetCurrentProgram = PPCollection.MaxPrograms;
			}

			if( PPCollection != null )
			{
				PPCollection.SetAMSStop();
			}
		}
		// Clearing the field makes StatusStationReadInitThread report still once this worker
		// completes normally.
		StationReadInitThread = null;
	}

	public bool StationReadInit( int index )
	{
		// CurrentIndex is stored before the guards run, so it changes even when the call returns
		// false.
		CurrentIndex = index;
		return StationReadInit();
	}

	/// <summary>
	/// Like StationReadInit but reports NowConnecting, does not check the ASX reader status, and
	/// plays once loading ends.
	/// </summary>
	public bool StationReadInitPlay()
	{
		Error = ErrorCode.NoError;

		if( this.PPCollection != null && this.PPCollection.IsProhibitionStatus() )
		{
			Error = ErrorCode.NowConnecting;
			return false;
		}
	    if( StationReadInitPlayThread != null && StationReadInitPlayThread.IsAlive )
	    {
			Error = ErrorCode.NowConnecting;
			return false;
		}

		StationReadInitPlayThread = new Thread( new ThreadStart( real_StationReadInitPlay ) );
		StationReadInitPlayThread.Name = "StationReadInitPlayThread";
		StationReadInitPlayThread.Start();
		return true;
	}

	/// <summary>
	/// Unlike real_StationReadInit, this resets SelectProgram to -1 and plays the collection's
	/// CurrentProgram instead of SetCurrentProgram; the thread field is not cleared at the end.
	/// </summary>
	private void real_StationReadInitPlay()
	{
		string filepath = ( ( Station )this[CurrentIndex] ).URL;	// ASXのURL
		StationParam asxitem = new StationParam("","","",AsxEncoding.Default);	// ProgramCollectionに渡すASX情報
		asxitem.URL = filepath;
		asxitem.TextEncode = ( ( Station )this[CurrentIndex] ).TextEncode;

		// ここで今までのPPCollectionのクラスを消去
		if( PPCollection != null )
		{
			this.PPCollection.clearStop();
			this.PPCollection = null;
		}

		// PPCollectionにStationのProgramCollectionを代入
		if( WebRadio != null )
		{
			WebRadio.SetCurrentStationID( this[CurrentIndex].ObjectID, ( ( Station )this[CurrentIndex] ).ProgramItems );
		}
		PPCollection = ( ( Station )this[CurrentIndex] ).ProgramItems;
		PPCollection.SelectProgram = -1;
		PPCollection.SetParentStationID(this[CurrentIndex].ObjectID);
		// Flag stays false while the ASX is read and becomes true only after the reader thread is
		// joined.
		if( PPCollection != null ) PPCollection.ASXReadedFlgInfo = false;
		if( PPCollection != null && PPCollection.init( asxitem, true ) )
		{
			// 実際のプログラムがゲットできるタイミングでは、ASXにたいする値はまだとれていないので、ここでとる。
			if( PPCollection != null ) PPCollection.WaitAsxReadThread();
			if( PPCollection != null ) PPCollection.ASXReadedFlgInfo = true;

			if( PPCollection != null && PPCollection.MaxPrograms < 0 ) return;

			if( PPCollection != null && SetCurrentProgram > PPCollection.MaxPrograms ) // より大きくないと代入しない
			{
				if( PPCollection != null ) SetCurrentProgram = PPCollection.MaxPrograms;
			}

			// ここはUIの動作スレッドではないのでOK

			if( PPCollection != null ) PPCollection.ASXReadedFlgInfo = true;
			if( PPCollection != null ) PPCollection.PlayProgram( PPCollection.CurrentProgram, true );
		}
	}

	public bool StationReadInitPlay( int index )
	{
		Error = ErrorCode.NoError;

		// Out-of-range indexes are refused with InvalidArg and leave CurrentIndex unchanged.
		if( index >= 0 && index < this.Count )
		{
			CurrentIndex = index;
			return StationReadInitPlay();
		}

		Error = ErrorCode.InvalidArg;
		return false;
	}

	public bool StationChange()
	{
		Error = ErrorCode.NoError;

		// Any previous change worker is aborted rather than waited for, so only the latest request
		// runs.
		if( StationChangePlayThread != null && StationChangePlayThread.IsAlive )
		{
			StationChangePlayThread.Abort();
			StationChangePlayThread = null;
		}

		StationChangePlayThread = new Thread( new ThreadStart( real_StationChange ) );
		StationChangePlayThread.Name = "StationChangePlayThread";
		StationChangePlayThread.Start();
		return true;
	}

	private void real_StationChange()
	{
		// Does nothing when no collection is loaded or its player is in one of the listed
		// connecting, buffering or pausing states; any other state drops the cached StationItem
		// and stops and releases the collection.
		if( PPCollection != null )
		{
			switch( PPCollection.WMTStatus )
			{
			case RenmeVex.McWMT_STATUS.McWMT_NONE:
			case RenmeVex.McWMT_STATUS.McWMT_LOCATING:
			case RenmeVex.McWMT_STATUS.McWMT_OPENED:
			case RenmeVex.McWMT_STATUS.McWMT_BUFFERING_START:
			case RenmeVex.McWMT_STATUS.McWMT_CONNECTING:
			case RenmeVex.McWMT_STATUS.McWMT_RECONNECT_START:
			case RenmeVex.McWMT_STATUS.McWMT_RECONNECT_END:
			case RenmeVex.McWMT_STATUS.McWMT_PAUSE:
			case RenmeVex.McWMT_STATUS.McWMT_TO_PAUSE_OPENING:
			case RenmeVex.McWMT_STATUS.McWMT_TO_PAUSE_START:
				return;
			default:
				break;
			}

			this.StationItem = null;

			if( PPCollection != null )
			{
				PPCollection.clearStop();
			}
			if( PPCollection != null )
			{
				PPCollection = null;
			}
		}
	}

	public bool StationChangePlay( int index )
	{
		Error = ErrorCode.NoError;

		// Returns true without work when that station is already playing; since CurrentStation is
		// -1 when nothing plays, passing -1 also returns early.
		if( CurrentStation == index ) return true;

		CurrentIndex = index;
		return StationChangePlay();
	}

	public bool StationChangePlay()
	{
		Error = ErrorCode.NoError;

		if( StationChangePlayThread != null && StationChangePlayThread.IsAlive )
		{
			StationChangePlayThread.Abort();
			StationChangePlayThread = null;
		}

		StationChangePlayThread = new Thread( new ThreadStart( real_StationChangePlay ) );
		StationChangePlayThread.Name = "StationChangePlayThread";
		StationChangePlayThread.Start();
		return true;
	}

	/// <summary>
	/// In the listed player states the new station is loaded and played through
	/// StatuionChangePlaySub; in any other state the old collection is only torn down; with no
	/// collection loaded nothing happens.
	/// </summary>
	private void real_StationChangePlay()
	{
		if( PPCollection != null )
		{
			switch( PPCollection.WMTStatus )
			{
			case RenmeVex.McWMT_STATUS.McWMT_NONE:
			case RenmeVex.McWMT_STATUS.McWMT_LOCATING:
			case RenmeVex.McWMT_STATUS.McWMT_OPENED:
			case RenmeVex.McWMT_STATUS.McWMT_BUFFERING_START:
			case RenmeVex.McWMT_STATUS.McWMT_CONNECTING:
			case RenmeVex.McWMT_STATUS.McWMT_RECONNECT_START:
			case RenmeVex.McWMT_STATUS.McWMT_RECONNECT_END:
			case RenmeVex.McWMT_STATUS.McWMT_PAUSE:
			case RenmeVex.McWMT_STATUS.McWMT_TO_PAUSE_OPENING:
			case RenmeVex.McWMT_STATUS.McWMT_TO_PAUSE_START:
				StatuionChangePlaySub();
				break;
			default:
				this.StationItem = null;
				if( PPCollection != null )
				{
					PPCollection.clearStop();
				}
				if( PPCollection != null )
				{
					PPCollection = null;
				}
				break;
			}
		}
	}

	private bool StatuionChangePlaySub()
	{
		bool retbool = false;

		if( PPCollection != null )
        {
			switch( PPCollection.WMTStatus )
			{
			case RenmeVex.McWMT_STATUS.McWMT_NONE:
			case RenmeVex.McWMT_STATUS.McWMT_CONNECTING:
			case RenmeVex.McWMT_STATUS.McWMT_PAUSE:
				// Stops the player and polls every 100 ms for CLOSED; after about 32 polls
				// (roughly 3.2 s) the collection is forced off with clearStop and dropped.
				if( PPCollection != null ) PPCollection.Stop();

				int count = 0;
				while( PPCollection.WMTStatus != RenmeVex.McWMT_STATUS.McWMT_CLOSED )
				{
					Trace.WriteLine( "Stop Wait" );
					Thread.Sleep( 100 );
					if( count > 30 )
					{
						if( PPCollection != null ) PPCollection.clearStop();
						if( PPCollection != null )
						{
							PPCollection = null;
						}
						break;
					}
					count++;
				}
				break;
			}

			// The URL and encoding come from the row at CurrentIndex, which StationChangePlay(int)
			// stored before starting the worker.
			string filepath = ( ( Station )this[CurrentIndex] ).URL;	// ASXのURL
			StationParam asxitem = new StationParam("","","",AsxEncoding.Default);	// ProgramCollectionに渡すASX情報
			asxitem.URL = filepath;
			asxitem.TextEncode = ( ( Station )this[CurrentIndex] ).TextEncode;

			// ここで今までのPPCollectionのクラスを消去
			if( PPCollection != null )
			{
				this.PPCollection.clearStop();
				this.PPCollection = null;
			}

			// PPCollectionにStationのProgramCollectionを代入
			PPCollection = ( ( Station )this[CurrentIndex] ).ProgramItems;
			// Here the collection is adopted before WebRadio is told the new station, the reverse
			// of the two read paths.
			PPCollection.SetParentStationID(this[CurrentIndex].ObjectID);

			if( WebRadio != null )
			{
				WebRadio.SetCurrentStationID( this[CurrentIndex].ObjectID, ( ( Station )this[CurrentIndex] ).ProgramItems );
			}

			if( PPCollection != null ) PPCollection.ASXReadedFlgInfo = false;
			// init is called without the second argument the read paths pass, and playback starts
			// with SetCurrentProgram after the clamp below.
			if( PPCollection != null && PPCollection.init( asxitem ) )
			{
				// 実際のプログラムがゲットできるタイミングでは、ASXにたいする値はまだとれていないので、ここでとる。
				if( PPCollection != null ) PPCollection.WaitAsxReadThread();
				if( PPCollection != null ) PPCollection.ASXReadedFlgInfo = true;

				if( PPCollection != null && PPCollection.MaxPrograms < 0 )
				{
					retbool = false;
					return retbool;
				}

				if( PPCollection != null && SetCurrentProgram > PPCollection.MaxPrograms ) // より大きくないと代入しない
				{
					if( PPCollection != null ) SetCurrentProgram = PPCollection.MaxPrograms;
				}

				// ここはUIの動作スレッドではないのでOK
				if( PPCollection != null ) PPCollection.PlayProgram( SetCurrentProgram );
			}

			if( PPCollection != null ) PPCollection.ASXReadedFlgInfo = true;

        }

		return retbool;
	}

	// MasterMemoryの再生を開始する、SSCollectionの組み込み
	public bool SSCollectionPlay( int programNo )
	{
		Error = ErrorCode.NoError;
		SetCurrentProgram = programNo;
		return StatuionChangePlaySub();
	}

	// 正常終了の確認のためにJoinを使う。Play+Abortを使っていた
	public void WaitStationChangePlayThread()
	{
		Error = ErrorCode.NoError;
		if( StationChangePlayThread != null && StationChangePlayThread.IsAlive )
		{
			StationChangePlayThread.Join();
			StationChangePlayThread = null;
		}
	}

	// 正常終了の確認のためにJoinを使う。Play+Abortを使っていた
	public void WaitStationReadInitThread()
	{
		Error = ErrorCode.NoError;
		if( StationReadInitThread != null && StationReadInitThread.IsAlive )
		{
			StationReadInitThread.Join();
			StationReadInitThread = null;
		}
	}

	// 正常終了の確認のためにJoinを使う。Play+Abortを使っていた
	public void WaitStationReadInitPlayThread()
	{
		Error = ErrorCode.NoError;
		if( StationReadInitPlayThread != null && StationReadInitPlayThread.IsAlive )
		{
			StationReadInitPlayThread.Join();
			StationReadInitPlayThread = null;
		}
	}

	/// <summary>
	/// still means no worker recorded, progress means alive, end means a recorded worker has
	/// finished.
	/// </summary>
	public ThreadStatus StatusStationChangePlayThread
	{
		get
		{
			ThreadStatus ret = ThreadStatus.still;
			if( StationChangePlayThread != null )
			{
				if( StationChangePlayThread.IsAlive )
				{
					ret = ThreadStatus.progress;
				}
				else
				{
					ret = ThreadStatus.end;
				}
			}
			return ret;
		}
	}

	public ThreadStatus StatusStationReadInitThread
	{
		get
		{
			ThreadStatus ret = ThreadStatus.still;
			if( StationReadInitThread != null )
			{
				if( StationReadInitThread.IsAlive )
				{
					ret = ThreadStatus.progress;
				}
				else
				{
					ret = ThreadStatus.end;
				}
			}
			return ret;
		}
	}

	public ThreadStatus StatusStationReadInitPlayThread
	{
		get
		{
			ThreadStatus ret = ThreadStatus.still;
			if( StationReadInitPlayThread != null )
			{
				if( StationReadInitPlayThread.IsAlive )
				{
					ret = ThreadStatus.progress;
				}
				else
				{
					ret = ThreadStatus.end;
				}
			}
			return ret;
		}
	}

	// StationChangePlayThread キャンセル
	public void cancelStationChangePlayThread()
	{
		Error = ErrorCode.NoError;
		if( StationChangePlayThread != null && StationChangePlayThread.IsAlive )
		{
			StationChangePlayThread.Abort();
		}
		StationChangePlayThread = null;
	}

	// StationReadInitThread キャンセル
	public void cancelStationReadInitThread()
	{
		Error = ErrorCode.NoError;
		if( StationReadInitThread != null && StationReadInitThread.IsAlive )
		{
			StationReadInitThread.Abort();
		}
		StationReadInitThread = null;
	}

	// StationReadInitPlayThread キャンセル
	public void cancelStationReadInitPlayThread()
	{
		Error = ErrorCode.NoError;
		if( StationReadInitPlayThread != null && StationReadInitPlayThread.IsAlive )
		{
			StationReadInitPlayThread.Abort();
		}
		StationReadInitPlayThread = null;
	}

	/// <summary>
	/// The returned collection shares WebRadio but starts with CurrentIndex -1 and no loaded
	/// programs, so playback state is not carried over.
	/// </summary>
	public override ObjectCollection GetFilterCollection( FilterOperation filter, SortOperation sort )
	{
		Error = ErrorCode.NoError;

		NordaLio.MusicServer.Library.McDatabase.DataItemCollection DataStationCollection = GetConditionalCollection( filter, sort );

		ObjectCollection retCollection = new StationCollection(WebRadio);
		

		retCollection.Set( DataStationCollection );

		return retCollection;
	}

	public override bool Update()
	{
		Error = ErrorCode.NoError;
		bool ret = true;
		// DB上で駆動しているオブジェクトをDBに書き込んで、
		// その内容をコレクションに反映させる
		// saveする前にカウントを取っておく．
		System.Data.DataRowState rowstate;
		Station dtitem = null;
		ObjectCollection objCollection = null;
		// The count is taken before saving, as the comment above says, and only rows whose state
		// is Modified are checked.
		int allitemcount = this.Count;

		try
		{
			objCollection = WebRadio.AllItem;
			for (int i = 0; i < allitemcount; i++)
			{
				rowstate = this.Collection[i].RowState;
				if (rowstate == System.Data.DataRowState.Modified)
				{
					dtitem = (Station)this[i];
					ObjectItem objitem = objCollection.GetItemFromObjectID(dtitem.ObjectID);
					// Title1 goes through DoublePrevention when WebRadio.AllItem lacks the ID,
					// holds a null title, or holds a different title.
					if(
						objitem == null ||
						objitem.IsNull(Property.Title1) ||
						dtitem.Title1 != objitem.Title1
					)
					{
						dtitem.Title1 = DoublePrevention(dtitem.ObjectID, Property.Title1, dtitem.Title1);
					}
				}
			}
			Collection.Update();
		}
		catch( System.Exception )
		{
			Error = ErrorCode.DatabaseError;
			ret = false;
		}

		return ret;
	}

}
}
