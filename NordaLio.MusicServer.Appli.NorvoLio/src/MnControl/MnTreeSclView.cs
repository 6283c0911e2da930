/*
 * Hosts an MNTreeView inside a bordered panel with its own horizontal and vertical scroll bars and
 * keeps them in step. The tree sits in an inner MainView panel, and horizontal scrolling moves it
 * left by the bar's offset. The vertical bar and the tree exchange TopLine both ways, and the
 * tree's item count sets the bar's range. Each bar's size notice hides it at zero thickness or
 * restores it, then reruns SizeReset, which lays out MainView, both bars and the tree. Child
 * mouse-attach notices are re-raised as MouseAttach, and BackDraw is raised for this panel,
 * MainView and the vertical bar.
 */
using System;
using System.Drawing;
using System.Windows.Forms;


using NordaLio.MusicServer.Appli;

namespace NordaLio.MusicServer.Appli.NorvoLio.MnControl
{
	/// <summary>
	/// MnTreeSclView の概要の説明です。
	/// </summary>
	public class MnTreeSclView : System.Windows.Forms.Panel
	{
		#region ユーザ変数

		/// <summary>
		/// Inner panel holding the tree. Horizontal scrolling moves the tree to a negative X inside
		/// it.
		/// </summary>
		System.Windows.Forms.Panel MainView;
		/// <summary>
		/// 水平スクロールバー
		/// </summary>
		public MnHScrollBar HsclBar;
		/// <summary>
		/// 垂直スクロールバー
		/// </summary>
		public MnVScrollBar VsclBar;
		/// <summary>
		/// Full thickness of each bar when shown. The bars' actual Height and Width switch between
		/// 0 and these values in the BarSizeChange handlers.
		/// </summary>
		private		int HsclHeight;				// 水平スクロールバー高さ
		private		int VsclWidth;				// 垂直スクロールバー幅

		/// <summary>スクロール対象オブジェクト(Control)</summary>
		MNTreeView	TreeList;
		/// <summary>スクロール対象オブジェクト 指定横幅</summary>
		private int sclObjWidth;
		/// <summary>MouseAttachイベント</summary>
		private MouseAttachEventHandler mouseAttachHandler;
		
		/// <summary>
		/// Cached values behind AllLine and LineHeight. The setters also push them to VsclBar once
		/// it exists.
		/// </summary>
		int	allLine;
		int lineHeight;

		Color frameColor;
		public delegate void BackDrawEventHandler(object sender, System.Windows.Forms.PaintEventArgs e);
		public delegate void MouseAttachEventHandler(object sender, System.EventArgs e);
		private BackDrawEventHandler backDrawHandler;

