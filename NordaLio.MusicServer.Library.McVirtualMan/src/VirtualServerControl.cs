/*
 * Wraps a COM MediaManager that holds the server's client access list, and controls the Windows
 * service named by ServiceShortName. Most public methods forward one call to MediaMan, reset
 * ErrorCode to 0 first and store the COM HRESULT on failure, so GetLastError reports the outcome
 * of the latest call. A background worker started in the constructor polls the access-list count
 * every second and raises AutoDeviceRegisterEvent when the count grows or shrinks. Manual
 * registration and removal park that worker through SuspendRequest and three AutoResetEvents,
 * change the list, refresh RegisterCount, then resume it. Exist stops the worker and waits for it
 * to end.
 */
using System;
using System.ServiceProcess;
using System.Threading;
using NordaLio.MusicServer.Library.McDatabase;

using MCGSWRAPPERLib;


namespace NordaLio.MusicServer.Library.McVirtualMan
{

	/// <summary>
	/// VirtualServerControl
	/// </summary>
	public class VirtualServerControl
	{
		/// <summary>
		/// COM object that every client and access-list call goes through; it is supplied by the
		/// caller and is also passed to profile deletion in RemoveClientDB.
		/// </summary>
		private MediaManager MediaMan;

		/// <summary>
		/// Delegate subscribed to MediaMan.ResultManualDeviceRegistration in the constructor, so
		/// OnManualRegist runs when a manual registration finishes.
		/// </summary>
		private _IMediaManagerEvents_ResultManualDeviceRegistrationEventHandler ManualRegistEvent;

		private const string ServiceShortName = "McrewWebradioServer"; 

		/// <summary>手動登録完了時のイベントハンドラが登録可能</summary>
		public event ManualDeviceRegisterEventHandler ManualDeviceRegisterEvent;
		/// <summary>自動登録完了時のイベントハンドラが登録可能</summary>
		public event AutoDeviceRegisterEventHandler AutoDeviceRegisterEvent;

		/// <summary>
		/// Holds 0, a COM HRESULT, or -80 after a service-control failure; GetLastError converts it
		/// through ConvertErrorCode.
		/// </summary>
		private int ErrorCode;				//エラーコード

		private bool AutoRegisterThreadStop;				//自動登録用スレッド停止フラグ
		private System.Threading.Thread AutoRegisterThread;	//自動登録用スレッド
		
		/// <summary>
		/// Cached access-list count; the worker compares each fresh reading against this value to
		/// decide whether to raise Add or Delete.
		/// </summary>
		private int RegisterCount;		//認証クライアント数

		private bool IsRunning;//McVitualServer稼動中は true				
		private static readonly TimeSpan WaitForStatusTimeout = TimeSpan.FromMilliseconds( 10000 ); //10secタイムアウト
		
		private ClientCollection Clients;					//クライアントDB
		private DataItemSet ItemSet;						//DBソース

		/// <summary>
		/// While true, the worker stops polling, sets SuspendedEvent and blocks on ResumeEvent. It
		/// is cleared by OnManualRegist, CancelManualDeviceRegistration, SetServerAccessMode with
		/// value 0, and RemoveFromAccessList.
		/// </summary>
		private bool SuspendRequest;//スレッド停止中止フラグ
		private AutoResetEvent SuspendedEvent;				//スレッド停止中イベント
		private AutoResetEvent ResumeEvent;					//スレッド起動イベント
		/// <summary>
		/// Paces the worker's one-second poll; setting it wakes the worker early so it notices
		/// SuspendRequest or AutoRegisterThreadStop without waiting out the second.
		/// </summary>
		private AutoResetEvent WaitEvent;

		private string[] ServiceShortNames;
		
