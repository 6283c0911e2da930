/*
 * Draws a horizontal scrollbar made of image-based left and right MnButton arrows, a tiled track,
 * a scroll box and a one-pixel border. It turns a content width (Maximum) and the visible width
 * (the control's Width) into a view offset, DrawStartPointX, kept between 0 and Maximum minus
 * Width. CalucPartsSize sizes the box in proportion to Width/Maximum and places it from the
 * offset; it runs on every resize and every Maximum change, and raises BarSizeChange when the box
 * width changes. The arrow buttons step the offset by SmallChange, pressing the track pages by one
 * Width with timer repeat, and dragging the box maps its position back to an offset. Offset
 * changes are reported through HScrollChange with the new DrawStartPointX.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Resources;
using NordaLio.MusicServer.Appli.MCIcfSetting.MnControl.Lib;

namespace NordaLio.MusicServer.Appli.MCIcfSetting.MnControl
{
	/// <summary>
	/// 横スクロールバー表示のためのコントロールです。
	/// </summary>
	public class MnHScrollBar : System.Windows.Forms.Control
	{
		#region コンポーネント デザイナ変数
		/// <summary>
		/// Hidden picture boxes that carry the default images loaded from resources; the
		/// constructor copies their images into the image properties.
		/// </summary>
		private System.Windows.Forms.PictureBox leftBtnImageData;
		private System.Windows.Forms.PictureBox rightBtnImageData;
		private System.Windows.Forms.PictureBox sclBarimageData;
		private System.Windows.Forms.PictureBox sclBoxImageData;
		#endregion

		#region 定数
		/// <summary>
		/// Delay in ms before a held track press starts repeating.
		/// </summary>
		private const int ScrollStartInterval = 1000;
		/// <summary>
		/// Repeat period in ms; the constructor also uses this value as the default control width
		/// of 200 pixels.
		/// </summary>
		private const int ScrollInterval = 200;
		#endregion

		#region イベント
		/// <summary>
		/// スクロール位置が変更されたことを通知するイベントデリゲートです。
		/// </summary>
		public delegate void HScrollChangeEventHandler(object sender, HScrollChangeEventArgs e);
		/// <summary>
		/// バーの幅が変更されたことを通知するイベントデリゲートです。
		/// </summary>
		public delegate void BarSizeChangeEventHandler(object sender, BarSizeChangeEventArgs e);
		#endregion

		#region イベント通知引数
		/// <summary>
		/// HScrollChangeイベント引数クラスです。
		/// </summary>
		public class HScrollChangeEventArgs : EventArgs
		{
			/// <summary>
			/// イベントが通知された時の描画開始X座標です。
			/// </summary>
			public int StartPointX;

			/// <summary>
			/// HScrollChangeイベント引数のコンストラクタです。
			/// </summary>
			/// <param name="startp">描画開始X座標値。</param>
			public HScrollChangeEventArgs(int startp)
			{
				StartPointX = startp;
			}
		}
		/// <summary>
		/// BarSizeChangeイベント引数クラスです。
		/// </summary>
		public class BarSizeChangeEventArgs : EventArgs
		{
			//バーの幅
			private int barWidth;

			/// <summary>
			/// BarSizeChangeイベント引数のコンストラクタです。
			/// </summary>
			/// <param name="width">バーの幅。</param>
			public BarSizeChangeEventArgs(int width)
			{
				this.BarWidth = width;
			}

			/// <summary>
			/// バーの横幅の取得、設定のプロパティです。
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
		}
		#endregion

		#region enum
		/// <summary>
		/// HScorll移動種別の列挙型です。
		/// </summary>
		public enum HScrollID : int
		{
			/// <summary>
			/// ほんの少し左へ移動
			/// </summary>
			SmallLeft,
			/// <summary>
			/// ほんの少し右へ均動
			/// </summary>
			SmallRight,
			/// <summary>
			/// 表示画面１ページ分左へ移動
			/// </summary>
			PageLeft,
			/// <summary>
			/// 表示画面１ページ分右へ移動
			/// </summary>
			PageRight
		}
		#endregion

		#region イベントハンドラ
		/// <summary>
		/// スクロール変更イベントが発生した場合に通知されるイベントハンドラです。
		/// </summary>
		public event HScrollChangeEventHandler HScrollChange;
		#endregion

		#region メンバ
		//バーの色
		private System.Drawing.Color PBarColor;

		//左ボタン画像
		private Image leftBtnSet;
		//右ボタン画像
		private Image rightBtnSet;
		//バーの画像
		private Image sclBarImage;
		//スクロールボックス画像
		private Image sclBoxImage;
		//左右の矢印を押した時の移動ピクセル数
		private int smallChange;
		//コントロールの最大可変サイズ
		private int maximum;

		//左右ボタン
		private MnButton RightBtn;
		private MnButton LeftBtn;

		//スクロールボックスの大きさ
		private Rectangle ScrollBoxRect;
		//スクロールボックスの移動可能領域
		private Rectangle MoveRangeRect;
		//描画開始位置
		private int DrawStartPointX;

		//------マウスイベント用------//
		//マウスボタンをクリックしたかどうか
		private Boolean MouseDownF;
		//クリックした時のマウスｘ座標
		private int DownX;

		//------ボタン押下時用------//
		//タイマー用
		private Timer ScrollTimer;
		//ボタンが押されたかどうか
		private Boolean TimerDownF;
		#endregion

		#region .ctor
		/// <summary>
		/// 横スクロールバーコントロールの.ctorです。
		/// </summary>
		public MnHScrollBar()
		{
			// InitializeComponent must run first, because the image properties below read the
			// hidden picture boxes it creates.
			InitializeComponent();

			// Sets up user painting with double buffering and a transparent background; OnPaint
			// skips the track image until BackColor is set to a non-transparent color.
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(ControlStyles.UserPaint, true);
			this.SetStyle(ControlStyles.DoubleBuffer, true);
			this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			this.BackColor = Color.Transparent;

			//左ボタン
			LeftBtn = new MnButton();
			// A click and the hold event both step left by SmallChange; StartTime and IntervalTime
			// get the same 1000 and 200 ms values as the track's own timer.
			LeftBtn.MnButtonClickEvent +=new EventHandler(LeftBtn_MnButtonClickEvent);
			LeftBtn.MnButtonDownHoldEvent +=new EventHandler(LeftBtn_MnButtonClickEvent);
			LeftBtn.StartTime = ScrollStartInterval;
			LeftBtn.IntervalTime = ScrollInterval;
            LeftBtn.TabStop = false;
			this.Controls.Add(LeftBtn);

			//右ボタン
			RightBtn = new MnButton();
			RightBtn.MnButtonClickEvent+=new EventHandler(RightBtn_MnButtonClickEvent);
			RightBtn.MnButtonDownHoldEvent +=new EventHandler(RightBtn_MnButtonClickEvent);
			RightBtn.StartTime = ScrollStartInterval;
			RightBtn.IntervalTime = ScrollInterval;
            RightBtn.TabStop = false;
			this.Controls.Add(RightBtn);

			//デフォルトのデータ取得
			this.LeftBtnSet  = leftBtnImageData.Image;
			this.RightBtnSet = rightBtnImageData.Image;
			this.SclBarImage = sclBarimageData.Image;
			this.SclBoxImage = sclBoxImageData.Image;
			
			//デフォルトのコントロールサイズ
			this.Width = ScrollInterval;

			//デフォルトの最大値を設定
			this.Maximum = 400;
		
			//デフォルトの左右ボタンの移動幅設定
			this.SmallChange = 5;
			
			//タイマーの設定
			setScrollTimer();
		}

		#endregion

		#region Designer
		/// <summary>
		/// Designer で設定した値を設定します。
		/// このメソッドの内容はコード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MnHScrollBar));
			this.leftBtnImageData = new System.Windows.Forms.PictureBox();
			this.rightBtnImageData = new System.Windows.Forms.PictureBox();
			this.sclBarimageData = new System.Windows.Forms.PictureBox();
			this.sclBoxImageData = new System.Windows.Forms.PictureBox();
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
			this.sclBoxImageData.Image = ((System.Drawing.Image)(resources.GetObject("sclBoxImageData.Image")));
			this.sclBoxImageData.Location = new System.Drawing.Point(443, 17);
			this.sclBoxImageData.Name = "sclBoxImageData";
			this.sclBoxImageData.Size = new System.Drawing.Size(17, 16);
			this.sclBoxImageData.TabIndex = 0;
			this.sclBoxImageData.TabStop = false;
			this.sclBoxImageData.Visible = false;
		}
		#endregion

		#region private method
		/// <summary>
		/// タイマーのデフォルトの設定を行います。
		/// </summary>
		private void setScrollTimer()
		{
			// The timer starts stopped, with the 1000 ms first delay; OnMouseDown starts it for a
			// track press and OnMouseUp stops it.
			ScrollTimer = new Timer();
			ScrollTimer.Tick+=new EventHandler(scrollTimerTick);
			ScrollTimer.Interval = ScrollStartInterval;
			ScrollTimer.Stop();
		}

		/// <summary>
		/// タイマー実行時のメソッドです。
		/// </summary>
		/// <param name="sender">通知元オブジェクト。</param>
		/// <param name="e">通知イベント引数。</param>
		private void scrollTimerTick(object sender, System.EventArgs e)
		{
			// From this tick on, the timer fires every 200 ms.
			ScrollTimer.Interval = ScrollInterval;			
			if(TimerDownF )
			{
				// Keeps paging toward the pressed point while it lies in the track on the far side
				// of the box. Once the box reaches or covers that point, the flag is cleared and
				// later ticks do nothing until the next press.
				if((DownX < ScrollBoxRect.X) && (DownX > LeftBtn.Width))
				{
					MoveDrawPoint(HScrollID.PageLeft );
				}
				else if((DownX > ScrollBoxRect.Right)&& (DownX < RightBtn.Left))
				{
					MoveDrawPoint(HScrollID.PageRight);
				}
				else
				{
					TimerDownF = false;
				}
			}			
		}
		
		/// <summary>
		/// ボタンサイズ、スクロールボックスサイズ、描画開始ポイントを設定します。
		/// </summary>
		private void CalucPartsSize()
		{
			// Returns until the arrow buttons exist, so earlier resizes are ignored.
			if(LeftBtn == null)
			{
				return;
			}
			//スクロールバー描画サイズの計算
			int WorkWidth;
			int MoveWidth;
			int MoveWorkPointX;
			// The old box width and offset are kept so the code below can decide whether
			// BarSizeChange and HScrollChange must be raised.
			int baseWidth = ScrollBoxRect.Width;
			int baseStartX = DrawStartPointX;
			
			//デフォルトの位置を設定
			LeftBtn.Location = new Point(0,0);
			RightBtn.Location = new Point(this.Width -RightBtn.Width, 0);
			
			// When everything fits (Width >= Maximum) there is no box, and the offset is reset to
			// 0.
			if( this.Width >= Maximum)
			{
				MoveWidth = 0;
				DrawStartPointX = 0;
			}
			else
			{
				// Box width is the track width scaled by Width/Maximum, with 2 pixels as the
				// minimum. For example, Width 200, 20-pixel buttons and Maximum 400 give a
				// 160-pixel track and an 80-pixel box.
				WorkWidth = this.Width - LeftBtn.Width - RightBtn.Width;
				MoveWidth = (WorkWidth * this.Width) / Maximum;
				if(MoveWidth <= 1)
				{
					MoveWidth = 2;
				}
			}
			ScrollBoxRect = new Rectangle(LeftBtn.Width, 0, MoveWidth, this.Height);
			
			if(MoveWidth > 0)
			{
				WorkWidth = this.Width - LeftBtn.Width - RightBtn.Width;
				MoveWorkPointX = WorkWidth - MoveWidth;
				// The offset is clamped to Maximum - Width (at most 200 in that example), since
				// the control may have grown or Maximum shrunk.
				if(DrawStartPointX > (Maximum - this.Width))
				{
					DrawStartPointX = Maximum - this.Width;
				}
				// Maps the offset onto the box's free travel: with 80 pixels of travel and an
				// offset of 100 out of 200, the box moves 40 pixels, to x 60.
				int OffsetPointX = MoveWorkPointX * DrawStartPointX / (Maximum - this.Width);
				ScrollBoxRect.Offset(new Point(OffsetPointX, 0));
				// MoveRangeRect spans the box's allowed left-edge positions, from LeftBtn.Width to
				// LeftBtn.Width plus the free travel.
				MoveRangeRect = new Rectangle(LeftBtn.Width,0,MoveWorkPointX,this.Height);
			}
			if(baseWidth != MoveWidth)
			{
				OnBarSizeChange(new BarSizeChangeEventArgs(MoveWidth));
			}
			if((baseStartX != DrawStartPointX) && (HScrollChange != null))
			{
				HScrollChange(this, new HScrollChangeEventArgs(DrawStartPointX));
			}
		
		}
		/// <summary>
		/// スクロールボックスの位置を設定します。
		/// </summary>
		private void CalucBoxLocation()
		{
			// Only places the box when it exists; its width stays as CalucPartsSize set it.
			if(ScrollBoxRect.Width > 0)
			{
				int WorkBoxMaxWidth = this.Width - LeftBtn.Width - RightBtn.Width;
				int WorkMoveMax = WorkBoxMaxWidth - ScrollBoxRect.Width;
				int MoveWorkWidth;
				if(Maximum > this.Width )
				{
					// Uses the same offset-to-box mapping as CalucPartsSize; with no overflow, the
					// box sits at the left end.
					MoveWorkWidth = WorkMoveMax * DrawStartPointX / (Maximum - this.Width);
				}
				else
				{
					MoveWorkWidth = 0;
				}
				ScrollBoxRect.X = LeftBtn.Width;
				ScrollBoxRect.Offset(MoveWorkWidth,0);
			}
		}

		/// <summary>
		/// スクロールボックスの位置を計算して描画開始位置を設定します。
		/// </summary>
		private void CulcDrawStartPointX()
		{
			// Without overflow, the offset is always 0.
			if(Maximum - this.Width <= 0)
			{
				DrawStartPointX = 0;
				return;
			}
			int WorkBoxMaxWidth = this.Width - LeftBtn.Width - RightBtn.Width;
			int WorkMoveMax = WorkBoxMaxWidth - ScrollBoxRect.Width;
			// This is the inverse of the box placement. With the box at x 60, 20-pixel buttons,
			// 200 of overflow and 80 of travel, the result is (60-20)*200/80 = 100.
			DrawStartPointX = (ScrollBoxRect.X - LeftBtn.Width )*(Maximum - this.Width) / WorkMoveMax;
		}

		/// <summary>
		/// スクロールボックスを描画します。
		/// </summary>
		/// <param name="drawRect">スクロールボックス矩形</param>
		/// <param name="gc">グラフィックコンテキスト</param>
		private void DrawBox(Rectangle drawRect, Graphics gc)
		{
			// Fills the box with a 5-pixel-wide slice of SclBoxImage starting at x 6 and spanning
			// the full control height, tiled across the box with every other tile mirrored.
			Image img = MnPaintLib.CreateClipImage(SclBoxImage, 6, 0, 5, Height);
			TextureBrush tb = new TextureBrush(img,WrapMode.TileFlipX);
			gc.FillRectangle(tb, ScrollBoxRect);		
		}
		#endregion

		#region protected method
		/// <summary>
		/// Paintイベントハンドラです。
		/// </summary>
		/// <param name="e">Paint イベント引数。</param>
		protected override void OnPaint(PaintEventArgs e)
		{
			//スクロールバーの描画
			if(this.BackColor != Color.Transparent)
			{
				// The track background is drawn only when BackColor is not transparent, from a
				// 10-pixel-wide slice of SclBarImage tiled between the buttons.
				Image img = MnPaintLib.CreateClipImage(SclBarImage,0,0,10,Height);
				TextureBrush tb = new TextureBrush(img,WrapMode.TileFlipX);

				Rectangle r = new Rectangle( LeftBtn.Width , 0, this.Width-LeftBtn.Width-RightBtn.Width, this.Height);

				// Shifts the texture origin to the track's left edge so the tiles start there
				// rather than at the control's origin.
				tb.TranslateTransform( (float)(r.X % img.Width), (float) ( r.Y % img.Height));
				e.Graphics.FillRectangle(tb, r);
			}
			
			//スクロールボックスの描画
			if(ScrollBoxRect.Width > 0)
			{
				DrawBox(ScrollBoxRect, e.Graphics);
			}

			//枠の描画
			Pen p = new Pen(this.BarColor, 1);
			// Draws a closed outline through the four corners, using Width-1 and Height-1 so the
			// right and bottom edges stay inside the client area.
			Point[] Pts = {
						  new Point(0,0), new Point(0,this.Height - 1),
                          new Point(this.Width - 1, this.Height - 1),
						  new Point(this.Width - 1, 0),new Point(0,0)}; 
			e.Graphics.DrawLines(p,Pts);
          
            base.OnPaint(e);
		}
		
		/// <summary>
		/// MouseDownイベントハンドラです。
		/// </summary>
		/// <param name="e">MouseDown イベント引数。</param>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			// A press on the box starts a drag; a press in the track to its left or right records
			// the point and starts the page-repeat timer. Presses elsewhere change nothing here.
			if(ScrollBoxRect.Contains(e.X, e.Y))
			{
				MouseDownF = true;
				DownX = e.X;
			}
			else if((e.X < ScrollBoxRect.X) && (e.X > LeftBtn.Width))
			{
				TimerDownF = true;
				DownX = e.X;
				ScrollTimer.Start();
			}
			else if((e.X > ScrollBoxRect.Right)&& (e.X < RightBtn.Left))
			{
				TimerDownF = true;
				DownX = e.X;
				ScrollTimer.Start();
			}	
			
			base.OnMouseDown (e);
		}
		/// <summary>
		/// MouseMoveイベントハンドラです。
		/// </summary>
		/// <param name="e">MouseMove イベント引数。</param>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			//スクロール通知
			if(MouseDownF && (ScrollBoxRect.Width > 0))
			{
					// The box follows the mouse by the distance since the last move and is clamped
					// to MoveRangeRect; the offset is then recomputed from its new position. DownX
					// is updated so each move uses only its own delta.
					int MoveXv = e.X - DownX;
					ScrollBoxRect.Offset(MoveXv, 0);
					if(ScrollBoxRect.X < MoveRangeRect.Left)
					{
						ScrollBoxRect.X = MoveRangeRect.Left;
					}
					else if(ScrollBoxRect.X > MoveRangeRect.Right)
					{
						ScrollBoxRect.X = MoveRangeRect.Right;
					}
					DownX = e.X;
					CulcDrawStartPointX();
					Invalidate();
				// Raised on every move during a drag, even when clamping left the box where it
				// was.
				if(HScrollChange != null)
				{
					HScrollChangeEventArgs hs = new HScrollChangeEventArgs(DrawStartPointX);
					HScrollChange(this, hs);
				}
			}
			base.OnMouseMove (e);
		}

		/// <summary>
		/// MouseUpイベントハンドラです。
		/// </summary>
		/// <param name="e">MouseUp イベント引数。</param>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			// Releasing ends a drag and the repeat; a release in the track outside the box pages
			// once more toward the release point, so a plain click pages once.
			MouseDownF = false;
			ScrollTimer.Stop();
			if(!ScrollBoxRect.Contains(e.X, e.Y))
			{
				if((e.X < ScrollBoxRect.X) && (e.X > LeftBtn.Width))
				{
					MoveDrawPoint(HScrollID.PageLeft );
				}
				else if((e.X > ScrollBoxRect.Right)&& (e.X < RightBtn.Left))
				{
					MoveDrawPoint(HScrollID.PageRight);
				}
			}	
			
			base.OnMouseUp (e);
		}
		#endregion	
		
      	#region public method
		
		/// <summary>
		/// 描画位置を移動します。
		/// </summary>
		/// <param name="id"></param>
		public void MoveDrawPoint(HScrollID id)
		{
			switch (id)
			{
				case HScrollID.PageLeft:
					// Pages move by one full Width and small steps by SmallChange; SetDrawPointX
					// clamps the result.
					SetDrawPointX(DrawStartPointX - Width);
					break;
				case HScrollID.PageRight:
					SetDrawPointX(DrawStartPointX + Width);
					break;
				case HScrollID.SmallLeft:
					SetDrawPointX(DrawStartPointX - SmallChange);
					break;
				case HScrollID.SmallRight:
					SetDrawPointX(DrawStartPointX + SmallChange);
					break;
			}
		}
		


		/// <summary>
		/// 指定された表示開始座標からのサイズで表示されるように表示位置を移動します。
		/// </summary>
		/// <param name="leftPoint"></param>
		private void SetDrawPointX(int leftPoint)
		{
			// Clamps the offset to 0..Maximum-Width, checking the upper bound first so a negative
			// upper bound (no overflow) ends at 0. For example, Maximum 400, Width 200 and a
			// request of 250 give 200.
			DrawStartPointX = leftPoint;
			if(DrawStartPointX > (Maximum-this.Width) )
			{
				DrawStartPointX = Maximum-this.Width;
			}
			if(DrawStartPointX < 0)
			{
				DrawStartPointX = 0;
			}
			// Places the box, raises HScrollChange even if the clamped offset did not change, and
			// repaints.
			CalucBoxLocation();
			if(HScrollChange != null)
			{
				HScrollChangeEventArgs hs = new HScrollChangeEventArgs(DrawStartPointX);
				HScrollChange(this, hs);
			}
			Invalidate();		
		}
	
		/// <summary>
		/// 指定された矩形領域が画面内に表示されるように移動します。
		/// </summary>
		/// <param name="showrect"></param>
		public void ScrollShowRect(Rectangle showrect)
		{
			// Brings a content rectangle into view. A rectangle starting left of the view is
			// aligned to the view's left edge, one reaching past the right edge is aligned to the
			// right edge, and one already inside causes no move. For example, view 100..300 and
			// rectangle 280..340 scroll the offset to 140.
			int ChkLPoint = showrect.Left;
			int ChkRPoint = showrect.Right;
			int MyLPoint = DrawStartPointX;
			int MyRPoint = DrawStartPointX + Width;
			if(ChkLPoint < MyLPoint)
			{
				SetDrawPointX(ChkLPoint);
			}
			else if(ChkLPoint >= MyLPoint)
			{
				if(ChkLPoint >MyRPoint)
				{
					SetDrawPointX(ChkRPoint - Width);
				}
				else
				{
					if(ChkRPoint <= MyRPoint)
					{
						//表示範囲内
					}
					else if(ChkRPoint >MyRPoint)
					{
						SetDrawPointX(ChkRPoint - Width);
					}
				}

			}
		}

		/// <summary>
		/// ResizeEventハンドラです。
		/// </summary>
		/// <param name="e">Resize イベント引数。</param>
		protected override void OnResize(EventArgs e)
		{
			// Resizing recomputes the box size and offset, which may raise BarSizeChange and
			// HScrollChange.
			CalucPartsSize();
			Invalidate();
			base.OnResize (e);
		}
		#endregion
		
		#region イベント・ハンドラ
		/// <summary>
		/// MnButtonClickEventイベントハンドラです。
		/// </summary>
		/// <param name="sender">通知元オブジェクト。</param>
		/// <param name="e">MnButtonClickEvent イベント引数。</param>
		private void LeftBtn_MnButtonClickEvent(object sender, EventArgs e)
		{
			// Each click or hold repeat steps left by SmallChange.
			MoveDrawPoint(HScrollID.SmallLeft );
		}
		/// <summary>
		/// MnButtonClickEventイベントハンドラです。
		/// </summary>
		/// <param name="sender">通知元オブジェクト。</param>
		/// <param name="e">MnButtonClickEvent イベント引数。</param>
		private void RightBtn_MnButtonClickEvent(object sender, EventArgs e)
		{
			MoveDrawPoint(HScrollID.SmallRight);
		}
		#endregion
		
		#region public プロパティ
		/// <summary>
		/// バーの色の取得、設定プロパティです。
		/// </summary>
		public System.Drawing.Color BarColor
		{
			get
			{
				return PBarColor;
			}
			set
			{
				PBarColor = value;
				// OnPaint uses this as the border color, so the control repaints.
				this.Invalidate();
			}
		}

		/// <summary>
		/// このコンポーネントの最大スクロールサイズの取得、設定のプロパティです。
		/// </summary>
		public int Maximum
		{
			get
			{
				return maximum;
			}
			set
			{
				maximum = value;
				// A new Maximum immediately resizes the box and may clamp the offset.
				CalucPartsSize();
				this.Invalidate();
			}
		}

		/// <summary>
		/// 左ボタン画像群の取得、設定のプロパティです。
		/// </summary>
		public Image LeftBtnSet
		{
			get
			{
				return leftBtnSet;
			}
			set
			{
				leftBtnSet	= value;
				// The image is a vertical strip of five equal-height frames; for example, a 20x100
				// image gives a 20x20 button and frames at y 0, 20, 40, 60 and 80.
				int height	= LeftBtnSet.Height / 5;
				int width	= LeftBtnSet.Width;
				// During construction this runs after the button exists, so the button receives
				// its size and state images.
				if(LeftBtn !=null)
				{
					LeftBtn.Size = new Size(width,height);
					LeftBtn.Location = new Point(0,0);
					LeftBtn.NormalImage = MnPaintLib.CreateClipImage(LeftBtnSet,0,0,width,height);
					LeftBtn.PushImage = MnPaintLib.CreateClipImage(LeftBtnSet,0,height,width,height);
					LeftBtn.HoverImage = MnPaintLib.CreateClipImage(LeftBtnSet,0,height*2,width,height);
					LeftBtn.HighImage = MnPaintLib.CreateClipImage(LeftBtnSet,0,height*3,width,height);
					LeftBtn.HoverImage = MnPaintLib.CreateClipImage(LeftBtnSet,0,height*4,width,height);
					LeftBtn.DisableImage = MnPaintLib.CreateClipImage(LeftBtnSet,0,height*4,width,height);
				}
			}
		}

		/// <summary>
		/// 右ボタン画像群の取得、設定のプロパティです。
		/// </summary>
		public Image RightBtnSet
		{
			get
			{
				return rightBtnSet;
			}
			set
			{
				rightBtnSet			= value;
				int height			= RightBtnSet.Height / 5;
				int width			= RightBtnSet.Width;
				if(RightBtn !=null)
				{
					RightBtn.Size = new Size(width,height);
					// The right button is pinned to the control's right edge at its current width.
					RightBtn.Location = new Point(this.Width-width,0);
					RightBtn.NormalImage = MnPaintLib.CreateClipImage(RightBtnSet,0,0,width,height);
					RightBtn.PushImage = MnPaintLib.CreateClipImage(RightBtnSet,0,height,width,height);
					RightBtn.HoverImage = MnPaintLib.CreateClipImage(RightBtnSet,0,height*2,width,height);
					RightBtn.HighImage = MnPaintLib.CreateClipImage(RightBtnSet,0,height*3,width,height);
					RightBtn.HoverImage = MnPaintLib.CreateClipImage(RightBtnSet,0,height*4,width,height);
					RightBtn.DisableImage = MnPaintLib.CreateClipImage(RightBtnSet,0,height*4,width,height);
				}
			}
		}

		/// <summary>
		/// バー画像の取得、設定のプロパティです。
		/// </summary>
		public Image SclBarImage
		{
			get
			{
				return sclBarImage;
			}
			set
			{
				// Stored only; the next paint uses it.
				sclBarImage = value;
			}
		}

		/// <summary>
		/// スクロールボックス画像の取得、設定のプロパティです。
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

		/// <summary>
		/// 移動幅の取得、設定のプロパティです。
		/// </summary>
		public int SmallChange
		{
			get
			{
				return smallChange;
			}
			set
			{
				// Stored only; the next small step uses it.
				smallChange = value;
			}
		}
		#endregion

		#region バースイズ変更通知
		/// <summary>
		/// 横幅が変更された場合、発行するイベントです。
		/// </summary>
		public event BarSizeChangeEventHandler BarSizeChange; //BarSizeChange event


		/// <summary>
		/// このオブジェクトのOnBarWidthChangeを呼び出し、オブジェクトのBarSizeChangeデリゲートを発行します。
		/// </summary>
		/// <param name="e"></param>
		private void OnBarSizeChange(BarSizeChangeEventArgs e)
		{
			//横幅の変更
			if (BarSizeChange != null) 
			{
				BarSizeChange(this, e);
			}
	
		}
		#endregion
	}
}
