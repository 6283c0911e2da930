/*
 * Hosts an MnListView inside an inner panel, with custom horizontal and vertical scroll bars
 * beside it, and keeps the three in step. List events (line move, scroll, row count change, focus
 * change) drive the bars. Bar events move the list back or set its top and last visible lines.
 * SizeReset recomputes the whole layout on every resize and whenever a bar's thumb size changes. A
 * bar whose thumb size drops to zero or less is collapsed, so the list gets that space.
 */
namespace NordaLio.MusicServer.Appli.MCIcfSetting.MnControl
{
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// スクロールビュークラス
    /// </summary>
    public class MnScrollView : Panel
    {
        private Panel MainView;
        private int HsclHeight;
        private int VsclWidth;
        private MnListView TrackList;
        private int allLine;
        private int lineHeight;
        private MnList.DispMode lineMode;
        private Color frameColor;

        /// <summary>
        /// 横スクロールバー
        /// </summary>
        public MnHScrollBar HsclBar;

        /// <summary>
        /// 縦スクロールバー
        /// </summary>
        public MnVScrollBar VsclBar;

        private void InitializeComponent()
        {
            this.MainView = new System.Windows.Forms.Panel();

            // 
            // MainView
            // 
            this.MainView.Location = new System.Drawing.Point(145, 17);
            this.MainView.Name = "MainView";
            this.MainView.TabIndex = 0;

            // 
            // MnScrollView
            // 
            this.BackColor = System.Drawing.Color.Transparent;
        }
        
        /// <summary>
        /// Initializes a new instance of the MnScrollView class.
        /// </summary>
        /// <param name="tracklist">オブジェクトリスト</param>
        public MnScrollView(MnListView tracklist)
        {
            this.InitializeComponent();
            this.TrackList = tracklist;

            // Fixed bar thicknesses in pixels; SizeReset and the collapse handlers rely on these
            // to restore a collapsed bar.
            this.HsclHeight = 14;
            this.VsclWidth = 14;
            // VsclBar does not exist yet, so these setters only store the values; VScrollParamSet
            // passes them to the bar once it is created.
            this.AllLine = 0;
            this.LineHeight = 21;

            // Provisional layout from the panel's size at construction; SizeReset replaces it on
            // every resize.
            this.MainView.Size = new Size(this.Width, this.Height - this.HsclHeight);
            this.MainView.Location = new Point(1, 1);
            this.MainView.Height = this.Height - this.HsclHeight;
            this.MainView.TabStop = false;
            this.MainView.BackColor = System.Drawing.Color.Transparent;

            this.TrackList.Location = new Point(0, 0);
            this.TrackList.Size = new Size(this.Width - 5, this.Height - this.HsclHeight);
            this.TrackList.LineHeight = this.LineHeight;
            this.TrackList.LineMove += new MnList.LineMoveEventHandler(this.TrackList_MoveLine);
            this.TrackList.ListScroll += new MnListView.ListScrollEventHandler(this.TrackList_ListScroll);
            this.TrackList.ListNumChange += new MnListView.ListNumChangeEventHandler(this.TrackList_ListNumChange);
            this.TrackList.ListHScroll += new MnListView.ListHScrollEventHandler(this.TrackList_ListHScroll);
            
            this.MainView.Controls.Add(this.TrackList);

            this.HsclBar = new MnHScrollBar();
            // The horizontal range is the list's width in pixels, so a scroll position maps
            // directly to a pixel offset of the list.
            this.HsclBar.Maximum = this.TrackList.Width;
            this.HsclBar.Size = new Size(this.Width - this.VsclWidth, this.HsclHeight);
            // The panel's own location is added here. SizeReset later places the bar at (0, Height
            // - bar height) without that offset.
            this.HsclBar.Location = new Point(0, this.Height - this.HsclHeight) + new Size(this.Location.X, this.Location.Y);
            this.HsclBar.TabStop = false;
            this.HsclBar.HScrollChange += new MnHScrollBar.HScrollChangeEventHandler(this.HsclBar_HScrollChange);
            this.HsclBar.BarSizeChange += new MnHScrollBar.BarSizeChangeEventHandler(this.HsclBar_BarSizeChange);
            this.Controls.Add(this.HsclBar);

            this.VsclBar = new MnVScrollBar();
            this.VScrollParamSet(this.AllLine, this.LineHeight);
            this.VsclBar.Top = 0;
            // Matches the vertical bar's color to the list background.
            this.VsclBar.BarColor = this.TrackList.BackColor;
            this.VsclBar.TabStop = false;
            this.VsclBar.Size = new Size(this.VsclWidth, this.Height - this.HsclHeight);
            this.VsclBar.Location = new Point(this.Width - this.VsclWidth, 0) + new Size(this.Location.X, this.Location.Y);
            this.VsclBar.ScrollChange += new MnVScrollBar.ScrollChangeEventHandler(this.VsclBar_ScrollChange);
            this.VsclBar.LineHeight = this.lineHeight;
            this.VsclBar.BarSizeChange += new MnVScrollBar.BarSizeChangeEventHandler(this.VsclBar_BarSizeChange);
            this.Controls.Add(this.VsclBar);

            // Added last, so in the WinForms z-order MainView sits beneath both scroll bars.
            this.Controls.Add(this.MainView);
        }

