/*
 * Provides the program's entry point; the form class itself holds only designer boilerplate. Main
 * first loads the localized dialog titles and button labels. On OS versions with a major number of
 * 5 or lower, it refuses to start unless the user is in the Administrator role. It then tries to
 * take a global named mutex. If it gets the mutex, it constructs WLANSearch. Otherwise it brings
 * forward an already shown message window of another instance, or shows a warning of its own.
 */
using System;
using System.Drawing;
using System.Security.Principal;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using NordaLio.MusicServer.Appli.McWLANSearch.Common;
using NordaLio.MusicServer.Appli.McWLANSearch.Dialog;
using NordaLio.MusicServer.Appli.McWLANSearch.McVirtualMan;
using NordaLio.MusicServer.Appli.McWLANSearch.Resource;    // 言語ファイル追加対応

namespace NordaLio.MusicServer.Appli.McWLANSearch
{
	/// <summary>
	/// Form1 の概要の説明です。
	/// </summary>
	public class Form1 : System.Windows.Forms.Form
	{
		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.Container components = null;
		// 言語ファイル追加対応
		private static string	MESSAGETITLE;
		/// <summary>
		/// These static titles and labels are filled in Main before any dialog that uses them is
		/// created.
		/// </summary>
		private static string	ERRORTITLE;
		private static string	WARNINGTITLE;
		private static string	OKBTN;
		private static string	CANCELBTN;

		/// <summary>
		/// Finds a window by its title. Returns the window handle.
		/// </summary>
		[DllImport("user32.dll")]
		static extern IntPtr FindWindow(string lpClassName, string lpWindowName);
		/// <summary>
		/// Returns whether the window is visible.
		/// </summary>
		[DllImport("user32.dll")]
		static extern bool IsWindowVisible(IntPtr hWnd);

		/// <summary>
		/// Brings a window to the foreground.
		/// </summary>
		[DllImport("user32.dll")]
		static extern bool SetForegroundWindow(IntPtr hWnd);

		public Form1()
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
		/// デザイナ サポートに必要なメソッドです。
		/// このメソッドの内容をコード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.Size = new System.Drawing.Size(300,300);
			this.Text = "Form1";
		}
		#endregion

		/// <summary>
		/// Initializes the application .
		/// </summary>
		[STAThread]
		static void Main()
		{
			// >>> 言語ファイル追加対応
			// リソースの初期化
			MnResource.InitResource();

			// リソースのロード
			MESSAGETITLE	= MnResource.GetString("Message");
			ERRORTITLE		= MnResource.GetString("CDRip_ErrTitle");
			WARNINGTITLE	= MnResource.GetString("Warning_title");
			OKBTN			= MnResource.GetString("Dlg_OK");
			CANCELBTN		= MnResource.GetString("Dlg_Cancel");
			// <<<

			#region 管理者特権チェック
			try
			{
				AppDomain				appDomain		= Thread.GetDomain();
				// This makes Thread.CurrentPrincipal a WindowsPrincipal, which the cast on the
				// next line relies on.
				appDomain.SetPrincipalPolicy(PrincipalPolicy.WindowsPrincipal);
				WindowsPrincipal		wp				= (WindowsPrincipal)Thread.CurrentPrincipal;
				OperatingSystem			os				= Environment.OSVersion;
				// For example, version 6.x and later skip the admin check entirely. Any exception
				// in this block is swallowed, and startup then continues.
				if (  os.Version.Major <= 5 ) // XP以前のOS --> 管理者特権が必要
				{
					bool				isAdmin			= wp.IsInRole(WindowsBuiltInRole.Administrator);
					if( !isAdmin) // Admin特権を持っていないなら起動しない。
					{
						// エラーメッセージ表示
						string				messageTitle	= MnResource.GetString("WLANSearchDlg_Title");				// サーバー検索画面表示
						string				meg				= string.Format(MnResource.GetString("Startup_Err"),messageTitle);	// メッセージ
						MessageBoxDlg		msgDlg			= new MessageBoxDlg(ERRORTITLE,meg,"E",DialogResult.OK,"",DialogResult.OK, OKBTN);	// エラー指摘
						msgDlg.ShowDialog();

						return;
					}
				}
			}
			catch{}
			#endregion

			// 複数起動を防止する
			#region プロセス名重複チェック
			bool		bMailbox;

            // Mutex名：Global\WLANSearch
            Mutex		mu		= Win32Mutex.CreateMutexForEveryone(false, "Global\\WLANSearch", out bMailbox);	// ミューテックスを"グローバル"名前空間に明示的に作成する
			// ミューテックスを取得できなかったら、もう一つアプリケーションが起動している
			if( mu.WaitOne(0, false))
			{
				// 複数起動していない	
				new WLANSearch();
				// Keeps the mutex object reachable until the WLANSearch constructor has returned,
				// so the garbage collector cannot finalize it and release the handle earlier.
				GC.KeepAlive(mu);
			}
			else
			{
				#region 二重起動チェック
				// The mutex is held elsewhere, so another instance is running. The code looks for
				// a process of this program that is showing a window titled "MessageDlg" and
				// raises that window instead of opening a second warning.
				bool	isShowing		= false;
				foreach (System.Diagnostics.Process processInstance in System.Diagnostics.Process.GetProcesses())
				{
					if (processInstance.MainWindowHandle != IntPtr.Zero) // Older processes won't have window titles, for one
					{
						string		processName		= processInstance.ProcessName;
						string		windowTitle		= processInstance.MainWindowTitle;
						// Both the process name and the window title must match exactly. The first
						// match ends the search.
						if(processName == "McWLANSearch" && windowTitle == "MessageDlg")
						{
							// 表示中のメッセージ画面をウィンドウハンドルで取得し、前面へ
							isShowing		= true;
							// FindWindow searches by title only, so the handle may belong to any
							// top-level window titled "MessageDlg", not necessarily to
							// processInstance.
							IntPtr  mbWindow = FindWindow(null, windowTitle);
							if(mbWindow != IntPtr.Zero && IsWindowVisible(mbWindow))
							{
								SetForegroundWindow(mbWindow);
							}
							break;
						}
					}
				}
				// The warning is shown only when no matching message window was found. TopMost
				// keeps it above other windows.
				if( !isShowing)
				{
					string			meg1		= MnResource.GetString("Main_MutexErr");
					MessageBoxDlg	msgBoxDlg	= new MessageBoxDlg
						(
						WARNINGTITLE,
						meg1,
						"W",
						DialogResult.OK,
						"",
						DialogResult.OK,
						OKBTN
						);
					msgBoxDlg.TopMost	= true;
					msgBoxDlg.ShowDialog();
				}
				#endregion
			}
			#endregion
		}

	}
}
