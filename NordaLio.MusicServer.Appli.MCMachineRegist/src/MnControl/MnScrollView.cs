/*
 * A panel that hosts a supplied MnListView inside an inner panel and pairs it with custom
 * horizontal and vertical scroll bars, keeping all three in step through events. The list reports
 * line moves, scroll requests, data-count changes and focus rectangles, and the handlers forward
 * these to the bars. The vertical bar's ScrollChange in turn sets the list's display line and
 * visible range, and the horizontal bar's offset moves the list sideways. When a bar's thumb size
 * drops to zero or below, that bar collapses to zero thickness and SizeReset recomputes every
 * child's bounds from the panel size.
 */
namespace NordaLio.MusicServer.Appli.MCMachineRegist.MnControl
{
	using System;
	using System.Drawing;
	using System.Drawing.Design;
	using System.Windows.Forms;
	/// <summary>
	/// MnScrollView の概要の説明です。
	/// </summary>
	public class MnScrollView : System.Windows.Forms.Panel
	{
		private System.Windows.Forms.Panel	MainView;
		public  MnHScrollBar				HsclBar;
		public  MnVScrollBar				VsclBar;
		/// <summary>
		/// Nominal bar thicknesses, restored when a bar becomes visible again; the bars' own Height
		/// or Width may be 0 while collapsed.
		/// </summary>
		private int							HsclHeight;
		private int							VsclWidth;
		private MnListView					TrackList;
		private int							allLine;
		private int							lineHeight;		// １行の高さ
		private MnList.DispMode					lineMode;		// 表示状態(MNLIST_DISP_LINE or MNLIST_DISP_LINE_SECOND)
		private Color						frameColor;		// 枠線の色

		private void InitializeComponent()
		{
			MainView = new System.Windows.Forms.Panel();
			MainView.Location = new Point(17, 17);
			MainView.Name = "MainView";
			MainView.TabIndex = 0;
			this.BackColor = Color.Transparent;
		}

		/// <summary>
		/// The tracklist must be non-null: it is sized, subscribed to and placed inside MainView
		/// here, and this view holds on to it afterwards.
		/// </summary>
		public MnScrollView(MnListView tracklist)
		{
			// この呼び出しは、Windows.Forms フォームデザイナで必要です。
			InitializeComponent();

			this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			this.BackColor = Color.Transparent;

			TrackList = tracklist;

			HsclHeight = 14;
			VsclWidth  = 14;
			// These setters run before VsclBar exists, so they only store the fields; the values
			// reach the bar later through VScrollParamSet.
			AllLine    = 0;
			LineHeight = 21;

			// At this point the panel still has its construction-time size, so these bounds are
			// provisional; OnResize calls SizeReset, which recomputes them from the real size.
			MainView.Size = new Size(this.Width,  this.Height - HsclHeight);
			Point ptLocal = new Point();
			ptLocal.X = 1;
			ptLocal.Y = 1;
			MainView.Location = ptLocal;
			MainView.Height = this.Height - HsclHeight;
			MainView.TabStop = false;
			MainView.BackColor = Color.Transparent;

			TrackList.Location = new Point(0,0);
			TrackList.Size = new Size(538, 113);
			TrackList.LineHeight		= LineHeight;
			TrackList.LineMove			+= new MnList.LineMoveEventHandler(this.TrackList_MoveLine);
			TrackList.ListScroll		+= new MnListView.ListScrollEventHandler(this.TrackList_ListScroll);
			TrackList.ListNumChange		+= new MnListView.ListNumChangeEventHandler(this.TrackList_ListNumChange);
			TrackList.ListHScroll		+= new MnListView.ListHScrollEventHandler(this.TrackList_ListHScroll);
			TrackList.MouseAttach		+= new MnListView.MouseAttachEventHandler(Cntl_MouseAttach);
			MainView.Controls.Add(TrackList);

			////------------------------
			//// Hスクロールバー
			////------------------------
			HsclBar = new MnHScrollBar();
			// The horizontal range equals the list's width in pixels, so the bar's StartPointX can
			// be used directly as a pixel offset in HsclBar_HScrollChange.
			HsclBar.Maximum = TrackList.Width;
			HsclBar.Size = new Size(this.Width - VsclWidth, HsclHeight);
			
			Point HsclPoint = new Point(0, this.Height - HsclHeight);
			HsclPoint += new Size(this.Location.X, this.Location.Y);
			HsclBar.Location = HsclPoint;
			HsclBar.TabStop = false;
			HsclBar.HScrollChange += new MnHScrollBar.HScrollChangeEventHandler(this.HsclBar_HScrollChange);
			HsclBar.BarSizeChange += new MnHScrollBar.BarSizeChangeEventHandler(this.HsclBar_BarSizeChange);
			this.Controls.Add(HsclBar);

			////------------------------
			//// Vスクロールバー
			////------------------------
			VsclBar = new MnVScrollBar();
			// Pushes the line count and line height stored earlier, now that the bar exists.
			VScrollParamSet(AllLine, LineHeight);
			VsclBar.Top = 0;
			VsclBar.BarColor = TrackList.BackColor;
			VsclBar.TabStop = false;

			VsclBar.Size  = new Size(VsclWidth, this.Height - HsclHeight);
			Point VsclPoint = new System.Drawing.Point(this.Width - VsclWidth, 0);
			VsclPoint += new Size(this.Location.X, this.Location.Y);
			VsclBar.Location = VsclPoint;
			VsclBar.ScrollChange += new MnVScrollBar.ScrollChangeEventHandler(this.VsclBar_ScrollChange);
			VsclBar.LineHeight = lineHeight;
			VsclBar.BarSizeChange += new MnVScrollBar.BarSizeChangeEventHandler(this.VsclBar_BarSizeChange);
			this.Controls.Add(VsclBar);

			////------------------------
			//// コントロール全体
			////------------------------
			this.Controls.Add(MainView);

			// マウスホイール追加
			this.MouseWheel += new MouseEventHandler(this.MnScrollView_MouseWheel);
		}

