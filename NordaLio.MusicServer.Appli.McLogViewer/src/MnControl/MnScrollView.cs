// Copied from NordaLio.MusicServer.Appli.McWLANSearch/src/Appli/McWLANSearch/MnControl/MnScrollView.cs (namespace renamed to McLogViewer).
using System;
using System.Drawing;
using System.Windows.Forms;

namespace NordaLio.MusicServer.Appli.McLogViewer.MnControl
{
	/// <summary>
	/// MnScrollView の概要の説明です。
	/// </summary>
	public class MnScrollView : System.Windows.Forms.Panel
	{
		private System.Windows.Forms.Panel MainView;
		/// <summary>
		/// The list control passed to the constructor. Its events drive the scroll bars, and the
		/// bars' events scroll or resize it in return.
		/// </summary>
		private MnListView TrackList;

		public MnHScrollBar HsclBar;
		public MnVScrollBar VsclBar;

		/// <summary>
		/// Nominal thickness of the horizontal bar (14). HsclBar.Height drops to 0 when the bar is
		/// hidden, and this field holds the value to restore.
		/// </summary>
		private int HsclHeight;
		/// <summary>
		/// Nominal thickness of the vertical bar (14). SizeReset uses this value, not
		/// VsclBar.Width, to place the vertical bar and to work out TrackList's minimum width, so
		/// those stay fixed even while the bar's width is 0.
		/// </summary>
		private int VsclWidth;

		//イベント
		public delegate void BackDrawEventHandler(object sender, PaintEventArgs e);
		/// <summary>
		/// Backing delegate for BackDraw. It is raised from OnPaint before base painting, so
		/// subscribers draw underneath anything painted later.
		/// </summary>
		private BackDrawEventHandler BackDrawEvent;
		#region BackDrawEvent
		/// <summary>
		/// 背景画像
		/// </summary>
		public event BackDrawEventHandler BackDraw
		{
			add{ BackDrawEvent += value; }
			remove{ BackDrawEvent -= value; }
		}
		#endregion
		/// <summary>
		/// The constructor calls this only after both bars and MainView have been added, vertical
		/// bar first.
		/// </summary>
		public void ScrollBarSizeRef()
		{
			VsclBar.SizeChangeEventThrow();
			HsclBar.SizeChangeEventThrow();
		}
		/// <summary>
		/// ScrollViewの枠色
		/// </summary>
		private Color frameColor;
		public Color FrameColor
		{
			set
			{
				frameColor = value;
				// Invalidate so that the control repaints after the color changes.
				Invalidate();
			}
			get
			{
				return frameColor;
			}
		}

		#region SclObjWidth
		/// <summary>
		/// スクロールビュー内のオブジェクトの幅
		/// </summary>
		public int SclObjWidth
		{
			set
			{
				// Setting a width moves TrackList back to x = 0 and makes that width the
				// horizontal bar's maximum, so any earlier horizontal offset is dropped.
				this.TrackList.Width = value;
				this.TrackList.Location = new Point(0, 0);
				HsclBar.Maximum = this.TrackList.Width;

				// SizeReset may then widen TrackList to the visible width (Width − VsclWidth), so
				// reading the property can give more than was set. For example, in a 300-wide
				// view, setting 200 leaves TrackList at 286 while HsclBar.Maximum stays 200.
				this.SizeReset();
			}
			get
			{
				return this.TrackList.Width;
			}
		}
		#endregion

		#region AllLine
		/// <summary>
		/// 総ライン行数
		/// </summary>
		private int allLine = 0;
		public int AllLine
		{
			set
			{
				allLine = value;
				// The null check matters because the constructor runs this setter before VsclBar
				// is created; VScrollParamSet pushes the value to the bar later.
				if (VsclBar != null) VsclBar.Max = allLine;
			}
			get
			{
				return allLine;
			}
		}
		#endregion
		#region LineHeight
		/// <summary>
		/// 描画ラインの高さ
		/// </summary>
		private int lineHeight = 21;
		public int LineHeight
		{
			set
			{
				lineHeight = value;
				// Gives the bar and the list the same pixel height per line. The null checks cover
				// the constructor call, which runs before VsclBar exists.
				if (VsclBar != null)VsclBar.LineHeight = value;
				if (TrackList != null)TrackList.LineHeight = value;
			}
			get
			{
				return lineHeight;
			}
		}
		#endregion
		#region VsclWidth
		public int VSclBarWidth
		{
			get
			{
				return this.VsclWidth;
			}
		}
		#endregion

