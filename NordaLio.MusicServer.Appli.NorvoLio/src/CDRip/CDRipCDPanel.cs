/*
 * Drives a three-part CD drive panel: the top area shows editable disc title and artist, total
 * time, track count, output format, bitrate and the disc text source; the middle area is a track
 * list; the bottom area is a property list for one track. Controls for the top and middle areas
 * come from two sections of CDRip.xml, while every fixed image is clipped once in the static
 * constructor and placed by rectangles that are rebuilt on resize. Events from CDRipVirtual (data,
 * device, track status, time) are marshalled onto the UI thread through TopPanel.Invoke, and the
 * data and device events lead to UpdateStatus, which refreshes the top strings and rebuilds the
 * list and property data. User actions from the run buttons, menu, drive drop-down and list go to
 * CDRipVirtual. The panel passes results to its host through its TimeUpdate, PlayStop,
 * PanelUpdate, DriveChange and StopRequest events.
 */
using System;
using System.IO;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;

using NordaLio.MusicServer.Library.McVirtualMan;
using NordaLio.MusicServer.Appli.NorvoLio.Common;
using NordaLio.MusicServer.Appli.NorvoLio.Resource;
using NordaLio.MusicServer.Appli.NorvoLio.PanelCommon;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib;
using NordaLio.MusicServer.Appli.NorvoLio.Dialog;

namespace NordaLio.MusicServer.Appli.NorvoLio.CDRip
{
	/// <summary>
	/// CDRipCDPanel の概要の説明です。
	/// </summary>
	public class CDRipCDPanel : SlidePanelTrans
	{

		// 判定用
		public enum GroupID
		{
			/// <summary>
			/// UpdateStatus assigns PCCD to DownListView.ParentObjNo whenever a disc is present.
			/// </summary>
			PCCD = -5,
			CDAlbum = -6
		};

		// 静的
		// パネルのリソースセット
		private static Image TitleStringImageA;
		/// <summary>
		/// Static images are shared by every instance and clipped only once; the A variants are
		/// drawn while ActiveF is true and the plain or D variants while it is false.
		/// </summary>
		private static Image TitleStringImageD;
		private static Image TitleBarImage;
		private static Image TitleBarImageA;
		private static Image TimeAreaImage;
		private static Image AtitleAreaImage;
		private static Image AlbumAreaImage;
		private static Image AtitleCenterImageL;
		private static Image AtitleCenterImageR;
		private static Image DiscIconImage;
		private static Image PropertyBarImage;
		private static Image PropertyBarImageA;
		private static Image ListFrameImage;
		/// <summary>
		/// Built by StaticDataMake over the same rectangle as AlbumArea, and painted as a shadow
		/// fill in TopPanel_Paint.
		/// </summary>
		private MnFrameShadow ListFrame;


		//---------------------------------------
		// 定数

		static int TitleBarImageH;
		/// <summary>
		/// Sizes are read from the clipped images in the static constructor, so layout and centring
		/// code never has to measure the images again.
		/// </summary>
		static int TimeAreaImageH;
		static int AtitleAreaImageH;
		static int AlbumAreaImageH;
		static int TitleStringImageAW;
		static int TitleStringImageDW;
		static int PropertyBarImageH;
		static int PropertyTitleW;
	
		/// <summary>
		/// Resource strings for dialog titles and buttons are loaded once and reused by every
		/// MessageBoxDlg this panel shows.
		/// </summary>
		private static string MESSAGETITLE;
		private static string WARNINGTITLE;
		private static string ERRORTITLE;
		private static string OKBTN;
		private static string CANCELBTN;

		//---------------------------------------

		  /* ↓パネル画像固定設定データ セット↓ */
		private MnImageLine TitleBar;
		/// <summary>
		/// The image lines depend on TopPanel.Width, so StaticDataMake rebuilds them on every
		/// TopPanel resize; painting with stale ones would draw at the old width.
		/// </summary>
		private MnImageLine TitleBarA;
		private MnImageLine TimeArea;
		private MnImageLine AtitleArea;
		private MnImageLine ATTitleArea;
		private MnImageLine AlbumArea;

		/// <summary>
		/// Both title variants are centred with PropertyTitle.Width, so they must keep the same
		/// width.
		/// </summary>
		private static System.Drawing.Image PropertyTitle;
		private static System.Drawing.Image PropertyTitleA;

		/// <summary>
		/// Rebuilt by StaticDataMakeProp whenever PropertyPanel is resized.
		/// </summary>
		private MnImageLine	PropertyBar;
		private MnImageLine	PropertyBarA;
		  /* ↑パネル画像固定設定データ セット↑ */
		//---------------------------------------

		// バーツマネージャ
		private MnPartsManager PartsMan;
		/// <summary>
		/// PartsMan builds TopPanel from the "CDPanelTop" section, and PartsMan2 builds DownPanel
		/// from "CDPanelDown"; the constructor looks up controls in each by name.
		/// </summary>
		private MnPartsManager PartsMan2;

		// ビジネスロジック
		private CDRipVirtual CDRipV;

		//---------------------------------------
		// パーツ

		// ↓共通パーツ↓ -------------------------

		// CDイジェクトボタン
		private MnButton EjectBtn;
		// ドライブ選択ドロップダウン
		private MnDropDown DriveBtn;
		// メニュードロップダウン
		private MnDropDown MenuSel;

		// リスト
		private MnListView DownListView;
		// スクロールビュー
		private MnVirtualScrollView DownSclView;
		// データマネージャ
		private CDRipCData DownListMan;
		// ダブルバーボタン
		private MnDoubleBarBtn	DoubleBtn;

		// フリンジドロップダウン
		private MnDropDown FringeSel;
		/// <summary>
		/// FringeSel and FringeSelA hold the same items and share one handler; Panel_Enter shows
		/// only FringeSelA and Panel_Leave shows only FringeSel, so exactly one is visible after
		/// either call.
		/// </summary>
		private MnDropDown FringeSelA;

		// 全選択ボタン
		private MnOnOffButton AllBtn;
		/// <summary>
		/// The two select-all buttons mirror each other: OnOffBtn_MnBtnClickEvent and AllBtnReset
		/// keep their CheckStatus in step.
		/// </summary>
		private MnOnOffButton AllBtnA;

		// プロパティパネル
		// リスト
		private MnListView ProListView;
		// スクロールビュー
		private MnVirtualScrollView ProSclView;
		// データマネージャ
		private CDRipPropData ProListMan;

		// ---------------------------------------

		// パネル上表示データ
		private string TimeString;
		/// <summary>
		/// Set by UpdateStatus (empty strings when no disc) and drawn or copied into the text boxes
		/// by TopPanel_Paint.
		/// </summary>
		private string TrackString;
		private string AlbumName;
		private string ArtistName;

		// 
		private CDRipCDPanel.Fringe CurFringe;

		/// <summary>
		/// FringeBtn_MenuSelect maps menu index 0 to Time, 1 to Artist and 2 to Genre, so for those
		/// three the enum value is the menu index plus one.
		/// </summary>
		public enum Fringe
		{
			Title = 0,
			Time = 1,
			Artist = 2,
			Genre = 3
		}

		// フォント
		private Font SmallFont;

		//
		private ToolTip ScreenTool;

		//
		private MnTextBox CurDiscName;
		/// <summary>
		/// These text boxes edit the disc title and disc artist; they are positioned and sized by
		/// TopPanel_Paint and TopPanel_Resize, not at creation.
		/// </summary>
		private MnTextBox CurATTitleName;

		//
		private Timer LineSelectTime;
		/// <summary>
		/// LineSelectTime delays the property-panel update after a list selection; TopFocusLine is
		/// the zero-based index of the last selected line that the timer tick shows.
		/// </summary>
		private int TopFocusLine;


		// 静的変数セット
		static CDRipCDPanel()
		{
			// Runs once before the first instance; the three pictures are clipped into the
			// sub-images that all panels share.
			Image baseImage;
			Image partsImage;
			Image iconImage;

			// パネル上
			baseImage = MnResource.GetPicture("title_bar_e_png");
			partsImage = MnResource.GetPicture("tripartition_png");
			iconImage = MnResource.GetPicture("icon_png");
			// Widths are stored so TopPanel_Paint can centre the title as (TopPanel.Width - width)
			// / 2.
			TitleStringImageA = MnPaintLib.CreateClipImage( baseImage,	27, 24, 240, 22);
			TitleStringImageAW = TitleStringImageA.Width;
			TitleStringImageD = MnPaintLib.CreateClipImage( baseImage,	27, 0, 240, 22);
			TitleStringImageDW = TitleStringImageD.Width;

			TitleBarImage = MnPaintLib.CreateClipImage( baseImage,	0, 0, 26, 22);
			TitleBarImageA = MnPaintLib.CreateClipImage( baseImage,	0, 24, 26, 22);
			TitleBarImageH = TitleBarImage.Height;
			TimeAreaImage = MnPaintLib.CreateClipImage( partsImage,	64, 32, 26, 24);
			TimeAreaImageH = TimeAreaImage.Height;
			AtitleAreaImage = MnPaintLib.CreateClipImage( partsImage,	0, 0, 26, 23);
			AtitleAreaImageH = AtitleAreaImage.Height;
			AtitleCenterImageL = MnPaintLib.CreateClipImage( partsImage,	27, 0, 8, 23);
			AtitleCenterImageR = MnPaintLib.CreateClipImage( partsImage,	36, 0, 8, 23);
			DiscIconImage = MnPaintLib.CreateClipImage( iconImage,	 0, 120, 16, 16);
			AlbumAreaImage = MnPaintLib.CreateClipImage( partsImage,	0, 32, 26, 29);
			AlbumAreaImageH = AlbumAreaImage.Height;
			ListFrameImage = MnPaintLib.CreateClipImage( partsImage,	0, 64, 26, 26);
				
			// パネル下
			baseImage = MnResource.GetPicture("list_bar_e_png");
			// The bottom-area title and bar images come from a separate picture resource.
			PropertyTitle = MnPaintLib.CreateClipImage( baseImage, 704, 0, 88, 22);
			PropertyTitleA = MnPaintLib.CreateClipImage( baseImage, 704, 22, 88, 22);
			PropertyTitleW = PropertyTitle.Width;

			PropertyBarImage = MnPaintLib.CreateClipImage( baseImage,	0, 48, 26, 22);
			PropertyBarImageA = MnPaintLib.CreateClipImage(	baseImage,	0, 70, 26, 22);
			PropertyBarImageH = PropertyBarImage.Height;

			// ---------------------------------------
			// 静的変数セット
			MESSAGETITLE = MnResource.GetString("Message");
			// Used as the title of the error dialogs shown for CDDB info failures and rejected
			// ripping folders.
			ERRORTITLE = MnResource.GetString("CDRip_ErrTitle");
			WARNINGTITLE = MnResource.GetString("Warning_title");
			OKBTN = MnResource.GetString("Dlg_OK");
			CANCELBTN = MnResource.GetString("Dlg_Cancel");
		}

