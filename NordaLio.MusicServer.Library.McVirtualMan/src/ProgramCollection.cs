/*
 * Holds the track list of one web-radio station and drives playback through a COM media wrapper.
 * init reads an ASX playlist into a Program array on a worker thread. PlayProgram, Stop, Next and
 * Prev mostly start a named worker thread and return, and those workers branch on the wrapper's
 * last reported status. The wrapper's status and buffering callbacks are turned into this class's
 * StatusChange, Buffring and WebPlayTimer events; statuses go through a queue that a single
 * SendStatus thread delivers in order. Fields such as WMTStatus, WebStatus, PCurrentProgram,
 * ProgramNO and the stop flags are read and written by several of these threads.
 */
using System;
using System.Collections;
using System.Threading;
using System.Diagnostics;
using System.Runtime.InteropServices;

using System.Windows.Forms;

using NordaLio.MusicServer.Library.McAsxReader;
using RenmeVex;

namespace  NordaLio.MusicServer.Library.McVirtualMan
{
	// **********************************************************
	// プログラムクラスコレクション
	// **********************************************************
	public partial class ProgramCollection
	{
		/// <summary>
		/// Milliseconds passed, cast to uint, to each Open2 call in real_open, so one attempt can
		/// block a worker for up to this long.
		/// </summary>
		private	const int	WMF_TIMEOUT   = 10000;		//WMFのtimeout Time
		/// <summary>
		/// Milliseconds passed to every ASX_open overload in real_init.
		/// </summary>
		private const int	ASX_TIMEOUT   = 10000;		//ＡＳＸのtimeout Time
		/// <summary>
		/// Milliseconds that ReconnectProc waits for McWMT_RECONNECT_START after a client
		/// disconnect before it forces a stop.
		/// </summary>
		private const int   RECONNECT_TIMEOUT = 5000;	//リコネクト開始からのタイムアウト時間
		/// <summary>
		/// Upper bound on Open2 attempts for an entry's first reference in real_open; a first
		/// UnauthorizedAccessException on the last attempt adds one more (traced there).
		/// </summary>
		private	const int	WMF_OPEN_RETRY_COUNT = 5;	//Openタイムアウト時のリトライ回数

		/// <summary>
		/// Backing delegates that the add accessors further down guard against duplicates. These
		/// fields are public too, so code that subscribes to them directly bypasses that check. The
		/// notifier threads invoke them directly.
		/// </summary>
		public   event StatusChangeEventHandler PStatusChangeEvent;
		public   event BuffringEventHandler	PBuffringEvent;
		public   event WebPlayTimerEventHandler PWebPlayTimerEvent;

		/// <summary>
		/// The owning radio. It supplies the current station ID, the proxy settings and the play
		/// and repeat modes read by the Next and Prev helpers.
		/// </summary>
		private VirtualWebRadio WebRadio;

		/// <summary>
		/// Play state sent to listeners. Status reports it only while this collection's station is
		/// the radio's current one; otherwise Status reports Stopped.
		/// </summary>
		PlayStatus	WebStatus		= PlayStatus.Stopped;
		/// <summary>
		/// Set through SetParentStationID and compared with WebRadio.CurrentStationID, so that
		/// MaxPrograms, CurrentProgram and Status answer for this collection only while its station
		/// is current.
		/// </summary>
		int			PParentStationID= -1;

		private		NordaLio.MusicServer.Library.McAsxReader.McAsxReader	WebRead   = null;
		private		RenmeVex.WmfWrapper								WebPlay	  = null;

		/// <summary>
		/// The delegate instances are kept in fields so that exit, clearStop and real_Stop can
		/// detach the same instances they attached.
		/// </summary>
		private		_IWmfWrapperEvents_SendStatusEventHandler				ChangeStatus=null;
		private		_IWmfWrapperEvents_SendBufferingEventHandler			Buffering   =null;

		private		Thread			AsxReadThread	  = null;
		/// <summary>
		/// Set again by every Opening status. The first McWMT_BUFFERING_STOP after that only clears
		/// it; later ones make OnStatus switch straight back to Playing.
		/// </summary>
		private		bool			InitBuffering     = true;				//VMから飛びこんできたバッファイベントは無視するためのフラグ

		private		Thread			WmaOpenThread		= null;

		private		Thread			SendStatusThread  = null;
		/// <summary>
		/// Filled by SendStatusEvent from any thread and drained in arrival order by the SendStatus
		/// thread.
		/// </summary>
		private		Queue			StatusEventQuene  = Queue.Synchronized(new Queue());
		private		Thread			SendPlayTimeThread= null;
		private		Thread			EOFNextThread	  = null;
		private		Thread			EOFPrevThread	  = null;

		private		Thread			PlayProgramThread = null;
		private		Thread			StopThread		  = null;
		private		Thread			NextThread		  = null;
		private		Thread			PrevThread		  = null;

		private		Thread			BufferThread	  = null;
		private		Thread			ReconnectThread	  = null;
		/// <summary>
		/// ReconnectEvent is recreated by OnStatus for each disconnect, and BufferEvent by
		/// OnBuffering for each new buffering thread.
		/// </summary>
		private		AutoResetEvent	ReconnectEvent	  = null;
		private		AutoResetEvent	BufferEvent		  = null;
		/// <summary>
		/// Created on the first play attempt. It is held unsignalled while real_open runs, so that
		/// real_Stop can wait for the open to finish.
		/// </summary>
		private		AutoResetEvent	OpenWaitEvent	  = null;			//real_open終了待ち用
		private		StationParam	StationInfo;

		/// <summary>
		/// real_open and WmfPlay work on ProgramNO. PCurrentProgram is the index reported to
		/// listeners, and stops clear it to -1; SendStatus later restores it from ProgramNO for any
		/// status other than Stopped.
		/// </summary>
		private		int				ProgramNO		  			= 0;		//この値は変更しない！これは選曲した番号をかえるだけ。処理できるプログラム番号は PCurrentProgram！

		/// <summary>
		/// Latest buffering percentage from OnBuffering. It is zeroed on each
		/// McWMT_BUFFERING_START.
		/// </summary>
		private		int				WebBuffer		  			= 0;
		/// <summary>
		/// Played time polled by SendPlayTime from Get_playedtime. It is 0 whenever the wrapper is
		/// opened, closed, stopped or connecting, or when the read throws.
		/// </summary>
		private		long			WebPlayTime		  			= 0;

		/// <summary>
		/// While true, PlayProgram restarts even the track that is already playing, and
		/// SendPlayTime steps backward instead of forward at end of track. real_Next and a
		/// successful WmfPlay clear it.
		/// </summary>
		private		bool			PrevFlg			  			= false;	//前送りが押された場合はTRUEにする
		/// <summary>
		/// real_open leaves this false whenever it hands over to Next or gives up. real_PlayProgram
		/// then skips WmfPlay.
		/// </summary>
		private		bool			preal_open		  			= true;		// real_openが走っている
		private		bool			ConnectingStop	  			= false;	// real_openのWMFオープン中にSTOP命令が来て、プログラム選択番号が-1になった
		private		bool			AsxEndStop		  			= false;	// ASX読み込み終了時点でSTOPによりプログラム選択番号が-1になった
		private		bool			CancelAsxRead	  			= false;	// ASX読み込み中に一時停止・停止等のコマンドが送られた場合、同ステータスにセットされる。

		/// <summary>
		/// Every public command resets this to NoError first; GetLastError returns it.
		/// </summary>
		private		ErrorCode		Error			  	=ErrorCode.NoError;	//ローカル内での最終エラー情報

		/// <summary>
		/// The wrapper's last status. OnStatus writes it, and WmfStop, WmfColse and real_Stop force
		/// it. Stop, Next, Prev, DirectSelect and IsProhibitionStatus all branch on it.
		/// </summary>
		private		RenmeVex.McWMT_STATUS	   PWMTStatus  =RenmeVex.McWMT_STATUS.McWMT_CLOSED;	//WMTの現在のステータス

		private		int			PCurrentProgram =-1;			//-1は停止中
		private		int			PSelectProgram  =-1;			//一時停止中の曲番号

		private		bool		SendStatusEnd	= false;		//Play Endイベントが終わるまでTrue
		private		bool		SendTimerEnd    = false;		//Play Endイベントが終わるまでTrue
		private		AutoResetEvent StatusEvent	= null;			//STATUSイベントスレッド用
		private		bool		ExitFlag		= false;		//exit()がよばれるとtrueになる

		private		Thread		InternalErrorWatchThread = null;
		/// <summary>
		/// Raised before real_open and cleared once real_open reaches the wrapper.
		/// InternalErrorWatchProc acts if it stays raised.
		/// </summary>
		private		bool		WmfWrapperInternalErrorF = false;

		/// <summary>
		/// Filled by real_init. It is null before init, while reading starts, after a failed or
		/// cancelled read, after a playlist with no entries, and after exit or clearStop.
		/// </summary>
		private		Program[]	PProgram;						//プログラム情報リスト

		// プロパティーの生成
		public Program this[int index]
		{
			// An index outside the loaded array throws IndexOutOfRangeException. Null is returned
			// only when no list is loaded.
			get
			{
				Program spObj = null;

				if(PProgram != null)
				{
					spObj = PProgram[index];
				}
				
				return(spObj);
			}
		}

		public int MaxPrograms
		{
			get
			{
				// Stays 0 unless this station is current, a reader exists and the ASX read thread
				// has finished. While loading it reports 0 even though PProgram may already be
				// partly filled; with 5 entries loaded and the thread done, it reports 5.
				int max = 0;

				if(WebRadio != null && WebRadio.CurrentStationID == ParentObjectID && WebRead != null)
				{
					try
					{
						if(AsxReadThread == null || AsxReadThread.IsAlive == false)
						{
							if(PProgram != null)max = PProgram.GetLength(0);
						}
					}
					catch(Exception)
					{}
				}
				return max;
			}
		}

		public int CurrentProgram
		{
			get
			{
				int cpro = -1;
				// WebRadio is dereferenced here without the null check used in MaxPrograms. Any
				// other current station makes this return -1, and every GetASX getter below relies
				// on that.
				if(WebRadio.CurrentStationID == ParentObjectID)
				{
					cpro = PCurrentProgram;
				}
				return cpro;
			}
		}

		public int SelectProgram
		{
			get
			{
				return PSelectProgram;
			}
			set
			{
				PSelectProgram = value;
			}
		}

		// Playステータスを返す
		public PlayStatus Status
		{
			get
			{
				PlayStatus status = PlayStatus.Stopped;
				if(WebRadio.CurrentStationID == ParentObjectID)
				{
					status = WebStatus;
				}
				return status;
			}
		}

		public RenmeVex.McWMT_STATUS WMTStatus
		{
			get
			{
				return PWMTStatus;
			}
			set
			{
				PWMTStatus = value;
			}
		}

		/// <summary>
		/// Every thread-status property follows the same pattern. still means no thread object is
		/// held, either never created or reference already cleared; progress means alive; end means
		/// finished while the reference is still held.
		/// </summary>
		public ThreadStatus StatusAsxReadThread
		{
			get
			{
				ThreadStatus ret = ThreadStatus.still;
				if(AsxReadThread != null)
				{
					if(AsxReadThread.IsAlive == true)ret = ThreadStatus.progress;
					else							 ret = ThreadStatus.end;
				}
				return ret;
			}
		}