		/// <summary>
		/// このオブジェクトが持つ全てのリソースを呼び出し元で破棄させるメソッド。
		/// マスタサーバ停止時に呼び出す。ここでThreadに対するブロッキングを解除。
		/// そうしないとThreadでデータベースまわり使っているため、残り続けるから。（気分的なもの）
		/// </summary>
		internal VirtualServerControl(DataItemSet itemSet, MediaManager mediaMan)
		{
			ItemSet = itemSet;
			MediaMan = mediaMan;
			// この構成で動くサービスは ServiceShortName ひとつ: 稼動判定([0])もプロファイル作成([2])もこれを見る
			ServiceShortNames = new string[] { ServiceShortName, ServiceShortName, ServiceShortName };
			Clients = new ClientCollection();
			ManualRegistEvent = new _IMediaManagerEvents_ResultManualDeviceRegistrationEventHandler(OnManualRegist);
			MediaMan.ResultManualDeviceRegistration += ManualRegistEvent;
			// Seeds the cached count before the worker starts, so its first poll raises an event
			// only if the list changed after construction.
			RegisterCount = MediaMan.GetAccessListCount();
			SuspendedEvent = new AutoResetEvent(false);
			ResumeEvent = new AutoResetEvent(false);
			WaitEvent = new AutoResetEvent(false);
			AutoRegisterThread = new Thread(new ThreadStart(AutoRegiterThreadProp));
			// Background, so a running worker does not keep the process alive if Exist is never
			// called.
			AutoRegisterThread.IsBackground = true;
			AutoRegisterThread.Start();
		}

		internal void Exist(){
			//登録状態が変化した事を通知するスレッドに対するブロック解除
			if(AutoRegisterThread != null)
			{
				// Both events are set because the worker may be blocked on either one: ResumeEvent
				// while parked, or WaitEvent during its one-second pause. Join then waits until
				// the worker reaches its stop check, including any COM call it is in the middle
				// of.
				this.AutoRegisterThreadStop = true;
				this.ResumeEvent.Set();
				this.WaitEvent.Set();
					
				//ここでブロックしつづける！
				this.AutoRegisterThread.Join();
			}
		}



		/// <summary>
		/// コンポーネントのバージョンを取得
		/// </summary>
		/// <returns>バージョン</returns>
		public string  GetVirsion()
			{
				string nVirsion = "";
				try
				{
					nVirsion = MediaMan.GetVirsion();
				}
				catch (System.Runtime.InteropServices.COMException ce)
				{ 
					this.ErrorCode = ce.ErrorCode;
				}
				return nVirsion;
			}

		/// <summary>
		/// 認証クライアント数を取得
		/// </summary>
		/// <returns>認証クライントリスト数</returns>
		/// ※取得できない場合は-1を返します。
		public int GetAccessListCount()
		{
			int nCount = -1;
			//初期化
			this.ErrorCode = 0;
			// Returns the cached count rather than asking MediaMan. The cache is refreshed by the
			// constructor, the worker's poll, AddToAccessList, RemoveFromAccessList and
			// OnManualRegist.
			nCount = RegisterCount;
			return nCount;
		}

		/// <summary>
		/// 登録クライアント上限値取得
		/// </summary>
		/// <returns>10/20/30</returns>
		/// ※取得できない場合は-1を返します。
		public int GetAccessListLimit()
			{
				int nLimitClient = -1;
				this.ErrorCode = 0;
				try
				{
					nLimitClient = MediaMan.GetAccessListLimit();
				}
				catch (System.Runtime.InteropServices.COMException ce)
				{ 
					this.ErrorCode = ce.ErrorCode;
				}
				return nLimitClient;
			}

		/// <summary>
		/// 登録クライアント上限値設定
		/// </summary>
		/// <param name="limit">10/20/30</param>
		/// <returns>成功時:true 失敗時:false</returns>
		public bool SetAccessListLimit(int limit)
			{
				bool result = true;
				this.ErrorCode = 0;
				try
				{
					MediaMan.SetAccessListLimit(limit);
				}
				catch (System.Runtime.InteropServices.COMException ce)
				{
					result = false;
					this.ErrorCode = ce.ErrorCode;
				}
				return result;
			}
			
		/// <summary>
		/// MAC アドレスを取得
		/// </summary>
		/// <param name="nMacAddessID">番地</param>
		/// <returns>MACアドレス</returns>
		public string GetMacAddress(int nMacAddessID)
		{
			string nMacAdress = "";
			this.ErrorCode = 0;
			try
			{
				// On COM failure an empty string is returned, which GetMacAddressName(string)
				// never matches against a non-empty MAC.
				nMacAdress = MediaMan.GetMacAddress(nMacAddessID);
			}
			catch (System.Runtime.InteropServices.COMException ce)
			{ 
				this.ErrorCode = ce.ErrorCode;
			}
			return nMacAdress;
		}

