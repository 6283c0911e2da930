/*
 * Shows a modal dialog that lists the folders returned by the library's GetRecommendFolder, lets
 * the user tick them, and then either saves the choices or launches a helper program. The
 * constructor reads the folder info, builds the list and scroll view from layout XML and image
 * sheets, and restores the saved window position. It also chooses which button pair to show from
 * whether the Run key's AUTOLINK value names an existing file. Clicks on list lines keep parent
 * and child folders consistent through the select and MaskStatus6 flags, and the Ok button turns
 * those flags back into SuperviseFlag values for the library. The window position is kept in the
 * registry as a left,top,right,bottom string, written on every button click and on Dispose.
 */
namespace NordaLio.MusicServer.Appli.NorvoLio.FileImport {

using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;
using System.IO;
using NordaLio.MusicServer.Appli.NorvoLio;
using NordaLio.MusicServer.Appli.NorvoLio.Dialog;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib;
using NordaLio.MusicServer.Appli.NorvoLio.MusicLib;
using NordaLio.MusicServer.Appli.NorvoLio.Resource;
using NordaLio.MusicServer.Appli.NorvoLio.Screen;
using NordaLio.MusicServer.Appli.NorvoLio.Common;
using NordaLio.MusicServer.Library.McVirtualMan;
/// <summary>
///ファイルコピー等で除外ディレクトリを指定できます。
/// </summary>
public class RecommendDlg : NordaLio.MusicServer.Appli.NorvoLio.Screen.DialogScreen2 {
    /// <summary>
    /// Windows Run key, whose listed programs start at logon; CheckRunRegist reads the AUTOLINK
    /// value from it.
    /// </summary>
    static string RegKeyName = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Run";
    /// <summary>
    /// Key holding the InstallPath value; CallICF appends ICF_FILE_NAME to that value directly, so
    /// the stored path has to end with a separator for the file check to match.
    /// </summary>
    static string RegKeyNameICF = @"SOFTWARE\Sony Corporation\Mcrew Music Server";
    static string AutoLinkName = "AUTOLINK";
    static string ICFName = "InstallPath";
    static string ICF_FILE_NAME = "MCIcfSetting.exe";
    private System.ComponentModel.Container components = null;
    MLibVirtual MLibV = null;
    /// <summary>
    /// Folder paths copied from FolderInfo in the same order, so index i here, FolderInfo[i] and
    /// list line i + 1 all refer to one folder.
    /// </summary>
    ArrayList Watchpath = new ArrayList();
    SuperviseFolderInfo[] FolderInfo = null;
    ToolTip ScreenTool;
    MnPartsManager PartsMan;
    MnButton CloseBtn = null; 
    MnButton OkBtn = null;
    MnButton CancelBtn = null;
    MnButton NextBtn = null;
    MnButton SkipBtn = null;
    /// <summary>
    /// True when the AUTOLINK file exists; it decides whether Ok/Cancel or Next/Skip are shown and
    /// given tab stops.
    /// </summary>
    bool RunRegistFlag = false; 
    /// <summary>
    /// Inner area of the list frame, recomputed by StaticDataMake on every resize.
    /// </summary>
    Rectangle ListRect;
    static Image ListFrameImage;
    static int ListFrameImageW;
    MnFrameShadow ListFrame = null;
    public MnListView TopListView;
    MnScrollView TopSclView;
    public RecommendList TopListMan;
    /// <summary>
    /// Count returned by GetRecommendFolder; when it is zero, Ok closes the dialog as Cancel
    /// without calling the library.
    /// </summary>
    int FolderInfoCount;
    static string MESSAGETITLE = MnResource.GetString("Message");
    static string ERRORTITLE = MnResource.GetString("CDRip_ErrTitle");
    static string WARNINGTITLE = MnResource.GetString("Warning_title");
    static string OKBTN = MnResource.GetString("Dlg_OK");
    static string CANCELBTN = MnResource.GetString("Dlg_Cancel");
    /// <summary>
    /// Registry location of the position string that ScreenSizeWrite stores and ScreenSizeRead
    /// reads back.
    /// </summary>
    static string RegKeyWinPos = @"SOFTWARE\Sony Corporation\Mcrew Music Server\WinPos";
    static string AutolinkKey = "Autolink(Import)";

