/*
 * Draws a skinned button whose bar image, sort arrow and optional caption follow a five-state
 * status, and which flips an up/down sort direction on ordinary releases. All images are clipped
 * once in the static constructor from one shared resource sheet, and each instance picks among
 * them in OnPaint from btnStatus and sortbtnStatus. Mouse handlers move the status to Push and
 * back, saving the prior state in BeforeStatus so a High button returns to High without a toggle;
 * other returns go to Normal, flip the direction and raise SButtonChange. Holding the left button
 * runs a timer that raises MnButtonDownHoldEvent first after StartTime and then every
 * IntervalTime, and the end event restores StartTime for the next press.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using NordaLio.MusicServer.Appli.MCMachineRegist.MnControl.Lib;
using NordaLio.MusicServer.Appli.MCMachineRegist.Resource;
				
namespace NordaLio.MusicServer.Appli.MCMachineRegist.MnControl
{
	public class MnSizeChgButton : Control
	{
		/// <summary>
		/// Each state selects one bar image in OnPaint; while Disable is set, the press, release,
		/// hover and leave handlers leave status and sort direction alone.
		/// </summary>
		public enum BtnStatus
		{
			Normal,
			Push,
			Hover,
			High,
			Disable
		}
		
		/// <summary>
		/// The order 0 to 3 matches the indexes of NameImage, NameImageD, NameH and NameW.
		/// </summary>
		public enum Fringe
		{	
			ARTIST,
			TITLE,
			TIME,
			GENRE
		}

		/// <summary>
		/// A new instance starts at Down, so the first toggle reports Up.
		/// </summary>
		public enum SortBtnStatus
		{
			Up,
			Down,
		}

		//delegate & event
		public event EventHandler MnButtonStartEvent;
		/// <summary>
		/// Start and end bracket a left-button press, hold fires on each timer tick during that
		/// press, and change-status fires only when CheckStatus actually changes value.
		/// </summary>
		public event EventHandler MnButtonEndEvent;
		public event EventHandler MnButtonDownHoldEvent;
		public event EventHandler MnChangeStatusEvent;
		public delegate void SButtonChangeEventHandler(object sender,SButtonChangeEventArgs e);
        /// <summary>
        /// Raised after each sort toggle, from a release or from a leave while hovering.
        /// </summary>
        public event SButtonChangeEventHandler SButtonChange;

		/// <summary>
		/// Carries the direction now in effect, not the one before the toggle.
		/// </summary>
		public class SButtonChangeEventArgs : EventArgs
		{
			private SortBtnStatus SbtnStatus;
			public SButtonChangeEventArgs(SortBtnStatus sortbtnStatus)
			{
				this.SBtnStatus = sortbtnStatus;
			}
			
			public SortBtnStatus SBtnStatus{
				set{SbtnStatus = value;}
				get{return SbtnStatus;}
			}
		}
	
		//画像
		private static Image		BarButtonImageNormal;
		private static Image		BarButtonImagePush;	
		private static Image		BarButtonImageHigh;
		private static Image		BarButtonImageDisable;
		private static Image		BarButtonImageHover;
		
		private static Image		SortButtonImageDown;
		private static Image		SortButtonImageUp;

		private static int			BarButtonImageH;
		private static int			SortButtonImageW;
		private static int			SortButtonImageH;

		/// <summary>
		/// Read and written through CheckStatus so that changes raise MnChangeStatusEvent and
		/// repaint.
		/// </summary>
		BtnStatus			btnStatus = BtnStatus.Normal;
		/// <summary>
		/// Status saved before Push or Hover; releases and leaves read it to choose between
		/// returning to High and going to Normal with a sort toggle.
		/// </summary>
		BtnStatus			BeforeStatus;
		SortBtnStatus       sortbtnStatus = SortBtnStatus.Down;
		Fringe				FringeName;
		MnImageLine			BarButton;

		/// <summary>
		/// Arrow position: 10 pixels plus the current fringe's label width from the left, 4 pixels
		/// down, at the arrow image's own size.
		/// </summary>
		Rectangle SortImgp;
		
		private static Image[]		NameImage;
		private static Image[]		NameImageD;
		private static int[] NameH;
		private static int[] NameW;


		Timer			timer;
		int				startTime;
		int				intervalTime;
		string			buttonName;
		Font			nameFont;
		Color			fontNormalColor;
		Color			fontPushColor;
		Color			fontDisableColor;
		Point			fontNormalPoint;
		Point			fontPushPoint;
		Point			fontDisablePoint;
		Point			fontHighPoint;
		Point			fontHoverPoint;

		static MnSizeChgButton()
		{
			// Every image below is a region of this one sheet and is shared by all instances
			// through static fields.
			Image pimg = MnResource.GetPicture("Partsbmp");

			BarButtonImageNormal = MnPaintLib.CreateClipImage(pimg, 107, 20, 17, 22);
			BarButtonImagePush = MnPaintLib.CreateClipImage(pimg, 107, 43, 17, 22);
			BarButtonImageHover = MnPaintLib.CreateClipImage(pimg, 107, 66, 17, 22);
			BarButtonImageHigh = MnPaintLib.CreateClipImage(pimg, 107, 90, 17, 22);
			BarButtonImageDisable = MnPaintLib.CreateClipImage(pimg, 107, 113, 17, 22);
			SortButtonImageDown = MnPaintLib.CreateClipImage(pimg,424,23,9,12);
			SortButtonImageUp = MnPaintLib.CreateClipImage(pimg, 424, 36, 9, 12);
			// Sizes are read back from the clipped images, so layout follows whatever the clips
			// produce.
			SortButtonImageW = SortButtonImageDown.Width;
			SortButtonImageH = SortButtonImageDown.Height;
			BarButtonImageH = BarButtonImageNormal.Height;

			NameImage = new Image[4];
			NameImageD = new Image[4];
			NameH = new int[4];
			NameW = new int[4];

			//Artist
			NameImage[0] = MnPaintLib.CreateClipImage(pimg, 434, 49, 40, 12);			
			NameImageD[0] = MnPaintLib.CreateClipImage(pimg, 434, 62, 40, 12);
			NameH[0] = NameImage[0].Height;
			NameW[0] = NameImage[0].Width;

			//Title
			NameImage[1] = MnPaintLib.CreateClipImage(pimg, 396, 23, 27, 12);
			NameImageD[1] = MnPaintLib.CreateClipImage(pimg, 396, 36, 27, 12);
			NameH[1] = NameImage[1].Height;
			NameW[1] = NameImage[1].Width;

			//Time
			NameImage[2] = MnPaintLib.CreateClipImage(pimg, 434, 75, 27, 11);
			NameImageD[2] = MnPaintLib.CreateClipImage(pimg, 434, 87, 27, 11);
			NameH[2] = NameImage[2].Height;
			NameW[2] = NameImage[2].Width;

			//Genre
			NameImage[3] = MnPaintLib.CreateClipImage(pimg, 475, 49, 46, 12);
			NameImageD[3] = MnPaintLib.CreateClipImage(pimg, 475, 62, 46, 12);
			NameH[3] = NameImage[3].Height;
			NameW[3] = NameImage[3].Width;
		}

		public MnSizeChgButton()
		{		

			SetStyle(ControlStyles.AllPaintingInWmPaint,true);
			SetStyle(ControlStyles.UserPaint,true);
			SetStyle(ControlStyles.DoubleBuffer,true);
			SetStyle(ControlStyles.SupportsTransparentBackColor, true);

			
			// The timer has to exist before StartTime is assigned, because that setter writes
			// timer.Interval.
			timer = new Timer();

			timer.Enabled = true;

			this.StartTime = 3000;
			this.IntervalTime = 1000;
			timer.Tick += new EventHandler(this.OnMnButtonHoldDown);
			
			// Left idle until a left press starts it; the first tick then waits StartTime, 3000 ms
			// here.
			timer.Stop();

			// After every left release this puts the interval back to StartTime, undoing the
			// shorter repeat interval set by the first tick.
			MnButtonEndEvent += new EventHandler(this.setChangeStartTime);
			// Status changes lead to Invalidate plus Update, so the new state is painted at once.
			MnChangeStatusEvent += new EventHandler(this.btnChangeStatus);

			MouseLeave += new EventHandler(this.changeStatusLeave);

			// A single space means no caption: OnPaint skips text while buttonName equals it.
			buttonName = " ";
			nameFont = new Font("Arial",8,FontStyle.Regular,GraphicsUnit.Point,((Byte)(128)));
			fontNormalColor = Color.FromArgb(255, 255, 255);
			fontDisableColor = Color.FromArgb(255,255,255);
			fontPushColor = Color.FromArgb(255,255,255);
			// (-1,-1) in any of these points means place the text automatically in OnPaint; any
			// other value is used as given.
			fontNormalPoint = new Point(-1,-1);
			fontPushPoint = new Point(-1,-1);
			fontDisablePoint = new Point(-1,-1);
			fontHighPoint = new Point(-1,-1);
			fontHoverPoint = new Point(-1,-1);


			// FringeName still has its default ARTIST here, so the arrow starts after the Artist
			// label width.
			StaticDataMake();

		}
				
		protected override void OnPaint(PaintEventArgs pe)
		{
			// The bar spans the full control width but a fixed 22-pixel height, whatever Height
			// is.
			Rectangle p1difine = new Rectangle(0,0,this.Width,22);

			switch(this.btnStatus)
			{
				case BtnStatus.Normal:
					BarButton = new MnImageLine(BarButtonImageNormal,new Size(5,BarButtonImageH),p1difine,MnImageLine.DrawDirection.Horizon);					
					break;

				case BtnStatus.Push:
					BarButton = new MnImageLine(BarButtonImagePush,new Size(5,BarButtonImageH),p1difine,MnImageLine.DrawDirection.Horizon);					
					break;

				case BtnStatus.High:
					BarButton = new MnImageLine(BarButtonImageHigh,new Size(5,BarButtonImageH),p1difine,MnImageLine.DrawDirection.Horizon);					
					break;

				case BtnStatus.Disable:
					BarButton = new MnImageLine(BarButtonImageDisable,new Size(5,BarButtonImageH),p1difine,MnImageLine.DrawDirection.Horizon);					
					break;

				case BtnStatus.Hover:
					BarButton = new MnImageLine(BarButtonImageHover,new Size(5,BarButtonImageH),p1difine,MnImageLine.DrawDirection.Horizon);	
					break;
			}

			// Bar first, then arrow, then caption, so later layers draw over the bar.
			this.BarButton.LinePaint(pe);

			Image sortImg = (this.sortbtnStatus == SortBtnStatus.Up) ? SortButtonImageUp : SortButtonImageDown;
			pe.Graphics.DrawImage(sortImg, this.SortImgp);

			if(this.buttonName != " ")
			{
				Point p = new Point(0,0);

				switch(this.btnStatus)
				{
					case BtnStatus.Normal:
						if(this.fontNormalPoint.X == -1 && this.fontNormalPoint.Y == -1)
						{
							// Automatic placement: X is the font size in points truncated, 8 for
							// the default font; Y centres the font with integer division, e.g.
							// Height 22 and a font Height of 13 give (22-13)/2 = 4.
							p.X = (int)this.nameFont.SizeInPoints;
							p.Y = (this.Height - this.nameFont.Height) /2;
						}
						else
							p = this.fontNormalPoint;

						// this.Font returns nameFont, so drawing and automatic placement use the
						// same font.
						pe.Graphics.DrawString(this.buttonName,this.Font,new SolidBrush(this.FontNormalColor),p);
						break;

					case BtnStatus.Push:
						if(this.fontPushPoint.X == -1 && this.fontPushPoint.Y == -1)
						{
							p.X = (int)this.nameFont.SizeInPoints;
							p.Y = (this.Height - this.nameFont.Height)/2;
						}
						else
							p = this.fontPushPoint;

						pe.Graphics.DrawString(this.buttonName,this.Font,new SolidBrush(this.FontPushColor),p);
						break;

					case BtnStatus.Disable:
						if(this.fontDisablePoint.X == -1 && this.fontDisablePoint.Y == -1)
						{
							p.X = (int)this.nameFont.SizeInPoints;
							p.Y = (this.Height - this.nameFont.Height)/2;
						}
						else
							p = this.fontDisablePoint;

						pe.Graphics.DrawString(this.buttonName, this.Font, new SolidBrush(this.FontDisableColor), p);
						break;

					case BtnStatus.High:
						if(this.fontHighPoint.X == -1 && this.fontHighPoint.Y == -1)
						{
							p.X = (int)this.nameFont.SizeInPoints;
							p.Y = (this.Height - this.nameFont.Height)/2;
						}
						else
							p = this.fontHighPoint;

						// High and Hover have no color of their own and draw with FontNormalColor.
						pe.Graphics.DrawString(this.buttonName,this.Font,new SolidBrush(this.FontNormalColor),p);
						break;

					case BtnStatus.Hover:
						if(this.fontHoverPoint.X == -1 && this.fontHoverPoint.Y == -1)
						{
							p.X = (int)this.nameFont.SizeInPoints;
							p.Y = (this.Height - this.nameFont.Height)/2;
						}
						else
							p = this.fontHoverPoint;

						pe.Graphics.DrawString(this.buttonName,this.Font,new SolidBrush(this.FontNormalColor),p);
						break;
				}
			}

		base.OnPaint(pe);
		}


		/// <summary>
		/// The arrow rectangle depends on FringeName alone, not on the control size.
		/// </summary>
		private void StaticDataMake()
		{
			switch(this.FringeName)
			{
				case MnSizeChgButton.Fringe.ARTIST:
					this.SortImgp = new Rectangle(10+NameW[0],4,SortButtonImageW,SortButtonImageH);
					break;
					
				case MnSizeChgButton.Fringe.TITLE:
					this.SortImgp = new Rectangle(10+NameW[1],4,SortButtonImageW,SortButtonImageH);
					break;

				case MnSizeChgButton.Fringe.TIME:
					this.SortImgp = new Rectangle(10+NameW[2],4,SortButtonImageW,SortButtonImageH);
					break;

				case MnSizeChgButton.Fringe.GENRE:
					this.SortImgp = new Rectangle(10+NameW[3],4,SortButtonImageW,SortButtonImageH);
					break;
			}
		}

		/// <summary>
		/// Matching is exact and case-sensitive; any other name leaves FringeName and the arrow
		/// position unchanged, though the control still repaints.
		/// </summary>
		public void SetFringeName(string name)
		{
			switch (name)
			{
				case "Artist":
					this.FringeName = MnSizeChgButton.Fringe.ARTIST;
					this.SortImgp = new Rectangle(10 + NameW[0], 4, SortButtonImageW, SortButtonImageH);
					break;

				case "Title":
					this.FringeName = MnSizeChgButton.Fringe.TITLE;
					this.SortImgp = new Rectangle(10 + NameW[1], 4, SortButtonImageW, SortButtonImageH);
					break;

				case "Time":
					this.FringeName = MnSizeChgButton.Fringe.TIME;
					this.SortImgp = new Rectangle(10 + NameW[2], 4, SortButtonImageW, SortButtonImageH);
					break;

				case "Genre":
					this.FringeName = MnSizeChgButton.Fringe.GENRE;
					this.SortImgp = new Rectangle(10 + NameW[3], 4, SortButtonImageW, SortButtonImageH);
					break;
			}

			this.Invalidate();
		}
		protected override void OnResize(EventArgs e)
		{
			// The bar rectangle in OnPaint follows Width, so a resize has to repaint; the arrow
			// position is refreshed alongside.
			this.StaticDataMake();
			this.Invalidate();
			base.OnResize(e);
		}
//event handler
		protected override void OnMouseDown(MouseEventArgs me)
		{
			// Right presses also go to Push but neither start the hold timer nor raise the start
			// event.
			base.OnMouseDown(me);

			if(this.CheckStatus != BtnStatus.Disable)
			{
				if(me.Button == MouseButtons.Left)
				{
					// The timer runs at the current interval, which is StartTime after
					// construction or after the previous left release.
					this.timer.Start();

					if(this.TabStop == true)
					this.Focus();
					// Saved before switching to Push so the release can restore High.
					this.BeforeStatus = this.CheckStatus;
					this.CheckStatus = BtnStatus.Push;
					OnMnButtonStartEvent(new EventArgs());
				}
				else if (me.Button == MouseButtons.Right)
				{
					if (this.TabStop == true)
						this.Focus();
					this.BeforeStatus = this.CheckStatus;
					this.CheckStatus = BtnStatus.Push;
				}
			}

		}

		protected override void OnMouseUp(MouseEventArgs me)
		{
			base.OnMouseUp(me);

			if(this.CheckStatus != BtnStatus.Disable)
			{
				if (me.Button == MouseButtons.Left)
				{

					// Stopped before the status change so no further hold ticks follow the
					// release.
					this.timer.Stop();

					// A button that was High before the press goes back to High and keeps its
					// direction; otherwise it becomes Normal and the direction flips, e.g. Down to
					// Up, reported through SButtonChange.
					if (this.BeforeStatus == BtnStatus.High)
					{
						this.CheckStatus = BtnStatus.High;
					}
					else
					{
						this.CheckStatus = BtnStatus.Normal;
						if (this.sortbtnStatus == SortBtnStatus.Down)
						{
							this.sortbtnStatus = SortBtnStatus.Up;
							OnSButtonChange(new SButtonChangeEventArgs(sortbtnStatus));
						}
						else
						{
							this.sortbtnStatus = SortBtnStatus.Down;
							OnSButtonChange(new SButtonChangeEventArgs(sortbtnStatus));
						}
					}
					// Raised after the sort change; through setChangeStartTime it also resets the
					// timer interval.
					OnMnButtonEndEvent(new EventArgs());
				}
				else if (me.Button == MouseButtons.Right)
				{
					// Right releases use the same restore-and-toggle rule but raise no end event,
					// since no timer was started for them.
					if (this.BeforeStatus == BtnStatus.High)
					{
						this.CheckStatus = BtnStatus.High;
					}
					else
					{
						this.CheckStatus = BtnStatus.Normal;
						if (this.sortbtnStatus == SortBtnStatus.Down)
						{
							this.sortbtnStatus = SortBtnStatus.Up;
							OnSButtonChange(new SButtonChangeEventArgs(sortbtnStatus));
						}
						else
						{
							this.sortbtnStatus = SortBtnStatus.Down;
							OnSButtonChange(new SButtonChangeEventArgs(sortbtnStatus));
						}
					}
				}
			}	
		}

		protected void OnMnChangeStatus(EventArgs e)
		{
			if (MnChangeStatusEvent != null)
			{
				MnChangeStatusEvent(this, e);
			}
		}

		/// <summary>
		/// Update forces the pending paint now instead of waiting for the message queue.
		/// </summary>
		void btnChangeStatus(object sender,EventArgs e)
		{
			this.Invalidate();
			this.Update();

		}

		/// <summary>
		/// The first tick arrives after StartTime and switches the interval to IntervalTime for the
		/// rest of the hold; with the defaults, holding 5.5 s gives ticks at about 3, 4 and 5 s.
		/// </summary>
		protected void OnMnButtonHoldDown(object sender, EventArgs e)
		{
			if (timer.Interval != this.IntervalTime)
				timer.Interval = this.IntervalTime;
			if (MnButtonDownHoldEvent != null)
			{
				MnButtonDownHoldEvent(this, e);
			}
		}

		protected void OnMnButtonStartEvent(EventArgs e)
		{
			if(MnButtonStartEvent!=null)
			{
				MnButtonStartEvent(this,e);
			}
		}


		protected void OnMnButtonEndEvent(EventArgs e)
		{
			if(MnButtonEndEvent!=null)
			{
				MnButtonEndEvent(this,e);
			}
		}

		/// <summary>
		/// Restores the first-tick delay for the next press.
		/// </summary>
		private void setChangeStartTime(object sender,EventArgs e)
		{
			timer.Interval = this.StartTime;
		}

		/// <summary>
		/// Moves to Hover unless pressed, remembering the previous status so a leave can restore
		/// it.
		/// </summary>
		void changeStatusHover(object sender,EventArgs e)
		{
			if(this.CheckStatus != BtnStatus.Disable)
			{
				if(this.btnStatus != BtnStatus.Push)
				{
					this.BeforeStatus = this.CheckStatus;
					this.CheckStatus = BtnStatus.Hover;
				}
			}
		}

		void changeStatusLeave(object sender,EventArgs e)
		{
			// Leaving while hovering restores High, or sets Normal and flips the sort direction
			// the same way a release does.
			if(this.CheckStatus != BtnStatus.Disable)
			{
				if (this.CheckStatus == BtnStatus.Hover)
				{
					if (this.BeforeStatus == BtnStatus.High)
					{
						this.CheckStatus = BtnStatus.High;
					}
					else
					{
						this.CheckStatus = BtnStatus.Normal;
						if (this.sortbtnStatus == SortBtnStatus.Down)
						{
							this.sortbtnStatus = SortBtnStatus.Up;
							OnSButtonChange(new SButtonChangeEventArgs(sortbtnStatus));
						}
						else
						{
							this.sortbtnStatus = SortBtnStatus.Down;
							OnSButtonChange(new SButtonChangeEventArgs(sortbtnStatus));
						}

					}
				}
				else if (this.CheckStatus == BtnStatus.Push)
				{
					this.CheckStatus = BtnStatus.Push;
				}
			}
		}

		
		/// <summary>
		/// Assigns through the Font override, so it replaces nameFont only when nameFont is already
		/// set.
		/// </summary>
		private void InitializeComponent()
		{
			this.Font = new System.Drawing.Font("Arial",12,System.Drawing.FontStyle.Regular,System.Drawing.GraphicsUnit.Point,((byte)(0)));		
		}

		/// <summary>
		/// The setter does nothing for an unchanged value, so repeated assignments raise no event
		/// and cause no repaint; otherwise it raises MnChangeStatusEvent and then invalidates.
		/// </summary>
		private BtnStatus CheckStatus
		{
			get
			{
				return this.btnStatus;
			}

			set
			{

				if (this.btnStatus != value)
				{
					this.btnStatus = value;
					OnMnChangeStatus(new EventArgs());
					this.Invalidate();
				}
			}
		}

		/// <summary>
		/// Zero becomes 10 and negative values are negated, e.g. -500 gives 500; unlike
		/// IntervalTime, the result goes to timer.Interval at once.
		/// </summary>
		public int StartTime
		{
			set
			{
				if(value >0)
				{
				startTime = value;
				timer.Interval = value;
				}
				else if(value <0)
				{
					startTime = -(value);
					timer.Interval = -(value);
				}
				else
				{
					startTime = 10;
					timer.Interval = 10;
				}
			}

			get
			{
				return startTime;
			}
		}

		/// <summary>
		/// Same normalisation as StartTime, but only stored; it reaches the timer at the next tick.
		/// </summary>
		public int IntervalTime
		{
			set
			{
				if(value >0)
				intervalTime = value;
				else if(value <0)
					intervalTime = -(value);
				else
					intervalTime = 10;
			}

			get
			{
				return intervalTime;
			}
		}

		/// <summary>
		/// Setting the name does not repaint; the caption shows at the next paint.
		/// </summary>
		public string ButtonName
		{
			set
			{
				buttonName = value;
			}

			get
			{
				return buttonName;
			}
		}


		public Color FontNormalColor
		{
			set
			{
				fontNormalColor = value;
			}

			 get
			{
                 return fontNormalColor;
			}
		}

		public Color FontPushColor
		{
			set
			{
				fontPushColor = value;
			}

			 get
			{
                 return fontPushColor;
			}
		}

		public Color FontDisableColor
		{
			set
			{
				fontDisableColor = value;
			}

			 get
			{
                 return fontDisableColor;
			}
		}

		public Point FontNormalPoint
		{
			set
			{
				fontNormalPoint = value;
			}

			 get
			{
                 return fontNormalPoint;
			}
		}

		public Point FontDisablePoint
		{
			set
			{
				fontDisablePoint = value;
			}

			 get
			{
                 return fontDisablePoint;
			}
		}

		public Point FontPushPoint
		{
			set
			{
				fontPushPoint = value;
			}
			
			get
			{
                 return fontPushPoint;
			}
		}

		public Point FontHoverPoint
		{
			set
			{
				fontHoverPoint = value;
			}

			 get
			{
                 return fontHoverPoint;
			}
		}

		public Point FontHighPoint
		{
			set
			{
				fontHighPoint = value;
			}

			 get
			{
                 return fontHighPoint;
			}
		}

		/// <summary>
		/// Reads and writes nameFont instead of the base font; a set is ignored while nameFont is
		/// null.
		/// </summary>
		public override Font Font
		{
			get
			{
				if(nameFont!=null)
					return nameFont;
				else
					return null;
			}
			set
			{
				if(nameFont!=null)
					nameFont=value;
			}
		}

		/// <summary>
		/// Setting also overwrites BeforeStatus, so an externally set High survives a press and
		/// release instead of falling back to Normal with a sort toggle.
		/// </summary>
		public BtnStatus ButtonStatus
		{
			get { return this.CheckStatus; }

			set
			{
				this.BeforeStatus = value;
				this.CheckStatus = value;
			}

		}

		private void OnSButtonChange(SButtonChangeEventArgs e)
		{
			if (SButtonChange != null)
			{
				SButtonChange(this, e);
			}
		}
	}
}
