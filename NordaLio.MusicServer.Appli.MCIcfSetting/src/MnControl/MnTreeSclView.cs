using System;
using System.Drawing;
using System.Windows.Forms;

namespace NordaLio.MusicServer.Appli.MCIcfSetting.MnControl {
	/// <summary>
	/// MnTreeView を このMnScrollView にひっつけて、
	/// MnHScrollBar と MnVScrollBar を作成し、 このMnScrollViewにひっつける。
	/// HScrollBarとVScrollBarのイベントハンドラを作成する。
	/// </summary>
	public class MnTreeSclView : Panel {
		/// <summary>MainView オブジェクト</summary>
		private Panel MainView;
		/// <summary> このオブジェクト内表示領域のHorizontalScrollBar (このオブジェクトの下部) </summary>
		public MnHScrollBar HsclBar;
		/// <summary> このオブジェクト内表示領域のVerticalScrollBar (このオブジェクトの右側) </summary>
		public MnVScrollBar VsclBar;
		/// <summary> 下部 ホリゾンタルスクロールバーの 縦幅</summary>
		private int HsclHeight;
		/// <summary> 右 バーチカルスクロールバーの 横幅</summary>
		private int VsclWidth;
		/// <summary> 表示リスト本体 </summary>
		private MNTreeView TreeList;
	
		/// <summary>表示リスト全ライン数</summary>
		private int allLine;
		/// <summary>各リスト表示行の縦ライン数</summary>
		private int lineHeight;
		/// <summary>このコントロール外周枠の色</summary>
		private Color frameColor;



		#region 初期化処理、クリアー処理、開放処理 ///////////////////////////////////////
		/// <summary>
		/// Only MainView is created here. Its location is overwritten by the constructor, which
		/// moves it to (1,1).
		/// </summary>
		private void InitializeComponent() {
			this.MainView = new Panel();
			this.MainView.Location = new Point(145, 17);
			this.MainView.Name = "MainView";
			this.MainView.TabIndex = 0;
		}



		/// <summary>
		/// 親コントロール、子（リスト）コントロール、スクロールバーを初期化する。
		/// </summary>
		public MnTreeSclView(MNTreeView tree) : base() {
			// InitializeComponent must run first so that MainView exists before it is added and
			// sized below.
			InitializeComponent();

			// 透明
			this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			// Transparent BackColor is accepted only because SupportsTransparentBackColor is
			// enabled on the line above. Set in the other order, Windows Forms throws.
			this.BackColor = Color.Transparent;

			// 親コントロール Class変数の初期化と、リスト部Treeを親コントロールにくっつけます
			this.TreeList = tree;
			this.HsclHeight = 16;
			this.VsclWidth = 16;
			// VsclBar is still null here, so the AllLine and LineHeight setters only store the
			// fields. The bar receives both values later through VScrollParamSet.
			this.AllLine = 0;
			this.LineHeight = 21;

			// MainView の 親へのくっつけ、サイズ
			this.Controls.Add(this.MainView);
			// At this point Width and Height are still the panel's default size, so these sizes
			// are provisional. SizeReset recomputes them on every resize. For a 200x100 panel,
			// MainView starts at 198x84.
			this.MainView.Size = new Size(this.Width - 2, this.Height - this.HsclHeight);
			this.MainView.Location = new Point(1, 1);
			this.MainView.Height = this.Height - this.HsclHeight;	// 下部ホリゾンタル用Barのため
			this.MainView.TabStop = false;
			// 子の TreeList を MainView にくっつける
			this.MainView.BackColor = Color.Transparent;
			this.TreeList.Location = new Point(0, 0);
			// A width of 500 is the initial horizontal content width, and HsclBar.Maximum is taken
			// from it. SclObjWidth changes both together.
			this.TreeList.Size = new Size(500, this.Height - this.HsclHeight);					// スクロールバー領域の上まで
			this.MainView.Controls.Add(this.TreeList);
			// These two handlers keep the vertical bar in step with the list: top-line changes
			// move the bar, and item-count changes set its maximum.
			this.TreeList.TopLineChange += new MNTreeView.TopLineChangeEventHandler(this.TreeList_TopLineChange);
			this.TreeList.ListNumChange += new MNTreeView.ListNumChangeEventHandler(this.TreeList_ListNumChange);

			// Horizontal スクロールバー 初期化 と Event1st
			this.HsclBar = new MnHScrollBar();
			this.Controls.Add(this.HsclBar);
			// スクロールバー（移動体）がスクロールするバーリストBox大きさ＝最大スクロール可。
			//     ・・・リストAreaと同じとする。 = MainViewと同じ　1202
			this.HsclBar.Maximum = this.TreeList.Width;		
			// The bar's width leaves VsclWidth free at the right, so the lower-right corner stays
			// clear for the vertical bar.
			this.HsclBar.Size = new Size(this.Width - this.VsclWidth, this.HsclHeight);
			this.HsclBar.Location = new Point(0, this.Height - this.HsclHeight);
			// TaberStopプロパティをFALSEにしてタブキー移動画面割り込み回避
			this.HsclBar.TabStop = false;
			// Event1st
			this.HsclBar.HScrollChange += new MnHScrollBar.HScrollChangeEventHandler(this.HsclBar_HScrollChange);
			this.HsclBar.BarSizeChange += new MnHScrollBar.BarSizeChangeEventHandler(this.HsclBar_BarSizeChange);

			// Vertical スクロールバー 初期化 と Event1st
			this.VsclBar = new MnVScrollBar();
			this.Controls.Add(this.VsclBar);
			// スクロールバー（移動体）がスクロールするバーリストBox大きさ＝最大スクロール可。
			this.VScrollParamSet(this.AllLine, this.LineHeight);
			// 右側Bar
			this.VsclBar.Top = 0;
			// The bar color is copied from the list only once, here. Later changes to
			// TreeList.BackColor do not reach the bar.
			this.VsclBar.BarColor = this.TreeList.BackColor;
			// TabStop＝FALSE　タブキーによるBarへの移動を抑止する。
			this.VsclBar.TabStop = false;
			this.VsclBar.Size = new Size(this.VsclWidth, this.Height - this.HsclHeight);
			this.VsclBar.Location = new Point(this.Width - this.VsclWidth, 0);
			// Event 1st
			this.VsclBar.ScrollChange += new MnVScrollBar.ScrollChangeEventHandler(this.VsclBar_ScrollChange);
			this.VsclBar.LineHeight = this.lineHeight;
			this.VsclBar.BarSizeChange += new MnVScrollBar.BarSizeChangeEventHandler(this.VsclBar_BarSizeChange);
		}
		#endregion ///////////////////////////////////////



