/*
 * Provides a borderless dialog form that paints all of itself: a shadowed frame, a gradient band
 * at the bottom, a title bar and a one-pixel border, and that the user can drag by its client
 * area. The static constructor cuts the shared header, window and blue pattern images out of
 * resource pictures once for all instances. Each instance then builds its size-dependent painters
 * in StaticDataMake, which must run again whenever the size changes. Activation events switch the
 * title bar between its active and inactive look, and pressing Escape cancels the dialog.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

using NordaLio.MusicServer.Appli.McWLANSearch.Common;
using NordaLio.MusicServer.Appli.McWLANSearch.Resource;
using NordaLio.MusicServer.Appli.McWLANSearch.MnControl.Lib;

namespace NordaLio.MusicServer.Appli.McWLANSearch.Screen
{
	public class DialogScreen2 : System.Windows.Forms.Form
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Client coordinates where the drag began, kept as the anchor that later mouse positions
		/// are measured against.
		/// </summary>
		private Point MouseDownPoint;
		private bool MouseIsDown;

		MnImageLine HeadBarA, HeadBar;

		/// <summary>
		/// Selects the title bar look: true uses HeadBarA, PTitleimgA and PStrColA, false uses
		/// HeadBar, PTitleimg and PStrCol.
		/// </summary>
		private bool ActiveF;
		
// static 
		private static Image HeaderImage;
		private static int HeaderImageH;
		private static Image HeaderImageA;
		private static int HeaderImageAH;
		
		private static Image BackTopImage;
		private static Image BackTopGradSize;
		private static Image BackTopShadow;
		private static Image BackTopGrad;
		private static int BackTopGradH;
		private static int BackTopGradSizeH;
		private MnFrameShadow TopFrame;
		private MnImageLine TopGradLineSize, TopGradLine;

		private static Font SmallFont;
		private static Image Blueparts;
		private static int BluepartsW;
		private static int BluepartsH;

// non static 
		private Image PTitleimg, PTitleimgA;
		private int PTitleX;
		private String PTitleStr;
		private Color PStrColA = ColDef.DLG_Title_WHITEBLUE;
		private Color PStrCol = ColDef.BARBTN_STRING_GRAY;
		/// <summary>
		/// The static constructor has already run before this initializer, so SmallFont is set by
		/// now.
		/// </summary>
		private Font  PStrFont = SmallFont;

		
		/// <summary>
		/// Cuts the header, window and pattern slices once, and caches their heights and widths for
		/// the layout in StaticDataMake.
		/// </summary>
		static DialogScreen2()
		{
			Image HeaderBarimg = MnResource.GetPicture("dialog_bar_e.png");
			HeaderImage = MnPaintLib.CreateClipImage(HeaderBarimg,280,24,26,22);
			HeaderImageH = HeaderImage.Height;
			HeaderImageA = MnPaintLib.CreateClipImage(HeaderBarimg, 280,0,26,22);
			HeaderImageAH = HeaderImageA.Height;

			Image WindowsImgOld = MnResource.GetPicture("window.png");
			BackTopImage = MnPaintLib.CreateClipImage(WindowsImgOld,0,0,26,26);
			
			BackTopGradSize = MnPaintLib.CreateClipImage(WindowsImgOld,0,32,26,74);
			BackTopGradSizeH = BackTopGradSize.Height;
			
			BackTopShadow = MnPaintLib.CreateClipImage(WindowsImgOld,22,32,4,74);

			BackTopGrad = MnPaintLib.CreateClipImage(WindowsImgOld,0,112,26,74);
			BackTopGradH = BackTopGrad.Height;

			Image BluePartsImg = MnResource.GetPicture("tripartition.png");

			Blueparts = MnPaintLib.CreateClipImage(BluePartsImg,73,73,8,8);
			BluepartsW = Blueparts.Width;
			BluepartsH = Blueparts.Height;

			FontFamily FFamily = new FontFamily("Arial");
			SmallFont = new Font(FFamily,14,FontStyle.Regular,GraphicsUnit.Pixel);

		}


		public DialogScreen2()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// The form draws everything in OnPaint, so user painting plus double buffering keeps a
			// repaint from flickering.
			this.SetStyle(ControlStyles.AllPaintingInWmPaint,true);
			this.SetStyle(ControlStyles.UserPaint,true);
			this.SetStyle(ControlStyles.DoubleBuffer,true);
			// Runs after InitializeComponent so the painters are built for the designer's 300x300
			// client size.
			StaticDataMake();
			ActiveF = true;
		}


		public DialogScreen2(int dialogwidth, int dialogheight)
		{
			InitializeComponent();

			this.Width = dialogwidth;
			this.Height = dialogheight;

			this.SetStyle(ControlStyles.AllPaintingInWmPaint,true);
			this.SetStyle(ControlStyles.UserPaint,true);
			this.SetStyle(ControlStyles.DoubleBuffer,true);
			// Runs after the size is set, so the painters match the requested dialog size.
			StaticDataMake();
			ActiveF = true;
		}

		
		/// <summary>
		/// Rebuilds every size-dependent painter from the current Width and Height. The frame
		/// shadow starts 22 pixels down, just below the header bar.
		/// </summary>
		protected virtual void StaticDataMake()
		{
			Rectangle SrcRect;
			int GradPY,GradH;

			// For a form 300 high and a 74-pixel gradient image, this gives GradPY 226 and GradH
			// 74, which places the band at the bottom.
			CulcGradHeight(Height,BackTopGradH,out GradPY,out GradH);

			SrcRect = new Rectangle(0,22,this.Width,this.Height-22);
			TopFrame = new MnFrameShadow(BackTopImage,8,SrcRect);

			Rectangle TopGradRect = new Rectangle(0,GradPY,this.Width,GradH);
			TopGradLineSize = new MnImageLine(BackTopGradSize,new Size(8,BackTopGradSizeH),TopGradRect,MnImageLine.DrawDirection.Horizon);
			TopGradLine = new MnImageLine(BackTopGrad,new Size(8,BackTopGradH),TopGradRect,MnImageLine.DrawDirection.Horizon);

			// white back title Bar 
			Rectangle hRect = new Rectangle(0,0,this.Width,HeaderImageH);
			HeadBar = new MnImageLine(HeaderImage,new Size(8,HeaderImageH),hRect,MnImageLine.DrawDirection.Horizon);
			HeadBarA = new MnImageLine(HeaderImageA,new Size(8,HeaderImageAH),hRect,MnImageLine.DrawDirection.Horizon);
		}


		/// <summary>
		/// Clamps the gradient band to the form. If the form is no taller than the gradient, the
		/// band fills it from the top. Otherwise it sits at the bottom with the image's own height.
		/// </summary>
		void CulcGradHeight(int h,int gradH,out int gradLocY,out int calGradH)
		{
			if( h <= gradH )
			{
				calGradH = h;
				gradLocY = 0;
				return;
			}
	
			calGradH = gradH;
			gradLocY = h-gradH;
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
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(DialogScreen2));
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.ClientSize = new System.Drawing.Size(300, 300);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DialogScreen2";
			this.Text = "Search";
		}
		#endregion

		/// <summary>
		/// Paint order matters because each step draws over the previous one, so the border goes on
		/// last and lies on top.
		/// </summary>
		protected override void OnPaint(PaintEventArgs pe)
		{

			// shadow
			TopFrame.ShadowFillPaint(pe.Graphics);
			
			// gradation line
			TopGradLine.LinePaint(pe);

			// blue header image
			TitleBarPaintG(pe.Graphics);


			// framing boarder
			pe.Graphics.DrawRectangle(new Pen(Color.FromArgb(146,154,170),1),0,0,this.Width-1,this.Height-1);

			base.OnPaint( pe );
		}


		/// <summary>
		/// Draws the title icon at PTitleX, centred vertically in the header, then the text 3
		/// pixels to its right. Inactive text sits 2 pixels lower.
		/// </summary>
		private void TitleBarPaintG(Graphics g)
		{
			Brush StrBr = new SolidBrush(PStrColA);
			Brush FalseStrBr = new SolidBrush(PStrCol);
			
			int LeftWidth = 0;
			if(ActiveF)
			{
				HeadBarA.LinePaintG(g);
				if( PTitleimgA != null )
				{
					// For example, a 22-pixel header and a 16-pixel icon give a y of 3.
					g.DrawImage(PTitleimgA,PTitleX,(HeaderImageAH-PTitleimgA.Height)/2);
					LeftWidth = PTitleimgA.Width;
				}
				if( PTitleStr != null )
				{
					SizeF sizef = g.MeasureString(PTitleStr,PStrFont,new SizeF(Width,Height));
					g.DrawString(PTitleStr,PStrFont,StrBr,PTitleX+LeftWidth+3,((HeaderImageAH-sizef.Height)/2));
				}
			}
			else
			{	
				HeadBar.LinePaintG(g);
				if( PTitleimg != null )
				{
					g.DrawImage(PTitleimg,PTitleX,(HeaderImageH-PTitleimg.Height)/2);
					LeftWidth = PTitleimg.Width;
				}
				if( PTitleStr != null )
				{
					SizeF sizef = g.MeasureString(PTitleStr,PStrFont,new SizeF(Width,Height));
					g.DrawString(PTitleStr,PStrFont,FalseStrBr,PTitleX+LeftWidth+3,((HeaderImageAH-sizef.Height)/2)+2);
				}
			}
		}
		


		protected override void OnActivated(EventArgs e)
		{
			ActiveF = true;
			// Repaints so the title bar switches to its active look.
			Invalidate();
			base.OnActivated(e);
		}

		protected override void OnDeactivate(EventArgs e)
		{
			ActiveF = false;
			this.Invalidate();
			base.OnDeactivate(e);
		}


		protected override void OnMouseDown(MouseEventArgs e)
		{
			// A right-button press never starts a drag.
			if( e.Button == MouseButtons.Right )
				return;

			MouseIsDown = true;
			Point ptp = new Point(e.X,e.Y);
			MouseDownPoint = ptp;

			base.OnMouseDown(e);
		}


		protected override void OnMouseMove(MouseEventArgs e)
		{
			Point ptp = new Point(e.X,e.Y);

			if(MouseIsDown)
			{
				// Moves the form only while the cursor's screen position is inside the desktop
				// working area.
				if( SystemInformation.WorkingArea.Contains(PointToScreen(ptp)) )
				{
					// The form follows the pointer by its offset from the press point. A press at
					// (10,5) followed by a move to (14,5) adds 4 to Left.
					this.Top +=  e.Y - MouseDownPoint.Y;
					this.Left += e.X - MouseDownPoint.X;
				}
			}
			
			base.OnMouseMove(e);
		}


		protected override void OnMouseUp(MouseEventArgs e)
		{
			// Any release but the right button, which never sets it, clears the drag flag.
			if( e.Button != MouseButtons.Right )
				MouseIsDown = false;

			base.OnMouseUp(e);
		}


		public void Panel_MouseAttach(object sender, EventArgs e)
		{
		}


		protected override bool ProcessKeyPreview(ref Message m)
		{
			// Raises the form's own key events for messages aimed at child controls, so Escape
			// reaches OnKeyUp even when a child has focus.
			ProcessKeyEventArgs( ref m );
			return base.ProcessKeyPreview(ref m);
		}


		protected override void OnKeyUp(KeyEventArgs e)
		{
			Keys keydata;

			keydata = e.KeyCode;

			switch( keydata )
			{
				case Keys.Escape:
					// While the form is shown with ShowDialog, setting DialogResult closes it.
					this.DialogResult = DialogResult.Cancel;
					break;

				default:
					break;
			}

			base.OnKeyUp (e);
		}

		#region public

		/// <summary>
		/// Tiles the blue pattern slice over a rectangle starting at (0,0) and sized to contrlSize.
		/// </summary>
		public static void CntrlBlueBackDraw(Point loc, Size contrlSize, Graphics g, int h)
		{
			Rectangle BluePartsRect = new Rectangle(0,0,contrlSize.Width,contrlSize.Height );
			MnPaintLib.PatternDraw(g,Blueparts,BluePartsRect,new Rectangle(0,0,BluepartsW,BluepartsH));
		}

		/// <summary>
		/// Title icon for the inactive state. None of these title setters repaint, so a change
		/// shows at the next paint.
		/// </summary>
		public Image Tileimg
		{
			get{ return PTitleimg;}
			set{ PTitleimg = value;}
		}

		public Image TileimgA
		{
			get{ return PTitleimgA;}
			set{ PTitleimgA = value;}
		}

		public int TitleX
		{
			get{ return PTitleX;}
			set{ PTitleX = value;}
		}
		
		public String TitleStr
		{
			get{return PTitleStr;}
			set{PTitleStr = value;}
		}

		public Color StrColA
		{
			get{return PStrColA;}
			set{PStrColA = value;}
		}
		
		public Color StrCol
		{
			get{return PStrCol;}
			set{PStrCol = value;}
		}

		public Font StrFont
		{
			get{return PStrFont;}
			set{PStrFont = value;}
		}

		/// <summary>
		/// Use this instead of Width, because it rebuilds the painters and repaints. Setting Width
		/// directly leaves the painters at the old size.
		/// </summary>
		public int thisWidth
		{
			get{ return this.Width;}
			set
			{
				this.Width = value;
				
				StaticDataMake();
				
				this.Invalidate();
				
				return;
			}
		}

		public int thisHeight
		{
			get{ return this.Height;}
			set
			{
				this.Height = value;
				
				StaticDataMake();
				
				this.Invalidate();
				
				return;
			}
		}

		#endregion
	}
}
