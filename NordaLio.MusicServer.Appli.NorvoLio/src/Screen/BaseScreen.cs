/*
 * Provides a base form for the application's screens: a borderless window that draws its own title
 * strip, caption buttons and bottom bar, and handles moving, resizing, maximize/restore, shortcut
 * keys and help launching itself. Images are cut once from shared resource sheets in the static
 * constructor. The caption buttons come from a parts manager loaded from Base.xml, and all of them
 * report through one click handler. Moving and resizing share state across a fixed order of calls:
 * OnMouseDown picks a ResizeDir and snapshots the bounds, then OnMouseMove → MouseCursorChange →
 * WinResize computes pending bounds and draws an outline, and OnMouseUp applies them. Closing is
 * only announced through the ApliClose event, so whether the window really closes is decided by
 * its subscribers.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

using Microsoft.Win32;
using System.Diagnostics;

using NordaLio.MusicServer.Appli.NorvoLio.MnControl;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib;
using NordaLio.MusicServer.Appli.NorvoLio.Common;
using NordaLio.MusicServer.Appli.NorvoLio.Resource;
using NordaLio.MusicServer.Appli.NorvoLio.Dialog;
/**
 * @file   base.cs
 * @brief  基底画面
 */
namespace NordaLio.MusicServer.Appli.NorvoLio.Screen
{
    /// <summary>
    /// 基底画面
    /// </summary>
    public class BaseScreen : Form
    {

        #region クラス内定数
		// ウインドウの境界線：7
		public const int	RESIZEWIDTH		 = 7;
		// シャドウ：0
		public const int	SHADOWWIDTH		 = 0;
		/// <summary>
		/// 背景画像の高さ
		/// </summary>
		public const int	UNDERBARHEIGHT = 32;

		#endregion
		#region システムメニュー関連
		// システムメニュー
		private const int WS_SYSMENU		= 0x80000;
		// 双方共
		private const uint MF_ENABLED		= 0x00000000;
		/// <summary>
		/// Menu-item flag values. MF_ENABLED is zero, so passing it as the bRevert argument of
		/// GetSystemMenu asks for the current menu without resetting it.
		/// </summary>
		private const uint MF_GRAYED		= 0x00000001;
		private const uint MF_DISABLED		= 0x00000002;
		// 要素の指定方法
		private const uint MF_BYCOMMAND		= 0x00000000;
		private const uint MF_BYPOSITION	= 0x00000400;
		// コマンド(ボタンにどう動かすか)
		private const uint SC_CLOSE			= 0xF060;
		/// <summary>
		/// System-command codes compared with WParam of WM_SYSCOMMAND in WndProc; only SC_CLOSE,
		/// SC_MAXIMIZE and SC_RESTORE are acted on there.
		/// </summary>
		private const uint SC_SIZE			= 0xF000;
		private const uint SC_MOVE			= 0xF010;
		private const uint SC_MINIMIZE		= 0xF020;
		private const uint SC_MAXIMIZE		= 0xF030;
		private const uint SC_RESTORE		= 0xF120;
		// スタイル
		private const int WS_MINIMIZEBOX	= 0x20000;
		/// <summary>
		/// Style bits that BaseScreenShadow_Load_menu toggles on the value read and written through
		/// GWL_STYLE (-16).
		/// </summary>
		private const int WS_MAXIMIZEBOX	= 0x10000;
		private const int GWL_STYLE			= -16;
		#endregion
		#region メニュー関連
		/// <summary>
		/// Registry location under HKEY_LOCAL_MACHINE whose InstallPath value is the directory
		/// prefix for every help file; the value is concatenated with the file name directly, with
		/// no separator added.
		/// </summary>
		private static string RegKeyName = "SOFTWARE\\Sony Corporation\\Mcrew Music Server";
		private static string InstallName = "InstallPath";

		/// <summary>
		/// File names resolved against the install path by CallHelpFile; the connection manual name
		/// includes a subfolder.
		/// </summary>
		private static string HELP_FILE_NAME = "mcrewserver.chm";
        //PDFヘルプ 
        private static string PDF_MANUAL_FILE_NAME = "mcrewserver.pdf";
        //Readme
        private static string README_FILE_NAME = "Readme.txt";
        //説明書
		private static string CONNECTION_MANUAL_FILE_NAME = @"HTML\top_01.html";
		//サポートサイト
		private static string Product_support_website_USA = "http://support-us.example/";
		/// <summary>
		/// Support-site addresses passed to Process.Start by the last three right-click menu items.
		/// </summary>
		private static string Product_support_website_CANADA = "http://support-ca.example/";
        private static string Product_support_website_EUROPE = "http://support-eu.example/";

		// ダイアログ文字列
		private static string MESSAGETITLE;
		/// <summary>
		/// Dialog captions and button texts, loaded once in the static constructor and shared by
		/// every instance.
		/// </summary>
		private static string ERRORTITLE;
		private static string WARNINGTITLE;
		private static string OKBTN;
		private static string CANCELBTN;

		#endregion

		/// <summary>
		/// Owns ResizeCursorCheckTimer, so disposing this container in Dispose also disposes the
		/// timer.
		/// </summary>
		private System.ComponentModel.IContainer components;
		#region 画像

		/// <summary>
		/// アクティブ背景画像
		/// </summary>
		public MnImageLine		UnderShadow;		//下中
		/// <summary>
		/// アクティブ背景画像(右)
		/// </summary>
		public MnImageLine		RightShadow;		//右中
		/// <summary>
		/// Static images are cut once from the background sheet and shared by all screens; nothing
		/// here disposes them.
		/// </summary>
		private static Image		TitleImage;		//背景画像左上部
		private static Image		TitleImageD;		//背景画像左上部(非アクティブ)
		private static Image		TitleAlbumRegImage;	//背景画像左上部(「アルバム登録」文字画像)
		private static Image		TitleMusicLibImage;	//背景画像左上部(「音楽ライブラリ」文字画像)
		private static Image		TitleLancherImage;	//背景画像左上部(「ランチャ」文字画像)
		/// <summary>
		/// Per-instance strips rebuilt by BackGroundMake on every resize, because their rectangles
		/// depend on the current Width and Height.
		/// </summary>
		private MnImageLine		TitleRight;		//背景画像右上部
		private MnImageLine		UnderBar;		//背景画像下部
		private static Image		ResizeImage;		//リサイズリンク
		private static Image		TitleRImage;		//背景画像右上部画像
		private static Image		UnderImage;		//背景画像下部画像
		/// <summary>
		/// 背景画像(左上部)の高さ
		/// </summary>
		public static int		TitleImageH;
		/// <summary>
		/// Cached sizes of the title and bottom slices; TitleImageH (32) is also the y boundary of
		/// the title strip used for right-click and double-click.
		/// </summary>
		private static int		TitleImageW;		//背景画像(左上部)の幅
		private static int		UnderImageH;		//背景画像下部の高さ
		/**
		 * メインエリアの左上座標
		 */
		/// <summary>
		/// メインエリアの左上
		/// </summary>
		public int			MainAreaTop;
		#endregion
		#region マウス制御系の宣言
		/// <summary>
		/// Drag state: MouseDownPoint is in client coordinates and is also read by the double-click
		/// handler to decide whether the press was in the title strip.
		/// </summary>
		private bool			MouseIsDown;		//マウスクリック状態判別用
		private Point			MouseDownPoint;		//マウスカーソルクリック時の現在位置格納用
		/// <summary>
		/// Hit areas in form coordinates, recomputed by ResizeRectCulc on each resize; the edge
		/// bands are RESIZEWIDTH (7) pixels wide and overlap at the corners.
		/// </summary>
		private Rectangle		RsRectTop;		//リサイズ時マウスカーソル変更用領域(上)
		private Rectangle		RsRectLeft;		//リサイズ時マウスカーソル変更用領域(左)
		private Rectangle		RsRectRight;		//リサイズ時マウスカーソル変更用領域(右)
		private Rectangle		RsRectBottom;		//リサイズ時マウスカーソル変更用領域(下)
		private Rectangle		RsRectEdge;		//リサイズ時マウスカーソル変更用領域(右下)
		/// <summary>
		/// Cursor position in screen coordinates at the moment a resize starts; WinResize measures
		/// every drag delta from this fixed point.
		/// </summary>
		private Point			StartPoint;		//リサイズ時の座標格納用
		/// <summary>
		/// Its tick feeds the current mouse position into MouseCursorChange.
		/// </summary>
		private Timer			ResizeCursorCheckTimer;	//マウスカーソルが変わったかどうかチェック用タイマ
		/// <summary>
		/// NONE (the zero default) means a press is a window drag rather than a resize.
		/// </summary>
		private ResizeDirection		ResizeDir;		//カーソル移動方向
		/// <summary>
		/// パーツマネージャ
		/// </summary>
		private MnPartsManager		PartsMan;
		/// <summary>
		/// ヘルプボタン
		/// </summary>
		protected MnButton		HelpBtn;
		/// <summary>
		/// 最小化ボタン
		/// </summary>
		protected MnButton		MinBtn;
		/// <summary>
		/// 最大化と元に戻すボタンを切り替えるためのダミー
		/// </summary>
		protected MnButton		MaxBtn;
		/// <summary>
		/// 最大化と元に戻すボタンを切り替えるためのダミー
		/// </summary>
		protected MnButton		ResetBtn;
		/// <summary>
		/// クローズボタン
		/// </summary>
		protected MnButton		CloseBtn;
		/// <summary>
		/// プロパティボタン
		/// </summary>
		protected MnButton		PropertyBtn;
		/// <summary>
		/// プロパティOFFボタン
		/// </summary>
		protected MnButton		PropertyOffBtn;
		/// <summary>
		/// Tooltip provider for the caption and property buttons.
		/// </summary>
		private ToolTip			ScreenTool;		//マウスセンサ
		#endregion
		#region 制御
		/// <summary>
		/// Selects the active or inactive title image in OnPaint; kept in step by OnActivated and
		/// OnDeactivate.
		/// </summary>
		private bool			ActiveF;		//アクティブ状態判別用
		private bool			LimitOverF;		//サイズ最小値超えたか判別用
		/// <summary>
		/// Shown only when the right button is pressed inside the title strip.
		/// </summary>
		private ContextMenu		RightClickMenu;				//右クリック時に表示メニュー
		/// <summary>
		/// Set when the property button is clicked while maximized, so ResetBtnClick can toggle the
		/// property state once more on restore.
		/// </summary>
		private bool			PropClickAtMax;					//プロパティ変更後に最大化と通常のボタンを変えるための判定
		/// <summary>
		/// Reversible outline drawn while resizing; its BeforeDraw flag tells OnMouseUp whether
		/// there are pending bounds to apply.
		/// </summary>
		private ReverseFrame		ResizeLine;					//リサイズ移動線
		/// <summary>
		/// Pending bounds computed during a resize drag and applied only on mouse-up.
		/// </summary>
		private int			NewWidth;					//後で設定する幅
		private int			NewHeight;
		private int			NewLeft;
		private int			NewTop;
		#endregion
		#region プロパティ