		/// <summary>
		/// 認証クライアントの名前取得
		/// </summary>
		/// <param name="nMacAddessID">番地</param>
		/// <returns>名前</returns>
		public string GetMacAddressName(int nMacAddessID)
		{
			string nAdressName = "";
			this.ErrorCode = 0;
			try
			{
				// The database lookup comes first: a client record whose ClientInfo matches the
				// MAC, ignoring case, supplies the name from Title1. Any database exception is
				// swallowed and leaves clients null, so the name then comes from MediaMan instead.
				string strMacAddr = GetMacAddress(nMacAddessID);
				ObjectCollection clients = null;
				try
				{
					this.Clients.Set(ItemSet.ClientItems);												
					FilterOperation filter1 = new FilterOperation(Property.ClientInfo, Operator.EqualNoCase, strMacAddr);
					clients = this.Clients.GetFilterCollection(filter1, null);
				}
				catch(Exception){}
				if(clients != null && clients.Count>0)
				{
					nAdressName = clients[0].Title1;
				}
				else
				{
					nAdressName = MediaMan.GetMacAddressName(nMacAddessID);
				}
			}
			catch (System.Runtime.InteropServices.COMException ce)
			{ 
				this.ErrorCode = ce.ErrorCode;
			}
			return nAdressName;
		}


		/// <summary>
		/// 認証クライアントの名前取得
		/// </summary>
		/// <param name="strMacAddess">MACアドレス</param>
		/// <returns value=""クライアント未接続中>名前</returns>
		public string GetMacAddressName(string strMacAddess)
		{
			string nAdressName = "";
			this.ErrorCode = 0;
			int count = this.GetAccessListCount();

			// Access-list positions are 1-based here, running from 1 to the cached count. The
			// comparison lowercases both sides, so for example 'AA-BB' matches 'aa-bb'. An empty
			// string is returned when nothing matches, and ErrorCode is left as set by the last
			// call made.
			for(int i=1; i<=count;i++)
			{
				if(GetMacAddress(i).ToLower().Equals(strMacAddess.ToLower()))
				{
					nAdressName = this.GetMacAddressName(i);
					break;
				}
			}
			return nAdressName;
		}

		/// <summary>
		/// クライアント登録モードを取得
		/// </summary>
		/// <param name="nMacAddessID">番地</param>
		/// <returns>登録モード 取得できない場合はRegisterMode.Undefを返します。</returns>
		public RegisterMode GetMacAddressRegisteredMode(int nMacAddessID)
			{
				return RegisterMode.Undef;
			}

		/// <summary>
		/// クライアント登録時間を取得
		/// </summary>
		/// <param name="nMacAddessID">番地</param>
		/// <returns>取得できない場合は0001/01/01 00:00:00</returns>
		public System.DateTime GetMacRegisteredDate(int nMacAddessID)
		{		
			int nYear;
			int nMounth;
			int nDay;
			int nHour;
			int nMinute;
			int nSecond;
		
			// DateTime(0) ticks is 0001-01-01 00:00:00, the value returned when the COM call
			// fails. Only COMException is caught, so date parts that the DateTime constructor
			// rejects throw ArgumentOutOfRangeException to the caller.
			System.DateTime registerdate = new DateTime(0);
			this.ErrorCode = 0;
			try
			{
				MediaMan.GetMacRegisteredDatetime(
					nMacAddessID,
					out nYear,
					out nMounth,
					out nDay,
					out nHour,
					out nMinute,
					out nSecond);
					registerdate = new System.DateTime(nYear, nMounth, nDay, nHour, nMinute, nSecond);
			}
			catch (System.Runtime.InteropServices.COMException ce)
			{ 
				this.ErrorCode = ce.ErrorCode;
			}

			return registerdate;
		}



