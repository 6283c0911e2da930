/*
 * Builds a modal dialog that sits on the self-painted dialog base. Its buttons come from an XML
 * layout resource, and a scrolling list view, whose content is handed to a LogList manager, fills
 * a framed area. Layout comes from the dialog size in the StaticDataMake override. The base
 * constructor already calls that override virtually, so ListRect exists before this constructor
 * body runs, and the Resize handler rebuilds it. The window position is read from the registry at
 * construction and on resize, and Dispose writes it back as left,top,right,bottom. Close and
 * Cancel both end the dialog with DialogResult.Cancel.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;

using cmn=NordaLio.MusicServer.Appli.McLogViewer.Common;
using ctrl=NordaLio.MusicServer.Appli.McLogViewer.MnControl;
using cld=NordaLio.MusicServer.Appli.McLogViewer.MnControl.Lib;
using scr=NordaLio.MusicServer.Appli.McLogViewer.Screen;
using res=NordaLio.MusicServer.Appli.McLogViewer.Resource;


namespace NordaLio.MusicServer.Appli.McLogViewer.Dialog
{
	/// <summary>
	/// ログ表示のDialog screen
	/// </summary>
	public class LogDlg : scr.DialogScreen2
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Tooltips for the three buttons; Close and Cancel get the same text.
        /// </summary>
        ToolTip ScreenTool;

        //スクリーンのサイズ保存レジストリのキー
        static string RegKeyWinPos = @"SOFTWARE\Sony Corporation\Mcrew Music Server\WinPos";
        /// <summary>
        /// Value name under RegKeyWinPos that holds this dialog's position string.
        /// </summary>
        static string ErrLogKey;
        
        cmn.MnPartsManager PartsMan;//スクリーンパーツをBadaXMLから読み込ませるマネージャー

        /// <summary>
        /// Resource strings loaded once by the static constructor and shared by every instance.
        /// </summary>
        static string MESSAGETITLE;
        static string ERRORTITLE;
        static string OKBTN;
        static string CANCELBTN;

        ctrl.MnButton CloseBtn;//クローズボタン
        ctrl.MnButton Cancelbtn;
        ctrl.MnButton OkBtn;
        /// <summary>
        /// Recomputed by StaticDataMake from the current size; at 480 x 330 it is X 11, Y 33, 458 x
        /// 252.
        /// </summary>
        Rectangle ListRect;//リストエリア+フレーム部分のサイズ
        /// <summary>
        /// A 26 x 26 clip of the parts image, drawn around the list by ListFrame.
        /// </summary>
        static Image ListFrameImage;
        static int ListFrameImageW;//リストエリア+フレーム部分のサイズ
        /// <summary>
        /// Painter for the frame around ListRect. It is rebuilt together with ListRect and drawn in
        /// LogDlg_Paint.
        /// </summary>
        cld.MnFrameShadow ListFrame;
        public ctrl.MnListView TopListView;//パネル上部のリストビュー
        ctrl.MnScrollView TopSclView;
        public LogList TopListMan;//パネル上部のリストビューマネージャー

        /// <summary>
        /// Runs once before the first instance, so the frame image and strings exist when the base
        /// constructor calls the StaticDataMake override.
        /// </summary>
        static LogDlg()
        {
            ErrLogKey = "ErrLog";
            Image temp = res.MnResource.GetPicture("tripartition.png");
            // Takes the 26 x 26 piece at (0, 64) of the parts image, so ListFrameImageW is 26.
            ListFrameImage = cld.MnPaintLib.CreateClipImage(temp, 0, 64, 26, 26);
            ListFrameImageW = ListFrameImage.Width;

            MESSAGETITLE = res.MnResource.GetString("Message");
            ERRORTITLE = res.MnResource.GetString("CDRip_ErrTitle");
            OKBTN = res.MnResource.GetString("Dlg_OK");
            CANCELBTN = res.MnResource.GetString("Dlg_Cancel");
        }

        /// <summary>
        /// The base constructor sets the size and calls StaticDataMake, which dispatches to the
        /// override below, so ListRect and ListFrame are ready before this body runs.
        /// </summary>
        public LogDlg()
            : base(480, 330)
        {
            this.Size = new System.Drawing.Size(480, 330);
            InitializeComponent();

            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.DoubleBuffer, true);

            //スクリーン部品をbadaXMLから作成する
            Stream BadaxmlStream;
            try
            {
                // The stream is only needed while MnPartsManager builds the parts, so it is closed
                // right after.
                BadaxmlStream = res.MnResource.GetXml("Dlg.xml");
                PartsMan = new cmn.MnPartsManager(this, BadaxmlStream, "DlgBase");
                BadaxmlStream.Close();
            }
            catch
            {
                Trace.WriteLine("XMLファイルのOPENに失敗");
            }
            CloseBtn = (ctrl.MnButton)PartsMan.GetPartsObj("Close");
            CloseBtn.BackColor = cmn.ColDef.DLG_BARCOLOR_LGRAY;
            // Clicks of the layout's buttons all arrive through this one event, and the button
            // Name decides the action.
            PartsMan.MnButtonClick += new EventHandler(PartsMan_MnButtonClick);

            OkBtn = (ctrl.MnButton)PartsMan.GetPartsObj("OK");
            OkBtn.ButtonName = res.MnResource.GetString("Dlg_OK");
            Cancelbtn = (ctrl.MnButton)PartsMan.GetPartsObj("Cancel");
            // The Cancel part is labelled with the close string; with OK hidden below, it is the
            // only bottom button shown.
            Cancelbtn.ButtonName = res.MnResource.GetString("Dlg_Close"); 

            // Title bar images for the base class, each 306 x 22: Tileimg at y 168 is drawn while
            // inactive, and TileimgA at y 144 while active.
            Image temp = res.MnResource.GetPicture("dialog_bar_e.png");
            Tileimg = cld.MnPaintLib.CreateClipImage(temp, 0, 168, 306, 22);
            TileimgA = cld.MnPaintLib.CreateClipImage(temp, 0, 144, 306, 22);

            Image Sb = res.MnResource.GetPicture("scroll.png");
            TopListView = new ctrl.MnListView();
            TopListView.LineMode = ctrl.MnList.DispMode.LINE_FIRST;
            TopListView.BackColor = cmn.ColDef.PANEL_TOPBACK;
            TopListView.SelectOneF = false;
            TopListView.StringClickOK = true;
            // Both focus colours equal the background, so a focused row gets no visible highlight.
            TopListView.FocusColorD = cmn.ColDef.PANEL_TOPBACK;
            TopListView.FocusColor = cmn.ColDef.PANEL_TOPBACK;
            //必要ならば背景を描く
            TopListView.BackDraw += new ctrl.MnList.BackDrawEventHandler(this.TopListView_BackDraw);

            TopSclView = new ctrl.MnScrollView(TopListView);
            // The scroll view is inset from ListRect by 6 on the left and 8 at the top; at the
            // initial size that gives (17, 41) and 448 x 238.
            TopSclView.Location = new Point(ListRect.Location.X + 6, ListRect.Location.Y + 8);
            TopSclView.Size = new System.Drawing.Size(ListRect.Width - 10, ListRect.Height - 14);
            TopSclView.BackColor = cmn.ColDef.PANEL_TOPBACK;
            TopSclView.BackDraw += new ctrl.MnScrollView.BackDrawEventHandler(TopSclView_BackDraw);

            // Vertical bar pieces: two 12 x 40 button images, plus a 12 x 26 bar image and a 12 x
            // 26 box image.
            Image temp2 = cld.MnPaintLib.CreateClipImage(Sb, 0, 0, 12, 40);
            Image temp3 = cld.MnPaintLib.CreateClipImage(Sb, 12, 0, 12, 40);
            Image temp4 = cld.MnPaintLib.CreateClipImage(Sb, 28, 0, 12, 26);
            Image temp5 = cld.MnPaintLib.CreateClipImage(Sb, 44, 0, 12, 26);
            TopSclView.VsclBar.TopBtnSet = temp2;
            TopSclView.VsclBar.BottomBtnSet = temp3;
            TopSclView.VsclBar.SclBarImage = temp4;
            TopSclView.VsclBar.SclBoxImage = temp5;
            TopSclView.VsclBar.BarUpDownMagin = 3;

            // Horizontal bar pieces from further right in the same image: 8 x 60 buttons, plus a
            // 26 x 12 bar image and a 26 x 12 box image.
            temp2 = cld.MnPaintLib.CreateClipImage(Sb, 180, 0, 8, 60);
            temp3 = cld.MnPaintLib.CreateClipImage(Sb, 188, 0, 8, 60);
            temp4 = cld.MnPaintLib.CreateClipImage(Sb, 200, 0, 26, 12);
            temp5 = cld.MnPaintLib.CreateClipImage(Sb, 200, 16, 26, 12);
            TopSclView.HsclBar.LeftBtnSet = temp2;
            TopSclView.HsclBar.RightBtnSet = temp3;
            TopSclView.HsclBar.SclBarImage = temp4;
            TopSclView.HsclBar.SclBoxImage = temp5;
            this.Controls.Add(TopSclView);

            // リストマネージャーを初期化
            TopListMan = new LogList(TopListView);
            // LogDlg_Closing calls vPCman_exit on this same manager before the form closes.
            TopListMan.InitData();

            // Paint is raised by the base OnPaint after it has drawn the background and title bar,
            // so the list frame lands on top.
            this.Paint += new PaintEventHandler(this.LogDlg_Paint);

            // These handlers run after the base OnActivated and OnDeactivate have switched the
            // title bar state, since those raise the events last.
            this.Activated += new EventHandler(this.LogDlg_Activated);
            this.Deactivate += new EventHandler(this.LogDlg_Deactivate);
            this.Closing += new CancelEventHandler(this.LogDlg_Closing);

            this.Resize += new EventHandler(this.LogDlg_Resize);
            // Mono raises no Resize when the window appears: lay the list out for the size set above.
            LogDlg_Resize(this, EventArgs.Empty);

            //--<TAB順を指定する>--------------
            int tabIdx = 0;
            // Only Cancel and Close get tab positions, 0 and 1; OK is hidden.
            this.Cancelbtn.TabIndex = tabIdx++;
            this.CloseBtn.TabIndex = tabIdx++;
            //--<ツールチップ>--------------
            ScreenTool = new ToolTip();

            ScreenTool.SetToolTip(OkBtn, res.MnResource.GetString("Tool_SimplePlistOKBtn"));
            ScreenTool.SetToolTip(CloseBtn, res.MnResource.GetString("Tool_DialogCloseBtn"));
            ScreenTool.SetToolTip(Cancelbtn, res.MnResource.GetString("Tool_DialogCloseBtn"));
            //--</ツールチップ>--------------

            StaticDataMake();
            // Only Close and Cancel are shown, and both end the dialog with Cancel.
            OkBtn.Visible = false;
            CloseBtn.Visible = true;
            Cancelbtn.Visible = true;

            //スクリーンの最後のサイズをレジストリから取得
            ScreenSizeRead();
        }

        //スクリーンの最後のサイズをレジストリへ保存
        private void ScreenSizeWrite()
        {
            Microsoft.Win32.RegistryKey regKey;
            // Opened for writing under LocalMachine. If the key is absent nothing is written, and
            // the key is not created.
            regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(RegKeyWinPos, true);
            if (regKey != null)
            {
                // Stored as left,top,right,bottom. For example, a 480 x 330 window at (100, 50)
                // gives 100,50,580,380; reg_string_rectangle turns right and bottom back into
                // width and height.
                regKey.SetValue(ErrLogKey, Location.X.ToString()+","+ Location.Y.ToString()
                    +","+(Location.X + this.Width).ToString()+","+(Location.Y + this.Height).ToString());

                regKey.Close();
            }
        }

        //スクリーンの最後のサイズをレジストリから取得
        private void ScreenSizeRead()
        {
            Microsoft.Win32.RegistryKey regKey;
            // Opened read only. If the key or value is missing, the window keeps the position it
            // already has.
            regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(RegKeyWinPos);
            if (regKey != null)
            {
                string stringPos="";
                stringPos = (string)regKey.GetValue(ErrLogKey);
                Rectangle tempRect = reg_string_rectangle(stringPos);

                // Only the location is applied. The stored width and height just have to be
                // positive, so an entry marked with -1 or pushed to a negative X leaves the window
                // where it is.
                if (tempRect.X >= 0 && tempRect.Y >= 0 && tempRect.Width > 0 && tempRect.Height > 0)
                {
                    Location = new Point(tempRect.X, tempRect.Y);
                }
                regKey.Close();
            }
        }
        
        //レジストリから取得したサイズを矩形に変換し、Left,Top,Width,Heightに格納。
        private Rectangle reg_string_rectangle(string stringPos)
        {
            // -1 in every field means no usable position; ScreenSizeRead rejects it because of the
            // negative values.
            Rectangle tempRect = new Rectangle(-1, -1, -1, -1);

            // A missing comma makes IndexOf return -1 and Remove throw, and a bad number makes
            // Parse throw. The catch returns whatever fields were already set, and in every such
            // case Height is still -1, so the caller rejects the result.
            try
            {
                if (stringPos != null)
                {
                    string X1 = "";
                    string Y1 = "";
                    string X2 = "";
                    string Y2 = "";

                    // Each step cuts the text before the next comma as one field, then drops that
                    // field and its comma: "100,50,580,380" yields 100, 50, 580 and finally 380.
                    X1 = stringPos.Remove(stringPos.IndexOf(","), stringPos.Length - stringPos.IndexOf(","));
                    stringPos = stringPos.Remove(0, X1.Length + 1);
                    Y1 = stringPos.Remove(stringPos.IndexOf(","), stringPos.Length - stringPos.IndexOf(","));
                    stringPos = stringPos.Remove(0, Y1.Length + 1);
                    X2 = stringPos.Remove(stringPos.IndexOf(","), stringPos.Length - stringPos.IndexOf(","));
                    stringPos = stringPos.Remove(0, X2.Length + 1);
                    Y2 = stringPos;

                    tempRect.X = Int32.Parse(X1);
                    tempRect.Y = Int32.Parse(Y1);
                    // Right and bottom become width and height: 580 - 100 = 480 and 380 - 50 =
                    // 330.
                    tempRect.Width = Int32.Parse(X2) - tempRect.X;
                    tempRect.Height = Int32.Parse(Y2) - tempRect.Y;

                    if (tempRect.X < 0) tempRect.X = 0;
                    if (tempRect.Y < 0) tempRect.Y = 0;
                    // The working area size is the limit, and a window whose right edge passes it
                    // is pulled left. With area width 1024, X 800 and width 480, X becomes 1024 -
                    // 480 = 544. A window wider than the area gets a negative X, which the caller
                    // rejects.
                    Rectangle dispRect = SystemInformation.WorkingArea;
                    if (tempRect.X < dispRect.Width)
                    {
                        if (tempRect.X + tempRect.Width > dispRect.Width)
                        {
                            tempRect.X = dispRect.Width - tempRect.Width;//はみ出る横幅がサイズを越えないようにX位置を調整
                        }
                    }
                    else
                    {
                        // A start at or beyond the area's edge marks the entry unusable; the same
                        // rule applies vertically below.
                        tempRect.X = -1;
                        tempRect.Width = -1;
                    }
                    if (tempRect.Y < dispRect.Height)
                    {
                        if (tempRect.Y + tempRect.Height > dispRect.Height)
                        {
                            tempRect.Y = dispRect.Height - tempRect.Height;//はみ出る縦幅がサイズを越えないようにY位置を調整
                        }
                    }
                    else
                    {
                        tempRect.Y = -1;
                        tempRect.Height = -1;
                    }
                }
            }
            catch
            {   //エラーならサイズ無しで戻す
            }

            return tempRect;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Written before the base disposes the form, while Location and size still hold the
            // window's last values.
            ScreenSizeWrite();
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        //------初期化------------初期化------------初期化------------初期化------------
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = res.MnResource.GetString("LogDlg_Title");
            this.Text = res.MnResource.GetString("LogDlg_Title");
        }
        #endregion

        //-----< スクリーンベースの初期化 >-----
        protected override void StaticDataMake()
        {
            base.StaticDataMake();
            // Insets are 11 on the left and right, 33 at the top and 45 at the bottom, so 480 x
            // 330 gives 11, 33, 458 x 252.
            ListRect = new Rectangle(new Point(11, 33), new Size(this.Width - 22, this.Height - 78));
            // With the 26 pixel frame image this is (26 - 2) / 3 = 8.
            ListFrame = new cld.MnFrameShadow(ListFrameImage, (ListFrameImageW-2) / 3, ListRect);
        }

        //----- スクリーン自体のSize Event -----
        private void LogDlg_Resize(object sender, EventArgs e)
        {
            // Recomputes everything that depends on size, including the base painters through
            // base.StaticDataMake.
            StaticDataMake();
            TopSclView.Location = new Point(ListRect.Location.X + 6, ListRect.Location.Y + 8);
            TopSclView.Size = new System.Drawing.Size(ListRect.Width - 10, ListRect.Height - 14);
            // Close sits 2 pixels from the right edge in the title bar; OK sits 15 from the right
            // and 10 from the bottom.
            CloseBtn.Location = new Point(this.Width - (CloseBtn.Width + 2), 3);
            OkBtn.Location = new Point(this.Width - (OkBtn.Width + 15), this.Height - (OkBtn.Height + 10));
            this.Invalidate();

            //スクリーンの最後のサイズをレジストリから取得
            ScreenSizeRead();
        }

        //----- スクリーンのActivateイベント -----
        private void LogDlg_Activated(object sender, EventArgs e)
        {
            // Light gray close button background while active and the darker variant while
            // inactive, in step with the title bar images the base switches.
            CloseBtn.BackColor = cmn.ColDef.DLG_BARCOLOR_LGRAY;
            this.Invalidate();
        }

        //----- スクリーンのDeactivateイベント -----
        private void LogDlg_Deactivate(object sender, EventArgs e)
        {
            CloseBtn.BackColor = cmn.ColDef.DLG_BARCOLOR_LGRAYD;
            this.Invalidate();
        }

        //----- Headerボタンクリックイベント -----
        private void PartsMan_MnButtonClick(Object sender, EventArgs e)
        {
            // The button Name selects the action; a click on any other part is ignored.
            switch (((ctrl.MnButton)sender).Name)
            {
                case "Close":
                case "Cancel":
                    // Setting DialogResult on a modal form closes it, so ShowDialog returns
                    // Cancel.
                    DialogResult = DialogResult.Cancel;//ダイアログを閉じる
                    break;
                default:
                    break;
            }
        }

        //リストコントロールの背景を青くする
        private void TopListView_BackDraw(Object sender, PaintEventArgs e)
        {
            Point loc;
            Point cntrlLocD = TopListView.Location;
            loc = new Point(cntrlLocD.X, TopListView.Location.Y);
            CntrlBlueBackDraw(loc, TopListView.Size, e.Graphics, this.Height);
        }
        //スクロールコントロールの背景を青くする
        private void TopSclView_BackDraw(Object sender, PaintEventArgs e)
        {
            Point loc;
            Point cntrlLocD = TopSclView.Location;
            loc = new Point(cntrlLocD.X, TopSclView.Location.Y);
            CntrlBlueBackDraw(loc, TopSclView.Size, e.Graphics, this.Height);
        }

        //スクリーンの画像パーツの描画
        private void LogDlg_Paint(object sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            // ListFrame holds fixed bounds, so it shows the current size only because
            // StaticDataMake rebuilt it on resize.
            ListFrame.ShadowFillPaint(g);
        }


        //スクリーンクローズした時の処理
        //----- スクリーン自体のCloseイベント -----
        private void LogDlg_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Runs while the form closes, before Dispose stores the position.
            TopListMan.vPCman_exit();
        }        
    }
}
