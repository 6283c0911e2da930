/*
 * Compacts two local database files from a one-button dialog, shutting down the services and tray
 * process that use them first and restarting them afterwards. Main takes a machine-wide mutex so
 * only one instance runs. The click handler then takes five more named mutexes, stops the three
 * services in serviceNameList before serviceName, and kills a running tray process. It reads both
 * file paths from HKLM and compacts the .sdf file, then the .mdb file, through ExcuteJRO. Every
 * named mutex comes from CreateMutexForEveryone, whose DACL gives Everyone full mutex access so
 * processes under other accounts can open the same object. If a service fails to stop, the handler
 * releases the mutexes, restarts what it stopped and reports failure without compacting anything.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
using System.Reflection;
using System.ServiceProcess;
using System.Diagnostics;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Runtime.InteropServices;
using System.Threading;
using JRO;
using Microsoft.Win32;

namespace CompactDatabase
{
	/// <summary>
	/// Form1 の概要の説明です。
	/// </summary>
	public class Form1 : System.Windows.Forms.Form
	{
		/// <summary>
		/// The only control on the form; its Click handler runs the whole stop, compact and restart
		/// sequence.
		/// </summary>
		private System.Windows.Forms.Button button1;
		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.Container components;
		
		/// <summary>
		/// These display strings are filled once by the static constructor from the entry
		/// assembly's resources, before any Form1 instance or Main code uses them.
		/// </summary>
		private static readonly string MainMutexError;
		private static readonly string StartError;
		private static readonly string SuccessComplete;
		private static readonly string ErrorComplete;
		private static readonly string BtnName;
		/// <summary>
		/// Used both as the window title and as the caption of the duplicate-instance warning in
		/// Main.
		/// </summary>
		private static readonly string AppliName = "M-crew Server";

		/// <summary>
		/// 最後に呼び出されたネイティブ Win32 API の結果を取得する。
		/// </summary>
		[DllImport("kernel32.dll", SetLastError=false)]
		protected static extern uint GetLastError();
		
		/// <summary>
		/// ミューテックスの作成を行う。
		/// </summary>
		[DllImport("kernel32.dll", CharSet=CharSet.Unicode, SetLastError=true)]
		protected static extern System.IntPtr CreateMutex(
			System.IntPtr lpMutexAttributes ,
			bool bInitialOwner ,
			[MarshalAs(UnmanagedType.LPWStr)] string lpName);
		
		/// <summary>
		/// Handleの解法を行う。
		/// </summary>
		[DllImport("kernel32.dll", SetLastError=true)]
		protected static extern System.IntPtr LocalFree(IntPtr hMem);
		
		/// <summary>
		/// アクセス許可エントリからACLを作成する。
		/// </summary>
		/// <param name="cCountOfExplicitEntries"> グループ数</param>
		/// <param name="pListOfExplicitEntries"> アクセス許可リスト</param>
		/// <param name="OldAcl"> 旧アクセス許可リスト</param>
		/// <param name="NewAcl"> 新アクセス許可リスト</param>
		[DllImport("advapi32.dll")]
		protected static extern UInt32 SetEntriesInAcl(UInt32 cCountOfExplicitEntries,
			System.IntPtr pListOfExplicitEntries,
			System.IntPtr OldAcl,
			out System.IntPtr NewAcl);

		/// <summary>
		/// セキュリティ記述子の初期化
		/// </summary>
		/// <param name="pSecurityDescriptor"> セキュリティ記述子</param>
		/// <param name="dwRevision"> リビジョンレベル</param>
		[DllImport("advapi32.dll", SetLastError=true)]
		protected static extern bool InitializeSecurityDescriptor(
			IntPtr pSecurityDescriptor,
			UInt32 dwRevision);
		
		/// <summary>
		/// セキュリティ記述子の中にDACLが必要かを設定する
		/// </summary>
		/// <param name="pSecurityDescriptor"> セキュリティ記述子</param>
		/// <param name="bDaclPresent"> セキュリティ記述子にDACLを設定する Pass true/ 設定しない Pass false</param>
		/// <param name="pDacl"> ACLへのポインタ</param>
		/// <param name="bDaclDefaulted"> DACLが既定の設定によるものか</param>
		[DllImport("advapi32.dll", SetLastError=true)]
		protected static extern bool SetSecurityDescriptorDacl(
			IntPtr pSecurityDescriptor,
			bool bDaclPresent,
			IntPtr pDacl,
			bool bDaclDefaulted);
		
		/// <summary>
		///  アクセスコントロールのUserの位置付け
		/// </summary>
		/// <param name="pIdentifierAuthority"> 認証者範囲</param>
		/// <param name="nSubAuthorityCount"> 位置付け認証者数</param>
		/// <param name="dwSubAuthority0"> 位置付け認証1</param>
		/// <param name="dwSubAuthority1"> 位置付け認証2</param>
		/// <param name="dwSubAuthority2"> 位置付け認証3</param>
		/// <param name="dwSubAuthority3"> 位置付け認証4</param>
		/// <param name="dwSubAuthority4"> 位置付け認証5</param>
		/// <param name="dwSubAuthority5"> 位置付け認証6</param>
		/// <param name="dwSubAuthority6"> 位置付け認証7</param>
		/// <param name="dwSubAuthority7"> 位置付け認証8</param>
		/// <param name="pSid"> 作成されたSID</param>
		[DllImport("advapi32.dll", SetLastError=true)]
		protected static extern bool AllocateAndInitializeSid(
			IntPtr pIdentifierAuthority,
			byte nSubAuthorityCount,
			uint dwSubAuthority0 , uint dwSubAuthority1 , uint dwSubAuthority2 ,
			uint dwSubAuthority3 , uint dwSubAuthority4 , uint dwSubAuthority5 ,
			uint dwSubAuthority6 , uint dwSubAuthority7 ,
			out IntPtr pSid);
		
		/// <summary>
		/// アクセスコントロールのUserの解法を行う。
		/// </summary>
		/// <param name="pSid"> SID</param>
		[DllImport("advapi32.dll")]
		protected static extern void FreeSid(IntPtr pSid);
		
		/// <summary>
		/// Everyoneがアクセスできるミューテックスを作成する。
		/// </summary>
		/// <param name="initiallyOwned">初期Owner指定</param>
		/// <param name="name">名前</param>
		/// <param name="createdNew">作成フラグ</param>
		/// <returns>Mutex</returns>
		public static Mutex CreateMutexForEveryone(bool initiallyOwned, string name, out bool createdNew)
		{
			// WorldAuthorityを作成する。
			byte[] SECURITY_WORLD_SID_AUTHORITY = new byte[]{ 0, 0, 0, 0, 0, 1};
			
			// 各種変数、IntPtr領域の準備
			IntPtr pSID = System.IntPtr.Zero;
			// Buffer sizes and offsets below follow the process pointer size: EXPLICIT_ACCESS_W is
			// 32 or 48 bytes, SECURITY_DESCRIPTOR 20 or 40 and SECURITY_ATTRIBUTES 12 or 24.
			bool is64 = IntPtr.Size == 8;
			// Receives the ACL from SetEntriesInAcl and stays zero until that call succeeds, so
			// the finally block frees it with LocalFree only when an ACL really exists.
			IntPtr cACL = System.IntPtr.Zero;
			// Six bytes is the size of the identifier-authority block that
			// AllocateAndInitializeSid reads.
			IntPtr pIdentifierAuthority = Marshal.AllocHGlobal(6);
			// EXPLICIT_ACCESS_Wの構造体領域
			IntPtr apOpenExplicitEntryies = Marshal.AllocHGlobal(is64 ? 48 : 32);
			
			// SECURITY_DESCRIPTORの構造体領域
			IntPtr sd = Marshal.AllocHGlobal(is64 ? 40 : 20);
			
			// SECURITY_ATTRIBUTESの構造体領域
			IntPtr sa = Marshal.AllocHGlobal(is64 ? 24 : 12);
			
			// 返り値用Mutexの作成
			Mutex ret = null;
			
			// The finally block frees every buffer whether or not a call below throws. On a throw,
			// ret is not returned and the exception reaches the caller; neither Main nor
			// button1_Click catches it.
			try
			{
				// The authority bytes must be in unmanaged memory, because
				// AllocateAndInitializeSid takes a pointer to them.
				Marshal.Copy(SECURITY_WORLD_SID_AUTHORITY, 0, pIdentifierAuthority, 6);
				
				// One sub-authority with value 0 under the world authority yields the Everyone
				// SID; the seven trailing zeros are ignored because the count is 1.
				if(!AllocateAndInitializeSid(
					pIdentifierAuthority , 1 , 0 , 0 , 0 , 0 , 0 , 0 , 0 , 0 ,
					out pSID))
				{
					// Clearing pSID stops the finally block from passing a failed output value to
					// FreeSid.
					pSID = IntPtr.Zero;
					throw new ApplicationException(
						"AllocateAndInitializeSid failed."
						+ "(" + GetLastError().ToString() + ")");
				}

				// EXPLICIT_ACCESS_W の grfAccessPermissions に
				// MUTEX_ALL_ACCESS を設定する。
				Marshal.WriteInt32(apOpenExplicitEntryies, 0, 0x001F0001);
				// grfAccessMode に SET_ACCESS を設定する。
				Marshal.WriteInt32(apOpenExplicitEntryies, 4, 2);
				// grfInheritance に NO_INHERITANCE を設定する。
				Marshal.WriteInt32(apOpenExplicitEntryies, 8, 0);
				// TrusteeのpMultipleTrusteeにNULL
				Marshal.WriteIntPtr(apOpenExplicitEntryies, is64 ? 16 : 12, IntPtr.Zero);
				// TrusteeのMultipleTrusteeOperationに NO_MULTIPLE_TRUSTEE
				Marshal.WriteInt32(apOpenExplicitEntryies, is64 ? 24 : 16, 0);
				// TrusteeのTrusteeFormに TRUSTEE_IS_SID
				Marshal.WriteInt32(apOpenExplicitEntryies, is64 ? 28 : 20, 0);
				// TrusteeのTrusteeTypeに TRUSTEE_IS_WELL_KNOWN_GROUP
				Marshal.WriteInt32(apOpenExplicitEntryies, is64 ? 32 : 24, 5);
				// TrusteeのptstrNameにEveryoneのSID
				Marshal.WriteIntPtr(apOpenExplicitEntryies, is64 ? 40 : 28, pSID);

				// Builds a new ACL from the single entry with no old ACL to merge. This API
				// returns its error code directly, with 0 meaning success, so the check tests res
				// instead of GetLastError.
				uint res = SetEntriesInAcl(1, apOpenExplicitEntryies , IntPtr.Zero , out cACL);
				if(res > 0)
				{
					// Zeroing cACL keeps the finally block from calling LocalFree on a pointer
					// that was not allocated.
					cACL = IntPtr.Zero;
					
					throw new ApplicationException(
						"SetEntriesInAcl failed."
						+ "(" + res + ")");
				}

				//セキュリティ記述子の初期化
				if(!InitializeSecurityDescriptor(
					sd, 
					1))
				{                           
  					// sd is a raw descriptor that only points at cACL. The ACL must therefore stay
  					// allocated until CreateMutex has run, which holds because cACL is freed only
  					// in finally.
  					throw new ApplicationException(
						"InitializeSecurityDescriptor failed."
						+ "(" + GetLastError().ToString() + ")");
				}
				// セキュリティ記述子の中にDACLが必要かを設定する
				if(!SetSecurityDescriptorDacl(
					sd, true, cACL , false))
				{	throw new ApplicationException(
						"SetSecurityDescriptorDacl failed."
						+ "(" + GetLastError().ToString() + ")");
				}

				// SECURITY_ATTRIBUTESの値を入れる。
				Marshal.WriteInt32(sa, 0, is64 ? 24 : 12);
				// SECURITY_ATTRIBUTES is nLength, then the descriptor pointer, then
				// bInheritHandle. On 64-bit the pointer is aligned to offset 8, which pushes the
				// flag to 16 and the total size to 24; on 32-bit the offsets are 4 and 8 and the
				// size is 12.
				Marshal.WriteIntPtr(sa, is64 ? 8 : 4, sd);
				// bInheritHandle is 0, so child processes started later, such as the tray
				// executable, do not inherit the mutex handle.
				Marshal.WriteInt32(sa, is64 ? 16 : 8, 0);
				
				// Mutexの作成処理 handleをハンドルする
				IntPtr handle = CreateMutex(sa , initiallyOwned ,name);

				// A zero handle means creation failed outright. An existing mutex with the same
				// name still returns a valid handle and is detected by the error code below.
				if(handle == IntPtr.Zero)
				{   throw new ApplicationException(
					"CreateMutex failed."
					+ "(" + GetLastError().ToString() + ")");
				}
				// ERROR_ALREADY_EXISTS
				if(Marshal.GetLastWin32Error() == 183)
				{
					// The handle refers to a mutex some other process already created. Callers use
					// this to tell whether that process is present.
					createdNew = false;
				}
				else
				{
					// No earlier object had this name, so this call created it.
					createdNew = true;
				}
			
				// システムに依存しないMutexをC#側で作成する。
				ret = new Mutex();
				// Wrapping the native handle with ownsHandle set to true gives the returned Mutex
				// ownership: closing or disposing it closes the handle.
				ret.SafeWaitHandle = 
					new Microsoft.Win32.SafeHandles.SafeWaitHandle(handle , true);
			}
			finally
			{
				// Each buffer and native object is freed here only after CreateMutex has run,
				// because sa points to sd and sd points to cACL.
				Marshal.FreeHGlobal(sa);
				Marshal.FreeHGlobal(sd);
				if(cACL != IntPtr.Zero) LocalFree(cACL);
				Marshal.FreeHGlobal(apOpenExplicitEntryies);
				if(pSID != IntPtr.Zero) FreeSid(pSID);
				Marshal.FreeHGlobal(pIdentifierAuthority);
			}
			// The caller receives an unowned or owned Mutex according to initiallyOwned and is
			// responsible for closing it.
			return ret;		
		}
		
		/// <summary>
		/// リソースから表示文字列を読み込みます。
		/// </summary>
		static Form1()
		{
			// The base name selects the embedded Strings resource in the entry assembly, so these
			// lookups depend on which executable started the process.
			ResourceManager rm = new 
				ResourceManager("CompactDatabase.Resource.Strings", 
				Assembly.GetEntryAssembly());
		
			// GetString returns null for a missing key, which leaves the button or message text
			// empty rather than throwing.
			MainMutexError = rm.GetString("Main_MutexErr");
			StartError     = rm.GetString("Start_Err");
			SuccessComplete= rm.GetString("Success_Complete");
			ErrorComplete  = rm.GetString("Error_Complete");
			BtnName        = rm.GetString("Btn_Name");
		}
		
		public Form1()
		{
			// button1 does not exist until InitializeComponent runs, so the text assignment below
			// must follow it.
			InitializeComponent();
			button1.Text = BtnName;
			this.Text=AppliName;
		}

		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Managed components are disposed only on an explicit Dispose, not during
			// finalization.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows フォーム デザイナで生成されたコード 
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(Form1));
			this.button1 = new Button();
			this.SuspendLayout();
			// 
			// button1
			// 
			this.button1.Location = new Point(93, 16);
			this.button1.Name = "button1";
			this.button1.Size = new Size(88, 29);
			this.button1.TabIndex = 0;
			this.button1.Click += new EventHandler(this.button1_Click);
			// 
			// Form1
			// 
			this.AutoScaleMode = AutoScaleMode.None;
			this.ClientSize = new Size(274, 72);
			this.Controls.Add(this.button1);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.Icon = (Icon)resources.GetObject("$this.Icon");
			this.MaximizeBox = false;
			this.MaximumSize = new Size(280, 104);
			this.MinimumSize = new Size(280, 104);
			this.Name = "Form1";
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// アプリケーションのメイン エントリ ポイントです。
		/// </summary>
		[STAThread]
		static void Main()
		{
			// initiallyOwned is false, so ownership is taken by the zero-timeout WaitOne below.
			// That call fails at once when another instance already holds the mutex.
			bool createdNew;
			// グループ設定のセキュリティmutexを作成する。
			Mutex mutex = CreateMutexForEveryone(false, @"Global\McCompactDB", out createdNew);
			// mutexを開き、使用状況を確認する。
			if (mutex.WaitOne(0, false))
			{
				// Run blocks until the form closes, and the mutex stays owned for that whole time.
				// It is never released explicitly, so ownership ends when the process exits.
				Application.Run(new Form1());
				// Keeping the mutex reachable until after Run stops garbage collection from
				// closing its handle while the form is open, which would let a second instance
				// start.
				GC.KeepAlive(mutex);
			}
			else
			{
				//起動中のため終了
				MessageBox.Show(MainMutexError, AppliName,
					MessageBoxButtons.OK,MessageBoxIcon.Warning);
			}
		}

		/// <summary>
		/// 「起動」ボタンクリック処理
		/// </summary>
		/// <param name="sender">イベント発生オブジェクト</param>
		/// <param name="e">イベント引数</param>
		private void button1_Click(object sender, System.EventArgs e)
		{
			// Sequence: acquire five named mutexes, stop the dependent services and then
			// serviceName, read the paths, and either roll back on error or compact and restore.
			// Each mutex that is acquired must be released before it is closed, and each one that
			// fails is only closed.
			bool createdNew;
			// These flags record what this handler changed, so both the error path and the normal
			// path can put back exactly those services and the tray process.
			bool isMcTaskTray = false;
			bool isDependentServiceStopped = false;
			bool isServiceStopped = false;
			bool isHaveErrorOccured = false;
			//サービス名が他のサービス停止で依存で停止したサービスかどうか
			//依存サービス　"McrewWebradioServer"　"McrewMusicStreamingServer" "McrewUPnPMusicServer"
			string[] serviceNameList = new string[]{
				 "McrewWebradioServer"
				,"McrewMusicStreamingServer"
				,"McrewUPnPMusicServer"
			};
			//サービス名が他のサービス停止で依存で停止しないサービスかどうか
			//"McrewFolderWatcher"
			string serviceName = "McrewFolderWatcher";
			
			// グループ設定のセキュリティMutexを作成し、使用状況を確認する。
			Mutex mServerState = CreateMutexForEveryone(false, @"Global\McrewServer", out createdNew);
			// A zero timeout makes this a non-blocking test. If another process holds the mutex,
			// the handler gives up instead of waiting.
			if (!mServerState.WaitOne(0, false))
			{// 開けない場合の処理
				mServerState.Close();
				//起動中のため終了
				MessageBox.Show(StartError,this.Text,
					MessageBoxButtons.OK,MessageBoxIcon.Warning);
				return;
			}
			Mutex mAutolink = CreateMutexForEveryone(false, @"Global\Autolink", out createdNew);
			if (!mAutolink.WaitOne(0, false))
			{// 他処理が開けない場合の処理
				// Only mutexes already acquired are released. The one that just failed is closed
				// without ReleaseMutex, because releasing a mutex that is not owned throws.
				mServerState.ReleaseMutex();
				mServerState.Close();
				mAutolink.Close();
				//起動中のため終了
				MessageBox.Show(StartError,this.Text,
					MessageBoxButtons.OK,MessageBoxIcon.Warning);
				return;
			}
			Mutex mServerStateICF = CreateMutexForEveryone(false, @"Global\McrewServerICF", out createdNew);
			if (!mServerStateICF.WaitOne(0, false))
			{// 他処理が開けない場合の処理
				mServerState.ReleaseMutex();
				mServerState.Close();
				mAutolink.ReleaseMutex();
				mAutolink.Close();
				mServerStateICF.Close();
				//起動中のため終了
				MessageBox.Show(StartError,this.Text,
					MessageBoxButtons.OK,MessageBoxIcon.Warning);
				return;
			}
			Mutex mServerStateMachineRegist = 
				CreateMutexForEveryone(false, @"Global\McrewServerMachineRegist", out createdNew);
			if (!mServerStateMachineRegist.WaitOne(0, false))
			{// 他処理が開けない場合の処理
				mServerState.ReleaseMutex();
				mServerState.Close();
				mAutolink.ReleaseMutex();
				mAutolink.Close();
				mServerStateICF.ReleaseMutex();
				mServerStateICF.Close();
				mServerStateMachineRegist.Close();
				//起動中のため終了
				MessageBox.Show(StartError,this.Text,
					MessageBoxButtons.OK,MessageBoxIcon.Warning);
				return;
			}
			Mutex mLogViewerMutex = CreateMutexForEveryone(false, @"Global\LogViewer", out createdNew);
			if (!mLogViewerMutex.WaitOne(0, false))
			{// 他処理が開けない場合の処理
				mServerState.ReleaseMutex();
				mServerState.Close();
				mAutolink.ReleaseMutex();
				mAutolink.Close();
				mServerStateICF.ReleaseMutex();
				mServerStateICF.Close();
				mServerStateMachineRegist.ReleaseMutex();
				mServerStateMachineRegist.Close();
				mLogViewerMutex.Close();
				//起動中のため終了
				MessageBox.Show(StartError,this.Text,
					MessageBoxButtons.OK,MessageBoxIcon.Warning);
				return;
			}
			// If the controller cannot be created, serviceCont stays null and the later step that
			// stops serviceName is skipped.
			ServiceController serviceCont = null;
			try
			{
				serviceCont = new System.ServiceProcess.ServiceController(serviceName);
				// isServiceStopped is set before anything is stopped, for every state except
				// Stopped and StopPending. The restore code then attempts a restart, but only if
				// the service is actually Stopped.
				if (serviceCont.Status != ServiceControllerStatus.StopPending && 
					serviceCont.Status != ServiceControllerStatus.Stopped)
				{
					isServiceStopped = true;
				}
			}
			catch (Exception)
			{
				//サービス取得失敗時は何もしない
			}
			
			Mutex mTaskTrayState;
			// This mutex is only probed, never waited on. createdNew being false means another
			// process has already created it, which is taken to mean the tray process is running.
			mTaskTrayState = CreateMutexForEveryone(false, @"Global\McTrayIconMutex", out createdNew);
			// mutex取得に成功する場合は起動していないtaskTrayは起動させない
			if (!createdNew)
			{
				// 起動中のTaskTrayは気動しておく。
				isMcTaskTray = true;
				// Only the first process with this name is killed. Any further instances keep
				// running.
				Process[] ps = Process.GetProcessesByName("McTaskTray");
				// McTaskTrayが見つかれば終了させる
				if(null != ps && ps.Length > 0)
				{
					ps[0].Kill();
				}
			}

			ServiceController[] myServicesCont = null;
			myServicesCont = new ServiceController[serviceNameList.Length];
			for (int i = 0; i < myServicesCont.Length; i++)
			{
				// Each slot starts null, so a failed constructor leaves null. Reading its Status
				// then throws into the outer catch, which sets the error flag.
				myServicesCont[i] = null;
				try
				{
					try
					{
						myServicesCont[i] = 
							new System.ServiceProcess.ServiceController(serviceNameList[i]);
					}
					catch (Exception)
					{
						//サービスの取得
					}
					// Running and Paused services are stopped directly, and each Stop waits up to
					// 10 seconds for Stopped. For example, a Paused service that reaches Stopped
					// in 3 seconds moves on to the next name.
					if(myServicesCont[i].Status == ServiceControllerStatus.Running ||
						myServicesCont[i].Status == ServiceControllerStatus.Paused)
					{
						isDependentServiceStopped = true;
						myServicesCont[i].Stop();
						myServicesCont[i].WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.
							FromMilliseconds(10000));
						if(myServicesCont[i].Status == ServiceControllerStatus.Stopped)
						{
							continue;
						}
						else
						{
							isHaveErrorOccured = true;
							// break skips the remaining names. Services already stopped are
							// restarted later in the error path because isDependentServiceStopped
							// is set.
							break;
						}
					}
					else if(myServicesCont[i].Status == ServiceControllerStatus.StartPending)
					{
						// A service still starting is first allowed up to 10 seconds to reach
						// Running and only then stopped. If it does not reach Running, that counts
						// as an error.
						myServicesCont[i].WaitForStatus(ServiceControllerStatus.Running,
							 TimeSpan.FromMilliseconds(10000));
						if(myServicesCont[i].Status == ServiceControllerStatus.Running)
						{
							isDependentServiceStopped = true;
							myServicesCont[i].Stop();
							myServicesCont[i].WaitForStatus(ServiceControllerStatus.Stopped,
								TimeSpan.FromMilliseconds(10000));
							if(myServicesCont[i].Status == ServiceControllerStatus.Stopped)
							{
								continue;
							}
							else
							{
								isHaveErrorOccured = true;
								break;
							}
						}
						else
						{
							isHaveErrorOccured = true;
							break;
						}
					}
					else if(myServicesCont[i].Status == ServiceControllerStatus.PausePending)
					{
						// PausePending is handled the same way: wait for Paused, then stop, with a
						// separate 10-second limit for each wait.
						myServicesCont[i].WaitForStatus(ServiceControllerStatus.Paused,
							 TimeSpan.FromMilliseconds(10000));
						if(myServicesCont[i].Status == ServiceControllerStatus.Paused)
						{
							isDependentServiceStopped = true;
							myServicesCont[i].Stop();
							myServicesCont[i].WaitForStatus(ServiceControllerStatus.Stopped,
								TimeSpan.FromMilliseconds(10000));
							if(myServicesCont[i].Status == ServiceControllerStatus.Stopped)
							{
								continue;
							}
							else
							{
								isHaveErrorOccured = true;
								break;
							}
						}
						else
						{
							isHaveErrorOccured = true;
							break;
						}
					}
					else if(myServicesCont[i].Status == ServiceControllerStatus.StopPending)
					{
						// A service already stopping is only waited on. isDependentServiceStopped
						// is not set, so no restart is attempted for it.
						myServicesCont[i].WaitForStatus(ServiceControllerStatus.Stopped,
							TimeSpan.FromMilliseconds(10000));
						if(myServicesCont[i].Status != ServiceControllerStatus.Stopped)
						{
							isHaveErrorOccured = true;
							break;
						}
					}
				}
				catch (Exception)
				{
					//サービスの停止失敗時
					try
					{
						// Any exception from the steps above lands here, and the code still waits
						// up to 10 seconds for Stopped. If the service cannot even be queried, the
						// inner catch marks an error.
						myServicesCont[i].WaitForStatus(ServiceControllerStatus.Stopped,
							 TimeSpan.FromMilliseconds(10000));
						if(myServicesCont[i].Status != ServiceControllerStatus.Stopped)
						{
							isHaveErrorOccured = true;
							break;
						}
					}
					catch (Exception)
					{
						isHaveErrorOccured = true;
						break;
					}
				}
			}
			// serviceName is stopped only after all dependent services have stopped, and not at
			// all if any of them failed.
			if(!isHaveErrorOccured && null != serviceCont)
			{
				try
				{
					// The same four-state handling as the dependent loop, but a failure only sets
					// the flag, since there is no loop to break out of.
					if(serviceCont.Status == ServiceControllerStatus.Running ||
						serviceCont.Status == ServiceControllerStatus.Paused)
					{
						isServiceStopped = true;
						serviceCont.Stop();
						serviceCont.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.
							FromMilliseconds(10000));
						if(serviceCont.Status != ServiceControllerStatus.Stopped)
						{
							isHaveErrorOccured = true;	
						}
					}
					else if(serviceCont.Status == ServiceControllerStatus.StartPending)
					{
						serviceCont.WaitForStatus(ServiceControllerStatus.Running, 
							TimeSpan.FromMilliseconds(10000));
						if(serviceCont.Status == ServiceControllerStatus.Running)
						{
							isServiceStopped = true;
							serviceCont.Stop();
							serviceCont.WaitForStatus(ServiceControllerStatus.Stopped, 
								TimeSpan.FromMilliseconds(10000));
							if(serviceCont.Status != ServiceControllerStatus.Stopped)
							{
								isHaveErrorOccured = true;	
							}
						}
						else
						{
							isHaveErrorOccured = true;
						}
					}
					else if(serviceCont.Status == ServiceControllerStatus.PausePending)
					{
						serviceCont.WaitForStatus(ServiceControllerStatus.Paused, 
							TimeSpan.FromMilliseconds(10000));
						if(serviceCont.Status == ServiceControllerStatus.Paused)
						{
							isServiceStopped = true;
							serviceCont.Stop();
							serviceCont.WaitForStatus(ServiceControllerStatus.Stopped, 
								TimeSpan.FromMilliseconds(10000));
							if(serviceCont.Status != ServiceControllerStatus.Stopped)
							{
								isHaveErrorOccured = true;	
							}
						}
						else
						{
							isHaveErrorOccured = true;
						}
					}
					else if(serviceCont.Status == ServiceControllerStatus.StopPending)
					{
						serviceCont.WaitForStatus(ServiceControllerStatus.Stopped, 
							TimeSpan.FromMilliseconds(10000));
						if(serviceCont.Status !=ServiceControllerStatus.Stopped)
						{
							isHaveErrorOccured = true;
						}						
					}
				}
				catch (Exception)
				{
					//サービスの停止
					try
					{
						serviceCont.WaitForStatus(ServiceControllerStatus.Stopped,
							TimeSpan.FromMilliseconds(10000));
						if(serviceCont.Status != ServiceControllerStatus.Stopped)
						{
							isHaveErrorOccured = true;
						}
					}
					catch (Exception)
					{
						isHaveErrorOccured = true;
					}
				}
			}
			//DB圧縮結果
			bool result = false;
			//DB圧縮処理が正常終了ならtrue
			bool isExcuteJRO = false;

			//DBファイルパス
			string destMdbFilePath = "";
			// HKLM subkey, value names and file names used to find the two database files. If any
			// lookup fails, the related path stays empty.
			string insNamePath = "SOFTWARE\\Sony Corporation\\Mcrew Music Server";
			string instPathName = "InstallPath";
			string sdfDBName = "UPnP";
			string sdfName = "$home";
			string strSdfDBPath = "";
			string strInstallPath = "";
			try
			{
				RegistryKey regKey = 
					Microsoft.Win32.Registry.LocalMachine.OpenSubKey(insNamePath);
				if (regKey != null)
				{
					strInstallPath = (string)regKey.GetValue(instPathName);
					if(strInstallPath != null)
					{
						// For example, an InstallPath of C:\App gives C:\App\DB\McServer.mdb.
						destMdbFilePath = strInstallPath + @"\DB\McServer.mdb";
					}
					RegistryKey regKey2 = regKey.OpenSubKey(sdfDBName);
				   	if (regKey2 != null)
				   	{
						string strWork = (string)regKey2.GetValue(sdfName);
						// Drops the last path segment of the stored value. For example,
						// C:\App\Svc\run.exe becomes C:\App\Svc, and the data file path is built
						// under C:\App\Svc\Data.
						int nPos = strWork.LastIndexOf("\\");
						strWork = strWork.Substring(0, nPos);
						strSdfDBPath = strWork + @"\Data\McrewMusicData.sdf";
						regKey2.Close();
					}
					regKey.Close();
				}
			}
			catch (Exception)
			{
				//レジストリを読み込めない
			}
			// Rollback path: no file has been compacted yet. The mutexes are released first, and
			// then the stopped processes are restarted.
			if(isHaveErrorOccured)
			{
				//解放
				mServerState.ReleaseMutex();
				mServerState.Close();
				mAutolink.ReleaseMutex();
				mAutolink.Close();
				mServerStateICF.ReleaseMutex();
				mServerStateICF.Close();
				mServerStateMachineRegist.ReleaseMutex();
				mServerStateMachineRegist.Close();
				mLogViewerMutex.ReleaseMutex();
				mLogViewerMutex.Close();
				// The tray mutex was never acquired, so it is only closed.
				mTaskTrayState.Close();
				//停止したサービスとタスクトレイを動作状態に戻す
				if(isServiceStopped)
				{
					// serviceName is restarted before the dependent services here, while the
					// normal path below restarts it first as well.
					StartStoppedService(serviceName);
				}
				if(isDependentServiceStopped)
				{
					// Dependent services restart in reverse list order. StartStoppedService
					// ignores any that are not Stopped.
					for (int i = serviceNameList.Length - 1; i >= 0; i--)
					{
						StartStoppedService(serviceNameList[i]);
					}
				}
				if(isMcTaskTray)
				{
					try
					{
						// Uses the InstallPath read from the registry. If that read failed, the
						// path is relative and the start will most likely throw into the catch.
						System.Diagnostics.Process.Start(strInstallPath + @"\McTaskTray.exe");
					}
					catch (Exception)
					{
						//タスクトレイを起動できない
					}
				}
				//エラーメッセージを表示
				MessageBox.Show(ErrorComplete,this.Text,
					MessageBoxButtons.OK,MessageBoxIcon.Warning);
				return;
			}
			//DBの再圧縮を行う
			//UPnP DBファイルを再圧縮
			if(strSdfDBPath != null && !strSdfDBPath.Equals(""))
			{
				// A short pause before opening the .sdf file after its services have stopped.
				Thread.Sleep(500);
				// The .sdf file is compacted first. If that path is empty, isExcuteJRO stays false
				// and the handler ends with the error message without touching the .mdb file.
				isExcuteJRO = ExcuteJRO(strSdfDBPath);
			}
			if(isExcuteJRO == true)
			{
				//McServer.mdb MDBデータベースファイルを再圧縮
				if(destMdbFilePath != null && !destMdbFilePath.Equals(""))
				{
					// The .mdb file is compacted only after the .sdf file succeeded, so result is
					// true only when both files were compacted.
					result = ExcuteJRO(destMdbFilePath);
				}
			}
			// エラーチェックは全て終了後に一括チェックする。

			//開放
			GC.KeepAlive(mServerState);
			// The mutexes are released before the services restart, so those processes can take
			// them again once they run.
			mServerState.ReleaseMutex();
			mServerState.Close();
			GC.KeepAlive(mAutolink);
			mAutolink.ReleaseMutex();
			mAutolink.Close();
			GC.KeepAlive(mServerStateICF);
			mServerStateICF.ReleaseMutex();
			mServerStateICF.Close();
			GC.KeepAlive(mServerStateMachineRegist);
			mServerStateMachineRegist.ReleaseMutex();
			mServerStateMachineRegist.Close();
			GC.KeepAlive(mTaskTrayState);
			mTaskTrayState.Close();
			GC.KeepAlive(mLogViewerMutex);
			mLogViewerMutex.ReleaseMutex();
			mLogViewerMutex.Close();

			//全てのサービスを動作状態にする
			if(isServiceStopped)
			{
				try
				{
					// A fresh controller is created because the earlier one holds stale cached
					// status. The service is started only if it is Stopped, with up to 10 seconds
					// to reach Running.
					serviceCont = new System.ServiceProcess.ServiceController(serviceName);
					if (serviceCont.Status == ServiceControllerStatus.Stopped)
					{
						// サービスを起動する
						serviceCont.Start();
						serviceCont.WaitForStatus(ServiceControllerStatus.Running, 
							TimeSpan.FromMilliseconds(10000));
					}
				}
				catch (Exception)
				{
					//サービスを起動できない
				}
			}
			if(isDependentServiceStopped)
			{
				try
				{
					// Dependent services restart in reverse list order. A name that cannot be
					// opened is skipped, and any other exception ends the remaining restarts.
					myServicesCont = new ServiceController[serviceNameList.Length];
					for (int i = myServicesCont.Length - 1; i >= 0; i--)
					{
						try
						{
							myServicesCont[i] = 
								new System.ServiceProcess.ServiceController(serviceNameList[i]);
						}
						catch (Exception)
						{
							//サービスの取得
							continue;
						}
						if (myServicesCont[i].Status == ServiceControllerStatus.Stopped)
						{
							// サービスを起動する
							myServicesCont[i].Start();
							myServicesCont[i].WaitForStatus(ServiceControllerStatus.Running, 
								TimeSpan.FromMilliseconds(10000));
						}
					}
				}
				catch (Exception)
				{
					//サービスを起動できない
				}
			}
			//タスクトレイを動作状態にする
			if(isMcTaskTray)
			{
				try
				{
					System.Diagnostics.ProcessStartInfo info =
						new System.Diagnostics.ProcessStartInfo();
					// Started from the install directory read from the registry, as in the
					// rollback path.
					info.FileName = strInstallPath + @"\McTaskTray.exe";
					System.Diagnostics.Process.Start(info);
				}
				catch (Exception)
				{
					//タスクトレイを起動できない
				}
			}
			//DBが圧縮できたか
			if (isExcuteJRO == true)
			{	
				if(result == true)
				{//DB圧縮結果通知
					// Success closes the application after the message, because the work is
					// finished.
					MessageBox.Show(SuccessComplete ,this.Text,
						MessageBoxButtons.OK,MessageBoxIcon.Information);
					Application.Exit();
					return;
				}
			}
			// Reached when either compaction failed or the .sdf path was missing.
			MessageBox.Show(ErrorComplete,this.Text,
				MessageBoxButtons.OK,MessageBoxIcon.Warning);
		}
		
		/// <summary>
		/// 停止中のサービスを起動する
		/// </summary>
		/// <param name="name">サービス名</param>
		private void StartStoppedService(string name)
		{
			try
			{
				// Used only by the rollback path. A service in any state other than Stopped is
				// left as it is, and every failure is swallowed.
				ServiceController sc = new System.ServiceProcess.ServiceController(name);
				if (sc.Status == ServiceControllerStatus.Stopped)
				{
					sc.Start();
					sc.WaitForStatus(ServiceControllerStatus.Running,
						TimeSpan.FromMilliseconds(10000));
				}
			}
			catch (Exception)
			{
				//サービスを起動できない
			}
		}

		/// <summary>
		/// データベースファイル圧縮
		/// </summary>
		/// <param name="dbPath">DBパス</param>
		/// <returns>結果</returns>
		private bool ExcuteJRO(string dbPath)
		{
			// Returns true when compaction succeeded, including the case where no temporary file
			// was found to copy back. Any exception returns false.
			bool result = true;
			int dotIndex;
			string dbTemp;
			
			// JRO cannot compact onto the source file, so it writes to a temporary file that is
			// then copied over the original.
			JetEngine jro = new JetEngineClass();
			string connectionString = 
				"Provider=Microsoft.JET.OLEDB.4.0;data source=" + dbPath;
			try
			{
				//データベース圧縮
				dotIndex = connectionString.LastIndexOf(".");
				// _temp is inserted before the last dot of the whole connection string, so the
				// destination is the same provider string with a renamed data source. For example,
				// data.mdb becomes data_temp.mdb.
				dbTemp = connectionString.Substring(0,dotIndex) + "_temp" 
					+ connectionString.Substring(dotIndex,
					connectionString.Length - dotIndex);
				// Compaction fails if the destination file already exists, so a leftover _temp
				// file from an earlier run makes this throw.
				jro.CompactDatabase(connectionString, dbTemp);

				//圧縮後データベースを置換
				dotIndex = dbPath.LastIndexOf(".");
				// Rebuilds the same _temp name from the bare path, because file operations need a
				// plain path rather than the connection string.
				dbTemp = dbPath.Substring(0,dotIndex) + "_temp" + 
					dbPath.Substring(dotIndex, dbPath.Length - dotIndex);
				if(System.IO.File.Exists(dbTemp) == true)
				{
					// Overwrites the original with the compacted copy. The temporary file is
					// deleted only after the copy succeeds.
					System.IO.File.Copy(dbTemp, dbPath, true);
					System.IO.File.Delete(dbTemp);
				}
			}
			catch
			{
				// On failure the temporary file is removed so a later run is not blocked by it. An
				// error during that delete is ignored.
				dotIndex = dbPath.LastIndexOf(".");
				dbTemp = dbPath.Substring(0,dotIndex) + "_temp" + 
					dbPath.Substring(dotIndex, dbPath.Length - dotIndex);
				if(System.IO.File.Exists(dbTemp) == true)
				{
					//データベース圧縮一時ファイルを削除
					try
					{
						System.IO.File.Delete(dbTemp);
					}
					catch (Exception)
					{
					}
				}
				// A false result stops the .mdb compaction in the click handler and leads to the
				// error message.
				result = false;
			}
			return result;
		}
	}
}
