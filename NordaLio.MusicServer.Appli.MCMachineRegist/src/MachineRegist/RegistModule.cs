/*
 * Wraps the virtual server's device access list for a registration screen. The constructor finds
 * the install folder, opens the server database through VirtualPCManager, subscribes to the manual
 * and automatic registration events, and then caches the entries for device numbers 1 to 20.
 * Callers read the cached name, MAC and date by zero-based index, start or cancel manual
 * registration, delete entries and switch the access mode. When the server raises a registration
 * event, the cache is refreshed and the outcome is forwarded to RegistEvent as a RegistEventArgs.
 * A ManualResetEvent marks that refresh window so RegistProcessing can report work in progress,
 * and RegistCancel silences later server events.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using NordaLio.MusicServer.Library.McVirtualMan;

using System.Resources;
using System.Reflection;

namespace NordaLio.MusicServer.Appli.MCMachineRegist.MachineRegist
{
	/// <summary>
	/// 登録処理のイベント引数
	/// </summary>
	public delegate void RegistEventHandler(object sender, RegistEventArgs e);

	/// <summary>
	/// Carries one outcome to RegistEvent subscribers. Both fields are typed object, and the
	/// handlers below fill them with boxed RegisterMode and RegisterState values, so subscribers
	/// must cast them back.
	/// </summary>
	public class RegistEventArgs : EventArgs
	{
		private object Mode;
		private object State;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public RegistEventArgs() : base()
		{
		}

		/// <summary>
		/// 処理モード
		/// </summary>
		public object RegisterMode
		{
			get { return Mode; }
			set { Mode = value; }
		}

		/// <summary>
		/// 処理状態
		/// </summary>
		public object RegisterState
		{
			get { return State; }
			set { State = value; }
		}
	}

	/// <summary>
	/// 登録処理クラス
	/// </summary>
	public class RegistModule
	{
		//--- 登録可能数
		private const int REGIST_MAX = 20;

		//--- レジストリ情報
		private const string REG_SUBKEY = @"SOFTWARE\Sony Corporation\Mcrew Music Server";
		private const string REG_VALNAME = "InstallPath";
		private const string REG_SUBKEY_SERVICE = @"Service";

		//--- DBのファイル名
		private const string DB_FILE_NAME = @"McServer.mdb";

		//--- 端末情報
		public VirtualPCManager PCMan = null;
		/// <summary>
		/// Set only when InitVserver succeeds. ManualRegistStart, ManualRegistStop, RegistDelete
		/// and the properties return a default when it is null. ReadRegistData uses it directly, so
		/// it needs a successful InitVserver first.
		/// </summary>
		private VirtualServerControl VServer;
		/// <summary>
		/// InitVserver appends DB\McServer.mdb straight onto this value, so it is expected to end
		/// with a backslash; the fallback in GetInstallPath adds one.
		/// </summary>
		private string AppPath;
		private ResourceManager LocRM;

		//--- イベント用
		public event RegistEventHandler RegistEvent;

		//--- 処理待機用
		private System.Threading.ManualResetEvent RegistProcWaitEvent = new System.Threading.ManualResetEvent(true);

		//--- 処理キャンセルフラグ
		private bool RegistProcCancelF = false;

		//--- 端末No別の登録情報
		private Data[] RegistData = new Data[REGIST_MAX];

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public RegistModule()
		{
			//--- 言語リソース
			LocRM = new ResourceManager("MCMachineRegist.Resource.Strings", typeof(RegistModule).Assembly);

			// Must run before InitVserver, which builds the database path from AppPath.
			AppPath = GetInstallPath();

			//--- Vサーバ用処理および登録端末数取得
			if(!InitVserver())
			{
				//--- 終了
				if(PCMan != null)
				{
					// Shuts down any manager left over from a partial initialization. On this path
					// VServer stays null and RegistData keeps empty Data values.
					PCMan.Exit();
					PCMan = null;
				}
				return;
			}

			//--- データ取得
			InitData();

			//--- 処理解除
			RegistProcCancelF = false;
			// Clears any earlier cancel request and leaves the wait event signaled, so
			// RegistProcessing reports idle until a server event arrives.
			RegistProcWaitEvent.Set();
		}

		/// <summary>
		/// 登録データ再取得処理
		/// </summary>
		public void InitData()
		{
			int i;

			//--- データ取得
			for (i = 0; i < REGIST_MAX; i++)
			{
				// Device numbers are 1-based while the array is 0-based: slot 0 holds number 1 and
				// slot 19 holds number 20. Each entry costs three server queries, so one refresh
				// makes 60 calls.
				RegistData[i] = ReadRegistData(i+1);
			}
		}
		/// <summary>
		/// レジストリからパスを取得する
		/// </summary>
		/// <returns>パス</returns>
		public string GetInstallPath()
		{
			// Returns the registry value as read. When the value is absent, or when any step
			// throws (such as reading from a subkey that could not be opened), it returns the
			// application startup folder plus a backslash.
			try
			{
				//--- 現在の環境を取得
				string path = null;
				RegistryKey rkMachine = Registry.LocalMachine.OpenSubKey(REG_SUBKEY);
				path = (string)rkMachine.GetValue(REG_VALNAME);
				if (rkMachine != null)
				{
					rkMachine.Close();
				}

				//--- パスを返す
				if (path != null)
				{
					return path;
				}
				else
				{
					return Application.StartupPath + @"\";
				}
			}
			catch
			{
				return Application.StartupPath + @"\";
			}
		}
		/// <summary>
		/// Vサーバ関連の初期化を行うメソッド
		/// </summary>
		/// <returns>初期化結果</returns>
		public bool InitVserver()
		{
			//--- オブジェクト生成
			PCMan = new VirtualPCManager();
			if(PCMan != null)
			{
				//--- 存在しないファイルを指定された場合は、終了処理
				if(!File.Exists(AppPath + @"DB\" + DB_FILE_NAME))
				{
					// Init has not been called yet on this path, so the manager is dropped without
					// Exit.
					PCMan = null;
					return false;
				}

				//--- 指定したパスでDB接続         
				PCMan.Init(AppPath + @"DB\" + DB_FILE_NAME);
				// The manager is initialized against the database file before the server control
				// object is requested from it.
				PCMan.AppliGS();
			}
			else
			{
				PCMan = null;
				return false;
			}

			//--- インスタンス取得
			VServer = (VirtualServerControl)PCMan.GetObject(ObjectType.ServerControl);

			//--- サーバ制御
			if(VServer != null)
			{
				//--- イベントハンドラ
				VServer.ManualDeviceRegisterEvent += new ManualDeviceRegisterEventHandler(OnManualRegist);
				// Both handlers refresh the cache and forward outcomes through RegistEvent. They
				// are attached once here and never detached in this class.
				VServer.AutoDeviceRegisterEvent += new AutoDeviceRegisterEventHandler(OnAutoRegist);

			}
			else
			{
				// Without a server control object, the manager is shut down and the whole
				// initialization reports failure.
				PCMan.Exit();
				PCMan = null;
				return false;
			}

			return true;
		}

		/// <summary>
		/// 端末登録情報構造体
		/// </summary>
		public struct Data
		{
			/// <summary>
			/// Value type: copies returned by ReadRegistData or read from RegistData are
			/// independent, so calling a setter on a copy does not change the cached entry.
			/// </summary>
			private string Name;
			private string MAC;
			private string Date;

			/// <summary>
			/// GS登録名
			/// </summary>
			/// <param name="name">当該メンバの値</param>
			public void SetName(string name)
			{
				Name = name;
			}
			/// <summary>
			/// MACアドレス
			/// </summary>
			/// <param name="mac">当該メンバの値</param>
			public void SetMAC(string mac)
			{
				MAC = mac;
			}
			/// <summary>
			/// 登録日
			/// </summary>
			/// <param name="date">当該メンバの値</param>
			public void SetDate(string date)
			{
				Date = date;
			}

            /// <summary>
            /// GS登録名
            /// </summary>
            /// <returns>当該メンバの値</returns>
			public string GetName()
			{
				return Name;
			}

            /// <summary>
            /// MACアドレス
            /// </summary>
            /// <returns>当該メンバの値</returns>
			public string GetMAC()
			{
				// Lower-cases the stored address. Calling this on a Data whose MAC is null throws
				// a NullReferenceException.
				return MAC.ToLower();
			}

            /// <summary>
            /// 登録日
            /// </summary>
            /// <returns>当該メンバの値</returns>
			public string GetDate()
			{
				return Date;
			}
		}

		/// <summary>
		/// 端末No別の登録情報を読み出す
		/// </summary>
		/// <param name="no">No</param>
		/// <returns>読み出し情報構造体</returns>
		public Data ReadRegistData(int no)
		{
            string s;

			// Builds a fresh entry for one 1-based device number from three separate server
			// queries. The date is stored as the string form of whatever GetMacRegisteredDate
			// returns.
			Data d = new Data();

			//--- 初期化
			s = "";

			//--- GS登録名取得
			s = this.VServer.GetMacAddressName(no);
			d.SetName(s);

			//--- MAC取得
			s = "";
			s = this.VServer.GetMacAddress(no);
			d.SetMAC(s);

			//--- GS登録年月日取得
			s = "";
			s = this.VServer.GetMacRegisteredDate(no).ToString();
			d.SetDate(s);

			return d;
		}

		/// <summary>
		/// GS登録名
		/// </summary>
		/// <param name="index">No</param>
		/// <returns>当該NOのGS登録名</returns>
		public string GetRegistName(int index)
		{
			// index is the 0-based cache slot, so index 0 answers for device number 1. Values
			// reflect the last InitData rather than the live server, and an index outside 0 to 19
			// throws IndexOutOfRangeException.
			return RegistData[index].GetName();
		}

		/// <summary>
		/// MACアドレス
		/// </summary>
		/// <param name="index">No</param>
		/// <returns>当該NOのMACアドレス</returns>
		public string GetMACAddress(int index)
		{
			// Uses the same 0-based slot rule as GetRegistName; the result is lower-cased by
			// Data.GetMAC.
			return RegistData[index].GetMAC();
		}

		/// <summary>
		/// 登録日
		/// </summary>
		/// <param name="index">No</param>
		/// <returns>当該NOの登録日</returns>
		public string GetDate(int index)
		{
            return RegistData[index].GetDate();
		}

		/// <summary>
		/// 登録処理を開始する
		/// </summary>
		/// <returns></returns>
		public bool ManualRegistStart()
		{
			bool f = false;

			if(VServer != null)
			{
				// Returns the server's result, or false when no server control object exists.
				// Registration results come back through ManualDeviceRegisterEvent, which
				// OnManualRegist handles.
				f=VServer.StartManualDeviceRegistration();
			}
			return f;
		}

		/// <summary>
		/// 登録処理を停止する
		/// </summary>
		/// <returns></returns>
		public bool ManualRegistStop()
		{
			bool f = false;

			if(VServer != null)
			{
				f=VServer.CancelManualDeviceRegistration();
			}
			return f;
		}

		/// <summary>
		/// 端末を登録情報を削除する
		/// </summary>
		/// <param name="index">登録No</param>
		/// <returns></returns>
		public bool RegistDelete(int index)
		{
			bool f = false;

			if(VServer != null)
			{
				// The index is passed to the server unchanged. This method does not refresh the
				// cache, so call InitData before reading cached entries again.
				f=VServer.RemoveFromAccessList(index);
			}
			return f;
		}

		/// <summary>
		/// PCManager終了処理
		/// </summary>
		/// <returns></returns>
		public bool PCManExit()
		{
			bool f = false;
			if(PCMan != null)
			{
				// Returns false without doing anything when the manager was never created or was
				// dropped after a failed initialization.
				f = PCMan.Exit();
			}
			return f;
		}

		/// <summary>
		/// キャンセルフラグを立てる
		/// </summary>
		public void RegistCancel()
		{
			// Only the constructor clears this flag, so after this call both server handlers
			// return at once for the rest of this instance's life, without refreshing the cache or
			// raising RegistEvent.
			RegistProcCancelF = true;
		}

		/// <summary>
		/// 処理中かどうかを返す
		/// </summary>
		/// <returns>true:処理中/false:処理中ではない</returns>
		public bool RegistProcessing()
		{
			bool f = false;

			try
			{
				if(RegistProcWaitEvent != null)
				{
					// A zero timeout only tests the event without blocking. The event is
					// unsignaled only between Reset and Set inside a server handler, so false here
					// means no handler is refreshing. Exceptions, such as one from a disposed
					// event, are swallowed and read as idle.
					if (!RegistProcWaitEvent.WaitOne(0, false))
					{
						f = true;
					}
				}
			}
			catch
			{}
			return f;
		}

		/// <summary>
		/// 手動の登録処理結果を受け取る
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="args"></param>
		protected void OnManualRegist(object sender, ManualDeviceRegisterEventArgs args)
		{
			// A pending cancel drops the result entirely: there is no refresh and no event, and
			// the wait event is left as it was.
			if (RegistProcCancelF)
			{
				return;
			}

			//リストを更新
			RegistProcWaitEvent.Reset();
			// Reset comes before the refresh so RegistProcessing reports busy while InitData
			// re-reads all 20 slots.
			InitData();

			// Each recognized server code becomes one Manual-mode state. NOERROR gives COMPLETE,
			// already registered gives ALREADY, registration failure and ERROR_FAILED both give
			// FAILADD, cancellation gives CANCEL, and too many clients gives MULTIPULE. Any other
			// code raises nothing.
			if (args.Code == ServerErrorCode.NOERROR)
			{
				//--- 正常に登録されました
				RegistEventArgs e = new RegistEventArgs();
				e.RegisterMode = RegisterMode.Manual;
				e.RegisterState = RegisterState.COMPLETE;
				SendRegist(e);
			}
			else if(args.Code == ServerErrorCode.ERROR_VNAC_CLIENT_ALREADY_REGISTERED)
			{
				//--- この端末は既に登録されています
				RegistEventArgs e = new RegistEventArgs();
				e.RegisterMode = RegisterMode.Manual;
				e.RegisterState = RegisterState.ALREADY;
				SendRegist(e);
			}
			else if(args.Code == ServerErrorCode.ERROR_VNAC_CLIENT_REGN_FAILED)
			{
				//--- 追加に失敗しました
				RegistEventArgs e = new RegistEventArgs();
				e.RegisterMode = RegisterMode.Manual;
				e.RegisterState = RegisterState.FAILADD;
				SendRegist(e);
			}
			else if(args.Code == ServerErrorCode.ERROR_VNAC_CLIENT_CANCELLED_REGN)
			{
				//--- 端末登録は、キャンセルされました
				RegistEventArgs e = new RegistEventArgs();
				e.RegisterMode = RegisterMode.Manual;
				e.RegisterState = RegisterState.CANCEL;
				SendRegist(e);
			}
			else if(args.Code == ServerErrorCode.ERROR_VNAC_MULTI_CLIENTS)
			{
				//--- 登録可能端末数を超過しています
				RegistEventArgs e = new RegistEventArgs();
				e.RegisterMode = RegisterMode.Manual;
				e.RegisterState = RegisterState.MULTIPULE;
				SendRegist(e);
			}
			else if(args.Code == ServerErrorCode.ERROR_FAILED)
			{
				//--- この端末はすでに別の端末で登録済み
				RegistEventArgs e = new RegistEventArgs();
				e.RegisterMode = RegisterMode.Manual;
				e.RegisterState = RegisterState.FAILADD;
				SendRegist(e);
			}

			// Runs whether or not an event was raised. If a RegistEvent subscriber throws, this
			// Set is skipped and RegistProcessing keeps reporting busy.
			RegistProcWaitEvent.Set();
		}

		/// <summary>
		/// 自動の登録処理結果を受け取る
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="args"></param>
		protected void OnAutoRegist(object sender, AutoDeviceRegisterEventArgs args)
		{
			if (RegistProcCancelF)
			{
				return;
			}

			//リストを更新
			RegistProcWaitEvent.Reset();
			InitData();

			// Add and Delete each raise one Auto-mode event; any other status only refreshes the
			// cache.
			if(args.Status == AutoDeviceRegisterStatus.Add)
			{
				//--- 削除に失敗しました
				RegistEventArgs e = new RegistEventArgs();
				e.RegisterMode = RegisterMode.Auto;
				e.RegisterState = RegisterState.FAILDEL;
				SendRegist(e);
			}
			if(args.Status == AutoDeviceRegisterStatus.Delete)
			{
				//--- 正常に削除されました
				RegistEventArgs e = new RegistEventArgs();
				e.RegisterMode = RegisterMode.Auto;
				e.RegisterState = RegisterState.COMPLETE;
				SendRegist(e);
			}

			RegistProcWaitEvent.Set();
		}

		/// <summary>
		/// 呼出し元へイベントレポート処理
		/// </summary>
		/// <param name="e">登録処理のイベント引数</param>
		private void SendRegist(RegistEventArgs e)
		{
			// Subscribers run synchronously on the calling thread while the wait event is still
			// reset.
			if(RegistEvent != null)
			{
				RegistEvent(this, e);
			}
		}

		/// <summary>
		/// 登録可能数
		/// </summary>
		public int RegistMax
		{
			get
			{
				// The same fixed count sizes RegistData and bounds the InitData loop.
				return REGIST_MAX;
			}
		}

		/// <summary>
		/// 登録端末数(DBから再取得した値を返す)
		/// </summary>
		public int RegistNum
		{
			get
			{
				if(VServer == null)
				{
					return 0;
				}
				// Asked from the server on each read rather than counted from RegistData, so it
				// can differ from the cache until InitData runs.
				int count = VServer.GetAccessListCount();
				return count;
			}
		}

		/// <summary>
		/// 登録モード
		/// </summary>
		public RegisterMode RegistMode
		{
			get
			{
				// -1 is a sentinel for having no server. The setter ignores it, so writing back a
				// value read without a server does nothing.
				RegisterMode RegistMode = (RegisterMode)(-1);
				if(VServer != null)
				{
					RegistMode=VServer.GetServerAccessMode();
				}
				return RegistMode;
			}
			set
			{
				if(VServer != null && value != (RegisterMode)(-1))
				{
					VServer.SetServerAccessMode(value);
				}
			}
		}

		/// <summary>
		/// 手動による登録処理中か否かを返す
		/// </summary>
		public ManualDeviceRegisterStatus ManualRegistStatus
		{
			get
			{
				// Returns NotStarted when no server control object exists.
				ManualDeviceRegisterStatus state = ManualDeviceRegisterStatus.NotStarted;

				if(VServer != null)
				{
					state = VServer.GetManualDeviceRegistrationStatus();
				}

				return state;
			}
		}




		//--- イベント受け渡し用
		public delegate void ApliCloseEventHandler (object sender, ApliCloseEventArgs e);
		/// <summary>
		/// Backing delegate for the ApliClose event; it stays null until a handler is added.
		/// </summary>
		private ApliCloseEventHandler ApliCloseEvent=null;
		/// <summary>
		/// アプリケーションクローズ
		/// </summary>
		public class ApliCloseEventArgs : EventArgs
		{
			private object receiveScreen;			// 受け取り
		
			/// <summary>
			/// アプリケーションクローズ
			/// </summary>
			/// <param name="screen">受け取り画面</param>
			public  ApliCloseEventArgs(
				object screen
				) : base()
			{
				ReceiveScreen = screen;
			}
		
			/// <summary>
			/// 受け取り画面
			/// </summary>
			public object ReceiveScreen
			{
				get { return receiveScreen;} 
				set {receiveScreen = value;}
			}
		}

		/// <summary>
		/// 親に通知する処理
		/// </summary>
		/// <param name="e"></param>
		private void OnApliClose(ApliCloseEventArgs e){
			// The manager is shut down before subscribers are notified, so handlers run after Exit
			// has been called.
			if(this.PCMan != null){
				this.PCMan.Exit();
			}
			if (ApliCloseEvent!=null)
				ApliCloseEvent(this,e);
		}
		public event ApliCloseEventHandler ApliClose
		{
			add
			{
				ApliCloseEvent += new ApliCloseEventHandler(value);
			}
			remove
			{
				ApliCloseEvent -= new ApliCloseEventHandler(value);
			}
		}
		private void MessageDialog_ApliClose(object sender, EventArgs e)
		{
		}




		/// <summary>
		/// MacRegstStatus
		/// </summary>
		private enum RegisterState : int
		{
			///<summary>登録/削除中</summary>
			PROGRSSING = 0,
			///<summary>登録タイムアップ</summary>
			TIMEUP = 1,
			///<summary>登録失敗</summary>
			FAIL = 2,
			///<summary>登録/削除完了</summary>
			COMPLETE = 3,
			///<summary>取消し</summary>
			CANCEL = 4,
			///<summary>反映完了</summary>
			REFLECT = 5,
			///<summary>登録済みMAC</summary>
			ALREADY = 6,
			///<summary>MAC重複</summary>
			FAILADD = 7,
			///<summary>端末追加失敗</summary>
			FAILDEL = 8,
			///<summary>端末複数台追加</summary>
			MULTIPULE = 9,
		}


	}
}
