/*
 * Hosts an MNTreeView inside an inner panel, with custom horizontal and vertical scroll bars, and
 * keeps all three in step. The vertical bar and the tree copy each other's top line through their
 * change events, and the tree's item count sets the bar's maximum. The horizontal bar scrolls by
 * shifting the tree left inside the inner panel, which clips it. A bar whose reported size is zero
 * or less is hidden by shrinking it to zero, after which SizeReset recomputes every child's bounds
 * from the panel's size.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace NordaLio.MusicServer.Appli.McWLANSearch.MnControl
{
    /// <summary>
    /// ツリーを持ったビュー。スクロールバー付
    /// </summary>
    public class MnTreeSclView : Panel
    {
        /// <summary>
        /// The clipping panel: the tree is its child, so the part of a wide tree moved to a
        /// negative x is cut off at this panel's left edge.
        /// </summary>
        private Panel MainView;                                 //ツリーを載せるパネル
        public MnHScrollBar HsclBar;                            //水平スクロールバー
        public MnVScrollBar VsclBar;                            //垂直スクロールバー
        /// <summary>
        /// Fixed sizes for the bars when shown. A hidden bar instead has 0 in its own Height or
        /// Width, and these values restore it.
        /// </summary>
        private int HsclHeight;                                 //水平スクロールバーの高さ
        private int VsclWidth;                                  //垂直スクロールバーの幅
        private MNTreeView TreeList;                            //ツリービュー

        /// <summary>
        /// Creates MainView, which the constructor needs before anything else; the location set
        /// here is replaced in the constructor.
        /// </summary>
        void InitializeComponent()
        {
            this.MainView = new System.Windows.Forms.Panel();
            //
            // MainView
            //
            this.MainView.Location = new System.Drawing.Point(145, 17);
            this.MainView.Name = "MainView";
            this.MainView.TabIndex = 0;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MnTreeSclView(MNTreeView tree)
        {
            InitializeComponent();

            // 描画スタイル
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.DoubleBuffer, true);

            // Selectable lets the panel take focus, which it needs to receive the wheel input
            // handled in MnTreeSclView_MouseWheel.
            this.SetStyle(ControlStyles.Selectable, true);

            // メンバ格納
            TreeList = tree;

            //サイズ設定
            HsclHeight = 14;
            VsclWidth = 14;

            //リストパラメータ設定
            AllLine = 0;
            // AllLine and LineHeight are set before VsclBar exists, so their setters only store
            // the values; VScrollParamSet passes them to the bar once it is created.
            LineHeight = 21;

            // ツリーのリストサイズ設定
            this.Controls.Add(MainView);
            MainView.Size = new Size(this.Width - 10,
                                     this.Height - HsclHeight);//可変
            MainView.Location = new Point(3, 3);
            MainView.Height = this.Height - HsclHeight;
            MainView.TabStop = false;

            // The tree's item height and the vertical bar's LineHeight both come from LineHeight
            // (21 px).
            TreeList.ItemHeight = this.LineHeight;
            TreeList.Location = new Point(0, 0);
            TreeList.Size = new Size(this.Width - VsclWidth,
                                     this.Height - HsclHeight);
            TreeList.MouseAttach +=
                new MNTreeView.MouseAttachEventHandler(this.Cntl_MouseAttach);
            this.MainView.Controls.Add(TreeList);
            // These subscriptions, together with the bar's ScrollChange, keep the tree and the
            // vertical bar on the same top line in both directions.
            TreeList.TopLineChange +=
                new MNTreeView.TopLineChangeEventHandler(this.TreeList_TopLineChange);
            TreeList.ListNumChange +=
                new MNTreeView.ListNumChangeEventHandler(this.TreeList_ListNumChange);

            //水平スコールバー設定
            HsclBar = new MnHScrollBar();
            HsclBar.HScrollChange +=
                new MnHScrollBar.HScrollChangeEventHandler(this.HsclBar_HScrollChange);
            HsclBar.BarSizeChange +=
                new MnHScrollBar.BarSizeChangeEventHandler(this.HsclBar_BarSizeChange);
            this.Controls.Add(HsclBar);
            // The horizontal range is the tree's full width at this point.
            HsclBar.Maximum = this.TreeList.Width;
            HsclBar.Size = new Size(this.Width - VsclWidth,
                                    this.HsclHeight);
            HsclBar.Location = new Point(3,
                                         this.Height - HsclHeight);
            HsclBar.TabStop = false;
            HsclBar.BarColor = this.TreeList.BackColor;
            HsclBar.MouseAttach +=
                new MnHScrollBar.MouseAttachEventHandler(this.Cntl_MouseAttach);

            //垂直スコールバー設定
            VsclBar = new MnVScrollBar();
            VsclBar.ScrollChange +=
                new MnVScrollBar.ScrollChangeEventHandler(this.VsclBar_ScrollChange);
            VsclBar.BarSizeChange +=
                new MnVScrollBar.BarSizeChangeEventHandler(this.VsclBar_BarSizeChange);
            this.Controls.Add(VsclBar);

            VScrollParamSet(this.AllLine, this.LineHeight);
            VsclBar.Top = 0;
            VsclBar.BarColor = this.TreeList.BackColor;
            VsclBar.TabStop = false;
            VsclBar.Size = new Size(VsclWidth,
                                    this.Height - HsclHeight);
            VsclBar.Location = new Point(this.Width - VsclWidth,
                                         2);
            VsclBar.LineHeight = this.lineHeight;
            VsclBar.MouseAttach +=
                new MnVScrollBar.MouseAttachEventHandler(this.Cntl_MouseAttach);

            // Asks both bars to raise their size events. Those handlers hide or show each bar and
            // call SizeReset, so the first layout is computed with both bars in place.
            ScrollBarSizeRef();

            this.MouseWheel += new MouseEventHandler(MnTreeSclView_MouseWheel);
        }

        /// <summary>
        /// マウス接触イベント
        /// </summary>
        public void Cntl_MouseAttach(object sender, EventArgs e)
        {
            this.OnMouseAttach(new EventArgs());
        }

        /// <summary>
        /// リスト数が変更された
        /// </summary>
        public void TreeList_ListNumChange(object sender, MNTreeView.ListNumChangeEventArgs e)
        {
            this.VsclBar.Max = e.DataNum;
        }
        #region  垂直スクロールバーイベント
        public void VsclBar_ScrollChange(object sender, MnVScrollBar.ScrollChangeEventArgs e)
        {
            TreeList.TopLine = VsclBar.TopLine;
        }
        public void VsclBar_BarSizeChange(object sender, MnVScrollBar.BarSizeChangeEventArgs e)
        {
            // A bar height of zero or less hides the bar by setting its width to 0; otherwise the
            // bar gets VsclWidth back. SizeReset then gives the freed space to MainView.
            if (e.BarHeight <= 0)
            {
                VsclBar.Width = 0;
            }
            else
            {
                VsclBar.Width = this.VsclWidth;
            }
            SizeReset();
        }

        #endregion
        #region  リストリストービュー垂直スクロールイベント
        public void TreeList_TopLineChange(object sender, MNTreeView.TopLineChangeEventArgs e)
        {
            VsclBar.TopLine = e.TopLine;
        }

        #endregion
        #region 水平スクロールイベント
        private void HsclBar_HScrollChange(object sender, MnHScrollBar.HScrollChangeEventArgs e)
        {
            // Moves the tree to a negative x so that the part starting StartPointX pixels in
            // appears at MainView's left edge; a StartPointX of 50 puts the tree at x=-50.
            this.TreeList.Location = new System.Drawing.Point(-e.StartPointX, 0);
        }
        /// <summary>
        /// スクロールバーサイズ通知
        /// </summary>
        public void HsclBar_BarSizeChange(object sender,
        MnHScrollBar.BarSizeChangeEventArgs e)
        {
            // Same hiding rule as for the vertical bar, here by setting the height to 0.
            if(e.BarWidth <= 0)
            {
                HsclBar.Height = 0;
            }
            else
            {
                HsclBar.Height = this.HsclHeight;
            }
            SizeReset();                                            //サイズチェック
        }
        #endregion

        /// <summary>
        /// サイズ変更
        /// </summary>
        protected override void OnResize(EventArgs eventargs)
        {
            // SuspendLayout and ResumeLayout around SizeReset let all the bound changes apply in
            // one layout pass.
            this.SuspendLayout();
            this.SizeReset();
            this.ResumeLayout();
            base.OnResize (eventargs);
        }

        private void SizeReset()
        {
            if(VsclBar != null && HsclBar != null)
            {
                // MainView is inset: 10 px narrower than the panel minus the vertical bar, and 3
                // px shorter than the panel minus the horizontal bar. Example: a 200x150 panel
                // with both bars shown gives 176x133, or 190 wide with the vertical bar hidden.
                MainView.Size = new Size(this.Width - VsclBar.Width - 10,
                                         this.Height - HsclBar.Height - 1 - 2);
            }
            //水平スコールバー設定
            if(HsclBar != null)
            {
                HsclBar.Location = new Point(3, this.Height - HsclBar.Height);
                HsclBar.Size = new Size(this.Width - VsclWidth,
                                        HsclBar.Height);
            }
            //垂直スコールバー設定
            if(VsclBar != null)
            {
                VsclBar.Location = new Point(this.Width - VsclBar.Width, 6);
                VsclBar.Size = new Size(VsclBar.Width,
                                        this.Height - HsclBar.Height - 6);
            }
            //ツリービュー設定
            if(TreeList != null)
            {
                TreeList.Height = this.Height - HsclBar.Height - 2;
                // SclObjWidth reads the tree's own width. A tree wider than the visible area
                // (panel width minus VsclWidth) keeps its width and can be scrolled, and a
                // narrower one is stretched to fill it. Example: in a 200 px panel, a 300 px tree
                // stays 300 and a 100 px tree becomes 186.
                if(this.SclObjWidth > this.Width - VsclWidth)
                {
                    TreeList.Width = this.SclObjWidth;
                }
                else
                {
                    TreeList.Width = this.Width - VsclWidth;
                }
            }
            if(VsclBar != null)
            {
                // The tree's visible line count is copied from the vertical bar after the bar's
                // bounds have been set above.
                this.TreeList.DispLine = VsclBar.DispLine;
            }
        }


        /// <summary>
        /// バーパラメータの設定
        /// </summary>
        private void VScrollParamSet(int maxline ,  int lineHeight)
        {
            VsclBar.Max = maxline;
            VsclBar.LineHeight = lineHeight;
        }


        /// <summary>
        /// 水平／垂直スクロールバーの再設定
        /// </summary>
        public void ScrollBarSizeRef()
        {
            //垂直スクロールバーのチェック&リセット
            VsclBar.SizeChangeEventThrow();
            HsclBar.SizeChangeEventThrow();
        }

        /// <summary>
        /// 表示前にシステム側から呼び出される関数
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            // Draws a one-pixel border in FrameColor by joining the four corners and returning to
            // the start. The far corners use Width - 1 and Height - 1 so the line stays inside the
            // client area.
            Pen pen = new Pen(this.FrameColor, (float)1);
            Point[] pts = { new Point(0, 0),
                            new Point(0, this.Height - 1),
                            new Point(this.Width - 1, this.Height - 1),
                            new Point(this.Width - 1 , 0),
                            new Point(0, 0 ) };
            e.Graphics.DrawLines(pen, pts);
        }

        /// <summary>
        /// マウス接触イベント
        /// </summary>
        public delegate void MouseAttachEventHandler(object sender, EventArgs e);
        private MouseAttachEventHandler mouseAttachHandler;
        public event MouseAttachEventHandler MouseAttach
        {
            add { mouseAttachHandler += value; }
            remove { mouseAttachHandler -= value; }
        }

        private void OnMouseAttach(EventArgs e)
        {
            if(mouseAttachHandler != null)
                mouseAttachHandler(this, e);
        }

        /// <summary>
        /// フレーム線の色
        /// </summary>
        private Color frameColor;
        public Color FrameColor
        {
            set
            {
                this.frameColor = value;
                this.Invalidate();
            }
            get
            {
                return this.frameColor;
            }
        }

        /// <summary>
        /// スクロールされるオブジェクトの横幅
        /// </summary>
        public int SclObjWidth
        {
            get
            {
                return TreeList.Width;
            }
            set
            {
                // Also resets the tree to x=0, which undoes any horizontal scroll. HsclBar.Maximum
                // takes this width before SizeReset can stretch a narrower tree to the visible
                // width.
                this.TreeList.Width = value;
                this.TreeList.Location = new Point(0, 0);
                this.HsclBar.Maximum = this.TreeList.Width;
                SizeReset();
            }
        }

        /// <summary>
        /// 全行数
        /// </summary>
        private int allLine;
        public int AllLine
        {
            set
            {
                this.allLine = value;
                // Before VsclBar exists, during construction, the value is only stored.
                if(VsclBar != null)
                {
                    VsclBar.Max = allLine;
                }
            }
            get
            {
                return this.allLine;
            }
        }

        /// <summary>
        /// 行の縦幅
        /// </summary>
        private int lineHeight;
        public int LineHeight
        {
            set
            {
                this.lineHeight = value;
                if(VsclBar != null)
                {
                    VsclBar.LineHeight = value;
                }

            }
            get
            {
                return this.lineHeight;
            }
        }

        private void MnTreeSclView_MouseWheel(object sender, MouseEventArgs e)
        {
            // Only the sign of Delta counts: any positive value scrolls up one line, and zero or
            // negative scrolls down one line, however far the wheel turned.
            if(e.Delta > 0)
                VsclBar.MoveTopLine(MnVScrollBar.ScrollID.LineUp);
            else
                VsclBar.MoveTopLine(MnVScrollBar.ScrollID.LineDown);
        }
    }
}