		// コンストラクタ
		public CDRipCDPanel(CDRipVirtual ripVirtual, Form parent)
			: base( parent )
		{
			// ---------------------------------------
			// フォント構成
			FontFamily SyFt = new System.Drawing.FontFamily("Arial");
			SmallFont = new Font( SyFt, 12, FontStyle.Regular, GraphicsUnit.Pixel );
			// ---------------------------------------

			// ビジネスロジック 固有インスタンス化
			CDRipV = ripVirtual;
			// CDRipVirtual may raise these events off the UI thread; each handler re-invokes
			// itself through TopPanel.Invoke before touching controls.
			CDRipV.DataUpdate += new CDRipVirtual.DataUpdateEventHandler(CDRipV_DataUpdate);
			CDRipV.TimeUpdate += new CDRipVirtual.TimeUpdateEventHandler(CDRipV_TimeUpdate);
			CDRipV.DevChange += new CDRipVirtual.DevChangeEventHandler(CDRipV_DevChange);
			CDRipV.TrackStatus += new CDRipVirtual.TrackStatusEventHandler(CDRipV_TrackStatus);

			// ---------------------------------------
			// パーツ構成初期化
			// イベント追加
			TopPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.TopPanel_Paint);
			TopPanel.Resize += new System.EventHandler(this.TopPanel_Resize);
			// TopCanResize is set to false here and again near the end of the constructor.
			TopCanResize = false;

			Stream XmlStream;
			try
			{
				XmlStream = MnResource.GetXml("CDRip.xml");
				// If opening or parsing the XML throws, the catch below only writes a trace line
				// and construction continues.
				PartsMan = new MnPartsManager(TopPanel, XmlStream, "CDPanelTop");
				XmlStream.Close();
			}
			catch
			{
				Trace.WriteLine("XMLファイルのOPENに失敗");
			}

			// 静的データ作成
			StaticDataMake();

			// ---------------------------------------------
			// パーツセット

			// 
			EjectBtn		= (MnButton)PartsMan.GetPartsObj("Eject");
			// The casts and names must match the parts defined in the "CDPanelTop" XML section; a
			// missing or differently typed part makes the cast or the later member access fail.
			DriveBtn		= (MnDropDown)PartsMan.GetPartsObj("DriveSel");
			MenuSel			= (MnDropDown)PartsMan.GetPartsObj("MenuSel");
			MenuSel.MenuSelect += new MnDropDown.MenuSelectEventHandler(MenuBtn_MenuSelect);
			
			#region ドロップダウンメニューのセットアップ
			// MenuSel works as a command menu: MenuBtn_MenuSelect switches on the item index, so
			// the order of Itm below must match cases 0 to 6 there.
			MenuSel.StrReflect = false;
			MenuSel.Combotext = null;
			MenuSel.DownButton.ButtonName = MnResource.GetString("Btn_Menu");
			MenuSel.ComboBox.Items.Clear();

			// Index order: 0 recording settings, 1 CDDB settings, 2 proxy, 3 CDDB registration, 4
			// re-fetch CDDB info, 5 CDDB update, 6 ripping folder.
			string[] Itm ={MnResource.GetString("CDRip_Menu_RecSet"),
						   MnResource.GetString("CDRip_Menu_CDDBSet"),
						   MnResource.GetString("CDRip_Menu_ProxySet"),
						   MnResource.GetString("CDRip_Menu_CDDBRegist"),
						   MnResource.GetString("CDRip_Menu_GetCDDBInfo"),
						   MnResource.GetString("CDRip_Menu_CDDBUpdate"),
						   MnResource.GetString("CDRip_Menu_SetRippingFolder")};
			MenuSel.MenuItems			= Itm ;

			#endregion

			// イベント追加
			EjectBtn.MnButtonClickEvent += new System.EventHandler(this.Btn_MnBtnClickEvent);

			DriveBtn.StringColor = ColDef.PANEL_STRING_BLACK;
			DriveBtn.MenuSelect += new MnDropDown.MenuSelectEventHandler(this.DriveBtn_MenuSelect);

			// The drive list is re-queried each time the combo opens, so drives that appear or
			// disappear after construction show up.
			DriveBtn.ComboBox.DropDown += new System.EventHandler(this.ComboBox_DropDown);

			// Both Leave and TextBoxEditFinish commit the text, so an edit is saved whether the
			// user confirms it or just moves focus away.
			CurDiscName = new MnTextBox();
			CurDiscName.TextBoxEditFinish +=new MnTextBox.TextBoxEditFinishEventHander(CurDiscName_TextBoxEditFinish);
			CurDiscName.Leave +=new EventHandler(CurDiscName_Leave);
			// TabStop is off even though TabIndex is assigned later, so Tab does not land on these
			// boxes.
			CurDiscName.TabStop = false;
			TopPanel.Controls.Add(CurDiscName);

			CurATTitleName = new MnTextBox();
			CurATTitleName.TextBoxEditFinish +=new MnTextBox.TextBoxEditFinishEventHander(CurATTitleName_TextBoxEditFinish);
			CurATTitleName.Leave +=new EventHandler(CurATTitleName_Leave);
			CurATTitleName.TabStop = false;
			TopPanel.Controls.Add(CurATTitleName);

			// ---------------------------------------
			// イベント追加
			DownPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.DownPanel_Paint);
			DownPanel.Resize += new System.EventHandler(this.DownPanel_Resize);

			try
			{
				XmlStream = MnResource.GetXml("CDRip.xml");
				// The same resource file is opened a second time because the first stream was
				// closed after the top section was read.
				PartsMan2 = new MnPartsManager(DownPanel, XmlStream, "CDPanelDown");
				XmlStream.Close();
			}
			catch
			{
				Trace.WriteLine("XMLファイルのOPENに失敗");
			}

			// 静的データ作成
			StaticDataMakeDown();

			// パーツセット

			FringeSel		= (MnDropDown)PartsMan2.GetPartsObj("FringeSel");
			// Both fringe drop-downs get the same three items, so one handler can treat their menu
			// indexes the same way.
			FringeSelA		= (MnDropDown)PartsMan2.GetPartsObj("FringeSelA");
			FringeSel.StrReflect = false;
			FringeSel.Combotext = null;

			FringeSelA.StrReflect = false;
			FringeSelA.Combotext = null;

			FringeSel.ComboBox.Items.Clear();
			FringeSelA.ComboBox.Items.Clear();
			// The three items line up with cases 0, 1 and 2 in FringeBtn_MenuSelect: time, artist,
			// genre.
			string[] FItm = { MnResource.GetString("MusicLib_MenuTime"),
								MnResource.GetString("CDRip_Fringe_Artist"),
								MnResource.GetString("CDRip_Fringe_Genre")};
			FringeSel.MenuItems			= FItm;
			FringeSelA.MenuItems		= FItm;

			Image scl;
			scl = MnResource.GetPicture("scroll_png");

			// AllBtnA starts hidden; visibility of both buttons is later set by Panel_Enter and
			// Panel_Leave.
			AllBtn			= (MnOnOffButton)PartsMan2.GetPartsObj("All");
			AllBtnA			= (MnOnOffButton)PartsMan2.GetPartsObj("AllActive");
			DownPanel.Controls.Add(AllBtn);
			DownPanel.Controls.Add(AllBtnA);
			AllBtnA.Visible = false;
			AllBtn.MnButtonStartEvent += new System.EventHandler(this.OnOffBtn_MnBtnClickEvent);
			AllBtnA.MnButtonStartEvent += new System.EventHandler(this.OnOffBtn_MnBtnClickEvent);

			
			// The track list: column 0 holds the track number (sized by Calc_TRACKNOs_width),
			// column 1 the title, and column 2 the current fringe value;
			// DownListView_ListTextChange writes edits of columns 1 and 2 back to CDRipV.Tracks.
			DownListView				= new MnListView();
			DownListView.LineMode		= MnList.DispMode.LINE_FIRST;
			DownListView.ListTextChange += new MnListView.ListTextChangeEventHandler(DownListView_ListTextChange);
			DownListView.LineSelect += new MnListView.LineSelectEventHandler(DownListView_LineSelect);

			// ダブルクリックイベント
			DownListView.DoubleClick += new NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnListView.DoubleClickEventHandler(DownListView_DoubleClick);
			DownListView.AllSelect +=	new NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnListView.AllSelectEventHandler(DownListView_AllSelect);

