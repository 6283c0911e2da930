/*
 * Starts a single-instance server application. Main loads localized strings, and on older Windows
 * it refuses to start without administrator rights. It then backs off while another process holds
 * the TaskTrayUpdate mutex, takes the McrewServer mutex, and runs the ScreenManager's main screen
 * as the message loop. If that mutex is already held, it brings the running instance's window
 * forward or warns the user. The GuiMain form only sets a size and title; the work happens in the
 * static Main and the shared screenMan field.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Threading;

using NordaLio.MusicServer.Library;
using NordaLio.MusicServer.Library.McVirtualMan;

using NordaLio.MusicServer.Appli.NorvoLio.Resource;
using NordaLio.MusicServer.Appli.NorvoLio.Dialog;


namespace NordaLio.MusicServer.Appli.NorvoLio {
	public class GuiMain : System.Windows.Forms.Form {

		//---- Local Variables
		private System.ComponentModel.Container components = null;

		//---- PUblic Variables
		public	static ScreenManager	screenMan;

		//---- Resources ----
		private static string MESSAGETITLE;
		private static string ERRORTITLE;
		private static string WARNINGTITLE;
		private static string OKBTN;
		private static string CANCELBTN;

		// FindWindow
		[DllImport("user32.dll")]
		static extern IntPtr FindWindow( string lpClassName, string lpWindowName );

		// IsWindowVisible
		[DllImport("user32.dll")]
		static extern bool IsWindowVisible( IntPtr hWnd );

		// SetForegroundWindow
		[DllImport("user32.dll")]
		static extern bool SetForegroundWindow( IntPtr hWnd );


		public GuiMain() {
			InitializeComponent();
		}

		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if( components != null ) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			this.Size = new System.Drawing.Size(300,300);
			this.Text = "GuiMain";
		}

		[STAThread]
		static void Main()
		{
			try {
				MnResource.InitResource();

				// These titles must be loaded before any dialog below uses them. WARNINGTITLE is
				// also the window title matched when looking for a running instance.
				MESSAGETITLE		= MnResource.GetString("Message");
				ERRORTITLE			= MnResource.GetString("CDRip_ErrTitle");
				WARNINGTITLE		= MnResource.GetString("Warning_title");
				OKBTN				= MnResource.GetString("Dlg_OK");
				CANCELBTN			= MnResource.GetString("Dlg_Cancel");

				// 起動時の権限のチェック
				try{
					AppDomain domain = Thread.GetDomain();
					// With this policy, Thread.CurrentPrincipal becomes a WindowsPrincipal, so the
					// cast on the next line succeeds. Any exception in this block is swallowed and
					// startup continues.
					domain.SetPrincipalPolicy(PrincipalPolicy.WindowsPrincipal);
					WindowsPrincipal principal = (WindowsPrincipal)Thread.CurrentPrincipal;
					OperatingSystem osVersion = System.Environment.OSVersion;
					// The role check runs only when the OS major version is 5 or lower; a version
					// such as 6.1 skips it.
					if(osVersion.Version.Major <= 5) {
						if(!principal.IsInRole(WindowsBuiltInRole.Administrator)) {
							string err = string.Format(MnResource.GetString("Startup_Err"), "M-crew Server");
							MessageBoxDlg msgDlg = new MessageBoxDlg( ERRORTITLE , err , "E" , DialogResult.OK , "" , DialogResult.OK , OKBTN );
							msgDlg.ShowDialog();

							return;
						}
					}
				} catch { }
				
				// reimport処理の競合を防ぐため。
				bool createNew;
				System.Threading.Mutex mutex1 =  Win32Mutex.CreateMutexForEveryone( false, "Global\\TaskTrayUpdate" , out createNew );  // default mutex
				// A zero timeout tests the mutex without blocking. If it is free, it is taken and
				// released at once, so this only checks that no other process holds it.
				if( mutex1.WaitOne(0, false) ){
					GC.KeepAlive(mutex1);
					mutex1.ReleaseMutex();
				}
				else {
					Trace.WriteLine("TaskTrayUpdate is Processing.");
					string msg = MnResource.GetString("Main_MutexErr2");
					
					MessageBoxDlg msgDlg = new MessageBoxDlg( WARNINGTITLE , msg , "W" , DialogResult.OK , "" , DialogResult.OK , OKBTN );
					msgDlg.ShowDialog();
					return;
				}

				// Server二重起動防止
				System.Threading.Mutex mutex =  Win32Mutex.CreateMutexForEveryone( false, "Global\\McrewServer" , out createNew );  // 名前つきで作らないと2重起動になる。
				// A zero-wait acquire decides ownership: true means this process is the first
				// instance and keeps the mutex.
				if( mutex.WaitOne(0, false) ){  // 名前つきで作らないと2重起動になる。

					SplashForm	splash = new SplashForm();
					splash.ShowSplash();
						
					screenMan = new ScreenManager();
				
					splash.MainForm = screenMan.MainScreen;

					// Server.cs にて ApplicationExceptionをthowしているがここで catchされないので
					// $init でも Error とした(09.29.03)
					if(!screenMan.InitError) {	// エラーが発生していない

						// MainScreenが生成されていれば、メインループを開始する
						if( screenMan.MainScreen != null ) {
							Application.Run( screenMan.MainScreen );
						}
						else {
							string title = MnResource.GetString("Main_Err");
							
							MessageBoxDlg msgDlg = new MessageBoxDlg( ERRORTITLE , title , "E" , DialogResult.OK , "" , DialogResult.OK , OKBTN );
							msgDlg.ShowDialog();
						}
					}
				
					// Keeps the mutex reachable until Application.Run returns, so it is not
					// collected and released while the server runs.
					GC.KeepAlive(mutex);

				}
				else {
					// 前面に最小化されている場合は復元して表示する。
					bool isSvrAlive = false;
					foreach( System.Diagnostics.Process proc in System.Diagnostics.Process.GetProcesses() ){
						if( proc.MainWindowHandle != IntPtr.Zero ){
							String name = proc.ProcessName;
							String text = proc.MainWindowTitle;

							// Both comparisons ignore case through ToUpper. A match needs the
							// process name McrewServer and a main window title equal to the
							// warning title.
							if( name.ToUpper() == "McrewServer".ToUpper() && text.ToUpper() == WARNINGTITLE.ToUpper() ){
								isSvrAlive = true;
								IntPtr hWnd = FindWindow( null , text );
								// Only a visible window is brought forward, and the loop stops at
								// the first match either way.
								if( hWnd != IntPtr.Zero && IsWindowVisible(hWnd) ){
									SetForegroundWindow(hWnd);
								}

								break;
							}
						}
					}

					// The warning appears only when no matching window was found; TopMost keeps it
					// above other windows.
					if( !isSvrAlive ){
						// "M-crew Serverは既に起動しています。"
						string msg = MnResource.GetString("Main_MutexErr");
						
						MessageBoxDlg msgDlg = new MessageBoxDlg( WARNINGTITLE , msg , "W" , DialogResult.OK , "" , DialogResult.OK , OKBTN );
						msgDlg.TopMost = true;
						msgDlg.ShowDialog();
					}
				}
			}
			catch( Exception e ){
				// 表示部分がVM管理されていない場合があるためTaskTryAppではログの認知ができない。
				MessageBox.Show( "message = " + e.Message + "\nsource = " + e.Source + "\nstack = " + e.StackTrace + "\n" );
			}
		}

	}
}
