/*
 * Shows a framed list of values for narrowing a search, with a header bar that has a sort toggle,
 * two drop-down menus, and clear buttons drawn around a scrollable list. Callers set FirstProperty
 * and SecondProperty through MakeFirstName and MakeSecondName. When a menu item is chosen, the
 * panel picks whichever of Genre, Artist1 and DiscName is left over as proProperty, and raises
 * SelProMenu. Assign ProProperty (or let a menu choice set it) before assigning Prolist, because
 * the Prolist setter sets up ProListMan with the current proProperty. When the user selects rows,
 * the indices are copied into ProSelObj, their display strings go into selstr, and ProLineSel and
 * Clear are raised. Selecting more than 100 rows shows a warning and drops the whole selection.
 * Button visibility is worked out again in ActiveF, ClearList, ClearSelectLine and the selection
 * handler, and none of them leaves both ClearBtnA and NonClearBtnA visible.
 */
namespace NordaLio.MusicServer.Appli.NorvoLio.Dialog
{
	using System;
	using System.Drawing;
	using System.Collections;
	using System.Diagnostics;
	using System.Drawing.Imaging;
    using System.Windows.Forms;
    using System.IO;
    using NordaLio.MusicServer.Appli.NorvoLio.MnControl;
    using NordaLio.MusicServer.Appli.NorvoLio.Common;
	using NordaLio.MusicServer.Appli.NorvoLio.Resource;
	using NordaLio.MusicServer.Appli.NorvoLio.MusicLib;
	using NordaLio.MusicServer.Appli.NorvoLio.PanelCommon;
	using NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib;
	using NordaLio.MusicServer.Appli.NorvoLio.Screen;
    using NordaLio.MusicServer.Library.McVirtualMan;

	/// <summary>
	/// マルチレビューの絞込み検索パネルクラス
	/// </summary>
	public class RfnProPanel : Panel
	{
        #region Events

        /// <summary>
        /// Raised only from ProSelBtn_MenuSelect, after proProperty and ProListMan.Fringe are
        /// updated. Its arguments carry the menu name, the menu number and that new property.
        /// </summary>
        public event SelProMenuEventHandler SelProMenu;
        /// <summary>
        /// Raised on every selection change that stays within LISTSELECTLIMITE, including a change
        /// to an empty selection. It carries the selected row indices.
        /// </summary>
        public event ProLineSelEventHandler ProLineSel;
        /// <summary>
        /// The panel subscribes its own RfnProPanel_MouseAttach handler to this event. That handler
        /// raises it again, which is why OnMouseAttach carries a re-entrancy guard.
        /// </summary>
        public event MouseAttachEventHandler MouseAttach;
        /// <summary>
        /// Raised by the clear buttons, by a selection that becomes empty, and by a selection over
        /// the limit.
        /// </summary>
        public event ClearEventHandler Clear;

        #region Handler

        public delegate void SelProMenuEventHandler(object sender, SelProMenuEventArgs e);
        public delegate void ProLineSelEventHandler(object sender, ProLineSelEventArgs e);
        public delegate void MouseAttachEventHandler(object sender, EventArgs e);
        public delegate void ClearEventHandler(object sender, ClearEventArgs e);

        #endregion

        #region Argument

        /// <summary>
        /// Event data for SelProMenu. All three values are settable, so a handler can change them
        /// before the next subscriber reads them.
        /// </summary>
        public class SelProMenuEventArgs : EventArgs
        {
            private int selnumber;
            private string selmenu;
            private Property property;

            public SelProMenuEventArgs(string menu, int number,Property p)
            {
                selmenu = menu;
                selnumber = number;
                property = p;
            }

            public string SelectMenu
            {
                get { return selmenu; }
                set { selmenu = value; }
            }

            public int SelectMenuNum
            {
                get { return selnumber; }
                set { selnumber = value; }
            }

            public Property SelectProperty
            {
                get { return property; }
                set { property = value; }
            }
        }

        /// <summary>
        /// The constructor replaces the initialiser's empty list with the caller's list, and that
        /// list is kept by reference. The panel passes ProSelObj itself, so a later
        /// ProSelObj.Clear() in ClearSelectLine also empties the list a handler may have kept.
        /// </summary>
        public class ProLineSelEventArgs : EventArgs
        {
            private ArrayList selline = new ArrayList();

            public ProLineSelEventArgs(ArrayList line)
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
        /// Carries no data; subscribers only learn that a clear happened.
        /// </summary>
        public class ClearEventArgs : EventArgs
        {
            public ClearEventArgs()
            {
                
            }
        }
        #endregion

        #endregion

        #region EventHandler

        /// <summary>
        /// Checking for null first means that raising the event with no subscribers does nothing.
        /// </summary>
        private void OnSelProMenu(SelProMenuEventArgs e)
        {
            if (SelProMenu != null)
            {
                SelProMenu(this, e);
            }
        }

        private void OnProLineSel(ProLineSelEventArgs e)
        {
            if (ProLineSel != null)
            {
                ProLineSel(this, e);
            }
        }

