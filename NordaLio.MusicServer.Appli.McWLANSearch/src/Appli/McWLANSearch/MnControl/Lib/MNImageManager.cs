/*
 * Keeps a list of image nodes, each tagged with an integer id, and serves every call by id: each
 * by-id method walks the list, takes the first node whose id matches, and does nothing or returns
 * null when none does. Only nodes added with animation frames have their AnimChange event hooked.
 * Each such event is raised again from the manager with the manager as sender, so a caller can
 * watch one event for all animated images.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using NordaLio.MusicServer.Appli.McWLANSearch.MnControl.Lib;

namespace NordaLio.MusicServer.Appli.McWLANSearch.MnControl.Lib
{
	/// <summary>
	/// MNImageManager の概要の説明です。
	/// </summary>
	public class MNImageManager
	{
		public MNImageManager()
		{
			imageNodes = new ArrayList();
		}

		#region Public Methods

		public void Add(int id , Image img , int x , int y ,int w , int h)
		{
			//リストへ追加
			CMNImageNode node = new CMNImageNode( id , img , x , y, w , h );
			imageNodes.Add( node );
		}

		/// <summary>
		/// Only this overload hooks AnimChange, so nodes added through the other overloads never
		/// reach the manager's event.
		/// </summary>
		public void Add(int id , Image img , int x , int y ,int w , int h, MnAnimation.MnAnimationNode[] anim, int aw, int ah)
		{
			//リストへ追加
			CMNImageNode node = new CMNImageNode( id , img , x , y, w , h, anim, aw, ah );
			node.AnimChange += new EventHandler(imageNode_AnimChange);
			imageNodes.Add( node );
		}

		public void Add(int id ,Image img ,Rectangle r )
		{
			Add ( id, img, r.X, r.Y, r.Width, r.Height );
		}

		public void Add(int id ,Image img ,Rectangle r, MnAnimation.MnAnimationNode[] anim, int aw, int ah)
		{
			Add ( id, img, r.X, r.Y, r.Width, r.Height, anim, aw, ah);
		}

		/// <summary>
		/// Add does not check ids for uniqueness, so with duplicates the earliest added node wins
		/// here and in every method that looks up by id.
		/// </summary>
		public CMNImageNode GetMNImageNode( int id )
		{
			//IDで検索
			foreach(CMNImageNode node in imageNodes)
			{
				if( node.Id == id )
					return node;
			}
			//ないときは
			return null;
		}

		/// <summary>
		/// Removes only the first node with this id, after which a later duplicate becomes the one
		/// found.
		/// </summary>
		public void Remove(int id)
		{
			object o = GetMNImageNode( id);
			if( o != null )
				imageNodes.Remove( o );
		}

		//IDの場所に描画する
		public void Draw(int id ,System.Drawing.Graphics g ,int x, int y)
		{
			CMNImageNode node =
				this.GetMNImageNode(id);

			if( node != null )
				node.Draw( g , x, y );
		}

		public System.Drawing.Image GetImage(int id )
		{
			CMNImageNode node =
				this.GetMNImageNode( id );

			if(node != null)
				return node.SrcImage;
			return null;
		}

		public void StartAnim( int id, bool loop )
		{
			CMNImageNode node =
				this.GetMNImageNode( id );

			if( node != null )
				node.StartAnim( loop );
		}

		public void StopAnim( int id )
		{
			CMNImageNode node =
				this.GetMNImageNode( id );

			if( node != null )
				node.StopAnim();
		}

		public void StopAnimAll()
		{
			foreach(CMNImageNode node in imageNodes)
				node.StopAnim();
		}

		#endregion

		#region MNImageManager private parameter
		private System.Collections.ArrayList imageNodes;
		#endregion
		
		#region イベント
	
		private EventHandler animChangeHandler;
		public event EventHandler AnimChange
		{
			add
			{
				animChangeHandler += value;
			}
			remove
			{
				animChangeHandler -= value;
			}
		}

		/// <summary>
		/// Drops the node as sender and re-raises through OnAnimChange, so listeners receive the
		/// manager instead.
		/// </summary>
		private void imageNode_AnimChange(object o, EventArgs e)
		{
			OnAnimChange( e );
		}

		public void OnAnimChange( EventArgs e )
		{
			if( animChangeHandler != null )
			{
				animChangeHandler( this, e );
			}
		}
		#endregion

	}
}
