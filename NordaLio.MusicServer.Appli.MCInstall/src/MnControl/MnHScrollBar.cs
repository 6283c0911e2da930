using System;
using System.Drawing;
using System.Windows.Forms;
using NordaLio.MusicServer.Appli.MCInstall.MnControl.Lib;
namespace NordaLio.MusicServer.Appli.MCInstall.MnControl
{
	/// <summary>
	/// Horizontal scroll bar over a content width of Maximum, seen through a view as wide as the
	/// control itself. DrawStartPointX is the view's left edge in content units, kept within 0 to
	/// Maximum - Width. ScrollBoxRect is that position drawn on the track between the two buttons.
	/// </summary>
	public class MnHScrollBar : System.Windows.Forms.Control
	{
		#region define delegate for our events

		/// <summary>
		/// Scroll status change event handler
		/// </summary>
		public delegate void HScrollChangeEventHandler(object sender, HScrollChangeEventArgs e);

		/// <summary>
		/// BarSizeChange status change event handler
		/// </summary>
		public delegate void BarSizeChangeEventHandler(object sender, BarSizeChangeEventArgs e);

		#endregion

		#region define event args

		/// <summary>
		/// A class that represents the set of arguments passed in the HScrollChange Event.
		/// </summary>
		public class HScrollChangeEventArgs : EventArgs
		{
			/// <summary>
			/// Left edge of the visible view in content units, from 0 to Maximum - Width.
			/// </summary>
			public int StartPointX;
			public HScrollChangeEventArgs(int startp)
			{
				StartPointX = startp;
			}
		}

		#endregion

		#region define enum

		/// <summary>
		/// HScroll function ID list.
		/// </summary>
		public enum HScrollID
		{
			/// <summary>
			/// Left scroll box move one step.
			/// </summary>
			SmallLeft,		// left scroll box move one step
			/// <summary>
			/// Right scroll box move one step.
			/// </summary>
			SmallRight,		// right scroll box move one step
			/// <summary>
			/// Left scroll box move one page.
			/// </summary>
			PageLeft,			// left scroll box move one page
			/// <summary>
			/// Right scroll box move one page
			/// </summary>
			PageRight			// right scroll box move one page
		}

		#endregion

		#region private prperity

		// Scroll repeat interval change to INTERVAL from T1
		private const int ScrollStartInterval = 1000;
		// Scroll interval 
		private const int ScrollInterval = 200;

		private HScrollChangeEventHandler HScrollChangeEvent;

		/// <summary>
		/// Design time or run time, refer parts image.
		/// </summary>
		private PictureBox leftBtnImageData;
		private PictureBox rightBtnImageData;
		private PictureBox sclBarimageData;
		private PictureBox sclBoxImageData;

		/// <summary>
		/// Right button of Scroll bar.
		/// </summary>
		private MnButton RightBtn;
		/// <summary>
		/// Left button of Scroll bar.
		/// </summary>
		private MnButton LeftBtn;

		/// <summary>
		/// Draw size and point(left,top) of Scroll box.
		/// </summary>
		private Rectangle ScrollBoxRect;
		/// <summary>
		/// Enable draw range of Scroll box(Size & left point).
		/// </summary>
		private Rectangle MoveRangeRect;
		/// <summary>
		/// The point of left start draw.
		/// </summary>
		private int DrawStartPointX;
		/// <summary>
		/// Mouse down flag in Scroll box.
		/// </summary>
		private bool MouseDownF;
		/// <summary>
		/// Mouse down PointX.
		/// </summary>
		private int DownX;

		// Scroll reaped interval i get left or right scroll one step
		private System.Windows.Forms.Timer ScrollTimer;
		// Interval interrupt flag
		private bool TimerDownF;

		private Color PBarColor;

		private Image leftBtnSet;
		private Image rightBtnSet;
		private Image sclBarImage;
		private Image sclBoxImage;

		private int smallChange;
		private int maximum;

		#endregion

		#region control events
		/// <summary>
		/// Add or remove scroll change delegate registore function .
		/// </summary>
		public event HScrollChangeEventHandler HScrollChange
		{
			add
			{
				HScrollChangeEvent += value;
			}
			remove
			{
				HScrollChangeEvent -= value;
			}
		}
		#endregion