		public ThreadStatus StatusWmaOpenThread
		{
			get
			{
				ThreadStatus ret = ThreadStatus.still;
				if(WmaOpenThread != null)
				{
					if(WmaOpenThread.IsAlive == true)ret = ThreadStatus.progress;
					else							 ret = ThreadStatus.end;
				}
				return ret;
			}
		}

		public ThreadStatus StatusSendStatusThread
		{
			get
			{
				ThreadStatus ret = ThreadStatus.still;
				if(SendStatusThread != null)
				{
					if(SendStatusThread.IsAlive == true)ret = ThreadStatus.progress;
					else							    ret = ThreadStatus.end;
				}
				return ret;
			}
		}

		public ThreadStatus StatusSendPlayTimeThread
		{
			get
			{
				ThreadStatus ret = ThreadStatus.still;
				if(SendPlayTimeThread != null)
				{
					if(SendPlayTimeThread.IsAlive == true)ret = ThreadStatus.progress;
					else							      ret = ThreadStatus.end;
				}
				return ret;
			}
		}

		public ThreadStatus StatusEOFNextThread
		{
			get
			{
				ThreadStatus ret = ThreadStatus.still;
				if(EOFNextThread != null)
				{
					if(EOFNextThread.IsAlive == true)ret = ThreadStatus.progress;
					else							 ret = ThreadStatus.end;
				}
				return ret;
			}
		}

		public ThreadStatus StatusEOFPrevThread
		{
			get
			{
				ThreadStatus ret = ThreadStatus.still;
				if(EOFPrevThread != null)
				{
					if(EOFPrevThread.IsAlive == true)ret = ThreadStatus.progress;
					else							 ret = ThreadStatus.end;
				}
				return ret;
			}
		}

		public ThreadStatus StatusPlayProgramThread
		{
			get
			{
				ThreadStatus ret = ThreadStatus.still;
				if(PlayProgramThread != null)
				{
					if(PlayProgramThread.IsAlive == true)ret = ThreadStatus.progress;
					else							     ret = ThreadStatus.end;
				}
				return ret;
			}
		}

		public ThreadStatus StatusStopThread
		{
			get
			{
				ThreadStatus ret = ThreadStatus.still;
				if(StopThread != null)
				{
					if(StopThread.IsAlive == true)ret = ThreadStatus.progress;
					else						  ret = ThreadStatus.end;
				}
				return ret;
			}
		}

		public ThreadStatus StatusNextThread
		{
			get
			{
				ThreadStatus ret = ThreadStatus.still;
				if(NextThread != null)
				{
					if(NextThread.IsAlive == true)ret = ThreadStatus.progress;
					else						  ret = ThreadStatus.end;
				}
				return ret;
			}
		}

		public ThreadStatus StatusPrevThread
		{
			get
			{
				ThreadStatus ret = ThreadStatus.still;
				if(PrevThread != null)
				{
					if(PrevThread.IsAlive == true)ret = ThreadStatus.progress;
					else						  ret = ThreadStatus.end;
				}
				return ret;
			}
		}

		/// <summary>
		/// The wrapper metadata getters return "" or -1 (0 for PCM size) when there is no wrapper
		/// or the call throws. A failed read therefore looks the same as a missing value.
		/// </summary>
		public string GetFileTitle
		{
			get
			{
				string ret = "";
				if(WebPlay != null)
				{
					try
					{
						ret = WebPlay.Get_title();
					}
					catch(Exception)
					{}
				}
				return ret;
			}
		}

		public string GetFileAuthor
		{
			get
			{
				string ret = "";
				if(WebPlay != null)
				{
					try
					{
						ret = WebPlay.Get_author();
					}
					catch(Exception)
					{}
				}
				return ret;
			}
		}

		public string GetFileCopyright
		{
			get
			{
				string ret = "";
				if(WebPlay != null)
				{
					try
					{
						ret = WebPlay.Get_copyright();
					}
					catch(Exception)
					{}
				}
				return ret;
			}
		}

		public int GetFileBitRate
		{
			get
			{
				int ret = -1;
				if(WebPlay != null)
				{
					try
					{
						ret = WebPlay.Get_bitrate();
					}
					catch(Exception)
					{}
				}
				return ret;
			}
		}

		public int  GetFileBufferingPercent
		{
			get
			{
				return WebBuffer;
			}
		}

		public long GetFileDuration
		{
			get
			{
				long ret = -1;
				if(WebPlay != null)
				{
					try
					{
						ret = WebPlay.Get_duration();
					}
					catch(Exception)
					{}
				}
				return ret;
			}
		}

		public long GetFilePlayedtime
		{
			get
			{
				return WebPlayTime;
			}
		}

		public long GetFileSamplingRate
		{
			get
			{
				long ret = -1;
				if(WebPlay != null)
				{
					try
					{
						ret = WebPlay.Get_samplingrate();
					}
					catch(Exception)
					{}
				}
				return ret;
			}
		}

		public int GetFileSamplingBits
		{
			get
			{
				int ret = -1;
				if(WebPlay != null)
				{
					try
					{
						ret = WebPlay.Get_samplingbits();
					}
					catch(Exception)
					{}
				}
				return ret;
			}
		}

		public int GetFileChannnels
		{
			get
			{
				int ret = -1;
				if(WebPlay != null)
				{
					try
					{
						ret = WebPlay.Get_channnels();
					}
					catch(Exception)
					{}
				}
				return ret;
			}
		}

		public ulong GetFilePCMsize
		{
			get
			{
				ulong ret = 0;
				if(WebPlay != null)
				{
					try
					{
						ret = WebPlay.Get_pcmsize();
					}
					catch(Exception)
					{}
				}
				return ret;
			}
		}

		/// <summary>
		/// The ASX getters index by CurrentProgram. They return null, -1 or false when no list is
		/// loaded, no entry is selected, or another station is current.
		/// </summary>
		public string GetASXTitle
		{
			get
			{
				string ret = null;
				if(PProgram != null && CurrentProgram >= 0)
				{
					ret = PProgram[CurrentProgram].Title;
				}
				return ret;
			}
		}

		public string GetASXAuthor
		{
			get
			{
				string ret = null;
				if(PProgram != null && CurrentProgram >= 0)
				{
					ret  = PProgram[CurrentProgram].Author;
				}
				return ret;
			}
		}

		public string GetASXCopyright
		{
			get
			{
				string ret = null;
				if(PProgram != null && CurrentProgram >= 0)
				{
					ret = PProgram[CurrentProgram].Copyright;
				}
				return ret;
			}
		}

		public string GetASXREF
		{
			get
			{
				string ret = null;
				if(PProgram != null && CurrentProgram >= 0)
				{
					ret = PProgram[CurrentProgram].REF;
				}
				return ret;
			}
		}

		public string GetASXREF2
		{
			get
			{
				string ret = null;
				if(PProgram != null && CurrentProgram >= 0)
				{
					ret = PProgram[CurrentProgram].REF2;
				}
				return ret;
			}
		}

		public long GetASXStartTime
		{
			get
			{
				long ret = -1;
				if(PProgram != null && CurrentProgram >= 0)
				{
					ret = PProgram[CurrentProgram].Starttime;
				}
				return ret;
			}
		}

		public long GetASXDuration
		{
			get
			{
				long ret = -1;
				if(PProgram != null && CurrentProgram >= 0)
				{
					ret = PProgram[CurrentProgram].DurationA;
				}
				return ret;
			}
		}

		public bool GetASXClientskip
		{
			get
			{
				bool ret = false;
				if(PProgram != null && CurrentProgram >= 0)
				{
					ret = PProgram[CurrentProgram].Clientskip;
				}
				return ret;
			}
		}

		private	bool	PASXReadedFlgInfo	= true;							// 曲情報はtrueでセット
		public	bool	ASXReadedFlgInfo
		{
			get {return PASXReadedFlgInfo;  }
			set {PASXReadedFlgInfo = value; }
		}

		/// <summary>
		/// Must be called before the station-scoped properties report anything, since
		/// PParentStationID starts at -1.
		/// </summary>
		internal void SetParentStationID(int objectID)
		{
			PParentStationID = objectID;
		}

		public int	ParentObjectID
		{
			get {return PParentStationID;}
		}

		// 同じハンドラは二重に登録しない
		public	event StatusChangeEventHandler		StatusChangeEvent
		{
			// Delegate equality compares target and method, so adding the same handler twice
			// leaves a single entry. Removal is unguarded.
			add
			{
				if(PStatusChangeEvent != null)
				{
					Delegate[] list = PStatusChangeEvent.GetInvocationList();
					for(int cnt=0;cnt<list.GetLength(0);cnt++)
					{
						if(list[cnt] == value)return;
					}
				}
				PStatusChangeEvent += value;
			}
			remove
			{
				PStatusChangeEvent -= value;
			}
		}

		/// <summary>
		/// Same duplicate check as StatusChangeEvent, applied to buffering listeners.
		/// </summary>
		public	event BuffringEventHandler			BuffringEvent
		{
			add
			{
				if(PBuffringEvent != null)
				{
					Delegate[] list = PBuffringEvent.GetInvocationList();
					for(int cnt=0;cnt<list.GetLength(0);cnt++)
					{
						if(list[cnt] == value)return;
					}
				}
				PBuffringEvent += value;
			}
			remove
			{
				PBuffringEvent -= value;
			}
		}

		/// <summary>
		/// Same duplicate check, applied to played-time listeners.
		/// </summary>
		public	event WebPlayTimerEventHandler		WebPlayTimerEvent
		{
			add
			{
				if(PWebPlayTimerEvent != null)
				{
					Delegate[] list = PWebPlayTimerEvent.GetInvocationList();
					for(int cnt=0;cnt<list.GetLength(0);cnt++)
					{
						if(list[cnt] == value)return;
					}
				}
				PWebPlayTimerEvent += value;
			}
			remove
			{
				PWebPlayTimerEvent -= value;
			}
		}

		// **********************************************************
		// コンストラクタ
		// **********************************************************
		// 引数：VirtualWebRadio
		// 返値：なし
		// **********************************************************
		internal ProgramCollection(VirtualWebRadio virtualwebradio)
		{
			// Only the radio is stored here. The reader and the wrapper are created later by init.
			WebRadio		 = virtualwebradio;
		}

		~ProgramCollection()
		{
		}

		// **********************************************************
		// メソッド
		// **********************************************************
		//エラーコードを返す。
		public ErrorCode GetLastError()
		{
			return Error;
		}

		// **********************************************************
		// 終了メソッド
		// **********************************************************
		// 引数：なし
		// 返値：bool
		// **********************************************************
		public bool exit()
		{
			// Set first so that SendStatusEvent and OnStatus start no new notifier threads during
			// or after teardown.
			ExitFlag = true;
			Error = ErrorCode.NoError;
			bool ret = false;

			try
			{
				// cancelAsxReadThread may enqueue ASXError. With ExitFlag set, it is delivered
				// only if a status thread is already running, and cancelSendStatusThread then ends
				// that thread.
				cancelAsxReadThread();
				cancelWmaOpenThread();
				cancelSendStatusThread();
				cancelSendPlayTimeThread();

				//WMFコンポーネントの終了
				if (WebPlay != null)
				{
					// Handlers are detached before Exit, so no further wrapper callbacks reach
					// OnStatus or OnBuffering. The COM reference is released and dropped, so a
					// later init creates a new wrapper.
					WebPlay.SendStatus	 -= ChangeStatus;
					WebPlay.SendBuffering-= Buffering;
					WebPlay.Exit();
					if (Marshal.IsComObject(WebPlay)) Marshal.ReleaseComObject(WebPlay);
				}
				WebPlay = null;

				WebRead = null;
				PProgram= null;
				SelectProgram = -1;

				Trace.WriteLine("exit OK");
			}
			catch
			{
				Error = ErrorCode.Failed;
			}
			return ret;
		}