		#region LineMode
		/// <summary>
		/// グループ表示モード
		/// </summary>
		private MnList.DispMode lineMode;
		public MnList.DispMode LineMode
		{
			set
			{
				lineMode = value;
				// LINE_FIRST and LINE_SECOND both give 16-pixel lines, and any other mode gives
				// 32. The value goes through the LineHeight property so the bar and the list are
				// updated too.
				switch (lineMode)
				{
					case (MnList.DispMode.LINE_FIRST):
						LineHeight = 16;
						break;

					case (MnList.DispMode.LINE_SECOND):
						LineHeight = 16;
						break;

					default:
						LineHeight = 32;
						break;
				}
			}
			get
			{
				return lineMode;
			}
		}
		#endregion
		//イベント
		public delegate void MouseAttachEventHandler(object sender, EventArgs e);
		private MouseAttachEventHandler MouseAttachEvent;
		#region MouseAttachEvent
		public event MouseAttachEventHandler MouseAttach
		{
			add{ MouseAttachEvent += value; }
			remove{ MouseAttachEvent -= value; }
		}
		private void OnMouseAttach(EventArgs e)
		{
			if (MouseAttachEvent != null) MouseAttachEvent(this, e);
		}
		#endregion

		#region スクロールビュー初期化 MnScrollView(MnListView tracklist) {}
		/// <summary>
		/// スクロールビュー初期化
		/// </summary>
		/// <param name="tracklist"></param>
		public MnScrollView(MnListView tracklist)
		{
			// Must run first so that MainView exists before it is sized below.
			InitializeComponent();
			TrackList = tracklist;
			HsclHeight = 14;
			VsclWidth = 14;
			this.AllLine = 0;
			this.LineHeight = 21;
			//制御を行うパネルを作成
			MainView.Size = new Size(this.Width, this.Height - HsclHeight);
			Point p = new System.Drawing.Point(1, 1);
			MainView.Location = p;
			MainView.Height = this.Height - HsclHeight;
			MainView.TabStop = false;
			MainView.BackColor = Color.Transparent;

			Point p1 = new Point(0, 0);
			TrackList.Location = p1;
			TrackList.Size = new Size(this.Width, this.Height - HsclHeight);
			TrackList.LineHeight = this.LineHeight;
			// Line moves and scroll steps from the list drive the vertical bar, item-count changes
			// become AllLine, and horizontal focus requests drive the horizontal bar. Mouse-attach
			// from the list and both bars is forwarded as this control's own MouseAttach.
			TrackList.LineMove += new MnList.LineMoveEventHandler(TrackList_MoveLine);
			TrackList.ListScroll += new MnListView.ListScrollEventHandler(TrackList_ListScroll);
			TrackList.ListNumChange += new MnListView.ListNumChangeEventHandler(TrackList_ListNumChange);
			TrackList.ListHScroll += new MnListView.ListHScrollEventHandler(TrackList_ListHScroll);
			TrackList.MouseAttach += new MnListView.MouseAttachEventHandler(Cntl_MouseAttach);
			MainView.Controls.Add(TrackList);

			HsclBar = new MnHScrollBar();
			HsclBar.HScrollChange += new MnHScrollBar.HScrollChangeEventHandler(HsclBar_HScrollChange);
			HsclBar.BarSizeChange += new MnHScrollBar.BarSizeChangeEventHandler(HsclBar_BarSizeChange);
			HsclBar.Maximum = TrackList.Width;
			HsclBar.Size = new System.Drawing.Size(this.Width - VsclWidth, HsclHeight);
			Point p2 = new Point(0, this.Height - HsclHeight);
			// Offsets the bar by this control's own Location; SizeReset later places it at (0,
			// Height − bar height) without that offset.
			p2 += new Size(this.Location.X, this.Location.Y);
			HsclBar.Location = p2;
			HsclBar.TabStop = false;
			HsclBar.MouseAttach += new MnHScrollBar.MouseAttachEventHandler(Cntl_MouseAttach);
			this.Controls.Add(HsclBar);

			VsclBar = new MnVScrollBar();
			VsclBar.ScrollChange += new MnVScrollBar.ScrollChangeEventHandler(VsclBar_ScrollChange);
			VsclBar.BarSizeChange += new MnVScrollBar.BarSizeChangeEventHandler(VsclBar_BarSizeChange);
			// AllLine and LineHeight were set while VsclBar was still null, so their values are
			// copied to the new bar here.
			this.VScrollParamSet(this.AllLine, this.LineHeight);
			VsclBar.Top = 0;
			// The bar's color follows the list's background color.
			VsclBar.BarColor = TrackList.BackColor;
			VsclBar.TabStop = false;
			VsclBar.Size = new Size(VsclWidth, this.Height - HsclHeight);
			Point p3 = new System.Drawing.Point(this.Width - VsclWidth, 0);
			VsclBar.Location = p3;
			VsclBar.LineHeight = lineHeight;
			VsclBar.MouseAttach += new MnVScrollBar.MouseAttachEventHandler(Cntl_MouseAttach);
			this.Controls.Add(VsclBar);

			this.Controls.Add(MainView);
			ScrollBarSizeRef();

			this.MouseWheel += new MouseEventHandler(MnScrollView_MouseWheel);
		}
		#region InitializeComponent
		/// <summary>
		/// MainViewの初期化
		/// </summary>
		private void InitializeComponent()
		{
			//
			// MainView
			//
			this.MainView = new System.Windows.Forms.Panel();
			MainView.Location = new System.Drawing.Point(145, 17);
			MainView.Name = "MainView";
			MainView.TabIndex = 0;
			//
			// MnScrollView
			//
			this.BackColor = Color.Transparent;
		}
		#endregion
		#endregion

