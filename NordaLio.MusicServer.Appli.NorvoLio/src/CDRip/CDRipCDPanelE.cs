/*
 * Shows an audio CD in a two-part sliding panel. The top part draws the total time, the track
 * count, editable album and artist boxes, and the format and text-source lines. The lower part
 * lists the tracks in a scrolling list under a two-part header. Disc state lives in the shared
 * CDRipVirtual: the panel subscribes to its data, time, device and track-status events, moves them
 * onto the UI thread and refreshes through UpdateStatus, which copies disc fields into display
 * strings and rebuilds the list through CDRipCDataE. Run buttons, menus, drive picks and in-place
 * edits call back into CDRipVirtual. The panel re-raises TimeUpdate, PlayStop, DriveChange and
 * PanelUpdate for its owner.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;
using System.Collections;

using NordaLio.MusicServer.Appli.NorvoLio.Dialog;
using NordaLio.MusicServer.Appli.NorvoLio.Resource;
using NordaLio.MusicServer.Library.McVirtualMan;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib;
using NordaLio.MusicServer.Appli.NorvoLio.PanelCommon;
using NordaLio.MusicServer.Appli.NorvoLio.Common;

namespace NordaLio.MusicServer.Appli.NorvoLio.CDRip
{
	/// <summary>
	/// CDRipCDPanelE の概要の説明です。
	/// </summary>
	public class CDRipCDPanelE : SlidePanelTrans
	{
		#region private フィールド
		/// <summary>
		/// Slices cut once by the static constructor and shared by every instance; the A variants
		/// are drawn while the panel is active, the D or plain ones while it is not.
		/// </summary>
		private static Image TitleStringImageA	;
		private static Image TitleStringImageD	;
		private static Image TitleBarImage		;
		private static Image TitleBarImageA		;
		private static Image TimeAreaImage		;
		private static Image AtitleAreaImage	;
		private static Image AlbumAreaImage		;
		private static Image DiscIconImage		;
		private static Image AtitleCenterImageL ;
		private static Image AtitleCenterImageR ;
		private static Image ListFrameImage     ;

		/// <summary>
		/// Track list whose lines are 1-based, so line n maps to CDRipV.Tracks[n-1]; column 0 is
		/// sized to the widest track count, column 1 edits go to the title and column 2 edits go to
		/// the field chosen by the fringe menu.
		/// </summary>
		private MnListView TrackView;
		private MnVirtualScrollView	ListSclView			;
		/// <summary>
		/// Assigned twice in the constructor, first for the top panel's parts and then for the
		/// lower panel's, so top-panel parts must be looked up between the two loads.
		/// </summary>
		private MnPartsManager		PartsMan			;
		/// <summary>
		/// Fills TrackView from CDRipV; InitData rebuilds the rows, and its CurFringe decides what
		/// column 2 shows and where column 2 edits are stored.
		/// </summary>
		private CDRipCDataE			ListMan				= null;

		private CDRipVirtual CDRipV					  = null;
		private MnButton EjectBtn = null;
		private MnDropDown DriveBtn = null;
		private MnDropDown MenuSel = null;
		private MnDropDown FringeBtn = null;
		private MnDropDown FringeSelA = null;
		private MnDoubleBarBtn DoubleBtn = null;
		private MnFrameShadow ListFrame = null;
		private MnImageLine TitleBar	= null;
		private MnImageLine TitleBarA   = null;
		private MnImageLine TimeArea	= null;
		private MnImageLine AtitleArea	= null;
		private MnImageLine ATTitleArea	= null;
		private MnImageLine AlbumArea	= null;
		/// <summary>
		/// Display strings built by UpdateStatus and read by TopPanel_Paint; every paint also
		/// copies AlbumName and ArtistName into the two text boxes, so a committed edit must
		/// already be in these fields or the box reverts.
		/// </summary>
		private string TimeString		= "";
		private string TrackString		= "";
		private string AlbumName		= "";
		private string ArtistName		= "";
		private Font SmallFont			= null;
		/// <summary>
		/// Kept equal to ListMan.CurFringe; the constructor and FringeBtn_MenuSelect always set
		/// both together.
		/// </summary>
		private CDRipCDPanel.Fringe CurFringe = CDRipCDPanel.Fringe.Time;
		private	System.Windows.Forms.ToolTip     ScreenTool = null;
		/// <summary>
		/// Backing field of ActiveF; Panel_Enter and Panel_Leave write it directly, so they don't
		/// re-enter the property setter.
		/// </summary>
		private bool activeF;

		// 文字入力ボタン
		private MnTextBox CurDiscName  = null;
		private MnTextBox CurATTitleName = null;


		/// <summary>
		/// Resolved once when the type loads and used as dialog titles and button captions.
		/// </summary>
		private static string MESSAGETITLE	= MnResource.GetString("Message");
		private static string ERRORTITLE	= MnResource.GetString("CDRip_ErrTitle");		// エラー
		private static string WARNINGTITLE	= MnResource.GetString("Warning_title");		// 警告
		private static string OKBTN			= MnResource.GetString("Dlg_OK");
		private static string CANCELBTN		= MnResource.GetString("Dlg_Cancel");

		/// <summary>
		/// Sizes read back from the clipped slices, so layout and centering use the real image
		/// sizes instead of repeating the clip figures.
		/// </summary>
		private static int TitleBarImageH	 ;
		private static int TimeAreaImageH	 ;
		private static int AtitleAreaImageH	 ;
		private static int AlbumAreaImageH	 ;
		private static int TitleStringImageAW;
		private static int TitleStringImageDW;

		/// <summary>
		/// Signatures of the events this panel raises for its owner.
		/// </summary>
		public delegate void TimeUpdateEventHandler( object sender, CDRipVirtual.TimeUpdateEventArgs e );
		public delegate void PlayStopEventHandler( object sender, PlayStopEventArgs e );
		public delegate void PanelUpdateEventHandler( object sender, System.EventArgs e );

		#endregion

		#region staticコンストラクタ
		/// <summary>
		/// Runs once before first use, so every panel instance shares the same slices cut from
		/// three resource pictures.
		/// </summary>
		static CDRipCDPanelE()
		{
			Image WholeImage	   = MnResource.GetPicture( "title_bar_e_png" );
			Image TotalTimeImg	   = MnResource.GetPicture( "tripartition_png" );
			Image IconImage	  	   = MnResource.GetPicture( "icon_png" );

			// Two title strips taken from different rows of the same sheet; their widths are
			// cached so TopPanel_Paint can center whichever one is drawn.
			TitleStringImageA	  = MnPaintLib.CreateClipImage( WholeImage,  27, 24,  240, 22 );
			TitleStringImageAW	  = TitleStringImageA.Width;
			TitleStringImageD	  = MnPaintLib.CreateClipImage( WholeImage,  27,  0,  240, 22 );
			TitleStringImageDW	  = TitleStringImageD.Width;

			TitleBarImage 		  = MnPaintLib.CreateClipImage( WholeImage,  0,  0, 26, 22 );
			TitleBarImageA		  = MnPaintLib.CreateClipImage( WholeImage,  0, 24, 26, 22 );
			TitleBarImageH		  = TitleBarImage.Height;
			TimeAreaImage		  = MnPaintLib.CreateClipImage( TotalTimeImg, 64,  32, 26, 24 );
			TimeAreaImageH		  = TimeAreaImage.Height;

			AtitleAreaImage		  = MnPaintLib.CreateClipImage( TotalTimeImg,  0,  0, 26, 23 );
			AtitleAreaImageH      = AtitleAreaImage.Height;

			// Left and right caps drawn where the album title area meets the artist title area.
			AtitleCenterImageL    = MnPaintLib.CreateClipImage( TotalTimeImg, 27,  0,  8, 23 );
			AtitleCenterImageR    = MnPaintLib.CreateClipImage( TotalTimeImg, 36,  0,  8, 23 );

			DiscIconImage		  = MnPaintLib.CreateClipImage( IconImage,    0, 120,  16, 16 );

			AlbumAreaImage		  = MnPaintLib.CreateClipImage( TotalTimeImg, 0, 32, 26, 29 );
			AlbumAreaImageH		  = AlbumAreaImage.Height;
			ListFrameImage		  = MnPaintLib.CreateClipImage( TotalTimeImg,  0,  64, 26 , 26 );
		}

		#endregion


		#region publicメソッド
		/// <summary>
		/// CDRipCDPanelE の新しいインスタンスを初期化します。
		/// </summary>
		public CDRipCDPanelE( CDRipVirtual ripVirtual, Form parent ) : base(  parent  )
		{
			// 12-pixel Arial for the format and info lines; GraphicsUnit.Pixel sizes it in pixels,
			// not points.
			FontFamily ff = ( new FontFamily( "Arial" ) );
			this.SmallFont = new Font( ff, 12, FontStyle.Regular, GraphicsUnit.Pixel );

			// トップパネル
			this.TopPanel.Paint	   += new PaintEventHandler( this.TopPanel_Paint    );
			this.TopPanel.Resize   += new EventHandler(this.TopPanel_Resize );

			// The top part keeps a fixed height; this is set again at the end after the base
			// heights are assigned.
			this.TopCanResize		= false;

			// Loads the top panel's parts from the "CDPanelE" section of CDRip.xml. If this
			// throws, only a trace is written and PartsMan stays null, so the GetPartsObj calls
			// below then throw.
			try
			{
				Stream ctrlStream = MnResource.GetXml( "CDRip.xml" );
				this.PartsMan		= new MnPartsManager(this.TopPanel, ctrlStream, "CDPanelE");
				ctrlStream.Close();
			}
			catch
			{
				Trace.WriteLine("XMLファイルのOPENに失敗");
			}

			// Must run before any paint, because TopPanel_Paint uses the image lines and ListFrame
			// it builds; it uses the current TopPanel.Width and is rerun by TopPanel_Resize.
			StaticDataMake();

			// These lookups need the top-panel manager, so they stay ahead of the reload for the
			// lower panel.
			EjectBtn				= ((MnButton   )PartsMan.GetPartsObj("EjectE"	   ));
			DriveBtn				= ((MnDropDown )PartsMan.GetPartsObj("DriveSelE"   ));
			MenuSel					= ((MnDropDown )PartsMan.GetPartsObj("MenuSelE"    ));
			MenuSel.DownButton.ButtonName = MnResource.GetString("Btn_Menu");
			
			MenuSel.MenuSelect		+= new MnDropDown.MenuSelectEventHandler(MenuBtn_MenuSelect);
			MenuSel.StrReflect		= false;
			MenuSel.Combotext		= null;
			MenuSel.ComboBox.Items.Clear();
			// Item order fixes the numbers MenuBtn_MenuSelect switches on: 0 recording settings, 1
			// CDDB settings, 2 proxy, 3 CDDB registration, 4 fetch CDDB info, 5 CDDB update, 6
			// ripping folder.
			MenuSel.MenuItems		= new string[]{MnResource.GetString("CDRip_Menu_RecSet"), MnResource.GetString("CDRip_Menu_CDDBSet"), MnResource.GetString("CDRip_Menu_ProxySet"), MnResource.GetString("CDRip_Menu_CDDBRegist"), MnResource.GetString("CDRip_Menu_GetCDDBInfo"), MnResource.GetString("CDRip_Menu_CDDBUpdate"), MnResource.GetString("CDRip_Menu_SetRippingFolder") };

			EjectBtn.MnButtonClickEvent += new System.EventHandler(this.Btn_MnBtnClickEvent);

			DriveBtn.StringColor	= ColDef.PANEL_STRING_BLACK;
			DriveBtn.MenuSelect		+= new MnDropDown.MenuSelectEventHandler(DriveBtn_MenuSelect);
			// Opening the drive list first refreshes it through ComboBox_DropDown.
			DriveBtn.ComboBox.DropDown += new EventHandler(this.ComboBox_DropDown);

			// Inline album box; finishing an edit and leaving the box both commit through
			// CurDiscName_Write.
			this.CurDiscName = new MnTextBox();
			this.CurDiscName.TextBoxEditFinish += new MnTextBox.TextBoxEditFinishEventHander(this.CurDiscName_TextBoxEditFinish);
			this.CurDiscName.Leave += new System.EventHandler(this.CurDiscName_Leave);
			this.CurDiscName.TabStop = false;
			this.TopPanel.Controls.Add( this.CurDiscName );

			// Inline artist box; both ways of ending an edit commit through CurATTitleName_Write.
			this.CurATTitleName = new MnTextBox();
			this.CurATTitleName.TextBoxEditFinish += new MnTextBox.TextBoxEditFinishEventHander(this.CurATTitleName_TextBoxEditFinish);
			this.CurATTitleName.Leave += new System.EventHandler(this.CurATTitleName_Leave);
			this.CurATTitleName.TabStop = false;
			this.TopPanel.Controls.Add( this.CurATTitleName );


			// ダウンパネル
			this.DownPanel.Paint   += new PaintEventHandler(this.DownPanel_Paint   );
			this.DownPanel.Resize  += new EventHandler(this.DownPanel_Resize  );

			try
			{
				// Reloads parts for the lower panel from "CDPanelDownE", replacing the top
				// manager; if this throws, PartsMan keeps the top manager and the fringe lookups
				// below go to it.
				Stream ctrlStream = MnResource.GetXml( "CDRip.xml" );
				this.PartsMan		= new MnPartsManager(this.DownPanel, ctrlStream, "CDPanelDownE");
				ctrlStream.Close();
			}
			catch
			{
				Trace.WriteLine("XMLファイルのOPENに失敗");
			}

			Image ScrollImg			  = MnResource.GetPicture( "scroll_png" );

			this.TrackView			  = new MnListView();
			this.TrackView.LineMode	  = MnList.DispMode.LINE_FIRST;
			this.TrackView.SelectOneF = true;
			TrackView.ListTextChange += new MnListView.ListTextChangeEventHandler(this.TrackView_ListTextChange);
			TrackView.DoubleClick  += new MnListView.DoubleClickEventHandler(this.DownListView_DoubleClick);
	
			// Hosts TrackView inside DownPanel at (3, 28), below the 22-pixel header;
			// DownPanel_Resize later sizes it to the panel less 10 wide and 38 high.
			this.ListSclView		= new MnVirtualScrollView( DownPanel.Controls, this.TrackView, new Point(3, 28));
			this.ListSclView.Size	= new System.Drawing.Size( 283, 97 );
			this.ListSclView.MouseAttach += new MnVirtualScrollView.MouseAttachEventHandler(this.Panel_MouseAttach);
			this.ListSclView.VsclBar.BarColor = ColDef.SCROLL_BACK_GRAY;
			this.ListSclView.VsclBar.BoxColor = ColDef.SCROLL_BAR_GRAY;

			Image SclBarImage		= MnPaintLib.CreateClipImage( ScrollImg,  88, 0, 12, 26 );
			this.ListSclView.VsclBar.SclBarImage = SclBarImage;
			Image SclScrollBox		= MnPaintLib.CreateClipImage( ScrollImg , 104, 0, 12, 26 );
			this.ListSclView.VsclBar.SclBoxImage = SclScrollBox;

			Image BtnUp		  = MnPaintLib.CreateClipImage( ScrollImg, 60, 0, 12, 40 );
			this.ListSclView.VsclBar.TopBtnSet = BtnUp;

			Image BtnDown	  = MnPaintLib.CreateClipImage( ScrollImg, 72, 0, 12, 40 );
			this.ListSclView.VsclBar.BottomBtnSet	= BtnDown;

			// List and scroll-bar backgrounds are drawn by the base class, whose geometry
			// DownPanel_Resize refreshes.
			this.TrackView.BackDraw += new MnList.BackDrawEventHandler( this.ControlDownPanelPaint);
			this.ListSclView.VsclBar.BackDraw += new MnVScrollBar.BackDrawEventHandler( this.ControlDownPanelPaintScl);

			// Two fringe drop-downs share one handler and one item list. Panel_Enter shows
			// FringeSelA and Panel_Leave shows FringeBtn, and TabStop follows visibility so that
			// only the visible one is reached by Tab.
			FringeBtn				  = ((MnDropDown )PartsMan.GetPartsObj("FringeSelE" ));
			FringeSelA				  = ((MnDropDown )PartsMan.GetPartsObj("FringeSelAE" ));
			FringeBtn.MenuSelect	+= new MnDropDown.MenuSelectEventHandler(FringeBtn_MenuSelect);
			FringeSelA.MenuSelect    += new MnDropDown.MenuSelectEventHandler(FringeBtn_MenuSelect);
			FringeBtn.StrReflect		= false;
			FringeBtn.Combotext			= null;
			FringeSelA.StrReflect	     = false;
			FringeSelA.Combotext	     = null;
			FringeBtn.ComboBox.Items.Clear();
			FringeSelA.ComboBox.Items.Clear();
			// Item order fixes FringeBtn_MenuSelect's cases: 0 time, 1 artist, 2 genre.
			FringeBtn.MenuItems			= new string[]{MnResource.GetString("MusicLib_MenuTime"), MnResource.GetString("CDRip_Fringe_Artist"), MnResource.GetString("CDRip_Fringe_Genre") };
			FringeSelA.MenuItems = new string[]{MnResource.GetString("MusicLib_MenuTime"), MnResource.GetString("CDRip_Fringe_Artist"), MnResource.GetString("CDRip_Fringe_Genre") };
			FringeSelA.Visible		= true;
			FringeSelA.DownButton.TabStop   = true;
			FringeBtn.Visible		= false;
			FringeBtn.DownButton.TabStop	= false;

			Image ListImg			  = MnResource.GetPicture( "list_bar_e_png" );
			// Header whose left part is 250 pixels wide and whose right part is named after the
			// current fringe; the left width also sets the widths of TrackView columns 1 and 2.
			this.DoubleBtn			  = new MnDoubleBarBtn();
			this.DoubleBtn.Size       = new Size(365, 22);
			this.DoubleBtn.Location   = new Point(0, 0);
			this.DoubleBtn.LeftBtnWidth = 250;
			this.DoubleBtn.LeftBtnName  = MnResource.GetString("FileHDDM_Titile");
			this.DoubleBtn.RightBtnName = MnResource.GetString("Search_ARTIST");
			this.DoubleBtn.BarImg		= MnPaintLib.CreateClipImage(ListImg, 220,   0,   26, 132 );
			this.DoubleBtn.BarImgA		= MnPaintLib.CreateClipImage(ListImg,  84,   0,   26, 132 );
			this.DoubleBtn.UpImg	    = MnPaintLib.CreateClipImage(ListImg, 265,   0,    8, 132 );
			this.DoubleBtn.UpImgA		= MnPaintLib.CreateClipImage(ListImg, 129,   0,    8, 132 );
			this.DoubleBtn.DownImg	    = MnPaintLib.CreateClipImage(ListImg, 256,   0,    8, 132 );
			this.DoubleBtn.DownImgA		= MnPaintLib.CreateClipImage(ListImg, 120,   0,    8, 132 );
			this.DoubleBtn.NomalImg	    = MnPaintLib.CreateClipImage(ListImg, 229,   0,    8, 132 );
			this.DoubleBtn.NomalImgA	= MnPaintLib.CreateClipImage(ListImg,  93,   0,    8, 132 );
			this.DoubleBtn.LeftSortVisibleF  = false;
			this.DoubleBtn.RightSortVisibleF = false;
			this.DownPanel.Controls.Add(this.DoubleBtn);
			this.DoubleBtn.BtnSizeChange += new MnDoubleBarBtn.BtnSizeChangeEventHandler(this.DoubleBtn_BtnSizeChange);

			// Tab order follows the visual order: eject, drive, album, artist, menu, header,
			// fringe buttons, list.
			int IxCount = 0;
			EjectBtn.TabIndex = IxCount++;
			DriveBtn.TabIndex = IxCount++;
			CurDiscName.TabIndex = IxCount++;
			CurATTitleName.TabIndex = IxCount++;
			MenuSel.TabIndex = IxCount++;
			DoubleBtn.TabIndex = IxCount++;
			FringeSelA.TabIndex = IxCount++;
			FringeBtn.TabIndex = IxCount++;
			ListSclView.TabIndex = IxCount++;

			// CDRipV may raise these events from another thread; each handler re-invokes itself on
			// TopPanel's thread before touching controls.
			this.CDRipV				   = ripVirtual;
			this.CDRipV.DataUpdate   	  += new CDRipVirtual.DataUpdateEventHandler(this.CDRipV_DataUpdate);
			this.CDRipV.TimeUpdate   	  += new CDRipVirtual.TimeUpdateEventHandler(this.CDRipV_TimeUpdate);
			this.CDRipV.DevChange    	  += new CDRipVirtual.DevChangeEventHandler(this.CDRipV_DevChange);
			this.CDRipV.TrackStatus  	  += new CDRipVirtual.TrackStatusEventHandler(this.CDRipV_TrackStatus);

			// InitData fills the list from whatever disc CDRipV holds at this point.
			this.ListMan = new CDRipCDataE( this.TrackView, this.CDRipV );
			this.ListMan.InitData();


			this.ScreenTool   = new System.Windows.Forms.ToolTip();
			this.ScreenTool.SetToolTip( this.EjectBtn,	MnResource.GetString("Tool_Eject") );
			this.ScreenTool.SetToolTip( this.DriveBtn, MnResource.GetString("Tool_Drive") );
			this.ScreenTool.SetToolTip( this.DriveBtn.DownButton, MnResource.GetString("Tool_Drive") );
			this.ScreenTool.SetToolTip( this.MenuSel.DownButton, MnResource.GetString("Tool_Menu") );
			this.ScreenTool.SetToolTip( this.FringeSelA.DownButton, MnResource.GetString("Tool_Fringe") );
			this.ScreenTool.SetToolTip( this.FringeBtn.DownButton, MnResource.GetString("Tool_Fringe") );

			// Fills the drive list and selects the current drive.
			SetDriveBtn();

			// Starts in time mode, as FringeBtn_MenuSelect case 0 does, and names the header's
			// right part to match.
			CurFringe = CDRipCDPanel.Fringe.Time;
			ListMan.CurFringe = CurFringe;
			DoubleBtn.RightBtnName = MnResource.GetString("MusicLib_MenuTime");

			// Minimum and default heights of the three sliding parts, kept by the SlidePanelTrans
			// base.
			this.TopPanelHMin		= 163;
			this.DownPanelHMin		= 80;
			this.PropPanelHMin		= 65;

			this.TopPanelHDef = 163;
			this.DownPanelHDef			= 108;
			this.PropPanelHDef			= 100;

			this.TopCanResize		= false;
		}

		#endregion


		#region プライベートメソッド
		/// <summary>
		/// ボタンイベント
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void CurATTitleName_Leave(object sender, System.EventArgs e)
		{
			this.CurATTitleName_Write();
		}

		private void CurATTitleName_TextBoxEditFinish(object o, MnTextBox.TextBoxEditFinishEventArgs e)
		{
			this.CurATTitleName_Write();
		}

		/// <summary>
		/// Stores the artist only when a disc is loaded and the text is non-empty and different.
		/// ArtistName follows, so the next paint, which copies ArtistName back into the box, keeps
		/// the edit. With no disc or an empty box, that paint restores the previous artist:
		/// clearing the box and leaving it brings the old name back.
		/// </summary>
		private void CurATTitleName_Write()
		{
			if( this.CDRipV.Disc != null && this.CDRipV.Disc.Artist1 != this.CurATTitleName.Text && this.CurATTitleName.Text != "")
			{
				this.CDRipV.Disc.Artist1 = this.CurATTitleName.Text;
				this.ArtistName = this.CDRipV.Disc.Artist1;
			}
			TopPanel.Invalidate();
		}

		private void CurDiscName_Leave(object sender, System.EventArgs e)
		{
			this.CurDiscName_Write();
		}

		private void CurDiscName_TextBoxEditFinish(object o, MnTextBox.TextBoxEditFinishEventArgs e)
		{
			this.CurDiscName_Write();
		}

		/// <summary>
		/// Same rule as CurATTitleName_Write, applied to Title1 and AlbumName.
		/// </summary>
		private void CurDiscName_Write()
		{
			if( this.CDRipV.Disc != null && this.CDRipV.Disc.Title1 != this.CurDiscName.Text && this.CurDiscName.Text != "")
			{
				this.CDRipV.Disc.Title1 = this.CurDiscName.Text;
				this.AlbumName = this.CDRipV.Disc.Title1;
			}
			TopPanel.Invalidate();
		}

		/// <summary>
		/// Writes an in-place edit of line e.Line to track e.Line-1. Column 1 goes to the title,
		/// and column 2 goes to the artist or genre depending on ListMan.CurFringe; in time mode a
		/// column 2 edit is not stored. Every path that passes the guards ends with InitData, so
		/// the list shows the stored values.
		/// </summary>
		private void TrackView_ListTextChange(object sender, NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnListView.ListTextChangeEventArgs e)
		{
			// A line number above the item count is ignored.
			if( this.TrackView.items.Count < e.Line)
			{
				return;
			}

			// An emptied cell stores nothing; rebuilding the list puts the old value back.
			if( e.ModText == "" )
			{
				this.ListMan.InitData();
				return;
			}

			if( e.Column == 1 )
			{
				if(CDRipV.Tracks[e.Line-1].Title1 != e.ModText)
				{
					CDRipV.Tracks[e.Line-1].Title1 = e.ModText;
				}
			}
			if( e.Column == 2 )
			{
				if( this.ListMan.CurFringe == CDRipCDPanel.Fringe.Artist)
				{
					if(CDRipV.Tracks[e.Line-1].Artist1 != e.ModText)
					{
						CDRipV.Tracks[e.Line-1].Artist1 = e.ModText;
					}
				}
				else if( this.ListMan.CurFringe == CDRipCDPanel.Fringe.Genre)
				{
					if(CDRipV.Tracks[e.Line-1].Genre != e.ModText)
					{
						CDRipV.Tracks[e.Line-1].Genre = e.ModText;
					}
				}
			}

			this.ListMan.InitData();
		}


		/// <summary>
		/// ドライブボタンのセット
		/// </summary>
		private	void SetDriveBtn()
		{
			// Each entry is the drive label plus one character of the CDRip_DriveName string,
			// taken at the drive number's position; a number past that string's end makes
			// Substring throw ArgumentOutOfRangeException.
			string DriveChar;
			string ModelName	= MnResource.GetString("CDRip_DriveLabel");
			string DriveName	= MnResource.GetString("CDRip_DriveName" );
			ArrayList driveList = this.CDRipV.DriveConv;
			this.DriveBtn.ComboBox.Items.Clear(); 
			for (int i = 0; i < driveList.Count; i++)
			{
				DriveChar = DriveName.Substring( (short)driveList[i], 1 );
				this.DriveBtn.ComboBox.Items.Add( ModelName + DriveChar );
			}
			// PccdCurDriveNo overrides CurDriveNo whenever it is zero or more. The entry with
			// matching text is then selected; if several match the last wins, and if none match
			// the selection is unchanged.
			short SelectIndex = this.CDRipV.CurDriveNo;
			if (this.CDRipV.PccdCurDriveNo >= 0)
			{
				SelectIndex = this.CDRipV.PccdCurDriveNo;
			}
			DriveChar = DriveName.Substring( SelectIndex, 1 );
			for (int i = 0; i < this.DriveBtn.ComboBox.Items.Count; i++)
			{
				if (String.Equals(this.DriveBtn.ComboBox.Items[i].ToString(), ModelName + DriveChar))
				{
					this.DriveBtn.ComboBox.SelectedIndex = i;
				}
			}
		}

		/// <summary>
		/// ドライブボタンの選択異常
		/// </summary>
		/// <param name="sender">送信者</param>
		/// <param name="e"></param>
		private void DriveBtn_MenuSelect(object sender, MnDropDown.MenuSelectEventArgs e)
		{
			// When SelectDrive refuses the pick, the combo is put back on PccdCurDriveNo's entry
			// by the same text matching as SetDriveBtn. UpdateStatus and DriveChange follow either
			// way, so the owner hears of every pick.
			if (!(this.CDRipV.SelectDrive(e.MenuNumber)))
			{
				string DriveChar;
				string ModelName	= MnResource.GetString("CDRip_DriveLabel");
				string DriveName	= MnResource.GetString("CDRip_DriveName" );
				DriveChar = DriveName.Substring( this.CDRipV.PccdCurDriveNo, 1 );
				for (int i = 0; i < this.DriveBtn.ComboBox.Items.Count; i++)
				{
					if (String.Equals(this.DriveBtn.ComboBox.Items[i].ToString(), ModelName + DriveChar))
					{
						this.DriveBtn.ComboBox.SelectedIndex = i;
					}
				}
			}
			this.UpdateStatus();
			this.OnDriveChange();
		}

		#endregion

		#region 描画メソッド
		/// <summary>
		/// トップパネルのペイント
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected override void TopPanel_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			base.TopPanel_Paint( sender, e );

			// Active state switches both bar and title strip; the strip is centered, e.g. a
			// 400-wide panel and a 240-wide strip give x = 80.
			if( ActiveF )
			{
				TitleBarA.LinePaint( e );
				e.Graphics.DrawImage( TitleStringImageA, (TopPanel.Width - TitleStringImageAW) / 2, 0 );
			}
			else
			{
				TitleBar.LinePaint( e );
				e.Graphics.DrawImage( TitleStringImageD, (TopPanel.Width - TitleStringImageDW) / 2, 0 );
			}

			TimeArea.LinePaint		 ( e );
			AtitleArea.LinePaint	 ( e );
			ATTitleArea.LinePaint	 ( e );

			// The left cap ends at AtitleArea's right edge and the right cap starts there,
			// covering the seam with ATTitleArea.
			e.Graphics.DrawImage( AtitleCenterImageL, this.AtitleArea.DrawRect.Right - 8, this.AtitleArea.DrawRect.Top);
			e.Graphics.DrawImage( AtitleCenterImageR, this.AtitleArea.DrawRect.Right    , this.AtitleArea.DrawRect.Top);

			string AlbumString	 = MnResource.GetString("CDRip_Disc");
			string ArtistString	 = MnResource.GetString("CDRip_Artist");
			e.Graphics.DrawString( AlbumString,  this.TopPanel.Font, new SolidBrush(ColDef.PANEL_STRING_WHITE), this.AtitleArea.DrawRect.Left + 6, this.AtitleArea.DrawRect.Top + 3);
			e.Graphics.DrawString( ArtistString, this.TopPanel.Font, new SolidBrush(ColDef.PANEL_STRING_WHITE), this.ATTitleArea.DrawRect.Left + 6, this.ATTitleArea.DrawRect.Top + 3);

			// 影ボーダー
			ListFrame.ShadowFillPaint( e.Graphics );

			e.Graphics.DrawImage( DiscIconImage, this.AlbumArea.DrawRect.Left+8, this.AlbumArea.DrawRect.Top+6);

			e.Graphics.DrawString( this.TimeString, this.TopPanel.Font, new SolidBrush(ColDef.PANEL_STRING_WHITE), this.TimeArea.DrawRect.Left+6, this.TimeArea.DrawRect.Top+4 );
			// The track count is right-aligned in the time area, ending 5 pixels inside its right
			// edge.
			SizeF TrackSize = e.Graphics.MeasureString( TrackString, this.TopPanel.Font, new System.Drawing.SizeF(this.Width, this.Height));
			e.Graphics.DrawString( this.TrackString, this.TopPanel.Font, new SolidBrush(ColDef.PANEL_STRING_WHITE), (this.TimeArea.DrawRect.Right - ((int)TrackSize.Width+5)), this.TimeArea.DrawRect.Top+4 );
			StringFormat stringFormat = new StringFormat();
			stringFormat.Trimming = StringTrimming.EllipsisCharacter;
			stringFormat.FormatFlags = StringFormatFlags.NoWrap;
			// The boxes are placed from the image lines: the album box starts 26 pixels into the
			// album area, past the disc icon drawn at +8, and the artist box starts inside
			// ATTitleArea, both 6 pixels below the album area's top.
			this.CurDiscName.Text				= AlbumName;
			this.CurDiscName.ForeColor				= ColDef.STRING_BLACK;
			this.CurDiscName.BackColor				= ColDef.PANEL_TOPBACK;
			this.CurDiscName.baseTextBox.BackColor	= ColDef.PANEL_TOPBACK;
			this.CurDiscName.TextAlign				= HorizontalAlignment.Left;
			this.CurDiscName.Font					= this.TopPanel.Font;
			this.CurDiscName.Location				= new Point(this.AlbumArea.DrawRect.Left+26, this.AlbumArea.DrawRect.Top + 6 );
			this.CurDiscName.Size					= new Size(this.AtitleArea.DrawRect.Width-30, 20);

			this.CurATTitleName.Text			= ArtistName;
			this.CurATTitleName.ForeColor			= ColDef.STRING_BLACK;
			this.CurATTitleName.BackColor			= ColDef.PANEL_TOPBACK;
			this.CurATTitleName.TextAlign			= HorizontalAlignment.Left;
			this.CurATTitleName.baseTextBox.BackColor	= ColDef.PANEL_TOPBACK;
			this.CurATTitleName.Font				= this.TopPanel.Font;
			this.CurATTitleName.Location			= new Point(this.ATTitleArea.DrawRect.Left+5, this.AlbumArea.DrawRect.Top + 6 );
			this.CurATTitleName.Size				= new Size(this.ATTitleArea.DrawRect.Width - 8, 20);


			string SDataGenreString	 = MnResource.GetString("CDRip_Format");
			e.Graphics.DrawString( SDataGenreString,  this.SmallFont, new SolidBrush(ColDef.PANEL_STRING_GRAY), this.AlbumArea.DrawRect.Left+6, this.AlbumArea.DrawRect.Bottom+7);

			SizeF strsiz = e.Graphics.MeasureString( SDataGenreString, this.SmallFont, new System.Drawing.SizeF(this.Width, this.Height));
			// The format line is the format name followed by the bitrate in kbps; e.g. a
			// CurBitrate of 128000 becomes 128 through integer division and is shown with N0
			// grouping.
			string SDataInfoStr = this.CDRipV.FormatStr.ToString() + "(";
			int br = this.CDRipV.CurBitrate /1000;
			SDataInfoStr += br.ToString("N0") + MnResource.GetString("CDRip_kbps") + ")";
			e.Graphics.DrawString( SDataInfoStr,  this.SmallFont, new SolidBrush(ColDef.PANEL_STRING_BLACK), this.AlbumArea.DrawRect.Left+6 + strsiz.Width, this.AlbumArea.DrawRect.Bottom+7);

			string SInfoString	 = MnResource.GetString("CDRip_CDInfo");
			e.Graphics.DrawString( SInfoString,  this.SmallFont, new SolidBrush(ColDef.PANEL_STRING_GRAY), this.AlbumArea.DrawRect.Left+6, this.AlbumArea.DrawRect.Bottom+27);

			strsiz = e.Graphics.MeasureString( SInfoString, this.SmallFont, new System.Drawing.SizeF(this.TopPanel.Width, this.TopPanel.Height));
			// The value goes right after the measured label; CDDB shows the CDRip_CDDB2 text and
			// every other CurTextInfo value shows CDRip_CDTEXT.
			if (this.CDRipV.CurTextInfo == DiscTextInfo.CDDB)
			{
				SInfoString	 = MnResource.GetString("CDRip_CDDB2");
			}
			else
			{
				SInfoString	 = MnResource.GetString("CDRip_CDTEXT");
			}
			e.Graphics.DrawString( SInfoString,  this.SmallFont, new SolidBrush(ColDef.PANEL_STRING_BLACK), this.AlbumArea.DrawRect.Left+6 + strsiz.Width, this.AlbumArea.DrawRect.Bottom+27);
		}

		/// <summary>
		/// Rebuilds every top-panel image line from TopPanel.Width. The title bar spans the full
		/// width, and the time area is 209 wide, starting 216 from the right. The album and artist
		/// title areas split the width less 14 in a 246:139 ratio, and the album area below spans
		/// both. ListFrame shadows the album area's rectangle.
		/// </summary>
		private void StaticDataMake()
		{
			Rectangle Wind = new Rectangle(0, 0, TopPanel.Width, TitleBarImageH);
			TitleBar    = new MnImageLine(TitleBarImage,  new Size(8, TitleBarImageH), Wind, MnImageLine.DrawDirection.Horizon);
			TitleBarA   = new MnImageLine(TitleBarImageA, new Size(8, TitleBarImageH), Wind, MnImageLine.DrawDirection.Horizon);

			Wind	= new Rectangle( TopPanel.Width - 216, 29, 209, TimeAreaImageH );
			TimeArea	= new MnImageLine( TimeAreaImage, new Size( 8, TimeAreaImageH ), Wind, MnImageLine.DrawDirection.Horizon );

			Wind	= new Rectangle( 7, 59, ((TopPanel.Width-14) * 246)/385, AtitleAreaImageH );
			AtitleArea	= new MnImageLine( AtitleAreaImage, new Size( 8, AtitleAreaImageH ), Wind, MnImageLine.DrawDirection.Horizon );

			Rectangle Attr = this.AtitleArea.DrawRect;
			// The +1 makes up for truncation: a width of 400 gives 386*246/385 = 246 and
			// 386*139/385 + 1 = 140, together 386.
			Wind	= new Rectangle( Attr.Right, 59, ((TopPanel.Width-14) * 139)/385 + 1, AtitleAreaImageH );
			ATTitleArea	= new MnImageLine( AtitleAreaImage, new Size( 8, AtitleAreaImageH ), Wind, MnImageLine.DrawDirection.Horizon );

			// Starts at AtitleArea's bottom and spans both title areas.
			Wind	= new Rectangle( 7, this.AtitleArea.DrawRect.Bottom, this.AtitleArea.DrawRect.Width + this.ATTitleArea.DrawRect.Width, AlbumAreaImageH );
			AlbumArea	= new MnImageLine( AlbumAreaImage, new Size( 8, AlbumAreaImageH ), Wind, MnImageLine.DrawDirection.Horizon );

			this.ListFrame = new MnFrameShadow( ListFrameImage, 8, Wind );
		}


		/// <summary>
		/// ダウンパネルのペイント
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected override void DownPanel_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			base.DownPanel_Paint( sender, e );
		}

		#endregion


		#region リサイズイベント
		/// <summary>
		/// トップパネルのリサイズイベント
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void TopPanel_Resize(object sender, System.EventArgs e)
		{
			// Layout is suspended while geometry is rebuilt. The inner text boxes are resized
			// here, and their outer size and place are set in paint. The buttons use fixed
			// offsets, with the menu button 97 pixels from the right edge.
			TopPanel.SuspendLayout();

			StaticDataMake();

			this.CurDiscName.baseTextBox.Size	= new Size(this.AtitleArea.DrawRect.Width-30, this.CurDiscName.Size.Height);
			this.CurATTitleName.baseTextBox.Size = new Size(this.ATTitleArea.DrawRect.Width - 8, this.CurATTitleName.Size.Height);

			this.MenuSel.Location			= new Point( this.TopPanel.Width - 97, 132 );
			this.EjectBtn.Location			= new Point( 7, 29 );
			this.DriveBtn.Location			= new Point( 37, 29 );

			TopPanel.Invalidate();
			TopPanel.ResumeLayout();
		}

		/// <summary>
		/// ダウンパネルのリサイズイベント
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void DownPanel_Resize(object sender, System.EventArgs e)
		{
			DownPanel.SuspendLayout();

			// The fringe buttons sit flush right and the header fills the rest of the row; e.g. a
			// 400-wide panel with a 35-wide fringe button leaves a 365-wide header.
			this.DoubleBtn.Size			= new Size(DownPanel.Width - FringeBtn.Width, 22);
			this.FringeBtn.Location		= new Point( DownPanel.Width - FringeBtn.Width, 0);
			FringeSelA.Location			= new Point( this.DownPanel.Width - FringeSelA.Width, 0 );

			if( this.ListSclView != null )
			{
				// The list fills the panel less 10 wide and 38 high, which covers the 28-pixel
				// offset it sits at.
				this.ListSclView.Size = new Size(DownPanel.Width - 6 - 4, DownPanel.Height - 38 );
				TrackView.Size = new Size(DownPanel.Width - 6 - 4, DownPanel.Height - 38 );
				// Column 1 ends where the header's left part ends; column 2 fills the header's
				// right part less 2.
				TrackView.columns[1].width = DoubleBtn.LeftBtnWidth - TrackView.columns[0].width;
				TrackView.columns[2].width = DoubleBtn.Size.Width - DoubleBtn.LeftBtnWidth - 2;
			}

			// Base-class background geometry is refreshed with the new list and scroll-bar sizes.
			ControlStaticDataMakeDown( this.ListSclView.Height, this.ListSclView.Width );
			ControlStaticDataMakeDownScl( this.ListSclView.VsclBar.Height, this.ListSclView.VSclBarWidth );

			DownPanel.Invalidate();
			DownPanel.ResumeLayout();
		}

		#endregion

		/// <summary>
		/// 操作ボタン処理
		/// </summary>
		/// <param name="sender">送信者</param>
		/// <param name="e"></param>
		public void RunButtonClick(object sender, RunBtnPanel.BtnClickEventArgs e)
		{
			// Dispatches run-panel buttons by name to CDRipV, and a true result makes ListMan
			// reset its status. While ripping, every button except RecStop returns at once.
			bool ret = false;

			if( e.BtnName != "RecStop" && CDRipV.IsRipping ) return;

			switch ( e.BtnName)
			{
				case "Play":
					ArrayList SelectLines;
					// Play acts on the selected lines; PlayD is the same call with true, and it is
					// what a list double-click sends.
					this.TrackView.GetSelectline( out SelectLines);
					ret = CDRipV.PlayClick( SelectLines);
					break;

				case "PlayD":
					ArrayList SelectLinesD;
					this.TrackView.GetSelectline( out SelectLinesD);
					ret = CDRipV.PlayClick( SelectLinesD, true);
					break;

				case "Next":
					// Any pending in-place edit is ended before the track changes.
					this.TrackView.EditFinishEnd();
					ret = CDRipV.NextClick();
					break;

				case "Prev":
					this.TrackView.EditFinishEnd();
					ret = CDRipV.PrevClick();
					break;

				case "Pause":
					ArrayList SelectLinesP;
					this.TrackView.GetSelectline( out SelectLinesP);
					ret = CDRipV.PauseClick( SelectLinesP);
					break;

				case "Stop":
					ret = CDRipV.StopClick();
					// PlayStop is raised only when the stop succeeded.
					if (ret == false) break;
					OnPlayStop( new PlayStopEventArgs());
					break;

				case "Eject":
					ret = CDRipV.EjectClick();
					break;

				case "FF":
					// With no disc, fast-forward returns before touching tracks. A press starts
					// seeking, and a release ends it only while the tracks are playing or paused.
					if ( CDRipV.Disc == null )
					{
						return;
					}

					if(e.BStatus == RunBtnPanel.BtnStatus.Down )
					{
						ret = CDRipV.FFDown();
					}
					else
					{
						if ( CDRipV.Disc.Tracks.Status ==  PlayStatus.Playing ||
							CDRipV.Disc.Tracks.Status ==  PlayStatus.Playing ||
							CDRipV.Disc.Tracks.Status ==  PlayStatus.Playing ||
							CDRipV.Disc.Tracks.Status ==  PlayStatus.Paused ||
							CDRipV.Disc.Tracks.Status ==  PlayStatus.Paused ||
							CDRipV.Disc.Tracks.Status ==  PlayStatus.Paused )
						{
							ret = CDRipV.FFFRUp();
						}
					}
					break;

				case "Rew":
					// Same press and release handling as FF, backward.
					if ( CDRipV.Disc == null )
					{
						return;
					}

					if(e.BStatus == RunBtnPanel.BtnStatus.Down )
					{
						ret = CDRipV.FRDown();
					}
					else
					{
						if ( CDRipV.Disc.Tracks.Status ==  PlayStatus.Playing ||
							CDRipV.Disc.Tracks.Status ==  PlayStatus.Playing ||
							CDRipV.Disc.Tracks.Status ==  PlayStatus.Playing ||
							CDRipV.Disc.Tracks.Status ==  PlayStatus.Paused ||
							CDRipV.Disc.Tracks.Status ==  PlayStatus.Paused ||
							CDRipV.Disc.Tracks.Status ==  PlayStatus.Paused )
						{
							ret = CDRipV.FFFRUp();
						}
					}
					break;

				case "RecStart":
					if( CDRipV.Disc == null )
					{
						MessageBoxDlg dlg = new MessageBoxDlg( WARNINGTITLE, MnResource.GetString("CenterBtnWarning1"), "W",
																System.Windows.Forms.DialogResult.OK, "",
																System.Windows.Forms.DialogResult.OK, OKBTN );
						dlg.ShowDialog();
						break;
					}

					// Rips every line by zero-based index; e.g. AllLine 3 gives {0, 1, 2}.
					int[] lines= new int[TrackView.AllLine];
					for( int i=0; i<TrackView.AllLine; i++ )
					{
						lines.SetValue( i,i );
					}
					ret = CDRipV.CDRip( lines, TrackView.AllLine );

					// On TrackMaxOver the warning is shown and the method returns before
					// ResetStatus.
					if (CDRipV.Tracks.GetLastError() == ErrorCode.TrackMaxOver)
					{
						string mess = MnResource.GetString("VErr_TrackMaxOver");
						
						MessageBoxDlg trackMaxDlg = new MessageBoxDlg( WARNINGTITLE, mess, "W",
							System.Windows.Forms.DialogResult.OK, "",
							System.Windows.Forms.DialogResult.OK, OKBTN );
						trackMaxDlg.ShowDialog();
						return;
					}
					break;

				case "RecStop":
					// The only command that passes the ripping guard above.
					ret = CDRipV.CDRipCancel();
					break;
			}

			if( ret )
			{
				this.ListMan.ResetStatus();
			}
		}

		/// <summary>
		/// データベースステータスが更新
		/// </summary>
		private void UpdateStatus()
		{
			// Copies disc fields into the display strings, or clears them when there is no disc,
			// then repaints, rebuilds the list and resizes the number column. Duration is in
			// seconds: 3725 gives Min 62 and Sec 5, shown as "62:05".
			if( CDRipV.Disc != null )
			{
				AlbumName		= CDRipV.Disc.Title1;
				ArtistName		= CDRipV.Disc.Artist1;
				// Any pending list edit is ended before the list is rebuilt below.
				TrackView.EditFinishEnd();
				int Min			= CDRipV.Disc.Duration / 60;
				int Sec			= CDRipV.Disc.Duration % 60;
				int TrackCount	= CDRipV.Disc.TrackCount;
				string TotaltimeLabel = MnResource.GetString("CDRip_Totaltime");
				string TracksLabel = MnResource.GetString("CDRip_Tracks");
				TimeString = TotaltimeLabel + " " + Min + ":" + Sec.ToString().PadLeft(2, '0');
				TrackString = TrackCount.ToString() + " " + TracksLabel;
			}
			else
			{
				AlbumName = "";
				ArtistName = "";
				TimeString = "";
				TrackString = "";
			}
			this.Invalidate();
			this.ListMan.InitData();
			// Runs after InitData because it reads the rebuilt line count.
			Calc_TRACKNOs_width( this.TrackView.AllLine );
		}

		/// <summary>
		/// Measures the line count as text in ListMan's small font: wider than 28 pixels gives that
		/// width plus 5, otherwise 25. Columns 1 and 2 are then recomputed; e.g. column 0 at 25
		/// with the 250-wide left part and 365-wide header gives 225 and 113. Any exception is
		/// traced and swallowed.
		/// </summary>
		private void	Calc_TRACKNOs_width( int Allline )
		{
			if( this.TrackView == null ) return;
			try
			{
				string str = Allline.ToString();
				Graphics g = Graphics.FromHwnd( TopPanel.Handle );
				System.Drawing.SizeF ss = g.MeasureString( str, this.ListMan.smallFont, new System.Drawing.SizeF(this.TrackView.Width, this.Height));
				if( ss.Width > 28.0f )
				{
					this.TrackView.columns[0].width = (int)ss.Width + 5;
					this.TrackView.Invalidate();
				}
				else
				{
					this.TrackView.columns[0].width = 25;
					this.TrackView.Invalidate();
				}
				TrackView.columns[1].width = DoubleBtn.LeftBtnWidth - TrackView.columns[0].width;
				TrackView.columns[2].width = DoubleBtn.Size.Width - DoubleBtn.LeftBtnWidth - 2;
			}
			catch( Exception e )
			{
				Trace.WriteLine( e.ToString());
			}
		}

		#region コントロールイベント
		/// <summary>
		/// Mrボタンのクリック
		/// </summary>
		/// <param name="sender">送信者</param>
		/// <param name="e">感知しないイベント</param>
		private void Btn_MnBtnClickEvent(object sender, EventArgs e)
		{
			// Raises MouseAttach first, then acts on the part name set in CDRip.xml.
			this.OnMouseAttach(new System.EventArgs() );
			switch (((MnButton)sender).Name)
			{
				case "EjectE":
					this.CDRipV.EjectClick();
					break;
				case "SettingE":
					SettingCD settingCDDlg = new SettingCD(this.CDRipV, true);
					DialogResult dr = settingCDDlg.ShowDialog();
					if (dr == DialogResult.OK)
					{
						// Dialog values are copied back only on OK.
						this.CDRipV.CodecType = settingCDDlg.CodecType;
						this.CDRipV.CurBitrate = settingCDDlg.CurBitrate;
						this.CDRipV.AutoEjectF = settingCDDlg.AutoEjectF;
						this.CDRipV.CurTextInfo = settingCDDlg.CurTextInfo;
					}
					break;
			}
		}
		
		private void MenuBtn_MenuSelect(object sender, MnDropDown.MenuSelectEventArgs e)
		{
			DialogResult dr;

			// Case numbers follow the MenuItems order set in the constructor.
			switch (e.MenuNumber)
			{
				case 0:
					SettingCD settingCDDlg = new SettingCD(this.CDRipV, true);
					dr = settingCDDlg.ShowDialog();
					if (dr == DialogResult.OK)
					{
						this.CDRipV.CodecType = settingCDDlg.CodecType;
						this.CDRipV.CurBitrate = settingCDDlg.CurBitrate;
						this.CDRipV.AutoEjectF = settingCDDlg.AutoEjectF;
						// CurTextInfo is written only when it differs.
						if( this.CDRipV.CurTextInfo != settingCDDlg.CurTextInfo )
						{
							this.CDRipV.CurTextInfo = settingCDDlg.CurTextInfo;
						}
					}
					break;
				case 1:
					CDDBSetting cDDBSetting = new CDDBSetting(this.CDRipV.PCManager);
					dr = cDDBSetting.ShowDialog();
					if(dr == DialogResult.OK)
					{
						return;
					}
					break;
				case 2:
					ProxySetting proxySetting = new ProxySetting(this.CDRipV.PCManager);
					dr = proxySetting.ShowDialog();
					if(dr == DialogResult.OK)
					{
						return;
					}
					break;
				case 3:
					this.CDRipV.CDDBRegist();
					break;
				case 4:
					if (this.CDRipV.Disc == null)
					{
						return;
					}
					// A failed fetch shows an error, but CurTextInfo is still switched to CDDB and
					// the top panel repainted.
					bool ret = this.CDRipV.Disc.GetCDDBInfo();
					if (ret == false)
					{
						string mess = MnResource.GetString("CDRip_CDDBInfoERR");
						
						MessageBoxDlg msgBoxDlg = new MessageBoxDlg( ERRORTITLE, mess, "E",
							System.Windows.Forms.DialogResult.OK, "",
							System.Windows.Forms.DialogResult.OK, OKBTN );
						msgBoxDlg.ShowDialog();
					}
					this.CDRipV.CurTextInfo = DiscTextInfo.CDDB;
					TopPanel.Invalidate();
					break;
				case 5:
					if (this.CDRipV.Disc == null)
					{
						return;
					}
					ret = this.CDRipV.Disc.UpdateCDDB();
					if (ret == false)
					{
						string mess = MnResource.GetString("CDRip_CDDBInfoERR");
						
						MessageBoxDlg msgBoxDlg = new MessageBoxDlg( ERRORTITLE, mess, "E",
							System.Windows.Forms.DialogResult.OK, "",
							System.Windows.Forms.DialogResult.OK, OKBTN );
						msgBoxDlg.ShowDialog();
					}
					break;
				case 6:
					// The folder is accepted only when it can be listed, its attributes aren't
					// exactly Directory|Hidden|System, it is a directory or its drive's root, and
					// DriveWatcher reports the root's drive type as Unknown. ContentPath then gets
					// the path with a trailing backslash. Any rejection or exception shows the
					// error dialog, and PanelUpdate is raised afterwards even when the dialog was
					// cancelled.
					MnEnv env			  = new MnEnv();
					FolderBrowserDialog aFolderBrowserDlg   = new FolderBrowserDialog();
					aFolderBrowserDlg.Description = MnResource.GetString("CDRip_RippingPathMsg");
					aFolderBrowserDlg.SelectedPath = env.ContentPath;
					dr = aFolderBrowserDlg.ShowDialog();
					if (dr == System.Windows.Forms.DialogResult.OK)
					{
						bool isNasPathF = false;
						try
						{
							DirectoryInfo dirInfo = new DirectoryInfo(aFolderBrowserDlg.SelectedPath);
							FileInfo[] files = dirInfo.GetFiles();
							DirectoryInfo aInfo = new DirectoryInfo(aFolderBrowserDlg.SelectedPath);
							bool isRoot = false;
							// ドライブは root は FALSE なのでチェックしない
							if (System.IO.Directory.GetDirectoryRoot(aFolderBrowserDlg.SelectedPath) == aFolderBrowserDlg.SelectedPath)
							{
								isRoot = true;
							}
							// Only this exact flag combination is refused; a folder with more or
							// fewer flags passes.
							if (aInfo.Attributes != (FileAttributes.Directory|FileAttributes.Hidden|FileAttributes.System))
							{
								if ((aInfo.Attributes & FileAttributes.Directory) != 0 || isRoot)
								{
									NordaLio.MusicServer.Library.McVirtualMan.DriveType driveType = DriveWatcher.GetDriveTypeEx(System.IO.Directory.GetDirectoryRoot(aFolderBrowserDlg.SelectedPath));
									if (driveType == NordaLio.MusicServer.Library.McVirtualMan.DriveType.Unknown)
									{
										env.ContentPath = aFolderBrowserDlg.SelectedPath + "\\";
										isNasPathF = true;
									}
								}
							}
						}
						catch
						{
						}
						if (isNasPathF == false)
						{
							string errmess = MnResource.GetString("CDRip_RippingPathErr");
							MessageBoxDlg msgBoxDlg = new MessageBoxDlg( ERRORTITLE, errmess, "E",
								System.Windows.Forms.DialogResult.OK, "",
								System.Windows.Forms.DialogResult.OK, OKBTN );
							msgBoxDlg.ShowDialog();
						}
					}
					this.OnPanelUpdate( new System.EventArgs() );
					break;
			}
		}

		#endregion

		#region CDRipVirutalイベント
		/// <summary>
		/// CDRipVirutalから演奏ステータス更新のメッセージを受信
		/// </summary>
		/// <param name="sender">送信者</param>
		/// <param name="e">ステータスの内容</param>
		private void CDRipV_TrackStatus( object sender, StatusChangeEventArgs e)
		{
			// If called off the UI thread, re-invokes itself on TopPanel's thread with the same
			// arguments. It then resets status and ends editing, and unless the status is Error it
			// focuses line CurrentTrack+1 because lines are 1-based. Stopped or Error also raises
			// TimeUpdate with fixed arguments.
			if( TopPanel.InvokeRequired ) 
			{
				object[] d = new object[] { sender, e };
				TopPanel.Invoke( new CDRipVirtual.TrackStatusEventHandler( CDRipV_TrackStatus ), d );
				return;
			}
			ListMan.ResetStatus();
			this.TrackView.EditFinishEnd();
			if( e.Status != PlayStatus.Error )//ドライブのエラー等
				this.TrackView.SetFocusByLine_Focus(CDRipV.Disc.Tracks.CurrentTrack+1);	
			this.TrackView.Invalidate();
			if ( e.Status == PlayStatus.Stopped || e.Status == PlayStatus.Error)
			{
				OnTimeUpdate( new CDRipVirtual.TimeUpdateEventArgs( 0, 1));
			}		
		}

		/// <summary>
		/// CDRipVirutalからデータ変更のメッセージを受信
		/// </summary>
		/// <param name="sender">送信者</param>
		/// <param name="e">感知しない</param>
		private void CDRipV_DataUpdate( object sender, System.EventArgs e)
		{
			// Re-invokes itself on the UI thread when needed, then refreshes through UpdateStatus.
			if( TopPanel.InvokeRequired ) 
			{
				object[] d = new object[] { sender, e };
				TopPanel.Invoke( new CDRipVirtual.DataUpdateEventHandler( CDRipV_DataUpdate ), d );
				return;
			}
			this.UpdateStatus();
		}

		/// <summary>
		/// CDRipVirutalからデバイス変更のメッセージを受信
		/// </summary>
		/// <param name="sender">送信者</param>
		/// <param name="e">デバイス状態</param>
		private void CDRipV_DevChange( object sender, DeviceChangeEventArgs e)
		{
			// Same thread hand-off as the other CDRipV handlers.
			if( TopPanel.InvokeRequired ) 
			{
				object[] d = new object[] { sender, e };
				TopPanel.Invoke( new CDRipVirtual.DevChangeEventHandler( CDRipV_DevChange ), d );
				return;
			}

			// every media change: a disc put in is listed, an ejected one leaves the list
			UpdateStatus();
		}

		/// <summary>
		/// CDRipVirutalから時間変更のメッセージを受信
		/// </summary>
		/// <param name="sender">送信者</param>
		/// <param name="e">演奏時間</param>
		private void CDRipV_TimeUpdate( object sender, CDRipVirtual.TimeUpdateEventArgs e)
		{
			// Visible is checked before the thread hand-off, so a hidden panel drops updates
			// without a cross-thread call.
			if( !Visible ) return;
			if( TopPanel.InvokeRequired ) 
			{
				object[] d = new object[] { sender, e };
				TopPanel.Invoke( new CDRipVirtual.TimeUpdateEventHandler( CDRipV_TimeUpdate ), d );
				return;
			}
			OnTimeUpdate(e);
		}

		#endregion CDRipVirutalイベント

		#region イベント

		#region TimeUpdate
		public event TimeUpdateEventHandler TimeUpdate;

		private void OnTimeUpdate( CDRipVirtual.TimeUpdateEventArgs e )
		{
			// Raising is skipped when no handler is attached.
			if( TimeUpdate != null )	TimeUpdate( this, e );
		}

		#endregion

		#region PlayStop

		/// <summary>
		/// Carries no data; only the event itself matters.
		/// </summary>
		public class PlayStopEventArgs : System.EventArgs
		{
			public PlayStopEventArgs()
			{
			}
		}

		public event PlayStopEventHandler PlayStop;

		private void OnPlayStop( PlayStopEventArgs e )
		{
			if( PlayStop != null ) PlayStop( this, e );
		}

		#endregion

		#region DriveChange

		public event EventHandler DriveChange;

		private void OnDriveChange( )
		{
			// Passes null as the event arguments, so handlers must not read e.
			if( DriveChange != null ) DriveChange( this, null );
		}

		#endregion

		#region コントロールイベント

		/// <summary>
		/// Recomputes column widths when the header split moves; column 2 uses the event's left
		/// width, column 1 the header's.
		/// </summary>
		private void DoubleBtn_BtnSizeChange(object sender, MnDoubleBarBtn.BtnSizeChangeEventArgs e)
		{
			TrackView.columns[1].width = DoubleBtn.LeftBtnWidth - TrackView.columns[0].width;
			TrackView.columns[2].width = DoubleBtn.Width - e.LeftBtnWidth - 2;
			TrackView.Invalidate();
		}

		private void FringeBtn_MenuSelect(object sender, MnDropDown.MenuSelectEventArgs e)
		{
			// The header's right part takes the picked item's text. Time clears flag 1 of column
			// 2's attributes and FocusLineCol, while artist and genre set both; ListMan then
			// follows CurFringe.
			DoubleBtn.RightBtnName = e.MenuName.ToString();
			switch( e.MenuNumber )
			{
				case 0:
					CurFringe = CDRipCDPanel.Fringe.Time;
					TrackView.columns[2].attribute[1] = false;
					TrackView.FocusLineCol = false;
					break;
				
				case 1:
					CurFringe = CDRipCDPanel.Fringe.Artist;
					TrackView.columns[2].attribute[1] = true;
					TrackView.FocusLineCol = true;
					break;

				case 2:
					CurFringe = CDRipCDPanel.Fringe.Genre;
					TrackView.columns[2].attribute[1] = true;
					TrackView.FocusLineCol = true;
					break;
			}
			ListMan.CurFringe = CurFringe;
		}

		private void Panel_Enter(object sender, System.EventArgs e)
		{
			// Writes the field, not ActiveF, so the setter's call into this method doesn't
			// recurse.
			activeF = true;
			TopPanel.Invalidate();
			DoubleBtn.ActiveF = true;
			FringeBtn.Visible		= false;
			FringeBtn.DownButton.TabStop	 = false;
			FringeSelA.Visible		 = true;
			FringeSelA.DownButton.TabStop	 = true;
		}

		private void Panel_Leave(object sender, System.EventArgs e)
		{
			activeF = false;
			TopPanel.Invalidate();
			DoubleBtn.ActiveF = false;
			FringeBtn.Visible		 = true;
			FringeBtn.DownButton.TabStop	 = true;
			FringeSelA.Visible		 = false;
			FringeSelA.DownButton.TabStop	 = false;
		}

		/// <summary>
		/// ダブルクリック
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void DownListView_DoubleClick(object sender, MnListView.LineSelectEventArgs e)
		{
			// Acts exactly like pressing PlayD on the run panel.
			RunBtnPanel.BtnClickEventArgs evg = new RunBtnPanel.BtnClickEventArgs( "PlayD" );
			RunButtonClick( this, evg );
		}
		#endregion

		#region キーイベント
		/// <summary>
		/// キーボード入力の伝達
		/// </summary>
		/// <param name="controlKeyF"></param>
		/// <param name="shiftKeyF"></param>
		/// <param name="e"></param>
		public void RceiveParentKey(bool controlKeyF, bool shiftKeyF, System.Windows.Forms.KeyEventArgs  e)
		{
			// Only the modifier flags are passed on; the key arguments are not forwarded.
			this.TrackView.RceiveParentKey(controlKeyF, shiftKeyF);
		}

		#endregion

		#region 更新イベント
		public event PanelUpdateEventHandler PanelUpdate;

		private void OnPanelUpdate( System.EventArgs e )
		{
			if( PanelUpdate != null )	PanelUpdate( this, e );
		}

		#endregion
		#endregion

		#region プロパティ
		/// <summary>
		/// The setter stores the value and then runs Panel_Enter or Panel_Leave; TopPanel_Paint
		/// reads the getter to pick the active images.
		/// </summary>
		public bool ActiveF
		{
			get{ return this.activeF;}
			set
			{
				this.activeF = value;
				if( activeF ) Panel_Enter( this, new System.EventArgs() );
				else          Panel_Leave( this, new System.EventArgs() );
			}
		}

		/// <summary>
		/// Every set, show or hide, refreshes status, reselects PccdCurDriveNo, rebuilds the drive
		/// list and tries to stop playback. PlayStop and a status reset follow only when the stop
		/// succeeded, and base.Visible is set last on both paths.
		/// </summary>
		public override bool Visible
		{
			get{ return base.Visible;}
			set
			{
				UpdateStatus();
				CDRipV.SelectDrive( CDRipV.PccdCurDriveNo );
				SetDriveBtn();

				bool ret = CDRipV.StopClick();
				if (ret == false)
				{
					base.Visible = value;
					return;
				}
				OnPlayStop( new PlayStopEventArgs());
				ListMan.ResetStatus();

				base.Visible = value;
			}
		}
		#endregion

		private void ComboBox_DropDown(object sender, System.EventArgs e)
		{
			// Re-reads drive info before the list opens, so the entries match CDRipV's current
			// drives.
			CDRipV.GetDriveInfo();
			SetDriveBtn();
		}

		private void CurDiscName_BackDraw( object sender, PaintEventArgs e )
		{
			// Tiles one fixed region of AlbumAreaImage over the box's whole client rectangle.
			MnPaintLib.PatternDraw( e.Graphics, AlbumAreaImage, new Rectangle( 0, 0, this.CurDiscName.Size.Width, this.CurDiscName.Size.Height ),
				new Rectangle( 9, 4, 8, 22 ) );
		}

		private void CurATTitleName_BackDraw( object sender, PaintEventArgs e )
		{
			MnPaintLib.PatternDraw( e.Graphics, AlbumAreaImage, new Rectangle( 0, 0, this.CurATTitleName.Size.Width, this.CurATTitleName.Size.Height ),
				new Rectangle( 9, 4, 8, 22 ) );
		}
	}
}
