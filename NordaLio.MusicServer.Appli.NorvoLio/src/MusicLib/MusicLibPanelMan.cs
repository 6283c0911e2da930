/*
 * Builds and coordinates the music-library screen. It creates the function selector, the run
 * buttons, the library content panel, the centre button panel and the playlist panel, and wires
 * their events to handlers here. Player callbacks from MLibVirtual arrive as TimeUpdate and
 * StatusChg; they are marshalled onto the UI thread and turned into RunPanel status and position
 * updates. User actions go the other way: run buttons, shortcut keys and the seek slider are
 * routed to whichever of Content or PListPanel is current. The CurPanelID property is the shared
 * state that decides which panel is current, and it keeps the two panels' ActiveF flags mutually
 * exclusive.
 */
using System;
using System.Threading;
using System.Drawing;
using System.Windows.Forms;

using NordaLio.MusicServer.Library.McVirtualMan;

using NordaLio.MusicServer.Appli.NorvoLio.PanelCommon;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl;
using NordaLio.MusicServer.Appli.NorvoLio.CDRip;
using NordaLio.MusicServer.Appli.NorvoLio.Dialog;
using NordaLio.MusicServer.Appli.NorvoLio.Common;

namespace NordaLio.MusicServer.Appli.NorvoLio.MusicLib {
    /// <summary> 
    /// 音楽ライブラリ表示機能の基本クラス
    /// </summary>
    public class MusicLibPanelMan : IPanelMan {

        #region 定数値

        /// <summary>
        /// Signature of the FuncStatus event, which asks the screen manager to switch to another
        /// function.
        /// </summary>
        public delegate void FuncStatusEventHandler(object sender, ScreenManager.FuncStatusEventArgs e);

        /// <summary>
        /// Margins and widths in pixels used by ParentForm_Resize. CONTENTPANLEW and PLISTPANELW
        /// set the ratio in which the free width is split between the two panels.
        /// </summary>
        static int LEFTMARGIN = 16;
        static int RIGHTMARGIN = 16;

        static int BOTTOMMARGIN = 37;
        static int TOPMARGIN = 80;

        static int CENTERMARGIN = 96;
        static int CENTERBTNLEFTMARGIN = 0;

        static int CONTENTPANLEW = 400;
        static int PLISTPANELW = 271;
        static int SHADOWWIDTH = 12;

        #region パネルID
        /// <summary>
        /// パネルID
        /// </summary>
        private enum PanelID {
            /// <summary> メインパネル</summary>
            Content = 0,
            /// <summary> 再生リスト</summary>
            Playlist = 1
        }
        #endregion

        #endregion
        #region メンバ変数
        
        private Control.ControlCollection ParentControls;

        private ContentPanel Content;

        Form ParentForm;
        MFuncPanel FuncSel;
        RunBtnPanel RunPanel;
        private PListPanel PListPanel;
        MusicLibBtnPanel BtnPanel;

        /// <summary>
        /// When true, further Ctrl+S presses are ignored. Set after a Stop shortcut is sent and
        /// cleared by key-up, Show and every TimeUpdate callback.
        /// </summary>
        bool ReceiveShortcutStopBlocking = false;
      
        private MLibVirtual MLibV;

        /// <summary>
        /// Backing field. Writes go through CurPanelID so that the ActiveF flags stay in sync.
        /// </summary>
        private PanelID curPanelID;

        #endregion

