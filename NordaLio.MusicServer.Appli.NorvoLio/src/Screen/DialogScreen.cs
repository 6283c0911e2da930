/*
 * Draws and drives a borderless dialog window that supplies its own chrome: a tiled white
 * background with a top strip, header and footer bars that switch between two image sets as the
 * window gains or loses activation, an optional title image and string, a resize grip and a
 * one-pixel frame. Mouse handlers stand in for the missing system border. A press inside the edge
 * zone, whose depth is set by RESIZEWIDTH, starts a resize that is previewed with ResizeLine and
 * applied on release. A press elsewhere drags the window. Escape on key-up and Alt+F4 on key-down
 * set DialogResult to Cancel.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib;
using NordaLio.MusicServer.Appli.NorvoLio.Resource;
using NordaLio.MusicServer.Appli.NorvoLio.Common;

namespace NordaLio.MusicServer.Appli.NorvoLio.Screen
{
    /// <summary>
    /// Callers set the title properties, Limit and Size. The edge zones are computed only from the
    /// Resize event, so they stay empty and match no point until the size first changes after
    /// construction.
    /// </summary>
    public class DialogScreen : System.Windows.Forms.Form
    {
        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>リサイズ幅</summary>
        public const int RESIZEWIDTH = 7;

        // ------ リサイズ処理 -----
        private enum ResizeDirection {
            /// <summary>
            /// NONE means no resize is in progress, so a press either drags the window or does
            /// nothing. EDGE is the bottom-right corner only; no other corner has a zone of its
            /// own.
            /// </summary>
            NONE,
            TOP,
            LEFT,
            RIGHT,
            BOTTOM,
            EDGE
        }
        /// <summary>
        /// Set by OnMouseDown, read by OnMouseMove, MouseCursorChange and WinResize, and reset to
        /// NONE on every mouse-up.
        /// </summary>
        private ResizeDirection ResizeDir = ResizeDirection.NONE;

        /// <summary>上側のリサイズ領域</summary>
        private Rectangle RsRectTop;
        /// <summary>左側のリサイズ領域</summary>
        private Rectangle RsRectLeft;
        /// <summary>右側のリサイズ領域</summary>
        private Rectangle RsRectRight;
        /// <summary>下側のリサイズ領域</summary>
        private Rectangle RsRectBottom;
        /// <summary>右下のリサイズ領域</summary>
        private Rectangle RsRectEdge;

        // リサイズ時 (右下の端点の座標はマウスの位置と同じだから )
        /// <summary>リサイズ開始地点</summary>
        private System.Drawing.Point StartPoint = System.Drawing.Point.Empty;

        /// <summary>マウスをプッシュした地点</summary>
        private Point MouseDownPoint;
        /// <summary>マウスは押されているか</summary>
        private bool MouseIsDown = false;

        /// <summary>
        /// The A-suffixed bars are painted while the window is active. Each active/inactive pair
        /// shares one rectangle, and StaticDataMake rebuilds all four on every Resize event.
        /// </summary>
        private MnImageLine HeadBarA;
        private MnImageLine HeadBar;
        private MnImageLine FootBar;
        private MnImageLine FootBarA;

        // ------ 背景 ------
        private static Image WhiteFlat;
        /// <summary>
        /// Static images and their sizes are shared by every instance and filled once by the static
        /// constructor.
        /// </summary>
        private static int WhiteFlatH;
        private static int WhiteFlatW;
        private MnImageLine WhiteImageRep;
        private static Image WhiteBack;
        private static int WhiteBackH;
        // --------------
        /// <summary>画面が Active か</summary>
        private bool ActiveF = false;

        /// <summary>リサイズ時に限界点を超えたか</summary>
        private bool LimitOverF = false;

        /// <summary>リサイズフレーム</summary>
        private ReverseFrame ResizeLine;

        /// <summary>新しい幅</summary>
        private int NewWidth;
        /// <summary>新しい高さ</summary>
        private int NewHeight;
        /// <summary>新しいスタート X 座標</summary>
        private int NewLeft;
        /// <summary>新しいスタート Y 座標</summary>
        private int NewTop;

        // ----- ヘッダ他 画像 --------
        private static Image HeaderImage;
        private static int HeaderImageH;
        private static Image HeaderImageA;
        private static int HeaderImageW;

        private static Image FooterImage;
        private static int FooterImageH;
        private static Image FooterImageA;
        private static int FooterImageW;

        private static Image ResizeImage;
        private static int ResizeImageW;
        private static int ResizeImageH;

        /// <summary>
        /// Title image for the inactive state, its active counterpart, the x offset of the title
        /// string and the string itself; a null image or string is simply not drawn.
        /// </summary>
        private Image PTitleimg=null;
        private Image PTitleimgA=null;
        private int PTitleW=0;
        private string PTitleStr=null;
        private Color PStrColA = ColDef.BARBTN_STRING_WHITE;	// 白
        private Color PStrCol = ColDef.BARBTN_STRING_GRAY;	// 濃いグレー

        /// <summary>
        /// Used only for the title string in BackGroundPaintG, separate from the form's own Font
        /// set in the constructor.
        /// </summary>
        private Font PStrFont = new Font(new FontFamily("Arial"), 14f,
                                              FontStyle.Regular, GraphicsUnit.Pixel);

        /// <summary>
        /// Minimum size applied in WinResize. A dimension of -1 disables that minimum; left unset
        /// it is 0 x 0, which only stops the size going negative.
        /// </summary>
        private Size limit;

        // ------ static data ------
        static DialogScreen(){
            // Runs once before the first instance is built, so StaticDataMake and BackGroundMake
            // in the constructor can rely on these clipped images.
            Image bgimage = MnResource.GetPicture("backgorund_png");
            Image barbtn = MnResource.GetPicture("dialog_bar_e_png");
            Image btnimage = MnResource.GetPicture("button_window_png");

            // =========== ヘッダ ==========
            HeaderImage = MnPaintLib.CreateClipImage(barbtn, 984, 0 + 72, 26, 22);
            // Header and footer clip the same source regions: y 72 for the inactive look and y 48
            // for the active one.
            HeaderImageA = MnPaintLib.CreateClipImage(barbtn, 984, 0 + 48, 26, 22);
            HeaderImageH = HeaderImage.Height;
            HeaderImageW = HeaderImage.Width;

            FooterImage = MnPaintLib.CreateClipImage(barbtn, 984, 0 + 72, 26, 22);	// <- dialog_bar_e_mnu.png から
            FooterImageA = MnPaintLib.CreateClipImage(barbtn, 984, 0 + 48, 26, 22);
            FooterImageH = FooterImage.Height;
            FooterImageW = FooterImage.Width;

            // The offsets work out to a 19 x 19 grip clipped at (95, 19).
            ResizeImage = MnPaintLib.CreateClipImage(btnimage, 0+95, 0+95-76, 19, 19);
            ResizeImageW = ResizeImage.Width;
            ResizeImageH = ResizeImage.Height;

            // =========== 背景 ========;
            WhiteFlat = MnPaintLib.CreateClipImage(bgimage, 0 + 64, 0 + 192, 32, 32);	// <- white3.gif から
            WhiteFlatH = WhiteFlat.Height;
            WhiteFlatW = WhiteFlat.Width;

            // An 11 x 300 column that BackGroundMake repeats horizontally across the top of the
            // window.
            WhiteBack = MnPaintLib.CreateClipImage(bgimage, 540, 0, 11, 300);	// <- white_back.gif から
            WhiteBackH = WhiteBack.Height;
        }

        public DialogScreen()
        {
            // Sets a 640 x 640 borderless client area before the Resize handler is hooked below,
            // so this initial size does not run SearchDlg_Resize.
            InitializeComponent();
            // UserPaint with AllPaintingInWmPaint sends all drawing through OnPaint; double
            // buffering keeps the layered bars from flickering while they are redrawn.
            this.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint| ControlStyles.DoubleBuffer, true);
            Font pFont = new Font(new FontFamily("Arial"), 14f,
                                              FontStyle.Regular, GraphicsUnit.Pixel);
            Font = pFont;
            // Must run before the first paint, which dereferences the bars; it sizes them to the
            // current Width and Height.
            StaticDataMake();						// 画像リソースから各領域分の画像を作る

            this.Resize += new EventHandler(SearchDlg_Resize);
            // Starts true so the first paint uses the active images even before OnActivated fires.
            ActiveF = true;
            LimitOverF = false;		// 限界点を超えたか

            // Also required before painting, because BackGroundPaintG calls
            // WhiteImageRep.LinePaintG.
            BackGroundMake();

            // Shows the pending bounds while a resize is dragged; the form itself changes size
            // only in OnMouseUp.
            ResizeLine = new ReverseFrame( System.Drawing.Color.Gray, 3 );
        }

        /// <summary>ヘッダとフッタの背景作成 </summary>
        private void StaticDataMake(){
            // === ヘッダとフッタは、幅任意で OK ====
            Rectangle rect;
            // The image is treated as three pieces after removing 2 pixels, so a 26-pixel-wide
            // clip gives (26-2)/3 = 8. Each bar therefore gets an 8 x 22 unit stretched across the
            // window width.
            rect = new Rectangle(0, 0, this.Width, HeaderImageH);
            HeadBar = new MnImageLine(HeaderImage, new Size((HeaderImageW - 2)/3, HeaderImageH), rect, MnImageLine.DrawDirection.Horizon);
            HeadBarA = new MnImageLine(HeaderImageA, new Size((HeaderImageW - 2)/3, HeaderImageH), rect, MnImageLine.DrawDirection.Horizon);
            // The footer sits flush with the bottom; for a 640-high window and a 22-high footer it
            // starts at y 618.
            rect = new Rectangle(0, this.Height - FooterImageH, this.Width, FooterImageH);
            FootBar = new MnImageLine(FooterImage, new Size((FooterImageW - 2)/3, FooterImageH), rect, MnImageLine.DrawDirection.Horizon);
            FootBarA = new MnImageLine(FooterImageA, new Size((FooterImageW - 2)/3, FooterImageH), rect, MnImageLine.DrawDirection.Horizon);
        }

        /// <summary>
        /// 使用されているリソースに後始末をします。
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

        #region Windows フォーム デザイナで生成されたコード
        /// <summary>
        /// デザイナ サポートに必要なメソッドです。
        /// このメソッドの内容をコード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(DialogScreen));
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
            this.ClientSize = new System.Drawing.Size(640, 640);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DialogScreen";
            this.Text = "Search";
        }
        #endregion

        protected override void OnPaint(PaintEventArgs pe) {
            // The custom background is drawn before base.OnPaint, so Paint event handlers draw on
            // top of it.
            BackGroundPaintG(pe.Graphics);
            base.OnPaint(pe);
        }

        //	ダイアログ表地のサイズが変更されたときのイべント
        protected override void OnResize(EventArgs e) {
            base.OnResize(e);
        }

        /// <summary>背景色描画</summary>
        /// <param name="g">グラフィックス</param>
        private void BackGroundPaintG(Graphics g) {
            // The A brush colours the title while active and the other while inactive.
            Brush strbrushA =  new SolidBrush(PStrColA);
            Brush strbrush =  new SolidBrush(PStrCol);
            // Layering runs back to front: WhiteFlat tiled over the whole window, then the
            // WhiteBack strip across the top, then the bars and title.
            MnPaintLib.PatternDraw(g, WhiteFlat, new Rectangle(0, 0, this.Width, this.Height), new Rectangle(0, 0, WhiteFlatW, WhiteFlatH));
            WhiteImageRep.LinePaintG(g);

            // Only the bar images and title colour depend on activation. After either branch the
            // grip is placed 2 pixels from the right edge and centred in the footer, e.g.
            // (22-19)/2 = 1 below FootBar's top. A 1-pixel border is then drawn because the form
            // has none.
            if( ActiveF ){
                HeadBarA.LinePaintG(g);
                if( PTitleimgA != null ){
                    // Drawn at x 0 and centred vertically in the header; a 16-pixel image in a
                    // 22-pixel header lands at y 3.
                    g.DrawImage(PTitleimgA, 0, (HeaderImageH - PTitleimgA.Height) / 2);
                }
                if( PTitleStr != null ){
                    // The string starts 8 pixels after TitleW and is centred plus 1 pixel; a
                    // 16-pixel-high string gives (22-16)/2 + 1 = 4.
                    SizeF size = g.MeasureString(PTitleStr, PStrFont, new SizeF(this.Width, this.Height));
                    g.DrawString(PTitleStr, PStrFont, strbrushA, PTitleW + 8,  (HeaderImageH - size.Height ) / 2f + 1);
                }
                FootBarA.LinePaintG(g);
            }else{
                HeadBar.LinePaintG(g);
                if( PTitleimg != null ){
                    g.DrawImage(PTitleimg, 0, (HeaderImageH - PTitleimg.Height) / 2);
                }
                if( PTitleStr != null ){
                    SizeF size = g.MeasureString(PTitleStr, PStrFont, new SizeF(this.Width, this.Height));
                    g.DrawString(PTitleStr, PStrFont, strbrush, PTitleW + 8,  (HeaderImageH - size.Height ) / 2f + 1);
                }
                FootBar.LinePaintG(g);
            }

            // === リサイズボタン ===
            g.DrawImage(ResizeImage, this.Width - ResizeImageW - 2, (FooterImageH - ResizeImageH) / 2 + FootBar.DrawRect.Top);	// にじみ対策
            // === 外枠が出ないので、ここで外枠を描く ===
            g.DrawRectangle(new Pen(Color.FromArgb(146, 154, 170), 1), 0, 0, this.Width - 1, this.Height - 1);
        }

        /// <summary>ウィンドウがアクティブになったとき </summary>
        /// <param name="e">ActivatedEventArgsパラメータ</param>
        protected override void OnActivated(EventArgs e) {
            // Invalidate repaints the chrome so the bars switch to the active image set.
            ActiveF = true;
            this.Invalidate();
            base.OnActivated(e);
        }

        /// <summary>ウィンドウがInactiveになったとき</summary>
        /// <param name="e">EventArgsパラメータ</param>
        protected override void OnDeactivate(EventArgs e) {
            // Clearing the flag and repainting switches the bars to the inactive image set.
            ActiveF = false;
            this.Invalidate();
            base.OnDeactivate(e);
        }

        /// <summary>iPhone風背景つくり </summary>
        private void BackGroundMake() {
            Rectangle rect;
            // The strip spans the window width at the clip's own height, repeated in 3-pixel-wide
            // units.
            rect = new Rectangle(0, 0, this.Width, WhiteBackH);
            WhiteImageRep = new MnImageLine(WhiteBack, new Size(3, WhiteBackH), rect, MnImageLine.DrawDirection.Horizon);
        }

        /// <summary>マウスボタンを下ろした時イベント</summary>
        protected override void OnMouseDown(MouseEventArgs e) {
            // A right press starts neither a drag nor a resize and leaves MouseIsDown false.
            if( e.Button == MouseButtons.Right ){ return; }
            // The corner is tested first because it overlaps the right and bottom strips. Top is
            // tested before left and right, so both top corners resolve to TOP, and bottom-left
            // resolves to BOTTOM.
            System.Drawing.Point cur = new Point(e.X, e.Y);

            // ----- 現在のマウスの位置がどのリサイズ領域にいるか ------
            if( RsRectEdge.Contains(cur) == true ){
                this.Cursor = Cursors.SizeNWSE;
                ResizeDir = ResizeDirection.EDGE;
            }else if( RsRectTop.Contains(cur) == true ){
                this.Cursor = Cursors.SizeNS;
                ResizeDir = ResizeDirection.TOP;
            }else if( RsRectBottom.Contains(cur) == true ){
                this.Cursor = Cursors.SizeNS;
                ResizeDir = ResizeDirection.BOTTOM;
            }else if( RsRectLeft.Contains(cur) == true ){
                this.Cursor = Cursors.SizeWE;
                ResizeDir = ResizeDirection.LEFT;
            }else if( RsRectRight.Contains(cur) == true ){
                this.Cursor = Cursors.SizeWE;
                ResizeDir = ResizeDirection.RIGHT;
            }else{  // リサイズ領域ではないとき、通常の移動
                // Client coordinates of a drag press; OnMouseMove measures movement against this
                // point.
                this.MouseDownPoint = cur;
            }
            if (ResizeDir != ResizeDirection.NONE) {
                // Screen coordinates are used because the window stays still while resizing.
                // WinResize measures the total cursor travel from this point.
                this.StartPoint = System.Windows.Forms.Cursor.Position;
                //ウィンドウにマウスをキャプチャさせる
                this.Capture = true;
                //初期化
                NewWidth = this.Width;
                // Seeding every New value keeps the dimensions and position that a given direction
                // does not touch at their current values.
                NewHeight = this.Height;
                NewLeft = this.Left;
                NewTop = this.Top;
            }
            // Set for resize presses too; OnMouseMove drags only while ResizeDir is NONE.
            MouseIsDown = true;
            base.OnMouseDown(e);
        }

        /// <summary>OnMouseMove override</summary>
        /// <param name="e">マウスイベントパラメータ</param>
        protected override void OnMouseMove(MouseEventArgs e) {
            // ------ 閉じるボタンの上ならカーソルを変えない -----
            if (e.X > this.Width - 22 && e.X < this.Width && e.Y < 22) {
                // Over the top-right 22-pixel square the cursor is reset and the method returns
                // early, skipping drag, resize preview and base.OnMouseMove.
                this.Cursor = Cursors.Default;
                return;
            }
            System.Drawing.Point cur = new System.Drawing.Point( e.X, e.Y );

            if( ResizeDir == ResizeDirection.NONE && MouseIsDown )
            {
                // A press at client (50, 10) moved to (55, 12) shifts the form 5 right and 2 down,
                // which puts the cursor back at (50, 10), so MouseDownPoint never needs updating.
                // Moves are applied only while the cursor's screen point is inside the primary
                // work area.
                if( SystemInformation.WorkingArea.Contains( PointToScreen( cur ) ) ) // モニター外にいかないように
                {
                    this.Top += e.Y - MouseDownPoint.Y;
                    this.Left += e.X - MouseDownPoint.X;
                }
            }
            // Runs on every move, pressed or not, so hovering updates the cursor and a resize in
            // progress updates its preview.
            MouseCursorChange(cur); // カーソル変更は条件を満たさない時もあるので
            base.OnMouseMove(e);
        }

        /// <summary>OnMouseUp override</summary>
        /// <param name="e">マウスイベントパラメータ</param>
        protected override void OnMouseUp(MouseEventArgs e) {
            // マウスイベント左ボタンを上げるストANチェック
            if (e.Button != MouseButtons.Right) {
                MouseIsDown = false;
                this.Cursor = Cursors.Default;
            }
            this.StartPoint = System.Drawing.Point.Empty;
            //マウスのキャプチャを終了する
            this.Capture = false;
            LimitOverF = false;
            // Resize state and mouse capture are cleared on any button release, and MouseIsDown on
            // any but the right one, which never sets it.
            ResizeDir = ResizeDirection.NONE;

            // Applies the previewed bounds, Location before Size. Setting Size raises Resize,
            // which rebuilds the bars, background strip and edge zones for the new bounds.
            if( ResizeLine.BeforeDraw == true )
            {
                ResizeLine.ResetLine();
                Location = new Point(NewLeft, NewTop);
                Size = new Size(NewWidth, NewHeight);
                this.Invalidate();
            }
            base.OnMouseUp(e);
        }

        /// <summary>OnMouseMove Sub:リサイズ矩形情報作成</summary>
        private void ResizeRectCulc() {
            //-- 上側
            this.RsRectTop = new Rectangle(
                    0, 0,
                    this.Width, RESIZEWIDTH    // [上] 幅＝このウィンドウの幅、高さ＝マウス範囲の太さ
                    );
            //-- 左側
            this.RsRectLeft = new Rectangle(
                    0, 0,
                    RESIZEWIDTH, this.Height    // [左] 幅＝マウス範囲の太さ、高さ＝このウィンドウの高さ
                    );
            //-- 右側
            this.RsRectRight = new Rectangle(
                    this.Width - RESIZEWIDTH, 0,
                    RESIZEWIDTH, this.Height    // [右] 開始点(このウィンドウ幅 - リサイズ幅),高さ＝このウィンドウの高さ
                    );
            //-- 下側
            this.RsRectBottom = new Rectangle(
                    0, this.Height - RESIZEWIDTH,
                    this.Width, RESIZEWIDTH    // [下] 開始点(このウィンドウ高さ - リサイズ高さ),幅＝このウィンドウの幅
                    );
            //-- 右下
            this.RsRectEdge = new Rectangle(
                    this.Width - RESIZEWIDTH, this.Height - RESIZEWIDTH,
                    RESIZEWIDTH, RESIZEWIDTH    // [右下] 開始点(このウィンドウ幅 - リサイズ幅,このウィンドウ高さ - リサイズ高さ）
                    );
        }

        /// <summary>リサイズ矩形情報作成メソッドのラッパ</summary>
        /// <param name="mousep">マウスの座標</param>
        private void MouseCursorChange(Point mousep) {
            // The shape is chosen only when no resize is in progress, so the shape set at the
            // press is kept during a resize. The checks use the same priority as OnMouseDown.
            if (ResizeDir == ResizeDirection.NONE) {
                if (this.RsRectEdge.Contains(mousep)) {
                    this.Cursor = Cursors.SizeNWSE;
                } else if (RsRectTop.Contains(mousep)) {
                    this.Cursor = Cursors.SizeNS;
                } else if (RsRectBottom.Contains(mousep)) {
                    this.Cursor = Cursors.SizeNS;
                } else if (RsRectLeft.Contains(mousep)) {
                    this.Cursor = Cursors.SizeWE;
                } else if (RsRectRight.Contains(mousep)) {
                    this.Cursor = Cursors.SizeWE;
                } else {
                    this.Cursor = Cursors.Default;
                }
            }
            // ---- リサイズ値計算とウィンドウサイズ変更
            WinResize();
        }

        /// <summary>ウィンドウリサイズ </summary>
        private void WinResize() {
            // Without a resize in progress nothing is computed and no preview is drawn.
            if (ResizeDir == ResizeDirection.NONE) {
                return; 
            }

            // Width, Height, Left and Top do not change until release, so each move recomputes the
            // full result from the press. EDGE example: Width 640, StartPoint.X 700, cursor at 760
            // gives NewWidth 700.
            Point p = System.Windows.Forms.Cursor.Position;
            if( ResizeDir == ResizeDirection.EDGE) {		// [右下] 
                NewWidth = this.Width + (p.X - StartPoint.X);
                NewHeight = this.Height + (p.Y - StartPoint.Y);
            }else if( ResizeDir == ResizeDirection.TOP) {	// [上] 
                // Dragging the top edge down 30 pixels from a 640-high window gives NewHeight 610
                // and moves NewTop down 30. If limit.Height is 620, NewTop keeps its previous
                // value and NewHeight is clamped to 620 below.
                NewHeight = this.Height - (p.Y - StartPoint.Y);
                if( NewHeight > limit.Height ) {
                    NewTop = this.Top + (p.Y - StartPoint.Y);
                }
            }else if( ResizeDir == ResizeDirection.BOTTOM) {	// [下] 
                NewHeight = this.Height + (p.Y - StartPoint.Y);
            }else if( ResizeDir == ResizeDirection.LEFT) {	// [左] 
                // Same scheme as TOP: the left edge moves only while the new width stays above
                // limit.Width.
                NewWidth = this.Width - (p.X - StartPoint.X);
                if( NewWidth > limit.Width ) {
                    NewLeft = this.Left + (p.X - StartPoint.X);
                }
            }else if( ResizeDir == ResizeDirection.RIGHT) {	// [右] 
                NewWidth = this.Width + (p.X - StartPoint.X);
            }
            // ---------- 最小サイズの処理 (Newの大きさ) -------------
            if( limit.Height != -1 && NewHeight < limit.Height) {
                NewHeight = limit.Height;	// NGということだが伝えるだけ伝える
            }
            if( limit.Width != -1 && NewWidth < limit.Width) {
                NewWidth = limit.Width;	// NGということだが伝えるだけ伝える
            }

            // -------------- ドラッグタイム --------------
            ResizeLine.DrawFrame(new Point(NewLeft, NewTop), new Size(NewWidth, NewHeight));
        }

        /// <summary>ウィンドウリサイズイベント</summary>
        private void SearchDlg_Resize(object sender, System.EventArgs e) {
            // Rebuilds everything derived from the window size, then repaints.
            StaticDataMake();
            BackGroundMake();
            ResizeRectCulc();
            this.Invalidate();
        }

        public void Panel_MouseAttach(object sender, System.EventArgs e) {
        }

        /// <summary>[キー先取] イベント </summary>
        protected override bool ProcessKeyPreview(ref Message m) {
            // ProcessKeyEventArgs raises this form's key events for messages headed to a focused
            // child, so the Escape and Alt+F4 handling works whichever control has focus.
            ProcessKeyEventArgs(ref m);
            return base.ProcessKeyPreview(ref m);
        }


        /// <summary>Keyup ショートカット受信用</summary>
        protected override void OnKeyUp(KeyEventArgs e) {
            Keys keyCode = e.KeyCode;
            switch (keyCode) {
                // Setting DialogResult closes a form shown with ShowDialog and reports Cancel to
                // the caller.
                case Keys.Escape:
                    DialogResult = DialogResult.Cancel;
                    break;
                default:
                    break;
            }
            base.OnKeyUp (e);
        }

        /// <summary>KeyDown override ショートカットキー </summary>
        /// <param name="e">キーイベント</param>
        protected override void OnKeyDown(KeyEventArgs e) {
            ReceiveShortcutKey(e);
            base.OnKeyDown (e);
        }

        /// <summary>KeyDown override ショート関数</summary>
        /// <param name="e">キーイベント</param>
        private void ReceiveShortcutKey(KeyEventArgs e) {
            Keys keyCode = e.KeyCode;
            switch (keyCode) {
                case Keys.F4:
                    // F4 alone is ignored; only Alt+F4 cancels.
                    if (e.Alt == true) {
                        DialogResult = DialogResult.Cancel;
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Title image drawn while the window is inactive; TileimgA is drawn while it is active.
        /// </summary>
        public Image Tileimg{
            set{ PTitleimg = value;}
            get{ return PTitleimg;}
        }
        public Image TileimgA{
            set{ PTitleimgA = value;}
            get{ return PTitleimgA;}
        }
        /// <summary>
        /// X offset of the title string, which is drawn at TitleW + 8.
        /// </summary>
        public int TitleW{
            set{ PTitleW = value;}
            get{ return PTitleW;}
        }
        public string TitleStr{
            set{ PTitleStr = value;}
            get{ return PTitleStr;}
        }
        public Color StrColA{
            get { return PStrColA;}
            set { PStrColA = value;}
        }
        public Color StrCol{
            get { return PStrCol;}
            set { PStrCol = value;}
        }
        public Font StrFont {
            get { return this.PStrFont; }
            set { this.PStrFont = value; }
        }
        /// <summary>
        /// Minimum size enforced during edge resizing; use -1 in a dimension to turn that minimum
        /// off.
        /// </summary>
        public Size Limit{
            set{limit = value;}
            get{return limit;}
        }

    }
}
