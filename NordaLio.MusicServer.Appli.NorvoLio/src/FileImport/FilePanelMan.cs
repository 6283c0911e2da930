/*
 * Builds and coordinates the file import screen. The constructor creates a mode selector, a
 * playback bar, the import-side FileM panel, two target panels (HDDM for manual mode, HDDA for
 * easy mode) and their button panels, and adds them all to the parent form's controls. The child
 * panels never call each other; each raises events that this class handles and forwards to the
 * other side. For example, import start and progress on FileM drive HDDM's progress bar, and a
 * stop request from either side becomes a "Stop" click on the other. Playback buttons, the seek
 * bar and shortcut keys all route through RunPanel_BtnClick or RunPanel_SlideUpdate, which decide
 * which side should get the command. The CurMode and CurPanelID setters keep visibility and the
 * ActiveF flags in step, and most user-driven handlers return early unless both FileM and HDDM
 * report CanOperation.
 */
using System;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.Drawing;
using System.Diagnostics;

using NordaLio.MusicServer.Appli.NorvoLio.Common;
using NordaLio.MusicServer.Appli.NorvoLio.FileImport;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl;
using NordaLio.MusicServer.Appli.NorvoLio.MusicLib;
using NordaLio.MusicServer.Appli.NorvoLio.PanelCommon;

using NordaLio.MusicServer.Library.McVirtualMan;

namespace NordaLio.MusicServer.Appli.NorvoLio.FileImport
{
    /// <summary>
    /// ファイルインポート画面のPanel集中管理
    /// </summary>
    public class FilePanelMan :IPanelMan
    {
        //ファイルインポート・CD登録パネル
        private LocalFile            localFile;
        /// <summary>
        /// All four wrappers are built over the same VirtualMusicLibrary in the constructor; this
        /// one is handed to FileM.
        /// </summary>
        private MLibVirtual         MLibVf;             //インポート用ライブラリオブジェクト
        /// <summary>
        /// Handed to HDDM, and the only wrapper whose TimeUpdate and StatusChg events are
        /// subscribed here; its Mlib.CurrentTrackCollection is what the playback routing checks to
        /// tell whether the target side is playing or paused.
        /// </summary>
        private MLibVirtual         MLibVh;             //ライブラリ操作用
        private MLibVirtual         MLibVfE;            //イージーモードインポート用
        /// <summary>
        /// Handed to HDDA, the easy-mode registration panel.
        /// </summary>
        private MLibVirtual         MLibVhE;            //ライブラリ操作用
        /// <summary>
        /// Every panel created in the constructor is added to this collection, so they are siblings
        /// on the parent form rather than children of each other.
        /// </summary>
        private Control.ControlCollection ParentControls;       //親フォームのコントロールコレクション
        /// <summary>
        /// Used for sizing in ParentForm_Resize, as the Enabled check in MLibVh_TimeUpdate, and as
        /// the sender when shortcut keys synthesize button clicks.
        /// </summary>
        private Form ParentForm;                                //親フォームのオブジェクト
        public ModeSelPanel         ModeSel;            //マニュアル、イージー切り替え用パネル
        private FilePanelM          FileM;               //「インポート」スライドPanel
        private SlidePanelHDD       HDDM;               //「登録」スライドPanel
        private HDDPanelA           HDDA;               //イージーモードの登録パネル
        private FileImportBtnPanel  BtnPanel;           //インポートボタンパネル
        private FileImportBtnPanelA BtnPanelA;          //登録ボタンパネル
        private RunBtnPanel         RunPanel;           //再生コントロール表示パネル
        /// <summary>
        /// The same watcher instance is given to FileM; Hide and StopDriveWatch stop it from here.
        /// </summary>
        private DriveWatcher        DriveWatch;

        private int                 curStatus;
        //EasyモードUI
        ScreenManager.RegistMode    curMode;
        /// <summary>
        /// Last status forwarded by FileM_StatusChg; only used to drop a Stopped notification that
        /// follows another Stopped one.
        /// </summary>
        PlayStatus                  beforeStatusFile = PlayStatus.Stopped;
        /// <summary>
        /// Same role as beforeStatusFile, for the status events coming from MLibVh.
        /// </summary>
        PlayStatus                  beforeStatusHDD = PlayStatus.Stopped;

        //CD登録とファイル登録を見る人のID　通常側を0とする
        private enum PanelID
        {
            /// <summary>
            /// The Easy IDs are 0 and 1, so the default value of curPanelID is FileEasy before any
            /// assignment.
            /// </summary>
            FileEasy =0,    //FilePanelMの有効・無効扱い
            HDDEasy,        //HDPanelAの有効・無効扱い
            FileManual,     //FilePanelMの有効・無効扱い
            HDDManual       //HDPanelMの有効・無効扱い
        }

        //CD登録中かファイル登録中かの判定用ID　通常0
        private PanelID    curPanelID;

        /// <summary>
        /// Signature of the FuncStatus event, which asks the owner to switch to another function
        /// screen or mode.
        /// </summary>
        public delegate void FuncStatusEventHandler(object sender, ScreenManager.FuncStatusEventArgs e);
        /// <summary>
        /// Backing delegate for the FuncStatus event; it stays null until someone subscribes.
        /// </summary>
        private FuncStatusEventHandler funcStatusHandler;

