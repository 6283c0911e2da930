/*
 * Owner-drawn WinForms button that draws one of several images and a caption chosen by its current
 * state (Normal, Push, High, Disable, Hover), and raises its own events for press start, press
 * end, click and hold-down. Mouse, Return-key, hover, leave and visibility handlers move the state
 * through the private CheckStatus property, which raises MnChangeStatusEvent and repaints only
 * when the value actually changes. BeforeStatus remembers the state to return to after a press,
 * hover or hide, so that High survives them. One timer drives hold-down: a press starts it at
 * StartTime, each tick raises MnButtonDownHoldEvent, whose own handler switches the interval to
 * IntervalTime, and the end event restores StartTime.
 */
#define TRACE

using System;
using System.Windows.Forms;
using System.Drawing;
using System.Diagnostics;

namespace NordaLio.MusicServer.Appli.McWLANSearch.MnControl
{
	public class MnButton: Control
	{
		/// <summary>
		/// Raised on each timer tick while pressed: the first after StartTime ms, later ones every
		/// IntervalTime ms, because the constructor subscribes setChangeIntervalTime to this event.
		/// </summary>
		public event EventHandler MnButtonDownHoldEvent; 
		/// <summary>
		/// Shared by the key and mouse press paths; started on press and stopped on release or
		/// focus loss.
		/// </summary>
		private Timer timer;
		/// <summary>
		/// Current state read by OnPaint; write it through CheckStatus so the change event and
		/// repaint fire.
		/// </summary>
		private BtnStatus btnStatus;
		private int startTime;
		private int intervalTime;
		private Image normalImage, pushImage, highImage, disableImage, hoverImage, focusImage;
		/// <summary>
		/// State restored after a press, a hover leave or becoming visible; the restores only test
		/// whether it is High, otherwise falling back to Normal.
		/// </summary>
		private BtnStatus BeforeStatus;

		private string buttonName;
		/// <summary>
		/// Backing field of the Font override, so the caption is measured and drawn with it.
		/// </summary>
		public Font nameFont;
		private Color fontNormalColor, fontPushColor, fontDisableColor; 
		/// <summary>
		/// A point of (-1,-1) means centre the caption for that state; any other value is used as
		/// the caption's top-left corner.
		/// </summary>
		private Point fontNormalPoint, fontPushPoint, fontDisablePoint, fontHighPoint, fontHoverPoint;

		/// <summary>
		/// Color.Empty draws the image unchanged; any other colour is keyed out on every paint.
		/// </summary>
		private Color transparentCol = Color.Empty;

		/// <summary>
		/// Raised first in every paint, before the image, so a subscriber can draw a background
		/// underneath.
		/// </summary>
		public delegate void BackDrawEventHandler(object sender, PaintEventArgs e);
		public event BackDrawEventHandler BackDraw;

		public enum BtnStatus
		{
			Normal,
			Push,
			High,
			Disable,
			Hover
		}

		public MnButton()
		{
			// UserPaint with AllPaintingInWmPaint hands all drawing to OnPaint; DoubleBuffer
			// avoids flicker as images swap.
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(ControlStyles.UserPaint, true);
			this.SetStyle(ControlStyles.DoubleBuffer, true);
			this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			base.Name = "MnButton";
			// Placeholder size; OnPaint resizes the control to whichever image it draws.
			base.Size = new Size(1, 1);
			base.BackColor = Color.White;

			this.NormalImage = null;
			this.PushImage = null;
			this.HoverImage = null;
			this.HighImage = null;
			this.DisableImage = null;
			this.HoverImage = null;
			
			// The timer must exist before StartTime is assigned, because the StartTime setter
			// writes timer.Interval.
			timer = new Timer();
			timer.Enabled = true;
			this.StartTime = 3000;
			this.IntervalTime = 1000;
			timer.Tick += new EventHandler(this.OnMnButtonHoldDown);
			timer.Stop();

			this.MouseHover += new EventHandler(this.changeStatusHover);
			// Repaints immediately on every state change, on top of the Invalidate in CheckStatus.
			this.MnChangeStatusEvent += new EventHandler(this.btnChangeStatus);
			// These two handlers form the hold cycle: after the first tick the interval becomes
			// IntervalTime, and each press end puts it back to StartTime.
			this.MnButtonDownHoldEvent += new EventHandler(this.setChangeIntervalTime);
			this.MnButtonEndEvent += new EventHandler(this.setChangeStartTime);
			this.MouseLeave += new EventHandler(this.changeStatusLeave);
			this.LostFocus += new EventHandler(this.lostFocus);
			this.VisibleChanged += new EventHandler(this.visibleChange);
			this.Enter += new EventHandler(this.MnButton_Enter);
			this.GotFocus += new EventHandler(this.MnButton_GotFocus);

			// A single space is the "no caption" sentinel; OnPaint skips text drawing while the
			// name equals it.
			this.buttonName = " ";
			
			FontFamily fm = new FontFamily("Arial");
			this.nameFont = new Font(fm, 14, FontStyle.Regular, GraphicsUnit.Pixel);
			this.fontNormalColor = Color.FromArgb(77,77,77);
			this.fontDisableColor = Color.FromArgb(98,109,128);
			this.fontPushColor = Color.FromArgb(77,77,77);

			this.fontNormalPoint = new Point(-1,-1);
			this.fontPushPoint = new Point(-1,-1);
			this.FontDisablePoint = new Point(-1,-1);
			this.FontHoverPoint = new Point(-1,-1);
			this.FontHighPoint = new Point(-1, -1);
		}

