/*
 * Provides two scroll container panels. MnTreeSclView hosts an MNTreeView inside an inner clipping
 * panel with custom horizontal and vertical bars: horizontal bar events shift the tree's X
 * position, vertical bar events set its TopLine, and the tree's top-line and item-count events
 * feed back into the vertical bar. SizeReset lays out every child again on resize and whenever a
 * bar reports a new size, collapsing a bar to zero thickness when its reported size is not
 * positive. Mouse-attach signals from the tree and both bars are re-raised by the panel itself.
 * MnHScrollView is a horizontal-only variant that shifts any hosted control.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;

namespace NordaLio.MusicServer.Appli.McAutolink.MnControl
{
	/// <summary>
	/// スクロールビューのクラスです。リストのようなデータを持ったコントロールを表示したい時に用います。
	/// スクロールバー、表示画面より大きいデータの本質となるコントロールで構成されています。
	/// </summary>
	public class MnTreeSclView : System.Windows.Forms.Panel
	{
		/// <summary>
		/// Signature of the MouseAttach event this panel raises when any of its three children
		/// reports a mouse attach.
		/// </summary>
		public delegate void MouseAttachEventHandler(object sender,EventArgs e);
		private System.Windows.Forms.Panel MainView;//本質モノであるビューのキャンパス
		public MnHScrollBar HsclBar;			    //水平スクロールバー
		public MnVScrollBar VsclBar;				//垂直スクロールバー
		/// <summary>
		/// Nominal bar thicknesses in pixels; the bars' actual Width or Height can drop to 0 when
		/// collapsed, and these values restore them.
		/// </summary>
		private int HsclHeight;					    //水平バーの高さ
		private int VsclWidth;					    //垂直バーの幅

		/// <summary>
		/// Total line count; the AllLine setter also pushes it to the vertical bar's Max once the
		/// bar exists.
		/// </summary>
		private int allLine;						//使用中
		private int lineHeight;						//1行の高さ
		
		private Color frameColor;					//フレームの色

		private MNTreeView TreeList;					//対象となるビューデータ

		#region InitializeComponent
		private void InitializeComponent()
		{
			this.MainView = new System.Windows.Forms.Panel();
			this.MainView.Location = new System.Drawing.Point(145, 17);
			this.MainView.Name = "MainView";
			this.MainView.TabIndex = 0;	
		}
		#endregion

		
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public MnTreeSclView(MNTreeView tree)
		{
			InitializeComponent();
			
			// ちらつきを押さえるために設定の強化
			this.SetStyle(ControlStyles.AllPaintingInWmPaint|ControlStyles.UserPaint
				| ControlStyles.DoubleBuffer|ControlStyles.Selectable,true);

			//サイズパラメータの初期化
			this.TreeList = tree;
			this.HsclHeight = 14;
			this.VsclWidth  = 14;
			// VsclBar is still null here, so these setters only store 0 and 21; VScrollParamSet
			// later hands them to the bar.
			this.AllLine = 0;
			this.LineHeight = 21;
			
			//コントロールをメインパネルに貼り付ける
			//本質モノであるビューのキャンパス
			this.Controls.Add(MainView);			
			// サイズ指定
			this.MainView.Size = new Size(this.Width - 10, this.Height - this.HsclHeight);
			this.MainView.Location = new System.Drawing.Point(3, 3);
			this.MainView.Height = this.Height - this.HsclHeight;
			this.MainView.TabStop = false;

			// 本体リストのサイズ調整
			this.TreeList.ItemHeight = this.LineHeight;
			// The tree starts at the inner panel's origin; horizontal scrolling later makes its X
			// negative so MainView clips the left part.
			this.TreeList.Location = new System.Drawing.Point(0,0);
			this.TreeList.Size = new Size(this.Width - this.VsclWidth, 
				this.Height - this.HsclHeight);
			// The tree's and both bars' MouseAttach events are all routed to Cntl_MouseAttach.
			this.TreeList.MouseAttach += new MNTreeView.MouseAttachEventHandler(Cntl_MouseAttach);
			
			this.MainView.Controls.Add(this.TreeList);			
			// Two-way sync: the tree's top line drives the vertical bar, and VsclBar_ScrollChange
			// drives the tree back.
			this.TreeList.TopLineChange += new MNTreeView.TopLineChangeEventHandler(this.TreeList_TopLineChange);
			this.TreeList.ListNumChange += new MNTreeView.ListNumChangeEventHandler(this.TreeList_ListNumChange);

			//--------------------------------

			//水平スクロールバー
			this.HsclBar = new MnHScrollBar();
			this.HsclBar.HScrollChange += new MnHScrollBar.HScrollChangeEventHandler(this.HsclBar_HScrollChange);
			this.HsclBar.BarSizeChange += new MnHScrollBar.BarSizeChangeEventHandler(this.HsclBar_BarSizeChange);
			this.Controls.Add(this.HsclBar);			

			// サイズ指定
			this.HsclBar.Maximum = this.TreeList.Width;
			this.HsclBar.Size = new Size(this.Width - this.VsclWidth, this.HsclHeight);
			this.HsclBar.Location = new System.Drawing.Point(3, this.Height - this.HsclHeight);
			this.HsclBar.TabStop = false;
			this.HsclBar.BarColor = this.TreeList.BackColor;
			this.HsclBar.MouseAttach += new MnHScrollBar.MouseAttachEventHandler(Cntl_MouseAttach);

			//--------------------------------

			//垂直スクロールバー
			this.VsclBar = new MnVScrollBar();
			this.VsclBar.ScrollChange += new MnVScrollBar.ScrollChangeEventHandler(this.VsclBar_ScrollChange);
			this.VsclBar.BarSizeChange += new MnVScrollBar.BarSizeChangeEventHandler(this.VsclBar_BarSizeChange);
			this.Controls.Add(this.VsclBar);			

			// サイズ指定
			this.VScrollParamSet(this.AllLine, this.LineHeight);
			VsclBar.Top = 0;
			VsclBar.BarColor = this.TreeList.BackColor;
			VsclBar.TabStop = false;
			VsclBar.Size = new Size(this.VsclWidth,this.Height - this.HsclHeight);
			VsclBar.Location = new System.Drawing.Point(this.Width - VsclWidth,2);
			VsclBar.LineHeight = lineHeight;
			VsclBar.MouseAttach += new MnVScrollBar.MouseAttachEventHandler(Cntl_MouseAttach);

			//--------------------------------
			//ビュー変更を呼び起こす
			ScrollBarSizeRef();

			//--------------------------------
			// Mouse Wheelを操作可能に変更
			this.MouseWheel += new MouseEventHandler(MnTreeSclView_MouseWheel);
		}

		/// <summary>
		/// 入力が行われたとき、マウスポインタの位置があるコントロールがフォーカスを持ってなかったら、
		/// コントロールにフォーカスを設定する
		/// </summary>

		public void Cntl_MouseAttach(object sender, EventArgs e)
		{
			//お父さんにシグナル
			OnMouseAttach(new EventArgs());
		}
	
		/// <summary>
		/// リスト本体　リスト数が変更された時の応答
		/// </summary>
		public void TreeList_ListNumChange(object sender, MNTreeView.ListNumChangeEventArgs e)
		{
			// The vertical range is counted in items, so the bar's Max follows the tree's data
			// count.
			this.VsclBar.Max = e.DataNum ;
		}

		/// <summary>
		/// 垂直バー　表示領域が変更された時の応答
		/// </summary>
		public void VsclBar_ScrollChange(object sender, MnVScrollBar.ScrollChangeEventArgs e)
		{
			this.TreeList.TopLine = VsclBar.TopLine;
		}

		/// <summary>
		/// 垂直バー　表示領域のサイズが変更された時の応答
		/// </summary>
		public void VsclBar_BarSizeChange(object sender, MnVScrollBar.BarSizeChangeEventArgs  e)
		{
			// A non-positive bar height collapses the vertical bar to zero width, and SizeReset
			// then gives that strip to MainView; otherwise the nominal 14 px is restored.
			if(e.BarHeight <= 0)
			{
				this.VsclBar.Width = 0 ;
			}
			else
			{
				this.VsclBar.Width = VsclWidth;
			}
			SizeReset();
		}

		/// <summary>
		/// リスト本体　表示領域内の最上部が変更された時の応答
		/// </summary>
		public void TreeList_TopLineChange(object sender, MNTreeView.TopLineChangeEventArgs  e)
		{
			VsclBar.TopLine = e.TopLine;
		}

		/// <summary>
		/// 水平バー　表示領域が変更された時の応答
		/// </summary>
		private void HsclBar_HScrollChange(object sender, MnHScrollBar.HScrollChangeEventArgs e)
		{
			// Shifting the tree left by StartPointX shows that pixel column at MainView's left
			// edge; for example StartPointX 40 places the tree at X = -40.
			this.TreeList.Location = new Point(-e.StartPointX, 0);
		}

		/// <summary>
		/// 水平バー　表示領域が変更された時の応答
		/// </summary>
		public void HsclBar_BarSizeChange(object sender, MnHScrollBar.BarSizeChangeEventArgs e)
		{
			// Same collapse rule as the vertical bar, applied to the horizontal bar's height.
			if(e.BarWidth <= 0)
			{
				HsclBar.Height = 0 ;
			}
			else
			{
				HsclBar.Height = HsclHeight;
			}
			SizeReset();
		}

		#region リサイズイベントオーバーライト
		protected override void OnResize( EventArgs eventargs )
		{
			// Layout is suspended while the children are resized, and base.OnResize runs
			// afterwards so Resize subscribers see the finished layout.
			this.SuspendLayout();
			SizeReset();			//部品コントロールのサイズ調整
			this.ResumeLayout();
			base.OnResize(eventargs);
		}
		#endregion

		/// <summary>
		/// サイズの再調整をおこなう
		/// </summary>
		private void SizeReset()
		{
			// The null checks let this run before the bars are created. For a 300x200 panel with
			// both bars at 14 px, MainView becomes 276x183.
			if(this.VsclBar != null && this.HsclBar != null)
			{
				//画面全体
				MainView.Size = new Size(
					this.Width - VsclBar.Width - 10, this.Height - HsclBar.Height - 1 - 2);
			}

			if(this.HsclBar != null)
			{
				//横スクロールバーの設定
				HsclBar.Location = new System.Drawing.Point(3,this.Height - HsclBar.Height );
				HsclBar.Size = new Size(this.Width - VsclWidth, HsclBar.Height );
			}

			if(this.VsclBar != null)
			{
				//縦スクロールバーの設定
				VsclBar.Location = new System.Drawing.Point(this.Width - VsclBar.Width, 6);
				VsclBar.Size = new Size(VsclBar.Width, this.Height - HsclBar.Height - 6);			
			}

			if(this.TreeList != null)
			{
				TreeList.Height = this.Height - HsclBar.Height - 2;			
				// The tree is never narrower than the visible width: with a 300 px panel and
				// VsclWidth 14, a 500 px tree stays 500 while a 200 px tree grows to 286.
				// SclObjWidth reads the tree's own current width.
				if(SclObjWidth > this.Width - VsclWidth)
				{
					TreeList.Width = SclObjWidth;
				}
				else
				{
					TreeList.Width = this.Width - VsclWidth;
				}
			}

			// Runs after the vertical bar has been resized above; the tree takes its visible line
			// count from the bar.
			if(this.VsclBar != null)
			{
				//表示行数を算出
				this.TreeList.DispLine = VsclBar.DispLine;
			}
		}

		//--------------------------------------------------------------
		#region スクロールバーパラメータコントロール

		/// <summary>
		/// スクロールバーの設定
		/// </summary>
		private void VScrollParamSet(int maxline, int lineHeight)
		{
			//スクロールバー範囲を行数で設定する
			this.VsclBar.Max = maxline;

			//スクロールバー移動値を１行の高さで設定する
			this.VsclBar.LineHeight = lineHeight;

		}

		#endregion

		/// <summary>
		/// ビュー変更を呼び起こすための応答
		/// </summary>
		public void ScrollBarSizeRef()
		{
			// Calls each bar's SizeChangeEventThrow, vertical first; the constructor calls this
			// only after the BarSizeChange handlers are attached.
			this.VsclBar.SizeChangeEventThrow();
			this.HsclBar.SizeChangeEventThrow();
		}
		
		/// <summary>
		/// フレームの描写
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			// Draws a 1 px border in FrameColor; the right and bottom edges use Width-1 and
			// Height-1 so the closed polyline stays inside the client area.
			Pen mypen = new Pen(this.FrameColor,1);
			Point[] mypoint = new Point[]{
			 new Point(0,0), 
			 new Point(0,this.Height-1),
			 new Point(this.Width - 1,this.Height-1),
			 new Point(this.Width - 1,0),
			 new Point(0,0)};
			e.Graphics.DrawLines(mypen,mypoint);
		}

		#region メンバ変数の定義
		/// <summary>
		/// フォーカスイベント　シグナルを送るもの
		/// </summary>
		public event MouseAttachEventHandler MouseAttach;
		/// <summary>
		/// フォーカスイベント　シグナルを送る
		/// </summary>
		private void OnMouseAttach(EventArgs e)
		{
			// With no subscribers the event is null and nothing is raised.
			if (MouseAttach != null)
			{
				MouseAttach(this, e);
			}
		}

		/// <summary>
		/// フレームの色
		/// </summary>
		public Color FrameColor
		{
			set
			{
				frameColor = value;
				// Invalidate makes OnPaint redraw the border in the new color.
				this.Invalidate();
			}
			get
			{
				return frameColor;
			}
		}

		/// <summary>
		/// 本体となるオブジェクトの幅　ツリー型であれば必要
		/// </summary>
		public int SclObjWidth
		{
			set
			{
				// Setting the width also returns the tree to X = 0 and resizes the horizontal
				// range to match, then SizeReset may widen the tree to the visible width.
				this.TreeList.Width = value;
				this.TreeList.Location = new System.Drawing.Point(0,0);
				this.HsclBar.Maximum = this.TreeList.Width;
				/*サイズの再調整をおこなう*/
				this.SizeReset();
			}
			get
			{
				return this.TreeList.Width;
			}
		}
		
		/// <summary>
		/// 全行数
		/// </summary>
		public int AllLine
		{
			set
			{
				allLine = value;
				// Before the constructor creates VsclBar, only the field is stored.
				if(VsclBar != null)
				{
					VsclBar.Max = allLine;
				}
			}
			get
			{
				return allLine;
			}
		}
		
		/// <summary>
		///  リストの高さ
		/// </summary>
		public int LineHeight
		{
			set
			{
				lineHeight = value;
				if(VsclBar != null )
				{
					VsclBar.LineHeight = value;
				}
			}
			get
			{
				return lineHeight;
			}
		}
		#endregion 


		// Mouse WHeelイベントのアクション
		private void MnTreeSclView_MouseWheel(object sender, MouseEventArgs e)
		{
			// One line per wheel event regardless of Delta's size: positive scrolls up, zero or
			// negative scrolls down.
			if(e.Delta > 0) VsclBar.MoveTopLine(MnVScrollBar.ScrollID.LineUp);
			else VsclBar.MoveTopLine(MnVScrollBar.ScrollID.LineDown);
		}

	}
}

