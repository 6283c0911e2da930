/*
 * Starts the log viewer. Main loads localized captions and button labels, and refuses to run for
 * non-administrators when the Windows major version is 5 or lower. It then takes a global named
 * mutex without waiting, so only one instance runs, and constructs LogViewer while holding it.
 * Form1 itself is a bare designer form that Main never shows.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Security.Principal;
using NordaLio.MusicServer.Library.McVirtualMan;
using NordaLio.MusicServer.Appli.McLogViewer.Dialog;
using System.Threading;

using NordaLio.MusicServer.Appli.McLogViewer.Resource;

namespace NordaLio.MusicServer.Appli.McLogViewer
{
	/// <summary>
	/// Form1 の概要の説明です。
	/// </summary>
	public class Form1 : System.Windows.Forms.Form
	{
		/// <summary>
		/// 必須のデザイナ変数です。
		/// </summary>
		private System.ComponentModel.Container components;


        /// <summary>
        /// These stay null until Main fills them from MnResource, so dialogs must be built after
        /// that step.
        /// </summary>
        private static String MESSAGETITLE;
        private static String ERRORTITLE;
        private static String WARNINGTITLE;
        private static String OKBTN;
        private static String CANCELBTN;
		public Form1()
		{
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();
		}

		/// <summary>
		/// 使用されているすべてのリソースをクリーンアップします。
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
			this.components = new System.ComponentModel.Container();
			this.Text = "Form1";
			this.Size = new System.Drawing.Size(300,300);
		}
		#endregion

		/// <summary>
		/// アプリケーションのメイン エントリ ポイントです。
		/// </summary>
		[STAThread]
		static void Main() 
		{
            MnResource.InitResource();

            MESSAGETITLE = MnResource.GetString("Message");
            ERRORTITLE   = MnResource.GetString("CDRip_ErrTitle");
            WARNINGTITLE = MnResource.GetString("Warning_title");
            OKBTN        = MnResource.GetString("Dlg_OK");
            CANCELBTN    = MnResource.GetString("Dlg_Cancel");


			try{
				AppDomain domain = Thread.GetDomain();
				// The policy must be set before Thread.CurrentPrincipal is read, so that the cast
				// on the next line yields a WindowsPrincipal.
				domain.SetPrincipalPolicy(PrincipalPolicy.WindowsPrincipal);
				WindowsPrincipal wp = (WindowsPrincipal)Thread.CurrentPrincipal;
				OperatingSystem os = System.Environment.OSVersion;
				// A version such as 5.1 gets the administrator check; major version 6 and above
				// skip it.
				if( os.Version.Major <= 5 )
				{
					if(!wp.IsInRole(WindowsBuiltInRole.Administrator))
					{
						String msg = MnResource.GetString("LogViewer_Err");
						MessageBoxDlg msgbox = new MessageBoxDlg(ERRORTITLE, msg, "E", DialogResult.OK,
							"", DialogResult.OK, OKBTN);
						msgbox.ShowDialog();
						return;	
					}
				}	
			}catch{ /* エラーは無視する(IsInRoleが失敗することがあるので) */ }

			bool result;

			Mutex mux = Win32Mutex.CreateMutexForEveryone(false, "Global\\LogViewer", out result);

			// A zero timeout returns at once; false means another process owns the mutex, so only
			// a warning is shown.
			if (mux.WaitOne(0, false))
			{
				// The GC.KeepAlive call after this keeps mux reachable until the LogViewer
				// constructor returns, so the mutex is not collected and released early.
				LogViewer viewer = new LogViewer();

				//mux の Dispose 防止
				GC.KeepAlive(mux);

			}
			else
			{
				String msg = MnResource.GetString("Main_MutexErr");
				MessageBoxDlg msgbox = new MessageBoxDlg(WARNINGTITLE, msg, "W", DialogResult.OK, 
					"", DialogResult.OK, OKBTN);
				msgbox.ShowDialog();
			}
		}
	}
}