		public Image NormalImage
		{
			set
			{
				this.normalImage = value;
			}
			get
			{
				return(this.normalImage);
			}
		}

		public Color TransparentCol
		{
			get { return transparentCol; }
			set { transparentCol = value; }
		}
		
		public Image PushImage
		{
			set
			{
				this.pushImage = value;
			}
			get
			{
				return(this.pushImage);
			}
		}
		
		/// <summary>
		/// Falls back to FocusImage, and through it to NormalImage; OnPaint reads the highImage
		/// field directly, so this fallback serves only callers of the getter.
		/// </summary>
		public Image HighImage
		{
			set
			{
				this.highImage = value;
			}
			get
			{
				if (this.highImage == null)
				{
					return this.FocusImage;
				}
				return(this.highImage);
			}
		}
		
		public Image DisableImage
		{
			set
			{
				this.disableImage = value;
			}
			get
			{
				return(this.disableImage);
			}
		}
		
		public Image HoverImage
		{
			set
			{
				this.hoverImage = value;
			}
			get
			{
				return(this.hoverImage);
			}
		}
		
		/// <summary>
		/// Used by OnPaint for a focused button in Normal state; with no focus image set this
		/// returns NormalImage.
		/// </summary>
		public Image FocusImage
		{
			set
			{
				this.focusImage = value;
			}
			get
			{
				if (this.focusImage == null)
				{
					return (this.NormalImage);
				}
				else
				{
					return (this.focusImage);
				}
			}
		}