		// イベントハンドラ宣言
		/// <summary>
		/// ApliClose イベントハンドラ
		/// </summary>
		public delegate void	ApliCloseEventHandler( object sender, ApliCloseEventArgs e );

		/// <summary>
		/// アプリ終了イベントハンドラ宣言。
		/// </summary>
		private ApliCloseEventHandler apliCloseHandler;

		/// <summary>
		/// 現画面
		/// </summary>
		private ScreenManager.Phase		curPhase;

		/// <summary>
		/// リサイズ可/不可
		/// </summary>
		private bool		canResize = true;
		/// <summary>
		/// CDメタ編集画面フォーム高さ
		/// </summary>
		private int		limitHeightCDE = -1;
		/// <summary>
		/// CDメタ
		/// </summary>
		private int		limitHeightCDM = -1;
		/// <summary>
		/// データ情報編集画面フォーム高さ
		/// </summary>
		private int		limitHeightFIE = -1;
		/// <summary>
		/// データ情報編集画面フォーム高さ
		/// </summary>
		private int		limitHeightFIM = -1;
		/// <summary>
		/// 音楽ライブラリ画面フォーム高さ
		/// </summary>
		private int		limitHeightML = -1;
		/// <summary>
		/// 設定画面フォーム高さ
		/// </summary>
		private int		limitHeightWR = -1;
		/// <summary>
		/// アルバム登録ディスク追加・編集ダイアログの高さ
		/// </summary>
		private int		limitHeight = -1;
		/// <summary>
		/// アルバム登録ディスク追加・編集ダイアログの幅
		/// </summary>
		private int		limitWidth = -1;

		/// <summary>
		/// 最大化前のサイズを保持
		/// </summary>
		private Size	beforMaxSize = Size.Empty;
		/// <summary>
		/// When true, the title strip is not drawn and the maximize shortcut and double-click
		/// maximize are ignored.
		/// </summary>
		private bool	launcherF = false;

		#endregion
		#region 静的コンストラクタ
		/// <summary>
		/// 共通画像・文字列の生成
		/// </summary>
		static BaseScreen()
		{
			// Two resource sheets: window-button graphics and the background slices.
			Image	ButtonImage = MnResource.GetPicture("button_window_png");
			Image	BackImage = MnResource.GetPicture("backgorund_png");

			// The active title slice is 480x32 from the top-left, and the inactive one is the
			// 480x32 band directly below it at y 32.
			TitleImage = MnPaintLib.CreateClipImage(BackImage, 0, 0, 480, UNDERBARHEIGHT);
			TitleImageD = MnPaintLib.CreateClipImage(BackImage, 0, UNDERBARHEIGHT, 480, UNDERBARHEIGHT);
			// Title-text overlays of 185x24, stacked at y 64, 88 and 112, one per screen phase.
			TitleAlbumRegImage = MnPaintLib.CreateClipImage(BackImage, 0, 64, 185, 24);
			TitleMusicLibImage = MnPaintLib.CreateClipImage(BackImage, 0, 88, 185, 24);
			TitleLancherImage = MnPaintLib.CreateClipImage(BackImage, 0, 112, 185, 24);
			// 17x32 tiles for the right title strip (x 0) and the bottom bar (x 32), both taken at
			// y 192.
			TitleRImage = MnPaintLib.CreateClipImage(BackImage, 0, 192, 17, UNDERBARHEIGHT);
			// With the slices above these come out as width 480 and height 32.
			TitleImageW = TitleImage.Width;
			TitleImageH = TitleImage.Height;
			UnderImage = MnPaintLib.CreateClipImage(BackImage, UNDERBARHEIGHT, 192, 17, UNDERBARHEIGHT);
			UnderImageH = UnderImage.Height;
			// 19x19 resize-grip graphic drawn by HeaderPaintG.
			ResizeImage = MnPaintLib.CreateClipImage(ButtonImage, 95, 0, 19, 19);

			// ダイアログ文字列
			MESSAGETITLE = MnResource.GetString("Message");
			ERRORTITLE = MnResource.GetString("CDRip_ErrTitle");
			WARNINGTITLE = MnResource.GetString("Warning_title");
			OKBTN = MnResource.GetString("Dlg_OK");
			CANCELBTN = MnResource.GetString("Dlg_Cancel");
		}
		#endregion
		#region デフォルトコンストラクタ「BaseScreen()」

		/// <summary>
		/// デフォルトコンストラクタ
		/// </summary>
		public BaseScreen()
		{
			// Stream holding Base.xml; it is closed once the parts manager has read it.
			Stream	Val;

			// Winフォーム初期化
			InitializeComponent();
			// XMLデータ取得
			try {
				// XML
				Val = MnResource.GetXml("Base.xml");
				// パーツマネージャインスタンス生成
				PartsMan = new MnPartsManager(this, Val);
				// XMLデータ解放
				Val.Close();
			}
			catch {
				// A failure here is only traced; PartsMan keeps its default value.
				Trace.WriteLine("XMLファイルのOPENに失敗");
			}

			// NOTE:AllPaintingInWmPaint - Get free flicker
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.DoubleBuffer, true);

			// フォント
			FontFamily	fontFamily = new FontFamily("Arial");
			// 14-pixel Arial, set in pixels so it does not vary with DPI.
			Font = new Font(fontFamily, 14, FontStyle.Regular, GraphicsUnit.Pixel);

