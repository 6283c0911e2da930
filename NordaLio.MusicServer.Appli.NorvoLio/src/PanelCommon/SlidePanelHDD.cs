/*
 * Drives a three-part library panel built on SlidePanelTrans. The top part shows library size,
 * free disk space, import figures, two import progress bars and a two-tab album/artist list. The
 * down part lists the tracks of the chosen album or artist, and the property part shows details of
 * the focused track. A top-list selection stores SelectAlbum or SelectArtist and restarts a 100 ms
 * timer. Its tick loads that entry's child TrackCollection into MLibV.CurrentTracks and
 * DownListMan and raises SeleLine. A track focus move restarts a 500 ms timer that fills the
 * property list. Import progress arrives through BarStart, BarUpdate and ImportFinished, each
 * marshalled onto TopPanel's thread. Deletes start an async job on a collection, then block in a
 * modal dialog until ObjCollect_AsyncProc closes it; CanOperation stays false meanwhile, so the UI
 * handlers ignore input.
 */
using System;
using System.Threading;
using System.Text;
using System.IO;
using System.Collections;
using System.Drawing;
using System.Management;
using System.Windows.Forms;
using System.Diagnostics;
using NordaLio.MusicServer.Library.McVirtualMan;
using NordaLio.MusicServer.Appli.NorvoLio.Common;
using NordaLio.MusicServer.Appli.NorvoLio.MusicLib;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib;
using NordaLio.MusicServer.Appli.NorvoLio.Resource;
using NordaLio.MusicServer.Appli.NorvoLio.Dialog;

namespace NordaLio.MusicServer.Appli.NorvoLio.PanelCommon
{
  /// <summary>
  /// パネル　ハードディスク処理用クラス 
  /// </summary>
  public class SlidePanelHDD:SlidePanelTrans
  {
    #region <<< ｸﾗｽ >>>
    /// <summary>
    /// ファイルフリンジ種類
    /// </summary>
    public enum fringe
    {
      /// <summary>ファイル</summary>
      FILE   = 0,
      /// <summary>アルバム</summary>
      DISC   = 1,
      ARTIST = 2,
    };
    #endregion
    #region <<< 変数 >>>
    /// <summary>クリック位置</summary>
    private ClickObject LastClickObj;
    /// <summary>クリックトラック番号</summary>
    private int  LastClickTrack;
    /// <summary>ミュージックライブラリへの参照</summary>
    private MLibVirtual MLibV;
    /// <summary>ヘルプ表示用</summary>
    private System.Windows.Forms.ToolTip ScreenTool;
    /// <summary>ミュージックライブラリ　アルバムコレクション</summary>
    private DiscCollection ImportDisc;
    /// <summary>選択アーティスト</summary>
    public int SelectArtist;
    /// <summary>選択アルバム</summary>
    public int SelectAlbum;
    /// <summary>トラック選択行のＩＤ</summary>
    private int DownSelLineID;
    /// <summary>アルバム選択行のＩＤ</summary>
    private int AlbumSelLineID;
    /// <summary>取り込み中かどうか？</summary>
    private bool ImportingF;
    /// <summary>処理中表示ダイアログへの参照</summary>
    private AnimetionDlg ExeStopdlg;
    /// <summary>非同期コールバックオブジェクト</summary>
    private ObjectCollection AsyncProcCollect;
    /// <summary>非同期コールバック中のエラー情報</summary>
    private ErrorCode AsyncError;
    /// <summary>非同期コールバック中のイベント用オブジェクト</summary>
    private AutoResetEvent AsyncErrorSetEvent;
    /// <summary>非同期コールバック中断してたフラグ</summary>
    private bool AsyncProcAbortF;
    /// <summary>非同期停止操作フラグ</summary>
    private bool AsyncStopProcF;
    /// <summary>進捗バー制御用タイマ </summary>
    public System.Windows.Forms.Timer ProgressTimer;
    /// <summary>処理中表示ダイアログへの参照</summary>
    private AnimetionDlg Exedlg;
    /// <summary>トラックへのフォーカス移動時の処理確定用</summary>
    private System.Windows.Forms.Timer LineSelectTime;
    /// <summary>トラックへのフォーカス移動時の保持用</summary>
    private int DownFocusLine;
    /// <summary>トップのアルバムリストへのフォーカス移動時の処理確定用</summary>
    private System.Windows.Forms.Timer TopLineSelectTime;
    /// <summary>タイトルバー用ライン描画イメージ</summary>
    private MnImageLine TitleBar;
    /// <summary>タイトルバー用ライン描画イメージ（アクティブ）</summary>
    private MnImageLine TitleBarA;
    /// <summary>ライン１　ライン描画イメージ</summary>
    private MnImageLine Line1;
    /// <summary>ライン２　ライン描画イメージ</summary>
    private MnImageLine Line2;
    /// <summary>ミュージックライブラリ　全曲数</summary>
    private ulong    LibTotalG;
    /// <summary>ミュージックライブラリ　全曲数</summary>
    private ulong    LibTotalM;
    /// <summary>ＨＤＤ残量</summary>
    private ulong    Gremain;
    /// <summary>ＨＤＤ残量</summary>
    private ulong    Mremain;
    /// <summary>転送先総容量文字列</summary>
    private string   RegistTotalMByte;
    /// <summary>インポートトラック合計サイズ</summary>
    private float    TotalFileSize;
    /// <summary>インポートトラック合計数</summary>
    private int      RegistAllTrack;
    /// <summary>インポート完了トラック数</summary>
    private int      RegistComplete;
    /// <summary>インポート用プログレスバー</summary>
    private MnProgress RegistTotalPrg;
    /// <summary>カレントプログレスバー</summary>
    private MnProgress CurrentPrg;    
    /// <summary>トップ　タブビュー</summary>
    private MnControl.MnVirtualTabControl tabView;
    /// <summary>トップ　アルバムリスト</summary>
    private MnListView AlbumList;
    /// <summary>トップ　アルバムスクロールビューリスト</summary>
    private MnVirtualScrollView AlbumListScl;
    /// <summary>アルバムトップリスト管理クラス</summary>
    public TopAlbumList AlbumListMan;

    /// <summary>トップ　アーティストリスト</summary>
    private MnListView ArtistList;
    /// <summary>トップ　アーティストスクロールビューリスト</summary>
    private MnVirtualScrollView ArtistListScl;
    /// <summary>アーティストトップリスト管理クラス</summary>
    public TopArtistList ArtistListMan;
    
    /// <summary>ニューボタン</summary>
    private MnButton NewBtn;
    /// <summary>トラシボタン</summary>
    private MnButton TrashBtn;
    /// <summary>ファイルボタン</summary>
    private MnDropDown MenuSel;
    /// <summary>トップパネルパーツ管理クラス</summary>
    private MnPartsManager PartsMan;
    /// <summary>ダウン　リストビュー</summary>
    private MnListView DownListView;
    /// <summary>ダウン　リストビュースクロール</summary>
    private MnVirtualScrollView DownSclView;
    /// <summary>ダウンリスト管理クラス</summary>
    private DownList DownListMan;
    /// <summary>楽曲数ボタン</summary>
    private MnControl.MnSingleBarBtn SingleBtn;
    /// <summary>インポート結果表示ダイアログ</summary>
    private MessageDlg messageDialog;
    
    #region ***** プロパチウインドウ用の変数たち *****
    /// <summary>プロパティーウィンドウ　タイトル画像</summary>
    private MnImageLine PropertyBar;
    /// <summary>プロパティーウィンドウ　タイトル画像</summary>
    private MnImageLine PropertyBarA;

    /// <summary>プロパチ　リストビュー</summary>
    private MnListView ProListView;
    /// <summary>プロパチ　リストビュースクロール</summary>
    private MnVirtualScrollView ProSclView;
    /// <summary>プロパチ用リスト管理クラス</summary>
    private PropertyList ProListMan;
    #endregion

    #region ***** static変数たち *****
    /// <summary>アルバムもしくはアーティスト文字描画イメージ</summary>
    private static Image TitleStringImage;
    /// <summary>アルバムもしくはアーティスト文字描画イメージ（アクティブ）</summary>
    private static Image TitleStringImageA;
    /// <summary>アルバムもしくはアーティスト文字描画イメージ幅</summary>
    private static int TitleStringImageW;
    /// <summary>アルバムもしくはアーティスト文字描画イメージ幅（アクティブ）</summary>
    private static int TitleStringImageAW;

    /// <summary>タイトルバー描画イメージ</summary>
    private static Image TitleBarImage;
    /// <summary>タイトルバー描画イメージ（アクティブ）</summary>
    private static Image TitleBarImageA;
    /// <summary>タイトルバー高さ</summary>
    private static int TitleBarImageH;
    /// <summary>タイトルバー幅</summary>
    private static int TitleBarImageW;
    
    /// <summary>ライン描画イメージ</summary>
    private static Image LineImage;
    /// <summary>ライン描画イメージ高さ</summary>
    private static int LineImageH;
    /// <summary>ライン描画イメージ幅</summary>
    private static int LineImageW;

     /// <summary>プロパティタイトル描画イメージ</summary>
    private static Image PropertyTitle;
    /// <summary>プロパティタイトル描画イメージ（アクティブ）</summary>
    private static Image PropertyTitleA;
    /// <summary>プロパティタイトル描画イメージ幅</summary>
    private static int PropertyTitleW;

    /// <summary>プロパチバー描画イメージ</summary>
    private static Image PropertyBarTitle;
    /// <summary>プロパチバー描画イメージ（アクティブ）</summary>
    private static Image PropertyBarTitleA;
    /// <summary>プロパチバー描画イメージ高さ</summary>
    private static int PropertyBarTitleH;
    /// <summary>プロパチバー描画イメージ幅</summary>
    private static int PropertyBarTitleW;

    /// <summary>メッセージダイアログタイトル</summary>
    static private string MESSAGETITLE;
    /// <summary>エラーダイアログタイトル</summary>
    static private string ERRORTITLE;
    /// <summary>情報ダイアログタイトル</summary>
    static private string INFOTITLE;
    /// <summary>警告ダイアログタイトル</summary>
    static private string WARNINGTITLE;
    /// <summary>OKボタン名</summary>
    static private string OKBTN;
    /// <summary>キャンセルボタン名</summary>
    static private string CANCELBTN;
    #endregion

    #endregion

    #region << コンストラクタ >>
    /// <summary>
    /// 静的なイメージと文字列の作成
    /// </summary>
    static SlidePanelHDD()
    {
      // Every static image below is cut from one of these three shared sprite sheets at fixed
      // pixel regions, once per type rather than per panel; widths and heights are cached so paint
      // and layout code can centre and tile them without asking the images again.
      Image ListBarImage   = MnResource.GetPicture("list_bar_e_png");
      Image TitleImage     = MnResource.GetPicture("title_bar_e_png");
      Image PartsImage     = MnResource.GetPicture("tripartition_png");

      // タイトル文字列
      TitleStringImage     = MnPaintLib.CreateClipImage( TitleImage, 27,  96, 240, 22 );
      // The active variant sits in the same columns 24 pixels lower (row 120 versus 96), and the
      // same offset is used for the title bar caps just below.
      TitleStringImageA    = MnPaintLib.CreateClipImage( TitleImage, 27, 120, 240, 22 );
      // TopPanel_Paint centres the title with these widths, for example a 300-pixel panel and a
      // 240-pixel title draw it at x = 30.
      TitleStringImageW    = TitleStringImage.Width;
      TitleStringImageAW   = TitleStringImageA.Width;

      // タイトルバー
      TitleBarImage        = MnPaintLib.CreateClipImage( TitleImage, 0,  96, 26, 22 );
      // The 26-by-22 cap is the tile source for TitleBar and TitleBarA; StaticDataMake splits its
      // width into three 8-pixel pieces.
      TitleBarImageA       = MnPaintLib.CreateClipImage( TitleImage, 0, 120, 26, 22 );
      // TitleBarImageH is the vertical origin for nearly everything in the top panel: labels,
      // lines and both progress bars are placed at offsets from it.
      TitleBarImageH       = TitleBarImage.Height;
      TitleBarImageW       = TitleBarImage.Width;

      // ライン
      LineImage            = MnPaintLib.CreateClipImage( PartsImage, 112, 0, 26, 8 );
      // The 26-by-8 separator tile is shared by Line1 and Line2, which differ only in their
      // vertical position.
      LineImageH           = LineImage.Height;
      LineImageW           = LineImage.Width;

      // プロパティタイトル
      PropertyTitle        = MnPaintLib.CreateClipImage( ListBarImage, 704,  0, 88, 22 );
      // Property title text for the inactive state is at row 0 and the active one at row 22 of the
      // list bar sheet; PropertyPanel_Paint centres whichever one ActiveF selects.
      PropertyTitleA       = MnPaintLib.CreateClipImage( ListBarImage, 704, 22, 88, 22 );
      PropertyTitleW       = PropertyTitle.Width;

      // プロパティバー
      PropertyBarTitle     = MnPaintLib.CreateClipImage( ListBarImage, 0, 48, 26, 22 );
      // The property bar caps are laid out like the title bar caps, 26 by 22 with the active copy
      // 22 pixels lower, and feed PropertyBar and PropertyBarA.
      PropertyBarTitleA    = MnPaintLib.CreateClipImage( ListBarImage, 0, 70, 26, 22 );
      PropertyBarTitleH    = PropertyBarTitle.Height;
      PropertyBarTitleW    = PropertyBarTitle.Width;

      // ダイアログ文字列
      MESSAGETITLE         = MnResource.GetString( "Message" );
      // Dialog titles and button captions are read once and shared by every message box this class
      // opens.
      ERRORTITLE           = MnResource.GetString( "CDRip_ErrTitle" );
      INFOTITLE            = MnResource.GetString( "Information_title" );
      WARNINGTITLE         = MnResource.GetString( "Warning_title" );
      OKBTN                = MnResource.GetString( "Dlg_OK" );
      CANCELBTN            = MnResource.GetString( "Dlg_Cancel" );
    }

