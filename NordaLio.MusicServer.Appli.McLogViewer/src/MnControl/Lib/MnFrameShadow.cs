// Copied from NordaLio.MusicServer.Appli.McWLANSearch/src/Appli/McWLANSearch/MnControl/Lib/MnFrameShadow.cs (namespace renamed to McLogViewer).
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using NordaLio.MusicServer.Appli.McLogViewer.MnControl.Lib; 

namespace NordaLio.MusicServer.Appli.McLogViewer.MnControl.Lib
{
	/// <summary>
	/// Draws a nine-part frame from one image. The image holds three tiles per row and per column,
	/// each FrameSize square, with one-pixel gaps between them, so it is FrameSize*3+2 wide (8*3+2
	/// = 26 for the message box).
	/// </summary>
	public class MnFrameShadow
	{
		/// <summary>
		/// Edge length of one tile, both in the source image and in the drawn corners.
		/// </summary>
		private int			FrameSize;		// Shadow IMG size
		private Image		PShadowImage;	// Image to display Shadow
		private Rectangle	PDrawRect;		// Shadow display Rectangle
		public MnFrameShadow(Image image,int partsWidth, Rectangle drawRect)
		{
			ShadowImage = image;
			FrameSize   = partsWidth;
			DrawRect = drawRect;
		}

		/// <summary>
		/// Loads a new Bitmap from the file path. The other constructor stores the given Image
		/// reference directly.
		/// </summary>
		public MnFrameShadow(string imageFile,int partsWidth, Rectangle drawRect)
		{
			ShadowImage = new Bitmap(imageFile);
			FrameSize   = partsWidth;
			DrawRect = drawRect;
		}


		public void ShadowPaint(PaintEventArgs e)
		{
			ShadowPaintG(e.Graphics);
		}

		/// <summary>
		/// Each corner is drawn once at its natural size. Each side between two corners repeats the
		/// middle tile of its row or column, so DrawRect needs at least 2*FrameSize in each
		/// direction. Source tiles start at 0, FrameSize+1 and FrameSize*2+2, which is 0, 9 and 18
		/// when FrameSize is 8.
		/// </summary>
		public void ShadowPaintG(Graphics g)
		{
			Rectangle spSrc,spDst;
			GraphicsUnit spGPU = GraphicsUnit.Pixel;
			// Lu corner
			spSrc = new Rectangle(0,0,FrameSize,FrameSize);
			g.DrawImage(ShadowImage,DrawRect.X, DrawRect.Y, spSrc, spGPU);
			// Top side
			spDst = new Rectangle(FrameSize,0,DrawRect.Width-FrameSize*2,FrameSize);
			spDst.Offset(DrawRect.X,DrawRect.Y);
			spSrc = new Rectangle(FrameSize+1,0,FrameSize,FrameSize);
			// 多重描画回避
			PatternDraw(g,ShadowImage,spDst,spSrc);
			// Ru corner
			spSrc = new Rectangle(FrameSize*2+2,0,FrameSize,FrameSize);
			g.DrawImage(ShadowImage,DrawRect.X+DrawRect.Width-FrameSize, DrawRect.Y, spSrc, spGPU);
			// Right side
			spDst = new Rectangle(DrawRect.Width-FrameSize,FrameSize,FrameSize,DrawRect.Height-FrameSize*2);
			spDst.Offset(DrawRect.X,DrawRect.Y);
			spSrc = new Rectangle(FrameSize*2+2,FrameSize+1,FrameSize,FrameSize);
			// 多重描画回避
			PatternDraw(g,ShadowImage,spDst,spSrc);
			// Rd corner
			spSrc = new Rectangle(FrameSize*2+2,FrameSize*2+2,FrameSize,FrameSize);
			g.DrawImage(ShadowImage,DrawRect.X+DrawRect.Width-FrameSize, DrawRect.Y+DrawRect.Height-FrameSize, spSrc, spGPU);
			// Left side
			spDst = new Rectangle(0,FrameSize,FrameSize,DrawRect.Height-FrameSize*2);
			spDst.Offset(DrawRect.X,DrawRect.Y);
			spSrc = new Rectangle(0,FrameSize+1,FrameSize,FrameSize);
			// 多重描画回避
			PatternDraw(g,ShadowImage,spDst,spSrc);
			// Ld corner
			spSrc = new Rectangle(0,FrameSize*2+2,FrameSize,FrameSize);
			g.DrawImage(ShadowImage,DrawRect.X, DrawRect.Y+DrawRect.Height-FrameSize, spSrc, spGPU);
			// Lower side
			spDst = new Rectangle(FrameSize,DrawRect.Height-FrameSize,DrawRect.Width-FrameSize*2,FrameSize);
			spDst.Offset(DrawRect.X,DrawRect.Y);
			spSrc = new Rectangle(FrameSize+1,FrameSize*2+2,FrameSize,FrameSize);
			// 多重描画回避
			PatternDraw(g,ShadowImage,spDst,spSrc);
		}

		/// <summary>
		/// Draws the border, then tiles the centre source tile at (FrameSize+1, FrameSize+1) across
		/// the inner rectangle to give a filled panel.
		/// </summary>
		public void ShadowFillPaint(Graphics g)
		{
			ShadowPaintG(g);
			Rectangle moreRect = new Rectangle(FrameSize,FrameSize, DrawRect.Width-FrameSize*2, DrawRect.Height-FrameSize*2);
			Rectangle moreSrc;
			moreRect.Offset(DrawRect.X,DrawRect.Y);
			moreSrc = new Rectangle(FrameSize+1, FrameSize+1, FrameSize, FrameSize);
			PatternDraw(g,ShadowImage,moreRect, moreSrc);
		}
	
		////////////////////////////////////////////////////////////////////////
		// Repeat の画像描画（クリッピング）
		////////////////////////////////////////////////////////////////////////
		private bool PatternDraw(Graphics g,Image img,Rectangle dst, Rectangle src)
		{
			TextureBrush	tb;
			tb = new TextureBrush(img, WrapMode.Tile, src);
			// A TextureBrush tiles from the surface origin. Shifting it by dst.X mod the tile
			// width, and Y likewise, makes a tile start exactly at dst's corner. For example, with
			// dst.X 20 and width 8 the shift is 4, so tiles fall at 4, 12 and 20.
			tb.TranslateTransform(dst.X%src.Width,dst.Y%src.Height);
			g.FillRectangle(tb,dst);
			// The brush is created for each call and released here. The method always returns
			// true.
			tb.Dispose();
			return true;
		}

		///////////////////////
		// Property
		///////////////////////
		public Image ShadowImage
		{
			get{ return PShadowImage;}
			set{ PShadowImage = value;}
		}
		public System.Drawing.Rectangle DrawRect
		{
			get{ return PDrawRect;}
			set{ PDrawRect = value;}
		}
	};
};
