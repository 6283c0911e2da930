/*
 * Wraps an MNTreeView in an inner panel, with a custom horizontal bar on the bottom and a vertical
 * bar on the right, and keeps them in sync both ways. Vertical scrolling sets the tree's TopLine,
 * while the tree's TopLineChange and ListNumChange push TopLine and Max back into the bar.
 * Horizontal scrolling shifts the tree left by the bar's start X. When either bar reports a
 * non-positive thumb size, that bar collapses to zero thickness, and SizeReset lays everything out
 * again before copying the bar's visible line count into the tree. OnPaint draws a one-pixel frame
 * in FrameColor.
 */
using System;
using System.Drawing;
using System.Windows.Forms;


namespace NordaLio.MusicServer.Appli.MCInstall.MnControl
{
	public class MnTreeSclView : System.Windows.Forms.Panel
	{						
		private MNTreeView TreeList;
		private int		 allLine;
		private int	lineHeight;
		private int HsclHeight, VsclWidth;
		private System.Windows.Forms.Panel MainView;
		public MnHScrollBar HsclBar;
		public MnVScrollBar VsclBar;

		private Color			frameColor;
		

		private void InitializeComponent() {
			this.MainView = new System.Windows.Forms.Panel();
			this.MainView.Location = new System.Drawing.Point(145, 17);
			this.MainView.Name = "MainView";
			this.MainView.TabIndex = 0;
		}
		
		public MnTreeSclView(MNTreeView tree)
		{
			InitializeComponent(); 
			// Color.Transparent as BackColor is accepted only after this style is enabled.
			this.SetStyle(System.Windows.Forms.ControlStyles.SupportsTransparentBackColor, true);
			this.BackColor = Color.Transparent;


			TreeList = tree;				//リストの保存
			HsclHeight  = 16;			//横スクロールバーの高さ
			VsclWidth	= 16;			//縦スクロールバーの幅
			// VsclBar does not exist yet, so these setters only store values; VScrollParamSet
			// below pushes them into the bar after it is created.
			AllLine		= 0;			//データ全体のサイズ
			LineHeight	= 21;			//データ１行当りの高さ

			
			//TreeListの設定
			this.Controls.Add(this.MainView);
			this.MainView.Size = new System.Drawing.Size(this.Width - 2, this.Height - HsclHeight);
			this.MainView.Location = new System.Drawing.Point(1,1);
			this.MainView.Height = this.Height - HsclHeight;
			this.MainView.TabStop = false;
			this.MainView.BackColor = Color.Transparent ;

			TreeList.Location = new Point(0, 0);
			// The height leaves room for the horizontal bar below; the 500-pixel width becomes the
			// horizontal bar's maximum.
			TreeList.Size     = new Size(500, this.Height - HsclHeight);
			this.MainView.Controls.Add(TreeList);
			//TreeListのハンドラ
			TreeList.TopLineChange  +=new  MNTreeView.TopLineChangeEventHandler(this.TreeList_TopLineChange);
			TreeList.ListNumChange  +=new  MNTreeView.ListNumChangeEventHandler(this.TreeList_ListNumChange);


			//横スクロールバーの設定
			HsclBar = new MnHScrollBar();
			this.Controls.Add(HsclBar);
			HsclBar.Maximum = TreeList.Width;
			HsclBar.Size = new Size(this.Width - VsclWidth, HsclHeight);
			HsclBar.Location = new System.Drawing.Point(0, this.Height - HsclHeight);
			HsclBar.TabStop=false;

			//横スクロールバーのイベントハンドラ
			HsclBar.HScrollChange +=new MnHScrollBar.HScrollChangeEventHandler(HsclBar_HScrollChange);
			HsclBar.BarSizeChange +=new MnHScrollBar.BarSizeChangeEventHandler(HsclBar_BarSizeChange);
			

			//縦スクロールバーの設定
			VsclBar = new MnVScrollBar();
			this.Controls.Add(VsclBar);
			VScrollParamSet(AllLine,LineHeight);
			VsclBar.Top = 0;
			// The bar's background matches the tree's, so the two look like one surface.
			VsclBar.BarColor = TreeList.BackColor;
			VsclBar.TabStop=false;
			VsclBar.Size = new Size(VsclWidth, this.Height - HsclHeight);
			VsclBar.Location = new System.Drawing.Point(this.Width - VsclWidth,0);
		
			//縦スクロールバーのイベントハンドラ
			VsclBar.ScrollChange += new MnVScrollBar.ScrollChangeEventHandler(VsclBar_ScrollChange);
			VsclBar.LineHeight	 = lineHeight;
			VsclBar.BarSizeChange+= new MnVScrollBar.BarSizeChangeEventHandler(VsclBar_BarSizeChange);

		}