        /// <summary>
        /// FilePanelManコンストラクタ
        /// </summary>
        /// <param name="parent">親フォームのコントロールコレクション</param>
        /// <param name="controls">親フォーム</param>
        /// <param name="mlib">親フォームのライブラリオブジェクト</param>
        /// <param name="mode">マニュアルモードか、イージーモードか</param>
        public FilePanelMan(Form parent, Control.ControlCollection controls, VirtualMusicLibrary mlib, ScreenManager.RegistMode mode)
        {
            //ライブラリ用ファイルの初期化
            localFile = mlib.GeneralFile;

            //ライブラリオブジェクト事態を生成
            MLibVf = new MLibVirtual(mlib);
            MLibVh = new MLibVirtual(mlib);
            MLibVfE = new MLibVirtual(mlib);
            MLibVhE = new MLibVirtual(mlib);
            // Only MLibVh's time and status changes feed the shared playback bar; the other
            // wrappers report through their own panels.
            MLibVh.TimeUpdate += new MLibVirtual.TimeUpdateEventHandler(MLibVh_TimeUpdate);
            MLibVh.StatusChg += new MLibVirtual.StatusChgEventHandler(MLibVh_StatusChg);

            this.ParentControls = controls;
            this.ParentForm = parent;
            // ModeSel and FileM are still null at this point, so the CurMode setter only stores
            // the value and skips every panel update; Show applies the mode's visibility later.
            this.CurMode = mode;

            //ドライブチェンジ監視オブジェクト生成
            DriveWatch = new DriveWatcher();

            /////////////////////////////////////////
			//モード切り替えパネル
            ModeSel = new ModeSelPanel(ScreenManager.Function.FileImport);
            // Fixed placement at the top-left of the form; the mode selector is not moved by
            // ParentForm_Resize.
            ModeSel.Location = new Point(8, 32);
            ModeSel.Size = new Size(430, 36);
            ModeSel.ModeChange += new ModeSelPanel.ModeChangeEventHandler(ModeSel_ModeChange);
            ParentControls.Add(ModeSel);
            //////////////////////////////////////

            /////////////////////////////////////////
            //再生コントロールパネル
            this.RunPanel = new RunBtnPanel();
			// Only a starting X position: ParentForm_Resize keeps this bar right-aligned to the
			// form's width.
			this.RunPanel.Location = new Point(454,32);
			this.RunPanel.Size = new Size(346,36);
			this.RunPanel.BtnClick += new RunBtnPanel.BtnClickEventHandler(RunPanel_BtnClick);
			this.RunPanel.SlideUpdate += new RunBtnPanel.SliderVerEventHandler(this.RunPanel_SlideUpdate);
			this.ParentControls.Add(this.RunPanel);
            //////////////////////////////////////

            /////////////////////////////////////////
            //マニュアルモード関連大パネル類

            //□インポートボタンパネル
            this.BtnPanel = new FileImportBtnPanel();
			// BtnPanel and BtnPanelA share this position; Show makes only the one for the current
			// mode visible.
			this.BtnPanel.Location = new Point(440, 80);
			this.BtnPanel.Size = new Size(84, 100);
			this.BtnPanel.Visible = false;
			this.BtnPanel.BtnClick += new FileImportBtnPanel.BtnClickEventHandler(BtnPanel_BtnClick);
			this.ParentControls.Add(this.BtnPanel);

            //□登録ボタンパネル
            this.BtnPanelA = new FileImportBtnPanelA();
            this.BtnPanelA.Location = new Point(440, 80);
            this.BtnPanelA.Size = new Size(83, 200);
            this.BtnPanelA.Visible = false;
            this.BtnPanelA.BtnClick += new FileImportBtnPanelA.BtnClickEventHandler(BtnPanelA_BtnClick);
            this.ParentControls.Add(this.BtnPanelA);


            /////////////////////////////////////////
            //イージーモード関連パネル類
            //□インポート中ファイル表示パネル
            this.FileM = new FilePanelM(MLibVf, parent, DriveWatch);
            // FileM serves both modes, is visible in either, and only has its Manualmode flag
            // switched by the CurMode setter; this size is replaced on the first
            // ParentForm_Resize.
            this.FileM.Location = new Point(LEFTMARGIN, TOPMARGIN);
            this.FileM.Size = new Size(402, 282);
            this.FileM.Visible = false;
            this.FileM.MouseAttach += new SlidePanelTrans.MouseAttachEventHandler(this.Panel_MouseAttach);
            this.FileM.ImportUp +=new FilePanelM.ImportUpEventHandler(FileM_ImportUp);
            this.FileM.ImportFinish += new FilePanelM.ImportFinishEventHandler(FileM_ImportFinish);
            this.FileM.PlayTimerUpdate += new FilePanelM.PlayTimerUpdateEventHandler(this.FileM_PlayTimerUpdate);
            this.FileM.ImportStart += new FilePanelM.ImportStartEventHandler(FileM_ImportStart);
            this.FileM.PlayStop += new FilePanelM.PlayStopEventHandler(this.FileM_PlayStop);
            // FileM starts as the active panel while HDDM and HDDA start inactive, which matches
            // curPanelID's default of FileEasy.
            this.FileM.ActiveF = true;
            this.FileM.SlidePanelEnter += new SlidePanelTrans.SlidePanelEnterEventHandler(this.FileM_SlidePanelEnter);
            this.FileM.StatusChg += new FilePanelM.StatusChgEventHandler(FileM_StatusChg);
			this.FileM.FolderRegister += new NordaLio.MusicServer.Appli.NorvoLio.FileImport.FilePanelM.FolderRegisterEventHandler(this.FileM_FolderRegister);
            this.FileM.StopRequest +=new FilePanelM.StopRequestEventHandler(FileM_StopRequest);

            /////////////////////////////////////////
            //□フォルダ選択パネル（CD登録パネル）　マニュアルモード用
            this.HDDM = new SlidePanelHDD(MLibVh, parent);
            // HDDM and HDDA occupy the same area, and only one of them is visible in a given mode.
            this.HDDM.Location = new Point(510, TOPMARGIN);
            this.HDDM.Size = new Size(270, 470);
            this.HDDM.Visible = false;
            this.HDDM.MouseAttach += new SlidePanelTrans.MouseAttachEventHandler(this.Panel_MouseAttach);
            this.HDDM.ActiveF = false;
            this.HDDM.TabChange += new SlidePanelHDD.TabChangeEventHandler(this.HDDM_TabChange);
            this.HDDM.AllFinished +=new SlidePanelHDD.AllFinishedEventHandler(this.HDDM_AllFinished);
            this.HDDM.PlayStop +=new SlidePanelHDD.PlayStopEventHandler(this.HDDM_PlayStop);
            this.HDDM.SlidePanelEnter +=new SlidePanelTrans.SlidePanelEnterEventHandler(this.HDDM_SlidePanelEnter);
            this.HDDM.Drop +=new SlidePanelHDD.DropEventHandler(this.HDDM_Drop);
            this.HDDM.StopRequest +=new SlidePanelHDD.StopRequestEventHandler(this.HDDM_StopRequest);
            
            /////////////////////////////////////////
            //□イージーモード登録パネル
            this.HDDA = new HDDPanelA(MLibVhE, parent);
            this.HDDA.Location = new Point(510, TOPMARGIN);
            this.HDDA.Size = new Size(270, 270);
            this.HDDA.Visible = false;
            this.HDDA.ActiveF = false;
            this.HDDA.MouseAttach += new SlidePanelTrans.MouseAttachEventHandler(this.Panel_MouseAttach);
            this.HDDA.Remove += new HDDPanelA.RemoveEventHandler(HDDA_Remove);
            this.HDDA.SlidePanelEnter += new SlidePanelTrans.SlidePanelEnterEventHandler(this.HDDA_SlidePanelEnter);
            this.HDDA.Drop +=new HDDPanelA.DropEventHandler(this.HDDA_Drop);
            // HDDA's updates start an animation on FileM (see HDDA_Update).
            this.HDDA.Update +=new HDDPanelA.UpdateEventHandler(this.HDDA_Update);    
        }

        /// <summary>
        /// 画面を表示する
        /// </summary>
        public void Show()
        {
            // Visibility is set directly here rather than through the CurMode setter, which also
            // sets the button panels. In easy mode the playback bar is hidden and reset to stopped
            // at position 0.
            this.ModeSel.Visible = true;
            if (CurMode == ScreenManager.RegistMode.Easy)
            {
                HDDA.Visible = true;
                BtnPanelA.Visible = true;
                FileM.Visible = true;
                HDDM.Visible = false;
                BtnPanel.Visible = false;

                //再生コントロールも隠す
                RunPanel.Visible = false;
                RunPanel.ChangeStatus(PlayStatus.Stopped, 0, false);
            }
            else
            {
                HDDA.Visible = false;
                BtnPanelA.Visible = false;
                FileM.Visible = true;
                HDDM.Visible = true;
                BtnPanel.Visible = true;
                RunPanel.Visible = true;
            }
        }

