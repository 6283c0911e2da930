/*
 * Builds and runs the music library panel: a top area with a keyword box and four tabs (albums,
 * artists, genres, all tracks), a lower track list whose right column shows a choosable extra
 * property, and a property list for the clicked track. A click in a top list goes through a short
 * timer into DownListInit, which hands the chosen group's tracks to both MLibV.CurrentTracks and
 * DownListMan. A click in the track list likewise fills the property list after a delay. Deletes,
 * drops and pastes run as asynchronous collection operations and block in a modal dialog until
 * ObjCollect_AsyncProc reports they are finished. CanOperation is cleared meanwhile, and most
 * handlers return early while it is false. Events from MLibV and CDRipV are marshalled onto the UI
 * thread before they touch any list.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Collections;
using System.IO;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using NordaLio.MusicServer.Library.McVirtualMan;
using NordaLio.MusicServer.Appli.NorvoLio.CDRip;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib;
using NordaLio.MusicServer.Appli.NorvoLio.Resource;
using NordaLio.MusicServer.Appli.NorvoLio.Dialog;
using NordaLio.MusicServer.Appli.NorvoLio.PanelCommon;
using NordaLio.MusicServer.Appli.NorvoLio.Common;

namespace NordaLio.MusicServer.Appli.NorvoLio.MusicLib
{
	/// <summary>
	/// ContentPanel の概要の説明です。
	/// </summary>
	public class ContentPanel : SlidePanelTrans
	{
		/// <summary> スクリーンの左上のトップバー </summary>
		private NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib.MnImageLine				TopBar;
		/// <summary> スクリーンの左上のトップバー </summary>
		private NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib.MnImageLine				TopBarA;
		/// <summary> スクリーンの左下のPROPERTYバー </summary>
		private NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib.MnImageLine				PropertyBar;
		/// <summary> スクリーンの左下のPROPERTYバー </summary>
		private NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib.MnImageLine				PropertyBarA;
        /// <summary> スクリーンの左上の新規ボタン </summary>
        private NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnButton                   NewBtn;
        /// <summary> スクリーンの左上のゴミ箱ボタン </summary>
		private NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnButton						TrashBtn;
		/// <summary> スクリーンの左上のプルダンメニュー </summary>
		private NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnDropDown						MenuSel;
		/// <summary> スクリーンの左下部分のプルダンメニュー </summary>
		private NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnDropDown						FringeSel;
		/// <summary> スクリーンの左下部分のプルダンメニュー </summary>
		private NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnDropDown						FringeSelA;
		/// <summary> スクリーンの左下部分のBB全部決定ボタン </summary>
		private NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnOnOffButton					AllBtn;
		/// <summary> スクリーンの左下部分のBB全部決定ボタン </summary>
		private NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnOnOffButton					AllBtnA;
		/// <summary> スクリーンの左下部分のダブルフォルダ </summary>
		private NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnDoubleBarBtn					DoubleBtn;
		/// <summary> スクリーンの左上部分のパーテーション </summary>
		private NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnVirtualTabControl			tabView;
		/// <summary> アルバムメニューのリスト </summary>
		private NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnListView						AlbumList;
		/// <summary> スクロール </summary>
		private NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnVirtualScrollView			AlbumListScl;
		/// <summary> 上部リストの仮想化を提供するクラス </summary>
		private NordaLio.MusicServer.Appli.NorvoLio.MusicLib.TopAlbumList AlbumListMan;
		/// <summary> アーティストメニューのリスト </summary>
		private NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnListView					ArtistList;
		/// <summary> スクロール </summary>
		private NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnVirtualScrollView			ArtistListScl;
		/// <summary> 上部リスト仮想化を提供するクラス </summary>
		private NordaLio.MusicServer.Appli.NorvoLio.MusicLib.TopArtistList					ArtistListMan;
		/// <summary> ジャンルメニューのリスト </summary>
		private NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnListView						GenreList;
		/// <summary> スクロール </summary>
		private NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnVirtualScrollView			GenreListScl;
		/// <summary> 上部リストの仮想化を提供するクラス </summary>
		private NordaLio.MusicServer.Appli.NorvoLio.MusicLib.TopGenreList					GenreListMan;
		/// <summary> 全曲メニューのリスト </summary>
		private NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnListView						AllList;
		/// <summary> スクロール </summary>
		private NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnVirtualScrollView			AllListScl;
		/// <summary> 下部リスト </summary>
		private NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnListView						DownListView;
		/// <summary> スクロールバー </summary>
		private NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnVirtualScrollView			DownSclView;
		/// <summary> 下部リスト仮想化を提供するクラス </summary>
		private NordaLio.MusicServer.Appli.NorvoLio.MusicLib.DownList						DownListMan;
		/// <summary> プロパティリスト </summary>
		private NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnListView						ProListView;
		/// <summary> スクロール </summary>
		private NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnVirtualScrollView			ProSclView;
		/// <summary> プロパティリスト仮想化を提供するクラス </summary>
		private NordaLio.MusicServer.Appli.NorvoLio.PanelCommon.PropertyList					ProListMan;
        /// <summary>
        /// Debounce delay in milliseconds, shared by the keyword search timer and the lower-list
        /// selection timer. Each keystroke or click restarts the timer, so the work runs only once
        /// input has paused for this long.
        /// </summary>
        private const int KEYWORD_TIMER_INTERVAL = 500; // キーワード検索開始遅延時間
		/// <summary> スクリーンパーツマネージャー </summary>
		private NordaLio.MusicServer.Appli.NorvoLio.Common.MnPartsManager						PartsMan;
        /// <summary> スクリーンパーツマネージャー </summary>
        private NordaLio.MusicServer.Appli.NorvoLio.Common.MnPartsManager                       PartsMan2;
        /// <summary> マジックライブラリー </summary>
		private NordaLio.MusicServer.Appli.NorvoLio.MusicLib.MLibVirtual						MLibV;
		/// <summary> CDRipperの仮想化提供するインスタンス </summary>
		private NordaLio.MusicServer.Appli.NorvoLio.CDRip.CDRipVirtual							CDRipV;
		/// <summary> ALLタブかどうか </summary>
		private bool												AllTabF = false;
		/// <summary> 上パネルの高さ、ALLタプ以外変わる時に必要 </summary>
		private int													OldTopPanelH;
		/// <summary> フリンジ　現在フリンジのデータベース上のフィールド </summary>
		private	Property										CurFringe;
		/// <summary> ツールチップ </summary>
		private	ToolTip ScreenTool;			
        /// <summary> CDDB用 </summary>
		private int CDDBSearchAlbumLine;
		/// <summary> 最後にクリックされたリスト </summary>
		private ClickObject LastClickObj;
		/// <summary> CDからディスクが作成された直後かどうか </summary>
		private bool CreateDisc;
		/// <summary> パネルがアクティブかどうか </summary>
		private bool activeF;
		/// <summary> 操作可能かどうか </summary>
		private bool canOperation = true;

		/// <summary>
		/// Dialog captions and button labels, loaded once by the static constructor and shared by
		/// every instance of the panel.
		/// </summary>
		private static string MESSAGETITLE;
		private static string ERRORTITLE;
		private static string INFOTITLE;
		private static string WARNINGTITLE;
		private static string OKBTN;
		private static string CANCELBTN;

		/// <summary> 各メニュー用のフリンジデータのクラス</summary>
		public class FringeData
		{
			/// <summary> フリンジメニューに表示する名前 </summary>
			private string name;
			/// <summary>
			/// Database field that the lower list's right column shows when this entry is chosen.
			/// FringeDateReset and FringeBtn_MenuSelect copy it into CurFringe and
			/// DownListMan.CurFringe.
			/// </summary>
			private	Property propertyID;
			/// <summary>
			/// Copied into DownListView.columns[2].attribute[1] and into FocusLineCol. It therefore
			/// decides whether the right column can be edited in place for this fringe.
			/// </summary>
			private bool canEdit;
			public FringeData(string fname , Property id,bool flag)
			{
				Name = fname;
				PropertyID = id;
				CanEdit = flag;
			}
			/// <summary>
			/// Shown as the right header label and matched by exact string against the chosen menu
			/// text in FringeBtn_MenuSelect. That loop takes the first entry whose name matches.
			/// </summary>
			public string Name
			{
				get{return name;}
				set{name = value;}
			}
			public Property PropertyID
			{
				get{return propertyID;}
				set{propertyID = value;}
			}
			public bool CanEdit
			{
				get{return canEdit;}
				set{canEdit = value;}
			}
		}
		/// <summary> フリンジ名リストと対応するフィールドリスト </summary>
		FringeData[][]	FringeMenu;

		/// <summary> 現在のタブ　アルバム,アーティスト,ジャンル </summary>
		ContentTab CurTab;
		/// <summary> 現在の上パネルの選択フォーカス </summary>
		int CurTopLine;
		/// <summary> タブ状態表記列挙型 </summary>
		enum ContentTab
		{
			/// <summary>
			/// The values double as tabView tab indexes (0 to 3) and as row indexes into
			/// FringeMenu. Their order must therefore match the tab names and the four fringe
			/// arrays built in the constructor.
			/// </summary>
			Album,
			Artist,
			Genre,
			All
		}
		/// <summary> 上リストのクリック状態表記列挙型 </summary>
		enum ClickObject
		{
			/// <summary>
			/// Delete uses this value on the album tab to choose between removing the selected
			/// album and removing the selected tracks.
			/// </summary>
			ALBUM,		// クリックしたのはアルバムリストや＋－ボタン
			TRACK		// クリックしたのは編集リスト
		}
		/// <summary> フリンジ列挙型 </summary>
		public enum Fringe
		{
			Title,
			Time,
			Artist,
			Genre
		}
		/// <summary> すべて表示するフリンジ処に出てくるグループID </summary>
		public	enum GroupID
		{
			/// <summary>
			/// DownListInit and ResetTopListData write these negative IDs into
			/// DownListView.ParentObjNo for the artist (-1), genre (-2) and all-tracks (-3) views.
			/// The drop and cut handlers compare ParentObjNo with them to tell group views apart
			/// from disc objects, which CutData and the drop handlers treat as non-negative IDs.
			/// </summary>
			AllArtists		= -1,
			AllGenres		= -2,
			AllTracks		= -3,
			AllProfiles		= -4
		};

		/// <summary> 実行中ダイアログ </summary>
		private AnimetionDlg			exedlg;
		/// <summary> 最後にクリックされたトラックのリストの行 </summary>
		private int LastClickTrack;
		/// <summary> 停止処理実行中ダイアログ </summary>
		private AnimetionDlg			exeStopdlg;
		/// <summary> スレッドコールバックに使用 </summary>
		private	ObjectCollection		AsyncProcCollect;
		/// <summary> スレッドコールバックに使用 </summary>
		private	ErrorCode		AsyncError;
		/// <summary> スレッドコールバックに使用 </summary>
		private	AutoResetEvent			AsyncErrorSetEvent;
		/// <summary> 実行・中止時の使用 </summary>
		private	bool					AsyncProcAbortF;
		/// <summary> 実行・中止時の使用 </summary>
		private	bool					AsyncStopProcF;
		/// <summary>
		/// Restarted on each lower-list click. Its tick loads the property list for LastClickTrack,
		/// so clicking quickly through tracks loads properties only once the clicks pause.
		/// </summary>
		private	System.Windows.Forms.Timer					DownLineSelectTime;
		/// <summary>
		/// Restarted on each top-list selection with a 100 ms interval. Its tick rebuilds the lower
		/// list for CurTopLine, so moving quickly through many rows rebuilds the lower list only
		/// for the last one.
		/// </summary>
		private	System.Windows.Forms.Timer					TopLineSelectTime;

		/// <summary>
		/// Clipped from shared sprite sheets once in the static constructor and reused by every
		/// instance. The A variants are drawn while the panel is active.
		/// </summary>
		private static Image MusicLibImageA;			// ミュージックライブラリーアクティブ
		private static Image MusicLibImageD;			// ミュージックライブラリー
		private static Image PropertyTitle;			// プロパティ
		private static Image PropertyTitleA;			// プロパティアクティブ
		private static Image TopBarImageD;			// 上部タブストリング
		private static Image TopBarImageA;			// 上部タブストリング　アクテイブ
		private static Image PropertyBarImage;	// 左下プロパティストリング
		private static Image PropertyBarImageA;		// 左下プロパティストリング　アクテイブ

		/// <summary>
		/// Sizes cached from the clipped images. They are used to build the bar drawers and to
		/// centre titles in the paint handlers.
		/// </summary>
		private static int TopBarImageH;									// TopBar高さ
		private static int PropertyBarImageH;								// PropertyBar高さ
		private static int MusicLibImageAW;									// MusicLibImageA 幅
		private static int MusicLibImageDW;									// MusicLibImageD 幅
		private static int PropertyTitleW;									// PropertyTitle 幅

		/// <summary>
		/// Tile used by KeywordTextBar to draw the frame behind the keyword box. StaticDataMake
		/// makes the frame half the tab width plus 40 px wide.
		/// </summary>
		private static Image KeywordTextBarImage;							// KeywordTextBar
		private static int KeywordTextBarImageH;							// KeywordTextBarImage 高さ
		private static Image KeywordIcon;									// KeyWordIcon
		private MnButton						KeywordClearBtn;			// キーワードクリアボタン
		/// <summary>
		/// The clear button's width as it was at construction. It is needed because TopPanel_Resize
		/// and KeywordTextBox_TextChanged set the button's Width to 0 while the keyword is empty
		/// and restore it from here.
		/// </summary>
		private int KeywordCleatBtnWidth;									// KeywordClearBtn幅
		/// <summary>
		/// Latest keyword text, updated on every change. Every top-list InitData call and the
		/// all-tracks filter read it, so tab switches use it even before the debounce timer fires.
		/// </summary>
		private string KeywordText = "";									// キーワードテンポラリー
		private MnImageLine						KeywordTextBar;				// スクリーンのキーワード枠
		private MnTextBox				KeywordTextBox;			// tabViewのキーワード入力ボックス
		private System.Windows.Forms.Timer				KeywordExecuteTimer;	// tabViewキーワード入力の際のタイマ

        /// <summary>
        /// Playlist ID passed in through SetPListPanel_TreeObjectID and handed on to the search
        /// dialog. It is -1 until that call is made.
        /// </summary>
        private int PListPanel_TreeObjectID = -1;                   // 上位画面からプレイリストIDを取得 

        /// <summary> 再生開始・停止した時に発生するイベントのハンドラ </summary>
        private PlayStopEventHandler playStopHandler;

		/// <summary>
		/// Runs once, before the first instance is created. It cuts the title, bar, keyword-frame
		/// and icon images out of resource sprite sheets and loads the dialog strings, so every
		/// instance shares the same Image objects and captions.
		/// </summary>
		static ContentPanel()
		{
			// ライブラリーアクティブイメージ
			Image tmpimg = MnResource.GetPicture("title_bar_e_png");
			Image tmpimg1 = MnResource.GetPicture("list_bar_e_png");
			MusicLibImageA = MnPaintLib.CreateClipImage(tmpimg,27,120,240,22);
			MusicLibImageAW = MusicLibImageA.Width;
			MusicLibImageD = MnPaintLib.CreateClipImage(tmpimg,27,96,240,22);
			MusicLibImageDW = MusicLibImageD.Width;
			// 上タブバーイメージ
			TopBarImageA = MnPaintLib.CreateClipImage(tmpimg,0,120,26,22);
			TopBarImageD = MnPaintLib.CreateClipImage(tmpimg,0,96,26,22);
			TopBarImageH = TopBarImageD.Height;

			// プロパティアクテイブストリング
			PropertyTitle = MnPaintLib.CreateClipImage(tmpimg1,704,0,88,22);
			PropertyTitleA = MnPaintLib.CreateClipImage(tmpimg1,704,22,88,22);
			PropertyTitleW = PropertyTitle.Width;
			PropertyBarImage = MnPaintLib.CreateClipImage(tmpimg1,0,48,26,22);
			PropertyBarImageA = MnPaintLib.CreateClipImage(tmpimg1,0,70,26,22);
			PropertyBarImageH = PropertyBarImage.Height;

			// キーワードバー
			Image tmpimg2 = MnResource.GetPicture("tripartition_png");
			KeywordTextBarImage = MnPaintLib.CreateClipImage(tmpimg2,80,0,26,24);
			KeywordTextBarImageH = KeywordTextBarImage.Height;
			Image tmpimg3 = MnResource.GetPicture("icon_png");
			KeywordIcon = MnPaintLib.CreateClipImage(tmpimg3,240,136,16,16);

			// ERRORTITLE is read from a CD-ripping resource key, but it serves as the caption of
			// every error box this class shows.
			MESSAGETITLE = MnResource.GetString("Message");
			ERRORTITLE = MnResource.GetString("CDRip_ErrTitle");
			WARNINGTITLE = MnResource.GetString("Warning_title");
			INFOTITLE = MnResource.GetString("Information_title");
			OKBTN = MnResource.GetString("Dlg_OK");
			CANCELBTN = MnResource.GetString("Dlg_Cancel");

		}

		/// <summary>
		/// Builds the panel in a fixed order. First come the event hookups to CDRipV and MLibV,
		/// then the top part from the MusicLibrary.xml layout (PartsMan), the three top lists with
		/// their scroll views and list managers, and the tab control and keyword box. Next come the
		/// lower part from the same XML (PartsMan2), the track list, the property list, the panel
		/// size limits, the album tab's fringe menu, the tab order, the tooltips and the two
		/// selection timers.
		/// </summary>
		public ContentPanel(MLibVirtual mvir,System.Windows.Forms.Form parent,NordaLio.MusicServer.Appli.NorvoLio.CDRip.CDRipVirtual cdripV) : base(parent)
		{
			CDRipV = cdripV;
			// Subscribed so that rips which create a disc refresh the top list. The handler may be
			// called from another thread, and in that case it re-invokes itself on TopPanel.
			CDRipV.CreateDisc += new NordaLio.MusicServer.Appli.NorvoLio.CDRip.CDRipVirtual.CreateDiscEventHandler(this.CDRipV_CreateDisc);

			MLibV = mvir;
			MLibV.DataUpdate += new NordaLio.MusicServer.Appli.NorvoLio.MusicLib.MLibVirtual.DataUpdateEventHandler(this.MLibV_DataUpdate);	// 追加　インポートの結果イベント
			// StatusChg reports playback status changes. MLibV_TrackStatus uses it to update the
			// play marks and the focus in the lower list.
			MLibV.StatusChg += new NordaLio.MusicServer.Appli.NorvoLio.MusicLib.MLibVirtual.StatusChgEventHandler(this.MLibV_TrackStatus);
			// 実行中ダイアログの初期化
			exedlg = new AnimetionDlg(MnResource.GetString("MusicLib_ExeDlgMsg"),"");
			// 停止処理中ダイアログの初期化
			exeStopdlg = new AnimetionDlg(MnResource.GetString("MusicLib_ExeDlgMsg"),MnResource.GetString("Dlg_Stop"));

			// 描画用の画像取得
			Image imglower = MnResource.GetPicture("tripartition_png");

			// 画面規定値及びデータ作成
			StaticDataMake();


			// 上タブリスナー追加
			TopPanel.Paint += new System.Windows.Forms.PaintEventHandler(TopPanel_Paint);
			// TopPanel_Resize does all the top-part layout, so controls created below get their
			// final sizes and positions only when the panel is resized.
			TopPanel.Resize += new System.EventHandler(TopPanel_Resize);

			// 描画情報をxmlファイルから読み込んで、設定する
			try
			{
				// The layout XML is opened once per panel section. Each stream is closed right
				// after its parts manager has read it.
				Stream strxml1 = MnResource.GetXml("MusicLibrary.xml");
				PartsMan = new NordaLio.MusicServer.Appli.NorvoLio.Common.MnPartsManager(TopPanel,strxml1,"TopPanel");
				strxml1.Close();
			}
			catch
			{
				// A failure here is only traced. The GetPartsObj calls that follow depend on
				// PartsMan having been created in this block.
				Trace.WriteLine("XMLファイルのOPENに失敗");
			}
			// 呼び出し元であるプレイリストパネルとの連携メニュー
			NewBtn = (MnButton)PartsMan.GetPartsObj("New");
			TrashBtn = (MnButton)PartsMan.GetPartsObj("Trash");
			MenuSel = (MnDropDown)PartsMan.GetPartsObj("MenuSel");
			NewBtn.MnButtonClickEvent += new System.EventHandler(Btn_MnButtonClickEvent);
			// Trash acts on its end event rather than on click. Btn_MnButtonEndEvent then puts its
			// look back to Normal.
			TrashBtn.MnButtonEndEvent += new System.EventHandler(Btn_MnButtonEndEvent);
			MenuSel.MenuSelect += new NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnDropDown.MenuSelectEventHandler(MenuBtn_MenuSelect);
			MenuSel.StrReflect = false;
			MenuSel.Combotext = null;
			MenuSel.DownButton.ButtonName = MnResource.GetString("Btn_Menu");
			MenuSel.ComboBox.Items.Clear();
			// The order of these eight entries is the contract with MenuBtn_MenuSelect, which
			// switches on the menu index 0 to 7. Inserting or reordering an item here shifts every
			// case there.
			string[] tmpitem = new string[8];
			tmpitem[0] = MnResource.GetString("Content_Menu_Trash");
			tmpitem[1] = MnResource.GetString("File_Menu_New");
			tmpitem[2] = MnResource.GetString("Content_Menu_CDDBSet");
			tmpitem[3] = MnResource.GetString("CDRip_Menu_ProxySet");
			tmpitem[4] = MnResource.GetString("CDRip_Menu_GetCDDBInfo");
			tmpitem[5] = MnResource.GetString("CDRip_Menu_GetCDTextInfo");
			tmpitem[6] = MnResource.GetString("Content_Menu_ConvertFormat");
			tmpitem[7] = MnResource.GetString("PList_Menu_Search");			
			MenuSel.MenuItems = tmpitem;

			// ミュージックタブのリストボックスを作成

			// Albumのリストのデフォルト描画
			AlbumList = new MnListView();
			// Album list: single selection, drops inserted between lines, and the shared
			// double-click handler that plays the lower list.
			AlbumList.LineMode = MnList.DispMode.LINE_FIRST;
			AlbumList.SelectOneF = true;
			AlbumList.InsertMode = MnListView.DropMode.Line;
			AlbumList.DragOverImage = MnPaintLib.CreateClipImage(imglower,144,163,26,20);
			AlbumList.BackColor = ColDef.PANEL_TOPBACK;			// 背景画像を塗りつぶすのに使います
			AlbumList.ListDrop += new NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnListView.ListDropEventHandler(this.AlbumList_ListDrop);
			// All three top lists share AlbumList_LineSelect. It uses only e.SelectLine, and
			// DownListInit decides from tabView.OnTab which collection the line refers to.
			AlbumList.LineSelect += new NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnListView.LineSelectEventHandler(AlbumList_LineSelect);
			AlbumList.ListTextChange += new NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnListView.ListTextChangeEventHandler(AlbumList_ListTextChange);
			
			AlbumList.BackDraw += new MnList.BackDrawEventHandler(AlbumList_BackDraw);
			AlbumList.DoubleClick += new MnListView.DoubleClickEventHandler(Mlib_List_DoubleClick);
			// The top-list scroll views get no parent control collection. They are handed to
			// tabView through TabObje further down.
			AlbumListScl = new MnVirtualScrollView(null,AlbumList,new Point(0,0));
			AlbumListScl.TabStop = false;
			AlbumListScl.SclObjWidth = 255;
			AlbumListScl.MouseAttach +=new NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnVirtualScrollView.MouseAttachEventHandler(Panel_MouseAttach);
			AlbumListScl.BackDraw += new MnVirtualScrollView.BackDrawEventHandler(AlbumListScl_BackDraw);
			// バー画像
				Image imgl = MnResource.GetPicture("scroll_png");
				// The same four scroll-bar pieces (top button, bottom button, bar and box) are
				// clipped again for each list, so every scroll bar gets its own Image objects.
				Image tmppic = MnPaintLib.CreateClipImage(imgl,60,0,12,40);
				AlbumListScl.VsclBar.TopBtnSet = tmppic;
				tmppic = MnPaintLib.CreateClipImage(imgl,72,0,12,40);
				AlbumListScl.VsclBar.BottomBtnSet = tmppic;
				tmppic = MnPaintLib.CreateClipImage(imgl,88,0,12,26);
				AlbumListScl.VsclBar.SclBarImage = tmppic;
				tmppic = MnPaintLib.CreateClipImage(imgl,104,0,12,26);
				AlbumListScl.VsclBar.SclBoxImage = tmppic;
				// スクロールの見え方
				AlbumListScl.VsclBar.BarUpDownMagin = 3;

			// 仮想化機構の準備
			AlbumListMan = new TopAlbumList(AlbumList,MLibV);

			// Artistのリストのデフォルト描画
			ArtistList = new MnListView();
			// Set up like AlbumList. Its drops go to ArtistList_ListDrop, which accepts only
			// tracks dragged out of the artist view.
			ArtistList.LineMode = MnList.DispMode.LINE_FIRST;
			ArtistList.SelectOneF = true;
			ArtistList.InsertMode = MnListView.DropMode.Line;
			ArtistList.DragOverImage = MnPaintLib.CreateClipImage(imglower,144,163,26,20);
			ArtistList.ListDrop += new NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnListView.ListDropEventHandler(this.ArtistList_ListDrop);
			ArtistList.BackDraw += new MnList.BackDrawEventHandler(ArtistList_BackDraw);
			ArtistList.BackColor = ColDef.PANEL_TOPBACK;			// 背景画像を塗りつぶすのに使います
			ArtistList.ListTextChange += new NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnListView.ListTextChangeEventHandler(ArtistList_ListTextChange);
			ArtistList.LineSelect += new NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnListView.LineSelectEventHandler(AlbumList_LineSelect);
			ArtistList.DoubleClick += new MnListView.DoubleClickEventHandler(Mlib_List_DoubleClick);
			ArtistListScl = new MnVirtualScrollView(null,ArtistList,new Point(0,0));
			ArtistListScl.TabStop = false;
			ArtistListScl.SclObjWidth = 255;
			ArtistListScl.MouseAttach +=new NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnVirtualScrollView.MouseAttachEventHandler(Panel_MouseAttach);
			ArtistListScl.BackDraw += new MnVirtualScrollView.BackDrawEventHandler(ArtistListScl_BackDraw);
			// バー画像
			tmppic = MnPaintLib.CreateClipImage(imgl,60,0,12,40);
			ArtistListScl.VsclBar.TopBtnSet = tmppic;
			tmppic = MnPaintLib.CreateClipImage(imgl,72,0,12,40);
			ArtistListScl.VsclBar.BottomBtnSet = tmppic;
			tmppic = MnPaintLib.CreateClipImage(imgl,88,0,12,26);
			ArtistListScl.VsclBar.SclBarImage = tmppic;
			tmppic = MnPaintLib.CreateClipImage(imgl,104,0,12,26);
			ArtistListScl.VsclBar.SclBoxImage = tmppic;
			// スクロールの見え方
			ArtistListScl.VsclBar.BarUpDownMagin = 3;

			// 仮想化機構の準備
			ArtistListMan = new TopArtistList(ArtistList,MLibV);

			// Genreのリストのデフォルト描画
			GenreList = new MnListView();
			// Set up like AlbumList. Its drops go to GenreList_ListDrop, which accepts only tracks
			// dragged out of the genre view.
			GenreList.LineMode = MnList.DispMode.LINE_FIRST;
			GenreList.SelectOneF = true;
			GenreList.InsertMode = MnListView.DropMode.Line;
			GenreList.DragOverImage = MnPaintLib.CreateClipImage(imglower,144,163,26,20);
			GenreList.ListDrop += new NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnListView.ListDropEventHandler(this.GenreList_ListDrop);
			GenreList.BackColor = ColDef.PANEL_TOPBACK;			// 背景画像を塗りつぶすのに使います
			GenreList.ListTextChange += new NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnListView.ListTextChangeEventHandler(GenreList_ListTextChange);
			GenreList.LineSelect += new NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnListView.LineSelectEventHandler(AlbumList_LineSelect);
			GenreList.BackDraw += new MnList.BackDrawEventHandler(GenreList_BackDraw);
			GenreList.DoubleClick += new MnListView.DoubleClickEventHandler(Mlib_List_DoubleClick);
			GenreListScl = new MnVirtualScrollView(null,GenreList,new Point(0,0));
			GenreListScl.TabStop = false;
			GenreListScl.SclObjWidth = 255;
			GenreListScl.MouseAttach +=new NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnVirtualScrollView.MouseAttachEventHandler(Panel_MouseAttach);
			GenreListScl.BackDraw += new MnVirtualScrollView.BackDrawEventHandler(GenreListScl_BackDraw);
			// バー画像
			tmppic = MnPaintLib.CreateClipImage(imgl,60,0,12,40);
			GenreListScl.VsclBar.TopBtnSet = tmppic;
			tmppic = MnPaintLib.CreateClipImage(imgl,72,0,12,40);
			GenreListScl.VsclBar.BottomBtnSet = tmppic;
			tmppic = MnPaintLib.CreateClipImage(imgl,88,0,12,26);
			GenreListScl.VsclBar.SclBarImage = tmppic;
			tmppic = MnPaintLib.CreateClipImage(imgl,104,0,12,26);
			GenreListScl.VsclBar.SclBoxImage = tmppic;
			// スクロールの見え方
			GenreListScl.VsclBar.BarUpDownMagin = 3;

			// 仮想化機構の準備
			GenreListMan = new TopGenreList(GenreList,MLibV);

			// Allのリストのデフォルト描画
			// List
			AllList = new MnListView();
			// Scrollbar
			AllListScl = new MnVirtualScrollView(null,AllList,new Point(0,0));
			// The all-tracks tab has no top list content. Its page starts at 0x0, and
			// TopPanel_Resize sets it back to 0x0 every time.
			AllListScl.Size = new Size(0,0);	// この時点ではTopがALLでない

			// Searchの部分のデフォルト描画
			tabView = new MnVirtualTabControl();
			// PanelLocation is set again further down. The later value (8,29) is the one in
			// effect.
			tabView.Location = new Point(7,56);
			tabView.PanelLocation = new Point(5,56);
			tabView.BackColor = ColDef.PANEL_TOPBACK;
			tabView.TabChange += new NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnVirtualTabControl.TabChangeEventHandler(tabView_TabChange);
			string[] tabnm = new string[4];
			tabnm[0] = MnResource.GetString("MusicLib_Tab0");
			tabnm[1] = MnResource.GetString("MusicLib_Tab1");
			tabnm[2] = MnResource.GetString("MusicLib_Tab2");
			tabnm[3] = MnResource.GetString("MusicLib_Tab3");
			tabView.TabName = tabnm;

			tabView.OnBarLeft = MnPaintLib.CreateClipImage(imglower,0,152,26,23);			// タブ ON状態 
				tabView.OnBarLeftFocus = MnPaintLib.CreateClipImage(imglower,0,176,26,23);      // タブ ON状態 focus
			tabView.OffBarLeft = MnPaintLib.CreateClipImage(imglower,0,104,26,23);			// タブ OFF状態
			tabView.OnBarCenter = MnPaintLib.CreateClipImage(imglower,32,152,26,23);		// タブ ON状態 
				tabView.OnBarCenterFocus = MnPaintLib.CreateClipImage(imglower,32,176,26,23);   // タブ ON状態 focus
			tabView.OffBarCenter = MnPaintLib.CreateClipImage(imglower,32,104,26,23);		// タブ OFF状態
			tabView.OnBarRight = MnPaintLib.CreateClipImage(imglower,64,152,26,23);			// タブ ON状態 
				tabView.OnBarRightFocus = MnPaintLib.CreateClipImage(imglower,64,176,26,23);    // タブ ON状態 focus
			tabView.OffBarRight= MnPaintLib.CreateClipImage(imglower,64,104,26,23);			// タブ OFF状態
			tabView.frameimg = MnPaintLib.CreateClipImage(imglower,0,64,26,26);			// タブ　フレーム
			tabView.shadowimg = MnPaintLib.CreateClipImage(imglower,0,91,26,8);			// タブ シャドウ
			// Starts on the album tab, matching CurTab, which is set near the end of the
			// constructor.
			tabView.OnTab = (int)ContentTab.Album;
			tabView.TabNum = 4;
			tabView.PanelLocation = new Point(8,29);
			// Pages are added in ContentTab order, so tab index n shows page n.
			ArrayList tabobjs = new ArrayList();
			tabobjs.Add(new MnVirtualTabControl.TabObjParam(true,AlbumListScl));
			tabobjs.Add(new MnVirtualTabControl.TabObjParam(true,ArtistListScl));
			tabobjs.Add(new MnVirtualTabControl.TabObjParam(true,GenreListScl));
			tabobjs.Add(new MnVirtualTabControl.TabObjParam(true,AllListScl));
			tabView.TabObje = tabobjs;
			TopPanel.Controls.Add(tabView);

			// キーワードバーデフォルト描画
			KeywordTextBox = new MnTextBox();
			KeywordTextBox.baseTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			KeywordTextBox.Size = new Size(150,18);										// TextBox領域の大きさ(スクリーンで確定)
			KeywordTextBox.BaseTextBoxSize = new Size(150,18);							// TextBox領域の大きさ(スクリーンで確定)
			KeywordTextBox.Font = TopPanel.Font;										// 表示フォント
			KeywordTextBox.BackColor = Color.White;										// 表示色
			KeywordTextBox.Location = new Point(7,31);									// TextBox位置(スクリーンで確定)
			KeywordTextBox.TextAlign = HorizontalAlignment.Left;						// 文字左寄せ
			KeywordTextBox.TabStop = false;	
			// Each text change restarts KeywordExecuteTimer. The lists are refiltered in
			// KeywordTextBox_Timer once typing has paused for 500 ms.
			KeywordTextBox.MnTextChangedEvent += new System.EventHandler(this.KeywordTextBox_TextChanged);
			KeywordTextBox.TextBoxEditFinish+=new MnTextBox.TextBoxEditFinishEventHander(KeywordTextBox_TextBoxEditFinish);
			TopPanel.Controls.Add(KeywordTextBox);
			// キーワードバーに付随するボタンデフォルト描画
			KeywordClearBtn = (MnButton)PartsMan.GetPartsObj("KeywordClear");	// クリアボタン(スクリーンで確定)
			// The width is saved before the button is hidden, because later code sets Width to 0
			// while the keyword is empty.
			KeywordCleatBtnWidth = KeywordClearBtn.Width;
			KeywordClearBtn.Visible = false;
			KeywordClearBtn.MnButtonClickEvent += new System.EventHandler(KeywordClearBtn_MnButtonClickEvent);

			// The layout XML also defines a Search button. It is taken off TopPanel here, and
			// searching is driven only by the keyword timer.
			TopPanel.Controls.Remove((MnButton)PartsMan.GetPartsObj("Search"));
			// キーワード入力タイマ　ミリセカンド設定
			KeywordExecuteTimer = new System.Windows.Forms.Timer();
			KeywordExecuteTimer.Interval = KEYWORD_TIMER_INTERVAL;
			KeywordExecuteTimer.Tick += new System.EventHandler(this.KeywordTextBox_Timer);

			// 下部パネルパーツ作成
			DownPanel.Paint += new System.Windows.Forms.PaintEventHandler(DownPanel_Paint);
			// DownPanel_Resize lays out the double header, the fringe drop-downs and the track
			// list, and recomputes the column widths.
			DownPanel.Resize += new EventHandler(DownPanel_Resize);
			try
			{
				Stream strxml2 = MnResource.GetXml("MusicLibrary.xml");
				PartsMan2 = new NordaLio.MusicServer.Appli.NorvoLio.Common.MnPartsManager(DownPanel,strxml2,"DownPanel");
				strxml2.Close();
			}
			catch
			{
				Trace.WriteLine("XMLファイルのOPENに失敗");
			}
			// FringeSel and FringeSelA are two copies of the right-column chooser. Panel_Enter and
			// Panel_Leave show only one at a time, and both share one handler and one item list.
			FringeSel = (MnDropDown)PartsMan2.GetPartsObj("FringeSel");
            FringeSelA = (MnDropDown)PartsMan2.GetPartsObj("FringeSelA");
			FringeSel.StrReflect = false;
			FringeSel.Combotext = null;
			FringeSel.TabStop = false;
			FringeSelA.StrReflect = false;
			FringeSelA.Combotext = null;
			FringeSel.MenuSelect+=new MnDropDown.MenuSelectEventHandler(FringeBtn_MenuSelect);
			FringeSelA.MenuSelect+=new MnDropDown.MenuSelectEventHandler(FringeBtn_MenuSelect);

			// Inactive and active copies of the select-all toggle. The click handler copies the
			// clicked copy's state into the other one, and AllBtnReset sets both together.
			AllBtn = (MnOnOffButton)PartsMan2.GetPartsObj("All");
			AllBtnA = (MnOnOffButton)PartsMan2.GetPartsObj("AllActive");
			DownPanel.Controls.Add(AllBtn);
			DownPanel.Controls.Add(AllBtnA);
			AllBtnA.Visible = true;
			AllBtn.MnButtonClickEvent += new System.EventHandler(OnOffBtn_MnBtnClickEvent);
			AllBtnA.MnButtonClickEvent += new System.EventHandler(OnOffBtn_MnBtnClickEvent);
			AllBtn.TabStop = false;		// スクロールビューに含まれてないので

			// ダブルフォルダーボタンの書きかえ
			Image imgb = MnResource.GetPicture("list_bar_e_png");
			// Two-part header over the lower list. The left half sorts by title and the right half
			// by the current fringe column. The split between the halves drives the widths of
			// columns 1 and 2.
			DoubleBtn = new MnDoubleBarBtn();
			DoubleBtn.Size = new Size(300,22);
			DoubleBtn.Location = new Point(48,0);
			DoubleBtn.LeftBtnWidth = 200;
			DoubleBtn.LeftBtnName = MnResource.GetString("FileHDDM_Titile");
			DoubleBtn.RightBtnName = MnResource.GetString("Search_ARTIST");
			DoubleBtn.BarImg = MnPaintLib.CreateClipImage(imgb,220,0,26,132);
			DoubleBtn.BarImgA = MnPaintLib.CreateClipImage(imgb,84,0,26,132);
			DoubleBtn.UpImg = MnPaintLib.CreateClipImage(imgb,265,0,8,132);
			DoubleBtn.UpImgA = MnPaintLib.CreateClipImage(imgb,129,0,8,132);
			DoubleBtn.DownImg = MnPaintLib.CreateClipImage(imgb,256,0,8,132);
			DoubleBtn.DownImgA = MnPaintLib.CreateClipImage(imgb,120,0,8,132);
			DoubleBtn.NomalImg = MnPaintLib.CreateClipImage(imgb,229,0,8,132);
			DoubleBtn.NomalImgA = MnPaintLib.CreateClipImage(imgb,93,0,8,132);
			DoubleBtn.LeftSortVisibleF = true;
			DoubleBtn.RightSortVisibleF = true;
			// Both halves cycle through three states. The state-change handlers map NOMAL to
			// ascending and DOWN to descending, and any other state clears the sort and reloads
			// the list.
			DoubleBtn.LeftThreeTimesToggleF = true;					// 回数指定
			DoubleBtn.RightThreeTimesToggleF  =  true;				// 回数指定
			DoubleBtn.LeftBtnSortStatus = MnDoubleBarBtn.SortBtnStatus.NOMAL;
			DoubleBtn.RightBtnSortStatus = MnDoubleBarBtn.SortBtnStatus.NOMAL;
			DownPanel.Controls.Add(DoubleBtn);
			DoubleBtn.BtnSizeChange+=new MnDoubleBarBtn.BtnSizeChangeEventHandler(DoubleBtn_BtnSizeChange);
			DoubleBtn.LeftStastuChange+=new NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnDoubleBarBtn.LeftStastuChangeEventHandler(this.DoubleBtn_LeftStastuChange);
			DoubleBtn.RightStastuChange+=new NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnDoubleBarBtn.RightStastuChangeEventHandler(this.DoubleBtn_RightStastuChange);

			// 下部部分　リストボックスデフォルト描画
			// List
			DownListView = new MnListView();
			DownListView.LineMode = MnList.DispMode.LINE_FIRST;
			DownListView.ListTextChange +=new NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnListView.ListTextChangeEventHandler(this.DownListView_ListTextChange);
			
			DownListView.DoubleClick +=new MnListView.DoubleClickEventHandler(this.DownListView_DoubleClick);
			DownListView.AllSelect +=new NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnListView.AllSelectEventHandler(this.DownListView_AllSelect);
			DownListView.LineSelect +=new NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnListView.LineSelectEventHandler(this.DownListView_LineSelect);
			DownListView.ListDrop +=new NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnListView.ListDropEventHandler(this.DownListView_DragDrop);
			// Scrollbar
			DownSclView = new MnVirtualScrollView(DownPanel.Controls,DownListView,new Point(3,28));
			DownSclView.TabStop = false;
			DownSclView.MouseAttach +=new NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnVirtualScrollView.MouseAttachEventHandler(Panel_MouseAttach);
			// バー画像
			tmppic = MnPaintLib.CreateClipImage(imgl,60,0,12,40);
			DownSclView.VsclBar.TopBtnSet = tmppic;
			tmppic = MnPaintLib.CreateClipImage(imgl,72,0,12,40);
			DownSclView.VsclBar.BottomBtnSet = tmppic;
			tmppic = MnPaintLib.CreateClipImage(imgl,88,0,12,26);
			DownSclView.VsclBar.SclBarImage = tmppic;
			tmppic = MnPaintLib.CreateClipImage(imgl,104,0,12,26);
			DownSclView.VsclBar.SclBoxImage = tmppic;
			// スクロールの見え方
			DownSclView.VsclBar.BarUpDownMagin = 3;

			// 縞模様リスナー追加
			DownListView.BackDraw += new MnList.BackDrawEventHandler(ControlDownPanelPaint);
			DownSclView.VsclBar.BackDraw += new MnVScrollBar.BackDrawEventHandler(ControlDownPanelPaintScl);
			// 見えてるスクロール位置の通知
			DownSclView.VsclBar.ScrollChange+=new MnVScrollBar.ScrollChangeEventHandler(VsclBar_ScrollChange);

			// 仮想化機構の準備
			DownListMan = new DownList(DownListView,MLibV);
			// DownListMan raises DataListInvalidate around its rebuilds. The handler turns
			// painting of the list and its scroll bar on or off from InitDataListUPdateing.
			DownListMan.DataListInvalidate += new DownList.DownPanelUpdateEventHandler(DownListMan_DataListInvalidate);

			// 下リストのコンテキストメニュー
			MenuItem[] contextMenu = new MenuItem[2];
			// Item 0 is Paste and item 1 is Cut. listContext_Popup enables them by these
			// positions, so the order must stay as it is.
			string context1 = MnResource.GetString("TreeMenu_Paste");
			contextMenu[0] = new MenuItem(context1);
			contextMenu[0].Click += new EventHandler(Paste_Click);
			context1 = MnResource.GetString("TreeMenu_Cut");
			contextMenu[1] = new MenuItem(context1);
			contextMenu[1].Click += new EventHandler(Cut_Click);
			ContextMenu lconBoxContext = new ContextMenu(contextMenu);
			lconBoxContext.Popup += new EventHandler(listContext_Popup);
			DownListView.RightClickMenu = lconBoxContext;

			// 左下のカバーのデフォルト描画
			PropertyPanel.Paint += new PaintEventHandler(PropertyPanel_Paint);
			PropertyPanel.Resize += new System.EventHandler(PropertyPanel_Resize);
			// Read-only property list for the last clicked track. Drops are off, and its only
			// context menu entry copies the selected row.
			ProListView = new MnListView();
			ProListView.AllowDrop = false;
			ProListView.LineMode = MnList.DispMode.LINE_FIRST;
			ProListView.TabStop = false;
			// Scrollbar
			ProSclView = new MnVirtualScrollView(PropertyPanel.Controls,ProListView,new Point(7,28));
			ProSclView.TabStop = false;
			ProSclView.SclObjWidth = 255;
			ProSclView.MouseAttach +=new NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnVirtualScrollView.MouseAttachEventHandler(Panel_MouseAttach);
			// バー画像
			tmppic = MnPaintLib.CreateClipImage(imgl,120,0,12,40);
			ProSclView.VsclBar.TopBtnSet = tmppic;
			tmppic = MnPaintLib.CreateClipImage(imgl,132,0,12,40);
			ProSclView.VsclBar.BottomBtnSet = tmppic;
			tmppic = MnPaintLib.CreateClipImage(imgl,148,0,12,26);
			ProSclView.VsclBar.SclBarImage = tmppic;
			tmppic = MnPaintLib.CreateClipImage(imgl,164,0,12,26);
			ProSclView.VsclBar.SclBoxImage = tmppic;
			// スクロールの見え方
			ProSclView.VsclBar.BarUpDownMagin = 3;

			// 縞模様リスナー追加
			ProListView.BackDraw += new MnList.BackDrawEventHandler(ControlPRopPanelPaint);
			ProSclView.VsclBar.BackDraw += new MnVScrollBar.BackDrawEventHandler(ControlPRopPanelPaintScl);

			// 仮想化機構の準備
			ProListMan = new PropertyList(ProListView);

			// 左下リストのコンテキストメニュー
			MenuItem[] contextMenu1 = new MenuItem[1];
			string context2 = MnResource.GetString("TreeMenu_Copy");
			contextMenu1[0] = new MenuItem(context2);
			contextMenu1[0].Click += new EventHandler(Copy_Click);
			ContextMenu prbContext = new ContextMenu(contextMenu1);
			ProListView.RightClickMenu = prbContext;

			// Defaultのタブ設定
			CurFringe = Property.Duration;
			// Duration is the first fringe of every tab, so the starting column matches
			// FringeMenu[Album][0] and is also the fallback in FringeDateReset.
			DownListMan.CurFringe = CurFringe;
			// Minimum and default heights of the three sub-panels, handed to the base class.
			// TopPanelSizeSet keeps the lower panel from going below DownPanelHMin.
			TopPanelHMin = 182;
			DownPanelHMin = 90;
			PropPanelHMin = 90;
			// 描画を始める直前の高さ設定
			TopPanelHDef = 260;
			DownPanelHDef = 200;
			PropPanelHDef = 200;


			// フリンジメニューの初期化
			// フリンジメニュー名の列挙
			string fring1 = MnResource.GetString("Search_TRACK");
			string fringgenre = MnResource.GetString("MusicLib_MenuGenre");
			string fringartist = MnResource.GetString("MusicLib_MenuArtist");
			string fringtime = MnResource.GetString("MusicLib_MenuTime");
			string fringalname = MnResource.GetString("MusicLib_MenuAlbumName");
			
			// One fringe array per ContentTab value, in enum order. Each tab leaves out the
			// property its own top list groups by; for example, the album tab has no album-name
			// entry. Duration is always first and never editable, while artist and genre can be
			// edited.
			FringeMenu = new FringeData[][]
							 {
								 new FringeData[]
								 {
									 new FringeData(fringtime,Property.Duration,false),
									 new FringeData(fringartist,Property.Artist1,true),
									 new FringeData(fringgenre,Property.Genre,true)
								 },
								 new FringeData[]
								 {
									 new FringeData(fringtime,Property.Duration,false),
									 new FringeData(fringalname,Property.DiscName,false),
									 new FringeData(fringgenre,Property.Genre,true)
								 },
								 new FringeData[]
								 {					
									 new FringeData(fringtime,Property.Duration,false),
									 new FringeData(fringalname,Property.DiscName,false),
									 new FringeData(fringartist,Property.Artist1,true)
								 },
								 new FringeData[]
								 {					
									 new FringeData(fringtime,Property.Duration,false),
									 new FringeData(fringalname,Property.DiscName,false),
									 new FringeData(fringartist,Property.Artist1,true),
									 new FringeData(fringgenre,Property.Genre,true)
								 }
							 };
			CurTab = ContentTab.Album;
			FringeMenuSet(FringeMenu[(int)CurTab]);

			// The same column setup that FringeDateReset and FringeBtn_MenuSelect perform. The
			// chosen fringe's CanEdit flag both allows editing of column 2 and sets FocusLineCol.
			DownListView.columns[2].attribute[1] = FringeMenu[(int)CurTab][0].CanEdit;
			if(FringeMenu[(int)CurTab][0].CanEdit == true)
			{
				DownListView.FocusLineCol = true;
			}
			else
			{
				DownListView.FocusLineCol = false;
			}
			// Doubleフォルダーの名前選択
			DoubleBtn.LeftBtnName = fring1;
			DoubleBtn.RightBtnName = FringeMenu[(int)CurTab][0].Name;


			// TabIndexの定義
			int tempindex = 0;
			// The tab order runs top to bottom: keyword box, clear button, tabs, New, Trash, Menu,
			// select-all, header, fringe chooser, track list, property list.
			KeywordTextBox.TabIndex = tempindex;++tempindex;
			KeywordClearBtn.TabIndex = tempindex;++tempindex;
			tabView.TabIndex = tempindex;++tempindex;	// 今入っているコントロールの中から
			NewBtn.TabIndex = tempindex;++tempindex;
			TrashBtn.TabIndex = tempindex;++tempindex;
			MenuSel.TabIndex = tempindex;++tempindex;
			AllBtnA.TabIndex = tempindex;++tempindex;
			DoubleBtn.TabIndex = tempindex;++tempindex;
			FringeSelA.TabIndex = tempindex;++tempindex;
			DownSclView.TabIndex = tempindex;++tempindex;	// スクロールの方にTabIndexセットするとリストにフォーカスが来るらしい
			ProSclView.TabIndex = tempindex;++tempindex;	// スクロールの方にTabIndexセットするとリストにフォーカスが来るらしい


			// ツールチップ
			ScreenTool = new ToolTip();
			ScreenTool.SetToolTip(NewBtn,MnResource.GetString("Tool_New"));
			ScreenTool.SetToolTip(TrashBtn,MnResource.GetString("Tool_Trash"));
			ScreenTool.SetToolTip(MenuSel.DownButton,MnResource.GetString("Tool_Menu"));
			ScreenTool.SetToolTip(FringeSelA.DownButton,MnResource.GetString("Tool_Fringe"));
            ScreenTool.SetToolTip(FringeSel.DownButton, MnResource.GetString("Tool_Fringe"));
            ScreenTool.SetToolTip(AllBtnA, MnResource.GetString("Tool_All"));
            ScreenTool.SetToolTip(AllBtn, MnResource.GetString("Tool_All"));
            ScreenTool.SetToolTip(KeywordClearBtn, MnResource.GetString("Tool_SearchClear"));
            // LastClickTrack 0 means no track row is remembered. Real rows are numbered from 1.
            LastClickTrack = 0;
			DownLineSelectTime = new System.Windows.Forms.Timer();
			DownLineSelectTime.Interval = KEYWORD_TIMER_INTERVAL;
			DownLineSelectTime.Tick += new System.EventHandler(DownLineSelectTime_Tick);
			TopLineSelectTime = new System.Windows.Forms.Timer();
			// Top-list selections wait only 100 ms, against 500 ms for lower-list clicks.
			TopLineSelectTime.Interval = 100;
			TopLineSelectTime.Tick += new System.EventHandler(TopLineSelectTime_Tick);
		}

		/// <summary> 
		/// レイアウト定数　及び　画像　　
		/// </summary>
		private void StaticDataMake()
		{
			// topbar 
			Rectangle droprectangle = new Rectangle(0,0,TopPanel.Width,TopBarImageH);
			// Rebuilds the bar drawers with the current TopPanel width. The resize handlers call
			// it on every resize, so the bars always span the panel.
			TopBar = new MnImageLine(TopBarImageD,new Size(8,TopBarImageH),droprectangle,MnImageLine.DrawDirection.Horizon);
			TopBarA = new MnImageLine(TopBarImageA,new Size(8,TopBarImageH),droprectangle,MnImageLine.DrawDirection.Horizon);
			droprectangle = new Rectangle(0,0,TopPanel.Width,PropertyBarImageH);
			PropertyBar = new MnImageLine(PropertyBarImage,new Size(8,PropertyBarImageH),droprectangle,MnImageLine.DrawDirection.Horizon);
			PropertyBarA = new MnImageLine(PropertyBarImageA,new Size(8,PropertyBarImageH),droprectangle,MnImageLine.DrawDirection.Horizon);
			// The constructor calls this before tabView exists, so that first call skips the
			// keyword frame. The later calls from the resize handlers build it from the tab width.
			if(tabView != null)		// nullで呼び出される場合の対策
			{
                // The frame is half the tab width plus 40 px wide. For example, a 386-px tab gives
                // 193 + 40 = 233 px, and TopPanel_Resize fits the text box and clear button inside
                // that.
                droprectangle = new Rectangle(7, 27, tabView.Width / 2 + 40, KeywordTextBox.Height);
				KeywordTextBar = new MnImageLine(KeywordTextBarImage,new Size(8,KeywordTextBarImageH),droprectangle,MnImageLine.DrawDirection.Horizon);
			}
		}
		#region virtual関数読み替え
		/// <summary>
		/// After the base painting, draws the title bar in the active or inactive style depending
		/// on ActiveF, centring the title image. For example, a 500-px panel and a 240-px image put
		/// the image at x = 130. The keyword frame and its search icon are drawn on top.
		/// </summary>
		protected override  void TopPanel_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			base .TopPanel_Paint(sender, e);
			// タイトルバー
			if(ActiveF == true)
			{
				TopBarA.LinePaint(e);
				e.Graphics.DrawImage(MusicLibImageA,(TopPanel.Width - MusicLibImageAW)/2,0);
			}
			else
			{
				TopBar.LinePaint(e);
				e.Graphics.DrawImage(MusicLibImageD,(TopPanel.Width - MusicLibImageDW)/2,0);
			}
			// キーワード入力欄の枠を描く
			KeywordTextBar.LinePaint(e);

			// キーワードアイコン
			e.Graphics.DrawImage(KeywordIcon,KeywordTextBar.DrawRect.Left+4,KeywordTextBar.DrawRect.Top+4);
		}
		/// <summary>
		/// Only delegates to the base class. The lower list's stripes are drawn through
		/// ControlDownPanelPaint, which is hooked to the list's BackDraw.
		/// </summary>
		protected override  void DownPanel_Paint(object sender, PaintEventArgs e)
		{
			base.DownPanel_Paint (sender, e);
			
		}
		// パネルペイント
		protected override void PropertyPanel_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// Uses the same active/inactive scheme as TopPanel_Paint and centres the property
			// title within the property panel's width.
			base.PropertyPanel_Paint (sender, e);
			// タイトルバー
			if(ActiveF == true)
			{
				PropertyBarA.LinePaint(e);
				e.Graphics.DrawImage(PropertyTitleA,(PropertyPanel.Width - PropertyTitleW)/2,0);
			}
			else
			{
				PropertyBar.LinePaint(e);
				e.Graphics.DrawImage(PropertyTitle,(PropertyPanel.Width - PropertyTitleW)/2,0);
			}

		}
		#endregion

		#region パネルペイント処理
		// 領域変更
		private void TopPanel_Resize(object sender, System.EventArgs e)
		{
			// エディット領域の終了
			AlbumList.EditFinishEnd();
			// In-place edits are ended before the lists are resized under them.
			ArtistList.EditFinishEnd();
			GenreList.EditFinishEnd();
			// ボタン位置変更
			if(AllTabF ==false)
			{
				// The buttons are anchored 157, 127 and 97 px from the right edge. They sit 37 px
				// above the bottom normally, and 31 px above it on the all-tracks tab, where the
				// top panel is collapsed.
				NewBtn.Location = new Point(TopPanel.Width - 157,TopPanel.Height-37);
				TrashBtn.Location = new Point(TopPanel.Width - 127,TopPanel.Height-37);
				MenuSel.Location = new Point(TopPanel.Width - 97,TopPanel.Height-37);
			}
			else
			{
				NewBtn.Location = new Point(TopPanel.Width - 157,TopPanel.Height-31);
				TrashBtn.Location = new Point(TopPanel.Width - 127,TopPanel.Height-31);
				MenuSel.Location = new Point(TopPanel.Width - 97,TopPanel.Height-31);
			}
			// タブ領域拡張
			if(AllTabF == false)
			{
				// Normally the tab area is the panel height minus 98, so a 260-px panel gives 162.
				// On the all-tracks tab it shrinks to the 31-px tab strip.
				tabView.Size = new Size(TopPanel.Width - 14,TopPanel.Height - 98);
			}
			else
			{
				tabView.Size = new Size(TopPanel.Width - 14,31);
			}
			// TabOBjのサイズ調整
			AllListScl.Size = new Size(0,0);
			AllList.Size = new Size(0,0);
			AlbumListScl.Size = new Size(TopPanel.Width - 14 - 6 - 4 - 2,tabView.Height - 23 - 9 - 3);
			AlbumList.Size = new Size(TopPanel.Width - 14 - 6 - 4 - 2,tabView.Height - 23 - 9 - 3);
			GenreListScl.Size = new Size(TopPanel.Width - 14 - 6 - 4 - 2,tabView.Height - 23 - 9 - 3);
			GenreList.Size = new Size(TopPanel.Width - 14 - 6 - 4 - 2,tabView.Height - 23 - 9 - 3);
			ArtistListScl.Size = new Size(TopPanel.Width - 14 - 6 - 4 - 2,tabView.Height - 23 - 9- 3);
			ArtistList.Size = new Size(TopPanel.Width - 14 - 6 - 4 - 2,tabView.Height - 23 - 9- 3);
			// The clear button sits at the right end of the keyword frame: the tab's X, plus half
			// the tab width, plus 40, minus the button's own width and 4 px.
			KeywordClearBtn.Location = new Point(tabView.Location.X+tabView.Width/2 + 40 - KeywordCleatBtnWidth - 4,KeywordClearBtn.Location.Y);
			// While the keyword is empty, the clear button gets zero width so the text box can
			// take its space.
			if(KeywordTextBox.Text.Equals(""))
			{
				KeywordClearBtn.Width = 0;
			}
			else
			{
				KeywordClearBtn.Width = KeywordCleatBtnWidth;
			}
            // The text box width is the frame width minus the icon, the clear button and 9 px. For
            // example, a 386-px tab with a 16-px icon and no button gives 193 + 40 - 16 - 0 - 9 =
            // 208.
            KeywordTextBox.Width = tabView.Width / 2 + 40 - KeywordIcon.Width - KeywordClearBtn.Width - 9;
			KeywordTextBox.Location = new Point(12+KeywordIcon.Width,KeywordTextBox.Location.Y);
            KeywordTextBox.BaseTextBoxSize = new Size(tabView.Width/2 + 40 - KeywordIcon.Width - KeywordClearBtn.Width - 9, KeywordTextBox.Height);
            
			////Position
			StaticDataMake();
			// columns[1]幅調整
			AlbumList.columns[1].width = AlbumListScl.Width - (AlbumList.columns[0].width + AlbumList.columns[2].width  + 20);
			ArtistList.columns[1].width = ArtistListScl.Width - (ArtistList.columns[0].width + ArtistList.columns[2].width + 20);
			GenreList.columns[1].width = GenreListScl.Width - (GenreList.columns[0].width + GenreList.columns[2].width  + 20);
			// 再描画
			TopPanel.Invalidate();
			DownPanel.Invalidate();
			tabView.Invalidate();
		}
		// 右下パネルのリサイズ操作の通知
		private void DownPanel_Resize(object sender, EventArgs e)
		{
			// Ends any open edit in the track list before its size changes.
			DownListView.EditFinishEnd();
			// The list fills the panel minus 10 px of width and 38 px of height. The header spans
			// everything except the fringe chooser, which is pinned to the right edge.
			DownSclView.Size = new Size(DownPanel.Width - 6 -4,DownPanel.Height - 38);
			DownListView.Size = new Size(DownPanel.Width - 6 -4,DownPanel.Height - 38);
			DoubleBtn.Size = new Size(DownPanel.Width - FringeSel.Width,22);
			DoubleBtn.Location = new Point(0,0);
			FringeSel.Location = new Point(DownPanel.Width - FringeSel.Width,0);
			// プロパティ表示位置
			FringeSelA.Location = new Point(DownPanel.Width - FringeSel.Width,0);
			////Position
			StaticDataMake();
			// Column 1 lines up under the left header half and column 2 under the right half. For
			// example, a 300-px header, a 200-px left half, a 28-px column 0 and a 60-px chooser
			// give column 1 = 200 - 28 + 3 - 7 = 168 and column 2 = 300 - 200 - 60 + 30 = 70.
			DownListView.columns[1].width = DoubleBtn.LeftBtnWidth - DownListView.columns[0].width + 3 - 7;
			DownListView.columns[2].width = DoubleBtn.Size.Width - DoubleBtn.LeftBtnWidth - FringeSel.Width + 30;


			// 最下部Bar
			ControlStaticDataMakeDown(DownSclView.Height,DownSclView.Width);
			// The base helpers are given the new list and scroll-bar sizes, which the stripe
			// painters of the lower list use.
			ControlStaticDataMakeDownScl(DownSclView.VsclBar.Height,DownSclView.VSclBarWidth);

			// 再描画
			DownPanel.Invalidate();
			PropertyPanel.Invalidate();
		}
		// 左下パネルのリサイズ操作の通知
		private void PropertyPanel_Resize(object sender, EventArgs e)
		{
			// The property list fills the panel minus 14 px of width and 34 px of height. Its
			// value column takes the rest after column 0 and a 20-px margin.
			ProSclView.Size = new Size(PropertyPanel.Width - 6 - 8,PropertyPanel.Height - 34);
			ProListView.Size = new Size(PropertyPanel.Width - 6 - 8,PropertyPanel.Height - 34);
			//Position
			StaticDataMake();
			// Propで使用している横幅を設定　この時はPropertyしか表示されないので共用で
			ProListView.columns[1].width = ProListView.Width - (ProListView.columns[0].width + 20);
			// 最下部Bar
			ControlStaticDataMakeProp(ProSclView.Height,ProSclView.Width);
			ControlStaticDataMakePropScl(ProSclView.VsclBar.Height,ProSclView.VSclBarWidth);
			// 再描画
			DownPanel.Invalidate();
			PropertyPanel.Invalidate();
		}
		#endregion パネルペイント処理
		#region リストアイテムクリック
		/// <summary>
		/// Dispatches the transport buttons by name to MLibV. Play, PlayD and, when nothing is
		/// playing, Pause first make the lower list's tracks current through SetCurrentTracks.
		/// Prev, Stop, FF and Rew act on whatever collection is already current. retflag only
		/// decides whether a stop notification is needed.
		/// </summary>
		public void RunButtonClick(object sender,NordaLio.MusicServer.Appli.NorvoLio.PanelCommon.RunBtnPanel.BtnClickEventArgs e)
		{
			// 戻り値チェック用
			bool retflag = false;
			switch(e.BtnName)
			{
				case "Play":	// 再生
					// With no row selected, the last clicked row is checked instead. If
					// LastClickTrack is 3, tracks[2] is read, and a track whose Existance is 0
					// stops the command without playing.
					SetCurrentTracks();
					ArrayList playLines;
					DownListView.GetSelectline(out playLines);
					if(playLines.Count == 0 && LastClickTrack > 0)
					{
						TrackCollection tracks = DownListMan.CurrentTracks;
						if(tracks == null)
						{
							break;
						}
						ObjectItem tmpItem = tracks[LastClickTrack - 1];
						if(tmpItem.Existance == 0)
						{
							break;
						}
					}
					// PlayClick receives the selected rows, which may be empty. If it fails, the
					// row marks are reset, and if the current collection ended up Stopped,
					// PlayStop is raised so listeners learn that playback has ended.
					retflag = MLibV.PlayClick(playLines);
					if(retflag == false)
					{
						DownListMan.ResetStatus();
						// 再生できず停止状態になったときは停止を通知する
						if(MLibV.Mlib.CurrentTrackCollection != null && MLibV.Mlib.CurrentTrackCollection.Status == PlayStatus.Stopped)
						{
							OnPlayStop(new PlayStopEventArgs());
						}
					}
					break;
				// Raised by a double-click in the lower list. It goes through the same checks as
				// Play and differs only in the extra true argument passed to PlayClick.
				case "PlayD":
					SetCurrentTracks();
					ArrayList playDLines;
					DownListView.GetSelectline(out playDLines);
					if(playDLines.Count == 0 && LastClickTrack > 0)
					{
						TrackCollection tracks = DownListMan.CurrentTracks;
						if(tracks == null)
						{
							break;
						}
						ObjectItem tmpItem = tracks[LastClickTrack - 1];
						if(tmpItem.Existance == 0)
						{
							break;
						}
					}
					retflag = MLibV.PlayClick(playDLines,true);
					if(retflag == false)
					{
						DownListMan.ResetStatus();
						// 再生できず停止状態になったときは停止を通知する
						if(MLibV.Mlib.CurrentTrackCollection != null && MLibV.Mlib.CurrentTrackCollection.Status == PlayStatus.Stopped)
						{
							OnPlayStop(new PlayStopEventArgs());
						}
					}

					break;
				case "Next":	// 次の曲を再生
					SetCurrentTracks();
					retflag = MLibV.NextClick();
					DownListView.EditFinishEnd();
					break;
				case "Prev":	// 前の曲を再生
					retflag = MLibV.PrevClick();
					DownListView.EditFinishEnd();
					break;
				// The shown tracks are made current only when nothing is playing. Pausing during
				// playback therefore acts on the collection that is playing, even if another list
				// is shown.
				case "Pause":	// 一時停止
					// 選択行を取得
					if((MLibV.CurrentTracks == null) || (MLibV.CurrentTracks.Status != PlayStatus.Playing))
					{
						SetCurrentTracks();
					}
					ArrayList pauseLines;
					DownListView.GetSelectline(out pauseLines);
					if(pauseLines.Count == 0 && LastClickTrack > 0)
					{
						TrackCollection tracks = DownListMan.CurrentTracks;
						if(tracks == null)
						{
							break;
						}
						ObjectItem tmpItem = tracks[LastClickTrack - 1];
						if(tmpItem.Existance == 0)
						{
							break;
						}
					}
					retflag = MLibV.PauseClick(pauseLines);
					break;
				// PlayStop is raised only when StopClick reports success.
				case "Stop":	// プレイを停止
					retflag = MLibV.StopClick();
					if(retflag == false)
					{
						break;
					}
					OnPlayStop(new PlayStopEventArgs());
					break;
				// On press, FF and Rew send their down call. On release, FFFRUp is sent only if a
				// collection is current.
				case "FF":	// 早送り
					if(e.BStatus == RunBtnPanel.BtnStatus.Down)
					{
						retflag = MLibV.FFDown();
						break;
					}
					if(MLibV.Mlib.CurrentTrackCollection == null)
					{
						break;
					}
					retflag = MLibV.FFFRUp();
					break;
				case "Rew":	// 巻き戻し
					if(e.BStatus == RunBtnPanel.BtnStatus.Down)
					{
						retflag = MLibV.FRDown();
						break;
					}
					if(MLibV.Mlib.CurrentTrackCollection != null)
					{
						retflag = MLibV.FFFRUp();
					}
					break;
			}		

		}

		/// <summary>
		/// Makes the lower list's collection the one MLibV plays from. It is null when no group is
		/// selected.
		/// </summary>
		private void SetCurrentTracks()
		{
			MLibV.CurrentTracks = DownListMan.CurrentTracks;
		}
		/// <summary> 再生開始・停止した時イベント発行用メソッド</summary>
		private void OnPlayStop(PlayStopEventArgs e)
		{
			if(playStopHandler != null)
			{
				playStopHandler(this,e);
			}
		}

		// アルバムクリック時
		private void AlbumList_LineSelect(object sender, NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnListView.LineSelectEventArgs e)
		{
			if(CanOperation == false)
			{
				return;
			}
			// Marks the top list as the last one clicked, so Delete on the album tab removes an
			// album rather than tracks.
			LastClickObj = ContentPanel.ClickObject.ALBUM;
			// クリックされたアルバム情報を取得
			CurTopLine = e.SelectLine - 1;
			// Restarting the 100 ms timer debounces selections: only the last row chosen within
			// the interval reaches DownListInit.
			if(TopLineSelectTime != null)
			{
				if(TopLineSelectTime.Enabled)
				{
					TopLineSelectTime.Stop();
				}
				TopLineSelectTime.Start();
			}
		}
		// 上リストの選択確定（タイマ経由）
		private void TopLineSelectTime_Tick(object sender, System.EventArgs e)
		{
			// Stopped first so that one selection leads to exactly one rebuild.
			TopLineSelectTime.Stop();
			DownListInit(CurTopLine);
		}
		// CurTopLineで指定した行の情報でDownList分を初期化する
		private void DownListInit(int selectLine)
		{
			
			// The all-tracks tab builds its list in ResetTopListData instead. This returns without
			// touching the lists, the property list or the select-all buttons.
			if(tabView.OnTab == (int)ContentTab.All)		// Allのタブのときはスルー
			{
				return;
			}
			// A negative line (no selection, CurTopLine -1) clears the track and property lists
			// but leaves MLibV.CurrentTracks as it was.
			if(selectLine < 0)
			{
				DownListMan.ClearData();
				ProListMan.InitData();
			}
			else
			{
				DownListView.EditFinishEnd();
				if(tabView.OnTab == (int)ContentTab.Album)		// アルバムタブ状態
				{
					// A line past the album items, for example after a keyword filter shrank the
					// list, clears the lower list and the current tracks of both DownListMan and
					// MLibV, and returns early.
					if(AlbumList.items.Count <= selectLine)
					{
						DownListMan.ClearData();
						DownListMan.CurrentTracks = null;
						MLibV.CurrentTracks = null;
						return;
					}
					// Album rows carry the disc object ID in their data. It becomes
					// DownListView.ParentObjNo, which the drop, cut and paste handlers compare
					// against.
					int CurAlbumID = (int)AlbumList.items[selectLine].data;
					DownListView.ParentObjNo = CurAlbumID;
					// コレクションから親が表示したいアルバムのオブジェクトを作る
					ObjectItem obj = MLibV.AllDiscs.GetItemFromObjectID(CurAlbumID);
					// A disc missing from the cached AllDiscs collection causes the disc class to
					// be read again before a second lookup.
					if(obj ==null)
					{
						MLibV.Mlib.Reading(ObjectClass.Disc);
						obj = MLibV.AllDiscs.GetItemFromObjectID(CurAlbumID);
					}
					// 下側のリストアイテムを作る
					MLibV.CurrentTracks = (TrackCollection)obj.ChildItems;
				}
				else if (tabView.OnTab == (int)ContentTab.Artist)
				{
					// Artist rows index AllArtists directly by position, so the top list and
					// AllArtists must be in the same order. ParentObjNo -1 marks the artist view.
					DownListView.ParentObjNo = -1;
					if(MLibV.AllArtists.Count <= selectLine)
					{
						DownListMan.ClearData();
						DownListMan.CurrentTracks = null;
						MLibV.CurrentTracks = null;
						return;
					}

					// 下側のリストアイテムを作る
					MLibV.CurrentTracks = (TrackCollection)MLibV.AllArtists[selectLine].ChildItems;
				}
				else if (tabView.OnTab == (int)ContentTab.Genre)
				{
					// Genre rows index AllGenres by position in the same way. ParentObjNo -2 marks
					// the genre view.
					DownListView.ParentObjNo = -2;
					if(MLibV.AllGenres.Count <= selectLine)
					{
						DownListMan.ClearData();
						DownListMan.CurrentTracks = null;
						MLibV.CurrentTracks = null;
						return;
					}

					// 下側のリストアイテムを作る
					MLibV.CurrentTracks = (TrackCollection)MLibV.AllGenres[selectLine].ChildItems;
				}
				// DownListManのコレクション設定
				DownListMan.CurrentTracks = MLibV.CurrentTracks;
				DownListMan.InitData();	//データのセットだけ。IDの確定はしません。
				// With no remembered row, Play and Pause skip their existence check, and
				// PropertyUpdate shows nothing until a track is clicked.
				LastClickTrack = 0;	// 選択行から一時消去する
				// プロパティ初期化
				ProListMan.InitData();
			}
			// BBボタンの選択状態の通知
			AllBtnReset();

			// Column 0 is sized from the row count so that the largest track number fits.
			Calc_TRACKNOs_width(DownListView.AllLine);

		}

		/// <summary>
		/// Sets the width of the track-number column, then re-derives columns 1 and 2 from the
		/// header split.
		/// </summary>
		private void Calc_TRACKNOs_width(int Allline)
        {//（トラック数列の 幅計算＆必要に応じてリスト行描画）
            Trace.WriteLine("Call Calc_TRACKNOs_width!!");
            // Right after a disc was created from a CD, CDRipV_CreateDisc sets CreateDisc. The
            // first call afterwards only clears the flag and returns, leaving the widths
            // unchanged.
            if (CreateDisc == true)
            {
                CreateDisc = false;
                return;
            }
            
            if (this.DownListView == null)
			{
                return;
            }

            try
            {
                // The row count is measured in the list's small font. Widths up to 28 px keep
                // column 0 at 28; wider text gets its width plus 5, so 31.4 px becomes 31 + 5 =
                // 36.
                string tmpstr = Allline.ToString();
                Graphics g = Graphics.FromHwnd(DownPanel.Handle);
                SizeF strSize = g.MeasureString(tmpstr, DownListMan.smallFont, new SizeF(this.DownListView.Width, this.Height));

                if (strSize.Width > 28.0f)
                {
                    this.DownListView.columns[0].width = (int)strSize.Width + 5;
                    this.DownListView.Invalidate();
                }
                else
				{
                    this.DownListView.columns[0].width = 28;
                    this.DownListView.Invalidate();
                }

                //幅調整
                this.DownListView.columns[1].width = DoubleBtn.LeftBtnWidth - DownListView.columns[0].width + 3 - 7;
                this.DownListView.columns[2].width = DoubleBtn.Size.Width - DoubleBtn.LeftBtnWidth - FringeSel.Width + 30;

            }
            catch(Exception e)
			{
                Trace.WriteLine(e.ToString());
            }
            CreateDisc = false;
        }

		// 下のリストアイテムクリック時
		private void DownListView_LineSelect(object sender, NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnListView.LineSelectEventArgs e)
		{
			if(CanOperation == false)
			{
				return;
			}
			// Marks the lower list as the last one clicked, so Delete on the album tab removes the
			// selected tracks.
			LastClickObj = ContentPanel.ClickObject.TRACK;
			// クリックされたアイテムの情報を取得
			LastClickTrack = e.SelectLine;
			// LastClickTrack is 1-based, so the clicked item is read at e.SelectLine - 1.
			TrackCollection co = DownListMan.CurrentTracks;
			// A track whose Existance is 0 is unselected again immediately after being clicked.
			ObjectItem obj = co[e.SelectLine-1];
			if(obj.Existance == 0)
			{
				DownListView.SetLineStatus(LastClickTrack,MnListView.MaskSelect,false);
			}
			// The 500 ms timer delays loading the properties until the clicks pause.
			if(DownLineSelectTime != null)
			{
				if(DownLineSelectTime.Enabled)
				{
					DownLineSelectTime.Stop();
				}
				DownLineSelectTime.Start();
			}
		}
		// 下リストの選択確定（タイマ経由）でプロパティを表示
		private void DownLineSelectTime_Tick(object sender, System.EventArgs e)
		{
			// Rechecks the saved row against the current collection, which may have changed or
			// emptied during the wait. A track that no longer exists is unselected and clears the
			// property list; otherwise its properties are shown.
			DownLineSelectTime.Stop();
			if(LastClickTrack < 1)
			{
				return;
			}
			TrackCollection co = DownListMan.CurrentTracks;
			if(co == null || co.Count <= LastClickTrack - 1)
			{
				return;
			}
			ObjectItem obj = co[LastClickTrack - 1];
			if(obj.Existance == 0)
			{
				DownListView.SetLineStatus(LastClickTrack,MnListView.MaskSelect,false);
				ProListMan.InitData();
				return;
			}
			ProListMan.PropDataSet(obj);
		}

        // プロパティのアップデート
        private void PropertyUpdate()
        {
            // Refreshes the property list for the last clicked track after an edit or a format
            // conversion. With no remembered row, it empties the list.
            TrackCollection co = DownListMan.CurrentTracks;
            if (LastClickTrack > 0)
            {
                ObjectItem obj = co[LastClickTrack - 1];
                if (obj.Existance == 0)
                {
                    ProListMan.InitData();
                    return;
                }
                ProListMan.PropDataSet(obj);
            }
            else
            {
                ProListMan.InitData();
            }
        }
		// 新規ボタン
		private void Btn_MnButtonClickEvent(object sender, System.EventArgs e)
		{
			if(CanOperation == false)
			{
				return;
			}
			// The base panel's mouse-attach notification is raised before any action.
			OnMouseAttach(new System.EventArgs());
			switch(((MnButton)sender).Name)
			{
				case "New":     // 新規ディスク作成
					AlbumMake();
					break;
				// Trash does nothing on click; it acts in Btn_MnButtonEndEvent.
				case "Trash":
					break;
			}
		}
		private void Btn_MnButtonEndEvent(object sender, System.EventArgs e)
		{
			if(CanOperation == false)
			{
				return;
			}
			switch(((MnButton)sender).Name)
			{
				case "Trash":	// ゴミ箱
					Delete();
					break;
			}
			// The Trash button's look is reset to Normal whether or not the delete went ahead.
			TrashBtn.ButtonStatus = MnButton.BtnStatus.Normal;
		}

		/// <summary>
		/// Creates a disc titled with the MusicLib_NewDisc string, rebuilds the album list, selects
		/// the new row by object ID and shows its tracks below. It is only allowed on the album
		/// tab. A null result from AddItem shows the resource string VErr_ plus the error code in
		/// an error box.
		/// </summary>
		private void AlbumMake()
		{
			// 新規作成
			if(tabView.OnTab != (int)ContentTab.Album)
			{
				// アルバムタブ以外では作成できない
				MessageBoxDlg warnmsg = new MessageBoxDlg(WARNINGTITLE,MnResource.GetString("MusicLib_Err21"),"W",DialogResult.OK,"",DialogResult.OK,OKBTN);
				warnmsg.ShowDialog();
				return;
			}

			// ディスク作成
			string attribute;
			DiscParam fdata;
			attribute = MnResource.GetString("MusicLib_NewDisc");
			fdata = new DiscParam(false,attribute,attribute);
			ObjectItem tmpobj = MLibV.AllDiscs.AddItem(fdata);
			string tmpstr;
			if(tmpobj == null)
			{
				ErrorCode ercd = MLibV.AllDiscs.GetLastError();
				tmpstr = MnResource.GetString("VErr_" + ercd.ToString());
				MessageBoxDlg MsgBox = new MessageBoxDlg(ERRORTITLE,tmpstr,"E",DialogResult.OK,"",DialogResult.OK,OKBTN);
				MsgBox.ShowDialog();
				return;
			}
			int objid = tmpobj.ObjectID;
			// The disc class is read again so that the album list built next includes the new
			// disc.
			MLibV.Reading(ObjectClass.Disc);
			// アルバムリスト作成
			AlbumListMan.InitData(KeywordText,true);
			// 作成したアルバムにフォーカスと選択をつける
			int ln = AlbumListMan.GetLineNoFromID(objid);						// IndexOfでなく
			AlbumList.SetLineStatus(ln,MnListView.MaskSelect,true);
			AlbumList.SetFocusByLine(ln);
			tmpobj = MLibV.AllDiscs.GetItemFromObjectID(objid);
			DownListView.ParentObjNo = objid;
			MLibV.CurrentTracks = (TrackCollection)tmpobj.ChildItems;
			// リストアイテムを表示する
			DownListMan.CurrentTracks = MLibV.CurrentTracks;
			DownListMan.InitData();
			LastClickTrack = 0;	// 選択行から一時消去する
							
		}

		// 削除ボタン押下
		public void Delete()
		{
            // Each guard returns silently, without a message, so a delete request during text
            // editing or while the panel is inactive has no effect on the library.
            if (!activeF)    // 他パネル実行中には削除させない
            {
                return;
            }
            if (this.AlbumList.TextEditing) //アルバムINLINEedit中には削除させない
            {
                return;
            }
            if (this.ArtistList.TextEditing) // アーティストINLINEedit中には削除させない
            {
                return;
            }
            if (this.GenreList.TextEditing) // ジャンルINLINEedit中には削除させない
            {
                return;
            }
            if (this.DownListView.TextEditing) // ダウンリストINLINEedit中には削除させない
            {
                return;
            }
            if (this.KeywordTextBox.baseTextBox.Focused)   // キーワード記入にフォーカスが移動ている時には削除させない
            {
                return;
            }           

            // On the album tab, LastClickObj chooses between deleting the selected album and
            // deleting the selected tracks of the album shown below.
            if(this.tabView.OnTab == (int)ContentTab.Album)     // 現在ディスクTab表示時
			{
				// クリックしたリストによって挙動を変える
				if(LastClickObj == ClickObject.ALBUM)
				{
					AlbumDelete();
					return;
				}
				else
				{
					TrackDelete();
				}
				return;
			}

            // アーティストTAB時及びジャンルTAB時
			string tmpstr;
			// On the artist, genre and all-tracks tabs nothing is deleted. One warning is shown
			// after a top-list click and another after a track click.
			if(LastClickObj == ClickObject.ALBUM)
			{
				tmpstr = MnResource.GetString("MusicLib_Err22");
				MessageBoxDlg errmsg2 = new MessageBoxDlg(WARNINGTITLE,tmpstr,"W",DialogResult.OK,"",DialogResult.OK,OKBTN);
				errmsg2.ShowDialog();
				return;
			}
			// 下のリスト上でトラック選択時
			tmpstr = MnResource.GetString("MusicLib_Err26");
			MessageBoxDlg errmsg3 = new MessageBoxDlg(WARNINGTITLE,tmpstr,"W",DialogResult.OK,"",DialogResult.OK,OKBTN);
			errmsg3.ShowDialog();
		}

		// アルバムデリート
		private void AlbumDelete()
		{
			// Deletes the first selected album after confirmation. The album that holds the CD
			// ripping log (CDRipV.CDAlbumObjID) is refused, and playback is stopped first if the
			// lower list holds the playing track.
			ArrayList rowIndexes;
			AlbumList.GetSelectline(out rowIndexes);
			if(rowIndexes.Count > 0)
			{
				// GetSelectline returns 0-based item indexes, so they index AlbumList.items
				// directly.
				int objid = (int)AlbumList.items[(int)rowIndexes[0]].data;
				if(objid == CDRipV.CDAlbumObjID)	// CDからのリッピングログ管理用は消せないようにする
				{
					string tmpstr = MnResource.GetString("MusicLib_Err17");
					MessageBoxDlg errmsg4 = new MessageBoxDlg(WARNINGTITLE,tmpstr,"W",DialogResult.OK,"",DialogResult.OK,OKBTN);
					errmsg4.ShowDialog();
					return;
				}
				string tmpstr3 = MnResource.GetString("MusicLib_DeleteAlbum");
				string tmpstr2 = MnResource.GetString("CDRip_ErrTitle");
				MessageBoxDlg IMsgBox = new MessageBoxDlg(INFOTITLE,tmpstr3,"I",DialogResult.OK,OKBTN,DialogResult.Cancel,CANCELBTN);
				DialogResult dlgret = IMsgBox.ShowDialog();
				if(dlgret == DialogResult.Cancel )
				{
					return;
				}
				// 再生中の物削除しようとしたら止める
				int play = DownListMan.GetPlayTrackNo();
				// GetPlayTrackNo returns -1 when no track of the lower list is playing.
				if(play >-1)
				{
					MLibV.StopClick();
				}
				DownListView.EditFinishEnd();

				// エディット領域の終了
				AlbumList.EditFinishEnd();
				ArtistList.EditFinishEnd();
				GenreList.EditFinishEnd();

				// The async pattern shared by every mutating operation here: subscribe
				// ObjCollect_AsyncProc, call BeginAsyncProc(this), start the operation, then block
				// in ExecDlgModalOpen until the Finished callback closes the dialog.
				// ObjCollect_AsyncProc acts only on events whose sender equals this panel.
				MLibV.AllDiscs.AsyncProcEvent+=new AsyncProcEventHandler(ObjCollect_AsyncProc);
				MLibV.AllDiscs.BeginAsyncProc(this);
				int[]			delIDs = new int[1];		// 即時削除用のIDの配列を作ります
				delIDs[0] = objid;
				MLibV.AllDiscs.DeleteItemsFromObjectID(delIDs);
				ExecDlgModalOpen();
				// アルバムリスト作成
				AlbumListMan.InitData(KeywordText,false);	// 初期化
				// Runs after the modal dialog has returned, so the rebuilt album list already
				// reflects the deletion.
				DownListMan.ClearData();
				// If any discs remain, the first row is selected. Otherwise the lower list and
				// property list are emptied.
				if(MLibV.AllDiscs.Count > 0)
				{
					AlbumList.SetLineStatus(1,MnListView.MaskSelect,true);
					AlbumList.SetFocusByLine(1);
				}
				else
				{
					DownListMan.CurrentTracks = null;
					LastClickTrack = 0;	// 選択行から一時消去する
					DownListMan.InitData();
					ProListMan.InitData();
				}
				// ExecDlgClose sets CanOperation back to true.
				ExecDlgClose();
			}
		}
		// トラックデリート
		private void TrackDelete()
		{
			// The album row is saved first so it can be selected again after the album list is
			// rebuilt. Tracks are removed from the collection shown in the lower list.
			ArrayList rowIndexes;
			AlbumList.GetSelectline(out rowIndexes);		// 行更新用の選択された行番号を退避
			if(rowIndexes.Count > 0)
			{
				int objid = (int)AlbumList.items[(int)rowIndexes[0]].data;
				ObjectItem obj = MLibV.AllDiscs.GetItemFromObjectID(objid);
				ObjectClass clsid = obj.ClassID;
				// エディット領域の終了
				DownListView.EditFinishEnd();	// 実際のトラックリストの取得なので、ここが先
				AlbumList.EditFinishEnd();
				ArtistList.EditFinishEnd();
				GenreList.EditFinishEnd();

				// 下部コレクション削除
				ArrayList selLines;
				DownListView.GetSelectline(out selLines);
				TrackCollection tracks = DownListMan.CurrentTracks;
				// delLines holds the 0-based selected rows. Each one is checked against the
				// playing track, and playback is stopped before the deletion starts.
				int[]			delLines = new int[selLines.Count];	// オブジェクトの削除用の配列を作ります

				for (int i = 0 ; i < selLines.Count; i++)     // 削除したい行を格納
				{
					delLines[i]  = (int)selLines[i];

					// 再生中の物削除しようとしたら止める
					if(tracks[delLines[i]].IsCurrent == true)
					{
						MLibV.StopClick();
					}
				}
				tracks.AsyncProcEvent+=new AsyncProcEventHandler(ObjCollect_AsyncProc);
				tracks.BeginAsyncProc(this);
				tracks.DeleteItems(delLines);

				ExecDlgModalOpen();
				// After the dialog returns, the remembered track row is dropped, the album list is
				// rebuilt and the album row is selected again. rowIndexes are 0-based, while
				// SetLineStatus and SetFocusByLine take 1-based lines, hence the +1.
				LastClickTrack = 0;	// 選択行から一時消去する
				// アルバムリスト作成
				AlbumListMan.InitData(KeywordText,true);
				// 元のアルバム行にフォーカスと選択をつける
				AlbumList.SetLineStatus((int)rowIndexes[0] +1,MnListView.MaskSelect,true);
				AlbumList.SetFocusByLine((int)rowIndexes[0] +1);
				ProListMan.InitData();
				ExecDlgClose();
			}
		}

		/* //////////////////////////////////////
		 * コンテキストメニュー
		 /////////////////////////////////////////*/
		private void MenuBtn_MenuSelect(object sender, NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnDropDown.MenuSelectEventArgs e)
		{
			if(CanOperation == false)
			{
				return;
			}
            // The indexes follow the item array built in the constructor: 0 delete, 1 new disc, 2
            // CDDB settings, 3 proxy settings, 4 CDDB lookup, 5 CD-TEXT lookup, 6 format
            // conversion, 7 search.
            switch (e.MenuNumber)
            {
                // 削除
                case 0:
                    Delete();
                    break;
                // Newディスク
                case 1:
                    AlbumMake(); 
                    break;
                // CDDB設定          
                case 2:
                    // The settings dialogs receive CDRipV.PCManager. An OK result needs no further
                    // action here.
                    CDDBSetting cdbSet = new CDDBSetting(CDRipV.PCManager);
                    DialogResult dlgret = cdbSet.ShowDialog();
                    if (dlgret == DialogResult.OK)
                    {
                        ;
                    }
                    break;
                // CDDB Proxy設定
                case 3:
                    ProxySetting ProSet = new ProxySetting(CDRipV.PCManager);
                    dlgret = ProSet.ShowDialog();
                    if (dlgret == DialogResult.OK)
                    {
                        ;
                    }
                    break;
                // CDDBからアルバム情報取得
                case 4:
                    // A lookup needs the album tab and a selected album. The 0-based row is kept
                    // in CDDBSearchAlbumLine so that MLibV_DataUpdate can select it again when the
                    // result arrives. A false return shows an error box at once.
                    if (this.tabView.OnTab == (int)ContentTab.Album)
                    {
                        // アルバム選択状態チェック
                        ArrayList rowIndexes;
                        AlbumList.GetSelectline(out rowIndexes);
                        if (rowIndexes.Count > 0)
                        {
                            CDDBSearchAlbumLine = (int)rowIndexes[0];
                            bool ret = MLibV.CDDBSearch((int)AlbumList.items[(int)rowIndexes[0]].data);
                            if (ret == false)
                            {
                                // エラー表示
                                MessageBoxDlg MsgBox = new MessageBoxDlg(ERRORTITLE, MnResource.GetString("CDRip_CDDBInfoERR"), "E", DialogResult.OK, "", DialogResult.OK, OKBTN);
                                MsgBox.ShowDialog();
                            }
                        }
                    }
                    else
                    {
                        // アルバムタブでないとき
                        MessageBoxDlg errmsg2 = new MessageBoxDlg(WARNINGTITLE, MnResource.GetString("MusicLib_Err23"), "W", DialogResult.OK, "", DialogResult.OK, OKBTN);
                        errmsg2.ShowDialog();
                    }
                    break;
                // CDTEXTからアルバム情報取得
                case 5:
                    if (this.tabView.OnTab == (int)ContentTab.Album)
                    {
                        // アルバム選択状態チェック
                        ArrayList rowIndexes;
                        AlbumList.GetSelectline(out rowIndexes);
                        if (rowIndexes.Count > 0)
                        {
                            CDDBSearchAlbumLine = (int)rowIndexes[0];
                            bool ret = MLibV.CDtextSearch((int)AlbumList.items[(int)rowIndexes[0]].data);
                            if (ret == false)
                            {
                                // エラー表示
                                string cdtexterr = MnResource.GetString("CDRip_CDTEXTERR");
                                MessageBoxDlg MsgBox = new MessageBoxDlg(ERRORTITLE, cdtexterr, "E", DialogResult.OK, "", DialogResult.OK, OKBTN);
                                MsgBox.ShowDialog();
                            }
                        }
                    }
                    else
                    {
                        // アルバムタブでないとき
                        MessageBoxDlg errmsg2 = new MessageBoxDlg(WARNINGTITLE, MnResource.GetString("MusicLib_Err25"), "W", DialogResult.OK, "", DialogResult.OK, OKBTN);
                        errmsg2.ShowDialog();
                    }
                    break;
                // フォーマット変換
                case 6:
                    // Converts the selected tracks of the lower list through ConvertFormat, using
                    // the content path from MnEnv. The properties of the last clicked track are
                    // refreshed afterwards, whatever the dialog result.
                    MnEnv env = new MnEnv();
                    ArrayList rowIndexes2;
                    DownListView.GetSelectline(out rowIndexes2);
                    if (rowIndexes2.Count > 0)
                    {
                        ConvertFormat CnvDlg = new ConvertFormat(MLibV, DownListMan.CurrentTracks, rowIndexes2, env.ContentPath);
                        DialogResult diaret = CnvDlg.ShowDialog();
                        this.PropertyUpdate();
                    }
                    break;
                // 検索
                case 7:
                    // BeginInvoke posts the dialog opening to the message queue, so it runs after
                    // this menu event has finished.
                    this.TopPanel.BeginInvoke(new InvokeHandler(this.ShowSearchDlg));
                    break;
            }
		}
		#endregion リストアイテムクリック
		#region タブ切り替え時
		/// <summary>
		/// Selects the first row of the current top list and loads its tracks, or empties the lower
		/// list when the top list has no rows. On the all-tracks tab it instead lists every track
		/// matching the keyword. It always ends by clearing the property list and syncing the
		/// select-all buttons.
		/// </summary>
		public void ResetTopListData()
		{
			// -1 means no top row. It stays -1 when the list is empty, and DownListInit treats a
			// negative line as clear.
			CurTopLine = -1;
			// 基本が一番上にあるもので表示するようにする
			if(tabView.OnTab == (int)ContentTab.Album)		// アルバムタブ状態
			{
				if(AlbumList.AllLine > 0)
				{
					AlbumList.SetLineStatus(1,MnListView.MaskSelect,true);
					CurTopLine = 0;
					DownListInit(CurTopLine);
				}
				else
				{
					DownListMan.ClearData();
					DownListMan.CurrentTracks = null;
					MLibV.CurrentTracks = null;
				}
			}
			else if (tabView.OnTab == (int)ContentTab.Artist)
			{
				if(ArtistList.AllLine > 0)
				{
					ArtistList.SetLineStatus(1,MnListView.MaskSelect,true);
					CurTopLine = 0;
					DownListInit(CurTopLine);
				}
				else
				{
					DownListMan.ClearData();
					DownListMan.CurrentTracks = null;
					MLibV.CurrentTracks = null;
				}
			}
			else if (tabView.OnTab == (int)ContentTab.Genre)
			{
				if(GenreList.AllLine > 0)
				{
					GenreList.SetLineStatus(1,MnListView.MaskSelect,true);
					CurTopLine = 0;
					DownListInit(CurTopLine);
				}
				else
				{
					DownListMan.ClearData();
					DownListMan.CurrentTracks = null;
					MLibV.CurrentTracks = null;
				}
			}
			else
			{
				// 全曲タブはキーワードで絞り込んだトラックを表示する
				MLibV.Reading(ObjectClass.Track);
				// Tracks are kept when their Title1 matches KeywordText without regard to case.
				// ParentObjNo -3 marks this view, and CutData refuses to cut from it.
				FilterOperation filter = new FilterOperation(Property.Title1,Operator.LikeNoCase,KeywordText);
				MLibV.CurrentTracks = (TrackCollection)MLibV.AllTracks.GetFilterCollection(filter, null);
				// Column 0 is sized from the filtered count before the collection is handed to
				// DownListMan.
				Calc_TRACKNOs_width(MLibV.CurrentTracks.Count);
				DownListView.ParentObjNo = -3;
				DownListMan.CurrentTracks = MLibV.CurrentTracks;
				LastClickTrack = 0;	// 選択行から一時消去する
				DownListMan.InitData();
			}
			ProListMan.InitData();
			// BBボタンの選択状態の通知
			AllBtnReset();
		}
		
		// タブ切り替え
		public void tabView_TabChange(object sender, NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnVirtualTabControl.TabChangeEventArgs e)
		{
			// Choosing the current tab again does nothing. CurTab is only updated at the end of
			// FringeDateReset, so this check sees the old tab.
			if(e.Tabindex == (int)CurTab)
			{
				return;
			}

			if(e.Tabindex == 0)	// アルバムタブ
			{
				// On the album tab, reordering by drop is allowed only while neither header half
				// is sorted.
				if(DoubleBtn.LeftBtnSortStatus == MnDoubleBarBtn.SortBtnStatus.NOMAL && DoubleBtn.RightBtnSortStatus == MnDoubleBarBtn.SortBtnStatus.NOMAL)
				{
					// ドロップ許可
					DownListView.AllowDrop = true;
				}
				// AllTabから戻るときのリセット処理
				if(AllTabF == true)
				{
					// Leaving the all-tracks tab restores the top panel height saved when that tab
					// was entered, and lets the user resize again. The artist and genre branches
					// below do the same.
					AllTabF = false;
					TopPanelSizeSet(OldTopPanelH);
					TopCanResize = true;
				}
				// データのセット
				AlbumListMan.InitData(KeywordText,true);
				FringeDateReset(ContentTab.Album);
			}
			else if(e.Tabindex == 1)	// アーティストタブ
			{
				// ドロップ不可
				DownListView.AllowDrop = false;
				// AllTabから戻るときのリセット処理
				if(AllTabF == true)
				{
					AllTabF = false;
					TopPanelSizeSet(OldTopPanelH);
					TopCanResize = true;
				}
				// データのセット
				ArtistListMan.InitData(KeywordText,true);
				FringeDateReset(ContentTab.Artist);
			}
			else if(e.Tabindex == 2)	// ジャンルタブ
			{
				// ドロップ不可
				DownListView.AllowDrop = false;
				// AllTabから戻るときのリセット処理
				if(AllTabF == true)
				{
					AllTabF = false;
					TopPanelSizeSet(OldTopPanelH);
					TopCanResize = true;
				}
				GenreListMan.InitData(KeywordText,true);
				FringeDateReset(ContentTab.Genre);
			}
			else	// 全曲表示タブ
			{
				// ドロップ不可
				DownListView.AllowDrop = false;
				// Select領域広げるための準備
				AllTabF = true;
				// Entering all-tracks shrinks the tab area to its strip, saves the current top
				// height in OldTopPanelH, sets the top panel to 124 px and locks resizing.
				tabView.Size = new Size(TopPanel.Width - 14,31);
				OldTopPanelH = TopPanel.Height;	// 現在のサイズ保存
				TopPanelSizeSet(124);
				TopCanResize = false;
				FringeDateReset(ContentTab.All);
			}
			// Common tail for every tab: select the first row, drop any pending cut, turn
			// lower-list painting back on, redraw, and mark the top list as the last one clicked.
			ResetTopListData();
			// カット状態を解除する
            if (DownListMan.CurrentTracks != null)
			{
                // Cut(null) clears the cut marks on the collection.
                DownListMan.CurrentTracks.Cut(null);
			}
			// Forcing InitDataListUPdateing off makes DownListMan_DataListInvalidate turn painting
			// back on before refreshing.
			DownListMan.InitDataListUPdateing = false;
			DownListMan_DataListInvalidate();

			// 選択中ではない
			LastClickObj = ContentPanel.ClickObject.ALBUM;

		}
		// トップパネルを指定した高さにするメソッド
		public override void TopPanelSizeSet(int topH)
		{
			// Moves the split between the top and lower panels while keeping their total height,
			// and never lets the lower panel fall below DownPanelHMin. For example, 260 + 200 with
			// topH 124 gives 124 and 336. A total of 200 with topH 124 and a minimum of 90 gives
			// 110 and 90.
			int sumpanelH = TopPanel.Height + DownPanel.Height;	// 座標系注意！！
			int tmpH = TopPanel.Height - topH;
			TopPanelH = topH;
			DownPanelH = sumpanelH - topH;
			if(DownPanelH < DownPanelHMin)
			{
				DownPanelH = DownPanelHMin;
				TopPanelH = sumpanelH - DownPanelH;
			}
			TopPanel.Height = TopPanelH;
			DownPanel.Location = new Point(DownPanel.Left,DownPanel.Top  - tmpH);
			DownPanel.Height = DownPanelH;
			// 再表示
			OnResize();
		}
		/// <summary> 現在のタブのリストデータを作り直して初期化する関数 </summary>
		public void TopPanelList_InitData()
		{
			// Called when the keyword timer fires. It rebuilds the current tab's top list with the
			// keyword; the all-tracks tab has no top list and is refiltered in ResetTopListData.
			// It then resets the selection the way a tab change does.
			switch(CurTab)
			{
				case ContentTab.Album:
					AlbumListMan.InitData(KeywordText,true);
					break;
				case ContentTab.Artist:
					ArtistListMan.InitData(KeywordText,true);
					break;
				case ContentTab.Genre:
					GenreListMan.InitData(KeywordText,true);
					break;
			}
			ResetTopListData();
			// カット状態を解除する
            if (DownListMan.CurrentTracks != null)
			{
                DownListMan.CurrentTracks.Cut(null);
			}
			DownListMan.InitDataListUPdateing = false;
			DownListMan_DataListInvalidate();

			LastClickObj = ContentPanel.ClickObject.ALBUM;		// 選択中ではない

		}
		#endregion タブ切り替え時
		#region 現在フリンジ状態
		/// <summary>
		/// フリンジメニューリストを現在タブの状態から決める 現在のフリンジが新しいタブに無い場合は先頭のフリンジに切り替える
		/// </summary>
		/// <param name="newTabID"></param>
		private void FringeDateReset(ContentTab newTabID)
		{
			// Keeps CurFringe if the new tab offers it. For example, moving from the album tab
			// while showing Artist1 to the artist tab, which has no Artist1, falls back to
			// Duration. The menus are rebuilt either way, and CurTab changes only at the end.
			FringeData[] tmp = FringeMenu[(int)newTabID];
			bool resflag = false;	// 新タブにあるフリンジかどうかのフラグ
			for(int i=0;i < tmp.Length;i++)
			{
				if(tmp[i].PropertyID == CurFringe)
				{
					resflag = true;
					break;
				}
			}
			if(resflag == false)
			{
				// デフォルト値使用
				DoubleBtn.RightBtnName = tmp[0].Name;
				CurFringe = tmp[0].PropertyID;
				DownListMan.CurFringe = CurFringe;
				DownListView.columns[2].attribute[1] = tmp[0].CanEdit;
				if(tmp[0].CanEdit == true)
				{
					DownListView.FocusLineCol = true;
				}
				else
				{
					DownListView.FocusLineCol = false;
				}
			}
			FringeMenuSet(tmp);			
			CurTab = newTabID;
		}
		// 現在フリンジ変更
		private void FringeMenuSet(FringeData[] newData)
		{
			// Both fringe drop-downs get the same name array, so whichever one is visible offers
			// the same entries.
			FringeSel.ComboBox.Items.Clear();
			FringeSelA.ComboBox.Items.Clear();
			// メニュー構築
			string[] tmpitem = new string[newData.Length];
			for(int j = 0;j<newData.Length;j++)
			{
				tmpitem[j] = newData[j].Name.ToString();
			}
			// リストへ名称の参照を追加
			FringeSel.MenuItems = tmpitem;
			FringeSelA.MenuItems = tmpitem;
		}
		#endregion 現在フリンジ状態

		#region ダブルフォルダーの実行

		/// <summary>
		/// The left header half sorts by title. NOMAL sets ascending and DOWN descending, and both
		/// turn drops off and clear the properties. Any other state clears the sort, allows drops
		/// again on the album tab and reloads the unsorted list: through ResetTopListData on the
		/// all-tracks tab, or DownListInit otherwise.
		/// </summary>
		private void DoubleBtn_LeftStastuChange(object sender, NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnDoubleBarBtn.LeftStastuChangeEventArgs  e)
		{
			if(e.LBtnStatus == MnDoubleBarBtn.SortBtnStatus.NOMAL)
			{
				// ドロップ不可
				DownListView.AllowDrop = false;
				DownListMan.TitleSortAscend = true;
				// プロパティ初期化
				ProListMan.InitData();
			}
			else if(e.LBtnStatus == MnDoubleBarBtn.SortBtnStatus.DOWN)
			{
				// ドロップ不可
				DownListView.AllowDrop = false;
				DownListMan.TitleSortAscend = false;
				// プロパティ初期化
				ProListMan.InitData();
			}
			else
			{
                if (this.tabView.OnTab == (int)ContentTab.Album)
				{
					// ドロップ許可
					DownListView.AllowDrop = true;
				}
				DownListMan.CleatSort();
				if(AllTabF == true)
				{
					ResetTopListData();
				}
				else
				{
					DownListInit(CurTopLine);
					ProListMan.InitData();
				}
			}
		}
		/// <summary>
		/// Same scheme for the right header half, which sorts by the current fringe column through
		/// FringeSortAscend.
		/// </summary>
		private void DoubleBtn_RightStastuChange(object sender, NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnDoubleBarBtn.RightStastuChangeEventArgs  e)
		{
			if(e.RBtnStatus == MnDoubleBarBtn.SortBtnStatus.NOMAL)
			{
				// ドロップ不可
				DownListView.AllowDrop = false;
				DownListMan.FringeSortAscend = true;
				// プロパティ初期化
				ProListMan.InitData();
			}
			else if(e.RBtnStatus == MnDoubleBarBtn.SortBtnStatus.DOWN)
			{
				// ドロップ不可
				DownListView.AllowDrop = false;
				DownListMan.FringeSortAscend = false;
				// プロパティ初期化
				ProListMan.InitData();
			}
			else
			{
                if (this.tabView.OnTab == (int)ContentTab.Album)
				{
					// ドロップ許可
					DownListView.AllowDrop = true;
				}
				DownListMan.CleatSort();
				if(AllTabF == true)
				{
					ResetTopListData();
				}
				else
				{
					DownListInit(CurTopLine);
					ProListMan.InitData();
				}
			}
		}
		// 左右ボタンの幅自動調整
		private void DoubleBtn_BtnSizeChange(object sender, NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnDoubleBarBtn.BtnSizeChangeEventArgs e)
		{
			// Moving the split between the header halves re-derives columns 1 and 2 with the same
			// formulas as DownPanel_Resize.
			DownListView.EditFinishEnd();
			DownListView.columns[1].width = DoubleBtn.LeftBtnWidth - DownListView.columns[0].width + 3 - 7;
			DownListView.columns[2].width = DoubleBtn.Size.Width - DoubleBtn.LeftBtnWidth - FringeSel.Width + 30;

			DownListView.Invalidate();

		}
		/// <summary>
		/// Finds the chosen entry by display name in the current tab's fringe array, and ignores a
		/// name it cannot find. The column's editability and DownListMan.CurFringe then follow the
		/// new entry.
		/// </summary>
		private void FringeBtn_MenuSelect(object sender, NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnDropDown.MenuSelectEventArgs e)
		{
			if(CanOperation == false)
			{
				return;
			}
			// メニュー名称からメニューID決定
			FringeData[] tmp = FringeMenu[(int)CurTab];
			int msg = -1;
			for(int i = 0;i < tmp.Length; i++)
			{
				if(tmp[i].Name == e.MenuName)
				{
					msg = i;
					break;
				}
			}
			if(msg == -1)			// 文字列一致するもの無しの時
			{
				return;
			}
			CurFringe = tmp[msg].PropertyID;
			// 現在のフリンジではない時はソートをリセット
			if(DoubleBtn.RightBtnName != tmp[msg].Name)
			{
				// Switching to a different fringe resets the right sort to NOMAL. If the left half
				// is unsorted, drops are allowed, and if the right half had been sorted, the
				// unsorted list is reloaded.
				MnDoubleBarBtn.SortBtnStatus tmpnm = DoubleBtn.RightBtnSortStatus;
				DoubleBtn.RightBtnSortStatus = MnDoubleBarBtn.SortBtnStatus.NOMAL;
				if(DoubleBtn.LeftBtnSortStatus == MnDoubleBarBtn.SortBtnStatus.NOMAL)
				{
					// ドロップ許可
					DownListView.AllowDrop = true;
					if(tmpnm != MnDoubleBarBtn.SortBtnStatus.NOMAL)
					{
						DownListMan.CleatSort();
						if(AllTabF == true)
						{
							ResetTopListData();
						}
						else
						{
							DownListInit(CurTopLine);
							ProListMan.InitData();
						}
					}
				}
			}
			DoubleBtn.RightBtnName = tmp[msg].Name;

			// The new fringe's CanEdit flag decides whether column 2 can be edited and whether
			// FocusLineCol is set.
			DownListView.columns[2].attribute[1] = tmp[msg].CanEdit;
			if(tmp[msg].CanEdit == true)
			{
				DownListView.FocusLineCol = true;
			}
			else
			{
				DownListView.FocusLineCol = false;
			}
			DownListMan.CurFringe = CurFringe;
		}
		#endregion ダブルフォルダーの実行
		#region Allボタンの実行
		/// <summary>
		/// The click handler for both copies of the select-all button. If the clicked copy reads
		/// Off, every row is selected; otherwise every row is unselected. The other copy then takes
		/// the clicked copy's state.
		/// </summary>
		private void OnOffBtn_MnBtnClickEvent(object sender, System.EventArgs e)
		{
			if(CanOperation == false)
			{
				return;
			}
			
			OnMouseAttach(new System.EventArgs());
			switch(((MnOnOffButton)sender).Name)
			{
				case "All":
				if(AllBtn.CheckStatus == MnOnOffButton.BtnStatus.Off)
				{
					// 表示中のトラックすべてを選択
					DownListView.SetAllLineStatus(MnListView.MaskSelect,true);
				}
				else
				{
					// 表示中のトラックすべての選択状態を解除
					DownListView.SetAllLineStatus(MnListView.MaskSelect,false);
				}
				AllBtnA.CheckStatus = AllBtn.CheckStatus;
					break;
				case "AllActive":
				if(AllBtnA.CheckStatus == MnOnOffButton.BtnStatus.Off)
				{
					// 表示中のトラックすべてを選択
					DownListView.SetAllLineStatus(MnListView.MaskSelect,true);
				}
				else
				{
					// 表示中のトラックすべての選択状態を解除
					DownListView.SetAllLineStatus(MnListView.MaskSelect,false);
				}
				AllBtn.CheckStatus = AllBtnA.CheckStatus;
					break;
			}
		}

		// 全選択状態に合わせてAllボタンの状態を設定
		private void AllBtnReset()
		{
			// Sets both copies from whether the list reports every track as selected, so they
			// match after a list reload.
			if(DownListView.IsSelectAllTrack == true)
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

		#endregion Allボタンの実行

		// 中央ボタン押下時
		public void CenterButtonClick(object sender, RunBtnPanel.BtnClickEventArgs e, ArrayList selObjID)
		{
			// Only the Add button is handled. With at least one row selected, all rows of the
			// lower list are unselected; with none, nothing happens.
			switch(e.BtnName)
			{
				case "Add":
					ArrayList rowIndexes = new ArrayList();
					DownListView.GetSelectline(out rowIndexes);
					if(rowIndexes.Count == 0)
					{
						return;
					}
					DownListView.SetAllLineStatus(MnListView.MaskSelect,false);
					break;
			}
		}

		#region 上部リスト・左下リスト　ペイント
		// 上アルバムメニュー縞模様
		private void AlbumList_BackDraw(object sender, System.Windows.Forms.PaintEventArgs  e)
		{
			// Each top-list stripe painter passes its control's position and size and the panel
			// height to the shared CntrlBlueBackDraw. The list and its scroll view have separate
			// handlers, so both draw the same background.
			Point dblvpnt;
			Point tmppnt = AlbumList.Location;
			dblvpnt = new Point(tmppnt.X,AlbumList.Location.Y);	// 上リストなので
			ContentPanel.CntrlBlueBackDraw(dblvpnt,AlbumList.Size,e.Graphics,this.Height);
		}
        // 上アルバムメニュー縞模様
        private void AlbumListScl_BackDraw(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            Point dblvpnt;
            Point tmppnt = AlbumListScl.Location;
            dblvpnt = new Point(tmppnt.X, AlbumListScl.Location.Y);	// 上リストなので
            ContentPanel.CntrlBlueBackDraw(dblvpnt, AlbumListScl.Size, e.Graphics, this.Height);
        }
        // 上アーティストメニュー縞模様
        private void ArtistList_BackDraw(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            Point dblvpnt;
            Point tmppnt = ArtistList.Location;
            dblvpnt = new Point(tmppnt.X, ArtistList.Location.Y);	// 上リストなので
            ContentPanel.CntrlBlueBackDraw(dblvpnt, ArtistList.Size, e.Graphics, this.Height);
        }
        // 上アーティストメニュー縞模様
        private void ArtistListScl_BackDraw(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            Point dblvpnt;
            Point tmppnt = ArtistListScl.Location;
            dblvpnt = new Point(tmppnt.X, ArtistListScl.Location.Y);	// 上リストなので
            ContentPanel.CntrlBlueBackDraw(dblvpnt, ArtistListScl.Size, e.Graphics, this.Height);
        }
        // 上ジャンルメニュー縞模様
        private void GenreList_BackDraw(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            Point dblvpnt;
            Point tmppnt = GenreList.Location;
            dblvpnt = new Point(tmppnt.X, GenreList.Location.Y);	// 上リストなので
            ContentPanel.CntrlBlueBackDraw(dblvpnt, GenreList.Size, e.Graphics, this.Height);
        }
        // 上ジャンルメニュー縞模様
        private void GenreListScl_BackDraw(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            Point dblvpnt;
            Point tmppnt = GenreListScl.Location;
            dblvpnt = new Point(tmppnt.X, GenreListScl.Location.Y);	// 上リストなので
            ContentPanel.CntrlBlueBackDraw(dblvpnt, GenreListScl.Size, e.Graphics, this.Height);
        }
		// 下リストの全選択
		private void DownListView_AllSelect(object sender,  NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnListView.AllSelectEventArgs e)
		{
			DownListView.SetAllLineStatus(MnListView.MaskSelect,true);
		}

		#endregion
		#region 再生中の状態設定(Prevなどの操作時)
		// 下部ビュー状態決定
		public void DownListResetStatus()
		{
			// Lets callers outside this panel refresh the lower list's play marks after Prev and
			// similar actions.
			DownListMan.ResetStatus();
		}
		#endregion 再生中の状態設定(prevなどの操作時)
		#region 実行中ダイアログ表示
		private void ExecDlgOpen()
		{
			// Non-modal variant: operations are blocked and the dialog is shown without waiting.
			CanOperation = false;		// 操作不可
			exedlg.ShowAnimetionDlg();
		}
		private void ExecDlgClose()
		{
			exedlg.CloseAnimetionDlg();
			CanOperation = true;
		}
		private void ExecDlgModalOpen()
		{
			// ShowDialog blocks here, with the UI still pumping messages, until ExecDlgModalClose
			// closes the dialog from the Finished callback. The AsyncError stored by that callback
			// then selects one of five warnings; any other code shows nothing.
			CanOperation = false;		// 操作不可表示
			// 実行中ダイアログ表示
			// 外部イベント取っているのでコールバック関数でCloseして
			// ここではOpenのみ
			exedlg.ShowDialog();

			string tmpstr;
			// These cases match those in ExecDlgModalStopOpen.
			switch(AsyncError)
			{
				case ErrorCode.NowPlaying:
					tmpstr = MnResource.GetString("MusicLib_Err7");
					MessageBoxDlg errmsg3 = new MessageBoxDlg(WARNINGTITLE,tmpstr,"W",DialogResult.OK,"",DialogResult.OK,OKBTN);
					errmsg3.ShowDialog();
					break;
				case ErrorCode.NowRipping:
					tmpstr = MnResource.GetString("MusicLib_Err8");
					MessageBoxDlg errmsg9 = new MessageBoxDlg(WARNINGTITLE,tmpstr,"W",DialogResult.OK,"",DialogResult.OK,OKBTN);
					errmsg9.ShowDialog();
					break;
				case ErrorCode.NotDeleteTrackOfAutoImport:
					tmpstr = MnResource.GetString("AutoImportWarning");
					MessageBoxDlg errmsg10 = new MessageBoxDlg(WARNINGTITLE,tmpstr,"W",DialogResult.OK,"",DialogResult.OK,OKBTN);
					errmsg10.ShowDialog();
					break;
				case ErrorCode.NotDeleteDiscOfAutoImport:
					tmpstr = MnResource.GetString("AutoImportWarning2");
					MessageBoxDlg errmsg11 = new MessageBoxDlg(WARNINGTITLE,tmpstr,"W",DialogResult.OK,"",DialogResult.OK,OKBTN);
					errmsg11.ShowDialog();
					break;
				case ErrorCode.TrackMaxOver:
					tmpstr = MnResource.GetString("VErr_TrackMaxOver");
					MessageBoxDlg errmsg12 = new MessageBoxDlg(WARNINGTITLE,tmpstr,"W",DialogResult.OK,"",DialogResult.OK,OKBTN);
					errmsg12.ShowDialog();
					break;
			}
		}
		private void ExecDlgModalClose()
		{
			// The finish callback may arrive off the UI thread, so the close is marshalled onto
			// the dialog's thread first.
			// A dialog closed before has no handle: Windows then reports no InvokeRequired, Mono does.
			if(exedlg.InvokeRequired && exedlg.IsHandleCreated)
			{
				exedlg.Invoke(new InvokeHandlerExecDlgModalClose(ExecDlgModalClose));
				return;
			}
			// Unless a stop-style run is in progress, up to ten 100 ms waits (about one second)
			// give the modal dialog time to appear before it is closed. If it never becomes
			// visible, it is left alone.
			if(AsyncStopProcF == false)
			{
				// ダイアログが単体で見えなくなる事象が発生したので、ちょっと待つ
				for (int j = 0; exedlg.Visible == false; j++)
				{
					if(j == 10)
					{
						break;
					}
					Thread.Sleep(100);
				}
				if(exedlg.Visible == true)
				{
					exedlg.Close();
				}
			}
			// 操作可の状態に戻す
			CanOperation = true;
		}
		// 停止にかかったときの開始
		private void ExecDlgModalStopOpen()
		{
			// Variant with a stop button. If the user confirms with OK, AsyncProcAbortF is set,
			// the collection's async work is aborted and this thread waits on AsyncErrorSetEvent
			// until the Finished callback has stored AsyncError.
			CanOperation = false;
			AsyncProcAbortF = false;
			DialogResult dlgret = exeStopdlg.ShowDialog();
			if(dlgret == DialogResult.OK)
			{
				AsyncProcAbortF = true;
				if(AsyncProcCollect !=  null)
				{
					// The event is created just before the abort so that ObjCollect_AsyncProc can
					// signal it. It is set to null after the wait, so later callbacks skip the
					// signal.
					AsyncErrorSetEvent = new AutoResetEvent(false);
					AsyncErrorSetEvent.Reset();
					AsyncProcCollect.AbortAsyncProc();
					AsyncErrorSetEvent.WaitOne();
					AsyncErrorSetEvent = null;
				}
			}
			string tmpstr;
			MessageBoxDlg errmsg13;
			switch(AsyncError)
			{
				case ErrorCode.NowPlaying:
					tmpstr = MnResource.GetString("MusicLib_Err7");
					errmsg13 = new MessageBoxDlg(WARNINGTITLE,tmpstr,"W",DialogResult.OK,"",DialogResult.OK,OKBTN);
					errmsg13.ShowDialog();
					break;
				case ErrorCode.NowRipping:
					tmpstr = MnResource.GetString("MusicLib_Err8");
					errmsg13 = new MessageBoxDlg(WARNINGTITLE,tmpstr,"W",DialogResult.OK,"",DialogResult.OK,OKBTN);
					errmsg13.ShowDialog();
					break;
				case ErrorCode.NotDeleteTrackOfAutoImport:
					tmpstr = MnResource.GetString("AutoImportWarning");
					errmsg13 = new MessageBoxDlg(WARNINGTITLE,tmpstr,"W",DialogResult.OK,"",DialogResult.OK,OKBTN);
					errmsg13.ShowDialog();
					break;
				case ErrorCode.NotDeleteDiscOfAutoImport:
					tmpstr = MnResource.GetString("AutoImportWarning2");
					errmsg13 = new MessageBoxDlg(WARNINGTITLE,tmpstr,"W",DialogResult.OK,"",DialogResult.OK,OKBTN);
					errmsg13.ShowDialog();
					break;
				case ErrorCode.TrackMaxOver:
					tmpstr = MnResource.GetString("VErr_TrackMaxOver");
					errmsg13 = new MessageBoxDlg(WARNINGTITLE,tmpstr,"W",DialogResult.OK,"",DialogResult.OK,OKBTN);
					errmsg13.ShowDialog();
					break;
			}
		}
		/// <summary>
		/// Closes the stop dialog only when a stop-style run finished without the user aborting it.
		/// In every case both flags are cleared and operations are allowed again.
		/// </summary>
		private void ExecDlgModalStopClose()
		{
			// 実際の停止完了後の処理
			if((AsyncStopProcF == true) && (AsyncProcAbortF == false))
			{
				// ダイアログが単体で見えなくなる事象が発生したので、ちょっと待つ
				for (int j = 0; exeStopdlg.Visible == false; j++)
				{
					if(j == 10)
					{
						break;
					}
					Thread.Sleep(100);
				}
				if(exeStopdlg.Visible == true)
				{
					exeStopdlg.Close();
				}
			}
			AsyncProcAbortF = false;
			AsyncStopProcF = false;
			CanOperation = true;
		}
		#endregion 実行中ダイアログ表示

		#region 非同期処理閉じる処理
		// 非同期処理終了の通知を受けてダイアログを閉じる
		private void ObjCollect_AsyncProc(object sender, AsyncProcEventArgs args)
		{
			// 今自分が通しているオブジェクトならば
			if(Equals(sender) != false)
			{
				// Only the Finished code is acted on. The error is stored first, so the dialog
				// openers can read it once ShowDialog returns.
				if(args.Code == AsyncProcCode.Finished)				// 自分が発行したインスタンスでの非同期処理終了
				{
					// Releasing a waiting ExecDlgModalStopOpen comes before the closing calls.
					// Both closing paths run, and each one sets CanOperation back to true.
					AsyncError = args.Error;
					if(AsyncErrorSetEvent != null)
					{
						AsyncErrorSetEvent.Set();
					}
					ExecDlgModalClose();
					ExecDlgModalStopClose();
				}
			}
		}
		#endregion 非同期処理閉じる処理
		#region CDからリッピング時の処理
		private void CDRipV_CreateDisc(object sender, NordaLio.MusicServer.Appli.NorvoLio.CDRip.CDRipVirtual.CreateDiscEventArgs e)	// ライブラリ新規のリストに追加
		{
			// The ripper may raise this from another thread, so the handler re-invokes itself
			// synchronously on TopPanel's thread. It then rebuilds the current tab's top list; the
			// all-tracks tab is left as it is.
			if (this.TopPanel.InvokeRequired == true)
			{
                this.TopPanel.Invoke(new NordaLio.MusicServer.Appli.NorvoLio.CDRip.CDRipVirtual.CreateDiscEventHandler(CDRipV_CreateDisc), new object[2] { sender, e });
				return;
			}
			Trace.WriteLine("Call CDRipV_CreateDisc!!");
			// Album
            if (tabView.OnTab == (int)ContentTab.Album)		// アルバムタブ状態
			{
				AlbumListMan.InitData(KeywordText,false);
				AlbumList.Invalidate();
			}	// Artist
            else if (tabView.OnTab == (int)ContentTab.Artist)
			{
				ArtistListMan.InitData(KeywordText,false);
				ArtistList.Invalidate();
			} // Genre
            else if (tabView.OnTab == (int)ContentTab.Genre)
			{
				GenreListMan.InitData(KeywordText,false);
				GenreList.Invalidate();
			}
            else
            {
                //AllTrack(変更なし) 
            }
			// CreateDisc makes the Calc_TRACKNOs_width call reached through ResetTopListData
			// return early, keeping the current column widths.
			CreateDisc = true;
			ResetTopListData();
		}
        #endregion

		#region KeywordText用
		/// <summary>
		/// Shows the clear button when text appears and hides it when the box is emptied, resizing
		/// the text box to the frame width minus icon, button and 9 px; the widths change only on
		/// these transitions. KeywordText follows every change at once, and the timer restarts so
		/// the lists are refiltered once typing pauses.
		/// </summary>
		private void KeywordTextBox_TextChanged(object sender, System.EventArgs e)		// 文字変更時（キーワードバー）
		{
			// キーワードバーに入力がある場合 キーワードクリアボタンを表示
			if(KeywordTextBox.Text.Equals(""))
			{
				if(KeywordClearBtn.Visible == true)
				{
					KeywordClearBtn.Visible = false;
					KeywordClearBtn.Width = 0;
                    KeywordTextBox.Width = tabView.Width / 2 + 40 - KeywordIcon.Width - KeywordClearBtn.Width - 9;
                    KeywordTextBox.BaseTextBoxSize = new Size(tabView.Width / 2 + 40 - KeywordIcon.Width - KeywordClearBtn.Width - 9, KeywordTextBox.Height);
				}
			}
			else
			{
				if(KeywordClearBtn.Visible == false)
				{
					KeywordClearBtn.Visible = true;
					KeywordClearBtn.Width = KeywordCleatBtnWidth;
					KeywordTextBox.Width = tabView.Width / 2 + 40 - KeywordIcon.Width - KeywordClearBtn.Width - 9;
                    KeywordTextBox.BaseTextBoxSize = new Size(tabView.Width / 2 + 40 - KeywordIcon.Width - KeywordClearBtn.Width - 9, KeywordTextBox.Height);
                    // After the box shrinks, the caret is moved to the end of the text.
                    KeywordTextBox.baseTextBox.SelectionLength = 0;
					KeywordTextBox.baseTextBox.SelectionStart = KeywordTextBox.baseTextBox.Text.Length;
				}
			}
			// KeyWordに値を設定
			KeywordText = KeywordTextBox.Text;
			// 入力が途切れるのを待ってから検索する
			if(KeywordExecuteTimer != null)
			{
				// A running timer is stopped and started again, so only the last keystroke within
				// 500 ms counts.
				if(KeywordExecuteTimer.Enabled)
				{
					KeywordExecuteTimer.Stop();
				}
				KeywordExecuteTimer.Start();
			}
		}
		private void KeywordTextBox_TextBoxEditFinish(Object o , MnTextBox.TextBoxEditFinishEventArgs e)
		{
		}

		// 入力が途切れてから処理開始
		private void KeywordTextBox_Timer(object sender,System.EventArgs e)
		{
			// Stopped first, so the search runs once per pause instead of every 500 ms.
			KeywordExecuteTimer.Stop();
			TopPanelList_InitData();
		}

		// 検索のパーツボタン押したとき
		private void KeywordSearchBtn_ClickEvent(Object sender,System.EventArgs e)
		{
		}
		// キーワードのクリアボタン押したとき
		private void KeywordClearBtn_MnButtonClickEvent(Object sender,System.EventArgs e)
		{
			// KeywordText消して空に
			KeywordText = KeywordTextBox.Text = "";
            // KeywordText is cleared here directly as well, so the next list rebuild uses an empty
            // keyword whether or not a change event follows.
            KeywordTextBox.Focus();
		}
		#endregion KeywordText用
        #region Search画面

        // 検索結果のプレイリスト追加通知
        public event SearchResultPanel.AddToPlaylistEventHandler AddPlaylistEvent
        {
            // Forwards subscriptions to addPlaylistHandler, which SearchDialog_Addplaylist calls
            // when the search dialog adds tracks to a playlist.
            add { this.addPlaylistHandler += value; }
            remove { this.addPlaylistHandler -= value; }
        }
        // 検索リスナー
        private SearchResultPanel.AddToPlaylistEventHandler addPlaylistHandler;


        // 検索ダイアログ表示
        private void ShowSearchDlg()
        {
            // モードレスダイアログの重複起動抑止
            if (this.SearchDialog != null && SearchDialog.Visible == true)
            {
                // 前面に持ってくる
                this.SearchDialog.Activate();
                // A dialog that is already open is brought to the front instead of opening a
                // second one.
                this.SearchDialog.BringToFront();
            }
            else
            {
                // A new modeless dialog is created only when none is visible. It gets the playlist
                // ID from the playlist panel and forwards its add requests through
                // SearchDialog_Addplaylist.
                SearchDialog = new SearchDlg(MLibV, PListPanel_TreeObjectID);
                SearchDialog.AddPlaylistEvent += new SearchResultPanel.AddToPlaylistEventHandler(this.SearchDialog_Addplaylist);
                SearchDialog.Size = new Size(582, 512);
                SearchDialog.Show();
                SearchDialog.Activate();
                SearchDialog.BringToFront();
                SearchDialog.SetPlaylistID(PListPanel_TreeObjectID);
            }
        }
        private SearchDlg SearchDialog;

        // PListPanelで呼ばれる
        public void SetPListPanel_TreeObjectID(int objectID)
        {
            // Stores the ID for dialogs created later and pushes it to an existing one, so an open
            // search dialog follows the playlist selection.
            this.PListPanel_TreeObjectID = objectID;
            if (this.SearchDialog != null)
            {
                SearchDialog.SetPlaylistID(objectID);
            }
        }
        // 検索ダイアログからのプレイリスト追加を通知
        private void SearchDialog_Addplaylist(object sender,NordaLio.MusicServer.Appli.NorvoLio.Dialog.SearchResultPanel.AddPlaylistArgs  args)
        {
            if (addPlaylistHandler != null)
			{
                addPlaylistHandler(sender, args);
			}
        }

        #endregion


		/// <summary>
		/// A double-click on a top-list row plays the lower list as if Play had been pressed, with
		/// the same selection and existence checks.
		/// </summary>
		private void Mlib_List_DoubleClick(Object sender, NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnListView.LineSelectEventArgs e)
		{
			// 操作不可中は何もしない
			if(CanOperation == false)
			{
				return;
			}

			// 再生が行われる
			RunBtnPanel.BtnClickEventArgs be;
			be = new RunBtnPanel.BtnClickEventArgs("Play");
			RunButtonClick(this,be);
		}

		/// <summary>
		/// Marshals onto DownPanel's thread. It then turns painting of the track list and its
		/// scroll bar off while DownListMan reports an update in progress and back on otherwise,
		/// and repaints at once with Refresh.
		/// </summary>
		private void DownListMan_DataListInvalidate()
		{
			 if (this.DownPanel.InvokeRequired == true)
			 {
				 this.DownPanel.Invoke(new InvokeHandler2(this.DownListMan_DataListInvalidate));
				 return;
			 }

			// InitDataListUPdateing true means DownListMan is still rebuilding, so painting is
			// held off until it is false.
			if(DownListMan.InitDataListUPdateing == true)
            {
				DownSclView.TrackList.onPeint_f = false;
				DownSclView.VsclBar.onPeint_f = false;
            }
			else
			{
				DownSclView.TrackList.onPeint_f = true;
				DownSclView.VsclBar.onPeint_f = true;
			}
			DownPanel.Refresh();
		}

		/// <summary>
		/// Besides the base behaviour, the property list is a tab stop only while the property
		/// panel is shown. The null check covers calls made before the list exists.
		/// </summary>
		public override bool PropertyDispF{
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
		/// Setting this runs Panel_Enter or Panel_Leave, which repaint the titles and swap the
		/// active and inactive control copies. Reading it has no side effect.
		/// </summary>
		public bool ActiveF
		{
			get{return activeF;}
			set
			{
				activeF = value;
				if(activeF == true)
				{
					Panel_Enter(this,new EventArgs());
				}
				else
				{
					Panel_Leave(this,new EventArgs());
				}
			}
		}
		// パネルがアクティブになった時
		private void Panel_Enter(object sender, System.EventArgs e)
		{
			// Active state: both select-all copies are hidden, the header is drawn active, and the
			// active fringe chooser replaces the inactive one.
			activeF = true;
			TopPanel.Invalidate();
			AllBtn.Visible = false;
			AllBtnA.Visible = false;
			DoubleBtn.ActiveF = true;
			FringeSel.Visible = false;
			FringeSelA.Visible = true;
			PropertyPanel.Invalidate();
			// If no part of the panel holds focus, focus goes to the current tab's list and
			// LastClickObj is set to match, so a following Delete acts on that list.
			if(TopPanel.ContainsFocus == false && DownPanel.ContainsFocus == false && PropertyPanel.ContainsFocus == false)
			{
				switch(tabView.OnTab)
				{
					case (int)ContentTab.Album:
						AlbumList.Focus();
						LastClickObj = ContentPanel.ClickObject.ALBUM;
						break;
					case (int)ContentTab.Artist:
						ArtistList.Focus();
						LastClickObj = ContentPanel.ClickObject.ALBUM;
						break;
					case (int)ContentTab.Genre:
						GenreList.Focus();
						LastClickObj = ContentPanel.ClickObject.ALBUM;
						break;
					case (int)ContentTab.All:
						DownListView.Focus();
						LastClickObj = ContentPanel.ClickObject.TRACK;
						break;
				}
			}
		}
		// パネルが非アクティブになった時
		private void Panel_Leave(object sender, System.EventArgs e)
		{
			// Inactive state: the inactive fringe chooser is shown, every track is unselected and
			// LastClickObj goes back to the top list.
			activeF = false;
			TopPanel.Invalidate();
			AllBtn.Visible = false;
			AllBtnA.Visible = false;
			DoubleBtn.ActiveF = false;
			FringeSel.Visible = true;
			FringeSelA.Visible = false;
			PropertyPanel.Invalidate();
			LastClickObj = ContentPanel.ClickObject.ALBUM;
			DownListView.SetAllLineStatus(MnListView.MaskSelect,false);
		}
		// 選択中トラックのオブジェクトID
		public ArrayList SelectTrackObjID
		{
			// Object IDs of the selected tracks in the lower list, as reported by DownListMan.
			get{return DownListMan.GetSelectTrackObjID();}
		}
		// パネル表示状態が変わるときのリセットイベント
		public override bool Visible {
			get {
				return base .Visible;
			}
			// Showing the panel drops any cut, turns painting back on, rebuilds the current tab's
			// top list and fringe menu, and selects the first row. Hiding it ends any edits and,
			// if a collection is current, stops playback and raises PlayStop when the stop
			// succeeds.
			set {
					if (value == true)	{
							// カット状態を解除する
                        if (DownListMan.CurrentTracks != null)
							{
                            DownListMan.CurrentTracks.Cut(null);
							}
							DownListMan.InitDataListUPdateing = false;
							DownListMan_DataListInvalidate();


							switch(CurTab)
							{
								case ContentTab.Album:
									AlbumListMan.InitData(KeywordText,true);
									FringeDateReset(ContentTab.Album);
									break;
								case ContentTab.Artist:
									ArtistListMan.InitData(KeywordText,true);
									FringeDateReset(ContentTab.Artist);
									break;
								case ContentTab.Genre:
									GenreListMan.InitData(KeywordText,true);
									FringeDateReset(ContentTab.Genre);
									break;
								case ContentTab.All:
									FringeDateReset(ContentTab.All);
									break;
							}
							ResetTopListData();
					}
					else
					{					
						// エディット領域の終了
						DownListView.EditFinishEnd();
						AlbumList.EditFinishEnd();
						ArtistList.EditFinishEnd();
						GenreList.EditFinishEnd();

						// With no current tracks, the panel is hidden without a stop call.
						if(MLibV.CurrentTracks == null)
						{
							base.Visible = value;
							return;
						}
						bool ret = MLibV.StopClick();
						if(ret == true)
						{
							OnPlayStop(new PlayStopEventArgs());
						}
					}
				base .Visible = value;
			}
		}
		// 操作可能かどうかの制御
		public bool CanOperation
		{
			// Cleared while an async dialog is open. The handlers that start actions check it and
			// return early.
			get{return canOperation;}
			set{canOperation = value;}
		}


		// 右クリックメニュー表示時の処理
		private void listContext_Popup(object sender, System.EventArgs e)
		{
			// Paste is enabled only when MLibV.CutPaste holds cut child IDs, and Cut only when
			// rows are selected.
			if(MLibV.CutPaste.ChildObjectIDs == null)
			{
				DownListView.RightClickMenu.MenuItems[0].Enabled = false;
			}
			else
			{
				DownListView.RightClickMenu.MenuItems[0].Enabled = true;
			}
			ArrayList rowIndexes = new ArrayList();
			DownListView.GetSelectline(out rowIndexes);
			if(rowIndexes.Count == 0)
			{
				DownListView.RightClickMenu.MenuItems[1].Enabled = false;
			}
			else
			{
				DownListView.RightClickMenu.MenuItems[1].Enabled = true;
			}
		}
		// 見えてるスクロール位置の通知
		private void VsclBar_ScrollChange(object sender, NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnVScrollBar.ScrollChangeEventArgs e)
		{
			// Play marks are refreshed only when the list rows match the collection count. The
			// rows updated run from TopLine to DispLastLine, or to AllLine when the whole list
			// fits in the view.
			if(DownListMan.CurrentTracks == null)
			{
				return;
			}
			if(DownListView.AllLine == 0 || DownListMan.CurrentTracks.Count == 0)
			{
				return;
			}
			// 再生状態反映を行う
			if(DownListView.AllLine == DownListMan.CurrentTracks.Count)
			{
				if(DownListView.AllLine < DownListView.DispLine)
				{
					DownListMan.UpdateLinkStatus(DownListView.TopLine,DownListView.AllLine);
				}
				else
				{
					DownListMan.UpdateLinkStatus(DownListView.TopLine,DownListView.DispLastLine);
				}
			}
		}
		/// <summary>
		/// A double-click on a track goes through RunButtonClick as PlayD.
		/// </summary>
		private void DownListView_DoubleClick(object sender, NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnListView.LineSelectEventArgs e)
		{
			// 操作不可中は何もしない
			if(CanOperation == false)
			{
				return;
			}
			// 再生が行われる
			RunBtnPanel.BtnClickEventArgs be;
			be = new RunBtnPanel.BtnClickEventArgs("PlayD");
			RunButtonClick(this,be);
		}
		// キーボード押下によるパレントの通知
		public void RceiveParentKey(bool controlKeyF , bool shiftKeyF, KeyEventArgs e)
		{		
			// Passes the Ctrl and Shift state from the parent's key handling on to the track list.
			DownListView.RceiveParentKey(controlKeyF ,shiftKeyF);
		}		

		// コピー
		public void CopyData()
		{
			// Copying is refused while any list is editing text or the keyword box has focus.
			if(AlbumList.TextEditing == true || ArtistList.TextEditing == true || GenreList.TextEditing == true ||DownListView.TextEditing == true)
			{
				return;
			}
			if(KeywordTextBox.baseTextBox.Focused == true)
			{
				return;
			}
			// Only the property list is a copy source, and only while it has focus.
			if(ProListView.Focused == false)
			{
				return;
			}
			if(ProListView.items.Count > 0)
			{
				ArrayList rowIndexes;
				ProListView.GetSelectline(out rowIndexes);
				if(rowIndexes.Count == 0)
				{
					return;
				}
				string tmpstr = null;
				// Copies the first selected property row as name, tab, value, for example
				// "Title\tSong", to the clipboard.
				tmpstr = ((MnListView.MNLD_String)ProListView.items[(int)rowIndexes[0]].subitems[0]).text1;
				tmpstr = tmpstr + "\t";
				tmpstr = tmpstr + ((MnListView.MNLD_String)ProListView.items[(int)rowIndexes[0]].subitems[1]).text1;
				Clipboard.SetDataObject(tmpstr);
			}
		}
		// カット
		public void CutData()
		{	
			// Cutting is refused while any list is editing text or the keyword box has focus.
			if(AlbumList.TextEditing == true || ArtistList.TextEditing == true || GenreList.TextEditing == true ||DownListView.TextEditing == true)
			{
				return;
			}
			if(KeywordTextBox.baseTextBox.Focused == true)
			{
				return;
			}
			string tmpstr;
			// 全曲表示ではカットできない
			if(DownListView.ParentObjNo == -3)
			{
				// The all-tracks view (-3) cannot be cut from, and a warning is shown.
				tmpstr = MnResource.GetString("MusicLib_Err14");
				MessageBoxDlg errmsg = new MessageBoxDlg(WARNINGTITLE,tmpstr,"W",DialogResult.OK,"",DialogResult.OK,OKBTN);
				errmsg.ShowDialog();
			}
			else if(DownListView.ParentObjNo > 0)
			{
				// 親オブジェクトを取りだしてタイプを参照
				FilterOperation fil = new FilterOperation(Property.ObjectID,Operator.Equal,DownListView.ParentObjNo);
				// For a positive parent ID, the parent object is fetched by ObjectID to check its
				// class. Normal playlists are refused with the same warning as the all-tracks
				// view.
				ObjectCollection Collect = MLibV.Mlib.GetCollectionDirect(fil, null);
				if(Collect != null)
				{
					if(Collect.Count > 0)
					{
						ObjectItem tmpobj = Collect[0];
						if(tmpobj.ClassID == ObjectClass.NormalPlayList)
						{
							tmpstr = MnResource.GetString("MusicLib_Err14");
							MessageBoxDlg errmsg = new MessageBoxDlg(WARNINGTITLE,tmpstr,"W",DialogResult.OK,"",DialogResult.OK,OKBTN);
							errmsg.ShowDialog();
							return;
						}
						SetCutStatus();
					}
				}

			}
			else if(DownListView.ParentObjNo == -1	// アーティスト
						|| DownListView.ParentObjNo == -2)		// ジャンル
			{
				// In the artist (-1) and genre (-2) views the selection is cut without further
				// checks.
				SetCutStatus();
			}
		}
		// カット処理の本体
		private	void SetCutStatus()
		{
			
				// Collects the object IDs stored in the selected rows' data, marks them as cut in
				// the current collection, then unselects every row and refreshes the row marks.
				ArrayList rowIndexes;
				DownListView.GetSelectline(out rowIndexes);

				int[] seldata = new int[rowIndexes.Count];
				for(int j=0;j<rowIndexes.Count;j++)
				{
					seldata.SetValue(DownListView.items[(int)rowIndexes[j]].data,j);
				}
				DownListMan.CurrentTracks.Cut(seldata);
				DownListView.SetAllLineStatus(MnListView.MaskSelect,false);
				DownListMan.ResetStatus();
		}
		private void Copy_Click(object sender,EventArgs e)
		{
			// The context-menu entries check CanOperation before calling the public copy, cut and
			// paste methods.
			if(CanOperation == false)
			{
				return;
			}	
			CopyData();
		}
		// メニュー
		private void Cut_Click(object sender,EventArgs e)
		{
			if(CanOperation == false)
			{
				return;
			}	
			CutData();
		}
		// メニュー
		private void Paste_Click(object sender,EventArgs e)
		{
			if(CanOperation == false)
			{
				return;
			}	
			PasteData();
		}
		/// <summary>
		/// Pastes the cut tracks held in MLibV.CutPaste into the shown collection. Any combination
		/// that is refused shows a warning and throws the cut away.
		/// </summary>
		public	void PasteData()
		{
			if(AlbumList.TextEditing == true || ArtistList.TextEditing == true || GenreList.TextEditing == true ||DownListView.TextEditing == true)
			{
				return;
			}
			if(KeywordTextBox.baseTextBox.Focused == true)
			{
				return;
			}
			string tmpstr;
			// Only cuts from artist, normal playlist, import disc, genre or track parents can be
			// pasted. Anything else is discarded by replacing CutPaste with an empty record (class
			// -1, parent -1).
			if(MLibV.CutPaste.ParentClass != ObjectClass.Artist
                && MLibV.CutPaste.ParentClass != ObjectClass.NormalPlayList
                && MLibV.CutPaste.ParentClass != ObjectClass.ImportDisc
                && MLibV.CutPaste.ParentClass != ObjectClass.Genre
                && MLibV.CutPaste.ParentClass != ObjectClass.Track)
			{
				// クリアして捨てちゃう
				CutPasteInfo tmpcut = new CutPasteInfo((ObjectClass)(-1),-1,null);
				MLibV.CutPaste = tmpcut;
				return;
			}
			if(MLibV.CutPaste.ParentObjectID > 0)
			{
				// 貼り付け先の親オブジェクトを取りだしてタイプを参照
				FilterOperation fil = new FilterOperation(Property.ObjectID,Operator.Equal,DownListView.ParentObjNo);
				// A cut with a real parent ID can be pasted only into an import disc shown in the
				// lower list. The target is fetched by the lower list's ParentObjNo.
				ObjectCollection Collect = MLibV.Mlib.GetCollectionDirect(fil, null);
				ObjectItem tmpobj = null;
				if(Collect != null)
				{
					if(Collect.Count > 0)
					{
						tmpobj = Collect[	0];
					}
				}
				if(tmpobj == null)
				{
					CutPasteInfo tmpcut2 = new CutPasteInfo((ObjectClass)(-1),-1,null);
					MLibV.CutPaste = tmpcut2;
					return;
				}
				// ディスク
				if(tmpobj.ClassID == ObjectClass.ImportDisc)
				{
					if(DownListMan.CurrentTracks !=null)
					{
						ObjectItem objat= MLibV.Mlib.AllDiscs.GetItemFromObjectID(DownListMan.CurrentTracks.ParentObjectID);
						ObjectCollection tracksat = objat.ChildItems;
						tracksat.AsyncProcEvent+=new AsyncProcEventHandler(ObjCollect_AsyncProc);
						tracksat.BeginAsyncProc(this);
						// The paste appends after the last track, at position Count, and runs
						// through the modal async pattern.
						tracksat.Paste(DownListMan.CurrentTracks.Count);
						ExecDlgModalOpen();
						AlbumListMan.InitData(KeywordText,true);
						// CurTopLine is 0-based, hence the +1 when the album row is selected again
						// after the rebuild.
						AlbumList.SetLineStatus(CurTopLine + 1,MnListView.MaskSelect,true);
						AlbumList.SetFocusByLine(CurTopLine + 1);
					}
				}
				else
				{
					// 貼り付けできない
					tmpstr = MnResource.GetString("MusicLib_Err15");
					MessageBoxDlg errmsg = new MessageBoxDlg(WARNINGTITLE,tmpstr,"W",DialogResult.OK,"",DialogResult.OK,OKBTN);
					errmsg.ShowDialog();
					// クリアして捨てちゃう
					CutPasteInfo tmpcut = new CutPasteInfo((ObjectClass)(-1),-1,null);
					MLibV.CutPaste = tmpcut;
					return;
				}
			}
			else
			{
				// Cuts without a parent ID paste back only into the same kind of group, artist
				// into the artist tab and genre into the genre tab, again at the end of the
				// collection.
				if(CurTab == ContentTab.Artist)
				{
					// コピー元タイプも見て対応可能か判別
					if(MLibV.CutPaste.ParentClass == ObjectClass.Artist)
					{
						if(DownListMan.CurrentTracks !=null)
						{
							DownListMan.CurrentTracks.AsyncProcEvent+=new AsyncProcEventHandler(ObjCollect_AsyncProc);
							DownListMan.CurrentTracks.BeginAsyncProc(this);
							DownListMan.CurrentTracks.Paste(DownListMan.CurrentTracks.Count);
							ExecDlgModalOpen();
							ArtistListMan.InitData(KeywordText,true);
							ArtistList.SetLineStatus(CurTopLine + 1,MnListView.MaskSelect,true);
							ArtistList.SetFocusByLine(CurTopLine + 1);
						}
						return;
					}
				}
				else if(CurTab == ContentTab.Genre)
				{
                    if (MLibV.CutPaste.ParentClass == ObjectClass.Genre)
					{
						if(DownListMan.CurrentTracks !=null)
						{
							DownListMan.CurrentTracks.AsyncProcEvent+=new AsyncProcEventHandler(ObjCollect_AsyncProc);
							DownListMan.CurrentTracks.BeginAsyncProc(this);
							DownListMan.CurrentTracks.Paste(DownListMan.CurrentTracks.Count);
							ExecDlgModalOpen();
							GenreListMan.InitData(KeywordText,true);
							GenreList.SetLineStatus(CurTopLine + 1,MnListView.MaskSelect,true);
							GenreList.SetFocusByLine(CurTopLine + 1);
						}
						return;
					}
				}

				// 貼り付けできない組み合わせ
				tmpstr = MnResource.GetString("MusicLib_Err16");
				MessageBoxDlg errmsg = new MessageBoxDlg(WARNINGTITLE,tmpstr,"W",DialogResult.OK,"",DialogResult.OK,OKBTN);
				errmsg.ShowDialog();
				// クリアして捨てちゃう
				CutPasteInfo tmpcut = new CutPasteInfo((ObjectClass)(-1),-1,null);
				MLibV.CutPaste = tmpcut;
			}
		}
		#region 上部リスト　文字変更
		private void AlbumList_ListTextChange(object sender, NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnListView.ListTextChangeEventArgs e)
		{
			// Renames the edited disc (its Title1) and writes it back. Then the filtered list is
			// rebuilt and the selection restored by ID, together with the previous scroll
			// position, because the new name may move the row.
			int albID = (int)AlbumList.items[e.Line - 1].data;
			ObjectItem tmpoj = MLibV.AllDiscs.GetItemFromObjectID(albID);
			if(tmpoj !=null)
			{
				tmpoj.Title1 = e.ModText;		// アルバム名はTitle1
				MLibV.AllDiscs.Update();
			}
			tmpoj = MLibV.AllDiscs.GetItemFromObjectID(albID);

			if(tmpoj != null)
			{
				// 表示アイテムの文字列の変更
				((MnListView.MNLD_String)AlbumList.items[e.Line -1].subitems[e.Column]).text1 = tmpoj.Title1;
			}
			// AlbumListManを初期化して変更した行にフォーカスを戻す
			int tmptl = AlbumList.TopLine;
			// The previous top line is saved before the rebuild and written back to the scroll bar
			// afterwards.
			AlbumListMan.InitData(KeywordText,false);				// アルバムの更新
			int ln = AlbumListMan.GetLineNoFromID(albID);						// IndexOfでなく
			AlbumList.SetLineStatus(ln,MnListView.MaskSelect,true);
			AlbumList.SetFocusByLine(ln);
			AlbumListScl.VsclBar.TopLine = tmptl;

		}
		// アーティスト名の変更
		private void ArtistList_ListTextChange(object sender, NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnListView.ListTextChangeEventArgs e)
		{
            // Renames the group at that row position in AllArtists and writes it back. After the
            // rebuild the row is found again by the new name.
            GroupObjectItem tmpoj = MLibV.AllArtists[e.Line - 1];
			if(tmpoj != null)
			{
				tmpoj.Name = e.ModText;
				MLibV.AllArtists.Update();
			}

            tmpoj = MLibV.AllArtists[e.Line - 1];
            
			if(tmpoj != null)
			{
				((MnListView.MNLD_String)ArtistList.items[e.Line - 1].subitems[e.Column]).text1 = tmpoj.Name;
			}
			int tmptl = ArtistList.TopLine;
			ArtistListMan.InitData(KeywordText, false);	
			// The lookup uses the typed name, so the row is found again even if sorting moved it.
			int ln = ArtistListMan.GetLineNoFromName(e.ModText);
       
			ArtistList.SetLineStatus(ln,MnListView.MaskSelect,true);
			ArtistList.SetFocusByLine(ln);
			ArtistListScl.VsclBar.TopLine = tmptl;

		}
		// ジャンル名の変更
		private void GenreList_ListTextChange(object sender, NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnListView.ListTextChangeEventArgs e)
		{
			// Same steps as the artist rename, applied to AllGenres and the genre list.
			GroupObjectItem tmpoj =  MLibV.AllGenres[e.Line - 1];
			tmpoj.Name = e.ModText;
			MLibV.AllGenres.Update();
			tmpoj = MLibV.AllGenres[e.Line - 1];

			if(tmpoj != null)
			{
				((MnListView.MNLD_String)GenreList.items[e.Line - 1].subitems[e.Column]).text1 = tmpoj.Name;
			}
			int tmptl = GenreList.TopLine;
			GenreListMan.InitData(KeywordText, false);	
			int ln = GenreListMan.GetLineNoFromName(e.ModText);

			GenreList.SetLineStatus(ln,MnListView.MaskSelect,true);
			GenreList.SetFocusByLine(ln);
			GenreListScl.VsclBar.TopLine = tmptl;
		}

		private void DownListView_ListTextChange(object sender, NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnListView.ListTextChangeEventArgs e)
		{
			// Lines beyond the collection are ignored. Column 1 edits the title; column 2 edits
			// the artist or genre depending on CurFringe, and other fringes are not written.
			if(DownListMan.CurrentTracks.Count < e.Line)
			{
				return;
			}
			ObjectItem tmpoj = DownListMan.CurrentTracks[e.Line - 1];
			if(e.Column == 1 )
			{
				tmpoj.Title1 = e.ModText;
				DownListMan.CurrentTracks.Update();
			}
			else if(e.Column == 2)
			{
				if(CurFringe == Property.Artist1)
				{

					tmpoj.Artist1 = e.ModText;
					DownListMan.CurrentTracks.Update();
				}
				else if(CurFringe == Property.Genre)
				{
					tmpoj.Genre = e.ModText;
					DownListMan.CurrentTracks.Update();
				}
			}
			// 自分のリストアイテム変更
			tmpoj = DownListMan.CurrentTracks[e.Line - 1];
			// The cell is refreshed from the stored value, which may differ from what was typed.
			if(e.Column == 1 )
			{
				((MnListView.MNLD_String)DownListView.items[e.Line - 1].subitems[e.Column]).text1 = tmpoj.Title1;	// 表示アイテムの文字列の変更

				// フィルター条件を満たさなくなったら、リストから削除する
				if( (tabView.OnTab == (int)ContentTab.All) && ( tmpoj.Title1.ToLower().IndexOf(this.KeywordText.ToLower()) < 0) )
				{
					// On the all-tracks tab, a retitled track that no longer contains the keyword
					// (case-insensitive) is removed by filtering all tracks again, which also
					// forgets the clicked row.
					FilterOperation filter = new FilterOperation(Property.Title1,Operator.LikeNoCase,this.KeywordText);
					MLibV.CurrentTracks = (TrackCollection)MLibV.AllTracks.GetFilterCollection(filter, null);

					DownListMan.CurrentTracks = MLibV.CurrentTracks;
					LastClickTrack = 0;	// 選択行から一時消去する
					DownListMan.InitData();
				}


            }
			else if(e.Column == 2)
			{
				if(CurFringe == Property.Artist1)
				{
					((MnListView.MNLD_String)DownListView.items[e.Line - 1].subitems[e.Column]).text1 = tmpoj.Artist1;	// 表示アイテムの文字列の変更
				}
				else if(CurFringe == Property.Genre)
				{
					((MnListView.MNLD_String)DownListView.items[e.Line - 1].subitems[e.Column]).text1 = tmpoj.Genre;	// 表示アイテムの文字列の変更
				}
			}
			PropertyUpdate();
		}
		#endregion 上部リスト　文字変更 
		#region 上部リスト　ドロップ処理
		/// <summary>
		/// Moves dragged tracks onto an album. Only drags from a disc view (non-negative
		/// ParentObjNo) are accepted. Both the target and the source must be import discs;
		/// otherwise a warning is shown and the list repainted to clear the drop highlight.
		/// </summary>
		private void AlbumList_ListDrop(object sender, NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnListView.ListDropEventArgs e)
		{
			if(CanOperation == false)
			{
				return;
			}
			// ObjectIDを取得できた物に絞込
			if(e.DragData.ParentObjNo < 0)
			{
				return;
			}
			string tmpstr;

			// ドロップ先のアルバム
			int CurAlbumID = (int)AlbumList.items[e.DropLine - 1].data;	// AlbumListからIDをとりだす
			ObjectItem destalobj = MLibV.AllDiscs.GetItemFromObjectID(CurAlbumID);
			if(destalobj.ClassID != ObjectClass.ImportDisc)
			{		
				tmpstr = MnResource.GetString("MusicLib_Err10");
				MessageBoxDlg errmsg9 = new MessageBoxDlg(WARNINGTITLE,tmpstr,"W",DialogResult.OK,"",DialogResult.OK,OKBTN);
				errmsg9.ShowDialog();
				//リストの反転表示を外すため
				AlbumList.Invalidate();
				return;
			}

			ObjectItem sourobj = MLibV.AllDiscs.GetItemFromObjectID(e.DragData.ParentObjNo);
			
			if(sourobj == null)
			{
				return;
			}
			if(sourobj.ClassID != ObjectClass.ImportDisc)
			{
				tmpstr = MnResource.GetString("MusicLib_Err11");
				MessageBoxDlg errmsg10 = new MessageBoxDlg(WARNINGTITLE,tmpstr,"W",DialogResult.OK,"",DialogResult.OK,OKBTN);
				errmsg10.ShowDialog();
				AlbumList.Invalidate();		//リストの反転表示を外すため
				return;
			}
            TrackCollection trackat = (TrackCollection)destalobj.ChildItems;

			if(e.DragData.SendData.Count > 0)
			{
				int[]	dnbarry = new int[e.DragData.SendData.Count];
				e.DragData.SendData.CopyTo(0,dnbarry,0,e.DragData.SendData.Count);
				trackat.AsyncProcEvent+=new AsyncProcEventHandler(ObjCollect_AsyncProc);
				trackat.BeginAsyncProc(this);
				// The tracks identified by SendData move from the source disc to the end of the
				// target disc.
				trackat.MoveContainements(sourobj.ObjectID,dnbarry,trackat.Count);		
				ExecDlgModalOpen();
				//リストアイテムを再初期化
				LastClickTrack = 0;
				ArrayList selLines =  new ArrayList();
				AlbumList.GetSelectline(out selLines);
				AlbumListMan.InitData(KeywordText,true);				// アルバムの更新
				// The previously selected album row (0-based selLines[0]) is reselected after the
				// rebuild.
				AlbumList.SetLineStatus((int)selLines[0]+1,MnListView.MaskSelect,true);
				AlbumList.SetFocusByLine((int)selLines[0]+1);
			}
		}

		/// <summary>
		/// Only tracks dragged from the artist view (-1) can be dropped on an artist row. They are
		/// moved to the end of that artist's collection through the modal async pattern.
		/// </summary>
		private void ArtistList_ListDrop(object sender, NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnListView.ListDropEventArgs e)
		{
			if(CanOperation == false)
			{
				return;
			}
			// アーティストからのドロップのみ
			if(e.DragData.ParentObjNo != (int)GroupID.AllArtists)
			{
				return;
			}

            TrackCollection trackat = (TrackCollection)MLibV.AllArtists[e.DropLine - 1].ChildItems;

			if(e.DragData.SendData.Count > 0)
			{
				int[]	dnbarry = new int[e.DragData.SendData.Count];
				e.DragData.SendData.CopyTo(0,dnbarry,0,e.DragData.SendData.Count);
                trackat.AsyncProcEvent+=new AsyncProcEventHandler(ObjCollect_AsyncProc);
                trackat.BeginAsyncProc(this);
                trackat.MoveContainements(e.DragData.ParentObjNo,dnbarry,trackat.Count);		
				ExecDlgModalOpen();
				//リストアイテムを再初期化
				LastClickTrack = 0;
				ArrayList tes =  new ArrayList();
				ArtistList.GetSelectline(out tes);
				int prelines = ArtistList.items.Count;
				ArtistListMan.InitData(KeywordText,true);				// アーティストの更新
				// If the row count is unchanged, the previous row is selected again. If an artist
				// appeared or vanished, the selection falls back to row 1.
				if(prelines == ArtistList.items.Count)
				{
					ArtistList.SetLineStatus((int)tes[0]+1,MnListView.MaskSelect,true);
					ArtistList.SetFocusByLine((int)tes[0]+1);
				}
				else		// 行数が変わったとき
				{
					ArtistList.SetLineStatus(1,MnListView.MaskSelect,true);
					ArtistList.SetFocusByLine(1);
				}
			}
		}
		/// <summary>
		/// Same as the artist drop, for tracks dragged from the genre view (-2) onto a genre row.
		/// </summary>
		private void GenreList_ListDrop(object sender, NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnListView.ListDropEventArgs e)
		{
			if(CanOperation == false)
			{
				return;
			}
			// ジャンルからのドロップのみ
			if(e.DragData.ParentObjNo != (int)GroupID.AllGenres)
			{
				return;
			}

            TrackCollection tracks = (TrackCollection)MLibV.AllGenres[e.DropLine - 1].ChildItems;

			if(e.DragData.SendData.Count > 0)
			{
				int[]	dnbarry = new int[e.DragData.SendData.Count];
				e.DragData.SendData.CopyTo(0,dnbarry,0,e.DragData.SendData.Count);
				tracks.AsyncProcEvent+=new AsyncProcEventHandler(ObjCollect_AsyncProc);
                tracks.BeginAsyncProc(this);
                tracks.MoveContainements(e.DragData.ParentObjNo,dnbarry,tracks.Count);
				ExecDlgModalOpen();
				//リストアイテムを再初期化
				LastClickTrack = 0;
				ArrayList tes =  new ArrayList();
				GenreList.GetSelectline(out tes);
				int prelines = GenreList.items.Count;
				GenreListMan.InitData(KeywordText,true);				// ジャンルの更新
				if(prelines == GenreList.items.Count)
				{
					GenreList.SetLineStatus((int)tes[0]+1,MnListView.MaskSelect,true);
					GenreList.SetFocusByLine((int)tes[0]+1);
				}
				else		// 行数が変わったとき
				{
					GenreList.SetLineStatus(1,MnListView.MaskSelect,true);
					GenreList.SetFocusByLine(1);
				}
			}
		}
		/// <summary>
		/// Reorders tracks within the shown album. The drag must come from the disc currently in
		/// the lower list, that disc must be an import disc, and only one row may be dragged.
		/// </summary>
		private void DownListView_DragDrop(object sender, MnListView.ListDropEventArgs e)
		{
			if(CanOperation == false)
			{
				return;
			}	
			// ID取得できた物に絞込
			if(e.DragData.ParentObjNo < 0)
			{
				return;
			}
			// CurTopLine is 0-based and indexes AlbumList.items directly.
			int CurAlbumID = (int)AlbumList.items[CurTopLine].data;	// AlbumListからIDをとりだす
			if(e.DragData.ParentObjNo != CurAlbumID)
			{
				return;
			}
			ObjectItem destalobj = MLibV.AllDiscs.GetItemFromObjectID(CurAlbumID);
			string tmpstr;
			if(destalobj.ClassID != ObjectClass.ImportDisc)
			{
                tmpstr = MnResource.GetString("MusicLib_Err15");
				MessageBoxDlg errmsg10 = new MessageBoxDlg(WARNINGTITLE,tmpstr,"W",DialogResult.OK,"",DialogResult.OK,OKBTN);
				errmsg10.ShowDialog();
				return;
			}
			if(e.DragData.SendData.Count > 1)
			{
				tmpstr = MnResource.GetString("MusicLib_Err20");
				MessageBoxDlg errmsg11 = new MessageBoxDlg(WARNINGTITLE,tmpstr,"W",DialogResult.OK,"",DialogResult.OK,OKBTN);
				errmsg11.ShowDialog();
				return;
			}
            TrackCollection trackat = (TrackCollection)destalobj.ChildItems;
			ArrayList rowIndexes;
			DownListView.GetSelectline(out rowIndexes);// 移動は一行のみ
			if((int)rowIndexes[0] < e.DropLine - 1)	// 後ろに移動したとき
			{
				if(e.DropLine > 1)
				{
					trackat.AsyncProcEvent+=new AsyncProcEventHandler(ObjCollect_AsyncProc);
					trackat.BeginAsyncProc(this);
					trackat.MoveContainementInside((int)rowIndexes[0],e.DropLine - 2);	
					ExecDlgModalOpen();
				}
			}
			else
			{
				trackat.AsyncProcEvent+=new AsyncProcEventHandler(ObjCollect_AsyncProc);
				trackat.BeginAsyncProc(this);
				trackat.MoveContainementInside((int)rowIndexes[0],e.DropLine-1);	
				ExecDlgModalOpen();
			}
			
			// The disc is fetched again, and its collection becomes both the lower list's and
			// MLibV's current tracks before the list is rebuilt.
			ObjectItem tmpobj = MLibV.AllDiscs.GetItemFromObjectID(e.DragData.ParentObjNo);
			DownListMan.CurrentTracks = (TrackCollection)tmpobj.ChildItems;
			MLibV.CurrentTracks = DownListMan.CurrentTracks;
			DownListMan.InitData();
			LastClickTrack = 0;
			if(e.DropLine - 1 <= (int)rowIndexes[0])
			{
				DownListView.SetFocusByLine(e.DropLine);
			}
			else
			{
				DownListView.SetFocusByLine(e.DropLine - 1);
			}
		}

		#endregion ドロップ処理
		#region Charge Playstatus of Trackcollection event
		// MlibVのCurrentTrackCollectionのStatusが変更された時に受信
		private void MLibV_TrackStatus(object sender, MLibVirtual.StatusChgEventArgs e)
		{
			// Marshalled onto TopPanel's thread, and ignored while the panel is hidden.
			if (this.TopPanel.InvokeRequired == true)
			{
                this.TopPanel.Invoke(new MLibVirtual.StatusChgEventHandler(MLibV_TrackStatus), new object[2] { sender, e });
				return;
			}
			if(Visible == false)
			{
				return;
			}

			// 停止または終端がきたときは状態をリセットする
			if(e.Status == PlayStatus.Stopped || e.Status == PlayStatus.Stopped)
			{
				DownListMan.ResetStatus();
				return;
			}

			// 現在のトラック一覧から再生トラックを検索する
			bool ret = DownListMan.ResetStatus();

			// ResetStatus reports whether the playing track is in the shown collection. If it is
			// not and the panel is inactive, nothing more happens.
			if((ret == false)&& (activeF == false))
			{
				return;
			}
			if(ret == true)
			{
				// For states other than playing or paused, focus moves to the track given by
				// e.Param; the +1 turns it into the list's 1-based line.
				if(e.Status != PlayStatus.Paused && e.Status != PlayStatus.Playing)
				{
					DownListView.SetFocusByLine_Focus(e.Param+1);
				}
			}
		}
		#endregion Charge Playstatus of Trackcollection event
		// CDDB・CDTEXT検索後のデータ更新
		private void MLibV_DataUpdate(object sender , System.EventArgs e)
		{
			// After a CDDB or CD-TEXT lookup, the album list is rebuilt. If the row saved in
			// CDDBSearchAlbumLine still exists, it is selected again, its disc's tracks are loaded
			// below and the property list is cleared.
			if (this.TopPanel.InvokeRequired == true)
			{
                this.TopPanel.Invoke(new MLibVirtual.DataUpdateEventHandler(this.MLibV_DataUpdate), new object[2] { sender, e });
				return;
			}
			// この時にCDAlbum情報を更新します
			AlbumListMan.InitData(KeywordText,true);				// アルバムの更新
			// AllLine is a count, so a 0-based saved row r still exists when r is less than
			// AllLine, for example row 4 of 5 lines.
			if(AlbumList.AllLine > CDDBSearchAlbumLine)
			{
				AlbumList.SetLineStatus(CDDBSearchAlbumLine + 1,MnListView.MaskSelect,true);
				DownListView.ParentObjNo = (int)AlbumList.items[CDDBSearchAlbumLine].data;
                Disc objat = (Disc)MLibV.AllDiscs.GetItemFromObjectID(DownListView.ParentObjNo);
				// 下側リスト更新
				if(objat !=null)
				{
                    DownListMan.CurrentTracks = (TrackCollection)objat.ChildItems;
					DownListMan.InitData();
					LastClickTrack = 0;	// 選択行から一時消去する
					// プロパティ初期化
					ProListMan.InitData();

				}
			}
		}

		#region 再生停止通知設定
		/// <summary> 再生開始・停止した時に発生するイベントのデリゲート </summary>
		public delegate void PlayStopEventHandler(object sender, PlayStopEventArgs e);
		/// <summary> 再生開始・停止した時引数 </summary>
		public class PlayStopEventArgs : EventArgs {
			// コンストラクタ
			public PlayStopEventArgs()
			{ }
		}
		/// <summary> 再生開始・停止した時に発生するイベント </summary>
		public event PlayStopEventHandler PlayStop
		{
			// Listeners are kept in playStopHandler. OnPlayStop raises it when playback stops
			// after a Play failure, after Stop, or when the panel is hidden.
			add { this.playStopHandler += value; }
			remove { this.playStopHandler -= value; }
		}
		/// <summary>
		/// Parameterless delegates used to marshal the methods above with Invoke and BeginInvoke.
		/// </summary>
		private delegate void InvokeHandler();
		private delegate void InvokeHandler2();
		private delegate void InvokeHandlerExecDlgModalClose();
		#endregion 再生停止通知設定
	  }
}