        /// <summary>
        /// リストの選択位置が変更された時の処理
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">アーギュメント</param>
        public void TrackList_ListHScroll(object sender, MnListView.ListHScrollEventArgs e)
        {
            // Scrolls the horizontal bar so the focused rectangle of the list is shown.
            this.HsclBar.ScrollShowRect(e.FocusRect);
        }

        /// <summary>
        /// リストの表示行数が変更された時の処理
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">アーギュメント</param>
        public void TrackList_ListNumChange(object sender, MnListView.ListNumChangeEventArgs e)
        {
            // Goes through the AllLine setter, which also updates the vertical bar's maximum.
            this.AllLine = e.DataNum;
        }

        /// <summary>
        /// 縦スクロールバーの移動に関する処理
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">アーギュメント</param>
        public void VsclBar_ScrollChange(object sender, MnVScrollBar.ScrollChangeEventArgs e)
        {
            // Passes the bar's first and last visible lines to the list so it redraws that range.
            this.TrackList.ScrollChange(this.VsclBar.TopLine, this.VsclBar.DispLastLine);
        }

        /// <summary>
        /// 縦スクロールバーのサイズが変更された時の処理
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">アーギュメント</param>
        public void VsclBar_BarSizeChange(object sender, MnVScrollBar.BarSizeChangeEventArgs e)
        {
            // A thumb height of zero or less collapses the bar to zero width, so SizeReset gives
            // MainView the full width. With Width 200 that is 198 instead of 184.
            if (e.BarHeight <= 0)
            {
                this.VsclBar.Width = 0;
            }
            else
            {
                this.VsclBar.Width = this.VsclWidth;
            }

            this.SizeReset();
        }

        /// <summary>
        /// リストのライン移動に対する処理
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">アーギュメント</param>
        public void TrackList_MoveLine(object sender, MnList.LineMoveEventArgs e)
        {
            // Keeps the vertical bar in step when the list moves its displayed line.
            this.VsclBar.MoveDispLine(e.DispLine);
        }

        /// <summary>
        /// リストのスクロールに対する処理
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">アーギュメント</param>
        public void TrackList_ListScroll(object sender, MnListView.ListScrollEventArgs e)
        {
            // Forwards the list's scroll direction so the bar shifts its top line.
            this.VsclBar.MoveTopLine(e.ScrollDir);
        }

        /// <summary>
        /// 横スクロールバーの移動に関する処理
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">アーギュメント</param>
        private void HsclBar_HScrollChange(object sender, MnHScrollBar.HScrollChangeEventArgs e)
        {
            // Shifts the list left by the scrolled amount within MainView. For example,
            // StartPointX 40 puts it at (-40, 0).
            this.TrackList.Location = new Point(-e.StartPointX, 0);
        }

        /// <summary>
        /// 横スクロールバーのサイズが変更された時の処理
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">アーギュメント</param>
        public void HsclBar_BarSizeChange(object sender, MnHScrollBar.BarSizeChangeEventArgs e)
        {
            // Same collapse rule as the vertical bar, applied to height: a thumb width of zero or
            // less hides the horizontal bar.
            if (e.BarWidth <= 0)
            {
                this.HsclBar.Height = 0;
            }
            else
            {
                this.HsclBar.Height = this.HsclHeight;
            }

            this.SizeReset();
        }

