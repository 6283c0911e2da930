/*
 * Hosts an MnListView inside an inner panel with a horizontal and a vertical scroll bar and keeps
 * the three in step. The list's events drive the bars: a count change sets AllLine and so
 * VsclBar.Max, LineMove and ListScroll move the vertical bar, and ListHScroll asks the horizontal
 * bar to show a focus rectangle. The bars' events drive the list back: a vertical change copies
 * the visible line count and the top and last lines into the list, and a horizontal change shifts
 * the list sideways inside the inner panel. Bar size changes set each bar's thickness and lay
 * everything out again through SizeReset.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace NordaLio.MusicServer.Appli.NorvoLio.MnControl
{
	/// <summary>
	/// MnScrollView の概要の説明です。
	/// </summary>
	public class MnScrollView : Panel
	{
		public delegate void BackDrawEventHandler	(object sender, PaintEventArgs e);


	    public delegate void MouseAttachEventHandler(object sender, EventArgs e);
		/// <summary> 
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.Windows.Forms.Panel MainView;
		/// <summary>
		/// 横方向スクロールバー
		/// </summary>
		public MnHScrollBar HsclBar;

		/// <summary>
		/// 縦方向スクロールバー
		/// </summary>
		public MnVScrollBar VsclBar;
		/// <summary>
		/// Full thickness in pixels of each bar when shown; a bar collapses to zero thickness when
		/// its BarSizeChange reports no bar, and these fields restore it.
		/// </summary>
		private int HsclHeight;
		private int VsclWidth;
		
		/// <summary>
		/// スクロールされるリストビュー
		/// </summary>
		private MnListView TrackList;

		
		private BackDrawEventHandler backDrawHandler;

		private int allLine;

		private int lineHeight;

		private MnList.DispMode lineMode;

		private Color frameColor;


		/// <summary> 
		/// Visual Studio .NET Windows フォーム デザイナサポートに必要なメソッドです。 
		/// このメソッドの内容をエディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.MainView = new System.Windows.Forms.Panel();
			this.MainView.Location = new System.Drawing.Point(145, 17);
			this.MainView.Name = "MainView";
			this.MainView.TabIndex = 0;
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public MnScrollView(MnListView tracklist)
		{
			InitializeComponent();

			TrackList = tracklist;

			/// 本体関係ここから

			HsclHeight = 14;
			VsclWidth = 14;

			// AllLine and LineHeight are set before VsclBar exists, so their setters skip the bar
			// and VScrollParamSet pushes both values to it once created; LineHeight already
			// reaches TrackList, assigned above.
			AllLine = 0;

			LineHeight = 21;
			
			/// スクロールビュー
			/// 
			MainView.Size = new System.Drawing.Size(Width,Height - HsclHeight);
			MainView.Location = new Point(1,1);
			MainView.Height = Height - HsclHeight;
			MainView.TabStop = false;

			/// リストビュー
			/// 
			TrackList.Location = new System.Drawing.Point(0,0);
			TrackList.Size = new Size(Width,Height- HsclHeight);

			TrackList.LineHeight = LineHeight;

			TrackList.LineMove +=new MnList.LineMoveEventHandler(TrackList_MoveLine);
			TrackList.ListScroll += new MnListView.ListScrollEventHandler(TrackList_ListScroll);
			TrackList.ListNumChange +=new MnListView.ListNumChangeEventHandler(TrackList_ListNumChange);
			TrackList.ListHScroll += new MnListView.ListHScrollEventHandler(TrackList_ListHScroll);
			TrackList.MouseAttach += new MnListView.MouseAttachEventHandler(Cntl_MouseAttach);

			MainView.Controls.Add(TrackList);



			/// 水平スクロールバー
			/// 
			HsclBar = new MnHScrollBar();

			HsclBar.HScrollChange +=new MnHScrollBar.HScrollChangeEventHandler(HsclBar_HScrollChange);
			HsclBar.BarSizeChange+=new MnHScrollBar.BarSizeChangeEventHandler(HsclBar_BarSizeChange);
			HsclBar.Maximum = TrackList.Width;
			HsclBar.Size = new Size(Width - VsclWidth,HsclHeight);
			Point Hscroll_Location = new Point(0,Height - HsclHeight);
			// Offsets by this view's own Location; SizeReset later places the bar at (0, Height
			// minus bar height) without that offset.
			Hscroll_Location += new Size(Location.X,Location.Y);
			HsclBar.Location = Hscroll_Location; 

			HsclBar.TabStop = false;
			HsclBar.MouseAttach += new MnHScrollBar.MouseAttachEventHandler(Cntl_MouseAttach);

			Controls.Add(HsclBar);



			/// 垂直スクロールバー
			VsclBar = new MnVScrollBar();

			VsclBar.ScrollChange+=new MnVScrollBar.ScrollChangeEventHandler(VsclBar_ScrollChange);
			VsclBar.BarSizeChange+=new MnVScrollBar.BarSizeChangeEventHandler(VsclBar_BarSizeChange);

			VScrollParamSet(AllLine,LineHeight);

			VsclBar.Top = 0;
			VsclBar.BarColor = TrackList.BackColor;
			VsclBar.TabStop = false;
			VsclBar.Size = new Size(VsclWidth,Height - HsclHeight);
			Point Vscroll_Location = new Point(Width - VsclWidth,0);
			VsclBar.Location = Vscroll_Location;
			VsclBar.LineHeight = lineHeight;
			VsclBar.MouseAttach += new MnVScrollBar.MouseAttachEventHandler(Cntl_MouseAttach);
			VsclBar.BackDraw+= new MnVScrollBar.BackDrawEventHandler(VsclBar_BackDraw);

			Controls.Add(VsclBar);

			
			Controls.Add(MainView);

			// Called only after both bars exist, since it calls into each of them.
			ScrollBarSizeRef();

				MouseWheel +=new MouseEventHandler(MnScrollView_MouseWheel);
		}


		/// <summary>
		/// Funnels MouseAttach from the list and both bars into this view's own MouseAttach event,
		/// with this view as sender and a new EventArgs.
		/// </summary>
		public void Cntl_MouseAttach(object sender, EventArgs e)
		{
			OnMouseAttach(new EventArgs());
		}

		public void TrackList_ListHScroll(object sender, MnListView.ListHScrollEventArgs e)
		{
			HsclBar.ScrollShowRect(e.FocusRect);
		}

		public void TrackList_ListNumChange(object sender, MnListView.ListNumChangeEventArgs e)
		{
			AllLine = e.DataNum;
		}

		public void VsclBar_ScrollChange(object sender, MnVScrollBar.ScrollChangeEventArgs e)
		{
			// DispLine is set first, so the list already has the bar's visible line count when
			// ScrollChange receives the top and last lines.
			TrackList.DispLine = VsclBar.DispLine;
			TrackList.ScrollChange(VsclBar.TopLine,VsclBar.DispLastLine);
		}

		public void VsclBar_BarSizeChange(object sender, MnVScrollBar.BarSizeChangeEventArgs e)
		{
			// A bar height of zero or less collapses the vertical bar to zero width, and SizeReset
			// then gives MainView the full width.
			if(e.BarHeight <= 0)
			{
				VsclBar.Width = 0;
			}
			else
			{
				VsclBar.Width = VsclWidth;
			}


			SizeReset();
		}

		public void TrackList_MoveLine(object sender, MnList.LineMoveEventArgs e)
		{
			// 縦スクロールバーnew
			VsclBar.MoveDispLine(e.DispLine);
		}

		public void TrackList_ListScroll(object sender, MnListView.ListScrollEventArgs e)
		{
			// 縦スクロールバーで移動分を参照
			VsclBar.MoveTopLine(e.ScrollDir);

		}

		private void HsclBar_HScrollChange(object sender, MnHScrollBar.HScrollChangeEventArgs e)
		{
			// トラックビューの位置を+-移動する
			TrackList.Location = new Point(e.StartPointX * -1,0);

		}

		public void HsclBar_BarSizeChange(object sender, MnHScrollBar.BarSizeChangeEventArgs e)
		{
			// Same collapse rule as the vertical bar, applied to the horizontal bar's height.
			if(e.BarWidth <= 0)
			{
				HsclBar.Height = 0;
			}
			else
			{
				HsclBar.Height = HsclHeight;
			}

			SizeReset();
		}


		protected override void OnResize(EventArgs eventargs)
		{
			// Layout is suspended while SizeReset moves several children, and resumed before the
			// base handler raises Resize.
			this.SuspendLayout();

			SizeReset();
			
			this.ResumeLayout();

			base.OnResize(eventargs);

			TrackList.Invalidate();
		}
		
		/// <summary>
		/// Lays out all parts from this view's size and the bars' current thickness. With Width
		/// 300, Height 200 and both bars at 14: MainView is 286 by 186, the horizontal bar sits at
		/// (0,186) sized 286 by 14, the vertical bar at (286,0) sized 14 by 186, and the list is
		/// 184 high. The list keeps SclObjWidth when that exceeds the view width, so 500 stays 500
		/// while 200 becomes 286.
		/// </summary>
		private void SizeReset()
		{
			//Mainviewの大きさ変更

			Point mvp = new Point(0,0);
			MainView.Location = mvp;

			if(VsclBar != null && HsclBar != null)
			{
				MainView.Size = new Size(Width - VsclBar.Width,Height - HsclBar.Height);
			}

			if(HsclBar != null)
			{
				Point hsPoint = new Point(0,Height - HsclBar.Height);
				HsclBar.Location = hsPoint;
				HsclBar.Size = new Size(Width - VsclWidth,HsclBar.Height);
			}

			if(VsclBar != null)
			{
				Point vsPoint = new Point(Width - VsclWidth,0);
				VsclBar.Location = vsPoint;
				VsclBar.Size = new Size(VsclBar.Width,(Height - HsclBar.Height));
			}

			if(TrackList != null)
			{
				TrackList.Height = Height - HsclBar.Height - 2;		// 2 is DarwFrame Size

				// 1月31日箇所 スクロールバーがないとTrackListの幅がなくなっている
				// とりあえず　ifで対応 リストビューの幅をスクロールオブジェクトの幅の広くする
				if(SclObjWidth > Width - VsclWidth )
				{
					TrackList.Width = SclObjWidth;
				}
				else
				{
					TrackList.Width = Width - VsclWidth;
				}
			}

			if(VsclBar != null)
			{
				TrackList.DispLine = VsclBar.DispLine;
			}
		}

		private void VScrollParamSet(int maxline,int lineHeight)
		{
			VsclBar.Max = maxline;
			VsclBar.LineHeight = lineHeight;
		}


		protected override void OnPaint(PaintEventArgs e)
		{
			// BackDraw handlers paint before the base panel painting runs.
			OnBackDraw(e);
			base.OnPaint(e);
		}

		protected void OnBackDraw(PaintEventArgs e)
		{
			if(backDrawHandler != null)
			{
				backDrawHandler(this,e);
			}
		}
		public event BackDrawEventHandler BackDraw
		{
			add
			{
				backDrawHandler += value;
			}
			remove
			{
				backDrawHandler -= value;
			}
		}



		/// <summary>
		/// スクロールバーのサイズを参照する
		/// </summary>
		public void ScrollBarSizeRef()
		{			
			VsclBar.SizeChangeEventThrow();
			HsclBar.SizeChangeEventThrow();
		}




		public Color FrameColor
		{
			get
			{
				return(frameColor);
			}
			set
			{
				frameColor = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Width of the scrolled content, held as the list's width. Setting it returns the list to
		/// X 0, makes that width the horizontal bar's Maximum and lays out again; SizeReset still
		/// widens the list to the view width when the value is smaller.
		/// </summary>
		public int SclObjWidth
		{
			get
			{
				return(TrackList.Width);
			}
			set
			{
				TrackList.Width = value;
				TrackList.Location = new Point(0,0);
				
				HsclBar.Maximum = TrackList.Width;

				SizeReset();
			}
		}

		/// <summary>
		/// Total line count, mirrored into VsclBar.Max whenever the bar exists.
		/// </summary>
		public int AllLine
		{
			get
			{
				return(allLine);
			}
			set
			{
				allLine = value;
				if(VsclBar != null)
				{
					VsclBar.Max = allLine;
				}
			}
		}

		public int LineHeight
		{
			get
			{
				return(lineHeight);
			}
			set
			{
				lineHeight = value;

				// ラインのデータ
				if(VsclBar != null)
				{
					VsclBar.LineHeight = value;
				}

				if(TrackList != null)
				{
					TrackList.LineHeight = value;
				}

			}
		}


		public int VSclBarWidth
		{
			get
			{
				return(VsclWidth);
			}
		}

		public MnList.DispMode LineMode
		{
			get
			{
				return(lineMode);
			}
			set
			{
				lineMode = value;

				// LINE_FIRST and LINE_SECOND use 16-pixel lines, every other mode 32; going
				// through LineHeight pushes the value to both the bar and the list.
				if((lineMode == MnList.DispMode.LINE_FIRST) || (lineMode == MnList.DispMode.LINE_SECOND))
				{
					LineHeight = 16;
				}
				else
				{
					LineHeight = 32;
				}

			}
		}

		public event MouseAttachEventHandler MouseAttach
		{
			add
			{
				mouseAttachHandler += value;
			}
			remove
			{
				mouseAttachHandler -= value;
			}
		}

		private void OnMouseAttach(EventArgs e)
		{
			if(mouseAttachHandler != null)
			{
				mouseAttachHandler(this,e);
			}
		}

		private void MnScrollView_MouseWheel(object sender, MouseEventArgs e)
		{
			// Any positive Delta scrolls one line up and zero or negative one line down, whatever
			// the wheel amount.
			if(e.Delta > 0)
			{
				VsclBar.MoveTopLine(MnVScrollBar.ScrollID.LineUp);
			}
			else
			{
				VsclBar.MoveTopLine(MnVScrollBar.ScrollID.LineDown);
			}

		}

 


		private MouseAttachEventHandler mouseAttachHandler;


		private void VsclBar_BackDraw(object sender, PaintEventArgs e)
		{
		}
	}
}
