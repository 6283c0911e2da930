/*
 * Hosts a MnListView in an inner panel with a custom horizontal bar along the bottom and a
 * vertical bar on the right, and keeps all three in step through events. List events drive the
 * bars: line moves and scrolls move the vertical bar, a new item count becomes its maximum, and a
 * focus rectangle goes to the horizontal bar. Bar events drive the list back, either by passing
 * the visible line range or by offsetting the list's X position. A bar whose thumb size drops to
 * zero or below collapses, and SizeReset then lays out every child again.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace NordaLio.MusicServer.Appli.MCInstall.MnControl {
	public class MnScrollView : Panel {
		/// <summary>
		/// Clips the list; horizontal scrolling moves the list inside this panel, not the panel
		/// itself.
		/// </summary>
		private Panel MainView;
		public MnHScrollBar HsclBar;
		public MnVScrollBar VsclBar;

		/// <summary>
		/// Full bar thicknesses. HsclBar.Height drops to 0 while that bar is collapsed, so these
		/// values restore it.
		/// </summary>
		private int HsclHeight;
		private int VsclWidth;

		private MnListView TrackList;
		private int allLine;
		private int lineHeight;
		private MnList.DispMode lineMode;
		private Color frameColor;

		private void InitializeComponent() {
			MainView = new Panel();
			MainView.Location = new Point( 145, 17 );
			MainView.Name = "MainView";
			MainView.TabIndex = 0;
			this.BackColor = Color.Transparent;
		}
		
		/// <summary>
		/// InitializeComponent must run first because it creates MainView, which the rest of the
		/// constructor configures.
		/// </summary>
		public MnScrollView( MnListView tracklist ) {
			InitializeComponent();

			// 背景透過
			this.SetStyle( ControlStyles.SupportsTransparentBackColor, true );
			this.BackColor = Color.Transparent;
		
			// trackListの設定
			TrackList = tracklist;
			HsclHeight = 14;
			VsclWidth = 14;

			// VsclBar does not exist yet, so these setters only store their values;
			// VScrollParamSet pushes them to the bar once it is created.
			AllLine = 0;
			LineHeight = 21;

			MainView.Size = new Size( this.Width, this.Height - HsclHeight );
			MainView.Location = new Point( 1,1 );
			MainView.Height = this.Height - HsclHeight;
			MainView.TabStop = false;
			MainView.BackColor = Color.Transparent;

			TrackList.Location = new Point( 0, 0 );
			TrackList.Size = new Size( this.Width-5, this.Height - HsclHeight );
			TrackList.LineHeight = LineHeight;

			// 各イベントの設定
			TrackList.LineMove += new MnList.LineMoveEventHandler( TrackList_MoveLine );
			TrackList.ListScroll += new MnListView.ListScrollEventHandler( TrackList_ListScroll );
			TrackList.ListNumChange += new MnListView.ListNumChangeEventHandler( TrackList_ListNumChange );
			TrackList.ListHScroll += new MnListView.ListHScrollEventHandler( TrackList_ListHScroll );
			MainView.Controls.Add( TrackList );

			// 水平スクロールの設定
			HsclBar = new MnHScrollBar();
			// The horizontal range equals the list's pixel width, so HsclBar_HScrollChange applies
			// the bar's offset directly as a negative X.
			HsclBar.Maximum = TrackList.Width;
			HsclBar.Size = new Size( this.Width - VsclWidth, HsclHeight );
			HsclBar.Location = new Point(0, this.Height - HsclHeight) + new Size(this.Location.X,this.Location.Y);
			HsclBar.TabStop = false;
			HsclBar.HScrollChange += new MnHScrollBar.HScrollChangeEventHandler( HsclBar_HScrollChange );
			HsclBar.BarSizeChange += new MnHScrollBar.BarSizeChangeEventHandler( HsclBar_BarSizeChange );
			this.Controls.Add( HsclBar );

			// 垂直スクロールの設定
			VsclBar = new MnVScrollBar();
			VScrollParamSet( AllLine, LineHeight );
			VsclBar.Top = 0;
			VsclBar.BarColor = TrackList.BackColor;
			VsclBar.TabStop = false;
			VsclBar.Size = new Size( VsclWidth, this.Height - HsclHeight );
			VsclBar.Location = new Point( this.Width - VsclWidth, 0 ) + new Size( this.Location.X, this.Location.Y );
			VsclBar.ScrollChange += new MnVScrollBar.ScrollChangeEventHandler( VsclBar_ScrollChange );
			VsclBar.LineHeight = lineHeight;
			VsclBar.BarSizeChange += new MnVScrollBar.BarSizeChangeEventHandler( VsclBar_BarSizeChange );
			this.Controls.Add( VsclBar );

			this.Controls.Add( MainView );
		}


		public void TrackList_ListHScroll( object sender, MnListView.ListHScrollEventArgs e ) {
			HsclBar.ScrollShowRect( e.FocusRect );
		}

		public void TrackList_ListNumChange( object sender, MnListView.ListNumChangeEventArgs e ) {
			AllLine = e.DataNum;
		}

		public void VsclBar_ScrollChange( object sender, MnVScrollBar.ScrollChangeEventArgs e ) {
			TrackList.ScrollChange( VsclBar.TopLine, VsclBar.DispLastLine );
		}
		
		public void VsclBar_BarSizeChange( object sender, MnVScrollBar.BarSizeChangeEventArgs e ) {
			// A non-positive thumb height collapses the bar to zero width so SizeReset can widen
			// MainView into that strip; otherwise VsclWidth is restored.
			if( e.BarHeight <= 0 ) {
				VsclBar.Width = 0;
			} else {
				VsclBar.Width = VsclWidth;
			}
			// ビューサイズを再設定
			SizeReset();
		}
		
		public void TrackList_MoveLine( object sender, MnList.LineMoveEventArgs e ) {
			VsclBar.MoveDispLine( e.DispLine );
		}
		
		public void TrackList_ListScroll( object sender, MnListView.ListScrollEventArgs e ) {
			VsclBar.MoveTopLine( e.ScrollDir );
		}

		//水平スクロールバー関連
		private void HsclBar_HScrollChange( object sender, MnHScrollBar.HScrollChangeEventArgs e ) {
			// Shifts the list left by the scroll offset. Example: StartPointX 30 puts it 30px left
			// of MainView's left edge.
			TrackList.Location = new Point( -e.StartPointX, 0 );
		}

		/// <summary>
		/// HsclBarのバーサイズ変更時処理  ビューサイズの再設定を行う
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public void HsclBar_BarSizeChange( object sender, MnHScrollBar.BarSizeChangeEventArgs e ) {
			if( e.BarWidth <= 0 ) {
				HsclBar.Height = 0;
			} else {
				HsclBar.Height = HsclHeight;
			}
			SizeReset();
		}

		/// <summary>
		/// Layout is recomputed before the base handler raises Resize, so subscribers see the
		/// updated children.
		/// </summary>
		protected override void OnResize( EventArgs eventargs ) {
			SizeReset();
			base.OnResize( eventargs );
		}

		/// <summary>
		/// スクロールバーのサイズを再計算
		/// </summary>
		private void SizeReset() {
			//MainViewの場所変更
			MainView.Location = new Point( 1,1 );

			// サイズリセット
			MainView.Size = new Size( this.Width - VsclBar.Width - 2 , this.Height - HsclBar.Height - 1 - 2 );
			
			// ビューサイズを再設定
			if( HsclBar != null ) {
				// Example at 300x200 with both bars at 14: MainView is 284x183 at (1,1), this bar
				// is 286x14 at (0,186), and the vertical bar is 14x186 at (286,0). Collapsing the
				// vertical bar widens MainView to 298, while this bar stays 286 wide.
				HsclBar.Location = new Point( 0, this.Height - HsclBar.Height );
				HsclBar.Size = new Size( this.Width - VsclWidth, HsclBar.Height );
			}
			if( VsclBar != null ) {
				VsclBar.Location = new Point( this.Width - VsclWidth, 0 );
				VsclBar.Size = new Size( VsclBar.Width, this.Height - HsclBar.Height );
			}
			if( TrackList != null ) {
				TrackList.Location = new Point( 0, 0 );
				// The list goes back to X 0, dropping any horizontal offset, and its first
				// displayed line is then copied from the vertical bar.
				TrackList.Height = this.Height - HsclBar.Height - 1 - 1;
			}
			// 先頭の表示行数を再設定
			TrackList.DispLine = VsclBar.DispLine;
		}

		private void VScrollParamSet( int maxline, int lineHeight ) {
			VsclBar.Max = maxline;
			VsclBar.LineHeight = lineHeight;
		}

		/// <summary>
		/// ペイント処理
		/// </summary>
		/// <param name="e"></param>
		protected override void OnPaint( PaintEventArgs e ) {
			base.OnPaint( e );
		}

		/// <summary>
		/// 枠線の色を設定、再描画発生
		/// </summary>
		public Color FrameColor {
			get {
				return frameColor;
			}
			set {
				// OnPaint only defers to the base panel, so the invalidate just requests an
				// ordinary repaint.
				frameColor = value;
				this.Invalidate();
			}
		}

		/// <summary>
		/// ビューサイズを設定
		/// </summary>
		public int SclObjWidth {
			get {
				return TrackList.Width;
			}
			set {
				TrackList.Width = value;
                // Besides resizing, the setter moves the list to (5,5) and makes the horizontal
                // range match the new width.
                TrackList.Location = new Point(5, 5);
				HsclBar.Maximum = TrackList.Width;
			}
		}


		public int AllLine {
			get {
				return allLine;
			}
			set {
				allLine = value;
				// The null check lets the constructor assign this before VsclBar exists; later,
				// ListNumChange events update the bar's maximum through here.
				if( VsclBar != null ) {
					VsclBar.Max = allLine;
				}
			}
		}

		/// <summary>
		/// 行の高さを設定する
		/// </summary>
		public int LineHeight {
			get {
				return lineHeight;
			}
			set {
				lineHeight = value;
				if( VsclBar != null ) {
					VsclBar.LineHeight = value;
				}
			}
		}

		/// <summary>
		/// ラインモードを設定する
		/// </summary>
		public MnList.DispMode LineMode {
			get {
				return lineMode;
			}
			set {
				lineMode = value;
				// LINE_SINGLE and LINE_SECOND get 16px rows and every other mode gets 32px,
				// applied through LineHeight so the vertical bar follows.
				if( lineMode == MnList.DispMode.LINE_SINGLE || lineMode == MnList.DispMode.LINE_SECOND ) {
					LineHeight = 16;
				} else {
					LineHeight = 32;
				}
			}

		}
	}
}