        /// <summary>
        /// 画面を非表示にする
        /// </summary>
        public void Hide()
        {
            //ドライブ監視処理停止
            DriveWatch.Stop();

            //共通パーツを隠す
            this.ModeSel.Visible = false;
            // The mode selector and both button panels are hidden whatever the mode.
            this.RunPanel.Visible = false;
            this.BtnPanel.Visible = false;
            this.BtnPanelA.Visible = false;

            //モードによって表示パーツを隠す
            if (CurMode == ScreenManager.RegistMode.Easy)
            {
                // Both branches hide all three content panels, so the outcome does not depend on
                // the mode.
                this.HDDA.Visible = false;
                this.FileM.Visible = false;
                this.HDDM.Visible = false;
            }
            else
            {
                this.HDDA.Visible = false;
                this.FileM.Visible = false;
                this.HDDM.Visible = false;
            }
            // The bar is also reset to stopped at 0, so it starts from a stopped state the next
            // time it is shown.
            RunPanel.ChangeStatus(PlayStatus.Stopped, 0, false);
        }


        /// <summary>
        /// リサイズ時の各パーツの位置調整
        /// </summary>
        public void Resize(EventArgs e)
        {

        }


        #region 公開用スタブメソッド　インデクサ
        /// <summary>
        /// ドライブ監視処理停止
        /// </summary>
        public void StopDriveWatch()
        {
            // Public entry so the owner can stop drive watching without hiding the screen.
            DriveWatch.Stop();
        }
        #endregion

        #region モード、FuncセレクタからのBtnClickトラップ
        /// <summary>
        /// マニュアルとイージーのモードセレクタON/OFFコントロール
        /// </summary>
        private void ModeSel_ModeChange(object sender, ModeSelPanel.ModeChangeEventArgs e)
        {
            // While either panel cannot take operations the mode request is dropped, not queued,
            // and no FuncStatus event is raised.
            if (!FileM.CanOperation || !HDDM.CanOperation)
            {
                return;
            }

            // Back is passed on to listeners but never stored, so leaving the screen keeps the
            // last Manual or Easy mode.
            if (e.NextMode != ScreenManager.RegistMode.Back)
                CurMode = e.NextMode;

            // The event carries e.NextMode, not CurMode, so a Back request reaches the listener
            // unchanged.
            OnFuncStatus(new ScreenManager.FuncStatusEventArgs(ScreenManager.Function.FileImport, e.NextMode));
        }

        /// <summary>
        /// Funcセレクターの「X」ボタン押下時の画面遷移起動
        /// </summary>
        private void FuncSel_BtnClick(object sender, AFuncPanel.BtnClickEventArgs e)
        {
            // Same CanOperation guard as every other user-driven handler in this class.
            if (!FileM.CanOperation || !HDDM.CanOperation)
            {
                return;
            }

            ScreenManager.Function nextFunc = e.NextFunc;
            // Forwards the chosen function together with the current mode, so the next screen can
            // be told which registration mode was in use.
            OnFuncStatus(new ScreenManager.FuncStatusEventArgs(nextFunc, CurMode));
        }
        #endregion

        #region 画面遷移イベント処理
        /// <summary>
        /// 画面遷移イベントハンドラ
        /// </summary>
        public event FuncStatusEventHandler FuncStatus
        {
            // MethodImplOptions.Synchronized makes add and remove lock on this instance, so
            // concurrent subscribe and unsubscribe calls serialize on the delegate field.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { funcStatusHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { funcStatusHandler -= value; }
        }
        /// <summary>
        /// 別画面に遷移するイベントを起動する
        /// </summary>
        /// <param name="e">遷移したい画面等が入ったパラメータオブジェクト</param>
        protected void OnFuncStatus(ScreenManager.FuncStatusEventArgs e)
        {
            // With no subscriber the transition request is silently dropped.
            if (funcStatusHandler != null)
            {
                funcStatusHandler(this, e);
            }
        }

        #endregion


        /// <summary>
        /// CD登録とFile登録のパネルどちらを表示しているかを切り替える
        /// マニュアル用
        /// </summary>
        public void IndicatorChange()
        {
            // The toggle stays within the current mode's pair. If curPanelID holds an ID from the
            // other mode, it falls to that mode's file panel ID: in easy mode with FileManual it
            // becomes FileEasy. Assigning through CurPanelID also moves ActiveF.
            if (CurMode == ScreenManager.RegistMode.Easy)
            {
                if (CurPanelID == PanelID.FileEasy)
                {
                    CurPanelID = PanelID.HDDEasy;
                }
                else
                {
                    CurPanelID = PanelID.FileEasy;
                }
            }
            else
            {
                if (CurPanelID == PanelID.FileManual)
                {
                    CurPanelID = PanelID.HDDManual;
                }
                else
                {
                    CurPanelID = PanelID.FileManual;
                }
            }
        }

        /// <summary>
        /// Propertyボタンのクリック時にパネルを隠したり現したりする
        /// </summary>
        public bool PropertyClick()
        {
            // Only manual mode toggles the flag; in easy mode the current value is returned
            // unchanged.
            if (CurMode == ScreenManager.RegistMode.Manual)
            {
                // The getter reads HDDM's flag and the setter writes it to both HDDM and FileM, so
                // this toggles both panels together.
                PropertyDispF = !PropertyDispF;
                // Both panels are repainted so the property area appears or disappears right away.
                FileM.Invalidate();
                HDDM.Invalidate();
            }
            return PropertyDispF;
        }

        /// <summary>
        /// 親フォームのサイズが変更されたときに各パーツを追従させる
        /// </summary>
        public void ParentForm_Resize(object sender, System.EventArgs e)
        {
            // Layout is suspended so the moves and resizes below are applied as one layout pass at
            // ResumeLayout.
            ParentForm.SuspendLayout();
            // Keeps the playback bar 3 pixels from the form's right edge.
            this.RunPanel.Left  = ParentForm.Width - RunPanel.Width - 3;

            // The width left after both margins, the center gap and one shadow (16+5+97+12 = 130)
            // is split in the ratio 400:271. With Width 800, 670*400/671 gives 399 by integer
            // division, so HDDA's X is 16+399+97 = 512.
            int tgtW = (ParentForm.Width - LEFTMARGIN - RIGHTMARGIN - CENTERMARGIN - SHADOWWIDTH) * FILEPANELW / (FILEPANELW + HDPANELW);
            HDDA.Location = new Point(LEFTMARGIN + tgtW + CENTERMARGIN, TOPMARGIN);
            // Same split for the target side: with Width 800, 670*271/671 gives 270, so HDDA is
            // 270+12+2 = 284 wide and Height-116 tall.
            tgtW = (ParentForm.Width - LEFTMARGIN - RIGHTMARGIN - CENTERMARGIN - SHADOWWIDTH) * HDPANELW / (FILEPANELW + HDPANELW);
            HDDA.Size = new Size(tgtW + SHADOWWIDTH + 2, ParentForm.Height - TOPMARGIN - BOTTOMMARGIN + SHADOWWIDTH + 1);

            // Recomputes the file share (399 for Width 800) because tgtW was overwritten; FileM
            // becomes 412 wide and Height-116 tall.
            tgtW = (ParentForm.Width - LEFTMARGIN - RIGHTMARGIN - CENTERMARGIN - SHADOWWIDTH) * FILEPANELW / (FILEPANELW + HDPANELW);
            FileM.Size = new Size(tgtW + SHADOWWIDTH + 1, ParentForm.Height + SHADOWWIDTH - TOPMARGIN - BOTTOMMARGIN + 1);

            // HDDM gets the same position and nearly the same size as HDDA, so switching modes
            // does not move the right-hand panel.
            HDDM.Location = new Point(LEFTMARGIN + tgtW + CENTERMARGIN, TOPMARGIN);
            tgtW = (ParentForm.Width - LEFTMARGIN - RIGHTMARGIN - CENTERMARGIN - SHADOWWIDTH) * HDPANELW / (FILEPANELW + HDPANELW);
            HDDM.Size = new Size(tgtW + SHADOWWIDTH + 2, ParentForm.Height + SHADOWWIDTH - TOPMARGIN - BOTTOMMARGIN + 1);

            // Only the current mode's button panel is repositioned; the other keeps its last
            // location until a resize happens while its mode is active.
            if (CurMode == ScreenManager.RegistMode.Manual)
            {
                // X sits right after FileM's right edge, which is 16+412 = 428 for Width 800. Y
                // centers the panel and moves it down 39: with Height 600 and a panel height of
                // 100, (600-100)/2+39 = 289.
                BtnPanel.Location = new Point(FileM.Left + FileM.Size.Width + CENTERBTNLEFTMARGIN, (ParentForm.Height - BtnPanel.Height) / 2 + 39);//操作者の足元をなくす　+79→+39
            }
            else
            {
                // Easy-mode buttons are centered between the header and the bottom bar: with
                // Height 600, (600-68-32-48)/2 = 226.
                BtnPanelA.Location = new Point(FileM.Left + FileM.Size.Width + CENTERBTNLEFTMARGIN, (ParentForm.Height - HEADERHEIGHT - BACKBOTTOMHEIGHT - CENTERBTNHEIGHTE) / 2);
            }

            ParentForm.ResumeLayout();
            // Both button panels are repainted after layout resumes, including the one not moved.
            BtnPanel.Invalidate();
            BtnPanelA.Invalidate();
        }

