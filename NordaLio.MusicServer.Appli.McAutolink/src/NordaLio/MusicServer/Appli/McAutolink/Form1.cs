/*
 * Main runs a single-instance launcher: it loads localized strings, checks for Administrator
 * rights on OS major version 5 or lower, then takes a global named mutex. The first instance
 * constructs FilePanelA while holding the mutex. A later instance looks for a McAutolink process
 * whose main window is titled "MessageDlg" and brings that dialog to the front, or shows a warning
 * if none is found. Form1 holds only static state that Main fills in; Main never shows a Form1.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Threading;
using NordaLio.MusicServer.Library.McVirtualMan;
using NordaLio.MusicServer.Appli.McAutolink.FileImport;
using NordaLio.MusicServer.Appli.McAutolink.Resource;
using NordaLio.MusicServer.Appli.McAutolink.Dialog;
using System.Windows.Forms;

namespace NordaLio.MusicServer.Appli.McAutolink
{
	/// <summary>
	/// Summary description for Form1.
	/// </summary>
	public class Form1 : System.Windows.Forms.Form
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Holds the FilePanelA created by the instance that wins the mutex; it is static because
		/// Main sets it without any Form1 object.
		/// </summary>
		static private FilePanelA				Automode;

		/// <summary>
		/// Localized dialog titles and button texts, filled at the start of Main before any dialog
		/// is built.
		/// </summary>
		static private string	MESSAGETITLE;
		static private string	ERRORTITLE;
		static private string	WARNINGTITLE;
		/// <summary>
		/// These user32 imports are used only to raise an already running instance's "MessageDlg"
		/// window.
		/// </summary>
		[DllImport("user32.dll", EntryPoint="FindWindow")]
		private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);
		[DllImport("user32.dll", EntryPoint="IsWindowVisible")]
		private static extern bool IsWindowVisible(IntPtr hWnd);
		[DllImport("user32.dll", EntryPoint="SetForegroundWindow")]
		private static extern bool SetForegroundWindow(IntPtr hWnd);

		static private string	OKBTN;
		static private string	CANCELBTN;

		public Form1()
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
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.Size = new System.Drawing.Size(300, 300);
			this.Text = "Form1";
		}
		#endregion

		[STAThread]
		static void Main()
		{
			// The resource table must be initialized before any GetString call below.
			MnResource.InitResource();
			MESSAGETITLE  = MnResource.GetString("Message");
			ERRORTITLE    = MnResource.GetString("CDRip_ErrTitle");
			WARNINGTITLE  = MnResource.GetString("Warning_title");
			OKBTN         = MnResource.GetString("Dlg_OK");
			CANCELBTN     = MnResource.GetString("Dlg_Cancel");

			OperatingSystem os;
			// Any exception thrown by the OS or role check is swallowed, and startup goes on as if
			// the check had passed.
			try
			{
				os = System.Environment.OSVersion;
				// The Administrator check runs only when the major version is 5 or lower; on 6 and
				// above it is skipped entirely.
				if( os.Version.Major <= 5 )
				{ // Windows7以降では以下のコードを直接行うと、IポッドおよびCD,DVD接続時、
				  // アプリケーションが「動作が止まりました」となり、
				  // そのウィンドウを閉じてもアプリケーションが終了しない。
				  // それゆえ、バージョンが6以降になると、Thread.GetDomainで「スレッド終了時のアボート」
				  // が発生する不具合発生。　Appdomainで対処行うようにしている事も参照

					AppDomain domain = Thread.GetDomain();
					// This policy makes Thread.CurrentPrincipal a WindowsPrincipal, so the cast on
					// the next line succeeds.
					domain.SetPrincipalPolicy(  PrincipalPolicy.WindowsPrincipal );
		            WindowsPrincipal pricipal = (WindowsPrincipal)Thread.CurrentPrincipal;
			        if (!pricipal.IsInRole(WindowsBuiltInRole.Administrator))
					{
    	            	string Mes = MnResource.GetString("AutoLink_Err");
        	        	MessageBoxDlg dlg = new MessageBoxDlg(ERRORTITLE, Mes, "E",
							DialogResult.OK, "", DialogResult.OK, OKBTN);
	                	dlg.ShowDialog();
						// Returning here, before the mutex is created, means a rejected run never
						// claims the single-instance slot.
						return;
					}
				}
			}
			catch
			{}

			bool created;
			// The "Global\\" prefix places the mutex in the machine-wide namespace, so instances
			// in other sessions share it; it is created without initial ownership.
			Mutex m = NordaLio.MusicServer.Library.McVirtualMan.Win32Mutex.CreateMutexForEveryone(false, "Global\\Autolink", out created);
			// A zero timeout only tests the mutex without blocking; true means no other instance
			// holds it.
			if(m.WaitOne(0, false))
			{
				// 誰も起動していない
				Automode = new FilePanelA();
				// Keeps the mutex object reachable until the FilePanelA constructor has returned,
				// so it cannot be collected and released earlier.
				GC.KeepAlive(m);
			}
			else
			{
				// 既に起動していた時
				//停止してるか判断する
				bool flg = false;
				IntPtr ptr;
				string s_pname;
				string s_mname;
				// Only processes with a main window are examined, and a match needs both the
				// process name and the exact window title.
				foreach(Process p in Process.GetProcesses())
				{
					if(p.MainWindowHandle != IntPtr.Zero)
					{
						s_pname = p.ProcessName;
						s_mname = p.MainWindowTitle;
						if(s_pname == "McAutolink" && 
							s_mname == "MessageDlg")
						{
							flg = true;
							// FindWindow looks up the window by title alone and may return any
							// top-level window with that title.
							ptr = FindWindow(null, s_mname);
							if(ptr != IntPtr.Zero && IsWindowVisible(ptr))
								SetForegroundWindow(ptr);
							break;
						}
					}
				}
				// No running instance showed the dialog, so the user is told that the mutex is
				// already held.
				if(!flg)
				{
					//Mutex from error
					string Mes = MnResource.GetString("Main_MutexErr");
					MessageBoxDlg dlg = new MessageBoxDlg(WARNINGTITLE, Mes, "W",
						DialogResult.OK, "", DialogResult.OK, OKBTN);
					// TopMost keeps the warning above other windows, since no main window of this
					// process exists yet.
					dlg.TopMost = true;
					dlg.ShowDialog();
				}
			}
		}
	}
}