		/// <summary>
		/// Unlike exit, this leaves ExitFlag and the status thread alone and keeps the wrapper
		/// object. A later init can therefore reuse it through WebPlayInit, which re-attaches fresh
		/// handlers.
		/// </summary>
		public bool clearStop()
		{
			Error = ErrorCode.NoError;
			bool ret = false;

			try
			{
				//ストップ
				if(WebPlay != null)
				{
					Stop();
					// Stop only starts StopThread when something is active. This join makes the
					// teardown below run after that stop finishes.
					WaitStopThread();
				}

				cancelAsxReadThread();
				cancelWmaOpenThread();
				cancelSendPlayTimeThread();

				//WMFコンポーネントの終了
				if (WebPlay != null)
				{
					WebPlay.SendStatus	 -= ChangeStatus;
					WebPlay.SendBuffering-= Buffering;
					WebPlay.Exit();
				}

				WebRead = null;
				PProgram= null;
				SelectProgram = -1;
				Trace.WriteLine("clearStop OK");
			}
			catch
			{
				Error = ErrorCode.Failed;
			}
			return ret;
		}

		//WMFコンポーネントを作り、ステータスとバッファリングのイベントをつなぐ
		private bool WebPlayInit()
		{
			// Reuses an existing wrapper and only re-runs Init with the current proxy. A failure
			// at any step sets WMFError and returns false, and init then starts no ASX read.
			try
			{
				if (WebPlay == null) WebPlay = new RenmeVex.WmfWrapperClass();
				WebPlay.Init(WebRadio.WebProxyServer.ProxyServer, WebRadio.WebProxyServer.ProxyPort, false);
				ChangeStatus = new _IWmfWrapperEvents_SendStatusEventHandler(OnStatus);
				Buffering = new _IWmfWrapperEvents_SendBufferingEventHandler(OnBuffering);
				WebPlay.SendStatus += ChangeStatus;
				WebPlay.SendBuffering += Buffering;
				return true;
			}
			catch (Exception)
			{
				Error = ErrorCode.WMFError;
				return false;
			}
		}

		// **********************************************************
		// 初期化メソッド
		// **********************************************************
		// 引数: StationParam
		// 返値：bool
		//
		// URL望みのステーションの位置及びのステーションの情報を初期化することができる
		// **********************************************************
		public bool init(StationParam stationparam)
		{
			// Refused with NowConnecting while an open or an ASX read is in progress (see
			// IsProhibitionStatus).
			Error = ErrorCode.NoError;
			bool ret  =  true;

			// 状態及び再考の停止可能状態をチェック　再生処理中なのにInitが来たらエラー
			if(IsProhibitionStatus())
			{
				Error = ErrorCode.NowConnecting;
				return false;
			}

			StationInfo = stationparam;

			//ASXリーダーの初期化
			if(WebRead == null)
			{
				WebRead		   = new NordaLio.MusicServer.Library.McAsxReader.McAsxReader();
			}
			
			//WMFコンポーネントの初期化
			ret = WebPlayInit();

			// Set to 0 even when WebPlayInit fails.
			PCurrentProgram = 0;

			if(ret == true)
			{
				// ASXReadingStart is set only when a status listener exists. Without one,
				// IsProhibitionStatus does not see a read as in progress.
				if(PStatusChangeEvent != null)
				{
					WebStatus = PlayStatus.ASXReadingStart;
					SendStatusEvent(WebStatus);
				}

				// A still-running earlier read is aborted first, because real_init resets PProgram
				// and CancelAsxRead, which both readers would share.
				if(AsxReadThread != null)
				{
					if(AsxReadThread.IsAlive==true)
					{
						AsxReadThread.Abort();
						AsxReadThread = null;
					}
				}
				AsxReadThread = new Thread(new ThreadStart(real_init));
				AsxReadThread.Name = "AsxReadThread";
				AsxReadThread.Start();
			}
			return ret;
		}

		//VMファンクションから スレッドを使わない呼び出し方
		internal bool init(StationParam stationparam, bool threadOff)
		{
			// With threadOff true, real_init runs on the caller's thread, so this returns only
			// after the list is read. Unlike the public overload, it does not reset Error first.
			if(threadOff == false)
			{
				return init(stationparam);
			}
			bool ret  =  true;

			// 状態及び再考の停止可能状態をチェック　再生処理中なのにInitが来たらエラー
			if(IsProhibitionStatus())
			{
				Error = ErrorCode.NowConnecting;
				return false;
			}

			StationInfo = stationparam;

			//ASXリーダーの初期化
			if(WebRead == null)
			{
				WebRead		   = new NordaLio.MusicServer.Library.McAsxReader.McAsxReader();
			}
			
			//WMFコンポーネントの初期化
			ret = WebPlayInit();

			PCurrentProgram = 0;

			if(ret == true)
			{
				if(PStatusChangeEvent != null)
				{
					WebStatus = PlayStatus.ASXReadingStart;
					SendStatusEvent(WebStatus);
				}
				real_init();
			}
			return ret;
		}

		/// <summary>
		/// Chooses the ASX_open overload from which settings are present; a whitespace-only string
		/// counts as absent. With no encoding and no proxy it passes only URL and timeout; with an
		/// encoding but no proxy it adds the encoding; with a proxy but no encoding it adds proxy
		/// and port; otherwise it passes everything. For example, a null encoding with proxy "host"
		/// takes the third branch.
		/// </summary>
		private void real_init()
		{
			PProgram=null;
			CancelAsxRead = false;
			string	textenc = VirtualWebRadio.ConvertTextEncode(StationInfo.TextEncode);
			try
			{
				//ASX読み込み
				if(WebRead != null)
				{
					string	proxy   = WebRadio.WebProxyServer.ProxyServer;
					bool	noEnc   = (textenc == null || textenc.Trim().Length <= 0);
					bool	noProxy = (proxy == null || proxy.Trim().Length <= 0);
					bool	opened  = true;

					//ASXファイルオープン
					if(noEnc && noProxy)
					{
						if(WebRead != null)
						{
							Thread.Sleep(100);
							opened = WebRead.ASX_open(StationInfo.URL, ASX_TIMEOUT);
						}
					}
					else if(textenc != null && noProxy)
					{
						// If WebRead has been cleared by another thread, this counts as a
						// successful open.
						opened = (WebRead == null || WebRead.ASX_open(StationInfo.URL, ASX_TIMEOUT, textenc));
					}
					else if(noEnc && proxy != null)
					{
						opened = (WebRead == null || WebRead.ASX_open(StationInfo.URL, ASX_TIMEOUT, proxy, WebRadio.WebProxyServer.ProxyPort));
					}
					else
					{
						opened = WebRead.ASX_open(StationInfo.URL, ASX_TIMEOUT, textenc, proxy, WebRadio.WebProxyServer.ProxyPort);
					}

					if(opened == false)
					{
						//ページにアクセス
						if(CancelAsxRead == true)
						{
							WebStatus = PlayStatus.Stopped;
						}
						else
						{
							WebStatus = PlayStatus.ASXError;
						}
						SendStatusEvent(WebStatus);
						return;
					}
				}

				// Set before the entries are copied. The value is also sent below when the
				// playlist has no entries, which leaves PProgram null. real_Stop checks for it to
				// raise AsxEndStop.
				WebStatus = PlayStatus.ASXReadingEnd;
				if(WebRead != null)
				{
					if(WebRead != null)
					{
						int maxpro  = WebRead.GetASXMaxProgram();

						if(maxpro > 0)
						{
							PProgram = new Program[maxpro];
							for(int cnt=0;cnt<maxpro;cnt++)
							{
								// Checked before each entry; a cancel discards the partial list
								// and reports Stopped.
								if(CancelAsxRead == true)
								{
									PProgram = null;
									WebStatus = PlayStatus.Stopped;
									SendStatusEvent(WebStatus);
									return;
								}
								// Every step rechecks PProgram because exit or clearStop can clear
								// it from another thread while this loop runs.
								if(PProgram != null)PProgram[cnt] = new Program();

								if(PProgram != null)PProgram[cnt].Clientskip = WebRead.GetASXclientskip(cnt);
								// Text fields are overwritten only when the reader returns
								// non-null, so a missing value keeps whatever Program's
								// constructor set.
								if(PProgram != null && WebRead.GetASXtitle(cnt)     != null)PProgram[cnt].Title     = WebRead.GetASXtitle(cnt)    ;
								if(PProgram != null && WebRead.GetASXref(cnt)       != null)PProgram[cnt].REF       = WebRead.GetASXref(cnt)      ;
								if(PProgram != null && WebRead.GetASXref2(cnt)      != null)PProgram[cnt].REF2      = WebRead.GetASXref2(cnt)     ;
								if(PProgram != null && WebRead.GetASXauthor(cnt)    != null)PProgram[cnt].Author    = WebRead.GetASXauthor(cnt)   ;
								if(PProgram != null && WebRead.GetASXcopyright(cnt) != null)PProgram[cnt].Copyright = WebRead.GetASXcopyright(cnt);
								if(PProgram != null)PProgram[cnt].DurationA = WebRead.GetASXduration(cnt) ;
								if(PProgram != null)PProgram[cnt].Starttime  = WebRead.GetASXstarttime(cnt) ;
								// ProgramNo always equals the array index.
								if(PProgram != null)PProgram[cnt].ProgramNo  = cnt;
							}
						}
					}
				}
				SendStatusEvent(WebStatus);
				Trace.WriteLine("init OK");
			}
			catch(System.Exception)
			{
				// An abort from cancelAsxReadThread also lands here. In that case the status is
				// reported a second time before the abort continues past the catch.
				PProgram=null;
				if(CancelAsxRead == true)
				{
					WebStatus = PlayStatus.Stopped;
				}
				else
				{
					WebStatus = PlayStatus.ASXError;
				}
				SendStatusEvent(WebStatus);
			}
		}

		// **********************************************************
		// 停止状態復帰メソッド
		// **********************************************************
		/// <summary>
		/// 変換終了による停止
		/// </summary>
		internal void SetAMSStop()
		{
			// AMSStop is treated as already stopped by Stop(), is kept by real_Stop's CLOSED
			// branch, and is checked by real_PlayProgram.
			WebStatus = PlayStatus.AMSStop;
			SendStatusEvent(WebStatus);
		}

		// **********************************************************
		// 操作メソッド
		// **********************************************************
		public bool PlayProgram(int programno)
		{
			Error = ErrorCode.NoError;
			if(IsProhibitionStatus())
			{
				Error = ErrorCode.NowConnecting;
				return false;
			}
			// A negative number replays the current selection, or entry 0 when nothing is
			// selected. For example, -1 with PCurrentProgram 3 gives 3; -1 with PCurrentProgram -1
			// gives 0.
			if(programno < 0)
			{
				if(PCurrentProgram >= 0)
				{
					programno = PCurrentProgram;
				}
				else
				{
					programno = 0;
				}
			}
			// The same track already reading, opening, playing or buffering is left alone and
			// reported as success, unless PrevFlg asks for a restart from its start.
			if(PrevFlg == false && programno == CurrentProgram)
			{
				if(WebStatus == PlayStatus.ASXReadingStart ||
					WebStatus == PlayStatus.Playing  ||
					WebStatus == PlayStatus.Opening  ||
					WebStatus == PlayStatus.Buffering ||
					WebStatus == PlayStatus.BufferingEnd)
				{
					return true;
				}
			}
			// Both indexes change before the busy check below, so a NowConnecting refusal still
			// leaves the new selection in place.
			ProgramNO = programno;
			PCurrentProgram = ProgramNO;

			if(PlayProgramThread != null)
			{
				if(PlayProgramThread.IsAlive==true)
				{
					Error = ErrorCode.NowConnecting;
					return false;
				}
			}
			PlayProgramThread = new Thread(new ThreadStart(real_PlayProgram));
			PlayProgramThread.Name = "PlayProgramThread";
			PlayProgramThread.Start();		

			return true;
		}

