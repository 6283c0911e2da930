/*
 * Entry point for a settings application that runs one instance at a time. Main takes a
 * machine-wide named mutex and requires the Administrators role, then lets an ICFModule2 pick one
 * of two paths from the stored launch status. It either launches HTML and exits, or shows the
 * ScreenManager's main screen. If another process owns the mutex, Main brings that instance's
 * "Message" window forward or shows an error. Failures show a Message dialog built from resource
 * strings and, where a module exists, call ReadRegLaunchStatus(true), PreFinish(-1) and Finish in
 * that order.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Resources;
using System.Threading;
using System.Security.Principal;

using NordaLio.MusicServer.Appli.MCIcfSetting2.Icf2;
using NordaLio.MusicServer.Appli.MCIcfSetting2.Screen;
using NordaLio.MusicServer.Library.McVirtualMan;
using NordaLio.MusicServer.Appli.MCIcfSetting2.Resource;
using Message = NordaLio.MusicServer.Appli.MCIcfSetting2.Screen.Message;

namespace NordaLio.MusicServer.Appli.MCIcfSetting2
{
	/// <summary>
	/// ICFのアプリ１にフォーム表示させる為のクラスであり、開発者が使用できます。
	/// </summary>
	public class ICFSetting2 : System.Windows.Forms.Form
	{
		/// <summary>
		/// Designerにより使用される必須のコンテナ変数です。
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary> ICFの処理 </summary>
		static ICFModule2 ICFModule = null;

		/// <summary>
		/// Public and static so other code can reach the screens; assigned in Main just before
		/// Application.Run.
		/// </summary>
		public static ScreenManager screenMan = null;
		
		/// <summary>
		/// These three imports are used only to bring an already running instance's message window
		/// to the front.
		/// </summary>
		[DllImport("user32.dll")]
		private static extern IntPtr FindWindow(string lpClassName, string lpWindowName); 
		
		[DllImport("user32.dll")]
		private static extern bool IsWindowVisible(IntPtr hWnd);
		
		[DllImport("user32.dll")]
		private static extern bool SetForegroundWindow(IntPtr hWnd);

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public ICFSetting2()
		{
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();

			// Repeats the size, name and title already set in InitializeComponent.
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.ClientSize = new System.Drawing.Size(292, 266);
			this.Name = "ICFSetting2";
			this.Text = "ICFSetting2";
		}

		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// True only when called through Dispose(), not from the finalizer; managed components
			// are released only then.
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ICFSetting2));
			this.SuspendLayout();
			// 
			// ICFSetting
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.ClientSize = new System.Drawing.Size(292, 266);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "ICFSetting2";
			this.Text = "ICFSetting2";
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// アプリケーションのメイン エントリ ポイントです。
		/// </summary>
		[STAThread]
		static void Main()
		{
				bool bInitialOwner;
				
				// The Global\ prefix makes the name shared across sessions. The mutex is created
				// unowned, so ownership is taken later by WaitOne.
				Mutex mutex = Win32Mutex.CreateMutexForEveryone( false, @"Global\McrewServerICF2", out bInitialOwner );
				MnResource.InitResource();
				// Holds the Error4_x and Error5_x message strings used by every dialog below.
				ResourceManager rm = new ResourceManager("MCIcfSetting2.Resource.Strings", typeof(ICFSetting2).Assembly);
				try
				{
					AppDomain ad = Thread.GetDomain();
					// This policy makes Thread.CurrentPrincipal a WindowsPrincipal for the current
					// user. Any exception in this block goes to the catch, which shows the same
					// error.
					ad.SetPrincipalPolicy(System.Security.Principal.PrincipalPolicy.WindowsPrincipal);
					WindowsPrincipal currentPrincipal = Thread.CurrentPrincipal as WindowsPrincipal;
					if(!currentPrincipal.IsInRole(WindowsBuiltInRole.Administrator))// Administrators 権限のチェック
					{
						// Message takes ten text lines, so unused lines are passed as empty
						// strings.
						Message errorMsg = new Message(new String[]{
										rm.GetString("Error5_1"),
										rm.GetString("Error5_2"),
										rm.GetString("Error5_3"),
										"",
										"",
										"",
										"",
										"",
										"",
										"" },rm);
						errorMsg.ShowDialog();
						return;
					}
				}
				catch
				{
					Message errorMsg = new Message(new String[]{
									rm.GetString("Error5_1"),
									rm.GetString("Error5_2"),
									rm.GetString("Error5_3"),
									"",
									"",
									"",
									"",
									"",
									"",
									"" },rm);
					errorMsg.ShowDialog();
					// The module is created only further down, so cleanup runs only if it already
					// exists.
					if(ICFModule != null)
					{
						ICFModule.ReadRegLaunchStatus(true);
						ICFModule.PreFinish(-1);
						ICFModule.Finish();
					}
					return;
				}
				// A zero timeout polls without blocking. False means another process holds the
				// mutex, so this one must not continue.
				if( mutex.WaitOne(0,false) == false )
				{
					Process [] p = System.Diagnostics.Process.GetProcesses();
					String procName;
					String windowTitle;
					bool existApp1 = false;
					// Looks for another MCIcfSetting2 process whose main window is titled
					// "Message". It stops at the first match and brings that window forward if it
					// is visible.
					foreach(Process eachProcess in p)
					{
						if(eachProcess.MainWindowHandle != (IntPtr)0)
						{
							procName = eachProcess.ProcessName;
							windowTitle = eachProcess.MainWindowTitle;
							if(procName == "MCIcfSetting2" && windowTitle == "Message")
							{
								existApp1 = true;
								IntPtr hwnd = FindWindow(null,windowTitle);
								if(hwnd != (IntPtr)0)
								{
									if(IsWindowVisible(hwnd))
									{
										SetForegroundWindow(hwnd);
									}
								}
								break;
							}
						}
					}
					// Another instance is running but is not showing a message window, so the
					// Error4 text is shown instead.
					if(existApp1 == false)
					{
						Message errorMsg = new Message(new String[]{
										rm.GetString("Error4_1"),
										rm.GetString("Error4_2"),
										"",
										"",
										"",
										"",
										"",
										"",
										"",
										"",}, rm);
						errorMsg.ShowDialog();
					}
					return;
				}
				ICFModule = new ICFModule2();	
				if( ICFModule == null ){
					Message errorMsg = new Message(new String[]{
									rm.GetString("Error5_1"),
									rm.GetString("Error5_2"),
									rm.GetString("Error5_3"),
									"",
									"",
									"",
									"",
									"",
									"",
									"" },rm);
					errorMsg.ShowDialog();
					return;
				}
				// If Init returns false, the else branch shows the error and cleans up.
				if( ICFModule.Init() ){
					ScreenManager SreenManager;
					int launchStatus = -1;
					int result = -1;
					// The status is read with false and passed to CheckDialogOpen. The result
					// picks the path: 1 launches HTML and exits, 0 and 2 show the main screen, and
					// any other value is an error.
					launchStatus = ICFModule.ReadRegLaunchStatus(false);
					result = ICFModule.CheckDialogOpen(launchStatus);
					if( result == 1 ){ 
						// On this path the status is read again with true before LaunchHTML, and
						// PreFinish gets the result code 1.
						ICFModule.ReadRegLaunchStatus(true);
						ICFModule.LaunchHTML(launchStatus);
						ICFModule.PreFinish(1); 
						ICFModule.Finish(); 
					}else if( result == 0 ){ 
						ICFModule.PreFinish(0);
						ICFModule.Finish(); 
						screenMan = new ScreenManager();
						if( screenMan == null ){
							Message errorMsg = new Message(new String[]{
											rm.GetString("Error5_1"),
											rm.GetString("Error5_2"),
											rm.GetString("Error5_3"),
											"",
											"",
											"",
											"",
											"",
											"",
											"" },rm);
							errorMsg.ShowDialog();
							ICFModule.ReadRegLaunchStatus(true);
							ICFModule.PreFinish(-1);
							ICFModule.Finish();
							return;
						}
						// Application.Run blocks until the main screen closes. GC.KeepAlive keeps
						// the mutex reachable until then, so the garbage collector cannot release
						// it while the UI runs.
						Application.Run( screenMan.MainScreen );
						screenMan.MainScreen.Close();
						GC.KeepAlive(mutex);
					}else if( result == 2 ){ 
						// Same as the result 0 path, except PreFinish receives 2.
						ICFModule.PreFinish(2); 
						ICFModule.Finish(); 
						screenMan = new ScreenManager();
						if( screenMan == null ){
							Message errorMsg = new Message(new String[]{
											rm.GetString("Error5_1"),
											rm.GetString("Error5_2"),
											rm.GetString("Error5_3"),
											"",
											"",
											"",
											"",
											"",
											"",
											"" },rm);
							errorMsg.ShowDialog();
							ICFModule.ReadRegLaunchStatus(true);
							ICFModule.PreFinish(-1);
							ICFModule.Finish();
							return;
						}
						Application.Run( screenMan.MainScreen );
						screenMan.MainScreen.Close();
						GC.KeepAlive(mutex);
					}else{
						// Reached for any result other than 0, 1 or 2, for example -1.
						Message errorMsg = new Message(new String[]{
										rm.GetString("Error5_1"),
										rm.GetString("Error5_2"),
										rm.GetString("Error5_3"),
										"",
										"",
										"",
										"",
										"",
										"",
										"" },rm);
						errorMsg.ShowDialog();
						ICFModule.ReadRegLaunchStatus(true);
						ICFModule.PreFinish(-1);
						ICFModule.Finish();
					}
					return;
				}else{
					Message errorMsg = new Message(new String[]{
									rm.GetString("Error5_1"),
									rm.GetString("Error5_2"),
									rm.GetString("Error5_3"),
									"",
									"",
									"",
									"",
									"",
									"",
									"" },rm);
					errorMsg.ShowDialog();
					if(ICFModule != null)
					{
						ICFModule.ReadRegLaunchStatus(true);
						ICFModule.PreFinish(-1);
						ICFModule.Finish();
					}
					return;
				}
		}
	}
}