        #region 再生コントロールイベントトラップ
        /// <summary>
        /// インポートボタンがクリックされたときの動作を行う
        /// </summary>
        private void BtnPanel_BtnClick(object sender, RunBtnPanel.BtnClickEventArgs e)
        {
            if (!FileM.CanOperation || !HDDM.CanOperation)
            {
                return;
            }

            // The import button acts only in manual mode; in easy mode the click is ignored.
            if (CurMode == ScreenManager.RegistMode.Manual)
            {
                // The destination disk, its name and the active tab are copied from HDDM into
                // FileM before RunButtonClick, so FileM imports into whatever HDDM shows at click
                // time.
                FileM.SelectionDisk = HDDM.GetSelectionDisk();        //デバイスID
                FileM.ImportPlaceName = HDDM.GetSelectionDiskName();  //インポート先ドライブ、フォルダ名称
                FileM.ActiveTab = HDDM.GetOnTab();                    //アクティブなタブを保持
                FileM.RunButtonClick(sender, e);
            }

        }

        /// <summary>
        /// 再生コントロールボタンがクリックされたときに、
        /// ファイルインポート側・CD登録側、どちらに命令を送るか判定する
        /// </summary>
        private void RunPanel_BtnClick(object sender, RunBtnPanel.BtnClickEventArgs e)
        {
            if (!FileM.CanOperation || !HDDM.CanOperation)
            {
                return;
            }

            // A ready-made Stop click, used below to stop the other side before this side starts
            // playing.
            RunBtnPanel.BtnClickEventArgs a = new RunBtnPanel.BtnClickEventArgs("Stop");
            // Play is ignored while either side is already Playing, whichever panel is active; a
            // paused side can still be resumed because only Playing blocks here.
            if (FileM.PlayFile != null && FileM.PlayFile.Status == PlayStatus.Playing && e.BtnName == "Play")
            {
                return;
            }
            if (MLibVh.Mlib.CurrentTrackCollection != null && 
                   MLibVh.Mlib.CurrentTrackCollection.Status == PlayStatus.Playing && e.BtnName == "Play")
            {
                return;
            }
            // With HDDM active in manual mode, FileM still gets the command when it owns playback:
            // a Play that resumes its pause, or any non-Play command while it is not stopped. In
            // easy mode, or when neither panel is active, the click does nothing.
            if (HDDM.ActiveF && (CurMode == ScreenManager.RegistMode.Manual))
            {
                if ((FileM.PlayFile != null && FileM.PlayFile.Status == PlayStatus.Paused && e.BtnName == "Play") ||
                    (FileM.PlayFile != null && FileM.PlayFile.Status != PlayStatus.Stopped && e.BtnName != "Play"))
                {
                    FileM.RunButtonClick(sender, e); 
                    return;
                }
                // Playing and Paused were handled above, so this covers any other non-stopped
                // FileM status. FileM is stopped only when HDDM has selected tracks, and then HDDM
                // receives the Play.
                if (FileM.PlayFile != null && FileM.PlayFile.Status != PlayStatus.Stopped && e.BtnName == "Play")
                {
                    if (HDDM.TrackNo != null && HDDM.TrackNo.Count != 0)
                    {
                        FileM.RunButtonClick(sender, a);
                    }
                }
                // Every remaining case goes to HDDM, including commands while nothing is playing.
                HDDM.RunButtonClick(sender, e);
            }
            else if (FileM.ActiveF && (CurMode == ScreenManager.RegistMode.Manual))
            {
                // Mirror of the branch above for FileM active: HDDM keeps its own pause-resume and
                // non-Play commands while its track collection is not stopped.
                if ((MLibVh.Mlib.CurrentTrackCollection != null && 
                   MLibVh.Mlib.CurrentTrackCollection.Status == PlayStatus.Paused && e.BtnName == "Play") ||
                   (MLibVh.Mlib.CurrentTrackCollection != null &&
                     MLibVh.Mlib.CurrentTrackCollection.Status != PlayStatus.Stopped && e.BtnName != "Play"))
                {
                    HDDM.RunButtonClick(sender, e);
                    return;
                }
                if (MLibVh.Mlib.CurrentTrackCollection != null && 
                    MLibVh.Mlib.CurrentTrackCollection.Status != PlayStatus.Stopped && e.BtnName == "Play")
                {
                    // The target side is stopped before FileM plays only when FileM has files
                    // (FileNo not 0).
                    if (FileM.FileNo != 0)
                    {
                        HDDM.RunButtonClick(sender, a);
                    }
                }
                // All other cases go to FileM.
                FileM.RunButtonClick(sender, e);
            }
        }
        #endregion

        #region モード切り替え用クリックトラップ
        /// <summary>
        /// 各パネルのマウス有効化に伴う
        /// マニュアルモード時の親側処理
        /// </summary>
        public void Panel_MouseAttach(object sender, System.EventArgs e)
        {
            // The active panel follows mouse attachment; FileM maps to the file ID of whichever
            // mode its Manualmode flag says, and any other sender leaves curPanelID unchanged.
            if (sender == FileM)
            {
                if (FileM.Manualmode)
                {
                    CurPanelID = PanelID.FileManual;
                }
                else
                {
                    CurPanelID = PanelID.FileEasy;
                }
            }
            else if (sender == HDDM)
            {
                CurPanelID = PanelID.HDDManual;
            }
            else if (sender == HDDA)
            {
                CurPanelID = PanelID.HDDEasy;
            }
        }
        #endregion