			// The form starts out drawn as active until the first activation event arrives.
			ActiveF = true;
			LimitOverF = false;

			// Uses the 805x605 size set by InitializeComponent; for example, the right strip
			// starts at x 480 with width 325.
			BackGroundMake();
			// ボタン生成
			HelpBtn = (MnButton)PartsMan.GetPartsObj("Help");
			MinBtn = (MnButton)PartsMan.GetPartsObj("Min");
			MaxBtn = (MnButton)PartsMan.GetPartsObj("Max");
			ResetBtn = (MnButton)PartsMan.GetPartsObj("Reset");
			CloseBtn = (MnButton)PartsMan.GetPartsObj("Close");
			PropertyBtn = (MnButton)PartsMan.GetPartsObj("Property");
			PropertyOffBtn = (MnButton)PartsMan.GetPartsObj("PropertyOff");

			//ボタンイベント
			PartsMan.MnButtonClick += new EventHandler(Btn_MnButtonClickEvent);
			DoubleClick += new EventHandler(BaseScreen_DoubleClick);

			//キー操作でボタンにフォーカス行かないように
			HelpBtn.TabStop = false;
			MinBtn.TabStop = false;
			MaxBtn.TabStop = false;
			ResetBtn.TabStop = false;
			CloseBtn.TabStop = false;
			PropertyBtn.TabStop = false;
			PropertyOffBtn.TabStop = false;

			//ツールチップ生成
			ScreenTool = new ToolTip();
			ScreenTool.SetToolTip(HelpBtn, MnResource.GetString("Tool_Help"));
			ScreenTool.SetToolTip(MinBtn, MnResource.GetString("Tool_Min"));
			ScreenTool.SetToolTip(MaxBtn, MnResource.GetString("Tool_Max"));
			ScreenTool.SetToolTip(ResetBtn, MnResource.GetString("Tool_Reset"));
			ScreenTool.SetToolTip(CloseBtn, MnResource.GetString("Tool_Close"));
			ScreenTool.SetToolTip(PropertyBtn, MnResource.GetString("Tool_PropertyOn"));
			ScreenTool.SetToolTip(PropertyOffBtn, MnResource.GetString("Tool_PropertyOff"));

			// Normal state: Max and Reset share one location, so exactly one of them is visible,
			// and resizing is allowed only while Max shows.
			MaxBtn.Visible = true;
			this.CanResize = true;
			ResetBtn.Visible = false;

			//右クリックメニュー
			MenuItem[]	RClickMenu = new MenuItem[8];
			String	MenuText = MnResource.GetString("RClickMenu_About");;
			RClickMenu[0] = new MenuItem(MenuText);
			RClickMenu[0].Click += new EventHandler(this.About_Click);

			MenuText = MnResource.GetString("RClickMenu_Gracenote");;
			RClickMenu[1] = new MenuItem(MenuText);
			RClickMenu[1].Click += new EventHandler(this.Gracenote_Click);

			String MenuName = MnResource.GetString("HelpMenu_Help");
			RClickMenu[2] = new MenuItem(MenuName);
			RClickMenu[2].Click += new EventHandler(this.HelpMenu_Help);

			MenuName = MnResource.GetString("HelpMenu_PDFmanual");
			RClickMenu[3] = new MenuItem(MenuName);
			RClickMenu[3].Click += new EventHandler(this.HelpMenu_PDF);

			MenuName = MnResource.GetString("HelpMenu_ReadMe");
			RClickMenu[4] = new MenuItem(MenuName);
			RClickMenu[4].Click += new EventHandler(this.HelpMenu_Readme);

			MenuName = MnResource.GetString("HelpMenu_SupportURL_USA");
			RClickMenu[5] = new MenuItem(MenuName);
			RClickMenu[5].Click += new EventHandler(this.HelpMenu_SupportURL_USA);

			MenuName = MnResource.GetString("HelpMenu_SupportURL_CANADA");
			RClickMenu[6] = new MenuItem(MenuName);
			RClickMenu[6].Click += new EventHandler(this.HelpMenu_SupportURL_CANADA);

			MenuName = MnResource.GetString("HelpMenu_SupportURL_EUROPE");
			RClickMenu[7] = new MenuItem(MenuName);
			RClickMenu[7].Click += new EventHandler(this.HelpMenu_SupportURL_EUROPE);
			// Built once and reused for every right-click in the title strip.
			RightClickMenu = new ContextMenu(RClickMenu);

			// Gray outline, 3 pixels wide, drawn while a resize drag is in progress.
			ResizeLine = new ReverseFrame(Color.Gray, 3);
		}
		#endregion
		#region 背景画像生成描画

		//*************************************************************
		// 概要：背景画像生成
		/**
		 * リサイズ時にも呼び出される。
		 */
		//*************************************************************
		private void BackGroundMake()
		{
			// 右上部
			Rectangle	RightShadowRect;			// 右シャドウ
			// The right strip covers the area right of the title image; at width 805 it is x 480,
			// width 325, height 32.
			RightShadowRect = new System.Drawing.Rectangle(new Point(TitleImage.Width, 0),
					new System.Drawing.Size(Width - TitleImageW, TitleImageH));
			TitleRight = new MnImageLine(TitleRImage, new System.Drawing.Size(5, UNDERBARHEIGHT), RightShadowRect, MnImageLine.DrawDirection.Horizon);

			// 下部
			Rectangle	UnderShadowRect;
			// The bottom bar spans the full width in the last 32 pixels; at height 605 it starts
			// at y 573.
			UnderShadowRect = new System.Drawing.Rectangle(new Point(0, Height - UnderImageH),
					new System.Drawing.Size(Width, UnderImageH));
			// Content areas start just below the 32-pixel title strip.
			MainAreaTop = TitleImageH;
			UnderBar = new MnImageLine(UnderImage,
					new System.Drawing.Size(5, UNDERBARHEIGHT),
					UnderShadowRect,
					MnImageLine.DrawDirection.Horizon
					);
		}
		#endregion
		#region リソースの後始末

		/// <summary> 使用中のリソースをすべてクリーンアップします。</summary>
		protected override void Dispose( bool disposing )
		{
			// Managed components are released only on an explicit Dispose, not from the finalizer
			// path.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion
		#region Windows フォーム デザイナにより生成されたコード
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(BaseScreen));
			this.ResizeCursorCheckTimer = new System.Windows.Forms.Timer(this.components);
			this.ResizeCursorCheckTimer.Tick += new System.EventHandler(this.ResizeCursorCheckTimer_Tick);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.ClientSize = new System.Drawing.Size(805, 605);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;