			// The scroll view hosts the list inside DownPanel at (3, 28), below the 22-pixel-high
			// DoubleBtn bar.
			DownSclView					= new MnVirtualScrollView(DownPanel.Controls, DownListView, new System.Drawing.Point(3, 28));
			DownSclView.TabStop			= false;
			DownSclView.MouseAttach += new NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnVirtualScrollView.MouseAttachEventHandler(this.Panel_MouseAttach);
			Image TmpImg	= MnPaintLib.CreateClipImage(scl,  60,  0, 12, 40);
			DownSclView.VsclBar.TopBtnSet		= TmpImg;
			TmpImg			= MnPaintLib.CreateClipImage(scl,  72,  0, 12, 40);
			DownSclView.VsclBar.BottomBtnSet	= TmpImg;
			TmpImg			= MnPaintLib.CreateClipImage(scl,  88,  0, 12, 26);
			DownSclView.VsclBar.SclBarImage		= TmpImg;
			TmpImg			= MnPaintLib.CreateClipImage(scl, 104,  0, 12, 26);
			DownSclView.VsclBar.SclBoxImage		= TmpImg;

			DownListView.BackDraw +=new MnList.BackDrawEventHandler(ControlDownPanelPaint);
			DownSclView.VsclBar.BackDraw += new MnVScrollBar.BackDrawEventHandler(ControlDownPanelPaintScl);
			
			// CDRipCData fills DownListView from CDRipV; its CurFringe is assigned near the end of
			// the constructor and again on every fringe change.
			DownListMan	= new CDRipCData(DownListView, CDRipV);
			#region ドロップダウンメニューのセットアップ
			FringeSel.MenuSelect += new MnDropDown.MenuSelectEventHandler(this.FringeBtn_MenuSelect);
			FringeSelA.MenuSelect += new MnDropDown.MenuSelectEventHandler(this.FringeBtn_MenuSelect);
			#endregion

			Image img	= MnResource.GetPicture("list_bar_e_png");
			DoubleBtn			= new MnDoubleBarBtn();
			// Size and location here only hold until DownPanel_Resize, which stretches the bar to
			// DownPanel.Width minus FringeSel.Width at (0, 0).
			DoubleBtn.Size				= new Size(300, 22);
			DoubleBtn.Location			= new Point(48, 0);
			// プロパティ
			DoubleBtn.LeftBtnWidth		= 200;
			DoubleBtn.LeftBtnName		= MnResource.GetString("FileHDDM_Titile");
			DoubleBtn.RightBtnName		= MnResource.GetString("MusicLib_MenuTime");
			TmpImg						= MnPaintLib.CreateClipImage(img, 220, 0, 26, 132);
			DoubleBtn.BarImg			= TmpImg;
			TmpImg						= MnPaintLib.CreateClipImage(img,  84, 0, 26, 132);
			DoubleBtn.BarImgA			= TmpImg;
			TmpImg						= MnPaintLib.CreateClipImage(img, 265, 0,  8, 132);
			DoubleBtn.UpImg				= TmpImg;
			TmpImg						= MnPaintLib.CreateClipImage(img, 129, 0,  8, 132);
			DoubleBtn.UpImgA			= TmpImg;
			TmpImg						= MnPaintLib.CreateClipImage(img, 256, 0,  8, 132);
			DoubleBtn.DownImg			= TmpImg;
			TmpImg						= MnPaintLib.CreateClipImage(img, 120, 0,  8, 132);
			DoubleBtn.DownImgA			= TmpImg;
			TmpImg						= MnPaintLib.CreateClipImage(img, 229, 0,  8, 132);
			DoubleBtn.NomalImg			= TmpImg;
			TmpImg						= MnPaintLib.CreateClipImage(img,  93, 0,  8, 132);
			DoubleBtn.NomalImgA			= TmpImg;
			DoubleBtn.LeftSortVisibleF	= false;
			DoubleBtn.RightSortVisibleF	= false;

			DownPanel.Controls.Add(DoubleBtn);

			// ボタンサイズ変更
			DoubleBtn.BtnSizeChange += new MnDoubleBarBtn.BtnSizeChangeEventHandler(DoubleBtn_BtnSizeChange);

			// ---------------------------------------
			// タブオーダー

			int TabCount = 0;

			// Tab order runs top to bottom: eject, drive, name boxes, menu, select-all, bar,
			// fringe, list.
			EjectBtn.TabIndex			= TabCount++;
			DriveBtn.TabIndex			= TabCount++;

			CurDiscName.TabIndex		= TabCount++;
			CurATTitleName.TabIndex		= TabCount++;

			MenuSel.TabIndex			= TabCount++;

			// The active and inactive copies get consecutive indexes, so whichever one is visible
			// sits at the same place in the tab order.
			AllBtnA.TabIndex			= TabCount++;
			AllBtn.TabIndex				= TabCount++;

			DoubleBtn.TabIndex			= TabCount++;

			FringeSelA.TabIndex			= TabCount++;
			FringeSel.TabIndex			= TabCount++;

			DownSclView.TabIndex		= TabCount++;

			// ---------------------------------------
			// プロパティ分離
			// イベント追加
			PropertyPanel.Paint += new System.Windows.Forms.PaintEventHandler(PropertyPanel_Paint);
			PropertyPanel.Resize += new System.EventHandler(PropertyPanel_Resize);

			// 静的データ作成
			StaticDataMakeProp();

			// The property list is read-only from the user's side: no drop, no tab stop until
			// PropertyDispF turns it on.
			ProListView					= new MnListView();
			ProListView.AllowDrop = false;
			ProListView.LineMode		= MnList.DispMode.LINE_FIRST;
			ProListView.TabStop			= false;

			ProSclView					= new MnVirtualScrollView(PropertyPanel.Controls, ProListView, new System.Drawing.Point(7, 28));
			ProSclView.TabStop			= false;
			// Fixes the scrolled object width at 255 pixels for the property list.
			ProSclView.SclObjWidth		= 255;
			ProSclView.MouseAttach += new NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnVirtualScrollView.MouseAttachEventHandler(this.Panel_MouseAttach);
			TmpImg						= MnPaintLib.CreateClipImage(scl, 120,  0, 12, 40);
			ProSclView.VsclBar.TopBtnSet			= TmpImg;
			TmpImg						= MnPaintLib.CreateClipImage(scl, 132,  0, 12, 40);
			ProSclView.VsclBar.BottomBtnSet		= TmpImg;
			TmpImg						= MnPaintLib.CreateClipImage(scl, 148,  0, 12, 26);
			ProSclView.VsclBar.SclBarImage		= TmpImg;
			TmpImg						= MnPaintLib.CreateClipImage(scl, 164,  0, 12, 26);
			ProSclView.VsclBar.SclBoxImage		= TmpImg;

			ProListView.BackDraw +=new MnList.BackDrawEventHandler(ControlPRopPanelPaint);
			ProSclView.VsclBar.BackDraw += new MnVScrollBar.BackDrawEventHandler(ControlPRopPanelPaintScl);

			// InitData runs immediately so the property list has its rows before any track is
			// shown.
			ProListMan					= new CDRipPropData(ProListView);
			ProListMan.InitData();


			// ---------------------------------------
			// 変数初期化

			/////////////////////ツールチップの処理追加START

			ScreenTool = new ToolTip();
		    ScreenTool.SetToolTip(EjectBtn,MnResource.GetString("Tool_Eject"));
			ScreenTool.SetToolTip(DriveBtn, MnResource.GetString("Tool_Drive"));			
			ScreenTool.SetToolTip(DriveBtn.DownButton, MnResource.GetString("Tool_Drive"));
			ScreenTool.SetToolTip(MenuSel.DownButton, MnResource.GetString("Tool_Menu"));
			ScreenTool.SetToolTip(AllBtnA, MnResource.GetString("Tool_All"));
			ScreenTool.SetToolTip(AllBtn, MnResource.GetString("Tool_All"));
			ScreenTool.SetToolTip(FringeSelA.DownButton, MnResource.GetString("Tool_Fringe"));
			ScreenTool.SetToolTip(FringeSel.DownButton, MnResource.GetString("Tool_Fringe"));

			/////////////////////ツールチップの処理追加END

			SetDriveBtn();
			// パネルトップボトム基礎値
			TopPanelHMin	= 163;
			// The top minimum equals its default of 163, and TopCanResize is false, so the top
			// area keeps one height.
			DownPanelHMin	= 80;
			PropPanelHMin	= 80;

			TopPanelHDef	= 163;
			DownPanelHDef	= 212;
			PropPanelHDef	= 200;

			// トップ可変か
			TopCanResize	= false;

			// フリンジ状態
			CurFringe		= Fringe.Time;
			// The starting fringe Time matches RightBtnName set above from the same time string,
			// so the header and the column agree before any menu use.
			DownListMan.CurFringe = CurFringe;