		public void TreeList_ListNumChange(object sender, MNTreeView.ListNumChangeEventArgs e)
		{
			VsclBar.Max = e.DataNum;
		}

		//Listの制御
		public void VsclBar_ScrollChange(object sender, MnVScrollBar.ScrollChangeEventArgs e)
		{
			TreeList.TopLine = VsclBar.TopLine;
		}

		public void VsclBar_BarSizeChange(object sender, MnVScrollBar.BarSizeChangeEventArgs e)
		{
			// A non-positive thumb height collapses the bar to zero width, and SizeReset then
			// gives its column to the main view.
			if (e.BarHeight <=0)
				VsclBar.Width = 0;
			else
				VsclBar.Width = VsclWidth;
			SizeReset();
		}

		public void TreeList_TopLineChange(object sender, MNTreeView.TopLineChangeEventArgs e)
		{
			VsclBar.TopLine = e.TopLine;
		}

		private void HsclBar_HScrollChange(object sender, MnHScrollBar.HScrollChangeEventArgs e)
		{
			TreeList.Location = new Point(-e.StartPointX, 0);
		}

		public void HsclBar_BarSizeChange(object sender, MnHScrollBar.BarSizeChangeEventArgs e)
		{
			// Same collapse rule as the vertical bar, applied to the height.
			if (e.BarWidth <=0)
				HsclBar.Height = 0;
			else
				HsclBar.Height =HsclHeight;
            SizeReset();
		}
		//*******************************************************************
		//コントロールのサイズサイズ　変更時の処理
		//*******************************************************************
		protected override void OnResize(EventArgs eventargs)
		{
			SizeReset();
			base.OnResize (eventargs);
		}

		/// <summary>
		/// Reads VsclBar.Width and HsclBar.Height without null checks, so it must not run before
		/// both bars exist. Example: a 300x200 control with both bars at 16 gives MainView 282x181,
		/// HsclBar 284 wide at y=184, VsclBar at x=284 and 184 high, and TreeList 182 high.
		/// </summary>
		private void SizeReset()
		{
			//メインビュー
			MainView.Size = new Size(this.Width - VsclBar.Width - 2, this.Height - HsclBar.Height - 1 - 2);

			//横スクロールバー
			if (HsclBar != null)
			{
				HsclBar.Location = new Point(0, this.Height - HsclBar.Height);
				// The width always subtracts VsclWidth, even when the vertical bar has collapsed
				// to zero width.
				HsclBar.Size = new Size(this.Width - VsclWidth, HsclBar.Height);
			}
			//縦スクロールバー
			if (VsclBar != null)
			{
				VsclBar.Location = new Point(this.Width - VsclBar.Width, 0);
				VsclBar.Size = new Size(VsclBar.Width, this.Height - HsclBar.Height);
			}
			//リスト本体
			if (TreeList != null)
			{
				TreeList.Height = this.Height - HsclBar.Height - 2;
			}
			// Runs after the bar has been resized, so the tree gets the line count for the new
			// height.
			TreeList.DispLine = VsclBar.DispLine;
		}

		//******************************************************************
		//Vスクロールバーの大きさ等の設定
		//******************************************************************
		private void VScrollParamSet(int maxline, int lineHeight)
		{
			VsclBar.Max = maxline;			//データ数
			VsclBar.LineHeight = lineHeight;			//データ１行当りの表示高さ
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Pen drawPen = new Pen(FrameColor, 1);
			// Five points close the rectangle; Width-1 and Height-1 keep the right and bottom
			// lines inside the client area.
			Point[] pts = new Point[] { 
				new System.Drawing.Point(0, 0), 
				new System.Drawing.Point(0, this.Height - 1), 
				new System.Drawing.Point(this.Width - 1, this.Height - 1), 
				new System.Drawing.Point(this.Width - 1, 0), 
				new System.Drawing.Point(0, 0)};
			e.Graphics.DrawLines(drawPen ,pts);
		}

		public Color FrameColor {
			get { return frameColor; }
			set 
			{ 
				frameColor = value; 
				// Repaints at once so the frame shows the new color.
				this.Invalidate();
			}
		}

		public int SclObjWidth
		{
			get {return TreeList.Width;}
			set 
			{ 
				TreeList.Width = value;
				TreeList.Location = new Point(0, 0);
				// Keeps the horizontal range equal to the new tree width after the offset is
				// reset.
				HsclBar.Maximum = TreeList.Width;

			}
		}
		public int AllLine
		{
			get {return allLine;}
			set
			{
				this.allLine = value;
				if (VsclBar != null)
				{
					VsclBar.Max = allLine;
				}
			}
		}
		public int LineHeight
		{
			get {return lineHeight;}
			set 
			{
				this.lineHeight = value;
				if (VsclBar != null)
				{
					VsclBar.LineHeight =value;
				}
			}
		}
	}
}//************************************************************************
