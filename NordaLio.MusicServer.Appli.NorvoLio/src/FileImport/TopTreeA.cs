/*
 * Keeps a folder tree in step with two path lists: watchNode holds the folders registered with the
 * music library, and disableNode holds folders under a registered one, shown as not registrable.
 * The constructor sets up icons and colours, hooks lazy expansion, and calls GetDrive, which
 * reloads the registered list and builds the roots: the user's music or documents folder plus each
 * drive that is not a CD-ROM. treeView_ItemExpand replaces each node's "dummy" child with real
 * subfolders. MakeTree registers the selected folder, and UpdateWatch resyncs with the library.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Collections;
using System.IO;
using System.Diagnostics;
using System.Resources;

using MyCom  = NordaLio.MusicServer.Appli.NorvoLio.Common;
using MyMLib = NordaLio.MusicServer.Appli.NorvoLio.MusicLib;
using MyVMan = NordaLio.MusicServer.Library.McVirtualMan;
using MnPanel    = NordaLio.MusicServer.Appli.NorvoLio.MnControl;
using MyRes  = NordaLio.MusicServer.Appli.NorvoLio.Resource;
using MyScr  = NordaLio.MusicServer.Appli.NorvoLio.Screen;
using MyPnl  = NordaLio.MusicServer.Appli.NorvoLio.PanelCommon;
using MyCmn	 = NordaLio.MusicServer.Appli.NorvoLio.Common;

namespace NordaLio.MusicServer.Appli.NorvoLio.FileImport
{
	/// <summary>
	/// FileImportツリーパネル
	/// </summary>
	public class TopTreeA
	{
		// ツリーコントロール
		private  MnPanel.MNTreeView     treeView;
        /// <summary>
        /// A single tag object, created in the constructor, is set as the Tag of each node whose
        /// disabled state is set or cleared. Its DesableStatus is rewritten on each of those calls.
        /// </summary>
        private MnPanel.MNTreeViewNodeTag objInfo;
        /// <summary>
        /// Source of the registered folders through Mlib.GetSuperviseFolder. It is set in the
        /// constructor before GetDrive runs.
        /// </summary>
        private MyMLib.MLibVirtual          MLibV  = null;
        /// <summary>
        /// Path of the special folder shown as the first root. GetDrive sets it and
        /// myDocumentsUpDate reads it.
        /// </summary>
        public string MyFolderPath;
        /// <summary>
        /// True while myDocumentsUpDate has marked the first root as disabled, so that it knows to
        /// restore the root once no registered folder covers it.
        /// </summary>
        public bool oldMyFolderchk = false;
        /// <summary>
        /// Holds the latest GetSuperviseFolder result read by UpdateWatch; GetDrive uses a local
        /// variable of the same name instead.
        /// </summary>
        private MyVMan.SuperviseFolderInfo[] FolderInfo = null;
		private ArrayList filename    = new ArrayList();
		/// <summary>
		/// Scratch list of subfolder names, refilled on every expansion.
		/// </summary>
		private ArrayList Folder    = new ArrayList();
		/// <summary>
		/// Registered folder paths, stored without a trailing backslash. A drive root stored as
		/// "D:" gets its backslash back in CheckWatchNode.
		/// </summary>
		private ArrayList watchNode = new ArrayList();
		/// <summary>
		/// Full paths of the nodes shown as disabled. Paths are added when nodes are marked and
		/// removed when they are restored.
		/// </summary>
		private ArrayList disableNode = new ArrayList();
		
        /// <summary>
        /// アイコンイメージリソースID
        /// </summary>
        public enum IconImageID : int
        {
            /// <summary>
            /// Keys into the image lists filled in the constructor. Each kind has two entries, and
            /// the explicit values 4 and 6 keep each pair together.
            /// </summary>
            FOLDER_S    = 0,    /// 閉じたフォルダ
            FOLDER,             /// 開いたフォルダ
            FILE_S,             /// ドキュメント
            FILE,               /// ドキュメント
            CFOLDER_S   = 4,    /// 登録済みフォルダ
            CFOLDER,            /// 登録済みフォルダ
            DFOLDER_S   = 6,    /// 登録済みディレクトリ
            DFOLDER,            /// 登録済みディレクトリ
        };
		
		/// <summary>
		/// ローカルディスクの表示を行ないます.
		/// </summary>
		public void GetDrive()
		{
            // オブジェクト初期化
            int i;
            // The list is copied because WatchNodeDelete rewrites the array it gets and the list
            // is cleared right after. The copy is used only to reset the old icons.
            string[] str1 = new string[watchNode.Count];
            string pathName, lastName;

            for (i = 0; i < watchNode.Count; i++)
            {
                str1[i] = watchNode[i].ToString();
            }

            WatchNodeDelete(str1);
            WatchNode.Clear();

            // 監視フォルダ取得
            MyVMan.SuperviseFolderInfo[] FolderInfo = null;
            // Reloads the registered folders from the library into watchNode, which was emptied
            // just above.
            MLibV.Mlib.GetSuperviseFolder(out FolderInfo);


            for (i = 0; i < FolderInfo.Length; i++)
            {
                pathName = FolderInfo[i].Path;

                // TrimEnd removes every trailing backslash: "D:\Music\" becomes "D:\Music", and
                // the drive root "D:\" becomes "D:".
                if (pathName.EndsWith("\\"))
                {
                    lastName = pathName.TrimEnd('\\');
                    pathName = lastName;
                }
                WatchNode.Add(pathName);
            }


            // All roots are rebuilt, so expanded subtrees are lost and have to be expanded again.
            treeView.Nodes.Clear();
            
            try
            {
                //OS検出
                this.oldMyFolderchk = false;
                OperatingSystem os = Environment.OSVersion;

                // Systems with major version 5 or lower read the Personal (documents) folder;
                // newer systems read the Music folder.
                if (os.Version.Major <= 5)
                {
                    //OSがWindowsXp以下の場合
                    MyFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                }
                else
                {
                    //OSがWindowsVista以上の場合
                    MyFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.MyMusic);
                }
                // the node's name and the checks below cut the path at backslashes, as Windows writes it
                MyFolderPath = MyFolderPath.Replace('/', '\\');

                // 「マイドキュメント」ノード追加
                TreeNode MyFolderNode = new TreeNode(MyFolderPath);
                MyFolderNode.ImageIndex = (int)IconImageID.FOLDER;
                MyFolderNode.SelectedImageIndex = (int)IconImageID.FOLDER_S;
                // The Name is the last path segment: "C:\Users\Public\Music" becomes "\Music"
                // after Remove and "Music" after Replace. If the path has no backslash,
                // LastIndexOf returns −1 and Remove throws, and the catch then skips only this
                // root.
                MyFolderNode.Name = MyFolderPath.Remove(0, MyFolderPath.LastIndexOf("\\")).Replace("\\", "");
                treeView.Nodes.Add(MyFolderNode);
                // The placeholder makes the node expandable, and treeView_ItemExpand clears it
                // before listing real subfolders. myDocumentsUpDate treats Nodes[0] as this node.
                MyFolderNode.Nodes.Add("dummy");
            }
            catch
            {
            }

            // ディスク一覧取得
            string[] disklist = Environment.GetLogicalDrives();
            foreach (string diskname in disklist)
            {
                // ディスク→ノードへ
                TreeNode diskNode = new TreeNode(diskname);
                if (diskname == "A:\\")
                {
                    diskNode.ImageIndex = (int)IconImageID.FOLDER;
                    diskNode.SelectedImageIndex = (int)IconImageID.FOLDER_S;
                }
                else
                {
                    diskNode.ImageIndex = (int)IconImageID.FOLDER;
                    diskNode.SelectedImageIndex = (int)IconImageID.FOLDER_S;
                }
                treeView.Nodes.Add(diskNode);

                // ノード画像の設定
                if (this.CheckWatchNode(diskNode))
                {
                    diskNode.ImageIndex = (int)IconImageID.CFOLDER;
                    diskNode.SelectedImageIndex = (int)IconImageID.CFOLDER_S;
                    this.SearchDisableNode(diskNode.Nodes);
                }
                else
                {
                    diskNode.ImageIndex = (int)IconImageID.FOLDER;
                    diskNode.SelectedImageIndex = (int)IconImageID.FOLDER_S;
                }


				new DirectoryInfo(diskNode.FullPath);

				// CD-ROM drives are removed again and get no placeholder, so they cannot be
				// browsed or registered.
				MyVMan.DriveType csdriveType = MyVMan.DriveWatcher.GetDriveTypeEx(diskNode.FullPath);

				if (MyVMan.DriveType.CDROM == csdriveType)
				{
					treeView.RemoveTreeNode(diskNode);
					continue;
				}
				
                // ディスク配下をすべて展開して取得
                diskNode.Nodes.Add("dummy");
            }

            treeView.UpdateDisplayNode();

		}

        /// <summary>
        /// Marks the first root as disabled when a registered folder is that folder or one of its
        /// ancestors, and restores its normal icon once this no longer holds.
        /// </summary>
        public void myDocumentsUpDate()
        {
            //"マイドキュメント"直下にMSAが登録されているか確認する。
            string chkFolderPath = MyFolderPath.Replace("\\\\", "\\") + "\\";
            ArrayList mDocumentsList = new ArrayList();

            mDocumentsList.Clear();

            int cnt = 0;
            while(chkFolderPath != ""){
                // Splits the path into segments that keep their trailing backslash:
                // "C:\Users\Public\Music\" gives "C:\", "Users\", "Public\" and "Music\". The loop
                // ends because the backslash appended above makes the last segment take the rest
                // of the string.
                mDocumentsList.Add(chkFolderPath.Remove(chkFolderPath.IndexOf("\\") + 1, chkFolderPath.Length - (chkFolderPath.IndexOf("\\") + 1)));
                chkFolderPath = chkFolderPath.Remove(0, chkFolderPath.IndexOf("\\") + 1);
                cnt++;
            }

            bool mDocumentschk = false;
            string chkString = "";
            for (int j = 0; j < watchNode.Count; j++)
            {
                chkString = "";
                for (int i = 0; i < mDocumentsList.Count; i++)
                {
                    // Builds each prefix in turn and compares it with a registered path plus a
                    // backslash. For example, a registered "C:\Users" matches the prefix
                    // "C:\Users\".
                    chkString += mDocumentsList[i];
                    if (chkString == watchNode[j].ToString().Replace("\\\\", "\\") + "\\")
                    {
                        mDocumentschk = true;
                        break;
                    }
                }
            }

            if (mDocumentschk)
            {
                // ChangeDisableIcon also records the root in disableNode and removes it from
                // watchNode if the root was registered itself.
                this.ChangeDisableIcon(treeView.Nodes[0]);
                this.oldMyFolderchk = true;
            }
            else {
                // The root is restored only after an earlier marking, so an untouched root keeps
                // the icon that GetDrive or UpdateWatch gave it.
                if (this.oldMyFolderchk)
                {
                    this.oldMyFolderchk = false;
                    this.ChangeNomalIcon(treeView.Nodes[0]);
                }
            }
        }

        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void treeView_ItemExpand(object sender, MnPanel.MNTreeView.ItemEventArgs e)
        {
			// Works on the selected node rather than on a node taken from e, so the expanded node
			// is expected to be the selected one.
			TreeNode node = treeView.SelectedNode;

            // 子ノードを削除する
            node.Nodes.Clear();

            // まずパス長をチェック。
            if (node.FullPath.Length > 255)
            {
                // 表示はオワリ
                return;
            }

            // The existing children, including the placeholder, were cleared above, so a path
            // longer than 255 characters ends up with no children.
            DirectoryInfo directiryInfo;

            try
            {
                directiryInfo = new System.IO.DirectoryInfo(node.FullPath.Replace("/\\", "\\"));	// "/\boot" under the root "/" reads as a UNC path
            }
            catch
            {
                // ネットワークケーブルが外されているなどのケース
                // enum ノード時に、UnauthorizedAccessExceptionで止まらないための処理です。
                return;
            }

            // フォルダが存在するか
            if (directiryInfo.Exists)
            {
                try
                {
                    // 子フォルダ一覧取得
                    System.IO.FileSystemInfo[] infos = directiryInfo.GetFileSystemInfos();

                    this.Folder.Clear();

                    // 子ノード作成
                    foreach (System.IO.FileSystemInfo info in infos)
                    {
                        try
                        {
                            // GetFiles throws for plain files and for folders that cannot be read.
                            // The catch skips those entries, so only readable folders reach the
                            // test below.
                            DirectoryInfo di = new DirectoryInfo(info.FullName);
                            FileInfo[] fi = di.GetFiles();

                            // Keeps directories, except those whose attributes are exactly Hidden,
                            // System and Directory together.
                            if (info.Exists &&
                                info.Attributes != (FileAttributes.Hidden | FileAttributes.System | FileAttributes.Directory) &&
                                (info.Attributes & FileAttributes.Directory) != 0)
                            {
                                this.Folder.Add(info.Name);
                            }
                        }
                        catch(Exception eobj)
                        {
                            Trace.WriteLine(eobj.ToString());
                            continue;
                        }
                    }

                    // Sorting with the default comparer puts the children in name order.
                    this.Folder.Sort(0, this.Folder.Count, null);

                    for (int ii = 0; ii < this.Folder.Count; ii++)
                    {
                        TreeNode childnode = node.Nodes.Add(this.Folder[ii].ToString());

                        // A node's state comes first from its own path (registered, then
                        // disabled), then from its parent. A child of a registered or disabled
                        // folder becomes disabled and is added to disableNode, which carries the
                        // state further down as the user expands.
                        if (this.CheckWatchNode(childnode))
                        {
                            childnode.ImageIndex = (int)IconImageID.CFOLDER;
                            childnode.SelectedImageIndex = (int)IconImageID.CFOLDER_S;
                        }
                        else if (this.CheckDisableNode(childnode))
                        {
                            childnode.ImageIndex = (int)IconImageID.DFOLDER_S;
                            childnode.SelectedImageIndex = (int)IconImageID.DFOLDER;
                            this.objInfo.DesableStatus = true;
                            childnode.Tag = this.objInfo;
                        }
                        else if (this.CheckWatchNode(childnode.Parent) == true)
                        {
                            childnode.ImageIndex = (int)IconImageID.DFOLDER_S;
                            childnode.SelectedImageIndex = (int)IconImageID.DFOLDER;
                            this.disableNode.Add(childnode.FullPath);
                            this.objInfo.DesableStatus = true;
                            childnode.Tag = this.objInfo;
                        }
                        else if (this.CheckDisableNode(childnode.Parent) == true)
                        {
                            childnode.ImageIndex = (int)IconImageID.DFOLDER_S;
                            childnode.SelectedImageIndex = (int)IconImageID.DFOLDER;
                            this.disableNode.Add(childnode.FullPath);
                            this.objInfo.DesableStatus = true;
                            childnode.Tag = this.objInfo;
                        }
                        else
                        {
                            childnode.ImageIndex = (int)IconImageID.FOLDER;
                            childnode.SelectedImageIndex = (int)IconImageID.FOLDER_S;
                        }
                        // Every child gets a placeholder, even an empty folder, so a folder shows
                        // as empty only once it is expanded.
                        childnode.Nodes.Add("dummy");
                    }
                }
                catch
                {
                }
            }

        }

		/// <summary>
		/// インポート可能ファイルか判定を行ないます.
		/// </summary>
		/// <param name="info">FileSystemInfo</param>
		/// <returns>true:インポート可能ファイル, false:インポート不可ファイル</returns>
		private bool IsImportableFile(System.IO.FileSystemInfo info) 
		{
			// Extensions are compared after ToLower, so "Song.MP3" passes and "Song.flac" does
			// not. A directory always gives false.
			string[] exts = { ".mp3", ".wav",".omg",".oma" };
			bool result = false;
			
			if((info.Attributes & FileAttributes.Directory) == 0) 
			{
				for(int i=0;i<exts.Length;i++) 
				{
					if(info.Extension.ToLower() == exts[i]) 
					{
						result = true;
						break;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// 監視フォルダの登録処理を行ないます.
		/// </summary>
		public void MakeTree()
		{
            Boolean flg = false;

            // A folder inside a registered folder cannot be registered itself.
            if (CheckDisableNode(treeView.SelectedNode))
            {
                return;
            }

            for (int j = 0; j < watchNode.Count; j++)
            {
                // A folder that is already registered is left alone. This comparison does not trim
                // a trailing backslash.
                if (treeView.SelectedNode.FullPath.Replace("\\\\", "\\") == watchNode[j].ToString().Replace("\\\\","\\"))
                {
                        flg = true;
                        break;
                }
            }

            if (!flg)
            {
                treeView.SelectedNode.SelectedImageIndex = (int)IconImageID.CFOLDER_S;
                treeView.SelectedNode.ImageIndex = (int)IconImageID.CFOLDER;
                string lastName = treeView.SelectedNode.FullPath;
                // A drive root "D:\" is stored as "D:", the same form GetDrive uses.
                if (lastName.EndsWith("\\"))
                {
                    lastName = lastName.TrimEnd('\\');
                }
                watchNode.Add(lastName);
                // Loaded children become disabled. ChangeDisableIcon also removes any of them that
                // were registered, so registering a parent absorbs the registered subfolders
                // currently shown in the tree.
                this.SearchDisableNode(treeView.SelectedNode.Nodes);
            }

            treeView.Invalidate();		
		}

        /// <summary>
        /// ディレクトリ登録処理
        /// </summary>
        /// <param name="nd"></param>
        private void  ChangeDisableIcon(TreeNode nd)
        {
            // Marks the node as disabled, records its path in disableNode and sets its tag.
            nd.ImageIndex = (int)IconImageID.DFOLDER_S;
            nd.SelectedImageIndex = (int)IconImageID.DFOLDER;
            this.disableNode.Add(nd.FullPath);
            this.objInfo.DesableStatus = true;
            nd.Tag = this.objInfo;

            bool check = false;
            int n = 0;
            // wathNodeから削除する
            for (n = 0; n < watchNode.Count; n++)
            {
                if (nd.FullPath.Replace("\\\\", "\\") == watchNode[n].ToString().Replace("\\\\", "\\"))
                {
                    check = true;
                    break;
                }
            }

            // Only the first matching entry is removed.
            if (check)
            {
                watchNode.RemoveAt(n);
            }

            // Once nothing is registered, no folder can be disabled, so the disabled list and the
            // tag's state are cleared.
            if (watchNode.Count == 0)
            {
                this.disableNode.Clear();
                this.objInfo.DesableStatus_Clear();
            }

            treeView.Invalidate();		
        }


        /// <summary>
        /// /ディレクトリ登録ノード検索
        /// </summary>
        /// <param name="nc"></param>
        private void SearchDisableNode(TreeNodeCollection nc)
        {
			// Recurses only into expanded nodes. Collapsed nodes are rebuilt when expanded, and
			// the parent check in treeView_ItemExpand then disables their children.
			for (int j = 0; j < nc.Count; j++) {
				ChangeDisableIcon(nc[j]);
				if (nc[j].IsExpanded) {  
					SearchDisableNode(nc[j].Nodes);
				}
			}
        }

        /// <summary>
        /// 通常アイコンへ戻す。
        /// </summary>
        /// <param name="nd"></param>
        private void ChangeNomalIcon(TreeNode nd)
        {
            Boolean flg = false;
            int n = 0;
            for (n = 0; n < this.disableNode.Count; n++)
            {
                if (nd.FullPath.Replace("\\\\", "\\") == this.disableNode[n].ToString().Replace("\\\\", "\\"))
                {
                    flg = true;
                    break;
                }
            }

            // The icon is reset even when the path is not in disableNode.
            nd.ImageIndex = (int)IconImageID.FOLDER;
            nd.SelectedImageIndex = (int)IconImageID.FOLDER_S;

            if (flg)
            {
                nd.ImageIndex = (int)IconImageID.FOLDER;
                nd.SelectedImageIndex = (int)IconImageID.FOLDER_S;
                // Removes one recorded entry and marks the tag as enabled.
                this.disableNode.RemoveAt(n);
                this.objInfo.DesableStatus = false;
                nd.Tag = this.objInfo;
            }
        }

        /// <summary>
        /// 通常ノード検索
        /// </summary>
        /// <param name="nc"></param>
        private void SearchNomalTargetNode(TreeNodeCollection nc)
        {
			// Same walk as SearchDisableNode, restoring normal icons down through the expanded
			// nodes.
			for (int j = 0; j < nc.Count; j++) {
				ChangeNomalIcon(nc[j]);

				if (nc[j].IsExpanded) {  
					SearchNomalTargetNode(nc[j].Nodes);
				}
			}      
        }
     
        /// <summary>
        /// 登録済みディレクトリチェック処理
        /// </summary>
        /// <param name="nd"></param>
        /// <returns></returns>
        private bool CheckDisableNode(TreeNode nd)
        {
            Boolean flg = false;
            // Compares paths after collapsing doubled backslashes, which appear when a drive's
            // text such as "D:\" is joined with a child's name.
            for (int n = 0; n < this.disableNode.Count; n++)
            {
                if (this.disableNode[n].ToString().Replace("\\\\", "\\") == nd.FullPath.Replace("\\\\", "\\"))
                {
                    flg = true;
                    break;
                }
            }
            return flg;
        }

        /// <summary>
        /// A node must be selected, since SelectedNode is dereferenced. Returns true when its path
        /// equals a registered path.
        /// </summary>
        public bool Check2Item()
        {
            Boolean flg = false;
            for (int j = 0; j < watchNode.Count; j++)
            {
                if (treeView.SelectedNode.FullPath.Replace("\\\\", "\\") == watchNode[j].ToString().Replace("\\\\","\\"))
                {
                        flg = true;
                        break;
                }
            }
            return flg;
        }

        /// <summary>
        /// Runs the same test against disableNode for the selected node.
        /// </summary>
        public bool Disable2Item()
        {
            Boolean flg = false;
            for (int j = 0; j < disableNode.Count; j++)
            {
                if (treeView.SelectedNode.FullPath.Replace("\\\\", "\\") == disableNode[j].ToString().Replace("\\\\", "\\"))
                {
                    flg = true;
                    break;
                }
            }
            return flg;
        }


        /// <summary>
        /// 登録済みディレクトリチェック処理
        /// </summary>
        /// <param name="nd"></param>
        /// <returns></returns>
        private bool CheckWatchNode(TreeNode nd)
        {
            Boolean flg = false;
            string nodeName = nd.FullPath;
            for (int j = 0; j < watchNode.Count; j++)
            {
                // A node path or stored entry that ends in ":" gets a backslash appended. Stored
                // entries are rewritten in place, so "D:" stays "D:\" in watchNode from then on.
                if (nodeName.EndsWith(":"))
                {
                    nodeName = nodeName + "\\";
                }

                if (watchNode[j].ToString().EndsWith(":"))
                {
                    watchNode[j] = watchNode[j] + "\\";
                }

                if (watchNode[j].ToString().Replace("\\\\", "\\") == nodeName.Replace("\\\\", "\\"))
                {
                    flg = true;
                    break;
                }
            }
            return flg;
        }


        /// <summary>
        /// 指定パスをwatchNodeから削除
        /// </summary>
        /// <param name="path"></param>
        public void WatchNodeDelete(string[] path)
        {
            // For each given path, finds the matching registered entry and resets the icons of its
            // node and that node's disabled descendants. The entries stay in watchNode, so callers
            // clear the list themselves.
            Boolean flg = false;
            int count;
            string pathName = null;
            string lastName;

            for (int i = 0; i < path.Length; i++)
            {
                for (count = 0; count < watchNode.Count; count++)
                {
                    // Both the caller's array and the watchNode entries are rewritten with doubled
                    // backslashes collapsed.
                    path[i] = path[i].Replace("\\\\", "\\");
                    watchNode[count] = watchNode[count].ToString().Replace("\\\\", "\\");
                    pathName = watchNode[count].ToString();
                    if (pathName.EndsWith("\\"))
                    {
                        lastName = pathName.TrimEnd('\\');
                        pathName = lastName;
                    }

                    if (path[i].EndsWith("\\"))
                    {
                        lastName = path[i].TrimEnd('\\');
                        path[i] = lastName;
                    }

                    // Both sides have their trailing backslashes trimmed first, so "D:\" and "D:"
                    // match.
                    if (path[i] == pathName)
                    {
                        flg = true;
                        break;
                    }
                }

                if (flg)
                {
                    // The tree is searched for the stored entry, not for the given path.
                    this.SearchWatchNode(pathName);
                }
            }

            treeView.Invalidate();
        }

        private void SearchWatchNode(string fullpath)
        {
            string targetPath;
            string lastName;
            // Checks each root, then searches its subtree through SearchWatchNode2. A matching
            // node gets the normal folder icon, and its expanded descendants are restored.
            for (int i = 0; i < treeView.Nodes.Count; i++)
            {
                targetPath = treeView.Nodes[i].FullPath.Replace("\\\\", "\\");
                fullpath = fullpath.Replace("\\\\", "\\");
                if (targetPath.EndsWith("\\"))
                {
                    lastName = targetPath.TrimEnd('\\');
                    targetPath = lastName;
                }

                if (fullpath.EndsWith("\\"))
                {
                    lastName = fullpath.TrimEnd('\\');
                    fullpath = lastName;
                }


                if (fullpath == targetPath)
                {
                    treeView.Nodes[i].SelectedImageIndex = (int)IconImageID.FOLDER_S;
                    treeView.Nodes[i].ImageIndex = (int)IconImageID.FOLDER;
                    this.SearchNomalTargetNode(treeView.Nodes[i].Nodes);
                }
                this.SearchWatchNode2(treeView.Nodes[i].Nodes, fullpath);
            }
        }

        private void SearchWatchNode2(TreeNodeCollection nc, string fullpath)
        {
            string targetPath;
            string lastName;

			// Descends only into expanded nodes, since collapsed ones hold no real children to
			// update.
			for (int j = 0; j < nc.Count; j++) {
				fullpath = fullpath.Replace("\\\\", "\\");
				targetPath = nc[j].FullPath.Replace("\\\\", "\\");
                if (targetPath.EndsWith("\\"))
                {
                    lastName = targetPath.TrimEnd('\\');
                    targetPath = lastName;
                }

                if (fullpath.EndsWith("\\"))
                {
                    lastName = fullpath.TrimEnd('\\');
                    fullpath = lastName;
                }


                if (fullpath == targetPath)
                {
                    nc[j].SelectedImageIndex = (int)IconImageID.FOLDER_S;
                    nc[j].ImageIndex = (int)IconImageID.FOLDER;
                    this.SearchNomalTargetNode(nc[j].Nodes);
                }
                if (nc[j].IsExpanded)
                {
                    this.SearchWatchNode2(nc[j].Nodes, fullpath);
                }
			}      
        }


        /// <summary>
        /// 監視ディレクトリの更新処理
        /// （新：整理番号選択機能実装につき互換性のため追加）
        /// </summary>
        public void UpdateWatch()
        {
            // Re-reads the registered folders from the library and rebuilds both lists and all
            // icons from them.
            this.FolderInfo = null;
            this.MLibV.Mlib.GetSuperviseFolder(out this.FolderInfo);

            string[] str1 = new string[watchNode.Count];
            string pathName, lastName;

            for (int i = 0; i < watchNode.Count; i++)
            {
                str1[i] = watchNode[i].ToString();
            }

            // 一度都Renderを外してからRenderを再設定する
            WatchNodeDelete(str1);
            // The lists are cleared only after the old icons are reset, because that reset walks
            // watchNode and removes restored nodes from disableNode. SetWatchNode then refills
            // disableNode.
            this.watchNode.Clear();
            this.disableNode.Clear();

            for (int i = 0; i < this.FolderInfo.Length; i++)
            {
                pathName = this.FolderInfo[i].Path;

                if (pathName.EndsWith("\\"))
                {
                    lastName = pathName.TrimEnd('\\');
                    pathName = lastName;
                }
                watchNode.Add(pathName);
                // The path is passed on as the library returns it, and SetWatchNode trims it
                // itself.
                this.SetWatchNode(this.FolderInfo[i].Path);
            }

			//マイドキュメント監視フォルダ設定
			//↓XpまではMSAがマイドキュメントに対して登録可能
			this.myDocumentsUpDate();

            treeView.Invalidate();		
        }


        private void SetWatchNode(string fullpath)
        {
            string targetPath;
            string lastName;

            // Marks the node with this path as registered and its expanded descendants as
            // disabled. Only nodes already loaded into the tree can match.
            for (int i = 0; i < treeView.Nodes.Count; i++)
            {
                fullpath = fullpath.Replace("\\\\", "\\");
                targetPath = treeView.Nodes[i].FullPath.Replace("\\\\", "\\");
                if (targetPath.EndsWith("\\"))
                {
                    lastName = targetPath.TrimEnd('\\');
                    targetPath = lastName;
                }

                // The path is trimmed before the recursive call, so SetWatchNode2 receives it
                // without a trailing backslash.
                if (fullpath.EndsWith("\\"))
                {
                    lastName = fullpath.TrimEnd('\\');
                    fullpath = lastName;
                }


                if (fullpath == targetPath)
                {
                    treeView.Nodes[i].SelectedImageIndex = (int)IconImageID.CFOLDER_S;
                    treeView.Nodes[i].ImageIndex = (int)IconImageID.CFOLDER;
                    SearchDisableTargetNode(treeView.Nodes[i].Nodes);
                }
                this.SetWatchNode2(treeView.Nodes[i].Nodes, fullpath);
            }
        }

        private void SetWatchNode2(TreeNodeCollection nc, string fullpath)
        {
			for (int j = 0; j < nc.Count; j++) {
				// No trimming happens here, since fullpath arrives already trimmed from
				// SetWatchNode.
				if (fullpath.Replace("\\\\", "\\") == nc[j].FullPath.Replace("\\\\", "\\"))
                {
                    nc[j].SelectedImageIndex = (int)IconImageID.CFOLDER_S;
                    nc[j].ImageIndex = (int)IconImageID.CFOLDER;
                    SearchDisableTargetNode(nc[j].Nodes);
                }
                if (nc[j].IsExpanded)
                {
                    this.SetWatchNode2(nc[j].Nodes, fullpath);
                }
			}
        }

        /// <summary>
        /// 登録済みディレクトリサーチ処理
        /// </summary>
        /// <param name="nc"></param>
        private void SearchDisableTargetNode(TreeNodeCollection nc)
        {
			// Same walk as SearchDisableNode, used by the SetWatchNode pair.
			for (int j = 0; j < nc.Count; j++) {
				ChangeDisableIcon(nc[j]);

				if (nc[j].IsExpanded) {  
					SearchDisableTargetNode(nc[j].Nodes);
				}
			}
        }

        /// <summary>
        /// 監視ディレクトリ情報
        /// </summary>
        public ArrayList WatchNode
        {
            // Returns the live list, so changes made by callers affect every check in this class.
            get { return watchNode; }
            set { watchNode = value; }
        }
	
        /// <summary>
        /// 登録不可能ディレクトリ情報
        /// </summary>
        public ArrayList DisableNode
        {
            get { return disableNode; }
            // Replacing the list changes which paths every later check compares against.
            set { disableNode = value; }
        }

        
        /// <param name="tree">使用TreeView</param>
        /// <param name="mvir">使用MusicLib</param>
        public TopTreeA(MnPanel.MNTreeView tree,MyMLib.MLibVirtual mvir)
        {
            // Both references must be set before GetDrive, which uses them, runs below.
            MLibV = mvir;
            treeView = tree;

            // Created before any node is tagged.
            objInfo = new MnPanel.MNTreeViewNodeTag();

            //ツリー添付画像登録
            System.Drawing.Image iconImage = MyRes.MnResource.GetPicture("icon_png");

            //登録済・登録不可フォルダ画像
            System.Drawing.Image addIconImage = MyRes.MnResource.GetPicture("icon_add_png");

            // 表示用画像の追加

            if (iconImage != null)
            {
                // Each entry is registered under an IconImageID key from one of the two resource
                // images. If icon_png is missing, no entries are registered.
                treeView.SystemImages.Add((int)IconImageID.FOLDER, iconImage, 176, 120, 16, 16);   // フォルダ
                treeView.SystemImages.Add((int)IconImageID.FOLDER_S, iconImage, 160, 120, 16, 16); // フォルダ
                treeView.SystemImages.Add((int)IconImageID.FILE, iconImage, 176, 136, 16, 16);     // ファイル
                treeView.SystemImages.Add((int)IconImageID.FILE_S, iconImage, 160, 136, 16, 16);   // ファイル
                
                 treeView.IconImages.Add((int)IconImageID.FOLDER_S, iconImage, 128, 136, 16, 16); 
                 treeView.IconImages.Add((int)IconImageID.FOLDER, iconImage, 128, 120, 16, 16); 
                 treeView.IconImages.Add((int)IconImageID.FILE_S, iconImage, 64, 136, 16, 16);  
                 treeView.IconImages.Add((int)IconImageID.FILE, iconImage, 64, 120, 16, 16);  
  
                 treeView.IconImages.Add((int)IconImageID.CFOLDER_S, addIconImage, 0, 48, 16, 16);  
                 treeView.IconImages.Add((int)IconImageID.CFOLDER, addIconImage, 0, 32, 16, 16);  
                 treeView.IconImages.Add((int)IconImageID.DFOLDER_S, addIconImage, 16, 32, 16, 16);  
                 treeView.IconImages.Add((int)IconImageID.DFOLDER, addIconImage, 16, 48, 16, 16);  
            }

			// ツリー色設定
			treeView.StrColor        = NordaLio.MusicServer.Appli.NorvoLio.Common.ColDef.STRING_BLACK;
			treeView.StrDisColor     = NordaLio.MusicServer.Appli.NorvoLio.Common.ColDef.STRING_BLACK;
			treeView.StrDisColorS    = NordaLio.MusicServer.Appli.NorvoLio.Common.ColDef.BARBTN_STRING_WHITE;
			treeView.BoxDropColor    = NordaLio.MusicServer.Appli.NorvoLio.Common.ColDef.SELECT_YELLOW;
			treeView.StrDropColor    = NordaLio.MusicServer.Appli.NorvoLio.Common.ColDef.BARBTN_STRING_WHITE;

			// The handler is attached before the tree is first filled.
			treeView.ItemExpand += new MnPanel.MNTreeView.ItemEventHandler(treeView_ItemExpand);

			// Fills the roots and loads the registered folders, so the tree is usable as soon as
			// construction ends.
			GetDrive();	//ドライブ情報を再度読み込む
		}

    }
}