    /// <summary>
    /// Cuts a 26×26 tile at (0, 64) from the shared image once for all instances; StaticDataMake
    /// derives the frame border from its width as (26 − 2) / 3 = 8 pixels.
    /// </summary>
    static RecommendDlg() {
        Image fromImage = MnResource.GetPicture("tripartition_png");

        ListFrameImage = MnPaintLib.CreateClipImage(fromImage, 0, 64, 26, 26);
        ListFrameImageW = ListFrameImage.Width;
    }


    public RecommendDlg(MLibVirtual mvir) : base(600, 300){

        MLibV = mvir;
        FolderInfo = null;
        // Fills FolderInfo through the out parameter and returns how many entries are valid; the
        // loop copies only that many paths.
        int infoCnt = MLibV.Mlib.GetRecommendFolder(out FolderInfo);
        FolderInfoCount = infoCnt;
        for (int ii = 0; ii < infoCnt; ii++) {
            Watchpath.Add(FolderInfo[ii].Path);
        }
        Size = new Size(600, 300);
        InitializeComponent();
        SetStyle(ControlStyles.AllPaintingInWmPaint, true);
        SetStyle(ControlStyles.UserPaint, true);
        SetStyle(ControlStyles.DoubleBuffer, true);
        //レイアウトファイルオープン
        Stream xmlStream;
        // The layout parts have to load before the button lookups below, all of which go through
        // PartsMan.
        try {
            xmlStream = MnResource.GetXml("FileImport2.xml");
            PartsMan = new MnPartsManager(this, xmlStream, "Recommend");
            xmlStream.Close();
        } catch {
            Trace.WriteLine("XMLファイルのOPENに失敗");
        }
        CloseBtn = (MnButton)PartsMan.GetPartsObj("close");
        CloseBtn.BackColor = ColDef.DLG_BARCOLOR_LGRAY;
        PartsMan.MnButtonClick += new EventHandler(PartsMan_MnButtonClick);
        OkBtn = (MnButton)PartsMan.GetPartsObj("Ok");
        OkBtn.ButtonName = MnResource.GetString("Dlg_OK");
        CancelBtn = (MnButton)PartsMan.GetPartsObj("Cancel");
        CancelBtn.ButtonName = MnResource.GetString("Dlg_Cancel");
        NextBtn = (MnButton)PartsMan.GetPartsObj("Next");
        NextBtn.ButtonName = MnResource.GetString( "Dlg_Next" );
        SkipBtn = (MnButton)PartsMan.GetPartsObj("Skip");
        SkipBtn.ButtonName = MnResource.GetString( "Dlg_Skip" );


        //ダイアログのタイトルフレーム用タイル画像を作る
        Image titilePart = MnResource.GetPicture("dialog_bar_e_png");

        // Two 359×22 strips from rows 168 and 144 of the bar sheet, stored in inherited fields for
        // the title frame.
        Tileimg = MnPaintLib.CreateClipImage(titilePart, 664, 168, 359, 22);
        TileimgA = MnPaintLib.CreateClipImage(titilePart, 664, 144, 359, 22);

        Image listBtnBack = MnResource.GetPicture("scroll_png");
        
        // Multi-select list (SelectOneF false) in which a click on the text also selects the line.
        TopListView = new MnListView();
        TopListView.LineMode = MnList.DispMode.LINE_FIRST;
        TopListView.BackColor = ColDef.PANEL_TOPBACK;
        TopListView.SelectOneF = false;
        TopListView.StringClickOK = true;
        TopListView.BackDraw += new MnList.BackDrawEventHandler(TopListView_BackDraw);
        TopListView.LineSelect +=new MnListView.LineSelectEventHandler(TopListView_LineSelect);
        // The list is hosted inside the scroll view, and only the scroll view is added to
        // Controls.
        TopSclView = new MnScrollView(TopListView);
        TopSclView.Location = new Point(ListRect.Top + 3, ListRect.Left + 3);
        TopSclView.BackColor = ColDef.PANEL_TOPBACK;
        TopSclView.BackDraw += new MnScrollView.BackDrawEventHandler(TopSclView_BackDraw);

        //縦スクロールバーの画像作成
        Image topBtn = MnPaintLib.CreateClipImage(listBtnBack, 0, 0, 12, 40);
        // Vertical bar pieces, each 12 pixels wide, cut side by side from the scroll sheet.
        Image botBtn = MnPaintLib.CreateClipImage(listBtnBack, 12, 0, 12, 40);
        Image barImg = MnPaintLib.CreateClipImage(listBtnBack, 28, 0, 12, 26);
        Image boxImg = MnPaintLib.CreateClipImage(listBtnBack, 44, 0, 12, 26);
        TopSclView.VsclBar.TopBtnSet = topBtn;
        TopSclView.VsclBar.BottomBtnSet = botBtn;
        TopSclView.VsclBar.SclBarImage = barImg;
        TopSclView.VsclBar.SclBoxImage = boxImg;
        TopSclView.VsclBar.BarUpDownMagin = 3;
        
        //横スクロールバーの画像作成
        topBtn = MnPaintLib.CreateClipImage(listBtnBack, 180, 0, 8, 60);
        // Horizontal bar pieces come from further right on the same sheet, with the bar and box
        // images stacked at rows 0 and 16.
        botBtn = MnPaintLib.CreateClipImage(listBtnBack, 188, 0, 8, 60);
        barImg = MnPaintLib.CreateClipImage(listBtnBack, 200, 0, 26, 12);
        boxImg = MnPaintLib.CreateClipImage(listBtnBack, 200, 16, 26, 12);
        TopSclView.HsclBar.LeftBtnSet = topBtn;
        TopSclView.HsclBar.RightBtnSet = botBtn;
        TopSclView.HsclBar.SclBarImage = barImg;
        TopSclView.HsclBar.SclBoxImage = boxImg;
        this.Controls.Add(TopSclView);

        //リストの管理
        TopListMan = new RecommendList(TopListView, Watchpath);
        // Activation changes only the close button colour; Resize re-lays out everything and Paint
        // draws the message and frame shadow.
        Activated += new EventHandler(RecommendDlg_Activated);
        Deactivate += new EventHandler(RecommendDlg_Deactivate);
        this.Resize += new EventHandler(RecommendDlg_Resize);
        this.Paint += new PaintEventHandler(RecommendDlg_Paint);

        //タブオーダー
        RunRegistFlag = CheckRunRegist();
        // Tab order is the list first, then the visible button pair, then Close last; the hidden
        // pair gets no explicit index.
        int nTabOrder = 1;
        TopSclView.TabIndex = nTabOrder;
        nTabOrder++;
        if (!RunRegistFlag) {
            OkBtn.TabIndex = nTabOrder;
            nTabOrder++;
            CancelBtn.TabIndex = nTabOrder;
            nTabOrder++;
        }
        else {
            NextBtn.TabIndex = nTabOrder;
            nTabOrder++;
            SkipBtn.TabIndex = nTabOrder;
            nTabOrder++;
        }
        CloseBtn.TabIndex = nTabOrder;

        //ツールチップ付加
        ScreenTool = new ToolTip();
        ScreenTool.SetToolTip(OkBtn, MnResource.GetString("Tool_SimplePlistOKBtn"));
        ScreenTool.SetToolTip(CancelBtn, MnResource.GetString("Tool_CancelBtn"));
        ScreenTool.SetToolTip(NextBtn, MnResource.GetString("Tool_NextBtn"));
        ScreenTool.SetToolTip(SkipBtn, MnResource.GetString("Tool_SkipBtn"));
        ScreenTool.SetToolTip(CloseBtn, MnResource.GetString("Tool_DialogCloseBtn"));

        // StaticDataMake runs before SetWidth, because SetWidth ends by calling the resize
        // handler, which places the scroll view from ListRect.
        this.StaticDataMake();

        SetWidth();

        // Ok and Next share a spot, as do Cancel and Skip, so only one pair is made visible.
        if (!RunRegistFlag) {
            OkBtn.Visible = true;
            CancelBtn.Visible = true;
            NextBtn.Visible = false;
            SkipBtn.Visible = false;
        }
        else {
            OkBtn.Visible = false;
            CancelBtn.Visible = false;
            NextBtn.Visible = true;
            SkipBtn.Visible = true;
        }

        for (int ii = 0; ii < infoCnt; ii++) {
            if (FolderInfo[ii].Flag == SuperviseFlag.On) {
                // List line ii + 1 shows FolderInfo[ii], because Watchpath was filled in
                // FolderInfo order. A watched folder loads as selected, one under a watched folder
                // as the MaskStatus6 mark, and anything else loads unselected.
                TopListView.SetLineStatus(ii + 1, MnListView.MaskSelect, true);
            }
            else if (FolderInfo[ii].Flag == SuperviseFlag.OnGray) {
                TopListView.SetLineStatus(ii + 1, MnListView.MaskStatus6, true);
            }
            else {
                TopListView.SetLineStatus(ii + 1, MnListView.MaskSelect, false);
            }
        }

        // Runs last, so a valid saved position replaces the location set during construction.
        ScreenSizeRead();
    }

