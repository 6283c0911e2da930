/*
 * Shows a borderless dialog with an animation panel and an optional stop button, and runs it on a
 * separate message loop so the caller can keep working. ShowAnimetionDlg starts StartThread
 * through an asynchronous delegate call; StartThread builds a second AnimetionDlg from this one's
 * title and button name and runs it with Application.Run. ShowAnimetionDlg blocks on the static
 * manualEvent until that copy's Load handler sets it. When the copy's loop ends, CallbackMethod
 * reads its DialogResult and raises AnimeDlgStop on OK. CloseAnimetionDlg closes the copy from any
 * thread, and _form and _thread keep a second copy from starting while one is active.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;
using System.Runtime.InteropServices;
using System.IO;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl;
using NordaLio.MusicServer.Appli.NorvoLio.Common;
using NordaLio.MusicServer.Appli.NorvoLio.Resource;
using NordaLio.MusicServer.Appli.NorvoLio.Screen;

namespace NordaLio.MusicServer.Appli.NorvoLio.Dialog
{
	public class AnimetionDlg : DialogScreen2
	{
		public delegate void AnimeDlgStopEventHandler(object sender, EventArgs e);

		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private Container components = null;
		private AnimePanel Animation;

		MnButton StopBtn = null;
		MnPartsManager PartsMan = null;
		bool AltF4 = false;
		AnimetionDlg _form = null;
		Thread _thread = null;
		/// <summary>
		/// Static, so it is shared by every instance; ShowAnimetionDlg replaces it on each call and
		/// _form_Load on the running copy sets it.
		/// </summary>
		public static ManualResetEvent manualEvent;
	
		[DllImport("user32.dll")]
		private static extern int GetWindowThreadProcessId
			( IntPtr hWnd, IntPtr ProcessId );

		[DllImport("User32.dll")]
		private static extern IntPtr GetForegroundWindow();

		[DllImport("user32.dll")]
		private static extern bool AttachThreadInput(
			int idAttach,		// attach ID
			int idAttachTo,		// ID to attach to
			bool fAttach		// 関連付ける(true) or 関連付けを解除(false) する
			);
		public AnimetionDlg(string str, string BtnName)
			: base(182, 116)
		{
			this.TitleStr = str;
			this.Size = new System.Drawing.Size( 182, 116 );
			// この呼び出しは Windows.Forms フォーム デザイナで必要です。
			InitializeComponent();
			this.SetStyle(ControlStyles.AllPaintingInWmPaint,true);
			this.SetStyle(ControlStyles.UserPaint,true);
			this.SetStyle(ControlStyles.DoubleBuffer,true);  
			// If the layout cannot be read, only a trace line is written and construction goes on.
			try
			{
				Stream strm = MnResource.GetXml( "FileImport2.xml" );
				this.PartsMan = new MnPartsManager(this, strm, "Animation" );
				strm.Close();
			}
			catch
			{
				System.Diagnostics.Trace.WriteLine( "XMLファイルのOPENに失敗" );
			}
			// The part name "Btn" is also the name the click handler matches.
			this.StopBtn = (MnButton)PartsMan.GetPartsObj("Btn");
			this.StopBtn.ButtonName = BtnName;
			this.StopBtn.MnButtonClickEvent += new EventHandler(StopBtn_MnButtonClickEvent);
			// An empty button name hides the button, so the stop button cannot end the dialog.
			if(BtnName.Length <= 0)
			{
				this.StopBtn.Visible = false;
			}

			this.Animation = new AnimePanel();
			this.Animation.Location = new System.Drawing.Point( 0, 22 );
			this.Animation.Size = new System.Drawing.Size( 182, 64 );
			this.Controls.Add( this.Animation );

			this.Resize+=new EventHandler(AnimetionDlg_Resize);
			this.Closing +=new System.ComponentModel.CancelEventHandler(AnimetionDlg_Closing);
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
		///  デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.AutoScaleMode = AutoScaleMode.None;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Text = TitleStr;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.components = new System.ComponentModel.Container(); 
		}
		#endregion

		protected override void OnPaint(PaintEventArgs pe)
		{
			base.OnPaint(pe);
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
		}	

		private void AnimetionDlg_Resize(object sender, EventArgs e)
		{
			// Pins the button to the bottom-right corner with a one-pixel margin; e.g. a 182-wide
			// form and a 60-wide button give X = 182 - 61 = 121.
			StopBtn.Location = new Point( this.Width - (StopBtn.Width + 1),
				this.Height -(StopBtn.Height + 1));
		}
		protected override void OnKeyUp(KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
				// Escape key-up returns before the base handler, so it has no effect.
				case Keys.Escape:
					return;
				default:
					break;
			}
	
		
			base.OnKeyUp (e);
		}
		
		protected override void OnKeyDown(KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
				case Keys.F4:
					if (e.Alt == true)
					{
						// The flag makes AnimetionDlg_Closing cancel the close that Alt+F4 starts.
						AltF4 = true;
						
					}
					break;
				default:
					break;
			}
		
			base.OnKeyDown (e);
		}

		protected void AnimetionDlg_Closing(object sender, CancelEventArgs e)
		{
			if (AltF4 == true)
			{
				// Reset so that only the Alt+F4 close is cancelled and later closes go through.
				AltF4 = false;
				e.Cancel = true;
			}
		}

		private void StopBtn_MnButtonClickEvent(object sender, System.EventArgs e)
		{
			String Name = ((MnButton)sender).Name;
			switch (Name)
			{
				case "Btn":
					// StartThread returns this OK to CallbackMethod, which raises AnimeDlgStop.
					this.DialogResult = DialogResult.OK;
					this.Close();
					_form = null;
					_thread = null;
					break;
				default:
					break;
			}

		}
		public void ShowAnimetionDlg()
		{
			
			// Does nothing while a copy is shown or still pending.
			if (_form != null || _thread != null)
				return;

			manualEvent = new ManualResetEvent( false );

			MyMethodAsyncDelegate asyncDeleg = new MyMethodAsyncDelegate( StartThread );

			// The delegate is passed as state so CallbackMethod can call EndInvoke on it.
			IAsyncResult ar = asyncDeleg.BeginInvoke( (int)0, // メソッドへの入力パラメータ
				new AsyncCallback( CallbackMethod ),	// 非同期メソッドが完了したら起動されるコールバック
				asyncDeleg );		// 非同期要求に関する情報を格納

			// Blocks the caller until the copy has loaded.
			manualEvent.WaitOne();
		}
		private int StartThread(int param)
		{

			_form = new AnimetionDlg(this.TitleStr, this.StopBtn.ButtonName);
			ForegroundWindow();	//画面を前面に出す
			_form.Load +=new EventHandler(_form_Load);
			try
			{
				// Runs a message loop on this worker thread until the copy closes. Any exception
				// maps to Ignore, so no stop event is raised.
				Application.Run(_form);
				return (int)_form.DialogResult;
			}
			catch
			{
				return (int)DialogResult.Ignore;
			}
		}
		
		private void CallbackMethod( IAsyncResult ar )
		{
			MyMethodAsyncDelegate asyncDeleg = (MyMethodAsyncDelegate)ar.AsyncState;
			// EndInvoke returns StartThread's int, which is cast back to a DialogResult.
			DialogResult myRetVal = (DialogResult)asyncDeleg.EndInvoke( ar );
			if ( myRetVal == DialogResult.OK)
			{
				OnAnimeDlgStop(new System.EventArgs());
				this._form = null;
				this._thread = null;
			}
		}
	
		public void ForegroundWindow()
		{
			// 対象ウィンドウのスレッド ID
			int targetThread = GetWindowThreadProcessId(GetForegroundWindow(), IntPtr.Zero);
			int myThread = Thread.CurrentThread.ManagedThreadId;	// このスレッドの ID

			// Input is attached only while Activate runs and is detached right after.
			AttachThreadInput(myThread, targetThread, true); // スレッドのアタッチ
			Activate();
			AttachThreadInput(myThread, targetThread, false); // アタッチを解除
		}

		private void OnAnimeDlgStop(System.EventArgs e)
		{
			if (AnimeDlgStop != null)
			{
				AnimeDlgStop(this, e);
			}
		}
	   
		/// <summary>
		/// 何かのイベント
		/// </summary>
		public event AnimeDlgStopEventHandler AnimeDlgStop;
		public void CloseAnimetionDlg()
		{
			if (_form != null)
			{
				if (this._form.IsDisposed == false)
				{
					// Off the copy's thread, the close is marshalled through Invoke, and any
					// failure there is ignored.
					if (_form.InvokeRequired)
					{
						try
						{
							_form.Invoke( new MethodInvoker(_form.Close) );
						}
						catch
						{
						}
					}
					else
					{
						_form.Close();
					}
				}
			}

			// Cleared in every case so that ShowAnimetionDlg can start a new copy.
			this._form = null;
			this._thread = null;
		}
		private delegate int MyMethodAsyncDelegate( int param );
		private void _form_Load(object sender, System.EventArgs e)
		{
			// Releases the caller waiting in ShowAnimetionDlg.
			manualEvent.Set();
			Activate();
		}
    }
}