        #region シークバー操作イベントハンドラ
/// <summary>
/// シークバーが操作されたときに、再生処理中の方に命令を送る
/// </summary>
private void RunPanel_SlideUpdate(object sender, NordaLio.MusicServer.Appli.NorvoLio.PanelCommon.RunBtnPanel.SliderVerEventArgs e)
{
    // Seek requests are dropped while either panel cannot take operations.
    if (!FileM.CanOperation || !HDDM.CanOperation)
    {
        return;
    }
    // FileM takes priority: if it is not stopped, the seek goes to it even when the target side is
    // also playing.
    if (FileM.PlayFile != null 
        && (FileM.PlayFile.Status != PlayStatus.Stopped && FileM.PlayFile.Status != PlayStatus.Stopped))
    {
        if (FileM.PlayFile.Status == PlayStatus.Playing || FileM.PlayFile.Status == PlayStatus.Paused)
        {
            // The percentage becomes an absolute position: multiplied by Duration, divided by 100,
            // then multiplied by 1000. Duration 240 at 25 percent gives 240*25/100*1000 = 60000,
            // passed as an offset from the start.
            FileM.PlayFile.Seek(FileM.PlayFile.Duration * e.Percent / 100 * 1000, SeekOrigin.Seek_Begin);
        }
        else
        {
            // Any non-stopped status other than Playing or Paused ignores the seek and resets the
            // bar to stopped at 0.
            RunPanel.ChangeStatus(PlayStatus.Stopped, 0, false);
        }
    }
    else if (MLibVh.Mlib.CurrentTrackCollection != null 
            && (MLibVh.Mlib.CurrentTrackCollection.Status != PlayStatus.Stopped && MLibVh.Mlib.CurrentTrackCollection.Status != PlayStatus.Stopped))
    {
        if (MLibVh.Mlib.CurrentTrackCollection.Status == PlayStatus.Playing || MLibVh.Mlib.CurrentTrackCollection.Status == PlayStatus.Paused)
        {
            // MLibVh takes the raw percentage, unlike FileM which takes a computed position.
            MLibVh.Seek(e.Percent);
        }
        else
        {
            RunPanel.ChangeStatus(PlayStatus.Stopped, 0, false);
        }
    }
    else
    {
        // Nothing is playing on either side, so the bar is reset to stopped at 0.
        RunPanel.ChangeStatus(PlayStatus.Stopped, 0, false);
    }
}
        #endregion

        #region FileM（インポート）イベントハンドラ
/// <summary>
/// ファイルインポート（FileM）側での再生時間が進行したときに、再生コントロールの表示を更新する
/// </summary>
private void FileM_PlayTimerUpdate(object sender, FilePanelM.PlayTimerUpdateEventArgs e)
{
    int percent;
    // A zero or negative duration yields 0 percent instead of dividing by zero.
    if (e.Duration <= 0)
    {
        percent = 0;
    }
    else
    {
        // Multiplying by 100 before dividing keeps the integer result from collapsing to 0:
        // position 30 of 120 gives 3000/120 = 25.
        percent = (e.Position) * 100 / (e.Duration);
    }

    // Paused and Stopped are both shown as Paused with the current percentage; every other status
    // is shown as Playing.
    if (FileM.PlayFile.Status == PlayStatus.Paused || FileM.PlayFile.Status == PlayStatus.Paused
                                                  || FileM.PlayFile.Status == PlayStatus.Stopped)
    {
        RunPanel.ChangeStatus(PlayStatus.Paused, percent, true);
    }
    else
    {
        RunPanel.ChangeStatus(PlayStatus.Playing, percent, true);
    }
}



/// <summary>
/// ファイルインポート（FileM）側での再生が停止したときに、再生コントロールの表示を更新する
/// </summary>
private void FileM_PlayStop(object sender, FilePanelM.PlayStopEventArgs e)
{
    // 曲の終了／再生停止時はコントロールを全て停止状態にする。
    RunPanel.ChangeStatus(PlayStatus.Stopped, 0, true);
}


/// <summary>
/// ファイルのインポートが開始したときに
/// 登録状態を視覚的に表現する
/// </summary>
private void FileM_ImportStart(object sender, FilePanelM.ImportStartEventArgs e)
{
    // BarStart reports whether HDDM's progress bar actually started; only then does the Import
    // button switch to its stop button.
    bool ImportF = HDDM.BarStart(e.Track, e.Size);
    if (ImportF)
    {
        BtnPanel.ImportBtn.Visible = false;
        BtnPanel.ImportStopBtn.Visible = true;
        BtnPanel.Invalidate();
    }
}

/// <summary>
/// インポート中の、1ファイル単位で状態を更新
/// </summary>
private void FileM_ImportUp(object sender, FilePanelM.ImportUpEventArgs e)
{
    // Each imported file advances HDDM's bar, passing whether that file succeeded.
    HDDM.BarUpdate(e.SuccessF);
}

/// <summary>
/// インポートが終了した際に、
/// Importボタンに戻す
/// </summary>
private void FileM_ImportFinish(object sender, FilePanelM.ImportFinishEventArgs e)
{
    // HDDM is given the finished object's ID, and the Import button comes back whatever BarStart
    // returned.
    HDDM.ImportFinished(e.ObjectID);
    BtnPanel.ImportBtn.Visible = true;
    BtnPanel.ImportStopBtn.Visible = false;
    BtnPanel.Invalidate();
}


/// <summary>
/// ファイルインポートパネル（FileM側に、アクティブ権を渡す）
/// </summary>
private void FileM_SlidePanelEnter(object sender, System.EventArgs e)
{
    // ActiveF is set directly, bypassing CurPanelID, so curPanelID keeps its old value until the
    // next Panel_MouseAttach or mode change. In easy mode HDDA is deactivated; in manual mode HDDM
    // is.
    if (FileM.Manualmode == false)
    {
        if (FileM.ActiveF == false)
        {
            FileM.ActiveF = true;
            HDDA.ActiveF = false;
        }
    }
    else
    {
        //マニュアル、イージー各モードのFILM操作受信漏れ対策
        if (FileM.ActiveF == false)
        {
            FileM.ActiveF = true;
            HDDM.ActiveF = false;
        }
    }
}

        #region FileMの再生ステータス変換を受け取りインジケータを同調させる
/// <summary>
/// FileM側のステータスが変化したときに、再生インジケータの状態を変化させる
/// </summary>
private void FileM_StatusChg(object sender, FilePanelM.StatusChgEventArgs e)
{
    // When the playback bar is hidden, as in easy mode, status changes are ignored and
    // beforeStatusFile is not updated either.
    if (RunPanel.Visible == false)
    {
        return;
    }
    // Only a Stopped that follows another Stopped is dropped; every other repeat is forwarded.
    if (e.Status == beforeStatusFile && e.Status == PlayStatus.Stopped)
    {
        return;
    }
    // The raw status is remembered before param is mapped.
    beforeStatusFile = e.Status;
    int param = e.Param;

    // Negative params are normalized to -2, and Stopped overrides any param with -1: Playing with
    // -5 sends -2, Stopped with 40 sends -1, Playing with 40 sends 40.
    if (param < 0)
    {
        param = (-2); 
    }
    if (e.Status == PlayStatus.Stopped)
    {
        param = (-1);
    }
    RunPanel.ChangeStatus(e.Status, param, true); 
}

