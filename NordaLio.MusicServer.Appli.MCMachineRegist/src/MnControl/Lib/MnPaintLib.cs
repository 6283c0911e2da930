// Copied from NordaLio.MusicServer.Appli.McWLANSearch/src/Appli/McWLANSearch/MnControl/Lib/MnPaintLib.cs (namespace renamed to MCMachineRegist).
using System.Drawing;
using System.Drawing.Drawing2D;

namespace NordaLio.MusicServer.Appli.MCMachineRegist.MnControl.Lib
{
	/// <summary>
	/// MnPaintLib の概要の説明です。
	/// </summary>
	public class MnPaintLib
	{
		/// <summary>
		/// Every member is static, so this constructor has nothing to set up.
		/// </summary>
		public MnPaintLib()
		{
		}

		// 矩形クリップ
		public static Image CreateClipImage(Image srcImg, int x, int y, int w, int h)
		{
			// Packs the coordinates into a Rectangle and uses the Rectangle overload.
			return CreateClipImage(srcImg, new Rectangle(x, y, w, h));
		}

		/// <summary>
		/// Only an image whose runtime type is exactly Bitmap takes the LockBits path. Any other
		/// Image is cropped by drawing it into new bitmaps.
		/// </summary>
		public static Image CreateClipImage(Image srcImg, Rectangle cutRect)
		{
			// Bitmap(PNG) ならそのまま使って This.Image を差せるので問題なし
			if(srcImg.GetType() == typeof(Bitmap))
			{
				Bitmap src = (Bitmap)srcImg;
				// 開けたり閉じたり
				System.Drawing.Imaging.BitmapData dat = src.LockBits(
					cutRect,
					System.Drawing.Imaging.ImageLockMode.ReadOnly,
					src.PixelFormat);
				// The result is built from the locked block's width, height, stride, pixel format
				// and Scan0 pointer, with no drawing pass.
				Bitmap dst = new Bitmap( 
					dat.Width, 
					dat.Height, 
					dat.Stride, 
					dat.PixelFormat, 
					dat.Scan0 );
				src.UnlockBits( dat );
				return dst;
			}

			// JPEG ならクリップしてキャシって使う
			// 端っこに寄ってるときは１ドット大きめに取る（イメージ座標狂い回避）
			bool hasEdgeLeft = false;
			bool hasEdgeUp = false;
			// 端っこに寄ってたら隣を一ドット余分にとってオフセットしとく
			if (cutRect.Left > 250)
			{
				cutRect.Offset(-1, 0);
				cutRect.Width +=1;
				hasEdgeLeft = true;
			}			
			if (cutRect.Top > 250)
			{
				cutRect.Offset(0, -1);
				cutRect.Height +=1;
				hasEdgeUp = true;
			}

			// クリップ画像
			Bitmap cutImg 
				= new Bitmap(cutRect.Width, cutRect.Height, srcImg.PixelFormat);
			// クリップしてまーす
			Graphics cutGr = Graphics.FromImage(cutImg);
			// Nearest-neighbour sampling keeps pixel values unblended while copying; clearing to
			// transparent leaves any uncovered pixel empty.
			cutGr.InterpolationMode = InterpolationMode.NearestNeighbor;
			cutGr.Clear(Color.Transparent);
			cutGr.DrawImage(
				srcImg, 
				0, 0, 
				cutRect,
				GraphicsUnit.Pixel);
			cutGr.Flush(FlushIntention.Flush);


			// 出力画像
			// ８〜９枚はもう変わらんので、きっちり作る
			Rectangle dstImgRect = new Rectangle(0, 0, cutRect.Width, cutRect.Height);
			// 上下左右いずれかでも隣の領域を扱った場合はオフセット
			if (hasEdgeLeft)
			{
				// Example: cutRect (260,10,20,20) became (259,10,21,20), giving a 21x20
				// intermediate image. Here dstImgRect turns into (1,0,20,20), so the returned
				// 20x20 image starts at source column 260 again and has the requested size.
				dstImgRect.Width -= 1;
				dstImgRect.Offset(1,0);
			}
			if (hasEdgeUp)
			{
				dstImgRect.Height -= 1;
				dstImgRect.Offset(0,1);
			}
			Bitmap dstImg 
				= new Bitmap(dstImgRect.Width, dstImgRect.Height, cutImg.PixelFormat);
			// 作ってまーす
			Graphics dstGr = Graphics.FromImage(dstImg);
			dstGr.InterpolationMode = InterpolationMode.NearestNeighbor;
			dstGr.Clear(Color.Transparent);
			dstGr.DrawImage(
				cutImg, 
				0, 0,
				dstImgRect,
				GraphicsUnit.Pixel);
			dstGr.Flush(FlushIntention.Flush);

			return dstImg;
		}

		/// <summary>
		/// Tiles src over dst with the brush origin aligned to dst's corner modulo the tile size,
		/// the same way as MnImageLine.PatternDraw. Always returns true.
		/// </summary>
		public static bool PatternDraw(Graphics g , Image img , Rectangle dst , Rectangle src)
		{
			TextureBrush tBrush = new TextureBrush(img , WrapMode.Tile , src);
			tBrush.TranslateTransform((float)(dst.X % src.Width) , (float)(dst.Y % src.Height));
			g.FillRectangle(tBrush , dst);
			return true;
		}
	}
}