		/// <summary>
		/// クライアントリストから削除
		/// </summary>
		/// <param name="nMacAddessID">番地</param>
		/// <returns>成功時:true 失敗時:false</returns>
		/// ※登録の場合は不可
		public bool RemoveFromAccessList(int nMacAddessID)
			{
				bool result = true;
				bool parked = false;
				this.ErrorCode = 0;
				try
				{
					// The database record and its profiles are removed first. When RemoveClientDB
					// returns false, the access list is left untouched and false is returned
					// without parking the worker.
					string strMacAddr = this.GetMacAddress(nMacAddessID);
					if(this.RemoveClientDB(strMacAddr))
					{					
						if(SuspendedEvent != null)
						{
							// Park handshake: SuspendedEvent is reset so that only a fresh signal
							// from the worker counts. The flag is then set and both wake events
							// are pulsed until the worker reports it is parked. A leftover
							// ResumeEvent signal only makes the worker pass through one extra park
							// cycle, since SuspendRequest is still true.
							SuspendedEvent.Reset();
							do
							{
								SuspendRequest = true;
								this.ResumeEvent.Set();
								this.WaitEvent.Set();
							}
							while(SuspendedEvent.WaitOne(0, false) == false);
						}
						// From here a COM failure must resume the worker, which the catch block
						// does when parked is true.
						parked = true;
						MediaMan.RemoveFromAccessList(nMacAddessID);
						// The count is refreshed while the worker is parked, so its next poll
						// finds no difference and this removal raises no AutoDeviceRegisterEvent
						// Delete.
						RegisterCount = MediaMan.GetAccessListCount();
						// SuspendRequest is cleared before ResumeEvent is set, so the worker
						// sees the flag cleared when it wakes.
						this.SuspendRequest = false;
						this.ResumeEvent.Set();


					}
					else
					{
						result = false;
					}
				}
				catch (System.Runtime.InteropServices.COMException ce)
				{ 
					result = false;
					this.ErrorCode = ce.ErrorCode;
					if(parked)
					{
						this.SuspendRequest = false;
						this.ResumeEvent.Set();
					}
				}

				return result;
			}



		/// <summary>
		/// サーバアクセスモード取得
		/// </summary>
		/// <returns>手動:Manual 自動:Auto 未登録:Undef</returns>
		public RegisterMode GetServerAccessMode()
			{
				RegisterMode nAccessMode = RegisterMode.Undef;

				this.ErrorCode = 0;
				try
				{			
					nAccessMode = (RegisterMode)MediaMan.GetServerAccessMode();
					// AutoReject is reported as Undef, so callers never see that mode from this
					// method.
					if(nAccessMode==RegisterMode.AutoReject){
						nAccessMode=RegisterMode.Undef;
					}
				}
				catch (System.Runtime.InteropServices.COMException ce)
				{ 
					this.ErrorCode = ce.ErrorCode;
				}
				return nAccessMode;
			}

		/// <summary>
		/// サーバアクセスモード設定
		/// </summary>
		/// <param name="mode">設定モード</param>
		/// <returns>成功時:true 失敗時:false</returns>
		public bool SetServerAccessMode(RegisterMode mode)
		{
			bool result = true;
			this.ErrorCode = 0;
			try
			{
				MediaMan.SetServerAccessMode((int)mode);

				// Mode value 0 also resumes the worker, releasing a park left by
				// StartManualDeviceRegistration.
				if((int)mode==0){
					this.SuspendRequest = false;
					this.ResumeEvent.Set();
				}
				
			}
			catch (System.Runtime.InteropServices.COMException ce)
			{ 
				this.ErrorCode = ce.ErrorCode;
				result = false;
			}
			return result;
		}

		/// <summary>
		///クライアントが利用できるようにする
		/// </summary>
		/// <param name="strClientMacAddress">MAC アドレス</param>
		public bool EnableClient(string strClientMacAddress)
			{
				bool result = true;
				this.ErrorCode = 0;
				try
				{
					MediaMan.EnableClient(strClientMacAddress);
				}
				catch (System.Runtime.InteropServices.COMException ce)
				{ 
					this.ErrorCode = ce.ErrorCode;
					result = false;
				}
				return result;
			}

		/// <summary>
		///クライアントが利用できなくする
		/// </summary>
		/// <param name="strClientMacAddress">MAC アドレス</param>
		public bool DisableClient(string strClientMacAddress)
			{
				bool result = true;
				this.ErrorCode = 0;
				try
				{
					MediaMan.DisableClient(strClientMacAddress);
				}
				catch (System.Runtime.InteropServices.COMException ce)
				{ 
					this.ErrorCode = ce.ErrorCode;
					result = false;
				}
				return result;
			}