		/// <summary>
		/// Order matters: background event, image choice, resize, image, caption, then base
		/// painting.
		/// </summary>
		protected override void OnPaint(PaintEventArgs pe)
		{
			this.OnBackDraw(pe);
			Image disp;
			switch (btnStatus)
			{
				case (BtnStatus.Normal):
					if (this.Focused)
					{
						disp = this.FocusImage;
					}
					else
					{
						disp = this.normalImage;
					}
					break;
				case (BtnStatus.Push):
					disp = this.pushImage;
					break;
				case (BtnStatus.High):
					disp = this.highImage;
					break;
				case (BtnStatus.Disable):
					disp = this.disableImage;
					break;
				case (BtnStatus.Hover):
					disp = this.hoverImage;
					break;
				default:
					// Reached only if btnStatus holds a value outside the enum; the TRACE define
					// at the top keeps this call compiled in.
					Trace.WriteLine("MnButtonの状態がおかしい!!");
					disp = this.normalImage;
					break;
			}
			// Resizing to the image makes ClientRectangle match it; with a null image the size is
			// kept and nothing is drawn.
			if (disp != null)
			{
				this.Width = disp.Width;
				this.Height = disp.Height;
			}
			if (disp != null)
			{
				if (this.TransparentCol == Color.Empty)
				{
					pe.Graphics.DrawImageUnscaled(disp, this.ClientRectangle);
				}
				else
				{
					// Drawing from a copy keeps MakeTransparent from altering the stored image;
					// the copy is disposed after each paint.
					using (Bitmap bitmap = new Bitmap(disp))
					{
						bitmap.MakeTransparent(this.TransparentCol);
						pe.Graphics.DrawImage(bitmap, this.ClientRectangle);
					}
				}
			}
			if (buttonName != " ")
			{
				Point pt = new Point(0, 0);
				// Measured inside the control's box so the centring below uses the wrapped text
				// size.
				SizeF size = pe.Graphics.MeasureString(buttonName,this.Font,new Size(this.Width,this.Height));
				switch (this.btnStatus)
				{
					case (BtnStatus.Normal):
						if (fontNormalPoint.X == -1 && fontNormalPoint.Y == -1)
						{
							// Centring example: Width 100 and text width 40.6 give (int)59.4 = 59,
							// /2 = 29; Height 30 and text height 16.2 give 13/2 = 6.
							pt.X = ((int)(this.Width - size.Width))/2;
							pt.Y = ((int)(this.Height - size.Height))/2;
						}
						else
						{
							pt = fontNormalPoint;
						}
						pe.Graphics.DrawString(buttonName, this.Font, new SolidBrush(this.FontNormalColor), pt);
						break;
					case (BtnStatus.Push):
						if (fontPushPoint.X == -1 && fontPushPoint.Y == -1)
						{
							// Pushed captions shift one pixel right and down for a pressed look:
							// the same example gives (30, 7).
							pt.X = ((int)(this.Width - size.Width)) / 2 + 1;
							pt.Y = ((int)(this.Height - size.Height)) / 2 + 1;
						}
						else
						{
							pt = fontPushPoint;
						}
						pe.Graphics.DrawString(buttonName, this.Font, new SolidBrush(this.FontPushColor), pt);
						break;
					case (BtnStatus.Disable):
						if (fontDisablePoint.X == -1 && fontDisablePoint.Y == -1)
						{
							pt.X = ((int)(this.Width - size.Width)) / 2;
							pt.Y = ((int)(this.Height - size.Height)) / 2;
						}
						else
						{
							pt = fontDisablePoint;
						}
						pe.Graphics.DrawString(buttonName, this.Font, new SolidBrush(this.FontDisableColor), pt);
						break;
					case (BtnStatus.High):
						if (fontHighPoint.X == -1 && fontHighPoint.Y == -1)
						{
							pt.X = ((int)(this.Width - size.Width)) / 2;
							pt.Y = ((int)(this.Height - size.Height)) / 2;
						}
						else
						{
							pt = fontHighPoint;
						}
						// High and Hover have no colour of their own and use the normal caption
						// colour.
						pe.Graphics.DrawString(buttonName, this.Font, new SolidBrush(this.FontNormalColor), pt);
						break;
					case (BtnStatus.Hover):
						if (fontHoverPoint.X == -1 && fontHoverPoint.Y == -1)
						{
							pt.X = ((int)(this.Width - size.Width)) / 2;
							pt.Y = ((int)(this.Height - size.Height)) / 2;
						}
						else
						{
							pt = fontHoverPoint;
						}
						pe.Graphics.DrawString(buttonName, this.Font, new SolidBrush(this.FontNormalColor), pt);
						break;
				}
			}
			base.OnPaint(pe);

		}

		/// <summary>
		/// The setter assigns only while nameFont is non-null, so once nameFont is null the font
		/// cannot be set again through this property.
		/// </summary>
		public override Font Font
		{
			get
			{
				if (nameFont != null)
				{
					return (nameFont);
				}
				else
				{
					return (null);
				}
			}
			set
			{
				if (nameFont != null)
				{
					this.nameFont = value;
				}
			}
		}

		/// <summary>
		/// Return starts a press only from Normal or Hover, so a High button cannot be pressed by
		/// key; auto-repeat while in Push does nothing more.
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs ke)
		{
			base.OnKeyDown(ke);
			if (this.CheckStatus != BtnStatus.Disable)
			{
				if ((this.CheckStatus == BtnStatus.Normal) || (this.CheckStatus == BtnStatus.Hover))
				{
					if (ke.KeyCode == Keys.Return)
					{
						timer.Start();
						// The prior state is saved before switching to Push so the release can
						// return to High.
						this.BeforeStatus = this.CheckStatus;
						this.CheckStatus = BtnStatus.Push;
						this.OnMnButtonStartEvent(new EventArgs());
						base.Focus();
					}
				}
			}
		}

		/// <summary>
		/// Any Return release on an enabled button raises the click, then End, even if the key-down
		/// did not start a press.
		/// </summary>
		protected override void OnKeyUp(KeyEventArgs ke)
		{
			base.OnKeyUp(ke);
			if (this.CheckStatus != BtnStatus.Disable)
			{
				if (ke.KeyCode == Keys.Return)
				{
					timer.Stop();
					this.OnMnButtonClickEvent(new EventArgs());
					if (this.BeforeStatus == BtnStatus.High)
					{
						this.CheckStatus = BtnStatus.High;
					}
					else
					{
						this.CheckStatus = BtnStatus.Normal;
					}
					this.OnMnButtonEndEvent(new EventArgs());
				}
			}
			
		}