		#region 各デリゲート定義＋イベントハンドラ ///////////////////////////////////////
		/// <summary>
		/// リスト表示Listのデータ数が変更された時の処理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public void TreeList_ListNumChange(object sender, MNTreeView.ListNumChangeEventArgs e) {
			// This sets the bar's Max directly, without going through AllLine, so the allLine
			// field keeps its previous value.
			this.VsclBar.Max = e.DataNum;
		}



		/// <summary>
		/// 右側バーチカルスクロールBarを動かしたときの処理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public void VsclBar_ScrollChange(object sender, MnVScrollBar.ScrollChangeEventArgs e) {
			// The bar's top line is copied into the list. TreeList_TopLineChange copies it the
			// other way, so both show the same top line.
			this.TreeList.TopLine = this.VsclBar.TopLine;
		}



		/// <summary>
		/// 右下の画像が変化したときの処理。
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public void VsclBar_BarSizeChange(object sender, MnVScrollBar.BarSizeChangeEventArgs e) {
			// When the thumb height is zero or less, the bar collapses to width 0. SizeReset then
			// widens MainView by that space.
			if(e.BarHeight <= 0) {
				this.VsclBar.Width = 0;
			} else {
				this.VsclBar.Width = this.VsclWidth;
			}
			SizeReset();
		}



		/// <summary>
		/// 上リスト移動、 トップ行Indexが更新されたら、Vルールを更新する。
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public void TreeList_TopLineChange(object sender, MNTreeView.TopLineChangeEventArgs e) {
			this.VsclBar.TopLine = e.TopLine;
		}



		/// <summary>
		/// このオブジェクト側下部 Hバーを動かしたときの処理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void HsclBar_HScrollChange(object sender, MnHScrollBar.HScrollChangeEventArgs e) {
			// マイナスの値でX方向移動
			this.TreeList.Location = new Point(-e.StartPointX, 0);
		}



		/// <summary>
		/// 右下の画像が変化したときの処理。
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public void HsclBar_BarSizeChange(object sender, MnHScrollBar.BarSizeChangeEventArgs e) {
			// When the thumb width is zero or less, the bar collapses to height 0. SizeReset then
			// lets MainView and the list use that space.
			if(e.BarWidth <= 0) {
				this.HsclBar.Height = 0;
			} else {
				this.HsclBar.Height = this.HsclHeight;
			}
			SizeReset();
		}



		/// <summary>
		/// このオブジェクトのサイズが変化したときの処理。
		/// </summary>
		/// <param name="eventargs"></param>
		protected override void OnResize(EventArgs eventargs) {
			// Layout runs before base.OnResize, so Resize handlers already see the new child
			// sizes.
			SizeReset();
			base.OnResize(eventargs);
		}
		#endregion ///////////////////////////////////////


		/// <summary>
		/// 自身のコントロールをリサイズする関数。
		/// </summary>
		private void SizeReset() {
			// Mainviewのサイズ再設定
			this.MainView.Size = new Size(this.Width - this.VsclBar.Width - 2, this.Height - this.HsclBar.Height -1 - 2);
			// MainView above ends 3 pixels short of the horizontal bar, and the tree 2. With
			// Height 100 and a 16-pixel bar, MainView is 81 high and the tree 82.
			if(HsclBar != null) {
				// Ｈスクロールバーの位置とサイズ
				this.HsclBar.Location = new Point(0, this.Height - this.HsclBar.Height);
				// The fixed VsclWidth is subtracted, not VsclBar.Width, so the corner stays
				// reserved even when the vertical bar is collapsed to 0.
				this.HsclBar.Size = new Size(this.Width - this.VsclWidth, this.HsclBar.Height);
			}
			if(VsclBar != null) {
				// Ｖスクロールバーの位置とサイズ
				this.VsclBar.Location = new Point(this.Width - this.VsclBar.Width, 0);
				// The vertical bar stops at the top of the horizontal bar. With the horizontal bar
				// collapsed, it runs the full height.
				this.VsclBar.Size = new Size(this.VsclBar.Width, this.Height - this.HsclBar.Height);
			}
			if(TreeList != null) {
				// Tree(List)の表示可能ライン数 再計算
				TreeList.Height = this.Height - this.HsclBar.Height - 2;
			}
			// DispLine is copied from the bar after the bar has been resized above.
			TreeList.DispLine = this.VsclBar.DispLine;
		}
	
				
		/// <summary>
		/// スクロールバーに全ライン数を渡す関数
		/// </summary>
		/// <param name="maxline">全ライン数</param>
		/// <param name="lineHeight">１行の縦幅</param>
		private void VScrollParamSet(int maxline, int lineHeight) {
			this.VsclBar.Max = maxline;
			this.VsclBar.LineHeight = lineHeight;
		}



		/// <summary>
		/// このオブジェクトの外周枠を C#の Charting機能で、描画する処理。
		/// </summary>
		/// <param name="e"></param>
		protected override void OnPaint(PaintEventArgs e) {
			// Points stop at Width-1 and Height-1 so the one-pixel frame falls inside the client
			// area. MainView at x=1 with Width-2 leaves the left and right edges of the frame
			// uncovered.
			Pen framepen = new Pen(this.FrameColor, 1.0F);
			Point[] framePoint = {		//横軸
                    new Point(0 , 0),				// XY座標
                    new Point(0 , this.Height-1),		// XY座標 
					new Point(this.Width-1, this.Height-1),		// XY座標
					new Point(this.Width-1, 0),		// XY座標
					new Point(0 , 0)				// XY座標
                };

			// 外周枠を引く
			e.Graphics.DrawLines(framepen, framePoint);//描画
		}
		#region プロパティー定義 ///////////////////////////////////////

		/// <summary>
		/// このオブジェクトの外周枠の色
		/// </summary>
		public Color FrameColor {
			get { return this.frameColor; }
			set { 
				this.frameColor = value;
				// Invalidate repaints at once so the frame shows the new color.
				this.Invalidate(); 
			}
		}



		/// <summary>
		/// 表示リストオブジェクトの横幅。この幅以上には表示されない。
		/// </summary>
		public int SclObjWidth {
			get{return this.TreeList.Width;}
			set{ 
				this.TreeList.Width = value; 
				// The list goes back to x=0, its leftmost scroll position, because the bar's
				// maximum changes with the new width.
				this.TreeList.Location = new Point(0, 0);
				this.HsclBar.Maximum = this.TreeList.Width;
			}
		}



		/// <summary>
		/// 表示リスト全体の縦ライン数
		/// </summary>
		public int AllLine {
			get { return this.allLine; }
			set { 
				this.allLine = value;
				// A null check is needed because the constructor sets AllLine before VsclBar
				// exists.
				if(VsclBar != null) {
					this.VsclBar.Max = this.allLine;
				}
			}
		}



		/// <summary>
		/// 表示リストの各行の縦幅
		/// </summary>
		public int LineHeight {
			get { return this.lineHeight; }
			set { 
				this.lineHeight = value; 
				// A null check is needed because the constructor sets LineHeight before VsclBar
				// exists.
				if(VsclBar != null) {
					this.VsclBar.LineHeight = value;
				}
			}
		}
		#endregion ///////////////////////////////////////
	}
}