		public void Cntl_MouseAttach(object sender, System.EventArgs e)
		{
			// Re-raised with this view as sender, so subscribers see the scroll view rather than
			// the list.
			OnMouseAttach(new System.EventArgs());
		}


		public void TrackList_ListHScroll(object sender, MnListView.ListHScrollEventArgs e)
		{
			HsclBar.ScrollShowRect(e.FocusRect);
		}
		
		public void TrackList_ListNumChange(object sender, MnListView.ListNumChangeEventArgs e)
		{
			// Goes through the AllLine property so the vertical bar's Max follows the new data
			// count.
			AllLine = e.DataNum;
		}

		public void VsclBar_ScrollChange(object sender, MnVScrollBar.ScrollChangeEventArgs e)
		{
			// The bar holds the scroll position; the list takes its display line first, then the
			// visible range from TopLine to DispLastLine.
			TrackList.DispLine = VsclBar.DispLine;
			TrackList.ScrollChange(VsclBar.TopLine, VsclBar.DispLastLine);
		}

		public void VsclBar_BarSizeChange(object sender, MnVScrollBar.BarSizeChangeEventArgs e)
		{
			// A non-positive thumb height collapses the bar to zero width; SizeReset then widens
			// MainView, for example from 284 to 298 on a 300-wide panel.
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

		public void TrackList_MoveLine(object sender, MnList.LineMoveEventArgs e)
		{
			VsclBar.MoveDispLine(e.DispLine);
		}

		public void TrackList_ListScroll(object sender, MnListView.ListScrollEventArgs e)
		{
			VsclBar.MoveTopLine(e.ScrollDir);
		}
		
		////----------------------------------
		//// Hスクロールバー スクロール変更
		////----------------------------------
		private void HsclBar_HScrollChange(object sender, MnHScrollBar.HScrollChangeEventArgs e)
		{
			Point ptLocal = new Point();
			// The list moves left by the scroll offset, plus a one-pixel border; e.g. StartPointX
			// 100 puts it at X = -100 + 1.
			ptLocal.X = -e.StartPointX;
			ptLocal.Y = 0;
			ptLocal += new Size(1, 1);
			TrackList.Location = ptLocal;
		}

		////----------------------------------
		//// Hスクロールバー バー変更
		////----------------------------------
		public void HsclBar_BarSizeChange(object sender, MnHScrollBar.BarSizeChangeEventArgs e)
		{
			// A non-positive thumb width collapses the horizontal bar to zero height; on a
			// 200-high panel SizeReset then grows MainView from 183 to 197.
			if (e.BarWidth <= 0)
			{
				HsclBar.Height = 0;
			}
			else
			{
				HsclBar.Height = this.HsclHeight;
			}
			SizeReset();
		}

		////------------------------------
		////サイズが変わった時の処理
		////------------------------------
		protected override void OnResize(System.EventArgs eventargs)
		{
			// 再描画を一時停止します。
			this.SuspendLayout();
			// Layout is suspended around SizeReset so the many bound changes to the children are
			// applied together.
			SizeReset();
			// 再描画を再開し、変更を表示します。
			this.ResumeLayout();
			base.OnResize(eventargs);
		}


		/// <summary>
		/// Recomputes every child's bounds from the panel size and the bars' current thickness; the
		/// null checks let it run before all children exist.
		/// </summary>
		private void SizeReset()
		{
			if(MainView != null)
			{
				MainView.Location = new Point(1,1);
			}

			if(VsclBar != null && HsclBar != null)
			{
				// One-pixel inset on each side plus one extra pixel at the bottom; a 300x200 panel
				// with both bars visible gives MainView 284x183.
				MainView.Size = new Size(this.Width - VsclBar.Width - 2, this.Height - HsclBar.Height - 1 - 2);
			}

			if(HsclBar != null)
			{
				HsclBar.Location = new Point(0, this.Height - HsclBar.Height);
				// Width uses the nominal VsclWidth, not VsclBar.Width, so the bottom-right corner
				// stays reserved even while the vertical bar is collapsed.
				HsclBar.Size     = new Size(this.Width - VsclWidth,     HsclBar.Height );
			}

			if(VsclBar != null)
			{
				VsclBar.Location= new Point(this.Width - VsclWidth, 0);
				VsclBar.Size    = new Size(VsclBar.Width,           this.Height-  this.HsclBar.Height);
			}
			if(TrackList != null)
			{
				TrackList.Location = new Point(0,0);
				// The list's height is the panel height minus the horizontal bar and two pixels;
				// for example, 200 - 14 - 2 = 184.
				TrackList.Height   = this.Height - HsclBar.Height - 1  - 1;
			}

			if(VsclBar != null)
			{
				// After the height change, the list's display line is taken again from the bar.
				TrackList.DispLine = VsclBar.DispLine;
			}
		}

		private void VScrollParamSet(int maxline, int lineHeight)
		{
			VsclBar.Max = maxline;
			VsclBar.LineHeight = lineHeight;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
		}

		////-------------------
		//// プロパティ
		////-------------------
		public Color FrameColor
		{
			get{return frameColor;}
			set{
				frameColor = value;
				Invalidate();
			}
		}

		public int SclObjWidth
		{
			get{return TrackList.Width;}
			set{
				TrackList.Width = value;
				TrackList.Location = new Point(5,5);
				// Keeps the horizontal range equal to the new list width.
				HsclBar.Maximum = TrackList.Width;
			}
		}

		public int AllLine
		{
			get{return allLine;}
			set{
				allLine = value;
				if(VsclBar != null)
					VsclBar.Max = allLine;
			}
		}

		public int LineHeight
		{
			get{return lineHeight;}
			set{
				// Only the field and the vertical bar are updated here; the list's own LineHeight
				// is set only in the constructor.
				lineHeight = value;
				if(VsclBar != null)
					VsclBar.LineHeight = value;
			}
		}

		public MnList.DispMode LineMode
		{
			get{return lineMode;}
			set{
				lineMode = value;
				// LINE_FIRST and LINE_SECOND give 16-pixel lines and any other mode gives 32; the
				// value is applied through LineHeight so the bar follows.
				switch (lineMode)
				{
				case MnList.DispMode.LINE_FIRST:
				case MnList.DispMode.LINE_SECOND:
					LineHeight = 16;
					break;
				default:
					LineHeight = 32;
					break;
				}
			}
		}

		public Size TracListSize
		{
			get{return TrackList.Size;}
			set{
				TrackList.Size = value;
			}
		}
			
		////-----------------------
		////マウスが押された通知
		////-----------------------
		public delegate void MouseAttachEventHandler(object sender, System.EventArgs e);
		public event MouseAttachEventHandler		MouseAttach;
		void OnMouseAttach(System.EventArgs e)
		{
			////マウス押下
			if (MouseAttach != null) 
			{
				MouseAttach(this, e);
			}
		}

		////---------------------------
		////マウスホイール
		////---------------------------
		private void MnScrollView_MouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Any positive delta scrolls up one line and zero or a negative delta scrolls down one
			// line, whatever the delta's size.
			if(e.Delta > 0)
			{
				VsclBar.MoveTopLine(MnVScrollBar.ScrollID.LineUp);
			}
			else
			{
				VsclBar.MoveTopLine(MnVScrollBar.ScrollID.LineDown);
			}
		}



	}
}