        #region コンストラクタ
        /// <summary>
        /// クラスの初期化を行います。
        /// </summary>
        /// <param name="parent">親フォーム名</param>
        /// <param name="controls">親フォームのControlコレクション</param>
        /// <param name="mlib">演奏・曲情報操作の管理クラス </param>
        public MusicLibPanelMan(Form parent, Control.ControlCollection controls, VirtualMusicLibrary mlib, CDRipVirtual CDRipV) {

            //親フォームのControlコレクションを保存
            //このControlコレクションに文字列、パネル等を登録して画面表示をするため
            ParentControls = controls;
            ParentForm = parent;
            // 制御用のコールバックを登録
            MLibV = new MLibVirtual(mlib);
            // These callbacks can arrive off the UI thread, so both handlers re-invoke themselves
            // through RunPanel.Invoke when needed.
            MLibV.TimeUpdate += new MLibVirtual.TimeUpdateEventHandler(MLibV_TimeUpdate);
            MLibV.StatusChg += new MLibVirtual.StatusChgEventHandler(MLibV_StatusChg);

            // 左上機器切り替えボタン
            FuncSel = new MFuncPanel();
            FuncSel.Location = new System.Drawing.Point(8, 32);
            FuncSel.Size = new System.Drawing.Size(422,36);
            FuncSel.BtnClick += new MFuncPanel.BtnClickEventHandler(this.FuncSel_BtnClick);
            ParentControls.Add(FuncSel);
            // Marks the music library as the selected function on the selector.
            FuncSel.Function = ScreenManager.Function.MusicLib;

            // 操作ボタン
            RunPanel = new RunBtnPanel();
            RunPanel.Location = new System.Drawing.Point(463, 32);
            RunPanel.Size = new System.Drawing.Size(340, 36);
            RunPanel.BtnClick += new RunBtnPanel.BtnClickEventHandler(this.RunPanel_BtnClick);
            RunPanel.SlideUpdate += new RunBtnPanel.SliderVerEventHandler(this.RunPanel_SlideUpdate);
            ParentControls.Add(RunPanel);

            // メインアイテム
            Content = new ContentPanel(MLibV, parent, CDRipV);
            Content.Location = new System.Drawing.Point(LEFTMARGIN, TOPMARGIN);
            Content.MouseAttach += new SlidePanelTrans.MouseAttachEventHandler(this.Panel_MouseAttach);
            Content.PlayStop += new ContentPanel.PlayStopEventHandler(this.Content_PlayStop);
            Content.SlidePanelEnter += new SlidePanelTrans.SlidePanelEnterEventHandler(this.Content_SlidePanelEnter);
            Content.AddPlaylistEvent += new SearchResultPanel.AddToPlaylistEventHandler(this.Content_Addplaylist);

            // 中央ボタン
            BtnPanel = new MusicLibBtnPanel(MLibV);
            BtnPanel.Location = new System.Drawing.Point(20, 80);
            BtnPanel.Size = new System.Drawing.Size(83, 100);
            BtnPanel.BtnClick += new MusicLibBtnPanel.BtnClickEventHandler(BtnPanel_BtnClick);
            ParentControls.Add(BtnPanel);

            // 再生リスト
            PListPanel = new PListPanel(MLibV, parent);
            PListPanel.Location = new System.Drawing.Point(511, TOPMARGIN);
            PListPanel.Size = new System.Drawing.Size(274, 677);
            PListPanel.MouseAttach += new SlidePanelTrans.MouseAttachEventHandler(this.Panel_MouseAttach);
            PListPanel.PlayStop += new PListPanel.PlayStopEventHandler(PListPanel_PlayStop);
            PListPanel.SlidePanelEnter += new SlidePanelTrans.SlidePanelEnterEventHandler(PListPanel_SlidePanelEnter);
            PListPanel.TreeViewSelectEvent += new MNTreeView.ItemEventHandler(this.PListPanel_TreeSelect);
            
            // Must run after both Content and PListPanel exist, because the setter writes ActiveF
            // on both.
            CurPanelID = PanelID.Content;
        }

        #endregion

        #region 公開メソッド
        public void Show() {
            FuncSel.Visible = true;
            Content.Visible = true;
            RunPanel.Visible = true;
            PListPanel.Visible = true;
            BtnPanel.Visible = true;

            // Re-enables the Stop shortcut each time the screen is shown.
            ReceiveShortcutStopBlocking = false;
        }