		/// <summary>
		/// Unlike the key path, the left button presses from any enabled state, including High;
		/// focus is taken only when TabStop is set.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs me)
		{
			base.OnMouseDown(me);
			if (this.CheckStatus != BtnStatus.Disable)
			{
				if (me.Button == MouseButtons.Left)
				{
					timer.Start();
					this.BeforeStatus = this.CheckStatus;
					this.CheckStatus = BtnStatus.Push;
					this.OnMnButtonStartEvent(new EventArgs());
					if (this.TabStop)
					{
						base.Focus();
					}
				}
			}
		}

		/// <summary>
		/// Mouse release raises only End; the mouse click comes through OnClick.
		/// </summary>
		protected override void OnMouseUp(MouseEventArgs me)
		{
			base.OnMouseUp(me);
			if (this.CheckStatus != BtnStatus.Disable)
			{
				if (me.Button == MouseButtons.Left)
				{
					timer.Stop();
					if (this.BeforeStatus == BtnStatus.High)
					{
						this.CheckStatus = BtnStatus.High;
					}
					else
					{
						this.CheckStatus = BtnStatus.Normal;
					}
					this.OnMnButtonEndEvent(new EventArgs());
				}
			}
		}
		/// <summary>
		/// Requires Push, so only a press started by OnMouseDown and not yet ended by OnMouseUp
		/// raises the click.
		/// </summary>
		protected override void OnClick(EventArgs e)
		{
			base.OnClick (e);
			if ((this.CheckStatus != BtnStatus.Disable) && (this.CheckStatus == BtnStatus.Push))
			{
				this.OnMnButtonClickEvent(new EventArgs());
			}
		}

		/// <summary>
		/// An assignment of the current value is a no-op: no event and no repaint.
		/// </summary>
		private BtnStatus CheckStatus
		{
			set
			{
				if(this.btnStatus != value)
				{
					this.btnStatus = value;
					OnMnChangeStatus(new EventArgs());
					this.Invalidate();
				}
			}
			get
			{
				return(this.btnStatus);
			}
		}

		public string ButtonName
		{
			set
			{
				this.buttonName = value;
			}
			get
			{
				return(this.buttonName);
			}
		}
	
		public Color FontNormalColor
		{
			set
			{
				this.fontNormalColor = value;
			}
			get
			{
				return(this.fontNormalColor);
			}
		}
	
		public Color FontPushColor
		{
			set
			{
				this.fontPushColor = value;
			}
			get
			{
				return(this.fontPushColor);
			}
		}
	
		public Color FontDisableColor
		{
			set
			{
				this.fontDisableColor = value;
			}
			get
			{
				return(this.fontDisableColor);
			}
		}

		public Point FontNormalPoint
		{
			set
			{
				this.fontNormalPoint = value;
			}
			get
			{
				return(this.fontNormalPoint);
			}
		}

		public Point FontDisablePoint
		{
			set
			{
				this.fontDisablePoint = value;
			}
			get
			{
				return(this.fontDisablePoint);
			}
		}

		public Point FontPushPoint
		{
			set
			{
				this.fontPushPoint = value;
			}
			get
			{
				return(this.fontPushPoint);
			}
		}
		
		public Point FontHoverPoint
		{
			set
			{
				this.fontHoverPoint= value;
			}
			get
			{
				return(this.fontHoverPoint);
			}
		}

		public Point FontHighPoint
		{
			set
			{
				this.fontHighPoint = value;
			}
			get
			{
				return(this.fontHighPoint);
			}
		}


		private void btnChangeStatus(object sender, System.EventArgs e)
		{
			this.Invalidate();
			this.Update();
		}

		/// <summary>
		/// Ignored while pressed; a High button stays High, since assigning the same value changes
		/// nothing.
		/// </summary>
		private void changeStatusHover(object sender, System.EventArgs e)
		{
			if ((this.CheckStatus != BtnStatus.Disable) && (btnStatus != BtnStatus.Push))
			{
				this.BeforeStatus = this.CheckStatus;
				if (this.CheckStatus == BtnStatus.High)
				{
					this.CheckStatus = BtnStatus.High;
				}
				else
				{
					this.CheckStatus = BtnStatus.Hover;
				}
			}
		}

