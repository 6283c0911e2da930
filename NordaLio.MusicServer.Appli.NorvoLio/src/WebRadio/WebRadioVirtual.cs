/*
 * Links the UI to the web radio library. The first constructor gets a VirtualWebRadio from a
 * VirtualPCManager it starts against the program's DB folder; the second takes one directly.
 * Either way it loads default stations from WebRadio_def.inf. Play, next and previous each make
 * the chosen station's ProgramCollection current and attach three handlers, which pass timer
 * position, play status and buffering on as this class's own events. When a station's programs are
 * not loaded yet (MaxPrograms <= 0), these calls start the station collection's read-init work
 * instead of playing. WebRadioClosing cancels running station threads, detaches the handlers and
 * exits the current collection.
 */
using System;
using System.Windows.Forms;
using System.Net.Sockets;
using System.Resources;

using NordaLio.MusicServer.Library.McVirtualMan;

using NordaLio.MusicServer.Appli.NorvoLio.Resource;
using NordaLio.MusicServer.Appli.NorvoLio.Common;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl;
using NordaLio.MusicServer.Appli.NorvoLio.Dialog;

namespace NordaLio.MusicServer.Appli.NorvoLio.WebRadio
{
	public class WebRadioVirtual
	{

		//Virtualキー
		private VirtualPCManager PCMan;

		// ----------
		// Webラジオライブラリ
		// ----------
		private NordaLio.MusicServer.Library.McVirtualMan.VirtualWebRadio WebRadioLib;

		// ----------
		// ステーションコレクションのローカル
		// ----------
		private StationCollection SSCollection;	

		// ----------
		// プログラムコレクションのローカル
		// ----------
		private ProgramCollection PPCollection;	


		//---------
		//イベントハンドラ
		//---------
		private WebPlayTimerEventHandler TimerEventHandler;
		/// <summary>
		/// The handlers are made once in the constructor and kept in fields, so WebRadioClosing can
		/// remove the same delegate instances with -=.
		/// </summary>
		private StatusChangeEventHandler StatusEventhandler;
		private BuffringEventHandler BufferEventHandler;

		/// <summary>
		/// Holds the URL of the station last passed to PlayClick; only PlayClick writes it.
		/// </summary>
		private string BackUPStationURL = null;
		/// <summary>
		/// Only stored for callers through the CurrentTracks property.
		/// </summary>
		private TrackCollection currentTracks = null;

		// ---------
		//再生位置変更ステータス返し
		// ---------
		public delegate void PPCollection_WebPlayTimerUpData(long time);
		/// <summary>
		/// The forwarders below invoke these three events directly, so subscribers are expected
		/// before playback is started.
		/// </summary>
		public event PPCollection_WebPlayTimerUpData WebPlayTimerEvent;

		// ---------
		//再生ステータス返し
		// ---------
		public delegate void PPCollection_StatusChangeUpData( PlayStatus status );
		public event PPCollection_StatusChangeUpData WebStatusChangeEvent;

		// ---------
		//バッファリングステータス返し
		// ---------
		public delegate void PPCollection_BuffringUpData();
		public event PPCollection_BuffringUpData WebBuffringEvent;

		// ----------
		// Webラジオライブラリ
		// ----------
		public WebRadioVirtual()
		{
			// ProgramPath is joined directly with "DB\...", so it is expected to end with a path
			// separator.
			MnEnv	menv = new MnEnv();

			if( PCMan == null)
			{
				// The manager is set up from McServer.mdb, then AppliOmg(0) and AppliGS are called
				// before the web radio object is requested.
				PCMan = new VirtualPCManager();
				PCMan.Init( menv.ProgramPath + @"DB\McServer.mdb");
				
				//Omg起動
				PCMan.AppliOmg( 0 );

				//GSドライバ起動
				PCMan.AppliGS();
			}

			//Webラジオライブラリ
			WebRadioLib = (VirtualWebRadio)PCMan.GetObject( ObjectType.WebRadio );

			//ステーション
			SSCollection = WebRadioLib.AllStation;
			// Both constructors load the default station list into the library's station
			// collection.
			SSCollection.read_default( menv.ProgramPath + @"DB\WebRadio_def.inf" );

			//再生イベントをくっつける
			this.TimerEventHandler = new WebPlayTimerEventHandler( PPCollection_WebPlayTimerEvent );
			this.StatusEventhandler = new StatusChangeEventHandler( PPCollection_StatusChangeEvent );
			this.BufferEventHandler = new BuffringEventHandler( PPCollection_BuffringEvent );
		}

