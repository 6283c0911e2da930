using System;
using System.Drawing;

namespace NordaLio.MusicServer.Appli.MCInstall.MnControl.Lib
{
	/// <summary>
	/// クリッピングサイズと画像本体を保持するクラス
	/// </summary>
	public class CMNImageNode
	{
		/// <summary>
		/// ID
		/// </summary>
		private int PId;

		/// <summary>
		/// 領域
		/// </summary>
		private Rectangle PRect;

		/// <summary>
		/// イメージ領域
		/// </summary>
		private Rectangle PImageRect;

		/// <summary>
		/// 画像本体
		/// </summary>
		private Image PSrcImage;
		
		/// <summary>
		/// アニメーション用クラス
		/// </summary>
		private MnAnimation animData;
		
		/// <summary>
		/// The clip is stored at origin, so x and y only choose the source area. A null img leaves
		/// SrcImage null, and Draw then draws nothing.
		/// </summary>
		public CMNImageNode(int id,Image img,int x,int y,int w,int h)
		{
			Id				= id;
			Rect			= new Rectangle(0,0,w,h);
			ImageRect		= Rect;
			
			if(null == img)
				SrcImage	= null;
			else
				SrcImage	= CreateClipImage(img,x,y,w,h);
		}

		/// <summary>
		/// Unlike the other constructor, img must not be null: clipping reads its PixelFormat.
		/// </summary>
		public CMNImageNode(int id,Image img,int x,int y,int w,int h,MnAnimation.MnAnimationNode[] anim,int aw,int ah)
		{
			Id				= id;
			Rect			= new Rectangle(0,0,w,h);
			ImageRect		= Rect;
			
			SrcImage		= CreateClipImage(img,x,y,w,h);
			// Must come after the clip, because the animation is built from SrcImage. It also
			// resizes Rect to aw by ah, while ImageRect keeps w by h.
			SetAnimData(anim,aw,ah);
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
			// 画像サイズを指定してイメージを作成
			Bitmap	destImg	= new Bitmap(w, h, srcImg.PixelFormat);
			// Graphics.FromImage throws for indexed pixel formats, so palette-based sources cannot
			// be clipped here.
			Graphics g		= Graphics.FromImage(destImg);
			
			// サイズをオーバーして画かれた時に表示が欠けるのを防ぐ
			g.Clear(Color.Transparent);
			
			// 切り取り
			g.DrawImage(srcImg,0,0,new Rectangle(x,y,w,h), GraphicsUnit.Pixel);
			
			// イメージを描画して関連づけられているメモリー内の図形にすべての保留中の変更を確実に適用
			g.Flush(System.Drawing.Drawing2D.FlushIntention.Flush);		

			return destImg;
		}

		/// <summary>
		/// 画像の切り取り
		/// </summary>
		/// <param name="srcImg"></param>
		/// <param name="cutRect"></param>
		/// <returns></returns>
		public static Image CreateClipImage(Image srcImg,Rectangle cutRect)
		{
			// 画像サイズを指定してイメージを作成
			Bitmap	destImg	= new Bitmap(cutRect.Width, cutRect.Height, srcImg.PixelFormat);
			Graphics g		= Graphics.FromImage(destImg);

			// サイズをオーバーして画かれた時に表示が欠けるのを防ぐ
			g.Clear(Color.Transparent);

			// 切り取り
			g.DrawImage(srcImg,0,0,cutRect, GraphicsUnit.Pixel);

			// イメージを描画して関連づけられているメモリー内の図形にすべての保留中の変更を確実に適用
			g.Flush(System.Drawing.Drawing2D.FlushIntention.Flush);		

			return destImg;
		}
		/// <summary>
		/// 任意の場所に画像を描画する
		/// </summary>
		/// <param name="g"></param>
		/// <param name="x"></param>
		/// <param name="y"></param>
		public void Draw(Graphics g,int x,int y)
		{
			if(null != SrcImage)
			{
				if(null != animData)
				{
					// With animation data, drawing is left to MnAnimation and Rect is not used
					// here.
					animData.Draw(g,x,y);
				}else 
					g.DrawImage(SrcImage,x,y,Rect, GraphicsUnit.Pixel);
			}
		}
		/// <summary>
		/// アニメーションデータの状態をかえる
		/// </summary>
		/// <param name="anim"></param>
		/// <param name="aw"></param>
		/// <param name="ah"></param>
		public void SetAnimData(MnAnimation.MnAnimationNode[] anim,int aw,int ah)
		{
			// Rect width and height become the single-frame size, so a later plain Draw uses the
			// frame size.
			PRect.Width = aw;
			PRect.Height = ah;
			animData = new MnAnimation(SrcImage,anim,aw,ah);
		}
		/// <summary>
		/// 画像の表示領域情報を返す
		/// </summary>
		public Rectangle Rect
		{
			get
			{
				return PRect;
			}
			set
			{
				PRect = value;
			}
		}

		/// <summary>
		/// 特殊操作時　画像の表示領域情報を返す
		/// </summary>
		public Rectangle ImageRect
		{
			get
			{
				return PImageRect;
			}
			set
			{
				PImageRect = value;
			}
		}

		/// <summary>
		/// 画像を返す
		/// </summary>
		public Image SrcImage
		{
			get
			{
				return PSrcImage;
			}
			set
			{
				PSrcImage = value;
			}
		}

		public int Id
		{
			get
			{
				return PId;
			}
			set
			{
				PId = value;
			}
		}

		/// <summary>
		/// アニメーションスタート
		/// </summary>
		/// <param name="loop">ループするか</param>
		public void StartAnim(bool loop)
		{
			if(null != animData)
				animData.Start(loop);
		}
		/// <summary>
		/// アニメーション終了
		/// </summary>
		public void StopAnim()
		{
			if(null != animData)
				animData.Stop();
		}
		#region AnimChange
		/// <summary>
		/// AnimationChange イベント (出現条件＝アニメーションタイミングチェックタイマで、一枚分進んだ時)
		/// アニメーション中の画像が表示されている場合のみ受信可能
		/// </summary>
		public event EventHandler AnimChange
		{
			// A handler is forwarded only if animData exists at subscribe time. Otherwise it is
			// dropped, and it is not reattached later. Replacing animData through SetAnimData also
			// leaves earlier subscribers on the old object.
			add
			{
				if(null != animData)
					animData.AnimationChange += value;
			}
			remove
			{
				if(null != animData)
					animData.AnimationChange -= value;
			}

		}
		#endregion
	}//end of class CMNImageNode
}//end of namespace
