// Copied from NordaLio.MusicServer.Appli.McWLANSearch/src/Appli/McWLANSearch/MnControl/MnHScrollBar.cs (namespace renamed to MCMachineRegist).
using System;
using System.Drawing;
using System.Windows.Forms;
using NordaLio.MusicServer.Appli.MCMachineRegist.MnControl.Lib;

namespace NordaLio.MusicServer.Appli.MCMachineRegist.MnControl
{
	/// <summary>
	/// MnHScrollBar の概要の説明です。
	/// </summary>
	/// 
	#region MnHScrollBar
	public class MnHScrollBar : System.Windows.Forms.Control
	{
		#region スクロールバー内部クラス
		#region 定数
		/// <summary>
		/// スクロールバー移動キーのインターバル
		/// </summary>
		private const int ScrollStartInterval = 1000;
		private const int ScrollInterval = 200;
		#endregion 定数
		#region 変数
		/// <summary>
		/// Holds an image loaded from the resources. It is hidden, never added to Controls, and the
		/// constructor copies its Image into LeftBtnSet; the next three PictureBoxes do the same
		/// for RightBtnSet, SclBarImage and SclBoxImage.
		/// </summary>
		private System.Windows.Forms.PictureBox leftBtnImageData;
		private System.Windows.Forms.PictureBox rightBtnImageData;
		private System.Windows.Forms.PictureBox sclBarimageData;
		private System.Windows.Forms.PictureBox sclBoxImageData;
		private MnButton RightBtn;
		private MnButton LeftBtn;
		/// <summary>
		/// The thumb in client coordinates. X is LeftBtn.Width when DrawStartPointX is 0, and Width
		/// 0 means there is no thumb because the content fits.
		/// </summary>
		private Rectangle ScrollBoxRect;
		/// <summary>
		/// The track span for the thumb's X, starting at LeftBtn.Width with width moveRange;
		/// OnMouseMove clamps the thumb's X between its Left and Right.
		/// </summary>
		private Rectangle MoveRangeRect;
		/// <summary>
		/// The scroll position in content units, kept by SetDrawPointX within 0 to Maximum - Width
		/// and passed to HScrollChange listeners.
		/// </summary>
		private int DrawStartPointX;
		/// <summary>
		/// True from a press on the thumb until mouse up; while set, OnMouseMove drags the thumb.
		/// </summary>
		private bool MouseDownF;
		/// <summary>
		/// The last mouse X, used as the drag reference and as the fixed target point for repeated
		/// page moves.
		/// </summary>
		private int DownX;
		private Timer ScrollTimer;
		/// <summary>
		/// Set by a press on the track beside the thumb, so scrollTimerTick keeps paging toward
		/// DownX.
		/// </summary>
		private bool TimerDownF;
		private MnImageLine BoxImage;
		private MnImageLine BarImage;
		#endregion 変数
		#region HScrollID
		/// <summary>
		/// スクロールの判定用ID
		/// </summary>
		public enum HScrollID
		{
			/// <summary>
			/// The Small values move by SmallChange and the Page values move by the control's
			/// Width, both in content units (see MoveDrawPoint).
			/// </summary>
			SmallLeft,
			SmallRight,
			PageLeft,
			PageRight,
		}
		#endregion HScrollID
		#region BarSizeChangeEventArgs
		/// <summary>
		/// 座標変化イベント引数
		/// </summary>
		public class BarSizeChangeEventArgs : System.EventArgs
		{
			#region 変数
			/// <summary>
			/// 内部じに保存される変数
			/// </summary>
			/// 
			private int barWidth;
			#endregion
			#region コンストラクタ
			/// <summary>
			/// 初期設定のイベント引数生成
			/// </summary>
			public BarSizeChangeEventArgs(int width)
			{
				BarWidth = width;
			}
			#endregion
			#region プロパティ
			/// <summary>
			/// バーの幅
			/// </summary>
			public int BarWidth
			{
				get
				{
					return barWidth;
				}
				set
				{
					barWidth = value;
				}
			}
			#endregion
		}
		#endregion BarSizeChangeEventArgs
		#region HscrollChangeEventArgs
		/// <summary>
		/// 座標変化イベント引数
		/// </summary>
		public class HScrollChangeEventArgs : System.EventArgs
		{
			/// <summary>
			/// Receives the new DrawStartPointX.
			/// </summary>
			public int StartPointX;
			/// <summary>
			/// 初期設定のイベント引数生成
			/// </summary>
			public HScrollChangeEventArgs(int startp)
			{
				StartPointX = startp;
			}
		}
		#endregion HscrollChangeEventArgs
		#region MouseAttachEvent
		/// <summary>
		/// Raised at the start of every mouse press on the control, before the press is hit-tested.
		/// </summary>
		public delegate void MouseAttachEventHandler(object sender, System.EventArgs e);
		#endregion 
		#region HScrollChangeEvent
		//スクロールの座標が変化したとき
		public delegate void HScrollChangeEventHandler(object sender, HScrollChangeEventArgs e);
		/// <summary>
		/// Backing delegate, invoked directly by OnMouseMove and SetDrawPointX after a null check.
		/// </summary>
		private HScrollChangeEventHandler HScrollChangeEvent = null;

