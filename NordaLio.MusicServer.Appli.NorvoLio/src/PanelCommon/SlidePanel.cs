/*
 * Lays out three stacked child panels (top, down, property) inside a white container and draws
 * shadow strips along the right edge and the bottom. The user resizes the top/down boundary, and
 * the down/property boundary while the property panel is shown, by dragging a grip in the bottom 7
 * pixels of the upper panel. MouseDown starts the drag, MouseMove draws a ReverseLine preview, and
 * a left-button MouseUp applies the clamped height change. Heights live in fields where -1 means
 * unset; the getters then fall back from current height to minimum to default to a share of
 * Height. Every property setter calls OnResize, which re-sizes the panels and rebuilds the shadows
 * through StaticDataMake.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib;
using NordaLio.MusicServer.Appli.NorvoLio.Common;
using NordaLio.MusicServer.Appli.NorvoLio.Resource;
using System.Diagnostics;
using NordaLio.MusicServer.Appli.NorvoLio.PanelCommon;

namespace NordaLio.MusicServer.Appli.NorvoLio.PanelCommon
{
    public class SlidePanel : Panel
    {
        /// <summary>
        /// Raised through MouseAttach when a mouse button goes down on any child panel, before any
        /// resize logic runs.
        /// </summary>
        public delegate void MouseAttachEventHandler(object sender, EventArgs e);

        // ビルドインスタンス定義領域
        public SlidePanelBase TopPanel;
        public SlidePanelBase DownPanel;
        public SlidePanelBase PropertyPanel;
        private MnImageLine UnderShadow;
        /// <summary>
        /// The shadow and grip images are static: the static constructor cuts them once and all
        /// instances share them.
        /// </summary>
        private static Image shadowUnderImage;
        private MnImageLine RightShadowTop;
        private static Image shadowRightImageTop;
        private MnImageLine RightShadowDwn;
        private static Image shadowRightImageDwn;
        private MnImageLine RightShadowProp;
        private static Image shadowRightImageProp;
        private static Image ResizeImage;
        /// <summary>
        /// Cached sizes of the shadow images; the right strips are 8 wide, which matches the Width
        /// - 8 reserved for child panels in OnResize.
        /// </summary>
        private static int shadowUnderImageH;
        private static int shadowRightImageTopW;
        private static int shadowRightImageDwnW;
        private static int shadowRightImagePropW;

        /// <summary>
        /// A single drag flag serves both boundaries; StartPoint holds screen coordinates from
        /// Cursor.Position, not panel coordinates.
        /// </summary>
        private bool MouseIsDown;
        private Point StartPoint;
        private ReverseLine ResizeLine;
        public event MouseAttachEventHandler MouseAttach;
        private bool propertyDispF;

        // プロパティ初期値
        private int topPanelHDef = -1;
        /// <summary>
        /// -1 in any of these fields means unset, and the matching property getter then supplies a
        /// computed fallback.
        /// </summary>
        private int topPanelHMin = -1;
        private int downPanelHDef = -1;
        private int downPanelHMin = -1;
        private int propPanelHDef = -1;
        private int propPanelHMin = -1;
        private int topPanelH = -1;
        private int downPanelH = -1;
        private int propPanelH = -1;
        private bool topCanResize = true;
        // プロパティ初期値ここまで

         static SlidePanel()
        {
            // Clips the shadow strips and the 22×4 resize grip out of one shared resource image.
            Image img = MnResource.GetPicture("MusicLibrary_png");
            shadowUnderImage = MnPaintLib.CreateClipImage(img, 218, 473, 26, 8);
            shadowUnderImageH = shadowUnderImage.Height;
            shadowRightImageTop = MnPaintLib.CreateClipImage(img, 236, 401, 8, 26);
            shadowRightImageTopW = shadowRightImageTop.Width;
            shadowRightImageDwn = MnPaintLib.CreateClipImage(img, 236, 428, 8, 26);
            shadowRightImageDwnW = shadowRightImageDwn.Width;
            shadowRightImageProp = MnPaintLib.CreateClipImage(img, 236, 455, 8, 26);
            shadowRightImagePropW = shadowRightImageProp.Width;
            ResizeImage = MnPaintLib.CreateClipImage(img, 162, 252, 22, 4);
        }

        // サブルーチン定義領域
        public SlidePanel() : base()
        {
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.DoubleBuffer, true);

            // TopPanel takes down, move and up events so its bottom edge can be dragged.
            TopPanel = new SlidePanelBase();
            TopPanel.BackColor = ColDef.PANEL_BLUE;
            this.Controls.Add(TopPanel);
            TopPanel.MouseDown += new MouseEventHandler(TopPanel_MouseDown);
            TopPanel.MouseMove += new MouseEventHandler(TopPanel_MouseMove);
            TopPanel.MouseUp += new MouseEventHandler(TopPanel_MouseUp);

            DownPanel = new SlidePanelBase();
            this.Controls.Add(DownPanel);
            DownPanel.MouseDown += new MouseEventHandler(DownPanel_MouseDown);
            DownPanel.MouseMove += new MouseEventHandler(DownPanel_MouseMove);
            DownPanel.MouseUp += new MouseEventHandler(DownPanel_MouseUp);

            // PropertyPanel only reports mouse-down and logs mouse-up; it has no grip of its own.
            PropertyPanel = new SlidePanelBase();
            this.Controls.Add(PropertyPanel);
            PropertyPanel.MouseDown += new MouseEventHandler(PropertyPanel_MouseDown);
            PropertyPanel.MouseUp += new MouseEventHandler(PropertyPanel_MouseUp);

            ResizeLine = new ReverseLine(Color.Gray,3);

            TopPanel.Paint += new PaintEventHandler(TopPanel_Paint);
            DownPanel.Paint += new PaintEventHandler(DownPanel_Paint);

            // The PropertyDispF setter calls OnResize, which sizes the children before
            // StaticDataMake positions them and builds the shadows.
            PropertyDispF = false;
            StaticDataMake();
        }

        //******************************
        // 上下パネルをマウス操作に関係なくサイズを設定するメソッド
        //
        // 引数
        // 
        // topH  上パネルの設定サイズ

        public void TopPanelSizeSet( int topH )
        {
            // Keeps the combined top+down height fixed and moves the boundary. Example: top 100,
            // down 200, topH 150 gives topDist -50, down height 150, and DownPanel.Top moves 50
            // down. Minimum heights are not applied here.
            int topDownH = TopPanel.Height + DownPanel.Height;  // 上下のサイズの合計
            int topDist = TopPanel.Height - topH;
            TopPanelH = topH;
            DownPanelH = topDownH - topH;
            TopPanel.Height = TopPanelH;
            DownPanel.Location = new Point( DownPanel.Left, DownPanel.Top - topDist );
            DownPanel.Height = DownPanelH;
        }
        //******************************

        private void StaticDataMake()
        {
            // Stacks the three panels top to bottom in their current heights; it must run after
            // their sizes are set.
            TopPanel.Location = new Point(0, 0);
            DownPanel.Location = new Point(0, TopPanel.Height);
            PropertyPanel.Location = new Point(0, TopPanel.Height + DownPanel.Height);

            // Shadow rectangles are rebuilt from the current Width, Height and panel heights, so
            // they have to be recreated after every resize or drag.
            Rectangle rctUnder = new Rectangle(new Point(0, Height - shadowUnderImageH), new Size(Width, shadowUnderImageH));
            UnderShadow = new MnImageLine(shadowUnderImage, new Size(8, 8), rctUnder, MnImageLine.DrawDirection.Horizon);

            // Each right strip runs one strip-width past its panel's bottom, so neighbouring
            // strips overlap with no gap.
            Rectangle rctRightTop = new Rectangle(new Point(Width - shadowRightImageTopW, 0), new Size(shadowRightImageTopW, TopPanel.Height + shadowRightImageTopW));
            RightShadowTop = new MnImageLine(shadowRightImageTop, new Size(8, 8), rctRightTop, MnImageLine.DrawDirection.Vertical);
            Rectangle rctRightDwn = new Rectangle(new Point(Width - shadowRightImageDwnW, TopPanel.Height), new Size(shadowRightImageDwnW, DownPanel.Height + shadowRightImageDwnW));
            RightShadowDwn = new MnImageLine(shadowRightImageDwn, new Size(8, 8), rctRightDwn, MnImageLine.DrawDirection.Vertical);
            Rectangle rctRightProp = new Rectangle(new Point(Width - shadowRightImageProp.Width, TopPanel.Height+DownPanel.Height), new Size(shadowRightImagePropW, PropertyPanel.Height + shadowRightImagePropW));
            RightShadowProp = new MnImageLine(shadowRightImageProp, new Size(8, 8), rctRightProp, MnImageLine.DrawDirection.Vertical);
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            // 右下地を白くしている為、その部分に影がかかるのを防ぐ為にFill処理を行っている
            System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(NordaLio.MusicServer.Appli.NorvoLio.Common.ColDef.PANEL_WHITE);
            // Fills only the area outside the right and bottom shadow bands, then draws the
            // shadows over the uncovered edges; base.OnPaint comes last so Paint handlers draw on
            // top.
            e.Graphics.FillRectangle(brush, 0, 0, Width - shadowRightImageTopW, Height - shadowUnderImageH);

            UnderShadow.LinePaint(e);
            RightShadowTop.LinePaint(e);
            RightShadowDwn.LinePaint(e);
            RightShadowProp.LinePaint(e);

            base.OnPaint(e);
        }
        protected override void OnResize(EventArgs e)
        {
            // Suspends layout so the child size changes are applied together.
            this.SuspendLayout();

            // Children are 8 narrower than the container to leave room for the right shadow. The
            // down panel takes whatever height remains after 11 pixels are reserved; for example
            // Height 600, top 200 and a hidden property panel give a down height of 389.
            TopPanel.Size = new Size(Width - 8, TopPanelH);
            if (PropertyDispF)
            {
                DownPanel.Size = new Size(Width - 8, Height - TopPanelH - PropPanelH - 11);
                PropertyPanel.Size = new Size(Width - 8, PropPanelH);
            }
            else
            {
                DownPanel.Size = new Size(Width - 8, Height - TopPanelH - 11);
                // A hidden property panel is kept at zero height rather than removed.
                PropertyPanel.Size = new Size(Width - 8, 0);
            }

            StaticDataMake();

            this.ResumeLayout();

            base.OnResize(e);
        }
        private void TopPanel_MouseDown(object sender, MouseEventArgs e)
        {
            // MouseAttach is raised before the resize check, so clicks on a non-resizable top
            // panel are still reported.
            OnMouseAttach(new EventArgs());
            if (!TopCanResize)
            {
                return;
            }
            // A drag starts only within 7 pixels of the bottom edge, the band where TopPanel_Paint
            // draws the grip; capture keeps MouseMove and MouseUp arriving even when the cursor
            // leaves the panel.
            if ((e.Y >= TopPanel.Height - 7) && (e.Y <= TopPanel.Height))
            {
                MouseIsDown = true;
                TopPanel.Capture = true;
            }
            StartPoint = Cursor.Position;
        }
        private void TopPanel_MouseMove(object sender, MouseEventArgs e)
        {
            Point point = Cursor.Position;
            if (MouseIsDown)
            {
                // The preview height is the current height plus the cursor's vertical travel since
                // mouse-down; TopPanel.Location is in this control's coordinates, so this
                // control's PointToScreen converts it.
                ResizeLine.DrawLine(PointToScreen(TopPanel.Location), new Size(TopPanel.Width, TopPanel.Height + (point.Y - StartPoint.Y)));
            }
        }
        private void TopPanelWinResize()
        {
            Point point = Cursor.Position;
            // Erases the preview line before the real resize so no inverted line is left on
            // screen.
            if (ResizeLine.BeforeDraw)
            {
                ResizeLine.ResetLine();
            }
            if (!TopCanResize)
            {
                return;
            }

            int BeforeTopPanelH = TopPanel.Height;
            // Clamps the cursor delta against both minimums while keeping the total height.
            // Example: top 200 (min 100), down 300 (min 150), delta -150: top is clamped to 100,
            // moveY becomes -100, and down grows to 400. A delta of +200 with the same values caps
            // moveY at 150, giving top 350 and down 150.
            int moveY = point.Y - StartPoint.Y;

            TopPanel.Height += moveY;
            if (TopPanel.Height < TopPanelHMin)
            {
                TopPanel.Height = TopPanelHMin;
                moveY = TopPanel.Height - BeforeTopPanelH;
            }
            if (DownPanel.Height - moveY < DownPanelHMin)
            {
                moveY = DownPanel.Height - DownPanelHMin;
                TopPanel.Height = BeforeTopPanelH + moveY;
            }
            DownPanel.Height += -moveY;
            DownPanel.Top += moveY;

            // Stores the new heights so later OnResize calls keep them instead of falling back to
            // the defaults.
            DownPanelH = DownPanel.Height;
            TopPanelH = TopPanel.Height;

            TopPanel.Invalidate();
            this.Invalidate();

            StartPoint = point;
        }
        private void TopPanel_MouseUp(object sender, MouseEventArgs e)
        {
            if (!TopCanResize)
            {
                return;
            }
            // Only a left-button release commits the drag and releases capture.
            if ((MouseIsDown) && (e.Button == MouseButtons.Left))
            {
                TopPanelWinResize();
                MouseIsDown = false;
                TopPanel.Capture = false;
            }
        }

        //*******************************
        //下パネルマウスダウン
        private void DownPanel_MouseDown(object sender, MouseEventArgs e)
        {
            OnMouseAttach(new EventArgs());
            // The down/property boundary can only be dragged while the property panel is shown.
            if (!PropertyDispF)
            {
                return;
            }
            // 下端付近をクリックした場合
            if ((e.Y >= DownPanel.Height-7) && (e.Y <= DownPanel.Height))
            {
                MouseIsDown = true;
                DownPanel.Capture = true;
            }
            StartPoint = Cursor.Position;
        }
        //*******************************

        //*******************************
        //下パネルマウスアップ
        private void DownPanel_MouseUp(object sender, MouseEventArgs e)
        {
            if (!PropertyDispF)
            {
                return;
            }
            if ((MouseIsDown) && ( e.Button == MouseButtons.Left ))
            {
                DownPanelWinResize();
                MouseIsDown = false;
                DownPanel.Capture = false;
            }
            Trace.WriteLine("DownPanelMouseUp!!");
        }
        //*******************************

        //*******************************
        //下パネルマウスムーヴ
        private void DownPanel_MouseMove(object sender, MouseEventArgs e)
        {
            Point nowPoint = Cursor.Position;
            if (MouseIsDown)
            {
                ResizeLine.DrawLine(PointToScreen(DownPanel.Location), new Size(DownPanel.Width, DownPanel.Height + (nowPoint.Y - StartPoint.Y)));
            }
        }
        //*******************************

        //*******************************
        //下パネルサイズを機能に合わせて変更
        private void DownPanelWinResize()
        {
            Point point = Cursor.Position;
            if (!PropertyDispF)
            {
                return;
            }
            if (ResizeLine.BeforeDraw)
            {
                ResizeLine.ResetLine();
            }
            // Mirrors TopPanelWinResize for the down/property boundary: the down panel grows by
            // the delta, and the property panel shrinks and moves, clamped by both minimums.
            int BeforeDownPanelH = DownPanel.Height;
            int moveY = point.Y - StartPoint.Y;

            DownPanel.Height +=moveY;
            if (DownPanel.Height < DownPanelHMin)
            {
                DownPanel.Height = DownPanelHMin;
                moveY = DownPanel.Height - BeforeDownPanelH;
            }
            int propMin = PropPanelHMin;
            if (PropertyPanel.Height - moveY < propMin)
            {
                moveY = PropertyPanel.Height - propMin;
                DownPanel.Height = BeforeDownPanelH + moveY;
            }
            PropertyPanel.Height += -moveY;
            PropertyPanel.Top += moveY;

            DownPanelH = DownPanel.Height;
            PropPanelH = PropertyPanel.Height;

            DownPanel.Invalidate();
            this.Invalidate();

            StartPoint = point;
        }
        //*******************************

        //*******************************
        //Topパネルペイント
        protected virtual void TopPanel_Paint(object sender, PaintEventArgs e)
        {
            System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(NordaLio.MusicServer.Appli.NorvoLio.Common.ColDef.PANEL_BACK_WHITE);
            e.Graphics.FillRectangle(brush, 0, 0, TopPanel.Width, TopPanel.Height);

            if (TopCanResize)
            {
                // The 22-pixel grip is centred (Width/2 - 11) in the bottom 7-pixel band that
                // TopPanel_MouseDown treats as the drag zone.
                e.Graphics.DrawImage(ResizeImage, TopPanel.Width / 2 - 11, TopPanel.Height - 7);
            }
        }
        //*******************************

        //*******************************
        //Downパネルペイント
        protected virtual void DownPanel_Paint(object sender, PaintEventArgs e)
        {
            System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(NordaLio.MusicServer.Appli.NorvoLio.Common.ColDef.PANEL_DOWNBACK);
            e.Graphics.FillRectangle(brush, 1, 1, DownPanel.Width, DownPanel.Height);

            if (PropertyDispF)
            {
                // The grip is shown only while the property panel is displayed, matching the
                // condition in DownPanel_MouseDown.
                e.Graphics.DrawImage(ResizeImage, DownPanel.Width / 2 - 11, DownPanel.Height - 7);
            }

        }
        //*******************************

        //*******************************
        //反応して欲しくないもの
        private void PropertyPanel_MouseDown(object sender, MouseEventArgs e)
        {
            OnMouseAttach(new EventArgs());
        }

        private void PropertyPanel_MouseUp(object sender, MouseEventArgs e)
        {
            Trace.WriteLine("PropertyPanelMouseUp!!");
        }

        private void PropertyPanel_MouseMove(object sender, MouseEventArgs e)
        {
        }
        //*******************************

        //*******************************
        //全てのパネルのマウスダウンイベント
        public void Panel_MouseAttach(object sender, EventArgs e)
        {
            OnMouseAttach(new EventArgs());
        }

        protected void OnMouseAttach(EventArgs e)
        {
            // Checks for no subscribers before raising the event.
            if (MouseAttach != null)
            {
                MouseAttach(this, e);
            }
        }
        //*******************************

        //===============================
        //プロパティ
        public bool PropertyDispF
        {
            set
            {
                // Every setter re-runs OnResize so the layout and shadows follow the new value at
                // once.
                propertyDispF = value;
                OnResize(new EventArgs());
            }
            get
            {
                return (propertyDispF);
            }
        }
        public int TopPanelHDef
        {
            set
            {
                topPanelHDef = value;
                OnResize(new EventArgs());  //パネルサイズを再構築
            }
            get
            {
                if (topPanelHDef == -1)
                {
                    // When unset, the top default is one third of the current Height, so it
                    // follows the container's size until it is set.
                    return (Height / 3);
                }
                return (topPanelHDef);
            }
        }
        public int TopPanelHMin
        {
            set
            {
                topPanelHMin = value;
                OnResize(new EventArgs());  //パネルサイズを再構築
            }
            get
            {
                // With no minimum set, the minimum equals the default, so a drag cannot shrink the
                // panel below its default height.
                if (topPanelHMin == -1)
                {
                    return (TopPanelHDef);
                }
                return (topPanelHMin);
            }
        }
        public int DownPanelHDef
        {
            set
            {
                downPanelHDef = value;
                OnResize(new EventArgs());  //パネルサイズを再構築
            }
            get
            {
                if (downPanelHDef == -1)
                {
                    return (Height / 3);
                }
                return (downPanelHDef);
            }
        }
        public int DownPanelHMin
        {
            set
            {
                downPanelHMin = value;
                OnResize(new EventArgs());  //パネルサイズを再構築
            }
            get
            {
                if (downPanelHMin == -1)
                {
                    return (DownPanelHDef);
                }
                return (downPanelHMin);
            }
        }
        public int PropPanelHDef
        {
            set
            {
                propPanelHDef = value;
                OnResize(new EventArgs());  //パネルサイズを再構築
            }
            get
            {
                if (propPanelHDef == -1)
                {
                    // When unset, the property panel's default is the remainder. Example: Height
                    // 600 with top and down both at the default 200 gives 600 - 200 - 200 - 11 =
                    // 189.
                    return (Height - DownPanelH - TopPanelH - 11);
                }
                return (propPanelHDef);
            }
        }
        public int PropPanelHMin
        {
            set
            {
                propPanelHMin = value;
                OnResize(new EventArgs());  //パネルサイズを再構築
            }
            get
            {
                if (propPanelHMin == -1)
                {
                    return (PropPanelHDef);
                }
                return (propPanelHMin);
            }
        }
        private int TopPanelH
        {
            set
            {
                topPanelH = value;
            }
            get
            {
                // Falls back to the default until a drag or TopPanelSizeSet stores a real height.
                if (topPanelH == -1)
                {
                    return (TopPanelHDef);
                }
                return (topPanelH);

            }
        }
        private int DownPanelH
        {
            set
            {
                downPanelH = value;
            }
            get
            {
                if (downPanelH == -1)
                {
                    // Same fallback as TopPanelH: a stored height wins, otherwise DownPanelHDef is
                    // used.
                    return (DownPanelHDef);
                }
                return (downPanelH);
            }
        }
        private int PropPanelH
        {
            set
            {
                propPanelH = value;
            }
            get
            {
                if (propPanelH == -1)
                {
                    // Same fallback chain, ending at PropPanelHDef and its computed remainder.
                    return (PropPanelHDef);
                }
                return (propPanelH);
            }
        }
        public bool TopCanResize
        {
            get
            {
                return(topCanResize);
            }
            // Setting this does not re-layout or invalidate; the grip appears or disappears on
            // TopPanel's next repaint, and the mouse handlers check it on every event.
            set
            {
                topCanResize=value;
            }
        }
        //===============================
    }
}
