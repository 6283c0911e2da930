/*
 * Starts a Windows Forms tool that allows only one running copy. On OS major versions below 6 it
 * first requires the user to be in the Administrators role. It then takes a named global mutex. A
 * second copy looks for the first one's main window and brings it to the front, or shows an error
 * dialog if no such window is found, then exits. The copy that owns the mutex builds a
 * ScreenManager and runs its MainScreen only when InitRun is true. The form class holds only
 * designer setup; Main and the static version helpers do the work.
 */
namespace NordaLio.MusicServer.Appli.MCMachineRegist 
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Resources;
	using System.Security.Principal;
	using System.Threading;
	//2007/01/12 Windows排他制御用Mutex クラスをinclude
	using NordaLio.MusicServer.Library.McVirtualMan;
	using NordaLio.MusicServer.Appli.MCMachineRegist.Resource;
	using NordaLio.MusicServer.Appli.MCMachineRegist.Screen;

	/// <summary>
	/// MCmachineregistmain クラスの概要の説明です。
	/// </summary>
	public class MCMachineRegist : System.Windows.Forms.Form
	{
	
		private System.ComponentModel.Container components;
		
		//Mutex使用による多重起動防止に加え、以下対策を追加 
		// DLL import for the FindWindow and IsWindowVisible functions
		[System.Runtime.InteropServices.DllImport("user32.dll")] 
		private static extern IntPtr FindWindow(String lpClassName, String lpWindowName);
		[System.Runtime.InteropServices.DllImport("user32.dll")] 
		private static extern bool IsWindowVisible(IntPtr hWnd);
		[System.Runtime.InteropServices.DllImport("user32.dll")] 
		private static extern bool SetForegroundWindow (IntPtr hWnd);

		/// <summary>
		/// Set once in Main and kept in a public static field, so other code can reach the running
		/// ScreenManager.
		/// </summary>
		public static ScreenManager screenMan;

		//2007/03 OSバージョン情報取得用
		[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
		public struct OSVERSIONINFOEX
		{ 
			/// <summary>
			/// Must hold the struct's size before GetVersionEx is called; both helpers set it with
			/// Marshal.SizeOf.
			/// </summary>
			public int dwOSVersionInfoSize;
			public int dwMajorVersion;
			public int dwMinorVersion;
			public int dwBuildNumber;
			public int dwPlatformId;
			/// <summary>
			/// ByValTStr with SizeConst 128 makes the string an inline fixed buffer, so the later
			/// fields keep their native offsets.
			/// </summary>
			[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst=128)]
			public string szCSDVersion;
			public short wServicePackMajor;
			public short wServicePackMinor;
			public short wSuiteMask;
			public sbyte wProductType;
			public sbyte wReserved; 
		} 

		[System.Runtime.InteropServices.DllImport("kernel32.Dll")] 
		public static extern short GetVersionEx (ref OSVERSIONINFOEX o);
		/// <summary>
		/// Filled by the two helpers; only OS_Major_Ver is read, in Main.
		/// </summary>
		private static int OS_Major_Ver;
		private static int OS_Minor_Ver;
		private static int SP_Major_Ver;
		private static int SP_Minor_Ver;


		public MCMachineRegist()
		{
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();
		}

		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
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
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.ClientSize = new System.Drawing.Size(292, 266);
			this.ControlBox = false;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Form1";
			this.Text = "Form1";
		}
		#endregion

		/// <summary>
		/// アプリケーションのメイン エントリ ポイントです。
		/// </summary>
		[STAThread]
		static void Main() 
		{	
            //多言語対応 開始
			Resource.MnResource.InitResource();
			ResourceManager rm = new ResourceManager("MCMachineRegist.Resource.Strings", typeof(MCMachineRegist).Assembly);
			//多言語対応 終了

			//2007/02 Windows権限確認
			try 
			{ 
				GetOSVerEx();
				// The role check runs only when the major version is below 6. Any exception from
				// the version query or the role check is swallowed by the empty catch, and startup
				// continues.
				if (OS_Major_Ver < 6)
				{
					//2007/02  表示・・・インストール権限のアカウントが必要です。権限を持ったユーザ名でログオンし、再度実行してください
					AppDomain currentDomain = Thread.GetDomain();
					// Without this policy Thread.CurrentPrincipal would not be a WindowsPrincipal,
					// and the cast below would fail.
					currentDomain.SetPrincipalPolicy(PrincipalPolicy.WindowsPrincipal);
					System.Security.Principal.WindowsPrincipal myPrincipal = (System.Security.Principal.WindowsPrincipal)Thread.CurrentPrincipal;
               
                    if (!myPrincipal.IsInRole(System.Security.Principal.WindowsBuiltInRole.Administrator))
					{
						// Only the first three slots are filled; the rest stay null when passed to
						// MessageDlg.
						string[] messages = new string[10];
						messages[0] = rm.GetString("Error11_1");
						messages[1] = rm.GetString("Error11_2");
						messages[2] = rm.GetString("Error11_3");
						MessageDlg dlg = new MessageDlg(messages, rm);
						dlg.ShowDialog();
						return;
					}	
				}
			}
			catch{}	
			
			//2007/01/12 WindowsのMutexによる多重起動防止
			Mutex mutexObj;
			bool flagAlreadyExist;
			// The "Global\\" prefix makes the name visible across sessions. flagAlreadyExist is
			// not read; WaitOne decides instead.
			mutexObj = Win32Mutex.CreateMutexForEveryone(false, "Global\\" + "McrewServerMachineRegist", out flagAlreadyExist);
			// A zero timeout returns at once: true if this process now owns the mutex, false if
			// another copy holds it.
			if (!mutexObj.WaitOne(0, false))
			{
				//同プロジェクトの起動が多重起動として検出された場合、システム管理者に警告する
				bool found = false;
				
				foreach(System.Diagnostics.Process p in System.Diagnostics.Process.GetProcesses() )
				{
					if( p.MainWindowHandle == IntPtr.Zero )continue;
					string prosessName = p.ProcessName;
					string windowsTitle = p.MainWindowTitle;
                                //多言語化対応比較
                    string windowsName = rm.GetString("MessageName");
										
					// Both the process name and the title must match, case-insensitively; the
					// title is compared with this copy's localized "MessageName" string.
					if( prosessName.ToUpper() == "MCMachineRegist".ToUpper() && windowsTitle.ToUpper() == windowsName.ToUpper() )
					{
						found = true;
						// With a null class name, FindWindow returns any top-level window that has
						// this title. It is raised only if it is visible.
						IntPtr hWnd = FindWindow(null, windowsTitle);
						if(hWnd != IntPtr.Zero){
							if(IsWindowVisible(hWnd))
							{
								SetForegroundWindow (hWnd);
							}
						}
						break;
					}
				}
				// With no matching window, Error10 is shown; either way this copy exits without
				// running.
				if (!found)
				{
					string[] messages2 = new string[10];
					messages2[0] = rm.GetString("Error10");
					MessageDlg dlg2 = new MessageDlg(messages2, rm);
					dlg2.ShowDialog();
				}

				return;	
						
			}
	
			screenMan = new ScreenManager(); 
			if(screenMan == null) 
			{        
				MessageBox.Show(rm.GetString("Error9"),
					rm.GetString("ErrorTitle_9"), 
					MessageBoxButtons.OK, 
					MessageBoxIcon.Exclamation
					); 
				return;
			}
			if (screenMan.InitRun == true)
			{
                // Blocks until MainScreen closes.
                Application.Run(screenMan.MainScreen);

                screenMan.MainScreen.Close();
				
				// Keeps mutexObj reachable until the loop ends, so it is not collected while the
				// tool runs and the single-instance lock holds for its lifetime.
				GC.KeepAlive(mutexObj);
				return;
			}
			// If InitRun is false, the screen is closed and Error9 is shown instead of running.
			screenMan.MainScreen.Close();
			MessageBox.Show(rm.GetString("Error9"),
				rm.GetString("ErrorTitle_9"), 
				MessageBoxButtons.OK, 
				MessageBoxIcon.Exclamation
				); 
		}

		public static void GetServicePackEx()
		{
			OSVERSIONINFOEX osvi = new OSVERSIONINFOEX();
			osvi.dwOSVersionInfoSize 
				= System.Runtime.InteropServices.Marshal.SizeOf(typeof(OSVERSIONINFOEX));
			// The return value is not checked; the fields are read as the call left them.
			GetVersionEx(ref osvi); 
			SP_Major_Ver = osvi.wServicePackMajor;
			SP_Minor_Ver = osvi.wServicePackMinor;
		}
		public static void GetOSVerEx()
		{
			OSVERSIONINFOEX osvi = new OSVERSIONINFOEX();
			osvi.dwOSVersionInfoSize 
				= System.Runtime.InteropServices.Marshal.SizeOf(typeof(OSVERSIONINFOEX));
			GetVersionEx(ref osvi); 
			OS_Major_Ver = osvi.dwMajorVersion;
			OS_Minor_Ver = osvi.dwMinorVersion;
		}

	}
}