    /// <summary>
    /// ハードディスクパネルのコンストラクタ
    /// </summary>
    public SlidePanelHDD( MLibVirtual mvir, System.Windows.Forms.Form parent ) : 
                               base(parent)
    {
      // ViewCntrl is only a short alias used while the scroll bar images of the album and artist
      // scroll views are assigned.
      MnVirtualScrollView         ViewCntrl;
      Image                       BtnImage;
      
      Stream               XMLfile;             // xmlﾌｧｲﾙのストリーム

      // MLibV must be set before the list managers below are built, because each of them receives
      // it.
      MLibV = mvir;
      FilterOperation FilterOp_Disc  = new FilterOperation( Property.ObjectClassID,
                                                            Operator.Equal,
                                                            300 );
      SortOperation   SortOp_Disc    = new SortOperation( Property.Title1,        true );

      // StaticDataMake depends on the static image sizes and the current TopPanel width;
      // TopPanel_Resize calls it again so the tiled lines follow the panel width.
      StaticDataMake();

      // The Paint and Resize handlers are attached before any child controls exist, so a resize
      // during construction would reach TopPanel_Resize with members still unset.
      TopPanel.Paint      += new System.Windows.Forms.PaintEventHandler(TopPanel_Paint);
      TopPanel.Resize     += new EventHandler( TopPanel_Resize );

      BtnImage = MnResource.GetPicture("tripartition_png");

      #region << トップ　パーツマネージャー生成 >>
      // The New, Trash and MenuSel controls come from the "TopPanel" section of HDD.xml; if
      // opening or parsing fails, only a trace line is written and PartsMan keeps its previous
      // value.
      try
      {
        // XMLファイルのストリームを取得
        XMLfile  = MnResource.GetXml("HDD.xml");
      
        // The parts manager creates and places the controls described in the XML inside TopPanel;
        // they are fetched by name right after.
        PartsMan = new MnPartsManager(TopPanel,
                                      XMLfile,
                                      "TopPanel" );
        // The stream is closed only once the manager has been built from it.
        XMLfile.Close();
      }
      catch
      {
        Trace.WriteLine("XMLファイルのOPENに失敗");
      }
      #endregion

      #region << ニュー、トラッシュボタン >>

      // The lookup names must match the part names in HDD.xml, and the casts assume each part has
      // the matching control type.
      NewBtn = (MnButton)PartsMan.GetPartsObj("New");
      TrashBtn = (MnButton)PartsMan.GetPartsObj("Trash");
      MenuSel = (MnDropDown)PartsMan.GetPartsObj("MenuSel");
      MenuSel.DownButton.ButtonName = MnResource.GetString("Btn_Menu");

      // Both buttons share one handler, which tells them apart by their Name property.
      NewBtn.MnButtonEndEvent+= new EventHandler(Btn_MnButtonClickEvent);
      TrashBtn.MnButtonEndEvent+= new EventHandler(Btn_MnButtonClickEvent);
      MenuSel.StrReflect = false;
      MenuSel.Combotext = null;
      MenuSel.MenuSelect += new MnDropDown.MenuSelectEventHandler(MenuSel_MenuSelect);
      MenuSel.ComboBox.Items.Clear();
      // The order here fixes the menu numbers MenuSel_MenuSelect switches on: index 0 creates an
      // album, index 1 deletes.
      MenuSel.MenuItems = 
          new string[]{ MnResource.GetString( "File_Menu_New" ),MnResource.GetString( "File_Menu_Trash" )};

      #endregion
      
      #region << トップ　進捗バー生成 >>
      // maintop用
      RegistTotalPrg = new MnProgress();
      // The total bar background is built from three 8-by-16 slices at x 112, 121 and 130, left,
      // middle and right; the fill uses 8-by-14 slices from the row at 57.
      RegistTotalPrg.BackImage_Left   =
        MnPaintLib.CreateClipImage( BtnImage,   112,  40, 8, 16);
      RegistTotalPrg.BackImage_Center =
        MnPaintLib.CreateClipImage( BtnImage,   121,  40, 8, 16);
      RegistTotalPrg.BackImage_Right  =
        MnPaintLib.CreateClipImage( BtnImage,   130,  40, 8, 16);
      RegistTotalPrg.Image_Left       =
        MnPaintLib.CreateClipImage( BtnImage,   112,  57, 8, 14);
      RegistTotalPrg.Image_Center     =
        MnPaintLib.CreateClipImage( BtnImage,   121,  57, 8, 14);
      RegistTotalPrg.Image_Right      =
        MnPaintLib.CreateClipImage( BtnImage,   130,  57, 8, 14);

      // The width of 250 only lasts until the first resize, which sets it to TopPanel.Width minus
      // 22 so an 11-pixel margin remains on each side.
      RegistTotalPrg.Size     = new Size(250, RegistTotalPrg.BackImage_Left.Height);
      RegistTotalPrg.Location = new System.Drawing.Point(11, TitleBarImageH + 81);
      RegistTotalPrg.Value    = 0;
      // BarStart replaces this Max with the number of tracks to import, so each BarUpdate call
      // moves the bar by one track; ImportFinished sets it to 0.
      RegistTotalPrg.Max      = 1000; // 1曲が100％
      RegistTotalPrg.RightMargin = 1;
      RegistTotalPrg.LeftMargin  = 1;
      
      TopPanel.Controls.Add(RegistTotalPrg);

      // maintop用
      CurrentPrg = new MnProgress();
      // The current-track bar is a thinner copy, with an 8-pixel background and a 6-pixel fill
      // from the rows at 72 and 81.
      CurrentPrg.BackImage_Left   =
        MnPaintLib.CreateClipImage( BtnImage,   112,  72, 8, 8);
      CurrentPrg.BackImage_Center =
        MnPaintLib.CreateClipImage( BtnImage,   121,  72, 8, 8);
      CurrentPrg.BackImage_Right  =
        MnPaintLib.CreateClipImage( BtnImage,   130,  72, 8, 8);
      CurrentPrg.Image_Left       =
        MnPaintLib.CreateClipImage( BtnImage,   112,  81, 8, 6);
      CurrentPrg.Image_Center     =
        MnPaintLib.CreateClipImage( BtnImage,   121,  81, 8, 6);
      CurrentPrg.Image_Right      =
        MnPaintLib.CreateClipImage( BtnImage,   130,  81, 8, 6);

      CurrentPrg.Size     = new Size(250, CurrentPrg.BackImage_Left.Height);
      CurrentPrg.Location = new System.Drawing.Point(11, TitleBarImageH + 125);
      CurrentPrg.Value    = 0;
      // timer_Tick and BarUpdate both work on this 0–1000 scale: ticks add 100, a finished track
      // sets 1000.
      CurrentPrg.Max      = 1000; // 1曲が100％
      CurrentPrg.RightMargin = 1;
      CurrentPrg.LeftMargin  = 1;

      TopPanel.Controls.Add(CurrentPrg);
      #endregion

      #region << トップ　アルバム、アーティストリスト >>
      // maintop用
      Image SclImage  = MnResource.GetPicture("scroll_png");


      // アルバムリスト
      BtnImage  = MnResource.GetPicture("tripartition_png");
      // Album list for the first tab; it is hosted inside AlbumListScl, which tabView shows and
      // hides, so it is not added to TopPanel directly.
      AlbumList = new MnListView();
      AlbumList.LineMode         = MnList.DispMode.LINE_FIRST;
      AlbumList.BackColor        = ColDef.PANEL_TOPBACK;
      AlbumList.SelectOneF       = true;
      AlbumList.AllowDrop        = false;         // このリストはドロップを受け付けない
      AlbumList.DragOverImage    = MnPaintLib.CreateClipImage(BtnImage, 144, 163, 26, 20);
      AlbumList.InsertMode       = MnListView.DropMode.Line;
      AlbumList.ListDrop        += new MnListView.ListDropEventHandler(AlbumList_ListDrop);
      AlbumList.LineSelect      += new MnListView.LineSelectEventHandler(AlbumList_LineSelect);
      AlbumList.ListTextChange  += new MnListView.ListTextChangeEventHandler(AlbumList_ListTextChange);
      AlbumList.BackDraw        += new MnList.BackDrawEventHandler(AlbumList_BackDraw);
      // The scroll view gets no parent control collection; tabView takes it through TabObj below.
      AlbumListScl               = new MnVirtualScrollView( null, AlbumList, new Point(0,0) );
      AlbumListScl.TabStop       = false;
      AlbumListScl.SclObjWidth   = 100;
      AlbumListScl.MouseAttach   += new MnVirtualScrollView.MouseAttachEventHandler(Panel_MouseAttach);    // フォーカス移動時は親パネルにもフォーカス移動イベント発生させる
      AlbumListScl.BackDraw      += new MnVirtualScrollView.BackDrawEventHandler(AlbumListScl_BackDraw);
      // 画像セット
      ViewCntrl                  = AlbumListScl;
      // Scroll view sprites sit side by side in scroll_png: up button at x 0, down button at x 12,
      // bar at 28, thumb at 44; the artist list reuses the same four images.
      Image BtnImageUp           = MnPaintLib.CreateClipImage( SclImage, 0, 0, 12, 40 );
      ViewCntrl.VsclBar.TopBtnSet     = BtnImageUp;
      Image BtnImageDown         = MnPaintLib.CreateClipImage( SclImage, 12, 0, 12, 40 );
      ViewCntrl.VsclBar.BottomBtnSet  = BtnImageDown;
      Image BtnBar               = MnPaintLib.CreateClipImage( SclImage, 28, 0, 12, 26 );
      ViewCntrl.VsclBar.SclBarImage     = BtnBar;
      Image BtnBox               = MnPaintLib.CreateClipImage( SclImage, 44, 0, 12, 26 );
      ViewCntrl.VsclBar.SclBoxImage     = BtnBox;
      ViewCntrl.VsclBar.BarUpDownMagin = 3;
      
      #region << アルバムリスト初期化 >>

      // TopAlbumList fills AlbumList from MLibV; its AlbumSelect event leads to
      // AlbumListMan_AlbumSelect.
      AlbumListMan = new TopAlbumList( AlbumList, MLibV );
      AlbumListMan.AlbumSelect += new TopAlbumList.AlbumSelectEventHandler( AlbumListMan_AlbumSelect );

      #endregion

      ///////////////
      // リストビュー
      ArtistList = new MnListView();
      // The artist list is set up exactly like the album list, with its own handlers.
      ArtistList.LineMode        = MnList.DispMode.LINE_FIRST;
      ArtistList.BackColor       = ColDef.PANEL_TOPBACK;
      ArtistList.SelectOneF      = true;
      ArtistList.AllowDrop        = false;         // このリストはドロップを受け付けない
      ArtistList.DragOverImage    = MnPaintLib.CreateClipImage(BtnImage, 144, 163, 26, 20);
      ArtistList.InsertMode       = MnListView.DropMode.Line;
      ArtistList.ListDrop        += new MnListView.ListDropEventHandler(ArtistList_ListDrop);
      ArtistList.LineSelect      += new MnListView.LineSelectEventHandler(ArtistList_LineSelect);
      ArtistList.ListTextChange  += new MnListView.ListTextChangeEventHandler(ArtistList_ListTextChange);
      ArtistList.BackDraw        += new MnList.BackDrawEventHandler(ArtistList_BackDraw);
      ArtistListScl               = new MnVirtualScrollView( null, ArtistList, new Point(0,0) );
      ArtistListScl.TabStop       = false;
      ArtistListScl.SclObjWidth   = 100;
      ArtistListScl.MouseAttach   += new MnVirtualScrollView.MouseAttachEventHandler(Panel_MouseAttach);    // フォーカス移動時は親パネルにもフォーカス移動イベント発生させる
      ArtistListScl.BackDraw      += new MnVirtualScrollView.BackDrawEventHandler(ArtistListScl_BackDraw);
      // 画像セット
      ViewCntrl                   = ArtistListScl;
      // The artist scroll view reuses the album scroll images, as both lists share the same look.
      ViewCntrl.VsclBar.TopBtnSet      = BtnImageUp;
      ViewCntrl.VsclBar.BottomBtnSet   = BtnImageDown;
      ViewCntrl.VsclBar.SclBarImage    = BtnBar;
      ViewCntrl.VsclBar.SclBoxImage    = BtnBox;
      ViewCntrl.VsclBar.BarUpDownMagin = 3;

      #region << アーティストリスト初期化 >>

      // TopArtistList fills ArtistList from MLibV and reports selections through ArtistSelect.
      ArtistListMan = new TopArtistList( ArtistList, MLibV );
      ArtistListMan.ArtistSelect      += new TopArtistList.ArtistSelectEventHandler( ArtistListMan_ArtistSelect );

      #endregion

      // トップパネルに配置するタブバー
      tabView = new MnVirtualTabControl();
      // The tab control sits 189 pixels down, below the figures and progress bars drawn by
      // TopPanel_Paint; its size is set in TopPanel_Resize.
      tabView.Location = new Point( 7, 189 );
      // The two tabs must stay in step with TabID, where 0 is ALBUM and 1 is ARTIST, and with the
      // order of TabObj below.
      tabView.TabNum   = 2;
      BtnImage          = MnResource.GetPicture("tripartition_png");
      // Tab sprites form a grid: columns x 0, 32 and 64 are left, centre and right; rows y 152,
      // 176 and 104 are on, on-with-focus and off.
      tabView.OnBarLeft         = MnPaintLib.CreateClipImage(BtnImage, 0, 152, 26, 23);
      tabView.OnBarLeftFocus    = MnPaintLib.CreateClipImage(BtnImage, 0, 176, 26, 23);
      tabView.OffBarLeft        = MnPaintLib.CreateClipImage(BtnImage, 0, 104, 26, 23);
      tabView.OnBarCenter       = MnPaintLib.CreateClipImage(BtnImage, 32,152, 26, 23);
      tabView.OnBarCenterFocus  = MnPaintLib.CreateClipImage(BtnImage, 32,176, 26, 23);
      tabView.OffBarCenter      = MnPaintLib.CreateClipImage(BtnImage, 32,104, 26, 23);
      tabView.OnBarRight        = MnPaintLib.CreateClipImage(BtnImage, 64,152, 26, 23);
      tabView.OnBarRightFocus   = MnPaintLib.CreateClipImage(BtnImage, 64,176, 26, 23);
      tabView.OffBarRight       = MnPaintLib.CreateClipImage(BtnImage, 64,104, 26, 23);

      tabView.frameimg          = MnPaintLib.CreateClipImage(BtnImage, 0,  64, 26, 26);
      tabView.shadowimg         = MnPaintLib.CreateClipImage(BtnImage, 0,  91, 26, 08);

      // The album tab is selected before the tab pages are assigned.
      tabView.OnTab            = (int)TabID.ALBUM;
      tabView.PanelLocation    = new Point( 5, 29 );
      // The first entry is shown for tab 0 (ALBUM) and the second for tab 1 (ARTIST); swapping
      // them would show each list under the other tab's logic.
      ArrayList TabObj         = new ArrayList();
      TabObj.Add( new MnVirtualTabControl.TabObjParam( true, AlbumListScl ) );
      TabObj.Add( new MnVirtualTabControl.TabObjParam( true, ArtistListScl ) );
      tabView.TabObje          = TabObj;
      // Names are matched to tabs by position: HDDM_TAB1 labels tab 0 and HDDM_TAB0 labels tab 1.
      string[] STrName         = {
                                   MnResource.GetString( "HDDM_TAB1" ),
                                   MnResource.GetString( "HDDM_TAB0" ),
                                 };
      tabView.TabName          = STrName;
      tabView.StringF          = true;
      FontFamily    FontFam    = new FontFamily("Arial"); 
      tabView.PFont = new Font(FontFam,14,FontStyle.Regular,GraphicsUnit.Pixel);
      TopPanel.Controls.Add( tabView );
      // The TabChange handler is attached only after all tab properties are set.
      tabView.TabChange        += new MnVirtualTabControl.TabChangeEventHandler(tabView_TabChange);
      #endregion

      // 容量計算
      TotalFileSize = 0;

      // The progress timer ends up stopped even though Enabled is set first; BarStart starts it
      // and ImportFinished stops it.
      ProgressTimer =new System.Windows.Forms.Timer();
      // パネルごとのタイマ設定
      ProgressTimer.Enabled   = true;                 // 使用可
      // At 25 ms and 100 units per tick, CurrentPrg climbs from 0 to 900 in 9 ticks, about 225 ms,
      // then waits there until BarUpdate sets it to 1000.
      ProgressTimer.Interval  = 25;                   // クロックは25ｍ秒
      ProgressTimer.Stop();                           // 保険
      ProgressTimer.Tick += new EventHandler(this.timer_Tick);

      DownPanel.Paint  += new System.Windows.Forms.PaintEventHandler(this.DownPanel_Paint);
      DownPanel.Resize += new EventHandler( DownPanel_Resize );

      #region << ダウン　リストビュー >>
      // リストビュー
      DownListView = new MnListView();
      // Track list for the down panel; its selection handler starts LineSelectTime, and a double
      // click plays through RunButtonClick.
      DownListView.LineMode        = MnList.DispMode.LINE_FIRST;
      DownListView.AllowDrop        = false;         // このリストはドロップを受け付けない
      DownListView.LineSelect      += new MnListView.LineSelectEventHandler(DownListView_LineSelect);
      DownListView.ListTextChange  += new MnListView.ListTextChangeEventHandler(DownListView_ListTextChange);
      DownListView.DoubleClick     += new MnListView.DoubleClickEventHandler(DownListView_DoubleClick);
      DownListView.AllSelect       += new MnListView.AllSelectEventHandler(DownListView_AllSelect);
      // downはタイトルバーの分を下に描画するために
      DownSclView = new MnVirtualScrollView( DownPanel.Controls, DownListView, new Point( 3, 28 ));
      DownSclView.TabStop       = false;
      DownSclView.SclObjWidth   = 100;
      DownSclView.MouseAttach   += new MnVirtualScrollView.MouseAttachEventHandler(Panel_MouseAttach);    // フォーカス移動時は親パネルにもフォーカス移動イベント発生させる
      // 画像セット
      BtnImageDown              = MnPaintLib.CreateClipImage(SclImage, 60, 0, 12, 40);
      DownSclView.VsclBar.TopBtnSet     = BtnImageDown;
      BtnImageUp                = MnPaintLib.CreateClipImage(SclImage, 72, 0, 12, 40);
      DownSclView.VsclBar.BottomBtnSet  = BtnImageUp;
      BtnBar                    = MnPaintLib.CreateClipImage(SclImage, 88, 0, 12, 26);
      DownSclView.VsclBar.SclBarImage     = BtnBar;
      BtnBox                    = MnPaintLib.CreateClipImage(SclImage, 104, 0, 12, 26);
      DownSclView.VsclBar.SclBoxImage     = BtnBox;
      DownSclView.VsclBar.BarUpDownMagin = 3;

      // The background painters come from the base class and use data that DownPanel_Resize builds
      // through ControlStaticDataMakeDown and ControlStaticDataMakeDownScl.
      DownListView.BackDraw        += new MnList.BackDrawEventHandler(ControlDownPanelPaint);
      DownSclView.VsclBar.BackDraw += new MnVScrollBar.BackDrawEventHandler(ControlDownPanelPaintScl);
      // Scrolling refreshes the link status of the visible tracks through VsclBar_ScrollChange.
      DownSclView.VsclBar.ScrollChange += new MnVScrollBar.ScrollChangeEventHandler(VsclBar_ScrollChange);

      #region << ダウンリスト初期化 >>

      // DownList fills DownListView from whatever TrackCollection is put into its CurrentTracks
      // property.
      DownListMan = new DownList( DownListView, MLibV );

      #endregion
      #endregion

      // ダウン　楽曲数バー
      Image BtnImage4              = MnResource.GetPicture("list_bar_e_png");
      // The track-count bar sits at the top of the down panel; DownPanel_Resize widens it to the
      // panel width, and sort clicks go to SingleBtn_SortStatusChange.
      SingleBtn                        = new MnControl.MnSingleBarBtn();
      SingleBtn.Size                   = new Size( 100, 22 );                         
      SingleBtn.Location               = new Point( 0, 0 );
      SingleBtn.BarName                = MnResource.GetString( "Search_TRACK" );     // タイトル"楽曲
      SingleBtn.BarImg                 =  MnPaintLib.CreateClipImage(BtnImage4, 220, 0, 26, 132);   // バーイメージ
      SingleBtn.BarImgA                =  MnPaintLib.CreateClipImage(BtnImage4, 84, 0, 26, 132);    // アクティブバーイメージ
      SingleBtn.UpImg                  =  MnPaintLib.CreateClipImage(BtnImage4, 265, 0, 8,  132);   // アップアローイメージ
      SingleBtn.UpImgA                 =  MnPaintLib.CreateClipImage(BtnImage4, 129, 0, 8,  132);   // アップアローイメージ（アクテイブ）
      SingleBtn.DownImg                =  MnPaintLib.CreateClipImage(BtnImage4, 256, 0, 8,  132);   // ダウンアローイメージ
      SingleBtn.DownImgA               =  MnPaintLib.CreateClipImage(BtnImage4, 120, 0, 8,  132);   // ダウンアローイメージ（アクテイブ）
      SingleBtn.NomalImg               =  MnPaintLib.CreateClipImage(BtnImage4, 229, 0, 8,  132);   // ニュートラルイメージ
      SingleBtn.NomalImgA              =  MnPaintLib.CreateClipImage(BtnImage4,  93, 0, 8,  132);   // ニュートラルイメージ（アクテイブ）
      SingleBtn.SortBtnVisibleF        = true;                       // ソートボタンの表示の有無
      SingleBtn.NameCol                = ColDef.BARBTN_STRING_WHITE; // 文字色
      SingleBtn.ThreeTimesToggleF      = true;                       // 3つ同時点灯フラグ
      // The sort state starts as NOMAL, which SingleBtn_SortStatusChange maps to ascending title
      // order.
      SingleBtn.SortStatus             = MnSingleBarBtn.SortBtnStatus.NOMAL;// ソートボタンの初期値は"ニュートラル"
      DownPanel.Controls.Add(SingleBtn);
      SingleBtn.SortStatusChange      += new MnSingleBarBtn.SortStatusChangeEventHandler(SingleBtn_SortStatusChange);

      PropertyPanel.Paint  += new System.Windows.Forms.PaintEventHandler(PropertyPanel_Paint);
      PropertyPanel.Resize += new EventHandler( PropertyPanel_Resize );

      #region << プロパチリストビュー >>
      // The property title lines must exist before the first PropertyPanel paint, and
      // PropertyPanel_Resize rebuilds them.
      StaticDataMakeProp();

      ProListView = new MnListView();
      ProListView.AllowDrop        = false;         // このリストはドロップを受け付けない
      ProListView.LineMode         = MnList.DispMode.LINE_FIRST;
      ProListView.LineSelect      += new MnListView.LineSelectEventHandler(ProListView_LineSelect);

      // The property list sits 7 pixels in and 28 down, below the property title bar; its size is
      // set in PropertyPanel_Resize.
      ProSclView = new MnVirtualScrollView( PropertyPanel.Controls, ProListView, new Point(7, 28) );
      ProSclView.TabStop       = false;
      ProSclView.SclObjWidth   = 100;
      ProSclView.MouseAttach   += new MnVirtualScrollView.MouseAttachEventHandler(Panel_MouseAttach);    // フォーカス移動時は親パネルにもフォーカス移動イベント発生させる

      // 画像セット
      BtnImageDown              = MnPaintLib.CreateClipImage(SclImage, 120, 0, 12, 40);
      ProSclView.VsclBar.TopBtnSet     = BtnImageDown;
      BtnImageUp                = MnPaintLib.CreateClipImage(SclImage, 132, 0, 12, 40);
      ProSclView.VsclBar.BottomBtnSet  = BtnImageUp;
      BtnBar                    = MnPaintLib.CreateClipImage(SclImage, 148, 0, 12, 26);
      ProSclView.VsclBar.SclBarImage     = BtnBar;
      BtnBox                    = MnPaintLib.CreateClipImage(SclImage, 164, 0, 12, 26);
      ProSclView.VsclBar.SclBoxImage     = BtnBox;
      ProSclView.VsclBar.BarUpDownMagin = 3;

      ProListView.BackDraw        += new MnList.BackDrawEventHandler(ControlPRopPanelPaint);
      ProSclView.VsclBar.BackDraw += new MnVScrollBar.BackDrawEventHandler(ControlPRopPanelPaintScl);

      #region << 再生リスト初期化 >>
      // PropertyList fills ProListView; PropDataSet shows one track and InitData resets it.
      ProListMan = new PropertyList( ProListView );
      #endregion
      #endregion


      // Tab order runs from 1 upward: tabs, New, Trash, menu, track bar, track list, property
      // list.
      int ctrlNo = 1;
      tabView.TabIndex        = ctrlNo; ctrlNo ++;
      NewBtn.TabIndex         = ctrlNo; ctrlNo ++;
      TrashBtn.TabIndex       = ctrlNo; ctrlNo ++;
      MenuSel.TabIndex        = ctrlNo; ctrlNo ++;
      SingleBtn.TabIndex      = ctrlNo; ctrlNo ++;
      DownSclView.TabIndex    = ctrlNo; ctrlNo ++;
      ProListView.TabIndex    = ctrlNo;

      // Tooltips are attached to the menu's drop button and the two buttons only.
      ScreenTool              = new ToolTip();
      ScreenTool.SetToolTip( MenuSel.DownButton, MnResource.GetString( "Tool_Menu" ) );
      ScreenTool.SetToolTip( NewBtn,     MnResource.GetString( "Tool_New" ) );
      ScreenTool.SetToolTip( TrashBtn,   MnResource.GetString( "Tool_Trash" ) );


      // パネルタイトルのパネル別リサイズ用 
      TopPanelHMin           = 347;
      // Minimum heights per part are top 347, down 103 and property 68; the top default equals its
      // minimum, so it starts at the smallest size its fixed layout allows.
      DownPanelHMin          = 103;
      PropPanelHMin          = 68;

      // デフォルト値
      TopPanelHDef           = 347;
      // Default heights are top 347, down 125 and property 200.
      DownPanelHDef          = 125;
      PropPanelHDef          = 200;

      // The album tab is shown first.
      tabView.OnTab          = (int)TabID.ALBUM;
      // MLibV status changes can arrive from another thread; MLibV_StatusChg marshals them onto
      // TopPanel's thread.
      MLibV.StatusChg       += new MLibVirtual.StatusChgEventHandler(MLibV_StatusChg);
      // Exedlg has no stop button and is used for deletes; ExeStopdlg carries a stop button, and
      // ExecDlgModalStopOpen treats a DialogResult.OK from it as an abort request.
      Exedlg                 = new AnimetionDlg( MnResource.GetString( "MusicLib_ExeDlgMsg" ), "");
      ExeStopdlg             = new AnimetionDlg( MnResource.GetString( "MusicLib_ExeDlgMsg" ), MnResource.GetString( "Dlg_Stop" ) );
      // Zero means no track; RunButtonClick looks up a track by LastClickTrack only when it is
      // above zero.
      LastClickTrack         = 0;              // 最初は第1曲目がクリックされた状態

      // Every focus move in the track list restarts this 500 ms timer, so the property list is
      // filled only once focus has rested on a track.
      LineSelectTime         = new System.Windows.Forms.Timer();
      LineSelectTime.Interval= 500;
      LineSelectTime.Tick   += new EventHandler(this.LineSelectTime_Tick );

      TopLineSelectTime          = new System.Windows.Forms.Timer();
      // The top lists use a 100 ms timer, so holding an arrow key loads the tracks of the final
      // album or artist only.
      TopLineSelectTime.Interval = 100;
      TopLineSelectTime.Tick    += new EventHandler(this.TopLineSelectTime_Tick );
    }
    #endregion