namespace NordaLio.MusicServer.Appli.McAutolink.MnControl
{
	/// <summary>
	/// 表示領域より大きいコントロールを表示するスクロールビュー。スクロールビューの起動対象となるビューのサイズを変更すれば機能をする
	/// 対象となるビューは、大きなリストのようなコントロール、あるいは、縦横幅がある様なものでしょうか
	/// 水平スクロールビューです。ほとんど同じですが
	/// </summary>
	public class MnHScrollView : System.Windows.Forms.Panel
	{
		private System.Windows.Forms.Panel MainView;//本質モノであるビューのキャンパス
		private MnHScrollBar HsclBar;			    //水平スクロールバー
		private int HsclHeight;					    //水平バーの高さ
		/// <summary>
		/// The hosted control that is moved horizontally; it sits inside MainView, which clips it.
		/// </summary>
		private Control SclObj;
	
		#region InitializeComponent
		private void InitializeComponent()
		{
			ResourceManager resources = new ResourceManager(typeof(MnScrollView));
			HsclBar = new MnHScrollBar();

			// 
			// MainView
			// 
			this.MainView = new System.Windows.Forms.Panel();
			this.MainView.Location = new System.Drawing.Point(145, 17);
			this.MainView.Name = "MainView";
			this.MainView.TabIndex = 0;	
		}
		#endregion

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public MnHScrollView(Control sclmain)
		{
			InitializeComponent();
			
			this.SclObj = sclmain;
			// The bar height is fixed at 16 px; OnResize repeats the literal 16.
			this.HsclHeight = 16;
			//--------------------------------
			//コントロールをメインパネルに貼り付ける
			//本質モノであるビューのキャンパス
			this.Controls.Add(MainView);			
			// サイズ指定
			this.MainView.Size = new Size(this.Width, this.Height - this.HsclHeight);
			this.MainView.Location = new System.Drawing.Point(0, 0);
			this.MainView.Height = this.Height - this.HsclHeight;

			this.SclObj.Location = new System.Drawing.Point(0, 0);
			// The hosted control starts at 1200x400 until SclObjWidth is set.
			this.SclObj.Size = new Size(1200, 400);
			this.MainView.Controls.Add(this.SclObj);

			this.BackColor = System.Drawing.Color.Green;

			//--------------------------------
			//水平スクロールバー
			//スクロールバー
			this.Controls.Add(this.HsclBar);			
			// サイズ指定
			this.HsclBar.Maximum = this.SclObj.Width;
			this.HsclBar.Size = new Size(this.Width, this.HsclHeight);
			this.HsclBar.Location = new System.Drawing.Point(0, this.Height - this.HsclHeight);
			// Only the scroll-position event is handled; with no bar-size handling here, the bar
			// keeps its 16 px height.
			this.HsclBar.HScrollChange += new MnHScrollBar.HScrollChangeEventHandler(this.HsclBar_HScrollChange);
		}