		//VMファンクションから スレッドを使わない呼び出し方
		internal bool PlayProgram(int programno, bool threadOff)
		{
			// Runs real_PlayProgram on the caller's thread. It does not reset Error, and unlike
			// the public overload it does not treat ASXReadingStart as already playing.
			if(threadOff == false)
			{
				return PlayProgram(programno);
			}
			if(IsProhibitionStatus())
			{
				Error = ErrorCode.NowConnecting;
				return false;
			}
			if(programno < 0)
			{
				if(PCurrentProgram >= 0)
				{
					programno = PCurrentProgram;
				}
				else
				{
					programno = 0;
				}
			}
			if(PrevFlg == false && programno == CurrentProgram)
			{
				if(WebStatus == PlayStatus.Playing  ||
					WebStatus == PlayStatus.Opening  ||
					WebStatus == PlayStatus.Buffering ||
					WebStatus == PlayStatus.BufferingEnd)
				{
					return true;
				}
			}
			ProgramNO = programno;
			PCurrentProgram = ProgramNO;

			real_PlayProgram();

			return true;
		}

		private void real_PlayProgram()
		{
			Trace.WriteLine("PlayProgram" + ProgramNO.ToString());
			// Playing waits for the playlist. If the read fails or is cancelled, PProgram is null
			// and nothing below opens.
			WaitAsxReadThread();

			ASXReadedFlgInfo = true;

			//ASX読み込み中にVMのファンクションコールでStopModeは変化するが、WmfWrapperには何も処理されないので
			//VM側から受け取ったステータスがstopの場合はここで処理を行う
			if(WebStatus == PlayStatus.AMSStop)
			{
				AsxEndStop = false;
			}


			if(StopThread != null)
			{
				if(StopThread.IsAlive == true)
				{
					StopThread.Join();
					StopThread = null;
				}
			}
			// Stop(0) clears PCurrentProgram in several real_Stop branches. The index is saved and
			// restored so that listeners keep the selection while the old stream is closed.
			int  tmpCurrentProgram = CurrentProgram;
			Stop(0	 );
			PCurrentProgram = tmpCurrentProgram;

			if(PProgram != null)
			{
				try
				{
					// Clamps the index to the list. For example, ProgramNO 7 with 5 entries
					// becomes 4; with MaxPrograms 0, which also happens when another station is
					// current, it becomes 0.
					if(ProgramNO >= MaxPrograms)
					{
						if(MaxPrograms <= 0)
						{
							ProgramNO = 0;
						}else
						{
							ProgramNO = MaxPrograms-1;
						}
					}
					//WMF読み込み
					if(AsxEndStop == false)
					{
						try
						{
							// Any earlier watchdog is aborted and a new one started. real_open
							// clears the flag once it reaches the wrapper; if it stays raised,
							// InternalErrorWatchProc ends the application.
							WmfWrapperInternalErrorF = true;
							if(InternalErrorWatchThread !=null && InternalErrorWatchThread.IsAlive == true)InternalErrorWatchThread.Abort();
							InternalErrorWatchThread = new Thread(new ThreadStart(InternalErrorWatchProc));
							InternalErrorWatchThread.Start();
						}
						catch
						{}

						// OpenWaitEvent is reset before real_open and set after it. real_Stop,
						// when it stops during McWMT_CONNECTING or McWMT_LOCATING, waits on this event,
						// so the teardown never overlaps a running open.
						if(OpenWaitEvent == null)OpenWaitEvent = new AutoResetEvent(false);
						OpenWaitEvent.Reset();
						real_open();
						if(OpenWaitEvent != null)OpenWaitEvent.Set();

						// Playback starts only when neither AsxEndStop nor ConnectingStop was
						// raised while real_open ran.
						if(AsxEndStop == false && ConnectingStop==false)
						{
							// preal_open is false when real_open handed over to Next or gave up,
							// so no play is started here.
							if(preal_open == true)
							{
								//WMF演奏処理
								if(WmfPlay(ProgramNO) == true)
								{
									// Only a successful WmfPlay confirms the index and clears
									// PrevFlg.
									PCurrentProgram = ProgramNO;
									PrevFlg			= false;
								}
							}
						}
						else
						{
							if(preal_open==true)
							{
								// Stop arrived during the open but the open completed, so the
								// opened stream is closed here with a forced stop.
								Stop(2);
							}
						}
					}
					AsxEndStop = false;
				}
				catch(System.Exception)
				{}
			}
		}

		private void real_open()
		{
			//WMF読み込み
			RenmeVex.PLAY_MODE playmode;
			bool openFlg = true;		//コントロールされているため、リトライ時のエラーは不要。リトライ後の２回目の最終エラーのみエラー
			bool exitF   = false;
			if(ProgramNO >= 0)
			{
				if(PProgram != null)
				{
					ConnectingStop = false;
					// An entry without a first reference is skipped by starting Next. Next's
					// worker joins PlayProgramThread, so when this runs on that thread the skip
					// takes effect after this worker returns.
					if(PProgram[ProgramNO].REF == "" || PProgram[ProgramNO].REF == null || PProgram[ProgramNO].REF.Length <= 0)
					{
						Next();
						preal_open = false;	//abortした場合もあるので
						WmfWrapperInternalErrorF = false;
						return;
					}
					//１個め
					try
					{
						if(WebPlay != null)
						{
							// Clearing the flag here tells InternalErrorWatchProc that the wrapper
							// responded.
							WebPlay.ClearContentCache();
							WmfWrapperInternalErrorF = false;
							//エラー（ネットワークエラー時）も５秒間くらいリトライしてみる
							for(int i=0; i<WMF_OPEN_RETRY_COUNT; i++)
							{
								try
								{
									// A stop that arrives between attempts leaves exitF false. The
									// throw below then reaches the ConnectingStop branch of the
									// catch.
									if(ConnectingStop == false)	//Openタイムアウト時にリトライする前にストップ命令が来たら抜ける
									{
										WebPlay.Open2(PProgram[ProgramNO].REF, (uint)WMF_TIMEOUT);
										playmode = (RenmeVex.PLAY_MODE)WebPlay.Get_playmode();
										// A not-permitted play mode is only reported as
										// ServerCannotPlay; the open still counts as successful.
										if(playmode == RenmeVex.PLAY_MODE.NOT_PERMITTED)
										{
											SendStatusEvent(PlayStatus.ServerCannotPlay);
										}
										exitF = true;
										break;
									}
									else
									{
										break;
									}
								}
								//リトライの必要がない物はすぐに抜ける、リトライの必要がある時は結果がタイムアウトの時だけ。
								catch(System.Runtime.InteropServices.COMException ce)
								{
									// These two COM codes end retrying at once. Any other
									// COMException, a FileNotFoundException or another exception
									// just moves on to the next attempt.
									if(ce.ErrorCode==-1072889818 || ce.ErrorCode==-1072877846)	//入力URLがファイル名・サーバー名が違う場合
									{
										break;
									}
								}
								catch(System.IO.FileNotFoundException)
								{
								}
								catch(System.UnauthorizedAccessException)
								{
									//このリトライは必要ない.１回リトライして失敗したら、エラー
									if(openFlg == true)
									{
										// Only the first denial counts. If it comes on the last
										// attempt (i is 4), i is reset to 3 and the loop
										// increments it back to 4, giving six attempts in all. A
										// first denial on attempt 2 changes nothing.
										if(i==4)//retry end -> end
										{
											i=3;
										}
										openFlg = false;
									}
								}
								catch(Exception)
								{
								}
							}
							if(exitF == false)
							{
								// No attempt succeeded; the shared catch below decides between the
								// second reference, skipping the entry, or stopping.
								throw new System.ApplicationException("ref1 open error");
							}
						}
						else
						{
							// With no wrapper, the flag is still cleared and the metadata copy
							// below gets the getters' fallback values.
							WmfWrapperInternalErrorF = false;
						}
					}
					catch(System.Exception)
					{
						PCurrentProgram = -1;
						WebStatus = PlayStatus.WmfError;
						// WmfError is reported at once only when no second reference exists;
						// otherwise the fallback below gets one attempt first.
						if(PProgram[ProgramNO].REF2 == "" || PProgram[ProgramNO].REF2 == null || PProgram[ProgramNO].REF2.Length <= 0)
						{
							SendStatusEvent(WebStatus);
						}
						if(ConnectingStop == false)
						{
							//Open_urlエラー
							if(PProgram != null)
							{
								if(PProgram[ProgramNO].REF2 == "" || PProgram[ProgramNO].REF2 == null || PProgram[ProgramNO].REF2.Length <= 0)
								{
									if(WMTStatus != RenmeVex.McWMT_STATUS.McWMT_CLOSED)cancelSendPlayTimeThread();

									// END_OF_FILE makes real_Next take its end-of-track path:
									// advance, or stop at the end of the list.
									WMTStatus = RenmeVex.McWMT_STATUS.McWMT_END_OF_FILE;
									Next();
									preal_open=false;	//abortした場合もあるので
									return;
								}
								//２個めがあるかどうか
								try
								{
									// The second reference gets a single Open2 call, with no retry
									// loop.
									PCurrentProgram = ProgramNO;
									if(WebPlay != null)
									{
										if(WMTStatus != RenmeVex.McWMT_STATUS.McWMT_CLOSED)cancelSendPlayTimeThread();
										WebPlay.Open2( PProgram[ProgramNO].REF2, (uint)WMF_TIMEOUT );
										playmode = (RenmeVex.PLAY_MODE)WebPlay.Get_playmode();
										if(playmode == RenmeVex.PLAY_MODE.NOT_PERMITTED)
										{
											SendStatusEvent(PlayStatus.ServerCannotPlay);
										}
									}
								}
								catch(System.Exception)
								{
									PCurrentProgram = -1;
									WebStatus = PlayStatus.WmfError;
									SendStatusEvent(WebStatus);

									if(ConnectingStop == false)
									{
										//２つ目のopenでエラー
										if(WMTStatus  != RenmeVex.McWMT_STATUS.McWMT_CLOSED)cancelSendPlayTimeThread();
										WMTStatus      = RenmeVex.McWMT_STATUS.McWMT_END_OF_FILE;
										Next();
									}
									preal_open=false;	//abortした場合もあるので
									return;
								}
							}
						}
						else
						{
							//Connectingstop
							WMTStatus      = RenmeVex.McWMT_STATUS.McWMT_CLOSED;
							preal_open=false;	//abortした場合もあるので
							return;
						}
					}

					if(PProgram != null)
					{
						// Copies the opened stream's format into the entry. The long values are
						// cast to int, and -1 or "" appear when a getter fails.
						PProgram[ProgramNO].SamplingRate = (int)GetFileSamplingRate;
						PProgram[ProgramNO].SamplingBit = GetFileSamplingBits;
						PProgram[ProgramNO].Bitrate		 = GetFileBitRate;
						PProgram[ProgramNO].PCMSize		 = (int)GetFilePCMsize;
						PProgram[ProgramNO].WMFTitle	 = GetFileTitle;
						PProgram[ProgramNO].WMFDuration  = GetFileDuration;
						// The ASX duration wins. The stream's duration is used only when the
						// playlist gave 0 and the stream reports a positive value.
						if(PProgram[ProgramNO].DurationA == 0 && GetFileDuration>0)
						{	//ASXでDURATIONが設定されていないときはWmfから取得したのを設定する
							PProgram[ProgramNO].DurationA = GetFileDuration;
						}
					}
				}
			}
			// Also reached when ProgramNO is negative or no list is loaded, so the caller's play
			// step then runs.
			preal_open=true;
		}