		/// <summary>
		/// スクロールバーの座標が変化した時に呼ぶイベント、視点を動かす
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public event HScrollChangeEventHandler HScrollChange
		{
			add{ HScrollChangeEvent += value; }
			remove{ HScrollChangeEvent -= value; }
		}
		#endregion
		#region BarSizeChangeEvent

		/// <summary>
		/// 横スクロールバーのサイズが変化したときのイベント引数クラス
		/// </summary>
		public delegate void BarSizeChangeEventHandler(object sender, BarSizeChangeEventArgs e);
		private BarSizeChangeEventHandler BarSizeChangeEvent;
		/// <summary>
		/// 横スクロールバーのサイズが変化したときのイベント
		/// スクロールビューパーツのサイズ変更
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public event BarSizeChangeEventHandler BarSizeChange
		{
			add{ BarSizeChangeEvent += value; }
			remove{ BarSizeChangeEvent -= value; }
		}
		private void OnBarSizeChange(BarSizeChangeEventArgs e)
		{
			if (BarSizeChangeEvent != null) BarSizeChangeEvent(this, e);
		}
		#endregion
		#region イベント
		private MouseAttachEventHandler MouseAttachEvent;
		public event MouseAttachEventHandler MouseAttach
		{
			add{ MouseAttachEvent += value; }
			remove{ MouseAttachEvent -= value; }
		}
		private void OnMouseAttach(System.EventArgs e)
		{
			if (MouseAttachEvent != null) MouseAttachEvent(this, e);
		}
		#endregion
		#region 初期化
		/// <summary>
		/// 横スクロールバーのコンポーネント初期化
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources
						= new System.Resources.ResourceManager(typeof(MnHScrollBar));
			//
			// leftBtnImageData
			//
			this.leftBtnImageData = new System.Windows.Forms.PictureBox();
			this.leftBtnImageData.Image = ((System.Drawing.Image)(resources.GetObject("leftBtnImageData.Image")));
			this.leftBtnImageData.Location = new System.Drawing.Point(164, 17);
			this.leftBtnImageData.Name = "leftBtnImageData";
			this.leftBtnImageData.Size = new System.Drawing.Size(24, 80);
			this.leftBtnImageData.TabIndex = 0;
			this.leftBtnImageData.TabStop = false;
			this.leftBtnImageData.Visible = false;
			//
			// rightBtnImageData
			//
			this.rightBtnImageData = new System.Windows.Forms.PictureBox();
			this.rightBtnImageData.Image = ((System.Drawing.Image)(resources.GetObject("rightBtnImageData.Image")));
			this.rightBtnImageData.Location = new System.Drawing.Point(17, 17);
			this.rightBtnImageData.Name = "rightBtnImageData";
			this.rightBtnImageData.Size = new System.Drawing.Size(24, 80);
			this.rightBtnImageData.TabIndex = 0;
			this.rightBtnImageData.TabStop = false;
			this.rightBtnImageData.Visible = false;
			//
			// sclBarimageData
			//
			this.sclBarimageData = new System.Windows.Forms.PictureBox();
			this.sclBarimageData.Image = ((System.Drawing.Image)(resources.GetObject("sclBarimageData.Image")));
			this.sclBarimageData.Location = new System.Drawing.Point(305, 17);
			this.sclBarimageData.Name = "sclBarimageData";
			this.sclBarimageData.Size = new System.Drawing.Size(10, 16);
			this.sclBarimageData.TabIndex = 0;
			this.sclBarimageData.TabStop = false;
			this.sclBarimageData.Visible = false;
			//
			// sclBoxImageData
			//
			this.sclBoxImageData = new System.Windows.Forms.PictureBox();
			this.sclBoxImageData.Image = ((System.Drawing.Image)(resources.GetObject("sclBoxImageData.Image")));
			this.sclBoxImageData.Location = new System.Drawing.Point(443, 17);
			this.sclBoxImageData.Name = "sclBoxImageData";
			this.sclBoxImageData.Size = new System.Drawing.Size(17, 16);
			this.sclBoxImageData.TabIndex = 0;
			this.sclBoxImageData.TabStop = false;
			this.sclBoxImageData.Visible = false;
		}
		/// <summary>
		/// スクロールバー内部クラス初期化
		/// </summary>
		public MnHScrollBar():base()
		{
			// Must run first, because the image PictureBoxes it creates are read further down in
			// this constructor.
			InitializeComponent();
			// User painting with double buffering avoids flicker, and SupportsTransparentBackColor
			// must be enabled before BackColor can be set to Transparent.
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(ControlStyles.UserPaint, true);
			this.SetStyle(ControlStyles.DoubleBuffer, true);
			this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			this.BackColor = Color.Transparent;
			LeftBtn = new MnButton();
			// The click and hold events share one handler, so each of them moves one small step
			// left; the button gets the same start and repeat times as the track timer.
			LeftBtn.MnButtonClickEvent += new System.EventHandler(this.LeftBtn_MnButtonClickEvent);
			LeftBtn.MnButtonDownHoldEvent += new System.EventHandler(this.LeftBtn_MnButtonClickEvent);
			LeftBtn.StartTime = ScrollStartInterval;
			LeftBtn.IntervalTime = ScrollInterval;
			LeftBtn.TabStop = false;
			this.Controls.Add(LeftBtn);
			RightBtn = new MnButton();
			RightBtn.MnButtonClickEvent += new System.EventHandler(this.RightBtn_MnButtonClickEvent);
			RightBtn.MnButtonDownHoldEvent += new System.EventHandler(this.RightBtn_MnButtonClickEvent);
			RightBtn.StartTime = ScrollStartInterval;
			RightBtn.IntervalTime = ScrollInterval;
			RightBtn.TabStop = false;
			this.Controls.Add(RightBtn);

			// The buttons must already exist here, because these setters slice the image strips
			// into LeftBtn and RightBtn and skip that work when a button is null.
			LeftBtnSet = leftBtnImageData.Image;
			RightBtnSet = rightBtnImageData.Image;
			SclBarImage = sclBarimageData.Image;
			SclBoxImage = sclBoxImageData.Image;
			// デフォルトサイズ
			this.Width = ScrollInterval;
			// The Maximum setter runs CalucPartsSize, which lays out the buttons and the thumb for
			// the default width.
			this.Maximum = 400;
			this.SmallChange = 5;

			// The timer is created stopped; OnMouseDown starts it only for presses on the track.
			setScrollTimer();
		}
		/// <summary>
		/// スクロールバー内蔵タイマを初期化
		/// </summary>
		private void setScrollTimer()
		{
			ScrollTimer = new Timer();
			ScrollTimer.Tick += new EventHandler(this.scrollTimerTick);
			// The first tick waits the longer start interval; scrollTimerTick then shortens the
			// interval to ScrollInterval.
			ScrollTimer.Interval = ScrollStartInterval;
			ScrollTimer.Stop();
		}
		/// <summary>
		/// スクロールバー内蔵タイマのハンドラ
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void scrollTimerTick(object sender, EventArgs e)
		{
			//↓おすと、次回のインターバルが短くなる。
			ScrollTimer.Interval = ScrollInterval;
			if (this.TimerDownF)
			{
				// DownX stays fixed while the mouse is held, so each tick moves one page toward
				// it. Once the thumb reaches or covers that point, neither range matches,
				// TimerDownF is cleared, and later ticks do nothing until mouse up stops the
				// timer.
				if (this.DownX < this.ScrollBoxRect.X && this.DownX > LeftBtn.Width)
				{
					MoveDrawPoint(HScrollID.PageLeft);
				}
				else if (this.DownX > this.ScrollBoxRect.Right && this.DownX < RightBtn.Left)
				{
					this.MoveDrawPoint(HScrollID.PageRight);
				}
				else
				{
					TimerDownF = false;
				}
			}
		}
		#endregion 初期化
		#region SizeChangeEventThrow()