        public void Hide() {
            FuncSel.Visible = false;
            Content.Visible = false;
            RunPanel.Visible = false;
            PListPanel.Visible = false;
            BtnPanel.Visible = false;
        }

        /// <summary>
        /// Sets Content to half the form width minus 15 and the form height minus 130. For example,
        /// a 1024x768 form gives 497x638.
        /// </summary>
        public void Resize(EventArgs e) {
            
            // ウインドウサイズのチェック
            if (Content != null) {
                Content.Size = new Size((ParentForm.Width - 30) / 2, ParentForm.Height - 130);
            }
        }

        /// <summary>
        /// Splits the width left after margins in the ratio 400:271. For a 1024x768 form the free
        /// width is 1024-16-16-96 = 896, so contentw = 896*400/671 = 534 and listw = 896*271/671 =
        /// 361 (integer division). Content becomes 546x651, and PListPanel is placed at x = 646
        /// with width 374.
        /// </summary>
        public void ParentForm_Resize(Object sender, EventArgs e) {

            // 基本レイアウトのチェック
            ParentForm.SuspendLayout();
            // Keeps the run buttons anchored 9 pixels from the right edge.
            RunPanel.Left = ParentForm.Width - RunPanel.Width - 9;

          
            // メインアイテム領域
            int contentw = (ParentForm.Width - LEFTMARGIN - RIGHTMARGIN - CENTERMARGIN) * CONTENTPANLEW / (CONTENTPANLEW + PLISTPANELW);
            Content.Size = new Size(contentw + SHADOWWIDTH, ParentForm.Height - TOPMARGIN - BOTTOMMARGIN);

            // ボタン
            BtnPanel.Location = new Point(Content.Left + Content.Size.Width + CENTERBTNLEFTMARGIN-5, Content.Top + (Content.Height - 50) / 2 -2);

            // 再生リスト領域
            PListPanel.Location = new Point(LEFTMARGIN + contentw + CENTERMARGIN, TOPMARGIN);
            int listw = ((ParentForm.Width - LEFTMARGIN - RIGHTMARGIN - CENTERMARGIN) * PLISTPANELW / (CONTENTPANLEW + PLISTPANELW));
            PListPanel.Size = new Size(listw + SHADOWWIDTH + 1, ParentForm.Height - TOPMARGIN - BOTTOMMARGIN);

            ParentForm.ResumeLayout();
            // Repaints the button panel after layout resumes, since it was only moved and not
            // resized.
            BtnPanel.Invalidate();
        }

        public void ChangeFunc(ScreenManager.Function func) {
        }

        /// <summary>
        /// パネル移動のパネル登録
        /// </summary>
        public void IndicatorChange() {
            // ライブラリ⇔タブの変更

            if (CurPanelID == PanelID.Content) {
                CurPanelID = PanelID.Playlist;
            } else {
                CurPanelID = PanelID.Content;
            }
        }

        /// <summary>
        /// プロパティボタンがクリックされた時の処理
        /// </summary>
        /// <returns>プロパティ表示ON OFF</returns>
        public bool PropertyClick() {
            //ウインドウ画面が分離していないと、表示ON OFFが必要
            //タグは、ウインドウ画面が一つ
            //ライブラリは、ウインドウ画面が二つ
            bool propDispF = PropertyDispF;
            PropertyDispF = !propDispF;
            return PropertyDispF;
        }

