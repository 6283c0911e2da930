/*
 * Hosts a single launcher button that starts a separate log viewer program. The constructor builds
 * the panel's parts from the "Etc" section of an embedded XML layout through MnPartsManager, then
 * wires the button's mouse, focus, click and highlight events to the handlers below. Hovering
 * moves focus to the button, and gaining focus raises BtnDetail with a description text from
 * resources for the launcher to show. A click reads the install folder from the local machine
 * registry and starts the viewer executable there, showing an error dialog when the folder or the
 * file cannot be found.
 */
using System;
using System.Drawing;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;
using Microsoft.Win32;
using NordaLio.MusicServer.Appli.NorvoLio.Common;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl;
using NordaLio.MusicServer.Appli.NorvoLio.Resource;
using NordaLio.MusicServer.Appli.NorvoLio.Dialog;

namespace NordaLio.MusicServer.Appli.NorvoLio.LaunCher
{
    /// <summary>
    /// EtcPanel の概要の説明です。
    /// </summary>
    public class EtcPanel : System.Windows.Forms.Panel
    {

        #region デリゲート

        /// <summary>
        /// ボタンの機能を表すデリゲート
        /// </summary>
        public delegate void BtnClickEventHandler(object sender, LibraryPanel.BtnClickEventArgs e);

        /// <summary>
        /// 説明を表示するデリゲート
        /// </summary>
        public delegate void BtnDetailEventHandler(object sender, LauncherPanelMan.BtnDetailEventArgs e);
        #endregion

        #region イベント

        /// <summary>
        /// ボタンの機能を表すイベント
        /// </summary>
        public event BtnClickEventHandler BtnClick;

        /// <summary>
        /// 説明を表示するイベント
        /// </summary>
        public event BtnDetailEventHandler BtnDetail;
        #endregion

        #region 定数

        /// <summary>
        /// LogViewer呼び出しのためのレジストリキー値
        /// </summary>
        private static string RegKeyName;

        /// <summary>
        /// LogViewer呼び出しのためのレジストリエントリ値
        /// </summary>
        private static string InstallName;

        /// <summary>
        /// LogViewer呼び出しのファイル名
        /// </summary>
        private static string LOGVIEWER_FILE_NAME;

        /// <summary>
        /// Sets the registry key path, the value name and the executable name that CallLogViewer
        /// uses. They are set once, before any instance exists.
        /// </summary>
        static EtcPanel()
        {
            RegKeyName = "SOFTWARE\\Sony Corporation\\Mcrew Music Server";
            InstallName = "InstallPath";
            LOGVIEWER_FILE_NAME = "McLogViewer.exe";
        }
        #endregion
        #region メンバ
        /// <summary>
        /// Owns the parts built from the layout XML. Each button is fetched from it by the name
        /// given in the layout.
        /// </summary>
        private MnPartsManager PartsMan;
        private MnButton LogViewerBtn;
        /// <summary>
        /// These are static, so every instance shares the same dialog strings, and each constructor
        /// reloads them from resources.
        /// </summary>
        private static string ERRORTITLE;
        private static string OKBTN;
        #endregion

        /// <summary>
        /// 引数なしコンストラクタ
        /// </summary>
        public EtcPanel()
        {
            //このフレームの背景色が透明色を含んでいることをオペレーティングシステムに通知する
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);

            this.BackColor = Color.Transparent;

            //--- SetStyleの追加
            // 個別に描画
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            // ユーザが描画
            this.SetStyle(ControlStyles.UserPaint, true);
            // ダブルバッファリングを使用
            this.SetStyle(ControlStyles.DoubleBuffer, true);

            // If the layout stream cannot be read, the exception only goes to the trace output and
            // construction continues.
            try
            {
                Stream stream = MnResource.GetXml("Launcher.xml");
                PartsMan = new MnPartsManager(this, stream, "Etc");
                stream.Close();
            }
            catch
            {
                Trace.WriteLine("XMLファイルのOPENに失敗");
            }

            //-----------------ボタンの取得--------------------

            LogViewerBtn = (MnButton)PartsMan.GetPartsObj("LogViewer");
            
            //--------------エラー文字列読み込み------------

            ERRORTITLE	= MnResource.GetString("CDRip_ErrTitle");
            OKBTN		= MnResource.GetString("Dlg_OK");


            // Every handler switches on the sender's Name, so the button must be named "LogViewer"
            // in the layout for any of them to act.
            LogViewerBtn.MnButtonClickEvent += new EventHandler(Btn_MnButtonClickEvent);

            // Entering with the mouse gives the button focus, which raises GotFocus. Mouse and
            // keyboard both reach the description through Btn_MouseHover2.
            LogViewerBtn.MouseEnter += new EventHandler(Btn_MouseHover);
            LogViewerBtn.GotFocus += new EventHandler(Btn_MouseHover2);
            LogViewerBtn.MouseLeave += new EventHandler(Btn_MouseLeave);

