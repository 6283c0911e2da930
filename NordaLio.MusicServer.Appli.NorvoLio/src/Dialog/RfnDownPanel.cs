/*
 * Provides a WinForms panel that lists the values of one library category (genre, artist or
 * album), lets the user switch that category from a dropdown, and reports selections and clears to
 * its owner through events. The owner calls MenuReMake to fix the first category and fill the
 * dropdowns, sets DownProperty and then DownList (plus AlbumKind for albums) so SearchRfnListDown
 * fills the list, and listens to SelDownMenu, DownLineSel and Clear. Row selection fills
 * DownSelObj and selstr, which the clear methods, the sort handler and the ActiveF setter all read
 * or reset. Which of the paired clear buttons is visible follows from ActiveF and from whether any
 * row is selected. Layout comes partly from an XML parts file and partly from code, and OnResize
 * recomputes frames and child bounds through StaticDataMake.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Diagnostics;

using NordaLio.MusicServer.Library.McVirtualMan;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib;
using NordaLio.MusicServer.Appli.NorvoLio.Resource;
using NordaLio.MusicServer.Appli.NorvoLio.Screen;
using NordaLio.MusicServer.Appli.NorvoLio.Common;
using NordaLio.MusicServer.Appli.NorvoLio.MusicLib;
using NordaLio.MusicServer.Appli.NorvoLio.PanelCommon;
using NordaLio.MusicServer.Appli.NorvoLio.Dialog;

namespace NordaLio.MusicServer.Appli.NorvoLio.Dialog
{
    /// <summary>
    /// RfnDownPanelという名前のパネルクラス
    /// </summary>
    public class RfnDownPanel : Panel
    {
        #region 各データー宣言-----------------------------------------

        // usbの情報取得クラス
        private MLibVirtual MLibV;

        /// <summary>
        /// Builds the controls described by the "SearchRfnPanelDown" layout in FileImport2.xml and
        /// hands them out by name through GetPartsObj.
        /// </summary>
        private MnPartsManager PartsMan;

        // ToolTip管理オブジェクト
        private ToolTip ScreenTool;
        /// <summary>
        /// Header bar across the top of the panel: shows the category names and the sort toggle,
        /// and its ActiveF follows whether any row is selected.
        /// </summary>
        private NarrowSearchBtn SingleBtn;
        /// <summary>
        /// Two dropdowns at the same position, given identical items by MenuReMake and routed to
        /// the same MenuSelect handler.
        /// </summary>
        private MnDropDown DownSelBtn, DownSelBtnA;
        /// <summary>
        /// Each clear button has a plain and an "A" variant; the ActiveF setter shows an A variant
        /// while the panel is active and the plain one while it is not, and the NonClear pair is
        /// shown instead when nothing is selected.
        /// </summary>
        private MnButton ClearBtn, ClearBtnA, NonClearBtn, NonClearBtnA;
        public MnListView DownListView;
        /// <summary>
        /// Virtual scroll container hosting DownListView; OnResize gives both the same size.
        /// </summary>
        private MnVirtualScrollView DownSclView;
        /// <summary>
        /// Fills DownListView from the strings and album data it is given, keeps the shown texts in
        /// DispStr and orders them by UpF.
        /// </summary>
        public SearchRfnListDown DownListMan;

        /// <summary>
        /// Category chosen by MenuReMake; 0 means none, and in that state DownSelBtn_MenuSelect
        /// ignores dropdown picks.
        /// </summary>
        private Property FirstProperty;

        #region 位置情報
        /// <summary>
        /// Shadow frame around the whole panel, rebuilt by StaticDataMake on every resize.
        /// </summary>
        private MnFrameShadow ListFrame;
        private Rectangle ListRect;
        /// <summary>
        /// Frame images are clipped once by the static constructor and shared by all instances.
        /// </summary>
        private static System.Drawing.Image Frameimg;
        private static int FrameimgW;

        /// <summary>
        /// Frame for the 23-pixel strip at the top that holds SingleBtn.
        /// </summary>
        private MnFrameShadow SingleBtnFrame;
        private Rectangle SingleBtnRect;
        private static System.Drawing.Image SingleBtnFrameimg;
        private static int SingleBtnFrameimgW;
        #endregion
        // 定数宣言-----------------------------------------------
        // ドロップダウンリストの選択上限
        private const int LISTSELECTLIMITE = 50;
        /// <summary>
        /// Localized dialog titles and button captions, loaded once by the static constructor.
        /// </summary>
        private static string MESSAGETITLE;
        private static string ERRORTITLE;
        private static string WARNINGTITLE;

        private static string OKBTN;
        private static string CANCELBTN;

        #endregion

        #region イベント
        /// <summary>
        /// ドロップダウンリストで選択された候補の
        /// 情報を送るイベント
        /// </summary>
        public event SelDownMenuEventHandler SelDownMenu
        {
            add
            {
                // Add and remove lock on the panel instance so concurrent subscriptions cannot
                // lose an update to the delegate field; the other events here use the same
                // pattern.
                lock (this)
                    selDownMenuHandler += value;
            }
            remove
            {
                lock (this)
                    selDownMenuHandler -= value;
            }
        }
        /// <summary>
        /// ドロップダウンリスト、リストビューコン
        /// トロール起動のイベント
        /// </summary>
        public event DownLineSelEventHandler DownLineSel
        {
            add
            {
                lock (this)
                    downLineSelHandler += value;
            }
            remove
            {
                lock (this)
                    downLineSelHandler -= value;
            }
        }
        /// <summary>
        /// クリアイベント
        /// </summary>
        public event ClearEventHandler Clear
        {
            add
            {
                lock (this)
                    clearHandler += value;
            }
            remove
            {
                lock (this)
                    clearHandler -= value;
            }
        }
        #endregion

        #region 子クラス
        /// <summary>
        /// ドロップダウンリストで選択された候補の
        /// 情報を送るクラス
        /// </summary>
        public class SelDownMenuEventArgs : EventArgs
        {
            // ドロップダウンリストの情報格納場所
            private int selnumber;
            /// <summary>
            /// Display name, dropdown index and the category that index maps to, filled by
            /// DownSelBtn_MenuSelect.
            /// </summary>
            private string selmenu;
            private Property property;

            /// <summary>
            /// ドロップダウンリストの情報を受け取る
            /// </summary>
            /// <param name="menu">ドロップダウンリストの表示名</param>
            /// <param name="number">ドロップダウンリストの場所</param>
            /// <param name="p">ドロップダウンリストプロパティー</param>
            public SelDownMenuEventArgs(string menu, int number, Property p)
            {
                selmenu = menu;
                selnumber = number;
                property = p;
            }
            /// <summary>
            /// 選択された候補の名前
            /// </summary>
            public string SelectMenu
            {
                get { return selmenu; }
                set { selmenu = value; }
            }
            /// <summary>
            /// 選択された候補の場所
            /// </summary>
            public int SelectMenuNum
            {
                get { return selnumber; }
                set { selnumber = value; }
            }
            /// <summary>
            /// 選択された候補のプロパティー
            /// </summary>
            public Property SelectProperty
            {
                get { return property; }
                set { property = value; }
            }
        }

        /// <summary>
        /// リスト行で選択された場所の情報を送るクラス
        /// </summary>
        public class DownLineSelEventArgs : EventArgs
        {
            private ArrayList selline = new ArrayList();

            /// <summary>
            /// Stores the list it is given without copying it. The panel passes its own DownSelObj,
            /// which it clears on the next row selection or in ClearSelectLine, so a subscriber
            /// that needs the indices later must copy them.
            /// </summary>
            public DownLineSelEventArgs(ArrayList line)
            {
                selline = line;
            }

            public ArrayList SelectLine
            {
                get { return selline; }
                set { selline = value; }
            }
        }

        /// <summary>
        /// クリアボタンが押されたことを知らせる
        /// イベントデータ
        /// </summary>
        public class ClearEventArgs : EventArgs
        {
            /// <summary>
            /// Carries no data; the event itself is the signal.
            /// </summary>
            public ClearEventArgs()
            {
            }
        }

        #endregion
        #region 各デリゲート
        /*DropdownlistMenu*/
        public delegate void SelDownMenuEventHandler(object sender, SelDownMenuEventArgs e);
        /*DropDownlist_TreeControleNoDeleyG*/
        public delegate void DownLineSelEventHandler(object sender, DownLineSelEventArgs e);

        public delegate void MouseAttachEventHandler(object sender, EventArgs e);

        public delegate void ClearEventHandler(object sender, ClearEventArgs e);
        #endregion

        #region デリゲート
        /*DropdownlistMenu*/
        private SelDownMenuEventHandler selDownMenuHandler;
        /*DropDownlist_TreeControleNoDeleyG*/
        private DownLineSelEventHandler downLineSelHandler;

        private MouseAttachEventHandler mouseAttachHandler;

        private ClearEventHandler clearHandler;
        #endregion

        // 普通のデータ宣言-----------------------------------------------
        private ArrayList DownSelObj = new ArrayList();
        /// <summary>
        /// Backing field for ActiveF.
        /// </summary>
        private bool activeF;
        private string firstName;
        private Boolean addStrVisbleFlag;

        /// <summary>
        /// Raw strings from the owner, passed on to DownListMan.Listitem by the DownList setter.
        /// </summary>
        private string[] downlist;
        /// <summary>
        /// Category currently listed; it drives DownListMan.Fringe, the value sent with
        /// SelDownMenu, and whether the DownList setter calls InitData.
        /// </summary>
        private Property downProperty;
        /// <summary>
        /// Display strings of the selected rows, in the same order as DownSelObj; the clear paths
        /// and the Selstr setter reset it to an empty array, not null.
        /// </summary>
        private string[] selstr;
        private Boolean listVisibleFlag;
        private ChildListCollection albumKind;
        /// <summary>
        /// When false, DownSelBtn_MenuSelect ignores dropdown picks.
        /// </summary>
        private Boolean topsellineVisibleF;

        #region 静的コンストラクタ
        /// <summary>
        /// Runs once before the first instance is built: clips both frame images from one shared
        /// picture and caches the localized strings, so constructors and OnResize reuse them
        /// without reloading.
        /// </summary>
        static RfnDownPanel()
        {
            #region イメージの事前取得
            Image img = MnResource.GetPicture("tripartition_png");
            RfnDownPanel.Frameimg = MnPaintLib.CreateClipImage(img, 0, 64, 26, 26);
            RfnDownPanel.FrameimgW = RfnDownPanel.Frameimg.Width;
            RfnDownPanel.SingleBtnFrameimg = MnPaintLib.CreateClipImage(img, 0, 0, 26, 26);
            RfnDownPanel.SingleBtnFrameimgW = RfnDownPanel.SingleBtnFrameimg.Width;
            #endregion
            MESSAGETITLE = MnResource.GetString("Message");
            ERRORTITLE = MnResource.GetString("CDRip_ErrTitle");
            WARNINGTITLE = MnResource.GetString("Warning_title");
            OKBTN = MnResource.GetString("Dlg_OK");
            CANCELBTN = MnResource.GetString("Dlg_Cancel");
        }
        #endregion

        #region コンストラクタ
        /// <summary>
        /// Creates the children in dependency order: XML parts first (the dropdowns and clear
        /// buttons come from there), then the header bar, the list with its scroll view, then tab
        /// order and tooltips. StaticDataMake runs here so the frames exist before the first paint,
        /// even though the panel still has its default size.
        /// </summary>
        public RfnDownPanel(MLibVirtual mvir)
        {
            MLibV = mvir;

            // User painting with double buffering; OnPaint draws the frames itself.
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.DoubleBuffer, true);
            StaticDataMake();

            #region 各項目生成--------------
            // Errors while opening or reading the XML are only written to Trace and are not
            // rethrown.
            try
            {
                Stream xmlStream = MnResource.GetXml("FileImport2.xml");
                PartsMan = new MnPartsManager(this, xmlStream, "SearchRfnPanelDown");
                xmlStream.Close();
            }
            catch
            {
                Trace.WriteLine("XMLファイルのOPENに失敗");
            }
            #endregion

            #region Dropdownlistセット
            DownSelBtnA = (MnDropDown)PartsMan.GetPartsObj("DownFringeA");
            DownSelBtnA.StrReflect = false;
            DownSelBtnA.Combotext = null;
            // Both dropdowns feed the same handler, so the category switch behaves the same
            // whichever one is shown.
            DownSelBtnA.MenuSelect += new MnDropDown.MenuSelectEventHandler(DownSelBtn_MenuSelect);
            DownSelBtn = (MnDropDown)PartsMan.GetPartsObj("DownFringe");
            DownSelBtn.StrReflect = false;
            DownSelBtn.Combotext = null;
            // Only DownSelBtn is removed from the tab order here.
            DownSelBtn.TabStop = false;
            DownSelBtn.MenuSelect += new MnDropDown.MenuSelectEventHandler(DownSelBtn_MenuSelect);
            #endregion
            #region DownBtnセット
            ClearBtn = (MnButton)PartsMan.GetPartsObj("DownClearBtn");
            ClearBtnA = (MnButton)PartsMan.GetPartsObj("DownClearBtnA");
            // Both clear buttons run the same handler: clear the selection, then raise Clear.
            ClearBtn.MnButtonClickEvent +=
                new EventHandler(ClearBtn_MnButtonClickEvent);
            ClearBtnA.MnButtonClickEvent +=
                new EventHandler(ClearBtn_MnButtonClickEvent);
            NonClearBtn = (MnButton)PartsMan.GetPartsObj("DownNonClearBtn");
            // Both no-selection buttons start hidden; ClearList, the row-selection handler and
            // ActiveF decide later which one to show.
            NonClearBtn.Visible = false;
            NonClearBtnA = (MnButton)PartsMan.GetPartsObj("DownNonClearBtnA");
            NonClearBtnA.Visible = false;
            #endregion
            #region 絞り込みボタンセット
            Image barimg = MnResource.GetPicture("list_bar_e_png");
            SingleBtn = new NarrowSearchBtn();
            // OnResize replaces this size and location with values derived from the panel and
            // ClearBtn.
            SingleBtn.Size = new System.Drawing.Size(100, 22);
            SingleBtn.Location = new System.Drawing.Point(50, 0);
            SingleBtn.BarName = MnResource.GetString("Search_ARTIST");
            // Plain and "A" images for the bar and for the up, down and neutral sort marks are all
            // cut from the same picture.
            SingleBtn.BarImg = MnPaintLib.CreateClipImage(barimg, 502, 0, 26, 138);
            SingleBtn.BarImgA = MnPaintLib.CreateClipImage(barimg, 393, 0, 26, 138);
            SingleBtn.UpImg = MnPaintLib.CreateClipImage(barimg, 538, 0, 8, 138);
            SingleBtn.UpImgA = MnPaintLib.CreateClipImage(barimg, 429, 0, 8, 138);
            SingleBtn.DownImg = MnPaintLib.CreateClipImage(barimg, 529, 0, 8, 138);
            SingleBtn.DownImgA = MnPaintLib.CreateClipImage(barimg, 420, 0, 8, 138);
            SingleBtn.NomalImg = MnPaintLib.CreateClipImage(barimg, 511, 0, 8, 138);
            SingleBtn.NomalImgA = MnPaintLib.CreateClipImage(barimg, 402, 0, 8, 138);
            SingleBtn.SortBtnVisibleF = true;
            SingleBtn.NameCol = ColDef.BARBTN_STRING_WHITE;
            SingleBtn.ThreeTimesToggleF = false;
            SingleBtn.SortStatus = MnSingleBarBtn.SortBtnStatus.UP;

            Image triimg = MnResource.GetPicture("icon_png");
            SingleBtn.TriangleMark = MnPaintLib.CreateClipImage(triimg, 216, 56, 7, 7);
            SingleBtn.TriangleMarkA = MnPaintLib.CreateClipImage(triimg, 216, 64, 7, 7);
            SingleBtn.BarnameVisibleF = true;
            this.Controls.Add(SingleBtn);
            SingleBtn.SortStatusChange +=
                new MnSingleBarBtn.SortStatusChangeEventHandler(SingleBtn_SortStatusChange);
            #endregion
            #region リスト行セット
            DownListView = new MnListView();
            DownListView.RceiveParentKeyF = true;
            DownListView.LineMode = MnList.DispMode.LINE_FIRST;
            DownListView.BackColor = ColDef.PANEL_TOPBACK;
            DownListView.BackDraw +=
                new MnList.BackDrawEventHandler(DownListView_BackDraw);
            // The scroll view adds itself to this panel's controls at (3, 25); OnResize moves and
            // sizes it afterwards.
            DownSclView = new MnVirtualScrollView(this.Controls, DownListView, new Point(3, 25));
            DownSclView.SclObjWidth = 131;
            DownSclView.BackDraw += new MnVirtualScrollView.BackDrawEventHandler(DownSclView_BackDraw);
            Image scroll = MnResource.GetPicture("scroll_png");
            Image scolUp = MnPaintLib.CreateClipImage(scroll, 0, 0, 12, 40);
            Image scolDown = MnPaintLib.CreateClipImage(scroll, 12, 0, 12, 40);
            Image scolBar = MnPaintLib.CreateClipImage(scroll, 28, 0, 12, 26);
            Image scolBox = MnPaintLib.CreateClipImage(scroll, 44, 0, 12, 26);
            DownSclView.VsclBar.TopBtnSet = scolUp;
            DownSclView.VsclBar.BottomBtnSet = scolDown;
            DownSclView.VsclBar.SclBarImage = scolBar;
            DownSclView.VsclBar.SclBoxImage = scolBox;
            DownSclView.VsclBar.BarUpDownMagin = 3;
            // Created only after the list view exists, because it is handed that view together
            // with the MLibVirtual given to this panel.
            DownListMan = new SearchRfnListDown(DownListView, MLibV);

            DownListView.LineSelect +=
                    new MnListView.LineSelectEventHandler(DownListView_LineSelect);
            #endregion
            #region TabIndex調整
            // ClearBtnA and NonClearBtnA share tab index 1, SingleBtn gets 2 and the scroll view
            // 3.
            int ind = 1;
            ClearBtnA.TabIndex = ind;
            NonClearBtnA.TabIndex = ind;
            ind++;
            SingleBtn.TabIndex = ind;
            ind++;
            DownSclView.TabIndex = ind;
            #endregion
            #region ToolTip setting
            // All four clear buttons share one tooltip text; the dropdown tips go on their
            // DownButton children.
            ScreenTool = new ToolTip();
            ScreenTool.SetToolTip(ClearBtn, MnResource.GetString("Tool_ClearBtn"));
            ScreenTool.SetToolTip(ClearBtnA, MnResource.GetString("Tool_ClearBtn"));
            ScreenTool.SetToolTip(NonClearBtn, MnResource.GetString("Tool_ClearBtn"));
            ScreenTool.SetToolTip(NonClearBtnA, MnResource.GetString("Tool_ClearBtn"));
            ScreenTool.SetToolTip(DownSelBtn.DownButton, MnResource.GetString("Tool_NarrowSearchSelectBtn"));
            ScreenTool.SetToolTip(DownSelBtnA.DownButton, MnResource.GetString("Tool_NarrowSearchSelectBtn"));
            #endregion

            MouseAttach += new MouseAttachEventHandler(RfnDownPanel_MouseAttach);
        }
        #endregion

        #region 表示
        #region コントロール表示
        /// <summary>
        /// Paints the outer frame first and then the header-strip frame over its top; both come
        /// from StaticDataMake.
        /// </summary>
        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            base.OnPaint(e);
            ListFrame.ShadowFillPaint(e.Graphics);
            SingleBtnFrame.ShadowFillPaint(e.Graphics);
        }
        #endregion
        #endregion

        #region サイズ変更
        #region シュチュエーションサイズ変更
        /// <summary>
        /// Rebuilds the frames for the new size, then lays out the children from them. For example,
        /// with a 200 x 300 panel and a 24-pixel ClearBtn, SingleBtn becomes 175 x 23 at x = 24,
        /// and the list area starts at (6, 27) with size 190 x 269.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            StaticDataMake();
            // SingleBtn takes the width to the right of ClearBtn, less one pixel.
            SingleBtn.Size = new System.Drawing.Size(this.Width - (ClearBtn.Width + 1), 23);
            SingleBtn.Location = new System.Drawing.Point(ClearBtn.Width, 0);
            // The list sits 6 pixels in from the frame's left edge and 4 below SingleBtn, and is
            // 10 pixels narrower and 8 shorter than the space left under the bar.
            DownSclView.Location = new Point(ListRect.Location.X + 6, ListRect.Location.Y + SingleBtn.Height + 4);
            DownSclView.Size = new Size(ListRect.Width - 10, ListRect.Height - SingleBtn.Height - 8);
            DownListView.Size = new Size(ListRect.Width - 10, ListRect.Height - SingleBtn.Height - 8);
            // Both dropdowns are placed right after SingleBtn's right edge, where they overlap
            // each other.
            DownSelBtn.Location = new Point(SingleBtn.Right, 0);
            DownSelBtnA.Location = new Point(SingleBtn.Right, 0);
            // Column 1 takes the width left after column 0 and 20 pixels; for example, a 190-pixel
            // list with a 30-pixel column 0 gives column 1 a width of 140.
            DownListView.columns[1].width = DownListView.Width - (20 + DownListView.columns[0].width);
            this.Invalidate();
            SingleBtn.Invalidate();
        }
        #endregion

        #region StaticDataMake メソッド
        /// <summary>
        /// StaticDataMake メソッド
        /// </summary>
        private void StaticDataMake()
        {
            // The list frame covers the whole client area and the bar frame only its top 23
            // pixels; both are recreated because their rectangles depend on the current size.
            this.ListRect = new Rectangle(new Point(0, 0), new Size(this.Width, this.Height));
            // The second argument is computed as (width - 2) / 3, so a 26-pixel-wide clip would
            // give 8.
            this.ListFrame = new MnFrameShadow(RfnDownPanel.Frameimg, (RfnDownPanel.FrameimgW - 2) / 3, ListRect);
            this.SingleBtnRect = new Rectangle(new Point(0, 0), new Size(this.Width, 23));
            this.SingleBtnFrame = new MnFrameShadow(RfnDownPanel.SingleBtnFrameimg, (RfnDownPanel.SingleBtnFrameimgW - 2) / 3, SingleBtnRect);
        }
        #endregion
        #endregion

        #region Dropdownlist関係
        #region ドロップダウンリストで選択された候補の名前と場所を送る
        /// <summary>
        /// ドロップダウンリストで選択された肩書きを送る
        /// </summary>
        /// <param name="e">ドロップダウンリストで選択された候補の名前と場所
        /// </param>
        private void DownSelBtn_MenuSelect(object sender, MnDropDown.MenuSelectEventArgs e)
        {
            // Acts only after MenuReMake has set a first category and while TopsellineVisibleF is
            // true.
            if (this.FirstProperty != 0 &&
                    this.topsellineVisibleF == true)
            {
                // Maps the dropdown index to one of the two categories other than FirstProperty,
                // in the order MenuReMake added them. For example, with FirstProperty Genre, index
                // 1 selects DiscName and labels the bar with Search_ALBUM.
                switch (this.FirstProperty)
                {
                    case Property.Genre:
                        if (e.MenuNumber == 0)
                        {
                            this.downProperty = Property.Artist1;
                            this.DownListMan.Fringe = Property.Artist1;
                            this.SingleBtn.BarName = MnResource.GetString("Search_ARTIST");
                        }
                        else if (e.MenuNumber == 1)
                        {
                            this.downProperty = Property.DiscName;
                            this.DownListMan.Fringe = Property.DiscName;
                            this.SingleBtn.BarName = MnResource.GetString("Search_ALBUM");
                        }
                        break;
                    /////////////////////
                    case Property.Artist1:
                        if (e.MenuNumber == 0)
                        {
                            this.downProperty = Property.Genre;
                            this.DownListMan.Fringe = Property.Genre;
                            this.SingleBtn.BarName = MnResource.GetString("Search_GENRE");
                        }
                        else if (e.MenuNumber == 1)
                        {
                            this.downProperty = Property.DiscName;
                            this.DownListMan.Fringe = Property.DiscName;
                            this.SingleBtn.BarName = MnResource.GetString("Search_ALBUM");
                        }
                        break;
                    //////////////////////
                    case Property.DiscName:
                        if (e.MenuNumber == 0)
                        {
                            this.downProperty = Property.Genre;
                            this.DownListMan.Fringe = Property.Genre;
                            this.SingleBtn.BarName = MnResource.GetString("Search_GENRE");
                        }
                        else if (e.MenuNumber == 1)
                        {
                            this.downProperty = Property.Artist1;
                            this.DownListMan.Fringe = Property.Artist1;
                            this.SingleBtn.BarName = MnResource.GetString("Search_ARTIST");
                        }
                        break;
                    //////////////
                }
                // Raised for any index; an index other than 0 or 1 leaves downProperty unchanged
                // and sends its previous value.
                OnSelDownMenu(new SelDownMenuEventArgs(e.MenuName, e.MenuNumber, downProperty));
                this.SingleBtn.BarnameVisibleF = true;
                this.SingleBtn.SortBtnVisibleF = true;
                this.SingleBtn.FirstNameVisibleF = true;
            }
        }
        /// <summary>
        /// プロパティSelDownMenu
        /// </summary>
        /// <param name="e">ドロップダウンリストで選択された肩書き</param>
        private void OnSelDownMenu(SelDownMenuEventArgs e)
        {
            if (selDownMenuHandler != null)
                selDownMenuHandler(this, e);
        }
        #endregion
        #endregion
        #region RowList関係
        #region DownListView行クリック
        /// <summary>
        /// 行がクリックされると形式能力が変わる
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DownListView_LineSelect(object sender, MnListView.LineSelectEventArgs e)
        {
            // Empties the list handed out with the previous DownLineSel before taking the view's
            // current selection.
            DownSelObj.Clear();
            DownListView.GetSelectline(out DownSelObj);
            // More than 50 selected rows cancels the whole pick: a warning is shown, every row is
            // deselected and Clear is raised instead of DownLineSel.
            if (DownSelObj.Count > LISTSELECTLIMITE)
            {
                MessageBoxDlg msgDlg = new MessageBoxDlg
                    (WARNINGTITLE,
                    MnResource.GetString("Search_Err1"),
                    "W",
                    DialogResult.OK, "",
                    DialogResult.OK, OKBTN);
                msgDlg.ShowDialog();

                // Passes Ctrl and Shift to the list as not held.
                this.DownListView.RceiveParentKey(false, false);
                this.DownListView.SetAllLineStatus(MnListView.MaskSelect, false);
                OnClear(new ClearEventArgs());
                this.ClearBtnA.Visible = false;
                this.NonClearBtnA.Visible = true;
                return;
            }
            // Builds one display string per selected index; for example, selected rows 2 and 5
            // give { DispStr[2], DispStr[5] }.
            selstr = new string[DownSelObj.Count];
            for (int i = 0; i < DownSelObj.Count; i++)
            {
                selstr[i] = DownListMan.DispStr[(int)DownSelObj[i]].ToString();
            }
            // DownLineSel is raised first, even for an empty selection, and Clear follows only in
            // that empty case.
            OnDownLineSel(new DownLineSelEventArgs(DownSelObj));
            if (selstr.Length == 0)
            {
                OnClear(new ClearEventArgs());
            }
            // With a selection the active-style clear button is shown and both no-selection
            // buttons are hidden; without one, only NonClearBtnA is shown.
            if (DownSelObj.Count != 0)
            {
                this.SingleBtn.ActiveF = true;
                this.ClearBtnA.Visible = true;
                this.NonClearBtnA.Visible = false;
                this.NonClearBtn.Visible = false;
            }
            else
            {
                this.ClearBtnA.Visible = false;
                this.NonClearBtnA.Visible = true;
            }
        }
        /// <summary>
        /// プロパティDownLineSel
        /// </summary>
        /// <param name="e">downlistviewで選択された場所</param>
        private void OnDownLineSel(DownLineSelEventArgs e)
        {
            if (downLineSelHandler != null)
                downLineSelHandler(this, e);
        }
        #endregion
        #endregion

        #region MouseAttach
        /// <summary>
        /// マウスが入った時に発生するイベント誘発
        /// </summary>
        public event MouseAttachEventHandler MouseAttach
        {
            add
            {
                lock (this)
                    mouseAttachHandler += value;
            }
            remove
            {
                lock (this)
                    mouseAttachHandler -= value;
            }
        }
        /// <summary>
        /// プロパティMouseAttach
        /// </summary>
        /// <param name="e">マウスがはいった時の指示</param>
        protected void OnMouseAttach(EventArgs e)
        {
            if (mouseAttachHandler != null)
                mouseAttachHandler(this, e);
        }

        /// <summary>
        /// マウスが入った時に発生するイベント誘発メソッド
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RfnDownPanel_MouseAttach(object sender, EventArgs e)
        {
            OnMouseAttach(new EventArgs());
        }
        #endregion

        #region MnSingleBarBtn
        /// <summary>
        /// ソートボタンが押されることにより
        /// 発生するイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SingleBtn_SortStatusChange(object sender, MnSingleBarBtn.SortStatusChangeEventArgs e)
        {
            // Reads the selection before the sort flag changes, then reselects each stored index
            // at its mirrored position.
            int dispint;
            ArrayList sel = null;
            this.DownListView.GetSelectline(out sel);
            // A status whose integer value is 0 sets DownListMan.UpF to true; every other status
            // sets it to false.
            if ((int)e.Status == 0)
            {
                this.DownListMan.UpF = true;
            }
            else
            {
                this.DownListMan.UpF = false;
            }
            for (int a = 0; a < sel.Count; a++)
            {
                dispint = this.DownListView.items.Count - (int)sel[a];
                this.DownListView.SetLineStatus(dispint, MnListView.MaskSelect, true);
            }
        }
        #endregion

        public void MenuReMake(Property prop)
        {   
            // Empties both dropdowns first, so a category outside the three cases leaves them
            // empty and FirstProperty unchanged.
            this.DownSelBtn.ComboBox.Items.Clear();
            this.DownSelBtnA.ComboBox.Items.Clear();
            Property p = prop;
            // Each case sets the bar's first name and FirstProperty and adds the two remaining
            // categories in a fixed order; that order is what DownSelBtn_MenuSelect relies on for
            // indices 0 and 1.
            switch (p)
            {
                case Property.Genre:
                    this.SingleBtn.FirstName = MnResource.GetString("Search_GENRE");
                    this.FirstProperty = Property.Genre;
                    this.DownSelBtn.ComboBox.Items.Add(MnResource.GetString("Search_ARTIST"));
                    this.DownSelBtn.ComboBox.Items.Add(MnResource.GetString("Search_ALBUM"));
                    this.DownSelBtnA.ComboBox.Items.Add(MnResource.GetString("Search_ARTIST"));
                    this.DownSelBtnA.ComboBox.Items.Add(MnResource.GetString("Search_ALBUM"));
                    break;
                case Property.Artist1:
                    this.SingleBtn.FirstName = MnResource.GetString("Search_ARTIST");
                    this.FirstProperty = Property.Artist1;
                    this.DownSelBtn.ComboBox.Items.Add(MnResource.GetString("Search_GENRE"));
                    this.DownSelBtn.ComboBox.Items.Add(MnResource.GetString("Search_ALBUM"));
                    this.DownSelBtnA.ComboBox.Items.Add(MnResource.GetString("Search_GENRE"));
                    this.DownSelBtnA.ComboBox.Items.Add(MnResource.GetString("Search_ALBUM"));
                    break;
                case Property.DiscName:
                    this.SingleBtn.FirstName = MnResource.GetString("Search_ALBUM");
                    this.FirstProperty = Property.DiscName;
                    this.DownSelBtn.ComboBox.Items.Add(MnResource.GetString("Search_GENRE"));
                    this.DownSelBtn.ComboBox.Items.Add(MnResource.GetString("Search_ARTIST"));
                    this.DownSelBtnA.ComboBox.Items.Add(MnResource.GetString("Search_GENRE"));
                    this.DownSelBtnA.ComboBox.Items.Add(MnResource.GetString("Search_ARTIST"));
                    break;
            }
            this.DownSelBtn.Invalidate();
            this.DownSelBtnA.Invalidate();
        }

        #region メソッド
        #region ファーストネーム消し
        /// <summary>
        /// ファーストネームの文字列をクリアにする
        /// </summary>
        public void ClearFirstName()
        {
            // Hides the first name, shows the bar name and the sort button, then resets
            // FirstProperty and the list.
            this.SingleBtn.FirstName = null;
            this.SingleBtn.FirstNameVisibleF = false;
            this.SingleBtn.BarnameVisibleF = true;
            this.SingleBtn.SortBtnVisibleF = true;
            this.SingleBtn.Invalidate();
            // Setting 0 makes DownSelBtn_MenuSelect ignore dropdown picks until MenuReMake runs
            // again.
            this.FirstProperty = 0;
            ClearList();
        }
        #endregion
        #region DownPanelクリア
        /// <summary>
        /// DownPanelをクリアにする
        /// </summary>
        public void ClearDownPanel()
        {
            // Does exactly what ClearFirstName does, list reset included.
            ClearFirstName();
        }
        #endregion
        #region リストクリア
        /// <summary>
        /// TreeListViewをクリアにする
        /// </summary>
        public void ClearList()
        {
            // Drops the list's source strings and items and empties selstr; DownSelObj is left as
            // it is.
            DownListMan.Listitem = null;
            this.selstr = new string[0];
            DownListMan.itemClear();
            listVisibleFlag = false;
            this.ClearBtnA.Visible = false;
            this.NonClearBtnA.Visible = false;
            // Of the four clear buttons, only NonClearBtn is shown afterwards.
            this.NonClearBtn.Visible = true;
            this.SingleBtn.ActiveF = false;
            this.Invalidate();
        }
        #endregion

        #region クリアボタンが押されたときのイベント
        /// <summary>
        /// クリアボタンが押されたときのイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ClearBtn_MnButtonClickEvent(object sender, EventArgs e)
        {
            // The local selection is cleared before subscribers hear of it, so a Clear handler
            // sees no rows selected.
            ClearSelectLine();
            OnClear(new ClearEventArgs());
        }
        /// <summary>
        /// プロパティClear
        /// </summary>
        /// <param name="e">クリアボタン</param>
        private void OnClear(ClearEventArgs e)
        {
            if (clearHandler != null)
                clearHandler(this, e);
        }
        #endregion

        #region 選択行をクリアにする
        /// <summary>
        /// 選択行をクリアにする
        /// </summary>
        public void ClearSelectLine()
        {
            // Empties DownSelObj, selstr and the row marks, and switches the bar and the clear
            // buttons to their no-selection state.
            this.DownSelObj.Clear();
            this.SingleBtn.ActiveF = false;
            this.ClearBtnA.Visible = false;
            this.NonClearBtn.Visible = true;
            this.Invalidate();
            this.selstr = new string[0];
            this.DownListView.SetAllLineStatus(MnListView.MaskSelect, false);
        }
        #endregion

        #region 背景描写メソッド
        /// <summary>
        /// リストビューの背景描写メソッド
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DownListView_BackDraw(object sender, PaintEventArgs e)
        {
            Point point;
            // Draws the blue background at the list's own location and size, passing the panel
            // height; the scroll view's handler below does the same for the scroll view.
            Point GetPoint = DownListView.Location;
            point = new Point(GetPoint.X, DownListView.Location.Y);

            DialogScreen2.CntrlBlueBackDraw(point, DownListView.Size,
                                            e.Graphics, this.Height);
        }
        /// <summary>
        /// スクロールバーの背景描写
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DownSclView_BackDraw(object sender, PaintEventArgs e)
        {
            Point point;
            Point GetPoint = DownSclView.Location;
            point = new Point(GetPoint.X, DownSclView.Location.Y);
            DialogScreen2.CntrlBlueBackDraw(point, DownSclView.Size,
                                            e.Graphics, this.Height);
        }
        #endregion

        #region 親コントロールからのキー展開
        /// <summary>
        /// 親コントロールからのキー展開
        /// </summary>
        /// <param name="controlKeyF">ctrlキーが入っているかどうか</param>
        /// <param name="shiftKeyF">shiftキーが入っているかどうか</param>
        public void RceiveParentKey(Boolean controlKeyF, Boolean shiftKeyF)
        {
            // Passes the parent's Ctrl/Shift state to the list only when the list does not have
            // focus.
            if (this.DownListView.Focused == false)
            {
                this.DownListView.RceiveParentKey(controlKeyF, shiftKeyF);
            }
        }
        #endregion
        #endregion
        #region プロパティ
        /// <summary>
        /// パネルの起動、消失
        /// </summary>
        public Boolean ActiveF
        {
            get
            {
                return activeF;
            }
            set
            {
                // Four cases, by activity and by whether DownSelObj has entries: active with a
                // selection shows ClearBtnA and activates the bar; inactive with a selection shows
                // ClearBtn; either state with no selection shows NonClearBtn. Both dropdowns are
                // hidden in every case.
                this.activeF = value;
                if (this.activeF)
                {
                    if (this.DownSelObj.Count == 0)
                    {
                        this.SingleBtn.ActiveF = false;
                        this.NonClearBtn.Visible = true;
                        this.NonClearBtnA.Visible = false;
                        this.ClearBtn.Visible = false;
                        this.ClearBtnA.Visible = false;
                    }
                    else
                    {
                        this.SingleBtn.ActiveF = true;
                        this.NonClearBtn.Visible = false;
                        this.NonClearBtnA.Visible = false;
                        this.ClearBtn.Visible = false;
                        this.ClearBtnA.Visible = true;
                    }
                    this.DownSelBtn.Visible = false;
                    this.DownSelBtnA.Visible = false;
                }
                else
                {
                    this.SingleBtn.ActiveF = false;
                    if (this.DownSelObj.Count == 0)
                    {
                        this.NonClearBtn.Visible = true;
                        this.NonClearBtnA.Visible = false;
                        this.ClearBtn.Visible = false;
                        this.ClearBtnA.Visible = false;
                    }
                    else
                    {
                        this.NonClearBtn.Visible = false;
                        this.NonClearBtnA.Visible = false;
                        this.ClearBtn.Visible = true;
                        this.ClearBtnA.Visible = false;
                    }
                    this.DownSelBtn.Visible = false;
                    this.DownSelBtnA.Visible = false;
                }
                this.Invalidate();
            }
        }
        /// <summary>
        /// ファーストネームの文字列
        /// </summary>
        public string FirstName
        {
            get { return firstName; }
            set
            {
                // Also pushes the text to the bar so it is shown at once.
                firstName = value;
                this.SingleBtn.FirstName = firstName;
            }
        }
        /// <summary>
        /// ファーストネームの表示、非表示
        /// </summary>
        public Boolean AddStrVisbleFlag
        {
            get { return addStrVisbleFlag; }
            set
            {
                // The stored flag is only returned by the getter; the setter turns the bar's
                // first-name display on whatever value is given.
                addStrVisbleFlag = value;
                this.SingleBtn.FirstNameVisibleF = true;
                this.SingleBtn.Invalidate();
            }
        }
        /// <summary>
        /// リスト格納用
        /// </summary>
        public string[] DownList
        {
            get { return downlist; }
            set
            {
                // Set DownProperty before this, because the InitData call below uses the current
                // downProperty.
                downlist = value;
                this.DownListMan.Listitem = downlist;
                this.listVisibleFlag = true;
                // For DiscName, InitData is left to the AlbumKind setter, which provides
                // SearchAlbum first.
                if (this.downProperty != Property.DiscName)
                {
                    this.DownListMan.InitData(downProperty);
                }
            }
        }
        /// <summary>
        /// プロパティー
        /// </summary>
        public Property DownProperty
        {
            get { return downProperty; }
            set
            {
                // Keeps DownListMan's Fringe in step with the panel's category.
                this.downProperty = value;
                this.DownListMan.Fringe = downProperty;
            }
        }
        /// <summary>
        /// 選択された肩書き名
        /// </summary>
        public string[] Selstr
        {
            get { return selstr; }
            set
            {
                selstr = value;
                // Null becomes an empty array, so readers can always use Length.
                if (selstr == null)
                {
                    selstr = new string[0];
                }
            }
        }
        /// <summary>
        /// アルバムの肩書き
        /// </summary>
        public ChildListCollection AlbumKind
        {
            get { return albumKind; }
            set
            {
                // Hands the album data to DownListMan and rebuilds the list for the current
                // downProperty.
                albumKind = value;
                this.DownListMan.SearchAlbum = albumKind;
                this.DownListMan.InitData(downProperty);
            }
        }
        /// <summary>
        /// 「全て」の表示非表示
        /// </summary>
        public Boolean TopsellineVisibleF
        {
            get { return topsellineVisibleF; }
            set
            {
                // Read by DownSelBtn_MenuSelect to decide whether dropdown picks take effect.
                topsellineVisibleF = value;
            }
        }
        /// <summary>
        /// リストの表示状態
        /// </summary>
        public Boolean ListVisibleFlag
        {
            // Set to true by the DownList setter and to false by ClearList.
            get { return listVisibleFlag; }
            set { listVisibleFlag = value; }
        }
        #endregion
    }
}
