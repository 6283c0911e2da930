/*
 * A skinned WinForms control that paints its background from one image, either drawn whole or cut
 * into a 3x3 grid of tiles for stretchable frames. Setting the BGImage, BGType or DivSize property
 * re-runs SetImage, which either resizes the control to the image or slices the image into the
 * shared bgimage array. OnPaint and GetImageRegion read that array, so slicing must succeed before
 * a tiled control paints. DrawTile records the bottom and right edge strips it painted so that
 * OnResize can invalidate just those areas next time.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace NordaLio.MusicServer.Appli.MCInstall.MnControl
{
    public class MnPanel : Control
    {
        /// <summary>
        /// Source image; in tiled modes it holds the cells laid out in a grid, with one pixel of
        /// gap between neighbouring cells.
        /// </summary>
        private Image bgImage;
        private BackgroundType bgType;
        /// <summary>
        /// Full-width bottom strip painted by the last DrawTile call, used by TileResize.
        /// </summary>
        private Rectangle prevDP1;
        /// <summary>
        /// Full-height right strip painted by the last DrawTile call, used by TileResize.
        /// </summary>
        private Rectangle prevDP2;
        /// <summary>
        /// Size of one cell in the source image; slicing is skipped while its Width is 0.
        /// </summary>
        private Size divSize;

        /// <summary>
        /// Sliced tiles in row-major 3x3 order: 0 top-left, 1 top, 2 top-right, 3 left, 4 centre, 5
        /// right, 6 bottom-left, 7 bottom, 8 bottom-right.
        /// </summary>
        private Image[] bgimage = new Image[9];

        public MnPanel()
        {
            // Together these styles make the control paint itself through OnPaint into a back
            // buffer, which avoids flicker when tiles are drawn over each other.
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.DoubleBuffer, true);

            this.prevDP1 = new Rectangle(0,0,0,0);
            this.prevDP2 = new Rectangle(0,0,0,0);

			this.bgType = BackgroundType.OneImage;
			this.divSize = new Size(0,0);
        }

        public enum BackgroundType{
            OneImage = 0,
            TileNineDivision,
            TileThreeDivisionH,
            TileThreeDivisionV
        };

        /// <summary>
        /// Each of these three setters re-slices at once, so until the image, the type and a
        /// non-zero DivSize.Width are all set, bgimage keeps its earlier contents.
        /// </summary>
        public Image BGImage{
            get{return this.bgImage;}
            set{
                this.bgImage = value;
                SetImage();
            }
        }
        public BackgroundType BGType{
            get{return this.bgType;}
            set{
                this.bgType = value;
                SetImage();
            }
        }
        public Size DivSize{
            get{return this.divSize;}
            set{
                this.divSize = value;
                SetImage();
            }
        }

        protected override void OnPaint(PaintEventArgs pe){
            switch(this.BGType){
            case BackgroundType.OneImage:
                    DrawOneImage(pe);
                break;
            case BackgroundType.TileNineDivision:
            case BackgroundType.TileThreeDivisionH:
            case BackgroundType.TileThreeDivisionV:
                    DrawTile(pe);
                break;
            }
            base.OnPaint (pe);
        }
        protected override void OnResize (EventArgs e){
            switch(this.BGType){
            case BackgroundType.OneImage:
                    OneResize();
                break;
            case BackgroundType.TileNineDivision:
            case BackgroundType.TileThreeDivisionH:
            case BackgroundType.TileThreeDivisionV:
                    TileResize();
                break;
            }
            base.OnResize (e);
        }
        /// <summary>
        /// Builds a region covering the pixels whose colour differs from col, so pixels of that
        /// colour can be left out, for example to shape the control; an unknown type gives a
        /// default Region.
        /// </summary>
        public Region GetImageRegion(Color col){
            switch(this.BGType){
            case BackgroundType.OneImage:
                return GetOneImageRegion(col);
            case BackgroundType.TileNineDivision:
            case BackgroundType.TileThreeDivisionH:
            case BackgroundType.TileThreeDivisionV:
                return GetTileImageRegion(col, this.Width, this.Height);
            default:
                return new Region();
            }
        }

        private void SetImage(){
            switch(this.BGType){
            case BackgroundType.OneImage:
                    SetOneImage();
                break;
            case BackgroundType.TileNineDivision:
                    SetTile9Image();
                break;
            case BackgroundType.TileThreeDivisionH:
                    SetTile3HImage();
                break;
            case BackgroundType.TileThreeDivisionV:
                    SetTile3VImage();
                break;
            }
        }
        /// <summary>
        /// In single-image mode the control takes the image's size, so its drawn area and its
        /// bounds match.
        /// </summary>
        private void SetOneImage(){
            if(this.BGImage != null){
                if(this.BGType == BackgroundType.OneImage){
                    this.Size = this.BGImage.Size;
                }
            }
        }
        private void DrawOneImage(PaintEventArgs pe){
			Graphics g = pe.Graphics;
            if(this.BGImage != null){
                g.DrawImage(this.BGImage,0,0);
            }
        }
        private Region GetOneImageRegion(Color col){
			return new Region(this.CreateBmpGPath((Bitmap)this.BGImage,col));
        }
        private void OneResize(){
        }

        /// <summary>
        /// The BGType check repeats the one in SetImage; slicing happens only once a DivSize.Width
        /// above 0 and an image are both set.
        /// </summary>
        private void SetTile9Image(){
            if(this.BGType == BackgroundType.TileNineDivision){
                if((this.DivSize.Width > 0) && (this.BGImage != null)){
                    SetTile9Image(this.BGImage,this.DivSize);
                }
            }
        }
        /// <summary>
        /// Each cell starts partsSize+1 pixels after the previous one, skipping a one-pixel
        /// separator; with a 10x10 DivSize the columns start at x = 0, 11 and 22, so the source
        /// needs to be at least 32x32.
        /// </summary>
        private void SetTile9Image(Image src , Size partsSize){
            int addX = partsSize.Width+1;
            int addY = partsSize.Height+1;
            this.bgimage[0] = this.CreateClipImage(src , new Rectangle(0,0,partsSize.Width,partsSize.Height));
            this.bgimage[1] = this.CreateClipImage(src , new Rectangle(addX,0,partsSize.Width,partsSize.Height));
            this.bgimage[2] = this.CreateClipImage(src , new Rectangle(addX*2,0,partsSize.Width,partsSize.Height));
            this.bgimage[3] = this.CreateClipImage(src , new Rectangle(0,addY,partsSize.Width,partsSize.Height));
            this.bgimage[4] = this.CreateClipImage(src , new Rectangle(addX,addY,partsSize.Width,partsSize.Height));
            this.bgimage[5] = this.CreateClipImage(src , new Rectangle(addX*2,addY,partsSize.Width,partsSize.Height));
            this.bgimage[6] = this.CreateClipImage(src , new Rectangle(0,addY*2,partsSize.Width,partsSize.Height));
            this.bgimage[7] = this.CreateClipImage(src , new Rectangle(addX,addY*2,partsSize.Width,partsSize.Height));
            this.bgimage[8] = this.CreateClipImage(src , new Rectangle(addX*2,addY*2,partsSize.Width,partsSize.Height));
        }
        /// <summary>
        /// Edge and centre strips are filled first, then the four corners are drawn on top at their
        /// natural size, so the corners stay fixed and only the strips between them stretch by
        /// tiling.
        /// </summary>
        private void DrawTile(PaintEventArgs pe){
            Graphics g = pe.Graphics;
            int left0 = 0;
            int left1 = 0;
            int right1 = 0;
            int right0 = 0;
            int top0 = 0;
            int top1 = 0;
            int bottom1 = 0;
            int bottom0 = 0;

            // Inner boundaries: left1/top1 come from the top-left tile and right1/bottom1 from the
            // right and bottom tiles. For a 100x60 control with 10x10 tiles the centre spans
            // 10..90 by 10..50.
            left1 = this.bgimage[0].Width;
            right1 = this.Width - this.bgimage[2].Width;
            right0 = this.Width;
            top0 = 0;
            top1 = this.bgimage[0].Height;
            bottom1 = this.Height - this.bgimage[6].Height;
            bottom0 = this.Height;

            this.PatternDraw(g , this.bgimage[4] ,
                new Rectangle(left1, top1 ,right1 - left1 ,
                    bottom1 - top1) , new Rectangle(0,0,this.bgimage[4].Width,this.bgimage[4].Height));
            this.PatternDraw(g , this.bgimage[1] ,
                new Rectangle(left1, top0 ,right1 - left1 ,
                    top1 - top0) , new Rectangle(0,0,this.bgimage[1].Width,this.bgimage[1].Height));
            this.PatternDraw(g , this.bgimage[3] ,
                new Rectangle(left0, top1 ,left1 - left0 ,
                    bottom1 - top1) , new Rectangle(0,0,this.bgimage[3].Width,this.bgimage[3].Height));
            this.PatternDraw(g , this.bgimage[5] ,
                new Rectangle(right1, top1 ,right0 - right1 ,
                    bottom1 - top1) , new Rectangle(0,0,this.bgimage[5].Width,this.bgimage[5].Height));
            this.PatternDraw(g , this.bgimage[7] ,
                new Rectangle(left1, bottom1 ,right1 - left1 ,
                    bottom0 - bottom1) , new Rectangle(0,0,this.bgimage[7].Width,this.bgimage[7].Height));

            g.DrawImage(this.bgimage[0] , 0 , 0);
            g.DrawImage(this.bgimage[2] , this.Width - this.bgimage[2].Width , 0);
            g.DrawImage(this.bgimage[6] , 0 , this.Height - this.bgimage[6].Height);
            g.DrawImage(this.bgimage[8] , this.Width - this.bgimage[8].Width , this.Height - this.bgimage[8].Height);

            // These rectangles are saved for TileResize; with the example above, prevDP1 =
            // (0,50,100,10) and prevDP2 = (90,0,10,60).
            this.prevDP1 = new Rectangle(left0, bottom1, right0 - left0, bottom0 - bottom1);
            this.prevDP2 = new Rectangle(right1, top0, right0 - right1, bottom0 - top0);
        }
        /// <summary>
        /// Edge and centre areas are added as solid rectangles without a per-pixel test, and only
        /// the four corners are traced pixel by pixel, then moved to their corner positions; w and
        /// h let the layout be computed for any size.
        /// </summary>
        private Region GetTileImageRegion(Color col, int w, int h){
            GraphicsPath g = new GraphicsPath();
            GraphicsPath path = new GraphicsPath();

            int left0 = 0;
            int left1 = 0;
            int right1 = 0;
            int right0 = 0;
            int top0 = 0;
            int top1 = 0;
            int bottom1 = 0;
            int bottom0 = 0;

            left1 = this.bgimage[0].Width;
            right1 = w - this.bgimage[2].Width;
            right0 = w;
            top0 = 0;
            top1 = this.bgimage[0].Height;
            bottom1 = h - this.bgimage[6].Height;
            bottom0 = h;


            path.AddRectangle(new Rectangle(left1, top1 ,right1 - left1 ,
                        bottom1 - top1));
            path.AddRectangle(new Rectangle(left1, top0 ,right1 - left1 ,
                        top1 - top0));
            path.AddRectangle(new Rectangle(left0, top1 ,left1 - left0 ,
                        bottom1 - top1));
            path.AddRectangle(new Rectangle(right1, top1 ,right0 - right1 ,
                        bottom1 - top1));
            path.AddRectangle(new Rectangle(left1, bottom1 ,right1 - left1 ,
                        bottom0 - bottom1));

            g = this.CreateBmpGPath((Bitmap)this.bgimage[0],col);
            path.AddPath(g, true);
            g = this.CreateBmpGPath((Bitmap)this.bgimage[2],col);
            Matrix m1 = new Matrix();
            m1.Translate(right1,0);
            g.Transform(m1);
            path.AddPath(g, true);
            g = this.CreateBmpGPath((Bitmap)this.bgimage[6],col);
            m1 = new Matrix();
            m1.Translate(0,bottom1);
            g.Transform(m1);
            path.AddPath(g, true);
            g = this.CreateBmpGPath((Bitmap)this.bgimage[8],col);
            m1 = new Matrix();
            m1.Translate(right1,bottom1);
            g.Transform(m1);
            path.AddPath(g, true);
            return new Region(path);
        }
        /// <summary>
        /// Growing taller leaves the old bottom strip inside the control, and that strip must be
        /// repainted as centre and side tiles. Otherwise the strip at the new bottom edge is
        /// repainted. The same rule applies to the right strip for width. Example: growing from 60
        /// to 80 high with a saved Bottom of 60 invalidates (0,50,100,10).
        /// </summary>
        private void TileResize(){
            if(this.prevDP1.Bottom < this.Height){
                this.Invalidate(this.prevDP1);
            } else {
                this.Invalidate(new Rectangle(0 , this.Height - this.bgimage[6].Height , this.Width , this.bgimage[6].Height));
            }
            if(this.prevDP2.Right < this.Width){
                this.Invalidate(this.prevDP2);
            } else{
                this.Invalidate(new Rectangle(this.Width - this.bgimage[2].Width, 0, this.bgimage[2].Width,this.Height));
            }
        }

        private void SetTile3HImage(){
            if(this.BGType == BackgroundType.TileThreeDivisionH){
                if((this.DivSize.Width > 0) && (this.BGImage != null)){
                    SetTile3HImage(this.BGImage,this.DivSize);
                }
            }
        }
        /// <summary>
        /// Horizontal three-part mode uses only the top row of cells. Each row of the 3x3 grid
        /// reuses the same left, middle and right tiles, so the vertical layout uses the tile
        /// height.
        /// </summary>
        private void SetTile3HImage(Image src , Size partsSize){
            int addX = partsSize.Width+1;
            this.bgimage[0] = this.CreateClipImage(src , new Rectangle(0,0,partsSize.Width,partsSize.Height));
            this.bgimage[1] = this.CreateClipImage(src , new Rectangle(addX,0,partsSize.Width,partsSize.Height));
            this.bgimage[2] = this.CreateClipImage(src , new Rectangle(addX*2,0,partsSize.Width,partsSize.Height));

            this.bgimage[3] = this.bgimage[0];
            this.bgimage[4] = this.bgimage[1];
            this.bgimage[5] = this.bgimage[2];
            this.bgimage[6] = this.bgimage[0];
            this.bgimage[7] = this.bgimage[1];
            this.bgimage[8] = this.bgimage[2];
        }
        private void SetTile3VImage(){
            if(this.BGType == BackgroundType.TileThreeDivisionV){
                if((this.DivSize.Width > 0) && (this.BGImage != null)){
                    SetTile3VImage(this.BGImage,this.DivSize);
                }
            }
        }
        /// <summary>
        /// Vertical three-part mode uses only the first column of cells. Each column reuses the
        /// top, middle and bottom tiles, so the three entries in a row of the grid are the same
        /// image.
        /// </summary>
        private void SetTile3VImage(Image src , Size partsSize){
            int addY = partsSize.Height+1;
            this.bgimage[0] = this.CreateClipImage(src , new Rectangle(0,0,partsSize.Width,partsSize.Height));
            this.bgimage[1] = this.bgimage[0];
            this.bgimage[2] = this.bgimage[0];
            this.bgimage[3] = this.CreateClipImage(src , new Rectangle(0,addY,partsSize.Width,partsSize.Height));
            this.bgimage[4] = this.bgimage[3];
            this.bgimage[5] = this.bgimage[3];
            this.bgimage[6] = this.CreateClipImage(src , new Rectangle(0,addY*2,partsSize.Width,partsSize.Height));
            this.bgimage[7] = this.bgimage[6];
            this.bgimage[8] = this.bgimage[6];
        }

        /// <summary>
        /// Graphics.FromImage cannot draw on indexed-format bitmaps, so such sources are copied
        /// into 32bpp ARGB. Other formats keep the source format. The cut area is drawn to the new
        /// bitmap's origin after it has been cleared to transparent.
        /// </summary>
        private Image CreateClipImage(Image srcImg , Rectangle cutRect){
            Bitmap bmp;

            bmp = new Bitmap(cutRect.Width, cutRect.Height ,
                ((srcImg.PixelFormat & PixelFormat.Indexed) != 0) ? PixelFormat.Format32bppArgb : srcImg.PixelFormat);
            Graphics g = Graphics.FromImage(bmp);

            g.Clear(Color.Transparent);
            g.DrawImage(srcImg , 0 , 0 , cutRect , GraphicsUnit.Pixel);
            g.Flush(FlushIntention.Flush);
            return bmp;
        }
        /// <summary>
        /// Translating the brush by dst modulo the tile size puts a whole tile at dst's top-left
        /// corner. For example, dst.X = 10 with a tile width of 4 gives an offset of 2, so tiles
        /// start at 2, 6 and 10, and the strip starts with a whole tile instead of part of one. The
        /// return value is always true.
        /// </summary>
        private bool PatternDraw(Graphics g,Image img,Rectangle dst,Rectangle src){
            TextureBrush tb = new TextureBrush(img,WrapMode.Tile,src);
            tb.TranslateTransform(dst.X % src.Width, dst.Y % src.Height);
            g.FillRectangle(tb,dst);
            tb.Dispose();
            return true;
        }
        /// <summary>
        /// Scans each row and adds one 1-pixel-tall rectangle for each run of pixels that does not
        /// match col. For a row shaped like c c X X c X, where c matches, the rectangles are
        /// (2,y,2,1) and (5,y,1,1). GetPixel is called for every pixel.
        /// </summary>
        private GraphicsPath CreateBmpGPath(Bitmap img , Color col){
            GraphicsPath g = new GraphicsPath();
            // When col equals Color.Transparent, any pixel with alpha 0 also counts as a match,
            // whatever its RGB values.
            Boolean isAlpha = (col == Color.Transparent);

            for(int y = 0 ; y < img.Height ; y++){
                int prevX = 0;
                int hitCount = 0;
                for(int x = 0 ; x < img.Width ; x++){
                    Color getCol = img.GetPixel(x,y);
                    if((getCol.ToArgb() == col.ToArgb()) || 
                         (isAlpha && (getCol.A == 0))){
                        if(hitCount > 0){
                            g.AddRectangle(new Rectangle(prevX,y,hitCount,1));
                            hitCount = 0;
                        }
                    } else {
                        if(hitCount > 0){
                            hitCount++;
                        } else {
                            prevX = x;
                            hitCount = 1;
                        }
                    }
                }
                // Closes a run that reaches the right edge of the row, since no matching pixel
                // follows it to end the run inside the loop.
                if(hitCount > 0){
                    g.AddRectangle(new Rectangle(prevX,y,hitCount,1));
                    hitCount = 0;
                }
            }
            return g;
        }
    }
}
