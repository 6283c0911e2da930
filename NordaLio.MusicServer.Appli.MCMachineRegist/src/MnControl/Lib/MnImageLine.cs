// Copied from NordaLio.MusicServer.Appli.McWLANSearch/src/Appli/McWLANSearch/MnControl/Lib/MnImageLine.cs (namespace renamed to MCMachineRegist).
using System.Drawing;
using System.Windows.Forms;

namespace NordaLio.MusicServer.Appli.MCMachineRegist.MnControl.Lib
{
	/// <summary>
	/// 線描画ラインクラス
	/// </summary>
	public class MnImageLine
	{
		//フィールド====================================================
		/// <summary>
		/// 方向識別
		/// </summary>
		public enum DrawDirection
		{
			/// <summary>
			/// Horizon puts the start cap at the left, the end cap at the right and the tiled
			/// middle across the width. Vertical puts the caps at the top and bottom and tiles the
			/// middle down the height.
			/// </summary>
			Horizon,
			Vertical
		};
		/// <summary>
		/// パーツのサイズ
		/// </summary>
		private Size MotifSize;
		/// <summary>
		/// 描画方向
		/// </summary>
		private DrawDirection Direct;
		/// <summary>
		/// ラインイメージ
		/// </summary>
		private Image PLineImage;
		/// <summary>
		/// 描画矩形
		/// </summary>
		private Rectangle PDrawRect;

		// プロパティ====================================================
		/// <summary>
		/// プロパティ　ラインイメージ
		/// </summary>
		public Image LineImage
		{
			get
			{
				return PLineImage;
			}
			set
			{
				PLineImage = value;
			}

		}

		/// <summary>
		/// プロパティ　描画矩形
		/// </summary>
		public Rectangle DrawRect
		{
			get
			{
				return PDrawRect;
			}
			set
			{
				PDrawRect = value;
			}

		}

		//コンストラクタ================================================
		/// <summary>
		/// Image構造ラインコンストラクタ
		/// </summary>
		/// <param name="image">線描画美術スタイル</param>
		/// <param name="partsSize">元イメージパーツサイズ</param>
		/// <param name="drawRect">描画矩形</param>
		/// <param name="direct">描画方向フラグ</param>
		public MnImageLine(Image image, Size partsSize, Rectangle drawRect, DrawDirection direct)
		{

			this.LineImage = image;
			// partsSize is the size of one part. The start cap, the middle pattern and the end cap
			// in the source image each have this size, and every drawing method computes its
			// source offsets from it.
			this.MotifSize = partsSize;
			this.DrawRect = drawRect;
			this.Direct = direct;

		}
		
		/// <summary>
		/// ファイルURI構造ラインコンストラクタ
		/// </summary>
		/// <param name="imageFile">線描画美術スタイル（URI）</param>
		/// <param name="partsSize">元イメージパーツサイズ</param>
		/// <param name="drawRect">描画矩形</param>
		/// <param name="direct">描画方向フラグ</param>
		public MnImageLine(string imageFile, Size partsSize, Rectangle drawRect, DrawDirection direct)
		{

			// The image is loaded as a Bitmap from the given file path; the other arguments are
			// stored exactly as in the Image overload.
			this.LineImage = new Bitmap(imageFile);
			this.MotifSize = partsSize;
			this.DrawRect = drawRect;
			this.Direct = direct;

		}

		//メソッド======================================================

		/// <summary>
		/// Winformsペイントハンドラ用描画メソッド
		/// </summary>
		/// <param name="e">PaintEventArgs</param>
		public void LinePaint(PaintEventArgs e)
		{
			// Paint handlers get the same output as LinePaintG, drawn on the event's Graphics.
			LinePaintG(e.Graphics);
		}