		/// <summary>
		/// インスタンスの生成を行わない場合に外部より、サイズのリフレッシュ
		/// </summary>
		public void SizeChangeEventThrow()
		{
			// Resends the current thumb width without recalculating anything, so listeners can
			// resize to match.
			OnBarSizeChange((new BarSizeChangeEventArgs(this.ScrollBoxRect.Width)));
		}
		#endregion
		#region スクロールバー内部計算メソッド
		/// <summary>
		/// 各パーツの位置とサイズの計算、該当パーツをサイズ変更する必要が有る事象が発生したときのイベントキック
		/// </summary>
		private void CalucPartsSize()
		{
			// Layout is skipped until the buttons exist, because every position here is derived
			// from their sizes.
			if (LeftBtn == null)
			{
				return;
			}
			int maxSclWidth, boxWidth, moveRange, moveVal;
			// The previous thumb width, kept so BarSizeChange fires only when the width actually
			// changes.
			int bw = ScrollBoxRect.Width;

			LeftBtn.Location = new System.Drawing.Point(0, 0);
			RightBtn.Location = new System.Drawing.Point(this.Width - RightBtn.Width - 1, 0);
			// When the content fits in the control, there is no thumb and the position resets to
			// 0.
			if ((this.Width) >= this.Maximum)
			{
				boxWidth = 0;
				this.DrawStartPointX = 0;
			}
			else
			{
				maxSclWidth = this.Width - LeftBtn.Width - RightBtn.Width;
				// The thumb width is proportional to the visible fraction. Example: with Width
				// 200, two 24-pixel buttons and Maximum 400, the track is 152 and the thumb is
				// 152*200/400 = 76; a result of 1 or less becomes 2 so the thumb stays visible.
				boxWidth = maxSclWidth * this.Width / this.Maximum;
				if (boxWidth <= 1) boxWidth = 2;
			}
			ScrollBoxRect = new System.Drawing.Rectangle(LeftBtn.Width, 0, boxWidth, this.Height);
			if (boxWidth > 0)
			{
				maxSclWidth = this.Width - LeftBtn.Width - RightBtn.Width;
				moveRange = maxSclWidth - boxWidth;

				// Maps the position onto the track. Example: with moveRange 76, DrawStartPointX
				// 100 and Maximum - Width 200, the thumb is offset 38 pixels; the check below
				// keeps the offset within moveRange.
				moveVal = moveRange * DrawStartPointX / (this.Maximum - this.Width);

				if (moveRange < moveVal)
				{
					ScrollBoxRect.Offset(moveRange, 0);
				}
				else
				{
					ScrollBoxRect.Offset(moveVal, 0);
				}
				// Updated only when a thumb exists; with no thumb, the previous range is kept.
				MoveRangeRect = new System.Drawing.Rectangle(LeftBtn.Width, 0, moveRange, this.Height);
			}
			if (bw != boxWidth)
			{
				OnBarSizeChange(new BarSizeChangeEventArgs(boxWidth));
			}
		}
		/// <summary>
		/// スクロールの始点位置から、
		/// 横スクロールバーのBOXの描画位置を求める
		/// </summary>
		private void CalucBoxLocation()
		{
			// Does nothing while there is no thumb.
			if (ScrollBoxRect.Width > 0)
			{
				// 実際の描画位置計算
				int maxMoveRange = this.Width - LeftBtn.Width - RightBtn.Width;
				int moveRange = maxMoveRange - ScrollBoxRect.Width;
				int xPos;
				// ウィンドウスクロールの始点位置
				// 移動範囲計算
				if (this.Maximum > this.Width)
				{
					// The same position-to-pixel mapping as in CalucPartsSize. Position 0 puts the
					// thumb at LeftBtn.Width, and position Maximum - Width puts it at
					// LeftBtn.Width + moveRange.
					xPos = moveRange * DrawStartPointX / (this.Maximum - this.Width);
				}
				else
				{
					xPos = 0;
				}
				// X is reset to the track start before the offset is applied, so the result does
				// not depend on where the thumb was.
				ScrollBoxRect.X = this.LeftBtn.Width;
				ScrollBoxRect.Offset(xPos, 0);
			}
		}
		/// <summary>
		/// 横スクロールバーのBOXの位置から、スクロールの始点位置を求める
		/// </summary>
		private void CulcDrawStartPointX()
		{
			// When the content fits, the position is pinned to 0.
			if (this.Maximum - this.Width <= 0)
			{
				this.DrawStartPointX = 0;
				return;
			}

			// 実際の描画位置計算
			int maxMoveRange = this.Width - LeftBtn.Width - RightBtn.Width;
			int moveRange = maxMoveRange - ScrollBoxRect.Width;
			// The inverse of CalucBoxLocation. Example: thumb X 62, LeftBtn.Width 24, moveRange 76
			// and Maximum - Width 200 give (38)*200/76 = 100; integer division truncates, so a
			// round trip can land one unit lower.
			DrawStartPointX = (ScrollBoxRect.X - LeftBtn.Width) * (this.Maximum - this.Width) / moveRange;
		}