		/// <summary>
		/// 水平バー　表示領域が変更された時の応答
		/// </summary>
		private void HsclBar_HScrollChange(object sender, MnHScrollBar.HScrollChangeEventArgs e)
		{
			// Same technique as the tree view: a negative X reveals the control from StartPointX
			// onward.
			this.SclObj.Location = new Point(-e.StartPointX, 0);
		}


		#region リサイズイベントオーバーライト
		protected override void OnResize( EventArgs eventargs )
		{
			// Resizes only MainView and the bar; the hosted control keeps its size.
			this.MainView.Size = new Size(this.Width, this.Height - 16);
			this.HsclBar.Location = new System.Drawing.Point(0,this.Height - 16 );
			this.HsclBar.Size = new Size(this.Width, 16 );
			base.OnResize(eventargs);
		}
		#endregion


		#region メンバ変数の定義

		/// <summary>
		/// 本体となるオブジェクトの幅　ツリー型であれば必要
		/// </summary>
		public int SclObjWidth
		{
			set
			{
				// Unlike MnTreeSclView no relayout follows; the control returns to X = 0 and the
				// range becomes its new width.
				this.SclObj.Width = value;
				this.SclObj.Location = new System.Drawing.Point(0,0);
				this.HsclBar.Maximum = this.SclObj.Width;
			}
			get
			{
				return this.SclObj.Width;
			}
		}
		#endregion 
	}
}