		/// <summary>
		/// サービス|デーモン開始
		/// </summary>
		/// <returns>成功時:true 失敗時:false</returns>
		/// ServiceShortNames順で起動します。
		/// ServiceName属性を設定していない場合は空文字列を設定してください。
		/// McVNetWebServer の場合は array<string> = { "" };
		/// McVoMArk の場合は array<string> = { "McVVirtualMan", "McVRemote", "Vmjavamm" };
		public bool StartServer()
		{
			bool blResult = true;
			this.ErrorCode = 0;
			System.ServiceProcess.ServiceController[] sc = null;
			// ServiceShortNames holds the same name three times. The first pass starts the
			// service; the later passes find it Running, match no branch, and return from
			// WaitForStatus at once.
			sc = this.GetServiceControllers( ServiceShortNames );
			for(int i=0; i<sc.Length; i++)
			{
				if(sc[i] != null)
				{
					try
					{
						// Pending states are first given up to WaitForStatusTimeout to settle
						// before Start is issued.
						if(sc[i].Status == System.ServiceProcess.ServiceControllerStatus.Stopped || sc[i].Status == System.ServiceProcess.ServiceControllerStatus.Paused)
						{
							sc[i].Start();
						}
						else if(sc[i].Status == System.ServiceProcess.ServiceControllerStatus.StopPending)
						{
							//停止するのをwait
							sc[i].WaitForStatus( System.ServiceProcess.ServiceControllerStatus.Stopped, WaitForStatusTimeout ); 
							//起動実行
							sc[i].Start();
						}
						else if(sc[i].Status == System.ServiceProcess.ServiceControllerStatus.PausePending)
						{
							//停止するのをwait
							sc[i].WaitForStatus( System.ServiceProcess.ServiceControllerStatus.Paused, WaitForStatusTimeout );
							//起動実行
							sc[i].Start();
						}

						//起動したか？
						sc[i].WaitForStatus( System.ServiceProcess.ServiceControllerStatus.Running, WaitForStatusTimeout ); //10secタイムアウト
								
						// Reached only when the service reports Running within ten seconds. A
						// timeout from WaitForStatus, or any exception from Status or Start, is
						// caught and recorded as -80.
						blResult = true;
					}
					catch(Exception)
					{
						this.ErrorCode = -80;
						blResult = false;
					}
				}
			}
			return blResult;
		}

		/// <summary>
		/// サービス|デーモン停止
		/// </summary>
		/// <returns>成功時:true 失敗時:false</returns>
		/// ServiceShortNames順で停止します。
		/// ServiceName属性を設定していない場合は空文字列を設定してください。
		/// McVNetWebServer の場合は array<string> = { "" };
		/// McVoMArk の場合は array<string> = { "McVVirtualMan", "McVRemote", "Vmjavamm" };
		public bool StopServer()
		{
			bool blResult = true;
			this.ErrorCode = 0;
			System.ServiceProcess.ServiceController[] sc = null;
			sc = this.GetServiceControllers( ServiceShortNames );
			for(int i=0; i<sc.Length; i++)
			{
				if(sc[i] != null)
				{
					try
					{
						// Mirrors StartServer: a starting service is allowed to reach Running, and
						// a pausing one to reach Paused, before Stop is issued. The loop then
						// waits up to ten seconds for Stopped.
						if(sc[i].Status == System.ServiceProcess.ServiceControllerStatus.Running || sc[i].Status == System.ServiceProcess.ServiceControllerStatus.Paused)
						{
							sc[i].Stop();
						}
						else if(sc[i].Status == System.ServiceProcess.ServiceControllerStatus.StartPending)
						{
							//停止するのをwait
							sc[i].WaitForStatus( System.ServiceProcess.ServiceControllerStatus.Running, WaitForStatusTimeout );
							//起動実行
							sc[i].Stop();
						}
						else if(sc[i].Status == System.ServiceProcess.ServiceControllerStatus.PausePending)
						{
							//停止するのをwait
							sc[i].WaitForStatus( System.ServiceProcess.ServiceControllerStatus.Paused, WaitForStatusTimeout );
							//起動実行
							sc[i].Stop();
						}

						//停止したか？
						sc[i].WaitForStatus( System.ServiceProcess.ServiceControllerStatus.Stopped, WaitForStatusTimeout ); //10secタイムアウト

						blResult = true;
					}
					catch(Exception)
					{
						this.ErrorCode = -80;
						blResult = false;
					}
				}
			}
			return blResult;
		}


