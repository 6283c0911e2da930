/*
 * Static helpers that cut a rectangle out of an image into a new bitmap, and that tile an image
 * region across a rectangle. CreateClipImage copies pixels directly when the source's type is
 * exactly Bitmap. For any other source it redraws the region through two intermediate bitmaps.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using NordaLio.MusicServer.Appli.NorvoLio;

namespace NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib {
    ///<summary>
    ///画像取得クラス
    ///</summary>
	public class MnPaintLib	{

		public MnPaintLib()
		{
		}
		///<summary>切り取り画像を取得する</summary>
		public static  Image CreateClipImage(Image srcImg, int x, int y, int w, int h)
		{
			return CreateClipImage(srcImg, new Rectangle(x, y, w, h));
		}

		///<summary>矩形に見立てて切り取り画像を取得する</summary>
		public static  Image CreateClipImage(Image srcImg, Rectangle cutRect)
		{
			//画像クラスがビットマップならばミップマップせず直接切り取る
			if (srcImg.GetType() == typeof(Bitmap))	
			{
				Bitmap srcBmp = (Bitmap)srcImg;
				// The locked pixels are wrapped in a Bitmap that shares their memory, and Clone
				// copies them into an independent bitmap. That copy must happen before the wrapper
				// is disposed and UnlockBits releases the memory.
				BitmapData bd = srcBmp.LockBits(cutRect, ImageLockMode.ReadOnly, srcBmp.PixelFormat);
				Bitmap wrapBmp = new Bitmap(bd.Width, bd.Height, bd.Stride, bd.PixelFormat, bd.Scan0);
				Bitmap tgtBmp = wrapBmp.Clone(new Rectangle(0, 0, bd.Width, bd.Height), bd.PixelFormat);
				wrapBmp.Dispose();
				srcBmp.UnlockBits(bd);
				return tgtBmp;
			}

            bool dm_x=false;
            bool dm_y=false;

            // When the rectangle starts past 250 on an axis, it is widened by one pixel toward the
            // origin, and the second pass trims that pixel off again. For example, a cut at
            // (260,10,16,16) is drawn as 17x16 from x=259, then copied from (1,0,16,16), giving
            // 16x16.
            if ( cutRect.Left > 250)
            {

                cutRect.Offset(-1, 0);
                cutRect.Width = cutRect.Width + 1;
                dm_x = true;

            }
            if (cutRect.Top > 250)
            {

                cutRect.Offset(0, -1);
                cutRect.Height = cutRect.Height + 1;
                dm_y = true;

            }



			// The region is drawn onto a transparent background with nearest-neighbour sampling,
			// so pixels are copied without interpolation.
			Bitmap tmpBmp = new Bitmap(cutRect.Width, cutRect.Height, srcImg.PixelFormat);
            Graphics gTmp = Graphics.FromImage(tmpBmp);
            gTmp.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;

            
			gTmp.Clear(Color.Transparent);
			gTmp.DrawImage(srcImg,
				0, 0, cutRect, GraphicsUnit.Pixel);
            gTmp.Flush();





            Rectangle copy_rec = new Rectangle(0, 0, cutRect.Width , cutRect.Height);
            if (dm_x == true)
            {
                copy_rec.Width = copy_rec.Width - 1; 
                copy_rec.Offset(1, 0);

            }
            if (dm_y == true)
            {
                copy_rec.Height = copy_rec.Height - 1; 
                copy_rec.Offset(0, 1);

            }


            Bitmap tmpBmp2 = new Bitmap(copy_rec.Width, copy_rec.Height, tmpBmp.PixelFormat);
            Graphics gTmp2 = Graphics.FromImage(tmpBmp2);
            gTmp2.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;


            gTmp2.Clear(Color.Transparent);
            gTmp2.DrawImage(tmpBmp,
                0, 0, copy_rec, GraphicsUnit.Pixel);
            gTmp2.Flush();



            return tmpBmp2;
		}

        /// <summary>
        /// 画像を指定した起点からタイリングする
        /// TextureBrushのTileと同じと思われる
        ///</summary>
        ///<param name="g">Graphics</param>
        ///<param name="img">タイルする画像</param>
        ///<param name="dst">塗りつぶす矩形（x,yは起点として扱われる）</param>
        ///<param name="src">画像のタイリングサイズ</param>
		public static bool PatternDraw(Graphics g, Image img, Rectangle dst, Rectangle src)
		{
			TextureBrush tBrush = new TextureBrush(img, System.Drawing.Drawing2D.WrapMode.Tile, src);
			// The brush origin is shifted by the remainder of dst against the tile size, so the
			// pattern lines up with dst's corner. For dst.X 35 and a 16-wide tile, the shift is 3.
			// The method always returns true.
			tBrush.TranslateTransform(dst.X % src.Width, dst.Y % src.Height);
			g.FillRectangle(tBrush, dst);
			return true;
		}

	}

}