		#region control event  

		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MnHScrollBar));
			this.leftBtnImageData = new System.Windows.Forms.PictureBox();
			this.rightBtnImageData = new System.Windows.Forms.PictureBox();
			this.sclBarimageData = new System.Windows.Forms.PictureBox();
			this.sclBoxImageData = new System.Windows.Forms.PictureBox();
			// 
			// leftBtnImageData
			// 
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

		/// <summary>
		/// Construvtor.
		/// Initialize all private perority.
		/// </summary>
		public MnHScrollBar()
		{
			InitializeComponent();
			// Set graphic event style
			this.SetStyle(ControlStyles.AllPaintingInWmPaint,true);
			this.SetStyle(ControlStyles.UserPaint,true);
			this.SetStyle(ControlStyles.DoubleBuffer,true);
			this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			this.BackColor = System.Drawing.Color.Transparent;

			LeftBtn = new MnButton();
			this.LeftBtn.MnButtonClickEvent +=new EventHandler(LeftBtn_MnButtonClickEvent);
			// Click and press-and-hold both take one SmallChange step, so holding an arrow repeats
			// the step with the same delays the track timer uses.
			this.LeftBtn.MnButtonDownHoldEvent +=new EventHandler(LeftBtn_MnButtonClickEvent);
			this.LeftBtn.StartTime = ScrollStartInterval;
			this.LeftBtn.IntervalTime = ScrollInterval;
			LeftBtn.TabStop = false;
			this.Controls.Add(this.LeftBtn);

			RightBtn = new MnButton();
			this.RightBtn.MnButtonClickEvent +=new EventHandler(RightBtn_MnButtonClickEvent);
			this.RightBtn.MnButtonDownHoldEvent +=new EventHandler(RightBtn_MnButtonClickEvent);
			this.RightBtn.StartTime = ScrollStartInterval;
			this.RightBtn.IntervalTime = ScrollInterval;
            RightBtn.TabStop = false;
            this.Controls.Add(this.RightBtn);

            // The image setters size the buttons, so they run after the buttons exist. Width and
            // Maximum are set after them because the layout reads the button widths.
            LeftBtnSet = leftBtnImageData.Image;
            RightBtnSet = rightBtnImageData.Image;
            SclBarImage = sclBarimageData.Image;
            SclBoxImage = sclBoxImageData.Image;

			this.Width = ScrollInterval;
			this.Maximum = 400;
			this.SmallChange = 5;
			this.setScrollTimer();
		}
		/// <summary>
		/// Set scroll timer function.
		/// </summary>
		private void setScrollTimer()
		{
			ScrollTimer = new System.Windows.Forms.Timer();
			ScrollTimer.Tick +=new EventHandler(scrollTimerTick);
			// Starts at ScrollStartInterval; scrollTimerTick switches it to ScrollInterval on the
			// first tick.
			ScrollTimer.Interval = ScrollStartInterval;
			ScrollTimer.Stop();
		}
		/// <summary>
		/// Scroll timer event function. 
		/// Call "MoveDrawPoint" function.
		/// </summary>
		private void scrollTimerTick(object sender, System.EventArgs e)
		{
			// Change Timer interval from T1 to T2
			ScrollTimer.Interval = ScrollInterval;
			// Paging continues toward the press point only while that point still lies in the
			// track beside the box. Once the box reaches it, the flag clears and later ticks do
			// nothing until the next press.
			if(TimerDownF == true)
			{
				if(DownX < ScrollBoxRect.X && DownX > LeftBtn.Width)
				{
					MoveDrawPoint(HScrollID.PageLeft);
					return;
				}
				else if(DownX > ScrollBoxRect.Right && DownX < RightBtn.Left)
				{
					MoveDrawPoint(HScrollID.PageRight);
					return;
				}
				TimerDownF = false;
			}
		}

		/// <summary>
		/// Calublat all parts size.
		/// Calublat scroll box size & start point.
		/// Calulat effective move range.
		/// </summary>
		private void CalucPartsSize()
		{
			// The layout needs both button widths, so it does nothing until the buttons exist.
			if(LeftBtn == null)
			{
				return;
			}

			int iScrollLen,iBoxWidth;
			int iMoveScale;
			int iMoveMaxPix;
			int iOldBoxWidth = ScrollBoxRect.Width;

			// Location Left & Right Button
			LeftBtn.Location = new Point(0,0);
			RightBtn.Location = new Point(this.Width - RightBtn.Width,0);
			// Content that fits in the view needs no box. Width 0 hides the box and disables
			// dragging, and the view returns to the start.
			if(this.Width >= Maximum)
			{
				iBoxWidth = 0;
				DrawStartPointX = 0;
			}
			else
			{
				// Scroll len          = Width of scroll - Width of Left & Right button).
				iScrollLen = this.Width - LeftBtn.Width - RightBtn.Width;
				// Calculat size of scroll
				iBoxWidth = iScrollLen * Width / Maximum;
				// Box width is the track length scaled by the visible share: a 152-pixel track
				// with Width 200 and Maximum 400 gives 76. It is kept at 2 pixels or more so it
				// stays visible and draggable.
				if(iBoxWidth <= 1)
				{
					iBoxWidth = 2;
				}
			}
			// Get scroll box size, start point.
			ScrollBoxRect = new System.Drawing.Rectangle(LeftBtn.Width,0,iBoxWidth,Height);
			// Only reached when Width < Maximum, so Maximum - Width is positive. The box moves
			// over the free track in proportion to DrawStartPointX: free track 76, DrawStartPointX
			// 100 and Maximum - Width 200 give 38 pixels.
			if(iBoxWidth >0)
			{
				// Keep the view start within 0 to Maximum - Width after a size or Maximum change.
				if(DrawStartPointX > Maximum - Width)
				{
					DrawStartPointX = Maximum - Width;
				}
				iScrollLen = this.Width - LeftBtn.Width - RightBtn.Width;
				// Calculat enable scroll range.
				// (Width of Left & Right scroll - width of scroll box).
				iMoveScale = iScrollLen-iBoxWidth;
				iMoveMaxPix = iMoveScale * DrawStartPointX / (Maximum - Width);
				ScrollBoxRect.Offset(iMoveMaxPix,0);
				// Get scroll move range size & start point.
				MoveRangeRect = new System.Drawing.Rectangle(LeftBtn.Width,0,iMoveScale,Height);
			}
			// Listeners hear only real width changes, including the change to or from 0 when the
			// content starts or stops fitting.
			if(iOldBoxWidth!= iBoxWidth)
			{
				OnBarSizeChange(new BarSizeChangeEventArgs(iBoxWidth)); 
			}
		}

		/// <summary>
		/// Calublat scroll box location.
		/// </summary>
		private void CalucBoxLocation()
		{
			int ilen;
			int idifLen;
			int iRate;

			// Same mapping as in CalucPartsSize, with the box width kept. X is reset to the track
			// start before the offset so repeated calls do not add up.
			if(ScrollBoxRect.Width >0)
			{
				// Calculat scroll length
				ilen = this.Width - LeftBtn.Width - RightBtn.Width;
				// Calculat move range
				idifLen = ilen - ScrollBoxRect.Width;
				if(Maximum > this.Width)
				{
					// Calculat scroll move rate rate = move distance / distance.
					iRate = idifLen * DrawStartPointX / (Maximum - Width);
				}
				else
				{
					iRate = 0;
				}
				ScrollBoxRect.X = LeftBtn.Width;
				ScrollBoxRect.Offset(iRate,0);
			}
		}

		/// <summary>
		/// Calculat Draw start point(MnWindow).
		/// </summary>
		private void CulcDrawStartPointX()
		{
			int	iDifLen;
			int iScrollLen;
			int iScaleLen;
			// protect zero division
			if((Maximum - Width)<=0)
			{
				DrawStartPointX = 0;
				return;
			}
			// Calculat scroll length
			iScrollLen = this.Width - LeftBtn.Width - RightBtn.Width;
			// Calculat move range
			iDifLen = iScrollLen - ScrollBoxRect.Width;
			//Calculat scroll start point
			iScaleLen = ScrollBoxRect.X - LeftBtn.Width;
			// Inverse of the box mapping: 38 pixels into a 76-pixel free track with Maximum -
			// Width 200 gives 100. Integer division truncates both ways, so the value can drift
			// slightly during a drag.
			DrawStartPointX = iScaleLen*(Maximum - Width)/iDifLen;
		}

		/// <summary>
		/// Draw Scroll Box function.
		/// </summary>
		/// <param name="drawRect">Draw rect,passed in OnPaint function.</param>
		/// <param name="gc">Graphic.</param>
		private void DrawBox(Rectangle drawRect,Graphics gc)
		{
			// A 5-pixel column from x 6 of SclBoxImage is tiled with horizontal flips across the
			// box.
			Image image = MnPaintLib.CreateClipImage(SclBoxImage,6,0,5,Height);
			TextureBrush tb = new TextureBrush(image,System.Drawing.Drawing2D.WrapMode.TileFlipX);
			// Draw Scroll middle
			gc.FillRectangle(tb,ScrollBoxRect);
		}
		#region Override private prperity
		/// <summary>
		/// Deal with OnPaint event.
		/// Draw scroll bar and scroll box.
		/// </summary>
		protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
		{
			//Draw Scroll
			if(this.BackColor != System.Drawing.Color.Transparent)
			{
				// The track fill is drawn only when BackColor is not Transparent. The constructor
				// sets Transparent, so by default only the box and the frame are painted.
				Image image = MnPaintLib.CreateClipImage(SclBarImage,0,0,10,Height);
				TextureBrush tb = new TextureBrush(image,System.Drawing.Drawing2D.WrapMode.TileFlipX);
				Rectangle fillRect = new Rectangle(LeftBtn.Width,0, this.Width - LeftBtn.Width - RightBtn.Width,Height);
				// Shifts the tiling origin so the pattern starts at the track's left edge rather
				// than the control's.
				tb.TranslateTransform(fillRect.X % image.Width,fillRect.Y % image.Height);
				e.Graphics.FillRectangle(tb,fillRect);			
			}
			// Draw Scroll
			if(ScrollBoxRect.Width >0)
			{
				DrawBox(ScrollBoxRect,e.Graphics);
			}
			// Draw frame
			Pen framePen = new Pen(this.BarColor,1);
			Point [] allp = {new Point(0,0),
								new Point(0,Height-1),
								new Point(Width-1,Height-1),
								new Point(Width-1,0),
								new Point(0,0)
							};
			e.Graphics.DrawLines(framePen,allp);
			base.OnPaint(e);
		}

		/// <summary>
		/// Deal with mouse down event.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			// A press on the box starts a drag. A press in the track on either side starts the
			// paging timer.
			if(ScrollBoxRect.Contains(e.X,e.Y))
			{
				// set mouse click flag in scroll box
				MouseDownF = true;
				DownX = e.X;
			}
			else if(e.X < ScrollBoxRect.X && e.X > LeftBtn.Width)
			{
				TimerDownF = true;
				DownX = e.X;
				ScrollTimer.Start();
			}
			else if(e.X > ScrollBoxRect.Right && e.X < RightBtn.Left)
			{
				TimerDownF = true;
				DownX = e.X;
				ScrollTimer.Start();
			}
			base.OnMouseDown (e); 
		}

		/// <summary>
		/// Deal with mouse move event.
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			if(MouseDownF == true)
			{
				if(ScrollBoxRect.Width >0)
				{
					// Moves by the change since the last event, then stores the new X, so the box
					// follows the pointer step by step.
					int iMoveLen = e.X - DownX;
					ScrollBoxRect.Offset(iMoveLen,0);
					// MoveRangeRect covers the allowed positions of the box's left edge, so its
					// Right is the last valid X, not the end of the track.
					if(ScrollBoxRect.X < MoveRangeRect.Left)
					{
						ScrollBoxRect.X = MoveRangeRect.Left;
					}
					else if(ScrollBoxRect.X > MoveRangeRect.Right)
					{
						ScrollBoxRect.X = MoveRangeRect.Right;
					}
					DownX = e.X;
					//Calculats draw start point (in MnWindow).
					this.CulcDrawStartPointX();
					this.Invalidate();
					//Call user defined HScrollChange event
					if(HScrollChangeEvent != null)
					{
						// Raised on every move while dragging, even when the box is held at an
						// end.
						HScrollChangeEventArgs e1 = new HScrollChangeEventArgs(DrawStartPointX);
						this.HScrollChangeEvent(this,e1);
					}
				}
			}
			base.OnMouseMove (e);
		}

		/// <summary>
		/// Deal with mouse up event.
		/// </summary>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			// Release always ends a drag and stops paging. A click in the track pages once here;
			// after a hold the timer has already paged, and one more page follows if the box still
			// lies to one side of the release point.
			MouseDownF = false;
			ScrollTimer.Stop();
			if(!ScrollBoxRect.Contains(e.X,e.Y))
			{
				if(e.X < ScrollBoxRect.X && e.X > LeftBtn.Width)
				{
					// Scroll box left
					MoveDrawPoint(HScrollID.PageLeft);
				}
				else if(e.X > ScrollBoxRect.Right && e.X < RightBtn.Left)
				{
					// Scroll box right(out of border)
					MoveDrawPoint(HScrollID.PageRight);
				}
			}
			base.OnMouseUp (e);
		}
		#endregion
		/// <summary>
		/// Move draw start point by one step or one page.
		/// </summary>
		/// <param name="id">Scroll move way.</param>
		public void MoveDrawPoint(HScrollID id)
		{
			// Select large display range function
			switch(id)
			{
				// A page is one view width and a small step is SmallChange, both in content units.
				case HScrollID.PageLeft:
					// Scroll box left
					this.SetDrawPointX(DrawStartPointX - this.Width);
					break;
				case HScrollID.PageRight:
					// Scroll box right
					this.SetDrawPointX(DrawStartPointX+ this.Width);
					break;
				case HScrollID.SmallLeft:
					// View to left
                    this.SetDrawPointX(DrawStartPointX - SmallChange);
					break;
				case HScrollID.SmallRight:
					//  View to right
                    this.SetDrawPointX(DrawStartPointX + SmallChange);
					break;
			}					
		}
		/// <summary>
		/// Get move range and judged move start point is effective.
		/// </summary>
		/// <param name="leftPoint">New draw start point.</param>
		private void SetDrawPointX(int leftPoint)
		{
			// Get move distance(X)
			this.DrawStartPointX = leftPoint;
			// Judged move distance(X)
			if((this.DrawStartPointX)> (Maximum - Width))
			{
				// If start point out of range
				this.DrawStartPointX = Maximum - Width;
			}
			// The upper bound is applied first, then the lower one. When the content is narrower
			// than the view, Maximum - Width is negative and the start ends at 0.
			if(this.DrawStartPointX < 0)
			{
				// If start point out of range in left
				this.DrawStartPointX = 0;
			}
			// Calculat scroll box location
			this.CalucBoxLocation();
			// Call Scroll change function
			if(HScrollChangeEvent != null)
			{
				// Raised on every call, even when clamping leaves the value unchanged.
				HScrollChangeEventArgs e = new HScrollChangeEventArgs(DrawStartPointX);
				this.HScrollChangeEvent(this,e);
			}
			this.Invalidate();
		}

		/// <summary>
		/// Ensure ShowRect in Window(VScrollShow event).
		/// </summary>
		/// <param name="showrect">Rect to show.</param>
		public void ScrollShowRect(Rectangle showrect)
		{
			// Brings a content rectangle into view. If it lies past the left edge, the view aligns
			// to its left. If it runs past the right edge, the view aligns to its right end: view
			// 100..300 and rect 250..350 give a start of 150. A rect wider than the view that
			// starts inside it ends up aligned right.
			int iNewLen = showrect.Left;
			int iNewLen2 = showrect.Right;
			int iSartPointX = this.DrawStartPointX;
			int iEndPointX = this.DrawStartPointX+ this.Width;
			// If all Rect width very large
			if(iNewLen < iSartPointX)
			{
				// Change draw start point
				this.SetDrawPointX(iNewLen);
			}
			else if(iNewLen >= iSartPointX)
			{
				// If all Rect width not very large
				if(iNewLen >iEndPointX)
				{
					// If Out of right
					this.SetDrawPointX(iNewLen2 - Width);
					return;
				}
				else if(iNewLen2 <= iEndPointX)
				{
					// If in range and not over width
					return;
				}
				else if(iNewLen2 > iEndPointX)
				{
					// If Out of right
					this.SetDrawPointX(iNewLen2 - Width);
				}
			}
		}

		/// <summary>
		/// Deal with OnSize event.
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			// Calculat all parts size
			CalucPartsSize();
			// Refresh view
			Invalidate();

			base.OnResize (e);
		}

		/// <summary>
		/// Deal with Left button event.
		/// Call "MoveDrawPoint" function.
		/// </summary>
		private void LeftBtn_MnButtonClickEvent(object sender, System.EventArgs e)
		{
			// Call scroll event function
			this.MoveDrawPoint(HScrollID.SmallLeft);
		}

		/// <summary>
		/// Deal with Right button event.
		/// Call "MoveDrawPoint" function.
		/// </summary>
		private void RightBtn_MnButtonClickEvent(object sender, System.EventArgs e)
		{
			// Call scroll event function
			this.MoveDrawPoint(HScrollID.SmallRight);
		}
		#endregion

		#region public prperity
		/// <summary>
		/// Set or gets scroll bar frame color.
		/// </summary>
		public Color BarColor
		{
			get
			{
				return this.PBarColor;
			}
			set
			{
				this.PBarColor = value;
				this.Invalidate();
			}
		}
		/// <summary>
		/// Set or gets scroll control max number.
		/// </summary>
		public int Maximum
		{
			get
			{
				return this.maximum;
			}
			set
			{
				this.maximum = value;
				// Calculat all parts size
				this.CalucPartsSize();
				// Refresh view
				this.Invalidate();
			}
		}
		/// <summary>
		/// Set or gets scroll bar Left button.
		/// </summary>
		public Image LeftBtnSet
		{
			get
			{
				return this.leftBtnSet;
			}
			set
			{
				this.leftBtnSet = value;
				//Set Image
				int ih = LeftBtnSet.Height / 5;
				int iw = LeftBtnSet.Width;
				if(LeftBtn != null)
				{
					LeftBtn.Size = new Size(iw,ih);
					LeftBtn.Location = new Point(0,0);
					LeftBtn.NormalImage = MnPaintLib.CreateClipImage(LeftBtnSet,0,0,iw,ih);
					LeftBtn.PushImage = MnPaintLib.CreateClipImage(LeftBtnSet,0,ih,iw,ih);
					LeftBtn.HoverImage = MnPaintLib.CreateClipImage(LeftBtnSet,0,ih*2,iw,ih);
					LeftBtn.HighImage = MnPaintLib.CreateClipImage(LeftBtnSet,0,ih*3,iw,ih);
					LeftBtn.HoverImage = MnPaintLib.CreateClipImage(LeftBtnSet,0,ih*4,iw,ih);
					LeftBtn.DisableImage = MnPaintLib.CreateClipImage(LeftBtnSet,0,ih*4,iw,ih);
				}
			}
		}
		/// <summary>
		/// Set or gets scroll bar Right button.
		/// </summary>
		public Image RightBtnSet
		{
			get
			{
				return this.rightBtnSet;
			}
			set
			{
				this.rightBtnSet = value;
				// Calculate each button Size & Location
				int ih = RightBtnSet.Height / 5;
				int iw = RightBtnSet.Width;
				if(RightBtn != null)
				{
					RightBtn.Size = new Size(iw,ih);
					// Placed at the current right edge; CalucPartsSize places it again on every
					// resize.
					RightBtn.Location = new Point(this.Width - iw,0);
					
					// Set Right button image
					RightBtn.NormalImage = MnPaintLib.CreateClipImage(RightBtnSet,0,0,iw,ih);
					RightBtn.PushImage = MnPaintLib.CreateClipImage(RightBtnSet,0,ih,iw,ih);
					RightBtn.HoverImage = MnPaintLib.CreateClipImage(RightBtnSet,0,ih*2,iw,ih);
					RightBtn.HighImage = MnPaintLib.CreateClipImage(RightBtnSet,0,ih*3,iw,ih);
					RightBtn.HoverImage = MnPaintLib.CreateClipImage(RightBtnSet,0,ih*4,iw,ih);
					RightBtn.DisableImage = MnPaintLib.CreateClipImage(RightBtnSet,0,ih*4,iw,ih);
				}
			}
		}
		/// <summary>
		/// Set or gets scroll bar image.
		/// </summary>
		public Image SclBarImage
		{
			get
			{
				return this.sclBarImage;
			}
			set
			{
				this.sclBarImage = value;
			}
		}
		/// <summary>
		/// Set or gets scroll box image.
		/// </summary>
		public Image SclBoxImage
		{
			get
			{
				return this.sclBoxImage;
			}
			set
			{
				this.sclBoxImage = value;
			}
		}

		/// <summary>
		/// Small Change Value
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
		#endregion

		#region Define BarSizeChange Event
		/// <summary>
		/// Scroll box size change function
		/// </summary>
		/// <param name="e">Scroll bar size.</param>
		private void OnBarSizeChange(BarSizeChangeEventArgs e)
		{
			if(BarSizeChange != null)
			{
				BarSizeChange(this,e);
			}
		}
		/// <summary>
		/// BarSizeChangeEventArgs
		/// </summary>
		public class BarSizeChangeEventArgs: EventArgs
		{
			private int barWidth;
			public BarSizeChangeEventArgs(int width)
			{
				BarWidth = width;
			}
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
		/// <summary>
		/// BarSizeChange 
		/// </summary>
		public event BarSizeChangeEventHandler BarSizeChange;
		#endregion
	}
}