    /// <summary>
    /// Stores left, top, right and bottom, so a 600×300 dialog at (100, 50) is saved as
    /// "100,50,700,350"; nothing is written if the key cannot be opened.
    /// </summary>
    void ScreenSizeWrite() {
        RegistryKey sub = Registry.LocalMachine.OpenSubKey(RegKeyWinPos, true);
        if (sub != null) {
            sub.SetValue(AutolinkKey, Location.X.ToString() + "," + Location.Y.ToString() + "," +
                (Location.X + this.Width).ToString() + "," + (Location.Y + this.Height).ToString());
            sub.Close();
        }
    }
    /// <summary>
    /// Only the location is applied; the saved right and bottom serve just to validate and clamp
    /// it. A missing value reads as null, which reg_string_rectangle returns as all −1, and the
    /// check rejects it.
    /// </summary>
    void ScreenSizeRead() {
        RegistryKey sub = Registry.LocalMachine.OpenSubKey(RegKeyWinPos);
        if (sub != null) {
            string sWinRect = "";
            sWinRect = (string)sub.GetValue(AutolinkKey);
            Rectangle rect;
            rect = reg_string_rectangle(sWinRect);
            if (rect.X >= 0 && rect.Y >= 0 && rect.Width > 0 && rect.Height > 0) {
                Location = new Point(rect.X, rect.Y);
            }
            sub.Close();
        }
    }
    /// <summary>
    /// Worked example with a 1024×768 work area: "800,50,1400,350" gives X 800 and Width 600; 800
    /// is inside the screen but 800 + 600 &gt; 1024, so X becomes 1024 − 600 = 424.
    /// </summary>
    private Rectangle reg_string_rectangle(string stringPos)
    {
        Rectangle _Bounce = new Rectangle(-1,-1,-1,-1);
        try
        {
            
            if (stringPos != null)
            {
                string winlft = "";
                string wintop = "";
                string winrgt = "";
                string winbtm = "";
                // Each step keeps the text before the next comma, then removes that text and the
                // comma; with fewer than three commas IndexOf returns −1, Remove throws, and the
                // empty catch returns what was set so far.
                winlft = stringPos.Remove(stringPos.IndexOf(","), stringPos.Length - stringPos.IndexOf(","));
                stringPos = stringPos.Remove(0, winlft.Length + 1);
                wintop = stringPos.Remove(stringPos.IndexOf(","), stringPos.Length - stringPos.IndexOf(","));
                stringPos = stringPos.Remove(0, wintop.Length + 1);
                winrgt = stringPos.Remove(stringPos.IndexOf(","), stringPos.Length - stringPos.IndexOf(","));
                stringPos = stringPos.Remove(0, winrgt.Length + 1);
                winbtm = stringPos;
                _Bounce.X = int.Parse(winlft);
                _Bounce.Y = int.Parse(wintop);
                // Right and bottom are converted to width and height here.
                _Bounce.Width = int.Parse(winrgt) - _Bounce.X;
                _Bounce.Height = int.Parse(winbtm) - _Bounce.Y;
                // Negative coordinates are pulled to the screen edge before the right-edge check.
                if (_Bounce.X < 0)
                {
                    _Bounce.X = 0;
                }
                if (_Bounce.Y < 0)
                {
                    _Bounce.Y = 0;
                }
                Rectangle dispRect = SystemInformation.WorkingArea;
                // A start position beyond the work area sets X and Width to −1, which
                // ScreenSizeRead rejects so the default position stays.
                if (_Bounce.X < dispRect.Width)
                {
                    if (_Bounce.X + _Bounce.Width > dispRect.Width)
                    {
                        _Bounce.X = dispRect.Width - _Bounce.Width;
                    }
                }
                else
                {
                    _Bounce.X = -1;
                    _Bounce.Width = -1;
                }
                if (_Bounce.Y < dispRect.Height)
                {
                    if (_Bounce.Y + _Bounce.Height > dispRect.Height)
                    {
                        _Bounce.Y = dispRect.Height - _Bounce.Height;
                    }
                }
                else
                {
                    _Bounce.Y = -1;
                    _Bounce.Height = -1;
                }
            }
        }
        catch
        { 
        }
        // When parsing fails at any step, Height is still −1, because it is assigned last, so a
        // failed parse is always rejected by the caller.
        return _Bounce;
    }

