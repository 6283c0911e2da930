/*
 * Dialog that edits the title and URL of one web-radio station held in a WebRadioVirtual library.
 * The constructor sizes the form and builds the bar images and layout in StaticDataMake. It loads
 * the Apply, Cancel and Close buttons from the URLDlg entry of Dlg.xml in SetURL_Paint_Base, and
 * only then creates the two text boxes, prefilled from the selected station. SetURL_Paint draws
 * the frame, bars, icon and labels behind the text boxes on each repaint. Apply copies the text
 * back into the station object before returning OK, while Cancel and Close return Cancel without
 * touching it.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.IO;

using NordaLio.MusicServer.Appli.NorvoLio.WebRadio;
using NordaLio.MusicServer.Appli.NorvoLio.Resource;
using NordaLio.MusicServer.Appli.NorvoLio.Common;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib;
using NordaLio.MusicServer.Appli.NorvoLio.Screen;
using NordaLio.MusicServer.Library.McVirtualMan;

namespace NordaLio.MusicServer.Appli.NorvoLio.Dialog
{
    public class SetURL : DialogScreen2
    {
        /// <summary>
        /// Only released in Dispose; nothing in this class adds to it.
        /// </summary>
        private System.ComponentModel.Container components;

        /// <summary>
        /// Assigned in SetURL_Paint_Base; it supplies the buttons and raises their click event.
        /// </summary>
        private MnPartsManager PartsMan = null;

        private MnButton OKbtn;
        private MnButton Cancelbtn;
        private MnButton Closebtn;

        private MnTextBox TextBoxTitle;
        private MnTextBox TextBoxURL;

        /// <summary>
        /// These images are static, so every SetURL shares them, and each new instance clips them
        /// again in StaticDataMake, replacing the previous ones.
        /// </summary>
        private static Image TreeFrameImage;
        private static int TreeFrameImageW = 0;
        private MnFrameShadow TreeFrame;

        /// <summary>
        /// Library whose AllStation list holds the Station objects that this dialog reads and
        /// writes by index.
        /// </summary>
        WebRadioVirtual MLibV;        //オフラインライブラリ

        private static Image EditStTitleBarImage = null;
        private static Image EditStURLBarImage = null;
        private static int EditStTitleBarImageH;
        private static int EditStURLBarImageH;
        private MnImageLine EditStTitleBar;
        private MnImageLine EditStURLBar;


        private static Image DiscIcon = null;

        /// <summary>
        /// Index into MLibV.AllStation of the station being edited; any negative value, including
        /// the default -1, means no station, so the boxes start empty and Apply stores nothing.
        /// </summary>
        private int SelectStation = -1;
    
        public SetURL(WebRadioVirtual mliv,int selectStation) : base(400,200)
        {
            // Matches the size given to the base constructor; StaticDataMake reads this.Width to
            // lay out the bars, so the size must be set before it runs.
            this.Size = new System.Drawing.Size(400, 200);
            System.Drawing.FontFamily f = new System.Drawing.FontFamily("Arial");
            this.Font = new System.Drawing.Font(f, 14, FontStyle.Regular, GraphicsUnit.Pixel);
            // This call is required by the Web Forms Designer.
            InitializeComponent();
            //共有データの初期化
            MLibV = mliv;
            SelectStation = selectStation;
            // Must run before any paint, because it creates the frame, bar and icon images that
            // SetURL_Paint draws.
            StaticDataMake();

            // Creates OKbtn, Cancelbtn and Closebtn, so it must come before the tab-order block
            // below, which uses them.
            SetURL_Paint_Base();

            TextBoxTitle = new MnTextBox();
            TextBoxTitle.Size = new System.Drawing.Size(320, 16);
            // Six pixels below the title bar's top edge (63), leaving room left of x=48 for the
            // 14-pixel-wide DiscIcon drawn at (31, 69).
            TextBoxTitle.Location = new System.Drawing.Point(48, 69);
            TextBoxTitle.BackColor = System.Drawing.Color.White;
            TextBoxTitle.TabStop = false;
            TextBoxTitle.BaseTextBoxSize = new System.Drawing.Size(320, 16);
            TextBoxTitle.BaseTextBoxLocation = new System.Drawing.Point(0, -2);
            TextBoxTitle.BaseTextBoxBackColor = TextBoxTitle.BackColor;
            TextBoxTitle.Font = this.Font;
            TextBoxTitle.ForeColor = ColDef.DLG_Title_BLACK;
            TextBoxTitle.TextAlign = HorizontalAlignment.Left;
            if (SelectStation >= 0)
            {
                TextBoxTitle.Text = ((Station)MLibV.AllStation[SelectStation]).Title1;
            }
            else
            {
                TextBoxTitle.Text = "";
            }
            this.Controls.Add(TextBoxTitle);

            TextBoxURL = new MnTextBox();
            TextBoxURL.Size = new System.Drawing.Size(340, 16);
            // No icon sits beside this box, so it starts at x=28 and is 20 pixels wider; y=120 is
            // again six pixels below its bar (114).
            TextBoxURL.Location = new System.Drawing.Point(28, 120);
            TextBoxURL.BackColor = System.Drawing.Color.White;
            TextBoxURL.TabStop = false;
            TextBoxURL.BaseTextBoxSize = new System.Drawing.Size(340, 16);
            TextBoxURL.BaseTextBoxLocation = new System.Drawing.Point(0, -2);
            TextBoxURL.BaseTextBoxBackColor = TextBoxURL.BackColor;
            TextBoxURL.Font = this.Font;
            TextBoxURL.ForeColor = ColDef.DLG_Title_BLACK;
            TextBoxURL.TextAlign = HorizontalAlignment.Left;
            if (SelectStation >= 0)
            {
                TextBoxURL.Text = ((Station)MLibV.AllStation[SelectStation]).URL;
            }
            else
            {
                TextBoxURL.Text = "";
            }
            this.Controls.Add(TextBoxURL);

            //タブインデックス
            int i = 0;
            // Tab order runs title, URL, Apply, Cancel, Close, as indices 0 to 4.
            TextBoxTitle.TabIndex = i; i++;
            TextBoxURL.TabIndex = i; i++;

            OKbtn.TabIndex = i; i++;
            Cancelbtn.TabIndex = i; i++;
            Closebtn.TabIndex = i; i++;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Web Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.AutoScaleMode = AutoScaleMode.None;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = NordaLio.MusicServer.Appli.NorvoLio.Resource.MnResource.GetString("WebRadio_Menu_SetURL");
            this.Text = NordaLio.MusicServer.Appli.NorvoLio.Resource.MnResource.GetString("WebRadio_Menu_SetURL");


            this.Paint += new PaintEventHandler(SetURL_Paint);
    
        }
        #endregion

         /// <summary>
         /// Calls the base version first, then assigns the inherited Tileimg, TileimgA, TitleStr
         /// and TitleW before building this dialog's own frame image, both input bars and the icon.
         /// </summary>
         protected override void StaticDataMake()
        {
            base.StaticDataMake();

            //明細バー
            Image dlgImg = MnResource.GetPicture("dialog_bar_e_png");
            Tileimg = MnPaintLib.CreateClipImage(dlgImg, 576, 168, 80, 22);
            TileimgA = MnPaintLib.CreateClipImage(dlgImg, 576, 144, 80, 22);

            TitleStr = MnResource.GetString("WebRadio_Edit_Information");
            string width = MnResource.GetString("STATION_Width");
            // The STATION_Width resource text is parsed as a 16-bit integer, so a non-numeric or
            // out-of-range value throws here.
            TitleW = (System.Convert.ToInt16(width));
        

            Image trifImg = MnResource.GetPicture("tripartition_png");
            TreeFrameImage = MnPaintLib.CreateClipImage(trifImg, 0, 64, 26, 26);
            TreeFrameImageW = TreeFrameImage.Width;

            EditStTitleBarImage = MnPaintLib.CreateClipImage(trifImg, 80, 0, 26, 24);
            EditStTitleBarImageH = EditStTitleBarImage.Height;
            // Width is 400 - 47 = 353, so the bar spans x 24 to 377 at y 63 and takes the height
            // of its image.
            Rectangle sArea = new Rectangle(24, 63, this.Width - 47, EditStTitleBarImageH);
            this.EditStTitleBar = new MnImageLine(EditStTitleBarImage, new Size(8, EditStTitleBarImageH), sArea, MnImageLine.DrawDirection.Horizon);

            // Clipped from the same sheet region as the title bar, so the two bars differ only in
            // their y position (114).
            EditStURLBarImage = MnPaintLib.CreateClipImage(trifImg, 80, 0, 26, 24);
            EditStURLBarImageH = EditStURLBarImage.Height;
            sArea = new Rectangle(24, 114, this.Width - 47, EditStURLBarImageH);
            this.EditStURLBar = new MnImageLine(EditStURLBarImage, new Size(8, EditStURLBarImageH), sArea, MnImageLine.DrawDirection.Horizon);

            Image iconImg = MnResource.GetPicture("icon_png");
            DiscIcon = MnPaintLib.CreateClipImage(iconImg, 145, 122, 14, 13);
        }

        private void SetURL_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            // On the 400x200 form this gives (12, 34, 377, 120); the frame area below adds one
            // pixel of height.
            Rectangle upRect = new Rectangle(12, 34, this.Width - 23, this.Height - 80);
            Rectangle tfArea = new Rectangle(upRect.X, upRect.Y, upRect.Width, upRect.Height + 1);
            // A new frame is built on every paint from the current size; the second argument is
            // (26 - 2) / 3 = 8 for the 26-pixel-wide clip.
            this.TreeFrame = new MnFrameShadow(TreeFrameImage, (TreeFrameImageW - 2) / 3, tfArea);
            this.TreeFrame.ShadowFillPaint(e.Graphics);

            EditStTitleBar.LinePaint(e);
            EditStURLBar.LinePaint(e);

            // Drawn at the same y as the title box, in the gap left of it.
            e.Graphics.DrawImage(DiscIcon, 31, 69);

            //Dialog上部文字列表示
            System.Drawing.FontFamily fFamily = new System.Drawing.FontFamily("Arial");
            System.Drawing.Font strFont = new System.Drawing.Font(fFamily, 12, FontStyle.Regular, GraphicsUnit.Pixel);
            string st_dg_1 = NordaLio.MusicServer.Appli.NorvoLio.Resource.MnResource.GetString("WebRadio_Station"); //放送局
            // Each label is placed 3 pixels left of and 19 pixels above its bar's DrawRect, so
            // moving a bar moves its label with it.
            e.Graphics.DrawString(st_dg_1, strFont, new System.Drawing.SolidBrush(ColDef.DLG_STATIC_BLACK),
                        this.EditStTitleBar.DrawRect.Left - 3, this.EditStTitleBar.DrawRect.Top - 19);
            string st_dg_2 = NordaLio.MusicServer.Appli.NorvoLio.Resource.MnResource.GetString("WebRadio_URL"); //URL
            e.Graphics.DrawString(st_dg_2, strFont, new System.Drawing.SolidBrush(ColDef.DLG_STATIC_BLACK),
                this.EditStURLBar.DrawRect.Left - 3, this.EditStURLBar.DrawRect.Top - 19);

        }

        #region 操作部品の定義
        /// <summary>
        /// Builds the buttons from the URLDlg layout, then fetches each one by its part name; these
        /// names, leading space included, are also the keys matched in Btn_MnButtonClickEvent.
        /// </summary>
        private void SetURL_Paint_Base()
        {
            // ==========================
            // コントロール群のメモリ確保
            // ==========================
            try
            {
                Stream s = MnResource.GetXml("Dlg.xml");
                PartsMan = new MnPartsManager(this, s, "URLDlg");
                s.Close();
            }
            catch
            {
                // A failure to load the layout only writes a trace line.
                Trace.WriteLine("XMLファイルのOPENに失敗");
            }
            
            // ボタンの生成
            this.OKbtn = (MnButton)PartsMan.GetPartsObj(" Apply");
            this.OKbtn.ButtonName = NordaLio.MusicServer.Appli.NorvoLio.Resource.MnResource.GetString("Dlg_Apply");
            this.Cancelbtn = (MnButton)PartsMan.GetPartsObj(" Cancel");
            this.Cancelbtn.ButtonName = NordaLio.MusicServer.Appli.NorvoLio.Resource.MnResource.GetString("Dlg_Cancel");
            // Closebtn gets no ButtonName, only a bar colour that the Activated and Deactivate
            // handlers switch later.
            this.Closebtn = (MnButton)PartsMan.GetPartsObj(" Close");
            this.Closebtn.BackColor = ColDef.DLG_BARCOLOR_LGRAY;
           
             // ボタンイベント
            PartsMan.MnButtonClick += new EventHandler(Btn_MnButtonClickEvent);

            //EVENT
            Activated += new EventHandler(SetURL_Activated);
            // Activation changes only the Close button's colour; see the two handlers below.
            Deactivate += new EventHandler(SetURL_Deactivate);
        }
        #endregion

        #region イベント処理
        private void Btn_MnButtonClickEvent(object sender, System.EventArgs e)
        {
            // All three buttons report through the single PartsMan event, and the sender's Name
            // selects the action; any other name leaves DialogResult unchanged.
            switch (((MnButton)sender).Name)
            {
                case " Apply":
                   // Writes straight into the shared Station object, so the library holds the new
                   // title and URL as soon as Apply is pressed.
                   if (SelectStation >= 0)
                    {
                        ((Station)MLibV.AllStation[SelectStation]).Title1 = TextBoxTitle.Text;
                        ((Station)MLibV.AllStation[SelectStation]).URL = TextBoxURL.Text;
                    }
                    // Setting DialogResult closes the form when it was shown with ShowDialog.
                    DialogResult = System.Windows.Forms.DialogResult.OK; // 戻り値の設定 
                    break;
                case " Cancel":
                    DialogResult = DialogResult.Cancel;
                    break;
                // Close is handled exactly like Cancel.
                case " Close":
                    DialogResult = DialogResult.Cancel;
                    break;
            }
        }
 
              #endregion

        #region SetURL_Activated
        private void SetURL_Activated(object sender, EventArgs e)
        {
            // Light grey while the dialog is active; Invalidate repaints the form so the change
            // shows.
            Closebtn.BackColor = ColDef.DLG_BARCOLOR_LGRAY;
            Invalidate();
        }

        #endregion

        #region SetURL_Deactivate
        private void SetURL_Deactivate(object sender, EventArgs e)
        {
            // The darker LGRAYD shade marks the inactive state.
            Closebtn.BackColor = ColDef.DLG_BARCOLOR_LGRAYD;
            Invalidate();
        }
        #endregion

    }
}