		/// <summary>
		/// Raises a new empty EventArgs with this control as sender, so subscribers cannot tell
		/// which child the mouse event came from.
		/// </summary>
		public void Cntl_MouseAttach(object sender, System.EventArgs e)
		{
			OnMouseAttach(new System.EventArgs());
		}

		#region TrackList_ListHScroll(横移動イベント)
		/// <summary>
		/// 移動する座標にビューのスタートポイントを合わせる
		/// </summary>
		public void TrackList_ListHScroll(object sender, MnListView.ListHScrollEventArgs e)
		{
			HsclBar.ScrollShowRect(e.FocusRect);
		}
		#endregion
		#region TrackList_ListNumChange(ListItemの数が変化した時のイベント)
		/// <summary>
		/// ListItemの数が変化した時に発生するイベント。スクロールバーの調整。
		/// </summary>
		public void TrackList_ListNumChange(object sender, MnListView.ListNumChangeEventArgs e)
		{
			// The new item count becomes the vertical bar's maximum through the AllLine setter.
			AllLine = e.DataNum;
		}
		#endregion
		#region VsclBar_ScrollChange(スクロールバーの移動が発生した時に発生するイベント)
		/// <summary>
		/// スクロールバーの移動が発生した時に発生するイベント。
		/// </summary>
		public void VsclBar_ScrollChange(object sender, MnVScrollBar.ScrollChangeEventArgs e)
		{
			// DispLine is copied before ScrollChange so the list knows its visible line count when
			// it shows TopLine through DispLastLine.
			TrackList.DispLine = VsclBar.DispLine;
			TrackList.ScrollChange(VsclBar.TopLine, VsclBar.DispLastLine);
		}
		#endregion
		#region VsclBar_BarSizeChange(スクロールバーのサイズがかわった時に発生するイベント)
		/// <summary>
		/// スクロールバーのサイズがかわった時に発生するイベント。
		/// スクロールビューパーツのサイズ計算
		/// </summary>
		public void VsclBar_BarSizeChange(object sender, MnVScrollBar.BarSizeChangeEventArgs e)
		{
			// A bar height of 0 or less collapses the bar's width to 0. SizeReset then sizes
			// MainView as Width − VsclBar.Width, giving those 14 pixels to the list area.
			if (e.BarHeight <= 0)
			{
				VsclBar.Width = 0;
			}
			else
			{
				VsclBar.Width = VsclWidth;
			}
			SizeReset();
		}
		#endregion
		#region TrackList_MoveLine(リストの移動が発生した時に発生するイベント)
		/// <summary>
		/// リストの移動が発生した時に発生するイベント。
		/// 縦スクロールバーの表示行を移動する
		/// </summary>
		public void TrackList_MoveLine(object sender, MnList.LineMoveEventArgs e)
		{
			VsclBar.MoveDispLine(e.DispLine);
		}
		#endregion