		/// <summary>
		/// GDI+用描画メソッド
		/// </summary>
		/// <param name="g">Graphicsオブジェクト</param>
		public void LinePaintG(Graphics g)
		{
			Rectangle rect, rect2;
			GraphicsUnit GraphU = GraphicsUnit.Pixel;

			// The source image holds three parts in a row (Horizon) or a column (Vertical), with a
			// one-pixel gap between them: start cap at 0, middle pattern at size+1 and end cap at
			// size*2+2. This first step copies the start cap, unscaled, to the top-left corner of
			// DrawRect.
			rect = new Rectangle(0, 0, MotifSize.Width, MotifSize.Height);
			g.DrawImage(LineImage, DrawRect.X, DrawRect.Y, rect, GraphU);

			// Example, Horizon with part size 10x20 and DrawRect (5,5,100,20): the start cap
			// (source x 0 to 9) goes to (5,5); the middle (15,5,80,20) is tiled from source
			// (11,0,10,20); the end cap (source x 22 to 31) goes to x 95. This method expects
			// DrawRect to be at least two parts long, and LinePaintGLimit handles shorter lengths.
			if (Direct == DrawDirection.Horizon)
			{
				// The middle spans the length left after both caps. It is built in rectangle-local
				// coordinates and moved into drawing coordinates by the Offset that follows.
				rect2 = new Rectangle(MotifSize.Width, 0, DrawRect.Width - (MotifSize.Width * 2), MotifSize.Height);
				rect2.Offset(DrawRect.X, DrawRect.Y);
				rect = new Rectangle(MotifSize.Width + 1, 0, MotifSize.Width, MotifSize.Height);
				PatternDraw(g, LineImage, rect2, rect);

				rect = new Rectangle(MotifSize.Width * 2 + 2, 0, MotifSize.Width, MotifSize.Height);
				g.DrawImage(LineImage, DrawRect.X+DrawRect.Width - MotifSize.Width, DrawRect.Y ,rect, GraphU);
			}
			else 
			{

				// The vertical layout uses the same arithmetic on heights: the middle starts one
				// part below the top and leaves room for the end cap at the bottom.
				rect2 = new Rectangle(0, MotifSize.Height, MotifSize.Width, DrawRect.Height - (MotifSize.Height * 2));
				rect2.Offset(DrawRect.X, DrawRect.Y);
				rect = new Rectangle(0, MotifSize.Height + 1, MotifSize.Width, MotifSize.Height);
				PatternDraw(g, LineImage, rect2, rect);

				rect = new Rectangle(0, MotifSize.Height * 2 + 2, MotifSize.Width, MotifSize.Height);
				g.DrawImage(LineImage, DrawRect.X, DrawRect.Y + DrawRect.Height - MotifSize.Height, rect, GraphU);
			}
		}

