/*
 * Draws a reversible horizontal line under a rectangle, erasing the previous line first so only
 * one shows; ResetLine erases it and clears the flag.
 */
using System.Drawing;
using System.Windows.Forms;

namespace NordaLio.MusicServer.Appli.MCIcfSetting2.Common
{
	public class ReverseLine
	{
		private Color MixColor;
		private int LineW;

		private int startx;
		private int starty;

		private int endx;
		private int endy;

		private bool beforeDraw;


		public ReverseLine( Color mixc, int lineW )
		{
			this.MixColor = mixc;
			this.LineW = lineW;
		}


		/// <summary>
		/// The line spans loc.X to loc.X+Width at y = loc.Y+Height, so loc (10,20) with size
		/// (100,30) gives (10,50)-(110,50).
		/// </summary>
		public void DrawLine( Point loc, Size winSize )
		{
			if( this.BeforeDraw )
			{
				// Drawing the stored line again inverts it back, which erases it.
				ControlPaint.DrawReversibleLine( new Point( this.startx, this.starty ), new Point( this.endx, this.endy ), this.MixColor );
			}

			ControlPaint.DrawReversibleLine( new Point( loc.X, loc.Y + winSize.Height ), new Point( loc.X + winSize.Width, loc.Y + winSize.Height ), this.MixColor );

			this.startx = loc.X;
			this.starty = loc.Y + winSize.Height;

			this.endx = loc.X + winSize.Width;
			this.endy = loc.Y + winSize.Height;

			this.BeforeDraw = true;

		}

		public void ResetLine()
		{
			if( this.BeforeDraw )
			{
				ControlPaint.DrawReversibleLine( new Point( this.startx, this.starty ), new Point( this.endx, this.endy ), this.MixColor );
			}

			// This stops the next DrawLine from inverting a line that is already erased.
			this.BeforeDraw = false;	
		}

		public bool BeforeDraw
		{
			get{ return this.beforeDraw; }
			set{ this.beforeDraw = value; }
		}

	}
}