        /// <summary>
        /// Guard trace: the outer call sets mouseAttachRaising and invokes the subscribers,
        /// including RfnProPanel_MouseAttach. That handler calls back into this method, sees the
        /// flag set and returns. So outside handlers run once per raise instead of the call
        /// recursing without end.
        /// </summary>
        protected void OnMouseAttach(EventArgs e)
        {
            if (MouseAttach != null && !mouseAttachRaising)
            {
                mouseAttachRaising = true;
                try
                {
                    MouseAttach(this, e);
                }
                finally
                {
                    // Clearing the flag in finally keeps an exception thrown by a handler from
                    // blocking every later raise.
                    mouseAttachRaising = false;
                }
            }
        }

        private bool mouseAttachRaising = false;

        private void OnClear(ClearEventArgs e)
        {
            if (Clear != null)
            {
                Clear(this, e);
            }
        }

        #endregion

        /// <summary>
        /// Stored and returned by ActiveF; its setter also works out button visibility from it.
        /// </summary>
        private bool activeF = false;
        private string firstName;
        private string secondName;
        private bool addStrVisbleFlag = false;
        /// <summary>
        /// Last list passed through Prolist, which hands it on to ProListMan.Listitem.
        /// </summary>
        private string[] prolist;
        /// <summary>
        /// Which of Genre, Artist1 or DiscName the list currently shows. The Prolist setter reads
        /// it when it calls InitData.
        /// </summary>
        private Property proProperty;
        /// <summary>
        /// Display strings for the selected rows, parallel to ProSelObj. ClearList and
        /// ClearSelectLine reset it to an empty array, but it is null until one of the setting
        /// paths runs.
        /// </summary>
        private string[] selstr;
        private ChildListCollection albumKind;        

        //ライブラリ
        private MLibVirtual MLibV;

        // 親メニューからの通知フラグ
        private bool downsellineVisibleF = false;
        // 親メニューからの通知フラグ
        private bool listVisibleFlag = false;

	    #region 部品／部品
        
        /// <summary>
        /// Builds the parts named in the "SearchRfnPanelPro" section of the XML resource; the
        /// constructor fetches the drop-downs and buttons from it by name.
        /// </summary>
        private MnPartsManager PartsMan;
		private ToolTip  ScreenTool;
        /// <summary>
        /// Header bar showing the current column name, the first and second property labels, and a
        /// sort-direction toggle.
        /// </summary>
        private NarrowSearchBtn SingleBtn;
        /// <summary>
        /// ProSelBtn and ProSelBtnA share the same menu handler, and MenuReMake gives them the same
        /// single item.
        /// </summary>
        private MnDropDown ProSelBtn;
        private MnDropDown ProSelBtnA;
        /// <summary>
        /// ClearBtn, ClearBtnA, NonClearBtn and NonClearBtnA are shown one or none at a time. Which
        /// one depends on ActiveF and on whether ProSelObj is empty.
        /// </summary>
        private MnButton ClearBtn;
        private MnButton ClearBtnA;
        private MnButton NonClearBtn;
        private MnButton NonClearBtnA;
		/// <summary>
		/// Public so the owner can reach the list view directly.
		/// </summary>
		public MnListView ProListView;
		/// <summary>
		/// Row indices read from ProListView.GetSelectline. They are cast to int to index
		/// ProListMan.DispStr and to compute the reselection rows after a sort.
		/// </summary>
		private ArrayList ProSelObj = new ArrayList();
        private MnVirtualScrollView ProSclView;
        /// <summary>
        /// Holds the list data (Listitem, DispStr), the shown property (Fringe), the sort direction
        /// (UpF) and SearchAlbum.
        /// </summary>
        public SearchRfnListPro ProListMan;


        /// <summary>
        /// FirstProperty and SecondProperty use 0 to mean unset; the menu handler acts only when
        /// both are non-zero.
        /// </summary>
        private Property FirstProperty;
        private Property SecondProperty;

        #region リスト部分
        // 枠追加 検索履歴削除対応
        private MnFrameShadow ListFrame;
        // サイズ
        private Rectangle ListRect;
        // 画像
        private static Image Frameimg;
        /// <summary>
        /// Cached once in the static constructor; StaticDataMake uses it to work out the frame edge
        /// value.
        /// </summary>
        private static int FrameimgW;
        #endregion

        #region ボタンバー部分
        // フレーム追加
        private MnFrameShadow SingleBtnFrame;
        // サイズ
        private Rectangle SingleBtnRect;
        // 画像
        private static Image SingleBtnFrameimg;
        private static int SingleBtnFrameimgW;
        #endregion

        #endregion

        // リスト選択可能限界値
        private static int LISTSELECTLIMITE = 100;
        // リスト選択可能限界メッセージ
		private static string MESSAGETITLE;
        /// <summary>
        /// Like the other static strings here, loaded once from resources so that all instances
        /// share the same text.
        /// </summary>
        private static string ERRORTITLE;
        private static string WARNINGTITLE;
        private static string OKBTN;
        private static string CANCELBTN;

