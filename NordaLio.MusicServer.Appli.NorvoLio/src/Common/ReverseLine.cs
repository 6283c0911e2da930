/*
 * Draws a reversible line along the bottom edge of a rectangle during a drag. Each call erases the
 * previous line by drawing it again, then draws the new one; ResetLine erases the last line and
 * clears the BeforeDraw flag.
 */
using System.Drawing;
using System.Windows.Forms;

namespace NordaLio.MusicServer.Appli.NorvoLio.Common
{
	/// <summary>
	/// 線引（反転ドラッグ移動用）
	/// </summary>
	public class ReverseLine
	{
		#region メンバ変数
		/// <summary>
		/// 混色色
		/// </summary>
		Color MixColor;
		/// <summary>
		/// 線の太さ
		/// </summary>
		int LineW = 0;

		int startx;
		int starty;

		int endx;
		int endy;
        
		bool beforeDraw;
		#endregion
		#region コンスト/デストラクタ
		public ReverseLine(Color mixc, int lineW)
		{
			MixColor = mixc;
			LineW = lineW;
		}
		#endregion
		#region メソッド
		/// <summary>
		/// 線の描画
		/// </summary>
		/// <param name="loc">表示開始の位置</param>
		/// <param name="winSize">窓の大きさ</param>
		public void DrawLine(Point loc, Size winSize)
		{


			if (this.BeforeDraw)
				ControlPaint.DrawReversibleLine(new Point(startx, starty), new Point(endx, endy), MixColor);


			// The line runs from loc.X to loc.X + Width at height loc.Y + Height; for loc (10,20)
			// and size 100x30 it goes from (10,50) to (110,50).
			ControlPaint.DrawReversibleLine(new Point(loc.X, loc.Y+winSize.Height), new Point(loc.X+winSize.Width, loc.Y+winSize.Height), MixColor);

			// The end points are kept so that the next call or ResetLine can redraw this exact
			// line to erase it.
			startx = loc.X;
			starty = loc.Y +  winSize.Height;
			endx =  loc.X + winSize.Width ;
			endy = loc.Y + winSize.Height;


			this.BeforeDraw = true;
		}

		public void ResetLine()
		{
			if (this.BeforeDraw)
				ControlPaint.DrawReversibleLine(new Point(startx, starty), new Point(endx, endy), MixColor);
			this.BeforeDraw = false;
		}
		#endregion
		#region プロパティ
		/// <summary>
		/// 一つ前に描画したか
		/// </summary>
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
		#endregion


	}
}