		/// <summary>
		/// 限界描画を考慮するGDI+用描画メソッド
		/// </summary>
		/// <param name="g">Graphicsオブジェクト</param>
		public void LinePaintGLimit(Graphics g)
		{
			// Picks one of three layouts by how many part lengths fit into DrawRect. Three or more
			// uses the tiled layout of LinePaintG. Two to three copies the middle once, cropped.
			// Under two drops the middle and splits the length between the two caps.
			Rectangle rect, rect2;
			GraphicsUnit GraphU = GraphicsUnit.Pixel;
			int cw, dw, cx;
			int ch, dh, cy;

			if (Direct == DrawDirection.Horizon)
			{
				// At least three parts long: this is the same sequence as LinePaintG.
				if (DrawRect.Width >= MotifSize.Width * 3)
				{
					rect = new Rectangle(0, 0, MotifSize.Width, MotifSize.Height);
					g.DrawImage(LineImage, DrawRect.X, DrawRect.Y, rect, GraphU);

					rect2 = new Rectangle(MotifSize.Width, 0, DrawRect.Width - (MotifSize.Width * 2), MotifSize.Height);
					rect2.Offset(DrawRect.X, DrawRect.Y);
					rect = new Rectangle(MotifSize.Width + 1, 0, MotifSize.Width, MotifSize.Height);
					PatternDraw(g, LineImage, rect2, rect);

					rect = new Rectangle(MotifSize.Width * 2 + 2, 0, MotifSize.Width, MotifSize.Height);
					g.DrawImage(LineImage, DrawRect.X + DrawRect.Width - MotifSize.Width, DrawRect.Y, rect, GraphU);
				}
				else if (DrawRect.Width >= MotifSize.Width * 2)
				{
					// Between two and three parts: both caps are drawn at full size, and the
					// middle is copied once at the leftover length cx instead of being tiled.
					// Example with part width 10 and length 25: cx = 5, the start cap goes at X,
					// source x 11 to 15 at X+10, and the end cap at X+15.
					cw = dw = MotifSize.Width;
					cx = DrawRect.Width - MotifSize.Width * 2;
					rect = new Rectangle(0, 0, cw, MotifSize.Height);
					g.DrawImage(LineImage, DrawRect.X, DrawRect.Y, rect, GraphU);

					rect2 = new Rectangle(cw, 0, cx, MotifSize.Height);
					rect2.Offset(DrawRect.X, DrawRect.Y);
					rect = new Rectangle(MotifSize.Width + 1, 0, cx, MotifSize.Height);
					g.DrawImage(LineImage, rect2, rect, GraphU);

					// With dw equal to the part width, MotifSize.Width*3+2-dw equals
					// MotifSize.Width*2+2, the end cap's own start. The same formula in the
					// shortest case selects only the last dw pixels of the end cap.
					rect = new Rectangle(MotifSize.Width * 3 + 2 - dw, 0, dw, MotifSize.Height);
					g.DrawImage(LineImage, DrawRect.X + DrawRect.Width - dw, DrawRect.Y, rect, GraphU);
				}
				else
				{
					// Under two parts: the left half of the length gets the leading cw pixels of
					// the start cap, and the rest gets the trailing dw pixels of the end cap. cx =
					// 0 makes the middle draw empty. Example with part width 10 and length 15: cw
					// = 7, dw = 8; source x 0 to 6 goes at X, and source x 24 to 31 at X+7. An odd
					// length gives the extra pixel to the end cap.
					cw = DrawRect.Width / 2;
					dw = DrawRect.Width - cw;
					cx = 0;
					rect = new Rectangle(0, 0, cw, MotifSize.Height);
					g.DrawImage(LineImage, DrawRect.X, DrawRect.Y, rect, GraphU);

					rect2 = new Rectangle(cw, 0, cx, MotifSize.Height);
					rect2.Offset(DrawRect.X, DrawRect.Y);
					rect = new Rectangle(MotifSize.Width + 1, 0, cx, MotifSize.Height);
					g.DrawImage(LineImage, rect2, rect, GraphU);

					rect = new Rectangle(MotifSize.Width * 3 + 2 - dw, 0, dw, MotifSize.Height);
					g.DrawImage(LineImage, DrawRect.X + DrawRect.Width - dw, DrawRect.Y, rect, GraphU);
				}
			}
			else
			{
				if (DrawRect.Height >= MotifSize.Height * 3)
				{
					rect = new Rectangle(0, 0, MotifSize.Width, MotifSize.Height);
					g.DrawImage(LineImage, DrawRect.X, DrawRect.Y, rect, GraphU);

					rect2 = new Rectangle(0, MotifSize.Height, MotifSize.Width, DrawRect.Height - (MotifSize.Height * 2));
					rect2.Offset(DrawRect.X, DrawRect.Y);
					rect = new Rectangle(0, MotifSize.Height + 1, MotifSize.Width, MotifSize.Height);
					PatternDraw(g, LineImage, rect2, rect);

					rect = new Rectangle(0, MotifSize.Height * 2 + 2, MotifSize.Width, MotifSize.Height);
					g.DrawImage(LineImage, DrawRect.X, DrawRect.Y + DrawRect.Height - MotifSize.Height, rect, GraphU);
				}
				else if (DrawRect.Height >= MotifSize.Height * 2)
				{
					// Same as the horizontal two-to-three case, applied to heights: full caps and
					// a single middle copy cy pixels tall.
					ch = dh = MotifSize.Height;
					cy = DrawRect.Height - MotifSize.Height * 2;
					rect = new Rectangle(0, 0, MotifSize.Width, ch);
					g.DrawImage(LineImage, DrawRect.X, DrawRect.Y, rect, GraphU);

					rect2 = new Rectangle(0, ch, MotifSize.Width, cy);
					rect2.Offset(DrawRect.X, DrawRect.Y);
					rect = new Rectangle(0, MotifSize.Height + 1, MotifSize.Width, cy);
					g.DrawImage(LineImage, rect2, rect, GraphU);

					rect = new Rectangle(0, MotifSize.Height * 3 + 2 - dh, MotifSize.Width, dh);
					g.DrawImage(LineImage, DrawRect.X, DrawRect.Y + DrawRect.Height - dh, rect, GraphU);
				}
				else
				{
					// Same split as the horizontal short case, so an odd height gives the extra
					// row to the bottom cap.
					ch = DrawRect.Height / 2;
					dh = DrawRect.Height - ch;
					cy = 0;
					rect = new Rectangle(0, 0, MotifSize.Width, ch);
					g.DrawImage(LineImage, DrawRect.X, DrawRect.Y, rect, GraphU);

					rect2 = new Rectangle(0, ch, MotifSize.Width, cy);
					rect2.Offset(DrawRect.X, DrawRect.Y);
					rect = new Rectangle(0, MotifSize.Height + 1, MotifSize.Width, cy);
					g.DrawImage(LineImage, rect2, rect, GraphU);

					rect = new Rectangle(0, MotifSize.Height * 3 + 2 - dh, MotifSize.Width, dh);
					g.DrawImage(LineImage, DrawRect.X, DrawRect.Y + DrawRect.Height - dh, rect, GraphU);
				}

			}
		}

		/// <summary>
		/// 繰り返しパターン描画メソッド
		/// </summary>
		/// <param name="g">描画先Graphics</param>
		/// <param name="img">描画パターンイメージ</param>
		/// <param name="dst">描画先矩形</param>
		/// <param name="src">描画に使用するパターン</param>
		/// <returns>true</returns>
		private bool PatternDraw(Graphics g, Image img, Rectangle dst, Rectangle src)
		{
			// The brush repeats only the src region of the image. Its origin is moved to (dst.X
			// mod src.Width, dst.Y mod src.Height), which lines the tiles up with dst, so a whole
			// tile starts exactly at dst's top-left. Example: dst.X = 15 and width 10 give offset
			// 5, so tiles start at 5, 15, 25 and so on.
			TextureBrush brush = new TextureBrush(img, System.Drawing.Drawing2D.WrapMode.Tile, src);

			//ブラシの原点の設定
			brush.TranslateTransform(dst.X % src.Width, dst.Y % src.Height);

			//ブラシを使用する
			g.FillRectangle(brush, dst);

			// Always true; the callers in this class ignore the result.
			return true;
		}
	}
}
