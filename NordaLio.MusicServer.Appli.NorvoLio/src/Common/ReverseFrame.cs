/*
 * Draws a thick reversible frame on screen while something is dragged. Each DrawFrame first
 * redraws the frame remembered from the last call, which erases it because reversible drawing
 * undoes itself, then draws the new frame and remembers it. ResetLine erases the last frame and
 * clears the flag, so it ends a drag.
 */
using System.Drawing;
using System.Windows.Forms;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl;
using System.Diagnostics;

namespace NordaLio.MusicServer.Appli.NorvoLio.Common
{
	/// <summary>
	/// Frame描画（反転ドラッグ移動用）
	/// </summary>
	public class ReverseFrame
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

		Rectangle OldRect;


		/// <summary>
		/// 一つ前に描画したか
		/// </summary>
		bool beforeDraw;
		#endregion
		#region コンスト/デストラクタ
		public ReverseFrame(Color mixc, int lineW)
		{
			MixColor = mixc;
			LineW = lineW;
		}
		#endregion
		#region メソッド
		/// <summary>
		/// frame描画
		/// </summary>
		/// <param name="loc">表示開始の位置</param>
		/// <param name="winSize">窓の大きさ</param>
		public void DrawFrame(Point loc, Size winSize)
		{
			if (beforeDraw)
			{
				Trace.WriteLine(" Delete Right = " + OldRect.Right.ToString());
				// Same rectangle and color as the last draw, so this call removes the old frame
				// instead of adding one.
				ControlPaint.DrawReversibleFrame(OldRect, MixColor, FrameStyle.Thick);
			}

			Rectangle nowrect = new Rectangle(loc.X, loc.Y, winSize.Width, winSize.Height);

			ControlPaint.DrawReversibleFrame(nowrect, MixColor, FrameStyle.Thick);
			OldRect = nowrect;

			beforeDraw = true;
		}

		public void ResetLine()
		{
			if (beforeDraw)
			{
				ControlPaint.DrawReversibleFrame(OldRect, MixColor, FrameStyle.Thick);
			}
			beforeDraw = false;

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
				// Setting false here does not erase a frame already on screen; only ResetLine
				// does.
				beforeDraw = value;

			}
		}
		#endregion



	}
}