        /// <summary>
        /// Handles shortcut key-down. Nothing happens unless both panels allow operation. Ctrl
        /// combinations go through the switch, Delete goes to both panels, and every key is then
        /// forwarded to both panels.
        /// </summary>
        public void ReceiveShortcutKey(bool controlKeyF, bool shiftKeyF, KeyEventArgs e) {
            if (Content.CanOperation == false || PListPanel.CanOperation == false) return;

            RunBtnPanel.BtnClickEventArgs ev = null;
            ScreenManager.Function func;

            if (e.Control) {
                // Ctrl + 動作キー
                switch (e.KeyCode) {
                    case Keys.I: // アイテムの追加変更
                        ev = new RunBtnPanel.BtnClickEventArgs("Add");
                        PListPanel.CenterButtonClick(ParentForm, ev, Content.SelectTrackObjID);
                        break;
                    case Keys.Left: // 前コンテンツ
                        // A Down click is sent only if the Rew button is not already High, so key
                        // auto-repeat does not resend it. The status update below still runs on
                        // each repeat.
                        if (RunPanel.RewBtn.ButtonStatus != MnButton.BtnStatus.High) {
                            ev = new RunBtnPanel.BtnClickEventArgs("Rew", RunBtnPanel.BtnStatus.Down);
                            RunPanel_BtnClick(ParentForm, ev);
                        }
                        RunPanel.ChangeStatus(PlayStatus.Rewind, -2, true);
                        break;
                    case Keys.Right: // 次コンテンツ
                        if (RunPanel.FFBtn.ButtonStatus != MnButton.BtnStatus.High) {
                            ev = new RunBtnPanel.BtnClickEventArgs("FF", RunBtnPanel.BtnStatus.Down);
                            RunPanel_BtnClick(ParentForm, ev);
                        }
                        RunPanel.ChangeStatus(PlayStatus.FastForward, -2, true);
                        break;
                    case Keys.C: // コピー
                        // Copy, paste and cut go to whichever panel CurPanelID marks as current.
                        if (CurPanelID == PanelID.Content) {
                            Content.CopyData();
                        } else {
                            PListPanel.CopyData();
                        }
                        break;
                    case Keys.Q:
                    // These combinations are consumed here with no action, but they still reach
                    // both panels below.
                    case Keys.R:
                    case Keys.T:
                    case Keys.U:
                    case Keys.Oemcomma:
                        break;
                    case Keys.P:    // 再生と停止
                        if (e.Shift) { // Pause
                            ev = new RunBtnPanel.BtnClickEventArgs("Pause");
                            RunPanel_BtnClick(ParentForm, ev);
                        } else { // Play
                            ev = new RunBtnPanel.BtnClickEventArgs("Play");
                            RunPanel_BtnClick(ParentForm, ev);
                        }
                        break;
                    case Keys.S:    // Stopすると同時にShift+Ctrl+SでNOWにスクロールしてしまう処理に対する対応
                        // Repeated key-down events while S is held send Stop only once, until the
                        // flag is cleared.
                        if (ReceiveShortcutStopBlocking == true) break;
                        ev = new RunBtnPanel.BtnClickEventArgs("Stop");
                        RunPanel_BtnClick(ParentForm, ev);
                        ReceiveShortcutStopBlocking = true;
                        break;
                    case Keys.OemMinus:   // 前アイテム
                        ev = new RunBtnPanel.BtnClickEventArgs("Prev");
                        RunPanel_BtnClick(ParentForm, ev);
                        break;
                    case Keys.Oemplus:    // 次アイテム
                        ev = new RunBtnPanel.BtnClickEventArgs("Next");
                        RunPanel_BtnClick(ParentForm, ev);
                        break;
                    case Keys.L:
                        func = ScreenManager.Function.MusicLib;
                        // Ctrl+L requests the music library with RegistMode.Back, while Ctrl+W
                        // requests web radio with NullMode.
                        OnFuncStatus(new ScreenManager.FuncStatusEventArgs(func, ScreenManager.RegistMode.Back));
                        break;
                    case Keys.W:
                        func = ScreenManager.Function.WebRadio;
                        OnFuncStatus(new ScreenManager.FuncStatusEventArgs(func, ScreenManager.RegistMode.NullMode));
                        break;
                    case Keys.V: // 貼り付け
                        if (CurPanelID == PanelID.Content) {
                            Content.PasteData();
                        } else {
                            PListPanel.PasteData();
                        }
                        break;
                    case Keys.X: // カット
                        if (CurPanelID == PanelID.Content) {
                            Content.CutData();
                        } else {
                            PListPanel.CutData();
                        }
                        break;
                    default:
                        break;
                }
            }

            // Delete is handled with or without Ctrl and goes to both panels, not only the current
            // one.
            if (e.KeyCode == Keys.Delete) {
                this.Content.Delete();
                this.PListPanel.Delete();
            }

            // Both panels also receive every key so that they can do their own handling.
            Content.RceiveParentKey(controlKeyF, shiftKeyF, e);
            PListPanel.RceiveParentKey(controlKeyF, shiftKeyF, e);


        }

