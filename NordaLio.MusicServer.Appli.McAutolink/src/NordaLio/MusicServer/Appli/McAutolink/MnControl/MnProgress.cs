/*
 * Draws a custom progress bar. The background is built from three images: a left cap, a center
 * tile repeated across the width, and a right cap. Over it the bar is drawn from three images,
 * with a length proportional to Value/Max of the width between the margins. If any bar image is
 * missing, a solid LineColor rectangle is drawn instead. Value changes and resizes trigger a
 * repaint; the other setters do not.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace NordaLio.MusicServer.Appli.McAutolink.MnControl
{
	/// <summary>
	/// Summary description for MnProgress.
	/// </summary>
	public class MnProgress : System.Windows.Forms.Control
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// The background is drawn only when all three of these are non-null.
		/// </summary>
		private System.Drawing.Image PBackImage_Left = null;
		private System.Drawing.Image PBackImage_Center = null;
		private System.Drawing.Image PBackImage_Right = null;
		/// <summary>
		/// All three bar images are needed; otherwise OnPaint uses the LineColor fill.
		/// </summary>
		private System.Drawing.Image PImage_Left = null;
		private System.Drawing.Image PImage_Center = null;
		private System.Drawing.Image PImage_Right = null;
		private int PMax = 0;
		private int PValue = 0;
		/// <summary>
		/// Pixels held back when the computed bar would reach full width but Value is still below
		/// Max.
		/// </summary>
		private int PRightSpace = 0;
		private Color PLineColor = Color.Black;
		private int PLeftMargin = 0;
		private int PRightMargin = 0;

		public MnProgress()
		{
			InitializeComponent();

			// With these styles, OnPaint draws everything into a back buffer, which avoids
			// flicker, and the control never takes focus.
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.DoubleBuffer, true);
			SetStyle(ControlStyles.Selectable, false);
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.Name = "CMNProgress";
		    this.Resize += new System.EventHandler(this.CMNProgress_Resize);
		}
		#endregion

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			Brush brush;

			//背景画像
			if(BackImage_Left != null && BackImage_Center != null && BackImage_Right != null)
			{
				g.DrawImage(BackImage_Left, 0, 0);

				//((コントロールのサイズ)-(左端画像サイズ)-(右端画像サイズ))/(中央画像幅)
				int iWidth = Width - BackImage_Left.Width - BackImage_Right.Width;
				int iDrowingWidth = 0;
				int i;
				for(i=0; i<iWidth/BackImage_Center.Width; i++)
				{
					g.DrawImage(BackImage_Center, 
						(i * BackImage_Center.Width) + BackImage_Left.Width, 0);
					iDrowingWidth += BackImage_Center.Width;
				}
				//((コントロールのサイズ)-(左端画像サイズ)-(右端画像サイズ))%(中央画像幅)
				int iCenterRemainer = iWidth - iDrowingWidth;
				g.DrawImage(BackImage_Center,
					iDrowingWidth + BackImage_Left.Width, 0,
					new Rectangle(0, 0, iCenterRemainer, BackImage_Center.Height),
					GraphicsUnit.Pixel);
			
				g.DrawImage(BackImage_Right, Width - BackImage_Right.Width, 0);
			}

			if(Image_Left != null && Image_Center != null && Image_Right != null)
			{
				if((Max > 0) && (Value > 0))
				{
					int iCenter;
					int iLeft;
					int iRight;

					// Centers the bar vertically within the height of the left background image,
					// or within the control's height when that image is not set.
					int iTop = (((BackImage_Left != null ? BackImage_Left.Height : Height) - Image_Left.Height)/2);

					// Multiplying before dividing keeps integer precision; e.g. margins 5+5 on
					// Width 210 give 200, and Value 30 of Max 120 gives 50.
					int iMaxWidth = Width - LeftMargin - RightMargin;
					int iMax = iMaxWidth * Value/Max;
					// Clamps the length: never wider than the track, at least 1 px for any
					// positive Value, and full width only when Value equals Max.
					if(iMax > iMaxWidth)
						iMax = iMaxWidth;
					else if((Value > 0) && (iMax == 0))
						iMax = 1;
					else if((Value != Max) && (iMax == iMaxWidth))
						iMax = iMaxWidth - RightSpace;

					int iLength;

					// When the length is too short for all three images, it is split into thirds;
					// e.g. iMax 10 gives 3, 4, 3, while iMax 2 gives iLength 0 and a center-only
					// bar.
					if(iMax < Image_Left.Width + Image_Center.Width + Image_Right.Width)
					{
						iLength = iMax / 3;
						if(iLength < 1 )
						{
							iCenter = iMax;
							iLeft = 0;
							iRight = 0;
						}
						else
						{
							iLeft = iLength;
							iRight = iLength;
							iCenter = iMax - iLeft - iRight;
						}
					}
					else
					{
						iLeft = Image_Left.Width;
						iRight = Image_Right.Width;
						iCenter = iMax - iLeft - iRight;
					}

					int X = 0;

					if(iLeft > 0)
					{
						// End caps are cropped from the left edge of their images to the computed
						// width.
						g.DrawImage(Image_Left, 
							X + LeftMargin, iTop,
							new Rectangle(0, 0, iLeft, Image_Left.Height),
							GraphicsUnit.Pixel);
						X += iLeft;
					}

					if(iCenter > 0)
					{
						int i=0;
						while(i < iCenter)
						{
							// Whole center tiles are drawn while more than one tile width remains;
							// the last piece is cropped to fit.
							if((iCenter - i) > Image_Center.Width)
							{
								g.DrawImage(Image_Center,
									X + LeftMargin + i, iTop);
								i += Image_Center.Width;
							}
							else
							{
								g.DrawImage(Image_Center,
									X + LeftMargin + i, iTop,
									new Rectangle(0, 0, iCenter - i, Image_Left.Height),
									GraphicsUnit.Pixel);
								break;
							}
						}
					}
					X += iCenter;

					if(iRight > 0)
					{
						g.DrawImage(Image_Right,
							X + LeftMargin , iTop,
							new Rectangle(0, 0, iRight, Image_Right.Height),
							GraphicsUnit.Pixel);
					}

				}
			}
			else
			{
				if(Max > 0 && Value > 0)
				{
					// The fallback fill spans the whole control width and ignores the margins;
					// e.g. Width 200 with Value 1 of Max 4 fills 50 px.
					int iMax = Width * Value / Max;
					brush = new SolidBrush(LineColor);
					g.FillRectangle(brush, 0, 0, iMax, Height);
				}
			}
		}

		/// <summary>
		/// Repaints on resize, because the tile counts and bar length depend on Width.
		/// </summary>
		private void CMNProgress_Resize(object sender, System.EventArgs e)
		{
			Invalidate();
		}

		/// <summary>
		/// Setting this image also sets the control height to the image height; none of the image
		/// setters repaint.
		/// </summary>
		public System.Drawing.Image BackImage_Left
		{
			set
			{
				PBackImage_Left = value;
				if(PBackImage_Left != null)
					this.Size = new Size(this.Width, PBackImage_Left.Height);
			}
			get
			{
				return PBackImage_Left;
			}
		}

		public System.Drawing.Image BackImage_Center
		{
			set
			{
				PBackImage_Center = value;
			}
			get
			{
				return PBackImage_Center;
			}
		}

		public System.Drawing.Image BackImage_Right
		{
			set
			{
				PBackImage_Right = value;
			}
			get
			{
				return PBackImage_Right;
			}
		}

		public System.Drawing.Image Image_Left
		{
			set
			{
				PImage_Left = value;
			}
			get
			{
				return PImage_Left;
			}
		}

		public System.Drawing.Image Image_Center
		{
			set
			{
				PImage_Center = value;
			}
			get
			{
				return PImage_Center;
			}
		}

		public System.Drawing.Image Image_Right
		{
			set
			{
				PImage_Right = value;
			}
			get
			{
				return PImage_Right;
			}
		}

		/// <summary>
		/// Changing Max neither repaints nor re-clamps a Value already stored.
		/// </summary>
		public int Max
		{
			set
			{
				PMax = value;
			}
			get
			{
				return PMax;
			}
		}

		public int Value
		{
			set
			{
				// Nothing happens unless the value changes; anything above Max is stored as Max,
				// so Max must be set first (with Max 0, any positive Value becomes 0).
				if(PValue != value)
				{
					if(value <= PMax)
						PValue = value;
					else
						PValue = PMax;
					Invalidate();
				}
			}
			get
			{
				return PValue;
			}
		}

		public int RightSpace
		{
			set
			{
				PRightSpace = value;
			}
			get
			{
				return PRightSpace;
			}
		}
		public System.Drawing.Color LineColor
		{
			set
			{
				PLineColor = value;
			}
			get
			{
				return PLineColor;
			}
		}
		public int LeftMargin
		{
			set
			{
				PLeftMargin = value;
			}
			get
			{
				return PLeftMargin;
			}
		}
		public int RightMargin
		{
			set
			{
				PRightMargin = value;
			}
			get
			{
				return PRightMargin;
			}
		}
	}
}
