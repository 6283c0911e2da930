/*
 * Builds a lazily loaded folder tree of the local drives in a supplied MNTreeView. The constructor
 * registers folder icons, adds one node per logical drive with a "dummy" child so it shows as
 * expandable, and subscribes to ItemExpand. On each expand, the handler replaces the selected
 * node's children with its sorted subdirectories, each again given a dummy child. Folder is a
 * scratch list cleared and refilled on every expansion.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl;
using NordaLio.MusicServer.Appli.NorvoLio.Resource;
using NordaLio.MusicServer.Appli.NorvoLio.Common;

namespace NordaLio.MusicServer.Appli.NorvoLio.FileImport
{
		/// <summary>
		/// Top Treeコントロールを組み立てるクラス
		/// </summary>
		public class TopTree
		{
			private MNTreeView treeView;
			private enum	  IconImageID
			{
				FOLDER_S = 0,
				FOLDER	 = 1
			};
	
			private ArrayList Folder = new ArrayList();
			

			public TopTree( MNTreeView tree )
			{
				treeView = tree;
				Image iconImage = MnResource.GetPicture( "icon_png" );
				// If the picture is missing, no images are registered, but the colours, the
				// handler and the drive nodes are still set up.
				if( iconImage != null )
				{
					MnImageList sImages = treeView.SystemImages;
					// System images use IDs 0 to 3 and icon images use IDs 0 and 1. The enum
					// values FOLDER=1 and FOLDER_S=0 are the ones nodes refer to.
					sImages.Add( (int) IconImageID.FOLDER, iconImage, 176, 120, 16, 16 );
					sImages.Add( (int) IconImageID.FOLDER_S, iconImage, 160, 120, 16, 16 );
					sImages.Add( 3, iconImage, 176, 136, 16, 16 );
					sImages.Add( 2, iconImage, 160, 136, 16, 16 );

					MnImageList iImages = treeView.IconImages;
					iImages.Add( (int) IconImageID.FOLDER_S, iconImage, 128, 136, 16, 16 );
					iImages.Add( (int) IconImageID.FOLDER, iconImage, 128, 120, 16, 16 );
				}
				treeView.StrColor = ColDef.STRING_BLACK;
				treeView.StrDropColor = ColDef.BARBTN_STRING_WHITE;
				treeView.BoxDropColor = ColDef.SELECT_YELLOW;
				treeView.ItemExpand += new MNTreeView.ItemEventHandler( treeView_ItemExpand );
				string[] ldrvs = System.Environment.GetLogicalDrives();
	
				foreach( string sd in ldrvs )
				{
					TreeNode node = new TreeNode( sd );
	
					// Both branches assign the same indices, so the A: drive gets the same icons
					// as every other drive.
					if( sd == "A:\\" )
					{
						node.ImageIndex = (int)IconImageID.FOLDER;
						node.SelectedImageIndex = (int)IconImageID.FOLDER_S;
					}
					else
					{
						node.ImageIndex = (int)IconImageID.FOLDER;
						node.SelectedImageIndex = (int)IconImageID.FOLDER_S;
					}
					// A child is added right after each drive node, so every drive can be expanded
					// before its contents are read.
					treeView.Nodes.Add( node );
					//とりあえず１個子供を追加
					node.Nodes.Add( "dummy" );
				}
				treeView.UpdateDisplayNode();
			}

			private void treeView_ItemExpand( Object sender, MNTreeView.ItemEventArgs e )
			{
				// The node comes from SelectedNode rather than from e, so the expanded node must
				// also be the selected one.
				TreeNode node = treeView.SelectedNode;
	
				// Clearing removes the dummy placeholder first. On any early return below (a path
				// over 255 characters, a folder that does not exist, or access denied), the node
				// is left with no children.
				node.Nodes.Clear();
				
				// パスの長さが255以上の時はreturn
				if( node.FullPath.Length > 255 )
				{
					return;
				}

				System.IO.DirectoryInfo currentDir = new DirectoryInfo( node.FullPath );
				if( currentDir.Exists == true )
				{
					DirectoryInfo[] dirInfo;
					try
					{
						// An UnauthorizedAccessException from a folder that cannot be listed is
						// caught and ends the expansion. Other exceptions are not caught here.
						dirInfo = currentDir.GetDirectories();
					}
					catch( UnauthorizedAccessException )
					{
						return;
					}
					
					Folder.Clear();
					foreach( System.IO.DirectoryInfo dInf in dirInfo )
					{
						try
						{
							// The attributes are compared for exact equality, so only folders with
							// exactly Hidden, System and Directory are skipped. For example, a
							// folder with only Directory and Hidden is still listed.
							if( dInf.Attributes !=  ( FileAttributes.Hidden | FileAttributes.System | FileAttributes.Directory ) )
							{
								Folder.Add( dInf.Name );
							}
						}
						catch
						{
						}
					}
					// ArrayList.Sort uses the default comparer, so names appear in string order,
					// not in the order the file system returns them.
					Folder.Sort();
					for( int i = 0; i < Folder.Count; i++ )
					{
						TreeNode subnode = node.Nodes.Add( Folder[i].ToString() );
						
						subnode.ImageIndex = (int)IconImageID.FOLDER;
						subnode.SelectedImageIndex = (int)IconImageID.FOLDER_S;

						// Every subfolder gets a placeholder child, so it shows as expandable even
						// if it turns out to be empty when opened.
						subnode.Nodes.Add( "dummy" );
					}
				}
			}
		}
}
