/*
 * Shows a borderless waiting dialog with an animation panel and an optional stop button, running
 * it on its own message loop so the calling thread keeps working. The caller builds one instance
 * and calls ShowAnimetionDlg, which starts StartThread through an asynchronous delegate. That
 * worker creates a second AnimetionDlg with the same title and button name, stores it in _form,
 * signals manualEvent and runs Application.Run on it. When that loop ends, CallbackMethod raises
 * AnimeDlgStop if the stop button set DialogResult.OK, and CloseAnimetionDlg closes the worker's
 * form from any thread.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Diagnostics;
using NordaLio.MusicServer.Appli.MCIcfSetting.Common;
using NordaLio.MusicServer.Appli.MCIcfSetting.MnControl;
using NordaLio.MusicServer.Appli.MCIcfSetting.Resource;
using NordaLio.MusicServer.Appli.MCIcfSetting.Screen;
using NordaLio.MusicServer.Appli.MCIcfSetting.AnimateDlg;


namespace NordaLio.MusicServer.Appli.MCIcfSetting.AnimateDlg
{
    /// <summary>
    /// 待機中ダイアログ
    /// </summary>
    public class AnimetionDlg : DialogScreen2
    {
        [DllImport("user32.dll")]
        private static extern int GetWindowThreadProcessId(IntPtr hWnd, IntPtr ProcessId);
        [DllImport("user32.dll")]
        private static extern IntPtr GetForegroundWindow();
        [DllImport("user32.dll")]
        private static extern bool AttachThreadInput(int idAttach, int idAttachTo, bool fAttach);

        /// <summary>
        /// アニメーションのイベントハンドラ型定義
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public delegate void AnimeDlgStopEventHandler(object sender, EventArgs e);


        /// <summary>必須のデザイナ変数です。</summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        ///アニメーションパネル
        /// </summary>
        private AnimePanel Animation;

        /// <summary>
        ///中止ボタン
        /// </summary>
        private MnButton StopBtn;

        /// <summary>
        ///部品リストマネージャー
        /// </summary>
        private MnPartsManager PartsMan;
        /// <summary>
        /// Holds the form running on the worker thread; StartThread sets it, and ShowAnimetionDlg
        /// checks it to refuse a second show.
        /// </summary>
        private AnimetionDlg _form = null;
        private Thread _thread = null;
        /// <summary>
        /// Static, so all instances share it; each ShowAnimetionDlg replaces it with a new
        /// unsignalled event before starting the worker.
        /// </summary>
        public static ManualResetEvent manualEvent;

        private AnimeDlgStopEventHandler _animeDlgStop;

        /// <summary>
        /// アニメーションをタイトルと共に表示する
        /// </summary>
        /// <param name="str">タイトル</param>
        /// <param name="BtnName">ボタンの名称</param>
        public AnimetionDlg(string str, string BtnName)
            : base(182, 116)
        {
            TitleStr = str;
            this.Size = new System.Drawing.Size(182, 116);

            //この呼び出しは、Windows フォーム デザイナで必要です。
            InitializeComponent();

            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.DoubleBuffer, true);

            //----------------------------------------------------------------


            // 部品リストマネージャーの作成
            try
            {
                // The parts manager builds the controls from the "Animation" section of this
                // embedded XML resource; an exception here is only traced.
                System.IO.Stream file = MnResource.GetXml("FileImport2.xml");
                PartsMan = new MnPartsManager(this, file, "Animation");
                file.Close();
            }
            catch
            {
                Trace.WriteLine("XMLファイルのOPENに失敗");
            }

            StopBtn = (MnButton)PartsMan.GetPartsObj("Btn");
            StopBtn.ButtonName = BtnName;
            // Runs in the instance that owns the button, which is the worker's form, so the _form
            // and _thread it clears are that instance's fields; the caller's fields are cleared in
            // CallbackMethod.
            StopBtn.MnButtonClickEvent += delegate(object sender, EventArgs e)
            { 
                switch (((MnButton)sender).Name)
                {
                    case "Btn":

                        DialogResult = DialogResult.OK;
                        this.Close();
                        _form = null;
                        _thread = null;
                        break;
                    default:
                        break;
                }
            }; 
            // An empty button name hides the button, so the stop event cannot be raised from it.
            if (BtnName.Length <= 0)
            {
                StopBtn.Visible = false;
            }

            //アニメーションパネルの作成
            Animation = new AnimePanel();
            Animation.Location =new System.Drawing.Point(0, 20);
            Animation.Size =new System.Drawing.Size(2184 ,64);
            
            this.Controls.Add(Animation);
            // Hooked after the button exists, since the handler moves StopBtn.
            this.Resize += new EventHandler(AnimetionDlg_Resize);
        }

        /// <summary>
        /// 使用されているリソースに後処理を実行します。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナで生成されたコード

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.AutoScale = false;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Text = "Waiting Dialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.components = new System.ComponentModel.Container();
        }
        #endregion

        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            // Any message whose WParam is 115 is consumed here with a zero result and never
            // reaches the base handler, whatever the message number.
            if ((int)m.WParam == 115)
            {
                m.Result = IntPtr.Zero;
                return;
            }
 
            base.WndProc(ref m);
 
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint(pe);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
        }

        /// <summary>
        /// リサイズ時の処理
        /// </summary>
        private void AnimetionDlg_Resize(object sender, EventArgs e)
        {
            // Pins the button to the bottom-right corner with a one-pixel margin; for the 182x116
            // dialog and, say, a 60x20 button it lands at (121, 95).
            StopBtn.Location = new System.Drawing.Point(this.Width - (StopBtn.Width + 1), this.Height - (StopBtn.Height + 1));
        }

        private delegate Int32 MyMethodAsyncDelegate(Int32 param);

        public void ShowAnimetionDlg()
        {
            // Allows one worker dialog per instance; a call while _form is set returns at once
            // without waiting.
            if (_form != null || _thread != null)
            {
                return;
            }
            manualEvent = new ManualResetEvent(false);
            MyMethodAsyncDelegate c = new MyMethodAsyncDelegate(this.StartThread);
            // BeginInvoke runs StartThread on a thread-pool thread, passing the delegate itself as
            // state so CallbackMethod can call EndInvoke on it.
            c.BeginInvoke(0, CallbackMethod, c);
            // Blocks until the worker has created and stored _form, so a CloseAnimetionDlg call
            // right after sees it.
            manualEvent.WaitOne();
        }

        private Int32 StartThread(Int32 param)
        {
            AnimetionDlg form = new AnimetionDlg(TitleStr, StopBtn.ButtonName);
            _form = form;
            // Called on this caller-side instance, not on the new form, while running on the
            // worker thread.
            ForegroundWindow();
            manualEvent.Set();
            // Blocks the worker until the form closes; the returned DialogResult becomes the
            // EndInvoke result in CallbackMethod.
            Application.Run(form);
            return (Int32)form.DialogResult;
        }


        private void CallbackMethod(IAsyncResult ar)
        {
            // Runs on the worker thread after StartThread returns.
            MyMethodAsyncDelegate c = (MyMethodAsyncDelegate)ar.AsyncState;
            DialogResult res = (DialogResult)c.EndInvoke(ar);
            // Only OK, which the stop button sets, raises the event; any other result ends without
            // notifying.
            if (res == DialogResult.OK)
            {
                OnAnimeDlgStop(new EventArgs());
                _form = null;
                _thread = null;
            }
        }

         /// <summary>
         /// アニメーションDLGにストップのイベントを発生
         /// </summary>
         /// <param name="e">イベント引数</param>
         private void OnAnimeDlgStop(EventArgs e)
         {
             if (_animeDlgStop != null)
            {
                _animeDlgStop(this, e);
            }
         }

         /// <summary>
         /// アニメーションストップイベント
         /// </summary>
         public event AnimeDlgStopEventHandler AnimeDlgStop
         {
             // Synchronized locks on this instance, so add and remove calls from different threads
             // do not lose handlers.
             [MethodImpl(MethodImplOptions.Synchronized)]
             add { _animeDlgStop += value; }
             [MethodImpl(MethodImplOptions.Synchronized)]
             remove { _animeDlgStop -= value; }
         }





         public void CloseAnimetionDlg()
         {
             // Skipped when nothing is shown or the worker's form is already disposed; the fields
             // are cleared either way.
             if( _form != null && _form.IsDisposed != true )
             {
                 // The form belongs to the worker thread, so calls from the caller's thread go
                 // through Invoke, which waits until Close has run there.
                 if( _form.InvokeRequired )
                 {
                     _form.Invoke( new MethodInvoker( _form.Close ) );
                 }
                 else
                 {
                     _form.Close();
                 }
             }
             _form = null;
             _thread = null;
         }

        /// <summary>
        /// 安全な前面表示
        /// </summary>
        public void ForegroundWindow()
        {
            int nWindowPid;
            int nThreadId;
            // Gets the thread that owns the current foreground window; the return value is a
            // thread id, whatever the variable name says.
            nWindowPid = GetWindowThreadProcessId(GetForegroundWindow(), IntPtr.Zero);
            nThreadId = System.AppDomain.GetCurrentThreadId();
            // Attaching this thread's input to that thread lets Activate take the foreground, and
            // detaching right after restores separate input queues.
            AttachThreadInput(nThreadId, nWindowPid, true);

            this.Activate();

            AttachThreadInput(nThreadId, nWindowPid, false);
        }
    }
}