    #region << 容量計算 >>
    /// <summary>
    /// HDDの残量等更新
    /// </summary>
    public void CulcTotalData()
    {
      ulong FileSize;
      // The content path is where the library files live; if that directory is missing, the method
      // returns before anything is changed, so all four figures keep their old values.
      MnEnv env = new MnEnv();
      string val = env.ContentPath;

      if( !Directory.Exists( val ) )
      {
        return;
      }

      try
      {
        ManagementObject drive = new ManagementObject();
        // WMI Win32_LogicalDisk is addressed by the drive letter, the first character of the path
        // plus a colon, so only drive-letter paths give a result; any failure is caught below.
        string path = "Win32_LogicalDisk='" + val.Substring( 0, 1 ) + ":'";
        drive.Path = new ManagementPath( path );
        PropertyDataCollection props = drive.Properties;
        // キャスト
        ulong x = (ulong)props["FreeSpace"].Value;
        // Decimal units with truncation: 123,456,789,012 bytes gives y = 123456 MB, Gremain = 123
        // and Mremain = 1234 − 1230 = 4, shown as "123.4" GB.
        ulong y = x/1000000;
        Gremain = y/1000;
        Mremain = y/100 - Gremain*10;
      }
      catch
      {
        // On failure Gremain and Mremain keep their previous values, which are zero before any
        // successful call.
        Trace.WriteLine("HDD残容量の取得に失敗");
      }
      // Library size in decimal megabytes: 2,345 MB gives LibTotalG = 2 and LibTotalM = 23 − 20 =
      // 3, shown "2.3"; 850 MB gives LibTotalG = 0 and LibTotalM = 850, shown in megabytes.
      FileSize  = (ulong)(MLibV.Mlib.FileSize / 1000000);
      LibTotalG = FileSize/1000; // G
      if( LibTotalG > 0 )
      {
        LibTotalM = FileSize/100 - LibTotalG*10;
      }
      else
      {
        // Below one gigabyte LibTotalM holds whole megabytes rather than a tenths digit, and
        // TopPanel_Paint formats it differently for that reason.
        LibTotalM =FileSize;
      }

      return;
    }
    #endregion

    #region << 静的なデータ作成 >>
    /// <summary>
    /// マイトップパネル用の静的なデータの作成
    /// </summary>
    private void StaticDataMake()
    {
      // Each MnImageLine tiles its 26-pixel source horizontally across the given rectangle, with a
      // piece width of (26 − 2) / 3 = 8.
      Rectangle rect;
      // タイトルバー用ライン
      rect = new Rectangle(0,0,TopPanel.Width,TitleBarImageH);
      // The rectangle depends on TopPanel.Width, which is why TopPanel_Resize calls this method
      // again.
      TitleBar = new MnImageLine( TitleBarImage, 
                                  new Size((TitleBarImageW-2)/3,TitleBarImageH), rect,
                                  MnImageLine.DrawDirection.Horizon );

      TitleBarA = new MnImageLine( TitleBarImageA, 
                                  new Size((TitleBarImageW-2)/3,TitleBarImageH), rect,
                                  MnImageLine.DrawDirection.Horizon );

      // ライン１
      rect = new Rectangle(0,TitleBarImageH+47,TopPanel.Width,LineImageH);
      // With a 22-pixel title bar, Line1 sits at y 69 and Line2 at y 178, framing the transfer
      // figures and progress bars drawn by TopPanel_Paint.
      Line1 = new MnImageLine( LineImage, 
                                  new Size((LineImageW-2)/3,LineImageH), rect,
                                  MnImageLine.DrawDirection.Horizon );

      // ライン２
      rect = new Rectangle(0,TitleBarImageH+156,TopPanel.Width,LineImageH);
      // Line2 sits 156 pixels below the title bar, under the current-track progress bar at +125.
      Line2 = new MnImageLine( LineImage, 
                                  new Size((LineImageW-2)/3,LineImageH), rect,
                                  MnImageLine.DrawDirection.Horizon );
    }

    /// <summary>
    /// プロパチパネル用の静的なデータの作成
    /// </summary>
    private void StaticDataMakeProp()
    {
      // The property title bars use the same three-piece tiling as the top title bar; the
      // rectangle is 0,0 with the bar image height.
      Rectangle rect;
      
      // タイトルバー用ライン
      rect = new Rectangle(0, 0, TopPanel.Width, PropertyBarTitleH );
      // PropertyBar and PropertyBarA share one rectangle and differ only in source image;
      // PropertyPanel_Paint picks one by ActiveF.
      PropertyBar = new MnImageLine(PropertyBarTitle, 
                                    new Size((PropertyBarTitleW-2)/3,PropertyBarTitleH), rect,
                                    MnImageLine.DrawDirection.Horizon );

      PropertyBarA = new MnImageLine(PropertyBarTitleA, 
                                    new Size((PropertyBarTitleW-2)/3,PropertyBarTitleH), rect,
                                    MnImageLine.DrawDirection.Horizon );

    }
    #endregion


    #region << トップパネル関連の処理 >>

    /// <summary>
    /// トップパネルの表示更新
    /// </summary>
    protected override void TopPanel_Paint(System.Object sender, System.Windows.Forms.PaintEventArgs e)
    {
      // The base paint runs first so the title lines and text drawn below go on top of it.
      base.TopPanel_Paint( sender, e );    // ベースクラスのﾊﾟﾚｯﾄﾃｰｼﾞ実行は必ずやること
      
      // Labels are grey and drawn from x 9; values are black and right-aligned 8 pixels from the
      // right edge by measuring each string first.
      Brush        StringBrush1  = new SolidBrush( ColDef.PANEL_STRING_BLACK ) ;   // 文字色は黒
      Brush        StringBrush2  = new SolidBrush( ColDef.RECINFOHEADER_GRAY );    // 文字色はグレー

      FontFamily   FontFam     = new FontFamily("Arial");
      Font FontM               = new Font(FontFam,14,FontStyle.Regular,GraphicsUnit.Pixel);
      Font FontS               = new Font(FontFam,12,FontStyle.Regular,GraphicsUnit.Pixel);
      
      string   str;
      SizeF    StrSize;
      int      TabTrackNo;
      
      // タイトル文字列
      if( ActiveF )
      {
        TitleBarA.LinePaint(e);
        e.Graphics.DrawImage( TitleStringImageA, (TopPanel.Width-TitleStringImageAW)/2, 0 );
      }
      else
      {
        TitleBar.LinePaint(e);
        e.Graphics.DrawImage( TitleStringImage, (TopPanel.Width-TitleStringImageW)/2, 0 );
      }

      // LibTotal
      str = MnResource.GetString("FileHDDE_MLibTotal");
      // Text rows are spaced from the title bar: +8 library size, +28 free space, +59 transfer
      // size; the progress bars sit at +81 and +125.
      e.Graphics.DrawString( str, FontS, StringBrush2, 9, TitleBarImageH+8 );


      // HDD 残容量
      str = MnResource.GetString("FileHDDE_HDDFreeSpace");
      e.Graphics.DrawString( str, FontS, StringBrush2, 9, TitleBarImageH+28 );


      // ライン１
      Line1.LinePaint(e);
      // 転送先容量
      str = MnResource.GetString("FileHDDE_TotalUsed");
      e.Graphics.DrawString( str, FontS, StringBrush2, 9, TitleBarImageH+59 );


      // ライン２
      Line2.LinePaint(e);
      // 残曲数
      str = MnResource.GetString("FileHDDE_TracksImported");
      // The "imported" label is right-aligned at fixed y 123; TabTrackNo is its left edge moved 4
      // more pixels left, for example width 300 and label width 80 gives 208.
      StrSize = e.Graphics.MeasureString( str, FontS, new SizeF(TopPanel.Width,TopPanel.Height));
      e.Graphics.DrawString( str, FontS, StringBrush2, TopPanel.Width-8-StrSize.Width, 123 );
      TabTrackNo = TopPanel.Width-12-(int)(StrSize.Width);

      // MLibTotalサイズ表示
      if( LibTotalG > 0 )
      {
        // A size of 1 GB or more is shown as whole gigabytes plus the tenths digit from
        // CulcTotalData.
        str = LibTotalG.ToString()+"."+LibTotalM.ToString()+MnResource.GetString("CDRip_GByte");
      }
      else
      {
        // Below 1 GB the megabyte count uses N1, giving one decimal and culture-specific group
        // separators, such as "850.0".
        str = LibTotalM.ToString("N1")+MnResource.GetString("CDRip_MByte");
      }      
      StrSize = e.Graphics.MeasureString( str, FontS, new SizeF(TopPanel.Width,TopPanel.Height));
      e.Graphics.DrawString( str, FontS, StringBrush1, TopPanel.Width-8-StrSize.Width, TitleBarImageH+8 );
      // HDD残容量表示
      str = Gremain.ToString()+"."+Mremain.ToString()+MnResource.GetString("CDRip_GByte");
      StrSize = e.Graphics.MeasureString( str, FontS, new SizeF(TopPanel.Width,TopPanel.Height));
      e.Graphics.DrawString( str, FontS, StringBrush1, TopPanel.Width-8-StrSize.Width, TitleBarImageH+28 );
      // 転送サイズ表示
      if( TotalFileSize > 0 )
      {
        // Transfer size uses binary megabytes: 5,242,880 bytes / 1,048,576 gives "5.0".
        RegistTotalMByte = String.Format("{0:0.0}",(TotalFileSize/1048576f));
        str = RegistTotalMByte+MnResource.GetString("CDRip_MByte");
      }
      else
      {
        // With nothing queued, the placeholder text stands in for the number.
        str = MnResource.GetString("nothing2")+MnResource.GetString("CDRip_MByte");
      }      
      StrSize = e.Graphics.MeasureString( str, FontS, new SizeF(TopPanel.Width,TopPanel.Height));
      e.Graphics.DrawString( str, FontS, StringBrush1, TopPanel.Width-8-StrSize.Width, TitleBarImageH+59 );
      // 転送曲数
      if( RegistComplete > 0 )
      {
        // The completed count ends just left of the label, for example "7" + separator + "10" when
        // 7 of 10 tracks succeeded.
        str = RegistComplete.ToString()+MnResource.GetString("FileHDDE_of")+RegistAllTrack.ToString();
        StrSize = e.Graphics.MeasureString( str, FontS, new SizeF(TopPanel.Width,TopPanel.Height));
        e.Graphics.DrawString( str, FontS, StringBrush1, TabTrackNo-StrSize.Width, TitleBarImageH+101 );
      }
      else if( RegistComplete == 0 && RegistAllTrack > 0 )
      {
        // Once an import has started but no track has succeeded yet, the placeholder replaces the
        // completed count while the total is still shown.
        str = MnResource.GetString("nothing2")+MnResource.GetString("FileHDDE_of")+RegistAllTrack.ToString();
        StrSize = e.Graphics.MeasureString( str, FontS, new SizeF(TopPanel.Width,TopPanel.Height));
        e.Graphics.DrawString( str, FontS, StringBrush1, TabTrackNo-StrSize.Width, TitleBarImageH+101 );
      }
      else
      {
        // With no import in progress, both numbers are replaced by the placeholder.
        str = MnResource.GetString("nothing2")+MnResource.GetString("FileHDDE_of")+MnResource.GetString("nothing2");
        StrSize = e.Graphics.MeasureString( str, FontS, new SizeF(TopPanel.Width,TopPanel.Height));
        e.Graphics.DrawString( str, FontS, StringBrush1, TabTrackNo-StrSize.Width, TitleBarImageH+101 );
      }
    }
    #endregion

    #region << ボトムパネル関連の処理 >>

    /// <summary>
    /// ダウンパネルの表示更新
    /// オーバーライド
    /// </summary>
    protected override void DownPanel_Paint(System.Object sender, System.Windows.Forms.PaintEventArgs e)
    {
      // The down panel adds nothing of its own; its title is the SingleBtn control.
      base.DownPanel_Paint(sender, e);
      return;
    }

    #endregion

    #region << プロパティパネル関連の処理 >>