			this.MinimizeBox = false;
			this.Name = "BaseScreen";
			this.Text = "M-crew Server";
			this.Load += new System.EventHandler(this.BaseScreenShadow_Load);

		}
		#endregion
		#region 座標サイズ計算
		#region BaseScreenShadow_Load
		//*************************************************************
		// 概要：BaseScreenShadow_Load
		/**
		 * ロード
		 * @param       sender	
		 * @param       e		
		 */
		//*************************************************************
		private void BaseScreenShadow_Load( object sender, EventArgs e )
		{
			// Runs after the handle exists, so the style changes below act on the real window.
			BaseScreenShadow_Load_menu();

		}
		private void BaseScreenShadow_Load_menu()
		{
			// システムメニュー表示

			#region 最小化変更

			// ハンドルを渡して、システムメニューを編集できるようにする。
			// 最小化スタイルを付加する。
			//スタイルを変更する
			// 最小化Style
			GetSystemMenu( this.Handle, MF_ENABLED );
			// Reads the current window style so only the box bits change and every other style bit
			// stays as it is.
			int	WStyle = GetWindowLong( this.Handle, BaseScreen.GWL_STYLE );
			//最大化ボタンを削除、最小化ボタンを追加
			WStyle &= ~(BaseScreen.WS_MAXIMIZEBOX);
			WStyle |= BaseScreen.WS_MINIMIZEBOX;

			SetWindowLong( this.Handle, GWL_STYLE, WStyle );
			#endregion

			// Only the music library and album registration screens get a maximize box back;
			// CurPhase's setter calls this method again so the style follows phase changes.
			if(curPhase == ScreenManager.Phase.MusicLibrary ||
			   curPhase == ScreenManager.Phase.AlbumRegist) {

				// 最大化Style
				GetSystemMenu( this.Handle, MF_ENABLED );
				WStyle = GetWindowLong( this.Handle, BaseScreen.GWL_STYLE );
				//最大化ボタンを追加
				WStyle |= BaseScreen.WS_MAXIMIZEBOX;

				SetWindowLong( this.Handle, GWL_STYLE, WStyle );
			}

		}
		#endregion
		#region 影削除処理(RegionCulc)
		//*************************************************************
		// 概要：影削除処理
		/**
		 * 角を丸めた領域を設定する
		 */
		//*************************************************************
		private void RegionCulc()
		{
			// Builds a rounded-rectangle outline whose corner arcs have 15x15 bounding boxes,
			// giving a corner radius of 7.5 pixels, and sets it as the window region so the
			// corners outside it are clipped.
			System.Drawing.Drawing2D.GraphicsPath	gp = new System.Drawing.Drawing2D.GraphicsPath();
			gp.StartFigure();
			gp.AddArc( 0, 0, 15, 15, -180, 90 );
			gp.AddLine( 15, 0, Width - 15, 0 );
			gp.AddArc( Width - 15 , 0, 15, 15, -90, 90 );
			gp.AddLine( Width, 15, Width, Height - 15 );
			gp.AddArc( Width - 15 , Height - 15 , 15, 15, 0, 90 );
			gp.AddLine( Width - 15, Height, 15, Height );
			gp.AddArc( 0, Height - 15, 15, 15, 90, 90 );
			gp.AddLine( 0, Height - 15, 0, 15 );
			gp.CloseFigure();
			Region	= new Region( gp );
		}
		#endregion
		#region ベース背景描画処理(OnPaint)
		//*************************************************************
		// 概要：ベース背景描画処理
		/**
		 * 
		 * @param       pe	
		 */
		//*************************************************************
		protected override void OnPaint( PaintEventArgs pe )
		{
			// アクティヴによる切り替え
			if(launcherF) {
				// ランチャーの場合はタイトルを描画しない
			}
			else {
				// The active and inactive title slices are both 480x32 and drawn at the origin.
				if(ActiveF) {
					pe.Graphics.DrawImage( TitleImage, 0, 0 );
				}
				else {
					pe.Graphics.DrawImage( TitleImageD, 0, 0 );
				}
				// Overlays the phase name: launcher text at x 168, the others at x 159, all at y
				// 4. The launcher case is drawn only while launcherF is false.
				switch(this.CurPhase) {

				case ScreenManager.Phase.Launcher:
					pe.Graphics.DrawImage( TitleLancherImage,
							168, 4 );
					break;
				case ScreenManager.Phase.AlbumRegist:
					pe.Graphics.DrawImage( TitleAlbumRegImage,
							159, 4 );
					break;
				case ScreenManager.Phase.MusicLibrary:
					pe.Graphics.DrawImage( TitleMusicLibImage, 159, 4 );
					break;
				}
			}
			// Called last, so Paint subscribers and subclasses draw over the title strip.
			base.OnPaint( pe );
		}
		#endregion
		#region 座標サイズ計算
		/// <summary>
		/// Paints the title image, the right strip and the bottom bar onto a given Graphics, plus
		/// the grip while resizing is allowed; OnPaint does not draw the strips or the grip itself.
		/// </summary>
		protected void HeaderPaintG( Graphics g )
		{
			if(launcherF) {
				// ランチャーの場合はタイトルを描画しない
			}
			else {
				g.DrawImage( TitleImage, 0, 0 );
				TitleRight.LinePaintG( g );
				UnderBar.LinePaintG( g );
			}
			if(this.CanResize) {
				// The grip sits 18 pixels in from the bottom-right corner, inside the 20x20
				// RsRectEdge hit area.
				g.DrawImage( ResizeImage, this.Width - 18, this.Height - 18 );
			}
		}

		/// <summary>
		/// Rebuilds the hit areas, strips and button positions before base.OnResize raises Resize,
		/// so subscribers see the updated layout.
		/// </summary>
		protected override void OnResize( EventArgs e )
		{
			this.SuspendLayout();

			this.ResizeRectCulc();
			this.BackGroundMake();
			ScreenBtnRelocate();

			base.OnResize( e );

			this.ResumeLayout();
		}
		#endregion
		#endregion
		#region	ウィンドウ拡張時、移動時処理
		#region 最小化ボタン位置変更
		//*************************************************************
		// 概要：最小化ボタン位置変更
		/**
		 * ボタン位置がずれないようにする。
		 */
		//*************************************************************
		private void ScreenBtnRelocate()
		{
			// ボタン生成前に呼ばれることがあるので、if文で防ぐ

			if(HelpBtn != null) {
				// Buttons are placed relative to the right edge: at width 805, Help is at 714, Min
				// at 736, Max/Reset at 758 and Close at 780; the property buttons sit bottom-left
				// at Height-26.
				HelpBtn.Location = new System.Drawing.Point(this.Width - 91, 7);
				this.MinBtn.Location = new System.Drawing.Point(this.Width - 69, 6);
				this.MaxBtn.Location = new System.Drawing.Point(this.Width - 47, 7);
				this.ResetBtn.Location = new System.Drawing.Point(this.Width - 47, 7);
				this.CloseBtn.Location = new System.Drawing.Point(this.Width - 25, 7);
				this.PropertyBtn.Location = new System.Drawing.Point(14, this.Height - 26);
				this.PropertyOffBtn.Location = new System.Drawing.Point(14, this.Height - 26);
			}
		}
		#endregion
		#region 影サイズ計算(ShadowSizeCulc)
		private void ShadowSizeCulc()
		{
		}
		#endregion
		#region リサイズ用矩形領域の更新(ResizeRectCulc)
		//*************************************************************
		// 概要：リサイズ用矩形領域の更新
		/**
		 * リサイズ用の矩形領域を計算し直す。
		 */
		//*************************************************************
		private void ResizeRectCulc()
		{
			// Top and bottom bands run the full width and left and right bands the full height, 7
			// pixels each; the edge box is the 20x20 bottom-right corner.
			this.RsRectTop		= new System.Drawing.Rectangle( 0, 0,
			                                                        this.Width, BaseScreen.RESIZEWIDTH );
			this.RsRectLeft		= new System.Drawing.Rectangle( 0, 0,
			                                                        BaseScreen.RESIZEWIDTH, this.Height );
			this.RsRectRight	= new System.Drawing.Rectangle( this.Width - BaseScreen.RESIZEWIDTH, 0,
			                                                        BaseScreen.RESIZEWIDTH, this.Height );
			this.RsRectBottom	= new System.Drawing.Rectangle( 0, this.Height - BaseScreen.RESIZEWIDTH,
			                                                        this.Width, BaseScreen.RESIZEWIDTH );
			this.RsRectEdge		= new System.Drawing.Rectangle( this.Width - 20, this.Height - 20,
			                                                        20, 20 );
		}
		#endregion
		#endregion
		#region マウス制御
        #region マウスのボタンを押した時の処理(OnMouseDown)
		//*************************************************************
		// 概要：マウスのボタンを押した時の処理
		/**
		 * サイズ変更モードにはいるかのチェック
		 * @param		e	操作された座標
		 */
		//*************************************************************
		protected override void OnMouseDown( MouseEventArgs e )
		{
			// A right press opens the menu only inside the 32-pixel title strip, and returns
			// without calling base.OnMouseDown either way.
			if(e.Button == MouseButtons.Right) {
				if(e.Y < TitleImageH) {
					RightClickMenu.Show(this, new Point(e.X, e.Y));
				}
				return;
			}
			else {
				// resize前処理
				if(this.CanResize) {
					Point	MP = new Point( e.X, e.Y );
					// Checks run in priority order: edge first, then top, bottom, left, right. A
					// press in the top-left corner therefore resizes TOP, and one in the
					// bottom-left corner resizes BOTTOM.
					if(this.RsRectEdge.Contains( MP )) {
						this.Cursor = Cursors.SizeNWSE;
						this.ResizeDir = ResizeDirection.EDGE;
					}
					else if(this.RsRectTop.Contains( MP )) {
						this.Cursor = Cursors.SizeNS;
						this.ResizeDir = ResizeDirection.TOP;
					}
					else if(this.RsRectBottom.Contains( MP )) {
						this.Cursor = Cursors.SizeNS;
						this.ResizeDir = ResizeDirection.BOTTOM;
					}
					else if(this.RsRectLeft.Contains( MP )) {
						this.Cursor = Cursors.SizeWE;
						this.ResizeDir = ResizeDirection.LEFT;
					}
					else if(this.RsRectRight.Contains( MP )) {
						this.Cursor = Cursors.SizeWE;
						this.ResizeDir = ResizeDirection.RIGHT;
					}
					else {
						// A press outside every band starts a window drag from this client point.
						MouseDownPoint = MP;
					}
					if(this.ResizeDir != ResizeDirection.NONE) {
						// StartPoint is in screen coordinates, and capture keeps mouse-move events
						// coming while the cursor leaves the form during the drag.
						this.StartPoint = Cursor.Position;

						this.Capture = true;
						// 最初にマウスクリックした時に画面サイズを入れて、
						// マウスクリックして引っ張っている時にその入れたサイズを計算して
						// マウスクリックを離した時にサイズを確定する。
						NewWidth = this.Width;
						NewHeight = this.Height;
						NewLeft = this.Left;
						NewTop = this.Top;
					}
					MouseIsDown = true;
				}
				else {
					// When resizing is disabled, every left or middle press starts a drag.
					MouseDownPoint = new Point(e.X, e.Y);
					MouseIsDown = true;
				}

			}
			base.OnMouseDown( e );
		}
		#endregion
		#region マウス移動時の処理(OnMouseMove)
		//*************************************************************
		// 概要：マウス移動時の処理
		/**
		 * 画面の移動とカーソルの変更
		 * @param	e	
		 */
		//*************************************************************
		protected override void OnMouseMove( MouseEventArgs e )
		{

			// Dragging shifts the form by the cursor's offset from the press point; for example, a
			// press at (100,10) and a move to (110,12) moves the form right 10 and down 2.
			Point	MP = new Point( e.X, e.Y );

			if(this.ResizeDir == BaseScreen.ResizeDirection.NONE && MouseIsDown
				&& e.Button == MouseButtons.Left)
			{
				// The move happens only while the cursor's screen position is inside the working
				// area, which keeps the title strip from being dragged under the taskbar.
				if(SystemInformation.WorkingArea.Contains( this.PointToScreen( MP ) )){
				this.Top	= this.Top + ( e.Y - MouseDownPoint.Y );
				this.Left	= this.Left + ( e.X - MouseDownPoint.X );
				}
			}

			// Cursor feedback and live resize outline run only while resizing is allowed.
			if(this.CanResize) {
				this.MouseCursorChange( MP );
			}

			base.OnMouseMove( e );
		}
		#endregion
		#region マウスのカーソルを変更する(MouseCursorChange)
		//*************************************************************
		// 概要：マウスのカーソルを変更する
		/**
		 * 
		 * @param       mousep	座標
		 */
		//*************************************************************
		private void MouseCursorChange( Point mousep )
		{
			// The cursor shape follows the hover position only while no resize is active; during a
			// resize it keeps the shape set in OnMouseDown.
			if(this.ResizeDir == BaseScreen.ResizeDirection.NONE) {
				// リサイズ座標判定
				if(this.RsRectEdge.Contains( mousep )) {
					this.Cursor	= Cursors.SizeNWSE;
				}
				else if(this.RsRectTop.Contains( mousep )) {
					this.Cursor	= Cursors.SizeNS;
				}
				else if(this.RsRectBottom.Contains( mousep )) {
					this.Cursor	= Cursors.SizeNS;
				}
				else if(this.RsRectLeft.Contains( mousep )) {
					this.Cursor	= Cursors.SizeWE;
				}
				else if(this.RsRectRight.Contains( mousep )) {
					this.Cursor	= Cursors.SizeWE;
				}
				else {
					this.Cursor	= Cursors.Default;
				}
				//ここまでがカーソル制御
			}
			// Runs on every move; it does nothing unless a resize direction is active.
			this.WinResize();

		}
		#endregion
		#region リサイズ(WinResize)
		//*************************************************************
		// 概要：リサイズ
		/**
		 * 
		 */
		//*************************************************************
		private void WinResize()
		{
			// Pending bounds are measured against Width and Height, which stay fixed during the
			// drag because the size is applied only on mouse-up.
			if(this.ResizeDir == BaseScreen.ResizeDirection.NONE) {
				// リサイズ無しなので何も処理しない
				return;
			}
			System.Drawing.Point EndPoint = System.Windows.Forms.Cursor.Position;
			if(this.ResizeDir == BaseScreen.ResizeDirection.EDGE) {
				// Example: at 805x605, moving the cursor 40 right and 20 down gives 845x625.
				NewWidth = this.Width + ( EndPoint.X - StartPoint.X );
				NewHeight = this.Height + ( EndPoint.Y - StartPoint.Y );
			}
			else if(this.ResizeDir == BaseScreen.ResizeDirection.TOP) {
				// Dragging the top edge down shrinks the height; the top moves only while the new
				// height exceeds LimitHeight. For example, height 605, limit 400, cursor down 250
				// gives 355, NewTop keeps its last value, and the clamp below raises the height to
				// 400.
				NewHeight = this.Height - ( EndPoint.Y - StartPoint.Y );
				if(this.NewHeight > this.LimitHeight) {
					NewTop = this.Top + ( EndPoint.Y - StartPoint.Y );
				}
			}
			else if(this.ResizeDir == BaseScreen.ResizeDirection.BOTTOM) {
				NewHeight = this.Height + ( EndPoint.Y - StartPoint.Y );
			}
			else if(this.ResizeDir == BaseScreen.ResizeDirection.LEFT) {
				// The left edge works like the top edge: the width shrinks as the cursor moves
				// right, and the left follows only while above LimitWidth.
				NewWidth = this.Width - ( EndPoint.X - StartPoint.X );
				if(this.NewWidth > this.LimitWidth) {
					NewLeft = this.Left + ( EndPoint.X - StartPoint.X );
				}
			}
			else if(this.ResizeDir == BaseScreen.ResizeDirection.RIGHT) {
				NewWidth = this.Width + ( EndPoint.X - StartPoint.X );
			}
			// -1 means no limit; only LimitHeight and LimitWidth are read here, while the
			// per-screen LimitHeight properties are only stored.
			if(LimitHeight != -1 && NewHeight < LimitHeight) {
				// 最小値指定されて、高さもそれよりも小さくなるので高さの最小値にあわせます
				NewHeight = LimitHeight;
			}
			if(LimitWidth != -1 && NewWidth < LimitWidth) {
				// 最小値指定されて、幅もそれよりも小さくなるので幅の最小値にあわせます
				NewWidth = LimitWidth;
			}

			// Redraws the outline at the pending bounds; nothing is applied to the form until the
			// button is released.
			ResizeLine.DrawFrame(new Point(NewLeft, NewTop), new Size(NewWidth, NewHeight));
		}
		#endregion
		#region マウスのボタンを上げた時の処理(OnMouseUp)
		//*************************************************************
		// 概要：マウスのボタンを上げた時の処理
		/**
		 * 
		 * @param      e		
		 */
		//*************************************************************
		protected override void OnMouseUp( MouseEventArgs e ) {
			if(e.Button != MouseButtons.Right) {
				// The press ends here, which stops window dragging.
				this.MouseIsDown = false;
			}	
			// リサイズしていた時の処理
			this.Capture = false;
			// Every release ends capture and clears the resize direction, even for a right-click.
			this.LimitOverF = false;

			if(this.CanResize) {
				StartPoint = System.Drawing.Point.Empty;
				ResizeDir = BaseScreen.ResizeDirection.NONE;
			}
			// The outline was drawn only if a resize drag actually moved, so only then is the
			// pending position and then size applied; setting Size triggers OnResize.
			if(ResizeLine.BeforeDraw) {
				ResizeLine.ResetLine();

				// サイズ確定
				this.Location = new Point(NewLeft, NewTop);
				this.Size = new Size(NewWidth, NewHeight);
			}

			base.OnMouseUp( e );
		}
		#endregion
		#region リサイズタイマチェック(ResizeCursorCheckTimer_Tick)
		//*************************************************************
		// 概要：リサイズタイマチェック
		/**
		 * リサイズ作業をチェック
		 * @param	sender	
		 * @param	e	
		 */
		//*************************************************************
		private void ResizeCursorCheckTimer_Tick(object sender, EventArgs e) {

			// Converts the screen mouse position to form coordinates; because the form has no
			// border, the form's origin is also the client origin.
			Point	Pnt = Control.MousePosition;
			Pnt.X = Pnt.X - Bounds.Left;
			Pnt.Y = Pnt.Y - Bounds.Top;

			this.MouseCursorChange(Pnt);
		}
		#endregion
		#endregion
		#region 共通ボタンコールバック
		private void Btn_MnButtonClickEvent( object sender,
		                                     EventArgs e )
		{
			// Dispatches on the Name assigned from Base.xml; an unknown name is ignored.
			switch(((MnButton)sender).Name) {

			case "Help":
				CallHelpFile();
				break;

			case "Min":
				this.WindowState = FormWindowState.Minimized;
				break;

			case "Max":
				MaxBtnClick();
				break;

			case "Reset":
				ResetBtnClick();
				break;

			case "Close":
				// Closing is only announced; subscribers decide whether the window actually
				// closes.
				OnApliClose( new ApliCloseEventArgs(this) );
				break;

			case "Property":
				// Remembers that the property state changed while maximized, so ResetBtnClick
				// toggles it back on restore.
				this.PropertyClick();
				if(this.WindowState == FormWindowState.Maximized) {
					PropClickAtMax = true;
				}
				break;

			case "PropertyOff":
				this.PropertyClick();
				break;

			}
		}
		#endregion
		#region ショートカットキー
		protected override void OnKeyDown( KeyEventArgs e ) {
			// Shortcuts are handled before base processing, so KeyDown subscribers see e.Handled
			// already set for Alt+F4.
			this.ReceiveShortcutKey( e );
			base.OnKeyDown( e );
		}
		protected override void OnKeyUp( KeyEventArgs e ) {
			base.OnKeyUp( e );
		}

		/// <summary>
		/// Opens the CHM help from the install path read from the registry. A missing key
		/// (OpenSubKey returns null), a missing value or a missing file shows the help error dialog
		/// and returns false; otherwise it returns the result of Process.Start.
		/// </summary>
		private bool CallHelpFile() {
			String	HelpPath = null;
			{
				String	FullPath = null;
				try {
					RegistryKey	Key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey( BaseScreen.RegKeyName );
					HelpPath = (String)Key.GetValue( BaseScreen.InstallName );
					Key.Close();
				} catch {
					String	Value = MnResource.GetString("Help_Err");
					MessageBoxDlg	Dlg = new MessageBoxDlg( ERRORTITLE,
						Value,
						"E",
						DialogResult.OK,
						"",
						DialogResult.OK,
						OKBTN
					                               );
				
					Dlg.ShowDialog();
					return false;
				}
				// The install path is concatenated directly with the file name.
				if( ! System.IO.File.Exists(HelpPath + BaseScreen.HELP_FILE_NAME) ){
					String	Value = MnResource.GetString("Help_Err");
					MessageBoxDlg	Dlg = new MessageBoxDlg( ERRORTITLE,
						Value,
						"E",
						DialogResult.OK,
						"",
						DialogResult.OK,
						OKBTN
					                               );
					
					Dlg.ShowDialog();
					return false;
				}
				FullPath = HelpPath + BaseScreen.HELP_FILE_NAME;


				Process	ChmProcess	= new Process();
				ChmProcess.StartInfo.FileName = FullPath;
				// Starting a .chm path directly hands it to the shell's associated viewer.
				return ChmProcess.Start();
			}
		}
		private void ReceiveShortcutKey( KeyEventArgs e ) {
			switch(e.KeyCode) {
			// Alt+F4 goes through the same close notification as the close button.
			case Keys.F4:		// 閉じる
				if(e.Alt) {
					OnApliClose( new ApliCloseEventArgs(this) );
					e.Handled = true;
				}
				break;
			case Keys.F:		//プロパティ On/Off
				if(e.Control) {
					PropertyClick();
				}
				break;
			// Ctrl+comma maximizes unless the form is in launcher mode or already maximized, and
			// swaps Max for Reset; CanResize follows MaxBtn.Visible, so resizing is off while
			// maximized.
			case Keys.Oemcomma:	// Ctrl + < : 最大化
				if(e.Control) {
					if(launcherF) {
						//ランチャーの場合は最大化ボタンは動作しない

					}
					else if(this.WindowState == FormWindowState.Maximized) {
						// 最大化中なので、最大化しない
					}
					else {
						BeforMaxSize = this.Size;
						this.WindowState = FormWindowState.Maximized;
						this.MaxBtn.Visible = false;
						this.CanResize = this.MaxBtn.Visible;
						this.ResetBtn.Visible = true;
					}
				}
				break;
			// Ctrl+period minimizes from the normal state but restores from the maximized state,
			// bringing back Max and resizing.
			case Keys.OemPeriod:// Ctrl + > : 最小化
				if(e.Control) {
					if(this.WindowState != FormWindowState.Maximized) {
						this.WindowState = FormWindowState.Minimized;
					}
					else {
						this.WindowState = FormWindowState.Normal;
						this.MaxBtn.Visible = true;
						this.CanResize = this.MaxBtn.Visible;
						this.ResetBtn.Visible = false;
					}
				}
				break;
			// F1 opens the same CHM help as the help button.
			case Keys.F1:		// Help表示
				{
					Trace.Write("Help(Key)\n");
					CallHelpFile();
				}
				break;

			}
		}
		#endregion
		#region プロパティボタン変更時のページロード処理
		/// <summary>
		/// プロパティボタン変更時のページロード処理用の仮想メソッド
		/// </summary>
		protected virtual void PropertyClick(){
			// 実装は子クラスで
		}
		#endregion
		#region アプリケーションが終了します　ApliClose
		//*************************************************************
		// プロパティ ApliClose
		/**
		 * アプリケーションを終了するのを通知。
		 * NOTE: 終了するのかやめるのかはハンドラ次第
		 */
		//*************************************************************
		public event ApliCloseEventHandler ApliClose
		{
			// The Synchronized attribute locks the instance around add and remove, so concurrent
			// subscriptions do not lose handlers.
			[System.Runtime.CompilerServices.MethodImplAttribute( System.Runtime.CompilerServices.MethodImplOptions.Synchronized )]
			add
			{ 
				apliCloseHandler += value; 
			} 
			[System.Runtime.CompilerServices.MethodImplAttribute( System.Runtime.CompilerServices.MethodImplOptions.Synchronized )]
			remove
			{ 
				apliCloseHandler -= value; 
			} 
		}
		private void OnApliClose( ApliCloseEventArgs e )
		{
			// With no subscriber, a close request does nothing.
			if( apliCloseHandler != null ){
				apliCloseHandler( this, e );
			}
		}
		#endregion
		#region アクティブ・ノンアクティブ処理(OnActivated、OnDeactivate)
		//*************************************************************
		// 概要：アクティブ
		/**
		 * 
		 * @param		e	
		 */
		//*************************************************************
		protected override void OnActivated( EventArgs e )
		{
			// Each switch redraws the form so OnPaint picks the matching title slice.
			this.ActiveF = true;
			this.Invalidate();
			base.OnActivated( e );
		}
		//*************************************************************
		// 概要：ノンアクティブ
		/**
		 * 
		 * @param		e		
		 */
		//*************************************************************
		protected override void OnDeactivate( EventArgs e )
		{
			this.ActiveF = false;
			this.Invalidate();
			base.OnDeactivate( e );
		}
		#endregion
		#region 右クリックメニュー下層への追加メニュー
		//*************************************************************
		// 概要：表示
		/**
		 * バージョン情報を表示します。
		 * @param		sender	
		 * @param		e	
		 */
		//*************************************************************
		private void About_Click(object sender, EventArgs e)
		{
			// Shown modally and disposed as soon as it closes.
			About About = new About();
			About.ShowDialog();
			About.Dispose();
		}
		//*************************************************************
		// 概要：表示
		/**
		 * Gracenoteのサイトを表示します。
		 * @param		sender	
		 * @param		e	
		 */
		//*************************************************************
		private void Gracenote_Click(object sender, EventArgs e)
		{
			// Opens the address taken from resources with the shell's default handler.
			String	GracenoteUrl = MnResource.GetString("URL_Gracenote");
			Process.Start(GracenoteUrl);
		}

		#endregion
		#region プロパティ(curPhase,canResize,limitHeightCDE, limitHeightCDM, limitHeightFIE), limitHeightFIM, limitHeightML, limitHeightWR, limitWidth)
		//*************************************************************
		// プロパティ curPhase
		/**
		 * 現画面の設定
		 */
		//*************************************************************
		public ScreenManager.Phase CurPhase
		{
			set
			{
				// Redraws so the new title overlay appears, clears the maximized-property flag,
				// and reapplies the maximize-box style for the new phase.
				curPhase = value;

				this.Invalidate();

				//プロパティON時に、最大化画面から通常画面に遷移。
				//元の最大化画面に戻した時に、プロパティボタンが
				//正しく表示・動作しない対応
				PropClickAtMax = false;
			    BaseScreenShadow_Load_menu();

			}
			get
			{
				return curPhase;
			}
		}
		//*************************************************************
		// プロパティ canResize
		/**
		 * アプリケーションのリサイズ可能、不可能
		 */
		//*************************************************************
		public bool CanResize
		{
			// Read by the mouse handlers and HelpBtn's painting path; maximize and restore keep it
			// equal to MaxBtn.Visible.
			set
			{
				this.canResize = value;
			}
			get
			{
				return this.canResize;
			}
		}
		//*************************************************************
		// プロパティ LimitHeightCDE
		/**
		 * アプリケーションのリサイズ時の最小高さ設定（CDメタ編集画面フォーム高さ）
		 */
		//*************************************************************
		public int LimitHeightCDE
		{
			set
			{
				// Stored for callers; -1 means not set.
				this.limitHeightCDE = value;
			}
			get
			{
				return this.limitHeightCDE;
			}
		}
		//*************************************************************
		// プロパティ LimitHeightCDM
		/**
		 * アプリケーションのリサイズ時の最小高さ設定（CDメタフォーム高さ）
		 */
		//*************************************************************
		public int LimitHeightCDM
		{
			set
			{
				this.limitHeightCDM = value;
			}
			get
			{
				return this.limitHeightCDM;
			}
		}
		//*************************************************************
		// プロパティ LimitHeightFIE
		/**
		 * アプリケーションのリサイズ時の最小高さ設定（データ情報編集画面フォーム高さ）
		 */
		//*************************************************************
		public int LimitHeightFIE
		{
			set
			{
				this.limitHeightFIE = value;
			}
			get
			{
				return this.limitHeightFIE;
			}
		}
		//*************************************************************
		// プロパティ LimitHeightFIM
		/**
		 * アプリケーションのリサイズ時の最小高さ設定（データ情報編集画面フォーム高さ）
		 */
		//*************************************************************
		public int LimitHeightFIM
		{
			set
			{
				this.limitHeightFIM = value;
			}
			get
			{
				return this.limitHeightFIM;
			}
		}
		//*************************************************************
		// プロパティ LimitHeightML
		/**
		 * アプリケーションのリサイズ時の最小高さ設定（音楽ライブラリ画面フォーム高さ）
		 */
		//*************************************************************
		public int LimitHeightML
		{
			set
			{
				this.limitHeightML = value;
			}
			get
			{
				return this.limitHeightML;
			}
		}
		//*************************************************************
		// プロパティ LimitHeightWR
		/**
		 * アプリケーションのリサイズ時の最小高さ設定（設定画面フォーム高さ）
		 */
		//*************************************************************
		public int LimitHeightWR
		{
			set
			{
				this.limitHeightWR = value;
			}
			get
			{
				return this.limitHeightWR;
			}
		}
		//*************************************************************
		// プロパティ LimitHeight
		/**
		 * アプリケーションのリサイズ時の最小高さ設定
		 */
		//*************************************************************
		public int LimitHeight
		{
			set
			{
				// Minimum height enforced by WinResize while a resize drag is in progress; -1
				// disables it.
				this.limitHeight = value;
			}
			get
			{
				return this.limitHeight;
			}
		}
		//*************************************************************
		// プロパティ LimitWidth
		/**
		 * アプリケーションのリサイズ時の最小幅設定
		 */
		//*************************************************************
		public int LimitWidth
		{
			set
			{
				// Minimum width enforced by WinResize; -1 disables it.
				this.limitWidth = value;
			}
			get
			{
				return this.limitWidth;
			}
		}
		//*************************************************************
		// プロパティ BeforMaxSize
		/**
		 * ウィンドウを最大化する前サイズ
		 */
		//*************************************************************
		public Size  BeforMaxSize
		{
			set
			{
				// Recorded by MaxBtnClick and the Ctrl+comma shortcut just before maximizing.
				this.beforMaxSize = value;
			}
			get
			{
				return this.beforMaxSize;
			}
		}
		/// <summary>
		/// ランチャー用で最大化はさせない。表示がおかしくなるので。
		/// </summary>
		public bool LauncherF
		{
			set
			{
				// Suppresses title drawing, the Ctrl+comma maximize and double-click maximize.
				this.launcherF = value;
			}
			get
			{
				return this.launcherF;
			}
		}
		#endregion

		#region ApliCloseEventArgs
		//*************************************************************
		// ApliCloseEventArgs
		/**
		 * アプリケーションのステータスイベント(終了)通知用
		 */
		//*************************************************************
		public class ApliCloseEventArgs : System.EventArgs
		{
			/// <summary>
			/// Carries the screen that asked to close, so a shared handler can tell which form
			/// raised the event.
			/// </summary>
			private object receiveScreen;

			public ApliCloseEventArgs( object screen )
			{
				this.ReceiveScreen = screen;
			}
			public object ReceiveScreen {
				get {return this.receiveScreen;}
				set {this.receiveScreen = value;}
			}

		}
		#endregion

		#region 列挙型
		/// <summary>
		/// 背景色モード
		/// </summary>
		private enum BackColMode : int
		{
			Dark = 0,
			Light = 1,
		}
		/// <summary>
		/// リサイズ方向
		/// </summary>
		private enum ResizeDirection : int
		{
			/// <summary>
			/// NONE is zero, so a new form starts in drag mode, and OnMouseUp resets the direction
			/// to it.
			/// </summary>
			NONE = 0,
			TOP = 1,
			LEFT = 2,
			RIGHT = 3,
			BOTTOM = 4,
			EDGE = 5,
		}
		#endregion

		//###########################################################################
        //###########################################################################
        /// <summary>
        /// ダブルクリックされた際の処理
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">引数</param>
        private void BaseScreen_DoubleClick(object sender, EventArgs e) {
            // Acts only when the preceding press was inside the 32-pixel title strip;
            // MouseDownPoint holds that press.
            if( MouseDownPoint.Y < BaseScreen.TitleImageH ){
			
				if(launcherF) {
					//ランチャーの時はやらない

				}
				else {
					if(this.WindowState != FormWindowState.Maximized) {
						this.MaxBtnClick();
					}
					else {
						this.ResetBtnClick();
					}
					// The second press of a double-click may have landed on the top band and set
					// TOP, so the direction and cursor are cleared to keep the next move from
					// resizing.
					this.ResizeDir = BaseScreen.ResizeDirection.NONE;
					this.Cursor	= Cursors.Default;
				}
            }
        }

		//*************************************************************
		// MaxBtnClick
		/**
		 * 
		 */
		//*************************************************************
		private void MaxBtnClick() {
			// Before maximizing, the size is saved and the maximized bounds are limited to the
			// working area, so the borderless window does not cover the taskbar.
			BeforMaxSize = this.Size;

			this.MaximizedBounds = new System.Drawing.Rectangle
									(SystemInformation.WorkingArea.Location
									,SystemInformation.WorkingArea.Size
									);

			this.WindowState = FormWindowState.Maximized;
			this.MaxBtn.Visible = false;
			this.CanResize = this.MaxBtn.Visible;
			this.ResetBtn.Visible = true;
		}
		//*************************************************************
		// ResetBtnClick
		/**
		 * 
		 */
		//*************************************************************
		private void ResetBtnClick() {
			// プロパティON後に、最大化をすると、プロパティボタンが正しく表示されない。
			// なので、通常サイズに戻す際に、プロパティボタンの表示を一度切り替える。
			if(PropClickAtMax) {
				// Toggles the property panel back once if it was switched while maximized, then
				// clears the flag and returns to the normal state with Max shown.
				this.PropertyClick();
			}
			PropClickAtMax = false;

			this.WindowState = FormWindowState.Normal;
			MaxBtn.Visible = true;
			this.CanResize = this.MaxBtn.Visible;
			this.ResetBtn.Visible = false;
		}

		#region ウィンドウズ独自処理
		//最大化はスタイル変更必要。

		//*************************************************************
		// プロパティ CreateParams
		/**
		 * ↑用
		 */
		//*************************************************************
		protected override CreateParams CreateParams
		{
			// Adding WS_SYSMENU gives the borderless window a system menu, which the taskbar uses
			// for its window commands.
			get
			{
				// システムメニュー
				CreateParams cp = base.CreateParams;
				cp.Style |= BaseScreen.WS_SYSMENU;
				return cp;
			}
		}
		//*************************************************************
		// WndProc
		/**
		 * ウィンドウプロシージャ
		 */
		//*************************************************************
		protected override void WndProc( ref Message m )
		{
			// メッセージ判定
			// 取得したメッセージ
			int	WinMsg = m.Msg;
			// WM_SYSCOMMAND. These commands are routed to the same handlers as the drawn buttons,
			// and base.WndProc still runs afterwards except for close, which the handlers decide.
			if(WinMsg == 0x112) {	// WM_SYSCOMMAND ( システムメニュの処理 )
				// システムメニュー（＋・－のボタン部分）
				int	ControlCode = m.WParam.ToInt32();
								
				// Close from the system menu is turned into the ApliClose notification and returns
				// before base.WndProc, so default processing does not close the window.
				if(ControlCode == SC_CLOSE) {
					// 閉じる
					OnApliClose( new ApliCloseEventArgs( this ) );
					return;
				}
				// Maximize updates the drawn buttons here, and base.WndProc then performs the
				// maximize itself.
				if(ControlCode == SC_MAXIMIZE) {
					//最大化
					MaxBtnClick();
				}
				// Restore is ignored while the window is minimized with Reset showing, so
				// restoring from the taskbar does not switch the button state.
				if(m.WParam.ToInt32() == SC_RESTORE) {
					//元に戻す
					//システムメニュー表示時に最小化ボタンでも元に戻すボタンが
					//反応してしまうので、最小状態ではないかチェックするように追加
					if(this.WindowState != FormWindowState.Minimized
						|| MaxBtn.Visible) {
						ResetBtnClick();
					}
				}
			}
			// Every other message, and maximize or restore after the handlers above, gets default
			// processing.
			base.WndProc( ref m );
		}
		#region システムメニュー表示
		//*************************************************************
		// 概要：システムメニュー取得
		/**
		 * 
		 * @param       hWnd	
		 * @param       bRevert	
		 * @return      	
		 */
		//*************************************************************
		[DllImport("USER32.DLL")]
		private static extern IntPtr GetSystemMenu(IntPtr hWnd, uint bRevert);
		[DllImport("USER32.DLL")]
		private static extern uint RemoveMenu(IntPtr hMenu, uint nPosition, uint wFlags);
		[DllImport("User32.dll")]
		private static extern uint EnableMenuItem(IntPtr hMenu, uint uIDEnableItem, uint uEnable);     // EnableMenuItem
		/// <summary>
		/// Read and write the window style through GWL_STYLE in BaseScreenShadow_Load_menu.
		/// </summary>
		[DllImport( "User32.dll" )]
		private static extern int GetWindowLong(IntPtr hMenu, int uIndex);
		[DllImport( "User32.dll" )]
		private static extern int SetWindowLong(IntPtr hMenu, int uIndex, int udwNewLong);
		#endregion
		#endregion

		#region ヘルプメニュー処理
		/// <summary>
		/// Menu handlers: help uses the CHM overload, while PDF and readme pass their file names to
		/// the general overload.
		/// </summary>
		private void HelpMenu_Help(object sender, EventArgs e) {
			this.CallHelpFile();
		}
        private void HelpMenu_PDF(object sender, EventArgs e)
        {
			this.CallHelpFile(PDF_MANUAL_FILE_NAME);
		}

		private void HelpMenu_Readme(object sender, EventArgs e) {
			this.CallHelpFile(README_FILE_NAME);
		}

		//Connection Manual
		private void HelpMenu_ConnectionManual(object sender, EventArgs e) {
            this.CallHelpFile(CONNECTION_MANUAL_FILE_NAME);
		}

		//*************************************************************
		// 概要：CallHelpFile
		/**
		 * 
		 * @return      bool
		 */
		//*************************************************************
		
		private bool CallHelpFile( String fileName ) {


			//ファイルによって、エラーメッセージが異なる対応
			String	ErrorKey = "Help_Err";
			// The error text depends on the file: PDF and readme have their own keys, and every
			// other name uses the help error.
			if(fileName == PDF_MANUAL_FILE_NAME) {
				ErrorKey = "PDF_MANUAL_Err";
			}
            else if (fileName == README_FILE_NAME)
            {
                ErrorKey = "ReadMe_Err";
			}

			String	Path = null;
			String	FullPath = null;
			try {
				RegistryKey	Key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey( BaseScreen.RegKeyName );
				Path = (String)Key.GetValue( BaseScreen.InstallName );
				Key.Close();
			} catch {
				String	Value = MnResource.GetString(ErrorKey);
				MessageBoxDlg	Dlg = new MessageBoxDlg( ERRORTITLE,
					Value,
					"E",
					DialogResult.OK,
					"",
					DialogResult.OK,
					OKBTN
				                               );
				
				Dlg.ShowDialog();
				return false;
			}
			// The file is checked for existence before launching, so a missing file shows the
			// file-specific error instead of a shell error.
			if( ! System.IO.File.Exists(Path + fileName) ){
				String	Value = MnResource.GetString(ErrorKey);
				MessageBoxDlg	Dlg = new MessageBoxDlg( ERRORTITLE,
					Value,
					"E",
					DialogResult.OK,
					"",
					DialogResult.OK,
					OKBTN
				                               );
				
				Dlg.ShowDialog();
				return false;
			}
			FullPath = Path + fileName;

			bool	HelpFileExec = false;
			Process	HelpProcess;
			// Unlike the existence check, a failure inside Process.Start is caught here, reported
			// with the same dialog, and returns false.
			try {
				HelpProcess	= new Process();
				HelpProcess.StartInfo.FileName = FullPath;
				HelpFileExec = HelpProcess.Start();
			} catch {
				String	Value = MnResource.GetString(ErrorKey);
				MessageBoxDlg	Dlg = new MessageBoxDlg( ERRORTITLE,
					Value,
					"E",
					DialogResult.OK,
					"",
					DialogResult.OK,
					OKBTN
				                               );
				
				Dlg.ShowDialog();

			}
			return HelpFileExec;
		}
		#endregion

		#region ヘルプメニュー サポートサイト

		//サポートサイトを表示する
		private void HelpMenu_SupportURL_USA(object sender, EventArgs e) {
			// Each support site opens in the shell's default handler for the address.
			Process.Start(BaseScreen.Product_support_website_USA);
		}

		private void HelpMenu_SupportURL_CANADA(object sender, EventArgs e) {
			Process.Start(BaseScreen.Product_support_website_CANADA);
		}

		private void HelpMenu_SupportURL_EUROPE(object sender, EventArgs e) {
			Process.Start(BaseScreen.Product_support_website_EUROPE);
		}
		#endregion

	}//class

}//namespace