        /// <summary>
        /// サイズ変更時の処理
        /// </summary>
        /// <param name="eventargs">アーギュメント</param>
        protected override void OnResize(System.EventArgs eventargs)
        {
            // Runs before base.OnResize, so handlers of the Resize event already see the new
            // layout.
            this.SizeReset();

            base.OnResize(eventargs);
        }

        private void SizeReset()
        {
            this.MainView.Location = new Point(1, 1);
            // Leaves a 1-pixel margin around the view. Example: Width 300, Height 200, both bars
            // shown gives 284x183 at (1, 1).
            this.MainView.Size = new Size(this.Width - this.VsclBar.Width - 2, this.Height - this.HsclBar.Height - 1 - 2);

            if (this.HsclBar != null)
            {
                this.HsclBar.Location = new Point(0, this.Height - this.HsclBar.Height);
                // Uses the fixed VsclWidth, so the horizontal bar stays 14 pixels short even when
                // the vertical bar is collapsed.
                this.HsclBar.Size = new Size(this.Width - this.VsclWidth, this.HsclBar.Height);
            }

            if (this.VsclBar != null)
            {
                // Placed at Width - VsclWidth whatever its current width; a collapsed bar keeps
                // zero width there.
                this.VsclBar.Location = new Point(this.Width - this.VsclWidth, 0);
                this.VsclBar.Size = new Size(this.VsclBar.Width, this.Height - this.HsclBar.Height);
            }

            if (this.TrackList != null)
            {
                // Puts the list back at the view's origin. With Height 200 and a 14-pixel bar its
                // height becomes 184.
                this.TrackList.Location = new Point(0, 0);
                this.TrackList.Height = this.Height - this.HsclBar.Height - 1 - 1;
            }

            // Copies the visible line count from the bar after the heights above change.
            this.TrackList.DispLine = this.VsclBar.DispLine;
        }
        
        /// <summary>
        /// Pushes the line count and line height to the vertical bar together.
        /// </summary>
        private void VScrollParamSet(int maxline, int lineHeight)
        {
            this.VsclBar.Max = maxline;
            this.VsclBar.LineHeight = lineHeight;
        }
        
        /// <summary>
        /// パネルの描画
        /// </summary>
        /// <param name="e">アーギュメント</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
        }

        /// <summary>
        /// Gets or sets a value indicating whether 枠描画色
        /// </summary>
        public Color FrameColor
        {
            get
            {
                return this.frameColor;
            }
            
            set
            {
                this.frameColor = value;
                // Queues a repaint of the panel.
                this.Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether 描画リストの幅
        /// </summary>
        public int SclObjWidth
        {
            get
            {
                return this.TrackList.Width;
            }
            
            set
            {
                this.TrackList.Width = value;
                // Setting the width also moves the list to (5, 5) and widens the horizontal scroll
                // range to match.
                this.TrackList.Location = new Point(5, 5);
                this.HsclBar.Maximum = this.TrackList.Width;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether 全行数
        /// </summary>
        public int AllLine
        {
            get
            {
                return this.allLine;
            }
            
            set
            {
                this.allLine = value;
                // The guard is needed because the constructor sets AllLine before VsclBar is
                // created.
                if (this.VsclBar != null)
                {
                    this.VsclBar.Max = this.allLine;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether 1行の高さ
        /// </summary>
        public int LineHeight
        {
            get
            {
                return this.lineHeight;
            }
            
            set
            {
                this.lineHeight = value;
                if (this.VsclBar != null)
                {
                    this.VsclBar.LineHeight = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether 描画モード
        /// </summary>
        public MnList.DispMode LineMode
        {
            get
            {
                return this.lineMode;
            }
            
            set
            {
                this.lineMode = value;
                // LINE_FIRST and LINE_SECOND use 16-pixel lines and every other mode uses 32. The
                // value goes through the LineHeight setter, which also updates the vertical bar.
                if ((this.lineMode == MnList.DispMode.LINE_FIRST) || (this.lineMode == MnList.DispMode.LINE_SECOND))
                {
                    this.LineHeight = 16;
                }
                else
                {
                    this.LineHeight = 32;                 
                }
            }  
        }
    }
}
