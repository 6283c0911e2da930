using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace NordaLio.MusicServer.Appli.McLogViewer.MnControl.Lib
{
	/// <summary>
	/// 描画ライブラリクラスです。
	/// </summary>
	public class MnPaintLib
	{
		/// <summary>
		/// 描画ライブラリクラスの新しい instance を初期化します。
		/// </summary>
		public MnPaintLib()
		{
		}

		/// <summary>
		/// 指定した Image から指定した領域を切り抜いた新しい Image・Bitmap オブジェクトを生成します。
		/// </summary>
		/// <param name="srcImg">切り抜き元 Image・Bitmap オブジェクト。</param>
		/// <param name="x">切り出し範囲の左上 X 座標。</param>
		/// <param name="y">切り出し範囲の左上 Y 座標。</param>
		/// <param name="w">切り出し範囲の幅。</param>
		/// <param name="h">切り出し範囲の高さ。</param>
		/// <returns>切り抜いた Image・Bitmap オブジェクト。</returns>
		public static Image CreateClipImage(Image srcImg, int x, int y, int w, int h)
		{
			return CreateClipImage(srcImg, new Rectangle(x, y, w, h));
		}

		/// <summary>
		/// 指定した Image から指定した領域を切り抜いた新しい Image・Bitmap オブジェクトを生成します。
		/// </summary>
		/// <param name="srcImg">切り抜き元 Image・Bitmap オブジェクト。</param>
		/// <param name="cutRect">切り出し範囲。</param>
		/// <returns>切り抜いた Image・Bitmap オブジェクト。</returns>
		public static Image CreateClipImage(Image srcImg, Rectangle cutRect)
		{
			// Only an exact Bitmap takes the LockBits path. Any other Image is redrawn into a new
			// Bitmap below. For LockBits, cutRect must lie inside the source image.
			if(srcImg.GetType() == typeof(Bitmap))
			{
				// Bitmap オブジェクトの場合は Bitmap.LockBits で切り抜き
				Bitmap srcBmp = (Bitmap)srcImg;
				BitmapData srcData = srcBmp.LockBits(cutRect, ImageLockMode.ReadOnly, srcBmp.PixelFormat);
				Bitmap outputBmp = new Bitmap(srcData.Width, srcData.Height, srcData.PixelFormat);
				BitmapData dstData = outputBmp.LockBits(new Rectangle(0, 0, srcData.Width, srcData.Height), ImageLockMode.WriteOnly, srcData.PixelFormat);
				byte[] line = new byte[Math.Min(Math.Abs(srcData.Stride), Math.Abs(dstData.Stride))];
				for(int row = 0; row < srcData.Height; row++)
				{
					Marshal.Copy(new IntPtr(srcData.Scan0.ToInt64() + (long)row * srcData.Stride), line, 0, line.Length);
					Marshal.Copy(line, 0, new IntPtr(dstData.Scan0.ToInt64() + (long)row * dstData.Stride), line.Length);
				}
				outputBmp.UnlockBits(dstData);
				srcBmp.UnlockBits(srcData);
				return outputBmp;
			}

			// 新しい Bitmap データを作成し、そこへ描写
			// 1 ピクセル以下の処理を修正
			bool minusLeft = false;
			bool minusTop  = false;
			// When the left edge is past 250, the cut starts one pixel further left and one pixel
			// wider. The second pass trims that column back off. Example: (300,10,26,24) becomes
			// (299,10,27,24), then rect (1,0,26,24) gives a 26x24 result.
			if(cutRect.Left > 250)
			{
				cutRect.Offset(-1, 0);
				cutRect.Width += 1;
				minusLeft = true;
			}
			// Same widening on the top edge. The extra row is trimmed back off in the second pass.
			if(cutRect.Top > 250)
			{
				cutRect.Offset(0, -1);
				cutRect.Height += 1;
				minusTop = true;
			}

			// First pass is sized to the possibly widened cutRect. NearestNeighbor copies the
			// pixels without blending.
			Bitmap tmpData = new Bitmap(cutRect.Width, cutRect.Height, srcImg.PixelFormat);
			Graphics tmpGr = Graphics.FromImage(tmpData);
			tmpGr.InterpolationMode = InterpolationMode.NearestNeighbor;
			tmpGr.Clear(Color.Transparent);
			tmpGr.DrawImage(srcImg, 0, 0, cutRect, GraphicsUnit.Pixel);
			tmpGr.Flush(FlushIntention.Flush);

			// The trim rectangle drops the extra leading column or row. The result keeps the
			// requested width and height.
			Rectangle rect = new Rectangle(0, 0, cutRect.Width, cutRect.Height);
			if(minusLeft)
			{
				rect.Width -= 1;
				rect.Offset(1, 0);
			}
			if(minusTop)
			{
				rect.Height -= 1;
				rect.Offset(0, 1);
			}

			Bitmap endData = new Bitmap(rect.Width, rect.Height, tmpData.PixelFormat);
			Graphics endGr = Graphics.FromImage(endData);
			endGr.InterpolationMode = InterpolationMode.NearestNeighbor;
			endGr.Clear(Color.Transparent);
			endGr.DrawImage(tmpData, 0, 0, rect, GraphicsUnit.Pixel);
			endGr.Flush(FlushIntention.Flush);
			return endData;
		}

		/// <summary>
		/// パターンで指定領域を描画。
		/// </summary>
		/// <param name="g">Graphics オブジェクト。</param>
		/// <param name="img">描画する Image オブジェクト。</param>
		/// <param name="dst">描画先を指定する Rectangle オブジェクト。</param>
		/// <param name="src">描画する Image オブジェクトの描画部分を指定する Rectangle オブジェクト。</param>
		/// <returns>正常に描画された場合は true を返します。</returns>
		public static bool PatternDraw(Graphics g, Image img, Rectangle dst, Rectangle src)
		{
			// The brush tiles only the src part of img.
			TextureBrush brush = new TextureBrush(img, WrapMode.Tile, src);

			// 座標にブラシを合わせる
			brush.TranslateTransform(dst.X % src.Width, dst.Y % src.Height);
			// 描画
			g.FillRectangle(brush, dst);
			brush.Dispose();
			// The shown code has no path that returns false.
			return true;
		}
	}

}
