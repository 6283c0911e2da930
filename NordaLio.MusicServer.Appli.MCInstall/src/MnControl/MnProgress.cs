/*
 * A Windows Forms progress bar that draws a skinned bar from left, center and right images, or a
 * plain colored bar when any fill image is missing. OnPaint first draws the background: the left
 * and right images at the two ends, with the center image repeated between them. It then works out
 * the filled width from Value and Max inside the margins and draws the fill images centred
 * vertically. Only setting Value or resizing repaints the control, so set the images, Max and
 * margins before Value starts changing.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace NordaLio.MusicServer.Appli.MCInstall.MnControl {
	public class MnProgress:System.Windows.Forms.Control {
		private System.ComponentModel.Container components = null;
		private System.Drawing.Image PBackImage_Left;
		private System.Drawing.Image PBackImage_Center;
		private System.Drawing.Image PBackImage_Right;
		private System.Drawing.Image PImage_Left;
		private System.Drawing.Image PImage_Center;
		private System.Drawing.Image PImage_Right;
		private int PMax;
		private int PValue;
		private int PRightSpace;
		private System.Drawing.Color PLineColor;
		private int PLeftMargin;
		private int PRightMargin;

		public MnProgress() {
			InitializeComponent();
			// Doing all painting in OnPaint, with double buffering, stops the background erase and
			// the redraw from flickering as separate steps.
			this.SetStyle(ControlStyles.AllPaintingInWmPaint,true);
			this.SetStyle(ControlStyles.UserPaint,true);
			this.SetStyle(ControlStyles.DoubleBuffer,true);
			this.SetStyle(ControlStyles.Selectable, false);
		}

		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if(components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent() {
			this.Name = "CMNProgress";
			this.Resize += new EventHandler(CMNProgress_Resize);
		}

		protected override void OnPaint(PaintEventArgs e) {
			Graphics g = e.Graphics;
			if(this.BackImage_Left!=null && this.BackImage_Center!=null && this.BackImage_Right!=null) {
				g.DrawImage(this.BackImage_Left,0,0);

				int width = Width - this.BackImage_Left.Width - this.BackImage_Right.Width;
				int i = 0;
				int x;
				// Whole center tiles are drawn and counted in i, and the leftover s is cropped
				// from the tile's left edge; for example, width 100 with a 30-pixel tile gives 3
				// tiles and a 10-pixel piece.
				for(x=0;x<width/this.BackImage_Center.Width;x++) {
					g.DrawImage(this.BackImage_Center,x*this.BackImage_Center.Width+this.BackImage_Left.Width,0);
					i += this.BackImage_Center.Width;
				}
				int s = width - i;
				g.DrawImage(this.BackImage_Center, i+this.BackImage_Left.Width, 0,
					new Rectangle(0, 0, s, this.BackImage_Center.Height),
					GraphicsUnit.Pixel);

				g.DrawImage(this.BackImage_Right,Width-this.BackImage_Right.Width,0);
			}
			
			if(this.Image_Left!=null && this.Image_Center!=null && this.Image_Right!=null) {
				if(this.Max>0 && this.Value>0) {
					int width;
					int leftWidth ;
					int rightWidth ;
					// Centres the fill against the background image's height, or against the
					// control height when there is no background.
					int y = ((this.BackImage_Left!=null ? this.BackImage_Left.Height : Height) - this.Image_Left.Height) / 2;
					// The margins narrow only the fill; the background still spans the whole
					// control.
					int useWidth = Width - this.LeftMargin - this.RightMargin;
					int targetWidth = useWidth * this.Value / this.Max;
					// Value 1 of 1000 over 200 pixels gives 0, which is raised to 1 so any
					// progress shows; a fill that reaches exactly the full width while Value
					// differs from Max is cut back by RightSpace.
					if(targetWidth > useWidth)
						targetWidth = useWidth;
					else if(this.Value > 0 && targetWidth == 0)
						targetWidth = 1;
					else if(this.Value != this.Max && targetWidth == useWidth)
						targetWidth = useWidth - this.RightSpace;

					// A fill narrower than the three images together is split into thirds with
					// cropped ends; for example, 10 pixels gives ends of 3 and a center of 4,
					// while 2 pixels gives 0 for both ends and the center takes all 2.
					if(targetWidth<this.Image_Left.Width + this.Image_Center.Width + this.Image_Right.Width) {
						int w = targetWidth / 3;
						if(w<1) {
							width = targetWidth;
							leftWidth=0;
							rightWidth=0;
						} else {
							leftWidth=w;
							rightWidth=w;
							width = targetWidth-leftWidth-rightWidth;
						}
					} else {
						leftWidth=this.Image_Left.Width;
						rightWidth=this.Image_Right.Width;
						width = targetWidth-leftWidth-rightWidth;
					}
					
					
					int x = 0;
					if(leftWidth>0) {
						g.DrawImage(this.Image_Left, x+this.LeftMargin, y, 
							new Rectangle(0, 0, leftWidth, Image_Left.Height),
							GraphicsUnit.Pixel);
						x += leftWidth;
					}

					if(width>0) {
						int wi = 0;
						while(wi<width) {
							// A tile is drawn whole only while more than one tile's width remains,
							// so the last piece, even an exact fit, goes through the cropping
							// call.
							if(width-wi > this.Image_Center.Width) {
								g.DrawImage(this.Image_Center, x+this.LeftMargin+wi, y);
								wi += this.Image_Center.Width;
							}
							else {
								g.DrawImage(this.Image_Center, x+this.LeftMargin+wi, y, 
									new Rectangle(0, 0, width-wi, Image_Left.Height),
									GraphicsUnit.Pixel);
								break;
							}
						}
					}
					x += width;

					
					if(rightWidth>0) {
						g.DrawImage(this.Image_Right, x+this.LeftMargin, y, 
							new Rectangle(0, 0, rightWidth, Image_Right.Height),
							GraphicsUnit.Pixel);
					}
				}
			}
			else {
				// Without fill images the bar fills the full control width and height, ignoring
				// the margins.
				if(this.Max>0 && this.Value>0) {
					int width = Width * this.Value / this.Max;
					g.FillRectangle(new SolidBrush(this.LineColor), 0, 0, width, Height);
				}
			}
		}

		private void CMNProgress_Resize(object sender, EventArgs e) {
			this.Invalidate();
		}

		public Image BackImage_Left{
			set {
				this.PBackImage_Left = value;
				// A left background image also sets the control's height to its own height.
				if(this.PBackImage_Left!=null)
					this.Size = new Size(this.Width,this.PBackImage_Left.Height);
			}
			get {
				return this.PBackImage_Left;
			}
		}

		public Image BackImage_Center{
			set {
				this.PBackImage_Center = value;
			}
			get {
				return this.PBackImage_Center;
			}
		}

		public Image BackImage_Right{
			set {
				this.PBackImage_Right = value;
			}
			get {
				return this.PBackImage_Right;
			}
		}
		
		public Image Image_Left{
			set {
				this.PImage_Left = value;
			}
			get {
				return this.PImage_Left;
			}
		}

		public Image Image_Center{
			set {
				this.PImage_Center = value;
			}
			get {
				return this.PImage_Center;
			}
		}
		
		public Image Image_Right{
			set {
				this.PImage_Right = value;
			}
			get {
				return this.PImage_Right;
			}
		}
		
		/// <summary>
		/// Changing Max neither clamps the current Value nor repaints.
		/// </summary>
		public int Max {
			set {
				this.PMax = value;
			}
			get {
				return this.PMax;
			}
		}

		public int Value {
			set {
				// An unchanged value skips the repaint, and a value above Max is stored as Max;
				// zero or negative values are kept but draw no fill.
				if(this.PValue!=value) {
					if(value<=this.PMax)
						this.PValue = value;
					else
						this.PValue = this.PMax;
					this.Invalidate();
				}
			}
			get {
				return this.PValue;
			}
		}

		public int RightSpace {
			set {
				this.PRightSpace = value;
			}
			get {
				return this.PRightSpace;
			}
		}

		public Color LineColor {
			set {
				this.PLineColor = value;
			}
			get {
				return this.PLineColor;
			}
		}
		
		public int LeftMargin {
			set {
				this.PLeftMargin = value;
			}
			get {
				return this.PLeftMargin;
			}
		}

		public int RightMargin {
			set {
				this.PRightMargin = value;
			}
			get {
				return this.PRightMargin;
			}
		}
	}
}