    /// <summary>
    /// 使用されているリソースに後処理を実行します。
    /// </summary>
    protected override void Dispose(bool disposing) {
        // 位置と大きさ記憶
        ScreenSizeWrite();
        // The position has already been saved above, on both the disposing and finalizer paths.
        if (disposing) {
            if (components != null) {
                components.Dispose();
            }
        } 
        base.Dispose(disposing);
    }
    /// <summary>
    /// Borderless dialog without minimize or maximize, with auto scaling off so the pixel offsets
    /// used in layout hold as written; Name and Text come from the same resource string.
    /// </summary>
    private void InitializeComponent() {
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
        AutoScaleBaseSize = new System.Drawing.Size(5, 12);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            MaximizeBox = false;
            MinimizeBox = false;
            this.Name = MnResource.GetString("RecommendDlg_Title");
            this.Text = MnResource.GetString("RecommendDlg_Title");

        
    }
    /// <summary>
    /// 共通部品
    /// </summary>
    protected override void StaticDataMake() {
        base.StaticDataMake();
        // An 11-pixel margin on each side, starting at y = 55; for a 600×300 dialog this gives
        // 578×199.
        ListRect = new Rectangle(new Point(11, 55), new Size(Width - 22, Height - 122 + 21));
        ListFrame = new MnFrameShadow(ListFrameImage, (ListFrameImageW - 2) / 3, ListRect);
    }
    /// <summary>
    /// ダイアログのサイズ変更
    /// </summary>
    private void RecommendDlg_Resize(object sender, EventArgs e) {
        // Recomputes ListRect and the frame first; for 600×300 the scroll view then lands at (20,
        // 68) with size 566×182.
        StaticDataMake();
        TopSclView.Location = new System.Drawing.Point(ListRect.Location.X + 9
            , ListRect.Location.Y + 4 + 9);
        TopSclView.Size = new System.Drawing.Size(ListRect.Width - 12
            , ListRect.Height - 8 - 9);

        // Column 1 takes whatever width is left after column 0 and a 10-pixel margin.
        TopListView.columns[1].width = TopListView.Width - (TopListView.columns[0].width + 10);

        CloseBtn.Location 
            = new Point(Width - (CloseBtn.Width + 2), 4);
        
        // Ok and Next go left of Cancel and Skip with a 5-pixel gap, and Cancel and Skip sit 10
        // pixels in from the right and bottom edges.
        OkBtn.Location
            = new Point(Width - (CancelBtn.Width + OkBtn.Width + 15), Height - (OkBtn.Height + 10));
        CancelBtn.Location
            = new Point(Width - (CancelBtn.Width + 10), Height - (CancelBtn.Height + 10));
        NextBtn.Location 
            = new Point(Width - (SkipBtn.Width + NextBtn.Width + 15), Height - (NextBtn.Height + 10));
        SkipBtn.Location 
            = new Point(Width - (SkipBtn.Width + 10), Height - (SkipBtn.Height + 10));
        Invalidate();
    }

