/*
 * Keeps image nodes in a list keyed by integer id. Each node holds its own pixel copy clipped from
 * a source image, and it may be animated through MnAnimation. Lookup is a linear scan that returns
 * the first match, so with duplicate ids only the earliest node is reachable. Drawing and
 * animation calls silently ignore unknown ids. Animation changes from any subscribed node are
 * raised again as the manager's AnimChange, with the manager as sender.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Collections;

namespace NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib
{
	/// <summary>
	/// MNImageManager の概略説明です。
	/// </summary>
	public class MNImageManager
	{
		// 変数クラス *******************************************************************************
		private ArrayList imageNodes;

		// コンストラクタ ***************************************************************************
		public MNImageManager()
		{
			// Nodes stay in insertion order, which decides the winner among duplicate ids.
			imageNodes = new ArrayList();
		}

		// メソッド *********************************************************************************
		public void Add(int id, Image img, int x, int y, int w, int h) {
			CMNImageNode node = new CMNImageNode(id, img, x, y, w, h);
			imageNodes.Add(node);
		}

		public void Add(int id, Image img, int x, int y, int w, int h, MnAnimation.MnAnimationNode[] anim, int aw, int ah) {
			CMNImageNode node = new CMNImageNode(id, img, x, y, w, h, anim, aw, ah);
			// The subscription happens after construction because the node's AnimChange add
			// accessor attaches only once animData exists.
			node.AnimChange += new EventHandler(imageNode_AnimChange);
			imageNodes.Add(node);
		}

		public void Add(int id, Image img, Rectangle r) {
			// The Rectangle overloads just unpack the rectangle into x, y, w and h.
			Add(id, img, r.X, r.Y, r.Width, r.Height);
		}

		public void Add(int id, Image img, Rectangle r, MnAnimation.MnAnimationNode[] anim, int aw, int ah) {
			Add(id, img, r.X, r.Y, r.Width, r.Height, anim, aw, ah);
		}

		public CMNImageNode GetMNImageNode(int id) {
			// Returns the first node with this id, or null when there is none.
			foreach(CMNImageNode node in imageNodes) {
				if(node.Id == id) {
					return node;
				}
			}
			return null;
		}

		public void Remove(int id) {
			object node = GetMNImageNode(id);
			if(node != null) {
				imageNodes.Remove(node);
			}
		}

		public void Draw(int id, Graphics g, int x, int y) {
			CMNImageNode node = GetMNImageNode(id);
			if(node != null) {
				node.Draw(g, x, y);
			}
		}

		public Image GetImage(int id) {
			CMNImageNode node = GetMNImageNode(id);
			if(node != null) {
				// This is the clipped copy, not the image passed to Add.
				return node.SrcImage;
			}
			return null;
		}

		public void StartAnim(int id, bool loop) {
			CMNImageNode node = GetMNImageNode(id);
			if(node != null) {
				node.StartAnim(loop);
			}
		}

		public void StopAnim(int id) {
			CMNImageNode node = GetMNImageNode(id);
			if(node != null) {
				node.StopAnim();
			}
		}

		public void StopAnimAll() {
			foreach(CMNImageNode node in imageNodes) {
				node.StopAnim();
			}
		}

		// イベント *********************************************************************************
		private void imageNode_AnimChange(object o, EventArgs e) {
			OnAnimChange(e);
		}

		public event EventHandler AnimChange;
		public void OnAnimChange(EventArgs e) {
			if (AnimChange != null) {
				// The sender is the manager, not the node whose animation changed.
				AnimChange(this, e);
			}
		}
	}

	/// <summary>
	/// CMNImageNode の概略説明です。
	/// </summary>
	public class CMNImageNode
	{
		// 変数クラス *******************************************************************************
		private int PId;
		/// <summary>
		/// Rect is the source area drawn from SrcImage. Its origin is always 0,0, and SetAnimData
		/// shrinks it to one frame's size.
		/// </summary>
		private Rectangle PRect;
		/// <summary>
		/// ImageRect keeps the full clip size, because SetAnimData does not change it.
		/// </summary>
		private Rectangle PImageRect;
		private Image PSrcImage;
		private MnAnimation animData;

		// プロパティ *******************************************************************************
		public Rectangle Rect {
			get { return PRect; }
			set { PRect = value; }
		}

		public Rectangle ImageRect {
			get { return PImageRect; }
			set { PImageRect = value; }
		}

		public Image SrcImage {
			get { return PSrcImage; }
			set { PSrcImage = value; }
		}

		public int Id {
			get { return PId; }
			set { PId = value; }
		}

		public CMNImageNode(int id, Image img, int x, int y, int w, int h) {
			this.Id = id;
			// x and y are used only for clipping, and the copy starts at its own origin. For
			// example, x=40, y=10, w=32, h=16 gives a 32x16 SrcImage with Rect (0,0,32,16).
			Rect = new Rectangle(0, 0, w, h);
			ImageRect = Rect;
			// A null image gives a node that Draw skips. The animated constructor has no such
			// check.
			if(img == null) {
				SrcImage = null;
			} else {
				SrcImage = CreateClipImage(img, x, y, w, h);
			}
		}

		public CMNImageNode(int id, Image img, int x, int y, int w, int h, MnAnimation.MnAnimationNode[] anim, int aw, int ah) {
			this.Id = id;
			Rect = new Rectangle(0, 0, w, h);
			ImageRect = Rect;
			SrcImage = CreateClipImage(img, x, y, w, h);
			this.SetAnimData(anim, aw, ah);
		}

		/// <summary>
		/// 指定したビットマップを指定した矩形分だけ切り出す
		/// </summary>
		public static Image CreateClipImage(Image srcImg, int x, int y, int w, int h) {
			Image retImg;
			// Bitmapならば高速にクリッピングする
			if (srcImg.GetType() == typeof(Bitmap)) {
				Rectangle rect = new Rectangle(x, y, w, h);
				Bitmap srcImgB = (Bitmap)srcImg;
				BitmapData srcImgData = srcImgB.LockBits(rect, ImageLockMode.ReadOnly, srcImgB.PixelFormat);
				using (Bitmap wrapImg = new Bitmap(srcImgData.Width, srcImgData.Height, srcImgData.Stride, srcImgData.PixelFormat, srcImgData.Scan0)) {
					retImg = new Bitmap(wrapImg);
				}
				srcImgB.UnlockBits(srcImgData);
				return retImg;
			} else {
				Bitmap tmpImg = new Bitmap(w, h, srcImg.PixelFormat);
				Graphics g = Graphics.FromImage(tmpImg);
				g.Clear(Color.Transparent);
				g.DrawImage(srcImg, 0, 0, new Rectangle(x, y, w, h), GraphicsUnit.Pixel);
				// Flushing pushes pending drawing into tmpImg before it is returned.
				g.Flush(System.Drawing.Drawing2D.FlushIntention.Flush);
				return tmpImg;
			}
		}

		/// <summary>
		/// 指定したビットマップを指定した矩形分だけ切り出す
		/// </summary>
		public static Image CreateClipImage(Image srcImg, Rectangle cutRect) {
			Image retImg;
			// Bitmapならば高速にクリッピングする
			if (srcImg.GetType() == typeof(Bitmap)) {
				Bitmap srcImgB = (Bitmap)srcImg;
				BitmapData srcImgData = srcImgB.LockBits(cutRect, ImageLockMode.ReadOnly, srcImgB.PixelFormat);
				using (Bitmap wrapImg = new Bitmap(srcImgData.Width, srcImgData.Height, srcImgData.Stride, srcImgData.PixelFormat, srcImgData.Scan0)) {
					retImg = new Bitmap(wrapImg);
				}
				srcImgB.UnlockBits(srcImgData);
				return retImg;
			} else {
				Bitmap tmpImg = new Bitmap(cutRect.Width, cutRect.Height, srcImg.PixelFormat);
				Graphics g = Graphics.FromImage(tmpImg);
				g.Clear(Color.Transparent);
				g.DrawImage(srcImg, 0, 0, cutRect, GraphicsUnit.Pixel);
				g.Flush(System.Drawing.Drawing2D.FlushIntention.Flush);
				return tmpImg;
			}
		}

		/// <summary>
		/// 描画
		/// </summary>
		public void Draw(Graphics g, int x, int y) {
			if (this.SrcImage != null) {
				if(animData != null) {
					this.animData.Draw(g, x, y);
				} else {
					// Only the Rect part of the source image is drawn, placed at x and y.
					g.DrawImage(this.SrcImage, x, y, this.Rect, GraphicsUnit.Pixel);
				}
			}
		}

		/// <summary>
		/// アニメーション
		/// </summary>
		public void SetAnimData(MnAnimation.MnAnimationNode[] anim, int aw, int ah) {
			// The fields are set directly because Rect returns a copy of the struct. After this,
			// plain drawing would show only an aw x ah area.
			PRect.Width = aw;
			PRect.Height = ah;
			// The animation takes the current SrcImage, so the image has to be set before this
			// call, as both constructors do.
			animData = new MnAnimation(this.SrcImage, anim, aw, ah);
		}

		public void StartAnim(bool loop) {
			if(animData != null) {
				animData.Start(loop);
			}
		}

		public void StopAnim() {
			if(animData != null) {
				animData.Stop();
			}
		}

		/// <summary>
		/// Handlers are forwarded to the current animData. A handler added while there is no
		/// animation is dropped, so subscribe after SetAnimData.
		/// </summary>
		public event EventHandler AnimChange {
			add {
				if(animData != null) {
					animData.AnimationChange += value;
				}
			}
			remove {
				if(animData != null) {
					animData.AnimationChange -= value;
				}
			}
		}
	}
}