            // The whole panel is repainted when the button's highlight starts and when it ends.
            LogViewerBtn.MnButtonStartEvent += new EventHandler(LogViewerBtn_MnButtonStartEvent);
            LogViewerBtn.MnButtonEndEvent += new EventHandler(LogViewerBtn_MnButtonEndEvent);
        }

        /// <summary>
        /// 描画処理
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

        }

        /// <summary>
        /// サイズ変更処理
        /// </summary>
        /// <param name="e"></param>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize (e);
        }       
        private void Btn_MouseHover(object sender, EventArgs e)
        {
            switch(((MnButton)sender).Name)
            {
                case "LogViewer":
                    // Resets the button to Normal before focusing it. The Focus call then raises
                    // GotFocus, so the description appears.
                    LogViewerBtn.ButtonStatus = MnButton.BtnStatus.Normal;
                    LogViewerBtn.Focus();
                    break;
                default:
                    break;
            }
        }

        private void Btn_MouseHover2(object sender, EventArgs e)
        {
            String str;

            switch(((MnButton)sender).Name)
            {
                case "LogViewer":
                    // The text comes from resources and reaches the launcher through OnBtnDetail
                    // and the BtnDetail event.
                    str = MnResource.GetString("Launcher_LogViewerdetail");
                    OnBtnDetail(new LauncherPanelMan.BtnDetailEventArgs(str));
                    break;
                default:
                    break;
            }
        }

        private void Btn_MouseLeave(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Launcher詳細情報をイベントからLauncherへ転送
        /// Launcher側でプロパティに値をセットして表示させる
        /// </summary>
        /// <param name="e"></param>
        protected void OnBtnDetail(LauncherPanelMan.BtnDetailEventArgs e)
        {
            // With no subscriber, nothing is raised.
            if(BtnDetail != null)
            {
                BtnDetail(this,e);
            }
        }

        private void Btn_MnButtonClickEvent(object sender, EventArgs e)
        {
            ScreenManager.Function mode = ScreenManager.Function.NoFunc;
            switch(((MnButton)sender).Name)
            {
                // The LogViewer case starts the viewer, and the bool it returns is not used here.
                case "LogViewer":
                    CallLogViewer();
                    break;
                default:
                    break;
            }	
            if(mode != ScreenManager.Function.NoFunc)OnBtnClick(new LibraryPanel.BtnClickEventArgs(mode));

        }

        protected void OnBtnClick(LibraryPanel.BtnClickEventArgs e)
        {
            if(BtnClick != null)
            {
                BtnClick(this,e);
            }
        }
        #region ボタン限光り反転表示用
		
        private void LogViewerBtn_MnButtonStartEvent(object sender, EventArgs e)
        {
            this.Invalidate();
        }
		
        private void LogViewerBtn_MnButtonEndEvent(object sender, EventArgs e)
        {
            this.Invalidate();
        }

        #endregion
        /// <summary>
        /// LogViewerを呼び出す
        /// </summary>
        /// <returns></returns>
        private bool CallLogViewer()
        {
            // Returns false after an error dialog when the registry lookup throws or the
            // executable is not at the folder found there. Otherwise it returns the result of
            // Process.Start.
            string Path = null;
            string FullPath = null;

            try
            {
                // OpenSubKey returns null for a missing key, so GetValue then throws and the catch
                // shows the error dialog. A missing value gives a null Path instead.
                RegistryKey regkey = Registry.LocalMachine.OpenSubKey(RegKeyName);
                Path = (String)regkey.GetValue(InstallName);
                regkey.Close();
            }
            catch
            {
                string errmsg = MnResource.GetString("LogViewer_Err");
                MessageBoxDlg mboxerr =	new MessageBoxDlg(ERRORTITLE, errmsg, "E", DialogResult.OK, "", DialogResult.OK, OKBTN);	
                mboxerr.ShowDialog();
                return false;
            }

            // Path and file name are joined by plain concatenation. The file is found only when
            // the stored install path already ends with a directory separator.
            if (File.Exists(Path + LOGVIEWER_FILE_NAME))
            {
                //".exe"付きなので"LogViewer.exe"にて起動可能
                FullPath = Path + LOGVIEWER_FILE_NAME;
            }
            else
            {
                string errmsg = MnResource.GetString("LogViewer_Err");
                MessageBoxDlg mboxerr =	new MessageBoxDlg(ERRORTITLE, errmsg, "E", DialogResult.OK, "", DialogResult.OK, OKBTN);	
                mboxerr.ShowDialog();
                return false;
            }

            // Only the file name is set on StartInfo. Process.Start returns false when no new
            // process was started.
            System.Diagnostics.Process p = new System.Diagnostics.Process();

            p.StartInfo.FileName = FullPath;

			bool ret = false;
			ret = p.Start();
            return ret;
        }
    }

}
