/*
 * Draws a launcher-style window from one background bitmap, which the static constructor clips
 * once into shared images. BackGroundMake lays out the tiled strips for the current width, both at
 * construction and on every resize. OnPaint draws the title, the strips and the BtnDetail text,
 * choosing the title image by whether the window is active.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using NordaLio.MusicServer.Appli.NorvoLio.Common;
using NordaLio.MusicServer.Appli.NorvoLio.Resource;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib;

namespace NordaLio.MusicServer.Appli.NorvoLio.Screen
{
	public class BlueWaveScreen : BaseScreen
	{
		/// <summary>
		/// Static, so each instance's BackGroundMake replaces these for all instances; TitleRight
		/// belongs to each instance.
		/// </summary>
		private static MnImageLine LeftArea;
		private static MnImageLine CenterArea;
		private MnImageLine TitleRight;
		private static Image CenterArrow;
		private static Image RightImage;
		private static Image TitleImage;
		private static Image TitleImageD;
		private static Image TitleLancherImage;
		private static Image TitleRImage;
		private static Image AlbumTitle;
		private static Image MusicTitle;
		private static Image LeftImage;
		private static Image CenterAreaImage;
		static int TitleH = 0;
		static int TitleW = 0;
		static int LeftImageH = 0;
		static int RightImageW = 0;
		static int CenterArrowW = 0;
		static int CenterAreaImageH = 0;
		string btnDetail;
		bool active=false;

        /// <summary>
        /// Runs once before the first instance is built; every clip comes from the same bitmap, and
        /// the widths and heights are cached for the layout arithmetic.
        /// </summary>
        static BlueWaveScreen()
		{
			Image Dataimage;
			Dataimage = MnResource.GetPicture("backgorund_png");
			RightImage  = MnPaintLib.CreateClipImage( Dataimage, 252, 64, 288, 224);
			RightImageW = RightImage.Width;
			LeftImage	= MnPaintLib.CreateClipImage( Dataimage, 220,  64, 17, 224);
			LeftImageH = LeftImage.Height;
			// CenterArrow and the two tile images share origin 220,64 and differ only in width.
			CenterArrow = MnPaintLib.CreateClipImage( Dataimage, 220,  64, 12, 224);
			CenterArrowW = CenterArrow.Width;
			CenterAreaImage = MnPaintLib.CreateClipImage( Dataimage, 220,  64, 17, 224);
			CenterAreaImageH = CenterAreaImage.Height;
			AlbumTitle	= MnPaintLib.CreateClipImage( Dataimage, 0, 136, 218, 20);
			MusicTitle	= MnPaintLib.CreateClipImage( Dataimage, 0, 156, 218, 20);

			TitleImage	= MnPaintLib.CreateClipImage( Dataimage, 0, 0, 480, 32 );
			TitleImageD	= MnPaintLib.CreateClipImage( Dataimage, 0, 32, 480, 32 );
			TitleLancherImage	= MnPaintLib.CreateClipImage( Dataimage, 0, 112, 185, 24);
			TitleRImage	= MnPaintLib.CreateClipImage( Dataimage, 0, 192, 17, 32 );
			TitleW = TitleImage.Width;
			TitleH = TitleImage.Height;
		}

		public BlueWaveScreen()
		{
			// Set through the property, which also invalidates.
			BtnDetail = "";
			CanResize = false;
			LauncherF = true;

			// Built with the width the form has at this point; OnResize rebuilds for later sizes.
			BackGroundMake();

			this.Activated += new EventHandler(this.BlueWaveScreen_Activated);
			this.Deactivate += new EventHandler(this.BlueWaveScreen_Deactivate);
		}

		private void BackGroundReset()
		{
			// Renders background and header into an off-screen bitmap the size of the window and
			// uses it as BackgroundImage.
			Bitmap bitmap = new Bitmap( this.Width, this.Height);
			Graphics graph = Graphics.FromImage(bitmap);
			BackGroundPaintG(graph);
			HeaderPaintG(graph);
			this.BackgroundImage = bitmap;
		}

		private void BackGroundMake()
		{
			Rectangle R;

			// Centres the 288-pixel right image: at width 480, spleft is 96, LeftArea covers 0 to
			// 96, the arrow 96 to 108, CenterArea 108 to 192 (96 minus the 12-pixel arrow) and
			// RightImage 192 to 480.
			int spleft = (this.Width - RightImageW)/2;
			int[] spwidth = {spleft,spleft};

			//左 青				
			R = new Rectangle( 0, 31, spwidth[0], LeftImageH );
			LeftArea = new MnImageLine( LeftImage,
				new Size( 5, LeftImageH ),
				R, MnImageLine.DrawDirection.Horizon );
			//中。				
			R = new Rectangle( spwidth[0]+CenterArrowW, 31, spwidth[1]-CenterArrowW, CenterAreaImageH );
			CenterArea = new MnImageLine( CenterAreaImage,
				new Size( 5, CenterAreaImageH ),
				R, MnImageLine.DrawDirection.Horizon );

			// Tiles the title bar to the right of TitleImage, out to the window's width.
			R = new Rectangle( new Point(TitleImage.Width, 0), new Size( this.Width-TitleW, TitleH ));
			TitleRight = new MnImageLine( TitleRImage,
				new Size( 5, 32 ),
				R, MnImageLine.DrawDirection.Horizon );
		}
		protected override void OnPaint(PaintEventArgs pe)
		{
			// active is only read here, so the title switches images at the next repaint.
			if(active== true)
				pe.Graphics.DrawImage( TitleImage, 0, 0);
			else
				pe.Graphics.DrawImage( TitleImageD, 0, 0);

			pe.Graphics.DrawImage(TitleLancherImage, 159, 4);
			TitleRight.LinePaintG(pe.Graphics);

			BackGroundPaintG(pe.Graphics);
			HeaderPaintG(pe.Graphics);

			pe.Graphics.DrawString( BtnDetail, this.Font, 
				new SolidBrush( ColDef.LAUNCHER_STRING_GRAY ),
				27, 227);

			base.OnPaint( pe );

			// The border rectangles are drawn after base.OnPaint so they lie over whatever the
			// base paints.
			pe.Graphics.DrawRectangle(new Pen(Color.FromArgb(54,66,90), 1),  1,  1, this.Width-3, MainAreaTop-2);
			pe.Graphics.DrawRectangle(new Pen(Color.FromArgb(54,66,90), 1),  1, this.Height - 32 -8, this.Width-3, 38);
		}

		private void BackGroundPaintG(Graphics g)
		{
			LeftArea.LinePaintG(g);
			// Positions follow the rectangles from BackGroundMake, so those must be rebuilt before
			// painting after a width change.
			g.DrawImage( CenterArrow,LeftArea.DrawRect.Width, 31);
			CenterArea.LinePaintG(g);
			g.DrawImage( RightImage, CenterArea.DrawRect.Right, 31);

			g.DrawImage( AlbumTitle,9, LeftArea.DrawRect.Top+5);
			g.DrawImage( MusicTitle,249, LeftArea.DrawRect.Top+5);
			g.DrawRectangle(new Pen(Color.Black, 1),  0, 0, this.Width-1, this.Height);
		}

		protected override void OnResize(System.EventArgs e)
		{
			this.SuspendLayout();
			BackGroundMake();
			base.OnResize( e );
			this.Invalidate();
			this.ResumeLayout();
		}

		public string BtnDetail
		{
			get{
				return(btnDetail);
			}
			set{
				btnDetail = value;
				// Repaints so the new text appears at 27,227.
				this.Invalidate();
			}
		}
		private void BlueWaveScreen_Activated(object sender, System.EventArgs e)
		{
			active = true;
		}
		private void BlueWaveScreen_Deactivate(object sender, System.EventArgs e)
		{
			active = false;
		}
	}

}
