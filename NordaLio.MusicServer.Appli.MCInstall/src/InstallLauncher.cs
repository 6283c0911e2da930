/*
 * Starts the installer launcher. A named mutex allows only one running instance. That instance
 * needs exactly one command-line argument equal to a fixed GUID string and a launcher.ini file
 * next to the executable. It then initializes resources, builds a ScreenManager and runs its main
 * screen as the message loop. Each failed check shows a localized error from the Strings resource.
 * A second instance looks for a running MCInstall window whose title matches a resource string and
 * brings it to the front, or reports an error if none is found.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Resources;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using System.Threading;
using System.Windows.Forms;
using NordaLio.MusicServer.Appli.MCInstall.Resource;

namespace NordaLio.MusicServer.Appli.MCInstall
{
	/// <summary>
	/// InstallLauncher : インストール起動 
	/// </summary>
	public class InstallLauncher : System.Windows.Forms.Form
	{
		/// <summary>
		/// These Win32 imports are used only by the second-instance path, to find and raise the
		/// existing installer window.
		/// </summary>
		[DllImport("user32.dll")]
		private static extern IntPtr FindWindow(String lpClassName, String lpWindowName);
		[DllImport("user32.dll")]
		private static extern Boolean IsWindowVisible(IntPtr hWnd);
		[DllImport("user32.dll")]
		private static extern Boolean SetForegroundWindow(IntPtr hWnd);
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components;
		/// <summary>
		/// Set once in Main; its run flag decides whether the main screen is shown or the Error7
		/// message appears.
		/// </summary>
		public static ScreenManager screenMan;

		public InstallLauncher()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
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


		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.SuspendLayout();
			//
			// InstallLauncher
			this.AutoScaleMode = AutoScaleMode.None;
			this.ClientSize = new System.Drawing.Size(292, 266);
			this.Name = "InstallLauncher";
			this.Text = "InstallLauncher";
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// GUIDとlauncher.iniによるファイルチェック
		/// </summary>
		private const string LAUNCH_GUID = "80EA2B1C596841adB5C754899B581818";
		/// <summary>
		/// The leading backslash lets this be appended straight to Application.StartupPath, which
		/// has no trailing separator.
		/// </summary>
		private const string LAUNCHER_FILE_NAME = @"\launcher.ini";

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main( string[] args )
		{

			// 二重起動防止
			Mutex mutex = new Mutex(false, "McrewServerInstall");
			// With a zero timeout, a mutex already held by another instance returns false at once
			// instead of blocking.
			if (mutex.WaitOne(0, false))
			{
				bool checkGuid = false;

				// Any other argument count, or a different value, leaves checkGuid false and leads
				// to the Error10 message.
				if ( args.Length == 1 )
				{
					if ( args[ 0 ] == LAUNCH_GUID )
					{
						checkGuid = true;
					}
				}
				if ( checkGuid )
				{
					string currentPath = Application.StartupPath;
					if ( File.Exists( currentPath + LAUNCHER_FILE_NAME ) )
					{
						MnResource.InitResource();	// リソースの初期化
						screenMan = new ScreenManager();
						if ( screenMan != null && screenMan. run == true )
						{
							// Blocks until the main screen closes.
							Application.Run( screenMan.MainScreen );
							screenMan.MainScreen.Close();
							// Keeps the mutex reachable until the message loop returns, so
							// collection cannot release the single-instance lock early.
							GC.KeepAlive(mutex);
						}
						if ( screenMan == null || screenMan.run != true )
						{
							ResourceManager rm = new ResourceManager( "MCInstall.Resource.Strings" , typeof( InstallLauncher ).Assembly );
							MessageBox.Show( rm.GetString( "Error7" ),
								rm.GetString( "ErrorTitle_7" ), 
							MessageBoxButtons.OK, MessageBoxIcon.Exclamation );
						}
					}
					else
					{
						ResourceManager rm = new ResourceManager( "MCInstall.Resource.Strings" , typeof( InstallLauncher ).Assembly );
						MessageBox.Show( rm.GetString( "Error1" ),
							rm.GetString( "ErrorTitle_1" ), 
							MessageBoxButtons.OK, MessageBoxIcon.Exclamation );
					}

				}
				else
				{
					ResourceManager rm = new ResourceManager( "MCInstall.Resource.Strings" , typeof( InstallLauncher ).Assembly );
					MessageBox.Show( rm.GetString( "Error10" ),
						rm.GetString( "ErrorTitle_10" ), 
						MessageBoxButtons.OK, MessageBoxIcon.Exclamation );
				}

			}
			else
			{

				// インストール中かを判定し、インストール中の場合は、前面に持ってきて終了する
				string processName;
				string titleName;
				bool isFound = false;
				ResourceManager rm = new ResourceManager( "MCInstall.Resource.Strings" , typeof( InstallLauncher ).Assembly );
				foreach ( Process p in Process.GetProcesses() )
				{
					// Processes without a main window handle are skipped.
					if ( p.MainWindowHandle != IntPtr.Zero)
					{
						processName = p.ProcessName;
						titleName = p.MainWindowTitle;
						string titleNameStr = rm.GetString( "ErrorTitle_11" );
						// Case-insensitive match on both process name and a window title equal to
						// the ErrorTitle_11 string.
						if ( ( processName.ToUpper() == "MCInstall".ToUpper() ) &&
								(titleName.ToUpper() == titleNameStr.ToUpper() ) )
						{
							isFound = true;
							IntPtr window = FindWindow(null, titleName);
							if ( window != IntPtr.Zero )
							{
								if ( IsWindowVisible(window) )
								{
									SetForegroundWindow(window);
								}
							}
							// Stops at the first matching process, whether or not its window could
							// be raised.
							break;
						}
					}
				}
				if ( !isFound )
				{
					MessageBox.Show( rm.GetString( "Error11" ),
						rm.GetString( "ErrorTitle_11" ), 
						MessageBoxButtons.OK, MessageBoxIcon.Exclamation );
				}
			}
		}
	}
}