		/// <summary>
		/// Only creates MainView; the constructor replaces its size and location.
		/// </summary>
		private void InitializeComponent() {
			this.MainView = new System.Windows.Forms.Panel();
			this.MainView.Location = new System.Drawing.Point(145, 17);
			this.MainView.Name = "MainView";
			this.MainView.TabIndex = 0;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="tree"></param>
		public MnTreeSclView(MNTreeView tree)
		{
			
			//
			// 必要に応じて、処理を行ってください
			InitializeComponent();

			// コントロールのスタイル設定
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			// The panel paints itself through OnPaint with double buffering, and it is selectable
			// so it can take focus.
			this.SetStyle(ControlStyles.UserPaint, true);
			this.SetStyle(ControlStyles.DoubleBuffer, true);
			this.SetStyle(ControlStyles.Selectable, true);

			TreeList = tree;

			////////////////////////////////////////////////////
			// 調整項目
			HsclHeight = 14;		// 水平スクロールバー高さ
			VsclWidth = 14;			// 垂直スクロールバー幅
			// AllLine and LineHeight are set before VsclBar is created, so their setters skip the
			// bar here. VScrollParamSet below pushes both values once the bar exists.
			AllLine = 0;
			LineHeight = 21;
			
			// スクロール対象項目を表示部に追加
			this.Controls.Add(MainView);
			// Sizes here use the panel's Width and Height at construction time. OnResize
			// recomputes everything through SizeReset when the size changes.
			MainView.Size = new Size(this.Width-10, this.Height - HsclHeight);
			MainView.Location = new Point(0, 3);
			MainView.Height = this.Height - HsclHeight;
			MainView.TabStop = false;
			MainView.Paint +=new PaintEventHandler(MainView_Paint);

			// ツリー
			TreeList.ItemHeight = LineHeight;
			TreeList.Location = new Point(0, 0);
			TreeList.Size = new Size(this.Width - VsclWidth - 3, this.Height - HsclHeight);
			TreeList.MouseAttach +=new MNTreeView.MouseAttachEventHandler(Cntl_MouseAttach);
			// Edit-start notices carry an offset that TreeList_MNTreeView_EditStart_sengOffset
			// uses to keep the editor inside the visible width.
			TreeList.MNTreeView_EditStart_sengOffset +=new MNTreeView.MNTreeView_EditStart(TreeList_MNTreeView_EditStart_sengOffset);
			MainView.Controls.Add(TreeList);
			TreeList.TopLineChange += new MNTreeView.TopLineChangeEventHandler(TreeList_TopLineChange);
			TreeList.ListNumChange += new MNTreeView.ListNumChangeEventHandler(TreeList_ListNumChange);
	  
			
			// 水平スクロールバー
			HsclBar = new MnHScrollBar();
			HsclBar.HScrollChange += new MnHScrollBar.HScrollChangeEventHandler(HsclBar_HScrollChange);
			HsclBar.BarSizeChange += new MnHScrollBar.BarSizeChangeEventHandler(HsclBar_BarSizeChange);
			this.Controls.Add(HsclBar);
			// The horizontal range is the tree's full width. SclObjWidth updates it when the
			// content width changes.
			HsclBar.Maximum = TreeList.Width;
			HsclBar.Size = new Size(this.Width - VsclWidth ,HsclHeight);
			HsclBar.Location = new Point(3, this.Height - HsclHeight);
			HsclBar.TabStop = false;
			HsclBar.BarColor = TreeList.BackColor;
			HsclBar.MouseAttach +=new MnHScrollBar.MouseAttachEventHandler(Cntl_MouseAttach);

			// 垂直スクロールバー
			VsclBar = new MnVScrollBar();
			VsclBar.ScrollChange +=new MnVScrollBar.ScrollChangeEventHandler(VsclBar_ScrollChange);
			VsclBar.BarSizeChange +=new MnVScrollBar.BarSizeChangeEventHandler(VsclBar_BarSizeChange);
			this.Controls.Add(VsclBar);
			VScrollParamSet(AllLine, LineHeight);

			VsclBar.Top = 0;
			VsclBar.BarColor = TreeList.BackColor;
			VsclBar.TabStop = false;
			VsclBar.Size = new Size(VsclWidth,this.Height - HsclHeight);
			VsclBar.Location = new Point(this.Width - VsclWidth, 2);
			VsclBar.LineHeight = lineHeight;
			VsclBar.MouseAttach +=new MnVScrollBar.MouseAttachEventHandler(Cntl_MouseAttach);
			VsclBar.BackDraw += new MnVScrollBar.BackDrawEventHandler(VsclBar_BackDraw);
	
			
			// Runs last, after every BarSizeChange handler is attached, so any size notice the
			// bars raise here is handled and laid out by SizeReset.
			ScrollBarSizeRef();

			// マウスホイール
			this.MouseWheel +=new MouseEventHandler(MnTreeSclView_MouseWheel);
			// フォーカス移動
			this.Leave += new System.EventHandler(MnTreeSclView_Leave);
		}
		#endregion
		#region スクロール対象オブジェクト側からのイベント受け取りメソッド
		
		/// <summary>
		/// MouseAttachに合わせたScrollViewのフォーカス合わせメソッド
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public void Cntl_MouseAttach(object sender, EventArgs e)
		{
			OnMouseAttach(new EventArgs());
		}
		
		#region scroll notify
		/// <summary>
		/// ローカル表示処理簡略のためのイベントブロック
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public void TreeList_ListNumChange(object sender, MNTreeView.ListNumChangeEventArgs e)
		{
			// The tree's item count goes straight to VsclBar.Max, bypassing allLine, so the
			// AllLine getter does not follow the tree.
			VsclBar.Max = e.DataNum;
		}

		/// <summary>
		/// 垂直スクロール用通知
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public void VsclBar_ScrollChange(object sender, MnVScrollBar.ScrollChangeEventArgs e)
		{
			// Together with TreeList_TopLineChange this syncs the top line both ways: bar moves
			// set the tree's TopLine, and tree moves set the bar's TopLine.
			TreeList.TopLine = VsclBar.TopLine;
		}

		/// <summary>
		/// 垂直スクロールバーのサイズ変更通知
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public void VsclBar_BarSizeChange(object sender, MnVScrollBar.BarSizeChangeEventArgs e)
		{
			// A bar with no thumb height is collapsed to zero width, so SizeReset gives MainView
			// the whole width. Otherwise the bar is restored to VsclWidth, 14 px.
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

		/// <summary>
		/// スクロール対象オブジェクト 移動通知を受けて　Scrollbar更新
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public void TreeList_TopLineChange(object sender, MNTreeView.TopLineChangeEventArgs e)
		{
			VsclBar.TopLine = e.TopLine;
		}

		/// <summary>
		/// 水平スクロールバー 移動通知を受けて　スクロール対象オブジェクト更新
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void HsclBar_HScrollChange(object sender, MnHScrollBar.HScrollChangeEventArgs e)
		{
			// 左へシフト 画面左からのサイズ分
			TreeList.Location = new Point(-e.StartPointX, 0);
			// The line above shifts the tree left by StartPointX; for example, 40 puts it at (-40,
			// 0) inside MainView. Any edit in progress is then finished.
			TreeList.EditFinish();
		}
		
		/// <summary>
		/// 水平スクロールバーのSizeの変更通知
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public void HsclBar_BarSizeChange(object sender, MnHScrollBar.BarSizeChangeEventArgs e)
		{
			// Same rule as the vertical bar, applied to height: no thumb width collapses the bar
			// to 0 px high.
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
		#endregion

		/// <summary>
		/// サイズ変更時に編集を終了し、子ウィンドウのサイズを更新する
		/// </summary>
		/// <param name="eventargs"></param>
		protected override void OnResize(EventArgs eventargs)
		{
			// Layout is suspended while the edit is closed and the children are resized.
			// base.OnResize runs last, so Resize subscribers see the children already laid out.
			this.SuspendLayout();
			TreeList.EditFinish();
			SizeReset();
			this.ResumeLayout();
			base.OnResize(eventargs);
		}

		/// <summary>
		/// 全子ウィンドウのサイズ リセット
		/// </summary>
		private void SizeReset()
		{
			if(VsclBar != null && HsclBar != null)
			{
				// MainView loses the vertical bar's current width, plus the horizontal bar's
				// height and 3 px more. A 300 x 200 panel with both bars at 14 gives 286 x 183,
				// and collapsed bars give their space back.
				MainView.Size = new Size(this.Width - VsclBar.Width, this.Height - HsclBar.Height - 1 - 2);
			}

			// 水平スクロールバー
			if(HsclBar != null)
			{
				// The horizontal bar keeps the fixed VsclWidth gap at its right even when the
				// vertical bar is collapsed.
				HsclBar.Location = new Point(3, this.Height - HsclBar.Height);
				HsclBar.Size = new Size(this.Width - VsclWidth, HsclBar.Height);
			}

			// 垂直スクロールバー
			if(VsclBar != null)
			{
				VsclBar.Location = new Point(this.Width - VsclBar.Width, 6);
				VsclBar.Size = new Size(VsclBar.Width,this.Height - HsclBar.Height - 6);
			}

			if(TreeList != null)
			{
				// サイズ設定
				TreeList.Height = this.Height - HsclBar.Height - 2;
				// The tree is made wider than the view only when SclObjWidth asked for more than
				// the space left of the bar. On a 300-wide panel with VsclWidth 14, a request of
				// 400 gives 397, while 0 or 250 gives 283.
				if(sclObjWidth > this.Width - VsclWidth)
				{
					TreeList.Width = sclObjWidth - 3;
				}
				else
				{
					TreeList.Width = this.Width - VsclWidth - 3;
				}
			
			}

			// 1画面に表示されるライン数更新
			if(VsclBar != null)
			{
				// After resizing, the tree's visible line count is taken from the vertical bar.
				TreeList.DispLine = VsclBar.DispLine;
			}
		}

		/// <summary>
		/// 垂直スクロールバーにパラメータをセットするメソッド
		/// </summary>
		/// <param name="maxline"></param>
		/// <param name="lineHeight"></param>
		private void VScrollParamSet(int maxline, int lineHeight)
		{
			VsclBar.Max = maxline;
			VsclBar.LineHeight = lineHeight;

		}

		/// <summary>
		/// 各ScrollbarとオブジェクトのSize変化に合わせた再描画
		/// </summary>
		public void ScrollBarSizeRef()
		{
			VsclBar.SizeChangeEventThrow();
			HsclBar.SizeChangeEventThrow();
		}

		/// <summary>
		/// 再描画メソッド イベント
		/// </summary>
		/// <param name="e"></param>
		protected override void OnPaint(System.Windows.Forms.PaintEventArgs e) 
		{
			OnBackDraw(e);
			// Draws a 1-pixel FrameColor border as a closed polyline around the panel's edge,
			// after BackDraw subscribers have painted.
			Pen penLine = new Pen(FrameColor, 1);
			Point[] syncPoints = new Point[]{new Point(0,0), new Point(0, Height-1), new Point(Width-1, Height-1), new Point(Width-1, 0), new Point(0,0)};
			e.Graphics.DrawLines(penLine, syncPoints);
		}
		/// <summary>
		/// MouseAttachEvent通知用イベント
		/// </summary>
		public event MouseAttachEventHandler MouseAttach
		{
			add
			{
				mouseAttachHandler += new MouseAttachEventHandler(value);
			}
			remove
			{
				mouseAttachHandler -= new MouseAttachEventHandler(value);
			}
		}


		/// <summary>
		/// MouseAttachEventを呼出
		/// </summary>
		/// <param name="e"></param>
		private void OnMouseAttach(EventArgs e)
		{
			if(mouseAttachHandler != null)
			{
				mouseAttachHandler(this, e);
			}
		}
		#endregion
	
	
		#region user classes
		/* ----- 線色 ------ */
		public Color FrameColor
		{
			get{return frameColor;}
			// Setting the colour invalidates the panel so the frame is redrawn.
			set{frameColor = value; this.Invalidate();}
		}


		/// <summary>
		/// スクロールオブジェクト 横(有効な時を返す)
		/// </summary>
		public int SclObjWidth
		{
			get
			{
				// Returns the tree's actual width, not the stored request, so after SizeReset the
				// value can differ. For example, 400 set on a 300-wide panel reads back as 397.
				return TreeList.Width;
			}
			set
			{
				sclObjWidth = value;
				TreeList.Width = value;
				// Resets the horizontal offset to zero and makes the requested width the bar's
				// range before relaying out.
				TreeList.Location = new Point(0, 0);

				// 水平スクロールバーパラメータセット
				HsclBar.Maximum = TreeList.Width;

				SizeReset();
			
			}
		}

		/// <summary>
		/// スクロール対象 縦方向総項目数（このプロパティで縦スクロールバーを動かす）
		/// </summary>
		public int AllLine
		{
			get
			{
				return allLine;
			}
			set
			{
				allLine = value;
				if(VsclBar != null)
				{
					// A new item count changes the vertical bar's range. Before VsclBar is created
					// only the field is kept.
					VsclBar.Max = allLine;

				}
			}
		}

		/// <summary>
		/// スクロール対象 1項目の縦方向のHeight(このプロパティで縦スクロールバーを動かす)
		/// </summary>
		public int LineHeight
		{
			get
			{
				return lineHeight;
			}
			set
			{
				lineHeight = value;
				if(VsclBar != null)
				{
					VsclBar.LineHeight = value;

				}
			}
		}

		/// <summary>
		/// マウスホイール上下での移動トリガ
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void MnTreeSclView_MouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
		{

			// 1ライン移動パターン
			if(e.Delta > 0)
			{
				// Any positive wheel delta moves one line up, and any zero or negative delta one
				// line down, whatever its size.
				VsclBar.MoveTopLine(MnVScrollBar.ScrollID.LineUp);
			}
			else
			{
				VsclBar.MoveTopLine(MnVScrollBar.ScrollID.LineDown);
			}
		}
		/// <param name="e"></param>
		protected void OnBackDraw(System.Windows.Forms.PaintEventArgs e){
			// Sender is always this control, but the PaintEventArgs come from whichever surface is
			// painting. A handler therefore draws onto this panel, MainView or the vertical bar
			// through e.Graphics.
			if(backDrawHandler!=null)
				backDrawHandler(this, e);
		}
		
		public event BackDrawEventHandler BackDraw
		{
			add
			{
				backDrawHandler += new BackDrawEventHandler(value);
			}
			remove
			{
				backDrawHandler -= new BackDrawEventHandler(value);
			}
		}
		
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void MainView_Paint(object sender, System.Windows.Forms.PaintEventArgs e) {
			OnBackDraw(e);
		}

		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void VsclBar_BackDraw(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			OnBackDraw(e);
		}

		private void TreeList_MNTreeView_EditStart_sengOffset(int offset)
		{
			// If the editor's width plus its offset and the vertical bar would pass the panel's
			// right edge, the editor is narrowed to fit. With width 300, offset 50, bar 14 and
			// edit width 280, the total is 344 > 300, so the edit width becomes 236 and the
			// horizontal bar is asked to show a rectangle that wide.
			if(TreeList.GetSelectedNodeEditWith() + offset + VsclBar.Width > this.Width)
			{
				int sendW = this.Width - offset - VsclBar.Width;
				TreeList.SetSelectedNodeEditWith(sendW);
				HsclBar.ScrollShowRect(new Rectangle(0, 0, sendW,0)); 
			}
		}

		/// <summary>
		/// Leaveタイミングにて　編集を終了する
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void MnTreeSclView_Leave(object sender, System.EventArgs e)
		{
			// Focus leaving the panel ends any edit, as resizing and horizontal scrolling do.
			TreeList.EditFinish();
		}
		#endregion
	}

}
