/*
 * Draws the shared background of white-themed screens. The static constructor cuts strip images
 * once from one resource picture. Each instance builds a button-bar strip just below MainAreaTop
 * and a white gradient strip below that. OnPaint draws these, fills the rest above a 32-pixel
 * bottom band with a tiled flat pattern and adds borders. The static draw helpers let a child
 * control paint the matching slice of that background at its own position, so it blends with the
 * form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using NordaLio.MusicServer.Appli.NorvoLio;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib;
using NordaLio.MusicServer.Appli.NorvoLio.Resource;
using NordaLio.MusicServer.Appli.NorvoLio.MusicLib;

namespace NordaLio.MusicServer.Appli.NorvoLio.Screen
{
	public class WhitePlaneScreen : NordaLio.MusicServer.Appli.NorvoLio.Screen.BaseScreen
	{
		/// <summary>
		/// Rebuilt by BackGroundMake on every resize and BarImageDouble change; painting needs them
		/// set, which the constructor ensures.
		/// </summary>
		MnImageLine WhiteImageRep;
		static private Image WhiteBack;
		MnImageLine BtnBar;
		static private Image WhiteFlat;
		static private Image BtnBarImage;
		static private Image BtnBarImageDouble;
		
		static private int WhiteBackH;
		static private int WhiteFlatH;
		static private int WhiteFlatW;
		static private int BtnBarImageH;
		static private int BtnBarImageDoubleH;

		private bool barImageDouble;


		/// <summary>
		/// Clips four regions (x, y, width, height) from one source image and caches their sizes
		/// for use in layout and drawing code.
		/// </summary>
		static WhitePlaneScreen () {
			Image sourceImage = MnResource.GetPicture("backgorund_png");
			BtnBarImage		= MnPaintLib.CreateClipImage(sourceImage, 96, 192, 14,36);
			BtnBarImageH	= BtnBarImage.Height;
			BtnBarImageDouble = MnPaintLib.CreateClipImage(sourceImage, 112, 192, 14,65);
			BtnBarImageDoubleH	= BtnBarImageDouble.Height;
			WhiteBack		= MnPaintLib.CreateClipImage(sourceImage, 540, 0,11,300);
			WhiteBackH		= WhiteBack.Height;
			WhiteFlat		= MnPaintLib.CreateClipImage(sourceImage, 64,192,32,32);
			WhiteFlatH	= WhiteFlat.Height;
			WhiteFlatW	= WhiteFlat.Width;

		}

		public WhitePlaneScreen() {
			BackGroundMake();
		}

		/// <summary>
		/// loc is the control's position in the form, measured from the top, since the bar and
		/// title heights are subtracted. A control starting above the white area gets nothing; one
		/// below it gets only the flat tile. In between, with WhiteBackH 300 and loc.Y 100 below
		/// the bar, top is 100 and bottom 200: the lower 200 rows of the gradient are drawn and the
		/// flat tile fills any remaining height.
		/// </summary>
		static public void CntrlWhiteBackDraw(Point loc, Size contrlSize, Graphics g) {
			if(loc.Y < BtnBarImageH + TitleImageH) {
				return;
			}
			if(loc.Y > BtnBarImageH + TitleImageH + WhiteBackH) {
				Rectangle drawSRect = new Rectangle(new Point(0,0),contrlSize);
				MnPaintLib.PatternDraw(g, WhiteFlat, drawSRect, new Rectangle(0,0,WhiteFlatW, WhiteFlatH));
				return;
			}
			int top = loc.Y - (BtnBarImageH + TitleImageH);
			int bottom = WhiteBackH - top;
			if(top >= WhiteBackH) {
				return;
			}

			Image cCRep	 = MnPaintLib.CreateClipImage(WhiteBack, 0,top,11,bottom);
			Rectangle dRect= new Rectangle(0, 0, contrlSize.Width, bottom);
			MnImageLine whiteImageRep = new MnImageLine(cCRep, new Size(3,cCRep.Height),  dRect, MnImageLine.DrawDirection.Horizon);
			whiteImageRep.LinePaintG(g);

			int flatRestSize = contrlSize.Height - bottom;
			if(flatRestSize > 0) {
				Rectangle drawRect = new Rectangle(0,bottom,contrlSize.Width, flatRestSize);
				MnPaintLib.PatternDraw(g, WhiteFlat, drawRect, new Rectangle(0,0,WhiteFlatW, WhiteFlatH));
			}
		}

		/// <summary>
		/// Same as CntrlWhiteBackDraw, but loc.Y is measured from the top of the white gradient,
		/// with no bar or title offset.
		/// </summary>
		static public void CntrlWhiteBackDrawforDialog(Point loc, Size contrlSize, Graphics g) {
			if(loc.Y < 0) {
				return;
			}
			if(loc.Y >= WhiteBackH) {
				Rectangle drawSRect = new Rectangle(new Point(0,0),contrlSize);
				MnPaintLib.PatternDraw(g, WhiteFlat, drawSRect, new Rectangle(0,0,WhiteFlatW, WhiteFlatH));
				return;
			}
			int top = loc.Y;
			int bottom = WhiteBackH - top;
			Image cCRep	 = MnPaintLib.CreateClipImage(WhiteBack, 0,top,11,bottom);
			Rectangle dRect= new Rectangle(0, 0, contrlSize.Width, bottom);
			MnImageLine whiteImageRep = new MnImageLine(cCRep, new Size(3,cCRep.Height),  dRect, MnImageLine.DrawDirection.Horizon);
			whiteImageRep.LinePaintG(g);

			int flatRestSize = contrlSize.Height - bottom;
			if(flatRestSize > 0) {
				Rectangle drawRect = new Rectangle(0,bottom,contrlSize.Width, flatRestSize);
				MnPaintLib.PatternDraw(g, WhiteFlat, drawRect, new Rectangle(0,0,WhiteFlatW, WhiteFlatH));
			}
		}


		
		//
		// BackGround Controll
		//
		private void BackGroundReset() {
			// Renders background and header into a new form-sized bitmap and makes it the form's
			// BackgroundImage.
			Bitmap backgroundMap = new Bitmap(Width, Height);
			Graphics g = Graphics.FromImage(backgroundMap);
			BackGroundPaintG(g);	//Service
			HeaderPaintG(g);
			BackgroundImage = backgroundMap;
		}
		/// <summary>
		/// The bar starts at MainAreaTop, and the white strip starts at the bar's bottom, capped at
		/// WhiteBackH and at the space above the 32-pixel bottom band. For example, Height 500 and
		/// bar bottom 96 give dispHeight 372, so a 300-high strip is used whole.
		/// </summary>
		private void BackGroundMake() {
			int btnBarBottm;
			if(barImageDouble) {
				Rectangle rect = new Rectangle(new Point(0, MainAreaTop), new Size(this.Width, BtnBarImageDoubleH));
				BtnBar = new MnImageLine(BtnBarImageDouble, new Size(4,65), rect, MnImageLine.DrawDirection.Horizon);
				btnBarBottm = MainAreaTop + BtnBarImageDoubleH;
			} else {
				Rectangle rect = new Rectangle(new Point(0, MainAreaTop), new Size(this.Width, BtnBarImageH));
				BtnBar = new MnImageLine(BtnBarImage, new Size(4,36), rect, MnImageLine.DrawDirection.Horizon);
				btnBarBottm = (MainAreaTop + BtnBarImageH);
			}

			Rectangle rect1;
			int dispHeight = this.Height - btnBarBottm - 32;
			if(dispHeight < WhiteBackH) {
				rect1 = new Rectangle(0, btnBarBottm, this.Width, dispHeight);
			} else {
				rect1 = new Rectangle(0, btnBarBottm, this.Width, WhiteBackH);
			}
			WhiteImageRep = new MnImageLine(WhiteBack, new Size(3,WhiteBackH), rect1, MnImageLine.DrawDirection.Horizon);
		}

		/// <summary>
		/// The background is drawn directly on every paint; base.OnPaint runs after it, and the
		/// frames are drawn last so they stay on top. The frames are an outer black border, one
		/// around the area above MainAreaTop and one around the bottom 32-pixel band.
		/// </summary>
		protected override void OnPaint(PaintEventArgs pe) {
			BackGroundPaintG(pe.Graphics);	//Service
			HeaderPaintG(pe.Graphics);

			base.OnPaint (pe);
			pe.Graphics.DrawRectangle(new Pen(Color.Black, 1), 0,		0,			Width-1,	Height);
			pe.Graphics.DrawRectangle(new Pen(Color.FromArgb(54,66,90), 1), 1,		1,			Width-3,	MainAreaTop-2);
			pe.Graphics.DrawRectangle(new Pen(Color.FromArgb(54,66,90), 1), 1,		Height-32,	Width-3,	30);

		}

		private void BackGroundPaintG(Graphics g) {
			BtnBar.LinePaintG(g);
			WhiteImageRep.LinePaintG(g);
			// E.g. Height 500 with the strip from 96 to 396 leaves 72 rows of flat tile down to
			// the bottom band; a negative result draws nothing.
			int flatRestSize = this.Height - WhiteImageRep.DrawRect.Height - WhiteImageRep.DrawRect.Top - 32;	// 32......Bottom size
			if(flatRestSize > 0) {
				Rectangle drawRect = new Rectangle(0,WhiteImageRep.DrawRect.Bottom,this.Width, flatRestSize);
				MnPaintLib.PatternDraw(g, WhiteFlat, drawRect, new Rectangle(0,0,WhiteFlatW, WhiteFlatH));
			}

			g.DrawRectangle(new Pen(Color.Black, 1), 0,0,Width-1,Height);
		}

		/// <summary>
		/// Base resize runs first, then the strips are rebuilt for the new size and the whole form
		/// is invalidated to repaint.
		/// </summary>
		protected override void OnResize(EventArgs e) {
			base.OnResize (e);
			BackGroundMake();
			Invalidate();
		}

		/// <summary>
		/// Switching bar height rebuilds the layout, which then shows on the next paint.
		/// </summary>
		public bool BarImageDouble{
			get{ return barImageDouble; }
			set {
				barImageDouble = value;
				BackGroundMake();
			}
		}
	}
}