    /// <summary>
    /// プロパティパネルの表示更新
    /// </summary>
    protected override void PropertyPanel_Paint(System.Object sender, System.Windows.Forms.PaintEventArgs e)
    {
      // The base paint must run before the title bar is drawn over it.
      base.PropertyPanel_Paint( sender, e );    // ベースクラスのﾊﾟﾚｯﾄﾃｰｼﾞ実行は必ずやること
      
      // The title image is centred from its cached width, like the top panel title.
      if( ActiveF )
      {
        PropertyBarA.LinePaint(e);    // 上部タイトルライン
        e.Graphics.DrawImage( PropertyTitleA, (PropertyPanel.Width-PropertyTitleW)/2, 0 );
      }
      else
      {
        PropertyBar.LinePaint(e);     // 上部タイトルライン
        e.Graphics.DrawImage( PropertyTitle, (PropertyPanel.Width-PropertyTitleW)/2, 0 );
      }
      return;
    }

    #endregion

    #region << リサイズ関連 >>

    private void TopPanel_Resize(object sender, EventArgs e)
    {
      // Layout is suspended so the moves and resizes below are applied together, and any open
      // in-place editor is closed before its list changes size.
      TopPanel.SuspendLayout();
      //リスト選択が開かれている状態でパネルサイズが変更されることへの対応
      AllListEditFinish();

      // The tiled title bar and separator lines are rebuilt for the new width.
      StaticDataMake();

      RegistTotalPrg.Location   = new System.Drawing.Point(11, TitleBarImageH+81);
      CurrentPrg.Location   = new System.Drawing.Point(11, TitleBarImageH+125);
      // Both progress bars run from x 11 to 11 pixels short of the right edge.
      RegistTotalPrg.Size = new Size(TopPanel.Width-12-10, RegistTotalPrg.BackImage_Left.Height);
      CurrentPrg.Size = new Size(TopPanel.Width-12-10, CurrentPrg.BackImage_Left.Height);

      // ページビューのサイズ、位置調整
      tabView.Size      = new Size( TopPanel.Width-14, TopPanel.Height-232 );
      AlbumListScl.Size = new Size( tabView.Width-8, tabView.Height-35 );
      AlbumList.Size    = new Size( tabView.Width-8, tabView.Height-35 );
      ArtistListScl.Size = new Size( tabView.Width-8, tabView.Height-35 );
      ArtistList.Size    = new Size( tabView.Width-8, tabView.Height-35 );
      // Column 1 takes whatever width columns 0 and 2 and a 20-pixel reserve leave, so the lists
      // must already have three columns, set up by their managers.
      AlbumList.columns[1].width = AlbumList.Width - (AlbumList.columns[0].width + AlbumList.columns[2].width + 20 );
      ArtistList.columns[1].width = ArtistList.Width - (ArtistList.columns[0].width + ArtistList.columns[2].width + 20 );
      // 移動
      MenuSel.Location = new System.Drawing.Point( (tabView.Right)-MenuSel.Width, tabView.Bottom+6 );
      TrashBtn.Location= new System.Drawing.Point( MenuSel.Left-(TrashBtn.Width+6), tabView.Bottom+6 );
      NewBtn.Location  = new System.Drawing.Point( TrashBtn.Left-(NewBtn.Width+6), tabView.Bottom+6 );

      // TopPanel and tabView are both invalidated so the figures and tab bar are drawn again at
      // the new size.
      TopPanel.Invalidate();
      tabView.Invalidate();  // タブビュー

      TopPanel.ResumeLayout();
    }

    private void DownPanel_Resize(object sender, EventArgs e)
    {
      DownPanel.SuspendLayout();
      //リスト選択が開かれている状態でパネルサイズが変更されることへの対応
      AllListEditFinish();

      // The track list leaves 9 pixels of width and 38 of height: the 28-pixel top offset for
      // SingleBtn plus a bottom margin.
      DownSclView.Size   = new Size(DownPanel.Width-6-3, DownPanel.Height-38 );
      DownListView.Size  = new Size(DownPanel.Width-6-3, DownPanel.Height-38 );

      SingleBtn.Size  = new Size(DownPanel.Width, 22 );

      // Column 1 fills the width not used by column 0 and a 20-pixel reserve.
      DownListView.columns[1].width = DownListView.Width - (DownListView.columns[0].width + 20 );
  
      // The base class rebuilds its background images for the new list and scroll bar sizes; these
      // must follow the size changes above.
      ControlStaticDataMakeDown( // ここからはパネルサイズによる静的なデータ作成
                                 // 画像位置などを変更するとき
                                 DownSclView.Height,
                                 DownSclView.Width );
      ControlStaticDataMakeDownScl(
                                 DownSclView.VsclBar.Height,
                                 DownSclView.VSclBarWidth );
      DownPanel.Invalidate();
      DownPanel.ResumeLayout();
    }
    
    private void PropertyPanel_Resize(object sender, EventArgs e)
    {
      PropertyPanel.SuspendLayout();

      StaticDataMakeProp();

      // The property list leaves 13 pixels of width and 34 of height around it.
      ProSclView.Size = new Size(PropertyPanel.Width-6-3-4, PropertyPanel.Height-34 );
      ProListView.Size = new Size(PropertyPanel.Width-6-3-4, PropertyPanel.Height-34 );
      // As in the down list, column 1 absorbs the remaining width.
      ProListView.columns[1].width = ProListView.Width - (ProListView.columns[0].width + 20 );

      ControlStaticDataMakeProp( // ここからはパネルサイズによる静的なデータ作成
                                 // 画像位置などを変更するとき
                                 ProSclView.Height,
                                 ProSclView.Width );
      // The base class rebuilds the property scroll bar background for the new bar height and
      // width.
      ControlStaticDataMakePropScl(
                                 ProSclView.VsclBar.Height,
                                 ProSclView.VSclBarWidth );

      PropertyPanel.Invalidate();
      PropertyPanel.ResumeLayout();
    }
    #endregion

    #region << トップリスト処理（アルバム） >>

    /// <summary>
    /// トップアルバムリスト　LineSelectイベント
    /// </summary>
    private void AlbumList_LineSelect(object sender, MnListView.LineSelectEventArgs e )
    {
      // CanOperation is false while a delete dialog is up, and the handler then ignores the
      // selection.
      if( !CanOperation ) return;

      AlbumList.ParentObjNo  = -1;

      // Marking the album list as last clicked makes Delete remove the whole album rather than
      // tracks.
      LastClickObj           = ClickObject.ALBUM;
      DownListView.EditFinishEnd();
      LastClickTrack = 0;
      // SelectLine is 1-based and ImportDisc is 0-based; the ObjectID is kept so AlbumDelete
      // targets the same album even after the list is re-sorted.
      AlbumSelLineID = ImportDisc[e.SelectLine-1].ObjectID;
      // アルバムリストの選択位置を保存
      SelectAlbum            = e.SelectLine - 1;
      // 楽曲数ボタンは選択が切り替わったときには"ニュートラル"になるように
      SingleBtn.SortStatus   = MnControl.MnSingleBarBtn.SortBtnStatus.NOMAL;

      // Returns when the timer has not been created yet.
      if( null == TopLineSelectTime )
      {
        return;
      }
      
      // Stop and Start restart the 100 ms countdown: three moves 50 ms apart give one tick, 100 ms
      // after the last.
      if( TopLineSelectTime.Enabled )
      {
        TopLineSelectTime.Stop();
      }
      TopLineSelectTime.Start();      
    }
    #endregion

    #region << 再生操作 >>
    /// <summary>
    /// 再生ボタンパネルのボタンが押されたときの処理
    /// </summary>
    public void RunButtonClick( object sender, RunBtnPanel.BtnClickEventArgs e )
    {
      // Playback controls are ignored while a delete is running.
      if( !CanOperation ) return;

      bool      ChgF = false;
      ArrayList SelectLines;

      switch( e.BtnName )
      {
        // Play and PlayD share one path; PlayD, sent by a double click, passes true as PlayClick's
        // second argument.
        case "Play":
        case "PlayD":
          // 取り込み中は再生しない
          if( ImportingF )
          {
            break;
          }
          // With no selected lines, playback falls back to the last clicked track; when that
          // track's Existance is 0, the request is dropped.
          DownListView.GetSelectline( out SelectLines );
          if( SelectLines.Count == 0 && LastClickTrack > 0 )
          {
            TrackCollection Tracks = DownListMan.CurrentTracks;
            // LastClickTrack is 1-based, so 1 reads the first entry of CurrentTracks.
            ObjectItem      Track  = Tracks[LastClickTrack-1];
            if( Track.Existance == 0 )
            {
              break;
            }
          }
          if( "PlayD" == e.BtnName )
          {
            ChgF = MLibV.PlayClick( SelectLines, true );
          }
          else
          {
            ChgF = MLibV.PlayClick( SelectLines );
          }
          // When PlayClick reports no change, the list status lamps are reset and playback is
          // stopped, so the list does not show stale play marks.
          if( false == ChgF )
          {
            DownListMan.ResetStatus();
            MLibV.StopClick();
          }
          break;
        // Next and Prev also end any open track title edit, since the focused track may change.
        case "Next":
          ChgF = MLibV.NextClick();
          DownListView.EditFinishEnd();
          break;
        case "Prev":
          ChgF = MLibV.PrevClick();
          DownListView.EditFinishEnd();
          break;
        // Pause is passed the current selection as well.
        case "Pause":
          DownListView.GetSelectline( out SelectLines );
          ChgF = MLibV.PauseClick( SelectLines );
          break;
        case "Stop":
          ChgF = MLibV.StopClick();
          break;
        case "FF":
          // Pressing the button starts fast-forward; on release FFFRUp is called only when the
          // current collection is in a seek or paused-seek state, so a release without an active
          // seek does nothing.
          if( RunBtnPanel.BtnStatus.Down == e.BStatus )
          {
            ChgF = MLibV.FFDown();
          }
          else if( null != MLibV.Mlib.CurrentTrackCollection &&
                   ( PlayStatus.Rewind       == MLibV.Mlib.CurrentTrackCollection.Status ||
                     PlayStatus.Rewind   == MLibV.Mlib.CurrentTrackCollection.Status ||
                     PlayStatus.RewindPaused  == MLibV.Mlib.CurrentTrackCollection.Status ||
                     PlayStatus.FastForward       == MLibV.Mlib.CurrentTrackCollection.Status ||
                     PlayStatus.FastForward   == MLibV.Mlib.CurrentTrackCollection.Status ||
                     PlayStatus.FastForwardPaused  == MLibV.Mlib.CurrentTrackCollection.Status ) )
          {
            ChgF = MLibV.FFFRUp();
          }
          break;
        case "Rew":
          // Rew mirrors FF: FRDown on press, and FFFRUp on release only during a seek.
          if( RunBtnPanel.BtnStatus.Down == e.BStatus )
          {
            ChgF = MLibV.FRDown();
          }
          else if( null != MLibV.Mlib.CurrentTrackCollection &&
                   ( PlayStatus.Rewind       == MLibV.Mlib.CurrentTrackCollection.Status ||
                     PlayStatus.Rewind   == MLibV.Mlib.CurrentTrackCollection.Status ||
                     PlayStatus.RewindPaused  == MLibV.Mlib.CurrentTrackCollection.Status ||
                     PlayStatus.FastForward       == MLibV.Mlib.CurrentTrackCollection.Status ||
                     PlayStatus.FastForward   == MLibV.Mlib.CurrentTrackCollection.Status ||
                     PlayStatus.FastForwardPaused  == MLibV.Mlib.CurrentTrackCollection.Status ) )
          {
            ChgF = MLibV.FFFRUp();
          }
          break;
      }
    }

    /// <summary>
    /// SeleLineイベント
    /// </summary>
    private void OnSelectLine( SelectDiscEventArgs e )
    {
      // Listeners receive the chosen track collection, the tab index and a display name; empty
      // selections pass null and a single space.
      if( SeleLine != null )
      {
        SeleLine( this, e );
      }
    }

    /// <summary>
    /// アルバムもしくはアーティストが選択されたイベント
    /// </summary>
    public event SelectDiscEventHandler SeleLine;
    #endregion

    #region << 下部リスト関連の処理 >>

    /// <summary>
    /// ダウンリストコントロール　LineSelectイベント
    /// フォーカス行が移動した場合のシーケンス
    /// </summary>
    private void DownListView_LineSelect(object sender, MnListView.LineSelectEventArgs e )
    {
      // Operations are ignored while a delete runs.
      if( !CanOperation ) return;

      // Marking the track list as last clicked makes Delete remove selected tracks instead of the
      // album.
      LastClickObj               = ClickObject.TRACK;
      TrackCollection Tracks     = DownListMan.CurrentTracks;
      // The 0-based focus index is read again when LineSelectTime fires, with a fresh range check,
      // because the list may change in the meantime.
      DownFocusLine              = e.SelectLine - 1;
      DownSelLineID              = Tracks[e.SelectLine-1].ObjectID;

      DownListView.ParentObjNo   = -1;

      // Returns when the track timer has not been created yet.
      if( null == LineSelectTime )
      {
        return;
      }
      
      // Restarting the timer on each move fills the property list once, 500 ms after the last
      // move.
      if( LineSelectTime.Enabled )
      {
        LineSelectTime.Stop();
      }
      LineSelectTime.Start();      
    }

    /// <summary>
    /// ダウンリストコントロール　ListTextChangeイベント
    /// "インデックスリネーム"もしくは"リストリネーム"が実行された場合のシーケンス
    /// </summary>
    private void DownListView_ListTextChange( object sender, MnListView.ListTextChangeEventArgs e )
    {
      // Line is 1-based, so a line beyond Count is ignored.
      if( DownListMan.CurrentTracks.Count < e.Line )
      {
        return;
      }
      ObjectItem Track     = DownListMan.CurrentTracks[e.Line-1];

      // The new title is written to the track, then Update stores the collection.
      Track.Title1     = e.ModText;

      DownListMan.CurrentTracks.Update();

      // The track is read again after Update and the cell shows the stored title, so the list
      // shows what the library kept.
      Track = DownListMan.CurrentTracks[e.Line-1];
      MnListView.MNLD_String MNLD_TRK = (MnListView.MNLD_String)( DownListView.items[e.Line-1].subitems[e.Column] );
      MNLD_TRK.text1   = Track.Title1;

      // The property list is refreshed so it shows the new title too.
      ProListMan.PropDataSet(Track);
    }

    #endregion

    #region << 上部のボタン関連の処理 >>
    private void Btn_MnButtonClickEvent(object sender, System.EventArgs e)
    {
      // The buttons do nothing while a delete runs; the base class attach event is raised before
      // acting.
      if( !CanOperation ) return;

      OnMouseAttach(new EventArgs());

      string             DiscTitle;
      DiscParam          CDInfo;
      ObjectItem         objItem;
      ErrorCode          error;
      string             ErrMessage;
      int                DiscID;
      int                DiscIndex;
      MessageBoxDlg      MessageDlg;

      // The Name values come from the part definitions in HDD.xml.
      switch( ((MnButton) sender).Name )
      {
        // NewButton
        case "New":
          // 選択タブがアルバムの時のみ
          if( TabID.ALBUM == (TabID)tabView.OnTab )
          {
            // The default new-album title is used for both title arguments of DiscParam.
            DiscTitle = MnResource.GetString( "MusicLib_NewDisc" );
            CDInfo    = new DiscParam( false, DiscTitle, DiscTitle );
            objItem   = MLibV.AllDiscs.AddItem( CDInfo );
            // AddItem returns null on failure; the library's last error code name, prefixed
            // "VErr_", selects the message text.
            if( null == objItem )
            {
              error      = MLibV.AllDiscs.GetLastError();
              ErrMessage = MnResource.GetString("VErr_" + error.ToString() );
              MessageDlg = new MessageBoxDlg(
                               ERRORTITLE, ErrMessage, "E", DialogResult.OK, "",DialogResult.OK, OKBTN );
              MessageDlg.ShowDialog();
              break;
            }
            // The new album's ObjectID is kept because sorting by title decides which line it
            // lands on.
            DiscID = objItem.ObjectID;
            // 登録成功ならアルバム一覧を読み直す
            MLibV.Reading( ObjectClass.Disc );
            UpdateImportDisc();
            AlbumListMan.InitData();
            // 選択位置を"新規追加アルバム"行に変更
            DiscIndex = AlbumListMan.GetLineNoFromID( DiscID );
            // DiscIndex is a 1-based list line, so ImportDisc is indexed with DiscIndex − 1.
            AlbumList.SetLineStatus( DiscIndex, MnListView.MaskSelect, true );
            AlbumList.SetFocusByLine( DiscIndex );
            MLibV.CurrentTracks = (TrackCollection)ImportDisc[DiscIndex - 1].ChildItems;
            Album_Track_Show( DiscIndex );
            // ミュージックライブラリのディスク数に変更があったことを伝える
            if( false == ImportingF )
            {
              // SeleLine is raised only when no import is running.
              OnSelectLine( new SelectDiscEventArgs( (TrackCollection)ImportDisc[DiscIndex - 1].ChildItems, tabView.OnTab, ImportDisc[DiscIndex - 1].Title1 ) );
            }
            // アルバムリストの選択位置を保存
            AlbumSelLineID = ImportDisc[DiscIndex-1].ObjectID;
            SelectAlbum    = DiscIndex - 1; // 配列のIndex
          }
          // アーティストの場合はエラーダイアログ表示
          else
          {
            // New albums can only be made from the album tab; the artist tab shows a warning
            // instead.
            MessageDlg = new MessageBoxDlg(
                             WARNINGTITLE,
                             MnResource.GetString( "MusicLib_Err21" ), "W", DialogResult.OK, "", DialogResult.OK, OKBTN );
            MessageDlg.ShowDialog();
          }
          break;
        // TrashButton
        case "Trash":
          // Delete itself decides between album and track deletion.
          this.Delete();
          break;
      }
    }