		// ---------
		// Webラジオライブラリ
		// ---------
		public WebRadioVirtual( VirtualWebRadio wlib )
		{
			MnEnv	menv = new MnEnv();

			// This path creates no VirtualPCManager and leaves PCMan null.
			WebRadioLib = wlib;

			//ステーション
			SSCollection = WebRadioLib.AllStation;
			SSCollection.read_default( menv.ProgramPath + @"DB\WebRadio_def.inf" );
			
			//再生イベントをくっつける
			this.TimerEventHandler = new WebPlayTimerEventHandler( PPCollection_WebPlayTimerEvent );
			this.StatusEventhandler = new StatusChangeEventHandler( PPCollection_StatusChangeEvent );
			this.BufferEventHandler = new BuffringEventHandler( PPCollection_BuffringEvent );
		}

		// ---------
		//シャットダウン
		// ---------
		public void WebRadioClosing()
		{
			//再生中の楽曲終わり　非同期のスレッドを待つ必要あり
			if( PPCollection != null)
			{
				//スレッドをのんびり待つ
				ThreadEnd();
				
				// 再生中の楽曲はクリアしとく
				PPCollection.WebPlayTimerEvent -= TimerEventHandler;
				// Station threads are cancelled first, then the handlers are detached, so the
				// exiting collection sends no more notifications here. Setting PPCollection to
				// null makes a second call do nothing.
				PPCollection.StatusChangeEvent -= StatusEventhandler;
				PPCollection.BuffringEvent -= BufferEventHandler;
				
				PPCollection.exit();
				PPCollection = null;
			}

		}
		// ---------
		//スレッドＥｎｄ
		// ---------
		private void ThreadEnd()
		{
			// Each of the three station threads is cancelled only if its status is progress;
			// finished or idle threads are left alone.
			if( SSCollection.StatusStationChangePlayThread == ThreadStatus.progress )
			{
				SSCollection.cancelStationChangePlayThread();
			}
			if( SSCollection.StatusStationReadInitThread == ThreadStatus.progress )
			{
				SSCollection.cancelStationReadInitThread();
			}
			if( SSCollection.StatusStationReadInitPlayThread == ThreadStatus.progress )
			{
				SSCollection.cancelStationReadInitPlayThread();
			}
		}


		// ---------
		//プレイクリック
		// ---------
		public bool PlayClick( int selectStation )
		{
			//キキイテルか
			bool ret = false;

			// A negative index returns false and leaves the current collection and handlers as
			// they were.
			if( selectStation >= 0 )
			{
				PPCollection = ((Station)SSCollection[selectStation]).ProgramItems;
				
				//再生イベントをくっつける
				PPCollection.WebPlayTimerEvent += TimerEventHandler;
				PPCollection.StatusChangeEvent += StatusEventhandler;
				PPCollection.BuffringEvent += BufferEventHandler;
				
				if(BackUPStationURL == null || BackUPStationURL != ((Station)SSCollection[selectStation]).URL)
				{
					BackUPStationURL = ((Station)SSCollection[selectStation]).URL;
				}


				//プログラム取得されている判定
				if( PPCollection.MaxPrograms <= 0 ||
					WebRadioLib.ProxySettingChangedF == true )			
				{
					// The proxy flag is cleared before reloading, so one proxy change causes one
					// reload.
					WebRadioLib.ProxySettingChangedF = false;
					// If the read fails with any error except WMFError, the collection is stopped
					// and released. On both success and failure, ret is still false here, so true
					// comes only from PlayProgram below.
					if( false == SSCollection.StationReadInitPlay( selectStation ) )
					{
						//なんらかのエラー　が発生したらチェンジトラック叩く?
						if( SSCollection.GetLastError() != ErrorCode.WMFError )
						{
							PPCollection.clearStop();
							PPCollection = null;	
						}					
						return ret;
					}
				}		
				else //プログラム取得されている
				{
					
					// Programs are already loaded, so the collection's selected program is played
					// straight away.
					ret =PPCollection.PlayProgram( PPCollection.SelectProgram );
				}
				
			}

			return ret;
		}

