/*
 * Provides a borderless dialog base that paints its own frame, bottom gradient and title bar, and
 * lets the user drag the window from its client area. Shared images and the font are clipped from
 * resource pictures once in the static constructor; StaticDataMake builds per-size drawing objects
 * from them and must run again whenever the size changes, which the thisWidth and thisHeight
 * setters do. OnPaint layers frame, gradient, title bar and a one-pixel border, picking title
 * images and text colour from ActiveF, which activation events toggle. Escape sets DialogResult to
 * Cancel, and the static Cntrl...BackDraw helpers let child controls paint a background matching
 * the form behind them.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib;
using NordaLio.MusicServer.Appli.NorvoLio.Resource;
using NordaLio.MusicServer.Appli.NorvoLio.Common;

namespace NordaLio.MusicServer.Appli.NorvoLio.Screen
{
	public class DialogScreen2 : System.Windows.Forms.Form
	{
		private System.ComponentModel.Container components = null;

		//static data 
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
		/// <summary>
		/// Runs once before any instance is created, so every dialog shares these clipped images
		/// and this font.
		/// </summary>
		static DialogScreen2()
		{
			Image imag = MnResource.GetPicture("dialog_bar_e_png");
			HeaderImage = MnPaintLib.CreateClipImage(imag,280,24,26,22); 
			HeaderImageH = HeaderImage.Height;
			HeaderImageA = MnPaintLib.CreateClipImage(imag,280,0,26,22); 
			HeaderImageAH = HeaderImageA.Height;
			Image winImag = MnResource.GetPicture("window_png");
			BackTopImage		= MnPaintLib.CreateClipImage( winImag, 0   ,0   ,26,26 );
			BackTopGradSize		= MnPaintLib.CreateClipImage( winImag, 0,  32,26,74);
			BackTopGradSizeH = BackTopGradSize.Height;
			BackTopShadow		= MnPaintLib.CreateClipImage( winImag, 22  ,32  ,4 ,74);
			BackTopGrad		    = MnPaintLib.CreateClipImage( winImag, 0,  112,26,74);
			BackTopGradH = BackTopGrad.Height;

			betaparts = MnPaintLib.CreateClipImage(winImag,9,9,8,8);
			betapartsW = betaparts.Width;
			betapartsH = betaparts.Height;
		    Image blueImag = MnResource.GetPicture("tripartition_png" );
			Blueparts = MnPaintLib.CreateClipImage(blueImag,73,73,8,8);
			BluepartsW = Blueparts.Width;
			BluepartsH = Blueparts.Height;
			
			FontFamily fontFamily;
			fontFamily = new FontFamily("Arial");
			SmallFont = new Font( fontFamily, 14, FontStyle.Regular, GraphicsUnit.Pixel );
	
		}

		//private data
		private Point MouseDownPoint;
		private bool  MouseIsDown;
		private MnControl.Lib.MnImageLine HeadBarA;
		private MnControl.Lib.MnImageLine HeadBar;
		private bool ActiveF;
		private static Image betaparts;
		private static int betapartsW;
		private static int betapartsH;
  
		private static Image Blueparts;
		private static int BluepartsW;
		private static int BluepartsH;

		private MnControl.Lib.MnFrameShadow TopFrame;
		private MnControl.Lib.MnImageLine TopGradLineSize;
		private MnControl.Lib.MnImageLine TopGradLine;

		private static Font SmallFont;
		private Image PTitleimg;
		private Image PTitleimgA;
		private int PTitleW;
		private string PTitleStr;
		private Color PStrColA = ColDef.DLG_Title_WHITEBLUE;
		private Color PStrCol = ColDef.BARBTN_STRING_GRAY;
		/// <summary>
		/// Works because the static constructor has set SmallFont before any instance field
		/// initializer runs.
		/// </summary>
		private Font PStrFont = SmallFont;
		
		public DialogScreen2() 
		{
			InitializeComponent();
			SetStyle( ControlStyles.AllPaintingInWmPaint, true );
			SetStyle( ControlStyles.UserPaint, true );
			SetStyle(ControlStyles.DoubleBuffer, true);
			StaticDataMake();
			ActiveF = true;
		}

		/// <summary>
		/// Width and Height are set before StaticDataMake so the drawing objects are built for the
		/// requested size rather than the designer's 300 by 300.
		/// </summary>
		public DialogScreen2( int dialogwidth,int dialogheight)
		{
			InitializeComponent();

			this.Width = dialogwidth;
			this.Height = dialogheight;
			SetStyle( ControlStyles.AllPaintingInWmPaint, true );
			SetStyle( ControlStyles.UserPaint, true );
			SetStyle(ControlStyles.DoubleBuffer, true);
			StaticDataMake();
			ActiveF = true;
		}

		/// <summary>
		/// Rebuilds the frame, gradient and title bar objects from the current Width and Height;
		/// changing Width or Height directly does not call it, so the objects keep the old size
		/// until thisWidth or thisHeight is used.
		/// </summary>
		protected virtual void StaticDataMake()
		{

			int calGradH;
			int gradLocY;
			CulcGradHeight(this.Height,BackTopGradH,out gradLocY,out calGradH); 

			// The frame starts 22 pixels down, below the title bar area.
			Rectangle baseRect = new Rectangle(0,22,this.Width,this.Height-22);
			TopFrame = new MnFrameShadow(BackTopImage,8,baseRect);
			
			Rectangle gradSizeRect = new Rectangle(0,gradLocY,this.Width,calGradH);
			TopGradLineSize = new MnImageLine(BackTopGradSize,new Size(8,BackTopGradSizeH),
				gradSizeRect,MnImageLine.DrawDirection.Horizon);
			TopGradLine = new MnImageLine(BackTopGrad,new Size(8,BackTopGradH),
				gradSizeRect,MnImageLine.DrawDirection.Horizon);
			
			Rectangle headRect = new Rectangle(0,0,this.Width,HeaderImageH);
			HeadBar = new MnImageLine(HeaderImage,new Size(8,HeaderImageH),
				headRect,MnImageLine.DrawDirection.Horizon);
			HeadBarA = new MnImageLine(HeaderImageA,new Size(8,HeaderImageAH),
				headRect,MnImageLine.DrawDirection.Horizon);
		}

		/// <summary>
		/// Places the gradient band at the bottom of the form, clipped to the form height. For h
		/// 300 and gradH 74 the band sits at y 226 with height 74; for h 50 it starts at y 0 with
		/// height 50.
		/// </summary>
		private void CulcGradHeight(int h,int gradH ,out int gradLocY,out int calGradH)
		{
			if(h<=gradH)
			{
				calGradH = h;
				gradLocY = 0;
			}
			else
			{
				calGradH = gradH;
				gradLocY = h-gradH;
			}
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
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

		protected override void OnPaint(PaintEventArgs pe)
		{

			// Later draws cover earlier ones, so the title bar and border end up above frame and
			// gradient.
			TopFrame.ShadowFillPaint(pe.Graphics);
			TopGradLine.LinePaint(pe);

			TitleBarPaintG(pe.Graphics);

			// Width-1 and Height-1 keep the one-pixel border inside the client area.
			pe.Graphics.DrawRectangle(new Pen(Color.FromArgb(146,154,170),1f),0,0,this.Width-1,
				this.Height-1);

			base.OnPaint(pe);
		}

		/// <summary>
		/// ActiveF picks the header image set and text brush. The title string starts PTitleW+8
		/// pixels from the left, so TitleW is the space reserved for the title image, and it is
		/// centred vertically in the header height plus one pixel.
		/// </summary>
		private void TitleBarPaintG(Graphics g)
		{
			SizeF strSize;
			Brush WHITEBRUSH = new SolidBrush(PStrColA );
			Brush STDBRUSH = new SolidBrush(PStrCol );
			if(ActiveF)
			{
 				HeadBarA.LinePaintG(g);
				if(PTitleimgA != null)
				{
					g.DrawImage(PTitleimgA,0,(HeaderImageAH-PTitleimgA.Height)/2);
				}
				if(PTitleStr!=null)
				{
					strSize = g.MeasureString(PTitleStr,PStrFont,new SizeF(this.Width,this.Height));
					g.DrawString(PTitleStr,PStrFont,WHITEBRUSH,PTitleW+8,(HeaderImageAH-strSize.Height)/2+1);
				}
			}
			else
			{
				HeadBar.LinePaintG(g);
				if(PTitleimg != null)
				{
					g.DrawImage(PTitleimg,0,(HeaderImageH-PTitleimg.Height)/2);
				}
				if(PTitleStr!=null)
				{
					strSize = g.MeasureString(PTitleStr,PStrFont,new SizeF(this.Width,this.Height));
					g.DrawString(PTitleStr,PStrFont,STDBRUSH,PTitleW+8,(HeaderImageAH-strSize.Height)/2+1);
				}
			}
		}

		protected override void OnActivated(EventArgs e)
		{
			ActiveF = true;
			Invalidate();
			base.OnActivated (e);
		}

		protected override void OnDeactivate(EventArgs e)
		{
			ActiveF = false;
			Invalidate();
			base.OnDeactivate (e);
		}

		/// <summary>
		/// The right button never starts a drag; the press point is stored in client coordinates.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			if(e.Button == MouseButtons.Right)
				return;

			MouseIsDown = true;

			Point p = new Point(e.X,e.Y);
			MouseDownPoint = p;

			base.OnMouseDown (e);
		}

		/// <summary>
		/// Because the window moves with the cursor, the cursor keeps its client offset, so the
		/// delta from MouseDownPoint is the drag distance: pressing at (10,5) and moving to (14,5)
		/// shifts Left by 4. Moves apply only while the cursor's screen position lies in the
		/// working area.
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			Point p = new Point(e.X,e.Y);

			if(MouseIsDown)
			{
				if(SystemInformation.WorkingArea.Contains(PointToScreen(p)))
				{
					Top += e.Y-MouseDownPoint.Y;
					Left += e.X-MouseDownPoint.X;
				}
			}

			base.OnMouseMove (e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			// Releasing the right button does not end a left-button drag.
			if(e.Button != MouseButtons.Right)
				MouseIsDown = false;

			base.OnMouseUp (e);
		}
		public void Panel_MouseAttach(object sender,EventArgs e)
		{}

		/// <summary>
		/// Runs the form's own key events for keys sent to child controls, so OnKeyUp sees Escape
		/// even when a child has focus.
		/// </summary>
		protected override bool ProcessKeyPreview(ref System.Windows.Forms.Message m)
		{
			ProcessKeyEventArgs( ref m );
			return base.ProcessKeyPreview( ref m );
		}

		protected override void OnKeyUp(KeyEventArgs e)
		{
			Keys k;
			k = e.KeyCode;
			// Setting DialogResult closes the form when it was opened with ShowDialog.
			if(k == Keys.Escape)
				DialogResult = DialogResult.Cancel;

			base.OnKeyUp (e);
		}

		/// <summary>
		/// Paints a child control's background to match the form behind it; loc is the control's
		/// position on the form and h the form's height. Nothing is drawn for controls starting
		/// above y 22. When the form is shorter than twice the gradient height, the whole control
		/// is tiled with betaparts.
		/// </summary>
		public static void CntrlWhiteBackDraw( Point loc, Size contrlSize, Graphics g,int h)
		{
			if(loc.Y<22)
				return;
			if(h - BackTopGradH < BackTopGradH)
			{
				Rectangle clipRect;
				clipRect = new Rectangle(new Point( 0, 0 ), contrlSize );
				MnPaintLib.PatternDraw( g, betaparts, clipRect, new Rectangle( 0, 0, betapartsW, betapartsH ) );
				return;
			}

				// Offset of the control's top inside the bottom gradient band. With h 300,
				// gradient height 74, loc.Y 200 and control height 50: 74-(300-200) = -26, so 26
				// rows above the band are tiled, then 24 gradient rows from the band's top are
				// drawn and nothing remains.
				int locAdjust = BackTopGradH - (h-loc.Y);

				int topH = 0;
				if(locAdjust < 0)
				{
					topH = Math.Min(-locAdjust, contrlSize.Height);
					MnPaintLib.PatternDraw( g, betaparts, new Rectangle(0,0,contrlSize.Width,topH), new Rectangle( 0, 0, betapartsW, betapartsH ) );
					locAdjust = 0;
				}

				int calH = Math.Max(0, Math.Min(contrlSize.Height - topH, BackTopGradH - locAdjust));

				if(calH > 0)
				{
					// An 8-pixel-wide column of the gradient, starting at the control's offset, is
					// clipped and drawn across the control width by MnImageLine.
					Image curBackTopGrad = MnPaintLib.CreateClipImage(BackTopGrad,9,locAdjust,8,calH);
					Rectangle gradSizeRect = new Rectangle(0,topH,contrlSize.Width,calH);
					MnImageLine curLine = new MnImageLine(curBackTopGrad,new Size(2,curBackTopGrad.Height),
						gradSizeRect,MnImageLine.DrawDirection.Horizon);
					curLine.LinePaintG(g);
				}

				// Rows left below the gradient part are tiled like the area above it.
				int etCal = contrlSize.Height-topH-calH;
				if(etCal > 0)//For contorl long
				{
						Rectangle clipRect = new Rectangle(0,topH+calH,contrlSize.Width,etCal);
						MnPaintLib.PatternDraw( g, betaparts, clipRect, new Rectangle( 0, 0, betapartsW, betapartsH ) );
				}

				return;

		}

		/// <summary>
		/// Tiles Blueparts over the whole control; loc and h do not affect the result.
		/// </summary>
		public static void CntrlBlueBackDraw( Point loc, Size contrlSize, Graphics g,int h)
		{
			Rectangle clipRect;
			clipRect = new Rectangle( 0, 0, contrlSize.Width, contrlSize.Height );
			MnPaintLib.PatternDraw( g, Blueparts, clipRect, new Rectangle( 0, 0, BluepartsW, BluepartsH ) );
		}

		public Image Tileimg
		{
			set { this.PTitleimg = value;}
			get { return this.PTitleimg;}
		}
		public Image TileimgA
		{
			set { this.PTitleimgA = value;}
			get { return this.PTitleimgA;}
		}
		public int TitleW
		{
			set { this.PTitleW = value;}
			get { return this.PTitleW;}
		}
		public string TitleStr
		{
			set { this.PTitleStr = value;}
			get { return this.PTitleStr;}
		}
		public Color StrColA
		{
			set { this.PStrColA = value;}
			get { return this.PStrColA;}
		}
		public Color StrCol
		{
			set { this.PStrCol = value;}
			get { return this.PStrCol;}
		}
		public Font StrFont
		{
			set { this.PStrFont = value;}
			get { return this.PStrFont;}
		}
		/// <summary>
		/// Setting the size through this property or thisHeight rebuilds the drawing objects and
		/// repaints.
		/// </summary>
		public  int thisWidth
		{
			set
			{
				this.Width = value;
				StaticDataMake();
				Invalidate();
			}
			get { return this.Width;}
		}
		public  int thisHeight
		{
			set
			{
				this.Height = value;
				StaticDataMake();
				Invalidate();
			}
			get { return this.Height;}
		}
	}
}
