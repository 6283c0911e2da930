/*
 * Draws a shadow frame around DrawRect from one image holding a 3x3 grid of FrameSize squares,
 * with 1-pixel gaps, so cells start at 0, FrameSize+1 and FrameSize*2+2. The four corners are
 * copied once. Each edge between them is filled by tiling the middle cell of that side, going
 * clockwise from the top-left. The centre cell is never drawn.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;


namespace NordaLio.MusicServer.Appli.MCInstall.MnControl.Lib
{
	/// <summary>
	/// 指定したイメージで影をつける物
	/// </summary>
	public class MnFrameShadow
	{
		private int					FrameSize;
		private System.Drawing.Image	PShadowImage;
		private System.Drawing.Rectangle PDrawRect;

		public MnFrameShadow(Image image,int partsWidth,Rectangle drawRect)
		{
			ShadowImage = image;
			FrameSize = partsWidth;
			DrawRect = drawRect;
		}

		public MnFrameShadow(string imageFile,int partsWidth,Rectangle drawRect)
		{
			// This constructor loads the file into a new Bitmap that the object then holds.
			ShadowImage = new Bitmap(imageFile);
			FrameSize = partsWidth;
			DrawRect = drawRect;
		}


		public void ShadowPaint(	PaintEventArgs e)
		{
			ShadowPaintG(e.Graphics);
		}

		/// <summary>
		/// グラフィック ベースの影を描く
		/// </summary>
		/// <param name="g"></param>
		public void ShadowPaintG(Graphics g)
		{
			Rectangle		Src,Dest;
			GraphicsUnit	u = GraphicsUnit.Pixel;

			Src = new Rectangle(0,0,FrameSize,FrameSize);
			g.DrawImage(ShadowImage,DrawRect.X,DrawRect.Y,Src,u);

			// For example, with FrameSize 8 and DrawRect (10,20,100,50), the top edge becomes
			// (18,20,84,8), tiled from source (9,0,8,8).
			Dest = new Rectangle(FrameSize,0,DrawRect.Width - (FrameSize * 2),FrameSize);
			Dest.Offset(DrawRect.X,DrawRect.Y);
			Src = new Rectangle(FrameSize + 1,0,FrameSize,FrameSize);
			PatternDraw(g,ShadowImage,Dest,Src);

			Src = new Rectangle(FrameSize * 2 + 2,0,FrameSize,FrameSize);
			g.DrawImage(ShadowImage,DrawRect.X + DrawRect.Width - FrameSize,DrawRect.Y,Src,u);

			// X is Width minus FrameSize, relative to DrawRect, and the offset on the next line
			// makes it absolute.
			Dest = new Rectangle(DrawRect.Width - FrameSize,FrameSize,FrameSize,DrawRect.Height - (FrameSize * 2));
			Dest.Offset(DrawRect.X,DrawRect.Y);
			Src = new Rectangle(FrameSize * 2 + 2,FrameSize + 1,FrameSize,FrameSize);
			PatternDraw(g,ShadowImage,Dest,Src);

			Src = new Rectangle(FrameSize * 2 + 2,FrameSize * 2 + 2,FrameSize,FrameSize);
			g.DrawImage(ShadowImage,DrawRect.X + DrawRect.Width - FrameSize,DrawRect.Y + DrawRect.Height - FrameSize,Src,u);

			Dest = new Rectangle(0,FrameSize,FrameSize,DrawRect.Height - (FrameSize * 2));
			Dest.Offset(DrawRect.X,DrawRect.Y);
			Src = new Rectangle(0,FrameSize + 1,FrameSize,FrameSize);
			PatternDraw(g,ShadowImage,Dest,Src);

			Src = new Rectangle(0,FrameSize * 2 + 2,FrameSize,FrameSize);
			g.DrawImage(ShadowImage,DrawRect.X,DrawRect.Y + DrawRect.Height - FrameSize,Src,u);

			Dest = new Rectangle(FrameSize,DrawRect.Height - FrameSize,DrawRect.Width - (FrameSize * 2),FrameSize);
			Dest.Offset(DrawRect.X,DrawRect.Y);
			Src = new Rectangle(FrameSize + 1,FrameSize * 2 + 2,FrameSize,FrameSize);
			PatternDraw(g,ShadowImage,Dest,Src);
		}

		private bool PatternDraw(Graphics g,Image img,Rectangle dst,Rectangle src)
		{
			TextureBrush TB = new TextureBrush(img,WrapMode.Tile,src);
			
			// Shifting the tiling origin by dst modulo the tile size makes a tile start exactly at
			// dst's corner. For example, dst.X 18 and width 8 shift it by 2, so tiles begin at 2,
			// 10, 18.
			TB.TranslateTransform(dst.X % src.Width, dst.Y % src.Height);
			g.FillRectangle(TB, dst);
			// A brush is created and disposed on every call, and the method always returns true.
			TB.Dispose();

			return true;
		}
		#region プロパティ
		public System.Drawing.Image ShadowImage{
			get{return PShadowImage;}
			set{PShadowImage = value;}
		}

		public System.Drawing.Rectangle DrawRect{
			get{return PDrawRect;}
			set{PDrawRect = value;}
		}

#endregion
	}
}
