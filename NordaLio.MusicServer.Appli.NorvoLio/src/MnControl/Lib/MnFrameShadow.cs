/*
 * Draws a nine-part frame from one source image: four corners, four edges and, optionally, a
 * centre. The image is laid out as a 3 by 3 grid of square tiles, each FrameSize pixels wide, with
 * one-pixel gaps between them. Corners are copied once to the corners of DrawRect. Edges and the
 * centre are tiled across the space between the corners by PatternDraw. The image and the
 * rectangle can be replaced through the properties between paints.
 */
using System.Drawing;
using System.Windows.Forms;

namespace NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib
{
	/// <summary>
	/// MnFrameShadowWindow の概要の説明です。
	/// </summary>
	public class MnFrameShadow
	{
		/// <summary>
		/// This is the side of each square tile in the image and the thickness of the drawn frame.
		/// Tile columns and rows start at 0, FrameSize+1 and 2*FrameSize+2. For FrameSize 8 that is
		/// 0, 9 and 18, so the image must be at least 26 pixels square.
		/// </summary>
		private int FrameSize;
		private Image PShadowImage;	// フレーム画像
		private Rectangle PDrawRect;	// フレーム位置
		
		/// <summary>
		/// 画像はBitmap
		/// </summary>
		public MnFrameShadow(Image image, int partsWidth,  Rectangle drawRect)
		{
			ShadowImage = image;
			FrameSize = partsWidth;
			DrawRect=drawRect;
		}
		/// <summary>
		/// 画像はBitmap(string用)
		/// </summary>
		public MnFrameShadow(string imageFile, int partsWidth,  Rectangle drawRect)
		{
			ShadowImage = new Bitmap(imageFile);
			FrameSize = partsWidth;
			DrawRect=drawRect;
		}

		/// <summary>
		/// 影描画関数
		/// </summary>
		/// <param name="e"></param>
		public void ShadowPaint(PaintEventArgs e)
		{
			ShadowPaintG(e.Graphics);
		}
		/// <summary>
		/// 影描画関数
		/// </summary>
		/// <param name="g"></param>
		public void ShadowPaintG(Graphics g)
		{
			// Destination rectangles are built relative to DrawRect's origin and then offset. For
			// DrawRect (10,20,100,50) and FrameSize 8, the top edge covers (18,20,84,8) and the
			// right edge covers (102,28,8,34).
			Rectangle src = new Rectangle(0, 0, FrameSize, FrameSize);
			GraphicsUnit units = GraphicsUnit.Pixel;
			//左上
			g.DrawImage(ShadowImage, DrawRect.X, DrawRect.Y, src, units);
			//上横
			Rectangle dst = new Rectangle(FrameSize, 0, DrawRect.Width - FrameSize*2, FrameSize);
			dst.Offset(DrawRect.X,DrawRect.Y);
			src = new Rectangle(FrameSize+1, 0, FrameSize, FrameSize);
			this.PatternDraw(g, ShadowImage, dst, src);
			//右上
			src = new Rectangle(FrameSize*2+2, 0, FrameSize, FrameSize);
			g.DrawImage(ShadowImage, DrawRect.X+DrawRect.Width-FrameSize, DrawRect.Y, src, units);
			//右横
			dst = new Rectangle(DrawRect.Width-FrameSize, FrameSize, FrameSize, DrawRect.Height - FrameSize*2);
			dst.Offset(DrawRect.X, DrawRect.Y);
			src = new Rectangle(FrameSize*2+2, FrameSize+1, FrameSize, FrameSize);
			this.PatternDraw(g, ShadowImage, dst, src);
			//右下
			src = new Rectangle(FrameSize*2+2, FrameSize*2+2, FrameSize, FrameSize);
			g.DrawImage(ShadowImage, DrawRect.X+DrawRect.Width-FrameSize, DrawRect.Y+DrawRect.Height-FrameSize, src, units);
			//左横
			dst = new Rectangle(0, FrameSize, FrameSize, DrawRect.Height - FrameSize*2);
			dst.Offset(DrawRect.X, DrawRect.Y);
			src = new Rectangle(0, FrameSize+1, FrameSize, FrameSize);
			this.PatternDraw(g, ShadowImage, dst, src);
			//左下
			src = new Rectangle(0, FrameSize*2+2, FrameSize, FrameSize);
			g.DrawImage(ShadowImage, DrawRect.X, DrawRect.Y+DrawRect.Height-FrameSize, src, units);
			//下横
			dst = new Rectangle(FrameSize, DrawRect.Height-FrameSize, DrawRect.Width - FrameSize*2, FrameSize);
			dst.Offset(DrawRect.X, DrawRect.Y);
			src = new Rectangle(FrameSize+1, FrameSize*2+2, FrameSize, FrameSize);
			this.PatternDraw(g, ShadowImage, dst, src);

		}

		/// <summary>
		/// フレーム内部も描画する
		/// </summary>
		/// <remarks>
		/// フレーム内部にも影画像を貼り付ける。
		/// </remarks>
		/// <param name="g"></param>
		public void ShadowFillPaint(Graphics g)
		{
			// The border is drawn first, and then the centre tile fills only the inside, so the
			// two areas never overlap.
			this.ShadowPaintG(g);

			//フレーム内部
			Rectangle dst = new Rectangle(FrameSize, FrameSize, DrawRect.Width - FrameSize*2, DrawRect.Height - FrameSize*2);
			dst.Offset(DrawRect.X, DrawRect.Y);
			Rectangle src = new Rectangle(FrameSize+1, FrameSize+1, FrameSize, FrameSize);
			this.PatternDraw(g, ShadowImage, dst, src);
		}
        
		/// <summary>
		/// パターンを並べて描画．はみ出た部分は描画されない．
		/// </summary>
		/// <param name="g">描画先</param>
		/// <param name="img">描画する画像</param>
		/// <param name="dst">描画先の矩形</param>
		/// <param name="src">img中、描画する矩形</param>
		/// <returns></returns>
		private bool PatternDraw(Graphics g, Image img, Rectangle dst, Rectangle src)
		{
			// The brush samples only the src part of the image and repeats it in both directions.
			TextureBrush t = new TextureBrush(img, System.Drawing.Drawing2D.WrapMode.Tile, src);
			// Brush tiles line up with the graphics origin. Shifting by dst.X modulo the tile
			// width makes a tile start exactly at dst's left edge: for dst.X 18 and width 8 the
			// shift is 2, so tiles start at 2, 10 and 18. Rows are aligned the same way.
			t.TranslateTransform(dst.X % src.Width, dst.Y % src.Height);
			// The fill stops at dst, so a partial last tile is cut off.
			g.FillRectangle(t, dst);
			// Always returns true.
			return true;
		}

		#region プロパティー
		/// <summary>
		/// 影画像
		/// </summary>
		public Image ShadowImage
		{
			get { return this.PShadowImage; }
			set { this.PShadowImage = value; }
		}

		/// <summary>
		/// フレーム描画矩形
		/// </summary>
		public Rectangle DrawRect
		{
			get { return this.PDrawRect; }
			set { this.PDrawRect = value; }
		}
		#endregion
	}
}