        #endregion
#endregion

        #region フォルダ登録後のウォッチイベント
/// <summary>
/// フォルダ登録時にディスク状態の変化を監視するWatcher起動
/// </summary>
private void FileM_FolderRegister(object sender, NordaLio.MusicServer.Appli.NorvoLio.FileImport.FilePanelM.FolderRegisterEventArgs e)
{
    // Registering a folder on FileM makes HDDA start watching folders.
    HDDA.SetWatchFolder();
}
        #endregion

        #region HDDM,MLibVh
/// <summary>
/// インポート先ドライブ選択Tabが切り替えたときのイベントハンドラ
/// </summary>
private void HDDM_TabChange(object sender, NordaLio.MusicServer.Appli.NorvoLio.PanelCommon.SlidePanelHDD.TabChangeEventArgs e)
{
    // Keeps FileM's active tab equal to HDDM's, which BtnPanel_BtnClick also copies right before
    // an import.
    FileM.ActiveTab = e.Tabindex;
}

/// <summary>
/// ライブラリが再生処理、停止処理をしたときに、再生コントロールの表示を変更する
/// </summary>
private void MLibVh_TimeUpdate(object sender, NordaLio.MusicServer.Appli.NorvoLio.MusicLib.MLibVirtual.TimeUpdateEventArgs e)
{
    // While the parent form is disabled, time updates are dropped; this check runs before the
    // thread check, so it applies on both threads.
    if (!ParentForm.Enabled)
    {
        return;
    }
    // Events from MLibVh can arrive off the UI thread; Invoke re-runs this handler with the same
    // arguments on RunPanel's thread and blocks the caller until it finishes.
    if (RunPanel.InvokeRequired)
    {
        RunPanel.Invoke(new MLibVirtual.TimeUpdateEventHandler(MLibVh_TimeUpdate), new Object[] { sender, e });
        return;
    }
    if (RunPanel.Visible)
    {
        int percent;
        if (e.TrackTime <= 0)
        {
            percent = 0;
        }
        else
        {
            // Same integer percentage as the FileM side: Current 45 of TrackTime 180 gives
            // 4500/180 = 25.
            percent = (e.Current) * 100 / (e.TrackTime);
        }

        // Without a current track collection the bar is not updated.
        if (MLibVh.Mlib.CurrentTrackCollection != null)
        {
        switch (MLibVh.Mlib.CurrentTrackCollection.Status)
        {
        // Paused and Stopped are both shown as Paused with the current percentage; any other
        // status shows Playing.
        case PlayStatus.Paused:
        case PlayStatus.Stopped:
            RunPanel.ChangeStatus(PlayStatus.Paused, percent, true);
            break;
        default:
            RunPanel.ChangeStatus(PlayStatus.Playing, percent, true);
            break;
        }
        }
    }
}

/// <summary>
/// インポートが終了した際の再生コントロールの表示を変更する
/// </summary>
private void HDDM_PlayStop(object sender, SlidePanelHDD.PlayStopEventArgs e)
{
    // When the collection is already Stopped the bar is left as it is; otherwise it is reset to
    // stopped at 0.
    if (MLibVh.Mlib.CurrentTrackCollection.Status == PlayStatus.Stopped)
        return;
    // 曲の終了／再生停止時はコントロールを全て停止状態にする。
    RunPanel.ChangeStatus(PlayStatus.Stopped, 0, true);
}

/// <summary>
/// FileM側に、最後のファイルが再生状態になったことレポートする
/// FileM側はまだ再生中のボタンを見せていないので、HDDM側からのボタン有効化を準備する
/// </summary>
private void MLibVh_StatusChg(object sender, NordaLio.MusicServer.Appli.NorvoLio.MusicLib.MLibVirtual.StatusChgEventArgs e)
{
    // Marshals to the UI thread first, before the visibility check, so that check and the
    // deduplication run on the UI thread.
    if (RunPanel.InvokeRequired)
    {
        RunPanel.Invoke(new MLibVirtual.StatusChgEventHandler(MLibVh_StatusChg), new Object[] { sender, e });
        return;
    }
    if (RunPanel.Visible == false)
    {
        return;
    }
    // Repeated Stopped notifications are dropped using beforeStatusHDD, separately from the FileM
    // side.
    if (e.Status == beforeStatusHDD && e.Status == PlayStatus.Stopped)
    {
        return;
    }
    beforeStatusHDD = e.Status;
    int param = e.Param;

    // Same normalization as FileM_StatusChg: any negative param becomes -2.
    if (param < 0)
    {
        param = (-2); 
    }
    // Unlike the FileM side, -1 is chosen from the collection's current status rather than from
    // e.Status, and is skipped when there is no collection.
    if (MLibVh.Mlib.CurrentTrackCollection != null)
    {
    if (MLibVh.Mlib.CurrentTrackCollection.Status == PlayStatus.Stopped || MLibVh.Mlib.CurrentTrackCollection.Status == PlayStatus.Stopped)
    {
        param = (-1);
    }
    }
    RunPanel.ChangeStatus(e.Status, param, true); 
    // Writes the raw, unmapped param to System.Diagnostics trace listeners.
    System.Diagnostics.Trace.WriteLine("e.Param:" + e.Param);

    // FileM learns the target side's status only here, after all early returns, so it is not
    // updated while the bar is hidden or for repeated Stopped events.
    FileM.HDDsideStatus = e.Status;
}


/// <summary>
/// インポートボタン押下で開始されたプログレスバーが終了したことを示すイベントハンドラ
/// </summary>
private void HDDM_AllFinished(object sender, SlidePanelHDD.AllFinishedEventArgs e)
{
    // Signals FileM that HDDM's progress bar for the current import has finished.
    FileM.ImportFinishF = true;
}
        #endregion

        #region CD登録とFile登録のどちらのパネルか、
/// <summary>
/// HDDM側がEnterを取得したときのイベントハンドラ
/// </summary>
private void HDDM_SlidePanelEnter(object sender, System.EventArgs e)
{
    // HDDM takes the active role directly, without updating curPanelID.
    if (HDDM.ActiveF == false)
    {
        HDDM.ActiveF = true;
        FileM.ActiveF = false;
    }
}
        #endregion

/// <summary>
/// HDDMで指定されたフォルダとディスクを取得し、FileMでインポート処理をする
/// </summary>
private void HDDM_Drop(object sender, SlidePanelHDD.DropEventArgs e)
{
    // A drop on HDDM starts an import on FileM with the dropped data and the album, tab and name
    // HDDM reports.
    FileM.DragDrop_ImportStart(e.DragData, e.HddAlbum, e.OnTab, e.AlbumName);
}

