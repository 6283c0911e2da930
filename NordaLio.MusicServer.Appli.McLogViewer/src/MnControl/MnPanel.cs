// Copied from NordaLio.MusicServer.Appli.McWLANSearch/src/Appli/McWLANSearch/MnControl/MnPanel.cs (namespace renamed to McLogViewer).
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace NordaLio.MusicServer.Appli.McLogViewer.MnControl
{
	/// <summary>
	/// Owner-drawn control whose background is either one image drawn at its natural size or a
	/// stretchable frame cut from a single source image into up to nine tiles. Setting BGImage,
	/// BGType or DivSize re-cuts the tiles. OnPaint and OnResize choose their path by BGType.
	/// GetImageRegion builds a Region that leaves out pixels of a given colour, which can be used
	/// to shape the control.
	/// </summary>
	public class MnPanel : Control
	{
		//================================
		// 	フィールド
		//================================

		private Image				bgImage;
		/// <summary>
		/// Set to OneImage by the constructor, so a panel with only BGImage assigned behaves as a
		/// single picture.
		/// </summary>
		private BackgroundType		bgType;
		/// <summary>
		/// Bottom strip (full width, from the bottom-left tile's top to the control bottom)
		/// recorded by the last DrawTile, used by TileResize to choose what to invalidate.
		/// </summary>
		private Rectangle			prevDP1;
		/// <summary>
		/// Right strip (full height, from the top-right tile's left edge to the control's right
		/// edge) recorded by the last DrawTile, used in the same way for width changes.
		/// </summary>
		private Rectangle			prevDP2;
		private Size				divSize;
		/// <summary>
		/// Nine tiles in row-major order: 0..2 are the top row, 3..5 the middle row and 6..8 the
		/// bottom row, with the corners at 0, 2, 6 and 8. The three-division modes fill all nine
		/// slots by reusing the same images.
		/// </summary>
		private System.Drawing.Image[] bgimage = new System.Drawing.Image[9];


		//================================
		//	コンストラクタ
		//================================
		public MnPanel()
		{
			// UserPaint with AllPaintingInWmPaint means all drawing happens in OnPaint, with no
			// separate background erase. Together with DoubleBuffer this keeps resizing from
			// flickering.
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.DoubleBuffer, true);	// コントロールのちらつきを抑える

			prevDP1 = new Rectangle(0,0,0,0);
			prevDP2 = new Rectangle(0,0,0,0);
			bgType = BackgroundType.OneImage;
			divSize = new Size(0,0);
		}

		///////////////////
		///	Overwrode	///
		///////////////////
		protected override void OnPaint(PaintEventArgs pe)
		{
			// The tile branch reads every bgimage slot, so it expects SetImage to have cut them
			// already, which needs DivSize.Width > 0 and a non-null BGImage.
			switch(BGType)
			{
				case BackgroundType.OneImage:
					DrawOneImage(pe);
					break;
				case BackgroundType.TileNineDivision:
				case BackgroundType.TileThreeDivisionH:
				case BackgroundType.TileThreeDivisionV:
					DrawTile(pe);
					break;
			}
			base.OnPaint(pe);
		}

		protected override void OnResize(EventArgs e)
		{
			switch(BGType)
			{
				case BackgroundType.OneImage:
					OneResize();
					break;
				case BackgroundType.TileNineDivision:
				case BackgroundType.TileThreeDivisionH:
				case BackgroundType.TileThreeDivisionV:
					TileResize();
					break;
			}
			base.OnResize(e);
		}

		// 背景色以外のRegionを作る
		public Region GetImageRegion(Color col)
		{
			switch(BGType)
			{
				case BackgroundType.OneImage:
					return GetOneImageRegion(col);
				case BackgroundType.TileNineDivision:
				case BackgroundType.TileThreeDivisionH:
				case BackgroundType.TileThreeDivisionV:
					return GetTileImageRegion(col, Width, Height);
			}
			// Reached only for a BGType value outside the four named members. A parameterless
			// Region is infinite, so nothing gets clipped.
			return new Region();
		}

		//////////////////////////////////
		/// 背景工作用モジュール（全般）	///
		//////////////////////////////////

		// Imageを設定する場合は、BGTypeまたは、DivSizeも設定されていなければならない
		private void SetImage()
		{
			// Every setter of BGImage, BGType and DivSize calls this, so they may be assigned in
			// any order: each Set* method checks its own preconditions and does nothing until all
			// of them hold.
			switch(BGType)
			{
			case BackgroundType.OneImage:		// １枚絵
				SetOneImage();
				break;
			case BackgroundType.TileNineDivision:	// 9分割
				SetTile9Image();
				break;
			case BackgroundType.TileThreeDivisionH:// 3分割(水平方向)
				SetTile3HImage();
				break;
			case BackgroundType.TileThreeDivisionV:// 3分割(垂直方向)
				SetTile3VImage();
				break;
			}
		}

		//////////////////////////////////
		/// Image設定 OneImage			///
		//////////////////////////////////
		private void SetOneImage()
		{
			// In one-image mode the control is resized to exactly the picture, so OneResize has
			// nothing to do.
			if(BGImage != null && BGType == BackgroundType.OneImage)
			{
				Size = BGImage.Size;
			}
		}
		private void DrawOneImage(PaintEventArgs pe)
		{
			Graphics g = pe.Graphics;
			if(BGImage != null)
				g.DrawImage(BGImage, 0, 0);
		}
		private Region GetOneImageRegion(Color col)
		{
			// Scans the whole picture pixel by pixel. The cast expects BGImage to be a Bitmap.
			return new Region(CreateBmpGPath((Bitmap)this.BGImage, col));
		}
		private void OneResize()
		{
			return;
		}
		//////////////////////////////////
		/// Image設定 9分割				///
		//////////////////////////////////
		private void SetTile9Image()
		{
			if(BGType == BackgroundType.TileNineDivision)
			{
				if(DivSize.Width>0 && BGImage != null)
				{
					SetTile9Image(BGImage, DivSize);
				}
			}
		}
		private void SetTile9Image(Image src, Size partsSize)
		{
            // The step is the part size plus one, so the source is read as a grid with a one-pixel
            // gap between tiles. For DivSize 10x8, tiles start at x = 0, 11, 22 and y = 0, 9, 18,
            // so the source must be at least 32x26.
            int pw = partsSize.Width + 1;
            int ph = partsSize.Height + 1;
			this.bgimage[0] = CreateClipImage(src, new Rectangle(0,0,partsSize.Width,partsSize.Height));
			this.bgimage[1] = CreateClipImage(src, new Rectangle(pw,0,partsSize.Width,partsSize.Height));
			this.bgimage[2] = CreateClipImage(src, new Rectangle(pw*2,0,partsSize.Width,partsSize.Height));
			this.bgimage[3] = CreateClipImage(src, new Rectangle(0,ph,partsSize.Width,partsSize.Height));
			this.bgimage[4] = CreateClipImage(src, new Rectangle(pw,ph,partsSize.Width,partsSize.Height));
			this.bgimage[5] = CreateClipImage(src, new Rectangle(pw*2,ph,partsSize.Width,partsSize.Height));
			this.bgimage[6] = CreateClipImage(src, new Rectangle(0,ph*2,partsSize.Width,partsSize.Height));
			this.bgimage[7] = CreateClipImage(src, new Rectangle(pw,ph*2,partsSize.Width,partsSize.Height));
			this.bgimage[8] = CreateClipImage(src, new Rectangle(pw*2,ph*2,partsSize.Width,partsSize.Height));
		}
		/// <summary>
		/// Column edges x1..x4 come from the left-corner width and the right-corner width, and row
		/// edges come the same way from the corner heights. For Width 100 with 10-pixel corners,
		/// the columns are [0,10), [10,90) and [90,100). The centre and edges are texture-tiled,
		/// then the corners are drawn unscaled.
		/// </summary>
		private void DrawTile(PaintEventArgs pe)
		{
			Graphics g = pe.Graphics;
			int x1 = 0;
			int x2 = bgimage[0].Width;
			int x3 = this.Width - bgimage[2].Width;
			int x4 = this.Width;
			int y1 = 0;
			int y2 = bgimage[0].Height;
			int y3 = this.Height - bgimage[6].Height;
			int y4 = this.Height;
			// The centre and the four edges are filled first, and the corners are drawn last so
			// they overlap any edge pattern that runs into them.
			PatternDraw(g,bgimage[4],new Rectangle(x2,y2,x3-x2,y3-y2),new Rectangle(0,0,bgimage[4].Width,bgimage[4].Height));
			PatternDraw(g,bgimage[1],new Rectangle(x2,y1,x3-x2,y2-y1),new Rectangle(0,0,bgimage[1].Width,bgimage[1].Height));
			PatternDraw(g,bgimage[3],new Rectangle(x1,y2,x2-x1,y3-y2),new Rectangle(0,0,bgimage[3].Width,bgimage[3].Height));
			PatternDraw(g,bgimage[5],new Rectangle(x3,y2,x4-x3,y3-y2),new Rectangle(0,0,bgimage[5].Width,bgimage[5].Height));
			PatternDraw(g,bgimage[7],new Rectangle(x2,y3,x3-x2,y4-y3),new Rectangle(0,0,bgimage[7].Width,bgimage[7].Height));
			g.DrawImage(bgimage[0],0,0);
			g.DrawImage(bgimage[2],this.Width - bgimage[2].Width,0);
			g.DrawImage(bgimage[6],0,this.Height - bgimage[6].Height);
			g.DrawImage(bgimage[8],
				this.Width - bgimage[8].Width,
				this.Height - bgimage[8].Height);
			// Remember the bottom and right strips for the next TileResize.
			prevDP1 = new Rectangle(x1, y3, x4-x1, y4-y3);
			prevDP2 = new Rectangle(x3, y1, x4-x3, y4-y1);
		}
		/// <summary>
		/// Middle and edge cells are added as solid rectangles with no colour test. Only the four
		/// corner tiles are scanned for the key colour; their paths are built at the origin and
		/// then shifted by x3 and y3 to their corner positions.
		/// </summary>
		private Region GetTileImageRegion(Color col, int w, int h)
		{
			GraphicsPath gpath = new GraphicsPath();
			GraphicsPath retpath = new GraphicsPath();
			int x1 = 0;
			int x2 = bgimage[0].Width;
			int x3 = w - bgimage[2].Width;
			int x4 = w;
			int y1 = 0;
			int y2 = bgimage[0].Height;
			int y3 = h - bgimage[6].Height;
			int y4 = h;
			retpath.AddRectangle(new Rectangle(x2, y2, x3-x2, y3-y2));
			retpath.AddRectangle(new Rectangle(x2, y1, x3-x2, y2-y1));
			retpath.AddRectangle(new Rectangle(x1, y2, x2-x1, y3-y2));
			retpath.AddRectangle(new Rectangle(x3, y2, x4-x3, y3-y2));
			retpath.AddRectangle(new Rectangle(x2, y3, x3-x2, y4-y3));
			gpath = CreateBmpGPath((Bitmap)this.bgimage[0], col);
			retpath.AddPath(gpath, true);
			gpath = CreateBmpGPath((Bitmap)bgimage[2], col);
			Matrix matrix1 = new Matrix();
			matrix1.Translate(x3, 0);
			gpath.Transform(matrix1);
			retpath.AddPath(gpath, true);
			gpath = CreateBmpGPath((Bitmap)bgimage[6], col);
			matrix1 = new Matrix();
			matrix1.Translate(0, y3);
			gpath.Transform(matrix1);
			retpath.AddPath(gpath, true);
			gpath = CreateBmpGPath((Bitmap)bgimage[8], col);
			matrix1 = new Matrix();
			matrix1.Translate(x3, y3);
			gpath.Transform(matrix1);
			retpath.AddPath(gpath, true);
			return new Region(retpath);
		}
		private void TileResize()
		{
			// When the control has grown taller than the last paint, the old bottom strip is now
			// interior and is repainted. Otherwise, a strip the height of tile 6 at the new bottom
			// is repainted.
			if(prevDP1.Bottom < Height)
			{
				Invalidate(prevDP1);
			}
			else
			{
				Invalidate(
					new Rectangle(0,
					Height-bgimage[6].Height,
					Width,
					bgimage[6].Height));
			}
			// Does the same for width, using the old right strip or a strip the width of tile 2 at
			// the new right edge.
			if(prevDP2.Right < Width)
			{
				Invalidate(prevDP2);
			}
			else
			{
				Invalidate(
					new Rectangle(Width-bgimage[2].Width,
					0,
					bgimage[2].Width,
					Height));
			}
			return;
		}
		//////////////////////////////////
		/// Image設定 3分割H			///
		//////////////////////////////////
		private void SetTile3HImage()
		{
			if(BGType == BackgroundType.TileThreeDivisionH)
			{
				if(DivSize.Width>0 && BGImage != null)
				{
					SetTile3HImage(BGImage, DivSize);
				}
			}
		}
		private void SetTile3HImage(Image src, Size partsSize)
		{
			// Only one row of three tiles is cut. The middle and bottom rows reuse the same
			// images, so every row of the frame shows the same horizontal strip.
			int pw = partsSize.Width+1;
			this.bgimage[0] = CreateClipImage(src, new Rectangle(0,0,partsSize.Width,partsSize.Height));
			this.bgimage[1] = CreateClipImage(src, new Rectangle(pw,0,partsSize.Width,partsSize.Height));
			this.bgimage[2] = CreateClipImage(src, new Rectangle(pw*2,0,partsSize.Width,partsSize.Height));
			// Lower
			this.bgimage[3] = bgimage[0];
			this.bgimage[4] = bgimage[1];
			this.bgimage[5] = bgimage[2];
			this.bgimage[6] = bgimage[0];
			this.bgimage[7] = bgimage[1];
			this.bgimage[8] = bgimage[2];
		}

		//////////////////////////////////
		/// Image設定 3分割V			///
		//////////////////////////////////
		private void SetTile3VImage()
		{
			if(BGType == BackgroundType.TileThreeDivisionV)
			{
				if(DivSize.Width>0 && BGImage != null)
				{
					SetTile3VImage(BGImage, DivSize);
				}
			}
		}
		private void SetTile3VImage(Image src, Size partsSize)
		{
			// Three tiles are cut from one column, and each row's three cells share that row's
			// image. The left, middle and right columns therefore look the same.
			int ph = partsSize.Height+1;
			this.bgimage[0] = CreateClipImage(src, new Rectangle(0,0,partsSize.Width,partsSize.Height));
			this.bgimage[1] = bgimage[0];
			this.bgimage[2] = bgimage[0];
			this.bgimage[3] = CreateClipImage(src, new Rectangle(0,ph,partsSize.Width,partsSize.Height));
			this.bgimage[4] = bgimage[3];
			this.bgimage[5] = bgimage[3];
			this.bgimage[6] = CreateClipImage(src, new Rectangle(0,ph*2,partsSize.Width,partsSize.Height));
			this.bgimage[7] = bgimage[6];
			this.bgimage[8] = bgimage[6];
		}

		//////////////////////////////////////////////////////////
		// Imageを部分切り出しして、Imageを返す
		//////////////////////////////////////////////////////////
		private Image CreateClipImage(Image srcImg, Rectangle cutRect)
		{
			Bitmap destImg;
			Graphics g;
			// Graphics.FromImage cannot draw onto an indexed bitmap, so indexed sources are copied
			// into a 32bpp ARGB bitmap instead. Other formats keep the source format.
			destImg = new Bitmap(cutRect.Width, cutRect.Height,
				((srcImg.PixelFormat & System.Drawing.Imaging.PixelFormat.Indexed) != 0) ? System.Drawing.Imaging.PixelFormat.Format32bppArgb : srcImg.PixelFormat);
			g = Graphics.FromImage(destImg);
			// Start fully transparent so any part of cutRect outside the source stays see-through.
			g.Clear(Color.Transparent);
			// Copies cutRect from the source at native pixel size to the new bitmap's origin.
			g.DrawImage(srcImg, 0, 0, cutRect, GraphicsUnit.Pixel);
			g.Flush( System.Drawing.Drawing2D.FlushIntention.Flush );
			return destImg;
		}

		////////////////////////////////////////////////////////////////////////
		// Repeat の画像描画（クリッピング）
		////////////////////////////////////////////////////////////////////////
		private bool PatternDraw(Graphics g,Image img,Rectangle dst, Rectangle src)
		{
			TextureBrush	tb;
			
			// The brush tiles the src area of img. Translating by dst's offset modulo the tile
			// size makes one tile start exactly at dst's corner: for dst.X 15 and a tile width of
			// 10, the shift is 5, so tiles begin at 5, 15, 25 and so on.
			tb = new TextureBrush(img,WrapMode.Tile,src);
			tb.TranslateTransform(dst.X%src.Width,dst.Y%src.Height);
			g.FillRectangle(tb,dst);
			tb.Dispose();
			return true;
		}
		// 指定色以外のGraphicsPathを生成
		private GraphicsPath CreateBmpGPath(Bitmap img, Color col)
		{
			// Each row becomes runs of pixels that do not match the key, added as one-pixel-high
			// rectangles. For a row K X X K X with key K, the trace adds (1,y,2,1) when it meets
			// the second K, and (4,y,1,1) after the loop ends.
			GraphicsPath gpath = new GraphicsPath();
			bool bTransparent = col == Color.Transparent;
			for(int localY=0; localY < img.Height; localY++)
			{
				int identCol    = 0;
				int identLength = 0;
				for(int localX=0; localX < img.Width; localX++)
				{
					Color curPix = img.GetPixel(localX, localY);
					// ToArgb is compared because Color equality also compares names. When the key
					// is Transparent, any pixel with alpha 0 matches, whatever its RGB values.
					if(curPix.ToArgb() == col.ToArgb() || (bTransparent && curPix.A == 0))
					{
						if(identLength > 0)
						{
							Rectangle rc = new Rectangle(identCol, localY, identLength, 1);
							gpath.AddRectangle(rc);
							identLength = 0;
						}
					}
					else if(identLength > 0)
					{
						identLength++;
					}
					else
					{
						identCol    = localX;
						identLength = 1;
					}
				}
				// Closes a run that reaches the right edge of the row.
				if(identLength > 0)
				{
					gpath.AddRectangle(new Rectangle(identCol, localY, identLength, 1));
				}
			}
			return gpath;
		}

		///////////////////
		/// プロパティ	///
		///////////////////
		public Image BGImage
		{
			get{
				return bgImage;
			}
			set{
				// Re-cuts the tiles, or for OneImage resizes the control, right away.
				bgImage = value;
				SetImage();
			}
		}
		public BackgroundType BGType
		{
			get{
				return bgType;
			}
			set{
				bgType = value;
				SetImage();
			}
		}
		public Size DivSize
		{
			get{
				return divSize;
			}
			set{
				divSize = value;
				SetImage();
			}
		}
		/// <summary>
		/// Mode selector read by OnPaint, OnResize, GetImageRegion and SetImage.
		/// </summary>
		public enum BackgroundType
		{
			OneImage=0,
			TileNineDivision=1,
			TileThreeDivisionH=2,
			TileThreeDivisionV=3,
		}
	}
}
