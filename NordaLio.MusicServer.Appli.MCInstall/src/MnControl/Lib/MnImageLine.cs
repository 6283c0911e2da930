/*
 * Draws a line of any length from a small strip image made of three pieces: a start piece, a
 * middle piece that is tiled, and an end piece. The line runs along DrawRect, either horizontally
 * or vertically. In the source image the pieces sit next to each other, each MotifSize large, with
 * a one-pixel gap between them. The constructors store the image, piece size, rectangle and
 * direction. LinePaint hands a paint event's Graphics to LinePaintG, which draws both end pieces
 * directly and fills the span between them through PatternDraw.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace NordaLio.MusicServer.Appli.MCInstall.MnControl.Lib
{
	/// <summary>
	/// 模様付ラインクラスのサマリ説明です。
	/// </summary>
	public class MnImageLine
	{
		public enum DrawDirection
		{
			Horizon,
			Vertical
		};

		//==================================
		// 内部宣言
		//==================================

		// アイコン元サイズ
		private Size	MotifSize;	// アイコンパーツのサイズ
		
		// 内部パラメータ
		private DrawDirection	Direct;
		private Image			PLineImage;
		private Rectangle		PDrawRect;

		// コンストラクタ：
		public MnImageLine( Image image, Size partsSize, Rectangle drawRect, DrawDirection direct )
		{
			this.LineImage	= image;
			this.MotifSize	= partsSize;
			this.DrawRect	= drawRect;
			this.Direct		= direct;
		}

		// コンストラクタ：
		public MnImageLine( String imageFile, Size partsSize, Rectangle drawRect, DrawDirection direct )
		{
			this.LineImage	= new Bitmap( imageFile );
			this.MotifSize	= partsSize;
			this.DrawRect	= drawRect;
			this.Direct		= direct;
		}

		// ラインの描画ルーチン。
		public void LinePaint( PaintEventArgs e )
		{
			// 描画の実体を、次の関数で行う。
			LinePaintG( e.Graphics );
		}

		public void LinePaintG( Graphics g )
		{
			Rectangle src;
			Rectangle dst;
			GraphicsUnit GpU = GraphicsUnit.Pixel;

			// 描画矩形の左上パーツ
			src = new Rectangle( 0, 0, MotifSize.Width, MotifSize.Height );
			// The start piece is drawn at its own pixel size at the rectangle's top-left corner.
			g.DrawImage( this.LineImage, DrawRect.X, DrawRect.Y, src, GpU );

			if( this.Direct == DrawDirection.Horizon )
			{
				// 横方向
				// 描画矩形の中間パーツ
				dst = new Rectangle( MotifSize.Width, 0, DrawRect.Width - MotifSize.Width * 2, MotifSize.Height );
				dst.Offset( DrawRect.X, DrawRect.Y );
				// The source x skips the start piece and the one-pixel gap; for pieces 10 wide
				// this gives x = 11.
				src = new Rectangle( MotifSize.Width+1, 0, MotifSize.Width, MotifSize.Height );
				this.PatternDraw( g, this.LineImage, dst, src );

				// 描画矩形の右下パーツ
				src = new Rectangle( MotifSize.Width * 2 + 2, 0, MotifSize.Width, MotifSize.Height );
				// The end piece comes from x = 2W+2 (22 for W = 10) and is placed so that its
				// right edge meets the rectangle's right edge.
				g.DrawImage( this.LineImage, DrawRect.X + DrawRect.Width - MotifSize.Width, DrawRect.Y, src, GpU );
			}
			else
			{
				// 縦方向
				// 描画矩形の中間パーツ
				dst = new Rectangle( 0, MotifSize.Height, MotifSize.Width, DrawRect.Height - MotifSize.Height * 2 );
				dst.Offset( DrawRect.X, DrawRect.Y );
				src = new Rectangle( 0, MotifSize.Height+1, MotifSize.Width, MotifSize.Height );
				this.PatternDraw( g, this.LineImage, dst, src );

				// 描画矩形の右下パーツ
				src = new Rectangle( 0, MotifSize.Height * 2 + 2, MotifSize.Width, MotifSize.Height );
				g.DrawImage( this.LineImage, DrawRect.X, DrawRect.Y + DrawRect.Height - MotifSize.Height, src, GpU );
			}
		}

		// テクスチャの描画ルーチン。
		bool PatternDraw( System.Drawing.Graphics g, System.Drawing.Image img, System.Drawing.Rectangle dst, System.Drawing.Rectangle src )
		{
			// TextureBrushを作成し、
			// 現在のタイルのある位置にTransformをして、
			// dstのサイズ領域に対して、FillRectangleをかけてやる。
			TextureBrush tBrush = new TextureBrush( img, System.Drawing.Drawing2D.WrapMode.Tile, src );

			// A texture brush tiles from the drawing origin, so shifting it by dst's offset modulo
			// the tile size starts a tile exactly at dst; e.g. dst.X 15 with tiles 10 wide gives a
			// shift of 5.
			tBrush.TranslateTransform( dst.X % src.Width, dst.Y % src.Height );
			g.FillRectangle(tBrush, dst);
			tBrush.Dispose();

			// Always returns true; LinePaintG ignores the result.
			return true;
		}

		//==================================
		// プロパティ設定
		//==================================

		// LineImage プロパティ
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

		// DrawRect プロパティ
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
	}
}
