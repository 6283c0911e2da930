/*
 * Keeps track of one reversible (XOR-style) horizontal line drawn on screen along the bottom edge
 * of a rectangle. DrawLine erases the line it drew last before drawing the new one. ResetLine
 * erases the last line without drawing another.
 */
using System.Drawing;
using System.Windows.Forms;

namespace NordaLio.MusicServer.Appli.McWLANSearch.Common
{
	/// <summary>
	/// 反転する線情報
	/// </summary>
	public class ReverseLine
	{
		private System.Drawing.Color	MixColor;
		private	int						LineW;
		private int						startx;
		private int						starty;
		private int						endx;
		private int						endy;
		private bool					beforeDraw;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="mixc">混色</param>
		/// <param name="lineW">線幅</param>
		public ReverseLine(Color mixc,int lineW)
		{
			MixColor	= mixc;
			LineW		= lineW;
		}

		/// <summary>
		/// 反転した線を描く
		/// </summary>
		/// <param name="loc">位置座標</param>
		/// <param name="winSize">ウィンドウサイズ</param>
		public void DrawLine(Point loc,Size winSize)
		{
			// A reversible line drawn twice in the same place cancels out, so redrawing the saved
			// coordinates erases the earlier line.
			if(BeforeDraw)
			{
				ControlPaint.DrawReversibleLine(new Point(startx,starty),new Point(endx,endy),MixColor);
			}
			// Example: loc (10,20) and size (100,30) give a line from (10,50) to (110,50).
			ControlPaint.DrawReversibleLine(new Point(loc.X,loc.Y+winSize.Height),new Point(loc.X+winSize.Width,loc.Y+winSize.Height),MixColor);
			startx = loc.X;
			starty = loc.Y+winSize.Height;
			endx = loc.X+winSize.Width;
			endy = loc.Y+winSize.Height;
			BeforeDraw = true;
		}

		/// <summary>
		/// 反転した線をリセットする
		/// </summary>
		public void ResetLine()
		{
			if(BeforeDraw)
			{
				System.Windows.Forms.ControlPaint.DrawReversibleLine(new Point(startx,starty),new Point(endx,endy),MixColor);
			}
			BeforeDraw = false;
		}

		/// <summary>
		/// 前回描画したか
		/// </summary>
		public bool BeforeDraw
		{
			get{return beforeDraw;}
			set{beforeDraw = value;}
		}
	}
}
