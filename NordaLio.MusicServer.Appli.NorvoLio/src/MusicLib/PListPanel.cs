/*
 * Builds and drives the playlist panel of the music library. It has three areas: a top area with a
 * client selector, two tabbed trees of profiles and playlists, and action buttons; a middle list
 * of profiles, playlists or tracks; and a bottom property list. Selecting a tree node stores its
 * object ID in CurTreeObjID, and TrackListUpdate then loads that object's children into the list
 * through TracklistData; a timer fills the property list shortly after a row is picked. Library
 * changes such as add, delete, move and paste follow one pattern. The code attaches
 * ObjCollect_AsyncProc to a collection, calls BeginAsyncProc(this), starts the operation, and
 * blocks the UI thread in a modal wait dialog until that handler records AsyncError and closes the
 * dialog. CurTab chooses which tree and tree-data object most actions use, and canOperation blocks
 * user input while a wait dialog is up.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Threading;
using System.IO;
using NordaLio.MusicServer.Appli.NorvoLio.Common;
using NordaLio.MusicServer.Appli.NorvoLio.Resource;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib;
using NordaLio.MusicServer.Appli.NorvoLio.Dialog;
using NordaLio.MusicServer.Appli.NorvoLio.PanelCommon;
using System.Diagnostics;
using NordaLio.MusicServer.Library.McVirtualMan;

namespace NordaLio.MusicServer.Appli.NorvoLio.MusicLib
{
	/// <summary>
	/// プレイリストパネル
	/// </summary>
    public class PListPanel : SlidePanelTrans
    {
        #region 型宣言
        /// <summary>
        /// Values are row indices into TreeContextMenuStatus.
        /// </summary>
        private enum MenuStatusID
        {
            /// <summary>
            /// Row 0. TreeView_ItemRightClick chooses it when the clicked node's ID is -1, the
            /// all-profiles entry. The only item its row enables is add profile, in column 2.
            /// </summary>
            AllProfile = 0,
            /// <summary>
            /// Row 1, for a profile node. Its row enables add playlist, add simple playlist, add
            /// profile, paste and rename, and disables delete. Delete is turned back on for
            /// profiles with no client info or with ClientInfo "none".
            /// </summary>
            Proifle,
            /// <summary>
            /// Row 2, for a favourite playlist. The table enables only paste, and paste is later
            /// set from the cut buffer anyway, so nothing else can be chosen on a favourite.
            /// </summary>
            Favorite,
            /// <summary>
            /// Row 3, for a simple playlist. It enables add simple playlist, delete and rename.
            /// Item 1's text switches to the simple-playlist wording only for this row.
            /// </summary>
            SimplePlaylist,
            /// <summary>
            /// Row 4, for a normal playlist. It enables paste, delete and rename, but not adding a
            /// playlist, a simple playlist or a profile from the tree menu.
            /// </summary>
            NormalPlaylist,
        }
        /// <summary>
        /// Carries no data. Raising PlayStop only tells subscribers that a stop issued from this
        /// panel succeeded.
        /// </summary>
        public class PlayStopEventArgs : EventArgs
        {
        }
        /// <summary>
        /// Signature for PlayStop subscribers. OnPlayStop passes this panel as the sender.
        /// </summary>
        public delegate void PlayStopEventHandler(object sender, PlayStopEventArgs e);

        /// <summary>
        /// Lets outside code observe tree selections. TreeView_ItemSelect forwards each selection
        /// it accepts from either tree, after it has reloaded the list and cleared the properties.
        /// </summary>
        public event MNTreeView.ItemEventHandler TreeViewSelectEvent
        {
            // Synchronized locks the instance for add and remove. Delegate.Combine returns a new
            // delegate, so a handler already captured by a raiser is not changed.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                treeViewSelectHandler = (MNTreeView.ItemEventHandler)Delegate.Combine(treeViewSelectHandler, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                // Removing a handler that was never added returns the same delegate, so the field
                // is left unchanged.
                treeViewSelectHandler = (MNTreeView.ItemEventHandler)Delegate.Remove(treeViewSelectHandler, value);
            }
        }

        // フォーカス設定用
        private enum ClickObject
        {
            /// <summary>
            /// Set by a tree selection and by entering or leaving the panel. Delete then goes to
            /// TreeDelete, and TreeView_Paint uses the tree rules for the trash button.
            /// </summary>
            TREE = 0,
            /// <summary>
            /// Set by a track-list line selection. Delete then goes to ListDelete, and
            /// TreeView_Paint enables trash only while rows are selected.
            /// </summary>
            LIST
        }

        // タブビュー
        private enum ContentTab
        {
            /// <summary>
            /// Tab 0, the tree filled by TreeData. Its integer value is compared directly with the
            /// tab index in tabView_TabChange, so it must stay 0.
            /// </summary>
            Assign = 0,
            /// <summary>
            /// Tab 1, the tree filled by TreeDataAll, whose AssignProfileOnlyFlag is false.
            /// </summary>
            All
        }

        #endregion

        #region 定数

        /// <summary>
        /// Maximum length of a profile name. It applies to renames both in the tree and in the
        /// track list.
        /// </summary>
        private static int PRIFILELEN = 15;

        #endregion

        #region メンバ変数
        /// <summary>
        /// Starts as TREE, the enum's default value. Delete and TreeView_Paint both branch on it,
        /// so every path that changes focus between tree and list must update it.
        /// </summary>
        private ClickObject LastClickObj;
        /// <summary>
        /// Built from the 'PLTopPanel' section of MusicLibrary.xml on TopPanel. The constructor
        /// fetches the CXSel, PLNew, PLTrash and PLMenuSel parts from it by name.
        /// </summary>
        MnPartsManager PartsMan;
        /// <summary>
        /// Built from the 'PLDownPanel' section of the same XML file, on DownPanel, from a second
        /// stream.
        /// </summary>
        MnPartsManager PartsMan2;

        /// <summary>
        /// Rows are indexed by MenuStatusID and must stay in that enum's order. Columns follow the
        /// six tree context-menu items in order: add playlist, add simple playlist, add profile,
        /// paste, delete, rename. TreeView_ItemRightClick indexes [row, item] for every menu item,
        /// so a seventh item needs a seventh column. Paste and, for profiles not tied to a client,
        /// delete are overridden after the table is applied.
        /// </summary>
        private bool[,] TreeContextMenuStatus =
        {
            {false, false, true, false, false, false},
            {true , true , true, true , false, true },
            {false, false, false, true , false, false},
            {false, true , false, false, true , true },
            {false, false, false, true , true ,  true}
        };

        #region ステータスバー

        // 上部バー（画像込み）
        private static Image TitleStringImageA;
        /// <summary>
        /// Title-string image for the inactive state. TopPanel_Paint centres it with
        /// TitleStringImageDW.
        /// </summary>
        private static Image TitleStringImageD;
        /// <summary>
        /// Tile of the inactive title bar, repeated horizontally by TitleBar. Its height,
        /// TitleBarImageH, sets the height of the title bar rectangle.
        /// </summary>
        private static Image TitleBarImage;
        /// <summary>
        /// Active counterpart of the title tile, drawn through TitleBarA while ActiveF is true.
        /// </summary>
        private static Image TitleBarImageA;
        /// <summary>
        /// Recreated by StaticDataMake on every top-panel resize, so the tiled line spans the
        /// current width.
        /// </summary>
        private MnImageLine TitleBar;
        private MnImageLine TitleBarA;

        // ステータスバー画像(ツリー部)
        private static Image TreeFrameImage;
        /// <summary>
        /// Shadow frame painted around TreeRect at the end of TopPanel_Paint. StaticDataMake builds
        /// it only once a tree scroll view exists.
        /// </summary>
        private MnFrameShadow TreeFrame;
        /// <summary>
        /// Cached height of the title tile, used for both title bar rectangles.
        /// </summary>
        private static int TitleBarImageH;
        /// <summary>
        /// Cached widths of the two title strings. TopPanel_Paint uses them to centre the title: x
        /// = (panel width − image width) / 2.
        /// </summary>
        private static int TitleStringImageAW;
        private static int TitleStringImageDW;

        // 下部バー（画像無し）
        // プロパティバー
        private static Image PropertyBarImage;
        /// <summary>
        /// Active tile of the property bar, drawn through PropertyBarA while ActiveF is true.
        /// </summary>
        private static Image PropertyBarImageA;
        /// <summary>
        /// Inactive property title. Both title variants are centred with PropertyTitleW, which is
        /// taken from this image.
        /// </summary>
        private static Image PropertyTitle;
        private static Image PropertyTitleA;
        private static int PropertyTitleW;
        /// <summary>
        /// Height of the property bar tiles. It sets the bar rectangle made in StaticDataMakeProp.
        /// </summary>
        private static int PropertyBarImageH;
        /// <summary>
        /// Recreated by StaticDataMakeProp on each property-panel resize. Its rectangle uses
        /// TopPanel's width, not PropertyPanel's.
        /// </summary>
        private MnImageLine PropertyBar;
        private MnImageLine PropertyBarA;
        #endregion

        #region タイトル文字列

        /// <summary>
        /// These captions and button labels are static: they are read from resources once, in the
        /// static constructor, and every instance shares them.
        /// </summary>
        private static string MESSAGETITLE;
        private static string ERRORTITLE;
        private static string INFOTITLE;
        private static string WARNINGTITLE;
        private static string OKBTN;
        private static string CANCELBTN;
        #endregion

        #region コントロール
        /// <summary>
        /// Tree shown on tab 0 and filled by TreeData. TreeView_ItemRightClick always disables the
        /// add-profile item of its menu.
        /// </summary>
        private MNTreeView TreeView;
        /// <summary>
        /// Scroll host of TreeView. tabView shows it as tab object 0.
        /// </summary>
        private MnTreeSclView TreeSclView;
        /// <summary>
        /// TreeData.CurClientID is the client this tree was built for. SetClientBtn compares it
        /// with the selected client to decide whether to schedule a rebuild.
        /// </summary>
        private PListTreeData TreeData; // ツリーデータ

        /// <summary>
        /// Tree shown on tab 1, with the same look and event handlers as TreeView.
        /// </summary>
        private MNTreeView TreeViewAll;
        private MnTreeSclView TreeSclViewAll;
        /// <summary>
        /// The constructor sets its AssignProfileOnlyFlag to false after creating it.
        /// </summary>
        private PListTreeData TreeDataAll; // ツリーデータ

        /// <summary>
        /// Shows the profile list, a profile's playlists or a playlist's tracks, depending on
        /// CurTreeObjID. Each row's data value is an object ID, which the delete, cut and drop
        /// paths pass on.
        /// </summary>
        private MnListView TrackList; // 楽曲リスト
        /// <summary>
        /// Scroll host of TrackList. Its vertical bar's ScrollChange refreshes link status for the
        /// visible rows.
        /// </summary>
        private MnVirtualScrollView TrackListScl;
        /// <summary>
        /// Binds TrackList to a collection. CurrentTracks selects the collection, InitData refills
        /// the rows in collection order, and TitleSortAscend shows them sorted by title.
        /// </summary>
        private PlistTrackData TracklistData; 

        /// <summary>
        /// Two-column property list of the object picked in the track list. CopyData copies its
        /// selected row.
        /// </summary>
        private MnListView ProListView; // プロパティリスト
        private MnVirtualScrollView ProSclView;
        /// <summary>
        /// InitData empties the property list, and PropDataSet fills it from one object.
        /// </summary>
        private PropertyList ProListMan;

        /// <summary>
        /// Editable dropdown. Picking an entry switches the client; the text box renames the
        /// current client through WriteCXName.
        /// </summary>
        private MnEditDropDown CxSelBtn; // CX選択
        /// <summary>
        /// Handled on click, in Btn_MnButtonClickEvent.
        /// </summary>
        private MnButton PListNew; // プレイリスト新規作成
        /// <summary>
        /// Handled on its end event, in Btn_MnButtonEndEvent. TreeView_Paint enables or disables it
        /// on every tree repaint.
        /// </summary>
        private MnButton PlistTrash; // ゴミ箱
        /// <summary>
        /// Dropdown whose selected index picks the action in MenuBtn_MenuSelect.
        /// </summary>
        private MnDropDown MenuBtn; // メニューボタン

        /// <summary>
        /// Title bar above the track list with sort buttons. Its SortStatus, one of NOMAL, DOWN or
        /// UP, decides whether refreshes use InitData or a title sort.
        /// </summary>
        private MnSingleBarBtn SingleBtn;
        #endregion

        #region その他

        /// <summary>
        /// All library access goes through this object: object lookups, client and profile
        /// collections, the player's current tracks, playback commands and the cut buffer.
        /// </summary>
        private MLibVirtual MLibV; // バーチャルマネージャークラス

        private ToolTip ScreenTool; // 各ボタンのマウスオーバー表示用

        /// <summary>
        /// Index into MLibV.AllClients, not an object ID. SetClientBtn clamps it when clients
        /// disappear, and CXSelectTime_Tick reads it without a range check.
        /// </summary>
        private int CurClient; // カレントクライアント番号
        /// <summary>
        /// A negative value means the profile list is shown (see TrackListUpdate). Several actions
        /// also reject 0.
        /// </summary>
        private int CurTreeObjID; // カレントノード（オブジェクトID）
        /// <summary>
        /// Widest tree node, as last reported by TreeSize. TopPanel_Resize compares it with the
        /// view width.
        /// </summary>
        private int NodeWidth; // ノードの長さ

        /// <summary>
        /// Wait dialog without a stop button. ExecDlgModalOpen shows it modally, and
        /// ObjCollect_AsyncProc closes it through ExecDlgModalClose.
        /// </summary>
        private AnimetionDlg exedlg; //アニメーションダイアログ
        /// <summary>
        /// Wait dialog with a stop button. It is used when AsyncStopProcF is set, that is, for the
        /// track-adding operations that register AsyncProcCollect.
        /// </summary>
        private AnimetionDlg exeStopdlg; //アニメーションダイアログ

        // ThreadProcで作られたオブジェクトを取得
        private ObjectCollection AsyncProcCollect;
        /// <summary>
        /// Error code of the last finished operation, written by ObjCollect_AsyncProc. The modal
        /// open methods read it after their dialog closes to choose a message.
        /// </summary>
        private ErrorCode AsyncError;
        /// <summary>
        /// Not null only while ExecDlgModalStopOpen waits for an aborted operation to report that
        /// it has finished.
        /// </summary>
        private AutoResetEvent AsyncErrorSetEvent;
        /// <summary>
        /// Set once the user has pressed stop on exeStopdlg. It tells ExecDlgModalStopClose not to
        /// close a dialog that is already gone.
        /// </summary>
        private bool AsyncProcAbortF;

        /// <summary>
        /// True while a stoppable operation uses exeStopdlg instead of exedlg. It selects which
        /// close method acts, and is cleared in ExecDlgModalStopClose.
        /// </summary>
        private bool AsyncStopProcF;

        /// <summary>
        /// Delays showing properties by 500 ms after a line selection, so a run of clicks fills the
        /// property list only once.
        /// </summary>
        private System.Windows.Forms.Timer LineSelectTime;
        /// <summary>
        /// 0-based index of the last selected row, read by LineSelectTime_Tick.
        /// </summary>
        private int FocusLine;

        /// <summary>
        /// 500 ms one-shot timer. SetClientBtn starts it so that both trees are rebuilt for the
        /// selected client on its tick.
        /// </summary>
        private System.Windows.Forms.Timer CXSelectTime;
        #endregion

        #region タブ
        // 現在のタブ取得用
        private ContentTab CurTab;

        /// <summary>
        /// Switches between TreeSclView and TreeSclViewAll. Its TabChange event updates CurTab and
        /// rebuilds the tree now shown.
        /// </summary>
        MnVirtualTabControl tabView;
        #endregion

        // リスナーオブジェクト
        private MNTreeView.ItemEventHandler treeViewSelectHandler;

        /// <summary>
        /// Tree frame rectangle, recomputed by StaticDataMake. TopPanel_Resize places tabView on it
        /// and sizes both tree views from it.
        /// </summary>
        private Rectangle TreeRect;

        // プレイ・ストップイベントを返す
        private PlayStopEventHandler playStopHandler;

        /// <summary>
        /// Backing field of ActiveF. Panel_Enter and Panel_Leave write it directly, because going
        /// through the ActiveF setter would call them again.
        /// </summary>
        private bool activeF;

        /// <summary>
        /// False while a wait dialog is up; every user-action handler returns early while it is
        /// false.
        /// </summary>
        private bool canOperation = true;

        #endregion

        #region アクセサ

        #endregion

        #region イベントハンドラ

        #endregion

        /// <summary>
        /// 静的な画像と文字列の作成
        /// </summary>
        static PListPanel()
        {
            // Every piece below is cut as a rectangle (x, y, width, height) from one of three
            // shared sprite images. The active (A) and inactive (D) title strings differ only in
            // their source row.
            Image TripartitionImage = MnResource.GetPicture("tripartition_png");
            Image ListBarImage = MnResource.GetPicture("list_bar_e_png");
            Image TitleImage = MnResource.GetPicture("title_bar_e_png");

            TitleStringImageA = MnPaintLib.CreateClipImage(TitleImage, 27, 168, 240, 22);
            // Widths and heights are read as soon as each piece is cut and kept in static fields
            // for layout and centring.
            TitleStringImageAW = TitleStringImageA.Width;
            TitleStringImageD = MnPaintLib.CreateClipImage(TitleImage, 27, 144, 240, 22);
            TitleStringImageDW = TitleStringImageD.Width;
            TitleBarImage = MnPaintLib.CreateClipImage(TitleImage, 0, 144, 26, 22);
            TitleBarImageH = TitleBarImage.Height;
            TitleBarImageA = MnPaintLib.CreateClipImage(TitleImage, 0, 168, 26, 22);

            // Tree frame piece, used by StaticDataMake to build TreeFrame.
            TreeFrameImage = MnPaintLib.CreateClipImage(TripartitionImage, 0, 64, 26, 26);

            // Property title pieces. PropertyTitleW is taken from the inactive piece and used to
            // centre both.
            PropertyTitle = MnPaintLib.CreateClipImage(ListBarImage, 704, 0, 88, 22);
            PropertyTitleA = MnPaintLib.CreateClipImage(ListBarImage, 704, 22, 88, 22);
            PropertyTitleW = PropertyTitle.Width;
            PropertyBarImage = MnPaintLib.CreateClipImage(ListBarImage, 0, 48, 26, 22);
            PropertyBarImageA = MnPaintLib.CreateClipImage(ListBarImage, 0, 70, 26, 22);
            PropertyBarImageH = PropertyBarImage.Height;

            // The static constructor runs once before the class is first used, so these strings
            // are read once for all instances.
            MESSAGETITLE = MnResource.GetString("Message");
            ERRORTITLE = MnResource.GetString("CDRip_ErrTitle");
            INFOTITLE = MnResource.GetString("Information_title");
            WARNINGTITLE = MnResource.GetString("Warning_title");
            OKBTN = MnResource.GetString("Dlg_OK");
            CANCELBTN = MnResource.GetString("Dlg_Cancel");
        }

        /// <summary>
        /// 音楽ライブラリーのコンストラクタ
        /// </summary>
        public PListPanel(MLibVirtual mvir, Form parent)
            : base(parent)
        {
            // The status handler stays attached to MLibV. MLibV_TrackStatus moves each call onto
            // the UI thread before touching the list.
            MLibV = mvir;
            MLibV.StatusChg += new MLibVirtual.StatusChgEventHandler(MLibV_TrackStatus);
            // Both wait dialogs are created once here and reused for every operation. exedlg gets
            // an empty second string and exeStopdlg gets the Dlg_Stop string.
            exedlg = new AnimetionDlg(MnResource.GetString("MusicLib_ExeDlgMsg"), "");
            exeStopdlg = new AnimetionDlg(MnResource.GetString("MusicLib_ExeDlgMsg"), MnResource.GetString("Dlg_Stop"));

            // TreeSclView does not exist yet, so only the title bars are built here. TreeRect and
            // TreeFrame are built by a later StaticDataMake, once the trees exist.
            StaticDataMake();
           
            //パーツ作成
            Image PartsDialogImage = MnResource.GetPicture("scroll_png");

            
            //上部パネル

            this.TopPanel.Resize += new EventHandler(this.TopPanel_Resize);


            // パーツ作成
            try
            {
                // MusicLibrary.xml is opened again later for the down panel. Each parts manager
                // reads its own named section of the file.
                Stream xmlData = MnResource.GetXml("MusicLibrary.xml");
                // The stream is only needed while the parts manager reads it and is closed
                // straight after.
                PartsMan = new MnPartsManager(TopPanel, xmlData, "PLTopPanel");
                xmlData.Close();
            }
            catch
            {
                // A failure is only written to the trace; PartsMan then stays null.
                Trace.WriteLine("XMLファイルのOPENに失敗");
            }

            // Part names must match the XML section. The button handlers below switch on the same
            // names ("PLNew", "PLTrash").
            this.CxSelBtn = (MnEditDropDown)PartsMan.GetPartsObj("CXSel");
            // Opening the selector calls SetClientBtn, which re-reads the clients each time.
            this.CxSelBtn.MenuExpand += new MnEditDropDown.MenuExpandEventHandler(this.CxSelBtn_MenuExpand);
            this.PListNew = (MnButton)PartsMan.GetPartsObj("PLNew");
            this.PlistTrash = (MnButton)PartsMan.GetPartsObj("PLTrash");
            this.MenuBtn = (MnDropDown)PartsMan.GetPartsObj("PLMenuSel");

            // The new-playlist button acts on click and the trash button on its end event, so each
            // button has a single action path.
            this.PListNew.MnButtonClickEvent += new EventHandler(this.Btn_MnButtonClickEvent);
            this.PlistTrash.MnButtonEndEvent += new EventHandler(this.Btn_MnButtonEndEvent);

            this.MenuBtn.MenuSelect += new MnDropDown.MenuSelectEventHandler(MenuBtn_MenuSelect);
            this.MenuBtn.ComboBox.DropDown += new EventHandler(ComboBox_DropDown);
            this.MenuBtn.StrReflect = false;
            this.MenuBtn.Combotext = null;
            // The menu button shows its own Btn_Menu label. ComboBox_DropDown replaces the item
            // list each time the menu opens.
            this.MenuBtn.DownButton.ButtonName = MnResource.GetString("Btn_Menu");
            this.MenuBtn.ComboBox.Items.Clear();
            // The order of these items must match the case numbers in MenuBtn_MenuSelect.
            // ComboBox_DropDown rebuilds the list in the same order.
            this.MenuBtn.MenuItems = new string[] { MnResource.GetString("PList_Menu_Trash"),
                                   MnResource.GetString("PList_Menu_NewPlaylist"),
                                   MnResource.GetString("PList_Menu_NewProfile"),
                                   MnResource.GetString("PList_Menu_SimplePlayList"),
                                   MnResource.GetString("PList_Menu_ProfileSetting")};

            // Selector text uses the panel's font and the panel's black text colour.
            this.CxSelBtn.Font = this.TopPanel.Font;
            this.CxSelBtn.ForeColor = ColDef.PANEL_STRING_BLACK;
            // Picking an entry switches client. Typing mirrors the text into the dropdown entry,
            // and leaving the box or pressing enter commits the name through WriteCXName.
            this.CxSelBtn.MenuSelect += new MnEditDropDown.MenuSelectEventHandler(CxSelBtn_MenuSelect);
            this.CxSelBtn.DropTextChangedEvent += new EventHandler(CxSelBtn_DropTextChangedEvent);
            this.CxSelBtn.Leave += new EventHandler(CxSelBtn_Leave);
            this.CxSelBtn.EditEnterEvent += new EventHandler(CxSelBtn_EditEnterEvent);
            
            // The node selection and focus images are cut from this sheet. TreeViewAll later
            // reuses the same Image objects.
            Image MLibImage = MnResource.GetPicture("tripartition_png");
            ///////作成
            TreeView = new MNTreeView();
            // Selected text stays white. The selection box colour swaps between LIST_SEL_BACK and
            // LIST_DSEL_BACK as the tree scroll view gains or loses focus.
            TreeView.StrSelColor = ColDef.BARBTN_STRING_WHITE;
            TreeView.BoxSelColor = ColDef.LIST_DSEL_BACK;
            TreeView.DragOverImage = MnPaintLib.CreateClipImage(MLibImage, 144, 163, 26, 20);
            TreeView.SelectImage = MnPaintLib.CreateClipImage(MLibImage, 144, 79, 26, 20);
            TreeView.SelectNoFocusImage = MnPaintLib.CreateClipImage(MLibImage, 144, 37, 26, 20);
            TreeView.SpecialSelectImage = MnPaintLib.CreateClipImage(MLibImage, 144, 100, 26, 20);
            TreeView.FocusImage = MnPaintLib.CreateClipImage(MLibImage, 144, 58, 26, 20);
            TreeView.NoFocusImage = MnPaintLib.CreateClipImage(MLibImage, 144, 16, 26, 20);
            TreeView.BoxImageF = true;
            // Both trees send rename, selection, drop, size and background events to the same
            // handlers. Handlers that need a particular tree choose it from CurTab.
            TreeView.TreeTextChange += new MNTreeView.TreeTextChangeEventHandler(this.TreeView_TreeTextChange);
            TreeView.ItemSelect += new MNTreeView.ItemEventHandler(this.TreeView_ItemSelect);
            TreeView.TreeDrop += new MNTreeView.TreeDropEventHandler(TreeView_TreeDrop);
            TreeView.TreeSize += new MNTreeView.TreeSizeEventHandler(TreeView_TreeSize);
            TreeView.BackDraw += new MNTreeView.BackDrawEventHandler(TreeView_BackDraw);

            // SclObjWidth is the scrollable content width. TopPanel_Resize and TreeView_TreeSize
            // recompute it from NodeWidth.
            TreeSclView = new MnTreeSclView(TreeView);
            // Position inside the tab page. TreeSclViewAll copies it.
            TreeSclView.Location = new Point(6, 4);
            TreeSclView.TabStop = false;
            TreeSclView.SclObjWidth = 255;
            TreeSclView.BackColor = ColDef.PANEL_TOPBACK;
            TreeSclView.MouseAttach += new MnTreeSclView.MouseAttachEventHandler(Panel_MouseAttach);
            TreeSclView.BackDraw += new MnTreeSclView.BackDrawEventHandler(TreeSclView_BackDraw);
            TreeSclView.Enter += new EventHandler(TreeSclView_Enter);
            TreeSclView.Leave += new EventHandler(TreeSclView_Leave);

            //スクロールバー
            TreeSclView.VsclBar.BackColor = ColDef.PANEL_TOPBACK;
            TreeSclView.HsclBar.BackColor = ColDef.PANEL_TOPBACK;
            //トップボタン画像切り出し
            Image TopBtnImage = MnPaintLib.CreateClipImage(PartsDialogImage,
                0, 0, 12, 40);
            // Scroll-bar pieces for the tree come from the scroll sheet. TreeSclViewAll reuses the
            // same Image objects below.
            TreeSclView.VsclBar.TopBtnSet = TopBtnImage;
            //バトムボタン画像切り出し
            Image BottomBtnImage = MnPaintLib.CreateClipImage(PartsDialogImage,
                12, 0, 12, 40);
            TreeSclView.VsclBar.BottomBtnSet = BottomBtnImage;
            Image SclBarImage = MnPaintLib.CreateClipImage(PartsDialogImage,
                28, 0, 12, 26);
            TreeSclView.VsclBar.SclBarImage = SclBarImage;
            //スクロールボックス
            Image SclBoxImage = MnPaintLib.CreateClipImage(PartsDialogImage,
                44, 0, 12, 26);
            TreeSclView.VsclBar.SclBoxImage = SclBoxImage;
            // End margin of the vertical bar. The track-list and property-list bars use the same
            // value.
            TreeSclView.VsclBar.BarUpDownMagin = 3;

            //水平スクロールバー作成
            Image LeftBtnImage = MnPaintLib.CreateClipImage(PartsDialogImage,
                180, 0, 8, 60);
            TreeSclView.HsclBar.LeftBtnSet = LeftBtnImage;
            Image RightBtnImage = MnPaintLib.CreateClipImage(PartsDialogImage,
                188, 0, 8, 60);
            TreeSclView.HsclBar.RightBtnSet = RightBtnImage;
            Image SclBarImageH = MnPaintLib.CreateClipImage(PartsDialogImage,
                200, 0, 26, 12);
            TreeSclView.HsclBar.SclBarImage = SclBarImageH;
            Image SclBoxImageH = MnPaintLib.CreateClipImage(PartsDialogImage,
                200, 16, 26, 12);
            TreeSclView.HsclBar.SclBoxImage = SclBoxImageH;


            //全プロファイルツリーの作成
            TreeViewAll = new MNTreeView();
            // The second tree copies each setting given to the first, so the two tabs look the
            // same.
            TreeViewAll.StrSelColor = TreeView.StrSelColor;
            TreeViewAll.BoxSelColor = TreeView.BoxSelColor;
            TreeViewAll.DragOverImage = TreeView.DragOverImage;
            TreeViewAll.SelectImage = TreeView.SelectImage;
            TreeViewAll.SelectNoFocusImage = TreeView.SelectNoFocusImage;
            TreeViewAll.SpecialSelectImage = TreeView.SpecialSelectImage;
            TreeViewAll.FocusImage = TreeView.FocusImage;
            TreeViewAll.NoFocusImage = TreeView.NoFocusImage;
            TreeViewAll.BoxImageF = TreeView.BoxImageF;
            TreeViewAll.TreeTextChange += new MNTreeView.TreeTextChangeEventHandler(this.TreeView_TreeTextChange);
            TreeViewAll.ItemSelect += new MNTreeView.ItemEventHandler(this.TreeView_ItemSelect);
            TreeViewAll.TreeDrop += new MNTreeView.TreeDropEventHandler(TreeView_TreeDrop);
            TreeViewAll.TreeSize += new MNTreeView.TreeSizeEventHandler(TreeView_TreeSize);
            TreeViewAll.BackDraw += new MNTreeView.BackDrawEventHandler(TreeView_BackDraw);

            // Its scroll view copies location, tab stop, scroll width, colours and scroll-bar
            // images from TreeSclView.
            TreeSclViewAll = new MnTreeSclView(TreeViewAll);
            TreeSclViewAll.Location = TreeSclView.Location;
            TreeSclViewAll.TabStop = TreeSclView.TabStop;
            TreeSclViewAll.SclObjWidth = TreeSclView.SclObjWidth;
            TreeSclViewAll.BackColor = TreeSclView.BackColor;
            TreeSclViewAll.MouseAttach += new MnTreeSclView.MouseAttachEventHandler(Panel_MouseAttach);
            TreeSclViewAll.BackDraw += new MnTreeSclView.BackDrawEventHandler(TreeSclView_BackDraw);
            TreeSclViewAll.Enter += new EventHandler(TreeSclView_Enter);
            TreeSclViewAll.Leave += new EventHandler(TreeSclView_Leave);

            //スクロールバー
            TreeSclViewAll.VsclBar.BackColor = TreeSclView.VsclBar.BackColor;
            TreeSclViewAll.HsclBar.BackColor = TreeSclView.HsclBar.BackColor;
            //トップボタン画像切り出し
            TreeSclViewAll.VsclBar.TopBtnSet = TreeSclView.VsclBar.TopBtnSet;
            //バトムボタン画像切り出し
            TreeSclViewAll.VsclBar.BottomBtnSet = TreeSclView.VsclBar.BottomBtnSet;
            TreeSclViewAll.VsclBar.SclBarImage = TreeSclView.VsclBar.SclBarImage;
            //スクロールボックス
            TreeSclViewAll.VsclBar.SclBoxImage = TreeSclView.VsclBar.SclBoxImage;
            TreeSclViewAll.VsclBar.BarUpDownMagin = TreeSclView.VsclBar.BarUpDownMagin;

            //水平スクロールバー作成
            TreeSclViewAll.HsclBar.LeftBtnSet = TreeSclView.HsclBar.LeftBtnSet;
            TreeSclViewAll.HsclBar.RightBtnSet = TreeSclView.HsclBar.RightBtnSet;
            TreeSclViewAll.HsclBar.SclBarImage = TreeSclView.HsclBar.SclBarImage;
            TreeSclViewAll.HsclBar.SclBoxImage = TreeSclView.HsclBar.SclBoxImage;

            // Userコントロールの右クリックメニューの作成
            {
                // The item order here fixes the indices used elsewhere: 3 is paste and 4 is delete
                // in TreeView_ItemRightClick, and the columns of TreeContextMenuStatus follow the
                // same order.
                MenuItem[] mi = new MenuItem[]{ 
                    new MenuItem(MnResource.GetString("TreeMenu_AddPlaylist")),
                    new MenuItem(MnResource.GetString("TreeMenu_AddSimplelist")),
                    new MenuItem(MnResource.GetString("TreeMenu_AddProfile")),
                    new MenuItem(MnResource.GetString("TreeMenu_Paste")),
                    new MenuItem(MnResource.GetString("TreeMenu_Delete")),
                    new MenuItem(MnResource.GetString("TreeMenu_Rename"))
                };
                // Handlers are wired by index in menu order. TreeView_ItemRightClick enables the
                // items by the same indices, from the columns of TreeContextMenuStatus.
                mi[0].Click += new EventHandler(this.AddPlaylist_Click);
                mi[1].Click += new EventHandler(this.AddSimplelist_Click);
                mi[2].Click += new EventHandler(this.AddProfile_Click);
                mi[3].Click += new EventHandler(this.Paste_Click);
                mi[4].Click += new EventHandler(this.Delete_Click);
                mi[5].Click += new EventHandler(this.ItemNameEdit_Click);

                // Each tree gets its own ContextMenu built from separate MenuItem objects.
                // TreeView_ItemRightClick updates the items of both menus on every right-click.
                ContextMenu cm = new ContextMenu(mi);
                this.TreeView.CtMenu = cm;

                // Right-clicking a node runs TreeView_ItemRightClick, which sets the items of both
                // trees' menus.
                this.TreeView.ItemRightClick += new MNTreeView.ItemEventHandler(this.TreeView_ItemRightClick);

                // Painting either tree recalculates the trash button state in TreeView_Paint.
                TreeView.Paint += new PaintEventHandler(TreeView_Paint);
            }
            {
                // Same six items and handlers for the second tree. Here the add-profile item
                // follows the table, so it is enabled for the all-profiles entry and for profiles.
                MenuItem[] mi = new MenuItem[]{ 
                    new MenuItem(MnResource.GetString("TreeMenu_AddPlaylist")),
                    new MenuItem(MnResource.GetString("TreeMenu_AddSimplelist")),
                    new MenuItem(MnResource.GetString("TreeMenu_AddProfile")),
                    new MenuItem(MnResource.GetString("TreeMenu_Paste")),
                    new MenuItem(MnResource.GetString("TreeMenu_Delete")),
                    new MenuItem(MnResource.GetString("TreeMenu_Rename"))
                };
                mi[0].Click += new EventHandler(this.AddPlaylist_Click);
                mi[1].Click += new EventHandler(this.AddSimplelist_Click);
                mi[2].Click += new EventHandler(this.AddProfile_Click);
                mi[3].Click += new EventHandler(this.Paste_Click);
                mi[4].Click += new EventHandler(this.Delete_Click);
                mi[5].Click += new EventHandler(this.ItemNameEdit_Click);

                ContextMenu cm = new ContextMenu(mi);
                this.TreeViewAll.CtMenu = cm;

                this.TreeViewAll.ItemRightClick += new MNTreeView.ItemEventHandler(this.TreeView_ItemRightClick);

                TreeViewAll.Paint += new PaintEventHandler(TreeView_Paint);
            }
            //ツリーデータ作成
            TreeData = new PListTreeData(TreeView, MLibV);
            // Both tree-data objects work on MLibV. They fill their tree only when MakeTree or a
            // remake method is called.
            TreeDataAll = new PListTreeData(TreeViewAll, MLibV);
            // This flag is the only setting in which the second tree's data differs from the
            // first's.
            TreeDataAll.AssignProfileOnlyFlag = false;

            // CX初期片付け
            CurClient = 0;
            // Changing the height raises Resize, which lays out the parts built so far. tabView
            // does not exist yet, so its layout waits for a later resize.
            TopPanel.Height = 262;
            
            //タブビューの作成
            tabView = new MnVirtualTabControl();
            // Starting position only. TopPanel_Resize later sets tabView's location and size to
            // TreeRect.
            tabView.Location = new Point(7, 29);
            tabView.PanelLocation = new Point(5, 29);
            tabView.BackColor = ColDef.PANEL_TOPBACK;
            // tabView_TabChange updates CurTab, sets CurTreeObjID to -1 and rebuilds the tree now
            // shown.
            tabView.TabChange += new NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnVirtualTabControl.TabChangeEventHandler(tabView_TabChange);
            // Two tab names, one for each ContentTab value.
            tabView.TabName = new string[]{
                MnResource.GetString("MusicLib_ProfileTab0"),
                MnResource.GetString("MusicLib_ProfileTab1")
            };

            Image TabImage = MnResource.GetPicture("tripartition_png");
            // Left, centre and right pieces of a tab in the on, on-with-focus and off states, all
            // cut from the tripartition sheet.
            tabView.OnBarLeft = MnPaintLib.CreateClipImage(TabImage, 0, 152, 26, 23);
            tabView.OnBarLeftFocus = MnPaintLib.CreateClipImage(TabImage, 0, 176, 26, 23);
            tabView.OffBarLeft = MnPaintLib.CreateClipImage(TabImage, 0, 104, 26, 23);
            tabView.OnBarCenter = MnPaintLib.CreateClipImage(TabImage, 32, 152, 26, 23);
            tabView.OnBarCenterFocus = MnPaintLib.CreateClipImage(TabImage, 32, 176, 26, 23);
            tabView.OffBarCenter = MnPaintLib.CreateClipImage(TabImage, 32, 104, 26, 23);
            tabView.OnBarRight = MnPaintLib.CreateClipImage(TabImage, 64, 152, 26, 23);
            tabView.OnBarRightFocus = MnPaintLib.CreateClipImage(TabImage, 64, 176, 26, 23);
            tabView.OffBarRight = MnPaintLib.CreateClipImage(TabImage, 64, 104, 26, 23);
            tabView.frameimg = MnPaintLib.CreateClipImage(TabImage, 0, 64, 26, 26);
            tabView.shadowimg = MnPaintLib.CreateClipImage(TabImage, 0, 91, 26, 8);

            // Starts on the Assign tab, matching CurTab, which is set further down.
            tabView.OnTab = (int)ContentTab.Assign;
            // Two tabs, matching the two names and the two tab objects.
            tabView.TabNum = 2;
            tabView.PanelLocation = new Point(8, 29);
            //タブオブジェクトを指定
            ArrayList TabObjArray = new ArrayList();
            // Order matters: index 0 must be the assigned tree and index 1 the all-profiles tree,
            // matching ContentTab.
            TabObjArray.Add(new MnVirtualTabControl.TabObjParam(false, TreeSclView));
            TabObjArray.Add(new MnVirtualTabControl.TabObjParam(false, TreeSclViewAll));
            tabView.TabObje = TabObjArray;

            // Added to TopPanel now. Its size is set by the next top-panel resize that runs while
            // tabView exists.
            TopPanel.Controls.Add(tabView);


            //下部パネル
            this.DownPanel.Resize += new EventHandler(this.DownPanel_Resize);
            try
            {
                // The file is read again from the start, this time for the down panel's section.
                Stream xmlData = MnResource.GetXml("MusicLibrary.xml");
                PartsMan2 = new MnPartsManager(DownPanel, xmlData, "PLDownPanel");
                xmlData.Close();
            }
            catch
            {
                Trace.WriteLine("XMLファイルのOPENに失敗");
            }
            StaticDataMakeDown();
            // 楽曲リストの作成

            TrackList = new MnListView();
            // Line-first display mode. ProListView uses the same mode.
            TrackList.LineMode = MnList.DispMode.LINE_FIRST;
            // Editing a name cell goes to TrackList_ListTextChange. A line selection goes to
            // DownListView_LineSelect, which starts the property timer.
            TrackList.ListTextChange += new MnListView.ListTextChangeEventHandler(TrackList_ListTextChange);
            TrackList.LineSelect += new MnListView.LineSelectEventHandler(DownListView_LineSelect);
            // Drops onto the list either add tracks or reorder rows, in TrackList_ListDrop.
            TrackList.ListDrop += new MnListView.ListDropEventHandler(TrackList_ListDrop);
            TrackList.DoubleClick += new MnListView.DoubleClickEventHandler(TrackList_DoubleClick);
            TrackList.AllSelect += new MnListView.AllSelectEventHandler(TrackList_AllSelect);

            // The scroll view sits at (3, 28) inside DownPanel, below SingleBtn, which is 22 px
            // high at the top.
            TrackListScl = new MnVirtualScrollView(DownPanel.Controls, TrackList, new Point(3, 28));
            TrackListScl.TabStop = false;
            TrackListScl.MouseAttach += new MnVirtualScrollView.MouseAttachEventHandler(Panel_MouseAttach);

            //スクロールバー
            //トップボタン画像切り出し
            Image ControlTopBtnImage = MnPaintLib.CreateClipImage(PartsDialogImage,
                120, 0, 12, 40);
            // The list's scroll pieces come from another area of the scroll sheet than the tree's.
            // The property list cuts the same regions again.
            TrackListScl.VsclBar.TopBtnSet = ControlTopBtnImage;
            //バトムボタン画像切り出し
            Image ControlBottomBtnImage = MnPaintLib.CreateClipImage(PartsDialogImage,
                132, 0, 12, 40);
            TrackListScl.VsclBar.BottomBtnSet = ControlBottomBtnImage;
            Image ControlSclBarImage = MnPaintLib.CreateClipImage(PartsDialogImage,
                148, 0, 12, 26);
            TrackListScl.VsclBar.SclBarImage = ControlSclBarImage;
            //スクロールボックス
            Image ControlSclBoxImage = MnPaintLib.CreateClipImage(PartsDialogImage,
                164, 0, 12, 26);
            TrackListScl.VsclBar.SclBoxImage = ControlSclBoxImage;
            TrackListScl.VsclBar.BarUpDownMagin = 3;

            // The backgrounds of the list and its bar are painted by base helpers, using the
            // geometry DownPanel_Resize passes to them.
            TrackList.BackDraw += new MnList.BackDrawEventHandler(this.ControlDownPanelPaint);
            TrackListScl.VsclBar.BackDraw += new MnVScrollBar.BackDrawEventHandler(this.ControlDownPanelPaintScl);

            // Scrolling refreshes the link status of the visible rows in VsclBar_ScrollChange.
            TrackListScl.VsclBar.ScrollChange += new MnVScrollBar.ScrollChangeEventHandler(this.VsclBar_ScrollChange);

            // CurrentTracks is assigned later, by TrackListUpdate and by the edit paths.
            TracklistData = new PlistTrackData(TrackList, MLibV);

            // シングルバーボタンの作成
            Image ControlImage = MnResource.GetPicture("list_bar_e_png");
            // Title bar over the track list. TrackListUpdate changes its name to the profile,
            // playlist or track title depending on what is shown.
            SingleBtn = new MnSingleBarBtn();
            SingleBtn.Size = new Size(100, 22);
            SingleBtn.Location = new Point(0, 0);
            SingleBtn.BarName = MnResource.GetString("MusicLib_TitleBarPlaylist");

            // Bar, up, down and normal images, each with an A variant cut from another column for
            // the active state.
            SingleBtn.BarImg = MnPaintLib.CreateClipImage(ControlImage, 220, 0, 26, 132);
            SingleBtn.BarImgA = MnPaintLib.CreateClipImage(ControlImage, 84, 0, 26, 132);
            SingleBtn.UpImg = MnPaintLib.CreateClipImage(ControlImage, 265, 0, 8, 132);
            SingleBtn.UpImgA = MnPaintLib.CreateClipImage(ControlImage, 129, 0, 8, 132);
            SingleBtn.DownImg = MnPaintLib.CreateClipImage(ControlImage, 256, 0, 8, 132);
            SingleBtn.DownImgA = MnPaintLib.CreateClipImage(ControlImage, 120, 0, 8, 132);
            SingleBtn.NomalImg = MnPaintLib.CreateClipImage(ControlImage, 229, 0, 8, 132);
            SingleBtn.NomalImgA = MnPaintLib.CreateClipImage(ControlImage, 93, 0, 8, 132);
            // Sort buttons are shown, starting in the unsorted state.
            SingleBtn.SortBtnVisibleF = true;
            SingleBtn.SortStatus = MnSingleBarBtn.SortBtnStatus.NOMAL;
            SingleBtn.NameCol = ColDef.BARBTN_STRING_WHITE;
            DownPanel.Controls.Add(SingleBtn);
            // SingleBtn_SortStatusChange refuses sorting for simple playlists and for an unknown
            // current object.
            SingleBtn.SortStatusChange += new MnSingleBarBtn.SortStatusChangeEventHandler(SingleBtn_SortStatusChange);

            {
                // タイトル右クリックメニュー作成
                MenuItem[] mi = new MenuItem[]{ 
                    new MenuItem(MnResource.GetString("TreeMenu_Paste")),
                    new MenuItem(MnResource.GetString("TreeMenu_Cut"))
                };
                // Item 0 is paste and item 1 is cut. listContext_Popup enables them by those
                // indices.
                mi[0].Click += new EventHandler(this.Paste_Click);
                mi[1].Click += new EventHandler(this.Cut_Click);

                ContextMenu listItemMenu = new ContextMenu(mi);
                // listContext_Popup runs each time the menu opens and recalculates both items.
                listItemMenu.Popup += new EventHandler(this.listContext_Popup);
                this.TrackList.RightClickMenu = listItemMenu;
            }  
   
            
            //プロパティパネル

            PropertyPanel.Paint += new PaintEventHandler(this.PropertyPanel_Paint);

            // Resizing the property panel resizes its list and rebuilds the property bar.
            PropertyPanel.Resize += new EventHandler(this.PropertyPanel_Resize);

            // The bar rectangles are built before the property list exists, so the first
            // property-panel paint has them.
            StaticDataMakeProp();
            // Read-only property rows. The list has no tab stop until PropertyDispF enables it,
            // and no drop.
            ProListView = new MnListView();
            // 警告がわずらわしいのでここだけDropをOFF
            ProListView.AllowDrop = false;
            ProListView.LineMode = MnList.DispMode.LINE_FIRST;
            ProListView.TabStop = false;
            // Placed at (7, 28) inside PropertyPanel, below the property bar.
            ProSclView = new MnVirtualScrollView(PropertyPanel.Controls, ProListView, new Point(7, 28));
            ProSclView.TabStop = false;
            ProSclView.MouseAttach += new MnVirtualScrollView.MouseAttachEventHandler(Panel_MouseAttach);
            //スクロールバー
            //トップボタン画像切り出し
            ControlTopBtnImage = MnPaintLib.CreateClipImage(PartsDialogImage,
                120, 0, 12, 40);
            ProSclView.VsclBar.TopBtnSet = ControlTopBtnImage;
            //バトムボタン画像切り出し
            ControlBottomBtnImage = MnPaintLib.CreateClipImage(PartsDialogImage,
                132, 0, 12, 40);
            ProSclView.VsclBar.BottomBtnSet = ControlBottomBtnImage;
            ControlSclBarImage = MnPaintLib.CreateClipImage(PartsDialogImage,
                148, 0, 12, 26);
            ProSclView.VsclBar.SclBarImage = ControlSclBarImage;
            //スクロールボックス
            ControlSclBoxImage = MnPaintLib.CreateClipImage(PartsDialogImage,
                164, 0, 12, 26);
            ProSclView.VsclBar.SclBoxImage = ControlSclBoxImage;
            ProSclView.VsclBar.BarUpDownMagin = 3;

            // The backgrounds of the property list and its bar come from base helpers, fed by
            // PropertyPanel_Resize.
            ProListView.BackDraw += new MnList.BackDrawEventHandler(this.ControlPRopPanelPaint);
            ProSclView.VsclBar.BackDraw += new MnVScrollBar.BackDrawEventHandler(this.ControlPRopPanelPaintScl);

            // PropertyList fills ProListView. LineSelectTime_Tick and the InitData calls
            // throughout the class drive it.
            ProListMan = new PropertyList(ProListView);
            {
                // 右クリックメニュー作成
                MenuItem[] mi = new MenuItem[]{ 
                    new MenuItem(MnResource.GetString("TreeMenu_Copy"))
                };
                // The single copy item runs CopyData, which acts only while ProListView has focus.
                mi[0].Click += new EventHandler(this.Copy_Click);

                ContextMenu propMenu = new ContextMenu(mi);
                ProListView.RightClickMenu = propMenu;
            }

            // タイマー作成
            CXSelectTime = new System.Windows.Forms.Timer();
            // The timer must exist before the SetClientBtn call below, because SetClientBtn
            // returns before scheduling the first tree build while CXSelectTime is null.
            CXSelectTime.Interval = 500;
            CXSelectTime.Tick += new EventHandler(CXSelectTime_Tick);

            // Reads the clients and fills the selector. With at least one client whose ID differs
            // from TreeData's, it starts CXSelectTime to build the trees.
            SetClientBtn();

            // Minimum heights of the three panels and default heights of the top and property
            // panels. These fields are inherited from the base panel class.
            TopPanelHMin = 182;
            DownPanelHMin = 90;
            PropPanelHMin = 90;

            TopPanelHDef = 260;
            PropPanelHDef = 200;
            // Matches tabView.OnTab set above.
            CurTab = ContentTab.Assign;



            // Tab order runs: client selector, tabs, new, trash, menu, title bar, track list,
            // property list.
            int	aTabIndex = 0;
            CxSelBtn.TabIndex = aTabIndex;
            ++aTabIndex;
            tabView.TabIndex = aTabIndex;
            ++aTabIndex;
            PListNew.TabIndex = aTabIndex;
            ++aTabIndex;
            PlistTrash.TabIndex = aTabIndex;
            ++aTabIndex;
            MenuBtn.TabIndex = aTabIndex;
            ++aTabIndex;

            SingleBtn.TabIndex = aTabIndex;
            ++aTabIndex;

            TrackListScl.TabIndex = aTabIndex;
            ++aTabIndex;
            ProSclView.TabIndex = aTabIndex;
            ++aTabIndex;

            //生成物を作成

            ScreenTool = new ToolTip();
            // The tooltip is set on both the selector and its down button, so hovering over either
            // shows the same text.
            ScreenTool.SetToolTip(this.CxSelBtn, MnResource.GetString("Tool_CXSel"));
            ScreenTool.SetToolTip(this.CxSelBtn.baseMnButtonDown, MnResource.GetString("Tool_CXSel"));
            ScreenTool.SetToolTip(this.PListNew, MnResource.GetString("Tool_CreateNewPlaylist"));
            ScreenTool.SetToolTip(this.PlistTrash, MnResource.GetString("Tool_Trash"));
            ScreenTool.SetToolTip(this.MenuBtn.DownButton, MnResource.GetString("Tool_Menu"));

            // Created last; DownListView_LineSelect ignores selections while it is still null.
            LineSelectTime = new System.Windows.Forms.Timer();
            LineSelectTime.Interval = 500;
            LineSelectTime.Tick += new EventHandler(this.LineSelectTime_Tick);

        }

        // ボタン操作時の各コントロールの生死を確認する
        private void SetClientBtn()
        {

            // Clients are re-read before the count check, so clients that were removed or added
            // are seen.
            MLibV.Reading(ObjectClass.Client);

            // With no clients, the selector text, both trees, the track list and the property list
            // are emptied. Their client ID is -1.
            if (MLibV.AllClients.Count == 0)
            {
                CxSelBtn.baseMnTextBox.Text = "";
                TreeData.CurClientID = -1;
                TreeDataAll.CurClientID = -1;
                TreeData.MakeTree();
                TreeDataAll.MakeTree();
                TreeView.UpdateDisplayNode();
                TreeViewAll.UpdateDisplayNode();
                TreeView.Invalidate();
                // Only on the Assign tab is the list's collection dropped and CurTreeObjID set to
                // 0, a value that the actions testing for IDs above 0 reject.
                if (CurTab == ContentTab.Assign)
                {
                    TracklistData.CurrentTracks = null;
                    CurTreeObjID = 0;
                }
                TracklistData.InitData();
                ProListMan.InitData();
                CxSelBtn.baseMnButtonDown.ButtonStatus = MnButton.BtnStatus.Normal;
            }

            // The dropdown entries use ClientDispName, while the text box below shows Title1;
            // these are two different client properties.
            CxSelBtn.baseComboBox.Items.Clear();
            string[] items = new string[MLibV.AllClients.Count];
            for (int i = 0; i < MLibV.AllClients.Count; i++)
            {
                items[i] = MLibV.AllClients[i].ClientDispName;
            }
            CxSelBtn.MenuItems = items;
            if (MLibV.AllClients.Count != 0)
            {
                // This clamps the index when clients have disappeared. Example: with 3 clients and
                // CurClient 5, it becomes 2.
                if (CurClient >= MLibV.AllClients.Count)
                {
                    CurClient = MLibV.AllClients.Count - 1;
                }
                // The text box and the dropdown selection both follow the clamped index.
                CxSelBtn.baseMnTextBox.Text = MLibV.AllClients[CurClient].Title1;
                CxSelBtn.baseComboBox.SelectedIndex = CurClient;

                if (CXSelectTime == null)
                {
                    return;
                }
                // The trees are rebuilt only when the selected client differs from the one they
                // show. The rebuild is deferred by CXSelectTime, not done here.
                if (TreeData.CurClientID != MLibV.AllClients[CurClient].ObjectID)
                {
                    // The tick stops the timer, so each start leads to one rebuild of both trees.
                    CXSelectTime.Start();
                }
            }
        }

        /// <summary>
        /// 静的なデータ作成
        /// </summary>
        private void StaticDataMake()
        {
            //上部パネル
            Rectangle TitleRect = new Rectangle(0, 0, Width, TitleBarImageH);
            // The title bar spans this.Width, the width of the whole panel, at the title tile's
            // height.
            TitleBar = new MnImageLine(TitleBarImage, new Size(8, TitleBarImageH), 
                TitleRect, MnImageLine.DrawDirection.Horizon);
            TitleBarA = new MnImageLine(TitleBarImageA, new Size(8, TitleBarImageH), 
                TitleRect, MnImageLine.DrawDirection.Horizon);

            //ステータスバー（ツリー部）
            if (TreeSclView != null)
            {
                // There are 7 px margins left and right; the top edge is at 59 and 43 px are kept
                // below. Example: a 300 × 262 panel gives (7, 59, 286, 160).
                TreeRect = new Rectangle(7, 59, TopPanel.Width - 14, TopPanel.Height - 43 - 59);
                TreeFrame = new MnFrameShadow(TreeFrameImage, 8, TreeRect);
            }

            // When the second tree exists the same rectangle and frame are computed again, so both
            // tabs share one frame.
            if (TreeSclViewAll != null)
            {
                TreeRect = new Rectangle(7, 59, TopPanel.Width - 14, TopPanel.Height - 43 - 59);
                TreeFrame = new MnFrameShadow(TreeFrameImage, 8, TreeRect);
            }
        }

        private void StaticDataMakeDown()
        {
        }

        private void StaticDataMakeProp()
        {
            //下部パネル
            Rectangle PropRect = new Rectangle(0, 0, TopPanel.Width, PropertyBarImageH);
            // The bar rectangle uses TopPanel's width. PropertyPanel_Resize rebuilds it whenever
            // the property panel changes size.
            PropertyBar = new MnImageLine(PropertyBarImage, new Size(8, PropertyBarImageH),
                PropRect, MnImageLine.DrawDirection.Horizon);
            PropertyBarA = new MnImageLine(PropertyBarImageA, new Size(8, PropertyBarImageH),
                PropRect, MnImageLine.DrawDirection.Horizon);
        }

        protected override void TopPanel_Paint(object sender, PaintEventArgs e)
        {
            // The base paint runs first, so the bar, the title and the frame shadow are drawn over
            // it.
            base.TopPanel_Paint(sender, e);
            // ActiveF chooses between the active and inactive bar and title. Panel_Enter and
            // Panel_Leave invalidate TopPanel so this runs again.
            if (ActiveF)
            {
                TitleBarA.LinePaint(e);
                // The title image is centred. Example: a 300 px panel and a 240 px image give x =
                // 30.
                e.Graphics.DrawImage(TitleStringImageA, 
                    (TopPanel.Width - TitleStringImageAW) / 2, 0);
            }
            else
            {
                TitleBar.LinePaint(e);
                e.Graphics.DrawImage(TitleStringImageD, 
                    (TopPanel.Width - TitleStringImageDW) / 2, 0);
            }
            // The frame shadow is drawn last, around TreeRect.
            TreeFrame.ShadowFillPaint(e.Graphics);
        }

        protected override void DownPanel_Paint(object sender, PaintEventArgs e)
        {
            // Adds nothing to the base paint.
            base.DownPanel_Paint(sender, e);
        }

        protected override void PropertyPanel_Paint(object sender, PaintEventArgs e)
        {
            base.PropertyPanel_Paint(sender, e);
            // Same active/inactive choice as the title bar, centred on PropertyPanel's width.
            if (ActiveF)
            {
                PropertyBarA.LinePaint(e);
                e.Graphics.DrawImage(PropertyTitleA, 
                    (PropertyPanel.Width - PropertyTitleW) / 2, 0);
            }
            else
            {
                PropertyBar.LinePaint(e);
                e.Graphics.DrawImage(PropertyTitle, 
                    (PropertyPanel.Width - PropertyTitleW) / 2, 0);
            }
        }

        private void TopPanel_Resize(object sender, EventArgs e)
        {
            //上部パネルサイズ変更
            StaticDataMake();

            // The null checks let this run during construction, while only some controls exist.
            if (CxSelBtn != null)
            {
                // The selector has a fixed position and does not move with the panel size.
                CxSelBtn.Location = new Point(7, 29);
                // The three buttons are anchored to the bottom-right corner, 30 px apart and 37 px
                // above the bottom edge.
                PListNew.Location = new Point(TopPanel.Width - 157, TopPanel.Height - 37);
                PlistTrash.Location = new Point(TopPanel.Width - 127, TopPanel.Height - 37);
                MenuBtn.Location = new Point(TopPanel.Width - 97, TopPanel.Height - 37);
            }

            // tabView takes exactly TreeRect, which StaticDataMake has just computed.
            if (tabView != null)
            {
                tabView.Location = new Point(TreeRect.Location.X, TreeRect.Location.Y);
                tabView.Size = new Size(TreeRect.Width, TreeRect.Height);
            }
            
            if (TreeSclView != null)
            {
                StaticDataMake();
                // Ten px narrower than the frame, and 8 + 26 px shorter, leaving room for the tab
                // bar.
                TreeSclView.Size = new Size(TreeRect.Width - 10, TreeRect.Height - 8-26);
                // When the view is wider than the widest node, the scroll area is the view width
                // minus 20. Otherwise it is the node width, so horizontal scrolling reaches the
                // end of long names. Example: view 276 and nodes 200 give 256.
                if (TreeSclView.Width > NodeWidth)
                {
                    TreeSclView.SclObjWidth = TreeSclView.Width - 20;
                    TreeSclView.Invalidate();
                }
                else
                {
                    TreeSclView.SclObjWidth = NodeWidth;
                    TreeSclView.Invalidate();
                }
            }

            // The second scroll view gets the same size and scroll-width rule, using the shared
            // NodeWidth.
            if (TreeSclViewAll != null)
            {
                StaticDataMake();
                TreeSclViewAll.Size = new Size(TreeRect.Width - 10, TreeRect.Height - 8 - 26);
                if (TreeSclViewAll.Width > NodeWidth)
                {
                    TreeSclViewAll.SclObjWidth = TreeSclViewAll.Width - 20;
                    TreeSclViewAll.Invalidate();
                }
                else
                {
                    TreeSclViewAll.SclObjWidth = NodeWidth;
                    TreeSclViewAll.Invalidate();
                }
            }

            // Both panels repaint with the new geometry.
            TopPanel.Invalidate();
            DownPanel.Invalidate();
        }

        private void DownPanel_Resize(object sender, EventArgs e)
        {
            // Ends any cell edit in progress before the list geometry changes.
            TrackList.EditFinishEnd();
            //下部パネルサイズ変更
            if (SingleBtn != null)
            {
                // The title bar fills the panel width and keeps its 22 px height.
                SingleBtn.Size = new Size(DownPanel.Width, SingleBtn.Height);
            }
            if (TrackListScl != null)
            {
                // 6 + 4 px narrower and 38 px shorter than the panel, leaving room for the title
                // bar. Example: a 400 × 200 panel gives 390 × 162.
                TrackListScl.Size =
                    new Size(DownPanel.Width - 6 - 4, DownPanel.Height - 38);
                // TrackList gets the same size as its scroll view.
                TrackList.Size =
                    new Size(DownPanel.Width - 6 - 4, DownPanel.Height - 38);
            }
            // The second column fills what remains after the first column and 20 px. Example: a
            // 400 px list with a 28 px first column gives 352.
            TrackList.columns[1].width =
                TrackList.Width - (TrackList.columns[0].width + 20);


            StaticDataMakeDown();
            // Background geometry for the list and its bar is rebuilt from the new sizes before
            // the repaint.
            ControlStaticDataMakeDown(TrackListScl.Height, TrackListScl.Width);
            ControlStaticDataMakeDownScl(TrackListScl.VsclBar.Height, 
                TrackListScl.VSclBarWidth);
            DownPanel.Invalidate();
            PropertyPanel.Invalidate();
        }

        private void PropertyPanel_Resize(object sender, EventArgs e)
        {
            //下部パネルサイズ変更
            ProSclView.Size =
                new Size(PropertyPanel.Width - 6 - 8, PropertyPanel.Height - 34);
            // The property list and its scroll view are both 14 px narrower and 34 px shorter than
            // the panel. Example: a 400 × 200 panel gives 386 × 166.
            ProListView.Size =
                new Size(PropertyPanel.Width - 6 - 8, PropertyPanel.Height - 34);

            // The bar is rebuilt, and its rectangle still uses TopPanel's width.
            StaticDataMakeProp();

            // The value column takes the width left after the name column and 20 px, as in the
            // track list.
            ProListView.columns[1].width =
                ProListView.Width - (ProListView.columns[0].width + 20);
            ControlStaticDataMakeProp(ProSclView.Height, ProSclView.Width);
            ControlStaticDataMakePropScl(ProSclView.VsclBar.Height, 
                ProSclView.VSclBarWidth);
            DownPanel.Invalidate();
            PropertyPanel.Invalidate();
        }

        /// <summary>
        /// プレイリスト新規作成ボタン
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_MnButtonClickEvent(object sender, EventArgs e)
        {
            if (!CanOperation)
            {
                return;
            }

            // The names come from the parts XML. Trash is handled on the end event in
            // Btn_MnButtonEndEvent, not here.
            switch (((MnButton)sender).Name)
            {
                // CreatePlaylist adds either a child of the selected profile or a sibling of the
                // selected playlist.
                case "PLNew":
                    CreatePlaylist();
                    break;
                case "PLTrash":
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// リストゴミ箱ボタン
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_MnButtonEndEvent(object sender, EventArgs e)
        {
            if (!CanOperation)
            {
                return;
            }

            switch (((MnButton)sender).Name)
            {
                case "PLTrash":
                    {
                        // Delete acts only while the panel is active and nothing is being edited.
                        // It then picks the tree or the list from LastClickObj.
                        Delete();
                        // The tree repaint also recalculates the trash button through
                        // TreeView_Paint.
                        TreeView.Invalidate();
                    }
                    break;
                default:
                    break;
            }
            // The trash button is put back to Normal whatever the sender was.
            PlistTrash.ButtonStatus = MnButton.BtnStatus.Normal;
        }

        /// <summary>
        /// 処理中モードダイアログ
        /// </summary>
        private void ExecDlgOpen()
        {
            // Input is blocked before the dialog appears. ExecDlgClose releases it after closing.
            CanOperation = false;
            exedlg.ShowAnimetionDlg();
        }

        /// <summary>
        /// 処理中モードダイアログの終了
        /// </summary>
        private void ExecDlgClose()
        {
            exedlg.CloseAnimetionDlg();
            CanOperation = true;
        }

        /// <summary>
        /// 処理中モードダイアログ
        /// </summary>
        private void ExecDlgModalOpen()
        {
            CanOperation = false;
            exedlg.ForegroundWindow();
            // This blocks until ObjCollect_AsyncProc closes the dialog on PROC_TERMINATE. Callers
            // must start the operation with BeginAsyncProc(this) and the handler attached before
            // calling this. Error codes not listed below, including OK, produce no message.
            exedlg.ShowDialog();
            string curText;

            // AsyncError is the code of the operation that closed the dialog. Each listed code
            // gets a warning box (W) or an error box (E).
            switch (AsyncError)
            {
                case ErrorCode.NowPlaying:
                    curText = MnResource.GetString("MusicLib_Err7");
                    MessageBoxDlg mes4 = new MessageBoxDlg(WARNINGTITLE, curText, "W",
                        DialogResult.OK, "", DialogResult.OK, OKBTN);
                    mes4.ShowDialog();
                    break;
                case ErrorCode.NowRipping:
                    curText = MnResource.GetString("MusicLib_Err8");
                    MessageBoxDlg mes5 = new MessageBoxDlg(WARNINGTITLE, curText, "W",
                        DialogResult.OK, "", DialogResult.OK, OKBTN);
                    mes5.ShowDialog();
                    break;
                case ErrorCode.NotDeleteTrackOfAutoImport:
                    curText = MnResource.GetString("AutoImportWarning");
                    MessageBoxDlg mes6 = new MessageBoxDlg(WARNINGTITLE, curText, "W",
                        DialogResult.OK, "", DialogResult.OK, OKBTN);
                    mes6.ShowDialog();
                    break;
                case ErrorCode.NotDeleteDiscOfAutoImport:
                    // 自動登録時のMAX_OVERは限界まで登録するので、もう一度リトライオーバー
                    curText = MnResource.GetString("AutoImportWarning2");
                    MessageBoxDlg mes7 = new MessageBoxDlg(WARNINGTITLE, curText, "W",
                        DialogResult.OK, "", DialogResult.OK, OKBTN);
                    mes7.ShowDialog();
                    break;
                case ErrorCode.ProfileMaxOver:
                    curText = MnResource.GetString("VErr_ProfileMaxOver");
                    MessageBoxDlg mes8 = new MessageBoxDlg(ERRORTITLE, curText, "E",
                        DialogResult.OK, "", DialogResult.OK, OKBTN);
                    mes8.ShowDialog();
                    break;
                case ErrorCode.AlbumMaxOver:
                    curText = MnResource.GetString("VErr_AlbumMaxOver");
                    MessageBoxDlg mes9 = new MessageBoxDlg(ERRORTITLE, curText, "E",
                        DialogResult.OK, "", DialogResult.OK, OKBTN);
                    mes9.ShowDialog();
                    break;
                case ErrorCode.TrackMaxOver:
                    curText = MnResource.GetString("VErr_TrackMaxOver");
                    MessageBoxDlg mes10 = new MessageBoxDlg(ERRORTITLE, curText, "E",
                        DialogResult.OK, "", DialogResult.OK, OKBTN);
                    mes10.ShowDialog();
                    break;

                case ErrorCode.AlreadyExist:
                    curText = MnResource.GetString("VErr_AlreadyExist");
                    MessageBoxDlg mes11 = new MessageBoxDlg(ERRORTITLE, curText, "E",
                        DialogResult.OK, "", DialogResult.OK, OKBTN);
                    mes11.ShowDialog();
                    break;
            }

            return;
        }

        /// <summary>
        /// 処理中モードダイアログの終了
        /// </summary>
        private void ExecDlgModalClose()
        {
            // The termination callback can arrive on a worker thread, so the close is re-run on
            // the dialog's own thread.
            // A dialog closed before has no handle: Windows then reports no InvokeRequired, Mono does.
            if (exedlg.InvokeRequired && exedlg.IsHandleCreated)
            {
                // Invoke blocks the calling thread until the close has run on the dialog's thread,
                // so CanOperation is already true when the callback returns.
                exedlg.Invoke(new InvokeHandlerExecDlgModalClose(ExecDlgModalClose), new object[] { });
                return;
            }

            // With AsyncStopProcF set, the open dialog is exeStopdlg, which ExecDlgModalStopClose
            // closes instead.
            if (!AsyncStopProcF)
            {
                bool dlgOpenF = false;
                // The operation can finish before ShowDialog has made the dialog visible. This
                // waits at most 10 × 100 ms = 1 s for it to appear. A dialog that never became
                // visible is not closed.
                for (int i = 0; i < 10; i++)
                {
                    if (exedlg.Visible)
                    {
                        dlgOpenF = true;
                        break;
                    }
                    System.Threading.Thread.Sleep(100);
                }
                if (dlgOpenF)
                {
                    // Closing ends the ShowDialog call in ExecDlgModalOpen, which then reads
                    // AsyncError.
                    exedlg.Close();
                }
            }
            // Input is re-enabled even when no dialog was closed.
            CanOperation = true;
        }

        /// <summary>
        /// 処理中モードダイアログ止めるボタン
        /// </summary>
        private void ExecDlgModalStopOpen()
        {
            CanOperation = false;
            AsyncProcAbortF = false;
            // Blocks until the stop dialog closes. A result of OK is treated as the stop button
            // and starts the abort path; any other result goes straight to the message.
            DialogResult res = exeStopdlg.ShowDialog();

            if (res == DialogResult.OK)
            {
                // Without a registered collection there is nothing to abort, and the method goes
                // on to the message.
                if (AsyncProcCollect != null)
                {
                    // The event is created only for the abort path. ObjCollect_AsyncProc sets it
                    // only while it is not null.
                    AsyncErrorSetEvent = new AutoResetEvent(false);
                    AsyncErrorSetEvent.Reset();

                    CanOperation = true;
                    // With this flag set, ExecDlgModalStopClose leaves exeStopdlg alone, because
                    // the stop button has already closed it.
                    AsyncProcAbortF = true;
                    // Asks the collection to stop. Its Finished report arrives at
                    // ObjCollect_AsyncProc, which stores AsyncError and then sets the event.
                    AsyncProcCollect.AbortAsyncProc();
                    // This blocks the UI thread with no timeout until ObjCollect_AsyncProc reports
                    // termination. AsyncError is therefore final before the switch below reads it.
                    AsyncErrorSetEvent.WaitOne();
                    // Cleared so that later completions skip the Set call.
                    AsyncErrorSetEvent = null;
                }
            }

            string curText;

            // This list of messages is the same as the one in ExecDlgModalOpen; keep the two
            // switches in step.
            switch (AsyncError)
            {
                case ErrorCode.NowPlaying:
                    curText = MnResource.GetString("MusicLib_Err7");
                    MessageBoxDlg mes4 = new MessageBoxDlg(WARNINGTITLE, curText, "W",
                        DialogResult.OK, "", DialogResult.OK, OKBTN);
                    mes4.ShowDialog();
                    break;
                case ErrorCode.NowRipping:
                    curText = MnResource.GetString("MusicLib_Err8");
                    MessageBoxDlg mes5 = new MessageBoxDlg(WARNINGTITLE, curText, "W",
                        DialogResult.OK, "", DialogResult.OK, OKBTN);
                    mes5.ShowDialog();
                    break;
                case ErrorCode.NotDeleteTrackOfAutoImport:
                    curText = MnResource.GetString("AutoImportWarning");
                    MessageBoxDlg mes6 = new MessageBoxDlg(WARNINGTITLE, curText, "W",
                        DialogResult.OK, "", DialogResult.OK, OKBTN);
                    mes6.ShowDialog();
                    break;
                case ErrorCode.NotDeleteDiscOfAutoImport:
                    // 自動登録時のMAX_OVERは限界まで登録するので、もう一度リトライオーバー
                    curText = MnResource.GetString("AutoImportWarning2");
                    MessageBoxDlg mes7 = new MessageBoxDlg(WARNINGTITLE, curText, "W",
                        DialogResult.OK, "", DialogResult.OK, OKBTN);
                    mes7.ShowDialog();
                    break;
                case ErrorCode.ProfileMaxOver:
                    curText = MnResource.GetString("VErr_ProfileMaxOver");
                    MessageBoxDlg mes8 = new MessageBoxDlg(ERRORTITLE, curText, "E",
                        DialogResult.OK, "", DialogResult.OK, OKBTN);
                    mes8.ShowDialog();
                    break;
                case ErrorCode.AlbumMaxOver:
                    curText = MnResource.GetString("VErr_AlbumMaxOver");
                    MessageBoxDlg mes9 = new MessageBoxDlg(ERRORTITLE, curText, "E",
                        DialogResult.OK, "", DialogResult.OK, OKBTN);
                    mes9.ShowDialog();
                    break;
                case ErrorCode.TrackMaxOver:
                    curText = MnResource.GetString("VErr_TrackMaxOver");
                    MessageBoxDlg mes10 = new MessageBoxDlg(ERRORTITLE, curText, "E",
                        DialogResult.OK, "", DialogResult.OK, OKBTN);
                    mes10.ShowDialog();
                    break;

                case ErrorCode.AlreadyExist:
                    curText = MnResource.GetString("VErr_AlreadyExist");
                    MessageBoxDlg mes11 = new MessageBoxDlg(ERRORTITLE, curText, "E",
                        DialogResult.OK, "", DialogResult.OK, OKBTN);
                    mes11.ShowDialog();
                    break;
            }

            return;
        }

        /// <summary>
        /// 処理中モードダイアログの終了
        /// </summary>
        private void ExecDlgModalStopClose()
        {
            // Same thread hand-off as ExecDlgModalClose, for the stop dialog.
            if (exeStopdlg.InvokeRequired && exeStopdlg.IsHandleCreated)
            {
                exeStopdlg.Invoke(new InvokeHandlerExecDlgModalStopClose(ExecDlgModalStopClose), new object[] { });
                return;
            }

            // Acts only for stoppable operations. After an abort the stop button has already
            // closed the dialog, so only the flags below are reset.
            if (AsyncStopProcF)
            {
                if (!AsyncProcAbortF)
                {
                    bool dlgOpenF = false;
                    for (int i = 0; i < 10; i++)
                    {
                        if (exeStopdlg.Visible)
                        {
                            dlgOpenF = true;
                            break;
                        }
                        System.Threading.Thread.Sleep(100);
                    }
                    if (dlgOpenF)
                    {
                        exeStopdlg.Close();
                    }
                }
            }

            // Both close methods run on every completion, so these resets also put the next
            // operation in the non-stoppable state unless its caller sets AsyncStopProcF again.
            AsyncProcAbortF = false;
            AsyncStopProcF = false;
            CanOperation = true;
        }

        /// <summary>
        /// ツリーデータ削除
        /// </summary>
        private void TreeDelete()
        {
            string curText;
            // Starts as the current object. The playlist branch reuses it for the parent profile's
            // ID.
            int objno = CurTreeObjID;
            System.Windows.Forms.TreeNode srcNode;

            // Every action uses the selection of the tree on the active tab.
            if (CurTab == ContentTab.Assign)
            {
                srcNode = TreeView.SelectedNode;
            }
            else
            {
                srcNode = TreeViewAll.SelectedNode;
            }

            if (srcNode == null)
            {
                return;
            }

            // Lookups by object ID in this class all work this way: a filter on ObjectID equal to
            // the ID, a direct query, and the first result if there is one.
            FilterOperation filop = new FilterOperation(Property.ObjectID, Operator.Equal, CurTreeObjID);
            ObjectCollection objcol = MLibV.Mlib.GetCollectionDirect(filop, null);
            ObjectItem srcObj = null;
            if (objcol != null && objcol.Count > 0)
                srcObj = objcol[0];
            if (srcObj == null)
            {
                return;
            }

            // カレントオブジェクトによって処理をかえる
            if (srcObj.ClassID == ObjectClass.Profile)
            {
                System.Windows.Forms.TreeNode pNode = srcNode.Parent;
                // A top-level profile cannot be deleted on the assigned tab.
                if (pNode == null && CurTab == ContentTab.Assign)
                {
                    // Uses the MusicLib_Err7 text, the same text ProfileDelete shows for a profile
                    // tied to a client.
                    curText = MnResource.GetString("MusicLib_Err7");
                    MessageBoxDlg mnes2 = new MessageBoxDlg(WARNINGTITLE, curText, "W",
                        DialogResult.OK, "", DialogResult.OK, OKBTN);
                    mnes2.ShowDialog();
                    return;
                }
                // OK/Cancel confirmation. Only Cancel stops the delete; any other result goes on.
                curText = MnResource.GetString("MusicLib_DeleteProfile");
                string title = MnResource.GetString("CDRip_ErrTitle");
                MessageBoxDlg mnes = new MessageBoxDlg(INFOTITLE, curText, "I",
                    DialogResult.OK, OKBTN, DialogResult.Cancel, CANCELBTN);
                DialogResult dres = mnes.ShowDialog();
                if (dres == DialogResult.Cancel)
                {
                    return;
                }

                // ProfileDelete still refuses a profile that has client info other than "none".
                ProfileDelete(srcObj);
            }
            else if (srcObj.ClassID == ObjectClass.FavoritePlayList)
            {
                // Favourites cannot be deleted. The method returns before the tree and list are
                // refreshed.
                curText = MnResource.GetString("MusicLib_Err8");
                MessageBoxDlg mes2 = new MessageBoxDlg(WARNINGTITLE, curText, "W",
                    DialogResult.OK, "", DialogResult.OK, OKBTN);
                mes2.ShowDialog();
                return;
            }
            else if (srcObj.ClassID == ObjectClass.NormalPlayList || srcObj.ClassID == ObjectClass.SmartPlayList)
            {
                // Normal and simple playlists share the confirmation text.
                curText = MnResource.GetString("MusicLib_DeletePlaylist");
                string title = MnResource.GetString("CDRip_ErrTitle");
                MessageBoxDlg mnes = new MessageBoxDlg(INFOTITLE, curText, "I",
                    DialogResult.OK, OKBTN, DialogResult.Cancel, CANCELBTN);
                DialogResult dres = mnes.ShowDialog();
                if (dres == DialogResult.Cancel)
                {
                    return;
                }

                System.Windows.Forms.TreeNode pNode = srcNode.Parent;
                // The node of a playlist always has a parent profile node; its Tag holds that
                // profile's object ID. The delete goes through the profile's child collection.
                MNTreeViewNodeTag tag = (MNTreeViewNodeTag)pNode.Tag;
                objno = (int)tag.Tag;
                filop = new FilterOperation(Property.ObjectID, Operator.Equal, objno);
                objcol = MLibV.Mlib.GetCollectionDirect(filop, null);
                if (objcol != null && objcol.Count > 0)
                {
                    ObjectItem parentObj = objcol[0];
                    // The playlist is removed through its parent profile's playlist collection.
                    PlayListCollection ccol = (PlayListCollection)parentObj.ChildItems;

                    //プレイリスト以下のものを配列にセットしておく
                    int[] SelObj = new int[] { CurTreeObjID };

                    // The handler is attached and the async scope opened before the delete call,
                    // so its completion reaches ObjCollect_AsyncProc and closes the dialog opened
                    // next.
                    ccol.AsyncProcEvent += new AsyncProcEventHandler(ObjCollect_AsyncProc);
                    ccol.BeginAsyncProc(this);
                    ccol.DeleteItemsFromObjectID(SelObj);
                    // Blocks until the delete finishes, then shows a message for any listed error.
                    ExecDlgModalOpen();
                }
            }
            // After a delete, the view falls back to the profile list and the parent node is
            // selected.
            CurTreeObjID = -1;
            if (CurTab == ContentTab.Assign)
            {
                TreeView.SelectedNode = srcNode.Parent;
            }
            else
            {
                TreeViewAll.SelectedNode = srcNode.Parent;
                // When the deleted node had no parent, the second tree is given the first tree's
                // selected node.
                if (TreeViewAll.SelectedNode == null && TreeView.SelectedNode != null)
                {
                    TreeViewAll.SelectedNode = TreeView.SelectedNode;
                }
            }
            // The data is read again so that the rebuilt trees do not show the deleted object.
            MLibV.Reading(ObjectClass.Client);
            MLibV.Reading(ObjectClass.PlayList);
            if (MLibV.AllClients.Count > 0)
            {
                if (CurTab == ContentTab.Assign)
                {
                    // Only the tree-data object of the active tab has its client ID refreshed.
                    TreeData.CurClientID = MLibV.AllClients[CurClient].ObjectID;
                }
                else
                {
                    TreeDataAll.CurClientID = MLibV.AllClients[CurClient].ObjectID;
                }
            }

            // ParentObjNo takes TreeData's client ID on both tabs.
            TrackList.ParentObjNo = TreeData.CurClientID;

            if (CurTab == ContentTab.Assign)
            {
                if (srcObj.ClassID == ObjectClass.Profile)
                {
                    // Deleting a profile rebuilds every profile node; deleting a playlist rebuilds
                    // from the selected node, which is now the parent.
                    TreeData.TreeDataRemakeAllProfile();
                }
                else
                {
                    TreeData.TreeDataRemakeSyncro(TreeView.SelectedNode);
                }

                TreeView.Invalidate();
                if (TreeView.Nodes.Count == 0)
                {
                    // With no nodes left, the list rows are removed directly.
                    TrackList.items.Clear();
                }
            }
            else
            {
                if (srcObj.ClassID == ObjectClass.Profile)
                {
                    TreeDataAll.TreeDataRemakeAllProfile();
                    TreeViewAll.UpdateDisplayNode();
                }
                else
                {
                    TreeDataAll.TreeDataRemakeSyncro(TreeViewAll.SelectedNode);
                }
                TreeViewAll.Invalidate();
                if (TreeViewAll.Nodes.Count == 0)
                {
                    TrackList.items.Clear();
                }
            }

            // CurTreeObjID is -1 at this point, so the list reloads as the profile list.
            TrackListUpdate();
        }

        /// <summary>
        /// リストのデータ削除
        /// </summary>
        private void ListDelete()
        {
            // 右リストの削除(複数可の可能性あり)
            // カレントオブジェクトによって処理をかえる
            string curText;

            FilterOperation filop = new FilterOperation(Property.ObjectID, Operator.Equal, CurTreeObjID);
            ObjectItem curObj = null;
            ObjectCollection objcol = MLibV.Mlib.GetCollectionDirect(filop, null);
            if( objcol != null && objcol.Count > 0)
                curObj = objcol[0];
            ArrayList SelectRow;
            // SelectRow holds 0-based row indices. Each row's data is the object ID passed to the
            // delete.
            TrackList.GetSelectline(out SelectRow);
            if (SelectRow.Count == 0)
            {
                return;
            }

            // No object matches CurTreeObjID while the profile list is shown, so the selected rows
            // are profiles here. Each row's data holds an object ID.
            if (curObj == null)   // プロファイルを削除する
            {
                curText = MnResource.GetString("MusicLib_DeleteProfile");
                string title = MnResource.GetString("CDRip_ErrTitle");
                MessageBoxDlg mnes = new MessageBoxDlg(INFOTITLE, curText, "I",
                    DialogResult.OK, OKBTN, DialogResult.Cancel, CANCELBTN);
                DialogResult dres = mnes.ShowDialog();
                if (dres == DialogResult.Cancel)
                {
                    return;
                }

                // Profiles are re-read so that AllProfiles is current before the delete.
                MLibV.Reading(ObjectClass.Profile);
                int[] selarray = new int[SelectRow.Count];
                for (int i = 0; i < SelectRow.Count; i++)
                {
                    // Example: rows 0 and 2 selected, with data 17 and 21, give selarray {17, 21}.
                    selarray.SetValue(TrackList.items[(int)SelectRow[i]].data, i);
                }
                MLibV.AllProfiles.AsyncProcEvent += new AsyncProcEventHandler(ObjCollect_AsyncProc);
                MLibV.AllProfiles.BeginAsyncProc(this);
                MLibV.AllProfiles.DeleteItemsFromObjectID(selarray);
                ExecDlgModalOpen();

                // After the wait, the list shows the profile list again.
                TracklistData.CurrentTracks = MLibV.AllProfiles;
                // This is the same ParentObjNo that TrackListUpdate gives the profile list.
                TrackList.ParentObjNo = -4;
                TracklistData.InitData();
                ProListMan.InitData();

                // プロファイルツリー再読み込み
                TreeData.TreeDataRemakeAllProfile();
                TreeDataAll.TreeDataRemakeAllProfile();
                return;
            }

            if (curObj.ClassID == ObjectClass.Profile)  // プレイリストを削除する
            {
                // The list shows this profile's playlists, so they are deleted through its child
                // collection.
                PlayListCollection profplist = (PlayListCollection)curObj.ChildItems;

                int i;
                // All selected rows are checked before asking for confirmation. One favourite
                // among them cancels the whole delete.
                for (i = 0; i < SelectRow.Count; i++)
                {
                    objcol = null;
                    // Each row's object is looked up. Rows whose object cannot be found are passed
                    // over in this check.
                    int objid = (int)TrackList.items[(int)SelectRow[i]].data;
                    filop = new FilterOperation(Property.ObjectID, Operator.Equal, objid);
                    objcol = MLibV.Mlib.GetCollectionDirect(filop, null);
                    if (objcol != null && objcol.Count > 0)
                    {
                        ObjectItem objitem = objcol[0];
                        if (objitem.ClassID == ObjectClass.FavoritePlayList)
                        {
                            curText = MnResource.GetString("MusicLib_Err8");
                            MessageBoxDlg mes2 = new MessageBoxDlg(WARNINGTITLE, curText, "W",
                                DialogResult.OK, "", DialogResult.OK, OKBTN);
                            mes2.ShowDialog();
                            return;
                        }
                    }
                }

                curText = MnResource.GetString("MusicLib_DeletePlaylist");
                string title = MnResource.GetString("CDRip_ErrTitle");
                MessageBoxDlg mnes = new MessageBoxDlg(INFOTITLE, curText, "I",
                    DialogResult.OK, OKBTN, DialogResult.Cancel, CANCELBTN);
                DialogResult dres = mnes.ShowDialog();
                if (dres == DialogResult.Cancel)
                {
                    return;
                }

                int[] selarray = new int[SelectRow.Count];
                for (int i2 = 0; i2 < SelectRow.Count; i2++)
                {
                    selarray.SetValue(TrackList.items[(int)SelectRow[i2]].data, i2);
                }
                profplist.AsyncProcEvent += new AsyncProcEventHandler(ObjCollect_AsyncProc);
                profplist.BeginAsyncProc(this);
                profplist.DeleteItemsFromObjectID(selarray);
                ExecDlgModalOpen();

                // The active tree's selected node is rebuilt, so the removed playlists leave the
                // tree.
                if (CurTab == ContentTab.Assign)
                {
                    TreeData.TreeDataRemakeSyncro(TreeView.SelectedNode);
                }
                else
                {
                    TreeDataAll.TreeDataRemakeSyncro(TreeViewAll.SelectedNode);
                }
            }
            else if (curObj.ClassID == ObjectClass.NormalPlayList || curObj.ClassID == ObjectClass.FavoritePlayList)	// プレイリストの中の曲を削除
            {
                // The tracks are removed through the playlist's own track collection; this also
                // covers a favourite.
                TrackCollection tcol = (TrackCollection)curObj.ChildItems;

                int[] selarray = new int[SelectRow.Count];
                for (int i = 0; i < SelectRow.Count; i++)
                {
                    selarray.SetValue(TrackList.items[(int)SelectRow[i]].data, i);
                }
                tcol.AsyncProcEvent += new AsyncProcEventHandler(ObjCollect_AsyncProc);
                tcol.BeginAsyncProc(this);
                tcol.DeleteItemsFromObjectID(selarray);
                ExecDlgModalOpen();
            }
            else if (curObj.ClassID == ObjectClass.SmartPlayList)	// シンプルプレイリスト
            {
                // 注意メッセージを出して終了
                curText = MnResource.GetString("MusicLib_Err9");
                // The rows of a simple playlist cannot be removed by hand, and the method returns
                // without a refresh.
                MessageBoxDlg mes5 = new MessageBoxDlg(WARNINGTITLE, curText, "W",
                    DialogResult.OK, "", DialogResult.OK, OKBTN);
                mes5.ShowDialog();
                return;
            }


            // 削除して、リストプロパティもいっしょにでリフレッシュ
            filop = new FilterOperation(Property.ObjectID, Operator.Equal, CurTreeObjID);
            // The object is looked up again after the wait, so the list shows its new children.
            objcol = MLibV.Mlib.GetCollectionDirect(filop, null);
            if( objcol != null && objcol.Count > 0)
            {
                curObj = objcol[0];
                TrackList.ParentObjNo = CurTreeObjID;
                TracklistData.CurrentTracks = curObj.ChildItems;
                // A sorted view is refreshed through TitleSortAscend, not InitData.
                if (SingleBtn.SortStatus == MnSingleBarBtn.SortBtnStatus.NOMAL)
                {
                    TracklistData.InitData();
                }
                else if (SingleBtn.SortStatus == MnSingleBarBtn.SortBtnStatus.DOWN)
                {
                    TracklistData.TitleSortAscend = false;
                }
                else
                {
                    TracklistData.TitleSortAscend = true;
                }
                // The properties are cleared, since the row they showed may be gone.
                ProListMan.InitData();
            }
        }

        /// <summary>
        /// プロファイル削除
        /// </summary>
        /// <param name="obj"></param>
        private void ProfileDelete(ObjectItem obj)
        {
            string curText;

            // プロファイルを削除する
            if (obj.IsNull(Property.ClientInfo) == true || obj.ClientInfo == "none")
            {
                // Profiles with no client info, or with ClientInfo "none", are deleted from
                // AllProfiles.
                ProfileCollection profcol = MLibV.AllProfiles;
                profcol.AsyncProcEvent += new AsyncProcEventHandler(ObjCollect_AsyncProc);

                // A single ID, passed as an array as the multi-row deletes do.
                int[] selarry = new int[] { obj.ObjectID };
                profcol.BeginAsyncProc(this);
                profcol.DeleteItemsFromObjectID(selarry);
                ExecDlgModalOpen();
            }
            else // プロファイルがCXに接続されている
            {
                // A profile tied to a client is refused with a warning, and nothing is deleted.
                curText = MnResource.GetString("MusicLib_Err7");
                MessageBoxDlg mes1 = new MessageBoxDlg(WARNINGTITLE, curText, "W",
                    DialogResult.OK, "", DialogResult.OK, OKBTN);
                mes1.ShowDialog();
            }
        }

        /// <summary>
        /// データ削除（ゴミ箱）
        /// </summary>
        public void Delete()
        {
            // The Delete key is ignored while this panel is not the current one. While any name is
            // being edited, the key is left to the text box.
            if (!ActiveF)	// カレントで無ければ、deleteキーは行なわない
            {
                return;
            }

            if (CxSelBtn.baseMnTextBox.baseTextBox.Focused == true)	// 名前編集中の場合は、名称削除キーの効果
            {
                return;
            }
            if (TrackList.TextEditing == true)	// 右でも同じ
            {
                return;
            }
            if (TreeView.TextEditing == true)	// 左でも同じ
            {
                return;
            }
            if (TreeViewAll.TextEditing == true)	// 左でも同じ
            {
                return;
            }


            // LastClickObj picks the target: the tree's current node, or the selected list rows.
            if (LastClickObj == ClickObject.TREE)
            {
                TreeDelete();
            }
            else
            {
                ListDelete();
            }
        }

        /// <summary>
        /// プレイリストの新規作成
        /// </summary>
        private void CreatePlaylist()
        {
            //カレントオブジェクトのID取得
            FilterOperation filop = new FilterOperation(Property.ObjectID, Operator.Equal, CurTreeObjID);
            ObjectCollection objcol = MLibV.Mlib.GetCollectionDirect(filop, null);
            ObjectItem curObj = null;
            if (objcol != null && objcol.Count > 0)
                curObj = objcol[0];

            // No playlist can be created while the profile list is shown.
            if (CurTreeObjID == -1)
            {
                MessageBoxDlg mes = new MessageBoxDlg(WARNINGTITLE, MnResource.GetString("MusicLib_Err24"), "W", DialogResult.OK, "", DialogResult.OK, OKBTN);
                mes.ShowDialog();
                return;
            }

            // A selected profile gets the new playlist as a child. A selected playlist gets it as
            // a sibling, under its parent profile.
            if (curObj != null && curObj.ClassID == ObjectClass.Profile)
            {
                // Adds to the shown collection, which holds the profile's playlists after
                // TrackListUpdate.
                AddNewPlayList();
                return;
            }

            // With a playlist or favourite selected, a sibling is added through _AddNewPlaylist.
            // With no matching object, such as ID 0, nothing happens.
            if (curObj != null && curObj.ClassID != ObjectClass.Profile)
                _AddNewPlaylist();

        }


        /// <summary>
        /// プレイリストのクリエイト
        /// </summary>
        private void AddNewPlayList()
        {

            // 右にプレイリストを追加する
            string newname = MnResource.GetString("PList_PlaylistDefault");

            // A normal playlist named from PList_PlaylistDefault, with an empty second string.
            PlayListParam pParam = new PlayListParam(ObjectClass.NormalPlayList, newname, "");

            // Requires the shown list to be a profile's playlists, which is what TrackListUpdate
            // loads when a profile is selected.
            PlayListCollection pcol = (PlayListCollection)TracklistData.CurrentTracks;
            pcol.AsyncProcEvent += new AsyncProcEventHandler(ObjCollect_AsyncProc);
            pcol.BeginAsyncProc(this);
            pcol.AddItem(pParam);
            ExecDlgModalOpen();

            // On any error the tree and the list are left as they were. ExecDlgModalOpen has
            // already shown a message if the code is one it lists.
            ErrorCode err = pcol.GetLastError();
            if (err != ErrorCode.NoError)
            {
                return;
            }
            // The new playlist is taken to be the last item of the collection.
            PlayList p = (PlayList)pcol[pcol.Count - 1];

            // ParentObjNo is the profile whose playlists are listed, so the tree's current object
            // moves back to that profile.
            CurTreeObjID = TrackList.ParentObjNo;
            // Only the active tab's tree is rebuilt, and only while it has a selected node.
            if (CurTab == ContentTab.Assign)
            {
                if (TreeView.SelectedNode != null)
                {
                    TreeData.TreeDataRemakeSyncro(TreeView.SelectedNode);
                    // ExpandNodeFromObjID is given the new playlist's ID after the profile node is
                    // rebuilt.
                    TreeData.ExpandNodeFromObjID(p.ObjectID);
                }
            }
            else
            {
                if (TreeViewAll.SelectedNode != null)
                {
                    TreeDataAll.TreeDataRemakeSyncro(TreeViewAll.SelectedNode);
                    TreeDataAll.ExpandNodeFromObjID(p.ObjectID);
                }
            }

            // Refills the list, which now includes the new playlist.
            TracklistData.InitData();
            ProListMan.InitData();
        }


        /// <summary>
        /// ツリーの右クリックでのプレイリストの追加
        /// </summary>
        private void _AddNewPlaylist()
        {
            // 右にプレイリストを追加する
            string newname = MnResource.GetString("PList_PlaylistDefault");
            PlayListParam pParam = new PlayListParam(ObjectClass.NormalPlayList, newname, "");

            TreeNode curnode;
            if (CurTab == ContentTab.Assign)
            {
                curnode = TreeView.SelectedNode;
            }
            else
            {
                curnode = TreeViewAll.SelectedNode;
            }
            // The selected node must be a playlist with a parent profile node.
            TreeNode parentnode = curnode.Parent;
            MNTreeViewNodeTag tag = (MNTreeViewNodeTag)parentnode.Tag;
            // The Tag inside the node tag is the parent profile's object ID.
            int obj_no = (int)tag.Tag;

            FilterOperation filop = new FilterOperation(Property.ObjectID, Operator.Equal, obj_no);
            ObjectCollection objcol = MLibV.Mlib.GetCollectionDirect(filop, null);
            ObjectItem parentobj = null;
            if (objcol != null && objcol.Count > 0)
                parentobj = objcol[0];
            else
                return;

            // The playlist is added to the parent profile's children, not to the shown collection.
            PlayListCollection pcol = (PlayListCollection)parentobj.ChildItems;
            pcol.AsyncProcEvent += new AsyncProcEventHandler(ObjCollect_AsyncProc);
            pcol.BeginAsyncProc(this);
            pcol.AddItem(pParam);
            ExecDlgModalOpen();

            if (pcol.GetLastError() == ErrorCode.NoError)
            {
                //生成したオブジェクトのデータを取得する
                PlayList p = (PlayList)pcol[pcol.Count - 1];

                if (CurTab == ContentTab.Assign)
                {
                    // Selection moves to the parent profile's node, and the list then shows that
                    // profile's playlists.
                    TreeView.SelectedNode = parentnode;
                }
                else
                {
                    TreeViewAll.SelectedNode = parentnode;
                }

                if (MLibV.AllClients.Count > 0)
                {
                    if (CurTab == ContentTab.Assign)
                    {
                        TreeData.CurClientID = MLibV.AllClients[CurClient].ObjectID;
                    }
                    else
                    {
                        TreeDataAll.CurClientID = MLibV.AllClients[CurClient].ObjectID;
                    }
                }
                // The list now belongs to the parent profile.
                TrackList.ParentObjNo = obj_no;
                if (CurTab == ContentTab.Assign)
                {
                    TreeData.TreeDataRemakeSyncro(TreeView.SelectedNode);
                    // Here the parent profile's ID, not the new playlist's, is passed to
                    // ExpandNodeFromObjID.
                    TreeData.ExpandNodeFromObjID(obj_no);
                }
                else
                {
                    TreeDataAll.TreeDataRemakeSyncro(TreeViewAll.SelectedNode);
                    TreeDataAll.ExpandNodeFromObjID(obj_no);
                }

                // CurTreeObjID follows the selection to the parent profile.
                CurTreeObjID = obj_no;

                ObjectCollection plist = parentobj.ChildItems;
                TracklistData.CurrentTracks = plist;

                TracklistData.InitData();
                ProListMan.InitData();
            }
        }

        /// <summary>
        /// クライアントの追加
        /// </summary>
        private void AddProfile()
        {
            // Profiles can only be added on the all-profiles tab.
            if (CurTab == ContentTab.Assign)
            {
                MessageBoxDlg mes = new MessageBoxDlg(WARNINGTITLE, MnResource.GetString("MusicLib_Err27"), "W", DialogResult.OK, "", DialogResult.OK, OKBTN);
                mes.ShowDialog();
                return;
            }
            // The count taken before adding sets the number in the default name.
            int cnt = MLibV.AllProfiles.Count;

            string name;
            name = MnResource.GetString("MusicLib_ProfileDefault");
            // The default name gets a two-digit sequence number. Example: with 4 profiles the
            // suffix is "05"; 100 or more gives three digits.
            name += string.Format("{0:D2}", cnt + 1);
            // A profile with the default name and an empty second string.
            ProfileParam p = new ProfileParam(name, "");
            MLibV.AllProfiles.AsyncProcEvent += new AsyncProcEventHandler(ObjCollect_AsyncProc);
            MLibV.AllProfiles.BeginAsyncProc(this);
            MLibV.AllProfiles.AddItem(p);
            ExecDlgModalOpen();
            ErrorCode err = MLibV.AllProfiles.GetLastError();

            if (err == ErrorCode.NoError)
            {
                // The added profile is read back so the lists created with it can be renamed.
                Profile addProfile = (Profile)MLibV.AllProfiles.GetLastAddItem();
                if (addProfile == null)
                {
                    return;
                }

                //最新名称を取得する
                {
                    PlayListCollection childCol = (PlayListCollection)addProfile.ChildItems;

                    // The lists created with the new profile get localised titles by class and
                    // search condition. Update then stores them.
                    for (int i = 0; i < childCol.Count; i++)
                    {
                        if (childCol[i].ClassID == ObjectClass.FavoritePlayList)
                        {
                            childCol[i].Title1 = MnResource.GetString("PList_FavoriteString");

                        }
                        else if (childCol[i].ClassID == ObjectClass.SmartPlayList)
                        {
                            if (childCol[i].SearchCondition.Condition == CollectCondition.WhatsNewSongs)
                            {
                                childCol[i].Title1 = MnResource.GetString("PList_SimpleListWhatnew");
                            }
                            else if (childCol[i].SearchCondition.Condition == CollectCondition.BestListenSongs)
                            {
                                childCol[i].Title1 = MnResource.GetString("PList_SimpleListMyBest");
                            }
                            else if (childCol[i].SearchCondition.Condition == CollectCondition.NonListenSongs)
                            {
                                childCol[i].Title1 = MnResource.GetString("PList_SimplePlaylistNeverPlay");
                            }
                            else if (childCol[i].SearchCondition.Condition == CollectCondition.RecentlyListenSongs)
                            {
                                childCol[i].Title1 = MnResource.GetString("PList_SimpleListRecentlyplay");
                            }
                        }
                    }
                    // A single Update stores all the title changes of the children.
                    childCol.Update();
                }
            }
            // The trees are not rebuilt when the profile could not be added because of these
            // limits.
            if( err != ErrorCode.ProfileMaxOver && err != ErrorCode.MaxOver )
            {
                // The list's parent is reset to TreeData's client ID before both trees are
                // rebuilt.
                TrackList.ParentObjNo = TreeData.CurClientID;
                TreeData.TreeDataRemakeAllProfile();
                TreeDataAll.TreeDataRemakeAllProfile();
                TracklistData.InitData();
                ProListMan.InitData();
            }
        }

        private void MenuBtn_MenuSelect(object sender, MnDropDown.MenuSelectEventArgs e)
        {
            if (!CanOperation)
            {
                return;
            }

            // Indices follow MenuBtn.MenuItems: 0 trash, 1 new playlist, 2 new profile, 3 simple
            // playlist, 4 profile settings.
            switch (e.MenuNumber)
            {
                case 0:		// ゴミ箱
                    Delete();
                    break;
                case 1:		// プレイリスト作成
                    CreatePlaylist();
                    break;
                case 2:		// クライアントの追加
                    AddProfile();
                    break;
                case 3:		// シンプルプレイリスト
                    {
                        // Only values above 0 are accepted; the profile list and 0 are rejected.
                        if (CurTreeObjID > 0)
                        {
                            // Edits the current simple playlist, or creates one under the current
                            // object.
                            MakeSimplePlaylist();
                        }
                        else
                        {
                            MessageBoxDlg mes = new MessageBoxDlg(WARNINGTITLE, MnResource.GetString("MusicLib_Err18"), "W",
                                DialogResult.OK, "", DialogResult.OK, OKBTN);
                            mes.ShowDialog();
                        }
                    }
                    break;
                case 4:		// プロファイル設定
                    {
                        MLibV.Reading(ObjectClass.Client);
                        MLibV.Reading(ObjectClass.Profile);
                        // Profile settings need at least one client.
                        if (MLibV.Mlib.AllClients.ChildList.Count != 0)
                        {
                            ProfileSettings proSet = new ProfileSettings(MLibV, CurClient);
                            DialogResult dres = proSet.ShowDialog();
                            // Only OK re-reads the data and rebuilds both trees, the list and the
                            // client selector.
                            if (dres == DialogResult.OK)
                            {
                                MLibV.Reading(ObjectClass.Client);
                                MLibV.Reading(ObjectClass.PlayList);

                                TreeData.MakeTree();
                                TreeDataAll.MakeTree();
                                TracklistData.InitData();
                                ProListMan.InitData();
                                // Refills the selector and, if the selected client differs from
                                // the tree's, schedules another tree build.
                                SetClientBtn();
                            }
                        }
                    }
                    break;
                default:
                    break;
            }
            // Both trees repaint after any menu action, which also refreshes the trash button.
            TreeView.Invalidate();
            TreeViewAll.Invalidate();
        }

        private void MakeSimplePlaylist()
        {
            // カレントがシンプルプレイリストならデータを渡す
            ObjectItem currentSearchObj = null;
            int parentID;
            TreeNode parentNode;
            SmartCondition smcd = null;
            // Set when the simple playlist being edited is the one playing, so a changed condition
            // stops playback first.
            bool stopValueF = false;

            FilterOperation filop = new FilterOperation(Property.ObjectID, Operator.Equal, CurTreeObjID);
            ObjectItem curitem = null;
            ObjectCollection objcol = MLibV.Mlib.GetCollectionDirect(filop, null);
            if( objcol != null && objcol.Count > 0)
                curitem = objcol[0];
            else
                return;

            // A simple playlist is edited in place, and a profile becomes the parent of a new one;
            // in both cases the selected node is the node to rebuild.
            if (curitem.ClassID == ObjectClass.SmartPlayList || curitem.ClassID == ObjectClass.Profile)
            {
                parentID = CurTreeObjID;
                if (CurTab == ContentTab.Assign)
                {
                    parentNode = TreeView.SelectedNode;
                }
                else
                {
                    parentNode = TreeViewAll.SelectedNode;
                }

                // The condition is cloned, so after the dialog it can be compared with the stored
                // one to tell whether it was changed.
                if (curitem.ClassID == ObjectClass.SmartPlayList)
                {
                    smcd = (SmartCondition)curitem.SearchCondition.Clone();

                    // 再生中のリストの条件変更で、停止したことを渡すためのチェック
                    if (MLibV.Mlib.CurrentTrackCollection != null
                        && parentID == MLibV.Mlib.CurrentTrackCollection.ParentObjectID
                        && MLibV.Mlib.CurrentTrackCollection.Status != PlayStatus.Stopped)
                    {
                        stopValueF = true;
                    }
                }
            }
            else
            {
                // For any other object, the new simple playlist goes under the parent profile of
                // the selected node.
                if (CurTab == ContentTab.Assign)
                {
                    // The active tree must have a selected node, whose parent is taken as the
                    // profile node.
                    parentNode = TreeView.SelectedNode.Parent;
                    // The parent's object ID is read from the node by the tree-data object.
                    parentID = TreeData.GetObjIDFromTreeNode(parentNode);
                }
                else
                {
                    parentNode = TreeViewAll.SelectedNode.Parent;
                    parentID = TreeDataAll.GetObjIDFromTreeNode(parentNode);
                }
            }

            //条件入力ダイアログの立ち上げ
            SimplePlaylist spDlg = new SimplePlaylist(MLibV, parentID);

            // SimplePlaylistコンストラクタ内で処理を続けるか判断したい時がある
            if (!spDlg.InitProcess)
            {
                return;
            }
            DialogResult dres = spDlg.ShowDialog();


            if (dres == DialogResult.OK)
            {
                // smcd is set only when an existing simple playlist was opened. Null means a new
                // list was made under parentID.
                if (smcd != null)
                {
                    filop = new FilterOperation(Property.ObjectID, Operator.Equal, CurTreeObjID);
                    objcol = MLibV.Mlib.GetCollectionDirect(filop, null);
                    if( objcol != null && objcol.Count > 0 )
                        currentSearchObj = objcol[0];
                    else
                        return;

                    // Conditions are compared by their string form; unchanged conditions leave the
                    // list as it is.
                    if (!smcd.ToString().Equals(currentSearchObj.SearchCondition.ToString()))
                    {
                        if (stopValueF)
                        {
                            // Playback is stopped through the Stop button path, which raises
                            // PlayStop when the stop succeeds.
                            RunBtnPanel.BtnClickEventArgs args = new RunBtnPanel.BtnClickEventArgs("Stop");
                            RunButtonClick(this, args);
                        }
                        // The condition changed, so the children are fetched again asynchronously
                        // behind the wait dialog.
                        currentSearchObj.AsyncProcEvent += new AsyncProcEventHandler(ObjCollect_AsyncProc);
                        // A false return is tried once more, then falls back to ChildItems without
                        // waiting.
                        if (currentSearchObj.GetAsyncChildItems(this))
                        {
                            ExecDlgModalOpen();
                            // LastChildItems holds the result of the fetch that just finished.
                            TracklistData.CurrentTracks = currentSearchObj.LastChildItems;
                        }
                        else if (currentSearchObj.GetAsyncChildItems(this))
                        {
                            ExecDlgModalOpen();
                            TracklistData.CurrentTracks = currentSearchObj.LastChildItems;
                        }
                        else
                        {
                            TracklistData.CurrentTracks = currentSearchObj.ChildItems;
                        }
                    }
                }
                else
                {
                    // For a new simple playlist, the list shows the children of the current
                    // object.
                    filop = new FilterOperation(Property.ObjectID, Operator.Equal, CurTreeObjID);
                    objcol = MLibV.Mlib.GetCollectionDirect(filop, null);
                    if( objcol != null && objcol.Count > 0)
                    {
                        currentSearchObj = objcol[0];
                        TracklistData.CurrentTracks = currentSearchObj.ChildItems;
                    }
                    else
                        return;
                }

                if (CurTab == ContentTab.Assign)
                {
                    // The node is the selected one, or its parent for other objects. It is rebuilt
                    // so the new or changed list appears.
                    TreeData.TreeDataRemakeSyncro(parentNode);
                }
                else
                {
                    TreeDataAll.TreeDataRemakeSyncro(parentNode);
                }
                TracklistData.InitData();
                ProListMan.InitData();
            }
        }

        /// <summary>
        /// クライアント変更(cx_select)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CxSelBtn_MenuSelect(object sender, MnEditDropDown.MenuSelectEventArgs e)
        {
            if (!CanOperation)
            {
                return;
            }

            // The name typed for the client being left is stored before CurClient changes.
            WriteCXName(CurClient, CxSelBtn.baseMnTextBox.Text);
            // The menu index becomes the client index.
            CurClient = e.MenuNumber;
            if (MLibV.AllClients.Count > 0)
            {
                // 上を優先に
                TreeData.CurClientID = MLibV.AllClients[CurClient].ObjectID;
                TreeDataAll.CurClientID = MLibV.AllClients[CurClient].ObjectID;
            }
            // Clients are re-read after the rename, then both trees are rebuilt at once rather
            // than through the timer.
            MLibV.Reading(ObjectClass.Client);
            TreeData.MakeTree();
            TreeDataAll.MakeTree();
            TracklistData.InitData();
            TreeView.Invalidate();
            // The stored title is shown again, because WriteCXName may have rejected the typed
            // name.
            CxSelBtn.baseMnTextBox.Text = MLibV.AllClients[CurClient].Title1;	// 戻す(WarningMessageなどあるので
        }

        private void CxSelBtn_DropTextChangedEvent(object sender, EventArgs e)
        {
            // With no clients there is no entry to mirror into.
            if (MLibV.Mlib.AllClients.ChildList.Count == 0)
            {
                return;
            }
            // While the name is typed, the dropdown entry of the current client follows the text;
            // the index is checked against the item count.
            if (CurClient >= 0 && CurClient < CxSelBtn.baseComboBox.Items.Count)
            {
                CxSelBtn.baseComboBox.Items[CurClient] = CxSelBtn.baseMnTextBox.Text;
            }
        }

        private void CxSelBtn_EditEnterEvent(object sender, EventArgs e)
        {
            if (MLibV.Mlib.AllClients.ChildList.Count == 0)
            {
                return;
            }
            // Pressing enter in the text box commits the typed name.
            WriteCXName(CurClient, CxSelBtn.baseMnTextBox.Text);
        }

        private void CxSelBtn_Leave(object sender, EventArgs e)
        {
            if (MLibV.Mlib.AllClients.ChildList.Count == 0)
            {
                return;
            }
            // Leaving the selector also commits the typed name, so a rename is kept when focus
            // moves away.
            WriteCXName(CurClient, CxSelBtn.baseMnTextBox.Text);
        }

        private void WriteCXName(int cxNo, string cxName)
        {
            string curText;
            // cxNo must be a valid index into AllClients.
            Client cx = (Client)MLibV.AllClients[cxNo];
            // An unchanged name writes nothing and shows no message.
            if (cx.Title1 == cxName)
            {
                return;
            }
            if (cx.TitleReadOnly)
            {
                // The message is formatted with the client's TitleLimit.
                curText = string.Format(MnResource.GetString("ClientNameReadOnly"), cx.TitleLimit.ToString());
                MessageBoxDlg mes4 = new MessageBoxDlg(WARNINGTITLE, curText, "W", DialogResult.OK, "", DialogResult.OK, OKBTN);
                mes4.ShowDialog();
                CxSelBtn.baseMnTextBox.Text = cx.Title1;
                return;
            }
            // Another client already shown under this name blocks the rename; clients with
            // CONFIG_CX equal to 1 are not counted.
            FilterOperation filop = new FilterOperation(Property.Title1, Operator.Equal, cxName);
            // Matches clients with this title whose RegistMeans is not 1.
            filop = filop & new FilterOperation(Property.RegistMeans, Operator.NotEqual, 1);
            ObjectCollection checkCol = MLibV.AllClients.GetFilterCollection(filop, null);
            // Only the first match is compared with this client, so a match that is this client
            // passes.
            if (checkCol.Count > 0 && checkCol[0].ObjectID != cx.ObjectID)
            {
                curText = MnResource.GetString("CenterBtnWarning4");
                MessageBoxDlg mes5 = new MessageBoxDlg(WARNINGTITLE, curText, "W",
                    DialogResult.OK, "", DialogResult.OK, OKBTN);
                mes5.ShowDialog();
                CxSelBtn.baseMnTextBox.Text = cx.Title1;
                return;
            }
            string strwork = cxName;
            // Length counts UTF-16 characters. Example: with a limit of 12, a 13-character name is
            // refused.
            if (strwork.Length > cx.TitleLimit)
            {
                curText = string.Format(MnResource.GetString("MusicLib_Err12"), cx.TitleLimit.ToString());
                MessageBoxDlg mes9 = new MessageBoxDlg(WARNINGTITLE, curText, "W",
                    DialogResult.OK, "", DialogResult.OK, OKBTN);
                mes9.ShowDialog();
                CxSelBtn.baseMnTextBox.Text = cx.Title1;
                return;
            }
            //ここで変換可能な文字かどうかをチェック
            byte[] hankaku;
            // Encoding.ASCII turns each non-ASCII character into '?', so the round trip differs
            // exactly when the name has such a character. Example: "Café" comes back as "Caf?" and
            // is refused. A name with a literal '?' is accepted.
            hankaku = System.Text.Encoding.ASCII.GetBytes(strwork);
            string str2 = System.Text.Encoding.ASCII.GetString(hankaku);
            if (strwork.Equals(str2))
            {
                // Every rejection above puts the stored title back in the text box; only this
                // branch writes the new name.
                cx.Title1 = strwork;
                // Update writes the new title through the client collection.
                MLibV.AllClients.Update();
                // The text box is reloaded from the client at CurClient. The three callers all
                // pass CurClient as cxNo.
                CxSelBtn.baseMnTextBox.Text = MLibV.AllClients[CurClient].Title1;	// 戻す(WarningMessageなどあるので
            }
            else
            {
                curText = MnResource.GetString("MusicLib_Err13");
                CxSelBtn.baseMnTextBox.Text = cx.Title1;	// 戻す(入力中のやつをキャンセル
                MessageBoxDlg mes7 = new MessageBoxDlg(WARNINGTITLE, curText, "W",
                    DialogResult.OK, "", DialogResult.OK, OKBTN);
                mes7.ShowDialog();
            }
        }

        private void TreeView_ItemSelect(object sender, MNTreeView.ItemEventArgs e)
        {
            if (!CanOperation)
            {
                return;
            }

            // Marks the tree as the target of Delete.
            LastClickObj = ClickObject.TREE;

            MNTreeData trData = e.treeData;
            MNTreeViewNodeTag tag = (MNTreeViewNodeTag)trData.Tag;
            // The node Tag holds the object ID. The list is reloaded only when the object changes,
            // but the property list is always cleared. The event is passed on to
            // TreeViewSelectEvent subscribers.
            if (CurTreeObjID != (int)tag.Tag)
            {
                CurTreeObjID = (int)tag.Tag;
                // Loads the children of the new object, or the profile list for a negative ID.
                TrackListUpdate();
            }
            ProListMan.InitData();

            if (treeViewSelectHandler != null)
            {
                treeViewSelectHandler(sender, e);
            }
        }

        private void TrackListUpdate()
        {
            // Drop stays allowed except for simple playlists, whose contents come from a search
            // condition.
            bool listCanDrop = true;
            // Any negative ID shows the profile list; ParentObjNo -4 marks it.
            if (CurTreeObjID < 0)	// プロファイル一覧
            {
                // Profiles are re-read before they are shown.
                MLibV.Reading(ObjectClass.Profile);
                TracklistData.CurrentTracks = MLibV.AllProfiles;
                TrackList.ParentObjNo = -4;
                TracklistData.InitData();
                // Profile names can be edited in the list.
                SetListCanEditFlag(true);
                SingleBtn.BarName = MnResource.GetString("MusicLib_TitleBarProfile");
            }
            else
            {
                FilterOperation filop = new FilterOperation(Property.ObjectID, Operator.Equal, CurTreeObjID);
                ObjectCollection objcol = MLibV.Mlib.GetCollectionDirect(filop, null);
                ObjectItem curitme = null;
                if( objcol != null && objcol.Count > 0)
                    curitme = objcol[0];
                // An ID with no object, such as 0, returns here and leaves the rows, the drop
                // flag, the sort state and the bar title unchanged.
                if (curitme == null)
                {
                    return;
                }

                TrackList.ParentObjNo = CurTreeObjID;
                ObjectCollection trackCollection = null;
                if (curitme.ClassID == ObjectClass.SmartPlayList)
                {
                    //GetAsyncChildItemsはプロファイル生成時にダミーとして"---"を入れるので、時間がかかるとそれがめだってしまう。
                    //見た目が悪くなるので、入れるまでに時間がかかった場合のみ、ダミーを挿入をする
                    listCanDrop = false;
                    //コールバックを登録
                    curitme.AsyncProcEvent += new AsyncProcEventHandler(ObjCollect_AsyncProc);
                    if (curitme.GetAsyncChildItems(this))
                    {
                        ExecDlgModalOpen();
                        trackCollection = curitme.LastChildItems;
                    }
                    else if (curitme.GetAsyncChildItems(this))
                    {
                        ExecDlgModalOpen();
                        trackCollection = curitme.LastChildItems;
                    }
                    else
                    {
                        trackCollection = curitme.ChildItems;
                    }
                }
                else
                {
                    trackCollection = curitme.ChildItems;
                }
                TracklistData.CurrentTracks = trackCollection;
                TracklistData.InitData();
                // Only a track collection is handed to the player. The names of playlists are
                // editable in the list, but track rows are not.
                if (trackCollection.CollectionID != ObjectClass.PlayList)
                {
                    // The player's current tracks are replaced whenever a track list is shown, not
                    // only when play is pressed.
                    MLibV.CurrentTracks = (TrackCollection)trackCollection;
                    SetListCanEditFlag(false);
                }
                else
                {
                    SetListCanEditFlag(true);
                }

                // The bar title says playlists under a profile and tracks for any other object.
                if (curitme.ClassID == ObjectClass.Profile)
                {
                    SingleBtn.BarName = MnResource.GetString("MusicLib_TitleBarPlaylist");
                }
                else
                {
                    SingleBtn.BarName = MnResource.GetString("MusicLib_TitleBarTrack");
                }
            }
            TrackList.AllowDrop = listCanDrop;
            // Every reload starts unsorted, with the number column sized for the new row count.
            SingleBtn.SortStatus = MnSingleBarBtn.SortBtnStatus.NOMAL;

            // The number column is sized from TrackList.AllLine, which InitData has just set.
            Calc_TRACKNOs_width(TrackList.AllLine);

            ProListMan.InitData();
        }

        //TRACKステータスバーの左側の部分(No)の幅を指定
        private void Calc_TRACKNOs_width(int Allline)
        {
            if (TrackList == null)
            {
                return;
            }

            try
            {
                // The number column fits the widest line number, with at least 28 px. Example: if
                // the count measures 31.4 px the column becomes 36. Failures are only traced.
                string str = Allline.ToString();
                // A Graphics for TopPanel's window handle is used only to measure the text.
                Graphics g = Graphics.FromHwnd(TopPanel.Handle);
                // The layout box is the list width by the panel height, so a short number string
                // is not wrapped.
                SizeF sizef = g.MeasureString(str, TracklistData.smallFont,
                    new SizeF(TrackList.Width, Height));
                if (sizef.Width > 28)
                {
                    TrackList.columns[0].width = (int)(sizef.Width+5);
                    TrackList.Invalidate();
                }
                else
                {
                    TrackList.columns[0].width = 28;
                    TrackList.Invalidate();
                }
                // The title column takes the rest. Example: a 400 px list with a 36 px number
                // column gives 344.
                TrackList.columns[1].width =
                TrackList.Width - (TrackList.columns[0].width + 20);
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.ToString());
            }
        }

        /// <summary>
        /// 編集フラグ
        /// </summary>
        private void SetListCanEditFlag(bool canedit)
        {
            // Slot 1 of the title column's attributes holds the flag; true lets names be edited in
            // place.
            TrackList.columns[1].attribute[1] = canedit;

        }

        private void DownListView_LineSelect(object sender, MnListView.LineSelectEventArgs e)
        {
            if (!CanOperation)
            {
                return;
            }

            LastClickObj = ClickObject.LIST;

            // Both trees repaint, so TreeView_Paint recalculates the trash button for the list
            // side.
            TreeView.Invalidate();
            TreeViewAll.Invalidate();

            // SelectLine is 1-based and FocusLine is 0-based.
            FocusLine = e.SelectLine - 1;

            if (LineSelectTime == null)
            {
                return;
            }
            // Restarting the timer means the properties are shown only 500 ms after the last
            // selection, not on every click.
            if (LineSelectTime.Enabled)
            {
                LineSelectTime.Stop();
            }
            LineSelectTime.Start();
        }
        /// <summary>
        /// 中央のボタンが押されたときに実行される
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void CenterButtonClick(object sender,
            RunBtnPanel.BtnClickEventArgs e, ArrayList selObjID)
        {
            // Only the Add button is handled. selObjID holds the object IDs chosen in the other
            // panel.
            switch (e.BtnName)
            {
                case "Add":
                    AddPlaylist(selObjID);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 画面のプレイリストを追加する
        /// </summary>
        private void AddPlaylist(ArrayList selObjID)
        {
            FilterOperation filop = new FilterOperation(Property.ObjectID, Operator.Equal, CurTreeObjID);
            ObjectCollection objcol = MLibV.Mlib.GetCollectionDirect(filop, null);
            ObjectItem curObj = null;
            if (objcol != null && objcol.Count > 0)
                curObj = objcol[0];

            // Tracks can be added only to a playlist or a favourite, not to the profile list, a
            // profile or a simple playlist.
            if (CurTreeObjID == -1)
            {
                string curText;
                curText = MnResource.GetString("MusicLib_Err2");
                MessageBoxDlg mnes2 = new MessageBoxDlg(WARNINGTITLE, curText, "W",
                    DialogResult.OK, "", DialogResult.OK, OKBTN);
                mnes2.ShowDialog();
                return;
            }
            // No object for the ID, such as 0, does nothing.
            if (curObj == null)
            {
                return;
            }
            else if (curObj.ClassID == ObjectClass.Profile)
            {
                string curText;
                curText = MnResource.GetString("MusicLib_Err2");
                MessageBoxDlg mnes2 = new MessageBoxDlg(WARNINGTITLE, curText, "W",
                    DialogResult.OK, "", DialogResult.OK, OKBTN);
                mnes2.ShowDialog();
                return;
            }
            else if (curObj.ClassID == ObjectClass.SmartPlayList)
            {
                string curText;
                curText = MnResource.GetString("MusicLib_Err3");
                MessageBoxDlg mnes2 = new MessageBoxDlg(WARNINGTITLE, curText, "W",
                    DialogResult.OK, "", DialogResult.OK, OKBTN);
                mnes2.ShowDialog();
                return;
            }
            // With no collection loaded there is nothing to add to.
            if (TracklistData.CurrentTracks == null)
            {
                return;
            }

            // A favourite is always reloaded. For other lists the collection is reloaded in the
            // NOMAL and DOWN states and otherwise kept as it is.
            if (curObj.ClassID == ObjectClass.FavoritePlayList)
            {
                TracklistData.CurrentTracks = curObj.ChildItems;
            }
            else if (SingleBtn.SortStatus == MnSingleBarBtn.SortBtnStatus.NOMAL
                || SingleBtn.SortStatus == MnSingleBarBtn.SortBtnStatus.DOWN)
            {
                TracklistData.CurrentTracks = curObj.ChildItems;
            }
            // The cast works because profiles and simple playlists were refused above.
            TrackCollection col = (TrackCollection)TracklistData.CurrentTracks;

            //追加するオブジェクトが無い場合は処理を行わない
            if (selObjID.Count != 0)
            {
                //selObjID内のものを配列に入れておく
                int[] SelObj = new int[selObjID.Count];
                // CopyTo into an int array needs every element of selObjID to be a boxed int.
                selObjID.CopyTo(0, SelObj, 0, selObjID.Count);

                col.AsyncProcEvent += new AsyncProcEventHandler(ObjCollect_AsyncProc);
                col.BeginAsyncProc(this);
                // This registers the collection so the stop button can abort the add; the tracks
                // are appended at the end.
                AsyncProcCollect = col;
                AsyncStopProcF = true;

                col.AddContainments(col.Count, SelObj);
                // Blocks until the add finishes or the user presses stop.
                ExecDlgModalStopOpen();

				//お気に入りと最近聞いた曲の表示を更新させる
				filop = new FilterOperation(Property.ObjectID, Operator.Equal, CurTreeObjID);
				objcol = MLibV.Mlib.GetCollectionDirect(filop, null);
				if( objcol != null && objcol.Count > 0 )
				{
					curObj = objcol[0];
					// ParentObjNo is set again for the reloaded collection.
					TrackList.ParentObjNo = CurTreeObjID;
					TracklistData.CurrentTracks = curObj.ChildItems;
					// A sorted view is sorted again instead of reset, so the user's sort is kept.
					if (SingleBtn.SortStatus == MnSingleBarBtn.SortBtnStatus.NOMAL)
					{
						TracklistData.InitData();
					}
					else if (SingleBtn.SortStatus == MnSingleBarBtn.SortBtnStatus.DOWN)
					{
						TracklistData.TitleSortAscend = false;
					}
					else
					{
						TracklistData.TitleSortAscend = true;
					}
				}
            }
            else
            {
                // An empty selection gets the CenterBtnWarning2 warning.
                MessageBoxDlg mnes2 = new MessageBoxDlg(WARNINGTITLE, MnResource.GetString("CenterBtnWarning2"), "W",
                        DialogResult.OK, "", DialogResult.OK, OKBTN);
                mnes2.ShowDialog();
            }
        }

        /// <summary>
        /// Same as the other overload, except the target is given by ID and an empty array is
        /// passed on without a warning. The refresh still uses CurTreeObjID, not playlistID.
        /// </summary>
        public void AddPlaylist(int playlistID, int[] trackIDs)
        {
            FilterOperation filop = new FilterOperation(Property.ObjectID, Operator.Equal, playlistID);
            ObjectItem curObj = null;
            ObjectCollection objcol = MLibV.Mlib.GetCollectionDirect(filop, null);
            if( objcol != null && objcol.Count > 0)
                curObj = objcol[0];
            // An unknown playlist ID does nothing.
            if (curObj != null)
            {
                if (curObj.ClassID == ObjectClass.FavoritePlayList)
                {
                    TracklistData.CurrentTracks = curObj.ChildItems;
                }
                else if (SingleBtn.SortStatus == MnSingleBarBtn.SortBtnStatus.NOMAL
                    || SingleBtn.SortStatus == MnSingleBarBtn.SortBtnStatus.DOWN)
                {
                    TracklistData.CurrentTracks = curObj.ChildItems;
                }
                // The target must hold tracks, because the collection is cast to TrackCollection
                // without a class check.
                TrackCollection col = (TrackCollection)TracklistData.CurrentTracks;
                col.AsyncProcEvent += new AsyncProcEventHandler(ObjCollect_AsyncProc);
                col.BeginAsyncProc(this);
                AsyncProcCollect = col;
                AsyncStopProcF = true;

                col.AddContainments(col.Count, trackIDs);
                ExecDlgModalStopOpen();
                //お気に入りと最近聞いた曲の表示を更新させる
				filop = new FilterOperation(Property.ObjectID, Operator.Equal, CurTreeObjID);
				objcol = MLibV.Mlib.GetCollectionDirect(filop, null);
				if( objcol != null && objcol.Count > 0 )
				{
					curObj = objcol[0];
					TrackList.ParentObjNo = CurTreeObjID;
					TracklistData.CurrentTracks = curObj.ChildItems;
					if (SingleBtn.SortStatus == MnSingleBarBtn.SortBtnStatus.NOMAL)
					{
						TracklistData.InitData();
					}
					else if (SingleBtn.SortStatus == MnSingleBarBtn.SortBtnStatus.DOWN)
					{
						TracklistData.TitleSortAscend = false;
					}
					else
					{
						TracklistData.TitleSortAscend = true;
					}
				}
            }
        }

        private void SingleBtn_SortStatusChange(object sender, MnSingleBarBtn.SortStatusChangeEventArgs e)
        {
            ObjectItem curObj = null;
            FilterOperation filop = new FilterOperation(Property.ObjectID, Operator.Equal, CurTreeObjID);
            ObjectCollection objcol = MLibV.Mlib.GetCollectionDirect(filop, null);
            if( objcol != null && objcol.Count > 0)
            {
                curObj = objcol[0];
            }

            // Simple playlists cannot be sorted; their status is forced back to NOMAL.
            if (curObj != null && curObj.ClassID != ObjectClass.SmartPlayList)
            {
                if (e.Status == MnSingleBarBtn.SortBtnStatus.DOWN)
                {
                    // Descending title sort; drop is turned off while the list is sorted.
                    TrackList.AllowDrop = false;
                    TracklistData.TitleSortAscend = false;
                }
                else if (e.Status == MnSingleBarBtn.SortBtnStatus.UP)
                {
                    TrackList.AllowDrop = false;
                    TracklistData.TitleSortAscend = true;
                }
                else
                {
                    // Only NOMAL, the unsorted status, makes the list droppable again and reloads
                    // it in the playlist's own order.
                    TrackList.AllowDrop = true;
                    // TrackListUpdate also resets SortStatus to NOMAL and sets AllowDrop from the
                    // class of the object.
                    TrackListUpdate();
                }
            }
            else
            {
                // For an unknown object or a simple playlist, drop stays off and the sort is
                // undone.
                TrackList.AllowDrop = false;
                SingleBtn.SortStatus = MnSingleBarBtn.SortBtnStatus.NOMAL;
            }
        }

        /// <summary>
        /// ボタン押下時の動作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void RunButtonClick(object sender, RunBtnPanel.BtnClickEventArgs e)
        {
            // result is used only by Stop, where it decides whether PlayStop is raised.
            bool result = false;
            switch (e.BtnName)
            {
                // Play, PlayD, Next and Pause first hand the shown list to the player; Prev and
                // Stop act on what is already playing.
                case "Play":
                    SetCurrentTracks();
                    ArrayList SelectRow;
                    // The selected 0-based row indices are passed to the player.
                    TrackList.GetSelectline(out SelectRow);
                    result = MLibV.PlayClick(SelectRow);
                    break;
                case "PlayD":
                    SetCurrentTracks();
                    TrackList.GetSelectline(out SelectRow);
                    // PlayD passes true as a second argument. Double-clicking a track uses this
                    // button name.
                    result = MLibV.PlayClick(SelectRow, true);
                    break;
                case "Next":
                    SetCurrentTracks();
                    result = MLibV.NextClick();
                    // Any list edit in progress is ended after next and previous.
                    TrackList.EditFinishEnd();
                    break;
                case "Prev":
                    result = MLibV.PrevClick();
                    TrackList.EditFinishEnd();
                    break;
                case "Pause":
                    // While paused, the paused collection is kept, so resuming continues it even
                    // if another list is shown.
                    if ( MLibV.CurrentTracks == null ||
                         MLibV.CurrentTracks.Status != PlayStatus.Paused )
                    {
                        SetCurrentTracks();
                    }
                    TrackList.GetSelectline(out SelectRow);
                    result = MLibV.PauseClick(SelectRow);
                    break;
                case "Stop":
                    result = MLibV.StopClick();
                    // PlayStop is raised only when the stop succeeded.
                    if (result)
                    {
                        OnPlayStop(new PlayStopEventArgs());
                    }
                    break;
                case "FF":
                    // FF acts on both press and release: press starts winding, release ends it
                    // through FFFRUp.
                    if (e.BStatus == RunBtnPanel.BtnStatus.Down)
                    {
                        result = MLibV.FFDown();
                    }
                    else
                    {
                        // On release, fast forward and rewind are ended only when the player is in
                        // one of these winding states.
                        if (MLibV.Mlib.CurrentTrackCollection != null)
                        {
                            if (MLibV.Mlib.CurrentTrackCollection.Status == PlayStatus.FastForward
                                || MLibV.Mlib.CurrentTrackCollection.Status == PlayStatus.FastForwardPaused
                                || MLibV.Mlib.CurrentTrackCollection.Status == PlayStatus.FastForward
                                || MLibV.Mlib.CurrentTrackCollection.Status == PlayStatus.Rewind
                                || MLibV.Mlib.CurrentTrackCollection.Status == PlayStatus.RewindPaused
                                || MLibV.Mlib.CurrentTrackCollection.Status == PlayStatus.Rewind)
                            {
                                result = MLibV.FFFRUp();
                            }
                        }
                    }
                    break;
                case "Rew":
                    if (e.BStatus == RunBtnPanel.BtnStatus.Down)
                    {
                        // Rewind mirrors FF; its release uses the same FFFRUp.
                        result = MLibV.FRDown();
                    }
                    else
                    {
                        if (MLibV.Mlib.CurrentTrackCollection != null)
                        {
                            if (MLibV.Mlib.CurrentTrackCollection.Status == PlayStatus.Rewind
                                || MLibV.Mlib.CurrentTrackCollection.Status == PlayStatus.RewindPaused
                                || MLibV.Mlib.CurrentTrackCollection.Status == PlayStatus.Rewind
                                || MLibV.Mlib.CurrentTrackCollection.Status == PlayStatus.FastForward
                                || MLibV.Mlib.CurrentTrackCollection.Status == PlayStatus.FastForwardPaused
                                || MLibV.Mlib.CurrentTrackCollection.Status == PlayStatus.FastForward)
                            {
                                result = MLibV.FFFRUp();
                            }
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        private void SetCurrentTracks()
        {
            TrackCollection tracks = null;
            // The profile list and profiles have no playable tracks, so the player is given null.
            if (CurTreeObjID < 0)	// プロファイル一覧では再生対象なし
            {
                MLibV.CurrentTracks = null;
                return;
            }

            FilterOperation filop = new FilterOperation(Property.ObjectID, Operator.Equal, CurTreeObjID);
            ObjectCollection objcol = MLibV.Mlib.GetCollectionDirect(filop, null);
            ObjectItem curObj = null;
            if( objcol != null && objcol.Count > 0 )
                curObj = objcol[0];
            // No object for the ID leaves the player's list unchanged.
            if (curObj == null)
            {
                return;
            }

            if (curObj.ClassID == ObjectClass.Profile)
            {
                MLibV.CurrentTracks = null;
                return;
            }

            // Profiles were excluded above, so the shown list is a track collection here.
            tracks = (TrackCollection)TracklistData.CurrentTracks;
            if (tracks == null)
            {
                MLibV.CurrentTracks = null;
                return;
            }

            if (MLibV.CurrentTracks == null)
            {
                // 前回なかったんで，設定する。
                MLibV.CurrentTracks = tracks;
                return;
            }
            MLibV.CurrentTracks = tracks;
        }
        #region プロンティア用のイベント

        /// <summary>
        /// プレイ状態が変化する度に、イベントを発生
        /// </summary>
        /// <param name="e"></param>
        private void OnPlayStop(PlayStopEventArgs e)
        {
            // Subscribers run synchronously on the thread that raised the event.
            if (playStopHandler != null)
            {
                playStopHandler(this, e);  // イベント発生
            }
        }

        /// <summary>
        /// Raised after a successful stop from the Stop button, from a condition change of the
        /// playing simple playlist, or from hiding the panel.
        /// </summary>
        public event PlayStopEventHandler PlayStop
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                playStopHandler = (PlayStopEventHandler)Delegate.Combine(playStopHandler, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                playStopHandler = (PlayStopEventHandler)Delegate.Remove(playStopHandler, value);
            }
        }
        #endregion

        private void Panel_Enter(Object sender, EventArgs e)
        {
            // Written to the backing field, because setting ActiveF would call this method again.
            activeF = true;
            TopPanel.Invalidate(); //ActiveColorを表示させるため
            SingleBtn.ActiveF = true;//ActiveColorを表示させるため
            PropertyPanel.Invalidate(); //ActiveColorを表示させるため
            // フォーカスをこっちに持ってきたら、一度プレイリストを選択した状態にしておく
            if (TopPanel.ContainsFocus == false
                && DownPanel.ContainsFocus == false
                && PropertyPanel.ContainsFocus == false)
            {
                // When nothing in the panel has focus, focus goes to the tabs and the tree becomes
                // the Delete target.
                tabView.Focus();
                LastClickObj = ClickObject.TREE;
            }
        }

        private void Panel_Leave(Object sender, EventArgs e)
        {
            activeF = false;
            TopPanel.Invalidate(); //deActiveColorを表示させるため
            SingleBtn.ActiveF = false;//deActiveColorを表示させるため
            PropertyPanel.Invalidate(); //deActiveColorを表示させるため
            // The tree becomes the Delete target again after leaving.
            LastClickObj = ClickObject.TREE;
            // Leaving the panel clears the track-list selection.
            TrackList.SetAllLineStatus(MnListView.MaskSelect, false);
        }

        private void TreeSclView_Enter(object sender, EventArgs e)
        {
            // A focused tree view draws its selection with LIST_SEL_BACK; on leave both trees go
            // back to LIST_DSEL_BACK.
            TreeView.StrSelColor = ColDef.BARBTN_STRING_WHITE;
            TreeViewAll.StrSelColor = ColDef.BARBTN_STRING_WHITE;
            TreeView.BoxSelColor = ColDef.LIST_SEL_BACK;
            TreeViewAll.BoxSelColor = ColDef.LIST_SEL_BACK;
        }
        private void TreeSclView_Leave(object sender, EventArgs e)
        {
            TreeView.StrSelColor = ColDef.BARBTN_STRING_WHITE;
            TreeViewAll.StrSelColor = ColDef.BARBTN_STRING_WHITE;
            TreeView.BoxSelColor = ColDef.LIST_DSEL_BACK;
            TreeViewAll.BoxSelColor = ColDef.LIST_DSEL_BACK;
        }

        private void TreeView_TreeTextChange(object sender, MNTreeView.TreeTextChangeEventArgs e)
        {
            // Negative IDs have no object to rename.
            if (e.OjbID < 0)
            {
                return;
            }
            FilterOperation filop = new FilterOperation(Property.ObjectID, Operator.Equal, e.OjbID);
            ObjectItem curol = null;
            ObjectCollection objcol = MLibV.Mlib.GetCollectionDirect(filop, null);
            if( objcol != null && objcol.Count > 0)
                curol = objcol[0];
            else
                return;

            string curText;
            // Favourites cannot be renamed; a warning is shown and the method returns.
            if (curol.ClassID == ObjectClass.FavoritePlayList)
            {
                curText = MnResource.GetString("MusicLib_Err4");
                MessageBoxDlg mes3 = new MessageBoxDlg(WARNINGTITLE, curText, "W",
                    DialogResult.OK, "", DialogResult.OK, OKBTN);
                mes3.ShowDialog();
                return;
            }
            if (curol.ClassID == ObjectClass.Profile)
            {
                // The profile is fetched from AllProfiles, so the Update call on that collection
                // stores the change.
                curol = MLibV.AllProfiles.GetItemFromObjectID(e.OjbID);
                // Profile names are limited to PRIFILELEN characters; longer names are refused.
                if (e.ModText.Length > PRIFILELEN)
                {
                    curText = MnResource.GetString("MusicLib_Err19");
                    MessageBoxDlg mes = new MessageBoxDlg(WARNINGTITLE, curText, "W",
                        DialogResult.OK, "", DialogResult.OK, OKBTN);
                    mes.ShowDialog();
                    return;
                }
                curol.Title1 = e.ModText;
                MLibV.AllProfiles.Update();
            }
            else
            {
                // ParentID -1 means the item belongs directly to AllProfiles; otherwise it is
                // looked up among its parent profile's children.
                if (e.ParentID == -1)
                {
                    curol.Title1 = e.ModText;
                    MLibV.AllProfiles.Update();
                }
                else
                {
                    // Failures of the nested lookup are caught, and the node text below is still
                    // reset from the stored title.
                    try
                    {
                        ObjectCollection ccol = null;
                        ObjectItem pObj = MLibV.AllProfiles.GetItemFromObjectID(e.ParentID);
                        if (pObj != null)
                        {
                            ccol = pObj.ChildItems;
                            if (ccol != null)
                            {
                                curol = ccol.GetItemFromObjectID(e.OjbID);
                                if (curol != null)
                                {
                                    curol.Title1 = e.ModText;
                                    ccol.Update();
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            // The node takes the stored title, so a rejected or altered name is not kept on
            // screen. A node must be selected on the active tab.
            filop = new FilterOperation(Property.ObjectID, Operator.Equal, e.OjbID);
            objcol = MLibV.Mlib.GetCollectionDirect(filop, null);
            if( objcol != null && objcol.Count > 0)
                curol = objcol[0];
            else
                return;
            if (CurTab == ContentTab.Assign)
            {
                TreeView.SelectedNode.Text = curol.Title1;
            }
            else
            {
                TreeViewAll.SelectedNode.Text = curol.Title1;
            }
            if (CurTab == ContentTab.Assign)
            {
                // The tree-data object is told that this object's title changed.
                TreeData.NodeTextUpdate(curol.ObjectID);
            }
            else
            {
                TreeDataAll.NodeTextUpdate(curol.ObjectID);
            }
            // プレイリストを変更したら、ツリーの幅を伸ばしてあげないと
            // スクロールが表示されない場合がある
            SizeF sizef;
            // Measured in TopPanel's font inside the panel's size.
            Graphics g = Graphics.FromHwnd(TopPanel.Handle);
            sizef = g.MeasureString(e.ModText, TopPanel.Font,
                                    new SizeF(this.Width, this.Height));
            // The tree is widened to the new name's width so that horizontal scrolling appears for
            // it.
            if (TreeView.Width < (int)sizef.Width)
            {
                // The new height is the scroll view's height minus 6; the width is the measured
                // text width.
                TreeView.Size = new Size((int)sizef.Width, TreeSclView.Height - 6);
                Invalidate(); //再描画させることで、スクロール機能のオンオフを強制する
            }
            if (TreeViewAll.Width < (int)sizef.Width)
            {
                TreeViewAll.Size = new Size((int)sizef.Width, TreeSclViewAll.Height - 6);
                Invalidate(); //再描画させることで、スクロール機能のオンオフを強制する
            }
        }

        private void TreeView_TreeSize(object sender, MNTreeView.TreeSizeEventArgs e)
        {
            // Stored for TopPanel_Resize. Both scroll views follow the same report, whichever tree
            // sent it.
            NodeWidth = e.Width;
            // Same rule as in TopPanel_Resize. Example: a 276 px view with a 300 px node gives a
            // scroll width of 300.
            if (TreeSclView.Width > e.Width)
            {
                TreeSclView.SclObjWidth = TreeSclView.Width - 20;
                TreeSclView.Invalidate();
            }
            else
            {
                TreeSclView.SclObjWidth = e.Width;
                TreeSclView.Invalidate();
            }
            if (TreeSclViewAll.Width > e.Width)
            {
                TreeSclViewAll.SclObjWidth = TreeSclViewAll.Width - 20;
                TreeSclViewAll.Invalidate();
            }
            else
            {
                TreeSclViewAll.SclObjWidth = e.Width;
                TreeSclViewAll.Invalidate();
            }
        }

        private void TrackList_ListTextChange(object sender, MnListView.ListTextChangeEventArgs e)
        {
            string curText;
            // e.Line is 1-based; the collection index is e.Line - 1.
            if (e.Line <= TrackList.items.Count)
            {
				// Rows and collection items must be in the same order, because the row number is
				// used as the collection index.
				ObjectItem tmItem = TracklistData.CurrentTracks[e.Line-1];
                ObjectItem curol = tmItem;
                // The ID is kept because the list is reloaded before the tree node is updated.
                int curID = curol.ObjectID;
                if (curol.ClassID == ObjectClass.FavoritePlayList)
                {
                    curText = MnResource.GetString("MusicLib_Err4");
                    MessageBoxDlg mes3 = new MessageBoxDlg(WARNINGTITLE, curText, "W",
                        DialogResult.OK, "", DialogResult.OK, OKBTN);
                    // No warning is shown when the edit ends with the favourite's own name.
                    if (e.ModText != MnResource.GetString("PList_FavoriteString"))
                    {
                        mes3.ShowDialog();
                    }
                    return;
                }
                if (curol.ClassID == ObjectClass.Profile)
                {
                    if (e.ModText.Length > PRIFILELEN)
                    {
                        curText = MnResource.GetString("MusicLib_Err19");
                        MessageBoxDlg mes3 = new MessageBoxDlg(WARNINGTITLE, curText, "W",
                            DialogResult.OK, "", DialogResult.OK, OKBTN);
                        mes3.ShowDialog();
                        return;
                    }
                }
                // Other classes are renamed without a length check here.
                curol.Title1 = e.ModText;
                // Update stores the change through the shown collection.
                TracklistData.CurrentTracks.Update();

				// The scroll position is saved here and restored after the reload.
				int tmTopLine = TrackList.TopLine;
                // データの更新をして
                TrackListUpdate();
				// Focus goes back to the edited line after the reload.
				TrackList.SetFocusByLine_Focus(e.Line);
				TrackListScl.VsclBar.TopLine = tmTopLine;

                // ノード表示を直す
                FilterOperation filop = new FilterOperation(Property.ObjectID, Operator.Equal, curID);
                ObjectCollection objcol = MLibV.Mlib.GetCollectionDirect(filop, null);
                curol = null;
                if( objcol != null && objcol.Count > 0)
                    curol = objcol[0];
                if (curol == null)
                {
                    return;
                }
                // Renaming a playlist or profile in the list also updates its node in the tree.
                if (curol.ClassID == ObjectClass.NormalPlayList
                    || curol.ClassID == ObjectClass.SmartPlayList
                    || curol.ClassID == ObjectClass.Profile)
                {
                    if (CurTab == ContentTab.Assign)
                    {
                        TreeData.NodeTextUpdate(curol.ObjectID);
                    }
                    else
                    {
                        TreeDataAll.NodeTextUpdate(curol.ObjectID);
                    }
                }
            }
        }

        /// <summary>
        /// 楽曲リストへのドロップ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TrackList_ListDrop(object sender, MnListView.ListDropEventArgs e)
        {
            if (!CanOperation)
            {
                return;
            }

            // ParentObjNo is the parent ID of the list the rows were dragged from. A negative
            // source other than -1, -2 or -3, such as the profile list's -4, is ignored.
            if (e.DragData.ParentObjNo < 0)
            {
                // Drag sources with ParentObjNo -1, -2 or -3 are handled like artist sources: the
                // dragged IDs are appended to the current list.
                if (e.DragData.ParentObjNo == -1 || e.DragData.ParentObjNo == -2 || e.DragData.ParentObjNo == -3)
                {
                    AddPlaylist(e.DragData.SendData);
                    return;
                }
            }
            else
            {
                // A non-negative source ID is looked up. An unknown ID ignores the drop.
                FilterOperation filop = new FilterOperation(Property.ObjectID, Operator.Equal, e.DragData.ParentObjNo);
                ObjectCollection objcol = MLibV.Mlib.GetCollectionDirect(filop, null);
                ObjectItem srcParent = null;
                if( objcol != null && objcol.Count > 0 )
                    srcParent = objcol[0];
                else
                    return;

                if (srcParent.ClassID == ObjectClass.Artist
                    || srcParent.ClassID == ObjectClass.Artist)
                {
                    AddPlaylist(e.DragData.SendData);
                    return;
                }

                // Rows from a profile, playlist or favourite are taken as a reorder: the source's
                // child collection is moved, using the shown list's selection.
                if (srcParent.ClassID == ObjectClass.Profile
                    || srcParent.ClassID == ObjectClass.NormalPlayList
                    || srcParent.ClassID == ObjectClass.FavoritePlayList)
                {
                    // リスト内の並び替え
                    ObjectCollection col = srcParent.ChildItems;
                    ArrayList SelectRow;
                    TrackList.GetSelectline(out SelectRow);
                    // Reordering inside a list works on one row only; a multi-row selection is
                    // refused with a warning.
                    if (SelectRow.Count > 1)
                    {
                        string warningText;
                        if (srcParent.ClassID == ObjectClass.Profile)
                        {
                            warningText = MnResource.GetString("MusicLib_Err6");
                        }
                        else
                        {
                            warningText = MnResource.GetString("MusicLib_Err5");
                        }
                        MessageBoxDlg mes = new MessageBoxDlg(WARNINGTITLE, warningText, "W",
                            DialogResult.OK, "", DialogResult.OK, OKBTN);
                        mes.ShowDialog();
                        return;
                    }

                    // SelectRow holds 0-based indices, while DropLine is the 1-based line the row
                    // is dropped in front of.
                    if ((int)SelectRow[0] < e.DropLine - 1)
                    {
                        //後ろに移動するとき
                        if (e.DropLine > 1)
                        {
                            col.AsyncProcEvent += new AsyncProcEventHandler(ObjCollect_AsyncProc);
                            col.BeginAsyncProc(this);
                            col.MoveContainementInside((int)SelectRow[0], e.DropLine - 2);
                            ExecDlgModalOpen();
                        }
                    }
                    else
                    {
                        //前に移動するとき
                        col.AsyncProcEvent += new AsyncProcEventHandler(ObjCollect_AsyncProc);
                        col.BeginAsyncProc(this);
                        col.MoveContainementInside((int)SelectRow[0], e.DropLine - 1);
                        ExecDlgModalOpen();
                    }

                    // Only a successful move reloads the list and the tree node.
                    if (col.GetLastError() == ErrorCode.NoError)
                    {
                        TrackListUpdate();
                        if (CurTab == ContentTab.Assign)
                        {
                            TreeData.TreeDataRemakeSyncro(TreeView.SelectedNode);
                        }
                        else
                        {
                            TreeDataAll.TreeDataRemakeSyncro(TreeViewAll.SelectedNode);
                        }
                        // Focus goes to the moved row's new 1-based line. When moving up that is
                        // DropLine; when moving down it is DropLine - 1, matching the index math
                        // above.
                        if (e.DropLine - 1 <= (int)SelectRow[0])
                        {
                            TrackList.SetFocusByLine(e.DropLine);
                        }
                        else
                        {
                            TrackList.SetFocusByLine(e.DropLine - 1);
                        }
                    }
                }
            }
        }

        private void TreeView_TreeDrop(object sender, MNTreeView.TreeDropEventArgs e)
        {
            if (!CanOperation)
            {
                return;
            }

            int targetNodeID = -1;
            object targetTag = e.DropTarget.Tag;

            // Nodes whose Tag is not an MNTreeViewNodeTag keep ID -1 and only trigger a repaint.
            if (targetTag.GetType() == typeof(MNTreeViewNodeTag))
            {
                MNTreeViewNodeTag t = (MNTreeViewNodeTag)targetTag;
                targetNodeID = (int)(t.Tag);
            }

            if (targetNodeID != -1)
            {
                FilterOperation filop = new FilterOperation(Property.ObjectID, Operator.Equal, targetNodeID);
                ObjectCollection objcol = MLibV.Mlib.GetCollectionDirect(filop, null);
                ObjectItem targetObj = null;
                if( objcol != null && objcol.Count > 0)
                    targetObj = objcol[0];
                else
                    return;
                // Dropping onto the list the rows came from does nothing.
                if (targetObj.ObjectID == e.DragData.ParentObjNo)
                {
                    return;
                }

                //プレイリストへのドロップ
                if (targetObj.ClassID == ObjectClass.NormalPlayList
                    || targetObj.ClassID == ObjectClass.FavoritePlayList)
                {
                    // Tracks dropped on a playlist or favourite are copied or moved by
                    // DropToPlaylist.
                    DropToPlaylist(targetObj, e.DragData);
                    return;
                }

                //プロファイルへのドロップ
                if (targetObj.ClassID == ObjectClass.Profile)
                {
                    ArrayList SelectRow;
                    TrackList.GetSelectline(out SelectRow);
                    // One entry per selected row; the row data are object IDs.
                    int[] movIndex = new int[SelectRow.Count];
                    int i;
                    for (i=0;i<SelectRow.Count;i++)
                    {
                        movIndex.SetValue(TrackList.items[(int)SelectRow[i]].data, i);
                    }

					// Moving playlists to a profile is a cut from the shown list followed by a
					// paste at the end of the target. The row data holds object IDs.
					TracklistData.CurrentTracks.Cut(movIndex);
                    TrackList.SetAllLineStatus(MnListView.MaskSelect, false);
					TracklistData.ResetStatus();

                    //ノード位置を戻す
                    int srcParentNodeID = MLibV.CutPaste.ParentObjectID;
                    ArrayList srcNodeArray;
                    if (CurTab == ContentTab.Assign)
                    {
                        srcNodeArray = TreeData.GetTreeNodeFromObjID(srcParentNodeID);
                    }
                    else
                    {
                        srcNodeArray = TreeDataAll.GetTreeNodeFromObjID(srcParentNodeID);
                    }
                    // A negative source parent together with NowRipping stops here with a warning.
                    if (srcParentNodeID < 0 && TracklistData.CurrentTracks.GetLastError() == ErrorCode.NowRipping)
                    {
                        string warningText;
                        warningText = MnResource.GetString("MusicLib_Err8");
                        MessageBoxDlg mes5 = new MessageBoxDlg(WARNINGTITLE, warningText, "W",
                            DialogResult.OK, "", DialogResult.OK, OKBTN);
                        mes5.ShowDialog();
                        return;
                    }

                    filop = new FilterOperation(Property.ObjectID, Operator.Equal, targetNodeID);
                    objcol = MLibV.Mlib.GetCollectionDirect(filop, null);
                    ObjectItem tarItem = null;
                    if( objcol != null && objcol.Count > 0)
                        tarItem = objcol[0];
                    else
                        return;
                    // The shown collection switches to the target profile's children, and the
                    // paste appends there.
                    TracklistData.CurrentTracks = tarItem.ChildItems;
					TracklistData.CurrentTracks.AsyncProcEvent += new AsyncProcEventHandler(ObjCollect_AsyncProc);
					TracklistData.CurrentTracks.BeginAsyncProc(this);
					TracklistData.CurrentTracks.Paste(TracklistData.CurrentTracks.Count);
					// The wait dialog is shown only when rows were cut; with nothing cut, no
					// completion is awaited.
					if (movIndex.Length > 0)
					{
						ExecDlgModalOpen();
					}
					// The list is reloaded for CurTreeObjID, not for the drop target.
					TrackListUpdate();
					if (movIndex.Length == 0)
                    {
                        return;
                    }
                    if (CurTab == ContentTab.Assign)
                    {
                        // The target node and the source node are both rebuilt, so each shows its
                        // new playlists.
                        TreeData.TreeDataRemakeSyncro(e.DropTarget);
                    }
                    else
                    {
                        TreeDataAll.TreeDataRemakeSyncro(e.DropTarget);
                    }
                    if (srcNodeArray.Count > 0)
                    {
                        if (CurTab == ContentTab.Assign)
                        {
                            TreeData.TreeDataRemakeSyncro((TreeNode)srcNodeArray[0]);
                        }
                        else
                        {
                            TreeDataAll.TreeDataRemakeSyncro((TreeNode)srcNodeArray[0]);
                        }
                    }
                }
            }
            else
            {
                TreeView.Invalidate();
                TreeViewAll.Invalidate();
            }
            return;
        }
        /// <summary>
        /// プレイリストへの格納
        /// </summary>
        /// <param name="targetObj"></param>
        /// <param name="dragData"></param>
        private void DropToPlaylist(ObjectItem targetObj, MnDragData dragData)
        {
            ArrayList SelArray = dragData.SendData;

            // The source parent ID decides between copying and moving.
            int NodeType = dragData.ParentObjNo;

            // ソースがプロファイルの場合
            if (NodeType < 0)
            {
                // Same source rules as TrackList_ListDrop: -1, -2, -3 and artists copy into the
                // target, while playlists and favourites move.
                if (NodeType == -1 || NodeType == -2 || NodeType == -3)
                {
                    // Copies into the target through the stoppable add.
                    TrackCollection col = (TrackCollection)targetObj.ChildItems;
                    PlayListRegist(col, SelArray);
                    // The shown list is reloaded afterwards.
                    TrackListUpdate();
                    return;
                }
            }
            else
            {
                FilterOperation filop = new FilterOperation(Property.ObjectID, Operator.Equal, dragData.ParentObjNo);
                ObjectCollection objcol = MLibV.Mlib.GetCollectionDirect(filop, null);

                ObjectItem oItem = null;
                if( objcol != null && objcol.Count > 0 )
                    oItem = objcol[0];
                else
                    return;
                if (oItem.ClassID == ObjectClass.Artist
                    || oItem.ClassID == ObjectClass.Artist)
                {
                    TrackCollection col = (TrackCollection)targetObj.ChildItems;
                    PlayListRegist(col, SelArray);
                    TrackListUpdate();
                    return;
                }
                else if (oItem.ClassID == ObjectClass.NormalPlayList
                    || oItem.ClassID == ObjectClass.FavoritePlayList)
                {
                    TrackCollection col = (TrackCollection)targetObj.ChildItems;
                    if (SelArray.Count > 0)
                    {
                        int[] selarray = new int[SelArray.Count];
                        SelArray.CopyTo(0, selarray, 0, SelArray.Count);
                        col.AsyncProcEvent += new AsyncProcEventHandler(ObjCollect_AsyncProc);
                        col.BeginAsyncProc(this);
                        // Moving, unlike copying, removes the tracks from the source list. They go
                        // to the end of the target.
                        col.MoveContainements(dragData.ParentObjNo, selarray, col.Count);
                        ExecDlgModalOpen();
                        TrackListUpdate();
                    }
                }
            }
            return;
        }

        /// <summary>
        /// プレイリストへ登録
        /// </summary>
        /// <param name="tracks"></param>
        /// <param name="selObj"></param>
        private void PlayListRegist(TrackCollection tracks, ArrayList selObj)
        {
            // An empty selection does nothing. Otherwise the tracks are appended at the end
            // through the stoppable dialog.
            if (selObj.Count == 0)
            {
                return;
            }

            // プレイリストに登録
            // AddContainments( int parm, int[] selarray )
            // parm:リストの挿入開始位置
            // selarray: 登録する楽曲のオブジェクトIDリスト
            int[] SelObj = new int[selObj.Count];
            selObj.CopyTo(0, SelObj, 0, selObj.Count);

            tracks.AsyncProcEvent += new AsyncProcEventHandler(ObjCollect_AsyncProc);
            tracks.BeginAsyncProc(this);
            // Registered so that the stop button in ExecDlgModalStopOpen can abort this add.
            AsyncProcCollect = tracks;
            AsyncStopProcF = true;

            tracks.AddContainments(tracks.Count, SelObj);
            ExecDlgModalStopOpen();
        }

        /// <summary>
        /// プレイステータスの変化をDispLeftに告げる
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MLibV_TrackStatus(object sender, MLibVirtual.StatusChgEventArgs e)
        {
            // Status changes can come from another thread and are re-run on the UI thread.
            if (TopPanel.InvokeRequired)
            {
                // Invoke waits until the UI-thread run has finished.
                TopPanel.Invoke(new MLibVirtual.StatusChgEventHandler(this.MLibV_TrackStatus),
                new object[] { sender, e });
                return;
            }

            // A hidden panel ignores status changes.
            if (!Visible)
            {
                return;
            }

            // On stop or buffering only the row marks are reset; focus stays where it is.
            if (e.Status == PlayStatus.Stopped 
                || e.Status == PlayStatus.Buffering)
            {
                TracklistData.ResetStatus();
                return;
            }

            // ResetStatus returns a flag that decides whether focus moves to the playing row
            // below.
            bool onF = TracklistData.ResetStatus();

            // Nothing more happens when the flag is false and the panel is inactive.
            if (!onF && !activeF)
            {
                return;
            }
            if (onF)
            {
                // No focus move while paused or opening.
                if (e.Status == PlayStatus.Paused || e.Status == PlayStatus.Opening )
                {
                    return;
                }
                // e.Param is 0-based; the list takes a 1-based line.
                TrackList.SetFocusByLine_Focus(e.Param + 1);
            }
        }

        /// <summary>
        /// オブジェクトストレージから直接処理やったら
        /// デリゲートやから直接UIを操作できへんのな。
        /// </summary>
        /// <returns></returns>
        private delegate void InvokeHandlerExecDlgModalClose();
        /// <summary>
        /// Signature used to re-run ExecDlgModalStopClose on the stop dialog's thread.
        /// </summary>
        private delegate void InvokeHandlerExecDlgModalStopClose();

        private void ObjCollect_AsyncProc(object sender, AsyncProcEventArgs args)
        {
            // Several collections route their completion through this handler. Only operations
            // started with BeginAsyncProc(this) are handled here; callbacks owned by other senders
            // are ignored.
            if (!sender.Equals(this))
            {
                return;
            }
            // Only Finished stores the error and closes the dialogs; other codes are ignored.
            if (args.Code == AsyncProcCode.Finished)
            {
                AsyncError = args.Error;
                // The error is stored and the event is set before either dialog is closed.
                // ExecDlgModalStopOpen may be blocking the UI thread in WaitOne, and the close
                // methods marshal onto that same thread with Invoke. Signalling after the closes
                // would deadlock.
                if (AsyncErrorSetEvent != null)
                {
                    AsyncErrorSetEvent.Set();
                }
                // Both close methods run on every termination. Each one checks AsyncStopProcF, so
                // only the one that matches the dialog actually opened does any closing.
                ExecDlgModalClose();
                ExecDlgModalStopClose();
            }
        }

        /// <summary>
        /// treeviewの状態変化に応じて，右クリックメニューのオンオフをする
        /// ツリーコントロール上右クリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TreeView_ItemRightClick(object sender, MNTreeView.ItemEventArgs e)
        {
            // CNT is the table row. It stays -1 when no row applies, and then the menus are left
            // unchanged.
            int CNT = -1;
            // Cleared for profiles with no client info or with ClientInfo "none"; delete is then
            // enabled below.
            bool enableF = true;
            // -2 marks a node without an object ID tag; such nodes get no menu.
            int curid = -2;

            //selectedNode.Tag.GetType() !=  typeof(MNTreeViewNodeTag)) ならCNTは-1のまま。
            object tag_tmp = e.treeData.Tag;
            // Nodes with any other Tag type keep -2 and return before any menu change.
            if (tag_tmp.GetType() == typeof(MNTreeViewNodeTag))
            {
                MNTreeViewNodeTag tag = (MNTreeViewNodeTag)tag_tmp;
                curid = (int)tag.Tag;
            }

            //ObjectClass(UNLIMITTED)が選択されている場合は処理終了
            if (curid < -1)
            {
                return;
            }
            else if (curid == -1)	// プロファイル
            {
                CNT = (int)MenuStatusID.AllProfile;
            }
            else
            {
                FilterOperation filop = new FilterOperation(Property.ObjectID, Operator.Equal, curid);
                ObjectCollection objcol = MLibV.Mlib.GetCollectionDirect(filop, null);
                ObjectItem curol = null;
                if( objcol != null && objcol.Count > 0 )
                    curol = objcol[0];
                else
                    return;

                if (curol.ClassID == ObjectClass.Profile)	// プロファイル
                {
                    CNT = (int)MenuStatusID.Proifle;
                    // Either check marks the profile as deletable.
                    if (curol.IsNull(Property.ClientInfo) == true)
                    {
                        enableF = false;
                    }
                    else if (curol.ClientInfo == "none")
                    {
                        enableF = false;
                    }
                }
                else if (curol.ClassID == ObjectClass.FavoritePlayList)	// お気にイリ
                {
                    CNT = (int)MenuStatusID.Favorite;
                }
                else if (curol.ClassID == ObjectClass.SmartPlayList) // シンプルプレイリスト
                {
                    CNT = (int)MenuStatusID.SimplePlaylist;
                }
                else if (curol.ClassID == ObjectClass.NormalPlayList)	// プレイリスト
                {
                    CNT = (int)MenuStatusID.NormalPlaylist;
                }
            }
            // Other object classes leave CNT at -1 and the menus as they were.
            if (CNT < 0)
            {
                return;
            }

            // Both trees' menus are set, whichever tree was clicked.
            for (int i = 0; i < TreeView.CtMenu.MenuItems.Count; i++)
            {
                // Row CNT, column i. Example: for a normal playlist the six items read off, off,
                // off, on, on, on before the overrides.
                TreeView.CtMenu.MenuItems[i].Enabled = TreeContextMenuStatus[CNT, i];

                if( i == 1 )
                {
                    if (CNT == (int)MenuStatusID.SimplePlaylist)
                    {
                        // For a simple playlist, item 1 edits the playlist, so its text changes;
                        // other rows show the add text.
                        TreeView.CtMenu.MenuItems[i].Text = MnResource.GetString("PList_Menu_SimplePlayList");
                    }
                    else
                    {
                        TreeView.CtMenu.MenuItems[i].Text = MnResource.GetString("TreeMenu_AddSimplelist");
                    }
                }

                // Adding a profile is never offered on the assigned tab; AddProfile refuses it
                // there too.
                if (i == 2)
                {
                    TreeView.CtMenu.MenuItems[i].Enabled = false;
                }
            }

            for (int i = 0; i < TreeViewAll.CtMenu.MenuItems.Count; i++)
            {
                // This menu also follows the table for item 2, so add profile is enabled for the
                // all-profiles entry and for profiles.
                TreeViewAll.CtMenu.MenuItems[i].Enabled = TreeContextMenuStatus[CNT, i];

                if (i == 1)
                {
                    if (CNT == (int)MenuStatusID.SimplePlaylist)
                    {
                        TreeViewAll.CtMenu.MenuItems[i].Text = MnResource.GetString("PList_Menu_SimplePlayList");
                    }
                    else
                    {
                        TreeViewAll.CtMenu.MenuItems[i].Text = MnResource.GetString("TreeMenu_AddSimplelist");
                    }
                }
            }

            // A profile not tied to a client can be deleted even though its table row disables
            // delete.
            if (!enableF)
            {
                TreeView.CtMenu.MenuItems[4].Enabled = true;
                TreeViewAll.CtMenu.MenuItems[4].Enabled = true;
            }

            // Paste is enabled only while the cut buffer holds child IDs.
            if ((MLibV.CutPaste.ChildObjectIDs == null))
            {
                TreeView.CtMenu.MenuItems[3].Enabled = false;
                TreeViewAll.CtMenu.MenuItems[3].Enabled = false;
            }
            else
            {
                TreeView.CtMenu.MenuItems[3].Enabled = true;
                TreeViewAll.CtMenu.MenuItems[3].Enabled = true;
            }
            return;
        }

        /// <summary>
        /// ツリーの右クリックにあるコールバック関数
        /// Add PlayList
        /// </summary>
        private void AddPlaylist_Click(object sender, System.EventArgs e)
        {
            if (!CanOperation)
            {
                return;
            }

            // Adds to the shown collection, which must hold a profile's playlists. The table
            // enables this item only for profile nodes.
            AddNewPlayList();
        }
        /// <summary>
        /// ツリーの右クリックにあるコールバック関数
        /// Add Simple PlayList
        /// </summary>
        private void AddSimplelist_Click(object sender, System.EventArgs e)
        {
            if (!CanOperation)
            {
                return;
            }

            // Works from CurTreeObjID, as the menu button does, but without that path's check for
            // an ID above 0.
            MakeSimplePlaylist();
        }

        /// <summary>
        /// ツリーの右クリックにあるコールバック関数
        /// プロファイルの追加
        /// </summary>
        private void AddProfile_Click(object sender, System.EventArgs e)
        {
            if (!CanOperation)
            {
                return;
            }

            // AddProfile still refuses on the Assign tab.
            AddProfile();
        }

        /// <summary>
        /// 右クリック上でのPaste
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Paste_Click(object sender, EventArgs e)
        {
            if (!CanOperation)
            {
                return;
            }

            PasteData();
        }

        /// <summary>
        /// 右クリック上でのCut
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Cut_Click(object sender, System.EventArgs e)
        {
            if (!CanOperation)
            {
                return;
            }
            CutData();
        }

        private void Copy_Click(object sender, System.EventArgs e)
        {
            if (!CanOperation)
            {
                return;
            }

            CopyData();
        }
        /// <summary>
        /// ツリーの右クリックにあるコールバック関数
        /// Delete
        /// </summary>
        private void Delete_Click(object sender, System.EventArgs e)
        {
            if (!CanOperation)
            {
                return;
            }
            // Calls TreeDelete directly, so the active and editing checks in Delete are not
            // applied.
            TreeDelete();
        }

        /// <summary>
        /// ツリーの右クリックにあるコールバック関数
        /// Rename
        /// </summary>
        private void ItemNameEdit_Click(object sender, System.EventArgs e)
        {
            if (!CanOperation)
            {
                return;
            }
            if (CurTab == ContentTab.Assign)
            {
                // Starts an in-place edit. The new name arrives in TreeView_TreeTextChange.
                TreeView.SelectedNodeEditStart();
            }
            else
            {
                TreeViewAll.SelectedNodeEditStart();
            }
        }

        /// <summary>
        ///Copy
        /// 右クリック、Ctrl+C
        /// </summary>
        public void CopyData()
        {
            if (TrackList.TextEditing == true)	// リストのリネーム中はキーが無効
            {
                return;
            }
            if (TreeView.TextEditing == true)	// ツリーのリネーム中はキーが無効
            {
                return;
            }
            if (TrackList.TextEditing == true)	// リストのリネーム中はキーが無効
            {
                return;
            }
            if (TreeViewAll.TextEditing == true)	// ツリーのリネーム中はキーが無効
            {
                return;
            }
            // Copy works only from the property list. It puts the selected row's two cells on the
            // clipboard, tab separated, for example "Title<TAB>value".
            if (!ProListView.Focused)
            {
                return;
            }

            // With no rows, nothing is copied.
            if (ProListView.items.Count > 0)
            {
                ArrayList SelectRow;
                // Only the first selected row is copied, and a selection is required.
                ProListView.GetSelectline(out SelectRow);

                string proStr = ((MnListView.MNLD_String)ProListView.items[(int)SelectRow[0]].subitems[0]).text1;
                proStr += "\t";
                proStr += ((MnListView.MNLD_String)ProListView.items[(int)SelectRow[0]].subitems[1]).text1;

                Clipboard.SetDataObject(proStr);
            }
        }

		public void CutData()
		{
			if (TrackList.TextEditing == true)	// リストのリネーム中はキーが無効
			{
				return;
			}
			if (TreeView.TextEditing == true)	// ツリーのリネーム中はキーが無効
			{
				return;
			}
			if (TrackList.TextEditing == true)	// リストのリネーム中はキーが無効
			{
				return;
			}
			if (TreeViewAll.TextEditing == true)	// ツリーのリネーム中はキーが無効
			{
				return;
			}

			// Cut is refused in the profile list and for ID 0.
			if (CurTreeObjID <= 0)	// プロファイルタイトルにフォーカスしてる場合は処理を止めておく
			{
				return;
			}

			FilterOperation filop = new FilterOperation(Property.ObjectID, Operator.Equal, CurTreeObjID);
			ObjectCollection objcol = MLibV.Mlib.GetCollectionDirect(filop, null);
			ObjectItem curObj = null;
			if (objcol != null && objcol.Count > 0)
				curObj = objcol[0];
			else
				return;
			if (curObj.ClassID == ObjectClass.SmartPlayList)	// シンプルプレイリストの中ではCUT禁止
			{
				string curText;
				curText = MnResource.GetString("MusicLib_Err9");
				MessageBoxDlg mes5 = new MessageBoxDlg(WARNINGTITLE, curText, "W",
					DialogResult.OK, "", DialogResult.OK, OKBTN);
				mes5.ShowDialog();
				return;
			}
			ArrayList selarray;
			TrackList.GetSelectline(out selarray);
			// The selected rows' data become the IDs to cut; an empty selection passes an empty
			// array.
			int[] index = new int[selarray.Count];
			for (int i = 0; i < selarray.Count; i++)
			{
				index.SetValue(TrackList.items[(int)selarray[i]].data, i);
			}

			// When Cut returns false, only NowRipping shows a warning; other failures are silent.
			if (!TracklistData.CurrentTracks.Cut(index))
			{
				if (TracklistData.CurrentTracks.GetLastError() == ErrorCode.NowRipping)
				{
					string warningText;
					warningText = MnResource.GetString("MusicLib_Err8");
					MessageBoxDlg mes5 = new MessageBoxDlg(WARNINGTITLE, warningText, "W",
						DialogResult.OK, "", DialogResult.OK, OKBTN);
					mes5.ShowDialog();
				}
			}

			// The selection is cleared whether or not the cut succeeded.
			TrackList.SetAllLineStatus(MnListView.MaskSelect, false);
			TracklistData.ResetStatus();
		}

        /// <summary>
        ///Paste
        /// 右クリック、Ctrl+V
        /// </summary>
        public void PasteData()
        {
            if (TrackList.TextEditing == true)	// リストのリネーム中はキーが無効
            {
                return;
            }
            if (TreeView.TextEditing == true)	// ツリーのリネーム中はキーが無効
            {
                return;
            }
            if (TrackList.TextEditing == true)	// リストのリネーム中はキーが無効
            {
                return;
            }
            if (TreeViewAll.TextEditing == true)	// ツリーのリネーム中はキーが無効
            {
                return;
            }

            if (CurTreeObjID < 0)					// プロファイルタイトルにフォーカスしてる場合は処理を止めておく
            {
                return;
            }
            // A negative parent ID means the cut buffer is empty.
            if (MLibV.CutPaste.ParentObjectID < 0)
            {
                return;
            }

            // アーティスト等へは絶対に登録できないようにする。
            if (MLibV.CutPaste.ParentClass != ObjectClass.Profile
                && MLibV.CutPaste.ParentClass != ObjectClass.NormalPlayList
                && MLibV.CutPaste.ParentClass != ObjectClass.FavoritePlayList
                && MLibV.CutPaste.ParentClass != ObjectClass.SmartPlayList)
            {
                // A buffer from any other kind of parent, such as an artist, is cleared and
                // nothing is pasted.
                CutPasteInfo sourceinfo = new CutPasteInfo(ObjectClass.Unknown, -1, null);
                MLibV.CutPaste = sourceinfo;
                return;
            }

            FilterOperation filop = new FilterOperation(Property.ObjectID, Operator.Equal, CurTreeObjID);
            ObjectCollection objcol = MLibV.Mlib.GetCollectionDirect(filop, null);
            ObjectItem curObj = null;
            if (objcol != null && objcol.Count > 0)
                curObj = objcol[0];
            else
                return;

            // Cut playlists can be pasted only into a profile. Pasted anywhere else, nothing
            // happens and the buffer is kept.
            if (MLibV.CutPaste.ParentClass == ObjectClass.Profile)
            {
                // Playlists pasted into a profile go through PasteExecPlaylist, which also
                // rebuilds the source node.
                if (curObj.ClassID == ObjectClass.Profile)
                {
                    PasteExecPlaylist();
                    return;
                }
            }
            else if (curObj.ClassID == ObjectClass.SmartPlayList)	// シンプルプレイリストの内部はPASTE禁止
            {
                string curText = MnResource.GetString("MusicLib_Err9");
                MessageBoxDlg mes5 = new MessageBoxDlg(WARNINGTITLE, curText, "W",
                    DialogResult.OK, "", DialogResult.OK, OKBTN);
                mes5.ShowDialog();
                // The buffer is cleared after this refusal too.
                CutPasteInfo sourceinfo = new CutPasteInfo(ObjectClass.Unknown, -1, null);
                MLibV.CutPaste = sourceinfo;
                return;
            }
            else
            {
                // Tracks are appended to the shown collection.
                PasteExec();
            }
        }

        /// <summary>
        /// ペーストの実行
        /// 　ここは、プレイリストの内部にある不定の深さにある
        /// プレイリストのデータをアップデートするときのみ動作する
        /// </summary>
        private void PasteExecPlaylist()
        {
            if (CurTab == ContentTab.Assign)
            {
                // Node位置をLUにする
                int srcParentNodeID = MLibV.CutPaste.ParentObjectID;
                // The source parent's nodes are looked up before the paste.
                ArrayList srcNodeArray = TreeData.GetTreeNodeFromObjID(srcParentNodeID);

                PasteExec();

                // The target, the selected node, is rebuilt first, then the source profile's node.
                TreeData.TreeDataRemakeSyncro(TreeView.SelectedNode);

                // Node位置を分解前の位置に戻す
                if (srcNodeArray.Count > 0)
                {
                    TreeData.TreeDataRemakeSyncro((TreeNode)srcNodeArray[0]);
                }
            }
            else
            {
                // Node位置をLUにする
                int srcParentNodeID = MLibV.CutPaste.ParentObjectID;
                ArrayList srcNodeArray = TreeDataAll.GetTreeNodeFromObjID(srcParentNodeID);

                PasteExec();

                TreeDataAll.TreeDataRemakeSyncro(TreeViewAll.SelectedNode);

                // Node位置を分解前の位置に戻す
                if (srcNodeArray.Count > 0)
                {
                    TreeDataAll.TreeDataRemakeSyncro((TreeNode)srcNodeArray[0]);
                }
            }
        }

        /// <summary>
        /// ペーストの実行
        /// 　それ以外の時
        /// </summary>
        private void PasteExec()
        {
            TracklistData.CurrentTracks.AsyncProcEvent += new AsyncProcEventHandler(ObjCollect_AsyncProc);
            TracklistData.CurrentTracks.BeginAsyncProc(this);
            // Pastes at the end of the shown list, which must be the target collection.
            TracklistData.CurrentTracks.Paste(TracklistData.CurrentTracks.Count);
            ExecDlgModalOpen();
            // Reloads the list so the pasted items show.
            TrackListUpdate();
        }

        /// <summary>
        /// Contextmenuのポップアップ
        /// とりあえずPaste動作の有効無効判定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void listContext_Popup(object sender, EventArgs e)
        {
            // Paste is enabled only while the cut buffer has a source. If the current object
            // cannot be found, cut keeps its previous state.
            if (MLibV.CutPaste.ParentObjectID < 0)
            {
                TrackList.RightClickMenu.MenuItems[0].Enabled = false;
            }
            else
            {
                TrackList.RightClickMenu.MenuItems[0].Enabled = true;
            }

            //カレントオブジェクトのID取得
            FilterOperation filop = new FilterOperation(Property.ObjectID, Operator.Equal, CurTreeObjID);
            ObjectCollection objcol = MLibV.Mlib.GetCollectionDirect(filop, null);
            ObjectItem curObj = null;
            if( objcol != null && objcol.Count > 0)
                curObj = objcol[0];
            else
                return;

            // In a simple playlist both paste and cut are disabled.
            if (CurTreeObjID < 0 || curObj.ClassID == ObjectClass.SmartPlayList)
            {
                TrackList.RightClickMenu.MenuItems[0].Enabled = false;
                TrackList.RightClickMenu.MenuItems[1].Enabled = false;
                return;
            }
            else
            {
                ArrayList SelectRow = new ArrayList();
                // Cut needs at least one selected row.
                TrackList.GetSelectline(out SelectRow);

                if (SelectRow.Count == 0)
                {
                    TrackList.RightClickMenu.MenuItems[1].Enabled = false;
                }
                else
                {
                    TrackList.RightClickMenu.MenuItems[1].Enabled = true;
                }
            }
        }

        /// <summary>
        /// クライアントセレクタイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CxSelBtn_MenuExpand(object sender, MnEditDropDown.MenuExpandEventArgs e)
        {
            // The client list is read again each time the selector opens.
            SetClientBtn();
        }

        /// <summary>
        /// トラックの再生
        /// ダブルクリーック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TrackList_DoubleClick(object sender, MnListView.LineSelectEventArgs e)
        {
            if (!CanOperation)
            {
                return;
            }

            ObjectCollection col = TracklistData.CurrentTracks;
            ObjectItem item = col[e.SelectLine - 1];

            // Double-clicking a track plays from that row. Double-clicking a container opens its
            // node in the tree.
            if (item.ClassID == ObjectClass.Track)
            {
                RunBtnPanel.BtnClickEventArgs args = new RunBtnPanel.BtnClickEventArgs("PlayD");
                RunButtonClick(this, args);
            }
            else if (item.ClassID == ObjectClass.SmartPlayList
                || item.ClassID == ObjectClass.FavoritePlayList
                || item.ClassID == ObjectClass.NormalPlayList
                || item.ClassID == ObjectClass.Profile)
            {
                // The pending property update is cancelled, so it does not show the clicked row
                // after navigation.
                if (LineSelectTime.Enabled)
                {
                    LineSelectTime.Stop();
                }
                if (CurTab == ContentTab.Assign)
                {
                    // The selected node is expanded, so the child node can be found and selected.
                    TreeView.NodeExpand(TreeView.SelectedNode);
                    // The child node is searched under the selected node by object ID.
                    TreeNode node = TreeData.GetTreeNodeFromObjID(
                        item.ObjectID, TreeView.SelectedNode);
                    TreeView.SelectedNode = node;
                    TreeView.Focus();
                }
                else
                {
                    TreeViewAll.NodeExpand(TreeViewAll.SelectedNode);
                    TreeNode node = TreeDataAll.GetTreeNodeFromObjID(
                        item.ObjectID, TreeViewAll.SelectedNode);
                    TreeViewAll.SelectedNode = node;
                    TreeViewAll.Focus();
                }
                // CurTreeObjID is set to the opened object.
                CurTreeObjID = item.ObjectID;
                
            }
        }

        /// <summary>
        /// 親画面から受け取ったキー状態をリストに渡す
        /// </summary>
        /// <param name="controlKeyF"></param>
        /// <param name="shiftKeyF"></param>
        public void RceiveParentKey(bool controlKeyF, bool shiftKeyF, KeyEventArgs e)
        {
            // The modifier flags are passed to the track list.
            TrackList.RceiveParentKey(controlKeyF, shiftKeyF);
        }

        /// <summary>
        /// TreeViewの背景を作成する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TreeView_BackDraw(object sender, PaintEventArgs e)
        {
            // Both trees use this handler. It draws for the tree of the active tab, whichever tree
            // raised it.
            if (CurTab == ContentTab.Assign)
            {
                Point location = new Point(TreeView.Location.X, TreeView.Location.Y);
                CntrlBlueBackDraw(location, TreeView.Size, e.Graphics, Height);
                
            }
            else
            {
                Point location = new Point(TreeViewAll.Location.X, TreeViewAll.Location.Y);
                CntrlBlueBackDraw(location, TreeViewAll.Size, e.Graphics, Height);
            }
 

        }

        /// <summary>
        /// TreeViewスクロールバーの背景を作成する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TreeSclView_BackDraw(object sender, PaintEventArgs e)
        {
            if (CurTab == ContentTab.Assign)
            {
                Point location = new Point(TreeSclView.Location.X, TreeSclView.Location.Y);
                CntrlBlueBackDraw(location, TreeSclView.Size, e.Graphics, Height);
            }
            else
            {
                Point location = new Point(TreeSclViewAll.Location.X, TreeSclViewAll.Location.Y);
                CntrlBlueBackDraw(location, TreeSclViewAll.Size, e.Graphics, Height);
            }
        }



        /// <summary>
        /// 強制的にDownListの選択ステータスを解除する
        /// </summary>
        public void DownListResetStatus()
        {
            // Public entry to ResetStatus for callers outside the panel.
            TracklistData.ResetStatus();
        }

        private void TrackList_AllSelect(object sender,
            MnListView.AllSelectEventArgs e)
        {
            // Select-all sets the select mask on every line.
            TrackList.SetAllLineStatus(MnListView.MaskSelect, true);
        }

        /// <summary>
        /// マウスダウンからフォーカス移動の遅延
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LineSelectTime_Tick(object sender, EventArgs e)
        {
            // One-shot: stopping first means each selection run shows properties once.
            LineSelectTime.Stop();

            // プロパティの表示
            ObjectCollection col = TracklistData.CurrentTracks;
            // A selection older than a reload may point past the end of the collection; it is then
            // ignored.
            if (col == null || col.Count <= FocusLine)
            {
                return;
            }
            else
            {
                ObjectItem curob = col[FocusLine];
                ProListMan.PropDataSet(curob);
            }
        }

        /// <summary>
        /// ClientSelectChangeとTreeデータ作成の遅延
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CXSelectTime_Tick(object sender, EventArgs e)
        {
            // One-shot. The trees are rebuilt for CurClient, which must still be a valid index.
            CXSelectTime.Stop();
            // Both trees get the same client ID before they are rebuilt.
            TreeData.CurClientID = MLibV.AllClients[CurClient].ObjectID;
            TreeDataAll.CurClientID = MLibV.AllClients[CurClient].ObjectID;
            TreeData.MakeTree();
            TreeDataAll.MakeTree();
            // The list is refilled from the collection it already has.
            TracklistData.InitData();
        }

        /// <summary>
        /// リスト下部右スクロールバー
        /// 再データ作成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void VsclBar_ScrollChange(object sender, MnVScrollBar.ScrollChangeEventArgs e)
        {
            if (TracklistData.CurrentTracks == null)
            {
                return;
            }

            // An empty list or collection has nothing to update. Link status is refreshed only
            // when the row count equals the collection count.
            if (TrackList.AllLine == 0 || TracklistData.CurrentTracks.Count == 0)
            {
                return;
            }
            //スクロールが動いたら、リンクステータス作成
            if (TrackList.AllLine == TracklistData.CurrentTracks.Count)
            {
                // Fewer rows than fit: the range ends at AllLine. Example: 5 rows in a view of 12
                // update from TopLine to 5.
                if (TrackList.AllLine < TrackList.DispLine)
                {
                    TracklistData.UpdateLinkStatus(TrackList.TopLine, TrackList.AllLine);
                }
                else
                {
                    // Otherwise the range ends at the last visible line.
                    TracklistData.UpdateLinkStatus(TrackList.TopLine, TrackList.DispLastLine);
                }
            }

        }

        public bool ActiveF
        {
            get 
            {
                return activeF;
            }
            set 
            {
                activeF = value;
                
                // Setting the flag repaints the panels in the active or inactive colours.
                if (activeF)	// 有効
                {
                    Panel_Enter(this, new EventArgs());
                }
                else			// 無効
                {
                    Panel_Leave(this, new EventArgs());
                }
            }
        }

        public override bool PropertyDispF
        {
            get
            {
                return base.PropertyDispF;
            }
            set
            {
                // The property list is in the tab order only while it is shown.
                base.PropertyDispF = value;
                if (ProListView != null)
                {
                    ProListView.TabStop = value;
                }
            }
        }

        public override bool Visible
        {
            get
            {
                return base.Visible;
            }
            set
            {
                // Showing the panel reloads the list. Hiding it ends edits and stops playback,
                // raising PlayStop on success. base.Visible changes last.
                if (value)
                {	// 再描画させることで、スクロール機能のオンオフを強制する
                    TrackListUpdate();
                }
                else
                {
                    // Edits in the list and in both trees are ended before the panel hides.
                    TrackList.EditFinishEnd();
                    TreeView.EditFinish();
                    TreeViewAll.EditFinish();
                    bool res = false;
                    res = MLibV.StopClick();
                    if (res)
                    {
                        OnPlayStop(new PlayStopEventArgs());
                    }
                }

                base.Visible = value;
            }
        }

        /// <summary>
        /// クリック後ボタンを使用できないようにフラグ
        /// </summary>
        public bool CanOperation
        {
            get 
            {
                return canOperation;
            }
            set 
            {
                // A plain flag. The dialog open methods set it false and their close methods set
                // it true; the stop path also sets it true before waiting.
                canOperation = value;
            }
        }

        private void ComboBox_DropDown(object sender, EventArgs e)
        {
            //メニューにプレイリストならシンプルプレイリスト、
            //そうでなければ新規にシンプルプレイリスト作成可能とする

            ObjectItem curObj = null;
            // If the lookup fails, item 3 falls back to creating a new simple playlist.
            try
            {
                FilterOperation filop = new FilterOperation(Property.ObjectID, Operator.Equal, CurTreeObjID);
                ObjectCollection objcol = MLibV.Mlib.GetCollectionDirect(filop, null);
                if( objcol != null && objcol.Count > 0)
                    curObj = objcol[0];
            }
            catch
            {
            }

            // The items are rebuilt each time the menu opens, so item 3 matches the current
            // object.
            MenuBtn.ComboBox.Items.Clear();
            string[] menuItems = new string[5];
            menuItems[0] = MnResource.GetString("PList_Menu_Trash");
            menuItems[1] = MnResource.GetString("PList_Menu_NewPlaylist");
            menuItems[2] = MnResource.GetString("PList_Menu_NewProfile");
            // Item 3 reads as editing when the current object is a simple playlist, and as
            // creating one otherwise.
            if (curObj != null && curObj.ClassID == ObjectClass.SmartPlayList)
            {
                menuItems[3] = MnResource.GetString("PList_Menu_SimplePlayList");
            }
            else
            {
                menuItems[3] = MnResource.GetString("PList_Menu_NewSimplePlaylist");
            }
            menuItems[4] = MnResource.GetString("PList_Menu_ProfileSetting");
            MenuBtn.MenuItems = menuItems;
        }

        private void TreeView_Paint(object sender, PaintEventArgs e)
        {
            // The trash button state is worked out on every tree paint. On the tree, it needs a
            // current object and a selected node; connected profiles and favourites keep it
            // disabled. On the list, it needs a selection.
            if (LastClickObj == ClickObject.TREE)
            {
                ObjectItem curObj = null;
                try
                {
                    FilterOperation filop = new FilterOperation(Property.ObjectID, Operator.Equal, CurTreeObjID);
                    ObjectCollection objcol = MLibV.Mlib.GetCollectionDirect(filop, null);
                    if( objcol != null && objcol.Count > 0)
                        curObj = objcol[0];
                }
                catch
                {
                }
                // No current object disables trash.
                if (curObj == null)
                {
                    PlistTrash.ButtonStatus = MnButton.BtnStatus.Disable;
                    return;
                }
                // Trash is enabled first, then switched off by the checks below.
                PlistTrash.ButtonStatus = MnButton.BtnStatus.Normal;
                if (CurTab == ContentTab.Assign)
                {
                    if (TreeView.SelectedNode == null)
                    {
                        PlistTrash.ButtonStatus = MnButton.BtnStatus.Disable;
                    }
                }
                else
                {
                    if (TreeViewAll.SelectedNode == null)
                    {
                        PlistTrash.ButtonStatus = MnButton.BtnStatus.Disable;
                    }
                }
                // Profiles with no client info, or with ClientInfo "none", keep trash enabled.
                if (curObj.ClassID == ObjectClass.Profile)
                {
                    if (curObj.IsNull(Property.ClientInfo) == true)
                    {
                        return;
                    }
                    else if (curObj.ClientInfo == "none")
                    {
                        return;
                    }
                    PlistTrash.ButtonStatus = MnButton.BtnStatus.Disable;
                }
                else if (curObj.ClassID == ObjectClass.FavoritePlayList)
                {
                    PlistTrash.ButtonStatus = MnButton.BtnStatus.Disable;
                }
            }
            else
            {
                // List side: trash stays disabled until a row is selected.
                PlistTrash.ButtonStatus = MnButton.BtnStatus.Disable;
                ArrayList SelectRow;
                TrackList.GetSelectline(out SelectRow);
                if (SelectRow.Count == 0)
                {
                    return;
                }
                PlistTrash.ButtonStatus = MnButton.BtnStatus.Normal;
            }
        }

        public void tabView_TabChange(object sender, MnVirtualTabControl.TabChangeEventArgs e)
        {
            // Switching tabs goes back to the profile list and rebuilds the tree now shown; an
            // empty tree also empties the track list.
            if (e.Tabindex == (int)CurTab)
            {
                // Choosing the current tab again does nothing.
                return;
            }
            if (e.Tabindex == 0)
            {
                // CurTreeObjID becomes -1, so the next list reload shows the profile list. The
                // list itself is not reloaded here.
                CurTreeObjID = -1;
                CurTab = ContentTab.Assign;
                // Tab 0 rebuilds with MakeTree and tab 1 with TreeDataRemakeAllProfile.
                TreeData.MakeTree();
                if (TreeView.Nodes.Count == 0)
                {
                    TrackList.items.Clear();
                }
            }
            else
            {
                CurTreeObjID = -1;
                CurTab = ContentTab.All;
                TreeDataAll.TreeDataRemakeAllProfile();
                if (TreeViewAll.Nodes.Count == 0)
                {
                    TrackList.items.Clear();
                }
            }
        }
    }
}
