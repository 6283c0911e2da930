/*
 * Provides a borderless form base that draws its own dialog look: a framed background, a gradient
 * along the bottom, a title bar with image and text, and a one pixel border. The static
 * constructor cuts the shared images and the font from resources once. The size-dependent painters
 * are built by the virtual StaticDataMake, which both constructors call and which must run again
 * after a size change, as thisWidth and thisHeight do. Activation toggles ActiveF so the title bar
 * is drawn active or inactive. Dragging with any button but the right one moves the window, and
 * releasing Escape sets DialogResult to Cancel.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using cmn=NordaLio.MusicServer.Appli.McLogViewer.Common;
using cld=NordaLio.MusicServer.Appli.McLogViewer.MnControl.Lib;
using dlg=NordaLio.MusicServer.Appli.McLogViewer.Dialog;
using res=NordaLio.MusicServer.Appli.McLogViewer.Resource;

namespace NordaLio.MusicServer.Appli.McLogViewer.Screen
{
	/// <summary>
	/// SonyUIの各種Dialogスクリーンの元になるScreenDialog
	/// </summary>
	public class DialogScreen2 : System.Windows.Forms.Form
	{
        /// <summary>
        /// Client coordinates of the press, kept for the whole drag. The form moves with the
        /// cursor, so the grabbed point stays at the same client position.
        /// </summary>
        Point MouseDownPoint;//ドラッグ開始位置
        bool MouseIsDown;//ドラッグ中フラグ

        cld.MnImageLine HeadBarA;//タイトルバー(アクティブ)
        cld.MnImageLine HeadBar;//タイトルバー
        /// <summary>
        /// True after construction and activation, false after deactivation; selects which title
        /// bar set TitleBarPaintG draws.
        /// </summary>
        bool ActiveF;//アクティブ状態

        /// <summary>
        /// Both title bar images are 26 x 22 clips; the 22 matches the offset at which
        /// StaticDataMake starts the frame.
        /// </summary>
        static Image HeaderImage;//タイトルバー画像
        static int HeaderImageH;
        static Image HeaderImageA;//タイトルバー画像(アクティブ)
        static int HeaderImageAH;

        static Image BackTopImage;//ダイアログの上部LeftCorner-backImage
        static Image BackTopGradSize;//ダイアログの上部sizeBar-backImage
        static Image BackTopShadow;//ダイアログ右側影画像
        static Image BackTopGrad;//ダイアログ上部Grad影画像
        static int BackTopGradH;
        static int BackTopGradSizeH;

        /// <summary>
        /// Size-dependent painters rebuilt by StaticDataMake; TopFrame and TopGradLine are drawn in
        /// OnPaint.
        /// </summary>
        cld.MnFrameShadow TopFrame;
        cld.MnImageLine TopGradLineSize;
        cld.MnImageLine TopGradLine;

        static Font SmallFont;

        /// <summary>
        /// An 8 x 8 tile used by CntrlBlueBackDraw.
        /// </summary>
        static Image Blueparts;//水色アキエリパーツ
        static int BluepartsW;//水色アキエリパーツW
        static int BluepartsH;//水色アキエリパーツH

        Image PTitleimg;//タイトルバーのタイトル部
        Image PTitleimgA;//タイトルバーのタイトル部A
        int PTitleX;//タイトルバーのタイトル部Ｘ座標
        string PTitleStr;//タイトル文字列
        /// <summary>
        /// Instance defaults. SmallFont is already set here, because the static constructor runs
        /// before any instance field initializer.
        /// </summary>
        Color PStrColA = cmn.ColDef.DLG_Title_WHITEBLUE;//タイトル文字色A
        Color PStrCol = cmn.ColDef.BARBTN_STRING_GRAY;//タイトル文字色
        Font PStrFont = SmallFont;//タイトル文字フォント

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

        /// <summary>
        /// Runs once before the first instance of this class or a subclass, so every dialog shares
        /// these clipped images.
        /// </summary>
        static DialogScreen2()
        {
            Image barImage = res.MnResource.GetPicture("dialog_bar_e.png");
            HeaderImage = cld.MnPaintLib.CreateClipImage(barImage, 280, 24, 26, 22);
            HeaderImageH = HeaderImage.Height;
            HeaderImageA = cld.MnPaintLib.CreateClipImage(barImage, 280, 0, 26, 22);
            HeaderImageAH = HeaderImageA.Height;

            Image windowImage = res.MnResource.GetPicture("window.png");
            BackTopImage = cld.MnPaintLib.CreateClipImage(windowImage, 0, 0, 26, 26);
            BackTopGradSize = cld.MnPaintLib.CreateClipImage(windowImage, 0, 32, 26, 74);
            BackTopGradSizeH = BackTopGradSize.Height;
            BackTopShadow = cld.MnPaintLib.CreateClipImage(windowImage, 22, 32, 4, 74);
            BackTopGrad = cld.MnPaintLib.CreateClipImage(windowImage, 0, 112, 26, 74);
            BackTopGradH = BackTopGrad.Height;

            Image partsImage = res.MnResource.GetPicture("tripartition.png");
            Blueparts = cld.MnPaintLib.CreateClipImage(partsImage, 73, 73, 8, 8);
            BluepartsW = Blueparts.Width;
            BluepartsH = Blueparts.Height;

            FontFamily fontFamily = new FontFamily("Arial");
            // The size is given as 14 pixels, not points.
            SmallFont = new Font(fontFamily, 14f, FontStyle.Regular, GraphicsUnit.Pixel);
        }

		public DialogScreen2()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			this.SetStyle( ControlStyles.AllPaintingInWmPaint, true );
			this.SetStyle( ControlStyles.UserPaint, true );
			this.SetStyle( ControlStyles.DoubleBuffer, true );

            StaticDataMake();
            ActiveF = true;
		}

        /// <summary>
        /// Width and Height are set before StaticDataMake, so an override called from here already
        /// sees the requested size, although the subclass constructor body has not run yet.
        /// </summary>
        public DialogScreen2(int dialogwidth, int dialogheight)
        {
            InitializeComponent();
            this.Width = dialogwidth;
            this.Height = dialogheight;

            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.DoubleBuffer, true);

            StaticDataMake();
            ActiveF = true;
        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
                if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(DialogScreen2));
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
            this.ClientSize = new System.Drawing.Size(300, 300);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DialogScreen2";
            this.Text = "Search";

        }
		#endregion

		//----- スクリーンを構成するパーツの初期化
        protected virtual void StaticDataMake()
        {
            Rectangle frameRect, gradRect;
            int gradH, gradY;
            // With the 74 pixel gradient image and height 330, gradY is 256 and gradH is 74.
            CulcGradHeight(this.Height, BackTopGradH, out gradY, out gradH);

            // The frame starts under the 22 pixel title bar and covers the rest of the form.
            frameRect = new Rectangle(0, 22, this.Width, this.Height - 22);
            TopFrame = new cld.MnFrameShadow(BackTopImage, 8, frameRect);

            gradRect = new Rectangle(0, gradY, this.Width, gradH);
            TopGradLineSize = new cld.MnImageLine(BackTopGradSize, new Size(8, BackTopGradSizeH), gradRect, cld.MnImageLine.DrawDirection.Horizon);
            TopGradLine = new cld.MnImageLine(BackTopGrad, new Size(8, BackTopGradH), gradRect, cld.MnImageLine.DrawDirection.Horizon);

            // Both title bars span the full width at the height of their images.
            Rectangle headRect = new Rectangle(0, 0, this.Width, HeaderImageH);
            HeadBar = new cld.MnImageLine(HeaderImage, new Size(8, HeaderImageH), headRect, cld.MnImageLine.DrawDirection.Horizon);
            HeadBarA = new cld.MnImageLine(HeaderImageA, new Size(8, HeaderImageAH), headRect, cld.MnImageLine.DrawDirection.Horizon);
        }

        //----- グラデーション部分の位置と高さを求める
        private void CulcGradHeight(int h, int gradH, out int gradLocY, out int calGradH)
        {
            // A form no taller than the gradient gets a gradient of its full height from the top,
            // so h 60 gives Y 0 and height 60. Otherwise the gradient is bottom-aligned, so h 330
            // gives Y 256.
            if (h <= gradH)
            {
                calGradH = h;
                gradLocY = 0;
                return;
            }
            calGradH = gradH;
            gradLocY = h - gradH;
        }

		//----- スクリーンの描画
        protected override void OnPaint(PaintEventArgs pe)
        {
            //本体描画
            TopFrame.ShadowFillPaint(pe.Graphics);
            // The order sets the layering: frame fill, gradient, title bar, then border.
            // base.OnPaint comes last and raises Paint, so subclass handlers draw on top.
            TopGradLine.LinePaint(pe);
            TitleBarPaintG(pe.Graphics);

            // Width - 1 and Height - 1 keep the right and bottom edges on the last pixel inside
            // the form.
            pe.Graphics.DrawRectangle(new Pen(Color.FromArgb(146, 154, 170), 1), 0, 0, this.Width - 1, this.Height - 1);
            base.OnPaint(pe);

        }

        //----- タイトルバーの描画
        private void TitleBarPaintG(Graphics g)
        {
            SizeF strSize;
            Brush activeBrush = new SolidBrush(PStrColA);
            Brush brush = new SolidBrush(PStrCol);
            int imgW = 0;

            // The title image is centred vertically in the 22 pixel bar, so a 16 pixel image sits
            // at Y 3. The text starts 3 pixels after the image, or 3 pixels after PTitleX when
            // there is no image.
            if (ActiveF)
            {
                HeadBarA.LinePaintG(g);
                if (PTitleimgA != null)
                {
                    g.DrawImage(PTitleimgA, PTitleX, (HeaderImageAH - PTitleimgA.Height) / 2);
                    imgW = PTitleimgA.Width;
                }
                if (PTitleStr != null)
                {
                    // Measured only to centre the text vertically.
                    strSize = g.MeasureString(PTitleStr, PStrFont, new SizeF((float)this.Width, (float)this.Height));
                    g.DrawString(PTitleStr, PStrFont, activeBrush, (float)(PTitleX + imgW + 3), (HeaderImageAH - strSize.Height) / 2f);
                }
            }
            else
            {
                HeadBar.LinePaintG(g);
                if (PTitleimg != null)
                {
                    g.DrawImage(PTitleimg, PTitleX, (HeaderImageH - PTitleimg.Height) / 2);
                    imgW = PTitleimg.Width;
                }
                if (PTitleStr != null)
                {
                    strSize = g.MeasureString(PTitleStr, PStrFont, new SizeF((float)this.Width, (float)this.Height));
                    // The inactive text sits 2 pixels lower than the active text.
                    g.DrawString(PTitleStr, PStrFont, brush, (float)(PTitleX + imgW + 3), (HeaderImageAH - strSize.Height) / 2f + 2f);
                }
            }
        }

        protected override void OnActivated(EventArgs e)
        {
            // Invalidate repaints the title bar in the new state, and the base call then raises
            // Activated for subclass handlers.
            ActiveF = true;
            Invalidate();
            base.OnActivated(e);
        }

        protected override void OnDeactivate(EventArgs e)
        {
            ActiveF = false;
            Invalidate();
            base.OnDeactivate(e);
        }

        //フォームのドラッグのイベントドリブン
        protected override void OnMouseDown(MouseEventArgs e)
        {
            //ドラッグ処理 ---ここから
            //マウスの右ボタンなら終了
            if (e.Button == MouseButtons.Right) return;

            // A right press neither starts a drag nor reaches base.OnMouseDown, so MouseDown
            // handlers never see it.
            MouseIsDown = true;
            MouseDownPoint = new Point(e.X, e.Y);

            //移動モードに入る処理
            base.OnMouseDown(e);
        }

        //フォームのドラッグのイベントドリブン
        protected override void OnMouseMove(MouseEventArgs e)
        {
            Point MouseMovePoint = new Point(e.X, e.Y);

            //フォーム全体のドラッグ処理
            if (MouseIsDown)
            {
                // The window moves only while the cursor's screen point lies in the working area.
                // For a press at (50, 10) and a move to (60, 12), Left grows by 10 and Top by 2.
                if (SystemInformation.WorkingArea.Contains(PointToScreen(MouseMovePoint)))
                {
                    Top += (e.Y - MouseDownPoint.Y);
                    Left += (e.X - MouseDownPoint.X);
                }
            }

            //フォームのドラッグ
            //移動モードに入る
            base.OnMouseMove(e);
        }

        /// <summary>
        /// Only a release of a non-right button ends the drag, matching OnMouseDown ignoring right
        /// presses.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            //ドラッグ処理 ---
            if (e.Button != MouseButtons.Right) MouseIsDown = false;

            //移動モードが終る処理
            base.OnMouseUp(e);
        }

        public void Panel_MouseAttach(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Passes the message to ProcessKeyEventArgs first, so the form's own key events, and with
        /// them the Escape handling in OnKeyUp, fire even while a child control has focus.
        /// </summary>
        protected override bool ProcessKeyPreview(ref Message m)
        {
            //バスした処理が有効の場合TRUE、処理が有効でない場合はFALSEを返します。
            this.ProcessKeyEventArgs(ref m);
            return (base.ProcessKeyPreview(ref m));
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            Keys key = e.KeyCode;   //他のイベントからはKeyCodeプロパティから特定キーが取り出せます

            switch (key)
            {
                // Setting DialogResult on a modal form closes it; the key acts on release, not on
                // press.
                case Keys.Escape: this.DialogResult = System.Windows.Forms.DialogResult.Cancel; break;
            }
            base.OnKeyUp(e);
        }

        //------  画面コモンパーツ関数  ------
        //押下可能なコントロールボタンの青い背景を描く処理
        public static void CntrlBlueBackDraw(Point loc, Size contrlSize, Graphics g, int h)
        {
            // Tiles the 8 x 8 image over a rectangle of the control's size, starting at the origin
            // of g.
            System.Drawing.Rectangle rect = new System.Drawing.Rectangle(0, 0, contrlSize.Width, contrlSize.Height);
            cld.MnPaintLib.PatternDraw(g, Blueparts, rect,
                new Rectangle(0, 0, BluepartsW, BluepartsH));
        }


        //------  タイトルバー・プロパティ  ------
        #region プロパティ

        //タイトルバーのタイトル部
        public System.Drawing.Image Tileimg
        {
            // Drawn while inactive; TileimgA is drawn while active.
            get { return PTitleimg; }
            set { PTitleimg = value; }
        }
        //タイトルバーのタイトル部A
        public Image TileimgA
        {
            get { return PTitleimgA; }
            set { PTitleimgA = value; }
        }
        //タイトルバーのタイトル部Ｘ座標
        public int TitleX
        {
            get { return PTitleX; }
            set { this.PTitleX = value; }
        }
        //タイトルバーのタイトル文字列
        public string TitleStr
        {
            get { return PTitleStr; }
            set { this.PTitleStr = value; }
        }
        //タイトルバーのタイトル文字色A
        public Color StrColA
        {
            get { return PStrColA; }
            set { PStrColA = value; }
        }
        //タイトルバーのタイトル文字色
        public Color StrCol
        {
            get { return PStrCol; }
            set { PStrCol = value; }
        }
        //タイトルバーのタイトル文字フォント
        public Font StrFont
        {
            get { return PStrFont; }
            set { PStrFont = value; }
        }

        public int thisWidth
        {
            get { return (this.Width); }
            set
            {
                this.Width = value;
                // StaticDataMake must follow every size change, otherwise the frame, gradient and
                // title bar keep their old bounds.
                StaticDataMake();
                this.Invalidate();
            }
        }
        public int thisHeight
        {
            get { return (this.Height); }
            set
            {
                this.Height = value;
                StaticDataMake();
                this.Invalidate();
            }
        }

        #endregion
    }
}
