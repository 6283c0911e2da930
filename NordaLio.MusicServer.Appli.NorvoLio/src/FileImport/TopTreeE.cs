/*
 * Builds a lazily loaded folder browser on an MNTreeView for choosing audio files to import. The
 * constructor registers icon images, adds one node per logical drive with a placeholder child so
 * each drive can be expanded, and hooks ItemExpand. On each expansion, treeView_ItemExpand
 * replaces the placeholder with the directory's subfolders and importable files, read fresh from
 * disk. IsImportableFile acts as the filter, and the shared Folder and File lists serve as scratch
 * space.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Imaging;
using NordaLio.MusicServer.Appli.NorvoLio.Common;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib;
using NordaLio.MusicServer.Appli.NorvoLio.Resource;
using MNLD_String = NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnListView.MNLD_String;
using MNLD_Image = NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnListView.MNLD_Image;


namespace NordaLio.MusicServer.Appli.NorvoLio.FileImport
{
	public class TopTreeE
	{
		MNTreeView treeView;
		ArrayList filename = new ArrayList();
		/// <summary>
		/// Scratch lists reused by every expansion. They are cleared before each directory is read
		/// and hold names only, not paths.
		/// </summary>
		ArrayList Folder = new ArrayList();
		ArrayList File = new ArrayList();

		public TopTreeE(MNTreeView tree)
		{
			treeView = tree;
			Image tmp = MnResource.GetPicture("icon_png");
			// Images are registered only when the icon picture loads. Each call clips a 16x16 area
			// under an IconImageID key, so the tree has no icons if the picture is missing.
			if (tmp != null)
			{
				treeView.SystemImages.Add((int)IconImageID.FOLDER, tmp, 176, 120, 16, 16);
				treeView.SystemImages.Add((int)IconImageID.FOLDER_S, tmp, 160, 120, 16, 16);
				treeView.SystemImages.Add((int)IconImageID.FILE, tmp, 176, 136, 16, 16);
				treeView.SystemImages.Add((int)IconImageID.FILE_S, tmp, 160, 136, 16, 16);
				treeView.IconImages.Add((int)IconImageID.FOLDER_S, tmp, 128, 136, 16, 16);
				treeView.IconImages.Add((int)IconImageID.FOLDER, tmp, 128, 120, 16, 16);
				treeView.IconImages.Add((int)IconImageID.FILE_S, tmp, 64, 136, 16, 16);
				treeView.IconImages.Add((int)IconImageID.FILE, tmp, 64, 120, 16, 16);
			}
			treeView.StrColor = ColDef.STRING_BLACK;
			treeView.ItemExpand += new MNTreeView.ItemEventHandler(treeView_ItemExpand);

			string[] allDrives = System.Environment.GetLogicalDrives();
			TreeNode node;
			foreach (string drive in allDrives)
			{
				node = new TreeNode(drive);
				if (drive == "A:\\")
				{
					node.ImageIndex = (int)IconImageID.FOLDER;
					node.SelectedImageIndex = (int)IconImageID.FOLDER_S;
				}
				else
				{
					node.ImageIndex = (int)IconImageID.FOLDER;
					node.SelectedImageIndex = (int)IconImageID.FOLDER_S;
				}
				treeView.Nodes.Add(node);
				// The placeholder child makes the drive show as expandable without reading it yet.
				// The expand handler removes it.
				node.Nodes.Add("dummy");
			}
			treeView.UpdateDisplayNode();
		}

		void treeView_ItemExpand(object sender, MNTreeView.ItemEventArgs e)
		{
			// The node to fill is taken from the tree's current selection, not from e. Its
			// children are cleared first so the placeholder never survives. If a check or read
			// below fails, the node is left with no children.
			TreeNode Node = treeView.SelectedNode;
			Node.Nodes.Clear();

			if (Node.FullPath.Length > 255)
			{
				return;
			}

			DirectoryInfo info = new DirectoryInfo(Node.FullPath);
			if (info.Exists)
			{
				FileSystemInfo[] files;
				try
				{
					files = info.GetFileSystemInfos();
				}
				catch (UnauthorizedAccessException ex)
				{
					System.Diagnostics.Trace.WriteLine(ex.ToString());
					return;
				}
				catch (IOException ex)
				{
					System.Diagnostics.Trace.WriteLine(ex.ToString());
					return;
				}
				Folder.Clear();
				File.Clear();

				foreach (FileSystemInfo f in files)
				{
					try
					{
						if (f.Exists)
						{
							// Only entries whose attributes equal exactly Hidden, System and
							// Directory together are skipped. An entry with any other combination,
							// including other hidden ones, is kept.
							if (f.Attributes != (FileAttributes.Hidden | FileAttributes.System | FileAttributes.Directory))
							{
								if ((f.Attributes & FileAttributes.Directory) != 0)
								{
									Folder.Add(f.Name);
								}
								else if (IsImportableFile(f))
								{
									File.Add(f.Name);
								}
							}
						}
					}
					catch ( Exception ex )
					{
						// A failure on one entry is logged and only that entry is dropped. The
						// rest of the listing continues.
						System.Diagnostics.Trace.WriteLine(ex.ToString());
					}
				}

				// Both lists are sorted with the default comparer, and folders are added before
				// files.
				Folder.Sort();
				File.Sort();

				for (int i = 0; i < Folder.Count; i++)
				{
					TreeNode Child_Node = Node.Nodes.Add(Folder[i].ToString());
					Child_Node.ImageIndex = (int)IconImageID.FOLDER;
					Child_Node.SelectedImageIndex = (int)IconImageID.FOLDER_S;
					// Folders get a placeholder so they can be expanded in turn. Files get none
					// and stay leaves.
					Child_Node.Nodes.Add("dummy");
				}
				for (int i = 0; i < File.Count; i++)
				{
					TreeNode Child_Node = Node.Nodes.Add(File[i].ToString());
					Child_Node.ImageIndex = (int)IconImageID.FILE;
					Child_Node.SelectedImageIndex = (int)IconImageID.FILE_S;
				}
			}
		}

        ///<summary>インポート可能なファイルなら true を返す</summary>
        ///<param name="info">判定したいFileSystemInfo</param>
        bool IsImportableFile(FileSystemInfo info)
        {
            //20060310
            string[] imp_ext = {  ".mp3",
                                  ".wav" , 
                                  ".omg" , 
                                  ".oma" };

            bool ret = false;

            // ディレクトリの場合、判定処理を行わない。
            if ((info.Attributes & System.IO.FileAttributes.Directory) == 0)
            {
                for (int i = 0; i < imp_ext.Length; i++)
                {

                    // The extension is lowercased before comparison, so Song.MP3 matches .mp3. A
                    // name without an extension never matches.
                    if (info.Extension.ToLower() == imp_ext[i])
                    {
                        ret = true;
                        break;
                    }

                }
            }
            return ret;

        }



		///<summary>アイコンのインデックス(ImageListに登録する順序に依存)</summary> 
		enum IconImageID : int
		{
			/// <summary>
			/// These values are both the keys that images are registered under in the constructor
			/// and the node image indexes. Each _S entry is the image used as SelectedImageIndex.
			/// </summary>
			FOLDER_S = 0,///<summary>フォルダ(不透明)</summary>
			FOLDER = 1,///<summary>フォルダ(透明)</summary>
			FILE_S = 2,///<summary>ファイル(不透明)</summary>
			FILE = 3,///<summary>ファイル(透明)</summary>
		}

	}


}