    private void MenuSel_MenuSelect(object sender, MnDropDown.MenuSelectEventArgs e)
    {
      // Menu input is ignored while a delete runs.
      if( !CanOperation ) return;

      switch( e.MenuNumber )
      {
      // New
      case 0:
          DiscParam          CDInfo;
          string             DiscTitle;
          ObjectItem         objItem;
          int                DiscID;
          int                DiscIndex;
          if( TabID.ALBUM == (TabID)tabView.OnTab )
          {
            DiscTitle = MnResource.GetString( "MusicLib_NewDisc" );
            CDInfo    = new DiscParam( false, DiscTitle, DiscTitle );
            // The album is created and then located by ObjectID, because the sort decides its
            // line. AddItem returns null on failure, shown as the New button shows it.
            objItem   = MLibV.AllDiscs.AddItem( CDInfo );
            if( null == objItem )
            {
              MessageBoxDlg ErrDlg = new MessageBoxDlg(
                               ERRORTITLE, MnResource.GetString("VErr_" + MLibV.AllDiscs.GetLastError().ToString() ), "E", DialogResult.OK, "",DialogResult.OK, OKBTN );
              ErrDlg.ShowDialog();
              break;
            }
            DiscID = objItem.ObjectID;
            // Unlike the New button path there is no separate Reading call here; UpdateImportDisc
            // performs one itself.
            UpdateImportDisc();
            AlbumListMan.InitData();
            // 選択位置を"新規追加アルバム"行に変更
            DiscIndex = AlbumListMan.GetLineNoFromID( DiscID );
            // As in the New button path, the new album's line is selected and focused and its
            // tracks are shown.
            AlbumList.SetLineStatus( DiscIndex, MnListView.MaskSelect, true );
            AlbumList.SetFocusByLine( DiscIndex );
            MLibV.CurrentTracks = (TrackCollection)ImportDisc[DiscIndex - 1].ChildItems;
            Album_Track_Show( DiscIndex );
            // ミュージックライブラリのディスク数に変更があったことを伝える
            if( false == ImportingF )
            {
              // SeleLine is sent only while no import is running.
              OnSelectLine( new SelectDiscEventArgs( (TrackCollection)ImportDisc[DiscIndex - 1].ChildItems, tabView.OnTab, ImportDisc[DiscIndex - 1].Title1 ) );
            }
            // アルバムリストの選択位置を保存
            AlbumSelLineID = ImportDisc[DiscIndex-1].ObjectID;
            SelectAlbum    = DiscIndex - 1;
          }
          else
          {
            // On the artist tab the menu shows the same warning as the New button.
            MessageBoxDlg MessageDlg = new MessageBoxDlg(
                                           WARNINGTITLE,
                                           MnResource.GetString( "MusicLib_Err21" ), "W", DialogResult.OK, "", DialogResult.OK, OKBTN );
            MessageDlg.ShowDialog();
          }
          break;
      // Trash
      case 1:
          // Menu item 1 runs the same delete as the Trash button.
          this.Delete();
          break;
      }
    }

    #endregion

    #region << トップリスト処理（アーティスト） >>

    /// <summary>
    /// アーティストリストコントロール　LineSelectイベント
    /// 行が選択された場合のシーケンス
    /// </summary>
    private void ArtistList_LineSelect(object sender, MnListView.LineSelectEventArgs e )
    {
      // Selections are ignored while a delete runs.
      if( !CanOperation ) return;

      ArtistList.ParentObjNo  = -1;
      // The artist list counts as ALBUM too, but on the artist tab Delete only shows a warning.
      LastClickObj            = ClickObject.ALBUM;
      DownListView.EditFinishEnd();
      LastClickTrack = 0;

      // Unlike albums, no ObjectID is stored; the artist is identified by its position in
      // MLibV.AllArtists.
      SelectArtist               = e.SelectLine - 1;               // アーティストの選択位置を保存

      // 楽曲数ボタンは選択が切り替わったときには"ニュートラル"になるように
      SingleBtn.SortStatus = MnControl.MnSingleBarBtn.SortBtnStatus.NOMAL;

      // Returns when the top timer has not been created yet.
      if( null == TopLineSelectTime )
      {
        return;
      }
      
      // The same 100 ms restart as in the album list; TopLineSelectTime_Tick loads the tracks.
      if( TopLineSelectTime.Enabled )
      {
        TopLineSelectTime.Stop();
      }
      TopLineSelectTime.Start();      
    }

    private void tabView_TabChange(object sender, MnControl.MnVirtualTabControl.TabChangeEventArgs e)
    {
      // A tab switch ends edits, empties the track list, notifies TabChange listeners, reloads the
      // chosen list, reselects the stored position and rebuilds the track and property lists.
      if( !CanOperation ) return;

      AllListEditFinish();

      DownListMan.ClearData();
      DownListMan.CurrentTracks     = null;

      // Listeners are told before the lists are reloaded.
      OnTabChange( new TabChangeEventArgs( e.Tabindex ) );

      if(  (int)TabID.ALBUM == e.Tabindex )
      {
        // The disc list is re-read before the album list is rebuilt from it.
        MLibV.Reading( ObjectClass.Disc );
        AlbumListMan.ResetAlbumData();
        AlbumList.Invalidate();

        //描画のために選択アイテムのステータスを再設定する
        if( MLibV.AllDiscs.Count > 0 )
        {
          // ImportDisc can be empty even when AllDiscs is not, because it is a filtered view;
          // UpdateImportDisc resets SelectAlbum to 0 when it is out of range.
          UpdateImportDisc();
          if( ImportDisc.Count > 0 )
          {
            //選択中のアルバム行を選択状態にする
            AlbumList.SetLineStatus( SelectAlbum+1, MnListView.MaskSelect, true );
            AlbumList.SetFocusByLine( SelectAlbum+1 );
            // MLibV and the track list manager are given the same child collection of the stored
            // album.
            MLibV.CurrentTracks   = (TrackCollection)ImportDisc[SelectAlbum].ChildItems;
            DownListMan.CurrentTracks     = (TrackCollection)ImportDisc[SelectAlbum].ChildItems;
            if( false == ImportingF )
            {
              OnSelectLine( new SelectDiscEventArgs( (TrackCollection)ImportDisc[SelectAlbum].ChildItems,    tabView.OnTab, ImportDisc[SelectAlbum].Title1 ) ); 
            }
            AlbumSelLineID  = ImportDisc[SelectAlbum].ObjectID;
          }
          else
          {
            // An empty filtered list sends an empty selection and clears the current tracks.
            OnSelectLine( new SelectDiscEventArgs( null, tabView.OnTab, " " ) );
            MLibV.CurrentTracks = null;
            DownListMan.CurrentTracks     = null;
          }
        }
        else
        {
          // With no discs at all, an empty selection is sent and the track list is cleared.
          OnSelectLine( new SelectDiscEventArgs( null, tabView.OnTab, " " ) );
          DownListMan.ClearData();
          DownListMan.CurrentTracks     = null;
        }
      }
      else if(  (int)TabID.ARTIST == e.Tabindex )
      {
        // The artist list is re-read, and SelectArtist is reset to 0 when it no longer fits, for
        // example 3 artists and SelectArtist 5.
        MLibV.Reading( ObjectClass.Artist );
        ArtistListMan.ResetArtistData();
        ArtistList.Invalidate();

        //描画のために選択アイテムのステータスを再設定する
        if( MLibV.AllArtists.Count > 0 )
        { 
          if( MLibV.AllArtists.Count <= SelectArtist )
          {
            SelectArtist   = 0;
          }
          ArtistList.SetLineStatus( SelectArtist+1, MnListView.MaskSelect, true );
          ArtistList.SetFocusByLine( SelectArtist+1 );

          // The tracks of the stored artist become the current collection for MLibV and the track
          // list.
          MLibV.CurrentTracks   = (TrackCollection)MLibV.AllArtists[SelectArtist].ChildItems;
          DownListMan.CurrentTracks     = (TrackCollection)MLibV.AllArtists[SelectArtist].ChildItems;
          if( false == ImportingF )
          {
            OnSelectLine( new SelectDiscEventArgs( (TrackCollection)MLibV.AllArtists[SelectArtist].ChildItems, tabView.OnTab, MLibV.AllArtists[SelectArtist].Name ) );
          }
        }
        else
        {
          // With no artists, an empty selection is sent and the track list is cleared.
          OnSelectLine( new SelectDiscEventArgs( null, tabView.OnTab, " " )  );
          DownListMan.ClearData();
          DownListMan.CurrentTracks     = null;
        }

      }
      // 再描画しなおす
      DownListMan.InitData();
      // A reloaded list has no last clicked track, and the sort bar returns to neutral.
      LastClickTrack = 0;

      ProListMan.InitData();

      SingleBtn.SortStatus = MnControl.MnSingleBarBtn.SortBtnStatus.NOMAL;
      // After a switch, Delete treats the top list as last clicked.
      LastClickObj         = ClickObject.ALBUM;
    }

    /// <summary>
    /// タブが切り替わったときのイベント
    /// </summary>
    public event TabChangeEventHandler TabChange;

    /// <summary>
    /// タブが変更されたことを知らせる。
    /// </summary>
    private void OnTabChange( TabChangeEventArgs e )
    {
      // TabChange carries the new tab index to listeners.
      if( TabChange != null )
      {
        TabChange(this, e);
      }
    }
    #endregion

    #region << 進捗バー制御 >>
    /// <summary>
    /// タイマによる更新 
    /// </summary>
    public void BarUpdate(bool successF)
    {
      // Import code may call this from another thread; Invoke runs it again on TopPanel's thread
      // with the same argument and waits for it.
      if( TopPanel.InvokeRequired )
      {
        TopPanel.Invoke( new BarUpdateEventHandler(BarUpdate),
                 new object[]{ successF } );
        return;
      }
      // One step per finished track: with 10 tracks and 7 successes the bar ends at 10 of 10 and
      // the count reads 7 of 10.
      RegistTotalPrg.Value+=1;
      if( successF )
      {
        RegistComplete++;
      }

      // Setting the current bar to 1000 marks the track as done; the next timer tick resets it to
      // 0 for the next track.
      CurrentPrg.Value = 1000;
      CurrentPrg.Invalidate();

      RegistTotalPrg.Invalidate();
      // Redrawing the panel updates the completed-track text drawn by TopPanel_Paint.
      Invalidate();     
    }

    /// <summary>
    /// メッセージダイアログの表示
    /// </summary>
    public void ShowDlg(string objectid)
    {
      // バーを最終状態に描き直す
      CurrentPrg.Value   = 1000;
      // The current bar is drawn full before the result dialog opens.
      CurrentPrg.Invalidate();

      // The result dialog appears only when at least one track succeeded; the third argument is 2
      // on the artist tab and 0 on the album tab.
      if( RegistComplete > 0 )
      {
        if( (int)TabID.ARTIST == tabView.OnTab )
        {
          messageDialog    = new MessageDlg( true, objectid, 2, RegistAllTrack, RegistComplete );
          messageDialog.ShowDialog();
        }
        else
        {
          messageDialog    = new MessageDlg( true, objectid, 0, RegistAllTrack, RegistComplete );
          messageDialog.ShowDialog();
        }
      }
    }

    /// <summary>
    /// 現在進捗バーの制御
    /// </summary>
    public void timer_Tick(object sender, System.EventArgs e)
    {
      // Trace: 0, 100, …, 900 over nine ticks; at 900 neither branch changes it, so it holds until
      // BarUpdate sets 1000, and the next tick drops it to 0.
      if( CurrentPrg.Value < 900 )
      {
        CurrentPrg.Value += 100;    // 10％づつ上昇させる
        CurrentPrg.Invalidate();
      }

      if( CurrentPrg.Value >= 1000 )
      {
        // Resetting at 1000 starts the animation over for the next track.
        CurrentPrg.Value = 0;
        CurrentPrg.Invalidate();
      }
    }


    /// <summary>
    /// インポート終了
    /// </summary>
    public void ImportFinished( string objectid )
    {
      // コールされるスレッドが違う場合がある
      if( TopPanel.InvokeRequired )
      {
        // Like BarUpdate, the call is re-run on TopPanel's thread with the same object ID.
        TopPanel.Invoke( new ImportFinishedEventHandler(ImportFinished),
                 new object[]{ objectid } );
        return;
      }

      // タイマ制御
      ProgressTimer.Stop();
      // The animation timer is stopped and the importing flag cleared, so playback and SeleLine
      // notifications work again.
      ImportingF         = false;

      // ShowDlg reads RegistComplete and RegistAllTrack, so it must run before the counters are
      // reset below.
      ShowDlg( objectid );

      // ライブラリウインドウにインポートの終了を知らせる
      OnAllFinished( new AllFinishedEventArgs( true ) );

      // インポートサイズ
      TotalFileSize = 0;

      // バーをクリア
      CurrentPrg.Value   = 0;
      // Both bars are emptied, and the total bar's Max returns to 0 until the next BarStart.
      CurrentPrg.Invalidate();

      RegistTotalPrg.Value = 0;
      RegistTotalPrg.Max   = 0;
      RegistTotalPrg.Invalidate();

      // Zeroed counters make TopPanel_Paint show the placeholders again.
      RegistComplete = 0;
      RegistAllTrack = 0;

      Invalidate();
      // 編集を終了させる
      AllListEditFinish();

      // Both list managers are reset because the import may have added albums and artists.
      if( TabID.ALBUM == (TabID)tabView.OnTab )
      {
        // アルバムタブかアーティストタブをクリック中だったらあるかないか分からないから０同士にしておく
        ArtistListMan.ResetArtistData();
        AlbumListMan.ResetAlbumData();
        AlbumList.Invalidate();
        // The album branch needs ImportDisc to be set and SelectAlbum in range, since it indexes
        // without checking.
        MLibV.CurrentTracks       = (TrackCollection)ImportDisc[SelectAlbum].ChildItems;
        DownListMan.CurrentTracks = MLibV.CurrentTracks;
        AlbumList.SetLineStatus( SelectAlbum+1, MnListView.MaskSelect, true );
        AlbumList.SetFocusByLine( SelectAlbum+1 );
      }
      else
      {
       // アルバムタブかアーティストタブをクリック中だったらあるかないか分からないから０同士にしておく
        AlbumListMan.ResetAlbumData();
        ArtistListMan.ResetArtistData();
        ArtistList.Invalidate();
        // The artist branch likewise needs AllArtists to hold SelectArtist.
        MLibV.CurrentTracks       = (TrackCollection)MLibV.AllArtists[SelectArtist].ChildItems;
        DownListMan.CurrentTracks = MLibV.CurrentTracks;
        ArtistList.SetLineStatus( SelectArtist+1, MnListView.MaskSelect, true );
        ArtistList.SetFocusByLine( SelectArtist+1 );
      } 

      // Sizes are recomputed because the import added files to the library and used disk space.
      CulcTotalData();
      TopPanel.Invalidate();
      
      // 再描画しなおす
      DownListMan.InitData();
      // The track and property lists are rebuilt for the reselected entry, and the sort bar
      // returns to neutral.
      LastClickTrack = 0;

      ProListMan.InitData();

      SingleBtn.SortStatus = MnControl.MnSingleBarBtn.SortBtnStatus.NOMAL;
    }

    /// <summary>
    /// ソートステータス（楽曲数ボタン）の変更イベント
    /// </summary>
    private void SingleBtn_SortStatusChange(object sender, 
      MnSingleBarBtn.SortStatusChangeEventArgs e )
    {
      // DOWN sets descending and NOMAL ascending title order; for those two only the flag changes
      // here and the track list is not rebuilt in this method.
      AllListEditFinish();
      if( e.Status == MnSingleBarBtn.SortBtnStatus.DOWN )
      {
        DownListMan.TitleSortAscend = false;
      }
      else if( e.Status == MnSingleBarBtn.SortBtnStatus.NOMAL )
      {
        DownListMan.TitleSortAscend = true;
      }
      else
      {
        // Any other status reloads the selected album's or artist's collection and rebuilds the
        // track list from it.
        if( TabID.ALBUM == (TabID)tabView.OnTab )
        {
          // Without a filtered album list there is nothing to reload.
          if( null == ImportDisc )
          {
            return;
          }
         // アルバムの楽曲数バーがクリックされたら
          if( ImportDisc.Count > 0 )
          {
            DownListMan.CurrentTracks= (TrackCollection)ImportDisc[SelectAlbum].ChildItems;
            MLibV.CurrentTracks  = (TrackCollection)ImportDisc[SelectAlbum].ChildItems;
          }
        }
        else
        {
         // アーティストの楽曲数バーがクリックされたら
          if( MLibV.AllArtists.Count > 0 )
          {
            // For artists the collection comes straight from MLibV.AllArtists at SelectArtist.
            DownListMan.CurrentTracks= (TrackCollection)MLibV.AllArtists[SelectArtist].ChildItems;
            MLibV.CurrentTracks  = (TrackCollection)MLibV.AllArtists[SelectArtist].ChildItems;
          }
        }
        DownListMan.InitData();
        // LastClickTrack goes back to 0 and the track list is rebuilt for the reloaded collection.
        LastClickTrack = 0;
      }
      // The property list is reset for every status change.
      ProListMan.InitData();
    }

    /// <summary>
    /// インポート開始
    /// </summary>
    public bool BarStart(string[] track, ArrayList size)
    {
      // コールされるスレッドが違う場合がある
      if( TopPanel.InvokeRequired )
      {
        // When called off TopPanel's thread, the call is re-run there and this call returns false;
        // the re-run call's result is dropped.
        TopPanel.Invoke( new BarStartEventHandler(BarStart), new object[]{ track, size } );
        return false;
      }
      // An empty track array starts nothing and returns false.
      if( track.Length > 0 )
      {
        // タイマ制御
        ProgressTimer.Start();
        ImportingF = true;

        // The total bar's Max becomes the track count, so each BarUpdate moves it one track.
        RegistAllTrack   = track.Length;
        RegistTotalPrg.Max = RegistAllTrack;

        // size must hold at least one boxed int byte count per track; the sum is added to
        // TotalFileSize, which ImportFinished sets back to 0.
        for( int i=0; i<track.Length; i++ )
        {
          TotalFileSize += (int)size[i];
        }
        // Redrawing shows the new total and the transfer size.
        Invalidate();
        return true;
      }
      else
      {
        return false;
      }
    }

