/*
 * Builds and refreshes a custom tree view of music-library profiles and their playlists. The
 * constructor cuts icons out of one resource sheet and registers them under the IconImageID
 * numbers. MakeTree then fills the root level in one of two modes. In the default mode it lists
 * only the child profiles of the profile whose ID is CurClientID. When AssignProfileOnlyFlag is
 * false it hands off to TreeDataRemakeAllProfile, which lists every profile. Every node created
 * here carries an MNTreeViewNodeTag whose Tag is a library object ID, and the lookup, remake and
 * text-update methods all find nodes through that ID.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using NordaLio.MusicServer.Library.McVirtualMan;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl;
using NordaLio.MusicServer.Appli.NorvoLio.Resource;
using NordaLio.MusicServer.Appli.NorvoLio.Common;

namespace NordaLio.MusicServer.Appli.NorvoLio.MusicLib
{
	/// <summary>
	/// プロファイルデータツリーデータクラス
	/// </summary>
	public class PListTreeData 
	{
		/// <summary>
		/// The numeric value of each member is the image index passed to the tree, so reordering
		/// members changes which picture a node shows. Each button has three variants: plain, _S
		/// for the selected array and _N for the selected-without-focus array.
		/// </summary>
		private enum IconImageID
		{
			PROFILE,
			PROFILE_S,

			PROFILENO,
			PROFILENO_S,

			SPPLAYLIST,
			SPPLAYLIST_S,

			PLAYLIST,
			PLAYLIST_S,

			FAVORITE,
			FAVORITE_S,

			PRBUTTON1,
			PRBUTTON1_S,
			PRBUTTON1_N,

			PRBUTTON2,
			PRBUTTON2_S,
			PRBUTTON2_N,

			PRBUTTON3,
			PRBUTTON3_S,
			PRBUTTON3_N,

			PRBUTTON4,
			PRBUTTON4_S,
			PRBUTTON4_N,

			PRBUTTON5,
			PRBUTTON5_S,
			PRBUTTON5_N,

			ASSIGNBTN,
			ASSIGNBTN_S,
			ASSIGNBTN_N,

		}

		/// <summary>
		/// Tree whose root nodes are cleared and rebuilt by MakeTree and TreeDataRemakeAllProfile;
		/// the lookup methods also search it.
		/// </summary>
		private MNTreeView treeView;
		private MLibVirtual MLibV;
		/// <summary>
		/// -1 means no client is set; in that state MakeTree clears the tree and leaves it empty.
		/// </summary>
		private int curClientID = -1;
		/// <summary>
		/// True (the default) makes MakeTree show only the client's assigned profiles; false makes
		/// it show every profile.
		/// </summary>
		private bool AssignProfileOnly = true;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="mlib"></param>
		public PListTreeData( MNTreeView tree, MLibVirtual mlib )
		{
			treeView = tree;
			MLibV = mlib;

			//----- システムイメージのセット -----
			//ツリープレートアイコン
			System.Drawing.Image iconImage = MnResource.GetPicture( "icon_png" );
			// If the sheet resource is missing, no images are registered, but the colours below
			// are still set.
			if( iconImage != null )
			{
				tree.SystemImages.Add( ((int)IconImageID.SPPLAYLIST), iconImage, 176, 120, 16, 16 );
				tree.SystemImages.Add( ((int)IconImageID.PROFILE), iconImage, 160, 120, 16, 16 );
				tree.SystemImages.Add( ((int)IconImageID.SPPLAYLIST_S), iconImage, 176, 136, 16, 16 );
				tree.SystemImages.Add( ((int)IconImageID.PROFILE_S), iconImage, 160, 136, 16, 16 );
			}
			//----- アイコンイメージのセット -----
			System.Drawing.Image iconSheet = iconImage;
			if( iconSheet != null )
			{
				// Each selected (_S) cell has the same x as its normal cell, with y 136 instead of
				// 120.
				tree.IconImages.Add( ((int)IconImageID.PROFILE), iconSheet, 96, 120, 16, 16 );
				tree.IconImages.Add( ((int)IconImageID.PROFILE_S), iconSheet, 96, 136, 16, 16 );

				tree.IconImages.Add( ((int)IconImageID.PROFILENO), iconSheet, 192, 120, 16, 16 );
				tree.IconImages.Add( ((int)IconImageID.PROFILENO_S), iconSheet, 192, 136, 16, 16 );

				tree.IconImages.Add( ((int)IconImageID.SPPLAYLIST), iconSheet, 112, 120, 16, 16 );
				tree.IconImages.Add( ((int)IconImageID.SPPLAYLIST_S), iconSheet, 112, 136, 16, 16 );

				tree.IconImages.Add( ((int)IconImageID.PLAYLIST), iconSheet, 80, 120, 16, 16 );
				tree.IconImages.Add( ((int)IconImageID.PLAYLIST_S), iconSheet, 80, 136, 16, 16 );

				// These cells have the same coordinates as SPPLAYLIST, so favorite and smart
				// playlists get identical icons.
				tree.IconImages.Add( ((int)IconImageID.FAVORITE), iconSheet, 112, 120, 16, 16 );
				tree.IconImages.Add( ((int)IconImageID.FAVORITE_S), iconSheet, 112, 136, 16, 16 );

				//割り当てボタンアイコン
				tree.IconImages.Add( ((int)IconImageID.PRBUTTON1), iconSheet, 104, 0, 31, 16 );
				tree.IconImages.Add( ((int)IconImageID.PRBUTTON1_S), iconSheet, 104, 34, 31, 16 );
				tree.IconImages.Add( ((int)IconImageID.PRBUTTON1_N), iconSheet, 104, 17, 31, 16 );

				tree.IconImages.Add( ((int)IconImageID.PRBUTTON2), iconSheet, 136, 0, 31, 16 );
				tree.IconImages.Add( ((int)IconImageID.PRBUTTON2_S), iconSheet, 136, 34, 31, 16 );
				tree.IconImages.Add( ((int)IconImageID.PRBUTTON2_N), iconSheet, 136, 17, 31, 16 );

				tree.IconImages.Add( ((int)IconImageID.PRBUTTON3), iconSheet, 168, 0, 31, 16 );
				tree.IconImages.Add( ((int)IconImageID.PRBUTTON3_S), iconSheet, 168, 34, 31, 16 );
				tree.IconImages.Add( ((int)IconImageID.PRBUTTON3_N), iconSheet, 168, 17, 31, 16 );

				tree.IconImages.Add( ((int)IconImageID.PRBUTTON4), iconSheet, 200, 0, 31, 16 );
				tree.IconImages.Add( ((int)IconImageID.PRBUTTON4_S), iconSheet, 200, 34, 31, 16 );
				tree.IconImages.Add( ((int)IconImageID.PRBUTTON4_N), iconSheet, 200, 17, 31, 16 );

				tree.IconImages.Add( ((int)IconImageID.PRBUTTON5), iconSheet, 232, 0, 31, 16 );
				tree.IconImages.Add( ((int)IconImageID.PRBUTTON5_S), iconSheet, 232, 34, 31, 16 );
				tree.IconImages.Add( ((int)IconImageID.PRBUTTON5_N), iconSheet, 232, 17, 31, 16 );

				// The assign icon is one wider 75-pixel cell. It is used instead of a numbered
				// button when only one button applies.
				tree.IconImages.Add( ((int)IconImageID.ASSIGNBTN), iconSheet, 296, 0, 75, 16 );
				tree.IconImages.Add( ((int)IconImageID.ASSIGNBTN_S), iconSheet, 296, 34, 75, 16 );
				tree.IconImages.Add( ((int)IconImageID.ASSIGNBTN_N), iconSheet, 296, 17, 75, 16 );
			}
			//表示色の設定
			tree.StrColor = ColDef.STRING_BLACK;
			tree.StrDropColor = ColDef.BARBTN_STRING_WHITE;
			tree.BoxDropColor = ColDef.SELECT_YELLOW;
		}

		/// <summary>
		/// ツリーの新規作成
		/// </summary>
		public void MakeTree()
		{
			//-----表示データの作成------
			MNTreeData node0;
			ArrayList objectList = new ArrayList();
			MNTreeViewNodeTag tag,link;
			// Rows are 0 plain, 1 selected and 2 selected without focus; columns are buttons 1 to
			// 5. For example, [1,2] is PRBUTTON3_S.
			int[,] prbtnImageID = { { (int)IconImageID.PRBUTTON1, (int)IconImageID.PRBUTTON2, (int)IconImageID.PRBUTTON3, (int)IconImageID.PRBUTTON4, (int)IconImageID.PRBUTTON5 },
								  { (int)IconImageID.PRBUTTON1_S, (int)IconImageID.PRBUTTON2_S, (int)IconImageID.PRBUTTON3_S, (int)IconImageID.PRBUTTON4_S, (int)IconImageID.PRBUTTON5_S },
								  { (int)IconImageID.PRBUTTON1_N, (int)IconImageID.PRBUTTON2_N, (int)IconImageID.PRBUTTON3_N, (int)IconImageID.PRBUTTON4_N, (int)IconImageID.PRBUTTON5_N } };
			int[] assignImageID = {(int)IconImageID.ASSIGNBTN, (int)IconImageID.ASSIGNBTN_S, (int)IconImageID.ASSIGNBTN_N };

			int i,count = 0;
			ChildListCollection childList = null;
			ParentChildCollection parents=null;

			//初期クリア
			if( treeView.Nodes.Count != 0 ) treeView.Nodes.Clear();
			//ノードの作成

			if( AssignProfileOnly == false ){
				//----- 全プロファイル表示となる場合 -----
				TreeDataRemakeAllProfile();
				return;
			}

			//----- アサイン済のみ -----
			ObjectItem profile = null;
			if( CurClientID != -1 )
			{
				// Looks up the client's profile by exact object ID and uses only the first match.
				FilterOperation filter = new FilterOperation( Property.ObjectID,Operator.Equal,CurClientID );
				//取得
				ObjectCollection oc = MLibV.Mlib.GetCollectionDirect( filter,null );
				if( oc != null && oc.Count > 0) profile = oc[0];	
			}
			// With no client ID, or an ID the library does not return, the tree stays empty after
			// the clear above.
			if( profile == null )
			{
				return;
			}
			// The client profile's child list is ordered. The child at position i is drawn with
			// button i+1, unless the profile has exactly one child, which gets the wide assign
			// icon.
			childList = profile.ChildItems.ChildList;
			count = childList.Count;
			parents = MLibV.AllPlayLists.ParentChildList;

			objectList.Clear();
			int n;
			for( i=0; i < count; i++ )
			{
				int ObjID = childList.ObjectID[i];
				// A repeated object ID gets no second node; instead another suffix icon is
				// appended to the existing node. For example, child IDs [7, 9, 7] give two nodes,
				// and node 7 shows buttons 1 and 3.
				if( objectList.Count > 0 && objectList.Contains(ObjID) )
				{
					//リンクの場合（すでにノードが登録されている場合はそのまま修正）
					for(n=0;n<objectList.Count && ((int)objectList[n] != ObjID);n++ );
					if( n < objectList.Count )
					{
						link = (MNTreeViewNodeTag)treeView.Nodes[ n ].Tag; 
						if (profile.ChildCount == 1)
						{
							link.SuffixImageIndexArray.Add( assignImageID[0] );
							link.SuffixImageIndexArraySelected.Add( assignImageID[1] );
							link.SuffixImageIndexArraySelectedNoneFocus.Add( assignImageID[2] );
						}
						else
						{
							link.SuffixImageIndexArray.Add( prbtnImageID[0,i] );
							link.SuffixImageIndexArraySelected.Add( prbtnImageID[1,i] );
							link.SuffixImageIndexArraySelectedNoneFocus.Add( prbtnImageID[2,i] );
						}
						treeView.Nodes[ n ].Tag = link;
						continue;
					}
				}
				// Records the ID before the node is created so that later duplicates are detected.
				objectList.Add(ObjID);
				//リンクでない要素
				node0 = new MNTreeData( childList.Title1[i],
							(int)IconImageID.PROFILE, (int)IconImageID.PROFILE_S, null );
				tag = new MNTreeViewNodeTag();
				tag.Tag = ObjID;
				if (profile.ChildCount == 1)
				{
					tag.SuffixImageIndexArray.Add( assignImageID[0] );
					tag.SuffixImageIndexArraySelected.Add( assignImageID[1] );
					tag.SuffixImageIndexArraySelectedNoneFocus.Add( assignImageID[2] );
				}
				else
				{
					tag.SuffixImageIndexArray.Add( prbtnImageID[0,i] );
					tag.SuffixImageIndexArraySelected.Add( prbtnImageID[1,i] );
					tag.SuffixImageIndexArraySelectedNoneFocus.Add( prbtnImageID[2,i] );
				}
				node0.Tag = tag;

				// Adds the profile at root level, at index i.
				treeView.AddNode( null, i, node0 );

				//プレイリストの取得
				ParentChildCollection list;

				// Playlists come from the shared parent-child list of all playlists. They are
				// added only for the first occurrence of a profile, because duplicates hit the
				// continue above.
				list = parents.GetChildList( ObjID );
				 
				int pCount = list.Count;
				for( int j = 0; j < pCount; j++ )
				{
					SetPlaylistData( list, j, node0 );
				}
			}
		}

		/// <summary>
		/// すべてのプロファイルを表示するモードとなった場合
		/// </summary>
		public void TreeDataRemakeAllProfile()
		{
			ProfileCollection list;
			MNTreeViewNodeTag link;
			MNTreeData node0;
			int[,] prbtnImageID = { { (int)IconImageID.PRBUTTON1, (int)IconImageID.PRBUTTON2, (int)IconImageID.PRBUTTON3, (int)IconImageID.PRBUTTON4, (int)IconImageID.PRBUTTON5 },
									{ (int)IconImageID.PRBUTTON1_S, (int)IconImageID.PRBUTTON2_S, (int)IconImageID.PRBUTTON3_S, (int)IconImageID.PRBUTTON4_S, (int)IconImageID.PRBUTTON5_S },
									{ (int)IconImageID.PRBUTTON1_N, (int)IconImageID.PRBUTTON2_N, (int)IconImageID.PRBUTTON3_N, (int)IconImageID.PRBUTTON4_N, (int)IconImageID.PRBUTTON5_N } };
			int[] assignImageID = {(int)IconImageID.ASSIGNBTN, (int)IconImageID.ASSIGNBTN_S, (int)IconImageID.ASSIGNBTN_N };
			//ノードの作成
			if( AssignProfileOnly )return;
			//クリア
			if( treeView.Nodes.Count != 0 ) treeView.Nodes.Clear();

			//----- すべてのプロファイル表示モード -----
			
			MLibV.Reading( ObjectClass.Profile );
			list = MLibV.AllProfiles;
			int i;

			ChildListCollection allProfiles = list.ObjectList;
			ParentChildCollection parents = MLibV.AllPlayLists.ParentChildList;

			int count = allProfiles.Count;
			ObjectItem profile = null;
			// The client profile is only used to decide suffix icons; when it is missing, profiles
			// are still listed, just without buttons.
			if( CurClientID != -1 )
			{
				FilterOperation filter = new FilterOperation( Property.ObjectID,Operator.Equal,CurClientID );
				//取得
				ObjectCollection oc = MLibV.Mlib.GetCollectionDirect( filter,null );
				if( oc != null && oc.Count > 0) profile = oc[0];	
			}
			for( i = 0; i < count; i++ )
			{
				link = new MNTreeViewNodeTag();
				link.Tag = allProfiles.ObjectID[i];
				string mem = allProfiles.ClientInfo[i];
				// Profiles whose ClientInfo is empty or "none" get the PROFILENO icons and no
				// suffix icons.
				if(mem == "")
				{
					//メンバープロファイル非対応
					node0 = new MNTreeData( allProfiles.Title1[i],
						(int)IconImageID.PROFILENO, (int)IconImageID.PROFILENO_S, null );
				}
				else if(mem == "none")
				{
					//Profile登録無し
					node0 = new MNTreeData( allProfiles.Title1[i],
						(int)IconImageID.PROFILENO, (int)IconImageID.PROFILENO_S, null );
				}
				else 
				{
					//リンクでない要素
					node0 = new MNTreeData( allProfiles.Title1[i],
						(int)IconImageID.PROFILE, (int)IconImageID.PROFILE_S, null );

					if( profile != null )
					{
						// Asks this profile how it relates to the client's ClientInfo; the result
						// selects either the single assign icon or numbered buttons.
						ProfileInfo info = ((Profile)list[i]).GetProfileInfo(profile.ClientInfo);

						if (info.Type == ProfileType.Assign)
						{
							link.SuffixImageIndexArray.Add( assignImageID[ 0 ] );
							link.SuffixImageIndexArraySelected.Add( assignImageID[ 1 ] );
							link.SuffixImageIndexArraySelectedNoneFocus.Add( assignImageID[ 2 ] );
						}
						else if (info.Type == ProfileType.ProfileBtn)
						{
							// ProfileBtnIndex is 1-based, hence the -1. For example, {2,4} appends
							// PRBUTTON2 and PRBUTTON4 in that order.
							for(int n = 0; n < info.ProfileBtnIndex.Length; n++)
							{
								link.SuffixImageIndexArray.Add( prbtnImageID[ 0,info.ProfileBtnIndex[ n ]-1 ] );
								link.SuffixImageIndexArraySelected.Add( prbtnImageID[ 1,info.ProfileBtnIndex[ n ]-1 ] );
								link.SuffixImageIndexArraySelectedNoneFocus.Add( prbtnImageID[ 2,info.ProfileBtnIndex[ n ]-1 ] );
							}
						}
					}
				}
				// The tag is attached in all three branches, so even unregistered profiles can be
				// found by object ID.
				node0.Tag = link;
				treeView.AddNode( null, i, node0 );

				// Each profile's playlists are placed under it, in the order of the parent-child
				// list.
				ParentChildCollection playlists = parents.GetChildList( allProfiles.ObjectID[i] );
				int count2 = playlists.Count;
				for(int j=0;j<count2;j++)
				{
					SetPlaylistData( playlists, j, node0 );
				}
			}
		}
		/// <summary>
		/// プロファイルデータの設定
		/// </summary>
		/// <param name="obj"></param>
		/// <param name="index"></param>
		/// <param name="parent"></param>
		private void SetProfileData( ObjectItem obj,int index,MNTreeData parent )
		{
		}


		/// <summary>
		/// プレイリストデータのセット
		/// </summary>
		/// <param name="obj"></param>
		/// <param name="index"></param>
		/// <param name="parent"></param>
		private void SetPlaylistData( ParentChildCollection playlists,int index,object parent )
		{
			MNTreeData node1;
			MNTreeViewNodeTag tag;
			// The title defaults to the list entry's Title1; only favorites replace it with the
			// localized resource string.
			string strTitle = playlists.Title1[index];
			int normalImage = (int)IconImageID.PLAYLIST;
			int selectImage = (int)IconImageID.PLAYLIST_S;

			// Any class other than these three keeps the normal playlist icons set above.
			switch( playlists.ClassID[index] )
			{
				case ObjectClass.FavoritePlayList:
					strTitle = MnResource.GetString( "PList_FavoriteString" );
					normalImage = (int)IconImageID.FAVORITE;
					selectImage = (int)IconImageID.FAVORITE_S;
					break;
				case ObjectClass.SmartPlayList:
					normalImage = (int)IconImageID.SPPLAYLIST;
					selectImage = (int)IconImageID.SPPLAYLIST_S;
					break;
				case ObjectClass.NormalPlayList:
					normalImage = (int)IconImageID.PLAYLIST;
					selectImage = (int)IconImageID.PLAYLIST_S;
					break;
			}

			node1 = new MNTreeData( strTitle,
				normalImage, selectImage, null );

			tag = new MNTreeViewNodeTag();
			tag.Tag = playlists.ObjectID[index];
			node1.Tag = tag;

			// The index is this playlist's position in its list and becomes its position under the
			// parent.
			AddNode( parent, index, node1 );
		}
		//プレイリストデータのセット(リンクの場合）
		private void SetPlaylistData( ObjectItem obj,int index,object parent )
		{
			MNTreeData node1;
			string strTitle;
			MNTreeViewNodeTag tag;
			int normalImage = (int)IconImageID.PLAYLIST;
			int selectImage = (int)IconImageID.PLAYLIST_S;
			// Only these three classes produce a node; an item of any other class is skipped
			// without adding anything.
			switch( obj.ClassID )
			{
				case ObjectClass.FavoritePlayList:
					strTitle = MnResource.GetString( "PList_FavoriteString" );
					normalImage = (int)IconImageID.FAVORITE;
					selectImage = (int)IconImageID.FAVORITE_S;
					node1 = new MNTreeData( strTitle,
						normalImage, selectImage, null );

					tag = new MNTreeViewNodeTag();
					tag.Tag = obj.ObjectID;
					node1.Tag = tag;

					AddNode( parent, index, node1 );
					break;
				case ObjectClass.SmartPlayList:
					// A smart playlist with no title is named after its search condition. A
					// condition not listed here falls back to Title1, which is still null.
					if( obj.Title1 == null )
					{
						//データ有無に関らずに処理を行う。
						if( ((PlayList)obj).SearchCondition.Condition == CollectCondition.BestListenSongs )
						{
							strTitle = MnResource.GetString( "PList_SimpleListMyBest" );
						}
						else if(((PlayList)obj).SearchCondition.Condition == CollectCondition.WhatsNewSongs)
						{
							strTitle = MnResource.GetString( "PList_SimpleListWhatnew" );
						}
						else  if(((PlayList)obj).SearchCondition.Condition == CollectCondition.NonListenSongs)
						{
							strTitle = MnResource.GetString( "PList_SimplePlaylistNeverPlay" );
						}
						else if(((PlayList)obj).SearchCondition.Condition == CollectCondition.RecentlyListenSongs)
						{
							strTitle = MnResource.GetString( "PList_SimpleListRecentlyplay" );
						}
						else
						{
							strTitle = obj.Title1;
						}
					}
					else
					{
						strTitle = obj.Title1;
					}
					normalImage = (int)IconImageID.SPPLAYLIST;
					selectImage = (int)IconImageID.SPPLAYLIST_S;
					node1 = new MNTreeData( strTitle,
						normalImage, selectImage, null );

					tag = new MNTreeViewNodeTag();
					tag.Tag = obj.ObjectID;
					node1.Tag = tag;

					AddNode( parent, index, node1 );
					break;
				case ObjectClass.NormalPlayList:
					strTitle = obj.Title1;
					normalImage = (int)IconImageID.PLAYLIST;
						selectImage = (int)IconImageID.PLAYLIST_S;
					node1 = new MNTreeData( strTitle,
						normalImage, selectImage, null );

					tag = new MNTreeViewNodeTag();
					tag.Tag = obj.ObjectID;
					node1.Tag = tag;

					AddNode( parent, index, node1 );
					break;
			}
		}
		/// <summary>
		/// Dispatches on the exact runtime type: an MNTreeData parent goes to treeView.AddNode, and
		/// anything else is cast to TreeNode. The parent must not be null.
		/// </summary>
		private void AddNode( object parent,int index,MNTreeData data )
		{
			if( parent.GetType() == typeof( MNTreeData ) )treeView.AddNode( (MNTreeData)parent,index,data );
			else treeView.AddTreeNode( (TreeNode)parent,index,data );
		}

		/// <summary>
		/// プレイリストツリーの同期的な再作成
		/// </summary>
		public void TreeDataRemakeSyncro( TreeNode selNode )
		{
			// Any exception from the remake or lookup steps is swallowed, leaving the tree as far
			// as it got.
			try
			{
				// The first pass rebuilds and scrolls to the selected node. The second pass
				// rebuilds, without scrolling, the first root node with the same object ID.
				TreeDataRemake( selNode,true );
				int ObjieD = (int)( (MNTreeViewNodeTag)selNode.Tag ).Tag;
				// Searches root nodes only, so a selected node below root level yields a root node
				// carrying the same ID, or null. A null result makes the second pass return at
				// once.
				TreeNode selNode2 = GetTreeNodeFromObjID( ObjieD,null );
				TreeDataRemake( selNode2,false );
			}
			catch{ return; }
		}
		/// <summary>
		/// プレイリストツリー再作成
		/// </summary>
		/// <param name="dispF"></param>
		public void TreeDataRemake( TreeNode selNode,bool dispF )
		{
			// Nothing happens for a null node, an ID the library does not return, or an object
			// that is not a profile.
			if( selNode == null )return;
			//ノードの作成
			//適当にデータを取ってきてイメージをセットする

			int objID = (int)( (MNTreeViewNodeTag)selNode.Tag ).Tag;
			//取得
			FilterOperation filter = new FilterOperation( Property.ObjectID,Operator.Equal,objID );
			ObjectCollection oc = MLibV.Mlib.GetCollectionDirect( filter,null );
			ObjectItem oi = null;
			if( oc != null && oc.Count > 0) oi = oc[0];	else return;
			if( oi.ClassID != ObjectClass.Profile ) return;

			// Existing children are removed first, so the rebuild reflects the library's current
			// child list.
			selNode.Nodes.Clear();

			//要素が存在する場合は削除を行う
			PlayListCollection childs = (PlayListCollection)oi.ChildItems;
			int i;
			int count = childs.Count;
			for( i = 0; i < count; i++ )
			{
				ObjectItem item = childs[i];
				SetPlaylistData( item,i, selNode );
			}

			// Only the displayed pass calls NodeEnsureVisible; TreeDataRemakeSyncro passes false
			// on its second call so the view does not jump twice.
			if( dispF == true )
			{
				treeView.NodeEnsureVisible( selNode );
			}
		}
		/// <summary>
		/// ツリーデータからオブジェクトIDを取得する
		/// </summary>
		/// <param name="nodeData"></param>
		/// <returns></returns>
		public int GetObjIDFromTreeNode( TreeNode nodeData )
		{
			// Returns -1 when the node has no tag or its tag is not exactly an MNTreeViewNodeTag.
			int objID = -1;

			object data = nodeData.Tag;

			if(  data == null ) return objID;
				
			if( data.GetType() == typeof( MNTreeViewNodeTag ) )
			{
				MNTreeViewNodeTag tag = (MNTreeViewNodeTag)data;
				objID = (int)tag.Tag;
			}
			return objID;
		}

		/// <summary>
		/// オブジェクトIDからツリーデータを取得する
		/// </summary>
		/// <param name="objID"></param>
		/// <param name="parent"></param>
		/// <returns></returns>
		public TreeNode GetTreeNodeFromObjID( int objID,TreeNode parent )
		{
			TreeNodeCollection searchNodes;
			// A null parent searches the root level; otherwise only the parent's direct children
			// are searched, not deeper levels.
			if( parent == null )
				searchNodes = treeView.Nodes;
			else
				searchNodes = parent.Nodes;
			MNTreeViewNodeTag tag = null;
			TreeNode data = null;
			object tagData;

			for( int i=0;i<searchNodes.Count;i++ )
			{
				tagData = searchNodes[i].Tag;
					
				// Every searched node must carry a tag, since GetType is called without a null
				// check. The first match wins, and null is returned when nothing matches.
				if( tagData.GetType() == typeof( MNTreeViewNodeTag ) )
				{
					tag = (MNTreeViewNodeTag)tagData;
					if(objID == (int)tag.Tag )
					{
						data = searchNodes[i];
						break;
					}
				}
			}
			return data;
		}
		/// <summary>
		/// オブジェクトIDからツリーデータを取得する
		/// </summary>
		/// <param name="objID"></param>
		/// <returns></returns>
		public ArrayList GetTreeNodeFromObjID( int objID )
		{

			// Collects every node at any depth with this object ID, such as a duplicated profile
			// or a playlist listed under several profiles.
			return GetTreeNodeRecursive( treeView.Nodes,objID );
		}
		/// <summary>
		/// Walks depth-first, adding each node before its descendants. Matching uses
		/// GetObjIDFromTreeNode, so untagged nodes count as -1 and are simply skipped.
		/// </summary>
		private ArrayList GetTreeNodeRecursive( TreeNodeCollection searchNodes,int objID )
		{
			ArrayList returnValue = new ArrayList();

			for( int i=0;i<searchNodes.Count;i++ )
			{
				if(this.GetObjIDFromTreeNode( searchNodes[i] ) == objID )
					returnValue.Add( searchNodes[i] );

				if(searchNodes[i].Nodes != null)
				{
					ArrayList trees = GetTreeNodeRecursive( searchNodes[i].Nodes,objID );
					TreeNode[] nodes = new TreeNode[ trees.Count ];
					trees.CopyTo( nodes,0 );
					returnValue.AddRange( nodes );
				}
			}
			return returnValue;
		}
		/// <summary>
		/// 表示項目の変更があった場合のテキストの更新
		/// </summary>
		/// <param name="objID"></param>
		/// <returns></returns>
		public void NodeTextUpdate( int objID )
		{
			// Re-reads the object so every node for it shows the library's current Title1; an ID
			// the library does not return leaves the tree unchanged.
			FilterOperation filter = new FilterOperation( Property.ObjectID,Operator.Equal,objID );

			ObjectCollection oc = MLibV.Mlib.GetCollectionDirect( filter,null );
			ObjectItem item = null;
			if( oc != null && oc.Count > 0) item = oc[0];	else return;

			ArrayList tn = GetTreeNodeFromObjID( objID );

			// All matching nodes are updated, including duplicates in different branches.
			for( int i=0; i < tn.Count; i++ )
			{
				TreeNode node = (TreeNode)tn[ i ];
				node.Text = item.Title1;
			}

			// Forces a repaint so the changed texts appear.
			treeView.Invalidate();
		}
		/// <summary>
		/// ノードの展開
		/// </summary>
		/// <param name="ObjID"></param>
		public void ExpandNodeFromObjID( int ObjID )
		{
		}

		#region プロパティー

		/// <summary>
		/// Set before MakeTree or TreeDataRemakeAllProfile; both read it to find the client
		/// profile.
		/// </summary>
		public int CurClientID
		{
			set{ curClientID = value; }
			get{ return curClientID; }
		}

		/// <summary>
		/// 割り当て済みのプロファイルのみ表示
		/// </summary>
		public bool AssignProfileOnlyFlag
		{
			set{ AssignProfileOnly = value; }
			get{ return AssignProfileOnly; }
		}

		#endregion
	}
}