		public bool Play()
		{
			Error = ErrorCode.NoError;
			bool ret = false;
			// Always starts from entry 0, and only once a wrapper exists.
			if(WebPlay != null)
			{
				ret = PlayProgram(0);
			}
			return ret;
		}

		public bool Stop()
		{
			Error = ErrorCode.NoError;
			// An active state starts a StopThread. A previous stop thread in any state other than
			// Stopped or Aborted, for example still running or waiting, makes this return false
			// without queuing another stop.
			if(WebStatus != PlayStatus.Stopped && WebStatus != PlayStatus.AMSStop)
			{
				if(StopThread != null)
				{
					if(StopThread.ThreadState != System.Threading.ThreadState.Stopped && StopThread.ThreadState != System.Threading.ThreadState.Aborted)return false;
					StopThread.Join();
					StopThread = null;
				}
				StopThread = new Thread(new ThreadStart(real_Stop));
				StopThread.Name = "StopThread";
				StopThread.Start();		
			}
			else
			{
				// Already stopped: clearing a leftover selection sends Stopped. With no selection,
				// only the open and play workers are aborted.
				if(CurrentProgram != -1)
				{
					PCurrentProgram = -1;
					WebStatus = PlayStatus.Stopped;
					SendStatusEvent(WebStatus);
				}
				else
				{
					//デバイスに負荷をかけるかもしれないスレッドを開放するだけ
					cancelWmaOpenThread();
					cancelPlayProgramThread();
				}
				WMTStatus = RenmeVex.McWMT_STATUS.McWMT_CLOSED;
			}

			return true;
		}

		public bool StopCurrentOff()
		{
			Error = ErrorCode.NoError;
			// Acts only for the current station. The radio's current station is cleared before the
			// stop thread starts, so CurrentProgram, Status and MaxPrograms for this collection
			// read -1, Stopped and 0 from then on.
			if(ParentObjectID == WebRadio.CurrentStationID)
			{
				if(StopThread != null)
				{
					if(StopThread.ThreadState != System.Threading.ThreadState.Stopped && StopThread.ThreadState != System.Threading.ThreadState.Aborted)return false;
					StopThread.Join();
					StopThread = null;
				}
				WebRadio.SetCurrentStationID(-1, null);
				StopThread = new Thread(new ThreadStart(real_Stop));
				StopThread.Name = "StopThread";
				StopThread.Start();		
			}
			return true;
		}

		internal bool Stop(int stopparam)
		{
			bool result = true;
			// Mode 0 stops synchronously, and only when something is active. Mode 1 is the
			// threaded public Stop. Any other value runs real_Stop unconditionally on the caller's
			// thread.
			if(stopparam == 0)
			{
				if(WebStatus != PlayStatus.Stopped && WebStatus != PlayStatus.ASXError && WebStatus != PlayStatus.ASXReadingEnd)
				{
					real_Stop();
				}
			}
			else
			{
				if(stopparam == 1)
				{
					//プログラム選択を解除する
					result = Stop();
				}
				else
				{
					//強制的にストップさせたい場合。
					real_Stop();
				}
			}
			return result;
		}

		//最後の曲まで演奏した場合の停止
		private bool StopEndOfTrack()
		{
			// Called at the end of the list in One or All mode, after a track ended by itself.
			Stop(2);			//最後の曲はストップする
			return true;
		}

		private void real_Stop()
		{
			// With no list loaded, a stop is treated as cancelling the ASX read. CancelAsxRead
			// makes real_init report Stopped instead of ASXError.
			if(PProgram != null)
			{
				switch(WMTStatus)
				{
					case RenmeVex.McWMT_STATUS.McWMT_BUFFERING_STOP:
					case RenmeVex.McWMT_STATUS.McWMT_PLAYING:
					case RenmeVex.McWMT_STATUS.McWMT_NEW_METADATA:
						PCurrentProgram = -1;
						// WmfStop returns false when the wrapper is missing or already closed or
						// stopped; the close and time reset are then skipped.
						if(WmfStop() == false)break;
						WebPlayTime = 0;
						WmfColse();
						break;
					case RenmeVex.McWMT_STATUS.McWMT_OPENED:
					case RenmeVex.McWMT_STATUS.McWMT_BUFFERING_START:
					case RenmeVex.McWMT_STATUS.McWMT_END_OF_FILE:
					case RenmeVex.McWMT_STATUS.McWMT_STARTED:
						if(WmfStop() == false)break;
						WebPlayTime = 0;
						WmfColse();
						break;
					// ConnectingStop makes real_open's retry loop exit. After waiting for the open
					// to finish, the wrapper is fully reset: detached, Exit called, worker threads
					// cancelled, Stopped sent through a fresh status thread, and WebPlayInit run
					// again for the next play.
					case RenmeVex.McWMT_STATUS.McWMT_CONNECTING:
					case RenmeVex.McWMT_STATUS.McWMT_LOCATING:
						ConnectingStop = true;
						WebPlayTime	   = 0;
						PCurrentProgram= -1;
						OpenWaitEvent.WaitOne();//real_openが終わるまで処理をブロック
						WmfColse();
						if (WebPlay != null)
						{
							WebPlay.SendStatus	 -= ChangeStatus;
							WebPlay.SendBuffering-= Buffering;
							WebPlay.Exit();
							WMTStatus		  = RenmeVex.McWMT_STATUS.McWMT_CLOSED;
						}
						cancelAsxReadThread();
						cancelSendStatusThread();
						cancelSendPlayTimeThread();
						WebStatus = PlayStatus.Stopped;
						SendStatusEvent(WebStatus);

						WebPlayInit();
						break;
					case RenmeVex.McWMT_STATUS.McWMT_CLOSED:
					{
						// A stop arriving right after the ASX read finished raises AsxEndStop, so
						// a queued real_PlayProgram does not open anything. AMSStop is kept as it
						// is, not overwritten.
						PlayStatus lastStatus = WebStatus;
						PCurrentProgram = -1;
						if(WebStatus != PlayStatus.AMSStop)
						{
							WebStatus = PlayStatus.Stopped;
							SendStatusEvent(WebStatus);
						}
						if(lastStatus == PlayStatus.ASXReadingEnd)
						{
							AsxEndStop = true;
							Trace.WriteLine("AsxEndStop ON");
						}
						break;
					}
					// The stream is already finished or failed, so only the state is updated.
					case RenmeVex.McWMT_STATUS.McWMT_ERROR:
					case RenmeVex.McWMT_STATUS.McWMT_MISSING_CODEC:
					case RenmeVex.McWMT_STATUS.McWMT_STOPPED:
						PCurrentProgram = -1;
						WebStatus = PlayStatus.Stopped;
						SendStatusEvent(WebStatus);
						break;
					case RenmeVex.McWMT_STATUS.McWMT_CLIENT_DISCONNECT:
					case RenmeVex.McWMT_STATUS.McWMT_RECONNECT_START:
						PCurrentProgram = -1;
						if(WmfStop() == false)break;
						WebPlayTime   = 0;
						WmfColse();
						break;
					default:
						// Unlisted states are forced to CLOSED without notifying listeners.
						WMTStatus     = RenmeVex.McWMT_STATUS.McWMT_CLOSED;
						break;
				}
			}
			else
			{
				WMTStatus     = RenmeVex.McWMT_STATUS.McWMT_CLOSED;
				try
				{
					CancelAsxRead = true;
					WebRead.CancelASX_open();
				}
				catch(System.Exception)
				{
				}
			}
		}

		public bool Next()
		{
			Error = ErrorCode.NoError;
			// Refused while opening or reading. Only one NextThread runs at a time; a second call
			// returns Failed.
			if(IsProhibitionStatus())
			{
				Error = ErrorCode.NowConnecting;
				return false;
			}
			if(NextThread != null)
			{
				if(NextThread.IsAlive == true)
				{
					Error = ErrorCode.Failed;
					return false;
				}
			}
			NextThread = new Thread(new ThreadStart(real_Next));
			NextThread.Name = "NextThread";
			NextThread.Start();
			return true;
		}

		//スレッドを使わない呼び出し方
		internal bool Next(bool threadOff)
		{
			// Runs real_Next on the caller's thread and does not reset Error.
			if(threadOff == false)
			{
				return Next();
			}
			if(IsProhibitionStatus())
			{
				Error = ErrorCode.NowConnecting;
				return false;
			}
			real_Next();
			return true;
		}

		private void real_Next()
		{
			PrevFlg = false;
			// Waits for any pending play worker so that WMTStatus reflects its result. Active
			// states are treated as a user skip, finished or failed states as a track that ended
			// by itself, and stopped or closed as a selection-only move; other states are ignored.
			WaitPlayProgramThread();
			switch(WMTStatus)
			{
				case RenmeVex.McWMT_STATUS.McWMT_OPENED:
				case RenmeVex.McWMT_STATUS.McWMT_BUFFERING_START:
				case RenmeVex.McWMT_STATUS.McWMT_BUFFERING_STOP:
				case RenmeVex.McWMT_STATUS.McWMT_STARTED:
				case RenmeVex.McWMT_STATUS.McWMT_CONNECTING:
				case RenmeVex.McWMT_STATUS.McWMT_LOCATING:
				case RenmeVex.McWMT_STATUS.McWMT_PLAYING:
				case RenmeVex.McWMT_STATUS.McWMT_NEW_METADATA:
				case RenmeVex.McWMT_STATUS.McWMT_CLIENT_DISCONNECT:
				case RenmeVex.McWMT_STATUS.McWMT_RECONNECT_START:
					NextSub_Play(false);
					break;
				case RenmeVex.McWMT_STATUS.McWMT_ERROR:
				case RenmeVex.McWMT_STATUS.McWMT_END_OF_FILE:
				case RenmeVex.McWMT_STATUS.McWMT_MISSING_CODEC:
				case RenmeVex.McWMT_STATUS.McWMT_SRV_UNAVAILABLE:
					NextSub_Play(true);
					break;
				case RenmeVex.McWMT_STATUS.McWMT_STOPPED:
				case RenmeVex.McWMT_STATUS.McWMT_CLOSED:
					NextSub_Stop();
					break;
				case RenmeVex.McWMT_STATUS.McWMT_NONE:
				case RenmeVex.McWMT_STATUS.McWMT_ACQUIRE_LICENSE:
				case RenmeVex.McWMT_STATUS.McWMT_SCANNING:
				case RenmeVex.McWMT_STATUS.McWMT_OUTPUT_REQUEST:
				case RenmeVex.McWMT_STATUS.McWMT_GATHERING_STARTED:
				case RenmeVex.McWMT_STATUS.McWMT_CONTAINER:
				case RenmeVex.McWMT_STATUS.McWMT_CONTAINED:
				case RenmeVex.McWMT_STATUS.McWMT_DISABLED:
				case RenmeVex.McWMT_STATUS.McWMT_AUTHORIZED:
				default:
					break;
			}
		}