		/// <summary>
		/// Runs once before the first instance is created. It cuts both frame images from the same
		/// source picture and loads the dialog strings, so every panel shares these static images
		/// and strings.
		/// </summary>
		static RfnProPanel()
		{
        #region 静的データ作成

            // ============  リスト部分 =================================
            // 枠
            Image image = MnResource.GetPicture("tripartition_png");
            Frameimg = MnPaintLib.CreateClipImage(image, 0, 64, 26, 26);
            FrameimgW = Frameimg.Width;

            // ============  ボタン部分 =================================
            // 枠
            SingleBtnFrameimg = MnPaintLib.CreateClipImage(image, 0, 0, 26, 26);
            SingleBtnFrameimgW = SingleBtnFrameimg.Width;			
            

            // リスト選択可能限界メッセージ
		    MESSAGETITLE         = MnResource.GetString("Message");
            ERRORTITLE           = MnResource.GetString("CDRip_ErrTitle");
            WARNINGTITLE         = MnResource.GetString("Warning_title");
		    OKBTN                = MnResource.GetString("Dlg_OK");
		    CANCELBTN            = MnResource.GetString("Dlg_Cancel");

        #endregion
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="mvir"></param>
		public RfnProPanel(MLibVirtual mvir)
		{
			// Kept so the list manager created later in the constructor can reach the same library
			// object.
			MLibV = mvir;

			// 再描画指定
			this.SetStyle( ControlStyles.AllPaintingInWmPaint, true); 
			this.SetStyle( ControlStyles.UserPaint, true);
			this.SetStyle( ControlStyles.DoubleBuffer, true);

            // Must run before the first OnPaint, which dereferences ListFrame and SingleBtnFrame.
            // Here the frames use the panel's size at construction; OnResize rebuilds them at the
            // real size.
            StaticDataMake();

			// 各ボタン部品の生成
			System.IO.Stream stream;
			// If loading the XML fails, the exception is only written to trace output and
			// construction goes on.
			try{
				//	ＸＭＬファイルのＯＰＥＮ
				stream = MnResource.GetXml("FileImport2.xml");
				PartsMan = new MnPartsManager(this, stream, "SearchRfnPanelPro");
				stream.Close();
			}
			catch{
				Trace.WriteLine( "XMLファイルのOPENに失敗");
			}            
            
            // Parts are looked up by the names in the XML, and the casts expect each name to map
            // to a drop-down or button of that type.
            ProSelBtnA = (MnDropDown)PartsMan.GetPartsObj("ProFringeA");
            ProSelBtnA.StrReflect = false;
            ProSelBtnA.Combotext = null;
            ProSelBtnA.MenuSelect += new MnDropDown.MenuSelectEventHandler(ProSelBtn_MenuSelect);

            ProSelBtn = (MnDropDown)PartsMan.GetPartsObj("ProFringe");
            ProSelBtn.StrReflect = false;
            ProSelBtn.Combotext = null;
            ProSelBtn.TabStop = false;
            ProSelBtn.MenuSelect += new MnDropDown.MenuSelectEventHandler(ProSelBtn_MenuSelect);

            ClearBtn = (MnButton)PartsMan.GetPartsObj("ProClearBtn");
            ClearBtnA = (MnButton)PartsMan.GetPartsObj("ProClearBtnA");
            ClearBtn.MnButtonClickEvent += new EventHandler(ClearBtn_MnButtonClickEvent);
            ClearBtnA.MnButtonClickEvent += new EventHandler(ClearBtn_MnButtonClickEvent);
            NonClearBtn = (MnButton)PartsMan.GetPartsObj("ProNonClearBtn");
            // Both NonClear buttons start hidden. ClearList, ClearSelectLine, ActiveF and the
            // selection handler show them later.
            NonClearBtn.Visible = false;
            NonClearBtnA = (MnButton)PartsMan.GetPartsObj("ProNonClearBtnA");
            NonClearBtnA.Visible = false;
			//タブストップ順は作成順を使用しているので、最初にクリアボタンを
			//生成する。
            #region 上部情報表示部分
            Image SingleImg = MnResource.GetPicture("list_bar_e_png");
            // The size and location given here are provisional; OnResize sets the real ones from
            // the panel width and ClearBtn.Width.
            SingleBtn = new NarrowSearchBtn();
			SingleBtn.Size = new Size(100,22);
			SingleBtn.Location = new Point(50,0);
            SingleBtn.BarName = MnResource.GetString("Search_ALBUM");
            SingleBtn.BarImg = MnPaintLib.CreateClipImage(SingleImg, 502, 0, 26, 138);
            SingleBtn.BarImgA = MnPaintLib.CreateClipImage(SingleImg, 393, 0, 26, 138);
            SingleBtn.UpImg = MnPaintLib.CreateClipImage(SingleImg, 538, 0, 8, 138);
            SingleBtn.UpImgA = MnPaintLib.CreateClipImage(SingleImg, 429, 0, 8, 138);
            SingleBtn.DownImg = MnPaintLib.CreateClipImage(SingleImg, 529, 0, 8, 138);
            SingleBtn.DownImgA = MnPaintLib.CreateClipImage(SingleImg, 420, 0, 8, 138);
            SingleBtn.NomalImg = MnPaintLib.CreateClipImage(SingleImg, 511, 0, 8, 138);
            SingleBtn.NomalImgA = MnPaintLib.CreateClipImage(SingleImg, 402, 0, 8, 138);
			SingleBtn.SortBtnVisibleF = true;
			SingleBtn.NameCol = ColDef.BARBTN_STRING_WHITE;
			SingleBtn.ThreeTimesToggleF = false;
			// Starts as UP, which SingleBtn_SortStatusChange maps to ProListMan.UpF = true.
			SingleBtn.SortStatus = MnSingleBarBtn.SortBtnStatus.UP;
            Image iconImg = MnResource.GetPicture("icon_png");
            SingleBtn.TriangleMark = MnPaintLib.CreateClipImage(iconImg, 216, 56, 7, 7);
            SingleBtn.TriangleMarkA = MnPaintLib.CreateClipImage(iconImg, 216, 64, 7, 7);
			SingleBtn.BarnameVisibleF = true;
			this.Controls.Add(SingleBtn);
            #endregion

            //バーの切り替わり
            SingleBtn.SortStatusChange += new NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnSingleBarBtn.SortStatusChangeEventHandler(SingleBtn_SortStatusChange);
			//リストボックスの初期化
            // リストボックスの設定
            // 枠
			ProListView = new MnListView();
            // Lets the list take modifier-key state passed down through RceiveParentKey.
            ProListView.RceiveParentKeyF = true;
			ProListView.LineMode = MnList.DispMode.LINE_FIRST;
            ProListView.BackColor = ColDef.PANEL_TOPBACK;
			ProListView.BackDraw += new MnList.BackDrawEventHandler(ProListView_BackDraw);

			//スクロールビューの初期化
			ProSclView = new MnVirtualScrollView(Controls, ProListView, new Point(3,25));
			ProSclView.SclObjWidth = 131;
			ProSclView.BackDraw += new MnVirtualScrollView.BackDrawEventHandler(ProSclView_BackDraw);
			//スクロールビューの画像データ
			Image Scrollimg = MnResource.GetPicture("scroll_png");
			Image T_U = MnPaintLib.CreateClipImage(Scrollimg,0,0,12,40);
			Image T_D = MnPaintLib.CreateClipImage(Scrollimg,12,0,12,40);
			Image B_L = MnPaintLib.CreateClipImage(Scrollimg,28,0,12,26);
			Image B_B = MnPaintLib.CreateClipImage(Scrollimg,44,0,12,26);
			// Skin images for the up button, down button, track and thumb of the vertical
			// scrollbar.
			ProSclView.VsclBar.TopBtnSet    =	T_U;
			ProSclView.VsclBar.BottomBtnSet =	T_D;
			ProSclView.VsclBar.SclBarImage  =	B_L;
			ProSclView.VsclBar.SclBoxImage  =	B_B;
			ProSclView.VsclBar.BarUpDownMagin = 3;


			/*********** 各管理クラスの生成・初期化 *****************************/
             ProListMan = new SearchRfnListPro(ProListView, MLibV);
            /********************************************************************/

            //行の選択の変更
			ProListView.LineSelect +=new MnListView.LineSelectEventHandler(ProListView_LineSelect);

			// ClearBtnA and NonClearBtnA share tab index 1. The visibility code never shows both
			// at once, so only one of them takes that stop.
			int tabindex = 1;
			ClearBtnA.TabIndex = tabindex;
            NonClearBtnA.TabIndex = tabindex;

			tabindex++;
			SingleBtn.TabIndex = tabindex;

			tabindex++;
			ProSclView.TabIndex = tabindex;

			//ツールチップの作成
            ScreenTool = new ToolTip();
            ScreenTool.SetToolTip(this.ClearBtn, MnResource.GetString("Tool_ClearBtn"));
            ScreenTool.SetToolTip(this.ClearBtnA, MnResource.GetString("Tool_ClearBtn"));
            ScreenTool.SetToolTip(this.NonClearBtn, MnResource.GetString("Tool_ClearBtn"));
            ScreenTool.SetToolTip(this.NonClearBtnA, MnResource.GetString("Tool_ClearBtn"));
            ScreenTool.SetToolTip(this.ProSelBtn.DownButton, MnResource.GetString("Tool_NarrowSearchSelectBtn"));
            ScreenTool.SetToolTip(this.ProSelBtnA.DownButton, MnResource.GetString("Tool_NarrowSearchSelectBtn"));

			//*********** その他のイベント **********************************
			this.MouseAttach += new MouseAttachEventHandler(RfnProPanel_MouseAttach);


		}

		/// <summary>
		/// Draws the outer list frame and then the header-bar frame over the background. Both frame
		/// objects must exist, which StaticDataMake ensures.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			
			// 枠描画
			ListFrame.ShadowFillPaint(e.Graphics);

			// Drawn after ListFrame so the header frame ends up on top.
			SingleBtnFrame.ShadowFillPaint(e.Graphics);
		}

