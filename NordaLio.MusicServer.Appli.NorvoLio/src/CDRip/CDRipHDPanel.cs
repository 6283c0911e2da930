/*
 * Implements the hard-disk side of the CD ripping screen, split across three areas. The top area
 * shows library size, free disk space, rip progress and the album list. The lower area lists the
 * selected album's tracks, and the property area shows details of one track. The static
 * constructor cuts the shared images once, and the instance constructor builds the controls and
 * subscribes to the rip engine (CDRipV) and the library player (MLibV). Engine events are
 * marshalled onto the UI thread with TopPanel.Invoke; Begin, TargetCreated and Finished then drive
 * RipStart, RipUpdate and RipEnd, which set the Regist* counters that TopPanel_Paint draws. Album
 * and track clicks are debounced by timers before tracks or properties load. CurDiscID, CurDisc,
 * CurrentTrack and LastClickObj are shared by most handlers, and -1 marks "none" or "idle".
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Drawing2D;
using System.Data;
using System.Windows.Forms;
using System.IO;
using NordaLio.MusicServer.Library.McVirtualMan;
using NordaLio.MusicServer.Appli.NorvoLio.PanelCommon;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib;
using NordaLio.MusicServer.Appli.NorvoLio.MusicLib;
using NordaLio.MusicServer.Appli.NorvoLio.Resource;
using NordaLio.MusicServer.Appli.NorvoLio.Dialog;
using System.Diagnostics;
using NordaLio.MusicServer.Appli.NorvoLio.Common;
using System.Management;

namespace NordaLio.MusicServer.Appli.NorvoLio.CDRip
{
	/// <summary>
	/// CDRipHDPanel の概要の説明です。
	/// </summary>
	public class CDRipHDPanel : SlidePanelTrans
	{
		/// <summary>
		/// Library and player object: disc lookups go through its AllDiscs, and every play, stop
		/// and seek request in RunButtonClick is sent to it.
		/// </summary>
		MLibVirtual MLibV;
		/// <summary>
		/// Rip engine: its four events drive this panel, and its IsRipping flag blocks album
		/// changes, deletes, playback and track edits while a rip runs.
		/// </summary>
		CDRipVirtual CDRipV;
		/// <summary>
		/// Object ID of the disc shown in the track list, or -1 when none. AddTracks, UndoTracks
		/// and RecStartManual do nothing while it is -1.
		/// </summary>
		int CurDiscID = -1;
		/// <summary>
		/// Disc object that CDRipV_DataUpdate reloads tracks from; set by AlbumTrackReset,
		/// AddTracks and CDRipV_CreateDisc.
		/// </summary>
		ObjectItem CurDisc = null;

		/// <summary>
		/// Decides what Delete removes. It starts as ALBUM (the enum's zero value) and goes back to
		/// ALBUM in Panel_Leave.
		/// </summary>
		ClickObject LastClickObj;
		enum ClickObject
		{
			ALBUM = 0,
			TRACK,
		}

		#region 登録作業用部品
		/// <summary>
		/// TopFocusLine and DownFocusLine hold zero-based item indexes that the clicks store and
		/// the timer ticks read back once the timer fires.
		/// </summary>
		Timer TopLineSelectTime;
		int TopFocusLine = 0;
		Timer LineSelectTime;
		int DownFocusLine = 0;
		#endregion

		#region 静的部品作成
		/// <summary>
		/// Shared by all instances and cut once in the static constructor; each "A" variant is the
		/// one drawn while ActiveF is true.
		/// </summary>
		private static Image TitleStringImage;//前半
		private static Image TitleStringImageA;//前半
		private static Image Arrow;		//矢印
		private static Image AtitleAreaImage;//静的イメージ:タイトル
		private static Image TitleBarImage;//静的イメージ:タイトル
		private static Image TitleBarImageA;//静的イメージ:タイトル
		private static Image Line1Image;//静的イメージ:ライン
		private static Image ListFrameImage;//静的イメージ:リストフレーム
		private static Image DownTitleBarImage;//静的イメージ:GenreSelect
		private static Image DownTitleBarImageA;//静的イメージ:GenreSelect

        private static Image PropertyTitle;//プロパティ
        private static Image PropertyTitleA;//プロパティ

		private static Image PropertyBarImage;//静的イメージ:プロパティバー
		private static Image PropertyBarImageA;//静的イメージ:プロパティバー

		/// <summary>
		/// Heights are cached so StaticDataMake can size its MnImageLine rectangles on every resize
		/// without reading the images again.
		/// </summary>
		private static int AtitleAreaImageH = 0;
		private static int TitleBarImageH = 0;
		private static int Line1ImageH = 0;

		private static int DownTitleBarImageH = 0;
        private static int PropertyBarImageH = 0;

		/// <summary>
		/// Widths are used to centre the title images: x = (panel width - image width) / 2.
		/// </summary>
		private static int TitleStringImageW;
		private static int TitleStringImageAW;

        private static int PropertyTitleW;
		
		
		private MnImageLine TitleBar;
		private MnImageLine TitleBarA;
		private MnImageLine AtitleArea;
		private MnImageLine Line1;
		private MnImageLine Line2;
		private MnFrameShadow ListFrame;
		private Rectangle ListRect;

		private MnImageLine DownTitleBar;
		private MnImageLine DownTitleBarA;

		private MnImageLine PropertyBar;
		private MnImageLine PropertyBarA;


		/// <summary>
		/// Library size as whole decimal gigabytes plus a tenths digit; when below 1 GB, LibTotalM
		/// holds whole megabytes instead (see CulcTotalData).
		/// </summary>
		private ulong LibTotalG;
		private ulong LibTotalM;

		/// <summary>
		/// Free space on the content drive, as whole gigabytes and a tenths digit. These values are
		/// kept unchanged when the WMI query fails.
		/// </summary>
		private ulong Gremain;
		private ulong Mremain;

		/// <summary>
		/// All four counters are -1 while no rip is running. TopPanel_Paint shows placeholders when
		/// the relevant counter is not positive.
		/// </summary>
		private int RegistTotal;//登録完了トータル時間
		private int RegistTotalByte;//登録完了トータルデータ量
		private int RegistAllTrack;//登録トラック数
		private int RegistComplete;//登録完了トラック数

		/// <summary>
		/// RegistTotalPrg counts finished tracks of the rip job (Max = number of tracks).
		/// CurrentPrg shows the progress of the track being ripped, against a Max the engine
		/// supplies.
		/// </summary>
		private MnProgress RegistTotalPrg;//進捗プログレスバー
		private MnProgress CurrentPrg;		//現在処理中プログレスバー

		#endregion
		#region 製品制御部品

		private MnListView AlbumList;//トップパネルリストビュー
		private MnVirtualScrollView AlbumListScl;//トップパネルスクロールビュー
		/// <summary>
		/// Holds DiscObjID, which maps album list rows to disc object IDs in the same order.
		/// </summary>
		private CDRipHDDDiscData AlbumListMan;		//トップパネルデータ

		private MnButton NewBtn;	//新規作成
		private MnButton TrashBtn;//ゴミ箱ボタン
		private MnDropDown MenuSel;//メニュー

		private ToolTip ScreenTool;//マウスオーバー時ツールチップ
		private MnPartsManager PartsMan;

		private MnListView DownListView;		//ダウンパネルネットワークドライブリストビュー
		private MnVirtualScrollView DownSclView;	//ダウンパネルスクロールビュー
		/// <summary>
		/// Holds CurrentTracks, the TrackCollection shown in the lower list; many handlers replace
		/// it and then call InitData.
		/// </summary>
		private CDRipHDTrackData DownListMan;		//ダウンパネルネットワークドライブデータ

		private MnSingleBarBtn SingleBtn;

		private MnListView ProListView;		//プロパティパネルネットワークドライブリストビュー
		private MnScrollView ProSclView;	//プロパティパネルスクロールビュー
		private PropertyList ProListMan;		//プロパティパネルネットワークドライブデータ

		#endregion
		private Font SmallFont;
		#region 空き容量取得作業用

		#endregion
		#region 実行中ダイアログ

		/// <summary>
		/// Modal animation shown around album and track deletion by ExecDlgOpen and ExecDlgClose.
		/// </summary>
		private AnimetionDlg exedlg;


		#endregion

		#region 文字列定義
		/// <summary>
		/// Localized dialog captions and button texts, loaded once in the static constructor.
		/// </summary>
		private static string MESSAGETITLE;
		private static string ERRORTITLE;
		private static string INFOTITLE;
		private static string WARNINGTITLE;

		private static string OKBTN;
		private static string CANCELBTN;
		#endregion
		/// <summary>
		/// タイムアップデートイベントハンドラデリゲート
		/// </summary>
		public delegate void TimeUpdateEventHandler(object sender,MLibVirtual.TimeUpdateEventArgs e);
		/// <summary>
		/// 演奏終了イベントハンドラデリゲート
		/// </summary>
		/// 
		public class PlayStopEventArgs : EventArgs
		{
			/// <summary>
			/// Carries no data; PlayStop listeners only learn that playback ended.
			/// </summary>
			public PlayStopEventArgs()
			{
			}
		}
		/// <summary>
		/// Signature of the PlayStop event, raised from OnPlayStop.
		/// </summary>
		public delegate void PlayStopEventHandler(object sender,PlayStopEventArgs e);
		/// <summary>
		/// Virtualプレイヤー停止要求イベントハンドラデリゲート
		/// </summary>
		/// 
		public delegate void StopRequestEventHandler(object sender, EventArgs e);
		/// <summary>
		/// コンストラクタ
		/// </summary>
		static CDRipHDPanel()
		{
			//文言定義
			//BackGround
			Image mLibImage = MnResource.GetPicture("title_bar_e_png");
			Image tLine = MnResource.GetPicture("list_bar_e_png");
			Image tName = MnResource.GetPicture("tripartition_png");
			Image ico = MnResource.GetPicture("icon_png");
			// Both title variants come from the same resource sheet at the same size, so the
			// active and inactive captions line up when swapped.
			TitleStringImage = MnPaintLib.CreateClipImage(mLibImage,27,96,240,22);//axis l to 266
			TitleStringImageW = TitleStringImage.Width;
			TitleStringImageA = MnPaintLib.CreateClipImage(mLibImage,27,120,240,22);//axis l to 266
			TitleStringImageAW = TitleStringImageA.Width;

			//AtitleAre Surface A303 C777 nAtitle E888
			AtitleAreaImage = MnPaintLib.CreateClipImage(tName,0,0,26,23);
			AtitleAreaImageH = AtitleAreaImage.Height;

			// Title Surface A303 C777 n"Library" E888
			TitleBarImage = MnPaintLib.CreateClipImage(mLibImage,0,96,26,22);
			// Background strip of the title bar in its inactive and active look; MnImageLine
			// stretches it across the panel width.
			TitleBarImageA = MnPaintLib.CreateClipImage(mLibImage,0,120,26,22);
			
			TitleBarImageH = TitleBarImage.Height;

			//Line1
			Line1Image = MnPaintLib.CreateClipImage(tName,112,0,26,8);
			Line1ImageH = Line1Image.Height;

			//Arrow
			Arrow = MnPaintLib.CreateClipImage(ico,216,72,12,11);
			//ListFrame
			ListFrameImage = MnPaintLib.CreateClipImage(tName,0,64,26,26);
	
			#region AtitleBar
			// Lower-panel header strips, inactive and active.
			DownTitleBarImage = MnPaintLib.CreateClipImage(tLine,220,0,26,22);
			DownTitleBarImageA = MnPaintLib.CreateClipImage(tLine,84,0,26,22);
			DownTitleBarImageH = DownTitleBarImage.Height;
			#endregion
			#region Property
			// Property caption in two looks, drawn centred by PropertyPanel_Paint.
			PropertyTitle = MnPaintLib.CreateClipImage(tLine,704,0,88,22);
			PropertyTitleA = MnPaintLib.CreateClipImage(tLine,704,22,88,22);
            PropertyTitleW = PropertyTitle.Width;

            PropertyBarImage = MnPaintLib.CreateClipImage(tLine, 0, 48, 26, 22);
            PropertyBarImageA = MnPaintLib.CreateClipImage(tLine, 0, 70, 26, 22);
            PropertyBarImageH = PropertyBarImage.Height;
			
			#endregion

			// Looked up once and reused by every MessageBoxDlg this class opens.
			MESSAGETITLE = MnResource.GetString("Message");
			ERRORTITLE = MnResource.GetString("CDRip_ErrTitle");
			INFOTITLE = MnResource.GetString("Information_title");
			WARNINGTITLE = MnResource.GetString("Warning_title");
			OKBTN = MnResource.GetString("Dlg_OK");
			CANCELBTN = MnResource.GetString("Dlg_Cancel");
		
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="cdripv">CDRipVirtualクラスオブジェクト</param>
		/// <param name="parent">親フォーム</param>
		/// <param name="mlibv">MLibVirtualクラスオブジェクト</param>
		public CDRipHDPanel(CDRipVirtual cdripv,Form parent,MLibVirtual mlibv) : base(parent)
		{
			//フォントのみ
			FontFamily fFamilyShowcard = new FontFamily("Arial");
			// The size is set in pixels, so the 12-pixel text keeps the same height regardless of
			// display DPI; the right-aligned values in TopPanel_Paint are measured with this font.
			SmallFont = new Font(fFamilyShowcard,12,FontStyle.Regular,GraphicsUnit.Pixel);

			//CDRip
			CDRipV = cdripv;
			// Engine events can be raised off the UI thread; each handler re-invokes itself on
			// TopPanel's thread before touching controls.
			CDRipV.CDRipStatus += new CDRipVirtual.CDRipStatusEventHandler(CDRipV_CDRipStatus);
			CDRipV.DataUpdate += new CDRipVirtual.DataUpdateEventHandler(CDRipV_DataUpdate);
			CDRipV.DevChange += new CDRipVirtual.DevChangeEventHandler(CDRipV_DevChange);

			CDRipV.CreateDisc += new CDRipVirtual.CreateDiscEventHandler(CDRipV_CreateDisc);

			//ムジカ関係
			MLibV = mlibv;
			// Playback time and status changes are forwarded to the TimeUpdate and PlayStop
			// listeners of this panel.
			MLibV.TimeUpdate += new MLibVirtual.TimeUpdateEventHandler(MLibV_TimeUpdate);
			MLibV.StatusChg += new MLibVirtual.StatusChgEventHandler(MLibV_TrackStatus);
			
			#region Top データ作成

			//パネル基本設定
			StaticDataMake();
			// StaticDataMake has to run first: AtitleArea.DrawRect, which it builds, positions the
			// album scroll view created further down.
			TopPanel.Paint += new PaintEventHandler(TopPanel_Paint);
			TopPanel.Resize += new EventHandler(TopPanel_Resize);
			#region 部品作成
			Stream xml;
			// Top-panel buttons and the menu come from the "HDPanelTop" section of CDRip.xml. A
			// failure only writes a trace line, and the lookups below need PartsMan to exist.
			try 
			{
				xml = MnResource.GetXml("CDRip.xml");
				PartsMan = new MnPartsManager(TopPanel,xml,"HDPanelTop");
				xml.Close();
			}
			catch 
			{
				Trace.WriteLine("XMLファイルのOPENに失敗");
			}

			// These part names are also the names matched in Btn_MnButtonClickEvent.
			NewBtn = (MnButton)PartsMan.GetPartsObj("New");
			TrashBtn = (MnButton)PartsMan.GetPartsObj("Trash");
			MenuSel = (MnDropDown)PartsMan.GetPartsObj("HDMenuSel");
			#endregion
			#region 動的部品イベント設定
			NewBtn.MnButtonClickEvent += new EventHandler(Btn_MnButtonClickEvent);
			TrashBtn.MnButtonClickEvent += new EventHandler(Btn_MnButtonClickEvent);
			MenuSel.MenuSelect += new MnDropDown.MenuSelectEventHandler(MenuBtn_MenuSelect);
			#endregion
			#region 動的部品初期設定
			// The combo keeps the fixed "Menu" caption instead of showing the chosen item. Items 0
			// and 1 map to AddAlbum and Delete in MenuBtn_MenuSelect.
			MenuSel.StrReflect = false;
			MenuSel.Combotext = null;
			MenuSel.DownButton.ButtonName = MnResource.GetString("Btn_Menu");
			MenuSel.ComboBox.Items.Clear();
			string[] menuitem = new string[]
				{
					MnResource.GetString("File_Menu_New")
					,MnResource.GetString("CDRipHD_Menu_Trash")
				};
			MenuSel.MenuItems = menuitem;
		
			
			#endregion
			#region 進捗バー制御用

			// Each progress bar is drawn from left, centre and right slices for both its
			// background and its fill. Max is set to 100 here and replaced per rip in RipStart.
			RegistTotalPrg = new MnProgress();

			Image prog = MnResource.GetPicture("tripartition_png");
			RegistTotalPrg.BackImage_Left = MnPaintLib.CreateClipImage(prog,112,40,8,16);
			RegistTotalPrg.BackImage_Center = MnPaintLib.CreateClipImage(prog,121,40,8,16);
			RegistTotalPrg.BackImage_Right = MnPaintLib.CreateClipImage(prog,130,40,8,16);
			RegistTotalPrg.Image_Left = MnPaintLib.CreateClipImage(prog,112,57,8,14);
			RegistTotalPrg.Image_Center = MnPaintLib.CreateClipImage(prog,121,57,8,14);
			RegistTotalPrg.Image_Right = MnPaintLib.CreateClipImage(prog,130,57,8,14);

			// Width is a starting value; TopPanel_Resize sets both bars to TopPanel.Width - 22.
			RegistTotalPrg.Size = new System.Drawing.Size(230,RegistTotalPrg.BackImage_Left.Height);
			RegistTotalPrg.Location = new Point(11,103);
			RegistTotalPrg.Value = 0;
			RegistTotalPrg.Max = 100;
			RegistTotalPrg.RightMargin = 1;
			RegistTotalPrg.LeftMargin = 1;

			TopPanel.Controls.Add(RegistTotalPrg);

			CurrentPrg = new MnProgress();
			CurrentPrg.BackImage_Left = MnPaintLib.CreateClipImage(prog,112,72,8,8);
			CurrentPrg.BackImage_Center = MnPaintLib.CreateClipImage(prog,121,72,8,8);
			CurrentPrg.BackImage_Right = MnPaintLib.CreateClipImage(prog,130,72,8,8);
			CurrentPrg.Image_Left = MnPaintLib.CreateClipImage(prog,112,81,8,6);
			CurrentPrg.Image_Center = MnPaintLib.CreateClipImage(prog,121,81,8,6);
			CurrentPrg.Image_Right = MnPaintLib.CreateClipImage(prog,130,81,8,6);
			CurrentPrg.Size = new System.Drawing.Size(230,CurrentPrg.BackImage_Left.Height);
			CurrentPrg.Location = new Point(11,147);
			CurrentPrg.Value = 0;
			CurrentPrg.Max = 100;
			CurrentPrg.RightMargin = 1;
			CurrentPrg.LeftMargin = 1;

			TopPanel.Controls.Add(CurrentPrg);

			#endregion
			Image scl = MnResource.GetPicture("scroll_png");
			#region 複数選択リスト作成
			//キーイベント→関数リンク
			//一行目がタイトルなリスト
			AlbumList = new MnListView();
			// In LINE_FIRST mode the first line is a header, so the event line numbers are 1-based
			// and items are indexed with line - 1 throughout the class.
			AlbumList.LineMode = MnList.DispMode.LINE_FIRST;
			// Only one album can be selected, which Trash and TrashTrack rely on by reading just
			// the first selected index.
			AlbumList.SelectOneF = true;
			
			AlbumList.LineSelect += new MnListView.LineSelectEventHandler(AlbumList_LineSelect);

			AlbumList.ListTextChange += new MnListView.ListTextChangeEventHandler(AlbumList_ListTextChange);
			AlbumList.BackDraw += new MnList.BackDrawEventHandler(AlbumList_BackDraw);

			//スクロールビュー作成
			AlbumListScl = new MnVirtualScrollView(TopPanel.Controls,AlbumList,
				new Point(AtitleArea.DrawRect.Left+4,AtitleArea.DrawRect.Bottom+3));
			// Kept out of the tab order here; the tab indexes set later give the album list first
			// place.
			AlbumListScl.TabStop = false;
			AlbumListScl.SclObjWidth = 100;
			AlbumList.BackColor = ColDef.PANEL_TOPBACK;
			
			AlbumListScl.MouseAttach += new MnVirtualScrollView.MouseAttachEventHandler(Panel_MouseAttach);

						
			//スクロールバーObj
			AlbumListScl.BackDraw += new MnVirtualScrollView.BackDrawEventHandler(AlbumListScl_BackDraw);
			
			// Each list's scroll bar uses its own regions of the shared scroll image, so the three
			// panels can differ in look.
			Image tBarUp = MnPaintLib.CreateClipImage(scl,0,0,12,40);
			AlbumListScl.VsclBar.TopBtnSet = tBarUp;

			Image tBarDown = MnPaintLib.CreateClipImage(scl,12,0,12,40);
			AlbumListScl.VsclBar.BottomBtnSet = tBarDown;

			Image tBar = MnPaintLib.CreateClipImage(scl,28,0,12,26);
			AlbumListScl.VsclBar.SclBarImage = tBar;
				
			Image kBar = MnPaintLib.CreateClipImage(scl,44,0,12,26);
			AlbumListScl.VsclBar.SclBoxImage = kBar;


			// Built after the list is fully set up, because it fills that list's rows.
			AlbumListMan = new CDRipHDDDiscData(AlbumList,MLibV);

			#endregion
			#endregion
			#region Down パネル
			DownPanel.Paint += new PaintEventHandler(DownPanel_Paint);
			DownPanel.Resize += new EventHandler(DownPanel_Resize);

			#region 下準備

			//-------------------
			//動的部品作成
			//スクロールビュー作成
			//一行目がタイトルなリスト
			DownListView = new MnListView();
			DownListView.LineMode = MnList.DispMode.LINE_FIRST;
			DownListView.LineSelect += new MnListView.LineSelectEventHandler(DownListView_LineSelect);

			DownListView.ListTextChange += new MnListView.ListTextChangeEventHandler(DownListView_ListTextChange);
			// Double-click plays the track through the "PlayD" path of RunButtonClick.
			DownListView.DoubleClick += new MnListView.DoubleClickEventHandler(DownListView_DoubleClick);
			DownListView.AllSelect += new MnListView.AllSelectEventHandler(DownListView_AllSelect);
			// Drops are accepted only from the CD panel's PCCD group (see DownListView_ListDrop).
			DownListView.ListDrop += new MnListView.ListDropEventHandler(DownListView_ListDrop);

			DownSclView = new MnVirtualScrollView(DownPanel.Controls,DownListView,
				new Point(3,28));

			DownSclView.TabStop = false;
			DownSclView.SclObjWidth = 100;

			DownSclView.MouseAttach += new MnVirtualScrollView.MouseAttachEventHandler(Panel_MouseAttach);

					
			//スクロールバーObj
			DownSclView.VsclBar.TopBtnSet = MnPaintLib.CreateClipImage(scl,60,0,12,40);
			DownSclView.VsclBar.BottomBtnSet = MnPaintLib.CreateClipImage(scl,72,0,12,40);
			DownSclView.VsclBar.SclBarImage = MnPaintLib.CreateClipImage(scl,88,0,12,26);
			DownSclView.VsclBar.SclBoxImage = MnPaintLib.CreateClipImage(scl,104,0,12,26);

			//描画イベント定義
			DownListView.BackDraw += new MnList.BackDrawEventHandler(ControlDownPanelPaint);
			// ScrollChange refreshes link status only for the rows now visible (see
			// VsclBar_ScrollChange).
			DownSclView.VsclBar.BackDraw += new MnVScrollBar.BackDrawEventHandler(ControlDownPanelPaintScl);
			DownSclView.VsclBar.ScrollChange += new MnVScrollBar.ScrollChangeEventHandler(VsclBar_ScrollChange);
			DownListMan = new CDRipHDTrackData(DownListView,MLibV);
			// The track list starts empty until an album is chosen or AlbumTrackReset runs.
			DownListMan.ClearData();

			#endregion
			#region 動的部品作成
			Image sBack = MnResource.GetPicture("list_bar_e_png");
			// Header bar over the track list, with the sort buttons hidden. DownPanel_Resize
			// stretches it to the panel width.
			SingleBtn = new MnSingleBarBtn();
			SingleBtn.Size = new Size(100,22);
			SingleBtn.Location = (Point)new Size(0,0);
			SingleBtn.BarName = MnResource.GetString("CDRip_TrackBar");
			SingleBtn.BarImg = MnPaintLib.CreateClipImage(sBack,220,0,26,132);
			SingleBtn.BarImgA = MnPaintLib.CreateClipImage(sBack,84,0,26,132);
			SingleBtn.UpImg = MnPaintLib.CreateClipImage(sBack,0+265,0,8,132);
			SingleBtn.UpImgA = MnPaintLib.CreateClipImage(sBack,0+129,0,8,132);
			SingleBtn.DownImg = MnPaintLib.CreateClipImage(sBack,0+256,0,8,132);
			SingleBtn.DownImgA = MnPaintLib.CreateClipImage(sBack,0+120,0,8,132);
			SingleBtn.NomalImg = MnPaintLib.CreateClipImage(sBack,0+229,0,8,132);
			SingleBtn.NomalImgA = MnPaintLib.CreateClipImage(sBack,0+93,0,8,132);

			SingleBtn.SortBtnVisibleF = false;
			SingleBtn.NameCol = ColDef.BARBTN_STRING_WHITE;
			DownPanel.Controls.Add(SingleBtn);
			#endregion

			#endregion
			// Tab order: album list, New, Trash, menu, then the track list.
			int tabIndex = 0;
			AlbumListScl.TabIndex  = tabIndex;	++tabIndex;
			NewBtn.TabIndex  = tabIndex;	++tabIndex;
			TrashBtn.TabIndex  = tabIndex;	++tabIndex;
			MenuSel.TabIndex  = tabIndex;	++tabIndex;

			DownSclView.TabIndex  = tabIndex;	++tabIndex;


			#region プロパティ
			//パネル基本設定
			PropertyPanel.Paint += new PaintEventHandler(PropertyPanel_Paint);
			PropertyPanel.Resize += new EventHandler(PropertyPanel_Resize);

			#region リスト作成
			//一行目がタイトルなリスト
			ProListView = new MnListView();
			// The property list is display only: no drops and no tab stop until PropertyDispF
			// turns the tab stop on.
			ProListView.AllowDrop = false;
			ProListView.LineMode = MnList.DispMode.LINE_FIRST;
			ProListView.TabStop = false;

			//スクロールビュー作成
			ProSclView = new MnScrollView(ProListView);
			ProSclView.Location = new Point(7,28);
			
			ProSclView.TabStop = false;
			ProSclView.SclObjWidth = 100;

			ProSclView.MouseAttach += new MnScrollView.MouseAttachEventHandler(Panel_MouseAttach);

			//スクロールバーObj
			ProSclView.VsclBar.TopBtnSet = MnPaintLib.CreateClipImage(scl,120,0,12,40);
			ProSclView.VsclBar.BottomBtnSet = MnPaintLib.CreateClipImage(scl,132,0,12,40);
			ProSclView.VsclBar.SclBarImage = MnPaintLib.CreateClipImage(scl,148,0,12,26);
			ProSclView.VsclBar.SclBoxImage = MnPaintLib.CreateClipImage(scl,164,0,12,26);

			ProListView.BackDraw += new MnList.BackDrawEventHandler(ControlPRopPanelPaint);
			ProSclView.VsclBar.BackDraw += new MnVScrollBar.BackDrawEventHandler(ControlPRopPanelPaintScl);

			PropertyPanel.Controls.Add(ProSclView);
			// ProListMan.InitData is also used throughout the class to blank the property list.
			ProListMan = new PropertyList(ProListView);
			ProListMan.InitData();

			#endregion


			#endregion
			#region コントロール用ツールチップ
			ScreenTool = new ToolTip();
			ScreenTool.SetToolTip(NewBtn,MnResource.GetString("Tool_New"));
			ScreenTool.SetToolTip(TrashBtn,MnResource.GetString("Tool_Trash"));
			ScreenTool.SetToolTip(MenuSel.DownButton,MnResource.GetString("Tool_Menu"));

			#endregion
			//高さ指定初期化
			TopPanelHMin = 299;//大きすぎるかも単語表示するかどうかで使い分け
			// Minimum and default heights for the top, lower and property panels. They are handed
			// to the base panel, which owns the sliding layout.
			DownPanelHMin = 151;
			PropPanelHMin = 65;				

			TopPanelHDef = 299;//大きすぎるかも単語表示するかどうかで使い分け
			DownPanelHDef = 200;
			PropPanelHDef = 200;

			RegistTotalPrg.Value = 0;
			CurrentPrg.Value = 0;
			// Start in the idle state. CurrentTrack's old value is already -1, so its setter skips
			// the "clear old line" branch here.
			RegistComplete = -1;
			RegistTotal = -1;
			CurrentTrack = -1;
			RegistAllTrack = -1;

			exedlg = new AnimetionDlg(MnResource.GetString("MusicLib_ExeDlgMsg"),"");

			//Topの登録作業用タイマー
			TopLineSelectTime = new Timer();
			// Restarted on every album click, so after a quick run of clicks only the last row's
			// tracks are loaded, 300 ms after the final click.
			TopLineSelectTime.Interval = 300;
			TopLineSelectTime.Tick += new EventHandler(TopLineSelectTime_Tick);
		

			LineSelectTime = new Timer();
			// Same debounce for track clicks, with a 500 ms delay before the property list is
			// filled.
			LineSelectTime.Interval = 500;
			LineSelectTime.Tick += new EventHandler(LineSelectTime_Tick);
			
		}
		/// <summary>
		/// 空き容量を算出する
		/// </summary>
		public void  CulcTotalData()
		{
			// When the content folder is missing, the method returns early and all four size
			// fields keep their earlier values.
			MnEnv menv = new MnEnv();
			string path = menv.ContentPath;
			if(Directory.Exists(path) == false)
			{
				return;
			}
			ManagementObject mo;
			try
			{
				mo = new ManagementObject();
				// The WMI object path uses the first character of the content path as the drive
				// letter, e.g. "D:\Music" gives Win32_LogicalDisk='D:'.
				string pathobj = "Win32_LogicalDisk='" + path.Substring(0,1) + ":'";
				
				mo.Path = new ManagementPath(pathobj);
				PropertyDataCollection properties = mo.Properties;
			
				// WMI reports FreeSpace in bytes as an unsigned 64-bit value.
				ulong freeBytes = (ulong)properties["FreeSpace"].Value;

				// Decimal units, truncated. For example, 123,456,789,012 bytes gives Mbytes
				// 123456, Gremain 123 and Mremain 1234 - 1230 = 4, shown as "123.4".
				ulong Mbytes = freeBytes / 1000000;
				Gremain = Mbytes / 1000;

				Mremain = Mbytes / 100 - Gremain*10;
			}
			catch
			{
				Trace.WriteLine("HDD残容量の取得に失敗");
			}
			// Library size is computed the same way, but below 1 GB the megabytes are kept whole.
			// For example, 2,345 MB gives "2.3" GB, and 850 MB gives LibTotalG 0 and LibTotalM
			// 850.
			ulong totalBytes = CDRipV.Mlib.FileSize;
			
			ulong MBytes = totalBytes / 1000000;
			LibTotalG = MBytes / 1000;
			if(LibTotalG > 0UL)
			{
				LibTotalM = MBytes /100 - LibTotalG *10;
			}
			else
			{
				LibTotalM = MBytes;
			}


		}
		/// <summary>
		/// 静的データ作成
		/// </summary>
		private void StaticDataMake()
		{
			// Rebuilds all background geometry from the current panel widths. It is called on
			// every top, lower and property resize, because the MnImageLine rectangles are fixed
			// when created.
			Size tempSize;
			//-----------------------
			//タイトル領域
			Rectangle rect = new Rectangle(7,189,TopPanel.Width-14,AtitleAreaImageH);
			tempSize = new Size(8,AtitleAreaImageH);//画像の一部の長さ
			AtitleArea = new MnImageLine(AtitleAreaImage,tempSize,rect,MnImageLine.DrawDirection.Horizon);


			//-----------------------
			//タイトルバーBack
			rect = new Rectangle(0,0,TopPanel.Width,TitleBarImageH);
			tempSize = new Size(8,TitleBarImageH);//画像の一部の長さ

			TitleBar = new MnImageLine(TitleBarImage,tempSize,rect,MnImageLine.DrawDirection.Horizon);
			TitleBarA = new MnImageLine(TitleBarImageA,tempSize,rect,MnImageLine.DrawDirection.Horizon);

			//-----------------------
			//ラインBack
			rect = new Rectangle(0,69,TopPanel.Width,Line1ImageH);
			tempSize = new Size(8,Line1ImageH);//画像の一部の長さ
			Line1 = new MnImageLine(Line1Image,tempSize,rect,MnImageLine.DrawDirection.Horizon);
			rect = new Rectangle(0,178,TopPanel.Width,Line1ImageH);
			tempSize = new Size(8,Line1ImageH);//画像の一部の長さ
			Line2 = new MnImageLine(Line1Image,tempSize,rect,MnImageLine.DrawDirection.Horizon);

			//ListFrame
			ListRect = new Rectangle(AtitleArea.DrawRect.Left,AtitleArea.DrawRect.Top+AtitleArea.DrawRect.Height,
				AtitleArea.DrawRect.Width,TopPanel.Height-AtitleArea.DrawRect.Bottom-43);
			// The list frame fills the space under the album header, minus 43 px for the button
			// row that TopPanel_Resize places at ListRect.Bottom + 6.
			ListFrame = new MnFrameShadow(ListFrameImage,8,ListRect);

			#region AtitleBar
			rect = new Rectangle(0,0,DownPanel.Width,DownTitleBarImageH);
			tempSize = new Size(8,DownTitleBarImageH);//画像の一部の長さ
			DownTitleBar = new MnImageLine(DownTitleBarImage,tempSize,rect,MnImageLine.DrawDirection.Horizon);
			DownTitleBarA = new MnImageLine(DownTitleBarImageA,tempSize,rect,MnImageLine.DrawDirection.Horizon);

			#endregion


			#region プロパティ
			//リストヘッダ
			rect = new Rectangle(0,0,PropertyPanel.Width,PropertyBarImageH);
			tempSize = new Size(8,PropertyBarImageH);//画像の一部の長さ
			PropertyBar = new MnImageLine(PropertyBarImage,tempSize,rect,MnImageLine.DrawDirection.Horizon);
			PropertyBarA = new MnImageLine(PropertyBarImageA,tempSize,rect,MnImageLine.DrawDirection.Horizon);
			
			#endregion

		}
		/// <summary>
		/// Topパネル オブジェクト描画
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected override void TopPanel_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			string str;
			// New brushes are created on each paint.
			Brush fontBrush = new SolidBrush(ColDef.PANEL_STRING_BLACK);
			Brush graybrush = new SolidBrush(ColDef.PANEL_STRING_GRAY);


			base.TopPanel_Paint(sender, e);
			//タイトル
			TitleBar.LinePaint(e);
			// The active look is drawn over the inactive strip painted just above, so both paths
			// end with the right caption centred.
			if(ActiveF)
			{
				TitleBarA.LinePaint(e);
				e.Graphics.DrawImage(TitleStringImageA,(TopPanel.Width -TitleStringImageAW)/2,0);
			}
			else
			{
				TitleBar.LinePaint(e);
				e.Graphics.DrawImage(TitleStringImage,(TopPanel.Width -TitleStringImageW)/2,0);
			}
				
			// Labels sit at x=9 on rows 30, 50, 81 and 123. Matching values are right-aligned on
			// the same rows, at Width - 8 minus their measured width.
			str=MnResource.GetString("CDRip_LibraryTotalHeader");
			e.Graphics.DrawString(str,SmallFont,graybrush,9,30);
			str=MnResource.GetString("CDRip_HDDRemain");
			e.Graphics.DrawString(str,SmallFont,graybrush,9,50);
			
			Line1.LinePaint(e);
			str=MnResource.GetString("CDRip_RegistTotal");
			e.Graphics.DrawString(str,SmallFont,graybrush,9,81);	

			str = MnResource.GetString("CDRip_Complete");
			Graphics g = e.Graphics;
			// compx is the left edge of the right-aligned "complete" label, minus 2 px; the
			// completed-count text is then right-aligned against it on row 123.
			SizeF buf = g.MeasureString(str,SmallFont,new Size(TopPanel.Width,TopPanel.Height));
			e.Graphics.DrawString(str,SmallFont,graybrush,TopPanel.Width - 8 - buf.Width,123);	
			int compx = TopPanel.Width - 10 - (int)buf.Width;
			Line2.LinePaint(e);

			#region リストなどの制御系部品パネルー3

			AtitleArea.LinePaint(e);
			string titlestr = MnResource.GetString("CDRip_Album");
			e.Graphics.DrawString(titlestr,TopPanel.Font,new SolidBrush(ColDef.PANEL_STRING_WHITE),
				AtitleArea.DrawRect.Left+7,AtitleArea.DrawRect.Top+3);
			
			
			string nokoriStr = MnResource.GetString("CDRip_Totaltime");
			buf = g.MeasureString(nokoriStr,SmallFont,new Size(Width,Height));
			e.Graphics.DrawString(nokoriStr,SmallFont,new SolidBrush(ColDef.PANEL_STRING_WHITE),
				AtitleArea.DrawRect.Right - buf.Width- 13, AtitleArea.DrawRect.Top+5);
			
			
			ListFrame.ShadowFillPaint(e.Graphics);
			
			// Uses the same split as CulcTotalData: 2 GB and 3 tenths prints as "2.3" plus the GB
			// unit, while 850 MB prints as "850.0" plus the MB unit.
			if(LibTotalG > 0UL)
			{
				str = LibTotalG.ToString() + "."+ LibTotalM.ToString() + MnResource.GetString("CDRip_GByte");
			}
			else
			{
				str = LibTotalM.ToString("N1") +MnResource.GetString("CDRip_MByte");
			}
			
			buf = g.MeasureString(str,SmallFont,new Size(Width,Height));
			e.Graphics.DrawString(str,SmallFont,fontBrush,TopPanel.Width-8- buf.Width,30);

			//　残容量
			str = Gremain.ToString() +"."+Mremain.ToString() + MnResource.GetString("CDRip_GByte");

			buf = g.MeasureString(str,SmallFont,new Size(Width,Height));
			e.Graphics.DrawString(str,SmallFont,fontBrush,TopPanel.Width-8-buf.Width,50);


			// RegistTotal is in seconds. For example, 754 gives "12:34", followed by "/", the
			// total data amount and the MB unit. With no rip only the unit is drawn.
			if(RegistTotal > 0)
			{
				int min = RegistTotal/60;
				int sec = RegistTotal % 60;
				str = min.ToString()+":"+ sec.ToString().PadLeft(2,'0')+"/"+RegistTotalByte.ToString("N1")+
					MnResource.GetString("CDRip_MByte");
			}
			else
			{
				str = MnResource.GetString("CDRip_MByte");
			}
			buf = g.MeasureString(str,SmallFont,new Size(Width,Height));
			e.Graphics.DrawString(str,SmallFont,fontBrush,TopPanel.Width-8-buf.Width,81);

			// Shows the completed count, the Complete2 label and the total, or dashes when no rip
			// job is set up.
			if (RegistAllTrack > 0)
			{
				
				str = RegistComplete.ToString()+" "+
					MnResource.GetString("CDRip_Complete2")+" "+ 
					RegistAllTrack.ToString();
			}
			else
			{
				str = "-- "+
					MnResource.GetString("CDRip_Complete2")+" -- ";
			}
			buf = g.MeasureString(str,SmallFont,new Size(TopPanel.Width,TopPanel.Height));
			e.Graphics.DrawString(str,SmallFont,fontBrush,compx-buf.Width,123);


			// CurrentTrack is a 1-based list line, and subitem 2 of that row holds the title. If
			// text plus arrow would start left of x=11, the arrow goes to the left edge and the
			// text is clipped with an ellipsis. For example, width 250 and text 240 give 250 - 240
			// - 25 = -15, so the text box is 214 px wide.
			if(CurrentTrack >= 0)
			{
				
				MnListView.MNLD_String ltr = (MnListView.MNLD_String)DownListView.items[CurrentTrack -1].subitems[2];
				
				str = CurrentTrack.ToString() +" "+ ltr.text1;
				buf = g.MeasureString(str,SmallFont,new Size(Width,Height));
				if(TopPanel.Width- buf.Width-15-10 < 11)		
				{
					e.Graphics.DrawImage(Arrow,11,161);
					StringFormat sf = new StringFormat();
					sf.Trimming = StringTrimming.EllipsisCharacter;
					Rectangle sfRect = new Rectangle(26,159,TopPanel.Width-15-10-11,14);
					e.Graphics.DrawString(str,SmallFont,fontBrush,sfRect,sf);

					
				}
				else
				{
					e.Graphics.DrawString(str,SmallFont,fontBrush,TopPanel.Width -buf.Width-10,159);
					e.Graphics.DrawImage(Arrow,TopPanel.Width -buf.Width-15-10,161);
				}

				
			}
			#endregion
		}
		/// <summary>
		/// Downパネル オブジェクト描画
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected override void DownPanel_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// The lower panel draws nothing of its own; its list backgrounds come from the
			// BackDraw handlers.
			base.DownPanel_Paint(sender,e);

		}
		/// <summary>
		/// プロパティパネル オブジェクト描画
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected override void PropertyPanel_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			base.PropertyPanel_Paint(sender,e);
				
            // The bar and centred caption switch look with ActiveF, matching the top panel's
            // title.
            if (ActiveF)
            {
                PropertyBarA.LinePaint(e);
                e.Graphics.DrawImage(PropertyTitleA,(PropertyPanel.Width -PropertyTitleW)/2,0);
            }
            else
            {
                PropertyBar.LinePaint(e);
                e.Graphics.DrawImage(PropertyTitle,(PropertyPanel.Width -PropertyTitleW)/2,0);
            }
		}
		/// <summary>
		/// トップパネルのリサイズに反応する
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void TopPanel_Resize(object sender, EventArgs e)
		{
			// Any in-place edit is committed first, because the list is resized and its columns
			// change below.
			TopPanel.SuspendLayout();
			AlbumList.EditFinishEnd();
			//std
			StaticDataMake();

			//					パネルタイトルサイズ

			//				ボタンボックス制御系部品サイズ

			MenuSel.Location = new Point(ListRect.Right - MenuSel.Width,ListRect.Bottom + 6);
			// Buttons line up from the frame's right edge leftwards (menu, Trash, New) with 6 px
			// gaps, one row below the frame.
			TrashBtn.Location = new Point(MenuSel.Left - (6+TrashBtn.Width),ListRect.Bottom + 6);
			NewBtn.Location = new Point(TrashBtn.Left - (6+NewBtn.Width),ListRect.Bottom + 6);

			//				ステタスバー系部品サイズ
			RegistTotalPrg.Size = new Size(TopPanel.Width-22,RegistTotalPrg.BackImage_Left.Height);
			CurrentPrg.Size = new Size(TopPanel.Width-22,CurrentPrg.BackImage_Left.Height);
			
			
			//リスト部品サイズ
			AlbumListScl.Location = new Point(ListRect.Location.X +5,ListRect.Location.Y+4);
			AlbumListScl.Size = new Size(ListFrame.DrawRect.Width-8,ListFrame.DrawRect.Height-8);
			AlbumList.Size = new Size(ListFrame.DrawRect.Width-8,ListFrame.DrawRect.Height-8);
			// Column 1 takes the list width minus a fixed 78 px, so it absorbs every change in
			// width.
			AlbumList.columns[1].width = AlbumList.Size.Width-60-18;

			Invalidate();
			TopPanel.ResumeLayout();

		}
		/// <summary>
		/// ダウンパネルのリサイズに反応する
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void DownPanel_Resize(object sender, EventArgs e)
		{

			DownListView.EditFinishEnd();

			// The Resize handler is attached before SingleBtn is created, hence the null check.
			if(SingleBtn != null)
			{
				SingleBtn.Size = new Size(DownPanel.Width,SingleBtn.Height);
			}

			DownSclView.Size = new Size(DownPanel.Width-6-3,DownPanel.Height-38);
			DownListView.Size = new Size(DownPanel.Width-6-3,DownPanel.Height-38);
			//std
			DownListView.columns[2].width = DownListView.Width-(DownListView.columns[0].width+DownListView.columns[1].width+20);
			StaticDataMake();
			// The new list and scroll bar sizes are passed to the base-class helpers of the same
			// names.
			ControlStaticDataMakeDown(DownSclView.Height,DownSclView.Width);
			ControlStaticDataMakeDownScl(DownSclView.VsclBar.Height,DownSclView.VSclBarWidth);

			Invalidate();
			
			DownPanel.ResumeLayout();

		}
		/// <summary>
		/// プロパティパネルのリサイズに反応する
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void PropertyPanel_Resize(object sender, EventArgs e)
		{
			PropertyPanel.SuspendLayout();

			// The list and its scroll view share one size: the panel minus 13 px wide and 38 px
			// high, leaving room for the header bar.
			ProSclView.Size = new Size(PropertyPanel.Width-6-7,PropertyPanel.Height-38);
			ProListView.Size = new Size(PropertyPanel.Width-6-7,PropertyPanel.Height-38);

			//std
			StaticDataMake();
			ControlStaticDataMakeProp(ProSclView.Height,ProSclView.Width);
			ControlStaticDataMakePropScl(ProSclView.VsclBar.Height,ProSclView.VSclBarWidth);
			// Column 1 fills the width left after column 0 and 20 px.
			ProListView.columns[1].width = ProListView.Width-(ProListView.columns[0].width+20);
			Invalidate();
			
			PropertyPanel.ResumeLayout();

		}

		#region Top
		/// <summary>
		/// アルバムリストクリック時
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void AlbumList_LineSelect(object sender, MnListView.LineSelectEventArgs e)
		{
			// While ripping, the album cannot change: the clicked row is deselected and the row of
			// CurDiscID is selected again.
			LastClickObj = ClickObject.ALBUM;
			if(CDRipV.IsRipping)
			{
				AlbumList.SetLineStatus(e.SelectLine,MnListView.MaskSelect,false);
				int no = AlbumListMan.GetLineNoFromObjID(CurDiscID);
				AlbumList.SetLineStatus(no,MnListView.MaskSelect,true);
				return;
			}

			// UndoAllTracks must run before CurDiscID changes, because it clears the rip
			// candidates of the disc now shown. After that, the track load is deferred to
			// TopLineSelectTime_Tick.
			UndoAllTracks();
			int id = (int)AlbumList.items[e.SelectLine -1].data;
			this.CurDiscID = id;
			TopFocusLine = e.SelectLine -1;
			if (TopLineSelectTime == null)return;
			if(TopLineSelectTime.Enabled == true)
			{
				TopLineSelectTime.Stop();
			}
			TopLineSelectTime.Start();
		}
		/// <summary>
		/// CDRIP用トラック数表示列の表示サイズを算出
		/// </summary>
		/// <param name="Allline"></param>
		///
		private void Calc_TRACKNOs_width(int Allline)
		{
			// Sizes the track-number column to the digits of the row count. It stays at 25 px
			// unless the measured text is wider than 28 px; then it becomes text width + 5 (e.g.
			// 30 gives 35). Column 2 is then recomputed to fill the rest.
			if(DownListView == null)return;
			try
			{
				String TRACKNOs= Allline.ToString();
				Graphics g = Graphics.FromHwnd(TopPanel.Handle);
				SizeF buf = g.MeasureString(TRACKNOs,DownListMan.smallFont,new Size(DownListView.Width,Height));
				if(buf.Width >28)
				{
					DownListView.columns[0].width = (int)buf.Width + 5;
					DownListView.Invalidate();
				}
				else
				{
					DownListView.columns[0].width = 25;
					DownListView.Invalidate();
				}
								
				DownListView.columns[2].width = DownListView.Width-(DownListView.columns[0].width+DownListView.columns[1].width+20);
			
		
			}
			catch(Exception e)
			{
				System.Diagnostics.Trace.WriteLine(e.ToString());
			}
		}
		
		/// <summary>
		/// CDRip_StatusReportイベントハンドラ
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void CDRipV_CDRipStatus(object sender, ConvEventArgs e)
		{
			// Status from a hidden panel is dropped. Calls from other threads are re-posted
			// through Invoke and handled in the re-entered call.
			if(Visible == false)return;
			if(TopPanel.InvokeRequired)
			{
				TopPanel.Invoke(
					new CDRipVirtual.CDRipStatusEventHandler(CDRipV_CDRipStatus),new object[]{sender,e});
				return;
			}
			MessageBoxDlg mbox;
			ObjectItem obj;
			MessageDlg dlg;
			
			switch (e.Code)
			{
				// For Begin, StatusLong is the progress maximum for this track and ProgressNo is
				// its CD track number.
				case NotifyConvert.Begin :
					RipStart(e.StatusLong,e.ProgressNo);
					break;
				// A failed rip shows an error only while visible, and zeroes both bars; the
				// counters are reset later by RipEnd or UpdateStatus.
				case NotifyConvert.Failed :
					string emsg = MnResource.GetString("CDRip_RipFail");
					string title = MnResource.GetString("CDRip_ErrTitle");
					if(Visible == true)
					{
						mbox = new MessageBoxDlg(ERRORTITLE,emsg,"E",DialogResult.OK,"",
							DialogResult.OK,OKBTN);
						mbox.ShowDialog();
					}
					RegistTotalPrg.Value = 0;
					CurrentPrg.Value = 0;
					break;
				// Progress is measured against the Max that RipStart set from the Begin event.
				case NotifyConvert.Progress :
					CurrentPrg.Value = e.StatusLong;
					break;
				case NotifyConvert.TargetCreated :
					RipUpdate(e.ProgressNo);
					break;
				case NotifyConvert.Aborted :
					mbox = new MessageBoxDlg(INFOTITLE,MnResource.GetString("CDRip_Err"),"I",DialogResult.OK,"",
						DialogResult.OK,OKBTN);
					mbox.ShowDialog();
					break;
				// The summary dialog shows the disc title with the total and completed counts, and
				// is skipped when RegistComplete is 0. Afterwards the panel returns to idle,
				// reselects the first album and re-measures library and free space.
				case NotifyConvert.Finished :
				
					if(RegistComplete != 0)
					{
						obj = MLibV.AllDiscs.GetItemFromObjectID(CurDiscID);
						dlg = new MessageDlg(false,obj.Title1.ToString(),1,RegistAllTrack,RegistComplete);
						dlg.ShowDialog();
					}

					RipEnd();
					AlbumTrackReset();
					CulcTotalData();
					break;
				default :
					break;
			}
		}


		/// <summary>
		/// CDRipステタス　リッピング開始ステタス受信時の制御
		/// </summary>
		/// <param name="max"></param>
		/// <param name="trackNo"></param>
		private void RipStart(int max,int trackNo)
		{
			// Begin arrives once per track, but only the first track of RipTracks sets up the job
			// totals. For tracks {3,5,7}, Begin for 3 sets Max and RegistAllTrack to 3 and
			// RegistComplete to 0; Begin for 5 only resets CurrentPrg and moves the marker.
			Array tracks = CDRipV.RipTracks;
			if(tracks.Length <=0)
			{
				return;
			}
			if((int)tracks.GetValue(0) == trackNo)
			{
				RegistTotalPrg.Max = tracks.Length;
				RegistTotalPrg.Value = 0;
				RegistAllTrack = tracks.Length;
				RegistComplete = 0;
				int total = 0;
				int totalByte = 0;
				CDRipV.GetRegistTrackTotalSize(ref total,ref totalByte);
				RegistTotal = total;
				RegistTotalByte =totalByte;
			}
			CurrentPrg.Max = max;
			CurrentPrg.Value  = 0;
			// Assigning CurrentTrack also unmarks the previous line and marks the new one in the
			// track list.
			CurrentTrack = DownListMan.GetLineNoFromTrackNo(trackNo);

			Invalidate();

		}
		/// <summary>
		/// リッピング中プログレスバー進捗
		/// </summary>
		/// <param name="trackNo"></param>
		private void RipUpdate(int trackNo)
		{
			// Finds where the finished track sits in RipTracks and sets the total bar to that
			// position + 1. For {3,5,7}, finishing 5 gives num 1 and a bar value of 2; finishing 7
			// also fills CurrentPrg.
			Array tracks = CDRipV.RipTracks;
			if(tracks.Length <=0)
			{
				return;
			}
			CurrentPrg.Value = 0;
			int num =0;
			while(trackNo != (int)tracks.GetValue(num))
			{
				if(num >= tracks.Length)break;
				++num;
			}
			RegistTotalPrg.Value = num+1;
			++RegistComplete;
			Invalidate();
			if(num == tracks.Length-1)
			{
				CurrentPrg.Value = CurrentPrg.Max;
			}
		}
		/// <summary>
		/// CDRipステタス　リッピング終了ステタス受信時の制御
		/// </summary>
		private void RipEnd()
		{
			// Returns the counters to idle. Reading has the library re-read, and the track list is
			// reloaded from the fresh disc object only when it already showed tracks.
			RegistTotalPrg.Value = 0;
			RegistComplete = -1;
			RegistTotal = -1;
			CurrentTrack = -1;
			RegistAllTrack = -1;
			CurrentPrg.Value = 0;
			
			CDRipV.Mlib.Reading(ObjectClass.Unknown);
			ObjectItem obj = MLibV.AllDiscs.GetItemFromObjectID(CurDiscID);
			if(obj != null && DownListMan.CurrentTracks != null)
			{
				DownListMan.CurrentTracks = (TrackCollection)obj.ChildItems;
			}

			Invalidate();
		}
		/// <summary>
		/// リッピングキャンセル
		/// </summary>
		private void RipCancel()
		{
		}
		#endregion 
		
		#region Down

		/// <summary>
		/// ダウンリストビュークリック時
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void DownListView_LineSelect(object sender, MnListView.LineSelectEventArgs e)
		{
			// Only records the zero-based line and restarts the timer; the property list fills 500
			// ms after the last click.
			LastClickObj = ClickObject.TRACK;
			TrackCollection tracks = DownListMan.CurrentTracks;

			DownFocusLine = e.SelectLine -1;

			if (LineSelectTime == null)return;
			if(LineSelectTime.Enabled == true)
			{
				LineSelectTime.Stop();
			}
			LineSelectTime.Start();
			
		}

		#endregion
		#region ボタンメソッド
		/// <summary>
		/// パーツマネージャ経由で読み込んだ部品が発信するボタンイベントの受信
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Btn_MnButtonClickEvent(object sender, EventArgs e)
		{
			// The button name selects the action; the names are the XML part names fetched in the
			// constructor.
			OnMouseAttach(new EventArgs());
			switch(((MnButton)sender).Name)
			{
				case "New" :
					AddAlbum();
					break;
				case "Trash" :
					Delete();
					break;
			}
		}
		/// <summary>
		/// アルバム追加時の制御
		/// </summary>
		private void AddAlbum()
		{
			// CreateToDatabaseSurely returns the new disc ID, or -1 on failure, in which case
			// nothing changes. The album ID list is then rebuilt from CreateToDatabases, and the
			// new disc's zero-based position i is selected as line i + 1 and its tracks are
			// loaded.
			if(CDRipV.IsRipping)return;
			int discid = CDRipV.CreateToDatabaseSurely();
			if(discid > -1 )
			{
				UndoAllTracks();
				CurDiscID = discid;

				if(AlbumListMan.DiscObjID.Count >0)
				{
					AlbumListMan.DiscObjID.Clear();
				}
				int[] ids = CDRipV.CreateToDatabases();
				AlbumListMan.DiscObjID.AddRange(ids);
				int valid = -1;
				for(int i =0;i<AlbumListMan.DiscObjID.Count;++i)
				{
					if( (int)AlbumListMan.DiscObjID[i] == CurDiscID)
					{
						valid = i;
						break;
					}
				}
				AlbumListMan.InitData();
				if(valid != -1)
				{
					Disc newdisc = (Disc)MLibV.AllDiscs.GetItemFromObjectID(CurDiscID);
					AlbumList.SetLineStatus(valid+1,MnListView.MaskSelect,true);
					AlbumList.SetFocusByLine(valid+1);
					DownListMan.CurrentTracks =(TrackCollection)newdisc.ChildItems;
					DownListMan.InitData();

					Calc_TRACKNOs_width(DownListView.AllLine);

				}
			}
		}
		/// <summary>
		/// ディスク削除時の制御
		/// </summary>
		private void Trash()
		{
			// Deletes only the first selected album. It refuses when the list has one row or none,
			// and asks for confirmation first. The animation dialog blocks the menu during
			// deletion, and afterwards AlbumTrackReset selects the first remaining album.
			if(CDRipV.IsRipping )return;
			ArrayList indexes;
			AlbumList.GetSelectline(out indexes);
			if(indexes.Count > 0)
			{
				int objid=(int)AlbumListMan.DiscObjID[(int)indexes[0]];
				if(AlbumList.items.Count <=1)
				{
					string emsg = MnResource.GetString("MusicLib_Err17");
					MessageBoxDlg ckdlg = new MessageBoxDlg(WARNINGTITLE,emsg,
						"W",DialogResult.OK,"",
						DialogResult.OK,OKBTN);
					ckdlg.ShowDialog();
					return;
				}
				string msg = MnResource.GetString("MusicLib_DeleteAlbum");
				DialogResult result;
			
				MessageBoxDlg dlg = new MessageBoxDlg(INFOTITLE,msg,
					"I",DialogResult.OK,OKBTN,
					DialogResult.Cancel,CANCELBTN);
				result = dlg.ShowDialog();
				if (result == DialogResult.Cancel)
				{
					return;
				}
				ExecDlgOpen();
				ObjectItem obj=MLibV.AllDiscs.GetItemFromObjectID(objid);

				MLibV.AllDiscs.DeleteItemFromObjectID(obj.ObjectID);
				AlbumListMan.RemoveDisc((int)indexes[0]);
				AlbumTrackReset();
				ExecDlgClose();
			}
		}
		/// <summary>
		/// トラック削除時の制御
		/// </summary>
		private void TrashTrack()
		{
			// The disc comes from the first selected album row and the tracks from every selected
			// row of the lower list. Indexes are copied to an int array for DeleteItems, then the
			// library is re-read and the lists and property panel are rebuilt.
			ArrayList indexes;
			AlbumList.GetSelectline(out indexes);
			if(indexes.Count > 0)
			{
				ExecDlgOpen();
				int objid=(int)AlbumListMan.DiscObjID[(int)indexes[0]];
				ObjectItem obj=MLibV.AllDiscs.GetItemFromObjectID(objid);
				TrackCollection tracks = (TrackCollection)obj.ChildItems;
				ArrayList lindexes;
				DownListView.GetSelectline(out lindexes);

				
				int[] int_lindexes = new int[lindexes.Count];
				for(int i =0;i<lindexes.Count;++i)
				{
					int_lindexes[i] = (int)lindexes[i];
				}
				tracks.DeleteItems(int_lindexes);
				MLibV.Reading(ObjectClass.Unknown);
				AlbumTrackReset();
				ProListMan.InitData();
				ExecDlgClose();
			}
		}
		/// <summary>
		/// アルバムリストの現在ステタスを再読み込み
		/// </summary>
		private void AlbumTrackReset()
		{
			// Selects the first album: CurDiscID, CurDisc and the track list all follow
			// DiscObjID[0]. With no albums, both lists are cleared and CurDiscID becomes -1.
			if(AlbumListMan.DiscObjID == null)return;
			if(AlbumListMan.DiscObjID.Count >0)
			{
				int objid=(int)AlbumListMan.DiscObjID[0];
				CurDiscID = objid;
				AlbumListMan.InitData();
				AlbumList.SetLineStatus(0+1,MnListView.MaskSelect,true);
				ObjectItem obj = MLibV.AllDiscs.GetItemFromObjectID(objid);
				CurDisc = obj;
				DownListMan.CurrentTracks = (TrackCollection)obj.ChildItems;
				DownListMan.InitData();
				Calc_TRACKNOs_width(DownListView.AllLine);

			}
			else
			{
				CurDiscID = -1;
				AlbumListMan.ClearData();
				DownListMan.ClearData();
			}
		}
		/// <summary>
		/// 下段左ボタン群からの制御
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public void RunButtonClick(object sender, RunBtnPanel.BtnClickEventArgs e)
		{
			// play is true only when the player accepted the request; only then are the play marks
			// in the track list refreshed.
			bool play = false;
			ArrayList selTrack;
			switch(e.BtnName)
			{
				case "Play" :
					if(CDRipV.IsRipping)break;
					DownListMan.GetSelPlayTrack(out selTrack);
					play = MLibV.PlayClick(selTrack);
					break;
				// Same as Play but passes true; this is the path used by a track double-click.
				case "PlayD" :
					if(CDRipV.IsRipping)break;
					DownListMan.GetSelPlayTrack(out selTrack);
					play = MLibV.PlayClick(selTrack,true);					
					break;
				case "Next" :
					play = MLibV.NextClick();
					DownListView.EditFinishEnd();
					break;
				case "Prev" :
					// When nothing is playing, the player is first pointed at this panel's tracks,
					// so Prev moves within them.
					if(MLibV.CurrentTracks == null || MLibV.CurrentTracks.Status !=PlayStatus.Playing)
					{
						MLibV.CurrentTracks = DownListMan.CurrentTracks;
					}
					play = MLibV.PrevClick();
					DownListView.EditFinishEnd();
					break;
				case "Pause" :
					DownListMan.GetSelPlayTrack(out selTrack);
					play = MLibV.PauseClick(selTrack);
					break;
				case "Stop" :
					// PlayStop listeners are told only when the stop took effect.
					play = MLibV.StopClick();
					if(play == false)break;
					OnPlayStop(new PlayStopEventArgs());
					break;
				case "FF" :
					// Pressing starts fast-forward. On release, FFFRUp is called only while the
					// player is in FastForward or Rewind; "Rew" below works the same way.
					if(e.BStatus == RunBtnPanel.BtnStatus.Down)
					{
						play = MLibV.FFDown();
					}
					else
					{
						if(MLibV.Mlib.CurrentTrackCollection != null)
						{
							if(MLibV.Mlib.CurrentTrackCollection.Status == PlayStatus.FastForward ||
								MLibV.Mlib.CurrentTrackCollection.Status == PlayStatus.FastForward||
								MLibV.Mlib.CurrentTrackCollection.Status == PlayStatus.FastForward||
								MLibV.Mlib.CurrentTrackCollection.Status == PlayStatus.Rewind ||
								MLibV.Mlib.CurrentTrackCollection.Status == PlayStatus.Rewind||
								MLibV.Mlib.CurrentTrackCollection.Status == PlayStatus.Rewind)
								play = MLibV.FFFRUp();
						}
					}
					break;
				case "Rew" :
					if(e.BStatus == RunBtnPanel.BtnStatus.Down)
					{
						play = MLibV.FRDown();
					}
					else
					{
						if(MLibV.Mlib.CurrentTrackCollection != null)
						{
							if(MLibV.Mlib.CurrentTrackCollection.Status == PlayStatus.FastForward ||
								MLibV.Mlib.CurrentTrackCollection.Status == PlayStatus.FastForward||
								MLibV.Mlib.CurrentTrackCollection.Status == PlayStatus.FastForward||
								MLibV.Mlib.CurrentTrackCollection.Status == PlayStatus.Rewind ||
								MLibV.Mlib.CurrentTrackCollection.Status == PlayStatus.Rewind||
								MLibV.Mlib.CurrentTrackCollection.Status == PlayStatus.Rewind)
								play = MLibV.FFFRUp();
						}
					}
					break;
			}
			if(play)
			{
				DownListMan.ResetStatus();
			}
		}
		/// <summary>
		/// リッピング開始処理
		/// </summary>
		private bool RecStartManual()
		{
			// Returns false without calling the engine when no disc is selected.
			bool map = false;
			if(CurDiscID != -1)
			{
				map = CDRipV.CDRipMan(CurDiscID);
			}
			return map;
		}
		/// <summary>
		/// 下段右ボタン群からの制御
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public void CenterButtonClick(object sender, RunBtnPanel.BtnClickEventArgs e,ArrayList selTrack)
		{
			// linked collects the rows carrying MaskStatus4. Undo and manual rip start both need
			// at least one such row, in addition to a disc in the drive.
			ArrayList linked = new ArrayList();
			DownListView.GetSelectlineMask(MnListView.MaskStatus4,out linked);

			switch(e.BtnName)
			{

				case "Add" :
				
					if(CDRipV.IsRipping)return;

					AddTracks(selTrack);

					break;
				// Checks run in this order, each with its own warning: no disc in the drive, no
				// MaskStatus4 rows, then no selected rows. Only after those is the IsRipping check
				// applied.
				case "Undo" :
					if(CDRipV.Disc == null)
					{
						MessageBoxDlg cdlg = new MessageBoxDlg(WARNINGTITLE,MnResource.GetString("CenterBtnWarning1"),
							"W",DialogResult.OK,"",
							DialogResult.OK,OKBTN);
						cdlg.ShowDialog();
						return;
					}
					if(linked.Count == 0)
					{
						MessageBoxDlg ddlg = new MessageBoxDlg(WARNINGTITLE,MnResource.GetString("CenterBtnWarning3"),
							"W",DialogResult.OK,"",
							DialogResult.OK,OKBTN);
						ddlg.ShowDialog();
						DownListView.SetAllLineStatus(MnListView.MaskSelect,false);
						return;
					}
					ArrayList linkIndexes;
					DownListView.GetSelectline(out linkIndexes);
					if(linkIndexes.Count == 0)
					{
						MessageBoxDlg bdlg = new MessageBoxDlg(WARNINGTITLE,MnResource.GetString("CenterBtnWarning2"),
							"W",DialogResult.OK,"",
							DialogResult.OK,OKBTN);
						bdlg.ShowDialog();
						return;
					}
					if(CDRipV.IsRipping)return;
					UndoTracks(linkIndexes);
					break;
				case "RecStartM" :

					if(CDRipV.Disc == null)
					{
						MessageBoxDlg fdlg = new MessageBoxDlg(WARNINGTITLE,MnResource.GetString("CenterBtnWarning1"),
							"W",DialogResult.OK,"",
							DialogResult.OK,OKBTN);
						fdlg.ShowDialog();
						return;
					}
					if(linked.Count == 0)
					{
						MessageBoxDlg edlg = new MessageBoxDlg(WARNINGTITLE,MnResource.GetString("CenterBtnWarning3"),
							"W",DialogResult.OK,"",
							DialogResult.OK,OKBTN);
						edlg.ShowDialog();

						return;
					}
					if(CDRipV.IsRipping)return;
					RecStartManual();
					break;
				case "RecStopM" :
					// Stop only cancels a rip that is running; otherwise the button does nothing.
					if(CDRipV.IsRipping)
					{
						CDRipV.CDRipCancel();
					}
					break;
			}
		}
		/// <summary>
		/// アンドゥ操作の制御
		/// </summary>
		private void UndoTracks(ArrayList selTrack)
		{
			if(selTrack == null || selTrack.Count <= 0)
			{
				return;
			}
			if(CurDiscID == -1) return;
			// OriginalTrackNo is 1-based and the engine takes zero-based numbers, so track 4 is
			// undone as 3. The first row is handled before the loop, then the track list is
			// reloaded from the disc.
			int trackNo = (DownListMan.CurrentTracks[(int)selTrack[0]]).OriginalTrackNo;
			trackNo -=1;
			CDRipV.Tracks.UndoRippingCandidate(CurDiscID,trackNo,CDRipV.Mlib);
			for(int i=1;i<selTrack.Count;++i)
			{
				trackNo = (DownListMan.CurrentTracks[(int)selTrack[i]]).OriginalTrackNo;
				trackNo -=1;
				CDRipV.Tracks.UndoRippingCandidate(CurDiscID,trackNo,CDRipV.Mlib);
			}
			ObjectItem obj = MLibV.AllDiscs.GetItemFromObjectID(CurDiscID);
			DownListMan.CurrentTracks = (TrackCollection)obj.ChildItems;
			DownListMan.InitData();	
		}
		/// <summary>
		/// アンドゥオールアウト
		/// </summary>
		public void UndoAllTracks()
		{
			// Acts on CurDiscID as it stands at call time, which is why callers run it before
			// switching to another disc. Only tracks still flagged RippingCandidate are undone.
			if(DownListMan.CurrentTracks == null)return;
			for(int i=0;i<DownListMan.CurrentTracks.Count;++i)
			{
				if((DownListMan.CurrentTracks[i]).RippingCandidate)
				{
					int trackNo = (DownListMan.CurrentTracks[i]).OriginalTrackNo;
					trackNo -=1;
					CDRipV.Tracks.UndoRippingCandidate(CurDiscID,trackNo,CDRipV.Mlib);
				}
			}
		}
		/// <summary>
		/// リッピング操作の制御
		/// </summary>
		private void AddTracks(ArrayList selTrack)
		{
			if(selTrack == null || selTrack.Count <= 0)return;
			if(CurDiscID == -1)return;
			ObjectItem obj = MLibV.AllDiscs.GetItemFromObjectID(CurDiscID);
			if(obj == null)return;
			// Selected indexes are passed to the engine unchanged. At the first MaxOver a warning
			// is shown and the method returns before the reload below; tracks added before that
			// point stay added.
			CDRipV.Tracks.AddRippingCandidate(CurDiscID,(int)selTrack[0],CDRipV.Mlib);
			if(CDRipV.Tracks.GetLastError() == ErrorCode.MaxOver)
			{
				string emsg = MnResource.GetString("VErr_TrackMaxOver");
				MessageBoxDlg ckdlg = new MessageBoxDlg(WARNINGTITLE,emsg,
					"W",DialogResult.OK,"",
					DialogResult.OK,OKBTN);
				ckdlg.ShowDialog();

				return;
			}

			for(int i=1;i<selTrack.Count;++i)
			{
				CDRipV.Tracks.AddRippingCandidate(CurDiscID,(int)selTrack[i],CDRipV.Mlib);
				if(CDRipV.Tracks.GetLastError() == ErrorCode.MaxOver)
				{
					string emsg2 = MnResource.GetString("VErr_TrackMaxOver");
					MessageBoxDlg ckdlg2 = new MessageBoxDlg(WARNINGTITLE,emsg2,
						"W",DialogResult.OK,"",
						DialogResult.OK,OKBTN);
					ckdlg2.ShowDialog();
					return;
				}
			}
			obj = MLibV.AllDiscs.GetItemFromObjectID(CurDiscID);
			CurDisc = obj;
			DownListMan.CurrentTracks = (TrackCollection)obj.ChildItems;
			DownListMan.InitData();	
		}
		/// <summary>
		/// CDRipVデータアップデートイベントハンドラ
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void CDRipV_DataUpdate(object sender, EventArgs e)
		{
			// Rebuilds the track list from CurDisc; nothing happens when no disc object has been
			// cached yet.
			if(TopPanel.InvokeRequired)
			{
				TopPanel.Invoke(
					new CDRipVirtual.DataUpdateEventHandler(CDRipV_DataUpdate),new object[]{sender,e});
				return;
			}
			if(CurDisc != null)
			{
				DownListMan.CurrentTracks = (TrackCollection)CurDisc.ChildItems;
				DownListMan.InitData();	
				Calc_TRACKNOs_width(DownListView.AllLine);
			}
		}
		#endregion
		#region イベント
		/// <summary>
		/// CDRip_createイベントハンドラ
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void CDRipV_CreateDisc(object sender,CDRipVirtual.CreateDiscEventArgs e)
		{
			// MakeDisc is the list of disc IDs after creation. The current disc is kept when it
			// still exists, otherwise the first new ID is used. The list object itself becomes
			// DiscObjID.
			if(TopPanel.InvokeRequired)
			{
				TopPanel.Invoke(
					new CDRipVirtual.CreateDiscEventHandler(CDRipV_CreateDisc),new object[]{sender,e});
				return;
			}
			ArrayList psl = new ArrayList();
			if(CurDiscID == -1)
			{
				CurDiscID = (int)e.MakeDisc[0];
			}
			CurDisc = MLibV.AllDiscs.GetItemFromObjectID(CurDiscID);
			if(CurDisc == null)
			{
				CurDiscID = (int)e.MakeDisc[0];
				CurDisc = MLibV.AllDiscs.GetItemFromObjectID(CurDiscID);
									
			}
			AlbumListMan.DiscObjID =e.MakeDisc;
			AlbumListMan.InitData();
			
			
			int focusno = -1;
			for(int i =0;i<psl.Count;++i)
			{
				if( (int)psl[i] == CurDiscID)
				{
					focusno = i;
					break;
				}
			}
			if(focusno != -1)
			{
				AlbumList.SetLineStatus(focusno+1,MnListView.MaskSelect,true);
			}
			// Tracks of the chosen disc are loaded and the number column is resized to fit the row
			// count.
			DownListMan.CurrentTracks =(TrackCollection)CurDisc.ChildItems;
			DownListMan.InitData();
			Calc_TRACKNOs_width(DownListView.AllLine);

		}
		/// <summary>
		/// CdRip_statusイベントハンドラ
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void CDRipV_DevChange(object sender,DeviceChangeEventArgs e)
		{
			if(TopPanel.InvokeRequired)
			{
				TopPanel.Invoke(
					new CDRipVirtual.DevChangeEventHandler(CDRipV_DevChange),new object[]{sender,e});
				return;
			}
			// Runs on the UI thread after the Invoke check above.
			UpdateStatus(e);
		}
		/// <summary>
		/// CDRipステイタス更新
		/// </summary>
		private void UpdateStatus(DeviceChangeEventArgs e)
		{
			// With a disc present, an eject event is ignored and any other change clears the
			// lists. With no disc, the rip counters return to idle, the album IDs are emptied, a
			// visible panel sends itself a Stop click, and both player and track list drop their
			// track collection.
			if(CDRipV.Disc != null)
			{
				if(e.Change == DeviceChange.Media_Ejected)
				{
					return;
				}
				AlbumListMan.ClearData();
				DownListMan.ClearData();
				ProListMan.InitData();
				return;
			}
			RegistTotalPrg.Value = 0;
			RegistComplete = -1;
			RegistTotal = -1;
			CurrentTrack = -1;
			RegistAllTrack = -1;
			CurrentPrg.Value = 0;
			TopPanel.Invalidate();
			AlbumListMan.ClearData();
			DownListMan.ClearData();
			ProListMan.InitData();
			if(AlbumListMan.DiscObjID != null)
			{
				AlbumListMan.DiscObjID.Clear();
			}
			this.CurDiscID = -1;
			if(Visible == true)
			{
				RunBtnPanel.BtnClickEventArgs eb = new RunBtnPanel.BtnClickEventArgs("Stop");
				RunButtonClick(this,eb);
			}
			MLibV.CurrentTracks = null;
			DownListMan.CurrentTracks = null;
		}
		/// <summary>
		/// アルバム編集完了
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void AlbumList_ListTextChange(object sender, MnListView.ListTextChangeEventArgs e)
		{
			ObjectItem obj;
			// e.Line is 1-based. The edited title is saved with Update and then read back into the
			// cell, so the row shows the stored value. While ripping, the selection is put back on
			// CurDiscID's row.
			int objID = (int)AlbumListMan.DiscObjID[e.Line-1];
			obj = (MLibV.AllDiscs.GetItemFromObjectID(objID));
			if(obj != null)
			{
				obj.Title1 = e.ModText;
				MLibV.AllDiscs.Update();
			}
			obj = MLibV.AllDiscs.GetItemFromObjectID(objID);
			if (obj != null)
				((MnListView.MNLD_String)AlbumList.items[e.Line-1].subitems[e.Column]).text1 = obj.Title1;
			if (CDRipV.IsRipping)
			{
				AlbumList.SetLineStatus(e.Line,MnListView.MaskSelect,false);
				int no = AlbumListMan.GetLineNoFromObjID(CurDiscID);
				AlbumList.SetLineStatus(no,MnListView.MaskSelect,true);

			}
		}
		/// <summary>
		/// トラック編集完了
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void DownListView_ListTextChange(object sender, MnListView.ListTextChangeEventArgs e)
		{
			// Same save-and-read-back as the album edit, for the track title in the edited column.
			ObjectItem obj = DownListMan.CurrentTracks[e.Line-1];
			obj.Title1 = e.ModText;
			DownListMan.CurrentTracks.Update();
			obj = DownListMan.CurrentTracks[e.Line-1];
			((MnListView.MNLD_String)DownListView.items[e.Line-1].subitems[e.Column]).text1 = obj.Title1;

		}

		#region 下段右ボタン、ドロップダウンメニューからの呼びだしロジック
		/// <summary>
		/// ドロップダウンメニューが発信するイベントの受信
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void MenuBtn_MenuSelect(object sender, MnDropDown.MenuSelectEventArgs e)
		{
			// Ignored while the animation dialog is open, because ExecDlgOpen clears CanOperation.
			if(CanOperation == false)return;
			switch(e.MenuNumber)
			{
				case 0 :
					AddAlbum();
					break;
				case 1 :
					Delete();
					break;
			}
		}
		/// <summary>
		/// collectionsにかかわらずoptionからの問い合わせに制御できる用
		/// </summary>
		public void Delete()
		{
			// Works only on the active panel and never during in-place editing. LastClickObj
			// chooses between the album and the selected tracks.
			if(ActiveF == false)return;
			if(AlbumList.TextEditing == true || DownListView.TextEditing == true)return;
			if(LastClickObj == ClickObject.ALBUM)
			{
				Trash();
			}
			else
			{
				TrashTrack();
			}
		}
		#endregion

		#endregion
		

		#region 演奏コントロール関係
		/// <summary>
		/// 時間コントロール
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void MLibV_TimeUpdate(object sender, MLibVirtual.TimeUpdateEventArgs e)
		{
			// Hidden panels drop time updates; otherwise the update is forwarded to this panel's
			// TimeUpdate listeners on the UI thread.
			if(Visible == false)return;
			if(TopPanel.InvokeRequired)
			{
				TopPanel.Invoke(
					new MLibVirtual.TimeUpdateEventHandler(MLibV_TimeUpdate),new object[]{sender,e});
				return;
			}
			OnTimeUpdate(e);
		}
		/// <summary>
		/// ステタス変更コントロール
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void MLibV_TrackStatus(object sender, MLibVirtual.StatusChgEventArgs e)
		{
			// When playback stops, listeners get a fresh time update built from (0,1) and a
			// PlayStop. While playing, focus moves to the current track, whose zero-based index
			// becomes a 1-based line.
			if(TopPanel.InvokeRequired)
			{
				TopPanel.Invoke(
					new MLibVirtual.StatusChgEventHandler(MLibV_TrackStatus),new object[]{sender,e});
				return;
			}
			if(Visible == false)return;
			if(e.Status == PlayStatus.Stopped				|| e.Status ==PlayStatus.Stopped)
			{
				OnTimeUpdate(new MLibVirtual.TimeUpdateEventArgs(0,1));
				OnPlayStop(new PlayStopEventArgs());
			}
			DownListMan.ResetStatus();
			if(DownListMan.CurrentTracks.Status != PlayStatus.Stopped && DownListMan.CurrentTracks.Status != PlayStatus.Paused)
			{
				DownListView.SetFocusByLine_Focus(MLibV.CurrentTracks.CurrentTrack + 1);
			}
			
		}
		/// <summary>
		/// 時間コントロール
		/// </summary>
		/// <param name="e"></param>
		void OnTimeUpdate(MLibVirtual.TimeUpdateEventArgs e)
		{
			// Raises TimeUpdate only when there are subscribers.
			if(TimeUpdate != null)
            {
                this.TimeUpdate(this, e);
            }
		}
		public event TimeUpdateEventHandler TimeUpdate;
		/// <summary>
		/// 演奏終了コントロール
		/// </summary>
		/// <param name="e"></param>
		void OnPlayStop(PlayStopEventArgs e)
		{
			// Raises PlayStop only when there are subscribers.
			if(PlayStop != null)
			{
				this.PlayStop(this,e);
			}
		}
		public event PlayStopEventHandler PlayStop;
		#endregion

		#region Activeイベント制御
		private void Panel_Enter(object sender, System.EventArgs e)
		{
			// Writes the backing field, not ActiveF, because the ActiveF setter calls this method
			// and would recurse.
			activeF = true;
			TopPanel.Invalidate();
			SingleBtn.ActiveF = true;
			PropertyPanel.Invalidate();
			//フォーカスが他の領域にない場合
			if(!TopPanel.ContainsFocus && !DownPanel.ContainsFocus && !PropertyPanel.ContainsFocus)
			{
				//フォーカスをこのパネルに当てる
				AlbumList.Focus();
			}
		}
		private void Panel_Leave(object sender, System.EventArgs e)
		{
			// Leaving clears the track selection and resets LastClickObj, so a later Delete
			// targets the album.
			activeF = false;
			TopPanel.Invalidate();
			SingleBtn.ActiveF = false;
			PropertyPanel.Invalidate();
			LastClickObj = ClickObject.ALBUM;
			DownListView.SetAllLineStatus(MnListView.MaskSelect,false);
		}

		#endregion
		/// <summary>
		/// トラックリストにドラッグアンドドロップ
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void DownListView_ListDrop(object sender, MnListView.ListDropEventArgs e)
		{
			// Tracks dragged from the CD panel's PCCD group are added as rip candidates; drops
			// from other sources are ignored.
			if(e.DragData.ParentObjNo == (int)CDRipCDPanel.GroupID.PCCD)
			{
				AddTracks(e.DragData.SendData);
			}
		}
		/// <summary>
		/// ダウンリストダブルクリック
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void DownListView_DoubleClick(object sender, MnListView.LineSelectEventArgs e)
		{
			// Rows whose track has Existance 0 do not play. StopRequest is raised before PlayD so
			// the other player stops first.
			if(DownListMan.CurrentTracks[e.SelectLine-1].Existance == 0)return;
			if(CDRipV.IsRipping)return;
			OnStopRequest(new EventArgs());
			RunBtnPanel.BtnClickEventArgs args = new RunBtnPanel.BtnClickEventArgs("PlayD");
			RunButtonClick(this,args);
		}

		/// <summary>
		/// drvchangeイベントで立ち上げ
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public void CDPanelMan_DriveChange(object sender, EventArgs e)
		{
			// Resets only when the drive has no disc; with a disc present this handler leaves the
			// lists as they are.
			if(CDRipV.Disc == null)
			{
				AlbumListMan.ClearData();
				DownListMan.ClearData();
				ProListMan.InitData();
				if(AlbumListMan.DiscObjID!= null)
				{
					AlbumListMan.DiscObjID.Clear();
				}
				this.CurDiscID = -1;
			}
		}
		/// <summary>
		/// モードブッシュからのキー値を受け取る
		/// </summary>
		/// <param name="controlKeyF"></param>
		/// <param name="shiftKeyF"></param>
		/// <param name="e"></param>
		public void RceiveParentKey(bool controlKeyF,bool shiftKeyF,KeyEventArgs e)
		{
			// Modifier key state is passed on to the track list for multi-selection.
			DownListView.RceiveParentKey(controlKeyF,shiftKeyF);
		}
		/// <summary>
		/// Virtual機器もどきに演奏中止要求の発信
		/// </summary>
		/// <param name="e"></param>
		void OnStopRequest(EventArgs e)
		{
			// Raises StopRequest only when there are subscribers.
			if(StopRequest != null)
			{
				this.StopRequest(this,e);
			}
		}
		public event StopRequestEventHandler StopRequest;

		#region 親パネル制御系

		/// <summary>
		/// Activeフラグ
		/// </summary>
		private bool activeF = false;
		public bool ActiveF
		{
			// Setting true gives the album list focus when no panel area has it, then repaints in
			// the active look; false repaints inactive and clears the track selection.
			get	{return activeF;	}
			set
			{
				activeF = value;
				if(activeF == true)
				{
					if(TopPanel.ContainsFocus == false && DownPanel.ContainsFocus == false && 
						PropertyPanel.ContainsFocus == false)
					{
						AlbumList.Focus();
					}
					Panel_Enter(this,new EventArgs());
				}
				else
				{
					Panel_Leave(this,new EventArgs());
				}
			}
		}
		/// <summary>
		/// 曲実行中なbufごとを管理(画面表示:id<->index問題をクリアする)
		/// </summary>
		private int currentTrack=-1;
		private int CurrentTrack
		{
			get{return currentTrack;}
			set
			{
				if(currentTrack > 0)
				{
					Trace.WriteLine("OldTrack="+currentTrack.ToString());
					DownListMan.SetStatus(currentTrack,MnListView.MaskStatus4,false);
					DownListMan.SetStatus(currentTrack,MnListView.MaskStatus3,false);
					DownListMan.SetStatus(currentTrack,MnListView.MaskStatus5,false);
					((ObjectCollection)DownListMan.CurrentTracks)[currentTrack-1].Existance = 1;

				}
				currentTrack = value;
				if(currentTrack > 0)
				{
					DownListMan.SetStatus(currentTrack,MnListView.MaskStatus3,true);

				}
				DownListView.Invalidate();

			}
		}
		/// <summary>
		/// The property list takes part in tabbing only while the property panel is shown.
		/// </summary>
		public override bool PropertyDispF
		{
			get
			{
				return base.PropertyDispF;
			}
			set
			{
				base.PropertyDispF = value;
				if(ProListView != null)
				{
					ProListView.TabStop = value;
				}
			}
		}
		/// <summary>
		/// Showing reloads the album IDs, selects the first album and re-measures sizes. Hiding
		/// commits edits, stops playback, and cancels a running rip with its counters reset before
		/// the base hides the panel.
		/// </summary>
		public override bool Visible
		{
			get
			{
				return base.Visible;
			}
			set
			{
				if(value)
				{
					AlbumListMan.ConfirmAlbum();
					AlbumTrackReset();
					CulcTotalData();
				}
				else
				{
					AlbumList.EditFinishEnd();
					DownListView.EditFinishEnd();
					if(MLibV.CurrentTracks !=null)
					{
						if(MLibV.CurrentTracks.Status ==PlayStatus.Playing||
							MLibV.CurrentTracks.Status ==PlayStatus.Playing)
						{
							bool play = MLibV.StopClick();
							if(play == true)
							{
								OnPlayStop(new PlayStopEventArgs());
								DownListMan.ResetStatus();
							}
						}
					}
					if(CDRipV.IsRipping)
					{
						CDRipV.CDRipCancel();
						RipEnd();
					}
				}
				base.Visible = value;
			}
		}

		/// <summary>
		/// False only between ExecDlgOpen and ExecDlgClose; MenuBtn_MenuSelect checks it.
		/// </summary>
		private bool canOperation = true;
		public bool CanOperation
		{
			get{return canOperation;}
			set{canOperation = value;}
		}
		#endregion
		#region 実行中ダイアログ制御用
		/// <summary>
		/// ExecDlgOpen and ExecDlgClose must be paired, or the menu stays blocked.
		/// </summary>
		private void ExecDlgOpen()
		{
			CanOperation = false;
			exedlg.ShowAnimetionDlg();
		}
		private void ExecDlgClose()
		{
			exedlg.CloseAnimetionDlg();
			CanOperation = true;
		}
		#endregion

	

		/// <summary>
		/// Paints the base background behind the album list at the list's own position and size;
		/// the scroll view's handler below does the same for its area.
		/// </summary>
		private void AlbumList_BackDraw(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			Point pnt;
			Point pnt2 = AlbumList.Location;
			pnt = new Point(pnt2.X,AlbumList.Location.Y);
			CntrlBlueBackDraw(pnt,AlbumList.Size,e.Graphics,this.Height);
		}

		private void AlbumListScl_BackDraw(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			Point pnt;
			Point pnt2 = AlbumListScl.Location;
			pnt = new Point(pnt2.X,AlbumListScl.Location.Y);
			CntrlBlueBackDraw(pnt,AlbumListScl.Size,e.Graphics,this.Height);
		}

		private void DownListView_AllSelect(object sender, MnListView.AllSelectEventArgs e)
		{
			DownListView.SetAllLineStatus(MnListView.MaskSelect,true);

		}


		/// <summary>
		/// Stopping first makes the timer one-shot. The bounds check covers a list that changed
		/// during the 300 ms wait; then the clicked album's tracks load and the property list is
		/// reset.
		/// </summary>
		private void TopLineSelectTime_Tick(object sender, EventArgs e)
		{
			TopLineSelectTime.Stop();
			if(AlbumList.items == null || AlbumList.items.Count <= TopFocusLine)
			{
				return;
			}

			int id = (int)AlbumList.items[TopFocusLine].data;
			this.CurDiscID = id;
			ObjectItem obj = this.MLibV.AllDiscs.GetItemFromObjectID(id);
			DownListMan.CurrentTracks = (TrackCollection)obj.ChildItems;
			DownListMan.InitData();	
			Calc_TRACKNOs_width(DownListView.AllLine);

			ProListMan.InitData();
		}

		/// <summary>
		/// Tracks with Existance 0 clear the property list; any other track fills it.
		/// </summary>
		private void LineSelectTime_Tick(object sender, EventArgs e)
		{
			LineSelectTime.Stop();
			TrackCollection tracks = DownListMan.CurrentTracks;
			if(tracks == null || tracks.Count <= DownFocusLine)
			{
				return;
			}

			ObjectItem obj = tracks[DownFocusLine];
			if(obj.Existance == 0)
			{
				ProListMan.InitData();
				return;
			}

			ProListMan.PropDataSet(obj);
		}



		/// <summary>
		/// Runs only when the list rows match the track count. It refreshes rows from TopLine to
		/// the last row shown, which is AllLine when everything fits and DispLastLine otherwise.
		/// </summary>
		private void VsclBar_ScrollChange(object sender, MnVScrollBar.ScrollChangeEventArgs e)
		{
			if(DownListMan.CurrentTracks == null)return;
			if(DownListView.AllLine == 0 || DownListMan.CurrentTracks.Count == 0)return;
			if(DownListView.AllLine == DownListMan.CurrentTracks.Count)
			{
				if(DownListView.AllLine<DownListView.DispLine)
				{
					DownListMan.UpdateLinkStatus(DownListView.TopLine,DownListView.AllLine);
				}
				else
				{
					DownListMan.UpdateLinkStatus(DownListView.TopLine,DownListView.DispLastLine);
				}
			}

				
		}






	}
}