    /// <summary>
    /// 監視対象フォルダのWidthSet
    /// </summary>
    private void SetWidth() {
        Graphics g = Graphics.FromHwnd(Handle);
        FontFamily name = new FontFamily("Arial");
        // The font is set before the early return, so the Paint message uses it even when there
        // are no folders.
        this.Font = new Font(name, 14f, FontStyle.Regular, GraphicsUnit.Pixel);
        if (Watchpath.Count == 0) return;
        
        // A 10000-pixel layout width keeps long paths on one line, so the measured width is the
        // full path length.
        SizeF maxWidth = g.MeasureString(Watchpath[0].ToString(), this.Font, new SizeF(10000, this.Height));
        for (int wcnt = 1; wcnt < Watchpath.Count; wcnt++) {
            SizeF tempMax = g.MeasureString(Watchpath[wcnt].ToString(), this.Font, new SizeF(10000, this.Height));
            if (maxWidth.Width < tempMax.Width) {
                maxWidth = tempMax;
            }
        }

        SizeF winform = maxWidth;
        int tempcolumn = TopListView.columns[1].width; 
                                                       
        // Example: with the longest path at 300 pixels and column 1 at 250, the scroll width
        // becomes 340; with column 1 at 400 it stays 400.
        if (tempcolumn < (int)winform.Width + 40) {
            TopSclView.SclObjWidth = (int)winform.Width + 40;
        }
        else {
            TopSclView.SclObjWidth = tempcolumn;       
        }
        // Lays out the scroll view, column widths and buttons again now that the scroll width is
        // known.
        RecommendDlg_Resize( this, new EventArgs() ); 
    }
    /// <summary>
    /// アクティブ時にフッターをアクティブ
    /// </summary>
    private void RecommendDlg_Activated(object sender, EventArgs e) {
        // Active colour for the close button, then a repaint; Deactivate below switches to the
        // darker variant.
        CloseBtn.BackColor = ColDef.DLG_BARCOLOR_LGRAY;
        Invalidate();
    }
    /// <summary>
    /// 非アクティブ時にフッターを非アクティブ
    /// </summary>
    private void RecommendDlg_Deactivate(object sender, EventArgs e) {
        CloseBtn.BackColor = ColDef.DLG_BARCOLOR_LGRAYD;
        Invalidate();
    }
    /// <summary>
    /// 再描画
    /// </summary>
    private void RecommendDlg_Paint(object sender, PaintEventArgs e) {
        
        //「CDごとにデータベースを管理することをお勧めします」
        Brush strBrush = new SolidBrush(ColDef.PANEL_STRING_BLACK);
        // Draws the message in a 36-pixel-high band above the list frame, using the Arial font set
        // by SetWidth.
        string messageStr = MnResource.GetString("Message_RecommendDlg");
        e.Graphics.DrawString(messageStr, this.Font, strBrush, new RectangleF(12, 33, Width - 24, 36));

        //影を描く
        ListFrame.ShadowFillPaint(e.Graphics);
    }
    /// <summary>
    /// ボタンを押されたときの動作
    /// </summary>
    private void PartsMan_MnButtonClick(object sender, EventArgs e) {

        //起動時の位置を記憶しておこう
        ScreenSizeWrite();

        // Dispatches on the part name from the layout XML; any name not listed below leaves
        // DialogResult unchanged and the dialog open.
        string buttonName = ((MnButton)sender).Name;

        switch (buttonName) {
            case "close":
                DialogResult = DialogResult.Cancel;
                break;
            case "Ok":
                // Without folders there is nothing to save, so the library is not called.
                if (FolderInfoCount == 0) {
                    DialogResult = DialogResult.Cancel;
                    break;
                }
                
                int count;
                // Every flag is reset first, so a folder that is neither selected nor marked is
                // saved as OnGray (left as it is), not as its loaded value.
                for (count = 0; count < FolderInfo.Length; count++) {
                    FolderInfo[count].Flag = SuperviseFlag.OnGray;
                }
                
                ArrayList selectedLines = new ArrayList();
                // The returned values are zero-based and index FolderInfo directly, while
                // SetLineStatus takes the one-based line number.
                TopListView.GetSelectline(out selectedLines); 
                for (int i = 0; i < selectedLines.Count; i++) {
                    FolderInfo[(int)selectedLines[i]].Flag = SuperviseFlag.On;
                }
                
                ArrayList markedLines = new ArrayList();
                // Lines marked through a parent are saved as On too, like directly selected lines;
                // the library skips a folder that a watched or chosen folder already holds.
                TopListView.GetSelectlineMask(MnListView.MaskStatus6, out markedLines);
                
                for (int i = 0; i < markedLines.Count; i++) {
                    FolderInfo[(int)markedLines[i]].Flag = SuperviseFlag.On;
                }
                // The library's return value decides whether the dialog closes as OK or as Cancel.
                if (MLibV.Mlib.ModifiedRecommendSuperviseFolder(FolderInfo)) {
                    DialogResult = DialogResult.OK;
                }
                else {
                    DialogResult = DialogResult.Cancel;
                }
                break;
            case "Cancel":
                DialogResult = DialogResult.Cancel;
                break;
            case "Next":
                // Next and Skip both launch the helper; DialogResult is set only when it starts,
                // and setting it is what closes the modal dialog, so a failed start leaves the
                // dialog open.
                bool ret = false;
                ret = CallICF();
                if (ret) {
                    DialogResult = DialogResult.OK;
                }
                break;
            case "Skip":
                bool ret2 = false;
                ret2 = CallICF();
                if (ret2) {
                    DialogResult = DialogResult.OK;
                }
                break;
        }
    }
    /// <summary>
    /// Returns true only when the AUTOLINK value names an existing file. Any error while reading
    /// the key shows the AutoLink_Err message; a missing value reads as null, for which File.Exists
    /// returns false.
    /// </summary>
    bool CheckRunRegist() {
        string autolinkPath = null;
        try {
            //レジストリからAUTOLINKのパスを読み込み
            RegistryKey sub2;
            sub2 = Registry.LocalMachine.OpenSubKey(RegKeyName);
            autolinkPath = (string)sub2.GetValue(AutoLinkName);
            sub2.Close();
        }
        catch {
            MessageBoxDlg dlg = new MessageBoxDlg( ERRORTITLE, MnResource.GetString( "AutoLink_Err" ), "E", DialogResult.OK, "", DialogResult.OK, OKBTN );
            dlg.ShowDialog();
            return false;
        }
        if (!File.Exists(autolinkPath)) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Reads the install path, checks that the helper executable exists there, and starts it. A
    /// read error shows the ICF_Err message and returns false, and a missing file returns false
    /// with no message.
    /// </summary>
    bool CallICF() {
        string installPath = null;
        string autolinkPath = null;
        try {
            RegistryKey sub;
            sub = Registry.LocalMachine.OpenSubKey(RegKeyNameICF);
            installPath = (string)sub.GetValue(ICFName);
            sub.Close();
        }
        catch {
            MessageBoxDlg dlg = new MessageBoxDlg( ERRORTITLE, MnResource.GetString( "ICF_Err" ), "E", DialogResult.OK, "", DialogResult.OK, OKBTN );
            dlg.ShowDialog();
            return false;
        }
        if (!File.Exists(installPath + ICF_FILE_NAME)) {
            return false;
        }
        autolinkPath = installPath + ICF_FILE_NAME;
        
        Process p = new Process();
        p.StartInfo.FileName = autolinkPath;       
        bool res = false;
        // Process.Start returns true when it started a new process, and that becomes the result.
        res = p.Start();           
        return res;
    }
    /// <summary>
    /// Paints the dialog's background behind the list, passing the control's position, its size and
    /// the dialog height to the shared base helper.
    /// </summary>
    private void TopListView_BackDraw( object sender, System.Windows.Forms.PaintEventArgs e )
    {
        Point _relativPoint;
        Point _currentPoint = this.TopListView.Location;
        _relativPoint = new Point( _currentPoint.X, this.TopListView.Location.Y );
        DialogScreen2.CntrlBlueBackDraw( _relativPoint, this.TopListView.Size, e.Graphics, this.Height );
    }

    /// <summary>
    /// Does the same for the scroll view, so its uncovered areas match the dialog background.
    /// </summary>
    private void TopSclView_BackDraw( object sender, System.Windows.Forms.PaintEventArgs e )
    {
        Point _relativPoint;
        Point _currentPoint = this.TopSclView.Location;
        _relativPoint = new Point( _currentPoint.X, this.TopSclView.Location.Y );
        DialogScreen2.CntrlBlueBackDraw( _relativPoint, this.TopSclView.Size, e.Graphics, this.Height );

    }
    private void TopListView_LineSelect( object sender, MnListView.LineSelectEventArgs e )
    {
        ArrayList selectedLines = new ArrayList();
        ArrayList markedLines = new ArrayList();
        TopListView.GetSelectline( out selectedLines );
        TopListView.GetSelectlineMask( MnListView.MaskStatus6, out markedLines );
        // The trailing backslash makes the prefix test match only folders below the clicked one:
        // "D:\Music\" matches "D:\Music\Live" but not "D:\Music" itself or "D:\Music2".
        string path = TopListMan.Path[e.SelectLine - 1].ToString() + "\\";

        // Lines marked through a parent carry MaskStatus6 and lose MaskSelect. Clicking such a
        // line changes nothing. Clicking a line that is not selected turns its subfolders back
        // into plain selected lines, so they stay watched on their own.
        if( selectedLines.Contains(e.SelectLine - 1))
        {
            // Each subfolder at Path index i is list line i + 1; it loses its own selection and
            // gets the parent mark instead.
            for (int i = 0; i < TopListMan.Path.Count; i++ )
            {
                if( TopListMan.Path[i].ToString().StartsWith( path ))
                {
                    this.TopListView.SetLineStatus( i + 1, MnListView.MaskSelect, false );
                    this.TopListView.SetLineStatus( i + 1, MnListView.MaskStatus6, true );

                }
            }
        }
        else if( markedLines.Contains( e.SelectLine - 1 ) )
        {
           // none
        }
        else 
        {
            // The same prefix walk in reverse clears the mark and selects each subfolder line
            // again.
            for (int i = 0; i < TopListMan.Path.Count; i++)
            {
                if (TopListMan.Path[i].ToString().StartsWith(path))
                {
                    this.TopListView.SetLineStatus(i + 1, MnListView.MaskStatus6, false);
                    this.TopListView.SetLineStatus(i + 1, MnListView.MaskSelect, true);

                }
            }
        }
    }
}

}