		/// <summary>
		/// サービス|デーモン稼動判定
		/// </summary>
		/// <returns>稼動中:true 停止中:false</returns>
		public bool IsRunningServer()
		{
			this.ErrorCode = 0;
			try
			{
				//現状、McVirtualServerを稼働状態を取得したい
				//依存関係のないサービス(他Mcrewサービスにも影響を及ぼないもの)にする必要がありそうだ
				//そういった事で、servicenameを減らし1つだけでcheckする事にする
				string[] servicename = new string[1];
				// Only the first name is checked. A service that cannot be opened or queried makes
				// the result false, with ErrorCode set to -80.
				servicename[0]=ServiceShortNames[0];
				
				System.ServiceProcess.ServiceController[] sc = null;
				sc = this.GetServiceControllers( servicename );
				if(sc[0] != null
					&& sc[0].Status == System.ServiceProcess.ServiceControllerStatus.Running)
				{
					return true;
				}
			}
			catch(Exception)
			{
				this.ErrorCode = -80;
			}
			return false;
		}
		
		/// <summary>
		/// サービスを取得
		/// </summary>
		/// <param name="shortNames">サービス名配列</param>
		/// <returns></returns>
		private System.ServiceProcess.ServiceController[] GetServiceControllers(string[] shortNames)
		{
			int length = shortNames.Length;
			System.ServiceProcess.ServiceController[] servicelist = new System.ServiceProcess.ServiceController[length];
			for(int i=0; i<length; i++)
			{
				servicelist[i] = null;
				try
				{
					// An entry stays null when construction throws; StartServer and StopServer
					// skip null entries, and IsRunningServer treats a null entry as not running.
					servicelist[i] = new System.ServiceProcess.ServiceController(shortNames[i]);
				}
				catch{}
			}
			return servicelist;
		}


		/// <summary>
		/// 登録開始 [※サーバ設定が手動の場合の認識要求]
		/// </summary>
		/// <returns>成功:true 失敗:false</returns>
		public bool StartManualDeviceRegistration()
			{
				bool result = true;
				this.ErrorCode = 0;
				try
				{
					// This runs only in Manual access mode; otherwise false is returned and the
					// worker keeps polling.
					if(this.GetServerAccessMode() == RegisterMode.Manual)
					{
						if(SuspendedEvent != null)
						{
							// The worker is parked with the same handshake as in
							// RemoveFromAccessList and stays parked after this method returns.
							// OnManualRegist, CancelManualDeviceRegistration or
							// SetServerAccessMode with value 0 resume it.
							SuspendedEvent.Reset();
							do
							{
								SuspendRequest = true;
								this.ResumeEvent.Set();
								this.WaitEvent.Set();
							}
							while(SuspendedEvent.WaitOne(0, false) == false);
						}
						MediaMan.StartManualDeviceRegistration(false);
					}
					else
					{
						result = false;
					}
				}
				catch (System.Runtime.InteropServices.COMException ce)
				{ 
					this.ErrorCode = ce.ErrorCode;
					result = false;
				}

				return result;
			}

		/// <summary>
		/// 登録状態取得
		/// </summary>
		/// <returns>登録状態</returns>
		public ManualDeviceRegisterStatus GetManualDeviceRegistrationStatus()
			{
				ManualDeviceRegisterStatus state = ManualDeviceRegisterStatus.NotStarted;
				this.ErrorCode = 0;
				try
				{
					state = (ManualDeviceRegisterStatus)MediaMan.GetManualDeviceRegistrationStatus();
				}
				catch (System.Runtime.InteropServices.COMException ce)
				{ 
					this.ErrorCode = ce.ErrorCode;
				}
				return state;
			}

		/// <summary>
		/// 登録中キャンセル
		/// </summary>
		/// <returns>成功:true 失敗:false</returns>
		public bool CancelManualDeviceRegistration()
			{
				bool result = true;
				this.ErrorCode = 0;
				try
				{
					ManualDeviceRegisterStatus status = this.GetManualDeviceRegistrationStatus();
					// While the status is InProcess, only MediaMan is cancelled and the worker
					// stays parked until OnManualRegist resumes it. In any other state the worker
					// is resumed here directly.
					if(status == ManualDeviceRegisterStatus.InProcess)
					{
						MediaMan.CancelManualDeviceRegistration();
					}
					else
					{
						this.SuspendRequest = false;
						this.ResumeEvent.Set();
					}
				}
				catch (System.Runtime.InteropServices.COMException ce)
				{ 
					this.ErrorCode = ce.ErrorCode;
					result = false;
				}
				return result;
			}