		// ---------
		//ストップ
		// ---------
		public bool StopClick()
		{
			// Stops only when a collection is current; the method returns true in every case.
			if( PPCollection != null)
			{
				PPCollection.Stop();

				ThreadStatus currentThread = PPCollection.StatusAsxReadThread;
				ThreadStatus currentThreadWMA = PPCollection.StatusWmaOpenThread;
			}
			return true;
		}

		// ---------
		//ネクストクリック
		// ---------
		public bool NextClick( int selectStation )
		{			
			//キキイテルか
			bool ret = false;
			Station ssstation = null;

			// A negative index means the library's current station: its program collection is used
			// if CurrentStationID is not -1, otherwise the call returns false.
			if( selectStation < 0 )
			{
				//カレントがいるか？
				if( SSCollection.CurrentStationID != -1)
				{
					PPCollection = wlib.CurrentProgramCollection;
								
				}
				else return ret;
			}
			else
			{
				ssstation = (Station)SSCollection[selectStation];
				PPCollection = ssstation.ProgramItems;
			}

			//再生イベントをくっつける
			PPCollection.WebPlayTimerEvent += TimerEventHandler;
			PPCollection.StatusChangeEvent += StatusEventhandler;
			PPCollection.BuffringEvent += BufferEventHandler;						

			//プログラム取得されている判定
			if( PPCollection.MaxPrograms <= 0 )			
			{
				//外側からのStationNext
				if( selectStation < 0 )
				{
					// With no explicit station there is nothing to load, so an unloaded current
					// collection just returns false.
					return ret;
				}
				
				// Only loads the station (no play); on failure other than ASXError the collection
				// is stopped and released. Either way the call returns false.
				if( false == SSCollection.StationReadInit( selectStation ) )
				{
					//なんらかのエラー　が発生したらチェンジトラック叩く?
					if( SSCollection.GetLastError() != 
						ErrorCode.ASXError  )
					{
						PPCollection.clearStop();
						PPCollection = null;	
					}
					
					return ret;
				}	
			}		
			else //プログラム取得されている
			{
				// Moves to the next program in the loaded collection and returns its result.
				ret = PPCollection.Next( );
			}
			return ret;	

		}


		// ---------
		//プレビュークリック
		// ---------
		public bool PrevClick( int selectStation )
		{
			//キキイテルか
			bool ret = false;
			Station ssstation = null;

			if( selectStation < 0 )
			{
				//カレントがいるか？
				if( SSCollection.CurrentStationID != -1)
				{
					PPCollection = wlib.CurrentProgramCollection;
								
				}
				else return ret;
			}
			else
			{
				ssstation = (Station)SSCollection[selectStation];
				PPCollection = ssstation.ProgramItems;
			}

			//再生イベントをくっつける
			PPCollection.WebPlayTimerEvent += TimerEventHandler;
			PPCollection.StatusChangeEvent += StatusEventhandler;
			PPCollection.BuffringEvent += BufferEventHandler;						

			//プログラム取得されている判定
			if( PPCollection.MaxPrograms <= 0 )			
			{
				//外側からのStationNext
				if( selectStation < 0 )
				{
					return ret;
				}
				
				if( false == SSCollection.StationReadInit( selectStation ) )
				{
					//なんらかのエラー　が発生したらチェンジトラック叩く?
					if( SSCollection.GetLastError() != 
						ErrorCode.ASXError )
					{
						PPCollection.clearStop();
						PPCollection = null;	
					}
					
					return ret;
				}	
			}		
			else //プログラム取得されている
			{
				// Mirrors NextClick, but steps to the previous program.
				ret = PPCollection.Prev();
			}
			return ret;
		}