    /// <summary>
    /// AllFinishedイベント
    /// </summary>
    private void OnAllFinished(AllFinishedEventArgs e)
    {
      // AllFinished tells the library window that the import is over.
      if (AllFinished != null)
      {
        AllFinished( this, e );
      }
    }

    /// <summary>
    /// 全インポート終了イベント
    /// </summary>
    public event AllFinishedEventHandler AllFinished;

    /// <summary>
    /// AllFinishedイベントハンドラ
    /// </summary>
    public delegate void AllFinishedEventHandler(object sender, AllFinishedEventArgs e );

    /// <summary>
    /// AllFinishedイベント引数
    /// </summary>
    public class AllFinishedEventArgs : EventArgs
    {
      private bool finishF;
      /// <summary>
      /// AllFinishedイベントアーギュメント引数コンストラクタ
      /// </summary>
      public AllFinishedEventArgs( bool Fflag)
      {
        // The flag is set through the property, which writes finishF.
        FinishF      = Fflag;          // オールフィニッシュフラグの設定
      }
      /// <summary>
      /// オールフィニッシュフラグ取得設定
      /// </summary>
      public bool FinishF
      {
        get
        {
          return finishF;
        }
        set
        {
          finishF = value;
        }
      }// プロパティ　オールフィニッシュフラグ終了
    }

    /// <summary>インポート開始の別スレッド呼び出し用デリゲート</summary>
    private delegate bool BarStartEventHandler( string[] track, ArrayList size );

    /// <summary>進捗更新の別スレッド呼び出し用デリゲート</summary>
    private delegate void BarUpdateEventHandler( bool successF );

    /// <summary>インポート終了の別スレッド呼び出し用デリゲート</summary>
    private delegate void ImportFinishedEventHandler( string objectid );

    /// <summary>クリックオブジェクト種類</summary> 
    enum ClickObject
    {
      /// <summary>
      /// ALBUM stands for either top list; TRACK for the track list; Delete chooses album or track
      /// deletion from it.
      /// </summary>
      ALBUM,                   // アルバムリスト
      TRACK,                   // トラックリスト
    };

    #endregion

    #region << 上部アルバムリスト 操作 >>

    /// <summary>
    /// 取り込み済みアルバム一覧の更新
    /// </summary>
    private void UpdateImportDisc()
    {
      // The disc list is re-read, then the imported albums are filtered by ObjectClassID and
      // sorted by Title1 ascending.
      MLibV.Reading( ObjectClass.Disc );

      FilterOperation FilterOp_Disc  = new FilterOperation( Property.ObjectClassID,
                                                            Operator.Equal,
                                                            300 );
      SortOperation   SortOp_Disc    = new SortOperation( Property.Title1,        true );

      // The result is cast to DiscCollection and replaces the previous filtered list.
      ImportDisc   = (DiscCollection)MLibV.AllDiscs.GetFilterCollection(FilterOp_Disc, SortOp_Disc);

      // SelectAlbum is reset to 0 when out of range: 5 albums with SelectAlbum 5 gives 0, and an
      // empty list also gives 0.
      if( ImportDisc.Count <= SelectAlbum )
      {
        SelectAlbum = 0;
      }
    }

    /// <summary>
    /// トップアルバム操作　アルバムが選択されたイベント
    /// </summary>
    private void AlbumListMan_AlbumSelect(object sender, TopAlbumList.AlbumSelectEventArgs e )
    {
      // Selections are ignored while a delete runs.
      if( !CanOperation ) return;

      // The filtered list is rebuilt first so SelectNum, a 1-based line, indexes the current sort
      // order.
      UpdateImportDisc();

      MLibV.CurrentTracks = (TrackCollection)ImportDisc[e.SelectNum-1].ChildItems;
      Album_Track_Show( e.SelectNum );
      if( false == ImportingF )
      {
        OnSelectLine( new SelectDiscEventArgs( (TrackCollection)ImportDisc[e.SelectNum - 1].ChildItems, tabView.OnTab, ImportDisc[e.SelectNum - 1].Title1 ) );
      }
      // The ObjectID is stored so AlbumDelete finds this album by ID.
      AlbumSelLineID = ImportDisc[e.SelectNum-1].ObjectID;
    }

    #endregion

    #region << 上部アーティストリスト 操作 >>

    /// <summary>
    /// トップアーティスト操作　アーティストが選択されたイベント
    /// </summary>
    private void ArtistListMan_ArtistSelect(object sender, TopArtistList.ArtistSelectEventArgs e )
    {
      // Artists are indexed directly in MLibV.AllArtists with the 1-based line minus one; no
      // filtered copy is used.
      if( !CanOperation ) return;

      MLibV.CurrentTracks = (TrackCollection)MLibV.AllArtists[e.SelectNum-1].ChildItems;
      Artist_Track_Show( e.SelectNum );
      if( false == ImportingF )
      {
        OnSelectLine( new SelectDiscEventArgs( (TrackCollection)MLibV.AllArtists[e.SelectNum - 1].ChildItems, tabView.OnTab, MLibV.AllArtists[e.SelectNum - 1].Name ) );
      }
    }
    #endregion

    #region << 共通処理 >>

    /// <summary>
    /// 選択状態
    /// </summary>
    private void Panel_Enter(object sender, EventArgs e)
    {
      // When no part of the panel holds focus, the top list is treated as last clicked.
      if( !TopPanel.ContainsFocus && !DownPanel.ContainsFocus && !PropertyPanel.ContainsFocus )
      {
        LastClickObj = ClickObject.ALBUM;
      }
      // The property list takes part in tab order only while the base class shows the property
      // part; this is left alone while the list itself has focus.
      if( false == ProListView.ContainsFocus )
      {
        if( false == PropertyDispF )
        {
          ProListView.TabStop = false;
          ProSclView.TabStop  = false;
        }
        else
        {
          ProListView.TabStop = true;
          ProSclView.TabStop  = true;
        }
      }
      // The field is written directly because the ActiveF setter calls Panel_Enter, which would
      // loop.
      activeF = true;
      TopPanel.Invalidate();
      SingleBtn.ActiveF = true;
      SingleBtn.Invalidate();
      PropertyPanel.Invalidate();
    }

    /// <summary>
    /// 操作パネルを確定からはずした直後の処理
    /// </summary>
    private void Panel_Leave(object sender, EventArgs e)
    {
      // The field is written directly for the same reason as in Panel_Enter.
      activeF = false;
      TopPanel.Invalidate();

      SingleBtn.ActiveF = false;
      SingleBtn.Invalidate();

      PropertyPanel.Invalidate();

      // Leaving clears every track selection, so no stale selection remains for a later play or
      // delete.
      DownListView.SetAllLineStatus( MnListView.MaskSelect, false );
    }

    /// <summary>
    /// アルバムトラックを更新
    /// </summary>
    private void Album_Track_Show( int e )
    {
      // e is a 1-based line; nothing happens when the filtered list is empty.
      if( ImportDisc.Count > 0 )
      {
        // 当選択曲情報の項目編集を確定させる
        DownListView.EditFinishEnd();

        // The album's child collection becomes the track list source, followed by the usual reset
        // of the last click, property list and sort bar.
        DownListMan.CurrentTracks= (TrackCollection)ImportDisc[e - 1].ChildItems;
        DownListMan.InitData();
        LastClickTrack = 0;
        ProListMan.InitData();
        // 楽曲数ボタンは選択が切り替わったときには"ニュートラル"になるように
        SingleBtn.SortStatus = MnControl.MnSingleBarBtn.SortBtnStatus.NOMAL;
      }
    }
      
    /// <summary>
    /// アーティストトラックを更新
    /// </summary>
    private void Artist_Track_Show(int e)
    {
      // The artist version checks MLibV.AllArtists instead of ImportDisc and indexes it with e −
      // 1.
      if( MLibV.AllArtists.Count > 0 )
      {
        // 当選択曲情報の項目編集を確定させる
        DownListView.EditFinishEnd();

        // The artist's child collection becomes the track list source, with the same resets as for
        // albums.
        DownListMan.CurrentTracks= (TrackCollection)MLibV.AllArtists[e - 1].ChildItems;
        DownListMan.InitData();
        LastClickTrack = 0;
        ProListMan.InitData();
        // 楽曲数ボタンは選択が切り替わったときには"ニュートラル"になるように
        SingleBtn.SortStatus = MnControl.MnSingleBarBtn.SortBtnStatus.NOMAL;
      }
    }

    #endregion

    #region << 削除処理 >>
    /// <summary>
    /// メニューの削除
    /// </summary>
    public void Delete()
    {
      // Deletes run only while this panel is active.
      if( !activeF )
      {
        return;
      }

      //コントロールのテキストエディット中フラグが立っていたらdeleteさせない
      if( AlbumList.TextEditing )
      {
        return;
      }
      if( ArtistList.TextEditing )
      {
        return;
      }
      if( DownListView.TextEditing )
      {
        return;
      }
      // On the album tab the last clicked list decides: ALBUM deletes the selected album, TRACK
      // the selected tracks.
      if( TabID.ALBUM == ( TabID )tabView.OnTab )
      {
        if( ClickObject.ALBUM == LastClickObj )
        {
          AlbumDelete();
        }
        else
        {
          TrackDelete();
        }
        // 削除後にライブラリ容量とHDD残量を更新する
        CulcTotalData();
      }
      else
      {
        // On the artist tab nothing is deleted; a warning is shown, chosen by which list was
        // clicked last.
        string ClickObjectString;
        if( ClickObject.ALBUM == LastClickObj )
        {
          ClickObjectString = MnResource.GetString( "MusicLib_Err22" );
        }
        else
        {
          ClickObjectString = MnResource.GetString( "MusicLib_Err26" );
        }
        MessageBoxDlg MessageDlg = new MessageBoxDlg(
                       WARNINGTITLE,
                       ClickObjectString, "W", DialogResult.OK, "", DialogResult.OK, OKBTN );
        MessageDlg.ShowDialog();
        // The Trash button is set back to its normal look after the warning.
        TrashBtn.ButtonStatus = MnButton.BtnStatus.Normal;
      }
    }

    /// <summary>
    /// アルバムディレクトリの削除
    /// </summary>
    private void AlbumDelete()
    {
      // Nothing is deleted before the filtered album list exists.
      if( null == ImportDisc )
      {
        return;
      }

      // Edits are closed before the import check.
      AllListEditFinish();

      // Albums cannot be deleted during an import.
      if( ImportingF )
      {
        return;
      }

      if( ImportDisc.Count == 0 )
      {
        return;
      }
      // The confirm dialog returns OK or Cancel; Cancel resets the Trash button and stops here.
      MessageBoxDlg MessageDlg = new MessageBoxDlg(
                     INFOTITLE,
                     MnResource.GetString( "MusicLib_DeleteAlbum" ), "I", DialogResult.OK, OKBTN, DialogResult.Cancel, CANCELBTN );
      DialogResult messageResult = MessageDlg.ShowDialog();
      if( DialogResult.Cancel == messageResult )
      {
        TrashBtn.ButtonStatus = MnButton.BtnStatus.Normal;
        return;
      }

      // An AlbumSelLineID of 0 means no album has been chosen, and nothing is deleted.
      if( 0   != AlbumSelLineID )
      {
        // The album is looked up by ObjectID in the full disc list.
        ObjectItem OItem    = MLibV.AllDiscs.GetItemFromObjectID( AlbumSelLineID );
        TrackCollection discTracks = (TrackCollection)OItem.ChildItems;
        bool ChgF = false;
        // If any of its tracks has a status other than Intermediate, playback is stopped; the loop
        // ends at the first successful stop, which also raises PlayStop.
        for( int i=0; i<discTracks.Count; i++ )
        {
          if( discTracks[i].Status != PlayStatus.Intermediate )
          {
            ChgF = MLibV.StopClick();
            if( true == ChgF )
            {
              OnPlayStop( new PlayStopEventArgs() );
              break;
            }
          }
        }
        
        //処理時間がかかる可能性のある削除処理のAsyncProcイベントの登録
        ImportDisc.AsyncProcEvent += new AsyncProcEventHandler(ObjCollect_AsyncProc);

        // The handler is added to the collection; this panel is passed to BeginAsyncProc, and
        // ObjCollect_AsyncProc acts only when the callback's sender equals this panel.
        int[] DeleteLines = new int[1];
        DeleteLines[0] = AlbumSelLineID;
        // Order matters: begin the async job, start the delete, then block in the modal dialog
        // until the finished callback closes it and stores AsyncError.
        ImportDisc.BeginAsyncProc((object)this);
        ImportDisc.DeleteItemsFromObjectID( DeleteLines );
        ExecDlgModalOpen();
        // After the dialog closes, the filtered list and all list managers are rebuilt.
        UpdateImportDisc();
        ArtistListMan.InitData();
        AlbumListMan.InitData();
        DownListMan.ClearData();
        ProListMan.InitData();
        if( ImportDisc.Count > 0 )
        {
          // The first remaining album is selected and announced; with none left an empty selection
          // is sent.
          OnSelectLine( new SelectDiscEventArgs( (TrackCollection)ImportDisc[0].ChildItems, tabView.OnTab, ImportDisc[0].Title1 ) );
          AlbumSelLineID  = ImportDisc[0].ObjectID;
          SelectAlbum    = 0;
          MLibV.CurrentTracks   = (TrackCollection)ImportDisc[0].ChildItems;
          DownListMan.CurrentTracks     = MLibV.CurrentTracks;
        }
        else
        {
          OnSelectLine( new SelectDiscEventArgs( null, tabView.OnTab, " " ) );
        }
      }
      // The Trash button is reset whether or not a delete took place.
      TrashBtn.ButtonStatus = MnButton.BtnStatus.Normal;
    }

    /// <summary>
    /// 楽曲の削除
    /// </summary>
    private void TrackDelete()
    {
      // Edits are closed first; the tracks removed are the ones selected in the track list.
      AllListEditFinish();

      if( MLibV.AllDiscs.Count > 0 )
      {
        //何かを選択して実行
        int ID = ImportDisc[SelectAlbum].ObjectID;
        if( 0 !=  ID )
        {
          bool ChgF = false;
          ObjectItem OItem    = MLibV.AllDiscs.GetItemFromObjectID( ID );
          TrackCollection discTracks = (TrackCollection)OItem.ChildItems;
          // Here the collection's own Status decides whether playback is stopped, and PlayStop is
          // raised only on a successful stop.
          if( PlayStatus.Intermediate != discTracks.Status )
          {
            ChgF = MLibV.StopClick();
            if( true == ChgF )
            {
              OnPlayStop( new PlayStopEventArgs() );
            }
          }
          ArrayList DeleteLines;
          DownListView.GetSelectline( out DeleteLines );

          // The selected line values are copied into an int array, the form DeleteItems takes.
          int[] DeleteNo    = new int[DeleteLines.Count];
          for( int i=0; i<DeleteLines.Count; i++)
          {
            DeleteNo[i] = (int)DeleteLines[i];
          }

          //処理時間がかかる可能性のある削除処理のAsyncProcイベントの登録
          discTracks.AsyncProcEvent += new AsyncProcEventHandler(ObjCollect_AsyncProc);
          // The same async pattern as AlbumDelete: handler, BeginAsyncProc, delete, then the
          // blocking modal dialog.
          discTracks.BeginAsyncProc((object)this);
          discTracks.DeleteItems( DeleteNo );
          ExecDlgModalOpen();

          // After the dialog closes, the album's collection is shown again, and the album list is
          // reset so its track counts update.
          MLibV.CurrentTracks   = discTracks;
          DownListMan.CurrentTracks     = MLibV.CurrentTracks;
          DownListMan.InitData();
          LastClickTrack = 0;
          UpdateImportDisc();
          //リスト内容を全て更新
          AlbumListMan.ResetAlbumData();
          ProListMan.InitData();

          // 楽曲数ボタンは選択が切り替わったときには"ニュートラル"になるように
          SingleBtn.SortStatus = MnControl.MnSingleBarBtn.SortBtnStatus.NOMAL;
        }
      }
    }


    /// <summary>
    /// PlayStopイベント
    /// </summary>
    private void OnPlayStop( PlayStopEventArgs e)
    {
      // PlayStop is raised whenever this panel stops playback before a delete or when it is
      // hidden.
      if (PlayStop  != null)
      {
        PlayStop( this, e );
      }
    }

    /// <summary>
    /// PlayStopイベント
    /// </summary>
    public event PlayStopEventHandler PlayStop;

    /// <summary>
    /// PlayStopイベントハンドラ
    /// </summary>
    public delegate void PlayStopEventHandler( object sender, PlayStopEventArgs e );

    /// <summary>
    /// PlayStopイベント引数
    /// </summary>
    public class PlayStopEventArgs : EventArgs
    {
      /// <summary>
      /// PlayStopイベントアーギュメント引数コンストラクタ
      /// </summary>
      public PlayStopEventArgs( )
      {
      }
    }

    #endregion

    #region << リスト　タイトルテキスト変更イベント >>