        #region ショートカットキートラップ
public void ReceiveShortcutKey(bool controlKeyF, bool shiftKeyF, System.Windows.Forms.KeyEventArgs e)
{
    if (!FileM.CanOperation || !HDDM.CanOperation)
    {
        return;
    }
    if (e.Control)
    {
        switch (e.KeyCode)
        {
            // P with Shift sends Pause and without Shift sends Play, both through the normal
            // routing, so the Play guards apply.
            case Keys.P :
                if (e.Shift)
                {
                    RunBtnPanel.BtnClickEventArgs aa = new RunBtnPanel.BtnClickEventArgs("Pause");
                    RunPanel_BtnClick(ParentForm, aa);
                }
                else
                {
                    RunBtnPanel.BtnClickEventArgs aa = new RunBtnPanel.BtnClickEventArgs("Play");
                    RunPanel_BtnClick(ParentForm, aa);
                }
                break;
            case Keys.S :
                RunBtnPanel.BtnClickEventArgs a = new RunBtnPanel.BtnClickEventArgs("Stop");
                RunPanel_BtnClick(ParentForm, a);
                break;
            // The unshifted minus and plus keys on the main keyboard map to Prev and Next.
            case Keys.OemMinus:
                RunBtnPanel.BtnClickEventArgs b = new RunBtnPanel.BtnClickEventArgs("Prev");
                RunPanel_BtnClick(ParentForm, b);
                break;
            case Keys.Oemplus:
                RunBtnPanel.BtnClickEventArgs c = new RunBtnPanel.BtnClickEventArgs("Next");
                RunPanel_BtnClick(ParentForm, c);
                break;
            // Back is raised with the current mode, which stays stored for the return.
            case Keys.L :
                ScreenManager.Function func = ScreenManager.Function.Back;
			    OnFuncStatus(new ScreenManager.FuncStatusEventArgs(func, CurMode));
			    break;
//***追加　030603
            case Keys.M:
                    // Goes through the CurMode setter, which updates ModeSel and the panels; the
                    // event is raised only when the mode actually changes.
                    if (this.CurMode != ScreenManager.RegistMode.Manual)
                    {
                        this.CurMode = ScreenManager.RegistMode.Manual;

                        OnFuncStatus(new ScreenManager.FuncStatusEventArgs(ScreenManager.Function.FileImport, CurMode));
                    }
                break;
            case Keys.E:
                    if (this.CurMode != ScreenManager.RegistMode.Easy)
                    {
                        this.CurMode = ScreenManager.RegistMode.Easy;
                        OnFuncStatus(new ScreenManager.FuncStatusEventArgs(ScreenManager.Function.FileImport, CurMode));
                    }
                break;
            // Unregister applies only in easy mode, where it goes straight to HDDA.
            case Keys.R :
                    if (this.curMode == ScreenManager.RegistMode.Easy)
                    {
                        RunBtnPanel.BtnClickEventArgs e1 = new RunBtnPanel.BtnClickEventArgs("unregist");
                        HDDA.RunButtonClick(ParentForm, e1);
                        break;
                    }
                break;
            // In easy mode this registers through FileM. Otherwise HDDM's progress timer decides:
            // idle sends Import, running sends ImportStop.
            case Keys.I :
                if (this.curMode == ScreenManager.RegistMode.Easy)
                {
                    RunBtnPanel.BtnClickEventArgs e1 = new RunBtnPanel.BtnClickEventArgs("regist");
                    FileM.RunButtonClickA(ParentForm, e1);
                }
                else if (HDDM.ProgressTimer.Enabled == false)
                {
                    RunBtnPanel.BtnClickEventArgs e1 = new RunBtnPanel.BtnClickEventArgs("Import");
                    BtnPanel_BtnClick(ParentForm, e1);
                }
                else
                {
                    RunBtnPanel.BtnClickEventArgs e1 = new RunBtnPanel.BtnClickEventArgs("ImportStop");
                    BtnPanel_BtnClick(ParentForm, e1);
                }
                break;
            case Keys.Left :
                // Held keys repeat: a Down click is sent only while the button is not already
                // High, but the indicator is refreshed on every repeat.
                if (RunPanel.RewBtn.ButtonStatus != MnButton.BtnStatus.High)
                {
                    RunBtnPanel.BtnClickEventArgs aa = new RunBtnPanel.BtnClickEventArgs("Rew", RunBtnPanel.BtnStatus.Down);
                    RunPanel_BtnClick(ParentForm, aa);
                }
                RunPanel.ChangeStatus(PlayStatus.Rewind, -2, true);
                break;
            case Keys.Right :
                if (RunPanel.FFBtn.ButtonStatus != MnButton.BtnStatus.High)
                {
                    RunBtnPanel.BtnClickEventArgs aa = new RunBtnPanel.BtnClickEventArgs("FF", RunBtnPanel.BtnStatus.Down);
                    RunPanel_BtnClick(ParentForm, aa);
                }
                RunPanel.ChangeStatus(PlayStatus.FastForward, -2, true);
                break;
        }
    }
    // Delete is handled with or without Ctrl and goes straight to HDDM.
    if (e.KeyCode == Keys.Delete)
    {
        HDDM.Delete();
    }
    // Every key that passes the guard is also forwarded to FileM, including the ones handled
    // above.
    FileM.RceiveParentKey(controlKeyF, shiftKeyF, e);
}
public void ReceiveShortcutKeyUp(bool controlKeyF, bool shiftKeyF, System.Windows.Forms.KeyEventArgs e)
{
    if (!FileM.CanOperation || !HDDM.CanOperation)
    {
        return;
    }
    // Releasing Right ends fast-forward and releasing Left ends rewind. Releasing any key while
    // Ctrl is not held ends both.
    if (e.KeyCode == Keys.Right || e.Control == false)
    {
        // An Up click is sent through the normal routing even if no Down came before it, and the
        // indicator's flag is cleared.
        RunBtnPanel.BtnClickEventArgs aa = new RunBtnPanel.BtnClickEventArgs("FF", RunBtnPanel.BtnStatus.Up);
        RunPanel_BtnClick(ParentForm, aa);
        RunPanel.ChangeStatus(PlayStatus.FastForward, -2, false);
    }
    if (e.KeyCode == Keys.Left || e.Control == false)
    {
        RunBtnPanel.BtnClickEventArgs aa = new RunBtnPanel.BtnClickEventArgs("Rew", RunBtnPanel.BtnStatus.Up);
        RunPanel_BtnClick(ParentForm, aa);
        RunPanel.ChangeStatus(PlayStatus.Rewind, -2, false);
    }
    // FileM receives every key release that passes the guard.
    FileM.RceiveParentKey(controlKeyF, shiftKeyF, e);
}
        #endregion


private void HDDA_Remove(object sender, NordaLio.MusicServer.Appli.NorvoLio.FileImport.HDDPanelA.RemoveEventArgs e)
{
    // Removing an entry on HDDA removes the same path on FileM.
    FileM.Remove(e.PathString);
}




#region EasyModeBtnイベントトラップ
/// <summary>
/// 登録ボタンがクリックされたときにイージーモード側の動作も行う
/// </summary>
private void BtnPanelA_BtnClick(object sender, RunBtnPanel.BtnClickEventArgs e)
{
    if (!FileM.CanOperation || !HDDM.CanOperation)
    {
        return;
    }
        // The same click goes to FileM first and then to HDDA; each panel acts on the button name
        // it recognizes.
        FileM.RunButtonClickA(sender, e);
HDDA.RunButtonClick(sender, e);
}
#endregion