		/// <summary>
		/// リサイズ時
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			// Rebuilds the frames and lays out the children. Example for a 200x300 panel with
			// ClearBtn 22 wide: SingleBtn is 177x23 at x=22. The scroll view sits at (6, 27) with
			// size 190x269, since 200-10=190 and 300-23-8=269.
			base.OnResize (e);

            // Frames are rebuilt first so that ListRect holds the new size before the layout below
            // reads it.
            StaticDataMake();

			SingleBtn.Size = new Size(this.Width-(ClearBtn.Width+1),23);
			SingleBtn.Location = new Point(ClearBtn.Width,0);
			ProSelBtn.Location = new Point(SingleBtn.Right,0);
			ProSelBtnA.Location = new Point(SingleBtn.Right,0);
            // SingleBtn.Height is read after the resize above, so the list starts 4 pixels below
            // the 23-pixel header.
            ProSclView.Location = new Point(ListRect.Location.X + 6, ListRect.Location.Y + SingleBtn.Height + 4);
            ProSclView.Size = new Size(ListRect.Width - 10, ListRect.Height - SingleBtn.Height - 8);
            ProListView.Size = new Size(ListRect.Width - 10, ListRect.Height - SingleBtn.Height - 8);
            // Column 1 takes the width left after column 0 and 20 more pixels; for example, 190 -
            // 20 - 40 = 130. The list must already have at least two columns.
            ProListView.columns[1].width = ProListView.Width - 20 - ProListView.columns[0].width;
			// The panel and the header are both invalidated, because the frames and the header
			// size changed.
			this.Invalidate();
			SingleBtn.Invalidate();
		}

