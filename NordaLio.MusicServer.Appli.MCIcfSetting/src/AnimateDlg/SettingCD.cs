/*
 * Shows a waiting dialog with an animation panel and an optional stop button, running it on a
 * message loop of its own, away from the caller's thread. ShowAnimetionDlg starts StartThread on a
 * pool thread. StartThread builds a second SettingCD, signals the static manualEvent and runs that
 * dialog with Application.Run, while the caller blocks only until the signal. When the loop ends,
 * CallbackMethod reads the result and raises AnimeDlgStop if the stop button closed the dialog.
 * CloseAnimetionDlg can close the dialog from any thread.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using NordaLio.MusicServer.Appli.MCIcfSetting.Screen;
using NordaLio.MusicServer.Appli.MCIcfSetting.Common;
using NordaLio.MusicServer.Appli.MCIcfSetting.Resource;
using NordaLio.MusicServer.Appli.MCIcfSetting.MnControl;
using Message = System.Windows.Forms.Message;

namespace NordaLio.MusicServer.Appli.MCIcfSetting.AnimateDlg
{
	/// <summary>
	/// アニメーションダイアログ
	/// </summary>
	public class SettingCD : DialogScreen2
	{
		#region メンバ変数

		private System.ComponentModel.Container components = null;
		private AnimePanel Animation;	//アニメーションビュー
		private MnButton StopBtn;
		private MnPartsManager PartsMan;

		//アニメーションダイアログ
		private SettingCD _form;
		private Thread _thread;
		/// <summary>
		/// Static, so every instance shares one event. Each ShowAnimetionDlg call replaces it
		/// before starting the worker.
		/// </summary>
		public static ManualResetEvent manualEvent;

		public delegate void AnimeDlgStopEventHandler( object sender, EventArgs e );
		private AnimeDlgStopEventHandler _animeDlgStop;
		#endregion

		#region ウインドウハンドル関係のメソッド
		[DllImport("user32.dll", EntryPoint = "GetWindowThreadProcessId")]
		private static extern int GetWindowThreadProcessId( IntPtr hWnd, IntPtr ProcessId );
		//フォアグラウンドウィンドウを取得
		[DllImport("user32.dll", EntryPoint = "GetForegroundWindow")]
		private static extern IntPtr GetForegroundWindow();
		//マクロ部
		[DllImport("user32.dll", EntryPoint = "AttachThreadInput")]
		private static extern bool AttachThreadInput( int idAttach, int idAttachTo, bool fAttach );
		#endregion

		public SettingCD( string str, string BtnName ) : base( 182, 116 )
		{
			//見出し文字
			TitleStr = str;
			// サイズ
			this.Size = new Size( 182, 116 );

			InitializeComponent();

			this.SetStyle(ControlStyles.AllPaintingInWmPaint,
						  true);
			this.SetStyle(ControlStyles.UserPaint,
						  true);
			this.SetStyle(ControlStyles.DoubleBuffer,
						  true);

			//初期化ファイルの読み込み
			try
			{
				Stream stream = MnResource.GetXml( "FileImport2.xml" );
				// Builds the child controls from the "Animation" section of the embedded XML. The
				// stop button below is then looked up among these parts by the name "Btn".
				PartsMan = new MnPartsManager( this, stream, "Animation");
				stream.Close();
			}
			catch
			{
				System.Diagnostics.Trace.WriteLine( "XMLファイルのOPENに失敗" );
			}

			//中止ボタンの設定
			this.StopBtn = (MnButton)PartsMan.GetPartsObj("Btn");
			this.StopBtn.ButtonName = BtnName;
			this.StopBtn.MnButtonClickEvent += new System.EventHandler( StopBtn_MnButtonClickEvent );
			// With an empty button name the stop button stays hidden, so closing the dialog is
			// left to CloseAnimetionDlg.
			if( BtnName.Length <= 0 ) this.StopBtn.Visible = false;

			//アニメーションエリアの登録
			Animation = new AnimePanel();
			Animation.Location = new Point(0, 20);
			Animation.Size = new Size( 2184, 64 );
			this.Controls.Add( Animation );
			// Keeps the stop button 1 pixel in from the bottom-right corner. For example, a
			// 182x116 form with a 60x20 button places it at (182-61, 116-21) = (121, 95).
			this.Resize += new EventHandler( AnimetionDlg_Resize );
		}

		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// コンポーネントの初期化。
		/// </summary>
		private void InitializeComponent()
		{
			// 
			// SettingCD
			// 
			this.SuspendLayout();
			this.AutoScaleMode =	AutoScaleMode.None; 
			this.ClientSize		=	new System.Drawing.Size(182, 116);
			this.Name			=	"SettingCD";
			this.StartPosition	=	FormStartPosition.CenterScreen;
			this.Text			=	"Waiting Dialog";
			this.thisHeight		=	116;
			this.thisWidth		=	182;
			this.ResumeLayout( false );
		}

		/// <summary>
		/// Windowsメッセージ処理
		/// </summary>
		protected override void WndProc( ref Message m )
		{
			// Any message whose WParam is 115 is answered with zero and never reaches the base
			// handler, whatever its message id.
			if( m.WParam.ToInt32() == 115 )							// 終了コード
			{
				m.Result = IntPtr.Zero;
				return;
			}

			base.WndProc( ref m );
		}

		/// <summary>
		/// 描画処理
		/// </summary>
		protected override void OnPaint( PaintEventArgs pe )
		{
			base.OnPaint( pe );
		}

		/// <summary>
		/// リサイズ時の共通の処理
		/// </summary>
		protected override void OnResize( EventArgs e )
		{
			base.OnResize( e );
		}

		//確認ダイアログがリサイズされたとき
		private void AnimetionDlg_Resize(object sender, System.EventArgs e)
		{
			/*中止ボタン*/
			this.StopBtn.Location = new Point(this.Width - (this.StopBtn.Width+1), this.Height - (this.StopBtn.Height+1));
		}

		//中止ボタンが押された
		private void StopBtn_MnButtonClickEvent(object sender, System.EventArgs e)
		{
			string PartsName = ((MnButton)sender).Name;
			switch(PartsName)
			{
				// This runs on the dialog built by StartThread, so clearing _form and _thread here
				// touches that instance's own fields. The outer instance's fields are cleared by
				// CallbackMethod once the OK result comes back.
				case "Btn" : 
					this.DialogResult = System.Windows.Forms.DialogResult.OK;
					this.Close();
					this._form = null;
					this._thread = null;
				break;
			}
		}

		//アニメーションダイアログを表示(別スレッド)
		public void ShowAnimetionDlg()
		{
			if( _form != null || _thread != null) return;

			SettingCD.manualEvent = new ManualResetEvent(false);		//同期イベントの生成

			var fn = new MyMethodAsyncDelegate(StartThread);
			// Runs StartThread on a thread-pool thread. The delegate is passed as state so
			// CallbackMethod can call EndInvoke on it.
			var iar = fn.BeginInvoke( 0 , new AsyncCallback(CallbackMethod), fn );

			manualEvent.WaitOne();
		}
		//非同期メソッド
		private delegate int MyMethodAsyncDelegate( Int32 param);

		//スレット開始
		private int StartThread( int param  )
		{
			try
			{
				//アニメーションダイアログのオブジェクトを生成
				this._form = new SettingCD( TitleStr, StopBtn.ButtonName );

				ForegroundWindow();
				// Signalled before Application.Run, so the waiting caller is released while the
				// dialog's message loop starts.
				manualEvent.Set();

				//アニメーションダイアログの表示
				Application.Run(this._form);
				// Application.Run returns once the form closes. Its DialogResult becomes the value
				// CallbackMethod receives, and any exception is turned into Ignore.
				return (int)_form.DialogResult;
			}
			catch
			{
				return (int)System.Windows.Forms.DialogResult.Ignore;
			}

		}

		//同期
		private void CallbackMethod( IAsyncResult ar)
		{
			try
			{
				var fn = ar.AsyncState as MyMethodAsyncDelegate;
				System.Windows.Forms.DialogResult ret = (System.Windows.Forms.DialogResult)fn.EndInvoke( ar );

				// Only OK, which the stop button sets, raises AnimeDlgStop. Handlers then run on
				// this pool thread, not on the caller's thread.
				if( ret == System.Windows.Forms.DialogResult.OK )
				{
					//注）このスレッド上でInvokeするのはマズーイ
					this.OnAnimeDlgStop( new EventArgs() );
					this._form = null;
					this._thread = null;
				}
			}
			catch
			{
			}
		}

		//動作中止イベント通知
		private void OnAnimeDlgStop( EventArgs e )
		{
			if ( _animeDlgStop != null ) _animeDlgStop( this, e );
		}

		//動作中止のディレゲートの定義
		public event AnimeDlgStopEventHandler AnimeDlgStop
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add{ _animeDlgStop += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove{ _animeDlgStop -= value; }
		}

		//アニメーションダイアログを閉じる
		public void CloseAnimetionDlg()
		{
			if( this._form != null && _form.IsDisposed == false )
			{
				// The form's message loop runs on the pool thread, so a call from another thread
				// must hand Close to that thread through Invoke.
				if( _form.InvokeRequired ) //別スレッドからのコールだったら
					//true：Closeリクエストをメッセージキューに入れる
					//false：true以外。
					_form.Invoke( new MethodInvoker(_form.Close) );
				else
					_form.Close();
			}

			// Cleared in every case so that a later ShowAnimetionDlg can start a new dialog.
			this._form = null;
			this._thread = null;
		}

		/// <summary>
		/// 現在のアプリケーションを最前面にもってくる
		/// </summary>
		public void ForegroundWindow()
		{
			//フォアグランドウィンドウのプロセスＩＤを取得
			int FWprcId = GetWindowThreadProcessId(GetForegroundWindow(), System.IntPtr.Zero);
			//自プロセスのスレッドＩＤを取得
			int ctnowThreadID = Thread.CurrentThread.ManagedThreadId;

			//フォアグランドウィンドウのプロセスと自プロセスの入力関連を結びつける。
			AttachThreadInput(ctnowThreadID, FWprcId, true);
			//カレントプロセスをアクティブにする
			this.Activate();
			//フォアグランドウィンドウのプロセスと自プロセスの入力関連を解除する。
			AttachThreadInput(ctnowThreadID, FWprcId, false);
		}

	}
}