		private bool NextSub_Play(bool spontaneity)
		{
			bool ret = false;
			// A stop may have cleared the reported index, so it is restored from ProgramNO first.
			if(CurrentProgram == -1)
			{
				PCurrentProgram = ProgramNO;									//次に飛ぶ前の曲情報は停止時にリセットされるので再度格納
			}
			// When another station is current, CurrentProgram is -1 and MaxPrograms 0, so -1 == 0
			// - 1 also takes this last-entry branch.
			if(CurrentProgram == MaxPrograms - 1)
			{
				//リピートモードが有効な場合は0から再演奏
				if(WebRadio.WebRadioRepeatMode == RepeatMode.RepeatAll)
				{
					if(MaxPrograms != 0)                                           //リストの最後の曲の場合
					{
						// With 5 entries, reaching entry 4 in RepeatAll plays entry 0. Otherwise,
						// a user skip at the last entry does nothing, and only a track that ended
						// by itself stops playback.
						ret = PlayProgram(0);
					}
					return ret;
				}

				//プレイモードがステップ
				if(WebRadio.WebRadioPlayMode == PlayMode.One)
				{
					if(spontaneity == true)
					{
						//普通の状態で再生終了した場合
						StopEndOfTrack();
						PCurrentProgram = -1;
					}
				}
				//モードがオールの場合
				else
					if(WebRadio.WebRadioPlayMode == PlayMode.All)
					{
						if(spontaneity == true)
						{
							//普通の状態で再生終了した場合
							StopEndOfTrack();
							PCurrentProgram = -1;
						}
					}
			}
			else
			{
				// For example, entry 2 of 5 goes on to entry 3.
				ret = PlayProgram(CurrentProgram + 1);
			}
			return ret;
		}

		private bool NextSub_Stop()
		{
			// Moves the selection only and plays nothing. At the last entry, RepeatAll and All
			// clear it and One keeps it; elsewhere it advances, so -1 becomes 0 and 2 becomes 3.
			bool ret = false;
			//リストの最後の曲
			if(CurrentProgram == MaxPrograms - 1)
			{
				//リピートモードがrepeat
				if(WebRadio.WebRadioRepeatMode == RepeatMode.RepeatAll)
				{
					PCurrentProgram = -1;	//-1にしておかないと次に選んだ曲(programNO)と同じで、演奏待機に入っている
					return ret;
				}
				//mode is Step
				if(WebRadio.WebRadioPlayMode == PlayMode.One)
				{
				} 
				else
					if(WebRadio.WebRadioPlayMode == PlayMode.All)
					{
						PCurrentProgram = -1;
					}
			}
			else
			{
				PCurrentProgram++;	//次に選択されている曲の番号を加算
				SendStatusEvent(PlayStatus.TrackChange);    // イベントを発生させるために必要
			}
			return ret;
		}

		public bool Prev()
		{
			// Same single-worker and NowConnecting rules as Next, but for the backward step.
			Error = ErrorCode.NoError;
			if(IsProhibitionStatus())
			{
				Error = ErrorCode.NowConnecting;
				return false;
			}
			if(PrevThread != null)
			{
				if(PrevThread.IsAlive == true)
				{
					Error = ErrorCode.Failed;
					return false;
				}
			}
			PrevThread = new Thread(new ThreadStart(real_Prev));
			PrevThread.Name = "PrevThread";
			PrevThread.Start();
			return true;
		}

		//スレッドを使わない呼び出し方
		internal bool Prev(bool threadOff)
		{
			// Runs real_Prev on the caller's thread and does not reset Error.
			if(threadOff == false)
			{
				return Prev();
			}
			if(IsProhibitionStatus())
			{
				Error = ErrorCode.NowConnecting;
				return false;
			}
			real_Prev();
			return true;
		}

		private void real_Prev()
		{
			// Setting PrevFlg lets PlayProgram restart the current track and makes SendPlayTime
			// step backward at end of track. PrevThread is cleared at the end, even when this runs
			// on EOFPrevThread or the caller's thread.
			PrevFlg = true;
			WaitPlayProgramThread();
			switch(WMTStatus)
			{
				case RenmeVex.McWMT_STATUS.McWMT_ERROR:
				case RenmeVex.McWMT_STATUS.McWMT_OPENED:
				case RenmeVex.McWMT_STATUS.McWMT_BUFFERING_START:
				case RenmeVex.McWMT_STATUS.McWMT_BUFFERING_STOP:
				case RenmeVex.McWMT_STATUS.McWMT_END_OF_FILE:
				case RenmeVex.McWMT_STATUS.McWMT_STARTED:
				case RenmeVex.McWMT_STATUS.McWMT_CONNECTING:
				case RenmeVex.McWMT_STATUS.McWMT_LOCATING:
				case RenmeVex.McWMT_STATUS.McWMT_MISSING_CODEC:
				case RenmeVex.McWMT_STATUS.McWMT_PLAYING:
				case RenmeVex.McWMT_STATUS.McWMT_NEW_METADATA:
				case RenmeVex.McWMT_STATUS.McWMT_CLIENT_DISCONNECT:
				case RenmeVex.McWMT_STATUS.McWMT_RECONNECT_START:
					PrevSub_Play();
					break;
				case RenmeVex.McWMT_STATUS.McWMT_STOPPED:
				case RenmeVex.McWMT_STATUS.McWMT_CLOSED:
					PrevSub_STOP();
					break;
				case RenmeVex.McWMT_STATUS.McWMT_NONE:
				case RenmeVex.McWMT_STATUS.McWMT_ACQUIRE_LICENSE:
				case RenmeVex.McWMT_STATUS.McWMT_SCANNING:
				case RenmeVex.McWMT_STATUS.McWMT_OUTPUT_REQUEST:
				case RenmeVex.McWMT_STATUS.McWMT_GATHERING_STARTED:
				case RenmeVex.McWMT_STATUS.McWMT_CONTAINER:
				case RenmeVex.McWMT_STATUS.McWMT_CONTAINED:
				case RenmeVex.McWMT_STATUS.McWMT_DISABLED:
					break;
			}
			PrevThread = null;
		}

		private bool PrevSub_Play()
		{
			bool ret = false;
			if(PProgram != null)
			{
				// A track played beyond its start time plus RevTime is restarted rather than left.
				// For example, with Starttime 30000 the played time must exceed RevTime + 30000,
				// and the stream must be playing.
				if(VirtualWebRadio.RevTime+PProgram[CurrentProgram].Starttime < GetFilePlayedtime)
				{                              //曲が一定時間以上再生されていたならその曲の頭から再生
					if(WMTStatus == RenmeVex.McWMT_STATUS.McWMT_PLAYING ||
					   WMTStatus == RenmeVex.McWMT_STATUS.McWMT_NEW_METADATA)
					{
						return PlayProgram(CurrentProgram);
					}
				}
				if(CurrentProgram == 0)
				{
					// At the first entry, RepeatAll wraps to the last entry. One mode plays entry
					// 0 again, and All mode does nothing.
					if(WebRadio.WebRadioRepeatMode == RepeatMode.RepeatAll)
					{
						ret = PlayProgram(MaxPrograms - 1);
						return ret;
					}
					if(WebRadio.WebRadioPlayMode == PlayMode.One)
					{
						ret = PlayProgram(0);
						while(ret == false)
						{
							ret = PlayProgram(CurrentProgram + 1);
							Thread.Sleep(10);
						}
					}
					else
					if(WebRadio.WebRadioPlayMode == PlayMode.All)
					{
					}
				}
				else
				{
					// For example, entry 3 goes back to entry 2.
					ret = PlayProgram(CurrentProgram - 1);
				}
			}
			return ret;
		}

		private bool PrevSub_STOP()
		{
			bool ret = false;
			//リストの最初の曲
			if(CurrentProgram == 0)
			{
				//リピートモードがrepeat
				if(WebRadio.WebRadioRepeatMode == RepeatMode.RepeatAll)
				{
					// One and All modes overwrite this with 0 just below, so the wrap to the last
					// entry remains only when the play mode is neither.
					PCurrentProgram = MaxPrograms - 1;
				}
				//mode is Step
				if(WebRadio.WebRadioPlayMode == PlayMode.One)
				{
					PCurrentProgram = 0;
				} 
				else
					if(WebRadio.WebRadioPlayMode == PlayMode.All)
					{
						PCurrentProgram = 0;
					}
			}
			else
			{
				// Not the first entry: no selection (-1) becomes 0, and a positive index steps
				// down by one. Each of these sends TrackChange.
				if(CurrentProgram == -1)
				{
					PCurrentProgram = 0;
					SendStatusEvent(PlayStatus.TrackChange);
				}
				else
				if(CurrentProgram > 0)
				{
					PCurrentProgram--;	//前に選択されている曲の番号を減算
					SendStatusEvent(PlayStatus.TrackChange);
				}
			}
			return ret;
		}

		public bool DirectSelect(int programno)
		{
			Error = ErrorCode.NoError;
			bool ret = true;
			// The selection changes before the state check, so a Failed result still leaves
			// programno selected. Playback is requested only from active, finished or failed
			// wrapper states.
			PCurrentProgram = programno;
			switch(WMTStatus)
			{
				case RenmeVex.McWMT_STATUS.McWMT_ERROR:
				case RenmeVex.McWMT_STATUS.McWMT_OPENED:
				case RenmeVex.McWMT_STATUS.McWMT_BUFFERING_START:
				case RenmeVex.McWMT_STATUS.McWMT_BUFFERING_STOP:
				case RenmeVex.McWMT_STATUS.McWMT_END_OF_FILE:
				case RenmeVex.McWMT_STATUS.McWMT_STARTED:
				case RenmeVex.McWMT_STATUS.McWMT_CONNECTING:
				case RenmeVex.McWMT_STATUS.McWMT_LOCATING:
				case RenmeVex.McWMT_STATUS.McWMT_MISSING_CODEC:
				case RenmeVex.McWMT_STATUS.McWMT_PLAYING:
				case RenmeVex.McWMT_STATUS.McWMT_NEW_METADATA:
					ret = PlayProgram(programno);
					break;
				default:
					Error = ErrorCode.Failed;
					ret = false;
					break;
			}
			return ret;
		}

