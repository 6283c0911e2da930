using System.Drawing;
using System.Windows.Forms;

namespace NordaLio.MusicServer.Appli.MCIcfSetting.MnControl.Lib
{
	/// <summary>
	/// フレームの描画ルーチン
	/// </summary>
	public class MnImageLine
	{
		/// <summary>
		/// 描画の方向の定義
		/// </summary>
		public enum DrawDirection
		{
			/// <summary>
			/// 横
			/// </summary>
			Horizon = 0,

			/// <summary>
			/// 縦
			/// </summary>
			Vertical,
		}

		/// <summary>
		/// パーツのサイズ
		/// </summary>
		Size MotifSize;

		/// <summary>
		/// 描画の方向
		/// </summary>
		DrawDirection Direct;
		
		/// <summary>
		/// 画像
		/// </summary>
		Image PLineImage;

		/// <summary>
		/// 描画をする領域
		/// </summary>
		Rectangle PDrawRect;

		/// <summary>
		/// 描画用画像の操作
		/// </summary>
		public Image LineImage
		{
			get{ return PLineImage; }	
			set{ PLineImage = value; }
		}

		/// <summary>
		/// 描画をする領域
		/// </summary>
		public Rectangle DrawRect
		{
			get{ return PDrawRect; }	
			set{ PDrawRect = value; }
		}

		/// <summary>
		/// 背景画像のモチーフを外部から指定して描画
		/// </summary>
		/// <param name="image"></param>
		/// <param name="partsSize"></param>
		/// <param name="drawRect"></param>
		/// <param name="direct"></param>
		public MnImageLine( Image image, Size partsSize, Rectangle drawRect, DrawDirection direct)
		{
			this.LineImage = image;
			this.MotifSize = partsSize;
			this.DrawRect = drawRect;
			this.Direct = direct;
		}

		/// <summary>
		/// 背景画像のモチーフをファイルから読み込む
		/// </summary>
		/// <param name="imageFile"></param>
		/// <param name="partsSize"></param>
		/// <param name="drawRect"></param>
		/// <param name="direct"></param>
		public MnImageLine( string imageFile, Size partsSize, Rectangle drawRect, DrawDirection direct)
		{
			// A Bitmap loaded from a file keeps that file open while the image is alive.
			this.LineImage = new Bitmap( imageFile );
			this.MotifSize = partsSize;
			this.DrawRect = drawRect;
			this.Direct = direct;
		}

		/// <summary>
		/// 描画処理
		/// </summary>
		/// <param name="e"></param>
		public void LinePaint( PaintEventArgs e)
		{
			this.LinePaintG(e.Graphics);
		}

		/// <summary>
		/// 描画処理
		/// </summary>
		public void LinePaintG(Graphics g)
		{
			// The source image holds three motifs side by side: start at 0, middle at size+1 and
			// end at size*2+2. For example, with width 8 they sit at x 0, 9 and 18, so the image
			// must be at least 26 wide.
			Rectangle rt,after;
			GraphicsUnit gu = GraphicsUnit.Pixel;

			//始点
			rt = new Rectangle( 0, 0, this.MotifSize.Width, this.MotifSize.Height );
			g.DrawImage ( this.LineImage, this.DrawRect.X, this.DrawRect.Y, rt, gu);

			//中間
			if( Direct == DrawDirection.Horizon )
			{
				// The middle spans the draw width minus both ends. For example, width 100 with
				// motif width 8 gives x 8 and width 84.
				after = new Rectangle( this.MotifSize.Width, 0, 
					DrawRect.Width-this.MotifSize.Width*2, this.MotifSize.Height );
				after.Offset( DrawRect.X, DrawRect.Y );

				rt = new Rectangle( MotifSize.Width+1, 0, 
					MotifSize.Width, MotifSize.Height );

				PatternDraw( g, LineImage, after ,rt);

				//終点
				rt = new Rectangle( MotifSize.Width*2+2, 0, 
					MotifSize.Width, MotifSize.Height );
				g.DrawImage ( this.LineImage, 
					DrawRect.X+DrawRect.Width-MotifSize.Width,
					DrawRect.Y, rt, gu);
			}
			else
			{
				after = new Rectangle( 0, MotifSize.Height, 
					MotifSize.Width, DrawRect.Height-this.MotifSize.Height*2 );
				after.Offset( DrawRect.X, DrawRect.Y );

				rt = new Rectangle( 0, MotifSize.Height+1, 
					MotifSize.Width, MotifSize.Height );

				PatternDraw( g, LineImage, after ,rt);

				//終点
				rt = new Rectangle( 0, MotifSize.Height*2+2, 
					MotifSize.Width, MotifSize.Height);
				g.DrawImage ( this.LineImage, 
					DrawRect.X,
					DrawRect.Y+DrawRect.Height-MotifSize.Height,
					rt, gu);
			}

		}

		/// <summary>
		/// ウインドウ上へのパターンの描画
		/// </summary>
		/// <param name="g"></param>
		/// <param name="img"></param>
		/// <param name="dst"></param>
		/// <param name="src"></param>
		/// <returns></returns>
		bool PatternDraw( Graphics g , Image img,	Rectangle dst, Rectangle src )
		{
			System.Drawing.TextureBrush tb = 
				new System.Drawing.TextureBrush(img, 
				System.Drawing.Drawing2D.WrapMode.Tile, src );
			// The offset moves the tile origin from the graphics origin to dst, so the pattern
			// starts at dst's corner.
			tb.TranslateTransform( dst.X % src.Width, dst.Y % src.Height ); 
			g.FillRectangle(tb, dst);
			tb.Dispose();

			// This method always returns true.
			return true;
		}
	}
}
