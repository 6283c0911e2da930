/*
 * Pairs two MnSingleBarBtn children side by side as a two-column header whose split the user can
 * drag. The container passes its images, font, active flag, names and sort settings on to the
 * children. It keeps LeftBtn.Width plus RightBtn.Width equal to Width, with RightBtn placed at
 * LeftBtn.Right. Drag events from either child move the split, clamped so each side keeps room for
 * its name plus the sort mark plus 10 pixels, and report the new left width through BtnSizeChange.
 * A sort change made on the focused child resets the other child to NOMAL and is passed on as
 * LeftStastuChange or RightStastuChange.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace NordaLio.MusicServer.Appli.NorvoLio.MnControl
{
	/// <summary>
	/// ソートボタンクラス
	/// </summary>
	public class MnDoubleBarBtn : Control
	{
		private MnSingleBarBtn RightBtn;
		private MnSingleBarBtn LeftBtn;
		private Font nameFont				= new Font(new FontFamily("Arial"),14,FontStyle.Regular,GraphicsUnit.Pixel);
		/// <summary>
		/// Width of the up sort mark, taken from UpImg. It is part of every minimum column width
		/// and stays 0 until UpImg is set, so the minimums leave no room for the mark before then.
		/// </summary>
		private int SortMarkW;

		#region デリゲート

		/// <summary>
		/// ボタンがサイズが変更されたことを示すデリゲート
		/// </summary>
		public delegate void BtnSizeChangeEventHandler(object sender, BtnSizeChangeEventArgs e);
		/// <summary>
		/// 左ボタンのステータスが変更されたことを示すデリゲート
		/// </summary>
		public delegate void LeftStastuChangeEventHandler(object sender, LeftStastuChangeEventArgs e);
		/// <summary>
		/// 右ボタンのステータスが変更されたことを示すデリゲート
		/// </summary>
		public delegate void RightStastuChangeEventHandler(object sender, RightStastuChangeEventArgs e);
		/// <summary>
		/// ソートボタンのステータスを表す列挙型
		/// </summary>
		public enum SortBtnStatus
		{
			/// <summary>
			/// 昇順ソートを示す
			/// </summary>
			UP,
			/// <summary>
			/// 降順ソートを示す
			/// </summary>
			DOWN,
			/// <summary>
			/// ノーマル状態を示す
			/// </summary>
			NOMAL,
		}
		#endregion

		#region イベント

		/// <summary>
		/// ボタンがサイズが変更されたことを示すイベント
		/// </summary>
		public event BtnSizeChangeEventHandler BtnSizeChange;

		/// <summary>
		/// 左ボタンのステータスが変更されたことを示すイベント
		/// </summary>
		public event LeftStastuChangeEventHandler LeftStastuChange;

		/// <summary>
		/// 右ボタンのステータスが変更されたことを示すイベント
		/// </summary>
		public event RightStastuChangeEventHandler RightStastuChange;

		#endregion

		#region グラフィック拡張プロパティ
		private Image barImg;
		private Image barImgA;
		private Image upImg;
		private Image upImgA;
		private Image downImg;
		private Image downImgA;
		private Image nomalImg;
		private Image nomalImgA;

		/// <summary>
		/// ボタンバー画像
		/// </summary>
		public Image BarImg
		{
			get{ return barImg; }
			// Each image setter stores the image and copies it to both children, so the two
			// columns always draw with the same images.
			set { 
				barImg = value;
				LeftBtn.BarImg = barImg;
				RightBtn.BarImg = barImg;
				Invalidate(); 
			}
		}

		/// <summary>
		/// ボタンバー画像(アクティブ)
		/// </summary>
		public Image BarImgA
		{
			get{ return barImgA; }
			set { 
				barImgA = value;
				LeftBtn.BarImgA = barImgA;
				RightBtn.BarImgA = barImgA;
				Invalidate();
			}
		}
		
		/// <summary>
		/// ソートボタン(上)画像
		/// </summary>
		public Image UpImg
		{
			get{ return upImg; }
			set { 
				upImg = value;
				// Read here because every minimum-width check reserves this much room for the sort
				// mark. The value must not be null, since its Width is read.
				SortMarkW = upImg.Width;
				LeftBtn.UpImg = upImg;
				RightBtn.UpImg = upImg;
				Invalidate();
			}
		}

		/// <summary>
		/// ソートボタン(上)画像(アクティブ)
		/// </summary>
		public Image UpImgA
		{
			get{ return upImgA; }
			set { 
				upImgA = value;
				LeftBtn.UpImgA = upImgA;
				RightBtn.UpImgA = upImgA;
				Invalidate();
			}
		}

		/// <summary>
		/// ソートボタン(下)画像
		/// </summary>
		public Image DownImg
		{
			get{ return downImg; }
			set { 
				downImg = value;
				LeftBtn.DownImg = downImg;
				RightBtn.DownImg = downImg;
				Invalidate();
			}
		}

		/// <summary>
		/// ソートボタン(下)画像(アクティブ)
		/// </summary>
		public Image DownImgA
		{
			get{ return downImgA; }
			set { 
				downImgA = value;
				LeftBtn.DownImgA = downImgA;
				RightBtn.DownImgA = downImgA;
				Invalidate();
			}
		}

		/// <summary>
		/// ソートボタン(ノーマル状態)画像
		/// </summary>
		public Image NomalImg
		{
			get{ return nomalImg; }
			set { 
				nomalImg = value;
				LeftBtn.NomalImg = nomalImg;
				RightBtn.NomalImg = nomalImg;
				Invalidate();
			}
		}

		/// <summary>
		/// ソートボタン(ノーマル状態)画像(アクティブ)
		/// </summary>
		public Image NomalImgA
		{
			get{ return nomalImgA; }
			set { 
				nomalImgA = value;
				LeftBtn.NomalImgA = nomalImgA;
				RightBtn.NomalImgA = nomalImgA;
				Invalidate();
			}
		}

		#endregion

		#region 拡張プロパティ
		private string leftBtnName;
		private string rightBtnName;
		private bool leftSortVisibleF;
		private bool rightSortVisibleF;
		private bool activeF;
		private int leftBtnWidth;

		/// <summary>
		/// Both toggle flags default to true, but they reach the children only when their setters
		/// run.
		/// </summary>
		private bool leftThreeTimesToggleF	= true;
		private bool rightThreeTimesToggleF	= true;

		/// <summary>
		/// These are only the container's record of the sort state. The constructor does not pass
		/// them to the children, and the child status handlers overwrite them.
		/// </summary>
		private SortBtnStatus leftBtnsortStatus	= SortBtnStatus.DOWN;
		private SortBtnStatus rightBtnsortStatus	= SortBtnStatus.NOMAL;
		
		/// <summary>
		/// 左ボタン名
		/// </summary>
		public string LeftBtnName
		{
			get{ return leftBtnName; }
			set { 
				leftBtnName = value;
				LeftBtn.BarName = leftBtnName;
				Invalidate();
			}
		}

		/// <summary>
		/// 右ボタン名
		/// </summary>
		public string RightBtnName
		{
			get{ return rightBtnName; }
			set { 
				rightBtnName = value;
				SizeF NameSize;

				// グラフィックス
				// of the screen: a window made here, before the parent has one, stays outside it under Mono
				Graphics dc = Graphics.FromHwnd(IntPtr.Zero);
				// 文字列の描画幅を取得する。
				NameSize = dc.MeasureString(rightBtnName,Font,new SizeF(Width,Height));

				
				// This only ever grows RightBtn. Its minimum is the name's width, measured with
				// the control's Font, plus SortMarkW plus 10. For a 60-pixel name and a 12-pixel
				// mark the minimum is 82, so a 70-pixel RightBtn grows to 82 and LeftBtn shrinks
				// to Width minus 82.
				if(RightBtn.Width < (int)NameSize.Width + SortMarkW + 10){
					RightBtn.Width =(int)NameSize.Width + SortMarkW + 10;
					LeftBtn.Width = Width - RightBtn.Width;
					RightBtn.Location = new Point(LeftBtn.Right,0);
					LeftBtn.Invalidate();
					RightBtn.Invalidate();
				}

				// Raised whether or not any width changed.
				OnBtnSizeChange(new BtnSizeChangeEventArgs(LeftBtn.Width));
				// The name is given to the child only after the widths are settled.
				RightBtn.BarName = rightBtnName;
			}
		}

		/// <summary>
		/// 左ソートボタンを表示にするかどうかを取得/設定します
		/// </summary>
		public bool LeftSortVisibleF
		{
			get{ return leftSortVisibleF; }
			set { 
				leftSortVisibleF = value;
				LeftBtn.SortBtnVisibleF = leftSortVisibleF;
				Invalidate();
			}
		}
		
		/// <summary>
		/// 右ソートボタンを表示にするかどうかを取得/設定します
		/// </summary>
		public bool RightSortVisibleF
		{
			get{ return rightSortVisibleF; }
			set { 
				rightSortVisibleF = value;
				RightBtn.SortBtnVisibleF = rightSortVisibleF;
				Invalidate();
			}
		}

		/// <summary>
		/// アクティブであるかどうかを取得/設定します
		/// </summary>
		public bool ActiveF
		{
			get{ return activeF; }
			set { 
				activeF = value;
				LeftBtn.ActiveF = activeF;
				RightBtn.ActiveF = activeF;
				Invalidate();
			}
		}

		/// <summary>
		/// ボタン名に使用するフォントを取得/設定します
		/// </summary>
		public Font NameFont
		{
			get{ return nameFont; }
			set { 
				nameFont = value; 
				LeftBtn.NameFont = nameFont;
				RightBtn.NameFont = nameFont;
				Invalidate();
			}
		}

		/// <summary>
		/// 左ボタンを交互に切り替えてソートを行うかどうか取得/設定します
		/// </summary>
		public bool LeftThreeTimesToggleF
		{
			get{ return leftThreeTimesToggleF; }
			set { 
				leftThreeTimesToggleF = value;
				LeftBtn.ThreeTimesToggleF = leftThreeTimesToggleF;
				Invalidate();
			}
		}

		/// <summary>
		/// 右ボタンを交互に切り替えてソートを行うかどうか取得/設定します
		/// </summary>
		public bool RightThreeTimesToggleF
		{
			get{ return rightThreeTimesToggleF; }
			set { 
				rightThreeTimesToggleF = value;
				RightBtn.ThreeTimesToggleF = rightThreeTimesToggleF;
				Invalidate();
			}
		}

		/// <summary>
		/// 左ボタンの横サイズを取得/設定します
		/// </summary>
		public int LeftBtnWidth
		{
			// The getter reads the child directly, so it reflects drags and resizes, while
			// leftBtnWidth keeps only the last value set.
			get{ return LeftBtn.Width; }
			set { 
				leftBtnWidth = value;
				LeftBtn.Width = leftBtnWidth;
				// RightBtn takes the remainder, so the two widths still add up to Width. No
				// minimum-width check is made on this path.
				RightBtn.Width = Width - leftBtnWidth;
				RightBtn.Location = new Point(LeftBtn.Right,0);
				RightBtn.Invalidate();

				Invalidate();
			}
		}

		/// <summary>
		/// 左ボタンのソートステータスを取得/設定します
		/// </summary>
		public SortBtnStatus LeftBtnSortStatus
		{
			get{ return leftBtnsortStatus; }
			set { 
				leftBtnsortStatus = value;
				// Maps between the two enums by member name. A value not listed leaves the child
				// unchanged.
				switch(leftBtnsortStatus){
					case SortBtnStatus.DOWN:
						LeftBtn.SortStatus = MnSingleBarBtn.SortBtnStatus.DOWN;
					break;
					case SortBtnStatus.UP:
						LeftBtn.SortStatus = MnSingleBarBtn.SortBtnStatus.UP;
					break;
					case SortBtnStatus.NOMAL:
						LeftBtn.SortStatus = MnSingleBarBtn.SortBtnStatus.NOMAL;
					break;
				}
				LeftBtn.Invalidate();
			}
		}

		/// <summary>
		/// 右ボタンのソートステータスを取得/設定します
		/// </summary>
		public SortBtnStatus RightBtnSortStatus
		{
			get{ return rightBtnsortStatus; }
			set { 
				rightBtnsortStatus = value;
				switch(rightBtnsortStatus){
					case SortBtnStatus.DOWN:
						RightBtn.SortStatus = MnSingleBarBtn.SortBtnStatus.DOWN;
					break;
					case SortBtnStatus.UP:
						RightBtn.SortStatus = MnSingleBarBtn.SortBtnStatus.UP;
					break;
					case SortBtnStatus.NOMAL:
						RightBtn.SortStatus = MnSingleBarBtn.SortBtnStatus.NOMAL;
					break;
				}
				RightBtn.Invalidate();
			}
		}
		#endregion

		#region 拡張プロパティ用構造体

		/// <summary>
		/// ボタンがサイズが変更されたことを示すイベント
		/// </summary>
		public class BtnSizeChangeEventArgs : EventArgs{

			/// <summary>
			/// The left column width after a change. The right column is Width minus this value.
			/// </summary>
			private int width;

			/// <summary>
			/// コンストラクタ
			/// </summary>
			/// <param name="Leftw"></param>
			public BtnSizeChangeEventArgs(int Leftw){
				width = Leftw;
			}

			/// <summary>
			/// 左ボタンの新しいサイズを取得/設定します
			/// </summary>
			public int LeftBtnWidth{
				get { return width;}
				set { width = value;}
			}

		}

	/// <summary>
	/// 左ボタンのステータスが変更されたことを示すイベント
	/// </summary>
		public class LeftStastuChangeEventArgs : EventArgs{
			private SortBtnStatus LbtnStatus;
			
			/// <summary>
			/// コンストラクタ
			/// </summary>
			/// <param name="LeftsortbtnStatus"></param>
			public LeftStastuChangeEventArgs(SortBtnStatus LeftsortbtnStatus){
				LBtnStatus = LeftsortbtnStatus;
			}

			/// <summary>
			/// 左ボタンの新しいステータスを取得/設定します
			/// </summary>
			public SortBtnStatus LBtnStatus{
				get{ return LbtnStatus;}
				set { LbtnStatus = value;}
			}
		}

	/// <summary>
	/// 右ボタンのステータスが変更されたことを示す構造体
	/// </summary>
		public class RightStastuChangeEventArgs : EventArgs{
			private SortBtnStatus RbtnStatus;

			/// <summary>
			/// コンストラクタ
			/// </summary>
			/// <param name="RightsortbtnStatus"></param>
			public RightStastuChangeEventArgs(SortBtnStatus RightsortbtnStatus){
				RbtnStatus = RightsortbtnStatus;
			}

			/// <summary>
			/// 右ボタンの新しいステータスを取得/設定します
			/// </summary>
			public SortBtnStatus RBtnStatus{
				get{ return RbtnStatus;}
				set { RbtnStatus = value;}
			}
		}
		#endregion

		#region ソートボタン動作関数

		/// <summary>
		/// ソートボタンのコントロールクラス
		/// </summary>
		public MnDoubleBarBtn()
		{
			// ダブルバッファリングをする
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(ControlStyles.UserPaint, true);
			this.SetStyle(ControlStyles.DoubleBuffer, true);

			//--- TabStopをfalseにする
			TabStop = false;

			LeftBtn = new MnSingleBarBtn();
			// Both children start at half of the control's width at construction time and 22
			// pixels high. OnResize later gives any change in width to LeftBtn.
			LeftBtn.Size = new Size(Width/2,22);
			LeftBtn.Location = new Point(0,0);
			LeftBtn.CursorChangeF = true;
			LeftBtn.CursorPoint = MnSingleBarBtn.CursorChangePoint.RIGHT;
			this.Controls.Add(LeftBtn);
			LeftBtn.SizeChange += new MnSingleBarBtn.SizeChangeEventHandler(LeftBtn_SizeChange);
			LeftBtn.SortStatusChange += new MnSingleBarBtn.SortStatusChangeEventHandler(LeftBtn_SortStatusChange);


			RightBtn = new MnSingleBarBtn();
			RightBtn.Size = new Size(Width/2,22);
			RightBtn.Location = new Point(LeftBtn.Right,0);
			RightBtn.CursorChangeF = true;
			RightBtn.CursorPoint = MnSingleBarBtn.CursorChangePoint.LEFT;
			this.Controls.Add(RightBtn);
			RightBtn.SizeChange += new MnSingleBarBtn.SizeChangeEventHandler(RightBtn_SizeChange);
			RightBtn.SortStatusChange += new MnSingleBarBtn.SortStatusChangeEventHandler(RightBtn_SortStatusChange);

		}

		/// <summary>
		/// 描画イベント
		/// </summary>
		/// <param name="pe"></param>
		protected override void OnPaint(PaintEventArgs pe)
		{
			base.OnPaint(pe);

		}

		/// <summary>
		/// OnResizeをオーバーライドして、サイズが変更された際
		/// ボタンバー画像配置を修正
		/// </summary>
		/// <param name="e"></param>
		protected override void OnResize(EventArgs e)
		{
			// RightBtn keeps its width and LeftBtn absorbs the change. Growing from 300 to 400
			// with a 120-pixel RightBtn makes LeftBtn 280. The children are laid out before
			// base.OnResize, so Resize subscribers see the new split.
			LeftBtn.Width = Width - RightBtn.Width;
			
			RightBtn.Location = new Point(LeftBtn.Right,0);

			OnBtnSizeChange(new BtnSizeChangeEventArgs(LeftBtn.Width));
			LeftBtn.Invalidate();

			base.OnResize (e);
		}

	
		private void LeftBtn_SizeChange(object sender, MnSingleBarBtn.SizeChangeEventArgs e)
		{
			// A drag from either child moves focus to LeftBtn. Since only the focused child's sort
			// change is accepted, this also decides which child may report one.
			LeftBtn.Focus();
			SizeF NameSizeL;
			SizeF NameSizeR;

			// グラフィックス
			Graphics dc = Graphics.FromHwnd(this.Handle);
			// 文字列の描画幅を取得する。
			NameSizeL = dc.MeasureString(LeftBtn.BarName,Font,new SizeF(Width,Height));
			NameSizeR = dc.MeasureString(RightBtn.BarName,Font,new SizeF(Width,Height));
			dc.Dispose();


			int w;
			w = LeftBtn.Width;
			// e.X is the horizontal drag distance, so w is the proposed left width.
			w += e.X;

			// Three cases. A left width below its minimum is clamped up to that minimum. A right
			// remainder below its own minimum leaves both widths as they were. Otherwise the drag
			// is applied. Example: with Width 300, LeftBtn 150, a 40-pixel left name and a
			// 12-pixel mark, e.X of -100 gives w 50, below 62, so LeftBtn becomes 62 and RightBtn
			// 238.
			if(w< (int)NameSizeL.Width + SortMarkW + 10 ){
				LeftBtn.Width =(int)NameSizeL.Width + SortMarkW + 10;
				LeftBtn.Invalidate();
				RightBtn.Location = new Point(LeftBtn.Right,0);
				RightBtn.Width = Width - LeftBtn.Width;
				RightBtn.Invalidate();

				OnBtnSizeChange(new BtnSizeChangeEventArgs(LeftBtn.Width));
			}
			else if(Width - w < (int)NameSizeR.Width + SortMarkW + 10){
			}
			else{
				LeftBtn.Width += e.X;
				LeftBtn.Invalidate();
				
				RightBtn.Location = new Point(LeftBtn.Right,0);
				RightBtn.Width = Width - LeftBtn.Width;
				RightBtn.Invalidate();

				OnBtnSizeChange(new BtnSizeChangeEventArgs(LeftBtn.Width));
			}
			
		}
		

		private void RightBtn_SizeChange(object sender, MnSingleBarBtn.SizeChangeEventArgs e)
		{
			LeftBtn.Focus();
			SizeF NameSizeL;
			SizeF NameSizeR;

			// グラフィックス
			Graphics dc = Graphics.FromHwnd(this.Handle);
			// 文字列の描画幅を取得する。
			NameSizeL = dc.MeasureString(RightBtn.BarName,Font,new SizeF(Width,Height));
			NameSizeR = dc.MeasureString(LeftBtn.BarName,Font,new SizeF(Width,Height));
			dc.Dispose();


			int w;
			w = RightBtn.Width;
			// Dragging to the right shrinks RightBtn, so the proposed right width subtracts e.X.
			// In this handler NameSizeL measures the right name and NameSizeR the left one, the
			// mirror of LeftBtn_SizeChange.
			w -= e.X;

			if(w< (int)NameSizeL.Width + SortMarkW + 10){
				RightBtn.Width =(int)NameSizeL.Width + SortMarkW + 10;
				// RightBtn is kept against the right edge, and LeftBtn takes whatever width is
				// left.
				RightBtn.Location = new Point(Width - RightBtn.Width,0);
				RightBtn.Invalidate();
				LeftBtn.Width = Width - RightBtn.Width;
				LeftBtn.Invalidate();

				OnBtnSizeChange(new BtnSizeChangeEventArgs(LeftBtn.Width));
			}
			else if(Width - w < (int)NameSizeR.Width + SortMarkW + 10){
			}
			else{
				RightBtn.Width -= e.X;
				RightBtn.Location = new Point(Width - RightBtn.Width,0);
				RightBtn.Invalidate();
				LeftBtn.Width = Width - RightBtn.Width;
				LeftBtn.Invalidate();

				OnBtnSizeChange(new BtnSizeChangeEventArgs(LeftBtn.Width));
			}
		}
		
		private void OnBtnSizeChange(BtnSizeChangeEventArgs e)
		{
			if(BtnSizeChange != null)
			{
				BtnSizeChange(this,e);
			}
		}		
		
		private void LeftBtn_SortStatusChange(object sender, MnSingleBarBtn.SortStatusChangeEventArgs e)
		{
			// Only the focused child's change is accepted. If resetting RightBtn below raises its
			// own status change, RightBtn is not focused, so RightBtn_SortStatusChange drops it
			// instead of passing it back.
			if(!LeftBtn.Focused)return;
			
			// Only one column is sorted at a time, so the other child goes back to NOMAL.
			RightBtn.SortStatus = MnSingleBarBtn.SortBtnStatus.NOMAL;
			rightBtnsortStatus = (SortBtnStatus)RightBtn.SortStatus;
			RightBtn.Invalidate();


			// These casts convert by numeric value. They match only while both SortBtnStatus enums
			// list UP, DOWN and NOMAL in the same order.
			leftBtnsortStatus = (SortBtnStatus)e.Status;
			OnLeftStastuChange(new LeftStastuChangeEventArgs((SortBtnStatus)e.Status));
		} 

		private void RightBtn_SortStatusChange(object sender, MnSingleBarBtn.SortStatusChangeEventArgs e)
		{
			if(!RightBtn.Focused)return;

			// Mirror of the left handler: the left column returns to NOMAL and its recorded status
			// follows.
			LeftBtn.SortStatus = MnSingleBarBtn.SortBtnStatus.NOMAL;
			leftBtnsortStatus = (SortBtnStatus)LeftBtn.SortStatus;
			LeftBtn.Invalidate();

			rightBtnsortStatus = (SortBtnStatus)e.Status;
			OnRightStastuChange(new RightStastuChangeEventArgs((SortBtnStatus)e.Status));
		}

		private void OnLeftStastuChange(LeftStastuChangeEventArgs e)
		{
			if(LeftStastuChange != null)
			{
				LeftStastuChange(this,e);
			}
		}		
		
		private void OnRightStastuChange(RightStastuChangeEventArgs e)
		{
			if(RightStastuChange != null)
			{
				RightStastuChange(this,e);
			}
		}		
		#endregion
	}
}