			// ---------------------------------------
			// タイマ
			LineSelectTime = new Timer();
			// A 500 ms delay: a burst of selection changes within that time produces a single
			// property update for the last line.
			LineSelectTime.Interval = 500;
			LineSelectTime.Tick +=new EventHandler(LineSelectTime_Tick);
		}
		// ---------------------------------------
		private void CurATTitleName_Leave(object sender, EventArgs e)
		{
			// Committing on Leave means clicking elsewhere saves the artist as well.
			CurATTitleName_Write();
		}

		private void CurATTitleName_TextBoxEditFinish(object o, MnTextBox.TextBoxEditFinishEventArgs e)
		{
			CurATTitleName_Write();
		}

		/// <summary>
		/// The disc artist changes only when a disc exists, the text differs and the text is not
		/// empty; an emptied box leaves Artist1 unchanged, and the Invalidate makes TopPanel_Paint
		/// copy ArtistName back into the box.
		/// </summary>
		private void CurATTitleName_Write()
		{
			if (CDRipV.Disc!=null)
			{
				if(CDRipV.Disc.Artist1!=CurATTitleName.Text)
				{
					if( CurATTitleName.Text!="")
					{
						CDRipV.Disc.Artist1 = CurATTitleName.Text;
						ArtistName = CDRipV.Disc.Artist1;
					}
				}
			}
			TopPanel.Invalidate();
		}
		// ----------
		private void CurDiscName_Leave(object sender, EventArgs e)
		{
			CurDiscName_Write();
		}

		private void CurDiscName_TextBoxEditFinish(object o, MnTextBox.TextBoxEditFinishEventArgs e)
		{
			CurDiscName_Write();
		}

		/// <summary>
		/// Same rules as the artist box: no disc, no change or empty text leaves Title1 as it was,
		/// and the repaint restores AlbumName into the box.
		/// </summary>
		private void CurDiscName_Write()
		{
			if (CDRipV.Disc!=null)
			{
				if(CDRipV.Disc.Title1!=CurDiscName.Text)
				{
					if( CurDiscName.Text!="")
					{
						CDRipV.Disc.Title1 = CurDiscName.Text;
						AlbumName = CDRipV.Disc.Title1;
					}
				}
			}
			TopPanel.Invalidate();
		}

		#region リストの変更が入った時のイベントハンドラ
		private void DownListView_ListTextChange(object sender, MnListView.ListTextChangeEventArgs e)
		{
			// ラインのズレチェック
			if (DownListView.items.Count < e.Line)
			{
				return;
			}

			// 値が無しの時は戻す
			if (e.ModText == "")
			{
				// An emptied cell is not stored: rebuilding the list from CDRipV puts the previous
				// value back.
				DownListMan.InitData();
				return;
			}

			// パターン別でデータTitleを変える
			if (e.Column == 1)
			{
				// タイトル
				if (CDRipV.Tracks[e.Line-1].Title1 != e.ModText)
				{
					// Column 1 is always the title; column 2 is written to Artist1 or Genre
					// according to the fringe, and with the Time fringe an edit there is not
					// stored.
					CDRipV.Tracks[e.Line-1].Title1 = e.ModText;
				}
			}
			else if (e.Column == 2)
			{
				// アーティスト ジャンル
				if (DownListMan.CurFringe == Fringe.Artist)
				{
					if (CDRipV.Tracks[e.Line-1].Artist1 != e.ModText)
					{
						CDRipV.Tracks[e.Line-1].Artist1 = e.ModText;
					}
				}
				else if (DownListMan.CurFringe == Fringe.Genre)
				{
					if (CDRipV.Tracks[e.Line-1].Genre != e.ModText)
					{
						CDRipV.Tracks[e.Line-1].Genre = e.ModText;
					}
				}
			}

			// The list is rebuilt from CDRipV after every edit, so it shows what was actually
			// stored.
			DownListMan.InitData();
		}
		#endregion
		// ---------------------------------------
		// ドライブドロップダウンリスト作製
		private void SetDriveBtn()
		{
			// Each ConvList entry is unboxed as a short and used as a character index into the
			// drive-name string; an entry label + one character is added per drive. The entry
			// matching PccdCurDriveNo (or CurDriveNo when PccdCurDriveNo is negative) is selected;
			// e.g. ConvList {3, 4} with PccdCurDriveNo 4 selects index 1. With no match the
			// selection is left as it was.
			string SetStr;
			string DrLab = MnResource.GetString("CDRip_DriveLabel");
			string DrName = MnResource.GetString("CDRip_DriveName");
			ArrayList ConvList = CDRipV.DriveConv;
			DriveBtn.ComboBox.Items.Clear();
			for (int cnt=0; cnt<ConvList.Count; cnt++)
			{
				SetStr = DrName.Substring((short)ConvList[cnt], 1);
				DriveBtn.ComboBox.Items.Add(DrLab + SetStr);
			}
			short CurStr	= CDRipV.CurDriveNo;
			if (CDRipV.PccdCurDriveNo>=0)
			{
				CurStr = CDRipV.PccdCurDriveNo;
			}
			SetStr = DrName.Substring(CurStr, 1);
			for (int cnt=0; cnt<DriveBtn.ComboBox.Items.Count; cnt++)
			{
				if (string.Equals(DriveBtn.ComboBox.Items[cnt].ToString(),DrLab + SetStr))
				{
					DriveBtn.ComboBox.SelectedIndex = cnt;
				}
			}
		}

		// ドライブ切り替えイベント
		private void DriveBtn_MenuSelect(object sender, MnDropDown.MenuSelectEventArgs e)
		{
			// When SelectDrive refuses the chosen drive, the combo is moved back to the entry for
			// PccdCurDriveNo; the status refresh and DriveChange event below still run in both
			// cases.
			if (!CDRipV.SelectDrive(e.MenuNumber))
			{
				string SetStr;
				string DrLab = MnResource.GetString("CDRip_DriveLabel");
				string DrName = MnResource.GetString("CDRip_DriveName");
				SetStr = DrName.Substring(CDRipV.PccdCurDriveNo, 1);
				for (int cnt=0; cnt<DriveBtn.ComboBox.Items.Count; cnt++)
				{
					if (string.Equals(DriveBtn.ComboBox.Items[cnt].ToString(), DrLab + SetStr))
					{
						DriveBtn.ComboBox.SelectedIndex = cnt;
					}
				}				
			}
            
			UpdateStatus();
			OnDriveChange();
		}

		// ---------------------------------------

		/// <summary>
		/// 静的領域データ生成
		/// </summary>
		private void StaticDataMake()
		{
			// Lays out the top area from TopPanel.Width W: the time box sits 216 px from the
			// right; the disc and artist headers share W-14 in a 246:139 ratio. For W = 500:
			// 486*246/385 = 310 and 486*139/385 = 175, plus 1 gives 176, so the two together cover
			// all 486 pixels; the album row below spans the combined width.
			Rectangle CliArea;
	
			CliArea		= new Rectangle(0, 0, TopPanel.Width, TitleBarImageH);
			TitleBar	= new MnImageLine(TitleBarImage, new Size(8, TitleBarImageH), CliArea, MnImageLine.DrawDirection.Horizon);
			TitleBarA	= new MnImageLine(TitleBarImageA, new Size(8, TitleBarImageH), CliArea, MnImageLine.DrawDirection.Horizon);

			CliArea		= new Rectangle(TopPanel.Width - 216, 29, 209, TimeAreaImageH);
			TimeArea	= new MnImageLine(TimeAreaImage, new Size(8, TimeAreaImageH), CliArea, MnImageLine.DrawDirection.Horizon);

			CliArea		= new Rectangle(  7,  59, (TopPanel.Width - 14) * 246 / 385, AtitleAreaImageH);
			AtitleArea	= new MnImageLine(AtitleAreaImage, new Size(8, AtitleAreaImageH), CliArea, MnImageLine.DrawDirection.Horizon);
			Rectangle Work;
			Work		= new Rectangle((AtitleArea.DrawRect).Right, 59, ((TopPanel.Width - 14) * 139 / 385)+1, AtitleAreaImageH);
			ATTitleArea	= new MnImageLine(AtitleAreaImage, new Size(8, AtitleAreaImageH), Work, MnImageLine.DrawDirection.Horizon);

			CliArea		= new Rectangle(  7, AtitleArea.DrawRect.Bottom,  AtitleArea.DrawRect.Width + ATTitleArea.DrawRect.Width, AlbumAreaImageH);
			AlbumArea	= new MnImageLine(AlbumAreaImage, new Size(8, AlbumAreaImageH), CliArea, MnImageLine.DrawDirection.Horizon);

			// ListFrame uses the album row's rectangle, so the shadow frame surrounds the disc
			// name and artist boxes.
			ListFrame	=	new MnFrameShadow(ListFrameImage, 8, CliArea);
		}
		// ---------------------------------------
		/// <summary>
		/// 静的領域データ生成
		/// </summary>
		private void StaticDataMakeDown()
		{

		}
		// ---------------------------------------
		/// <summary>
		/// 静的領域データ生成
		/// </summary>
		private void StaticDataMakeProp()
		{
			Rectangle CliArea;
			// The property bar always spans the full PropertyPanel width, so it must be rebuilt on
			// resize.
			CliArea	= new Rectangle(0, 0, PropertyPanel.Width, PropertyBarImageH);
			PropertyBar	= new MnImageLine(PropertyBarImage, new Size(8, PropertyBarImageH), CliArea, MnImageLine.DrawDirection.Horizon);
			PropertyBarA	= new MnImageLine(PropertyBarImageA, new Size(8, PropertyBarImageH), CliArea, MnImageLine.DrawDirection.Horizon);
		}

		// ---------------------------------------
		protected override void TopPanel_Paint(object sender, PaintEventArgs e)
		{	
			// The base paint runs first so the images and text below are drawn over it.
			base.TopPanel_Paint (sender, e);

			if (ActiveF)
			{
				TitleBarA.LinePaint(e);
				// 定数で センタリング
				e.Graphics.DrawImage(TitleStringImageA, (TopPanel.Width - TitleStringImageAW)/2, 0);
			}
			else
			{
				TitleBar.LinePaint(e);
				// 定数で センタリング
				e.Graphics.DrawImage(TitleStringImageD, (TopPanel.Width - TitleStringImageDW)/2, 0);
			}
			TimeArea.LinePaint(e);
			AtitleArea.LinePaint(e);
			ATTitleArea.LinePaint(e);

			e.Graphics.DrawImage(AtitleCenterImageL, (AtitleArea.DrawRect).Right - 8, (AtitleArea.DrawRect).Top);
			e.Graphics.DrawImage(AtitleCenterImageR, (AtitleArea.DrawRect).Right,     (AtitleArea.DrawRect).Top);


			// "ディスク" "アーティスト"
			string ChrDisk = MnResource.GetString("CDRip_Disc");
			string ChrArtist = MnResource.GetString("CDRip_Artist");
			e.Graphics.DrawString(ChrDisk, TopPanel.Font, new SolidBrush(ColDef.PANEL_STRING_WHITE), (AtitleArea.DrawRect).Left + 6, (AtitleArea.DrawRect).Top + 3);
			e.Graphics.DrawString(ChrArtist, TopPanel.Font, new SolidBrush(ColDef.PANEL_STRING_WHITE), (ATTitleArea.DrawRect).Left + 6, (ATTitleArea.DrawRect).Top + 3);

			ListFrame.ShadowFillPaint(e.Graphics);

			e.Graphics.DrawImage(DiscIconImage, (AlbumArea.DrawRect).Left + 8, (AlbumArea.DrawRect).Top + 6);
			e.Graphics.DrawString(TimeString, TopPanel.Font, new SolidBrush(ColDef.PANEL_STRING_WHITE), (TimeArea.DrawRect).Left + 6, (TimeArea.DrawRect).Top + 4);
			// 右に調整
			SizeF SSiz = e.Graphics.MeasureString(TrackString, TopPanel.Font,new SizeF(this.Width, this.Height));
			e.Graphics.DrawString(TrackString, TopPanel.Font, new SolidBrush(ColDef.PANEL_STRING_WHITE), (TimeArea.DrawRect).Right - ((int)SSiz.Width + 5), (TimeArea.DrawRect).Top + 4);


			StringFormat FrontString = new StringFormat();
			FrontString.Trimming =	StringTrimming.EllipsisCharacter; 
			FrontString.FormatFlags = StringFormatFlags.NoWrap;

			// Copying AlbumName and ArtistName into the boxes on every paint is what restores them
			// after a rejected or empty edit.
			CurDiscName.Text			= AlbumName;
			CurDiscName.ForeColor		= ColDef.STRING_BLACK;
			CurDiscName.BackColor		= ColDef.PANEL_TOPBACK;
			CurDiscName.baseTextBox.BackColor = ColDef.PANEL_TOPBACK;
			CurDiscName.TextAlign = HorizontalAlignment.Left;
			CurDiscName.Font			= TopPanel.Font;
			CurDiscName.Location		= new Point ((AlbumArea.DrawRect).Left + 26, (AlbumArea.DrawRect).Top + 6);
			CurDiscName.Size			= new Size((AtitleArea.DrawRect).Width - 30, 20);			
			
			CurATTitleName.Text			= ArtistName;
			CurATTitleName.ForeColor	= ColDef.STRING_BLACK;
			CurATTitleName.BackColor	= ColDef.PANEL_TOPBACK;
			CurATTitleName.TextAlign	= HorizontalAlignment.Left;
			CurATTitleName.baseTextBox.BackColor = ColDef.PANEL_TOPBACK;
			CurATTitleName.Font			= TopPanel.Font;
			CurATTitleName.Location		= new Point ((ATTitleArea.DrawRect).Left + 5, (AlbumArea.DrawRect).Top + 6);
			CurATTitleName.Size			= new Size((ATTitleArea.DrawRect).Width - 8, 20);

			string DiskModeStr = MnResource.GetString("CDRip_Format");
			e.Graphics.DrawString(DiskModeStr, SmallFont, new SolidBrush(ColDef.PANEL_STRING_GRAY), (AlbumArea.DrawRect).Left + 6, AlbumArea.DrawRect.Bottom + 7);
			// The gray label's measured width places the black value directly after it on the same
			// line.
			SizeF CliWidthGra = e.Graphics.MeasureString(DiskModeStr, SmallFont,new SizeF(this.Width, this.Height));
			DiskModeStr = CDRipV.FormatStr.ToString() + "(";
			// Integer division truncates: a CurBitrate of 128000 shows 128 and 320500 shows 320,
			// then "N0" adds digit grouping; the line reads format, "(", the number, the kbps
			// text, ")".
			int bitValue = CDRipV.CurBitrate / 1000;

			DiskModeStr = DiskModeStr + bitValue.ToString("N0")  + MnResource.GetString("CDRip_kbps") + ")";
			e.Graphics.DrawString(DiskModeStr, SmallFont, new SolidBrush(ColDef.PANEL_STRING_BLACK), AlbumArea.DrawRect.Left + CliWidthGra.Width + 6, AlbumArea.DrawRect.Bottom + 7);

			DiskModeStr = MnResource.GetString("CDRip_CDInfo");
			e.Graphics.DrawString(DiskModeStr, SmallFont, new SolidBrush(ColDef.PANEL_STRING_GRAY), (AlbumArea.DrawRect).Left + 6, AlbumArea.DrawRect.Bottom + 27);
			CliWidthGra = e.Graphics.MeasureString(DiskModeStr, SmallFont,new SizeF(this.Width, this.Height));
			// Only the CDDB source gets its own label; every other CurTextInfo value is shown with
			// the CD-TEXT label.
			if (CDRipV.CurTextInfo == DiscTextInfo.CDDB)
			{
				DiskModeStr = MnResource.GetString("CDRip_CDDB2");
			}
			else
			{
				DiskModeStr = MnResource.GetString("CDRip_CDTEXT");
			}
			e.Graphics.DrawString(DiskModeStr, SmallFont, new SolidBrush(ColDef.PANEL_STRING_BLACK), AlbumArea.DrawRect.Left + CliWidthGra.Width + 6, AlbumArea.DrawRect.Bottom + 27);
		}

		protected override void DownPanel_Paint( object sender, PaintEventArgs e)
		{
			base.DownPanel_Paint (sender, e);
		}

		protected override void PropertyPanel_Paint( object sender, PaintEventArgs e)
		{
			// The property bar uses the same active/inactive switch as the top title bar.
			base.PropertyPanel_Paint (sender, e);

			if (ActiveF)
			{
				PropertyBarA.LinePaint(e);
				e.Graphics.DrawImage(PropertyTitleA, (PropertyPanel.Width - PropertyTitle.Width)/2, 0);
			}
			else
			{
				PropertyBar.LinePaint(e);
				e.Graphics.DrawImage(PropertyTitle, (PropertyPanel.Width - PropertyTitle.Width)/2, 0);
			}
		}
		// リサイズイベント TopPanel
		private void TopPanel_Resize(object sender, System.EventArgs e)
		{
			// Layout is suspended while the rectangles are rebuilt and controls moved, then one
			// repaint is requested.
			TopPanel.SuspendLayout ();
			// ---------------------------------------
			// 状態変化時、画像貼付けする座標を決めておく
			StaticDataMake();

			// 押せるオブジェクトを再配置
			CurDiscName.baseTextBox.Size = new Size((AtitleArea.DrawRect).Width - 30,CurDiscName.Size.Height);
			// The inner text boxes are resized here; TopPanel_Paint separately sets the outer
			// MnTextBox size from the same rectangles.
			CurATTitleName.baseTextBox.Size = new Size((ATTitleArea.DrawRect).Width - 8,CurATTitleName.Size.Height);
			// The menu is kept 97 px from the right edge at y 132, so it follows the panel width.
			MenuSel.Location = new Point(TopPanel.Width - 97, 132);
			EjectBtn.Location = new Point(7, 29);
			DriveBtn.Location = new Point(37, 29);

			TopPanel.Invalidate();
			TopPanel.ResumeLayout();
		}

		private void DownPanel_Resize(object sender, System.EventArgs e)
		{
			// The list fills DownPanel minus 10 px in width and 38 px in height. For an example
			// width of 600 with a 100-px FringeSel, DoubleBtn becomes 500 wide and column 2 = 500
			// - 200 - 100 - 2 + 28 = 226.
			DownSclView.Size		= new Size(DownPanel.Width - 6 - 4, DownPanel.Height -  38);
			DownListView.Size		= new Size(DownPanel.Width - 6 - 4, DownPanel.Height -  38);
			DoubleBtn.Size			= new Size(DownPanel.Width - FringeSel.Width, 22);
			DoubleBtn.Location		= new Point(0, 0);
			FringeSel.Location		= new Point(DownPanel.Width - FringeSel.Width, 0);
			FringeSelA.Location		= new Point(DownPanel.Width - FringeSelA.Width, 0);
			
			StaticDataMakeDown();
			DownListView.columns[1].width	= DoubleBtn.LeftBtnWidth - DownListView.columns[0].width;
			DownListView.columns[2].width	= DoubleBtn.Size.Width - DoubleBtn.LeftBtnWidth - FringeSel.Width - 2 +28;


			// These rebuild the list and scroll bar backgrounds at the new sizes;
			// ControlDownPanelPaint and ControlDownPanelPaintScl draw them.
			ControlStaticDataMakeDown(DownSclView.Height, DownSclView.Width);
			ControlStaticDataMakeDownScl(DownSclView.VsclBar.Height, DownSclView.VSclBarWidth);

			DownPanel.Invalidate();
			DownPanel.ResumeLayout();
		}

		private void PropertyPanel_Resize(object sender, System.EventArgs e)
		{
			// The property list is 14 px narrower and 38 px shorter than its panel, and its value
			// column takes what remains after column 0 and a 20-px margin.
			PropertyPanel.SuspendLayout();
			// プロパティのサイズ変更
			ProSclView.Size			= new Size(PropertyPanel.Width - 6 - 8, PropertyPanel.Height -38);
			ProListView.Size		= new Size(PropertyPanel.Width - 6 - 8, PropertyPanel.Height -38);
			
			StaticDataMakeProp();
			ControlStaticDataMakeProp(ProSclView.Height, ProSclView.Width);
			ControlStaticDataMakePropScl(ProSclView.VsclBar.Height, ProSclView.VSclBarWidth);
			ProListView.columns[1].width		= ProListView.Width - (ProListView.columns[0].width + 20);

			PropertyPanel.Invalidate();
			PropertyPanel.ResumeLayout();
		}

		// ---------------------------------------
		// MnButtonClickイベント
		private void Btn_MnBtnClickEvent(object sender, EventArgs e)
		{
			// OnMouseAttach is raised before the action, for any button routed here.
			OnMouseAttach(new EventArgs());
			// Dispatches by the part name from the XML; only the "Eject" name does anything.
			switch (((MnButton)sender).Name)
			{
				// イジェクト
				case "Eject":
				{
					CDRipV.EjectClick();
					break;
				}
			}
		}

		// メニューボタン制御
		private void MenuBtn_MenuSelect(object sender, MnDropDown.MenuSelectEventArgs e)
		{
			// Case numbers are the indexes of the Itm array built in the constructor.
			switch (e.MenuNumber)
			{
					// リッピング設定(録音設定に変更)
				case 0:
				{
					#region リッピング設定ダイアログ表示
					// On OK the codec and bitrate are copied back; CurTextInfo is assigned only
					// when it actually differs, so its setter does not run for an unchanged value.
					SettingCD frm2  = new SettingCD( CDRipV,false);

					DialogResult rs = frm2.ShowDialog();
					if (rs == DialogResult.OK)
					{
						CDRipV.CodecType	= frm2.CodecType;
						CDRipV.CurBitrate	= frm2.CurBitrate;
						if (CDRipV.CurTextInfo != frm2.CurTextInfo)
						{
							CDRipV.CurTextInfo	= frm2.CurTextInfo;
						}

					}
					#endregion
					break;
				}
					// CDDB設定
				case 1:
				{
					#region CDDB設定ダイアログ表示
					CDDBSetting frm = new CDDBSetting(CDRipV.PCManager);

					frm.ShowDialog();
					#endregion
					break;
				}
					// プロキシ設定
				case 2:
				{
					#region プロキシ設定ダイアログ表示
					ProxySetting frm = new ProxySetting(CDRipV.PCManager);

					frm.ShowDialog();
					#endregion
					break;
				}
					// CDDB登録
				case 3:
				{
					CDRipV.CDDBRegist();
					break;
				}
					// CDDB情報再取得
				case 4:
				{
					// Without a disc nothing is fetched and CurTextInfo stays as it was.
					if (CDRipV.Disc == null)
					{
						return;
					}

					// A failed fetch shows an error, but CurTextInfo is still switched to CDDB and
					// the top area repainted.
					if (CDRipV.Disc.GetCDDBInfo() == false)
					{
						string InfoMess = MnResource.GetString("CDRip_CDDBInfoERR");
						MessageBoxDlg msgDlg = new MessageBoxDlg(ERRORTITLE, InfoMess, "E", DialogResult.OK, "", DialogResult.OK, OKBTN);
						msgDlg.ShowDialog();
					}
					CDRipV.CurTextInfo = DiscTextInfo.CDDB;
					TopPanel.Invalidate();
					break;
				}
					// CDDB情報差し替え
				case 5:
				{
					if (CDRipV.Disc == null)
					{
						return;
					}
					CDRipV.Disc.UpdateCDDB();
					break;
				}
					// リッピングフォルダ変更
				case 6:
				{
					// The chosen folder is accepted only if listing its files does not throw, its
					// attributes are not exactly Hidden|System|Directory, it is a directory or a
					// drive root, and its drive reports Fixed; ContentPath then gets the path plus
					// a backslash. Any other outcome, including an exception, shows the error in
					// the finally block.
					MnEnv env = new MnEnv();
					FolderBrowserDialog fdlg = new FolderBrowserDialog();
					fdlg.Description = MnResource.GetString("CDRip_RippingPathMsg");
					fdlg.SelectedPath = env.ContentPath;

					DialogResult Fret = fdlg.ShowDialog();
					if (Fret == DialogResult.OK)
					{
						bool RootF = false;

						// チェック処理
						try
						{
							DirectoryInfo CheckDir = new DirectoryInfo(fdlg.SelectedPath);
							CheckDir.GetFiles();
							DirectoryInfo Dn = new DirectoryInfo(fdlg.SelectedPath);
							bool DriveRootF = false;
							if (Directory.GetDirectoryRoot(fdlg.SelectedPath) == fdlg.SelectedPath)
							{
								DriveRootF = true;
							}
							if(Dn.Attributes != (FileAttributes.Hidden | FileAttributes.System | FileAttributes.Directory))
							{
								// FileAttributes.Directory
								if ((Dn.Attributes & FileAttributes.Directory) != 0 || DriveRootF == true )
								{
									NordaLio.MusicServer.Library.McVirtualMan.DriveType Dt = NordaLio.MusicServer.Library.McVirtualMan.DriveWatcher.GetDriveTypeEx(Directory.GetDirectoryRoot(fdlg.SelectedPath));
									// ドライブ情報
									if ( Dt == NordaLio.MusicServer.Library.McVirtualMan.DriveType.Fixed )
									{
										env.ContentPath = fdlg.SelectedPath + "\\";
										RootF = true;
									}
								}
							}
						}
						catch
						{
							//パスが有効でない
						}
						finally
						{
							if (RootF == false)
							{
								string ErrMess = MnResource.GetString("CDRip_RippingPathErr");
								MessageBoxDlg msgDlg = new MessageBoxDlg(ERRORTITLE, ErrMess, "E", DialogResult.OK, "", DialogResult.OK, OKBTN);
								msgDlg.ShowDialog();
							}
						}
					}
					// PanelUpdate is raised whether the folder dialog was confirmed, cancelled or
					// rejected.
					OnPanelUpdate(new EventArgs());
					break;
				}
			}
		}

		// ---------------------------------------

		// [0] ONOFFボタンイベント
		private void OnOffBtn_MnBtnClickEvent(object sender, EventArgs e)
		{
			// The clicked button's new state drives the list selection, and the other copy is set
			// to match so both buttons agree.
			System.Diagnostics.Trace.WriteLine("OnOffButtonClick=" + AllBtn.CheckStatus.ToString());
			OnMouseAttach(new EventArgs());
			switch (((MnOnOffButton)sender).Name)
			{
					// [2] 全選択ボタン
				case "All":
				{
					if (AllBtn.CheckStatus == MnOnOffButton.BtnStatus.Off)
					{
						DownListView.SetAllLineStatus(MnListView.MaskSelect, false);
						AllBtnA.CheckStatus = MnOnOffButton.BtnStatus.Off;
					}
					else
					{
						DownListView.SetAllLineStatus(MnListView.MaskSelect, true);
						AllBtnA.CheckStatus = MnOnOffButton.BtnStatus.On;
					}
					break;
				}
				case "AllActive":
				{
					if (AllBtnA.CheckStatus == MnOnOffButton.BtnStatus.Off)
					{
						DownListView.SetAllLineStatus(MnListView.MaskSelect, false);
						AllBtn.CheckStatus = MnOnOffButton.BtnStatus.Off;
					}
					else
					{
						DownListView.SetAllLineStatus(MnListView.MaskSelect, true);
						AllBtn.CheckStatus = MnOnOffButton.BtnStatus.On;
					}
					break;
				}
			}
		}

		// 選択ライン状態更新統合
		private void DownListView_LineSelect(object sender, MnListView.LineSelectEventArgs e)
		{
			DownListView.GetSelectline(out PSelectTrackLine);
			TopFocusLine = e.SelectLine - 1;

			// The timer is created last in the constructor; selection events before that only
			// update the cached selection.
			if (LineSelectTime == null)
			{
				return;
			}
			// タイマカウント中は　一旦リセット
			if (LineSelectTime.Enabled == true)
			{
				LineSelectTime.Stop();
			}
			LineSelectTime.Start();
		}

		// ---------------------------
		// STATUS_CHANGE
		private void CDRipV_TrackStatus(object sender, StatusChangeEventArgs e)
		{
			// The handler re-enters itself on the UI thread with the same sender and arguments,
			// then returns so the body runs only there.
			if (this.TopPanel.InvokeRequired)
			{
				CDRipVirtual.TrackStatusEventHandler Evn = new CDRipVirtual.TrackStatusEventHandler(CDRipV_TrackStatus);
				object[] pList = { sender, e };
				this.TopPanel.Invoke(Evn, pList);
				return;
			}

			// フォーカスに当たっているライン設定は最期に行う

			// 状態リセット
			DownListMan.ResetStatus();
			// アイテムテキスト中に状態が変わると
			DownListView.EditFinishEnd();
			// フォーカーシングは曲トラック
			if (e.Status != PlayStatus.Stopped)
			{
				// CurrentTrack is zero-based and the list one-based, hence the + 1.
				DownListView.SetFocusByLine_Focus(CDRipV.Disc.Tracks.CurrentTrack + 1);
			}

			DownListView.Invalidate();
			// 曲終了によって戻されたタイムは演奏曲に合わせる
			if ((e.Status == PlayStatus.Stopped) || (e.Status == PlayStatus.Stopped))
			{
				// FFRWの可能性もあるが
				OnTimeUpdate(new CDRipVirtual.TimeUpdateEventArgs(0, 1));
			}
		}

		// Data Info
		private void CDRipV_DataUpdate(object sender, System.EventArgs e)
		{
			if (this.TopPanel.InvokeRequired)
			{
				CDRipVirtual.DataUpdateEventHandler Evn = new CDRipVirtual.DataUpdateEventHandler(CDRipV_DataUpdate);
				object[] pList = { sender, e };
				this.TopPanel.Invoke(Evn, pList);
				return;
			}

			// Data updates take the same UI-thread route as status changes and end in
			// UpdateStatus.
			UpdateStatus();
		}

		// DeviceLost
		private void CDRipV_DevChange(object sender, DeviceChangeEventArgs e)
		{
			if (this.TopPanel.InvokeRequired)
			{
				CDRipVirtual.DevChangeEventHandler Evn = new CDRipVirtual.DevChangeEventHandler(CDRipV_DevChange);
				object[] pList = { sender, e };
				this.TopPanel.Invoke(Evn, pList);
				return;
			}

			// every media change: a disc put in is listed, an ejected one leaves the list
			UpdateStatus();
		}

		// 表示状態更新
		private void UpdateStatus()
		{
			// Duration is split with integer division and remainder, so minutes are not wrapped
			// into hours: 3723 gives 62:03, with seconds padded to two digits.
			if (CDRipV.Disc != null)
			{
				AlbumName = CDRipV.Disc.Title1;
				ArtistName = CDRipV.Disc.Artist1;
				DownListView.EditFinishEnd();
				int Min = CDRipV.Disc.Duration/60;
				int Sec = CDRipV.Disc.Duration%60;
				int TrackCnt = CDRipV.Disc.TrackCount;
				string toT = MnResource.GetString("CDRip_Totaltime");
				string toTrack = MnResource.GetString("CDRip_Tracks");
				TimeString = toT + " " + Min.ToString() + ":" + Sec.ToString().PadLeft(2, '0');
				TrackString = TrackCnt.ToString() + " " + toTrack;

				DownListView.ParentObjNo = (int)GroupID.PCCD;
			}
			else
			{
				// With no disc all four strings are cleared, and ParentObjNo keeps its previous
				// value.
				AlbumName = "";
				ArtistName = "";
				TimeString = "";
				TrackString = "";
			}

			// 上部表示
			TopPanel.Invalidate();
			// リストデータ
			DownListMan.InitData();
			// リスト上の大きさ制御
			Calc_TRACKNOs_width(DownListView.AllLine);
			// プロパティ
			ProListMan.InitData();
			// 全選択ボタン
			AllBtnReset();
		}

		// ---------------------------------

		// リストのトラック番号桁数制御
		private void Calc_TRACKNOs_width(int Allline)
		{
			// Column 0 is sized from the pixel width of the total line count: wider than 28 px
			// gives width + 5, otherwise a fixed 25; 9 tracks measure narrow and get 25. The title
			// and fringe columns are recomputed after that so the row still fits DoubleBtn.
			if (DownListView == null)
			{
				return;
			}
			try
			{
				string chkAll = Allline.ToString();
				// Measurement uses a Graphics for TopPanel's window and the list's small font, so
				// it matches the width the list draws with.
				Graphics gr = Graphics.FromHwnd(this.TopPanel.Handle);
				SizeF TrNo = gr.MeasureString(chkAll, DownListMan.smallFont, new SizeF(this.DownListView.Width, this.Height));
				// リストに表示数によって最低限の桁数
				if( TrNo.Width > 28 )
				{
					DownListView.columns[0].width	= (int)TrNo.Width + 5;
					DownListView.Invalidate();
				}
				else
				{
					DownListView.columns[0].width	= 25;
					DownListView.Invalidate();
				}
				DownListView.columns[1].width	= DoubleBtn.LeftBtnWidth - DownListView.columns[0].width;
				DownListView.columns[2].width	= DoubleBtn.Size.Width - DoubleBtn.LeftBtnWidth - FringeSel.Width - 2 +28;
			}
			catch (Exception ex)
			{
				// Any failure during measuring is only traced; the column widths keep their
				// previous values.
				Trace.WriteLine(ex.ToString());
				return;
			}
		}
		// ---------------------------------------

		// ランボタン制御
		public void RunButtonClick(object sender, RunBtnPanel.BtnClickEventArgs e)
		{
			// retF records whether CDRipVirtual accepted the action; only then is the list's
			// status display reset at the end.
			bool retF = false;
			ArrayList SelectedTracks;
			switch (e.BtnName)
			{
				// 先頭から演奏
				case "Play":
				{
					DownListView.GetSelectline(out SelectedTracks);
					// Play and PlayD both pass the selected lines; PlayD adds true as the second
					// argument, and the list double-click uses that path.
					retF = CDRipV.PlayClick(SelectedTracks);
					break;
				}
				// 選択から演奏
				case "PlayD":
				{
					DownListView.GetSelectline(out SelectedTracks);
					retF = CDRipV.PlayClick(SelectedTracks,true);
					break;
				}
				// 次の曲へ
				case "Next":
				{
					DownListView.EditFinishEnd();
					retF = CDRipV.NextClick();
					break;
				}
				// 前の気へ
				case "Prev":
				{
					DownListView.EditFinishEnd();
					retF = CDRipV.PrevClick();
					break;
				}
				// ポーズ
				case "Pause":
				{
					DownListView.GetSelectline(out SelectedTracks);
					retF = CDRipV.PauseClick(SelectedTracks);
					break;
				}
				// 停止
				case "Stop":
				{
					// PlayStop is raised only when StopClick reports success.
					retF = CDRipV.StopClick();
					if (!retF)
					{
						break;
					}

					this.OnPlayStop(new PlayStopEventArgs());
					break;
				}
				// イジェクト
				case "Eject":
				{
					retF = CDRipV.EjectClick();
					break;
				}
				// 早送り
				case "FF":
				{
					// FF and Rew return before the final reset when there is no disc. On button
					// down they start the seek; on release FFFRUp is called only while the tracks
					// are playing or paused.
					if( CDRipV.Disc == null )
					{
						return;
					}

					if (e.BStatus == RunBtnPanel.BtnStatus.Down)
					{
						retF = CDRipV.FFDown();
					}
					else if ( CDRipV.Disc.Tracks.Status == PlayStatus.Playing || 
						CDRipV.Disc.Tracks.Status == PlayStatus.Playing ||
						CDRipV.Disc.Tracks.Status == PlayStatus.Playing)
					{
						retF = CDRipV.FFFRUp();

					}
					else if ( CDRipV.Disc.Tracks.Status == PlayStatus.Paused || 
						CDRipV.Disc.Tracks.Status == PlayStatus.Paused ||
						CDRipV.Disc.Tracks.Status == PlayStatus.Paused  )
					{
						retF = CDRipV.FFFRUp();
					}
					break;
				}
				// 巻き戻し
				case "Rew":
				{
					if( CDRipV.Disc == null )
					{
						return;
					}

					if (e.BStatus == RunBtnPanel.BtnStatus.Down)
					{
						retF = CDRipV.FRDown();
					}
					else if ( CDRipV.Disc.Tracks.Status == PlayStatus.Paused ||
						CDRipV.Disc.Tracks.Status == PlayStatus.Paused ||
						CDRipV.Disc.Tracks.Status == PlayStatus.Paused)
					{
						retF = CDRipV.FFFRUp();

					}
					else if (CDRipV.Disc.Tracks.Status == PlayStatus.Playing ||
						CDRipV.Disc.Tracks.Status == PlayStatus.Playing ||
						CDRipV.Disc.Tracks.Status == PlayStatus.Playing)
					{
						retF = CDRipV.FFFRUp();
					}
					break;
				}
					//追加
				case "Add":
				{
					// Add only checks that there is a disc and a selection, warning otherwise, and
					// then clears the selection; it calls nothing on CDRipVirtual, so retF stays
					// false.
					if (CDRipV.Disc==null)
					{
						MessageBoxDlg msgDlg = new MessageBoxDlg(WARNINGTITLE, MnResource.GetString("CenterBtnWarning1"), "W", DialogResult.OK, "", DialogResult.OK, OKBTN);
						msgDlg.ShowDialog();
						break;					
					}
					
					ArrayList selectedLines = new ArrayList();
					DownListView.GetSelectline(out selectedLines);
					if (selectedLines.Count==0)
					{
						MessageBoxDlg msgDlg = new MessageBoxDlg(WARNINGTITLE, MnResource.GetString("CenterBtnWarning2"), "W", DialogResult.OK, "", DialogResult.OK, OKBTN);
						msgDlg.ShowDialog();
						break;
					}
					DownListView.SetAllLineStatus(MnListView.MaskSelect, false);
					break;
				}
			}

			// Resetting the list status after an accepted action lets the list show the new play
			// state.
			if (retF == true)
			{
				DownListMan.ResetStatus();
			}
		}

		//---------------------------------------------------------------
		// プレイボタンの状態表示を変更
		private void CDRipV_TimeUpdate(object sender, CDRipVirtual.TimeUpdateEventArgs e)
		{
			// 表示されていなかったら 更新しない
			if (this.Visible == false)
			{
				return;
			}


			if (this.TopPanel.InvokeRequired)
			{
				CDRipVirtual.TimeUpdateEventHandler Evn = new CDRipVirtual.TimeUpdateEventHandler(CDRipV_TimeUpdate);
				object[] pList = { sender, e };
				this.TopPanel.Invoke(Evn, pList);
				return;
			}

			OnTimeUpdate(e);

		}

		private void OnTimeUpdate(CDRipVirtual.TimeUpdateEventArgs e)
		{
			// The panel re-raises time updates under its own sender, so a host subscribes to this
			// panel rather than to CDRipVirtual.
			if (this.TimeUpdate != null)
			{
				TimeUpdate(this, e);
			}
		}

		public event CDRipCDPanel.TimeUpdateEventHandler TimeUpdate;
		public delegate void TimeUpdateEventHandler( object sender, CDRipVirtual.TimeUpdateEventArgs e);


		// ---------------------------------------

		private void OnPlayStop(PlayStopEventArgs e)
		{
			// Raised from RunButtonClick after a successful stop, and from the Visible setter when
			// it forces a stop.
			if (this.PlayStop != null)
			{
				PlayStop(this, e);
			}
		}

		// イベント
		public event CDRipCDPanel.PlayStopEventHandler PlayStop;
		public delegate void PlayStopEventHandler(object sender, PlayStopEventArgs e);
		public class PlayStopEventArgs : EventArgs
		{
			public PlayStopEventArgs() : base()
			{

			}
		}


		private void OnPanelUpdate(EventArgs e)
		{
			// Raised after the ripping-folder menu item, whatever the dialog result.
			if (this.PanelUpdate != null)
			{
				PanelUpdate(this, e);
			}
		}


		// ドロップダウンメニューを クリックしたときのイベントを通知するデリゲートです。
		public event PanelUpdateEventHandler PanelUpdate;
		// イベント ハンドラ　デリゲートを追加
		public delegate void PanelUpdateEventHandler(object sender, EventArgs e);

		// ドライブの入れ替え
		private void OnDriveChange()
		{
			if (this.DriveChange != null)
			{
				// DriveChange is raised with null arguments, so handlers must not read e.
				DriveChange(this, null);
			}
		}
		// ドライブを切り替えたときのイベントを通知します。
		public event System.EventHandler DriveChange;

		#region アクティブ処理
		private void Panel_Enter(object sender, System.EventArgs e)
		{
			// Entering sets the backing field directly, without going through ActiveF, and then
			// repaints the top and property areas for the active images.
			activeF = true;
			// 上
			TopPanel.Invalidate();
			// 中
			DoubleBtn.ActiveF = true;
			// Both select-all buttons are hidden in the active and the inactive state alike.
			AllBtn.Visible = false;
			AllBtnA.Visible = false;

			FringeSel.Visible = false;
			FringeSelA.Visible = true;

			// 下
			PropertyPanel.Invalidate();
			// ---------------------------------------
			// アクティブ化でフォーカスが取れないときは フォーカスEject
			if ( !( ( TopPanel.ContainsFocus ) ||
				( DownPanel.ContainsFocus ) ||
				( PropertyPanel.ContainsFocus ) ) )
			{
				EjectBtn.Focus();
			}
		}

		private void Panel_Leave(object sender, System.EventArgs e)
		{
			// Leaving switches the visible fringe drop-down back to FringeSel; AllBtn and AllBtnA
			// stay hidden.
			activeF = false;
			// 上
			TopPanel.Invalidate();
			// 中
			DoubleBtn.ActiveF = false;
			AllBtn.Visible = false;
			AllBtnA.Visible = false;

			FringeSel.Visible = true;
			FringeSelA.Visible = false;

			// 下
			PropertyPanel.Invalidate();
		}
		#endregion
		// ---------------------------------------
		// パネルアクティブ制御
		public bool ActiveF
		{
			get
			{
				return activeF;
			}
			set
			{
				activeF = value;
				// The setter focuses Eject when no area holds focus and then calls Panel_Enter,
				// which repeats the same focus check.
				if (activeF)
				{
					if ( !( ( TopPanel.ContainsFocus ) ||
						( DownPanel.ContainsFocus ) ||
						( PropertyPanel.ContainsFocus ) ) )
					{
						EjectBtn.Focus();
					}
					Panel_Enter(this, new EventArgs() );
				}
				else
				{
					Panel_Leave(this, new EventArgs() );
				}

			}
		}


		// ---------------------------------------
		private bool activeF;

		// 選択トラックライン
		private ArrayList PSelectTrackLine;

		public ArrayList SelectTrackLine
		{
			get
			{

				// The selection is re-read from the list on every get, so callers always get the
				// current lines, not the last LineSelect snapshot.
				DownListView.GetSelectline(out PSelectTrackLine);
				return PSelectTrackLine;
			}
		}
		// ---------------------------------------
		// フリンジイベント
		// ボタンサイズ変更
		private void DoubleBtn_BtnSizeChange(object sender, MnDoubleBarBtn.BtnSizeChangeEventArgs e)
		{
			// Uses the same column formulas as DownPanel_Resize, so dragging the bar divider and
			// resizing the panel produce the same widths.
			DownListView.columns[1].width = DoubleBtn.LeftBtnWidth - DownListView.columns[0].width;
			DownListView.columns[2].width = DoubleBtn.Size.Width - DoubleBtn.LeftBtnWidth - FringeSel.Width - 2 +28;
			DownListView.Invalidate();
		}
		// フリンジイベント
		private void FringeBtn_MenuSelect(object sender, MnDropDown.MenuSelectEventArgs e)
		{
			// The right bar button shows the chosen menu text. Column 2's attribute[1] and
			// FocusLineCol are set true only for Artist and Genre, the two fringes whose edits
			// DownListView_ListTextChange stores.
			DoubleBtn.RightBtnName = e.MenuName.ToString();
			switch (e.MenuNumber)
			{
				case 0:
				{
					// メインはここ
					CurFringe = Fringe.Time;
					DownListView.columns[2].attribute[1] = false;

					DownListView.FocusLineCol = false;
					break;
				}
				case 1:
				{
					CurFringe = Fringe.Artist;
					DownListView.columns[2].attribute[1] = true;
					DownListView.FocusLineCol = true;
					break;
				}
				case 2:
				{
					CurFringe = Fringe.Genre;
					DownListView.columns[2].attribute[1] = true;
					DownListView.FocusLineCol = true;
					break;
				}
			}
			// The list manager gets the new fringe so its next InitData fills column 2 with the
			// matching value.
			DownListMan.CurFringe = CurFringe;
		}
		// ---------------------------------------
		// 全選択ボタンリセット
		private void AllBtnReset()
		{
			// Both buttons follow the list: On when every track is selected, otherwise Off.
			if (DownListView.IsSelectAllTrack)
			{
				AllBtn.CheckStatus = MnOnOffButton.BtnStatus.On;
				AllBtnA.CheckStatus = MnOnOffButton.BtnStatus.On;
			}
			else
			{
				AllBtn.CheckStatus = MnOnOffButton.BtnStatus.Off;
				AllBtnA.CheckStatus = MnOnOffButton.BtnStatus.Off;
			}
		}

		// ダブルクリックイベント
		private void DownListView_DoubleClick(Object sender, MnListView.LineSelectEventArgs e)
		{
			// StopRequest goes to the host before PlayD is run for the selected lines.
			OnStopRequest(new EventArgs());

			RunBtnPanel.BtnClickEventArgs Arg=new RunBtnPanel.BtnClickEventArgs("PlayD");
			RunButtonClick(this, Arg);
		}

		// ---------------------------------------
		// キー操作ビアズリ
		// KeyEventHandlerから呼ばれる
		public void RceiveParentKey(bool controlKeyF, bool shiftKeyF, KeyEventArgs e)
		{
			// Only the Control and Shift flags are passed on to the list.
			DownListView.RceiveParentKey(controlKeyF, shiftKeyF);
		}
		// ---------------------------------------
		private void OnStopRequest(EventArgs e)
		{
			if (this.StopRequest != null)
			{
				StopRequest(this, e);
			}
		}

		// 停止イベント
		public event StopRequestEventHandler StopRequest;
		// イベント ハンドラ　デリゲートを追加
		public delegate void StopRequestEventHandler(object sender, EventArgs e);
	

		private void DownListView_AllSelect(object sender, MnListView.AllSelectEventArgs e)
		{
			// Handles the list's select-all request by selecting every line and switching AllBtnA
			// on.
			DownListView.SetAllLineStatus(MnListView.MaskSelect, true);
			AllBtnA.CheckStatus = MnOnOffButton.BtnStatus.On;
		}

		// 
		private void LineSelectTime_Tick(object sender, System.EventArgs e)
		{
			// With no tracks or an index past the end this returns before Stop, so the timer keeps
			// running and the check repeats every 500 ms.
			CDTrackCollection CDTracks = CDRipV.Tracks;
			if ((CDTracks == null) || (CDTracks.Count <= TopFocusLine))
			{
				return;
			}

			ObjectCD CDTrack = CDTracks[TopFocusLine];

			// The property list is filled only after the selection stopped changing for one timer
			// interval.
			ProListMan.PropDataSet(CDTrack, true);
			LineSelectTime.Stop();
		}

		public override bool PropertyDispF
		{
			set
			{
				// ProListView is null until the constructor creates it; before then only the base
				// value changes.
				base.PropertyDispF = value;

				// フォーカス受付かどうか
				if (ProListView != null)
				{
					ProListView.TabStop = value;
				}
			}
			get
			{
				return base.PropertyDispF;
			}
		}
		// ---------------------------------------
		// 参照が切り替わったらトラック情報をリセット
		public override bool Visible
		{
			get
			{
				return base.Visible;
			}
			// Every assignment, showing or hiding, refreshes the display, re-selects the stored
			// drive, rebuilds the drive list and stops playback before the base visibility
			// changes.
			set
			{
				// 参照が切り替わったらトラック情報をリセット 必要なら全リセット
				UpdateStatus();
				// ドライブが変わったら 対象ドライブを設定
				CDRipV.SelectDrive(CDRipV.PccdCurDriveNo);
				// カレントドライブ状態に変更
				SetDriveBtn();
				// PlayStop and the list reset follow only when StopClick reports that something
				// was stopped.
				bool retF = CDRipV.StopClick();
				// タスクは強制的に 停止
				if (retF == true)
				{
					this.OnPlayStop(new PlayStopEventArgs());
					DownListMan.ResetStatus();
				}
				base.Visible = value;
			}
		}

		private void ComboBox_DropDown(object sender, System.EventArgs e)
		{
			// Drive info is refreshed before the list is rebuilt, so the opened combo reflects
			// current drives.
			CDRipV.GetDriveInfo();
			SetDriveBtn();
		}

		/// <summary>
		/// Tiles the source rectangle (9, 4, 8, 22) of AlbumAreaImage across the disc-name box,
		/// from its top-left corner.
		/// </summary>
		private void CurDiscName_BackDraw(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// TOP_TITLE
			MnPaintLib.PatternDraw(e.Graphics, AlbumAreaImage ,new Rectangle(0, 0, CurDiscName.Size.Width, CurDiscName.Size.Height) , new Rectangle (9, 4, 8, 22));
		}

		/// <summary>
		/// Tiles the same source rectangle of AlbumAreaImage across the artist box.
		/// </summary>
		private void CurATTitleName_BackDraw(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// TOP_ARTIST
			MnPaintLib.PatternDraw(e.Graphics, AlbumAreaImage ,new Rectangle(0, 0, CurATTitleName.Size.Width, CurATTitleName.Size.Height) , new Rectangle (9, 4, 8, 22));
		}
	}
}
