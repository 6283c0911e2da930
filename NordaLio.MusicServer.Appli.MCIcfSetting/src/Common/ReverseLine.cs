/*
 * Draws a horizontal reversible (XOR) line along the bottom edge of a rectangle given by a
 * location and a size, and erases it later by drawing the same line again. The endpoints of the
 * last line and a drawn flag are kept between calls. Each DrawLine first cancels the line it drew
 * before, so repeated calls move one line around. ResetLine removes the current line and clears
 * the flag.
 */
namespace NordaLio.MusicServer.Appli.MCIcfSetting.Common
{
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// 視点移動ラインクラス
    /// </summary>
    public class ReverseLine
    {
        /// <summary>
        /// Used for both the drawing and the erasing pass, so the second reversible draw exactly
        /// cancels the first.
        /// </summary>
        private Color MixColor;
        private int LineW;
        /// <summary>
        /// Endpoints of the line now on screen; starty and endy are always equal, so the line is
        /// horizontal.
        /// </summary>
        private int startx, starty, endx, endy;
        /// <summary>
        /// True while a line drawn by this instance is still on screen and needs erasing.
        /// </summary>
        private bool beforeDraw;

        /// <summary>
        /// Initializes a new instance of the ReverseLine class.
        /// </summary>
        /// <param name="mixc">混色色</param>
        /// <param name="lineW">線の太さ</param>
        public ReverseLine(Color mixc, int lineW)
        {
            this.MixColor = mixc;
            this.LineW = lineW;
        }

        /// <summary>
        /// 描画
        /// </summary>
        /// <param name="loc">描画位置</param>
        /// <param name="winSize">ウィンドウのサイズ</param>
        public void DrawLine(Point loc, Size winSize)
        {
            // Drawing the stored line a second time restores the pixels under it before the new
            // line goes down.
            if (this.BeforeDraw)
            {
                // 前に反転描画したのを反転して表示しなおして消す
                ControlPaint.DrawReversibleLine(new Point(this.startx, this.starty), new Point(this.endx, this.endy), this.MixColor);
            }

            // Example: loc (10, 20) and winSize 100x30 give a line from (10, 50) to (110, 50).
            ControlPaint.DrawReversibleLine(new Point(loc.X, loc.Y + winSize.Height), new Point(loc.X + winSize.Width, loc.Y + winSize.Height), this.MixColor);

            // 描画した位置を避難しておく
            this.startx = loc.X;
            this.starty = loc.Y + winSize.Height;
            this.endx = loc.X + winSize.Width;
            this.endy = loc.Y + winSize.Height;

            // 描画ずみマーク
            this.BeforeDraw = true;
        }

        /// <summary>
        /// リセット
        /// </summary>
        public void ResetLine()
        {
            // Erases only if a line is on screen; a second reversible draw with nothing shown
            // would leave a line instead.
            if (this.BeforeDraw)
            {
                // 前に描画したラインを消す
                ControlPaint.DrawReversibleLine(new Point(this.startx, this.starty), new Point(this.endx, this.endy), this.MixColor);
            }

            // 描画ずみマーク解除
            this.BeforeDraw = false;
        }

        /// <summary>
        /// Gets or sets a value indicating whether 描き済みかどうか
        /// </summary>
        public bool BeforeDraw
        {
            get
            {
                return this.beforeDraw;
            }
            
            set
            {
                this.beforeDraw = value;
            }
        }
    }
}