        /// <summary>
        /// Clears the Stop block before the operation check, so it is cleared even when the panels
        /// are busy. If the key is Right, or Ctrl is up and the Rew button is not High, an FF Up
        /// click is sent. Otherwise, if the key is Left or Ctrl is up, a Rew Up click is sent. Each
        /// click is followed by the matching status update with false.
        /// </summary>
        public void ReceiveShortcutKeyUp(bool controlKeyF, bool shiftKeyF, KeyEventArgs e) {

            this.ReceiveShortcutStopBlocking = false;

            if (this.Content.CanOperation == false || PListPanel.CanOperation == false) return;

            RunBtnPanel.BtnClickEventArgs ev = null;
            if (e.KeyCode == Keys.Right || (e.Control == false && RunPanel.RewBtn.ButtonStatus != MnButton.BtnStatus.High)) {
                ev = new RunBtnPanel.BtnClickEventArgs("FF", RunBtnPanel.BtnStatus.Up);
                RunPanel_BtnClick(ParentForm, ev);
                RunPanel.ChangeStatus(PlayStatus.FastForward, -2, false);

            } else if (e.KeyCode == Keys.Left || e.Control == false) {
                ev = new RunBtnPanel.BtnClickEventArgs("Rew", RunBtnPanel.BtnStatus.Up);
                RunPanel_BtnClick(ParentForm, ev);
                RunPanel.ChangeStatus(PlayStatus.Rewind, -2, false);
            }

            Content.RceiveParentKey(controlKeyF, shiftKeyF, e);
            PListPanel.RceiveParentKey(controlKeyF, shiftKeyF, e);

        }
       

        /// <summary>
        /// Chooses the current panel by comparing the sender with each panel. Other senders are
        /// ignored.
        /// </summary>
        public void Panel_MouseAttach(Object sender, EventArgs e) {
            if (sender == Content) {
                CurPanelID = PanelID.Content;
            } else if (sender == PListPanel) {
                CurPanelID = PanelID.Playlist;
            }
        }

        #endregion
        #region 公開プロパティ
        /// <summary>
        /// Content's value is the one reported, while a write goes to both panels.
        /// </summary>
        public bool PropertyDispF {
            get {
                return Content.PropertyDispF;
            }

            set {
                this.Content.PropertyDispF = value;
                this.PListPanel.PropertyDispF = value;
            }
        }

        /// <summary>
        /// Returns the larger of the two panels' limit heights.
        /// </summary>
        public int LimitHeigt {
            get {
                if (this.PListPanel.LimitHeigt > Content.LimitHeigt) {
                    return this.PListPanel.LimitHeigt;
                } else {
                    return Content.LimitHeigt;
                }
            }
        }
        /// <summary>
        /// Returns the larger of the two panels' hide heights.
        /// </summary>
        public int PropertyH {
            get {
                if (this.PListPanel.PropHideHeight > Content.PropHideHeight) {
                    return this.PListPanel.PropHideHeight;
                } else {
                    return Content.PropHideHeight;
                }
            }
        }

        #endregion
        #region 非公開メソッド
        private void FuncSel_BtnClick(Object sender, MFuncPanel.BtnClickEventArgs e) {
            if (this.Content.CanOperation == false || PListPanel.CanOperation == false) return;
            ScreenManager.Function func = e.NextFunc;
            // Forwards the chosen function with NullMode, unlike Ctrl+L, which uses Back.
            OnFuncStatus(new ScreenManager.FuncStatusEventArgs(func, ScreenManager.RegistMode.NullMode));
        }