		//WMFのステータスイベントがきたときのイベントを振ってあげる
		private void OnStatus(int wmfstatus)
		{
			// Runs on the wrapper's callback thread. WMTStatus is stored before mapping, so
			// commands arriving meanwhile already see the new state.
			bool autoPause = false;	//バッファリング終了時にPlaying状態に戻すためのフラグ
			WMTStatus = (RenmeVex.McWMT_STATUS)wmfstatus;
			switch((RenmeVex.McWMT_STATUS)wmfstatus)
			{
				case RenmeVex.McWMT_STATUS.McWMT_OPENED:
				case RenmeVex.McWMT_STATUS.McWMT_CONNECTING:
				case RenmeVex.McWMT_STATUS.McWMT_LOCATING:
					InitBuffering = true;
					WebStatus = PlayStatus.Opening;
					break;
				case RenmeVex.McWMT_STATUS.McWMT_PLAYING:
				case RenmeVex.McWMT_STATUS.McWMT_NEW_METADATA:
					WebStatus = PlayStatus.Playing;
					break;
				case RenmeVex.McWMT_STATUS.McWMT_CLOSED:
					WebStatus = PlayStatus.Stopped;
					break;
				case RenmeVex.McWMT_STATUS.McWMT_STOPPED:
					WebStatus = PlayStatus.Stopped;
					break;
				case RenmeVex.McWMT_STATUS.McWMT_ERROR:	// Error
					WebStatus = PlayStatus.WmfError;
					// Retries the current entry. With no selection, PlayProgram falls back as
					// described there: the stored index, or entry 0.
					PlayProgram(CurrentProgram);
					break;
				case RenmeVex.McWMT_STATUS.McWMT_MISSING_CODEC:
					WebStatus = PlayStatus.WmfError;
					PCurrentProgram = -1;
					break;
				case RenmeVex.McWMT_STATUS.McWMT_END_OF_FILE:
					WebStatus = PlayStatus.EndOfTrack;
					PCurrentProgram = -1;
					break;
				case RenmeVex.McWMT_STATUS.McWMT_BUFFERING_START:// BUFFERING_START
					WebStatus = PlayStatus.Buffering;
					//バッファリング開始時にWebBufferを0にしておかないと
					//Bufferingリクエストがきたとき前回の値で更新され
					//Buffering 40%のあと0%が来ることが有る。
					WebBuffer = 0;
					break;
				case RenmeVex.McWMT_STATUS.McWMT_BUFFERING_STOP:// BUFFERING_END
					WebStatus = PlayStatus.BufferingEnd;
					// For example, OPENED, then BUFFERING_START, then BUFFERING_STOP sends only
					// BufferingEnd. A later pause to buffer in mid-play also sends Playing and
					// sets WMTStatus to PLAYING.
					if(InitBuffering == false)
					{
						autoPause = true;
					}
					InitBuffering = false;
					break;
				case RenmeVex.McWMT_STATUS.McWMT_CLIENT_DISCONNECT:
					WebStatus = PlayStatus.Disconnect;
					// Each disconnect gets its own watcher and event. RECONNECT_START signals the
					// event, and ReconnectProc stops playback only if that signal does not come in
					// time.
					ReconnectThread = new Thread(new ThreadStart(ReconnectProc));
					ReconnectEvent  = new AutoResetEvent(false);
					ReconnectThread.Name = "Reconnect Thread";
					ReconnectThread.Start();
					break;
				case RenmeVex.McWMT_STATUS.McWMT_RECONNECT_START:
					WebStatus = PlayStatus.Reconnect;
					if(ReconnectEvent != null)ReconnectEvent.Set();
					break;
				case RenmeVex.McWMT_STATUS.McWMT_USER_BACK:
					break;
				case RenmeVex.McWMT_STATUS.McWMT_USER_ENDED:
					break;
				case RenmeVex.McWMT_STATUS.McWMT_USER_START:
					break;
				case RenmeVex.McWMT_STATUS.McWMT_USER_BACK_CONTROL:
					break;
				case RenmeVex.McWMT_STATUS.McWMT_CORRUPT:
					break;
				case RenmeVex.McWMT_STATUS.McWMT_DISCORRUPT:
					break;
				case RenmeVex.McWMT_STATUS.McWMT_SYSTEM_CORRUPT:
					break;
			}

			Trace.WriteLine(((RenmeVex.McWMT_STATUS)wmfstatus).ToString() + " : " + WebStatus.ToString());

			// A raw status of 0 is recorded in WMTStatus but never sent to listeners.
			if(wmfstatus != 0)
				SendStatusEvent(WebStatus);

			if(autoPause == true)
			{
				WMTStatus = RenmeVex.McWMT_STATUS.McWMT_PLAYING;
				WebStatus = PlayStatus.Playing;
				SendStatusEvent(WebStatus);
			}
			//SendPlayTimeスレッドの発動条件がこの関数にしかないので。
			//init()=>cansel();でスレッドが破棄されるまえに再度イベントがくるとおこる
			if(PStatusChangeEvent != null)
			{
				// The time thread starts only when a status listener exists, even though it
				// reports to timer listeners.
				if(PWMTStatus == RenmeVex.McWMT_STATUS.McWMT_OPENED)
				{
					if(SendPlayTimeThread == null || SendPlayTimeThread.IsAlive==false)
					{
						if(ExitFlag == false)
						{
							SendPlayTimeThread = new Thread(new ThreadStart(SendPlayTime));
							SendPlayTimeThread.Name = "SendPlayTime";
							SendTimerEnd = false;
							SendPlayTimeThread.Start();
						}
					}
				}
			}
		}

		internal void SendStatusEvent(PlayStatus status)
		{
			// Every status is queued. A notifier is started only if none is alive and exit has not
			// been called; otherwise the status waits for the running one.
			StatusEventQuene.Enqueue(status);
			if(SendStatusThread == null || SendStatusThread.IsAlive == false)
			{
				if(ExitFlag == false)
				{
					// The wake event is created before the thread starts, so the Set below reaches
					// the event the new thread waits on.
					StatusEvent      = new AutoResetEvent(false);
					SendStatusThread = new Thread(new ThreadStart(SendStatus));
					SendStatusThread.Name = "SendStatus()";
					SendStatusEnd = false;
					SendStatusThread.Start();
				}
			}
			if(StatusEvent != null)StatusEvent.Set();
		}

		//StatusEvent()発生スレッド
		private void SendStatus()
		{
			// lastStatus starts at Aborted, so an Aborted status that arrives first is not
			// delivered.
			PlayStatus lastStatus=PlayStatus.Aborted;
			while(SendStatusEnd==false)
			{
				if(StatusEventQuene.Count != 0)
				{
					PlayStatus tmpStatus = (PlayStatus)StatusEventQuene.Dequeue();
					//連続してイベントが来ている状態は、QUENEが空になるまえに、次のイベントが来るので
					if(tmpStatus != lastStatus || tmpStatus == PlayStatus.TrackChange || tmpStatus == PlayStatus.ASXError || tmpStatus == PlayStatus.ASXReadingStart || tmpStatus == PlayStatus.ASXReadingEnd)
					{
						if(PStatusChangeEvent != null)
						{
							// Stopped clears the reported index, and any other status restores a
							// cleared index from ProgramNO before the event is built.
							if(tmpStatus == PlayStatus.Stopped)
							{
								PCurrentProgram = -1;
							}
							else
							if(PCurrentProgram == -1)
							{
								PCurrentProgram = ProgramNO;
							}
							if(PStatusChangeEvent != null)
							{
								Trace.WriteLine("Event UP : " + tmpStatus.ToString());
								StatusChangeEventArgs e = new StatusChangeEventArgs(tmpStatus, CurrentProgram);
								PStatusChangeEvent(this, e);
							}
						}
					}
					lastStatus = tmpStatus;
				}
				else StatusEvent.WaitOne();
			}
			// Statuses still queued when the end flag is seen are discarded here.
			StatusEventQuene.Clear();
		}

		//演奏時間通知スレッド
		private void SendPlayTime()
		{
			// Polls every 500 ms. A missing wrapper makes Get_playedtime throw, and the time then
			// reads 0.
			bool moveFlag = false;
			while(SendTimerEnd == false)
			{
				if(WMTStatus != RenmeVex.McWMT_STATUS.McWMT_OPENED &&
					WMTStatus != RenmeVex.McWMT_STATUS.McWMT_CLOSED &&
					WMTStatus != RenmeVex.McWMT_STATUS.McWMT_STOPPED &&
					WMTStatus != RenmeVex.McWMT_STATUS.McWMT_CONNECTING)
				{
					try
					{
						WebPlayTime = WebPlay.Get_playedtime();
					}
					catch(Exception)
					{
						WebPlayTime = 0;
					}
				}
				else
				{
					WebPlayTime = 0;
				}

				if(PWebPlayTimerEvent != null)
				{
					switch(WMTStatus)
					{
						case RenmeVex.McWMT_STATUS.McWMT_STARTED:
						case RenmeVex.McWMT_STATUS.McWMT_PLAYING:
						case RenmeVex.McWMT_STATUS.McWMT_NEW_METADATA:
							// Time events go out only while playing, with a positive time and a
							// loaded list.
							if(0 < WebPlayTime && PProgram != null)
							{
								if(PWebPlayTimerEvent != null)
								{
									WebPlayTimerEventArgs e = new WebPlayTimerEventArgs(WebPlayTime, CurrentProgram);
									PWebPlayTimerEvent(this, e);
								}
							}
							break;
						case RenmeVex.McWMT_STATUS.McWMT_ERROR:
						case RenmeVex.McWMT_STATUS.McWMT_END_OF_FILE:
						case RenmeVex.McWMT_STATUS.McWMT_SRV_UNAVAILABLE:
							// After a 500 ms wait, a status still at an ending state starts one
							// EOF Next or Prev thread, chosen by PrevFlg, unless such a thread is
							// already alive.
							Thread.Sleep(500);
							//少し待っても終了状態のままなら次(前)の曲へ移動する
							if(WMTStatus == RenmeVex.McWMT_STATUS.McWMT_ERROR ||
								WMTStatus == RenmeVex.McWMT_STATUS.McWMT_END_OF_FILE ||
								WMTStatus == RenmeVex.McWMT_STATUS.McWMT_SRV_UNAVAILABLE)
							{
								if(PrevFlg == true)
								{
									if(EOFPrevThread == null || EOFPrevThread.IsAlive == false)
									{
										EOFPrevThread = new Thread(new ThreadStart(real_Prev));
										EOFPrevThread.Name = "EOFPrevThread";
										EOFPrevThread.Start();
									}
								}
								else
								{
									if(EOFNextThread == null || EOFNextThread.IsAlive == false)
									{
										EOFNextThread = new Thread(new ThreadStart(real_Next));
										EOFNextThread.Name = "EOFNextThread";
										EOFNextThread.Start();
									}
								}
								// After starting a move, this thread returns. OnStatus starts a
								// new one when the next stream reaches McWMT_OPENED.
								moveFlag = true;
								// Aborted is stored without an event. It marks that this thread
								// has handed over to the move.
								WebStatus = PlayStatus.Aborted;
							}
							break;
						default:
							break;
					}
					// The loop ends on McWMT_CLOSED only while a timer listener is attached.
					// Otherwise it runs until SendTimerEnd is set.
					if(WMTStatus == RenmeVex.McWMT_STATUS.McWMT_CLOSED)
					{
						break;
					}
					if(moveFlag)
					{
						return;
					}
				}
				Thread.Sleep(500);
			}
		}

		private void OnBuffering(int wmfbuffer)
		{
			// Only one sender runs. A new one is created when none exists or the last one has
			// stopped or aborted.
			WebBuffer = wmfbuffer;
			if(BufferThread == null || BufferThread.ThreadState == System.Threading.ThreadState.Aborted || BufferThread.ThreadState == System.Threading.ThreadState.Stopped)
			{
				BufferEvent	 = new AutoResetEvent(false);
				BufferThread = new Thread(new ThreadStart(SendBuffering));
				BufferThread.Name = "Buffering Send Thread";
				BufferThread.Start();
			}
			BufferEvent.Set();
		}

		private void SendBuffering()
		{
			// Several Set calls before a wait collapse into one wake-up, so listeners get the
			// latest percentage rather than every value. If OnBuffering fires before the status
			// reaches BUFFERING_START, this thread ends at once and the next callback starts
			// another.
			while(true)
			{
				//バッファリング中でなくなるか、通知が来なくなったらこのスレッドは終わる
				if(WMTStatus != RenmeVex.McWMT_STATUS.McWMT_BUFFERING_START || BufferEvent.WaitOne(800, false) == false)break;
				if(PBuffringEvent != null)
				{
					BuffringEventArgs e = new BuffringEventArgs(WebBuffer,CurrentProgram);
					PBuffringEvent(this, e);
					Trace.WriteLine(WebBuffer + "%");
				}
			}
		}