    /// <summary>
    /// アルバムリストコントロール　ListTextChangeイベント
    /// リストのCell数値変更シーケンス
    /// </summary>
    private void AlbumList_ListTextChange( object sender, MnListView.ListTextChangeEventArgs e )
    {
      // リネーム前にIDを取得しておく必要がある。再ソートされてしまうため。
      int DiscID            = (int)AlbumList.items[e.Line-1].data;
      // The ObjectID stored in the line's data is used to find the disc in the full list.
      ObjectItem objItem    = MLibV.AllDiscs.GetItemFromObjectID( DiscID );

      if( null != objItem )
      {
        // The title is changed and saved, then the filtered list is rebuilt in the new sort order.
        objItem.Title1    = e.ModText;
        MLibV.AllDiscs.Update();
        UpdateImportDisc();
      }
      // The disc is fetched again after the update, and its stored title is written into the
      // edited cell.
      objItem    = MLibV.AllDiscs.GetItemFromObjectID( DiscID );

      if( null != objItem )
      {
        MnListView.MNLD_String MNLD_ALBUM = (MnListView.MNLD_String)( AlbumList.items[e.Line-1].subitems[e.Column] );
        MNLD_ALBUM.text1     = objItem.Title1;
      }
      // テキスト変更前のライン
      int BeforeLastTopLineNo = AlbumList.TopLine;

      // The top line is kept so the list scrolls back to the same place after being rebuilt.
      AlbumListMan.ResetAlbumData();

      AlbumList.Invalidate();

      // 選択位置を"リネームアルバム"行に変更
      if( ImportDisc.Count > 0 )
      {
        // After re-sorting the renamed album can move, so its new line is found by ID and becomes
        // the selection.
        int DiscIndex = AlbumListMan.GetLineNoFromID( DiscID );
        AlbumList.SetLineStatus( DiscIndex,    MnListView.MaskSelect, true );
        AlbumList.SetFocusByLine( DiscIndex );

        SelectAlbum    = DiscIndex-1;                 // アルバムの選択位置を保存
        MLibV.CurrentTracks   = (TrackCollection)ImportDisc[SelectAlbum].ChildItems;
        DownListMan.CurrentTracks     = (TrackCollection)ImportDisc[SelectAlbum].ChildItems;
      }
      // The saved top line is restored, so the view does not jump after the rename.
      AlbumListScl.VsclBar.TopLine = BeforeLastTopLineNo;

      // 再描画しなおす
      DownListMan.InitData();
      // The track and property lists are rebuilt, and the sort bar returns to neutral.
      LastClickTrack = 0;

      ProListMan.InitData();

      // 楽曲数ボタンは選択が切り替わったときには"ニュートラル"になるように
      SingleBtn.SortStatus = MnControl.MnSingleBarBtn.SortBtnStatus.NOMAL;
    }
    
    /// <summary>
    /// アーティストリストコントロール　ListTextChangeイベント
    /// "リストリネーム"が行われた場合のシーケンス
    /// </summary>
    private void ArtistList_ListTextChange( object sender, MnListView.ListTextChangeEventArgs e )
    {
      // Artists are looked up by line position, renamed and saved.
      GroupObjectItem Group = MLibV.AllArtists[e.Line-1];

      if( null != Group )
      {
        Group.Name       = e.ModText;
        MLibV.AllArtists.Update();
      }
      //リストを再描画しないとindex取れない
      Group = MLibV.AllArtists[e.Line-1];
      if( null != Group )
      {
        MnListView.MNLD_String MNLD_ARTIST = (MnListView.MNLD_String)( ArtistList.items[e.Line-1].subitems[e.Column] );
        MNLD_ARTIST.text1     = Group.Name;
      }
      // テキスト変更前のライン
      int BeforeLastTopLineNo = ArtistList.TopLine;

      // Artists are re-read and the list rebuilt; the renamed artist is then found by its new
      // name.
      MLibV.Reading( ObjectClass.Artist );
      ArtistListMan.ResetArtistData();

      ArtistList.Invalidate();
 
      // GetLineNoFromName returns a 1-based line; with duplicate names, whichever line it finds
      // gets the selection.
      int ArtistSelect = ArtistListMan.GetLineNoFromName( e.ModText );
      ArtistList.SetLineStatus( ArtistSelect,    MnListView.MaskSelect, true );
      ArtistList.SetFocusByLine( ArtistSelect );
      ArtistListScl.VsclBar.TopLine = BeforeLastTopLineNo;

      // アーティストの選択位置を保存
      SelectArtist = ArtistSelect-1;
      // The renamed artist's tracks become the current collection for MLibV and the track list.
      MLibV.CurrentTracks       = (TrackCollection)MLibV.AllArtists[SelectArtist].ChildItems;
      DownListMan.CurrentTracks         = (TrackCollection)MLibV.AllArtists[SelectArtist].ChildItems;

      // 再描画しなおす
      DownListMan.InitData();
      // The track and property lists are rebuilt, and the sort bar returns to neutral.
      LastClickTrack = 0;

      ProListMan.InitData();

      // 楽曲数ボタンは選択が切り替わったときには"ニュートラル"になるように
      SingleBtn.SortStatus = MnControl.MnSingleBarBtn.SortBtnStatus.NOMAL;
    }
    #endregion

    #region for 転送後に再生ランプを更新するためのみ
    /// <summary>
    /// RegistStatus > AddSuccess
    /// </summary>
    private void MLibV_StatusChg(object sender, MLibVirtual.StatusChgEventArgs e)
    {
      // Status events can come from another thread, so the handler is re-run on TopPanel's thread.
      if( TopPanel.InvokeRequired )
      {
        TopPanel.Invoke( new MLibVirtual.StatusChgEventHandler(MLibV_StatusChg),
                         new object[]{ sender, e } );
        return;
      }

      // 非表示のときは何もしない
      if( !Visible )
      {
        // Hidden panels ignore status changes.
        return;
      }
      // The play status lamps of the track list are refreshed first.
      DownListMan.ResetStatus();

      if( null != DownListMan.CurrentTracks )
      {
        if( PlayStatus.Intermediate != DownListMan.CurrentTracks.Status )
        {
          if( PlayStatus.Intermediate != DownListMan.CurrentTracks.Status )
          {
            DownListView.SetFocusByLine_Focus( MLibV.CurrentTracks.CurrentTrack+1 );
          }
        }
      }
    }

    #endregion

    #region << トラックの再生処理を行う >>
    /// <summary>
    /// ダウンリストダブルクリックイベント
    /// </summary>
    private void DownListView_DoubleClick( object sender, MnListView.LineSelectEventArgs e )
    {
      // Double clicks are ignored while a delete runs.
      if( !CanOperation )
      {
        return;
      }

      // StopRequest goes out first so the player screen stops, then the click is handled as PlayD
      // through RunButtonClick with its own checks.
      OnStopRequest( new EventArgs() );

      // Only the button name is set; the Play path does not read the button state.
      RunBtnPanel.BtnClickEventArgs BtnEventArgs = new RunBtnPanel.BtnClickEventArgs( "PlayD" );
      RunButtonClick( this, BtnEventArgs );
    }
    #endregion

    #region << コールバック関連の処理 >>
    /// <summary>
    /// プレイヤ画面に再生中停止イベントを送るイベント イベントのデリゲート
    /// </summary>
    public delegate void StopRequestEventHandler( object sender, System.EventArgs e );

    /// <summary>
    /// プレイヤ画面再生停止イベント
    /// </summary>
    public event StopRequestEventHandler StopRequest;

    /// <summary>
    /// プレイヤ画面に再生中停止イベントを送るイベントのメソッド
    /// </summary>
    private void OnStopRequest( EventArgs e)
    {
      // StopRequest carries plain EventArgs.
      if (StopRequest != null)
      {
        StopRequest( this, e );
      }
    }

    /////////////////////////////////////////////////////////////////////////////

    /// <summary>アルバムもしくはアーティスト選択情報</summary>
    public class SelectDiscEventArgs : EventArgs
    {
      /// <summary>選択ディスク</summary>
      private TrackCollection Disc;
      /// <summary>アクティブタブ</summary>
      private int             PATabNum;
      /// <summary>アルバム名</summary>
      private string          albumname;

      /// <summary>選択情報引数コンストラクタ</summary>
      public SelectDiscEventArgs( TrackCollection selDisc, int tabnum, string _AlbumName )
      {
        // Holds the selected track collection, active tab index and display name; empty selections
        // use null and a single space.
        Disc      = selDisc;
        PATabNum  = tabnum;
        albumname = _AlbumName;
      }
      /// <summary>選択ディスク取得設定</summary>
      public TrackCollection disc
      {
        get{return Disc;}set{Disc=value;}
      }
      /// <summary>アクティブタブ取得設定</summary>
      public int ActiveTab
      {
        get{return PATabNum;}set{PATabNum=value;}
      }
      /// <summary>アルバム名取得設定</summary>
      public string AlbumName
      {
        get{return albumname;}set{albumname=value;}
      }
    }
    /// <summary>アルバムもしくはアーティスト選択イベントハンドラ</summary>
    public delegate void SelectDiscEventHandler( object sender, SelectDiscEventArgs e );

    /// <summary>タブ切り替え情報</summary>
    public class TabChangeEventArgs : EventArgs
    {
      /// <summary>タブ番号</summary>
      private int tabindex;

      /// <summary>タブ切り替え情報引数コンストラクタ</summary>
      public TabChangeEventArgs( int index )
      {
        // Only the tab index is carried.
        Tabindex = index;
      }
      /// <summary>タブ番号取得設定</summary>
      public int Tabindex
      {
        get{return tabindex;}set{tabindex=value;}
      }
    }
    /// <summary>タブ切り替えイベントハンドラ</summary>
    public delegate void TabChangeEventHandler( object sender, TabChangeEventArgs e );

    /// <summary>ドラッグドロップ情報</summary>
    public class DropEventArgs:EventArgs
    {
      /// <summary>ドラッグ情報文字列</summary>
      ArrayList  dragdata = new ArrayList();
      /// <summary>選択アルバム</summary>
      TrackCollection   hddalbum;
      /// <summary>Onタブ</summary>
      int        ontab;
      /// <summary>アルバム名</summary>
      string     albumname;

      /// <summary>ドラッグドロップ情報引数コンストラクタ</summary>
      public DropEventArgs(ArrayList _DragData,TrackCollection _HddAlbum,int _OnTab,string _AlbumName)
      {
        // The constructor replaces the list created by the field initializer with the caller's
        // list.
        dragdata   = _DragData;
        hddalbum   = _HddAlbum;
        ontab      = _OnTab;
        albumname  = _AlbumName;
      }
      /// <summary>ドラッグドロップ情報取得設定</summary>
      public ArrayList  DragData
      {
        get{return dragdata;}set{dragdata=value;}
      }// プロパティ　ドラッグドロップ情報終了
      /// <summary>選択アルバム取得設定</summary>
      public TrackCollection  HddAlbum
      {
        get{return hddalbum;}set{hddalbum=value;}
      }// プロパティ　選択アルバム終了
      /// <summary>アクティブタブ取得設定</summary>
      public int  OnTab
      {
        get{return ontab;}set{ontab=value;}
      }// プロパティ　アクティブタブ終了
      /// <summary>アルバム名取得設定</summary>
      public string AlbumName
      {
        get{return albumname;}set{albumname=value;}
      }// プロパティ　アルバム名終了
    }// クラスDropEventArgs終了
    /// <summary>ドラッグドロップイベントハンドラ</summary> 
    public delegate void DropEventHandler(object sender, DropEventArgs e);

    #endregion

    /// <summary>選択タブ種類</summary> 
    enum TabID
    {
      /// <summary>
      /// The numeric values 0 and 1 match the tab positions and the TabObj order set in the
      /// constructor.
      /// </summary>
      ALBUM,                   // アルバム
      ARTIST,                  // アーティスト
    };

    #region << ドラッグドロップ処理 >>

    /// <summary>
    /// Artistリスト ドラッグ＆ドロップイベント
    /// </summary>
    private void ArtistList_ListDrop(object sender, MnControl.MnListView.ListDropEventArgs e)
    {
    }

    /// <summary>
    /// Album リスト ドラッグ＆ドロップイベント
    /// </summary>
    private void AlbumList_ListDrop(object sender, MnControl.MnListView.ListDropEventArgs e)
    {
    }

    /// <summary>
    /// ドラッグ＆ドロップイベント
    /// </summary>
    private void OnDrop( DropEventArgs e)
    {
      // Drop is raised only if a handler is attached.
      if (Drop != null)
      {
        Drop( this, e );
      }
    }

    /// <summary>
    /// ドラッグ＆ドロップイベント
    /// </summary>
    public event DropEventHandler Drop;

    #endregion

    #region << アルバム選択取得処理 >>

    /// <summary>
    /// アクティブがどのスライドパネルにあるかを取得するフラグ   
    /// </summary>
    public bool ActiveF
    {
      get
      {
        // The getter returns the backing field set by this setter or by Panel_Enter and
        // Panel_Leave.
        return activeF;
      }
      set
      {
        // On activation, the list for the current tab gets focus unless the down part already
        // holds it, then Panel_Enter runs; on deactivation, Panel_Leave runs.
        activeF = value;
        if( activeF )
        {
          if( !DownPanel.ContainsFocus )
          {
            switch( (TabID)tabView.OnTab )
            {
            case TabID.ALBUM:
              AlbumList.Focus();
              break;
            case TabID.ARTIST:
              ArtistList.Focus();
              break;
            }
          }
          Panel_Enter( this, new EventArgs() );
        }
        else
        {
          Panel_Leave( this, new EventArgs() );
        }
        // Redrawing switches the title bars between their active and inactive images.
        Invalidate();
      }
    }

    /// <summary>
    /// Panel_Enter and Panel_Leave write this field directly to avoid calling the setter again.
    /// </summary>
    private bool activeF;

    /// <summary>処理中ダイアログを閉じる処理の別スレッド呼び出し用デリゲート</summary>
    private delegate void InvokeHandlerExecDlgModalClose();
    #endregion

    #region << 表示切替 >>
    /// <summary>
    /// 非表示のときにハードディスクキャンバスが操作に反応しないように。
    /// </summary>
    public override bool Visible
    {
      get
      {
        // The getter returns the base value.
        return base.Visible;
      }
      set
      {
        // 表示から非表示になっているときはフォーカス位置を消す；（先にステータス消すとフォーカスセット時に点灯してしまうため）
        if( false == value )
        {
          // On hide, edits are closed and playback is stopped; with no current collection the
          // panel is hidden without stopping.
          AllListEditFinish();
          // 非表示になったら再生停止
          if( null == MLibV.CurrentTracks )
          {
            base.Visible = value;
            return;
          }

          // PlayStop is raised only if StopClick reported a change.
          bool ChgF = MLibV.StopClick();
          if( true == ChgF )
          {
            OnPlayStop( new PlayStopEventArgs() );
          }
        }
        // 表示に変わったときに今の状況を再描画
        else
        {
          // On show, the lists are rebuilt for the current tab and the stored selection is
          // restored before base.Visible makes the panel visible.
          AllListEditFinish();
          if(  (int)TabID.ALBUM == tabView.OnTab )
          {
            UpdateImportDisc();
            AlbumListMan.ResetAlbumData();
            AlbumList.Invalidate();
            if( MLibV.AllDiscs.Count > 0 )
            {
              if( ImportDisc.Count > 0 )
              {
                // An out-of-range SelectAlbum is set back to 0 before it is used.
                if( SelectAlbum >= ImportDisc.Count )
                {
                  SelectAlbum    = 0;
                }
                MLibV.CurrentTracks = (TrackCollection)ImportDisc[SelectAlbum].ChildItems;
                DownListMan.CurrentTracks     = (TrackCollection)ImportDisc[SelectAlbum].ChildItems;

                AlbumList.SetLineStatus( SelectAlbum+1, MnListView.MaskSelect, true );
                AlbumList.SetFocusByLine( SelectAlbum+1 );

                if( false == ImportingF )
                {
                  OnSelectLine( new SelectDiscEventArgs( (TrackCollection)ImportDisc[SelectAlbum].ChildItems, tabView.OnTab, ImportDisc[SelectAlbum].Title1 ) );
                }
              }
              else
              {
                // With albums present but none in the filtered list, an empty selection is sent
                // and the current tracks are cleared.
                OnSelectLine( new SelectDiscEventArgs( null, tabView.OnTab, " " ) );
                MLibV.CurrentTracks = null;
                DownListMan.ClearData();
                DownListMan.CurrentTracks     = null;
              }
            }
            else
            {
              OnSelectLine( new SelectDiscEventArgs( null, tabView.OnTab, " " ) );
              // With no discs ImportDisc becomes null; AlbumDelete, GetSelectionDisk and
              // GetSelectionDiskName check for that.
              ImportDisc = null;
              DownListMan.ClearData();
              DownListMan.CurrentTracks     = null;

              MLibV.CurrentTracks = null;
            }
          }
          else
          {
            MLibV.Reading( ObjectClass.Artist );
            ArtistListMan.ResetArtistData();
            ArtistList.Invalidate();
            if( MLibV.AllArtists.Count > 0 )
            {
              // SelectArtist is reset to 0 when the artist list has shrunk.
              if( MLibV.AllArtists.Count <= SelectArtist )
              {
                SelectArtist = 0;
              }
              MLibV.CurrentTracks   = (TrackCollection)MLibV.AllArtists[SelectArtist].ChildItems;
              DownListMan.CurrentTracks     = (TrackCollection)MLibV.AllArtists[SelectArtist].ChildItems;

              ArtistList.SetLineStatus( SelectArtist+1, MnListView.MaskSelect, true );
              ArtistList.SetFocusByLine( SelectArtist+1 );

              if( false == ImportingF )
              {
                OnSelectLine( new SelectDiscEventArgs( (TrackCollection)MLibV.AllArtists[SelectArtist].ChildItems, tabView.OnTab, MLibV.AllArtists[SelectArtist].Name ) );
              }
            }
            else
            {
              // With no artists, an empty selection is sent and the current tracks are cleared.
              OnSelectLine( new SelectDiscEventArgs( null, tabView.OnTab, " " ) );
              DownListMan.ClearData();
              DownListMan.CurrentTracks     = null;

              MLibV.CurrentTracks           = null;
            }
          }
          // Showing the panel resets the track and property lists and the sort bar, then
          // recomputes the size figures.
          DownListMan.InitData();
          LastClickTrack = 0;

          ProListMan.InitData();

          // 楽曲数ボタンは選択が切り替わったときには"ニュートラル"になるように
          SingleBtn.SortStatus = MnControl.MnSingleBarBtn.SortBtnStatus.NOMAL;
          CulcTotalData();
        }
        // base.Visible is set last in both directions.
        base.Visible = value;
      }
    }
    #endregion
    #region << 操作可否 >>
    /// <summary>
    /// 取り込み中にcanOpをfalseでメニューダイアログ等の操作を拒否しておく
    /// </summary>
    private bool canOperation = true;

