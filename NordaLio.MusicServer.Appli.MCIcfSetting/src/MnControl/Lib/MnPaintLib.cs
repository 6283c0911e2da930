// Copied from NordaLio.MusicServer.Appli.MCInstall/src/MnControl/Lib/MnPaintLib.cs for MCIcfSetting (namespace renamed).
using System.Drawing;

namespace NordaLio.MusicServer.Appli.MCIcfSetting.MnControl.Lib
{
	/// <summary>
	/// MnPaintLib の概要の説明です。
	/// </summary>
	public class MnPaintLib
	{
		/// <summary>
		/// All members are static; an instance holds no state.
		/// </summary>
		public MnPaintLib()
		{
		}

		/// <summary>
		/// 画像の切り取り
		/// </summary>
		/// <param name="srcImg"></param>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <param name="w"></param>
		/// <param name="h"></param>
		/// <returns></returns>
		public static Image CreateClipImage(Image srcImg,int x,int y,int w,int h)
		{
			return CreateClipImage(srcImg ,new Rectangle(x,y,w,h));
		}

		/// <summary>
		/// 画像の切り取り
		/// </summary>
		/// <param name="srcImg"></param>
		/// <param name="cutRect"></param>
		/// <returns></returns>
		public static Image CreateClipImage(Image srcImg,Rectangle cutRect)
		{
			// 画素が飛ぶ対策
			bool left_flg = false;
			bool top_flg = false;
			// A source area starting beyond 250 on either axis is widened by one pixel toward the
			// origin. That pixel is cropped off again in the second pass. For example,
			// (300,10,40,20) becomes (299,10,41,20), then (1,0,40,20) is copied out, giving 40 by
			// 20 as asked.
			if(cutRect.Left > 250)
			{
				cutRect.Offset(-1,0);
				cutRect.Width += 1;
				left_flg = true;
			}

			if(cutRect.Top > 250)
			{
				cutRect.Offset(0,-1);
				cutRect.Height += 1;
				top_flg = true;
			}

			// 画像サイズを指定してイメージを作成
			Bitmap	destImg	= new Bitmap(cutRect.Width, cutRect.Height, srcImg.PixelFormat);
			Graphics g		= Graphics.FromImage(destImg);

			// Nearest-neighbour keeps copied pixels unblended.
			g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
			// サイズをオーバーして画かれた時に表示が欠けるのを防ぐ
			g.Clear(Color.Transparent);
			// 切り取り
			g.DrawImage(srcImg,0,0,cutRect, GraphicsUnit.Pixel);

			// イメージを描画して関連づけられているメモリー内の図形にすべての保留中の変更を確実に適用
			g.Flush(System.Drawing.Drawing2D.FlushIntention.Flush);		

			// This rectangle selects the requested area inside the widened first-pass bitmap.
			Rectangle newRect = new Rectangle(0,0,cutRect.Width, cutRect.Height);
			
			// 画素が飛ぶ対策
			if(left_flg == true)
			{
				newRect.Width -= 1;
				newRect.Offset(1,0);
			}

			if(top_flg == true)
			{
				newRect.Height -= 1;
				newRect.Offset(0,1);
			}

			// 画像サイズを指定してイメージを作成
			Bitmap	destImg2	= new Bitmap(newRect.Width, newRect.Height, destImg.PixelFormat);
			Graphics g2		= Graphics.FromImage(destImg2);

			g2.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
			// サイズをオーバーして画かれた時に表示が欠けるのを防ぐ
			g2.Clear(Color.Transparent);
			// 切り取り
			g2.DrawImage(destImg,0,0,newRect, GraphicsUnit.Pixel);

			// イメージを描画して関連づけられているメモリー内の図形にすべての保留中の変更を確実に適用
			g2.Flush(System.Drawing.Drawing2D.FlushIntention.Flush);		

			return destImg2;

		}

		/// <summary>
		/// パターン画像描画
		/// </summary>
		/// <param name="g"></param>
		/// <param name="img"></param>
		/// <param name="dst"></param>
		/// <param name="src"></param>
		/// <returns></returns>
		public static bool PatternDraw(Graphics g,Image img, Rectangle dst,Rectangle src)
		{
			// ブラシ作成
			TextureBrush  txBrush = new TextureBrush(img,
				System.Drawing.Drawing2D.WrapMode.Tile,
				src);

			// 描画開始位置
			txBrush.TranslateTransform(dst.X % src.Width , dst.Y % src.Height);

			// パターン描画
			g.FillRectangle(txBrush , dst);

			// Always returns true. The brush is shifted by dst modulo the tile size, so tiles
			// start at dst. For example, dst.X 25 with a 10-pixel tile shifts the brush by 5. src
			// must have non-zero width and height for the modulo.
			return true;
		}
	}
}