		/// <summary>
		/// Hover returns to High or Normal by BeforeStatus; a press dragged off the button stays in
		/// Push.
		/// </summary>
		private void changeStatusLeave(object sender, System.EventArgs e)
		{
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
					}
				}
				else if (this.CheckStatus == BtnStatus.Push)
				{
					this.CheckStatus = BtnStatus.Push;
				}
			}
		}

		/// <summary>
		/// Stops any hold-down in progress without changing state.
		/// </summary>
		private void lostFocus(object sender, System.EventArgs e)
		{
			timer.Stop();
			this.Invalidate();
		}

		/// <summary>
		/// Hiding saves the state and disables the button; showing restores High or else Normal, so
		/// a hidden Push comes back as Normal.
		/// </summary>
		private void visibleChange(object sender, System.EventArgs e)
		{
			if (this.Visible == true)
			{
				if (this.BeforeStatus == BtnStatus.High)
				{
					this.CheckStatus = BtnStatus.High;
				}
				else
				{
					this.CheckStatus = BtnStatus.Normal;
				}
			}
			else if (this.Visible == false)
			{
				this.BeforeStatus = this.CheckStatus;
				this.CheckStatus = BtnStatus.Disable;
			}
		}

		private void setChangeIntervalTime(object sender, System.EventArgs e)
		{
			timer.Interval = this.IntervalTime;
		}

		private void setChangeStartTime(object sender, System.EventArgs e)
		{
			timer.Interval = this.StartTime;
		}

		/// <summary>
		/// 長押し時に起動するイベント
		/// </summary>
		protected void OnMnButtonHoldDown(Object sender, System.EventArgs e)
		{
			if (this.MnButtonDownHoldEvent != null)
			{
				this.MnButtonDownHoldEvent(this, e);
			}
		}

		protected void OnMnChangeStatus(System.EventArgs e)
		{
			if (this.MnChangeStatusEvent != null)
			{
				this.MnChangeStatusEvent(this, e);
			}
		}

		protected void OnMnButtonStartEvent(System.EventArgs e)
		{
			if (this.MnButtonStartEvent != null)
			{
				this.MnButtonStartEvent(this, e);
			}
		}

		protected void OnMnButtonEndEvent(System.EventArgs e)
		{
			if (this.MnButtonEndEvent != null)
			{
				this.MnButtonEndEvent(this, e);
			}

		}

		protected void OnMnButtonClickEvent(System.EventArgs e)
		{
			if (this.MnButtonClickEvent != null)
			{
				this.MnButtonClickEvent(this, e);
			}

		}

		protected void OnMnButtonRightClickEvent(System.EventArgs e)
		{
			if (this.MnButtonRightClickEvent != null)
			{
				this.MnButtonRightClickEvent(this, e);
			}

		}

		private void MnButton_Enter(object sender, System.EventArgs e)
		{
			this.Invalidate();
		}
		
		private void MnButton_GotFocus(object sender, System.EventArgs e)
		{
			this.Invalidate();
		}

		public event EventHandler MnChangeStatusEvent;
		public event EventHandler MnButtonStartEvent;
		public event EventHandler MnButtonRightClickEvent;
		public event EventHandler MnButtonEndEvent;
		public event EventHandler MnButtonClickEvent;

		/// <summary>
		/// Setting both fields makes later restores return to the state chosen here.
		/// </summary>
		public BtnStatus ButtonStatus
		{
			set
			{
				this.BeforeStatus = value;
				this.CheckStatus = value;
			}
			get
			{
				return (this.CheckStatus);
			}
		}

		/// <summary>
		/// Negative values are made positive and zero becomes 10: -500 gives 500, 0 gives 10.
		/// </summary>
		public int IntervalTime
		{
			set
			{
				if (value > 0)
				{
					intervalTime = value;
				}
				else if (value < 0)
				{
					intervalTime = -(value);
				}
				else
				{
					intervalTime = 10;
				}
			}
			get
			{
				return (intervalTime);
			}
			
		}

		/// <summary>
		/// Same rule as IntervalTime, but also writes timer.Interval at once, so a change during a
		/// hold resets the current wait.
		/// </summary>
		public int StartTime
		{
			set
			{
				if (value > 0)
				{
					startTime = value; ;
					timer.Interval = value;
				}
				else if (value < 0)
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
				return (startTime);
			}
		}
		/// <summary>
		/// The base result is discarded and false is returned, reporting the key as unhandled so it
		/// goes on to the key events.
		/// </summary>
		protected override bool ProcessDialogKey(Keys keyData)
		{
			base.ProcessDialogKey(keyData);
			return (false);
		}

		protected void OnBackDraw(PaintEventArgs e)
		{
			if (this.BackDraw != null)
			{
				this.BackDraw(this, e);
			}
		}

	}

}