		/// <summary>
		/// 認証クライアント確認
		/// </summary>
		/// <param name="strClientMacAddress">MACアドレス</param>
		/// <returns value=認証されている>true false>
		public bool IsMacAddressRegistered(string strClientMacAddress)
			{
				bool result = false;
				this.ErrorCode = 0;
				try
				{
					result = MediaMan.IsMacAddressRegistered(strClientMacAddress);
				}
				catch (System.Runtime.InteropServices.COMException ce)
				{ 
					this.ErrorCode = ce.ErrorCode;
				}
				return result;
			}

		/// <summary>
		/// クライアントアクセスリストに追加
		/// </summary>
		/// <param name="strMacAddress">MAC Address</param>
		/// <param name="strMacName">名前</param>
		/// <param name="nRegMode">登録モード</param>
		/// <returns value="成功"> true false</returns>
		public bool  AddToAccessList(string strMacAddress, string strMacName, RegisterMode nRegMode)
		{
			bool blResult = true;
			this.ErrorCode = 0;
			try
			{
				MediaMan.AddToAccessList(strMacAddress, strMacName, (int)nRegMode);
				// The count is refreshed right after the add, so a poll made after this call finds
				// no difference and raises no Add event for it.
				RegisterCount = MediaMan.GetAccessListCount();
			}
			catch (System.Runtime.InteropServices.COMException ce)
			{ 
				this.ErrorCode = ce.ErrorCode;
				blResult = false;
			}
			return blResult;
		}

		/// <summary>
		/// Discovery応答状態の取得
		/// </summary>
		/// <returns></returns>
		public bool GetNetworkVisibility()
			{
				bool networkVisibility = false;
				this.ErrorCode = 0;
				try
				{
					networkVisibility = MediaMan.GetNetworkVisibility();
				}
				catch (System.Runtime.InteropServices.COMException ce)
				{ 
					this.ErrorCode = ce.ErrorCode;
				}
				return networkVisibility;
			}

		/// <summary>
		/// Discovery応答状態の設定
		/// </summary>
		/// <param name="nVisibility"></param>
		/// <returns>成功時:true 失敗時:false</returns>
		public bool SetNetworkVisibility(bool nVisibility)
			{
				bool result = true;
				this.ErrorCode = 0;
				try
				{
					MediaMan.SetNetworkVisibility(nVisibility);
				}
				catch (System.Runtime.InteropServices.COMException ce)
				{ 
					this.ErrorCode = ce.ErrorCode;
					result = false;
				}
				return result;
			}

		/// <summary>
		/// 最後に発生したエラーを取得
		/// </summary>
		/// <returns>最後に発生したエラーコード ServerErrorCodeにて定義されています</returns>
		public ServerErrorCode GetLastError()
		{
			return ConvertErrorCode(this.ErrorCode);
		}


		/// <summary>
		/// 内部エラーコードをエラーコード型に変換
		/// </summary>
		/// <param name="erroCode">追加/削除エラーコード</param>
		/// <returns>ServerErrorCode型へ変換されたエラーコード</returns>
		public static ServerErrorCode ConvertErrorCode(int erroCode)
		{
			ServerErrorCode ret = ServerErrorCode.NOERROR;
			// Zero means success. Any other code is shifted by -2147220992 and negated; for
			// example -2147220990 gives -(-2147220990 + 2147220992) = -2, which is then cast to
			// ServerErrorCode.
			if(erroCode != 0)
			{
				ret = (ServerErrorCode)((-1)* (erroCode - (-2147220992)));
			}
			return ret;
		}

		#region Database周り