		// time
		private void OnTimer(int wmftime)
		{
			if(0 <= wmftime && wmftime < 60000000)
			{
				WebPlayTime = wmftime;
			}
			else
			{
				WebPlayTime = -1;
			}

			if(SendPlayTimeThread == null && ExitFlag == false)
			{
				SendPlayTimeThread = new Thread(new ThreadStart(SendPlayTime));
				SendPlayTimeThread.Name = "SendPlayTime";
				SendTimerEnd = false;
				SendPlayTimeThread.Start();
			}
		}

		private void ReconnectProc()
		{
			// For example, RECONNECT_START within 5000 ms ends the watch quietly. Otherwise a
			// status still at Disconnect forces a stop.
			if(ReconnectEvent.WaitOne(RECONNECT_TIMEOUT,false))
			{
				return;
			}
			if(WebStatus == PlayStatus.Disconnect)
			{
				Stop(2);
			}
		}		

		public bool WmfPlay(int programno)
		{
			Error = ErrorCode.NoError;
			bool ret = false;
			try
			{
				if(WebPlay != null && PProgram != null)
				{
					// The start offset is the entry's Starttime times 10000; for example, 1500
					// becomes 15,000,000. An out-of-range index throws and is reported as
					// WMFError.
					WebPlay.Start(PProgram[programno].Starttime*10000);

					ret = true;
				}
				else
				{
					Error = ErrorCode.Failed;
				}
			}
			catch(System.Exception)
			{
				Error = ErrorCode.WMFError;
			}
			return ret;
		}

		public bool WmfStop()
		{
			Error = ErrorCode.NoError;
			bool ret = false;
			// No Stop call is made when the wrapper is already closed or stopped. real_Stop then
			// skips its close too.
			if(WMTStatus != RenmeVex.McWMT_STATUS.McWMT_CLOSED && WMTStatus != RenmeVex.McWMT_STATUS.McWMT_STOPPED)
			{

				try
				{
					if(WebPlay != null)
					{
						WebPlay.Stop();
						ret = true;
					}
				}
				catch(System.Exception)
				{
					WMTStatus = RenmeVex.McWMT_STATUS.McWMT_STOPPED;
					Error = ErrorCode.WMFError;
				}
			}
			return ret;
		}

		public bool WmfColse()
		{
			Error = ErrorCode.NoError;
			bool ret = false;

			// WMTStatus ends as CLOSED whether or not Close throws.
			try
			{
				if(WebPlay != null)
				{
					WebPlay.Close();
				}
				WMTStatus = RenmeVex.McWMT_STATUS.McWMT_CLOSED;
			}
			catch(System.Exception)
			{
				Trace.WriteLine("Close Error");
				WMTStatus = RenmeVex.McWMT_STATUS.McWMT_CLOSED;
				Error = ErrorCode.WMFError;
			}

			return ret;
		}

		// **********************************************************
		// メソッド
		// **********************************************************
		#region 一応おいておいたスレッド終了待ち
		//スレッド終了待ち、いずれも、スレッドを終了させない。
		//スレッドの終了はスレッドのロジックで決定する。
		public void WaitAsxReadThread()
		{
			// Each wait joins with no timeout, so the caller blocks until the thread ends; the
			// reference is then dropped.
			Error = ErrorCode.NoError;
			if(AsxReadThread != null)
			{
				AsxReadThread.Join();
				AsxReadThread = null;
			}
		}

		public void WaitWmaOpenThread()
		{
			Error = ErrorCode.NoError;
			if(WmaOpenThread != null)
			{
				WmaOpenThread.Join();
				WmaOpenThread = null;
			}
		}

		public void WaitPlayProgramThread()
		{
			Error = ErrorCode.NoError;
			if(PlayProgramThread != null)
			{
				PlayProgramThread.Join();
				PlayProgramThread = null;
			}
		}

		public void WaitStopThread()
		{
			Error = ErrorCode.NoError;
			if(StopThread != null)
			{
				StopThread.Join();
				StopThread = null;
			}
		}

		public void WaitNextThread()
		{
			Error = ErrorCode.NoError;
			if(NextThread != null)
			{
				NextThread.Join();
				NextThread = null;
			}
		}

		public void WaitPrevThread()
		{
			Error = ErrorCode.NoError;
			if(PrevThread != null)
			{
				PrevThread.Join();
				PrevThread = null;
			}
		}

		public void WaitEOFNextThread()
		{
			Error = ErrorCode.NoError;
			if(EOFNextThread != null)
			{
				EOFNextThread.Join();
				EOFNextThread = null;
			}
		}

		public void WaitEOFPrevThread()
		{
			Error = ErrorCode.NoError;
			if(EOFPrevThread != null)
			{
				EOFPrevThread.Join();
				EOFPrevThread = null;
			}
		}
		#endregion

		#region スレッドを停止させる処理
		//スレッドを強制的に停止させる。
		//スレッドが存在する場合はAbortするだけ。
		public void cancelAsxReadThread()
		{
			// ASXError is sent before the abort so that listeners see reading end; real_init's
			// catch may report again as the abort unwinds.
			Error = ErrorCode.NoError;
			if(AsxReadThread != null && AsxReadThread.IsAlive==true)
			{
				WebStatus = PlayStatus.ASXError;				//偽造
				SendStatusEvent(WebStatus);						//偽造
				AsxReadThread.Abort();
				AsxReadThread = null;
			}
		}

		public void cancelWmaOpenThread()
		{
			// Abort-only cancel, with no cooperative flag.
			Error = ErrorCode.NoError;
			if(WmaOpenThread != null && WmaOpenThread.IsAlive==true)
			{
				WmaOpenThread.Abort();
				WmaOpenThread = null;
			}
		}

		public void cancelSendStatusThread()
		{
			// Ends the thread cooperatively: the flag is set and the thread is woken. If it has
			// not finished within 3 s, it is aborted. Queued statuses not yet delivered are
			// dropped.
			Error = ErrorCode.NoError;
			if(SendStatusThread != null && SendStatusThread.IsAlive==true)
			{
				SendStatusEnd = true;
				StatusEvent.Set();
				if(!SendStatusThread.Join(3000))	//スレッド終了が3秒待機地点を超えた場合はスレッドを中止する。
				{
					SendStatusThread.Abort();
				}
				SendStatusThread = null;
				StatusEvent=null;
			}
		}

		public void cancelSendPlayTimeThread()
		{
			Error = ErrorCode.NoError;
			if(SendPlayTimeThread != null && SendPlayTimeThread.IsAlive==true)
			{
				// The thread sees the flag after its current sleep, about 500 ms, or longer in its
				// ending-state branch. It is aborted after 3 s.
				SendTimerEnd = true;
				if(!SendPlayTimeThread.Join(3000))	//スレッド終了が3秒待機地点を超えた場合はスレッドを中止する。
				{
					SendPlayTimeThread.Abort();
				}
				SendPlayTimeThread = null;
			}
		}

		/// <summary>
		/// Abort-only cancels follow for the EOF, play, stop, Next and Prev threads.
		/// </summary>
		public void cancelEOFNextThread()
		{
			Error = ErrorCode.NoError;
			if(EOFNextThread != null && EOFNextThread.IsAlive==true)
			{
				EOFNextThread.Abort();
				EOFNextThread = null;
			}
		}

		public void cancelEOFPrevThread()
		{
			Error = ErrorCode.NoError;
			if(EOFPrevThread != null && EOFPrevThread.IsAlive==true)
			{
				EOFPrevThread.Abort();
				EOFPrevThread = null;
			}
		}

		public void cancelPlayProgramThread()
		{
			Error = ErrorCode.NoError;
			if(PlayProgramThread != null && PlayProgramThread.IsAlive==true)
			{
				PlayProgramThread.Abort();
				PlayProgramThread = null;
			}
		}

		public void cancelStopThread()
		{
			Error = ErrorCode.NoError;
			if(StopThread != null && StopThread.IsAlive==true)
			{
				StopThread.Abort();
				StopThread = null;
			}
		}

		public void cancelNextThread()
		{
			Error = ErrorCode.NoError;
			if(NextThread != null && NextThread.IsAlive==true)
			{
				NextThread.Abort();
				NextThread = null;
			}
		}

		public void cancelPrevThread()
		{
			Error = ErrorCode.NoError;
			if(PrevThread != null && PrevThread.IsAlive==true)
			{
				PrevThread.Abort();
				PrevThread = null;
			}
		}
		#endregion

		#region スレッドチェック
		internal bool IsProhibitionStatus()
		{
			//状態及び再考の停止可能状態をチェック　再生処理中なのにInitが来たらエラー
			bool ret = false;
			// STARTED, OPENED, CONNECTING and LOCATING block init, PlayProgram, Next and Prev with
			// NowConnecting. A running ASX read blocks them too, but only when init managed to set
			// ASXReadingStart.
			switch(WMTStatus)
			{
				case RenmeVex.McWMT_STATUS.McWMT_STARTED:
				case RenmeVex.McWMT_STATUS.McWMT_OPENED:
				case RenmeVex.McWMT_STATUS.McWMT_CONNECTING:
				case RenmeVex.McWMT_STATUS.McWMT_LOCATING:
					ret = true;
					break;
			}
			if(WebStatus == PlayStatus.ASXReadingStart)
			{
				ret = true;
			}
			return ret;
		}
		#endregion

		private void InternalErrorWatchProc()
		{
			bool	flag = true;
			// Checks the flag once a second, up to ten times, about 10 s in all. Once the flag is
			// cleared the watch ends quietly.
			for(int i=0; i<10; i++)
			{
				if(WmfWrapperInternalErrorF == false)
				{
					flag = false;
					break;
				}
				Thread.Sleep(1000);
			}
			if(flag)
			{
				// The dialog is modal, so the program launch below waits until the user dismisses
				// it.
				MessageBox.Show(VirtualPCManager.WMF_ERROR + "\n" + VirtualPCManager.APPLICATION_EXIT,
											"M-crew Server",MessageBoxButtons.OK,MessageBoxIcon.Error);

				string	mcrewprocessterminate = GetProcessTerminaterMcrew();
				// An empty path, meaning the registry value was missing or unreadable, launches
				// nothing.
				if(!mcrewprocessterminate.Equals(""))
				{
					try
					{
						Process newproc = new Process();

						newproc.StartInfo.FileName = mcrewprocessterminate;

						newproc.Start();
						newproc.Close();
					}
					catch(System.Exception)
					{
					}
				}
			}
		}


		private string GetProcessTerminaterMcrew()
		{
			// Reads the install path from the local-machine registry and appends the executable's
			// name. Returns "" when the key or value is missing or any read throws.
			string	resultpath = "";
	
			string	exename = @"ProcessTerminateMcrew.exe";
			string	keyname = @"SOFTWARE\Sony Corporation\Mcrew Music Server";
			string	valuename = @"InstallPath";

			try
			{
				Microsoft.Win32.RegistryKey	subkey;
				subkey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(keyname,false);
				if(subkey != null)
				{
					resultpath = (string)subkey.GetValue(valuename, "");
					if(!resultpath.Equals(""))
					{
						resultpath = resultpath + @"\" + exename;
					}

					subkey.Close();
				}
			}
			catch(System.Exception)
			{
			}

			return resultpath;
		}

	}
}