        /// <summary>
        /// 静的データ作成
        /// </summary>
        private void StaticDataMake()
        {
            #region 静的データ作成

            // Both rectangles start at the panel origin; the header frame is always 23 high. The
            // edge argument is (width - 2) / 3 in integer division; for example, an image 26 wide
            // gives 8.
            ListRect = new Rectangle(new Point(0, 0), new Size(this.Width, this.Height));
            ListFrame = new MnFrameShadow(Frameimg, (FrameimgW - 2) / 3, ListRect);

            SingleBtnRect = new Rectangle(new Point(0, 0), new Size(this.Width, 23));
            SingleBtnFrame = new MnFrameShadow(SingleBtnFrameimg, (SingleBtnFrameimgW - 2) / 3, SingleBtnRect);

            #endregion
        }     

        #region SetColAction
        /// <summary>
        /// Acts only when both properties are set and DownsellineVisibleF is true. It picks the one
        /// of Genre, Artist1 and DiscName not used by the first two; for example, First=Genre and
        /// Second=Artist1 gives DiscName. If the pair matches no case, proProperty and Fringe keep
        /// their old values.
        /// </summary>
        private void ProSelBtn_MenuSelect(object sender, MnDropDown.MenuSelectEventArgs e)
        {
            if (FirstProperty != 0 && SecondProperty != 0 && downsellineVisibleF)
            {
                switch (FirstProperty)
                {
                    case Property.Genre:
                        switch (SecondProperty)
                        {
                            case Property.Artist1:
                                proProperty = Property.DiscName;
                                ProListMan.Fringe = Property.DiscName;
                                SingleBtn.BarName = MnResource.GetString("Search_ALBUM");
                                break;
                            case Property.DiscName:
                                proProperty = Property.Artist1;
                                ProListMan.Fringe = Property.Artist1;
                                SingleBtn.BarName = MnResource.GetString("Search_ARTIST");
                                break;
                        }
                        break;
                    case Property.Artist1:
                        switch (SecondProperty)
                        {
                            case Property.Genre:
                                proProperty = Property.DiscName;
                                ProListMan.Fringe = Property.DiscName;
                                SingleBtn.BarName = MnResource.GetString("Search_ALBUM");
                                break;
                            case Property.DiscName:
                                proProperty = Property.Genre;
                                ProListMan.Fringe = Property.Genre;
                                SingleBtn.BarName = MnResource.GetString("Search_GENRE");
                                break;
                        }
                        break;
                    case Property.DiscName:
                        switch (SecondProperty)
                        {
                            case Property.Genre:
                                proProperty = Property.Artist1;
                                ProListMan.Fringe = Property.Artist1;
                                SingleBtn.BarName = MnResource.GetString("Search_ARTIST");
                                break;
                            case Property.Artist1:
                                proProperty = Property.Genre;
                                ProListMan.Fringe = Property.Genre;
                                SingleBtn.BarName = MnResource.GetString("Search_GENRE");
                                break;
                        }
                        break;
                }

                // Raised after proProperty and ProListMan.Fringe are updated, so both the handler
                // and the ProProperty getter already see the new property.
                OnSelProMenu(new SelProMenuEventArgs(e.MenuName, e.MenuNumber, proProperty));

                // The menu name replaces the BarName set in the switch. After this handler the
                // header shows every label and the sort button.
                SingleBtn.BarName = e.MenuName;
                SingleBtn.BarnameVisibleF = true;
                SingleBtn.SortBtnVisibleF = true;
                SingleBtn.FirstNameVisibleF = true;
                SingleBtn.SecondNameVisibleF = true;
            }
        }
        #endregion

        #region ListEvents

