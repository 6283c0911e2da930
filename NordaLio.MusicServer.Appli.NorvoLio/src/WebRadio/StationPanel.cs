/*
 * Shows a web radio station list in the top pane, the selected station's programs in the lower
 * pane and the properties of the chosen station or program in the property pane. A click on either
 * list records the list in LastClickObj and restarts a 50 ms timer. The tick refreshes the station
 * list and the properties through UpDateData, then the program list through ResetProgramData.
 * Adding, deleting, renaming, reordering and the menu commands change the station collection
 * through MLibV and then rebuild all three panes through ResetData. Playback status arrives
 * through WaitingDialogChk and is moved onto the UI thread with Invoke. SelectStation, a
 * zero-based station index where -1 means none, is the state that every handler shares.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Text;
using NordaLio.MusicServer.Appli.NorvoLio.Resource;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib;
using NordaLio.MusicServer.Appli.NorvoLio.PanelCommon;
using NordaLio.MusicServer.Appli.NorvoLio.Common;
using NordaLio.MusicServer.Appli.NorvoLio.Dialog;
using NordaLio.MusicServer.Library.McVirtualMan;

namespace NordaLio.MusicServer.Appli.NorvoLio.WebRadio
{
	/// <summary>
	/// Builds on SlidePanelTrans. That base supplies TopPanel, DownPanel and PropertyPanel, the
	/// height limits set at the end of the constructor and the Paint overrides extended here. The
	/// station list goes in TopPanel, the program list in DownPanel and the property list in
	/// PropertyPanel.
	/// </summary>
	public class StationPanel : SlidePanelTrans
    {
        /// <summary>
        /// Station is stored as AlbumList.ParentObjNo. AlbumList_ListDrop compares against it to
        /// accept only drags that started in the station list.
        /// </summary>
        public enum  GroupID : int     
        {
            Station = -7,
            Program = -8
        }

        private int             SelectStation = -1;
        //--------------------------------------------
        // スタティックデータ(起動時の１回だけ作る
        // リソースからロードする為起動が遅くなる為）
        //--------------------------------------------
		static Image	StationImageA;
		/// <summary>
		/// Each A image is drawn when ActiveF is true and each D image otherwise. The image is
		/// centred horizontally at the top of its pane.
		/// </summary>
		static Image	StationImageD;
		static Image	PropertyTitleA;
		static Image	PropertyTitleD;

		/// <summary>
		/// Tiles for the property pane's top bar. PropertyBarImageH gives the bar height used in
		/// StaticDataMake.
		/// </summary>
		static Image	PropertyBarImageD;
		static Image	PropertyBarImageA;

		/// <summary>
		/// Tiles for the program pane's title bar. DownTitleBarImageA is the active variant, and
		/// DownTitleBarImageH sets the bar height.
		/// </summary>
		static Image	DownTitleBarImage;
		static Image	DownTitleBarImageA;
		/// <summary>
		/// Tiles for the station pane's top bar. TopBarImageH sets the height of both variants in
		/// StaticDataMake.
		/// </summary>
		static Image	TopBarImageD;
		static Image	TopBarImageA;

        /// <summary>
        /// Frame tile drawn around the station list. Its width is divided by three, after
        /// subtracting two, to give the frame size passed to MnFrameShadow.
        /// </summary>
        static Image    TreeFrameImage;
        static int      TreeFrameImageW;
        /// <summary>
        /// A new frame is built on every TopPanel paint, using the scroll view's location and size
        /// at that moment.
        /// </summary>
        MnFrameShadow   TreeFrame;

		static int	TopBarImageH;
		static int	PropertyBarImageH;
		static int	DownTitleBarImageH;
		static int	StationImageAW;
		static int	StationImageDW;
		static int	PropertyTitleAW;
		static int	PropertyTitleDW;

		/// <summary>
		/// Strings read from resources once for all instances. WARNINGTITLE and OKBTN build the
		/// warning shown when the 99-station limit is reached.
		/// </summary>
		static string MESSAGETITLE;
		static string ERRORTITLE;
		static string WARNINGTITLE;
		static string OKBTN;
		static string CANCELBTN;					

        //----------------
        // コントロール
        //----------------
		MnImageLine		TopBar;
		MnImageLine		TopBarA;

		MnImageLine		PropertyBar;
		MnImageLine		PropertyBarA;
		
		MnImageLine		DownTitleBar;
		MnImageLine		DownTitleBarA;

        /// <summary>
        /// Taken from the parts that PartsMan builds from WebRadio.xml. Their Name values, "New"
        /// and "Trash", drive the switch in Btn_MnButtonClickEvent.
        /// </summary>
        MnButton        NewBtn;
        MnButton        TrashBtn;

        /// <summary>
        /// Used as a command menu. MenuBtn_MenuSelect handles its entry numbers.
        /// </summary>
        MnDropDown      MenuSel;

        /// <summary>
        /// Station list, the scroll view that hosts it in TopPanel, and the manager that fills it
        /// from MLibV.
        /// </summary>
        MnListView          AlbumList;
        MnVirtualScrollView AlbumListScl;
        TopAlbumList        AlbumListMan;
        
        /// <summary>
        /// Program list of the selected station, the scroll view that hosts it in DownPanel, and
        /// the manager that fills it for a station index.
        /// </summary>
        MnListView            TrackList;
        MnVirtualScrollView   TrackListScl;
        PlistTrackData        TracklistData;
        
        /// <summary>
        /// Property list in PropertyPanel. ProListMan fills it from a station or a program item,
        /// and InitData empties it.
        /// </summary>
        MnListView            ProListView;
        MnVirtualScrollView   ProSclView;
        PropertyList          ProListMan;

        MnPartsManager        PartsMan;

        /// <summary>
        /// Source of the stations. It is reached both as MLibV.AllStation and as
        /// MLibV.wlib.AllStation, and this code uses their Count values as one station count.
        /// </summary>
        WebRadioVirtual       MLibV;

        VirtualPCManager      PCMan;

        /// <summary>
        /// Shown while a stream is opening or buffering. WaitingDialogOK is public. When it is
        /// false, each status call only hides the dialog.
        /// </summary>
        WaitingDialog         WaitingDialog;
        public bool           WaitingDialogOK = true;

        System.Windows.Forms.ToolTip    ScreenTool;

        /// <summary>
        /// LineSelectTime delays the refresh after a list click. LastClickObj records which list
        /// was clicked last, and that decides whether the property pane shows the station or its
        /// program.
        /// </summary>
        System.Windows.Forms.Timer      LineSelectTime;
        System.Windows.Forms.Timer      LineSelectTimeDown;
        ClickObject                     LastClickObj;
        /// <summary>
        /// Keeps the latest error dialog so that a new error can close it before opening another
        /// one.
        /// </summary>
        MessageBoxDlg                   Errdlg;
        /// <summary>
        /// Backs ActiveF. Panel_Enter sets it to true, but Panel_Leave does not clear it. Only the
        /// ActiveF setter can make it false.
        /// </summary>
        bool                            activeF;
        /// <summary>
        /// Last program title seen by DownPanel_Paint. When the playing title differs from it, the
        /// program list is refreshed.
        /// </summary>
        string                          nowPlayingTitle = "";

        /// <summary>
        /// Images and strings are loaded once for all instances, because loading them from
        /// resources is slow. Each A image is the active variant drawn while ActiveF is true, and
        /// each D image is the inactive one.
        /// </summary>
        static StationPanel()
        {
            // Three source sheets are loaded, and each image below is a rectangle cut from one of
            // them. The active and inactive variants of a bar come from the same sheet at
            // different offsets.
            Image listBarImage  = MnResource.GetPicture("list_bar_e_png");
            Image titleBarImage = MnResource.GetPicture("title_bar_e_png");
            Image frameImage    = MnResource.GetPicture("tripartition_png");

            StationImageA       = MnPaintLib.CreateClipImage(titleBarImage,27,216,240,22);
            StationImageAW      = StationImageA.Width;
            StationImageD       = MnPaintLib.CreateClipImage(titleBarImage,27,192,240,22);
            StationImageDW      = StationImageD.Width;

            TopBarImageA        = MnPaintLib.CreateClipImage(titleBarImage,0,216,26,22);
            TopBarImageD        = MnPaintLib.CreateClipImage(titleBarImage,0,192,26,22);
            TopBarImageH        = TopBarImageD.Height;

            PropertyTitleA      = MnPaintLib.CreateClipImage(listBarImage,704,22,88,22);
            PropertyTitleAW     = PropertyTitleA.Width;
            PropertyTitleD      = MnPaintLib.CreateClipImage(listBarImage,704,0,88,22);
            PropertyTitleDW     = PropertyTitleD.Width;

            PropertyBarImageA   = MnPaintLib.CreateClipImage(listBarImage,0,70,26,22);
            PropertyBarImageD   = MnPaintLib.CreateClipImage(listBarImage,0,48,26,22);
            PropertyBarImageH   = PropertyBarImageD.Height;

            DownTitleBarImage   = MnPaintLib.CreateClipImage(listBarImage,220,0,26,22);
            DownTitleBarImageA  = MnPaintLib.CreateClipImage(listBarImage,84,0,26,22);
            DownTitleBarImageH  = DownTitleBarImage.Height;

            // The frame tile's width is kept apart from the image so TopPanel_Paint can compute
            // the frame size without reading the image.
            TreeFrameImage      = MnPaintLib.CreateClipImage(frameImage,0,64,26,26);
            TreeFrameImageW     = TreeFrameImage.Width;

            MESSAGETITLE        = MnResource.GetString("Message");
            ERRORTITLE          = MnResource.GetString("CDRip_ErrTitle");
            WARNINGTITLE        = MnResource.GetString("Warning_title");
            OKBTN               = MnResource.GetString("Dlg_OK");
            CANCELBTN           = MnResource.GetString("Dlg_Cancel");
        }

        /// <summary>
        /// The steps run in order. The bars are built first, then the parts are loaded from XML and
        /// looked up, then the three lists are created, and finally the timers. The part lookups
        /// need PartsMan, so they can only follow the XML load.
        /// </summary>
        public StationPanel(WebRadioVirtual mvir,System.Windows.Forms.Form parent,VirtualPCManager pcman)
            :base(parent)
        {
            // These references are kept for the life of the panel. Every station operation goes
            // through MLibV, and only the proxy dialog uses PCMan.
            MLibV            = mvir;
            PCMan            = pcman;

            //-----------------------------
            // スタティックデータを作る
            //-----------------------------
            StaticDataMake();

            //--------------------------------
            // ウインドウのイベント設定
            //--------------------------------
            TopPanel.Paint      += new System.Windows.Forms.PaintEventHandler(this.TopPanel_Paint);
            // The Resize handlers rebuild the bars and re-lay the controls, so sizes computed in
            // the constructor are replaced on the first resize.
            TopPanel.Resize     += new System.EventHandler(this.TopPanel_Resize);
            TopPanel.Enter      += new System.EventHandler(Panel_Enter);
            TopPanel.Leave      += new System.EventHandler(Panel_Leave);

            // Accepting drops on TopPanel means a drop outside the list area still reaches
            // AlbumList_DragDrop after AlbumList_DragEnter grants the Link effect.
            TopPanel.AllowDrop  = true;
            // Drops are also accepted on TopPanel itself, so text dropped beside the list adds a
            // station the same way.
            TopPanel.DragDrop   += new System.Windows.Forms.DragEventHandler(this.AlbumList_DragDrop);
            TopPanel.DragEnter  += new System.Windows.Forms.DragEventHandler(this.AlbumList_DragEnter);

            //-----------------------------
            // xmlファイルからパーツマネジャ作成
            //-----------------------------
        	System.IO.Stream	Stream;						
            // When loading fails, the catch only writes a trace message and PartsMan stays null.
            // The stream is closed once the parts manager has read it.
            try
            {
                Stream = MnResource.GetXml("WebRadio.xml");
                PartsMan = new MnPartsManager(TopPanel, Stream, "TopPanel");
                Stream.Close();
            }
            catch
            {
                System.Diagnostics.Trace.WriteLine("XMLファイルのOPENに失敗");
            }

			// ボタン
            NewBtn	= (MnButton)PartsMan.GetPartsObj("New");
            // Both buttons report their clicks through PartsMan.MnButtonClick below, not through
            // events of their own.
            TrashBtn = (MnButton)PartsMan.GetPartsObj("Trash");
			// ドロップダウンボックス
            MenuSel  = (MnDropDown)PartsMan.GetPartsObj("MenuSel");
			// ボタンイベント
			PartsMan.MnButtonClick += new EventHandler( this.Btn_MnButtonClickEvent );
			// ドロップダウンボックスイベント
            MenuSel.MenuSelect     += new MnDropDown.MenuSelectEventHandler(this.MenuBtn_MenuSelect);

            //--------------------------------
            // ツールチップ
            //--------------------------------
            ScreenTool = new System.Windows.Forms.ToolTip();
            // Tooltips are attached to the two buttons and to the drop-down's button, not to the
            // drop-down itself.
            ScreenTool.SetToolTip(NewBtn             ,MnResource.GetString("Tool_NewStation")   );
            ScreenTool.SetToolTip(TrashBtn           ,MnResource.GetString("Tool_StationRemove") );
            ScreenTool.SetToolTip(MenuSel.DownButton,MnResource.GetString("Tool_Menu")          );

            //-------------------------
            // ドロップダウンボックス
            //-------------------------
            MenuSel.StrReflect = false;

            // The menu keeps no text of its own after a choice (StrReflect false, Combotext null).
            // It works as a command menu, not as a value selector.
            MenuSel.Combotext = null;
            // The button caption stays fixed at the menu label, because no choice is written back
            // into the control.
            MenuSel.DownButton.ButtonName = MnResource.GetString("Btn_Menu");

            MenuSel.ComboBox.Items.Clear();
            // The order of these six entries gives the MenuNumber values 0 to 5 handled in
            // MenuBtn_MenuSelect. Reordering them changes which action each entry runs.
            string[] sarr = new string[6];

            sarr[0]= MnResource.GetString("WebRadio_Menu_NewStation"     );
            sarr[1]= MnResource.GetString("WebRadio_Menu_StationRemove"   );
            sarr[2]= MnResource.GetString("WebRadio_Menu_ProxySet"        );
            sarr[3]= MnResource.GetString("WebRadio_Menu_TextEncode"      );
            sarr[4]= MnResource.GetString("WebRadio_Menu_SetURL"          );
            sarr[5]= MnResource.GetString("WebRadio_Menu_Add_Default_Station" );

            MenuSel.MenuItems = sarr;

            // Entering any of the three buttons ends an open title edit in the station list first.
            NewBtn.Enter			+=new EventHandler(this.Button_Enter);
            TrashBtn.Enter			+=new EventHandler(this.Button_Enter);
            MenuSel.DownButton.Enter+=new EventHandler(this.Button_Enter);

			// スクロールバー

            Image			scrollCache = MnResource.GetPicture("scroll_png");
            //--------------------------------
            // 曲リストビュー
            //--------------------------------
            AlbumList                   = new MnListView();
            AlbumList.LineMode          = MnList.DispMode.LINE_FIRST;
            
            // A single selection is what AlbumList_ListDrop relies on when it reads only
            // Sellist[0].
            AlbumList.SelectOneF        = true;
            AlbumList.InsertFromOutside = true;
            // LineSelect is debounced by the timer, DoubleClick plays at once, and ListDrop
            // reorders stations. DragDrop and DragEnter add a station from dropped text.
            AlbumList.LineSelect        += new MnListView.LineSelectEventHandler(this.AlbumList_LineSelect);
            AlbumList.DoubleClick       += new MnListView.DoubleClickEventHandler(this.AlbumList_DoubleClick);
            AlbumList.ListDrop          += new MnListView.ListDropEventHandler(this.AlbumList_ListDrop);
            AlbumList.DragDrop          += new System.Windows.Forms.DragEventHandler(this.AlbumList_DragDrop);
            AlbumList.DragEnter         += new System.Windows.Forms.DragEventHandler(this.AlbumList_DragEnter);
            AlbumList.BackDraw          += new MnList.BackDrawEventHandler(this.AlbumList_BackDraw);
            // This tag travels with drag data, so a drop handler can tell station drags from drags
            // of other lists.
            AlbumList.ParentObjNo       = (int)GroupID.Station;
            
            // Raised when an in-place title edit ends. AlbumList_ListTextChange saves the new
            // title only if it changed.
            AlbumList.ListTextChange    += new MnListView.ListTextChangeEventHandler(this.AlbumList_ListTextChange);
            //--------------------------------
            // 曲リスト用垂直スクロールビュー
            //--------------------------------
            AlbumListScl        = new MnVirtualScrollView(TopPanel.Controls,AlbumList,new Point(0,0));
            AlbumListScl.SclObjWidth      = 0;
            AlbumListScl.MouseAttach    += new MnVirtualScrollView.MouseAttachEventHandler(Panel_MouseAttach);
            AlbumListScl.BackDraw       += new MnVirtualScrollView.BackDrawEventHandler(this.AlbumListScl_BackDraw);

            Image	barBtnC;
            Image	scrollBtnC;
            Image	scrollBarC;
            Image	scrollBoxC;

            // The four scroll images are cut once and shared by the station and program scroll
            // bars. The property scroll bar gets its own freshly cut set below.
            barBtnC = MnPaintLib.CreateClipImage(scrollCache,120,0,12,40);
            AlbumListScl.VsclBar.TopBtnSet		 = barBtnC;
            scrollBtnC = MnPaintLib.CreateClipImage(scrollCache,132,0,12,40);
            AlbumListScl.VsclBar.BottomBtnSet		 = scrollBtnC;
            scrollBarC = MnPaintLib.CreateClipImage(scrollCache,148,0,12,26);
            AlbumListScl.VsclBar.SclBarImage		 = scrollBarC;
            scrollBoxC = MnPaintLib.CreateClipImage(scrollCache,164,0,12,26);
            AlbumListScl.VsclBar.SclBoxImage		 = scrollBoxC;
            //--------------------------------
            // 制御用マネジャー
            //--------------------------------
            AlbumListMan    = new TopAlbumList(AlbumList,MLibV);
            
            // The list stays 11 px from the left and 34 px from the top. TopPanel_Resize gives it
            // the pane size minus 20 by 82.
            AlbumListScl.Location   = new Point(11,34);
			AlbumList.BackColor		= ColDef.BACK_COLOR_BULE;

            //-------------------------
            // 下パネル
            //-------------------------
            DownPanel.Paint         += new System.Windows.Forms.PaintEventHandler(this.DownPanel_Paint);
            DownPanel.Resize        += new System.EventHandler(this.DownPanel_Resize);
            DownPanel.Enter         += new System.EventHandler(Panel_Enter);
            DownPanel.Leave         += new System.EventHandler(Panel_Leave);

            //--------------------------------
            // トラックリストビュー
            //--------------------------------
            TrackList                    = new MnListView();
            // The program list takes no drops and one selection. Its LineSelect handler writes the
            // chosen program into the station's ProgramItems.
            TrackList.AllowDrop         = false;
            TrackList.LineMode           = MnList.DispMode.LINE_FIRST;
            TrackList.SelectOneF         = true;
            TrackList.LineSelect        += new MnListView.LineSelectEventHandler(this.TrackList_LineSelect);
            TrackList.DoubleClick       += new MnListView.DoubleClickEventHandler(this.TrackList_DoubleClick);
            //--------------------------------
            // トラックリスト用垂直スクロールビュー
            //--------------------------------
            TrackListScl        = new MnVirtualScrollView(DownPanel.Controls,TrackList,new Point(3,28));
            
            TrackListScl.TabStop    = false;
			TrackListScl.SclObjWidth = 255;
            TrackListScl.MouseAttach += new MnVirtualScrollView.MouseAttachEventHandler(Panel_MouseAttach);

            TrackListScl.VsclBar.TopBtnSet      = barBtnC;
            TrackListScl.VsclBar.BottomBtnSet   = scrollBtnC;
            TrackListScl.VsclBar.SclBarImage    = scrollBarC;
            TrackListScl.VsclBar.SclBoxImage    = scrollBoxC;
            

            // Background drawing for the program list and its scroll bar goes to these two
            // handlers. DownPanel_Resize prepares their data with the matching
            // ControlStaticDataMakeDown calls.
            TrackList.BackDraw          += new MnList.BackDrawEventHandler(this.ControlDownPanelPaint);
            TrackListScl.VsclBar.BackDraw += new MnVScrollBar.BackDrawEventHandler(this.ControlDownPanelPaintScl);

            //--------------------------------
            // 曲リスト制御用マネジャー
            //--------------------------------
            TracklistData    = new PlistTrackData(TrackList,MLibV);

            //----------------------
            // ウインドウのイベント設定
            //----------------------
            PropertyPanel.Paint     += new System.Windows.Forms.PaintEventHandler(this.PropertyPanel_Paint);
            PropertyPanel.Resize    += new System.EventHandler(this.PropertyPanel_Resize);
            PropertyPanel.Enter     += new System.EventHandler(Panel_Enter);
            PropertyPanel.Leave     += new System.EventHandler(Panel_Leave);
            //--------------------------------
            // プロパティー　リストビュー
            //--------------------------------
            ProListView                = new MnListView();
            ProListView.AllowDrop      = false;
            ProListView.LineMode          = MnList.DispMode.LINE_FIRST;
            ProListView.TabStop         = false;
            //--------------------------------
            // プロパティー　リスト用垂直スクロールビュー
            //--------------------------------
            ProSclView        = new MnVirtualScrollView(PropertyPanel.Controls,ProListView,new Point(7,28));
            // The location matches the point given to the constructor and sits 28 px below the
            // property bar.
            ProSclView.Location = new Point(7,28);
            ProSclView.TabStop    = false;
            ProSclView.SclObjWidth      = 230;
            ProSclView.MouseAttach += new MnVirtualScrollView.MouseAttachEventHandler(this.Panel_MouseAttach);

            barBtnC                              = MnPaintLib.CreateClipImage(scrollCache,120,0,12,40);
            ProSclView.VsclBar.TopBtnSet        = barBtnC;
            scrollBtnC                          = MnPaintLib.CreateClipImage(scrollCache,132,0,12,40);
            ProSclView.VsclBar.BottomBtnSet     = scrollBtnC;
            scrollBarC                          = MnPaintLib.CreateClipImage(scrollCache,148,0,12,26);
            ProSclView.VsclBar.SclBarImage      = scrollBarC;
            scrollBoxC                          = MnPaintLib.CreateClipImage(scrollCache,164,0,12,26);
            ProSclView.VsclBar.SclBoxImage      = scrollBoxC;
            
            // Background drawing for the property list and its scroll bar. PropertyPanel_Resize
            // prepares their data with ControlStaticDataMakeProp and ControlStaticDataMakePropScl.
            ProListView.BackDraw            += new MnList.BackDrawEventHandler(this.ControlPRopPanelPaint);
            ProSclView.VsclBar.BackDraw     += new MnVScrollBar.BackDrawEventHandler(this.ControlPRopPanelPaintScl);

            ProListMan  = new PropertyList(ProListView);
            // A right click on the property list offers one Copy item, which runs CopyData.
            MenuItem[] items2 =new MenuItem[1];
            string strMenuItem = MnResource.GetString("TreeMenu_Copy");
            items2[0] = new MenuItem(strMenuItem); 
            items2[0].Click += new EventHandler(Copy_Click); 
            ContextMenu tableMenu = new ContextMenu(items2); 
            ProListView.RightClickMenu = tableMenu;
            //--------------------------
            // パネルサイズ定義
            //-------------------------
            TopPanelHMin     =   146;
            DownPanelHMin    =   100;
            PropPanelHMin   =   185;

            TopPanelHDef     =   260;
            PropPanelHDef   =   200;

            //--------------------------
            // TABIndex
            //-------------------------
            int n=0;
            AlbumListScl.TabIndex = n; n++;
            NewBtn.TabIndex     = n; n++;
            TrashBtn.TabIndex   = n; n++;
            MenuSel.TabIndex    = n; n++;
            TrackListScl.TabIndex = n; n++;
            ProSclView.TabIndex  = n; n++;
		
            //--------------------
            // 待機ダイアログ
            //--------------------
            if(WaitingDialog== null)
            {
                WaitingDialog = new WaitingDialog(MLibV);
            }

            //----------------------------
            // リストの選択用タイマー
            //----------------------------
            LineSelectTime = new System.Windows.Forms.Timer();
            // 50 ms is the delay between a click and the refresh. The 500 ms timer below only
            // stops itself when it fires.
            LineSelectTime.Interval     = 50;
            LineSelectTime.Tick         += new EventHandler(LineSelectTime_Tick);

            // Nothing here starts this timer. Its tick only stops it.
            LineSelectTimeDown = new System.Windows.Forms.Timer();
            LineSelectTimeDown.Interval  = 500;
            LineSelectTimeDown.Tick      += new EventHandler(LineSelectTime_Tick_Down);
        }

		/// <summary>
		/// The line images are built to the panel widths at the time of the call, so each Resize
		/// calls this again to stretch the bars to the new size.
		/// </summary>
		private void StaticDataMake()
		{
            // パネルトップ線分
            Rectangle DrawRect = new Rectangle(0,0,TopPanel.Width,TopBarImageH);
            TopBar  = new MnImageLine(TopBarImageD,new Size(8,TopBarImageH),
                DrawRect,MnImageLine.DrawDirection.Horizon);

            TopBarA = new MnImageLine(TopBarImageA,new Size(8,TopBarImageH),
				DrawRect,MnImageLine.DrawDirection.Horizon);

            DrawRect = new Rectangle(0,0,TopPanel.Width,PropertyBarImageH);
			PropertyBar  = new MnImageLine(PropertyBarImageD,new Size(8,PropertyBarImageH),
				DrawRect,MnImageLine.DrawDirection.Horizon);

			PropertyBarA = new MnImageLine(PropertyBarImageA,new Size(8,PropertyBarImageH),
				DrawRect,MnImageLine.DrawDirection.Horizon);

			// 下パネル線分
			DrawRect = new Rectangle(0,0,DownPanel.Width,DownTitleBarImageH);
			DownTitleBar  = new MnImageLine(DownTitleBarImage,new Size(8,DownTitleBarImageH),
				DrawRect,MnImageLine.DrawDirection.Horizon);

			DownTitleBarA = new MnImageLine(DownTitleBarImageA,new Size(8,DownTitleBarImageH),
				DrawRect,MnImageLine.DrawDirection.Horizon);

		}

		/// <summary>
		/// The base paints first. Then the bar and the centred title image follow ActiveF, and the
		/// list column and the frame are updated.
		/// </summary>
		protected override void TopPanel_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
            base.TopPanel_Paint(sender,e);
            //-------------------------
			// アクティブのとき
            //-------------------------
			if(ActiveF)
			{
				TopBarA.LinePaint(e);
                // The title is centred: a 400 px pane and a 240 px wide image give x = (400-240)/2
                // = 80.
                e.Graphics.DrawImage( StationImageA,	 (TopPanel.Width-StationImageA.Width)/2,0);
			}
			else 
			{	
				TopBar.LinePaint(e);
                e.Graphics.DrawImage( StationImageD,	 (TopPanel.Width-StationImageD.Width)/2,0);
			}

            // Column 1 of the station list fills the scroll view's width less 35 px.
            AlbumList.columns[1].width = (AlbumListScl.Width-35);

            // Worked example: a list at (11,34) sized 300 by 150 gives a frame at (7,29) sized 306
            // by 160. Rect1 copies that rectangle before it is passed to MnFrameShadow.
            Rectangle    OutsideRect,Rect1;
            Point drawpoint = AlbumListScl.Location;
            // The frame extends 4 px left and 5 px above the list, and 2 px right and 5 px below
            // it. A 26 px frame image gives (26-2)/3 = 8 for the size passed to MnFrameShadow.
            OutsideRect = new Rectangle(drawpoint.X-4,
                                        AlbumListScl.Location.Y-5,
                                        AlbumListScl.Size.Width+6,
                                        AlbumListScl.Size.Height+10);

            Rect1 = new Rectangle(OutsideRect.X,OutsideRect.Y,
                                        OutsideRect.Width,OutsideRect.Height);
            TreeFrame = new MnFrameShadow(TreeFrameImage,(TreeFrameImageW-2)/3,Rect1);
            TreeFrame.ShadowFillPaint(e.Graphics);

		}

		/// <summary>
		/// Besides drawing the bar and title, each repaint polls the playing station's current
		/// program. When its title changes, the program list is refreshed.
		/// </summary>
		protected override void DownPanel_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
            base.DownPanel_Paint(sender,e);
			if(ActiveF)	// アクティブのとき
			{
				DownTitleBarA.LinePaint(e);
			}
			else 
			{	
				DownTitleBar.LinePaint(e);
			}

            // The caption is drawn 5 px right and 3 px down from the bar's corner, in a box as
            // wide as the bar less 5 px and 20 px high.
            string TitleString = MnResource.GetString("WebRadio_program");

            StringFormat	format = new StringFormat();
            format.LineAlignment = StringAlignment.Near;
            format.Alignment = StringAlignment.Near;
            e.Graphics.DrawString(TitleString,DownPanel.Font,
                new SolidBrush(ColDef.STRING_WHITE),
                new RectangleF( DownTitleBar.DrawRect.Location.X+5, 
                                DownTitleBar.DrawRect.Location.Y+3, 
                                (DownTitleBar.DrawRect.Size.Width-5), 20),format);

            //-------------------------
            // 再生中の局
            //-------------------------
            int playingstation = MLibV.wlib.AllStation.CurrentStationID;

            if(playingstation != -1)
            {
                {
                    ProgramCollection	procollection  = MLibV.wlib.CurrentProgramCollection;
                    if(procollection != null)
                    {
                        // The title is compared only while the program collection reports Playing.
                        // Other states leave nowPlayingTitle unchanged.
                        if(procollection.Status == PlayStatus.Playing)
                        {
                            int CurrentProgram = procollection.CurrentProgram;

                            if(CurrentProgram >= 0)
                            {
                                string Title ="";
                                //-------------------
                                //プログラムデータを作る
                                //-------------------
                                
                                if(procollection.MaxPrograms>0)
                                {
                                    if(procollection.MaxPrograms > CurrentProgram)
                                    {
                                        // A non-empty WMFTitle takes priority over Title. An index
                                        // at or past MaxPrograms leaves Title as "". A changed
                                        // title is then still picked up and the list is refreshed.
                                        if( procollection[CurrentProgram].WMFTitle != "" ) 
                                        {
                                            Title = procollection[CurrentProgram].WMFTitle.ToString() ;
                                        }
                                        else
                                        {
                                            Title = procollection[CurrentProgram].Title.ToString() ;
                                        }
                                    }
                                }

                                //-------------------
                                // 変わってたら
                                //-------------------
                                if( Title != nowPlayingTitle  )
                                {
                                    nowPlayingTitle  = Title;
                                    // The refresh reloads programs for the selected station,
                                    // SelectStation, not for the playing station read above.
                                    TracklistData.RefreshData(SelectStation);
                                    
                                    // This invalidation repaints the pane once more. On that pass
                                    // the title equals nowPlayingTitle, so the refresh does not
                                    // repeat.
                                    DownPanel.Invalidate();
                                }
                            }
                        }
                    }
                }
            }
        }
        //------------------
        // 時間表示
        //------------------
	    public string msec2time(long msec)
		{
			string time_string = null;
			long	ti_hour = 0;
			long	ti_minutes = 0;
			long	ti_second = 0;

			// Minutes are not folded into hours: 3,725,000 ms is 62 min 5 s and is shown as
			// "062:05". Minutes are padded to three digits and seconds to two.
			ti_second = msec / 1000;

			ti_minutes = ti_second / 60;
			ti_hour = ti_minutes / 60;
			ti_second -= ti_minutes * 60;

			// PadLeft only pads, so minutes above 999 show as many digits as needed. For example,
			// 60,000,000 ms gives "1000:00".
			time_string = ti_minutes.ToString().PadLeft(3,'0') +":" + ti_second.ToString().PadLeft(2,'0');

			return time_string;
		}
		/// <summary>
		/// Draws the property bar and the centred property title image, choosing the active or
		/// inactive pair from ActiveF.
		/// </summary>
		protected override void PropertyPanel_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
            base.PropertyPanel_Paint(sender,e);
            //-------------------------
			// アクティブのとき
            //-------------------------
			if(ActiveF)
			{
                PropertyBarA.LinePaint(e);
                e.Graphics.DrawImage( PropertyTitleA,	(PropertyPanel.Width-PropertyTitleA.Width)/2,0);
			}
			else 
			{	
				PropertyBar.LinePaint(e);
                e.Graphics.DrawImage( PropertyTitleD,	(PropertyPanel.Width-PropertyTitleD.Width)/2,0);
			}
		}
		/// <summary>
		/// New and Trash sit 157 and 127 px from the right edge, and the menu is 7 px from it. All
		/// three are 37 px above the bottom. A 400 by 260 pane gives a 380 by 178 list.
		/// </summary>
		private void TopPanel_Resize(object sender, System.EventArgs e)
		{
			// ボタン位置
            NewBtn.Location     = new Point(TopPanel.Width-157,TopPanel.Height-37);
            TrashBtn.Location   = new Point(TopPanel.Width-127,TopPanel.Height-37);

			MenuSel.Location    = new Point(TopPanel.Width-MenuSel.Width-7,TopPanel.Height-37);

            AlbumListScl.Size         = new Size(TopPanel.Width-20,TopPanel.Height-82);
			// The bars are rebuilt for the new width before both panes are invalidated, so the
			// next paint uses the new lines.
			StaticDataMake();
			TopPanel.Invalidate();
			DownPanel.Invalidate();	
		}
		/// <summary>
		/// A 300 by 200 pane gives a 294 by 162 list with a 244 px title column. The background
		/// data is then rebuilt to the scroll view's new size.
		/// </summary>
		private void DownPanel_Resize(object sender, System.EventArgs e)
		{
			// スタティックデータ作り直す
			StaticDataMake();
            if(TrackListScl != null)
            {
                TrackListScl.Size = new Size(DownPanel.Width-6,DownPanel.Height-38);   
                TrackList.Size      = new Size(DownPanel.Width-6,DownPanel.Height-38);
                // The program title column fills the width less 56 px for the other column and the
                // scroll bar.
                TrackList.columns[1].width = (DownPanel.Width-56);
            }
            ControlStaticDataMakeDown( TrackListScl.Height , TrackListScl.Width );
        	ControlStaticDataMakeDownScl( TrackListScl.VsclBar.Height , TrackListScl.VSclBarWidth );
            DownPanel.Invalidate();	
            PropertyPanel.Invalidate();	
        }

		private void PropertyPanel_Resize(object sender, System.EventArgs e)
		{
            // Six plus eight pixels are taken from the width and 34 from the height. A 250 px pane
            // gives the 236 px list used in the example below.
            ProSclView.Size = new Size(PropertyPanel.Width-6-8,PropertyPanel.Height-34);   
            ProListView.Size = new Size(PropertyPanel.Width-6-8,PropertyPanel.Height-34);  
            // Column 1 takes what column 0 leaves, less 20 px: with a 236 px list and an 80 px
            // column 0 it is 136 px.
            ProListView.columns[1].width = ProListView.Width-ProListView.columns[0].width-20;

            // スタティックデータ作り直す
            StaticDataMake();
            // The background data for the list and its scroll bar is rebuilt from the scroll
            // view's new size before repainting.
            ControlStaticDataMakeProp( ProSclView.Height , ProSclView.Width );
            ControlStaticDataMakePropScl( ProSclView.VsclBar.Height , ProSclView.VSclBarWidth );

            DownPanel.Invalidate();	
            PropertyPanel.Invalidate();	
        }

        //------------------------
        //　プレリストのラインセレクトイベント
        //------------------------
        private void TrackList_LineSelect(object sender, MnListView.LineSelectEventArgs e) 
        {
            if(SelectStation == -1)
                return;
            // 2007/04/11 アンダーバー表示用にトラックの再生位置
            Station st = (Station)MLibV.AllStation[SelectStation];
            st.ProgramItems.SelectProgram = e.SelectLine -1;
            if(LineSelectTime != null)
            {
                if(LineSelectTime.Enabled)
                    LineSelectTime.Stop();
                // Restarting the 50 ms timer on every selection turns quick successive selections
                // into one refresh, run from LineSelectTime_Tick.
                LineSelectTime.Start();
                LastClickObj = ClickObject.DOWN;
            }
        }
        /// <summary>
        /// Play, Next and Prev pass SelectStation as it is, including -1, while Stop takes no
        /// station.
        /// </summary>
        public void RunButtonClick(Object sender,RunBtnPanelW.BtnClickEventArgs e)
        {
            switch(e.BtnName)
            {
                // These names, with their leading and trailing spaces, must match the run-button
                // names exactly. Any other name is ignored.
                case " Play ":                
                {
                    //------------------
                    //再生
                    //------------------
                    MLibV.PlayClick(SelectStation);
                    break;
                }
                case " Next ":
                {
                    //------------------
                    //次
                    //------------------
                    MLibV.NextClick(SelectStation);
                    break;
                }
                case " Prev ":
                {
                    //------------------
                    //前
                    //------------------
                    MLibV.PrevClick(SelectStation);
                    break;
                }
                case " Stop ":
                {
                    //------------------
                    //停止
                    //------------------
                    MLibV.StopClick();
                    break;
                }
            }
        }
        private void AlbumList_LineSelect(object sender, MnListView.LineSelectEventArgs e) 
        {
            SelectStation = e.SelectLine-1;
            //-----------------------------
            // 局がなかったら
            //-----------------------------
            if(MLibV.wlib.AllStation.Count == 0)
                SelectStation = -1;
            
            if(LineSelectTime != null)
            {
                if(LineSelectTime.Enabled)
                    LineSelectTime.Stop();
                LineSelectTime.Start();
                LastClickObj = ClickObject.TOP;
            }
        }
        //--------------------
        // タイマー
        //--------------------
        private void LineSelectTime_Tick(object sender,EventArgs e)
        {
            LineSelectTime.Stop();
            UpDateData();
            ResetProgramData(SelectStation);
        }
        //-----------------
        // メニュー　選択
        //-----------------
        private void MenuBtn_MenuSelect(object sender, MnDropDown.MenuSelectEventArgs e) 
        {
            // The numbers follow the order of the six menu strings set in the constructor.
            switch(e.MenuNumber)
            {
                case 0:
                {
                    //--------------
                    // 局追加
                    //--------------
                    addStation();
                    break;
                }
                case 1:
                {
                    //--------------
                    // 削除
                    //--------------
                    Delete();
                    break;
                }
                case 2:
                {
                    //--------------
                    // プロキシ
                    //--------------
                    ProxySetting ProxyConf = new ProxySetting(PCMan);
                    // The proxy dialog's result is not checked here.
                    ProxyConf.ShowDialog();
                    break;
                }
                case 3:
                {
                    //--------------
                    // エンコード
                    //--------------
                    SetTextEncode Pdlg = new SetTextEncode(MLibV,SelectStation);
                    // The dialog is opened even when SelectStation is -1. The encoding is written
                    // through wlib.AllStation and saved through MLibV.AllStation.Update.
                    DialogResult ret = Pdlg.ShowDialog();
                    
                    // The encoding is applied only on OK with a station selected. Cancel, or no
                    // selection, leaves the stations untouched.
                    if( (ret==DialogResult.OK)
                        &&(SelectStation>=0)
                        )
                    {
                        MLibV.wlib.AllStation[SelectStation].TextEncode = Pdlg.EncodeType;
                        
                        //-------------
                        // 更新
                        //-------------
                        MLibV.AllStation.Update();
                        ResetData();
                    }
                    break;
                }
                case 4:
                {
                    //-------------
                    // コンテンツURLダウンロード
                    //-------------
                    SetURL SetURLDlg = new SetURL(MLibV,SelectStation);
                    // No station field is written here on OK. The branch saves the collection and
                    // rebuilds the lists.
                    DialogResult ret = SetURLDlg.ShowDialog();
                    
                    if( (ret==DialogResult.OK)
                        &&(SelectStation>=0)
                        )
                    {
                        //-------------
                        // 更新
                        //-------------
                        MLibV.AllStation.Update();
                        ResetData();
                    }
                    
                    break;
                }
                case 5:
                {
                    //--------------
                    // デフォルト局
                    //--------------
                    StationCollection AllStation = MLibV.AllStation;
            
                    // Worked example: with 97 stations and 5 defaults, stations 98 and 99 are
                    // added and saved one by one. The third pass finds 99, shows the warning and
                    // ends the loop.
                    for(int i=0;i<AllStation.Default_stcount;i++)
                    {
                        if(MLibV.wlib.AllStation.Count >= 99)
                        {
                            MessageBoxDlg ErrWindow = new MessageBoxDlg(WARNINGTITLE,
                                MnResource.GetString("WebRadio_Err1"),
                                "W",
                                DialogResult.OK,"",
                                DialogResult.OK,OKBTN);
                            ErrWindow.ShowDialog();
                            // Pushing i to the end stops the loop after one warning. Stations
                            // added before the cap was reached are kept.
                            i = AllStation.Default_stcount;                             
                        }
                        else
                        {
                            // Each default station is written to index Count-1 right after
                            // AddStation, so this relies on AddStation appending at the end of the
                            // list.
                            MLibV.AddStation();             
                            MLibV.AllStation[MLibV.wlib.AllStation.Count-1].Title1 = AllStation.Default_st[i].Web_STname;
                            MLibV.AllStation[MLibV.wlib.AllStation.Count-1].URL = AllStation.Default_st[i].Web_URL;
                            MLibV.AllStation.Update();
                        }
                    }
                    // The last station is selected even when the cap meant no default station was
                    // added.
                    SelectStation = MLibV.wlib.AllStation.Count-1;
                    ResetData();
                    // The focus line is one more than the zero-based index, so it lands on the
                    // last station.
                    AlbumList.SetFocusByLine_Focus(SelectStation+1);
                    break;
                }
            }
        }
        public void addStation()
        {
            if(MLibV.wlib.AllStation.Count >= 99)
            {
                MessageBoxDlg ErrWindow = new MessageBoxDlg(WARNINGTITLE,
                    MnResource.GetString("WebRadio_Err1"),
                    "W",
                    DialogResult.OK,"",
                    DialogResult.OK,OKBTN);
                ErrWindow.ShowDialog();
            }
            else
            {
                MLibV.AddStation();
                SelectStation = MLibV.wlib.AllStation.Count-1;
                ResetData();
                AlbumList.SetFocusByLine_Focus(SelectStation+1);
            }
        }
		private void Btn_MnButtonClickEvent( Object sender, System.EventArgs e)
		{
			// OnMouseAttach is called for every part button before the name is checked.
			OnMouseAttach(new System.EventArgs());
            switch(((MnButton)sender).Name)
            {
                // These cases match the part names "New" and "Trash" looked up from WebRadio.xml
                // in the constructor.
                case "New":
                {
                    // 新規局登録
                    addStation();
                    break;
                }
                case "Trash":
                {
                    //-------------
                    // ゴミ箱
                    //-------------
                    Delete();
                    break;
                }
                default:
                {
                    break;
                }
            }
        }
        public void Delete()
        {
            // Deletion needs the panel to be active, a station to be selected and no title edit to
            // be open. Otherwise the request is ignored.
            if(!activeF)
                return;
            if(SelectStation < 0)
                return;
                
            //------------------------------
            // テキスト編集中は削除禁止
            //------------------------------
            if(AlbumList.TextEditing)             
                return;

            if(MLibV.DellStation(SelectStation))
            {
                // Deleting index 0 from a non-empty list leaves SelectStation at -1. ResetData
                // then goes through UpDateData, which moves it back to 0 while the list has lines.
                if(MLibV.wlib.AllStation.Count == 0)
                    SelectStation = -1;
                else
                    SelectStation --;
                ResetData();
                AlbumList.SetFocusByLine_Focus(SelectStation+1);
            }
        }

        private delegate void InvokeHandler(PlayStatus status);
        public void WaitingDialogChk(PlayStatus status)
        {
            // Playback status can arrive from a non-UI thread. Invoke runs this again on the
            // DownPanel thread and waits for it, and the early return stops the calling thread
            // from touching controls.
            if(DownPanel.InvokeRequired)
			{
				// The delegate points back at this method, so the marshalled call runs the same
				// checks on the UI thread.
				InvokeHandler d = new InvokeHandler(WaitingDialogChk);             
				DownPanel.Invoke(d, new object[] { status } );                
                return;
            }

            //--------------------------------
		    //多分きっと曲名のテキスト入力編集中に局がカレントになってしまうので終了処理をする
            //--------------------------------
            if(AlbumList.TextEditing)
            {
                
                AlbumList.EditFinishEnd();
            }
            // When waiting is turned off, the dialog is hidden and the method returns before any
            // status is looked at. Error statuses then show no message either.
            if(!WaitingDialogOK && WaitingDialog != null)
            {
                WaitingDialog.Hide();
                return;
            }
            // Status is shown only while a station is selected and its ProgramItems is non-null.
            // Otherwise the status is dropped without changing the dialogs.
            if(SelectStation >= 0)
            {
                ProgramCollection procollection  = ((Station)MLibV.wlib.AllStation[SelectStation]).ProgramItems;
                if(procollection != null)
                {
                    // Opening shows a plain opening text. Buffering shows the live percentage
                    // from the selected station's programs, and the end of buffering a fixed
                    // "100%".
                    if(  (status == PlayStatus.Opening)
                        ||(status == PlayStatus.Buffering)
                        ||(status == PlayStatus.BufferingEnd)
                        )
                    {
                        // The dialog is shown only when hidden, so repeated Buffering calls just
                        // update its text.
                        if(!(WaitingDialog.Visible))
                            WaitingDialog.Show();
                        string dispstring;
                        string dispstring2;
                        dispstring  = "";
                        dispstring2 = "";
                        if(  (status == PlayStatus.Opening)
                             )
                        {
                            dispstring = MnResource.GetString("WebRadio_Opening");
                            dispstring2 = "";
                            
                        }
                        else if(status == PlayStatus.Buffering)
                        {
                            dispstring = MnResource.GetString("WebRadio_Buffering");
                            // The percentage is read from the selected station's program
                            // collection at the moment of the call.
                            dispstring2 = procollection.GetFileBufferingPercent.ToString()+"%";
                        }
                        else if(status == PlayStatus.BufferingEnd)
                        {
                            dispstring = MnResource.GetString("WebRadio_Buffering");
                            dispstring2 = "100%";
                        }
                        WaitingDialog.WaitStatusString(dispstring);
                        WaitingDialog.WaitStatusString2(dispstring2);
                        WaitingDialog.Invalidate();
                        WaitingDialog.BringToFront();
                    }
                    else if(status == PlayStatus.ServerCannotPlay)
                    {
                        // error
                        if(Errdlg != null)
                            Errdlg.Close();
                        Errdlg = new MessageBoxDlg(
                            MnResource.GetString("Warning_title"),
                            MnResource.GetString("WebRadio_Server_Cannotplay"),
                            "W",
                            DialogResult.OK,"",
                            DialogResult.OK,OKBTN);
                        Errdlg.Show();
                    }
                    else
                        if(WaitingDialog != null)
                            WaitingDialog.Hide();
                    
                    // These checks follow the chain, so for WmfError and ASXError the waiting
                    // dialog is hidden first and the error dialog then replaces any earlier one.
                    if(status == PlayStatus.WmfError)
                    {
                        // error
                        if(Errdlg != null)
                            Errdlg.Close();
                        Errdlg = new MessageBoxDlg(
                            MnResource.GetString("WebRadio_Error"),
                            MnResource.GetString("WebRadio_ProgramRead_Error"),
                            "E",
                            DialogResult.OK,"",
                            DialogResult.OK,OKBTN);
                        Errdlg.Show();
                    }
                    if(status == PlayStatus.ASXError)
                    {
                        // error
                        if(Errdlg != null)
                            Errdlg.Close();
                        Errdlg = new MessageBoxDlg(
                            MnResource.GetString("WebRadio_Error"),
                            MnResource.GetString("WebRadio_Connection_Error"),
                            "E",
                            DialogResult.OK,"",
                            DialogResult.OK,OKBTN);
                        Errdlg.Show();
                    }

                }

            }
        }

        /// <summary>
        /// Only stops its own timer.
        /// </summary>
        private void LineSelectTime_Tick_Down(object sender,EventArgs e)
        {
            LineSelectTimeDown.Stop();
        }
        //--------------------------
        // データ更新
        //--------------------------
        public void ResetData()
        {
            AlbumListMan.InitData();
            if(SelectStation > 0)
                AlbumList.SetFocusByLine_Focus(SelectStation+1);

            UpDateData();
            ResetProgramData(SelectStation);
        }
        private delegate void InvokeHandler2(int selectStation);
        public void ResetProgramData(int selectStation)
        {
            // The call is moved onto DownPanel's thread, and the early return keeps the calling
            // thread away from the controls.
            if(DownPanel.InvokeRequired)
			{
				InvokeHandler2 d = new InvokeHandler2(ResetProgramData);             
				DownPanel.Invoke(d, new object[] { selectStation } );                
                return;
            }
            //--------------------------------
            TracklistData.InitData(selectStation);
            // Program properties are reloaded only when the program list was clicked last. After a
            // station click, UpDateData has already put the station's own properties in the pane.
            if(LastClickObj == ClickObject.DOWN)    // 追加分
                ResetPropertyData(SelectStation);
            PropertyPanel.Invalidate();
        }
        /// <summary>
        /// With no stations the pane is emptied. With a negative index and stations present,
        /// nothing is changed.
        /// </summary>
        public void ResetPropertyData(int selectStation)
        {
            // 2005/7/11 リストの局がないものは表示しない
            if(MLibV.AllStation.Count == 0)
            {
                ProListMan.InitData();
                return;
            }
            
            //-------------------------
            // 再生中の局
            //-------------------------
            if(selectStation>=0)
            {
                StationCollection   stCollection = MLibV.AllStation;

                Station	targetSt;
                // The cast to Station is needed to reach IsCurrent and ProgramItems.
                targetSt = (Station)stCollection[selectStation];

                // Program properties are shown only for the station that is currently playing. Any
                // other station, or no selected program (-1), clears the pane.
                if(targetSt.IsCurrent) 
                {
                    //--------------
                    // プレリスト
                    //--------------
                    if(targetSt.ProgramItems != null)
                    {
                        // SelectProgram is the zero-based program index set by
                        // TrackList_LineSelect or TrackList_DoubleClick.
                        int currentselect = ((Station)stCollection[selectStation]).ProgramItems.SelectProgram;
                        if(currentselect != -1)
                        {
                            ObjectItem Item = ((Station)stCollection[selectStation]).ProgramItems[currentselect];
                            if(Item != null)
                            {
                                ProListMan.PropDataSet(Item);
                                PropertyPanel.Invalidate();
                            }
                        }
                        else
                        {
                            ProListMan.InitData();
                        }
                    }
                    else
                    {
                        ProListMan.InitData();
                    }
                }
                else
                {
                    ProListMan.InitData();
                }
            }
        }
        private delegate void InvokeHandlerUpDateData();
        public void UpDateData()
        {
            // Moved onto TopPanel's thread with an empty argument array, because the delegate
            // takes no parameters.
            if(TopPanel.InvokeRequired)
			{
                InvokeHandlerUpDateData d = new InvokeHandlerUpDateData(UpDateData);             
				TopPanel.Invoke(d, new object[] {} );                
                return;
            }
            // The station list is refreshed for the current selection first, and again if the
            // selection is then moved to station 0.
            AlbumListMan.UpDateData(SelectStation);
            
            //--------------------------
            // プリストリストの更新はここ
            //--------------------------

            if(AlbumList.AllLine > 0)
            {
                // Every refresh with a non-empty list ends with a station selected. A -1 left by
                // delete or empty-list handling becomes station 0 here.
                if(SelectStation<0)
                {
                    SelectStation = 0;
                    AlbumListMan.UpDateData(SelectStation);
                }

                if(SelectStation >= 0)
                {
                    // 2007/10/4 プロパティのマジック４落ちる
                    // null局
                    ObjectItem Item = MLibV.AllStation[SelectStation];

                    //（良く分からんので入れておく
                    if(LastClickObj == ClickObject.TOP)
                        ProListMan.PropDataSet(Item);
                    else
                        ResetPropertyData(SelectStation);
                    PropertyPanel.Invalidate();
                    DownPanel.Invalidate();	
                }
            }
            else
            {
                // リストがないとき
                ProListMan.InitData();
            }
        }
        //--------------------------
        // プロパティ
        //--------------------------
		private void Panel_Enter(object sender, System.EventArgs e)	// アクティブになったとき
		{
			activeF =true;
			//-------------------------
			// 再描画
			//-------------------------
			TopPanel.Invalidate();
			DownPanel.Invalidate();
			PropertyPanel.Invalidate();
		}
		/// <summary>
		/// Only repaints. activeF is left true, so the images change only after ActiveF is set to
		/// false.
		/// </summary>
		private void Panel_Leave(object sender, System.EventArgs e)	// ノンアクティブになったとき
		{
			//-------------------------
			// 再描画
			//-------------------------
			TopPanel.Invalidate();
			DownPanel.Invalidate();
			PropertyPanel.Invalidate();
		}

        /// <summary>
        /// The setter repaints through Panel_Enter or Panel_Leave. Only the true branch moves focus
        /// to the station list.
        /// </summary>
        public bool ActiveF
        {
            set
            {
                activeF = value;
                if(activeF)
                {
                    // Setting the panel active repaints all three panes in their active images and
                    // puts focus on the station list.
                    Panel_Enter(this,new EventArgs());
                    AlbumList.Focus();
                }
                else
                {
                    Panel_Leave(this,new EventArgs());
                }
            }
            get
            {
                return activeF;
            }
        }
        private void AlbumList_ListDrop(object sender, MnListView.ListDropEventArgs e)
        {
            // Only drags started in the station list, which carries GroupID.Station as
            // ParentObjNo, are reordered here. Drags from other lists are ignored.
            if(e.DragData.ParentObjNo != (int)GroupID.Station)
            {
                return;
            }
            
            //-----------------------
            //　ここから
            //-----------------------
            // モードダウンは選択が一つ時のみ可能
            ArrayList Sellist;
            // SelectOneF keeps the selection to one line, so Sellist[0] is the only dragged
            // station.
            AlbumList.GetSelectline(out Sellist); // 選択は絶対１個だけ出来る様にしてある
            if(Sellist.Count>1)
                return;
            
            if(e.DropLine <= 0)
                return;
                
            //----------------------------------
            // 再生局の修正
            //----------------------------------            
            if(SelectStation >  e.DropLine-1)
            {
                SelectStation = e.DropLine-1;
            }
            else if(SelectStation <  e.DropLine-1)
            {
                SelectStation = e.DropLine-2;
            }
            
            // A target outside 0..Count-1 cancels the move before the collection is touched.
            if(SelectStation < 0 || MLibV.wlib.AllStation.Count <= SelectStation)
            {
                //----------------------------------
                // 現在の選択局か？（選択行が０の時にここに来る）
                //----------------------------------
                return;
            }
            
            // Sellist[0] is the dragged station and SelectStation is now its target index.
            // Reading() and ResetData() rebuild the list from the reordered collection before the
            // moved station is focused.
            MLibV.wlib.AllStation.MoveStation((int)Sellist[0],SelectStation);
            // Sellist[0] is passed to MoveStation as the source position.
            MLibV.wlib.Reading();
            ResetData();
            AlbumList.SetFocusByLine_Focus(SelectStation+1);
        }        
        public override bool PropertyDispF
        {
            set
            {
                base.PropertyDispF = value;
                // The property list is in the tab order only while the property pane is shown.
                if(ProListView != null)
                    ProListView.TabStop = value;
            }
            get
            { 
                return base.PropertyDispF;
            }
        }

        private void AlbumList_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
        {
            // Only Unicode text is used, and an empty drop adds nothing.
            if(e.Data.GetDataPresent(DataFormats.UnicodeText,false))
            {
                //--------------
                // 追加登録
                //--------------
                string strData = (string)e.Data.GetData(DataFormats.UnicodeText);

                // The 99-station cap is checked before AddStation, so a refused drop adds nothing.
                // The same limit is repeated in addStation and in the default-station loop, and
                // all three must stay in step.
                if(MLibV.wlib.AllStation.Count >= 99)
                {
                    MessageBoxDlg ErrWindow = new MessageBoxDlg(WARNINGTITLE,
                        MnResource.GetString("WebRadio_Err1"),
                        "W",
                        DialogResult.OK,"",
                        DialogResult.OK,OKBTN);
                    ErrWindow.ShowDialog();
                    return;
                }

                MLibV.AddStation();
                string station_text = strData;
                int	CutPoint = station_text.IndexOf("//");
                if(CutPoint > 0)
                {
                    station_text = station_text.Remove(0,CutPoint+2);
                }

                CutPoint = station_text.IndexOf("/");
                
                if(CutPoint > 0)
                {
                    station_text = station_text.Remove(CutPoint,station_text.Length-CutPoint);
                }
                
                // サーバの中はUTF-7で送られてくる様だが内部的にUTF-8で扱い可能
                MLibV.AllStation[MLibV.wlib.AllStation.Count-1].Title1 = station_text;
                
                // The URL keeps the dropped text unchanged. Only the title is trimmed.
                MLibV.AllStation[MLibV.wlib.AllStation.Count-1].URL = strData;
                MLibV.AllStation.Update();
                
                // The new station is the last one, so it is selected and focused on line Count.
                SelectStation = MLibV.wlib.AllStation.Count-1;


                // 2005/7/12 D&D時にも制限しちゃう。応急処置（設計ちゃんと見てない）
                ResetData();
                AlbumList.SetFocusByLine_Focus(SelectStation+1);
            }
        }

        private void AlbumList_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
        {
            // Only Unicode text gets the Link effect. Other data keeps the WinForms default of no
            // effect, so the drop is refused and AlbumList_DragDrop is not reached for it.
            if(e.Data.GetDataPresent(DataFormats.UnicodeText,false))
            {
                e.Effect = DragDropEffects.Link;
            }
        }

        private void AlbumList_DoubleClick(object sender, MnListView.LineSelectEventArgs e)
        {
            // Stopping the timer drops the refresh a pending single click would have made, so the
            // double-click only plays.
            LineSelectTime.Stop();
            // The played station is the double-clicked line, and SelectStation is not changed
            // here.
            MLibV.PlayClick(e.SelectLine-1);
        }
        /// <summary>
        /// The list's location and size, plus this panel's Height, are passed so the shared blue
        /// background is drawn behind the list.
        /// </summary>
        private void AlbumList_BackDraw(object sender,PaintEventArgs e)
        {
            Point  BackPoint;
            Point drawpoint = AlbumList.Location;
            BackPoint = new Point(drawpoint.X,AlbumList.Location.Y);
            CntrlBlueBackDraw(  BackPoint,AlbumList.Size,
                                e.Graphics,Height);
        }
        /// <summary>
        /// Same background drawing as for the list, taken from the scroll view's location and size.
        /// </summary>
        private void AlbumListScl_BackDraw(object sender,PaintEventArgs e)
        {
            Point  BackPoint;
            Point drawpoint = AlbumListScl.Location;
            BackPoint = new Point(drawpoint.X,AlbumListScl.Location.Y);
            CntrlBlueBackDraw(  BackPoint,AlbumListScl.Size,
                                e.Graphics,Height);
        }
        private void AlbumList_ListTextChange(object sender, MnListView.ListTextChangeEventArgs e)
        {
            // The edited station is e.Line-1, and SelectStation only gates whether anything is
            // saved.
            if(SelectStation >= 0)
            {
                // Title1 is written and saved only when the edited text differs, so ending an edit
                // without changes causes no save and no list rebuild.
                if(MLibV.AllStation[e.Line-1].Title1 != e.ModText)
                {
                    MLibV.AllStation[e.Line-1].Title1 = e.ModText;
                    MLibV.AllStation.Update();
                    ResetData();
                }
            }
        }
        /// <summary>
        /// Cancels a pending single-click refresh, stores the zero-based program on the selected
        /// station and plays that station.
        /// </summary>
        private void TrackList_DoubleClick(object sender, MnListView.LineSelectEventArgs e)
        {
            LineSelectTime.Stop();
            if(SelectStation >= 0)
            {
                Station station = (Station)MLibV.AllStation[SelectStation];
                //-------------------------------------------------------
                //曲ダブルクリックしたら鳴らす ? サーバはダブルクリックで鳴らない
                //-------------------------------------------------------
                station.ProgramItems.SelectProgram = e.SelectLine-1;
                MLibV.PlayClick(SelectStation);
            }
        }
        /// <summary>
        /// Read-only view of the zero-based selection, where -1 means none.
        /// </summary>
        public int StationPanel_SelectStation
        {
            get
            {
                return SelectStation;
            }
        }
        
        public void ParentForm_Deactivate()
        {
            // A title edit left open when the parent form loses activation is ended here, and the
            // same happens when focus moves onto a button.
            AlbumList.EditFinishEnd();
        }
        /// <summary>
        /// Moving focus to a button closes an open title edit before the button acts.
        /// </summary>
        private void Button_Enter(object sender, System.EventArgs e)
        {
            AlbumList.EditFinishEnd();
        }
        public void CopyData()
        {
           if(ProListView.Focused == false)
                return;
            if(ProListView.items.Count > 0 )
            {
                ArrayList line_list;

                ProListView.GetSelectline(out line_list);
                if(line_list.Count > 0)
                {
                    // One row is copied as "name<TAB>value" from the first selected line. The copy
                    // only happens while the property list has focus and has rows.
                    string Str = ((MnListView.MNLD_String)ProListView.items[(int)line_list[0]].subitems[0]).text1;
                    Str += "\t";
                    Str += ((MnListView.MNLD_String)ProListView.items[(int)line_list[0]].subitems[1]).text1;
                    // SetDataObject with a plain string puts it on the clipboard as text. This
                    // overload does not keep the data after the application exits.
                    System.Windows.Forms.Clipboard.SetDataObject(Str);
                }
            }
        }
        /// <summary>
        /// The context menu's Copy item routes here, so it copies only while the property list has
        /// focus.
        /// </summary>
        private void Copy_Click(object sender, EventArgs e)
        {
            CopyData();
        }
        /// <summary>
        /// TOP stands for the station list and DOWN for the program list. The field defaults to
        /// TOP, the first member, until a program line is clicked.
        /// </summary>
        private enum ClickObject
        {
            TOP,
            DOWN
        }
    }
}
