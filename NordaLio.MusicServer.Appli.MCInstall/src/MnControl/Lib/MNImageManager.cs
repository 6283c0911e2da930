using System;
using System.Drawing;
using System.Collections;
using System.Runtime.CompilerServices;

namespace NordaLio.MusicServer.Appli.MCInstall.MnControl.Lib
{

	/// <summary>
	/// イメージを管理するクラス
	/// </summary>
	public class MNImageManager
	{
		/// <summary>
		/// 画像用要素配列
		/// </summary>
		private ArrayList imageNodes;
	
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public MNImageManager()
		{
			// 要素を作成
			imageNodes = new ArrayList();
		}

		/// <summary>
		/// 画像のクリッピングサイズによって要素を追加
		/// </summary>
		/// <param name="id">ID</param>
		/// <param name="img">画像本体</param>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <param name="w"></param>
		/// <param name="h"></param>
		public void Add(int id,Image img,int x,int y,int w,int h)
		{
			// A clipped copy is stored, so later changes to img do not show. Ids are not checked
			// for duplicates.
			CMNImageNode imageNode = new CMNImageNode(id,img,x,y,w,h);
			imageNodes.Add(imageNode);
		}

		/// <summary>
		/// アニメーションを表示させる画像を要素を作成する
		/// </summary>
		/// <param name="id"></param>
		/// <param name="img"></param>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <param name="w"></param>
		/// <param name="h"></param>
		/// <param name="anim"></param>
		/// <param name="aw"></param>
		/// <param name="ah"></param>
		public void Add(int id,Image img,int x,int y,int w,int h,MnAnimation.MnAnimationNode[] anim,int aw,int ah)
		{
			CMNImageNode imageNode = new CMNImageNode(id,img,x,y,w,h,anim,aw,ah);
			// Must follow construction: the node forwards this handler only once its animation
			// data exists, which its constructor sets up.
			imageNode.AnimChange += new EventHandler(imageNode_AnimChange);
			imageNodes.Add(imageNode);
		}

		/// <summary>
		/// Rectangleから要素を追加
		/// </summary>
		/// <param name="id"></param>
		/// <param name="img"></param>
		/// <param name="r"></param>
		public void Add(int id,Image img,Rectangle r)
		{
			Add(id,img,r.X,r.Y,r.Width,r.Height);
		}

		/// <summary>
		/// Rectangleから要素を追加
		/// </summary>
		/// <param name="id"></param>
		/// <param name="img"></param>
		/// <param name="r"></param>
		public void Add(int id,Image img,Rectangle r,MnAnimation.MnAnimationNode[] anim,int aw,int ah)
		{
			Add(id,img,r.X,r.Y,r.Width,r.Height,anim,aw,ah);
		}


		/// <summary>
		/// idの要素を探す
		/// </summary>
		/// <param name="id">id</param>
		/// <returns>要素</returns>
		public CMNImageNode GetMNImageNode(int id)
		{
			// Linear search that returns the first match. A duplicate id stays hidden until the
			// earlier node is removed, and Remove drops only that first one.
			foreach(CMNImageNode node in imageNodes)
			{
				if(node.Id == id)
				{
					return node;
				}
			}
			// Callers get null for an unknown id. Draw, StartAnim and StopAnim then do nothing,
			// and GetImage returns null.
			return null;
		}

		/// <summary>
		/// idの要素を削除する
		/// </summary>
		/// <param name="id">id</param>
		public void Remove(int id)
		{
			CMNImageNode node = GetMNImageNode(id);
			if(node != null) {
				imageNodes.Remove(node);
			}
		}

		/// <summary>
		/// 指定したイメージを描画する
		/// </summary>
		/// <param name="id">描画したいイメージ画像のid</param>
		/// <param name="g"></param>
		/// <param name="x"></param>
		/// <param name="y"></param>
		public void Draw(int id,Graphics g,int x,int y)
		{
			CMNImageNode imageNode = GetMNImageNode(id);
			if(imageNode != null)
			{
				imageNode.Draw(g,x,y);
			}
		}

		/// <summary>
		/// 描画イメージのImage本体を返す
		/// </summary>
		/// <param name="id">描画したいイメージ画像のid</param>
		/// <returns></returns>
		public Image GetImage(int id)
		{
			CMNImageNode imageNode = GetMNImageNode(id);
			if(imageNode != null)
			{
				// Returns the clipped copy made in Add, not the image that was passed in.
				return imageNode.SrcImage;
			}
			return null;
		}


		/// <summary>
		/// 画像のアニメーションを開始する
		/// </summary>
		/// <param name="id">アニメーションを開始イメージのid</param>
		/// <param name="loop">ループするか</param>
		public void StartAnim(int id,bool loop)
		{
			CMNImageNode imageNode = GetMNImageNode(id);
			if(imageNode != null)
			{
				imageNode.StartAnim(loop);
			}
		}

		/// <summary>
		/// 一つの画像を停止する
		/// </summary>
		/// <param name="id">アニメーションを停止イメージのid</param>
		public void StopAnim(int id)
		{
			CMNImageNode imageNode = GetMNImageNode(id);
			if(imageNode != null)
			{
				imageNode.StopAnim();
			}
		}

		/// <summary>
		/// 全ての画像のアニメーションを停止する
		/// </summary>
		public void StopAnimAll()
		{
			// Nodes without animation ignore StopAnim, so mixed lists are fine.
			foreach(CMNImageNode imageNode in imageNodes)
			{
				imageNode.StopAnim();
			}
		}
        

		/// <summary>
		/// アニメーションしているImageに表示するImageが変わるときに通知
		/// </summary>
		/// <param name="o"></param>
		/// <param name="e"></param>
		private void imageNode_AnimChange(object o,EventArgs e)
		{
			// Re-raised with the manager as sender, so handlers cannot tell which node advanced.
			OnAnimChange(e);
		}

		#region AnimChange
		/// <summary>
		/// AnimationChange イベント (出現条件＝アニメーションタイミングチェックタイマで、一枚分進んだ時)
		/// </summary>
		public event EventHandler AnimChange;
		
		/// <summary>
		/// AnimationChange イベント発生
		/// paintを行う必要がある為
		/// </summary>
		/// <param name="e"></param>
		public void OnAnimChange(EventArgs e)
		{
			if(null != AnimChange)
				AnimChange(this,e);
		}
		#endregion
	} // end of class MNImageManager
}