		#region TrackList_ListScroll(リストのスクロールがあった時)
		/// <summary>
		/// リストのスクロールがあった時
		/// </summary>
		public void TrackList_ListScroll(object sender, MnListView.ListScrollEventArgs e)
		{
			VsclBar.MoveTopLine(e.ScrollDir);
		}
		#endregion
		#region HsclBar_HScrollChange(リストのスクロールがあった時のイベント)
		/// <summary>
		/// リストのスクロールがあった時に全描画オブジェクトを移動する
		/// </summary>
		private void HsclBar_HScrollChange(object sender, MnHScrollBar.HScrollChangeEventArgs e)
		{
			// The offset is negative: with StartPointX 50, TrackList sits at x = −50 inside
			// MainView, so content from column 50 onward appears at the left edge.
			TrackList.Location = new System.Drawing.Point(-e.StartPointX, 0);
		}
		#endregion
		#region HsclBar_BarSizeChange(横スクロールバー変化があった時のイベント)
		/// <summary>
		/// 横スクロールバー変化があった時に発生するイベント
		/// </summary>
		public void HsclBar_BarSizeChange(object sender, MnHScrollBar.BarSizeChangeEventArgs e)
		{
			// The horizontal bar is hidden by setting its height to 0, and SizeReset hands the
			// freed height to MainView and the vertical bar.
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
		#endregion
		#region OnResize(リサイズ、制御の再配置を行う)
		/// <summary>
		/// リサイズ、制御の再配置を行う
		/// </summary>
		protected override void OnResize(EventArgs eventargs)
		{
			this.SuspendLayout();
			this.SizeReset();
			this.ResumeLayout();
			base.OnResize(eventargs);
			// The list is invalidated after the base resize so that it repaints with its new size.
			TrackList.Invalidate();
		}
		#endregion
		#region SizeReset()
		/// <summary>
		/// 実際の画面上の配置を行う
		/// </summary>
		private void SizeReset()
		{
			// Bar sizes (possibly 0) decide MainView's size, while bar positions use VsclWidth.
			// For example, at 300×200 with both bars shown, MainView is 286×186, HsclBar is 286×14
			// at (0,186), VsclBar is 14×186 at (286,0), and TrackList's height is 184.
			Point p;
			p = new System.Drawing.Point(0, 0);
			MainView.Location = p;
			if (VsclBar != null && HsclBar != null)
			{
				MainView.Size = new Size(this.Width - VsclBar.Width, this.Height - HsclBar.Height);
			}

			if (HsclBar != null)
			{
				p = new System.Drawing.Point(0, this.Height - HsclBar.Height);
				HsclBar.Location = p;
				HsclBar.Size = new Size(this.Width - VsclWidth, HsclBar.Height);
			}
			if (VsclBar != null)
			{
				p = new Point(this.Width - VsclWidth, 0);
				VsclBar.Location = p;
				VsclBar.Size = new Size(VsclBar.Width, this.Height - HsclBar.Height);
			}
			if (TrackList != null)
			{
				// 調整部品TrackList(MainView担当分)
				TrackList.Height = this.Height - HsclBar.Height - 2;
				// TrackList is never narrower than the visible width; wider content keeps its
				// width and is reached by horizontal scrolling.
				if (this.SclObjWidth > this.Width - VsclWidth)
				{
					TrackList.Width = this.SclObjWidth;
				}
				else
				{
					TrackList.Width = this.Width - VsclWidth;
				}
			}
			if (VsclBar != null)
			{
				// After the resize, the list's visible line count is refreshed from the bar.
				this.TrackList.DispLine = VsclBar.DispLine;
			}
		}
		#endregion
		#region VScrollParamSet(縦スクロールバーの設定（最大行数とラインの高さ）)
		/// <summary>
		/// 縦スクロールバーの設定（最大行数とラインの高さ）
		/// </summary>
		private void VScrollParamSet(int maxline, int lineHeight)
		{
			VsclBar.Max = maxline;
			VsclBar.LineHeight = lineHeight;
		}
		#endregion
		#region OnPaint(背景描画)
		/// <summary>
		/// 背景描画
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			// BackDraw handlers draw first, so the base OnPaint, including Paint event
			// subscribers, draws on top.
			OnBackDraw(e);
			base.OnPaint(e);
		}
		/// <summary>
		/// 背景描画イベントを発生させる
		/// </summary>
		/// <param name="e"></param>
		protected void OnBackDraw(PaintEventArgs e)
		{
			if (BackDrawEvent != null) BackDrawEvent(this, e);
		}
		#endregion
		private void MnScrollView_MouseWheel(object sender, MouseEventArgs e)
		{
			// Only the sign of Delta is used. Positive moves up one line, and zero or negative
			// moves down one line, however far the wheel turned in that event.
			if (e.Delta > 0)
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