        public event FuncStatusEventHandler FuncStatus;
        protected void OnFuncStatus(ScreenManager.FuncStatusEventArgs e) {
            if (this.FuncStatus != null) {
                FuncStatus(this, e);
            }
        }


        /// <summary>
        /// Common path for run buttons and shortcuts. Play is dropped while the current track
        /// collection is Paused.
        /// </summary>
        private void RunPanel_BtnClick(Object sender, RunBtnPanel.BtnClickEventArgs e) {
            if (this.Content.CanOperation == false || PListPanel.CanOperation == false) return;

            if (MLibV.Mlib.CurrentTrackCollection != null) {
                if (MLibV.Mlib.CurrentTrackCollection.Status == PlayStatus.Paused && e.BtnName == "Play") {
                    // 停止の場合、再ロード後の処理
                    return;
                }
            }

            // Only the current panel runs the command. Except for FF and Rew, the other panel's
            // list status is then reset.
            if (curPanelID == PanelID.Content) {
                Content.RunButtonClick(sender, e);
                if (e.BtnName != "FF" && e.BtnName != "Rew") {
                    PListPanel.DownListResetStatus();
                }
            } else {
                PListPanel.RunButtonClick(sender, e);
                if (e.BtnName != "FF" && e.BtnName != "Rew") {
                    Content.DownListResetStatus();
                }
            }
        }

        /// <summary>
        /// With no track collection, or when it is Stopped, the slider is reset to 0 and no seek is
        /// made. Otherwise the player seeks to the slider's percent.
        /// </summary>
        private void RunPanel_SlideUpdate(Object sender, RunBtnPanel.SliderVerEventArgs e) {
            if (this.Content.CanOperation == false ||this.PListPanel.CanOperation == false) return;

            if (MLibV.Mlib.CurrentTrackCollection == null) {
                RunPanel.ChangeStatus(PlayStatus.Stopped, 0, false);
                return;
            }

            if (MLibV.Mlib.CurrentTrackCollection.Status == PlayStatus.Stopped || MLibV.Mlib.CurrentTrackCollection.Status == PlayStatus.Stopped) {
                RunPanel.ChangeStatus(PlayStatus.Stopped, 0, false);
            } else {
                MLibV.Seek(e.Percent);
            }
        }

        /// <summary>
        /// Both panels get the centre-button click with Content's selected track ID, the playlist
        /// panel first.
        /// </summary>
        private void BtnPanel_BtnClick(object sender, RunBtnPanel.BtnClickEventArgs e) {
            if (this.Content.CanOperation == false || PListPanel.CanOperation == false) return;

            PListPanel.CenterButtonClick(sender, e, Content.SelectTrackObjID );
            Content.CenterButtonClick(sender, e, Content.SelectTrackObjID );

           
        }

        #endregion
        #region コールバック登録

        /// <summary>
        /// Clears the Stop block first on the calling thread, then skips all updates while the form
        /// is disabled or RunPanel is hidden.
        /// </summary>
        private void MLibV_TimeUpdate(Object sender, MLibVirtual.TimeUpdateEventArgs e) {
            ReceiveShortcutStopBlocking = false;
            if (ParentForm.Enabled == false) return;

            if (RunPanel.InvokeRequired) {
                RunPanel.Invoke(new MLibVirtual.TimeUpdateEventHandler(MLibV_TimeUpdate),
                    new object[] { sender, e });
                return;
            }

            if (RunPanel.Visible == false) return;

            //  タイム表示
            int percent = 0;
            // A zero track time gives 0 and avoids dividing by zero. Otherwise integer percent,
            // for example Current 90 and TrackTime 240 give 9000/240 = 37.
            if (e.TrackTime == 0) {
                percent = 0;
            } else {
                percent = e.Current * 100 / e.TrackTime;
            }

            if (MLibV.Mlib.CurrentTrackCollection != null) {
                PlayStatus status = MLibV.Mlib.CurrentTrackCollection.Status;
                // Stopped is shown as stopped. Playing, Intermediate and Seeking are shown as
                // playing, and every other status as paused.
                if (status == PlayStatus.Stopped) {
                    RunPanel.ChangeStatus(status, percent, false);
                } else if (status == PlayStatus.Playing || status == PlayStatus.Intermediate || status == PlayStatus.Seeking) {
                    RunPanel.ChangeStatus(PlayStatus.Playing, percent, true);
                } else {
                    RunPanel.ChangeStatus(PlayStatus.Paused, percent, true);
                }
            }
        }