        #region HDDAのイベントハンドラ
/// <summary>
/// HDDA側がEnterを取得したときのイベントハンドラ
/// </summary>
private void HDDA_SlidePanelEnter(object sender, System.EventArgs e)
{
    // HDDA takes the active role from FileM directly, without updating curPanelID.
    if (HDDA.ActiveF == false)
    {
        HDDA.ActiveF = true;
        FileM.ActiveF = false;
    }
}

/// <summary>
/// 登録パネルへドロップされたパスをFileM側の登録処理に渡す
/// </summary>
private void HDDA_Drop(object sender, HDDPanelA.DropEventArgs e)
{
    // A path dropped on HDDA is registered by FileM.
    FileM.Drop_Regist(e.FullPath);
}

/// <summary>
/// 登録パネルが更新されたときにFileM側のアニメーションを開始する
/// </summary>
private void HDDA_Update(object sender, HDDPanelA.UpdateEventArgs e)
{
    // Each HDDA update starts FileM's animation.
    FileM.AnimetionOpen();
}
#endregion

        #region イージーモード、エクスプロイル操作からの停止イベント
/// <summary>
/// FileMからの停止要求を、HDDM側の停止ボタンに流す
/// </summary>
private void FileM_StopRequest(object sender, System.EventArgs e)
{
    // FileM's stop request becomes a Stop click on HDDM, so the two sides stop playing together.
    RunBtnPanel.BtnClickEventArgs a = new RunBtnPanel.BtnClickEventArgs("Stop");
    HDDM.RunButtonClick(sender, a);
}

/// <summary>
/// HDDMからの停止要求を、FileM側の停止ボタンに流す
/// </summary>
private void HDDM_StopRequest(object sender, System.EventArgs e)
{
    // Mirror case: HDDM's stop request becomes a Stop click on FileM.
    RunBtnPanel.BtnClickEventArgs a = new RunBtnPanel.BtnClickEventArgs("Stop");
    FileM.RunButtonClick(sender, a);
}
        #endregion

        #region パネル専用公開用メソッド
/// <summary>
/// マニュアルモード、イージーモードの切り換え判定
/// </summary>
public ScreenManager.RegistMode    CurMode
{
    get
    {
        return curMode;
    }
    set
    {
        curMode = value;
        // Both null checks cover the assignment in the constructor, which runs before these panels
        // exist.
        if (ModeSel != null)
        {
            ModeSel.Mode = curMode;
        }
        if (FileM != null)
        {
            // Only FileM, HDDA and HDDM visibility changes here; the button panels' visibility is
            // left to Show, and only BtnPanel is repainted.
            if (CurMode == ScreenManager.RegistMode.Easy)
            {
                FileM.Manualmode = false;
                HDDA.Visible = true;
                FileM.Visible = true;
                HDDM.Visible = false;
                BtnPanel.Invalidate();
                // curMode is already stored, so the CurPanelID setter picks the easy-mode pair and
                // makes FileM active.
                CurPanelID = PanelID.FileEasy;
            }
            else
            {
                FileM.Manualmode = true;
                HDDA.Visible = false;
                FileM.Visible = true;
                HDDM.Visible = true;
                BtnPanel.Invalidate();
                // Same for manual mode: FileM becomes active and HDDM inactive.
                CurPanelID = PanelID.FileManual;
            }
        }
    }
}

/// <summary>
/// パネルの高さ
/// マニュアル/イージーのどちら側のパネルが高いか
/// </summary>
public int LimitHeigt
{
    get
    {
        // Reports the larger of FileM's limit and the limit of the target panel for the current
        // mode.
        if (CurMode == ScreenManager.RegistMode.Easy)
        {
            return ((FileM.LimitHeigt > HDDA.LimitHeigt) ? (FileM.LimitHeigt) : (HDDA.LimitHeigt));
        }
        else
        {
            return ((FileM.LimitHeigt > HDDM.LimitHeigt) ? (FileM.LimitHeigt) : (HDDM.LimitHeigt));
        }
    }
}

/// <summary>
/// 現在見えているパネルのIDを認識し、
/// 各パネルにアクティブ権を渡す
/// </summary>
private PanelID CurPanelID
{
    get
    {
        return curPanelID;
    }
    set
    {
        curPanelID = value;
        // The result depends on CurMode at assignment time. In easy mode any ID other than
        // FileEasy activates HDDA; otherwise any ID other than FileManual activates HDDM, so one
        // of each pair is always active.
        if (CurMode == ScreenManager.RegistMode.Easy)
        {
            if (curPanelID == PanelID.FileEasy)
            {
                HDDA.ActiveF = false;
                FileM.ActiveF = true;
            }
            else
            {
                FileM.ActiveF = false;
                HDDA.ActiveF = true;
            }
        }
        else if (curPanelID == PanelID.FileManual)
        {
            HDDM.ActiveF = false;
            FileM.ActiveF = true;
        }
        else
        {
            FileM.ActiveF = false;
            HDDM.ActiveF = true;
        }
    }
}

/// <summary>
/// The four horizontal reserves (16+5+97+12 = 130 pixels) are subtracted from the form width before
/// the panels split the rest.
/// </summary>
private static int LEFTMARGIN = 16;            //パネル左淵とControlPanel左淵の間隔
private static int RIGHTMARGIN = 5;           //パネル右淵とControlPanel左淵の間隔
private static int BOTTOMMARGIN = 49;          //パネル下淵とControlPanel下淵の間隔
private static int TOPMARGIN = 80;             //パネル上淵とControlPanel上淵の間隔
private static int CENTERMARGIN = 97;           //Fileパネルの右端とHDDパネルの有効淵の間隔
private static int HEADERHEIGHT = 68;          //ヘッダー部分の高さを入手するためのマジック変数
private static int BACKBOTTOMHEIGHT = 32;    //バック＆メニューバー部分の高さを入手するためのマジック変数
private static int CENTERBTNHEIGHTE = 48;       //ImportボタンとEXportボタンの高さのペア分の足し算
/// <summary>
/// Only the ratio of these two widths matters: ParentForm_Resize divides space 400:271 between
/// FileM and the target panel.
/// </summary>
private static int FILEPANELW = 400;           //Filepanelの横幅の基準
private static int HDPANELW = 271;          //HDpanelの横幅の基準
private static int SHADOWWIDTH = 12;            //Panel下に落ちるSlidePanel特有の影の横幅
/// <summary>
/// A zero offset puts the center button panel flush against FileM's right edge.
/// </summary>
private static int CENTERBTNLEFTMARGIN = 0;   //真ん中ボタンパネルが動的に配置されるときのオフセット

/// <summary>
/// プロパティの表示、非表示をボタンに通知
/// </summary>
public bool PropertyDispF
{
    get
    {
        // The getter reads only HDDM's flag; the setter writes both panels, so they stay equal as
        // long as the flag is changed through this property.
        return HDDM.PropertyDispF;
    }
    set
    {
        HDDM.PropertyDispF = value;
        FileM.PropertyDispF = value;
    }
}

/// <summary>
/// FilePanelMとHDPanelMの
/// プロパティの隠れてる高さ
/// </summary>
public int PropertyH
{
    get
    {
        // Returns the larger hidden property height of FileM and HDDM; HDDA is not considered.
        return (FileM.PropHideHeight > HDDM.PropHideHeight) ? FileM.PropHideHeight : HDDM.PropHideHeight;
    }
}
        #endregion
    }
}