        /// <summary>
        /// Rebuilds ProSelObj and selstr from the list view's current selection, checks it against
        /// LISTSELECTLIMITE, and raises events to match.
        /// </summary>
        private void ProListView_LineSelect(object sender, MnListView.LineSelectEventArgs e)
        {
            ProSelObj.Clear();

            // ProSelObj is replaced by the list view's output, so the object cleared on the line
            // above is not necessarily the one used below.
            ProListView.GetSelectline(out ProSelObj);

            // For an over-limit selection the user gets a modal warning, then every row is
            // deselected and Clear is raised. The method returns before selstr is rebuilt or
            // ProLineSel is raised.
            if (ProSelObj.Count > LISTSELECTLIMITE)
            {
                MessageBoxDlg dlg = new MessageBoxDlg(WARNINGTITLE,
                    MnResource.GetString("Search_Err1"), "W",
                    DialogResult.OK, "", DialogResult.OK, OKBTN);
                dlg.ShowDialog();

                ProListView.RceiveParentKey(false, false);
                ProListView.SetAllLineStatus(MnListView.MaskSelect, false);

                OnClear(new ClearEventArgs());
                ClearBtnA.Visible = false;
                NonClearBtnA.Visible = true;
                return;
            }

            // Each selected index is looked up in ProListMan.DispStr; for example, indices [2, 5]
            // give selstr = {DispStr[2], DispStr[5]} as strings.
            this.selstr = new string[ProSelObj.Count];
            for (int i = 0; i < ProSelObj.Count; i++)
            {
                this.selstr[i] = ProListMan.DispStr[(int)ProSelObj[i]].ToString();
            }

            // Raised even for an empty selection; for that case Clear follows right after, so the
            // order is ProLineSel, then Clear.
            OnProLineSel(new ProLineSelEventArgs(ProSelObj));

            if (this.selstr.Length == 0)
            {
                OnClear(new ClearEventArgs());
            }

            // A non-empty selection activates the header and shows ClearBtnA. An empty one shows
            // NonClearBtnA instead.
            if (ProSelObj.Count != 0)
            {
                SingleBtn.ActiveF = true;
                ClearBtnA.Visible = true;
                NonClearBtnA.Visible = false;
                NonClearBtn.Visible = false;
            }
            else
            {
                ClearBtnA.Visible = false;
                NonClearBtnA.Visible = true;
            }
        }

        #endregion

        /// <summary>
        /// Re-raises through OnMouseAttach, whose guard turns this self-subscription into a no-op
        /// for the nested call.
        /// </summary>
        private void RfnProPanel_MouseAttach(object sender, EventArgs e)
        {
            OnMouseAttach(new EventArgs());
        }

        /// <summary>
        /// Records the new sort direction in ProListMan.UpF, then marks the mirror row of each
        /// previously selected index as selected, so the same entries stay selected once the order
        /// is reversed.
        /// </summary>
        private void SingleBtn_SortStatusChange(object sender, NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnSingleBarBtn.SortStatusChangeEventArgs e)
        {
            int index;
            ArrayList SelectLine = null;

            //アルファベット本来の順序で並んでいるが、選択行だけは変更を加えていない。
            //そこで、行を入れ替えたときは、選択行の選択を解除してプログラム的に選択しなおす

            /*********************************
            * 1:デスセンディング 2:アセンディング
            * リストの中身入替
            **********************************/
            ProListView.GetSelectline(out SelectLine);
            // Only UP sets ascending; any other status sets UpF to false.
            if (e.Status == NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnSingleBarBtn.SortBtnStatus.UP)
            {
                ProListMan.UpF = true;
            }
            else
            {
                ProListMan.UpF = false;
            }

            for (int i = 0; i < SelectLine.Count; i++)
            {
                // Mirror index is items.Count minus the old index; for example, with 10 items, old
                // index 2 becomes 8.
                index = ProListView.items.Count - (int)SelectLine[i];

                ProListView.SetLineStatus(index, MnListView.MaskSelect, true);
            }
        }

        /// <summary>
        /// プロメニューリスト作成
        /// </summary>
        /// <param name="prop">プロパティ</param>
        public void MenuReMake(Property prop)
        {
            // Both drop-downs are emptied and then each gets exactly one item naming prop. Any
            // property other than the three handled leaves them empty.
            ProSelBtn.ComboBox.Items.Clear();
            ProSelBtnA.ComboBox.Items.Clear();
            

            switch (prop)
            {
                case Property.Genre:
                    ProSelBtn.ComboBox.Items.Add(MnResource.GetString("Search_GENRE"));
                    ProSelBtnA.ComboBox.Items.Add(MnResource.GetString("Search_GENRE"));
                    break;
                case Property.Artist1:
                    ProSelBtn.ComboBox.Items.Add(MnResource.GetString("Search_ARTIST"));
                    ProSelBtnA.ComboBox.Items.Add(MnResource.GetString("Search_ARTIST"));
                    break;
                case Property.DiscName:
                    ProSelBtn.ComboBox.Items.Add(MnResource.GetString("Search_ALBUM"));
                    ProSelBtnA.ComboBox.Items.Add(MnResource.GetString("Search_ALBUM"));
                    break;
            }

            //ボタン再描画
            ProSelBtn.Invalidate();
            // Both drop-downs are repainted so the new item list shows right away.
            ProSelBtnA.Invalidate();
        }

        /// <summary>
        /// １件目のみ作成
        /// </summary>
        /// <param name="prop">プロパティ</param>
        public void MakeFirstName(Property prop)
        {
            // Sets the header's first label and FirstProperty together. Any other property leaves
            // both unchanged, so the menu handler still sees the earlier value.
            switch (prop)
            {
                case Property.Genre:
                    SingleBtn.FirstName = MnResource.GetString("Search_GENRE");
                    FirstProperty = Property.Genre;
                    break;
                case Property.Artist1:
                    SingleBtn.FirstName = MnResource.GetString("Search_ARTIST");
                    FirstProperty = Property.Artist1;
                    break;
                case Property.DiscName:
                    SingleBtn.FirstName = MnResource.GetString("Search_ALBUM");
                    FirstProperty = Property.DiscName;
                    break;
            }
        }