        private void Content_PlayStop(object sender, ContentPanel.PlayStopEventArgs e) {
            RunPanel.ChangeStatus(PlayStatus.Stopped, 0, true);
        }

        private void MLibV_StatusChg(Object sender, MLibVirtual.StatusChgEventArgs e) {
            if (RunPanel.InvokeRequired) {
                RunPanel.Invoke(new MLibVirtual.StatusChgEventHandler(MLibV_StatusChg),
                    new object[] { sender, e });
                return;
            }

            if (RunPanel.Visible == false) return;

            int param = e.Param;
            // Any negative parameter becomes -2. If the collection is Stopped it is overridden to
            // -1, and a non-negative parameter is passed on otherwise.
            if (param < 0) param = -2;

            if (MLibV.Mlib.CurrentTrackCollection != null) {
                if ((MLibV.Mlib.CurrentTrackCollection.Status == PlayStatus.Stopped ||
                    MLibV.Mlib.CurrentTrackCollection.Status == PlayStatus.Stopped)) {
                    param = -1;
                }
            }

            RunPanel.ChangeStatus(e.Status, param, true);
        }

        private void PListPanel_PlayStop(object sender, PListPanel.PlayStopEventArgs e) {
            RunPanel.ChangeStatus(PlayStatus.Stopped, 0, true);
        }

        /// <summary>
        /// Returns early when Content is already active. Otherwise it makes Content active and the
        /// playlist inactive.
        /// </summary>
        private void Content_SlidePanelEnter(object sender, EventArgs e) {
            if (Content.ActiveF == true) return;

            this.Content.ActiveF = true;
            this.PListPanel.ActiveF = false;
            CurPanelID = PanelID.Content;
        }

        private void Content_Addplaylist(object sender, SearchResultPanel.AddPlaylistArgs args) {

            // Adds the tracks chosen in Content's search result to the given playlist.
            PListPanel.AddPlaylist(args.PlaylistID, args.TrackIDs);

        }

        private void PListPanel_SlidePanelEnter(Object sender, EventArgs e) {
            if (this.PListPanel.ActiveF == true) return;

            this.PListPanel.ActiveF = true;
            this.Content.ActiveF = false;
            CurPanelID = PanelID.Playlist;
        }

        /// <summary>
        /// Passes the selected tree node's ID to Content. The cast throws unless the node tag's Tag
        /// holds a boxed int.
        /// </summary>
        private void PListPanel_TreeSelect(object sender, MNTreeView.ItemEventArgs e) {
            if (Content == null) return;
            MNTreeData treeData = e.treeData;
            MNTreeViewNodeTag tag = (MNTreeViewNodeTag)treeData.Tag;
            Content.SetPListPanel_TreeObjectID((int)tag.Tag);
        }

        #endregion
        #region プロパティ
        /// <summary>
        /// The setter keeps exactly one panel active: the one matching the new ID.
        /// </summary>
        private PanelID CurPanelID {
            get {
                return curPanelID;
            }

            set {
                curPanelID = value;
                if (curPanelID == PanelID.Content) {
                    Content.ActiveF = true;
                    this.PListPanel.ActiveF = false;
                } else {
                    Content.ActiveF = false;
                    this.PListPanel.ActiveF = true;
                }
            }
        }

        #endregion
    }
}