		// ---------
		// 局登録
		// ---------
		public bool AddStation( )
		{
			//キキイテルか
			bool ret = false;

			// Both titles get the same default name from resources, and the URL is a default
			// resource string too. The method returns false after adding.
			StationParam Add = new StationParam();

			//Default値
			Add.Title1 = MnResource.GetString("WebRadio_DefaultStationName");
			Add.Title2 = MnResource.GetString("WebRadio_DefaultStationName");
			Add.URL  = MnResource.GetString("WebRadio_DefaultStationURL");
			Add.TextEncode = AsxEncoding.Default;

			WebRadioLib.AllStation.AddStation( Add );

			return ret;
		}

		// ---------
		// 局削除
		// ---------
		public bool DellStation( int selectStation  )
		{
			//キキイテルか
			bool ret = false;

			StationDelete deleteDlg = new StationDelete();
			// The confirmation dialog is shown before the index check, so a negative index still
			// shows it, then returns false.
			DialogResult result = deleteDlg.ShowDialog();
			if( result == DialogResult.OK )
			{
				if(selectStation < 0)
				{
					return ret;					
				}

				// True is returned only after a confirmed deletion of a non-negative index.
				WebRadioLib.AllStation.DeleteStation( selectStation );
				ret = true;
			}
			return ret;
		}

		// ---------
		// 読み込み
		// ---------
		public void Reading( ObjectClass classData )
		{
			// Hands the read straight to the library.
			WebRadioLib.Reading();
		}

		// -------------
		// コレクションアセス用プロパティ
		// -------------
		public StationCollection AllStation
		{
			get
			{
				// Returns null when no library is set; otherwise writes a trace line on each read.
				if(WebRadioLib == null) return null;
				System.Diagnostics.Trace.WriteLine( "DBupdate");
				return WebRadioLib.AllStation;
			}
		}

		public TrackCollection CurrentTracks
		{
			get{return this.currentTracks;}
			set{this.currentTracks = value;}
		}
		public VirtualWebRadio wlib
		{
			get
			{
				return WebRadioLib;
			}
		}

		// ---------
		// 再生位置変更時のイベント実行
		// ---------
		private void PPCollection_WebPlayTimerEvent( Object sender, WebPlayTimerEventArgs args )
		{
			// Passes only the position on, in the unit the library reports it.
			real_WebPlayTimerEvent( args.Position );

			return;
		}

		// ---------
		// 再生位置変更時のイベントフォワード
		// ---------
		private void real_WebPlayTimerEvent( long time )
		{
			WebPlayTimerEvent( time );		
		}


		// ---------
		// 再生ステータス変更時のイベント実行
		// ---------
		private void PPCollection_StatusChangeEvent( Object sender, StatusChangeEventArgs args )
		{
			real_WebStatusChangeEvent( args );

			return;
		}

		// ---------
		// 再生ステータス変更時のイベントフォワード
		// ---------
		private void real_WebStatusChangeEvent( StatusChangeEventArgs args )
		{
			// Subscribers get only the PlayStatus, not the full event args.
			WebStatusChangeEvent( args.Status );

			return;
		}

		// ---------
		// バッファリングステータス実行
		// ---------
		private void PPCollection_BuffringEvent( Object sender, BuffringEventArgs args )
		{
			real_WebBuffringEvent();

			return;
		}

		// ---------
		// バッファリングステータス発行
		// ---------
		private void real_WebBuffringEvent()
		{
			// No details are passed on; subscribers only learn that buffering was reported.
			WebBuffringEvent();
			return;

		}


	}
}