		/// <summary>
		/// クライアント削除
		/// </summary>
		/// <param name="sMacAddress">対象クライアントのMACアドレス</param>
		/// <returns>成功時:true 失敗時:false</returns>
		private bool RemoveClientDB(string sMacAddress)
		{
			bool result = true;
			// The collection is pointed at ItemSet.ClientItems before each search.
			this.Clients.Set(ItemSet.ClientItems);												
			FilterOperation searchFilter = new FilterOperation(Property.ClientInfo, Operator.EqualNoCase, sMacAddress);
			ObjectCollection clients = this.Clients.GetFilterCollection(searchFilter, null);

			// With no matching record the method returns true, so RemoveFromAccessList still
			// removes the MAC from the access list.
			if(clients.Count>0)
			{
				Client client = (Client)(object)clients[0];
				ProfileCollection listprofile = null;
				listprofile = (ProfileCollection)(object)(client.ChildItems);
				int test = listprofile.Count;

				// While the service at ServiceShortNames[2] is Running, a client whose loaded
				// profile children number fewer than its ProfileCount is not deleted, and false is
				// returned.
				ServiceController service = new ServiceController(ServiceShortNames[2]);
				if( service.Status == ServiceControllerStatus.Running &&
					test < client.ProfileCount){
					return false;
				}

				// Profiles are deleted from the last index down, and ChildItems is read again
				// after each deletion so that test follows the shrinking collection; for example,
				// with 3 profiles, indexes 2, 1 and 0 are deleted in turn. The first failed
				// deletion stops the loop, and the client record is deleted only when every
				// profile is gone.
				while(test != 0){

					result = listprofile.DeleteContainment(MediaMan, test - 1);
					if(!result){
						break;
					}

					listprofile = (ProfileCollection)(object)clients[0].ChildItems;
					test = listprofile.Count;
				}
				if(result){
					result = clients.DeleteItem(0);
				}
			}
			return result;
		}

		#endregion

		#region イベントハンドラ周り

		/// <summary>
		/// 手動登録イベントリスナー
		/// 動作確認には、クライアントがアクセス権限なしの状態で起動する必要有り
		/// </summary>
		/// <param name="code">登録結果コード</param>
		private void OnManualRegist(int code)
			{
				// The count is refreshed whatever the result code, before the worker is resumed,
				// so the worker's next poll finds no difference and raises no Add event for this
				// registration. ManualDeviceRegisterEvent handlers run on the thread that
				// delivered the COM event, after the worker has been released.
				if(ConvertErrorCode(code) == ServerErrorCode.NOERROR)
				{
					//認証クライアント数
					RegisterCount = MediaMan.GetAccessListCount();
				}
				else
				{
					//認証クライアント数
					RegisterCount = MediaMan.GetAccessListCount();
				}
				
				this.SuspendRequest = false;
				this.ResumeEvent.Set();

				ManualDeviceRegisterEventArgs args = new ManualDeviceRegisterEventArgs(ConvertErrorCode(code));
				if(this.ManualDeviceRegisterEvent!=null)
				{
					this.ManualDeviceRegisterEvent(this, args);
				}
			}
		/// <summary>
		/// 自動登録処理を行うスレッドの処理
		/// </summary>
		private void AutoRegiterThreadProp()
		{
			while(true)
			{
				// The stop flag is checked once per loop, so after Exist sets it the worker exits
				// on its next pass, once the current COM call and wait have finished.
				if(this.AutoRegisterThreadStop)
				{
					return;
				}
				if(SuspendRequest == false)
				{
					try
					{					
						int nCurrent = 0;
						// nPeriod is the last known count and nCurrent the fresh one: for example,
						// 5 then 4 raises Delete, 5 then 6 raises Add, and equal counts raise
						// nothing. Handlers run on this background thread. A COMException from the
						// count query skips this poll and leaves RegisterCount unchanged.
						int nPeriod = this.RegisterCount;

						nCurrent = MediaMan.GetAccessListCount();
						RegisterCount = nCurrent;
						//イベント発生
						if(nPeriod>nCurrent)
						{
							if(this.AutoDeviceRegisterEvent!=null)
							{
								AutoDeviceRegisterEventArgs args = new AutoDeviceRegisterEventArgs(AutoDeviceRegisterStatus.Delete);
								this.AutoDeviceRegisterEvent(this, args);
							}
						}
						else if(nPeriod<nCurrent)
						{
							if(this.AutoDeviceRegisterEvent!=null)
							{
								AutoDeviceRegisterEventArgs args = new AutoDeviceRegisterEventArgs(AutoDeviceRegisterStatus.Add);
								this.AutoDeviceRegisterEvent(this, args);
							}
						}
					}
					catch (System.Runtime.InteropServices.COMException) 
					{
					}
				}
				else
				{
					// Parked: this signals the thread waiting in the park handshake, then blocks
					// on ResumeEvent, after which the loop rechecks both flags.
					SuspendedEvent.Set();
					this.ResumeEvent.WaitOne();
				}
				// One-second pause between polls, cut short when WaitEvent is set.
				this.WaitEvent.WaitOne(1000, false);
			}
		}

		#endregion
	}
}
