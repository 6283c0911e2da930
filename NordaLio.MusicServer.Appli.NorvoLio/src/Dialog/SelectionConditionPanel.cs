/*
 * Lets the user pick a smart playlist condition by genre, by one of four track categories, or by
 * keyword, and previews the matching tracks before the condition is kept or undone. Both
 * constructors hand off to SelectionConditionPanelSub, which builds the upper panel (genre list,
 * category buttons, keyword box, tabs) and then the lower panel (header bar, fringe dropdowns,
 * track list). Building the lower panel runs the first preview for the tab taken from the saved
 * condition. Each query method stores its result in DownListMan and currentTracks and sets the
 * shared condition field. When genericDBUse is true, the query also writes that condition into the
 * stored playlist and waits on a progress dialog while the tracks are fetched in the background.
 * OK saves condition. Cancel deletes a new playlist or restores the condition captured in
 * PListParam.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using NordaLio.MusicServer.Appli.NorvoLio.Common;
using NordaLio.MusicServer.Appli.NorvoLio.PanelCommon;
using NordaLio.MusicServer.Appli.NorvoLio.Screen;
using NordaLio.MusicServer.Appli.NorvoLio.MusicLib;
using NordaLio.MusicServer.Appli.NorvoLio.Resource;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib;
using NordaLio.MusicServer.Library.McVirtualMan;
using System.Diagnostics;
namespace NordaLio.MusicServer.Appli.NorvoLio.Dialog
{
    /// <summary>
    ///  Hot チューン
    /// </summary>
    public class  SelectionConditionPanel : SlidePanelTrans
    {
        #region 画像ソース
        //タイトルバー
        private static  Image TitleBarImage;
        private static  Image TitleBarImageA;
        //タイトルバー高さ
        private static  int     TitleBarImageH;
        /// <summary>
        /// Height of the active title bar strip, cached once by the static constructor.
        /// TopPanel_Paint centres the title text using TitleBarImageH, not this value.
        /// </summary>
        private static  int     TitleBarImageAH;

        /// <summary>
        /// Backing field for ActiveF. It stays false until SelectionConditionPanelSub sets ActiveF
        /// to true after the lower panel exists.
        /// </summary>
        private bool activeF;
        #endregion

        /// <summary>
        /// Owning form. OK and Cancel report their outcome by setting this form's DialogResult.
        /// </summary>
        private Form            ParentForm;
        /// <summary>
        /// Created near the end of SelectionConditionPanelSub, after every control it describes has
        /// been built.
        /// </summary>
        private ToolTip ScreenTool;
        /// <summary>
        /// Library access used throughout: the genre list, all tracks, and the stored playlists
        /// that previews query and that OK and Cancel update.
        /// </summary>
        private MLibVirtual       MLibV;

        //デザインデータ
        private MnPartsManager    PartsMan;
        /// <summary>
        /// Loaded from the DownPanel section of the layout resource. It supplies FringeSel and
        /// FringeSelA.
        /// </summary>
        private MnPartsManager    PartsMan2;
        /// <summary>
        /// Loaded from the Trackchoice section of the layout resource. It supplies the four
        /// category buttons and TrackchoicePriority.
        /// </summary>
        private MnPartsManager    PartsMan3;

        /// <summary>
        /// Condition built by the latest preview query, which OK writes to the playlist. It is null
        /// until a query has run.
        /// </summary>
        SmartCondition      condition;

        /// <summary>
        /// Assigned together with DownListMan.CurrentTracks by every query method, so both refer to
        /// the same result.
        /// </summary>
        private TrackCollection       currentTracks;
        /// <summary>
        /// Modal progress dialog, reused for every query, that is shown while a playlist fetches
        /// its tracks in the background. ObjItem_AsyncProc closes it.
        /// </summary>
        private AnimetionDlg exedlg;

        private System.Windows.Forms.Timer time;

        #region コンポーネント
        /// <summary>
        /// Title bar strips that StaticDataMake rebuilds to the current panel width. TitleBarA is
        /// painted while ActiveF is true, TitleBar otherwise.
        /// </summary>
        private MnImageLine         TitleBar;
        private MnImageLine         TitleBarA;
        /// <summary>
        /// Three-tab control whose panels are GenreListScl, Trackchoice and TextimgPanel. OnTab is
        /// the index that TabChange switches on.
        /// </summary>
        private MnVirtualTabControl tabView;
        private MnListView         GenreList;  //ジャンルリストの描画管理用
        /// <summary>
        /// Scroll container wrapping GenreList. The container, not the list, is registered as the
        /// panel for tab 0.
        /// </summary>
        private MnVirtualScrollView  GenreListScl;
        private TopGenreList        GenreListMan;  //上リストの描画管理用

        /// <summary>
        /// Category buttons. Each click runs its query and records its number in TrcksBtn. Their on
        /// or off state is set from code only once, in TopPanelMake.
        /// </summary>
        private MnOnOffButton       Btn_heard_well;
        private MnOnOffButton       Btn_heard_recenty;
        private MnOnOffButton       Btn_drawn_up_recenty;
        private MnOnOffButton       Btn_not_raised;
        /// <summary>
        /// Panel for tab 1. It holds the category buttons and the radio box loaded by PartsMan3.
        /// </summary>
        private DlgPanel          Trackchoice;
        /// <summary>
        /// Positioned at (5,7) and widened on resize. Its background is drawn by
        /// TrackchoicePriority_BackDraw.
        /// </summary>
        private MnRadioBox         TrackchoicePriority;
        /// <summary>
        /// Holds 0 to 3. TabChange maps these to WhatsNew, BestListen, Recently and NonListen, and
        /// the category click handlers set the same numbers.
        /// </summary>
        private int               TrcksBtn;               //楽曲選択ボタンボタンの選ばれているボタン数

        /// <summary>
        /// Keyword input for tab 2. Its text becomes stParamT and reaches TextSelect either through
        /// the debounce timer or through the edit-finish event.
        /// </summary>
        private MnTextBox           TextBox;
        /// <summary>
        /// Panel for tab 2. It hosts TextBox and paints TextBoxBack behind it.
        /// </summary>
        private DlgPanel          TextimgPanel;
        /// <summary>
        /// Image line drawn as the keyword box background. StaticDataMake rebuilds it together with
        /// the box size.
        /// </summary>
        private MnImageLine         TextBoxBack;
        /// <summary>
        /// Both buttons come from the OKCancel layout section and are handled by
        /// Btn_MnButtonClickEvent, which tells them apart by the clicked button's Name.
        /// </summary>
        private MnButton            OKBtn;
        private MnButton            CancelBtn;

        /// <summary>
        /// Clipped once in the static constructor and shared by every instance. BoxW and BoxH size
        /// the segments of TextBoxBack.
        /// </summary>
        private static Image BoxImage;      //テキスト画像
        private static int   BoxH;          //テキスト画像高さ
        private static int   BoxW;          //テキスト画像幅

        private MnListView          DownListView;  //下リスト
        /// <summary>
        /// Scroll container added straight to DownPanel.Controls. It wraps DownListView and takes
        /// the last tab stop.
        /// </summary>
        private MnVirtualScrollView   DownSclView;
        private SelectionConditionDownList  DownListMan;  //下リストの描画管理用

        /// <summary>
        /// The two dropdowns carry the same menu and share one position. ActiveF shows FringeSelA
        /// while active and FringeSel otherwise, and both report to FringeBtn_MenuSelect.
        /// </summary>
        private MnDropDown          FringeSel;     //フリンジボタン
        private MnDropDown          FringeSelA;     //フリンジボタン

        /// <summary>
        /// Header over the lower list. The left button titles the name column and the right button
        /// names the detail column. Its total width and left-button width set the list's column
        /// widths.
        /// </summary>
        private MnDoubleBarBtn      DoubleBtn;     //ダブルバータイトル
        /// <summary>
        /// Detail property chosen from the dropdown. FringeBtn_MenuSelect copies it to
        /// DownListMan.CurFringe.
        /// </summary>
        private Property            CurFringe;     //フリンジボタンの状態
        #endregion

        #region 非コンポーネント
        /// <summary>
        /// Genre names in AllGenres order, filled by TopPanelMake. The selected genre is
        /// GenreName[selectNo - 1].
        /// </summary>
        private ArrayList       GenreName = new ArrayList();
        /// <summary>
        /// True when the playlist was created just before this panel opened. Cancel then deletes
        /// the playlist instead of restoring its condition.
        /// </summary>
        private bool            NewData;
        /// <summary>
        /// Object ID of the playlist being edited. It is looked up in AllPlayLists by every
        /// generic-database query and by OK and Cancel.
        /// </summary>
        private int             ObjectID;
        /// <summary>
        /// 1-based line number of the selected genre in GenreList. It is 1 when no saved genre
        /// matches.
        /// </summary>
        private int             selectNo;
        /// <summary>
        /// Genre name taken from the saved condition when that condition is a genre condition;
        /// otherwise empty.
        /// </summary>
        private String          stParamG;
        /// <summary>
        /// Keyword text. It starts as the saved condition's parameter and then follows the text box
        /// after each edit.
        /// </summary>
        private String          stParamT;
        /// <summary>
        /// Parameters passed in by the caller. Its Condition seeds the starting tab and values, and
        /// Cancel writes it back.
        /// </summary>
        private PlayListParam  PListParam;
        /// <summary>
        /// Starting tab, set by TopPanelMake. It seeds tabView.OnTab and the first TabChange, and
        /// selects the genre refocus in SelectionConditionPanelSub.
        /// </summary>
        private int               TabSelect;
        /// <summary>
        /// 14 px Arial font shared by the keyword box and the four category buttons.
        /// </summary>
        private Font thisFont;
        /// <summary>
        /// Chooses how previews run. When true, each preview writes its condition to the stored
        /// playlist and fetches that playlist's tracks. When false, AllTracks is filtered locally
        /// and only OK saves the condition.
        /// </summary>
        private bool genericDBUse = true;
        #endregion

        /// <summary>
        /// Shared title bar and text box images are clipped once for all instances. TitleBarImageA
        /// is used while the panel is active.
        /// </summary>
        static SelectionConditionPanel()
        {
            //タイトルバーイメージ作成
            Image BasePic = MnResource.GetPicture("list_bar_e_png");
            TitleBarImage = MnPaintLib.CreateClipImage(BasePic,32,48,26,22);
            TitleBarImageA = MnPaintLib.CreateClipImage(BasePic,32,70,26,22);
            // Heights are cached so painting and layout need not query the images again.
            TitleBarImageH = TitleBarImage.Height;
            TitleBarImageAH = TitleBarImageA.Height;

            Image BasePic2 = MnResource.GetPicture("tripartition_png");
            BoxImage = MnPaintLib.CreateClipImage(BasePic2,80,0,26,24);
            BoxH = BoxImage.Height;
            BoxW = BoxImage.Width;
        }

        #region コンストラクタ
        /// <summary>
        /// Uses the generic database path. The progress dialog has to exist before
        /// SelectionConditionPanelSub, because the first query in DownPanelMake may show it.
        /// </summary>
        public   SelectionConditionPanel(Form parent,MLibVirtual mvir,PlayListParam PLParam,int objectid,bool newdata):base(parent)
        {

            System.Drawing.FontFamily f = new System.Drawing.FontFamily("Arial");
            parent.Font = new System.Drawing.Font(new System.Drawing.FontFamily("Arial"),14,System.Drawing.FontStyle.Regular,GraphicsUnit.Pixel);

            genericDBUse = true;
            exedlg = new AnimetionDlg(MnResource.GetString("MusicLib_ExeDlgMsg"),"");

            // The two constructors differ only in genericDBUse. Both give the parent form a 14 px
            // Arial font, which the shared body then sets again.
            this.SelectionConditionPanelSub(parent,mvir, PLParam,objectid, newdata);
        }
        /// <summary>
        /// Same as the other constructor, except that the caller picks the preview path.
        /// genericDBUse has to be set before SelectionConditionPanelSub runs the first query.
        /// </summary>
        public   SelectionConditionPanel(Form parent,MLibVirtual mvir,PlayListParam PLParam,int objectid,bool newdata,bool genericDBuse):base(parent)
        {
            System.Drawing.FontFamily f = new System.Drawing.FontFamily("Arial");
            parent.Font = new System.Drawing.Font(new System.Drawing.FontFamily("Arial"),14,System.Drawing.FontStyle.Regular,GraphicsUnit.Pixel);

            genericDBUse = genericDBuse;
            exedlg = new AnimetionDlg(MnResource.GetString("MusicLib_ExeDlgMsg"),"");
            this.SelectionConditionPanelSub(parent,mvir, PLParam,objectid, newdata);
        }

        /// <summary>
        /// Shared construction body: reads the genres, records the playlist being edited, builds
        /// both panels (which runs the first preview), then sets panel heights, tab order, tooltips
        /// and the keyword timer.
        /// </summary>
        public   void SelectionConditionPanelSub(Form parent,MLibVirtual mvir,PlayListParam PLParam,int objectid,bool newdata)
        {
            System.Drawing.FontFamily f = new System.Drawing.FontFamily("Arial");
            parent.Font = new System.Drawing.Font(new System.Drawing.FontFamily("Arial"),14,System.Drawing.FontStyle.Regular,System.Drawing.GraphicsUnit.Pixel);
            thisFont = new System.Drawing.Font(new System.Drawing.FontFamily("Arial"),14,System.Drawing.FontStyle.Regular,System.Drawing.GraphicsUnit.Pixel);
            ParentForm = parent;

            MLibV = mvir;
            // Loads the genres so that MLibV.AllGenres can be enumerated by TopPanelMake and by
            // the refocus loop below.
            MLibV.Reading(ObjectClass.Genre);

            NewData = newdata;
            ObjectID = objectid;
            PListParam = PLParam;

            // Both start empty. TopPanelMake fills at most one of them from the saved condition.
            stParamG = stParamT =  "";

            // Order matters. StaticDataMake uses tabView and TextBox from TopPanelMake.
            // DownPanelMake builds DownListMan and then calls TabChange, which needs TextBox and
            // GenreName to exist.
            this.TopPanelMake();     //上パネル作り
            this.StaticDataMake();
            this.DownPanelMake();    //下パネル作り

            // TopPanelMake looked up the genre before it read stParamG from the saved condition.
            // The lookup is repeated here so the saved genre gets focus. selectNo is a 1-based
            // line number, so the third genre gives 3, and it stays 1 if nothing matches.
            if(TabSelect == 0)
            {
                for(int i=0;i<MLibV.AllGenres.Count;i++){
                    if(stParamG == MLibV.AllGenres[i].Name){
                        selectNo = i+1;
                    }
                }
                GenreList.SetFocusByLine(selectNo);
            }

            // Set only after DownPanelMake, because the setter touches DoubleBtn, FringeSel and
            // FringeSelA.
            this.ActiveF = true;

            // The upper panel has a fixed 210 px default and minimum, and TopCanResize is turned
            // off. The lower panel may shrink to 100 px.
            TopCanResize = false;
            TopPanelHMin = 210;
            DownPanelHMin = 100;
            TopPanelHDef = 210;
            // The lower panel gets whatever height remains below the fixed 210 px upper panel.
            DownPanelHDef = Height - TopPanelHDef;
            int TabNo = 1;
            // Tab order runs tab control, OK, Cancel, double bar, active dropdown, then the track
            // list.
            tabView.TabIndex = TabNo;TabNo++;
            OKBtn.TabIndex= TabNo;TabNo++;
            CancelBtn.TabIndex= TabNo;TabNo++;
            DoubleBtn.TabIndex= TabNo;TabNo++;
            FringeSelA.TabIndex= TabNo;TabNo++;
            // DownSclView takes the last tab stop. GenreListScl, TextimgPanel and TextBox have
            // TabStop turned off and stay out of the order.
            DownSclView.TabIndex= TabNo;

            // Both dropdown buttons get the tooltip because either one may be the visible one.
            ScreenTool = new ToolTip();
            ScreenTool.SetToolTip(OKBtn,MnResource.GetString("Tool_SimplePlistOKBtn"));
            ScreenTool.SetToolTip(CancelBtn,MnResource.GetString("Tool_CancelBtn"));
            ScreenTool.SetToolTip(FringeSelA.DownButton,MnResource.GetString("Tool_Fringe"));
            ScreenTool.SetToolTip(FringeSel.DownButton,MnResource.GetString("Tool_Fringe"));

            // Debounce timer for the keyword search. It is started by TextBox_TextChanged and
            // stopped before each TextSelect.
            time = new System.Windows.Forms.Timer();
            time.Interval = 1000;
            // time_Tick stops the timer before searching, so each start produces exactly one
            // search.
            time.Tick += new EventHandler(time_Tick);

        }
        #endregion

        #region トップパネル作り
        /// <summary>
        /// Builds the upper panel. It reads the genres, derives the starting tab and category from
        /// the saved condition, loads OK, Cancel and the category buttons from the layout resource,
        /// and creates the genre list, the keyword box and the three-tab control. It must run
        /// before StaticDataMake and DownPanelMake, which use tabView, TextBox and GenreName.
        /// </summary>
        private  void TopPanelMake()
        {
            //ジャンルリスト作り
            selectNo = 1;
            MLibV.Reading(ObjectClass.Genre);
            for(int i=0;i<MLibV.AllGenres.Count;i++)
            {
                // GenreName gets one entry per genre in AllGenres order, so selectNo - 1 indexes
                // the same genre in both GenreName and AllGenres.
                GenreName.Add(MLibV.AllGenres[i].Name);
                if(stParamG == MLibV.AllGenres[i].Name){
                    selectNo = i + 1;
                }
            }

            // Saved condition of the playlist as passed in. Its kind picks the starting tab and
            // its Param supplies the genre or keyword.
            SmartCondition pfilter = PListParam.Condition;

            // TabSelect indexes the tabs (0 genre, 1 track category, 2 keyword). TrcksBtn 0 to 3
            // picks the category button and must match the mapping in TabChange and the button
            // switch below. Any other condition leaves both at 0.
            switch(pfilter.Condition)
            {
                case CollectCondition.Genre:							    //ジャンル
                    {
                        stParamG = pfilter.Param;
                        TabSelect = 0;
                        break;
                    }
                case CollectCondition.WhatsNewSongs:						//ダウンロード後1ヶ月、新規取込（１ヶ月）
                    {
                        TrcksBtn = 0;
                        TabSelect = 1;
                        break;
                    }
                case CollectCondition.BestListenSongs:						    //よく聞く楽曲（平均再生時間／再生時間）
                    {
                        TrcksBtn = 1; TabSelect = 1;
                        break;
                    }
                case CollectCondition.RecentlyListenSongs:					        //最近聞いた楽曲（最終再生日時）
                    {
                        TrcksBtn = 2; TabSelect = 1;
                        break;
                    }
                case CollectCondition.NonListenSongs:					            //一度も再生していない楽曲
                    { TrcksBtn = 3; TabSelect = 1;
                        break;
                    }
                // Keyword conditions keep their search text in Param. TextSelect shows that text
                // in the box and searches for it.
                case CollectCondition.Text:						    //キーワード（ｱｰﾃｨｽﾄ名／ｱﾙﾊﾞﾑ名／曲名）
                    {
                        stParamT = pfilter.Param;
                        TabSelect = 2;
                        break;
                    }
            }

            //パネル作り

            TopPanel.Paint += new PaintEventHandler(this.TopPanel_Paint);
            TopPanel.Resize += new EventHandler(this.TopPanel_Resize);
            TopPanel.Enter += new EventHandler(this.Panel_Enter);
            TopPanel.Leave += new EventHandler(this.Panel_Leave);
            //スクロールバー画像取得
            Image ScrollBase = MnResource.GetPicture("scroll_png");
            Image TopSclBtn = MnPaintLib.CreateClipImage(ScrollBase,60,0,12,40);
            Image BottomSclBtn = MnPaintLib.CreateClipImage(ScrollBase,72,0,12,40);
            Image SclBar = MnPaintLib.CreateClipImage(ScrollBase,88,0,12,26);
            Image SclBox = MnPaintLib.CreateClipImage(ScrollBase,104,0,12,26);

            //ボタンとテキスト作り
            
            try
            {
                // The same resource is read three times, each time for a different section:
                // OKCancel, Trackchoice and DownPanel.
                Stream xml = MnResource.GetXml("SimplePlaylist.xml");
                PartsMan = new MnPartsManager(TopPanel,xml,"OKCancel");
                xml.Close();
            }
            catch{
                Trace.WriteLine("XMLファイルのOPENに失敗");
            }
            // Buttons are looked up by part name. Btn_MnButtonClickEvent matches the same names,
            // "OK" and "Cancel", against the sender's Name.
            OKBtn = (MnButton)PartsMan.GetPartsObj("OK");
            OKBtn.ButtonName = MnResource.GetString("Dlg_OK");
            CancelBtn = (MnButton)PartsMan.GetPartsObj("Cancel");
            CancelBtn.ButtonName = MnResource.GetString("Dlg_Cancel");
                    
            // One handler receives the clicks for every button in this parts manager.
            PartsMan.MnButtonClick +=new EventHandler(this.Btn_MnButtonClickEvent);    //インナーイベント

            GenreList = new MnListView();
            // Single-select list. Its LineSelect event drives GenreSelect.
            GenreList.LineMode = MnList.DispMode.LINE_FIRST;
            GenreList.SelectOneF = true;
            GenreList.Location = new Point(4,4);
            GenreList.BackColor = ColDef.PANEL_TOPBACK;
            GenreList.LineSelect += new MnListView.LineSelectEventHandler(GenreList_LineSelect);
            GenreList.BackDraw += new MnList.BackDrawEventHandler(GenreList_BackDraw);

            
            // This scroll view wraps GenreList, and tabView shows it as the panel for tab 0.
            GenreListScl = new MnVirtualScrollView(null,GenreList,new Point(4,4));
            GenreListScl.TabStop = false;
            GenreListScl.SclObjWidth = 100;
            GenreListScl.MouseAttach += new MnVirtualScrollView.MouseAttachEventHandler(Panel_MouseAttach);
            GenreListScl.BackDraw += new MnVirtualScrollView.BackDrawEventHandler(GenreListScl_BackDraw);
            GenreListScl.VsclBar.TopBtnSet = TopSclBtn;
            GenreListScl.VsclBar.BottomBtnSet = BottomSclBtn;
            GenreListScl.VsclBar.SclBarImage = SclBar;
            GenreListScl.VsclBar.SclBoxImage  = SclBox;
            GenreListScl.VsclBar.BarUpDownMagin = 3;

            //上リスト管理人
            GenreListMan = new TopGenreList(GenreList,MLibV);
            GenreListMan.InitData();


            //楽曲選択ボタンパネル作り
            Trackchoice = new DlgPanel(false);
            // Starting size only. TopPanel_Resize sets the real size from the tab control.
            Trackchoice.Size = new Size(380,121);
            Trackchoice.BackColor = ColDef.BACK_COLOR_BULE;
            Trackchoice.ShadowOn= false;

            //ボタン
            try
            {
                Stream xml2 = MnResource.GetXml("SimplePlaylist.xml");
                PartsMan3 = new MnPartsManager(Trackchoice ,xml2 ,"Trackchoice");
                xml2.Close();
            }
            catch{
                Trace.WriteLine("XMLファイルのOPENに失敗");
            }

            // The four category buttons are styled alike and each is wired to its own click
            // handler. TopPanel_Resize later sets their widths to the panel width less 50.
            Btn_heard_well = (MnOnOffButton)PartsMan3.GetPartsObj("Btn_heard_well");
            Btn_heard_well.OnText = Btn_heard_well.OffText = MnResource.GetString("Btn_heard_well");
            Btn_heard_well.StringColor = ColDef.DLG_Title_BULE;
            Btn_heard_well.Font = thisFont;
            Btn_heard_well.Width = 350;
            Btn_heard_well.Click += new EventHandler(this.Btn_heard_well_Click);

            Btn_heard_recenty = (MnOnOffButton)PartsMan3.GetPartsObj("Btn_heard_recenty");
            Btn_heard_recenty.OnText = Btn_heard_recenty.OffText = MnResource.GetString("Btn_heard_recenty");
            Btn_heard_recenty.StringColor = ColDef.DLG_Title_BULE;
            Btn_heard_recenty.Font = thisFont;
            Btn_heard_recenty.Width = 350;
            Btn_heard_recenty.Click += new EventHandler(this.Btn_heard_recenty_Click);

            Btn_drawn_up_recenty = (MnOnOffButton)PartsMan3.GetPartsObj("Btn_drawn_up_recenty");
            Btn_drawn_up_recenty.OnText = Btn_drawn_up_recenty.OffText = MnResource.GetString("Btn_drawn_up_recenty");
            Btn_drawn_up_recenty.StringColor = ColDef.DLG_Title_BULE;
            Btn_drawn_up_recenty.Font = thisFont;
            Btn_drawn_up_recenty.Width = 350;
            Btn_drawn_up_recenty.BackColor = ColDef.BACK_COLOR_BULE;
            Btn_drawn_up_recenty.Click += new EventHandler(this.Btn_drawn_up_recenty_Click);

            Btn_not_raised = (MnOnOffButton)PartsMan3.GetPartsObj("Btn_not_raised");
            Btn_not_raised.OnText = Btn_not_raised.OffText = MnResource.GetString("Btn_not_raised");
            Btn_not_raised.StringColor = ColDef.DLG_Title_BULE;
            Btn_not_raised.Font = thisFont;
            Btn_not_raised.Width = 350;
            Btn_not_raised.Click += new EventHandler(this.Btn_not_raised_Click);

            TrackchoicePriority = (MnRadioBox)PartsMan3.GetPartsObj("TrackchoicePriority");
            TrackchoicePriority.Location = new Point(5,7);
            TrackchoicePriority.BackDraw += new MnRadioBox.BackDrawEventHandler(TrackchoicePriority_BackDraw);

            Btn_heard_well.CheckStatus = MnOnOffButton.BtnStatus.Off;
            Btn_heard_recenty.CheckStatus = MnOnOffButton.BtnStatus.Off;
            Btn_drawn_up_recenty.CheckStatus = MnOnOffButton.BtnStatus.Off;
            Btn_not_raised.CheckStatus = MnOnOffButton.BtnStatus.Off;
            // All four buttons are switched off first, so only the one matching TrcksBtn is shown
            // as on.
            switch(TrcksBtn){
                case 0:
                    Btn_drawn_up_recenty.CheckStatus = MnOnOffButton.BtnStatus.On;
                    break;
                case 1:
                    Btn_heard_well.CheckStatus = MnOnOffButton.BtnStatus.On;
                    break;
                case 2:
                    Btn_heard_recenty.CheckStatus = MnOnOffButton.BtnStatus.On;
                    break;
                case 3:
                    Btn_not_raised.CheckStatus = MnOnOffButton.BtnStatus.On;
                    break;
            }

            // Added to TopPanel here, and also registered below as the panel for tab 1.
            TopPanel.Controls.Add(Trackchoice);

            //テキストパネル作り

            TextBox = new MnTextBox();
            // Starting size only. StaticDataMake resizes the box and moves it inside TextBoxBack.
            TextBox.Size = new Size(200 , 17);
            TextBox.BaseTextBoxSize = new Size(200 , 17);
            TextBox.Font = thisFont;
            TextBox.BackColor = Color.White;
            TextBox.Location = new Point(5 , 6);
            TextBox.TextAlign = HorizontalAlignment.Left;
            TextBox.TabStop = false;
            TextBox.MnTextChangedEvent +=new EventHandler(this.TextBox_TextChanged);
            TextBox.TextBoxEditFinish += new MnTextBox.TextBoxEditFinishEventHander(this.TextBox_TextBoxEditFinish);

            TextimgPanel = new DlgPanel(false);
            TextimgPanel.Size = new Size(380,121);
            TextimgPanel.ShadowOn= false;
            TextimgPanel.Controls.Add(TextBox);
            TextimgPanel.TabStop=false;
            // Paint draws TextBoxBack. BackDraw fills the area behind the panel through
            // DialogScreen2.CntrlBlueBackDraw.
            TextimgPanel.Paint += new PaintEventHandler(TextimgPanel_Paint);
            TextimgPanel.BackDraw += new DlgPanel.BackDrawEventHandler(TextimgPanel_BackDraw);

            //タブ作り
            //初期データ
            tabView = new MnVirtualTabControl();
            tabView.Location = new Point(7,29);
            tabView.BackColor = Color.White;
            // Three tabs. The names in str and the panels in TabPanels must each have three
            // entries in this same order.
            tabView.TabNum = 3;

            tabView.PFont = new System.Drawing.Font(new System.Drawing.FontFamily("Arial"),14,System.Drawing.FontStyle.Regular,System.Drawing.GraphicsUnit.Pixel);
            string [] str = new string [tabView.TabNum];
            str[0] = MnResource.GetString("Simple_Ganre");
            str[1] = MnResource.GetString("Simple_Track");
            str[2] = MnResource.GetString("Simple_KeyWords");

            tabView.StringF = true;
            tabView.TabName = str;
            tabView.FontEnableColor = ColDef.DLG_Title_BLACK;
            tabView.FontDisableColor = ColDef.DLG_Title_BULE;

            //未選択時の画像ソース
            Image tabimgOff = MnResource.GetPicture("tripartition_png");

            // Left, centre and right tab images for the on, focused-on and off states, all clipped
            // from the shared picture.
            tabView.OnBarLeft = MnPaintLib.CreateClipImage(tabimgOff,0,152,26,23);
            tabView.OnBarLeftFocus =  MnPaintLib.CreateClipImage(tabimgOff,0,176,26,23);
            tabView.OffBarLeft = MnPaintLib.CreateClipImage(tabimgOff,0,104,26,23);
            tabView.OnBarCenter = MnPaintLib.CreateClipImage(tabimgOff,32,152,26,23);
            tabView.OnBarCenterFocus = MnPaintLib.CreateClipImage(tabimgOff,32,176,26,23);
            tabView.OffBarCenter = MnPaintLib.CreateClipImage(tabimgOff,32,104,26,23);
            tabView.OnBarRight = MnPaintLib.CreateClipImage(tabimgOff,64,152,26,23);
            tabView.OnBarRightFocus =  MnPaintLib.CreateClipImage(tabimgOff,64,176,26,23);
            tabView.OffBarRight = MnPaintLib.CreateClipImage(tabimgOff,64,104,26,23);

            tabView.frameimg = MnPaintLib.CreateClipImage(tabimgOff,0,64,26,26);
            tabView.shadowimg =  MnPaintLib.CreateClipImage(tabimgOff,0,91,26,8);

            // Opens on the tab derived from the saved condition.
            tabView.OnTab = TabSelect;
            tabView.PanelLocation = new Point(5,29);

            //パネル・オブジェクトのデータを作ります。
            System.Collections.ArrayList TabPanels = new System.Collections.ArrayList();
            // Panel order must match the tab name order in str and the TabSelect values.
            TabPanels.Add(new MnVirtualTabControl.TabObjParam(true ,GenreListScl  ));
            TabPanels.Add(new MnVirtualTabControl.TabObjParam(false,Trackchoice));
            TabPanels.Add(new MnVirtualTabControl.TabObjParam(false,TextimgPanel));
            tabView.TabObje = TabPanels;

            TopPanel.Controls.Add(tabView);
            // Subscribed last, so setting OnTab above cannot run a query before the lists exist.
            tabView.TabChange += new MnVirtualTabControl.TabChangeEventHandler(tabView_TabChange);

        }
        #endregion
        #region 下パネル作り
        /// <summary>
        /// Builds the lower panel: the fringe dropdowns, the double bar header and the track list
        /// with its manager. It then runs the first preview for the starting tab. It needs TextBox
        /// and GenreName from TopPanelMake.
        /// </summary>
        private void DownPanelMake()
        {
            // Same scroll bar images as the genre list uses.
            Image ScrollBase = MnResource.GetPicture("scroll_png");
            Image TopSclBtn = MnPaintLib.CreateClipImage(ScrollBase,60,0,12,40);
            Image BottomSclBtn = MnPaintLib.CreateClipImage(ScrollBase,72,0,12,40);
            Image SclBar = MnPaintLib.CreateClipImage(ScrollBase,88,0,12,26);
            Image SclBox = MnPaintLib.CreateClipImage(ScrollBase,104,0,12,26);

            DownPanel.Paint += new PaintEventHandler(this.DownPanel_Paint);
            DownPanel.Resize += new EventHandler(this.DownPanel_Resize);
            DownPanel.Enter += new EventHandler(this.Panel_Enter);
            DownPanel.Leave += new EventHandler(this.Panel_Leave);

            //パーツ管理人
            try
            {
                Stream xml = MnResource.GetXml("SimplePlaylist.xml");
                PartsMan2 = new MnPartsManager(DownPanel,xml,"DownPanel");
                xml.Close();
            }
            catch{
                Trace.WriteLine("XMLファイルのOPENに失敗");
            }

            //フリンジ選択ボタンを作り
            FringeSel = (MnDropDown)PartsMan2.GetPartsObj("FringeSel");
            FringeSelA = (MnDropDown)PartsMan2.GetPartsObj("FringeSelA");
            FringeSel.StrReflect = false;
            FringeSel.Combotext = null;
            FringeSel.TabStop = false;
            FringeSel.Visible = false;
            FringeSelA.StrReflect = false;
            FringeSelA.Combotext = null;
            FringeSelA.ComboBox.Items.Clear();
            FringeSel.ComboBox.Items.Clear();
            string [] str3 = new string [6];
            str3[0] = MnResource.GetString("Simple_Menu_Time");
            str3[1] = MnResource.GetString("Simple_Menu_Artist");
            str3[2] = MnResource.GetString("Simple_Menu_Genre");
            str3[3] = MnResource.GetString("Simple_Menu_PlayCount");
            str3[4] = MnResource.GetString("Simple_Menu_CreateData");
            str3[5] = MnResource.GetString("MusicLib_MenuAlbumName"); 
            //メニューの文字
            FringeSelA.MenuItems = str3;
            FringeSel.MenuItems = str3;
            FringeSel.MenuSelect += new MnDropDown.MenuSelectEventHandler(FringeBtn_MenuSelect);
            FringeSelA.MenuSelect += new MnDropDown.MenuSelectEventHandler(FringeBtn_MenuSelect);

            //ダブルバーボタンを作り
            Image TitleBar = MnResource.GetPicture("list_bar_e_png");

            // The header starts 350 px wide with a 250 px left button. DownPanel_Resize,
            // DoubleBtn_BtnSizeChange and Calc_TRACKNOs_width all derive the list's column widths
            // from these two values.
            DoubleBtn = new MnDoubleBarBtn();
            DoubleBtn.Location = new Point(0,0);
            DoubleBtn.Size = new Size(350,22);
            DoubleBtn.LeftBtnWidth = 250;
            DoubleBtn.LeftBtnName = MnResource.GetString("MusicLib_MenuName");
            DoubleBtn.RightBtnName = MnResource.GetString("Simple_Menu_Artist");
            DoubleBtn.BarImg = MnPaintLib.CreateClipImage(TitleBar,220,0,26,132);
            DoubleBtn.BarImgA = MnPaintLib.CreateClipImage(TitleBar,84,0,26,132);
            DoubleBtn.UpImg = MnPaintLib.CreateClipImage(TitleBar,265,0,8,132);
            DoubleBtn.UpImgA = MnPaintLib.CreateClipImage(TitleBar,129,0,8,132);
            DoubleBtn.DownImg = MnPaintLib.CreateClipImage(TitleBar,256,0,8,132);
            DoubleBtn.DownImgA = MnPaintLib.CreateClipImage(TitleBar,120,0,8,132);
            DoubleBtn.NomalImg = MnPaintLib.CreateClipImage(TitleBar,229,0,8,132);
            DoubleBtn.NomalImgA = MnPaintLib.CreateClipImage(TitleBar,93,0,8,132);
            DoubleBtn.LeftSortVisibleF =true;
            DoubleBtn.RightSortVisibleF = true;
            DoubleBtn.LeftThreeTimesToggleF = true;
            DoubleBtn.RightThreeTimesToggleF = true;
            DoubleBtn.LeftBtnSortStatus = MnDoubleBarBtn.SortBtnStatus.NOMAL;
            DoubleBtn.RightBtnSortStatus = MnDoubleBarBtn.SortBtnStatus.NOMAL;
            DownPanel.Controls.Add(DoubleBtn);
            DoubleBtn.LeftStastuChange += new MnDoubleBarBtn.LeftStastuChangeEventHandler(DoubleBtn_LeftStastuChange);
            DoubleBtn.RightStastuChange += new MnDoubleBarBtn.RightStastuChangeEventHandler(DoubleBtn_RightStastuChange);
            DoubleBtn.BtnSizeChange += new MnDoubleBarBtn.BtnSizeChangeEventHandler(DoubleBtn_BtnSizeChange);

            //リストを作り
            DownListView = new MnListView();
            DownListView.Font = new System.Drawing.Font(new System.Drawing.FontFamily("Arial"),14,System.Drawing.FontStyle.Regular,System.Drawing.GraphicsUnit.Pixel);
            DownListView.LineMode = MnList.DispMode.LINE_FIRST;
            DownListView.SelectOneF = true;
            // Dropping items onto the preview list is turned off.
            DownListView.AllowDrop = false;

            // Unlike the genre scroller, this scroll view joins DownPanel.Controls directly, at
            // (3,28) below the 22 px high header.
            DownSclView = new MnVirtualScrollView(DownPanel.Controls,DownListView,new Point(3,28));
            DownSclView.MouseAttach += new MnVirtualScrollView.MouseAttachEventHandler(Panel_MouseAttach);
            DownSclView.MouseAttach += new MnVirtualScrollView.MouseAttachEventHandler(Panel_MouseAttach);
            DownSclView.VsclBar.TopBtnSet = TopSclBtn;
            DownSclView.VsclBar.BottomBtnSet = BottomSclBtn;
            DownSclView.VsclBar.SclBarImage = SclBar;
            DownSclView.VsclBar.SclBoxImage  = SclBox;
            DownSclView.VsclBar.BarUpDownMagin = 3;
            DownListView.BackDraw += new MnList.BackDrawEventHandler(ControlDownPanelPaint);
            DownSclView.VsclBar.BackDraw += new MnVScrollBar.BackDrawEventHandler(ControlDownPanelPaintScl);

            //下リスト管理人
            DownListMan = new SelectionConditionDownList(DownListView,MLibV);
            // Starts on ARTIST to match the right button's initial Simple_Menu_Artist label.
            DownListMan.CurFringe = Property.Artist1;
            // CurrentTracks is still null here, so both this call and the one made inside the
            // CurFringe setter return without touching the list.
            DownListMan.InitData();

            // The first preview runs during construction. On the generic database path it also
            // saves the condition and shows the progress dialog.
            TabChange(TabSelect);
        }
        #endregion
        #region タブ変更時の画面更新
        /// <summary>
        /// Runs the query for a tab index: 0 is genre, 1 is the category in TrcksBtn, and 2 is
        /// keyword. Any other index does nothing. The parameter hides the field of the same name,
        /// so the value passed in is the one used.
        /// </summary>
        private void TabChange(int TabSelect)
        {
            switch (TabSelect)
            {
                case 0:
                    // With no genres, GenreName is empty and GenreName[selectNo-1] would fail, so
                    // the query is skipped.
                    if (MLibV.AllGenres.Count > 0) { GenreSelect(); }
                    break;
                case 1:
                    switch (TrcksBtn)
                    {
                        case 0:
                            TrackWhatsNew();
                            break;
                        case 1:
                            TrackBestListen();
                            break;
                        case 2:
                            TrackRecently();
                            break;
                        case 3:
                            TrackNonListen();
                            break;
                    }
                    break;
                case 2:
                    TextSelect();
                    break;
            }

        }
        #endregion
        #region 各処理ルーチン
        /// <summary>
        /// Shows the tracks of GenreName[selectNo - 1] and records a genre condition. Callers have
        /// to make sure genres exist, as TabChange and GenreList_LineSelect do.
        /// </summary>
        private void GenreSelect(){
            // On this path the preview writes the condition into the stored playlist straight away
            // and saves it. CancelButtonClick therefore has to put the original condition back.
            if (genericDBUse){
                // Genre conditions store the genre name, taken from the 1-based selectNo.
                condition = new SmartCondition(CollectCondition.Genre,GenreName[selectNo-1].ToString());
                // Requires the edited playlist to be present in AllPlayLists, since its result is
                // used straight away.
                ObjectItem pitem = MLibV.Mlib.AllPlayLists.GetItemFromObjectID(ObjectID);
                pitem.SearchCondition = condition;
                MLibV.Mlib.AllPlayLists.Update();
                pitem.AsyncProcEvent += new AsyncProcEventHandler(ObjItem_AsyncProc);
                // GetAsyncChildItems returning true means a background fetch has started. The
                // modal exedlg then blocks here until ObjItem_AsyncProc closes it, and only after
                // that is LastChildItems read. If it returns false a second time, ChildItems is
                // read synchronously.
                if(pitem.GetAsyncChildItems(this)){
                    exedlg.ShowDialog();
                    TrackCollection _coll = (TrackCollection)pitem.LastChildItems;
                    DownListMan.CurrentTracks = _coll;
                    currentTracks = _coll;
                } else {
                    if(pitem.GetAsyncChildItems(this)){
                        exedlg.ShowDialog();
                        TrackCollection _coll = (TrackCollection)pitem.LastChildItems;
                        DownListMan.CurrentTracks = _coll;
                        currentTracks = _coll;
                    } else {
                        TrackCollection _coll = (TrackCollection)pitem.ChildItems;
                        DownListMan.CurrentTracks = _coll;
                        currentTracks = _coll;
                    }
                }
                // The list is rebuilt once, from whichever branch supplied the tracks.
                DownListMan.InitData();
            }
            else
            {
                // Local path: the genre's tracks are sorted ascending by Orders, and the condition
                // is built only for OK to save.
                SortOperation tSort = new SortOperation(Property.Orders,true);  
                DownListMan.CurrentTracks = MLibV.AllGenres.GetFilterChildCollection(GenreName[selectNo-1].ToString(),tSort);
                currentTracks = DownListMan.CurrentTracks;
                DownListMan.InitData();
                condition = new SmartCondition(CollectCondition.Genre,GenreName[selectNo-1].ToString());
            }
            // Every query ends by resizing the number column to fit the highest row number, which
            // is the line count.
            Calc_TRACKNOs_width(DownListView.AllLine);
        }

        /// <summary>
        /// Preview of the most played tracks. On the generic path it stores a BestListenSongs
        /// condition and fetches the playlist's tracks the same way GenreSelect does. On the local
        /// path it filters AllTracks as below.
        /// </summary>
        private void TrackBestListen(){  //良く聞く
            if (genericDBUse){
                condition = new SmartCondition(CollectCondition.BestListenSongs,"");
                ObjectItem pitem = MLibV.Mlib.AllPlayLists.GetItemFromObjectID(ObjectID);
                pitem.SearchCondition = condition;
                MLibV.Mlib.AllPlayLists.Update();
                pitem.AsyncProcEvent += new AsyncProcEventHandler(ObjItem_AsyncProc);
                if(pitem.GetAsyncChildItems(this)){
                    exedlg.ShowDialog();
                    TrackCollection _coll = (TrackCollection)pitem.LastChildItems;
                    DownListMan.CurrentTracks = _coll;
                    currentTracks = _coll;
                } else {
                    if(pitem.GetAsyncChildItems(this)){
                        exedlg.ShowDialog();
                        TrackCollection _coll = (TrackCollection)pitem.LastChildItems;
                        DownListMan.CurrentTracks = _coll;
                        currentTracks = _coll;
                    } else {
                        TrackCollection _coll = (TrackCollection)pitem.ChildItems;
                        DownListMan.CurrentTracks = _coll;
                        currentTracks = _coll;
                    }
                }
                DownListMan.InitData();
            }
            else
            {
                // The GreaterEqual 0 filter keeps every track whose count is not negative, and the
                // descending sort puts the highest counts first.
                FilterOperation tFilter = new FilterOperation(Property.PlayCount, Operator.GreaterEqual, 0);
                SortOperation tSort = new SortOperation(Property.PlayCount,false);
                DownListMan.CurrentTracks = (TrackCollection)MLibV.Mlib.AllTracks.GetFilterCollection(tFilter,tSort);
                currentTracks = DownListMan.CurrentTracks;
                if(DownListMan.CurrentTracks.Count > 30)
                {
                    // Index 30 is the 31st track in the play-count order. Refiltering to counts
                    // strictly greater than its count keeps a top group without an arbitrary cut
                    // among ties, so it can hold fewer than 30. If tracks 29 to 33 all have 12
                    // plays, only the first 28 remain.
                    int _playcount = DownListMan.CurrentTracks[30].PlayCount;
                    tFilter = new FilterOperation(Property.PlayCount, Operator.GreaterThan, _playcount);
                    // Refiltered from all tracks, not from the first result, using the same
                    // descending sort, so the kept tracks stay highest first.
                    DownListMan.CurrentTracks = (TrackCollection)MLibV.Mlib.AllTracks.GetFilterCollection(tFilter,tSort);
                    currentTracks = DownListMan.CurrentTracks;
                }
                DownListMan.InitData();
                // The stored condition holds no threshold. OK writes BestListenSongs with an empty
                // parameter.
                condition = new SmartCondition(CollectCondition.BestListenSongs,"");
            }
            Calc_TRACKNOs_width(DownListView.AllLine);
        }
        /// <summary>
        /// Preview of recently played tracks. On the local path they are ordered by last play date,
        /// newest first, and cut at the 31st track's date when there are more than 30.
        /// </summary>
        private void TrackRecently(){
            if (genericDBUse){
                TrackCollection _coll;
                condition = new SmartCondition(CollectCondition.RecentlyListenSongs,"");
                ObjectItem pitem = MLibV.Mlib.AllPlayLists.GetItemFromObjectID(ObjectID);
                pitem.SearchCondition = condition;
                MLibV.Mlib.AllPlayLists.Update();
                pitem.AsyncProcEvent += new AsyncProcEventHandler(ObjItem_AsyncProc);
                if(pitem.GetAsyncChildItems(this)){
                    exedlg.ShowDialog();
                    _coll = (TrackCollection)pitem.LastChildItems;
                    DownListMan.CurrentTracks = _coll;
                    currentTracks = _coll;
                } else {
                    if(pitem.GetAsyncChildItems(this)){
                        exedlg.ShowDialog();
                        _coll = (TrackCollection)pitem.LastChildItems;
                        DownListMan.CurrentTracks = _coll;
                        currentTracks = _coll;
                    } else {
                        _coll = (TrackCollection)pitem.ChildItems;
                        DownListMan.CurrentTracks = _coll;
                        currentTracks = _coll;
                    }
                }
                DownListMan.InitData();
            }
            else
            {
                //フィルター作り
                SortOperation basicSort = new SortOperation(Property.LastPlayDate, false);
                // No filter is applied: every track is sorted by last play date, newest first.
                DownListMan.CurrentTracks = (TrackCollection)MLibV.Mlib.AllTracks.GetFilterCollection(null,basicSort);

                currentTracks = DownListMan.CurrentTracks;
                if(DownListMan.CurrentTracks.Count > 30)
                {
                    // Same cut as in TrackBestListen, keyed on last play date. Tracks that share
                    // the 31st track's date are dropped, so fewer than 30 can remain.
                    System.DateTime dttime = DownListMan.CurrentTracks[30].LastPlayDate;
                    FilterOperation tFilter = new FilterOperation(Property.LastPlayDate, Operator.GreaterThan, dttime);
                    // The same sort is reused, so the tracks kept after the cut stay newest first.
                    DownListMan.CurrentTracks = (TrackCollection)MLibV.Mlib.AllTracks.GetFilterCollection(tFilter,basicSort);
                    currentTracks = DownListMan.CurrentTracks;
                }
                DownListMan.InitData();

                condition = new SmartCondition(CollectCondition.RecentlyListenSongs,"");
            }
            Calc_TRACKNOs_width(DownListView.AllLine);

        }
        /// <summary>
        /// Preview of tracks added within the last month. On the local path they are sorted by
        /// creation date, newest first.
        /// </summary>
        private void TrackWhatsNew(){
            if (genericDBUse){
                ObjectItem pitem = MLibV.Mlib.AllPlayLists.GetItemFromObjectID(ObjectID);
                condition = new SmartCondition(CollectCondition.WhatsNewSongs, "");
                pitem.SearchCondition = condition;
                MLibV.Mlib.AllPlayLists.Update();
                pitem.AsyncProcEvent += new AsyncProcEventHandler(ObjItem_AsyncProc);
                if(pitem.GetAsyncChildItems(this)){
                    exedlg.ShowDialog();
                    TrackCollection _coll = (TrackCollection)pitem.LastChildItems;
                    DownListMan.CurrentTracks = _coll;
                    currentTracks = _coll;
                } else if(pitem.GetAsyncChildItems(this)){
                    exedlg.ShowDialog();
                    TrackCollection _coll = (TrackCollection)pitem.LastChildItems;
                    DownListMan.CurrentTracks = _coll;
                    currentTracks = _coll;
                } else {
                    TrackCollection _coll = (TrackCollection)pitem.ChildItems;
                    DownListMan.CurrentTracks = _coll;
                    currentTracks = _coll;
                }
                DownListMan.InitData();
            }
            else
            {
                //フィルター作り
                SortOperation tSort = new SortOperation(Property.CreateDate, false);
                // AddMonths keeps the day of the month where it can and otherwise clamps it. A
                // 31st becomes the last day of a shorter previous month.
                System.DateTime dt = System.DateTime.Now.AddMonths(-1);
                // The comparison is strictly after the cutoff, so a track created at exactly the
                // cutoff instant is left out.
                FilterOperation tFilter = new FilterOperation(Property.CreateDate, Operator.GreaterThan, dt);

                //新規楽曲 作り
                DownListMan.CurrentTracks = (TrackCollection)MLibV.Mlib.AllTracks.GetFilterCollection(tFilter,tSort);

                currentTracks = DownListMan.CurrentTracks;
                DownListMan.InitData();

                condition = new SmartCondition(CollectCondition.WhatsNewSongs,"");

            }
            Calc_TRACKNOs_width(DownListView.AllLine);
        }
        /// <summary>
        /// Preview of tracks never played. On the local path these are the tracks with PlayCount
        /// equal to 0, oldest creation date first.
        /// </summary>
        private void TrackNonListen(){
            if (genericDBUse){
                condition = new SmartCondition(CollectCondition.NonListenSongs,"");
                ObjectItem pitem = MLibV.Mlib.AllPlayLists.GetItemFromObjectID(ObjectID);
                pitem.SearchCondition = condition;
                MLibV.Mlib.AllPlayLists.Update();
                pitem.AsyncProcEvent += new AsyncProcEventHandler(ObjItem_AsyncProc);
                if(pitem.GetAsyncChildItems(this)){
                    exedlg.ShowDialog();
                    TrackCollection _coll = (TrackCollection)pitem.LastChildItems;
                    DownListMan.CurrentTracks = _coll;
                    currentTracks = _coll;
                } else if(pitem.GetAsyncChildItems(this)){
                    exedlg.ShowDialog();
                    TrackCollection _coll = (TrackCollection)pitem.LastChildItems;
                    DownListMan.CurrentTracks = _coll;
                    currentTracks = _coll;
                } else {
                    TrackCollection _coll = (TrackCollection)pitem.ChildItems;
                    DownListMan.CurrentTracks = _coll;
                    currentTracks = _coll;
                }
                DownListMan.InitData();
            }
            else
            {
                FilterOperation tFilter = new FilterOperation(Property.PlayCount, Operator.Equal, 0);
                SortOperation tSort = new SortOperation(Property.CreateDate,true);
                DownListMan.CurrentTracks = (TrackCollection)MLibV.Mlib.AllTracks.GetFilterCollection(tFilter,tSort);
                currentTracks = DownListMan.CurrentTracks;
                DownListMan.InitData();
                condition = new SmartCondition(CollectCondition.NonListenSongs,"");
            }
            Calc_TRACKNOs_width(DownListView.AllLine);
        }
        /// <summary>
        /// Keyword preview for stParamT. It first writes the keyword into the box with no text
        /// selected, so a search started from the saved condition at start-up also shows its text.
        /// </summary>
        private void TextSelect(){
            if (genericDBUse){
                TextBox.Text = stParamT;
                TextBox.baseTextBox.SelectionLength=0;
                condition = new SmartCondition(CollectCondition.Text,stParamT);
                ObjectItem pitem = MLibV.Mlib.AllPlayLists.GetItemFromObjectID(ObjectID);
                pitem.SearchCondition = condition;
                MLibV.Mlib.AllPlayLists.Update();
                pitem.AsyncProcEvent += new AsyncProcEventHandler(ObjItem_AsyncProc);
                if(pitem.GetAsyncChildItems(this)){
                    exedlg.ShowDialog();
                    TrackCollection _coll = (TrackCollection)pitem.LastChildItems;
                    DownListMan.CurrentTracks = _coll;
                    currentTracks = _coll;
                } else if(pitem.GetAsyncChildItems(this)){
                    exedlg.ShowDialog();
                    TrackCollection _coll = (TrackCollection)pitem.LastChildItems;
                    DownListMan.CurrentTracks = _coll;
                    currentTracks = _coll;
                } else {
                    TrackCollection _coll = (TrackCollection)pitem.ChildItems;
                    DownListMan.CurrentTracks = _coll;
                    currentTracks = _coll;
                }
                DownListMan.InitData();
            }
            else
            {
                TextBox.Text = stParamT;
                TextBox.baseTextBox.SelectionLength=0;
                //フィルター作り
                SortOperation tSort = new SortOperation(Property.DiscName, true);
                // Secondary sort key: within one disc, tracks follow their original track number.
                tSort.Add(new SortOperation(Property.OriginalTrackNo, true));
                // The local path turns the box text, just set from stParamT, into a search filter
                // over all tracks.
                DownListMan.CurrentTracks = (TrackCollection)MLibV.AllTracks.GetFilterCollection(FilterOperation.GetSearchFilterString(TextBox.Text),tSort);

                currentTracks = DownListMan.CurrentTracks;
                DownListMan.InitData();
                condition = new SmartCondition(CollectCondition.Text,stParamT);
            }
            Calc_TRACKNOs_width(DownListView.AllLine);
        }
        #endregion
        #region 上パネル描画
        /// <summary>
        /// Lays out the parts that depend on panel width: both title bar strips across TopPanel,
        /// and the keyword box with its background sized from tabView.Width. It runs at
        /// construction and on every resize of either panel.
        /// </summary>
        private void StaticDataMake()
        {
            // Rebuilt on every resize so the title bar spans the current panel width.
            Rectangle DrawRectangle  = new Rectangle(0,0,TopPanel.Width,TitleBarImageH);
            TitleBar = new MnImageLine(TitleBarImage,new System.Drawing.Size(8,TitleBarImageH),DrawRectangle,MnImageLine.DrawDirection.Horizon);
            TitleBarA = new MnImageLine(TitleBarImageA,new System.Drawing.Size(8,TitleBarImageAH),DrawRectangle,MnImageLine.DrawDirection.Horizon);

            // テキストパネル
            Rectangle back_rect = new Rectangle(81,42,tabView.Width - 172,BoxH);	// textbox の背景画像のサイズ(wの固定指定は例外）
            // The source image is cut into three equal segments after 2 px are removed, so a 26 px
            // wide image gives 8 px segments.
            TextBoxBack = new MnImageLine(BoxImage,new System.Drawing.Size((BoxW - 2)/3 ,BoxH),back_rect,MnImageLine.DrawDirection.Horizon);
            // With tabView 386 px wide, the background is 214 px, the inner base box 212 px and
            // the box 210 px. The box sits 3 px in from the background's left edge and 4 px down
            // from its top.
            TextBox.BaseTextBoxSize = new System.Drawing.Size(tabView.Width - 172- 2, 17);
            TextBox.Location = new Point(TextBoxBack.DrawRect.X+3, TextBoxBack.DrawRect.Top+4);
            TextBox.Size = new System.Drawing.Size(tabView.Width - 172 -4, 17);
        }
        #endregion

        #region 上パネル描画
        /// <summary>
        /// Paints the title bar strip chosen by ActiveF, then draws the panel title in white. For a
        /// 22 px bar and a string 16.4 px high, (int)5.6 is 5, and integer division by 2 places the
        /// text at y 2.
        /// </summary>
        protected override void TopPanel_Paint(object sender, PaintEventArgs e)
        {
            base.TopPanel_Paint(sender, e);
            SolidBrush StringBrush = new SolidBrush(ColDef.PANEL_STRING_BLACK);
            SolidBrush GrayStringBrush = new SolidBrush(ColDef.PANEL_STRING_GRAY);
            String MoveStr = null;
            SizeF MoveStrSize;
            Font PanelFont = new System.Drawing.Font(new System.Drawing.FontFamily("Arial"),14,System.Drawing.FontStyle.Regular,System.Drawing.GraphicsUnit.Pixel);
            SolidBrush PanelTitleBookStringBrush = new SolidBrush(ColDef.STRING_WHITE);

            //パターン
            if(ActiveF){
                TitleBarA.LinePaint(e);
            } else {
                TitleBar.LinePaint(e);
            }

            MoveStr = MnResource.GetString("SimplePlaylist_PanelTitle");
            MoveStrSize = e.Graphics.MeasureString(MoveStr, PanelFont,new Size(this.Width,this.Height));
            e.Graphics.DrawString(MoveStr, PanelFont, PanelTitleBookStringBrush, 5,(int)(TitleBarImageH - MoveStrSize.Height)/2);
        }
        #endregion
        #region 下パネル描画
        protected override void DownPanel_Paint(object sender, PaintEventArgs e)
        {
            // Adds nothing to the base class painting.
            base.DownPanel_Paint(sender, e);
        }
        #endregion

        #region パネルがリサイズされた場合の動作
        private  void TopPanel_Resize(object sender, EventArgs e)
        {
            //パーツを再配置
            StaticDataMake();
            // With a 400 x 300 upper panel, tabView is 386 x 234. The genre list is 378 x 199, and
            // its name column fills what column 0 and 20 px leave.
            tabView.Size = new Size( TopPanel.Width - 14,TopPanel.Height - 66);
            // OK and Cancel are right-aligned with a 7 px edge margin and a 6 px gap between them.
            OKBtn.Location = new Point(TopPanel.Width - (OKBtn.Width + 6)- (CancelBtn.Width + 7), TopPanel.Height - OKBtn.Height - 7);
            // With a 400 x 300 panel and 80 x 24 buttons, Cancel sits at (313, 269) and OK at
            // (227, 269).
            CancelBtn.Location = new Point(TopPanel.Width - (CancelBtn.Width + 7),TopPanel.Height - CancelBtn.Height - 7);

            //全てのコンポーネントのサイズ再設定
            GenreListScl.Size = new Size(tabView.Width-8,tabView.Height-35);
            GenreList.Size = new Size(tabView.Width-8,tabView.Height-35);
            GenreList.columns[1].width = GenreList.Width - (GenreList.columns[0].width + 20);

            // The track and keyword panels are 2 and 3 px taller than the genre scroller. All
            // three are 8 px narrower than the tab control.
            Trackchoice.Size = new Size(tabView.Width-8,tabView.Height-33);
            // The category buttons are sized from the panel width rather than the tab control: 50
            // px less for the buttons and 30 px less for the radio box.
            Btn_heard_well.Width = TopPanel.Width - 50;
            Btn_heard_recenty.Width = TopPanel.Width - 50;
            Btn_drawn_up_recenty.Width = TopPanel.Width - 50;
            Btn_not_raised.Width = TopPanel.Width - 50;
            TrackchoicePriority.Width = TopPanel.Width - 30;

            TextimgPanel.Size = new Size(tabView.Width-8,tabView.Height-32);

            //オブジェクト再表示
            Invalidate();
            tabView.Invalidate();

        }

        /// <summary>
        /// Sizes the list and its scroll view to the panel less 6 px in width and 38 px in height.
        /// A 400 x 200 lower panel gives a 394 x 162 list.
        /// </summary>
        private void DownPanel_Resize(object sender, EventArgs e)
        {
            //コンポーネントのサイズ再設定
            DownSclView.Size = new Size(DownPanel.Width-6,DownPanel.Height-38);
            DownListView.Size = new Size(DownPanel.Width-6,DownPanel.Height-38);
            // With a 400 px panel and a 50 px dropdown, the header is 350 px wide and both
            // dropdowns sit at x 350.
            DoubleBtn.Size = new Size(DownPanel.Width-FringeSel.Width,22);
            // Both dropdowns share one spot, since only one is visible at a time. The double bar
            // takes the remaining width.
            FringeSel.Location = new Point(DownPanel.Width-FringeSel.Width,0);
            FringeSelA.Location = new Point(DownPanel.Width-FringeSel.Width,0);
            // This also rebuilds the upper panel's title bar and keyword box against the current
            // widths.
            StaticDataMake();
            // Same column split as in Calc_TRACKNOs_width, kept in step with the double bar.
            DownListView.columns[1].width = DoubleBtn.LeftBtnWidth - DownListView.columns[0].width;
            DownListView.columns[2].width = DoubleBtn.Size.Width - DoubleBtn.LeftBtnWidth;
            ControlStaticDataMakeDown(DownSclView.Height,DownSclView.Width);
            ControlStaticDataMakeDownScl(DownSclView.VsclBar.Height,DownSclView.VSclBarWidth);

            //オブジェクト再表示
            Invalidate();
        }

        #endregion

        #region 動作 //

        /// <summary>
        /// Handles OK and Cancel by the clicked button's Name. OK on the genre tab with no genres
        /// does nothing, so the dialog stays open.
        /// </summary>
        private void Btn_MnButtonClickEvent(object sender, EventArgs e)
        {
            switch(((MnButton)sender).Name){
                case "OK":
                    //Genreのときはジャンルリストが０だったらエラー
                    if(tabView.OnTab == 0 && MLibV.AllGenres.Count <= 0)
                    {
                    }
                    else
                    {
                        // condition is null only if no query has run. In that case the playlist
                        // keeps what it already has.
                        if(condition != null)
                        {
                            // On the generic path the preview already stored this condition.
                            // Writing it again here makes OK take effect on the local path as
                            // well.
                            MLibV.Mlib.AllPlayLists.GetItemFromObjectID(ObjectID).SearchCondition = condition;
                            MLibV.Mlib.AllPlayLists.Update();
                        }

                        //親フォームに伝える
                        ParentForm.DialogResult = DialogResult.OK;
                    }
                    break;

                case "Cancel" :
                    CancelButtonClick();
                    break;
            }
        }
        /// <summary>
        /// Picking a genre line makes it the selection and reruns the genre preview. With no genres
        /// the click is ignored, so GenreName is never indexed.
        /// </summary>
        private void GenreList_LineSelect(object sender, MnListView.LineSelectEventArgs e)
        {
            if(MLibV.AllGenres.Count <= 0)
            {
                return;
            }

            //下リストに表示させる
            Trace.WriteLine("Genre "  + GenreName[e.SelectLine - 1]);
            selectNo = e.SelectLine;

            GenreSelect();

        }
        private void Panel_Enter(object sender, EventArgs e)
        {
        }
        private void Panel_Leave(object sender, EventArgs e)
        {
        }
        //左選択バー状態変化イベント
        private void DoubleBtn_LeftStastuChange(object sender, MnDoubleBarBtn.LeftStastuChangeEventArgs e)
        {
            // Any sort change on the bar is reset at once, so the headers never show a sort
            // direction here.
            DoubleBtn.LeftBtnSortStatus = MnDoubleBarBtn.SortBtnStatus.NOMAL;
        }
        //右選択バー状態変化イベント
        private void DoubleBtn_RightStastuChange(object sender, MnDoubleBarBtn.RightStastuChangeEventArgs e)
        {
            DoubleBtn.RightBtnSortStatus = MnDoubleBarBtn.SortBtnStatus.NOMAL;
        }
        //バーサイズ変更イベント
        private void DoubleBtn_BtnSizeChange(object sender, MnDoubleBarBtn.BtnSizeChangeEventArgs e)
        {
            // When the header's split moves, the name column gets the left button's width less the
            // number column, and the detail column gets the rest. A 350 px bar, a 260 px left
            // button and a 28 px number column give 232 and 90.
            DownListView.columns[1].width = DoubleBtn.LeftBtnWidth - DownListView.columns[0].width;
            DownListView.columns[2].width = DoubleBtn.Size.Width - DoubleBtn.LeftBtnWidth;
            DownListView.Invalidate();
        }

        //フリンジボタンメニュー選択イベント
        private void FringeBtn_MenuSelect(object sender, MnDropDown.MenuSelectEventArgs e)
        {
            // The right column's sort mark is cleared only when the column actually changes.
            if(DoubleBtn.RightBtnName != e.MenuName.ToString())
            {
                DoubleBtn.RightBtnSortStatus = MnDoubleBarBtn.SortBtnStatus.NOMAL;
            }
            // The header's right label takes the chosen menu text, so it names the detail column.
            DoubleBtn.RightBtnName = e.MenuName.ToString();

            // Menu numbers follow the order of str3 in DownPanelMake, and both must be changed
            // together.
            switch(e.MenuNumber)
            {
                // Menu 0 shows durations formatted by MLibV.GetTimeString. Menu 5 shows DiscName.
                case 0://時間
                    CurFringe = Property.Duration;
                    break;
                case 1://アーティスト
                    CurFringe = Property.Artist1;
                    break;
                case 2://ジャンル
                    CurFringe = Property.Genre;
                    break;
                case 3://再生回数
                    CurFringe = Property.PlayCount;
                    break;
                case 4://作成日
                    CurFringe = Property.CreateDate;
                    break;
                case 5:
                    CurFringe = Property.DiscName;
                    break;
            }
            // Passing the choice on redraws the third column for the current tracks without
            // running a new query.
            DownListMan.CurFringe = CurFringe;
        }
        #region 楽曲選択イベント群

        /// <summary>
        /// Each click handler runs its query first and then records its button in TrcksBtn. The
        /// number must match the mapping in TabChange.
        /// </summary>
        private void Btn_heard_well_Click(object sender, EventArgs e)
        {
            Trace.WriteLine("The track which is heard well");
            TrackBestListen();
            // TrcksBtn is updated so that returning to the track tab reruns the last chosen
            // category.
            TrcksBtn = 1;
        }
        private void Btn_heard_recenty_Click(object sender, EventArgs e)
        {
            Trace.WriteLine("The track which is heard recently");
            TrackRecently();
            TrcksBtn = 2;
        }
        private void Btn_drawn_up_recenty_Click(object sender, EventArgs e)
        {
            Trace.WriteLine("The track which (here 1 month) was drawn up recently");
            TrackWhatsNew();
            TrcksBtn = 0;
        }
        private void Btn_not_raised_Click(object sender, EventArgs e)
        {
            Trace.WriteLine("One time the tune it re-has not raised");
            TrackNonListen();
            TrcksBtn = 3;
        }
        #endregion
        private void TextBox_TextChanged(object sender, EventArgs e)
        {
            Trace.WriteLine("Tesxt chenge");
            bool b_change = true;
            // Input is capped at 50 characters. If truncating brings the text back to the previous
            // keyword, for example after typing a 51st character, no new search is scheduled.
            if(TextBox.Text.Length > 50)
            {
                TextBox.Text = TextBox.Text.Substring(0, 50);
                // StringLimit_Err is a format string whose placeholder receives the limit of 50.
                String String1 = String.Format(MnResource.GetString("StringLimit_Err"),50);
                MessageBoxDlg dlg = new MessageBoxDlg(MnResource.GetString("Warning_title"),String1,"W",System.Windows.Forms.DialogResult.OK,"",System.Windows.Forms.DialogResult.OK,MnResource.GetString("Dlg_OK"));
                dlg.ShowDialog();
                // String.Equals compares ordinally against the previous keyword, which is read
                // before stParamT is overwritten below.
                if(stParamT.Equals(TextBox.Text)){
                    b_change = false;
                }
            }
            stParamT  = TextBox.Text;
            
            // TextSelect sets TextBox.Text while DownPanelMake runs, and the keyword tab can
            // trigger that before the timer is created in the constructor. The null check covers
            // that case.
            if(time == null){
                return;
            }
            // Each change restarts the 1 s timer, so the search runs only after a second with no
            // typing, or at once when editing finishes.
            if(time.Enabled)
            {
                time.Stop();
            }
            if(b_change){
                time.Start();
            }
        }
        /// <summary>
        /// Fires once after a second without typing. Stopping the timer first prevents further
        /// ticks while TextSelect runs, including while its modal progress dialog pumps messages.
        /// </summary>
        private void time_Tick(object sender, EventArgs e)
        {
            time.Stop();
            this.TextSelect();
        }
        /// <summary>
        /// Finishing the edit cancels any pending tick and searches at once with the current
        /// stParamT.
        /// </summary>
        private void TextBox_TextBoxEditFinish(object o,MnTextBox.TextBoxEditFinishEventArgs e)
        {
            time.Stop();
            this.TextSelect();
        }

        /// <summary>
        /// Runs the preview for the newly shown tab, read from tabView rather than from the event
        /// arguments. Every tab switch therefore queries again, and on the generic path it saves
        /// the condition.
        /// </summary>
        private void tabView_TabChange(object sender, MnVirtualTabControl.TabChangeEventArgs e)
        {
            int SelectTabNo = tabView.OnTab;
            TabChange(SelectTabNo);
        }
        #region 非同期ファンクション完了待ち
        /// <summary>
        /// Delegate with the same signature as ObjItem_AsyncProc, so the handler can call itself
        /// again through Invoke.
        /// </summary>
        private delegate void InvokeHandlerObjItem_AsyncProc(object sender, AsyncProcEventArgs args);
        /// <summary>
        /// Completions can arrive on another thread, so they are marshalled to the thread that owns
        /// exedlg before its state is touched.
        /// </summary>
        private void ObjItem_AsyncProc(object sender, AsyncProcEventArgs args){
            // 呼出しもとが別スレッドの場合 Invoke 経由で再度呼び出す
            // A dialog closed before has no handle: Windows then reports no InvokeRequired, Mono does.
            if (exedlg.InvokeRequired && exedlg.IsHandleCreated) {
                InvokeHandlerObjItem_AsyncProc handler = new InvokeHandlerObjItem_AsyncProc(this.ObjItem_AsyncProc);
                Object[] args_ = {sender, args};
                // Invoke blocks this worker thread until the UI thread has run the handler again
                // with the same arguments.
                exedlg.Invoke(handler, args_);
                return;
            }
            // Only a SUCCESS event whose sender is this panel closes the progress dialog. Any
            // other code leaves it open.
            if (this.Equals(sender) && args.Code == AsyncProcCode.Finished) {
                int j;
                // The dialog is polled up to 10 times at 100 ms, about 1 s in all, until it is
                // visible. If it never appears in that time, it is not closed here.
                for(j = 0; exedlg.Visible == false && j < 10; j++ ){
                    System.Threading.Thread.Sleep(100);
                }
                if(exedlg.Visible == true){
                    // Closing the modal dialog ends its ShowDialog call, so the waiting query
                    // method resumes and reads the fetched tracks.
                    exedlg.Close();
                }
            }

        }
        #endregion

        /// <summary>
        /// Draws TextBoxBack, whose rectangle StaticDataMake keeps in step with the tab control's
        /// width.
        /// </summary>
        private void TextimgPanel_Paint(object sender, PaintEventArgs e)
        {
            TextBoxBack.LinePaint(e);
        }

        /// <summary>
        /// Each background painter passes its control's location and size, plus this panel's
        /// height, to DialogScreen2.CntrlBlueBackDraw.
        /// </summary>
        private void GenreList_BackDraw(object sender, PaintEventArgs e) {
            Point pnt = new Point(GenreList.Location.X, GenreList.Location.Y);
            DialogScreen2.CntrlBlueBackDraw(new Point(pnt.X, pnt.Y), GenreList.Size, e.Graphics, this.Height);
        }
        private void GenreListScl_BackDraw(object sender, PaintEventArgs e) {
            Point pnt = new Point(GenreListScl.Location.X, GenreListScl.Location.Y);
            DialogScreen2.CntrlBlueBackDraw(new Point(pnt.X, pnt.Y), GenreListScl.Size, e.Graphics, this.Height);
        }
        private void TextimgPanel_BackDraw(object sender, PaintEventArgs e) {
            Point pnt = new Point(TextimgPanel.Location.X, TextimgPanel.Location.Y);
            DialogScreen2.CntrlBlueBackDraw(new Point(pnt.X, pnt.Y), TextimgPanel.Size, e.Graphics, this.Height);
        }
        private void TrackchoicePriority_BackDraw(object sender, PaintEventArgs e) {
            Point pnt = new Point(TrackchoicePriority.Location.X, TrackchoicePriority.Location.Y);
            DialogScreen2.CntrlBlueBackDraw(new Point(pnt.X, pnt.Y), TrackchoicePriority.Size, e.Graphics, this.Height);
        }
        private void Btn_heard_recenty_BackDraw(object sender, PaintEventArgs e) {
            Point pnt = new Point(Btn_heard_recenty.Location.X, Btn_heard_recenty.Location.Y);
            DialogScreen2.CntrlBlueBackDraw(new Point(pnt.X, pnt.Y), Btn_heard_recenty.Size, e.Graphics, this.Height);
        }
        private void Btn_heard_well_BackDraw(object sender, PaintEventArgs e) {
            Point pnt = new Point(Btn_heard_well.Location.X, Btn_heard_well.Location.Y);
            DialogScreen2.CntrlBlueBackDraw(new Point(pnt.X, pnt.Y), Btn_heard_well.Size, e.Graphics, this.Height);
        }
        private void Btn_drawn_up_recenty_BackDraw(object sender, PaintEventArgs e) {
            Point pnt = new Point(Btn_drawn_up_recenty.Location.X, Btn_drawn_up_recenty.Location.Y);
            DialogScreen2.CntrlBlueBackDraw(new Point(pnt.X, pnt.Y), Btn_drawn_up_recenty.Size, e.Graphics, this.Height);
        }
        private void Btn_not_raised_BackDraw(object sender, PaintEventArgs e) {
            Point pnt = new Point(Btn_not_raised.Location.X, Btn_not_raised.Location.Y);
            DialogScreen2.CntrlBlueBackDraw(new Point(pnt.X, pnt.Y), Btn_not_raised.Size, e.Graphics, this.Height);
        }
        #region 曲順の数字の幅計算
        /// <summary>
        /// Sizes the track-number column to fit the widest number, which is the line count (for
        /// example "1234"). The column is never narrower than 28 px, and when the text is wider it
        /// gets 5 px of padding: a 34.6 px measure gives (int)34.6 + 5 = 39.
        /// </summary>
        private void Calc_TRACKNOs_width(int Allline){
            Trace.WriteLine("Call Calc_TRACKNOs_width!!");

            if(this.DownListView == null)
            {
                return;
            }
            // Any failure here, such as measuring before the handle exists, is only traced, and
            // the column widths keep their previous values.
            try{
                string tracksno = Allline.ToString();
                // Measured on DownPanel's handle with the lower list's 12 px font, so the width
                // matches how the numbers are drawn.
                Graphics g = Graphics.FromHwnd(this.DownPanel.Handle);
                SizeF str_size = g.MeasureString(tracksno, this.DownListMan.smallFont,new SizeF(DownListView.Width,this.Height));
                if(str_size.Width > 28)
                {
                    this.DownListView.columns[0].width = (int)str_size.Width + 5;
                    this.DownListView.Invalidate();
                }
                else
                {
                    this.DownListView.columns[0].width = 28;
                    this.DownListView.Invalidate();
                }
                // Columns 1 and 2 are recomputed so the three columns add up to the double bar's
                // width. With a 350 px bar, a 250 px left button and a 28 px column 0, this gives
                // 222 and 100.
                DownListView.columns[1].width = DoubleBtn.LeftBtnWidth - DownListView.columns[0].width;
                DownListView.columns[2].width = DoubleBtn.Size.Width - DoubleBtn.LeftBtnWidth;

            }catch(Exception ex){
                Trace.WriteLine( ex.ToString() );
            }
        }
        #endregion
        #endregion

        #region プロパティ　//
        /// <summary>
        /// Switches the lower header and the dropdowns between the active and inactive looks.
        /// SelectionConditionPanelSub sets it to true once construction is done.
        /// </summary>
        public bool ActiveF
        {
            set{
                this.activeF = value;
                // Exactly one of the two dropdowns is visible at a time. TopPanel_Paint also picks
                // the title bar image from this flag.
                if(this.activeF){
	                //タイトルを反転する
	                DoubleBtn.ActiveF = this.activeF;
	                //ドロップダウンボタンの表示切替
	                FringeSel.Visible = false;
	                FringeSelA.Visible = true;
                }
                else{
	                //タイトルを反転を戻す
	                DoubleBtn.ActiveF = this.activeF;
	                //ドロップダウンボタンの表示切替
	                FringeSel.Visible = true;
	                FringeSelA.Visible = false;
                }
            }
            get{
                return this.activeF;
            }
        }
        #endregion
        #region メソッド　//
        /// <summary>
        /// Undoes what the previews did. A new playlist is deleted. An existing one gets its
        /// captured condition back if the condition was changed. Then the dialog reports Cancel.
        /// </summary>
        public  void CancelButtonClick()
        {
            if(this.NewData == true)
            {
                // Deleting the playlist also discards any condition the previews stored on it.
                this.MLibV.Mlib.AllPlayLists.DeleteItemFromObjectID(this.ObjectID);
            }
            else
            {
                ObjectItem pitem = this.MLibV.Mlib.AllPlayLists.GetItemFromObjectID(this.ObjectID);
                // If the playlist is no longer in the list, nothing is restored and the dialog
                // still reports Cancel.
                if(pitem != null)
                {
                    // An existing playlist is saved back only if the kind or the parameter differs
                    // from the one captured when the panel opened. A new playlist is deleted
                    // outright.
                    if(pitem.SearchCondition.Condition != this.PListParam.Condition.Condition) {
                        pitem.SearchCondition = this.PListParam.Condition;
                        this.MLibV.Mlib.AllPlayLists.Update();
                    } else if(!pitem.SearchCondition.Param.Equals(this.PListParam.Condition.Param)) {
                        pitem.SearchCondition = this.PListParam.Condition;
                        this.MLibV.Mlib.AllPlayLists.Update();
                    }
                }
            }
            //親フォームに伝える
            ParentForm.DialogResult = DialogResult.Cancel;
        }
        #endregion

    }

}