		#endregion
		#region BOX描画

		/// <summary>
		/// BOX描画
		/// </summary>
		/// <param name="drawRect"></param>
		/// <param name="gc"></param>
		private void DrawBox(System.Drawing.Rectangle drawRect, System.Drawing.Graphics gc)
		{	
			// Builds BoxImage over the thumb, inset 4 pixels from its left edge and 10 pixels
			// narrower, with source pieces (SclBoxImage.Width-2)/3 wide laid horizontally; it only
			// constructs the object, and OnPaint draws it.
			BoxImage = new MnImageLine(
					SclBoxImage,
					new Size ((SclBoxImage.Width-2)/3, SclBoxImage.Height),
					new Rectangle (new Point (ScrollBoxRect.X + 4, ScrollBoxRect.Y),
									new Size (ScrollBoxRect.Width - 10, ScrollBoxRect.Height)),
						MnImageLine.DrawDirection.Horizon
				);
		}
		#endregion
		#region 描画処理
		/// <summary>
		/// 描画処理
		/// </summary>
		/// <param name="e"></param>
		protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
		{
			// The track spans the gap between the buttons, trimmed a few pixels on each side.
			// Example: Width 200 and a 24-pixel-wide left image give X 27 and width 200 - 56 =
			// 144.
			Rectangle srcRect = new Rectangle(LeftBtnSet.Width + 3, 0, this.Width - (LeftBtnSet.Width * 2 + 8), SclBarImage.Height);
			BarImage = new MnImageLine(
					SclBarImage,
					new Size ((SclBarImage.Width-2)/3, SclBarImage.Height),
						srcRect,
						MnImageLine.DrawDirection.Horizon
				);
			BarImage.LinePaint(e);

			// The thumb image is rebuilt only when the thumb has a width, but the LinePaint call
			// below runs unconditionally.
			if (this.ScrollBoxRect.Width > 0)
			{
				DrawBox(ScrollBoxRect, e.Graphics);
			}
			BoxImage.LinePaint(e);

			base.OnPaint(e);
		}
		#endregion
		#region 制御動作の記述（マウスでの操作が行われた時の処理）***************************************
		#region マウスが押下された時の処理
		/// <summary>マウスが押下された時の処理
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
		{
			this.OnMouseAttach(new System.EventArgs());
			// Hit-test order: a press on the thumb starts a drag; otherwise a press on the track
			// left or right of the thumb, between the buttons, starts repeated paging.
			if (ScrollBoxRect.Contains(e.X, e.Y))
			{
				this.MouseDownF = true;
				this.DownX = e.X;
			}

			else if (e.X < this.ScrollBoxRect.X && e.X > LeftBtn.Width)	//計算
			{
				TimerDownF = true;
				this.DownX = e.X;
				ScrollTimer.Start();
			}

			else if (e.X > this.ScrollBoxRect.Right && e.X < RightBtn.Left)//計算
			{
				TimerDownF = true;
				this.DownX = e.X;
				this.ScrollTimer.Start();
			}

			base.OnMouseDown(e);
		}
		#endregion
		#region マウスが移動した時の処理
		/// <summary>マウスが移動した時の処理
		/// 描画イベントの起動、座標変化イベントの起動処理も行う
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
		{
			// Dragging moves by the difference from the last X, then clamps to MoveRangeRect.
			// Because Right is Left + moveRange, the thumb cannot pass the right button.
			if (this.MouseDownF && ScrollBoxRect.Width > 0)
			{
				int move = e.X - this.DownX;
				this.ScrollBoxRect.Offset(move, 0);
				if (this.ScrollBoxRect.X < this.MoveRangeRect.Left)
				{
					ScrollBoxRect.X = this.MoveRangeRect.Left;
				}
				else if (this.ScrollBoxRect.X > this.MoveRangeRect.Right)
				{
					ScrollBoxRect.X = this.MoveRangeRect.Right;
				}
				// Storing the current X makes each move incremental, so the thumb stays under the
				// cursor.
				this.DownX = e.X;

				// The position is derived back from the clamped thumb before listeners are
				// notified and the control repaints.
				CulcDrawStartPointX();
				Invalidate();

				if (this.HScrollChangeEvent != null)
				{
					HScrollChangeEventArgs p = new HScrollChangeEventArgs(this.DrawStartPointX);
					this.HScrollChangeEvent(this, p);
				}
			}
			base.OnMouseMove(e);
		}
		#endregion
		#region マウスが開放された時の処理
		/// <summary>
		/// マウスが開放された時の処理
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
		{
			// Ends any drag or timed paging.
			MouseDownF = false;
			this.ScrollTimer.Stop();
			// A release on the track adds one page move. A short click that ends before the first
			// tick pages only here.
			if (!(ScrollBoxRect.Contains(e.X, e.Y)))
			{
				if (e.X < ScrollBoxRect.X && e.X > LeftBtn.Width)
				{
					MoveDrawPoint(HScrollID.PageLeft);
				}
				else if (e.X > ScrollBoxRect.Right && e.X < RightBtn.Left)
				{
					MoveDrawPoint(HScrollID.PageRight);
				}
			}
			base.OnMouseUp(e);
		}
		#endregion
		#region ボタン制御時の処理
		/// <summary>
		/// ボタン入力に対して、スクロールバーを移動させる
		/// </summary>
		/// <param name="id"></param>
		public void MoveDrawPoint(HScrollID id)
		{
			switch (id)
			{
				case HScrollID.PageLeft:
					// ページLeftが押されたここから-Widthの位置にずらす
					SetDrawPointX(DrawStartPointX - this.Width);
					break;
				case HScrollID.PageRight:
					// ページRightが押されたここから+Widthの位置にずらす
					SetDrawPointX(DrawStartPointX + this.Width);
					break;
				case HScrollID.SmallLeft:
					SetDrawPointX(DrawStartPointX - this.SmallChange);
					break;
				case HScrollID.SmallRight:
					SetDrawPointX(DrawStartPointX + this.SmallChange);
					break;
			}
		}
		/// <summary>
		/// ボタン入力に対して、スクロールバーを移動させる
		/// </summary>
		/// <param name="leftPoint"></param>
		private void SetDrawPointX(int leftPoint)
		{
			this.DrawStartPointX = leftPoint;
			// The upper clamp runs before the lower one, so when Maximum is below Width the result
			// is 0. Example: with Maximum 400 and Width 200, 350 becomes 200 and -30 becomes 0.
			if (this.DrawStartPointX > this.Maximum - this.Width)
			{
				this.DrawStartPointX = this.Maximum - this.Width;
			}
			if (this.DrawStartPointX < 0)
			{
				this.DrawStartPointX = 0;
			}

			// The thumb is placed from the new position, and listeners are notified even when the
			// clamped value did not change.
			this.CalucBoxLocation();
			if (this.HScrollChangeEvent != null)
			{
				HScrollChangeEventArgs c = new HScrollChangeEventArgs(this.DrawStartPointX);
				this.HScrollChangeEvent(this, c);
			}
			Invalidate();
		}
		/// <summary>
		/// 指定の矩形が表示範囲をはみ出た時、表示範囲に納める計算を行い
		/// スクロールバーのパーツを移動させる
		/// </summary>
		/// <param name="showrect">表示させるオブジェクトの矩形</param>
		/// <remarks>
		/// 指定矩形外で何かのイベントがはっせいしたときに呼び出す処理
		/// 乗っていなければ、指定位置に移動する
		/// 中央に表示は行わない
		/// </remarks>
		public void ScrollShowRect(Rectangle showrect)
		{
			// Scrolls just enough to show the rectangle, in content units. A left edge before the
			// view aligns to the left; a right edge past the view aligns to the right; a rectangle
			// already inside leaves the view unchanged. Example: view 100..300 and rectangle
			// 280..320 call SetDrawPointX(120).
			int leftRange = showrect.Left;
			int rightRange = showrect.Right;

			int drawLeft = this.DrawStartPointX;
			int drawRight = this.DrawStartPointX + this.Width;
			if (leftRange < drawLeft)
			{
				SetDrawPointX(leftRange);
				return;
			}
			else if (leftRange >= drawLeft)
			{
				if (leftRange > drawRight)
				{
					SetDrawPointX(rightRange - this.Width);
				}
				else if (rightRange <= drawRight)
				{
					return;
				}
				else if (rightRange > drawRight)
				{
					SetDrawPointX(rightRange - this.Width);
				}
			}
		}
		/// <summary>
		/// リサイズ、制御の再配置を行う
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			this.SuspendLayout();
			// A resize changes the thumb size and the right button position, so the layout is
			// recalculated before repainting.
			CalucPartsSize();
			Invalidate();
			this.ResumeLayout();
			base.OnResize(e);
		}
		#endregion
		#region 各ボタン押下時の処理
		/// <summary>
		/// LeftBtn_Click	各ボタン押下時の処理
		/// </summary>
		private void LeftBtn_MnButtonClickEvent(object sender, System.EventArgs e)
		{
			this.MoveDrawPoint(HScrollID.SmallLeft);
		}
		/// <summary>
		/// RightBtn_Click	各ボタン押下時の処理
		/// </summary>
		/// 
		private void RightBtn_MnButtonClickEvent(object sender, System.EventArgs e)
		{
			this.MoveDrawPoint(HScrollID.SmallRight);
		}
		#endregion 各ボタン押下時の処理
		#endregion
		#region プロパティ
		/// <summary>
		/// 横スクロールバーのカラー
		/// </summary>
		private Color PBarColor;
		public Color BarColor
		{
			get
			{
				return PBarColor;
			}
			set
			{
				PBarColor = value;
				Invalidate();
			}
		}
		#region プロパティの変数
		private int maximum;
		/// <summary>
		/// The total content width, in the same units as Width and DrawStartPointX; setting it
		/// recalculates the thumb and repaints.
		/// </summary>
		public int Maximum
		{
			set
			{
				maximum = value;
				CalucPartsSize();
				Invalidate();
			}
			get
			{
				return maximum;
			}
		}
		#endregion
		private Image leftBtnSet;
		/// <summary>
		/// スクロールバー、左ボタンの画像セット
		/// </summary>
		public Image LeftBtnSet
		{
			get
			{
				return leftBtnSet;
			}
			set
			{
				leftBtnSet = value;
				//ボタン生成
				//スクロールボタン
				int pnum = LeftBtnSet.Height / 5;
				int widths = LeftBtnSet.Width;

				if (LeftBtn != null)
				{
					LeftBtn.Size = new Size(widths, pnum);//処理少量に値計算
					LeftBtn.Location = new Point(0, 0);
					LeftBtn.NormalImage = MnPaintLib.CreateClipImage(LeftBtnSet, 0, 0, widths, pnum);
					LeftBtn.PushImage = MnPaintLib.CreateClipImage(LeftBtnSet, 0, pnum, widths, pnum);
					LeftBtn.HoverImage = MnPaintLib.CreateClipImage(LeftBtnSet, 0, pnum * 2, widths, pnum);        
					LeftBtn.HighImage = MnPaintLib.CreateClipImage(LeftBtnSet, 0, pnum * 3, widths, pnum);
					LeftBtn.HoverImage = MnPaintLib.CreateClipImage(LeftBtnSet, 0, pnum * 4, widths, pnum);
					LeftBtn.DisableImage = MnPaintLib.CreateClipImage(LeftBtnSet, 0, pnum * 4, widths, pnum);//disabled
				}
			}
		}
		private Image rightBtnSet;
		/// <summary>
		/// スクロールバー、右ボタンの画像セット
		/// </summary>
		public Image RightBtnSet
		{
			get
			{
				return rightBtnSet;
			}
			set
			{
				rightBtnSet = value;
				int pnum = RightBtnSet.Height / 5;
				int widths = RightBtnSet.Width;

				if (RightBtn != null)
				{
					RightBtn.Size = new Size(widths, pnum);//処理少量に値計算
					// Placed at the right edge here; CalucPartsSize later moves it to Width -
					// RightBtn.Width - 1.
					RightBtn.Location = new Point(this.Width - widths, 0);
					RightBtn.NormalImage = MnPaintLib.CreateClipImage(RightBtnSet, 0, 0, widths, pnum);
					RightBtn.PushImage = MnPaintLib.CreateClipImage(RightBtnSet, 0, pnum, widths, pnum);
					RightBtn.HoverImage = MnPaintLib.CreateClipImage(RightBtnSet, 0, pnum * 2, widths, pnum);        
					RightBtn.HighImage = MnPaintLib.CreateClipImage(RightBtnSet, 0, pnum * 3, widths, pnum);
					RightBtn.HoverImage = MnPaintLib.CreateClipImage(RightBtnSet, 0, pnum * 4, widths, pnum);
					RightBtn.DisableImage = MnPaintLib.CreateClipImage(RightBtnSet, 0, pnum * 4, widths, pnum);//disabled
				}
			}
		}
		private Image sclBarImage;
		/// <summary>
		/// スクロールバー背景画像
		/// </summary>
		public Image SclBarImage
		{
			get
			{
				return sclBarImage;
			}
			set
			{
				// Stored without relayout or repaint, so it takes effect at the next paint.
				sclBarImage = value;
			}
		}
		private Image sclBoxImage;
		/// <summary>
		/// スクロールBOX画像
		/// </summary>
		public Image SclBoxImage
		{
			get
			{
				return sclBoxImage;
			}
			set
			{
				sclBoxImage = value;
			}
		}
		private int smallChange;
		/// <summary>
		/// The content-unit step for the arrow buttons; the constructor sets it to 5.
		/// </summary>
		public int SmallChange
		{
			get
			{
				return smallChange;
			}
			set
			{
				smallChange = value;
			}
		}
		#endregion プロパティ
		#endregion
	}
	#endregion MnHScrollBar
}
