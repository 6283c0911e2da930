/*
 * Draws a reversible (inverted-colour) line along the bottom edge of a screen rectangle and erases
 * it on the next call. Drawing the same reversible line twice restores the pixels, so the class
 * remembers the last endpoints and redraws them to erase before it draws a new line. DrawLine and
 * ResetLine share that saved state through the beforeDraw flag.
 */
using System.Drawing;
using System.Windows.Forms;

namespace NordaLio.MusicServer.Appli.MCMachineRegist.Common

{
/**********************************************************/
	//説明
	//リバースライン作成クラス
    /// <summary>
    /// Reverse Line Create Class. 
    /// </summary>
	/**********************************************************/
	public class ReverseLine
	{
		
		private System.Drawing.Color MixColor;
		private int LineW;
		/// <summary>
		/// Endpoints of the line currently on screen, in screen coordinates, kept so the next call
		/// can draw over them again to erase them.
		/// </summary>
		private int startx = 0;
        private int starty = 0;
        private int endx = 0;
        private int endy = 0;
        private bool beforeDraw;
		
		public ReverseLine(Color mixc,int lineW)
		{
			MixColor = mixc;
			LineW = lineW;
		}
		
        public void DrawLine(Point loc, Size winSize)
		{
            // Redraws the previous line to undo it; skipping this would leave the old line on
            // screen.
            if (BeforeDraw)
            {
                ControlPaint.DrawReversibleLine(new Point(startx, starty), new Point(endx, endy), MixColor);
            }
            // For loc (100,50) and size (200,30), the line runs from (100,80) to (300,80).
            ControlPaint.DrawReversibleLine(new Point(loc.X, loc.Y + winSize.Height), new Point(loc.X + winSize.Width, loc.Y + winSize.Height), MixColor);
            
			startx = loc.X;
			starty = loc.Y + winSize.Height;
			endx = loc.X + winSize.Width;
			endy = loc.Y + winSize.Height;
            beforeDraw = true;
		}

        /// <summary>
        /// Erases the current line, if any, and clears the flag so a later DrawLine will not erase
        /// a line that is no longer there.
        /// </summary>
        public void ResetLine()
        {
            if (BeforeDraw)
            {
                ControlPaint.DrawReversibleLine(new Point(startx, starty), new Point(endx, endy), MixColor);
            }
            beforeDraw = false;
        }

        public bool BeforeDraw
        {
            get
            {
                return beforeDraw;
            }
            set
            {
                beforeDraw = value;
            }
        }
	}
}
