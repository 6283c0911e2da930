/*
 * Horizontal scroll bar control drawn from images, made of left and right repeat buttons, a track
 * and a draggable box. Its position is DrawStartPointX, kept in 0..Maximum-Width, where Width acts
 * as the visible extent. Button clicks and holds move it by SmallChange, clicks and holds in the
 * track move it a page of Width at a time through a repeat timer, dragging moves the box directly,
 * and ScrollShowRect scrolls a rectangle into view. Every change raises HScrollChange with the new
 * position. CalucPartsSize recomputes the box from Width and Maximum on resize or when Maximum is
 * set, and raises BarSizeChange when the box width changes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using NordaLio.MusicServer.Appli.McAutolink.MnControl.Lib;

namespace NordaLio.MusicServer.Appli.McAutolink.MnControl
{
	/// <summary>
	/// ãXã^ÉìÉhÉAÉçÉìÉNÉRÉìÉgÉçÅ[Él
	/// </summary>
	public class MnHScrollBar : System.Windows.Forms.Control
	{

		/// <summary>
		/// This is the delay before the first repeat and ScrollInterval the repeat period, for the
		/// track timer and for both buttons' StartTime and IntervalTime.
		/// </summary>
		private const int ScrollStartInterval = 1000;
		private const int ScrollInterval = 200;


		public class HScrollChangeEventArgs : EventArgs
		{
			public int StartPointX;
			public HScrollChangeEventArgs(int startp)
			{
				StartPointX = startp;
			}
		}

		public delegate void HScrollChangeEventHandler(object sender, HScrollChangeEventArgs e);

		private HScrollChangeEventHandler hScrollChange;

		public event HScrollChangeEventHandler HScrollChange{
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
				add { hScrollChange += value; }
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
				remove { hScrollChange -= value; }
		}

		private System.Windows.Forms.PictureBox leftBtnImageData;
		private System.Windows.Forms.PictureBox rightBtnImageData;
		private System.Windows.Forms.PictureBox sclBarimageData;
		private System.Windows.Forms.PictureBox sclBoxImageData;
		private MnButton RightBtn;
		private MnButton LeftBtn;
		/// <summary>
		/// A box width of 0 means no box is shown because the content fits; MoveRangeRect spans
		/// from LeftBtn.Width over AbsenceWidth, so its Right is the furthest the box's left edge
		/// may go.
		/// </summary>
		private Rectangle ScrollBoxRect=new Rectangle();
		private Rectangle MoveRangeRect=new Rectangle();
		private int DrawStartPointX=0;
		/// <summary>
		/// MouseDownF marks a box drag and TimerDownF a hold in the track; DownX holds the last
		/// pointer X, used as the drag delta base or as the hold target.
		/// </summary>
		private bool MouseDownF = false;
		private int DownX;
		private System.Windows.Forms.Timer ScrollTimer;
		private bool TimerDownF = false;
		private MnImageLine BoxImage;
		private MnImageLine BarImage;
		private Color PBarColor;
		private Image leftBtnSet;
		private Image rightBtnSet;
		private Image sclBarImage;
		private Image sclBoxImage;
		private int smallChange;
		private int maximum;

		/// <summary>
		/// The four PictureBoxes stay hidden and are never added to Controls; they only carry the
		/// resource images that the constructor reads.
		/// </summary>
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

		public MnHScrollBar()
		{
			// Order matters: both buttons exist before the image setters size them and before
			// Width and Maximum trigger CalucPartsSize, which returns early while LeftBtn is null.
			InitializeComponent();

			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.DoubleBuffer, true);
			SetStyle(ControlStyles.SupportsTransparentBackColor, true);

			this.BackColor=Color.Transparent;

			this.LeftBtn = new MnButton();
			this.LeftBtn.MnButtonClickEvent += new System.EventHandler(this.LeftBtn_MnButtonClickEvent);
			this.LeftBtn.MnButtonDownHoldEvent += new System.EventHandler(this.LeftBtn_MnButtonClickEvent);
			this.LeftBtn.StartTime = ScrollStartInterval;
			this.LeftBtn.IntervalTime = ScrollInterval;
			this.LeftBtn.TabStop = false;

			this.Controls.Add(this.LeftBtn);
			this.RightBtn = new MnButton();
			this.RightBtn.MnButtonClickEvent += new System.EventHandler(this.RightBtn_MnButtonClickEvent);
			this.RightBtn.MnButtonDownHoldEvent += new System.EventHandler(this.RightBtn_MnButtonClickEvent);
			this.RightBtn.StartTime = ScrollStartInterval;
			this.RightBtn.IntervalTime = ScrollInterval;
			this.RightBtn.TabStop = false;

			this.Controls.Add(this.RightBtn);
			LeftBtnSet=leftBtnImageData.Image;
			RightBtnSet=rightBtnImageData.Image;
			SclBarImage=sclBarimageData.Image;
			SclBoxImage=sclBoxImageData.Image;

			Width=ScrollInterval;
			Maximum=400;
			SmallChange=5;
			setScrollTimer();
		}

		private void setScrollTimer()
		{
			ScrollTimer=new System.Windows.Forms.Timer();
			ScrollTimer.Tick += new System.EventHandler(this.scrollTimerTick);
			ScrollTimer.Interval=ScrollStartInterval;
			ScrollTimer.Stop();
		}

		/// <summary>
		/// The first tick comes after 1000 ms and then switches to 200 ms; the track keeps paging
		/// toward DownX until the box reaches the pointer, after which TimerDownF is cleared and
		/// later ticks do nothing until mouse up stops the timer.
		/// </summary>
		private void scrollTimerTick(object sender, System.EventArgs e)
		{
			ScrollTimer.Interval=ScrollInterval;
			if(TimerDownF){
				if(DownX<ScrollBoxRect.X&&DownX>LeftBtn.Width){
					MoveDrawPoint(HScrollID.PageLeft);
				}else if(DownX>ScrollBoxRect.Right&&DownX<RightBtn.Left){
					MoveDrawPoint(HScrollID.PageRight);
				}else{
					TimerDownF=false;
				}
			}
		}

		public class BarSizeChangeEventArgs:EventArgs{
			private int barWidth;

			public BarSizeChangeEventArgs(int width){
				BarWidth=width;
			}
			public int BarWidth{
				set{
					barWidth=value;
				}
				get{
					return barWidth; 
				}
			}
		}

		public delegate void BarSizeChangeEventHandler(object sender, BarSizeChangeEventArgs e);

		private BarSizeChangeEventHandler barSizeChange;

		public event BarSizeChangeEventHandler BarSizeChange{
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
				add { barSizeChange += value; }
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
				remove { barSizeChange -= value; }
		}

		/// <summary>
		/// Lets a listener receive the current box width on demand, since CalucPartsSize raises the
		/// event only when the width changes.
		/// </summary>
		public void SizeChangeEventThrow(){
			OnBarSizeChange(new BarSizeChangeEventArgs(ScrollBoxRect.Width));
		}


		private void CalucPartsSize()
		{
			if (LeftBtn == null) return;

			int    ScrollDisp;
			int    ScrollBoxWidth;
			int    OldBoxWidth;
			int    AbsenceWidth;
			
			OldBoxWidth = ScrollBoxRect.Width;

			LeftBtn.Location=new Point(0,0);
			RightBtn.Location=new Point(Width-RightBtn.Width-1,0);
			
			// With buttons 20 wide, Width 200 and Maximum 400: ScrollDisp is 160 and the box is
			// 160*200/400=80 wide; at DrawStartPointX 100 the offset is 80*100/200=40, so the box
			// starts at X 60. If Width is at least Maximum, the box disappears and the position
			// resets to 0.
			if(Width>=Maximum){
				ScrollBoxWidth = 0;
				DrawStartPointX = 0;
			}else{
				ScrollDisp = Width-LeftBtn.Width-RightBtn.Width;
				ScrollBoxWidth = ScrollDisp * Width / Maximum;
				// Very narrow results are raised to 2 so the box stays visible and grabbable.
				if(ScrollBoxWidth <= 1)
					ScrollBoxWidth = 2;
			}

			ScrollBoxRect=new Rectangle(LeftBtn.Width,0,ScrollBoxWidth,Height);
			if(ScrollBoxWidth>0){
				ScrollDisp = Width-LeftBtn.Width-RightBtn.Width;
				AbsenceWidth = ScrollDisp - ScrollBoxWidth;

				int HScrollX=AbsenceWidth * DrawStartPointX/(Maximum-Width);
				// When the position lies past the end, for example after Maximum shrinks, the box
				// is pinned at the far end, but DrawStartPointX itself is left unchanged.
				if(AbsenceWidth<HScrollX){
					ScrollBoxRect.Offset(AbsenceWidth,0);
				}else{
					ScrollBoxRect.Offset(HScrollX,0);
				}

				MoveRangeRect=new Rectangle(LeftBtn.Width,0,AbsenceWidth,Height);
				
			}

			// BarSizeChange fires only when the width differs from the one before this call.
			if(OldBoxWidth != ScrollBoxWidth){
				OnBarSizeChange(new BarSizeChangeEventArgs(ScrollBoxWidth));
			}
		}

		/// <summary>
		/// Repositions the box for the current DrawStartPointX using the same mapping as
		/// CalucPartsSize without resizing it; the Maximum &gt; Width test avoids dividing by zero.
		/// </summary>
		private void CalucBoxLocation(){
			if(ScrollBoxRect.Width>0){
				int ScrollDisp = Width - LeftBtn.Width - RightBtn.Width;
				int AbsenceWidth = ScrollDisp - ScrollBoxRect.Width;

				int HScrollX;
				if(Maximum > Width)
					HScrollX = AbsenceWidth * DrawStartPointX /(Maximum-Width);
				else
					HScrollX = 0;
				ScrollBoxRect.X=LeftBtn.Width;
				ScrollBoxRect.Offset(HScrollX,0);
			}
		}

		/// <summary>
		/// Inverse of the box mapping: a box at X 60 with 20-wide buttons, AbsenceWidth 80 and
		/// Maximum-Width 200 gives (60-20)*200/80=100. Integer division truncates, so a round trip
		/// can lose a little.
		/// </summary>
		private void CulcDrawStartPointX(){
			if(Maximum-Width<=0){
				DrawStartPointX = 0;
				return;
			}

			int ScrollDisp = Width - LeftBtn.Width - RightBtn.Width;
			int AbsenceWidth = ScrollDisp - ScrollBoxRect.Width;
			DrawStartPointX=(ScrollBoxRect.X-LeftBtn.Width)*(Maximum-Width)/AbsenceWidth;
		}

		private void DrawBox(Rectangle drawRect,Graphics gc){
			// BoxImage is rebuilt from the current ScrollBoxRect, inset 4 pixels on the left and
			// 10 narrower, and cut into three parts each (SclBoxImage.Width-2)/3 wide; OnPaint
			// needs this before BoxImage.LinePaint.
			BoxImage=new MnImageLine(SclBoxImage,
				new Size((SclBoxImage.Width-2)/3,SclBoxImage.Height),
				new Rectangle(new Point(ScrollBoxRect.X+4,ScrollBoxRect.Y),
				new Size(ScrollBoxRect.Width-10,ScrollBoxRect.Height)),
				MnImageLine.DrawDirection.Horizon);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			//çªÇæÇÁÇØÉoÅ[
			Rectangle rect=new Rectangle(LeftBtnSet.Width+3,0,Width-((LeftBtnSet.Width*2)+8),SclBarImage.Height);
			// The track runs from LeftBtnSet.Width+3 and is the control width minus both button
			// widths minus 8, at the bar image's height.
			BarImage=new MnImageLine(SclBarImage,new Size((SclBarImage.Width-2)/3,SclBarImage.Height),rect,MnImageLine.DrawDirection.Horizon);
			BarImage.LinePaint(e);
			//É{ÉbÉNÉX
			if(ScrollBoxRect.Width>0){
				DrawBox(ScrollBoxRect,e.Graphics);
			}
			//ç∂âEÉXÉNÉçÅ[Éãï\é¶ãÊä‘
			if(ScrollBoxRect.Width>0){
				BoxImage.LinePaint(e);
			}
		base.OnPaint(e);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			// MouseAttach fires on every press, before any hit testing.
			OnMouseAttach(new EventArgs());
			if(	ScrollBoxRect.Contains(e.X,e.Y)){
				MouseDownF=true;
				DownX=e.X;
			}else{
				// A press in the track only arms the timer, so the first page move comes at the
				// first tick or at mouse up.
				if(e.X<ScrollBoxRect.X&&e.X>LeftBtn.Width){
					TimerDownF=true;
					DownX=e.X;

					ScrollTimer.Start();
				}else{
					if(e.X>ScrollBoxRect.Right&&e.X<RightBtn.Left){
						TimerDownF=true;
						DownX=e.X;

						ScrollTimer.Start();
					}
				}
			}
		base.OnMouseDown(e);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			if(MouseDownF&&ScrollBoxRect.Width>0){
				// The delta is measured from the last move and DownX is updated afterwards, so
				// each move adds only the new distance before the box is clamped to MoveRangeRect.
				int 	moveX = e.X - DownX;
				ScrollBoxRect.Offset(moveX,0);

				if(ScrollBoxRect.X<MoveRangeRect.Left){
					ScrollBoxRect.X=MoveRangeRect.Left;
				}else if(ScrollBoxRect.X>MoveRangeRect.Right){
					ScrollBoxRect.X=MoveRangeRect.Right;
				}
				DownX=e.X;
				CulcDrawStartPointX();
				Invalidate();
				if(hScrollChange!=null){
					HScrollChangeEventArgs e1=new HScrollChangeEventArgs(DrawStartPointX);
					hScrollChange(this,e1);
				}
			}
		base.OnMouseMove(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			MouseDownF=false;
			ScrollTimer.Stop();
			// Resetting the interval makes the next hold wait the full start delay again.
			ScrollTimer.Interval=ScrollStartInterval;
			// A release in the track pages once more, so a quick click moves exactly one page.
			if(!ScrollBoxRect.Contains(e.X,e.Y)){
				if(e.X<ScrollBoxRect.X&&e.X>LeftBtn.Width){
					MoveDrawPoint(HScrollID.PageLeft);
				}else{
					if(e.X>ScrollBoxRect.Right&&e.X<RightBtn.Left){
						MoveDrawPoint(HScrollID.PageRight);
					}
				}
			}
		base.OnMouseUp(e);
		}

		public enum HScrollID:int{
			SmallLeft=0,
			SmallRight=1,
			PageLeft=2,
			PageRight=3
		}

		/// <summary>
		/// Page moves shift by Width and small moves by SmallChange; SetDrawPointX clamps every
		/// result.
		/// </summary>
		public void MoveDrawPoint(HScrollID id){
			switch(id){
				case HScrollID.PageLeft:
					SetDrawPointX(DrawStartPointX-Width);
					break;
				case HScrollID.PageRight:
					SetDrawPointX(DrawStartPointX+Width);
					break;
				case HScrollID.SmallLeft:
					SetDrawPointX(DrawStartPointX-SmallChange);
					break;
				case HScrollID.SmallRight:
					SetDrawPointX(DrawStartPointX+SmallChange);
					break;
			}
		}

		private void SetDrawPointX(int leftPoint){
			DrawStartPointX=leftPoint;
			// The upper clamp runs first, so when Maximum is below Width the negative limit is
			// then lifted to 0. Example: Maximum 400, Width 200, a request of 250 becomes 200.
			if(DrawStartPointX>Maximum-Width){
				DrawStartPointX=Maximum-Width;
			}
			if(DrawStartPointX<0){
				DrawStartPointX=0;
			}
			CalucBoxLocation();
			// HScrollChange fires even when the clamped position has not changed.
			if(hScrollChange!=null){
				HScrollChangeEventArgs e1=new HScrollChangeEventArgs(DrawStartPointX);
				hScrollChange(this,e1);
			}
			Invalidate();
		}

		/// <summary>
		/// Scrolls the least amount that brings the rectangle into view. With a view of 100..300, a
		/// rectangle of 280..350 gives SetDrawPointX(150); one starting left of 100 aligns its left
		/// edge; one already inside changes nothing.
		/// </summary>
		public void ScrollShowRect(Rectangle showrect){
			int ShowLeft=showrect.Left;
			int ShowRight=showrect.Right;
			int DrawLeft=DrawStartPointX;
			int DrawRight=DrawStartPointX+Width;
			if(ShowLeft<DrawLeft){
				this.SetDrawPointX(ShowLeft);
				return;
			}
			if(ShowLeft>=DrawLeft){
				if(ShowLeft>DrawRight){
					this.SetDrawPointX(ShowRight-Width);
					return;
				}else if(ShowRight<=DrawRight){//Nothing do
					return;
				}else if(ShowRight>DrawRight){
					this.SetDrawPointX(ShowRight-Width);
					return;
				}
			}
		}

		protected override void OnResize(EventArgs e)
		{
			SuspendLayout();
			// Button positions and the box depend on Width, so a resize recomputes them before the
			// repaint.
			CalucPartsSize();
			Invalidate();
			ResumeLayout();
			base.OnResize (e);
		}

		private void LeftBtn_MnButtonClickEvent(object sender, System.EventArgs e)
		{
			MoveDrawPoint(HScrollID.SmallLeft);
		}

		private void RightBtn_MnButtonClickEvent(object sender, System.EventArgs e)
		{
			MoveDrawPoint(HScrollID.SmallRight);
		}
		
		public Color BarColor{
			set{
				PBarColor=value;
				Invalidate();
			}
			get{return PBarColor;}
		}

		public int Maximum{
			set{
				// Setting Maximum resizes and moves the box at once but does not clamp
				// DrawStartPointX, except that it resets to 0 when Width is at least Maximum.
				maximum=value;
				CalucPartsSize();
				Invalidate();
			}
			get{return maximum;}
		}
		
		public Image LeftBtnSet{
			set{
				leftBtnSet=value;
				// The image is a vertical strip of five equal frames; a 24x80 strip gives 24x16
				// frames. These locals hide the control's Width and Height.
				int Height=LeftBtnSet.Height/5;
				int Width=LeftBtnSet.Width;
				if(LeftBtn!=null){
					LeftBtn.Size = new Size(Width,Height);
					LeftBtn.Location = new Point(0, 0);
                    LeftBtn.NormalImage = MnControl.Lib.MnPaintLib.CreateClipImage(LeftBtnSet, 0, 0, Width, Height);
                    LeftBtn.PushImage = MnControl.Lib.MnPaintLib.CreateClipImage(LeftBtnSet, 0, Height, Width, Height);
                    LeftBtn.HoverImage = MnControl.Lib.MnPaintLib.CreateClipImage(LeftBtnSet, 0, Height * 2, Width, Height);
                    LeftBtn.HighImage = MnControl.Lib.MnPaintLib.CreateClipImage(LeftBtnSet, 0, Height * 3, Width, Height);
                    // This second assignment leaves HoverImage holding frame 4, the same frame as
                    // DisableImage.
                    LeftBtn.HoverImage = MnControl.Lib.MnPaintLib.CreateClipImage(LeftBtnSet, 0, Height * 4, Width, Height);
                    LeftBtn.DisableImage = MnControl.Lib.MnPaintLib.CreateClipImage(LeftBtnSet, 0, Height * 4, Width, Height);
				}
			}
			get{return leftBtnSet;}
		}
		
		public Image RightBtnSet{
			set{
				rightBtnSet=value;
				int Height=RightBtnSet.Height/5;
				int Width=RightBtnSet.Width;
				if(RightBtn!=null){
					RightBtn.Size = new Size(Width,Height);
					// this.Width is the control's width and Width the button's, so the button
					// starts flush right; CalucPartsSize later places it one pixel further left.
					RightBtn.Location = new Point(this.Width-Width, 0);
                    RightBtn.NormalImage = MnControl.Lib.MnPaintLib.CreateClipImage(RightBtnSet, 0, 0, Width, Height);
                    RightBtn.PushImage = MnControl.Lib.MnPaintLib.CreateClipImage(RightBtnSet, 0, Height, Width, Height);
                    RightBtn.HoverImage = MnControl.Lib.MnPaintLib.CreateClipImage(RightBtnSet, 0, Height * 2, Width, Height);
                    RightBtn.HighImage = MnControl.Lib.MnPaintLib.CreateClipImage(RightBtnSet, 0, Height * 3, Width, Height);
                    RightBtn.HoverImage = MnControl.Lib.MnPaintLib.CreateClipImage(RightBtnSet, 0, Height * 4, Width, Height);
                    RightBtn.DisableImage = MnControl.Lib.MnPaintLib.CreateClipImage(RightBtnSet, 0, Height * 4, Width, Height);
				}
			}
			get{return rightBtnSet;}
		}

		public Image SclBarImage{
			set{
				sclBarImage=value;
			}
			get{return sclBarImage;}
		}
		
		public Image SclBoxImage{
			set{
				sclBoxImage=value;
			}
			get{return sclBoxImage;}
		}
		
		public int SmallChange{
			set{
				smallChange=value;
			}
			get{return smallChange;}
		}

		private void OnBarSizeChange(BarSizeChangeEventArgs e){
			if(barSizeChange!=null){
				barSizeChange(this,e);
			}
		}

		public delegate void MouseAttachEventHandler(object sender, EventArgs e);
		MouseAttachEventHandler mouseAttach;

		public event MouseAttachEventHandler MouseAttach{
			[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
				add { mouseAttach += value; }
				[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
				remove { mouseAttach -= value; }
		}
		
		/// <summary>
		/// Handlers run synchronously inside OnMouseDown, before the hit test on the box and track.
		/// </summary>
		private void OnMouseAttach(EventArgs e){
			if(mouseAttach!=null){
				mouseAttach(this,e);
			}
		}

	}
}