    /// <summary>
    /// 取り込み中にcanOpをfalseでメニューダイアログ等の操作を拒否しておく
    /// </summary>
    public bool CanOperation
    {
      get
      {
        // A plain flag: the dialog helpers clear it while an async job runs, and the UI handlers
        // return early while it is false.
        return canOperation;
      }
      set
      {
        canOperation = value;
      }
    }

    /// <summary>
    /// 現在のトラックコレクション
    /// </summary>
    public TrackCollection TrackNo
    {
      get
      {
        // Returns the collection MLibV currently holds, which may be null.
        return MLibV.CurrentTracks;
      }
    }
    #endregion
    #region << 処理中ダイアログ制御処理 >>

    /// <summary>非同期コールバックダイアログ表示系の処理</summary>
    private void ExecDlgOpen()
    {
      // A non-modal version: input is blocked and the animation dialog brought to the front;
      // ExecDlgClose undoes both.
      CanOperation = false;
      Exedlg.ShowAnimetionDlg();
      Exedlg.BringToFront();
    }

    /// <summary>非同期コールバック完了系の処理</summary>
    private void ExecDlgClose()
    {
      // The dialog is closed before operations are allowed again.
      Exedlg.CloseAnimetionDlg();
      CanOperation = true;
    }

    /// <summary>非同期コールバックダイアログ表示系の処理モーダル版</summary>
    private void ExecDlgModalOpen()
    {
      // ShowDialog blocks here until ExecDlgModalClose closes the dialog from the finished
      // callback; AsyncError, stored by that callback, is read afterwards.
      CanOperation = false;

      Exedlg.ShowDialog();

      MessageBoxDlg MessageDlg;

      // Only four error codes produce a warning, each with its own resource text; any other result
      // is silent.
      switch( AsyncError )
      {
        case ErrorCode.NowPlaying ://デリートのみ
          string ErrMessage7;

          ErrMessage7 = MnResource.GetString( "MusicLib_Err7" );
          MessageDlg = new MessageBoxDlg(
                           WARNINGTITLE, ErrMessage7, "W", DialogResult.OK, "", DialogResult.OK, OKBTN );
          MessageDlg.ShowDialog();
          break;
        case ErrorCode.NowRipping://シーケンスのみ
          string ErrMessage8;

          ErrMessage8 = MnResource.GetString( "MusicLib_Err8" );
          MessageDlg = new MessageBoxDlg(
                           WARNINGTITLE, ErrMessage8, "W", DialogResult.OK, "", DialogResult.OK, OKBTN );
          MessageDlg.ShowDialog();
          break;
        case ErrorCode.NotDeleteTrackOfAutoImport :
          string ErrMessageStop;

          ErrMessageStop = MnResource.GetString( "AutoImportWarning" );
          MessageDlg = new MessageBoxDlg(
                           WARNINGTITLE, ErrMessageStop, "W", DialogResult.OK, "", DialogResult.OK, OKBTN );
          MessageDlg.ShowDialog();
          break;
        case ErrorCode.NotDeleteDiscOfAutoImport :
          string ErrMessageGood;

          ErrMessageGood = MnResource.GetString( "AutoImportWarning2" );
          MessageDlg = new MessageBoxDlg(
                           WARNINGTITLE, ErrMessageGood, "W", DialogResult.OK, "", DialogResult.OK, OKBTN );
          MessageDlg.ShowDialog();
          break;
        //上記以外なら何も表示しない
        default :
          break;
      }
    }

    /// <summary>非同期コールバック完了系の処理</summary>
    private void ExecDlgModalClose()
    {
      // 別スレッドから呼ばれた場合はダイアログのスレッドで実行する
      if( Exedlg.InvokeRequired )
      {
        // Called from the callback thread, the method re-runs itself on the dialog's thread.
        Exedlg.Invoke( new InvokeHandlerExecDlgModalClose(
                       ExecDlgModalClose ) );
        return;
      }

      //Stop処理して非同期コールバック中にModalが上がってなかったときに
      //非同期終了来たらダイアログ上がってこないでExeStopdlgが
      //CanOperation=falseで残るので、非同期終了の時に必ずClose処理する。
      if( AsyncStopProcF == false )
      {
        // ダイアログが表示されるまで少し待つ
        for( int i=0; Exedlg.Visible == false && i < 10; i++ )
        {
          // Waits up to 10 × 100 ms = 1 s for the dialog to appear, because the job can finish
          // before ShowDialog has shown it; if it never appears within that time, no Close is
          // issued.
          System.Threading.Thread.Sleep( 100 );
        }

        if( Exedlg.Visible == true )
        {
          Exedlg.Close();
        }
      }

      //CanOperation = trueはExedlg.Close()の後にする。
      CanOperation = true;
    }

    /// <summary>停止付き非同期コールバックダイアログ表示系の処理モーダル版</summary>
    private void ExecDlgModalStopOpen()
    {
      // With the stop dialog, DialogResult.OK counts as a request to abort the running job.
      CanOperation = false;

      //StopダイアログはOKの場合Stop処理
      DialogResult AnswerDlg = ExeStopdlg.ShowDialog();
      if ( AnswerDlg == DialogResult.OK )
      {
        AsyncProcAbortF = true;
        if( AsyncProcCollect != null )
        {
          //停止処理を受け取ってから戻るまで同期待ち
          AsyncErrorSetEvent = new AutoResetEvent( false );
          AsyncErrorSetEvent.Reset();
          AsyncProcCollect.AbortAsyncProc();

          AsyncErrorSetEvent.WaitOne();
          // The event field is cleared after the wait, so later callbacks skip the Set call.
          AsyncErrorSetEvent = null;
        }
      }

      MessageBoxDlg MessageDlg;

      // The error messages match those of ExecDlgModalOpen.
      switch( AsyncError )
      {
        case ErrorCode.NowPlaying ://デリートのみ
          string ErrMessage7;

          ErrMessage7 = MnResource.GetString( "MusicLib_Err7" );
          MessageDlg = new MessageBoxDlg(
                           WARNINGTITLE, ErrMessage7, "W", DialogResult.OK, "", DialogResult.OK, OKBTN );
          MessageDlg.ShowDialog();
          break;
        case ErrorCode.NowRipping://シーケンスのみ
          string ErrMessage8;

          ErrMessage8 = MnResource.GetString( "MusicLib_Err8" );
          MessageDlg = new MessageBoxDlg(
                           WARNINGTITLE, ErrMessage8, "W", DialogResult.OK, "", DialogResult.OK, OKBTN );
          MessageDlg.ShowDialog();
          break;
        case ErrorCode.NotDeleteTrackOfAutoImport :
          string ErrMessageStop;

          ErrMessageStop = MnResource.GetString( "AutoImportWarning" );
          MessageDlg = new MessageBoxDlg(
                           WARNINGTITLE, ErrMessageStop, "W", DialogResult.OK, "", DialogResult.OK, OKBTN );
          MessageDlg.ShowDialog();
          break;
        case ErrorCode.NotDeleteDiscOfAutoImport :
          string ErrMessageGood;

          ErrMessageGood = MnResource.GetString( "AutoImportWarning2" );
          MessageDlg = new MessageBoxDlg(
                           WARNINGTITLE, ErrMessageGood, "W", DialogResult.OK, "", DialogResult.OK, OKBTN );
          MessageDlg.ShowDialog();
          break;
        //上記以外なら何も表示しない
        default :
          break;
      }
    }

    /// <summary>停止付き非同期コールバック完了系の処理モーダル版</summary>
    private void ExecDlgModalStopClose()
    {
      //Stopダイアログ表示中
      if( AsyncStopProcF == true && AsyncProcAbortF == false )
      {
        // ダイアログが表示されるまで少し待つ
        for( int i=0; ExeStopdlg.Visible == false && i < 10; i++ )
        {
          // Only while the stop dialog is showing and no abort was asked for, it waits up to 1 s
          // for the dialog to appear, then closes it.
          System.Threading.Thread.Sleep( 100 );
        }

        if( ExeStopdlg.Visible == true )
        {
          ExeStopdlg.Close();
        }
      }

      // Both flags are cleared and operations allowed again, ready for the next job.
      AsyncProcAbortF    = false;
      AsyncStopProcF     = false;
      CanOperation       = true;
    }

    /// <summary>トラックへのフォーカス移動時の処理確定用タイマイベント</summary>
    private void LineSelectTime_Tick(object sender, EventArgs e)
    {
      // The timer is stopped on its first tick, so it acts once per series of focus moves.
      LineSelectTime.Stop();

      // 早送りや直接入力移動で最後まで送られてしまったとき用の制御
      TrackCollection Tracks     = DownListMan.CurrentTracks;
      // The list may have changed or shrunk since the move, as with fast-forward or direct entry
      // moving past the end, so the stored index is checked against the current collection.
      if ( null == Tracks || Tracks.Count <= DownFocusLine )
      {
        return;
      }

      // Only the focused track is shown in the property list.
      ObjectItem Track      = Tracks[DownFocusLine];
      ProListMan.PropDataSet(Track);
    }
    /// <summary>トップのアルバムリストへのフォーカス移動時の処理確定用タイマイベント</summary>
    private void TopLineSelectTime_Tick(object sender, EventArgs e)
    {
      // The timer is stopped on its first tick, like the track timer.
      TopLineSelectTime.Stop();

      switch ( (TabID)tabView.OnTab )
      {
        case TabID.ALBUM:
          // リストを全て更新しているのに選択してるアルバムはもとから存在しているIndexとか
          // 動かしたりするので
          if( null == ImportDisc || ImportDisc.Count <= SelectAlbum )
          {
            // The stored index may no longer fit the rebuilt filtered list, and then nothing is
            // loaded.
            return;
          }
          // The stored album's tracks become the current collection, the track and property lists
          // are rebuilt, and SeleLine goes out when no import runs.
          MLibV.CurrentTracks   = (TrackCollection)ImportDisc[SelectAlbum].ChildItems;
          DownListMan.CurrentTracks     = MLibV.CurrentTracks;

          DownListMan.InitData();
          ProListMan.InitData();
          
          if( false == ImportingF )
          {
            OnSelectLine( new SelectDiscEventArgs( (TrackCollection)ImportDisc[SelectAlbum].ChildItems, tabView.OnTab, ImportDisc[SelectAlbum].Title1 ) );
          }
          break;

        case TabID.ARTIST:
          // An artist index beyond the list loads nothing.
          if( MLibV.AllArtists.Count <= SelectArtist )
          {
            return;
          }

          // The stored artist's tracks are loaded the same way as an album's.
          MLibV.CurrentTracks   = (TrackCollection)MLibV.AllArtists[SelectArtist].ChildItems;
          DownListMan.CurrentTracks     = (TrackCollection)MLibV.AllArtists[SelectArtist].ChildItems;

          DownListMan.InitData();
          ProListMan.InitData();
          if( false == ImportingF )
          {
            OnSelectLine( new SelectDiscEventArgs( (TrackCollection)MLibV.AllArtists[SelectArtist].ChildItems, tabView.OnTab, MLibV.AllArtists[SelectArtist].Name ) );
          }
          break;
      }
    }

    #endregion

    #region << 非同期処理 >>
    /// <summary>
    /// 非同期の編集終了ありコールバックイベント対応
    /// </summary>
    private void ObjCollect_AsyncProc(object sender, AsyncProcEventArgs args)
    {
      // Only the Finished code from this panel is handled; other progress codes and other senders
      // are ignored.
      if (Equals(sender) && (args.Code == AsyncProcCode.Finished))
      {
        // The error is stored before the dialogs close, because the code after ShowDialog reads it
        // once released.
        AsyncError     = args.Error;
        if (AsyncErrorSetEvent != null)
        {
          // Setting the event releases the abort wait in ExecDlgModalStopOpen.
          AsyncErrorSetEvent.Set();
        }
        // Both close helpers run, so whichever dialog kind is open gets closed and CanOperation
        // returns to true.
        ExecDlgModalClose();

        ExecDlgModalStopClose();
      }
    }

    /// <summary>
    /// 編集終了 フォーカスはづし等
    /// </summary>
    private void AllListEditFinish()
    {
      // Ends in-place editing in all three lists, as before resizes, tab switches and deletes.
      ArtistList.EditFinishEnd();
      AlbumList.EditFinishEnd();
      DownListView.EditFinishEnd();
    }
    #endregion

    #region << ダウン楽曲リスト制御 >>


    /// <summary>すべて選択されたときのイベント</summary>
    private void DownListView_AllSelect(object sender, MnListView.AllSelectEventArgs e)
    {
      // Select-all marks every track line as selected.
      DownListView.SetAllLineStatus( MnListView.MaskSelect, true );
    }

    /// <summary>プロパティ　リストビュー　ライン選択イベント</summary>
    private void ProListView_LineSelect(object sender, MnListView.LineSelectEventArgs e)
    {
      // プロパティリストが選択しても親からフォーカス奪われないように
      ProListView.ParentObjNo = -1;
    }

    /// <summary>楽曲一覧リストのスクロールバー制御</summary>
    private void VsclBar_ScrollChange(object sender, MnVScrollBar.ScrollChangeEventArgs e)
    {
      // Nothing is updated without a current collection or with an empty list.
      if( null == DownListMan.CurrentTracks )
      {
        return;
      }

      if(  0 == DownListView.AllLine || 0 == DownListMan.CurrentTracks.Count )
      {
        return;
      }

      // 表示行数とトラック数が一致しているとき、表示されているラインのリンク状態を更新する
      if( DownListView.AllLine == DownListMan.CurrentTracks.Count )
      {
        if( DownListView.AllLine < DownListView.DispLine )
        {
          DownListMan.UpdateLinkStatus( DownListView.TopLine, DownListView.AllLine );
        }
        else
        {
          DownListMan.UpdateLinkStatus( DownListView.TopLine, DownListView.DispLastLine );
        }
      }
    }

    /// <summary>
    /// 選択しているディスク名を取得する。
    /// 取得が失敗した場合の返り値は空白
    /// </summary>
    public string GetSelectionDiskName()
    {
      // Returns a single space when nothing can be chosen; otherwise the album title or artist
      // name at the stored index.
      string DiskName;
      // 選択タブがアルバムの時のみ
      if( TabID.ALBUM == (TabID)tabView.OnTab )
      {
        if( null == ImportDisc )
        {
          return " ";
        }
        if( ImportDisc.Count == 0 )
        {
          return " ";
        }
        // Relies on SelectAlbum being in range, which UpdateImportDisc ensures when it rebuilds
        // the list.
        DiskName = ImportDisc[SelectAlbum].Title1;
      }
      else
      {
        if( MLibV.AllArtists.Count == 0 )
        {
          return " ";
        }
        // Relies on SelectArtist being within MLibV.AllArtists.
        DiskName = MLibV.AllArtists[SelectArtist].Name;
      }
      return DiskName;
    }

    /// <summary>
    /// 現在のタブを出力させる
    /// </summary>
    /// <returns></returns>
    public int GetOnTab()
    {
      // Returns the raw tab index, 0 for albums and 1 for artists.
      return tabView.OnTab;
    }
    #endregion

    #region << 選択ディスク取得 >>
    /// <summary>
    /// 選択ディスク（アルバムor アーティスト）を返す
    /// </summary>
    public TrackCollection GetSelectionDisk()
    {
      // Same choice as GetSelectionDiskName but returns the track collection, and null when the
      // list is missing or empty.
      TrackCollection  disc;

      // 選択タブがアルバムの時のみ
      if( TabID.ALBUM == (TabID)tabView.OnTab )
      {
        if( null == ImportDisc )
        {
          return null;
        }
        if( ImportDisc.Count == 0 )
        {
          return null;
        }
        disc =( TrackCollection )ImportDisc[SelectAlbum].ChildItems;
      }
      else
      {
        if( MLibV.AllArtists.Count == 0 )
        {
          return null;
        }
        disc = (TrackCollection)MLibV.AllArtists[SelectArtist].ChildItems;
      }
      return disc;
    }
    #endregion

    #region << リスト行選択背景描画処理 >>
    /// <summary>
    /// アルバムリストビューの選択行の背景ペイントイベント
    /// </summary>
    private void AlbumList_BackDraw(object sender, System.Windows.Forms.PaintEventArgs e)
    {
      // The location and size of the control, and this panel's Height, are handed to the base
      // painter CntrlBlueBackDraw.
      Point drawPnt;
      Point pos   = AlbumList.Location;
      drawPnt     = new Point( pos.X, AlbumList.Location.Y );

      CntrlBlueBackDraw( drawPnt, AlbumList.Size, e.Graphics, Height );
    }

    /// <summary>
    /// アーティストリストビューの選択行の背景ペイントイベント
    /// </summary>
    private void ArtistList_BackDraw(object sender, System.Windows.Forms.PaintEventArgs e)
    {
      // The same background call for the artist list.
      Point drawPnt;
      Point pos   = ArtistList.Location;
      drawPnt     = new Point( pos.X, ArtistList.Location.Y );

      CntrlBlueBackDraw( drawPnt, ArtistList.Size, e.Graphics, Height );
    }

    /// <summary>
    /// アルバムリストスクロールビューの背景描画イベント
    /// </summary>
    private void AlbumListScl_BackDraw(object sender, System.Windows.Forms.PaintEventArgs e)
    {
      // The scroll views pass their own location and size, so the background also covers the
      // scroll bar area.
      Point drawPnt;
      Point pos   = AlbumListScl.Location;
      drawPnt     = new Point( pos.X, AlbumListScl.Location.Y );

      CntrlBlueBackDraw( drawPnt, AlbumListScl.Size, e.Graphics, Height );
    }

    /// <summary>
    /// アーティストリストスクロールビューの背景描画イベント
    /// </summary>
    private void ArtistListScl_BackDraw(object sender, System.Windows.Forms.PaintEventArgs e)
    {
      // The same background call for the artist scroll view.
      Point drawPnt;
      Point pos   = ArtistListScl.Location;
      drawPnt     = new Point( pos.X, ArtistListScl.Location.Y );

      CntrlBlueBackDraw( drawPnt, ArtistListScl.Size, e.Graphics, Height );
    }

    #endregion
  };
};