        /// <summary>
        /// ２件目を作成
        /// </summary>
        /// <param name="prop"></param>
        public void MakeSecondName(Property prop)
        {
            // Mirrors MakeFirstName for the second label and SecondProperty, which the menu
            // handler needs to be non-zero.
            switch (prop)
            {
                case Property.Genre:                    
                    SingleBtn.SecondName = MnResource.GetString("Search_GENRE");
                    SecondProperty = Property.Genre;
                    break;
                case Property.Artist1:
                    SingleBtn.SecondName = MnResource.GetString("Search_ARTIST");
                    SecondProperty = Property.Artist1;
                    break;
                case Property.DiscName:
                    SingleBtn.SecondName = MnResource.GetString("Search_ALBUM");
                    SecondProperty = Property.DiscName;
                    break;
            }
        }

        /// <summary>
        /// 履歴消した時の１件目クリア
        /// </summary>
        public void ClearFirstName()
        {
            //１件目削除
            this.SingleBtn.FirstName = null;
            // Hides the first label, the bar name and the sort button. Setting FirstProperty to 0
            // then disables the menu handler until MakeFirstName runs again.
            SingleBtn.FirstNameVisibleF = false;
            SingleBtn.BarnameVisibleF = false;
            SingleBtn.SortBtnVisibleF = false;
            SingleBtn.Invalidate();
            //一件目のプロパティをクリア
            FirstProperty = 0;

            // Also empties the list data and the selection strings, and resets the buttons.
            ClearList();
        }

        /// <summary>
        /// 履歴消した時の２件目クリア
        /// </summary>
        public void ClearSecondName()
        {
            // Unlike ClearFirstName, this keeps the bar name and sort button visible and hides
            // both property labels.
            this.SingleBtn.SecondName = null;
            SingleBtn.FirstNameVisibleF = false;
            SingleBtn.SecondNameVisibleF = false;
            SingleBtn.BarnameVisibleF = true;
            SingleBtn.SortBtnVisibleF = true;
            SingleBtn.Invalidate();
            //二件目のプロパティをクリア
            SecondProperty = 0;

            ClearList();
        }

        /// <summary>
        /// プロエリアクリア
        /// </summary>
        public void ClearProPanel()
        {
            // Only the second property is reset here; FirstProperty stays as it was.
            ClearSecondName();
        }

        /// <summary>
        /// リストのクリア
        /// </summary>
        public void ClearList()
        {
            // Drops the list data and resets Selstr through its setter. It then shows only
            // NonClearBtn and deactivates the header. ProSelObj and the list view's row selection
            // are not touched here.
            ProListMan.Listitem = null;
            ProListMan.itemClear();
            this.Selstr = new string[0];
            listVisibleFlag= false;

            ClearBtnA.Visible = false;
            NonClearBtnA.Visible = false;
            NonClearBtn.Visible = true;

            SingleBtn.ActiveF = false;
            
            this.Invalidate();
        }

        /// <summary>
        /// Clears the selection state first, so Clear subscribers see an empty ProSelObj and
        /// selstr.
        /// </summary>
        private void ClearBtn_MnButtonClickEvent(object sender, EventArgs e)
        {
            ClearSelectLine();
            OnClear(new ClearEventArgs());
        }

        public void ClearSelectLine()
        {
            // Empties the same ArrayList object that the last ProLineSel event carried. It then
            // resets selstr and deselects every row in the view.
            ProSelObj.Clear();

            SingleBtn.ActiveF = false;
            ClearBtnA.Visible = false;
            NonClearBtnA.Visible = false;
            NonClearBtn.Visible = true;
            this.Invalidate();
            selstr = new string[0];

            ProListView.SetAllLineStatus(MnListView.MaskSelect, false);
        }

        /// <summary>
        /// ProListView_BackDraw and ProSclView_BackDraw paint the same background rectangle, at the
        /// list view's location and size, and both pass the panel height.
        /// </summary>
        private void ProListView_BackDraw(object sender, PaintEventArgs e)
        {
            Point BaseLocation;
            Point ProListLocation = ProListView.Location;
            BaseLocation = new Point(ProListLocation.X, ProListView.Location.Y);
            DialogScreen2.CntrlBlueBackDraw(BaseLocation, ProListView.Size, e.Graphics, this.Height);
        }

        /// <summary>
        /// Uses the list view's geometry instead of the scroll view's, so the background lines up
        /// with the rows.
        /// </summary>
        private void ProSclView_BackDraw(object sender, PaintEventArgs e)
        {
            Point BaseLocation;
            Point ProListLocation = ProListView.Location;
            BaseLocation = new Point(ProListLocation.X, ProListView.Location.Y);
            DialogScreen2.CntrlBlueBackDraw(BaseLocation, ProListView.Size, e.Graphics, this.Height);
        }

        /// <summary>
        /// 親メニューからの情報渡し
        /// </summary>
        public void RceiveParentKey(bool controlKeyF, bool shiftKeyF)
        {
            //親メニュから通知です
            //親が通知しなければ、キーイベント無い
            if (!ProListView.Focused)
            {
                // Modifier flags reach the list only while it lacks focus; a focused list gets no
                // forwarded keys.
                ProListView.RceiveParentKey(controlKeyF, shiftKeyF);
            }
        }

