using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace NordaLio.MusicServer.Appli.McWLANSearch.MnControl.Lib
{
	/// <summary>
	/// Image ノードクラス
	/// </summary>
	public class CMNImageNode
	{
		//フィールド====================================================
		/// <summary>
		/// 未使用
		/// </summary>
		private int PId;
		/// <summary>
		/// 描画矩形
		/// </summary>
		private Rectangle PRect;
		/// <summary>
		/// 格納イメージ内の起点と要求サイズ
		/// </summary>
		private Rectangle PImageRect;
		/// <summary>
		/// 格納イメージ
		/// </summary>
		private Image PSrcImage;
		/// <summary>
		/// アニメデータラッパー
		/// </summary>
		private MnAnimation animData;

		// プロパティ====================================================
		/// <summary>
		/// プロパティ　描画座標
		/// </summary>
		public Rectangle Rect
		{
			get
			{
				return this.PRect;
			}
			set
			{
				this.PRect = value;
			}
		}

		/// <summary>
		/// プロパティ 基準から切り抜く座標とサイズ
		/// </summary>
		public Rectangle ImageRect
		{
			get
			{
				return this.PImageRect;
			}
			set
			{
				this.PImageRect = value;
			}
		}

		/// <summary>
		/// 保持イメージへの参照
		/// </summary>
		public Image SrcImage
		{
			get
			{
				return this.PSrcImage;
			}
			set
			{
				this.PSrcImage = value;
			}
		}

		/// <summary>
		/// 未使用
		/// </summary>
		public int Id
		{
			get
			{
				return this.PId;
			}
			set
			{
				this.PId = value;
			}
		}

		//コンストラクタ================================================
		/// <summary>
		/// Image　クリップノードコンストラクタ
		/// </summary>
		/// <param name="id">識別子　未使用</param>
		/// <param name="img">クリッピング元イメージ</param>
		/// <param name="x">クリッピング座標X</param>
		/// <param name="y">クリッピング座標Y</param>
		/// <param name="w">クリッピングサイズ幅</param>
		/// <param name="h">クリッピングサイズ高さ</param>
		public CMNImageNode(int id, Image img, int x, int y, int w, int h)
		{
			this.Id = id;
			// The clip is a new image whose origin is its own top-left, so the drawing source
			// rectangle starts at 0,0.
			this.Rect = new Rectangle(0, 0, w, h);
			// Rectangle is a struct, so ImageRect keeps the clip size even after SetAnimData
			// resizes Rect.
			this.ImageRect = this.Rect;
			// With no source image the node stays empty and Draw paints nothing.
			if(img == null)
			{
				this.SrcImage = null;
				return;
			}
			this.SrcImage = CreateClipImage(img, x, y, w, h);
		}

		/// <summary>
		/// Image アニメクリップノードコンストラクタ
		/// </summary>
		/// <param name="id">識別子　未使用</param>
		/// <param name="img">クリッピング元イメージ</param>
		/// <param name="x">クリッピング座標X</param>
		/// <param name="y">クリッピング座標Y</param>
		/// <param name="w">クリッピングサイズ幅</param>
		/// <param name="h">クリッピングサイズ高さ</param>
		/// <param name="anim">アニメ配列</param>
		/// <param name="aw">アニメ要求サイズ幅</param>
		/// <param name="ah">アニメ要求サイズ高さ</param>
		public CMNImageNode(int id, Image img, int x, int y, int w, int h, MnAnimation.MnAnimationNode[] anim, int aw, int ah)
		{
			this.Id = id;
			this.Rect = new Rectangle(0, 0, w, h);
			this.ImageRect = this.Rect;

			// アニメデータは格納イメージに対して指定しなければならず
			// アニメと通常を別々で指定して組み合わせられるように
			// アニメ中のレイアウト要求サイズと格納サイズの制約を除くため
			// コンストラクタの組み合わせと格納先データを分けてます。
			// アニメと通常の表示を切り替えたいとき
			// StopAnim()
			// StartAnim()の組み合わせで切り替え可能　
			this.SrcImage = CreateClipImage(img, x, y, w, h);
			// Must follow CreateClipImage, because MnAnimation receives the clipped SrcImage; it
			// also resizes Rect to aw by ah.
			this.SetAnimData(anim, aw, ah);
		}


		//メソッド======================================================
		/// <summary>
		/// Image　クリップイメージ作成メソッド
		/// </summary>
		/// <param name="srcImg">クリッピング元イメージ</param>
		/// <param name="x">クリッピング座標X</param>
		/// <param name="y">クリッピング座標Y</param>
		/// <param name="w">クリッピングサイズ幅</param>
		/// <param name="h">クリッピングサイズ高さ</param>
		/// <returns>Image型　クリッピングしたイメージ</returns>
		public static Image CreateClipImage(Image srcImg, int x, int y, int w, int h)
		{
			// Bitmap is sealed, so this test matches any Bitmap; other Image kinds such as
			// Metafile go to the else branch and are drawn into a new bitmap.
			if(srcImg.GetType() == typeof(Bitmap))
			{
				Rectangle cutRange = new Rectangle(x, y, w, h);

				Bitmap bitmap = (Bitmap)srcImg;
				// The cut range must lie inside the source bitmap, or LockBits throws.
				BitmapData srcData = bitmap.LockBits(cutRange, ImageLockMode.ReadOnly, bitmap.PixelFormat);
				Bitmap bitmap2 = CopyLockedBits(srcData);

				bitmap.UnlockBits(srcData);

				return bitmap2;
			}
			else
			{
				// Bitmap型以外の場合の処理追加
				Bitmap dstBitmap = new Bitmap(w, h, srcImg.PixelFormat);
				Graphics dstGraph = Graphics.FromImage(dstBitmap);
				// Pixels the source does not cover stay transparent where the pixel format has
				// alpha.
				dstGraph.Clear(Color.Transparent);
				dstGraph.DrawImage(srcImg, 0, 0, new Rectangle(x, y, w, h), GraphicsUnit.Pixel);
				dstGraph.Flush(System.Drawing.Drawing2D.FlushIntention.Flush);
				return dstBitmap;
			}
		}

		/// <summary>
		/// Image　クリップイメージ作成メソッド
		/// </summary>
		/// <param name="srcImg">クリッピング元イメージ</param>
		/// <param name="cutRect">切り抜き矩形</param>
		/// <returns>Image型　クリッピングしたイメージ</returns>
		public static Image CreateClipImage(Image srcImg, Rectangle cutRect)
		{
			if(srcImg.GetType() == typeof(Bitmap))
			{
				Bitmap bitmap = (Bitmap)srcImg;
				// The cut rectangle must lie inside the source bitmap, or LockBits throws.
				BitmapData srcData = bitmap.LockBits(cutRect, ImageLockMode.ReadOnly, bitmap.PixelFormat);
				Bitmap bitmap2 = CopyLockedBits(srcData);

				bitmap.UnlockBits(srcData);
				return bitmap2;
			}
			else
			{
				// Bitmap型以外の場合の処理追加
				Bitmap dstBitmap = new Bitmap(cutRect.Width, cutRect.Height, srcImg.PixelFormat);
				Graphics dstGraph = Graphics.FromImage(dstBitmap);
				dstGraph.Clear(Color.Transparent);
				dstGraph.DrawImage(srcImg, 0, 0, cutRect, GraphicsUnit.Pixel);
				dstGraph.Flush(System.Drawing.Drawing2D.FlushIntention.Flush);
				return dstBitmap;
			}
		}

		/// <summary>
		/// ロック中のピクセルを新しいビットマップへ複写する
		/// </summary>
		/// <param name="srcData">ロック済みの元データ</param>
		/// <returns>独自のピクセル領域を持つビットマップ</returns>
		private static Bitmap CopyLockedBits(BitmapData srcData)
		{
			Bitmap dst = new Bitmap(srcData.Width, srcData.Height, srcData.PixelFormat);
			BitmapData dstData = dst.LockBits(new Rectangle(0, 0, srcData.Width, srcData.Height), ImageLockMode.WriteOnly, srcData.PixelFormat);
			int rowBytes = Math.Min(Math.Abs(srcData.Stride), Math.Abs(dstData.Stride));
			byte[] row = new byte[rowBytes];
			for(int i = 0; i < srcData.Height; i++)
			{
				Marshal.Copy(new IntPtr(srcData.Scan0.ToInt64() + (long)i * srcData.Stride), row, 0, rowBytes);
				Marshal.Copy(row, 0, new IntPtr(dstData.Scan0.ToInt64() + (long)i * dstData.Stride), rowBytes);
			}
			dst.UnlockBits(dstData);
			return dst;
		}

		/// <summary>
		/// GDI+用描画メソッド
		/// </summary>
		/// <param name="g">Graphicsオブジェクト</param>
		/// <param name="x">X</param>
		/// <param name="y">Y</param>
		public void Draw(Graphics g, int x, int y)
		{
			if(this.SrcImage != null)
			{
				// Animation wins over the still image, but only when a source image exists.
				if(this.animData != null)
				{
					this.animData.Draw(g, x, y);
					return;
				}
				// Only the top-left Rect-sized part of the clip is drawn.
				g.DrawImage(this.SrcImage, x, y, this.Rect, GraphicsUnit.Pixel);
			}
		}

		/// <summary>
		/// アニメデータ記録用メソッド
		/// </summary>
		/// <param name="anim">アニメ配列</param>
		/// <param name="aw">アニメ要求幅</param>
		/// <param name="ah">アニメ要求高さ</param>
		public void SetAnimData(MnAnimation.MnAnimationNode[] anim, int aw, int ah)
		{
			// Each call replaces the animation object, so AnimChange handlers added earlier stay
			// on the old one.
			this.PRect.Width = aw;
			this.PRect.Height = ah;

			// NOTE　この格納式だと使う度破棄と生成が起きてる
			this.animData = new MnAnimation(this.SrcImage, anim, aw, ah);
		}
		
		/// <summary>
		/// アニメ開始メソッド
		/// </summary>
		/// <param name="loop">ループフラグ　true:ループ　false:一回</param>
		public void StartAnim(bool loop)
		{
			// Without animation data, starting and stopping do nothing.
			if(this.animData != null)
			{
				this.animData.Start(loop);
			}
		}
		
		/// <summary>
		/// アニメ中断メソッド
		/// </summary>
		public void StopAnim()
		{
			if(this.animData != null)
			{
				this.animData.Stop();
			}
		}

		/// <summary>
		/// アニメイベントをフックする為のイベント
		/// </summary>
		public event EventHandler AnimChange
		{
			add
			{
				// A handler added before SetAnimData is dropped without notice; subscribe after
				// the animation data exists.
				if (this.animData != null)
				{
					this.animData.AnimationChange += value;
				}
			}
			remove
			{
				if (this.animData != null)
				{
					this.animData.AnimationChange -= value;
				}
			}
		}
	}
}
