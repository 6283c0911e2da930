/*
 * Shows a small borderless progress dialog with an animation panel, a status file name and an
 * optional stop button, running it on its own thread. ShowExecutingDlg starts StartThread through
 * a delegate's BeginInvoke, which builds a second ExecutingDlg and runs its message loop, and
 * blocks until that copy's Load handler sets the shared manualEvent. WaitFileName and
 * CloseExecutingDlg reach the copy through _form, marshalling to its thread when needed. When the
 * copy closes with DialogResult OK, CallbackMethod raises AnimeDlgStop and clears _form so the
 * dialog can be shown again.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading;
using NordaLio.MusicServer.Appli.NorvoLio.Common;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib;
using NordaLio.MusicServer.Appli.NorvoLio.Screen;
using NordaLio.MusicServer.Appli.NorvoLio.Resource;

using System.Text;
using System.IO;

namespace NordaLio.MusicServer.Appli.NorvoLio.Dialog
{
	/// <summary>
	/// ExecutingDlg の概要の説明です。
	/// </summary>
	public class ExecutingDlg : DialogScreen2
	{
		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.Container components;

		private AnimePanel Animation;
		private MnButton StopBtn;
		private MnPartsManager PartsMan;
		private string statusFileName;
		private Image BackImage;
		private bool AltF4;
		private ExecutingDlg _form;
		/// <summary>
		/// Static, so it is shared by every instance; each ShowExecutingDlg call replaces it with a
		/// fresh unsignalled event.
		/// </summary>
		public static System.Threading.ManualResetEvent manualEvent;
		private delegate int MyMethodAsyncDelegate(int param);
		private System.Threading.Thread _thread;
		public delegate void AnimeDlgStopEventHandler(object sender, System.EventArgs e);
		AnimeDlgStopEventHandler animeDlgStopHandler;
	
		public ExecutingDlg(string str, string BtnName) : base(242, 114)
		{
			TitleStr = str;
			this.Size = new System.Drawing.Size(242,114);
			statusFileName = "";

			//
			// 必要なコンストラクタ呼び出しです。
			//
			InitializeComponent();

			this.SetStyle(ControlStyles.AllPaintingInWmPaint |
				ControlStyles.UserPaint |
				ControlStyles.DoubleBuffer,
				true);

			Stream file;
			try
			{
				file = MnResource.GetXml("FileImport2.xml");
				PartsMan = new MnPartsManager(this, file, "Animation");
				file.Close();
			}
			catch
			{
				Trace.WriteLine("XMLファイルのOPENに失敗");
			}

			//ボタンの定義
			StopBtn				= (MnButton)PartsMan.GetPartsObj("Btn");
			StopBtn.ButtonName	= BtnName;
			StopBtn.MnButtonClickEvent	+= new System.EventHandler(StopBtn_MnButtonClickEvent);
			// An empty button name hides the stop button; StartThread passes the same name on to
			// the copy it builds.
			if(BtnName.Length <= 0)
				StopBtn.Visible = false;

			Animation = new AnimePanel();
			Animation.Location = new Point(60,22);
			Animation.Size = new Size(182,64);
			this.Controls.Add(Animation);
			this.Resize	 += new EventHandler(ExecutingDlg_Resize);
			this.Closing += new System.ComponentModel.CancelEventHandler(AnimetionDlg_Closing);

			//背景イメージを作成
			Image img = MnResource.GetPicture("connect_bg_png");
			// The 60x64 clip is drawn at (0,22), just left of the animation panel at (60,22),
			// whose width of 182 fills the rest of the 242-wide dialog.
			BackImage = MnPaintLib.CreateClipImage(img, 0, 0, 60, 64);
		}

		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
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
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Text = MnResource.GetString("MusicLib_ExeDlgMsg");
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.StartPosition = FormStartPosition.CenterScreen;

			this.components = new System.ComponentModel.Container();
		}
		#endregion

		protected override void OnPaint(PaintEventArgs pe)
		{
			base.OnPaint(pe);
			pe.Graphics.DrawImage(BackImage, 0, 22);

			StringFormat SF = new StringFormat();
			SF.LineAlignment = StringAlignment.Center;			//垂直
			SF.Alignment = StringAlignment.Near;	//水平
			SF.FormatFlags = StringFormatFlags.LineLimit;	//フォーマット指定
			// The status name is drawn in a 140x20 box at (10,91), cut off with an ellipsis when
			// it is too long.
			SF.Trimming = StringTrimming.EllipsisCharacter;		//切れた場合末尾を...にする

			//Copy dataの表示
			pe.Graphics.DrawString(statusFileName,		this.Font,
				new SolidBrush(ColDef.DLG_Title_BLACK),
				new RectangleF(10,91,140,20),SF);
		}

		public void WaitFileName(string setFileName)
		{
			statusFileName = setFileName;
			ExecutingDlg form = _form;
			if(form != null && !form.IsDisposed)
			{
				// The worker dialog paints its own copy, so pass the name on and repaint it on its own thread.
				form.statusFileName = setFileName;
				if(form.InvokeRequired)
					form.BeginInvoke(new MethodInvoker(form.Invalidate));
				else
					form.Invalidate();
			}
		}

		protected override void OnResize(System.EventArgs e)
		{
			base.OnResize(e);
		}

		/// <summary>
		/// Keeps the stop button in the bottom-right corner with a 1-pixel gap whenever the dialog
		/// is resized.
		/// </summary>
		private void ExecutingDlg_Resize(object sender, System.EventArgs e)
		{
			//StopBtnの移動
			StopBtn.Location = new Point(this.Width-(StopBtn.Width+1), this.Height-(StopBtn.Height+1));
		}

		protected override void OnKeyUp(System.Windows.Forms.KeyEventArgs e)
		{
			Keys KeyPushed = e.KeyCode;

			switch(KeyPushed)
			{
				case Keys.Escape:
					return;//ESCキーでのタブ移動防止
				default:
					break;
			}
			base.OnKeyUp(e);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			Keys KeyPushed = e.KeyCode;
			switch(KeyPushed)
			{
				case Keys.F4:
					if(e.Alt == true)
					{
						// Only flags the key here; AnimetionDlg_Closing consumes the flag to
						// cancel the close that Alt+F4 triggers.
						AltF4 = true;
					}
					break;
				default:
					break;
			}
			base.OnKeyDown(e);
		}

		protected void AnimetionDlg_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if(AltF4 == true)
			{
				// Resetting the flag cancels just this one close, so a later Close from the stop
				// button or CloseExecutingDlg still goes through.
				AltF4 = false;
				e.Cancel = true;
			}
		}

		private void StopBtn_MnButtonClickEvent(object sender, System.EventArgs e)
		{
			MnButton button = (MnButton)sender;
			switch(button.Name)
			{
				case "Btn":
					// OK ends Application.Run in StartThread, and CallbackMethod checks that
					// returned value to raise AnimeDlgStop.
					this.DialogResult = DialogResult.OK;
					this.Close();
					_form = null;
					_thread = null;
					break;
				default:
					break;
			}
		}

		public void ShowExecutingDlg()
		{
			// A running copy blocks a second one; _form is cleared again by CloseExecutingDlg or
			// CallbackMethod.
			if((_form != null) || (_thread != null))
				return;

			//イベントを作る
			manualEvent = new ManualResetEvent(false);

			//非同期メソッドのデリゲート作成
			MyMethodAsyncDelegate atd = new MyMethodAsyncDelegate(StartThread);

			//非同期メソッド呼び出し
			atd.BeginInvoke(0,new AsyncCallback(CallbackMethod),atd);

			//イベントが生成するまで待つ
			manualEvent.WaitOne();
		}

		/// <summary>
		/// Runs on the thread-pool thread chosen by the delegate's BeginInvoke and stays inside
		/// Application.Run until the copy closes; the copy's DialogResult is returned as an int.
		/// </summary>
		private int StartThread(int param)
		{
			_form = new ExecutingDlg(TitleStr, StopBtn.ButtonName);
			_form.Load += new EventHandler(_form_Load);
			Application.Run(_form);
			return((int)_form.DialogResult);
		}

		/// <summary>
		/// Runs on the thread-pool thread after StartThread returns, so AnimeDlgStop handlers run
		/// there and not on the caller's UI thread.
		/// </summary>
		private void CallbackMethod(IAsyncResult ar)
		{
			//非同期メソッドのデリゲートを取得
			MyMethodAsyncDelegate atd = (MyMethodAsyncDelegate)ar.AsyncState;

			//非同期メソッドの結果を取得
			int retvalAsync = atd.EndInvoke(ar);
			if(retvalAsync == (int)DialogResult.OK)
			{
				//Stopが押された場合
				OnAnimeDlgStop(new EventArgs());
				_form = null;
				_thread = null;
			}
		}

		//Eventをあげる処理
		private void OnAnimeDlgStop(EventArgs e)
		{
			if(animeDlgStopHandler != null)
				animeDlgStopHandler(this,e);
		}
		//イベントを受け取る処理
		new public event AnimeDlgStopEventHandler AnimeDlgStop
		{
			// Synchronized accessors lock on the instance while the handler list is changed.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add{animeDlgStopHandler+=value;}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove{animeDlgStopHandler-=value;}
		}

		public void CloseExecutingDlg()
		{
			if(_form != null && !_form.IsDisposed)
			{
				// Invoke waits until the copy's own thread has closed it; clearing _form
				// afterwards lets ShowExecutingDlg start a new copy.
				if(_form.InvokeRequired)
					_form.Invoke(new MethodInvoker(_form.Close));
				else
					_form.Close();
			}
			_form = null;
			_thread = null;
		}

		private void _form_Load(object sender, EventArgs e)
		{
			// Signalling here releases the WaitOne in ShowExecutingDlg only once the copy's window
			// has loaded.
			manualEvent.Set();
			this.Activate();
		}
	}
}