        /// <summary>
        /// 使用可能状態を指定(外部から)
        /// </summary>
        public bool ActiveF
        {
            // The getter returns the stored flag; the setter below also recomputes the buttons.
            get
            {
                return activeF;
            }
            set
            {
                // Both drop-downs are always hidden. With a selection, an active panel shows
                // ClearBtnA and an inactive one shows ClearBtn. With no selection, NonClearBtn is
                // shown and the header stays inactive.
                activeF = value;
                if (activeF == true)
                {
                    if (ProSelObj.Count == 0)
                    {
                        SingleBtn.ActiveF = false;
                        NonClearBtn.Visible = true;
                        NonClearBtnA.Visible = false;
                        ClearBtn.Visible = false;
                        ClearBtnA.Visible = false;
                    }
                    else
                    {
                        SingleBtn.ActiveF = true;
                        NonClearBtn.Visible = false;
                        NonClearBtnA.Visible = false;
                        ClearBtn.Visible = false;

                        ClearBtnA.Visible = true;
                    }
                    ProSelBtn.Visible = false;
                    ProSelBtnA.Visible = false;
                }
                else
                {
                    SingleBtn.ActiveF = false;

                    if (ProSelObj.Count == 0)
                    {
                        NonClearBtn.Visible = true;
                        NonClearBtnA.Visible = false;
                        ClearBtn.Visible = false;
                        ClearBtnA.Visible = false;
                    }
                    else
                    {
                        NonClearBtn.Visible = false;
                        NonClearBtnA.Visible = false;
                        ClearBtn.Visible = true;

                        ClearBtnA.Visible = false;
                    }
                    ProSelBtn.Visible = false;
                    ProSelBtnA.Visible = false;
                }
                // Repaint so the new button layout shows right away.
                this.Invalidate();
            }
        }

        /// <summary>
        /// １件目の検索の”ALBUM"や"ARTIST"表示用
        /// </summary>
        public string FirstName
        {
            // Unlike MakeFirstName, this sets only the label text and leaves FirstProperty
            // unchanged.
            set
            {
                firstName = value;
                SingleBtn.FirstName = firstName;
            }
            get
            {
                return firstName;
            }
        }

        /// <summary>
        /// ２件目以降の検索”ALBUM"や"ARTIST"表示用
        /// </summary>
        public string SecondName
        {
            // Like FirstName, this only pushes text to the header and does not touch
            // SecondProperty.
            set
            {
                secondName = value;
                SingleBtn.SecondName = secondName;
            }
            get
            {
                return secondName;
            }
        }

        /// <summary>
        /// 名前（”ALBUM"や"ARTIST"）を追加して出力するかどうかのフラグ
        /// </summary>
        public bool AddStrVisbleFlag
        {
            // Stores the flag, and this setter also makes both property labels on the header
            // visible, then repaints it.
            set
            {
                addStrVisbleFlag = value;
                SingleBtn.FirstNameVisibleF = true;
                SingleBtn.SecondNameVisibleF = true;
                SingleBtn.Invalidate();
            }
            get
            {
                return addStrVisbleFlag;
            }

        }

        /// <summary>
        /// 絞込み検索で出力される文字列
        /// </summary>
        public string[] Prolist
        {
            // Set ProProperty first, because InitData runs here with the current proProperty.
            // Assigning the list also sets listVisibleFlag to true.
            set
            {
                prolist = value;
                ProListMan.Listitem = prolist;
                listVisibleFlag = true;

                //リストに何を表示させるかフリンジ情報を取得。そのフリンジ情報を元にデータ初期化
                ProListMan.InitData(proProperty);
            }
            get
            {
                return prolist;
            }
        }

        /// <summary>
        /// 現在出力しているプロパティ
        /// </summary>
        public Property ProProperty
        {
            // Keeps ProListMan.Fringe in step with the stored property, so the next InitData and
            // the menu handler agree.
            set
            {
                proProperty = value;
                ProListMan.Fringe = proProperty;
            }
            get
            {
                return proProperty;
            }
        }

        /// <summary>
        /// プロパネルで選択している文字列
        /// </summary>
        public string[] Selstr
        {
            // Null assigned through this setter is stored as an empty array.
            set
            {
                selstr = value;
                if (selstr == null)
                {
                    selstr = new string[0];
                }
            }
            get
            {
                return selstr;
            }
        }

        /// <summary>
        /// 絞り込み検索結果が入ったクラスのプロパティ
        /// </summary>
        public ChildListCollection AlbumKind
        {
            // Forwarded to ProListMan.SearchAlbum whenever it is set.
            set
            {
                albumKind = value;
                ProListMan.SearchAlbum = albumKind;
            }
            get
            {
                return albumKind;
            }
        }

        /// <summary>
        /// Gates ProSelBtn_MenuSelect: menu choices are ignored while this is false.
        /// </summary>
        public bool DownsellineVisibleF
        {
            set
            {
                downsellineVisibleF = value;
            }
            get
            {
                return downsellineVisibleF;
            }
        }

        /// <summary>
        /// Set to true by the Prolist setter and to false by ClearList, as well as directly through
        /// this property.
        /// </summary>
        public bool ListVisibleFlag
        {
            set
            {
                listVisibleFlag = value;
            }
            get
            {
                return listVisibleFlag;
            }
        }
	}
}
