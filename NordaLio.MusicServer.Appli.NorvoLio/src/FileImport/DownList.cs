/*
 * Lists the audio files of the folder picked in a tree view as a two-column track list, showing a
 * running number and the file name. Selecting a tree node collects the folder's files whose
 * extension the LocalFile object reports as supported. It sorts their names and full paths into
 * two parallel lists, then fills the list view in ascending or descending order. The trackpath
 * list is always kept in displayed order, so the descending fill and the SortDown setter reverse
 * it. A line whose path equals the LocalFile's current file path is marked with a status flag.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Management;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using System.Text;

using NordaLio.MusicServer.Appli.NorvoLio.Common;
using NordaLio.MusicServer.Appli.NorvoLio.Resource;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib;
using NordaLio.MusicServer.Appli.NorvoLio.Dialog;
using NordaLio.MusicServer.Library.McVirtualMan;


namespace NordaLio.MusicServer.Appli.NorvoLio.FileImport
{
	public class DownList
	{
		/// <summary>
		/// Column indexes of the list view; NUM is the column count and sizes col_w.
		/// </summary>
		public enum ListColumnID : int
		{
			TRACKNO = 0,
			TRACKNAME = 1,
			NUM,
		}

		/// <summary>
		/// Default pixel widths for the number and name columns; Calc_TRACKNOs_width widens the
		/// number column past its 28 when the count needs more room.
		/// </summary>
		public static int[] col_w = new int[ (int)ListColumnID.NUM ] { 28, 337 };

		/// <summary>
		/// Pairs a slot number with a position number for one line.
		/// </summary>
		private struct LineData
		{
			public int slotNo;
			public int posNo;
			public LineData( int s, int p )
			{
				slotNo = s;
				posNo = p;
			}
		}

		private MnListView 			TrackView;
		private MNTreeView			TreeView;
		private LocalFile			localFile;
		/// <summary>
		/// File names of the selected folder, always in ascending order; list item data indexes
		/// into this list.
		/// </summary>
		private System.Collections.ArrayList filename = new System.Collections.ArrayList( );
		/// <summary>
		/// Full paths matching filename, but reversed whenever the descending order is shown, so
		/// that index equals displayed line.
		/// </summary>
		public System.Collections.ArrayList trackpath = new System.Collections.ArrayList( );
		private System.Drawing.Image[] chkIcons;
		private System.Drawing.Font SmallFont;
		private AnimetionDlg exedlg;
		/// <summary>
		/// Backing field of SortDown; true selects the descending fill.
		/// </summary>
		private bool PsortDown = false;

		public DownList( MnListView list,MNTreeView treeView, LocalFile file)
		{
			this.TrackView = list;
			this.localFile = file;
			this.TreeView  = treeView;
			// Three 12x12 icons are clipped from one shared picture at x 168 and y 82, 69 and 56.
			Image img = MnResource.GetPicture( "icon_png" );
			this.chkIcons = new Image[3]
					{
						CMNImageNode.CreateClipImage( img, 168, 82, 12, 12 ),
						CMNImageNode.CreateClipImage( img, 168, 69, 12, 12 ),
						CMNImageNode.CreateClipImage( img, 168, 56, 12, 12 )
					} ;
			this.TrackView.colors[(int)MnListView.ColSetID.NORMAL] = ColDef.PANEL_DOWNBACK;
			this.TrackView.colors[(int)MnListView.ColSetID.SELECT] = ColDef.SELECT_YELLOW;
			this.TrackView.colors[(int)MnListView.ColSetID.STATUS1] = ColDef.SELECT_YELLOW;

			FontFamily FF = new FontFamily("Arial");
			this.SmallFont = new Font(FF,12,FontStyle.Regular,GraphicsUnit.Pixel);

			// The list is rebuilt on every tree selection, so it stays empty until a node is
			// chosen.
			treeView.ItemSelect += new MNTreeView.ItemEventHandler(treeView_ItemSelect);

			MakeColumn();
			// Progress dialog shown by the fill methods when a folder holds more than 999 files.
			exedlg = new AnimetionDlg(MnResource.GetString("MusicLib_ExeDlgMsg"),"");
		}

		private void treeView_ItemSelect(object sender, MNTreeView.ItemEventArgs e)
		{
			// Old items and both parallel lists are cleared first, so an early return or a failed
			// folder read leaves an empty view.
			TrackView.items.Clear();
			filename.Clear();
			trackpath.Clear();
			string[] FileType = localFile.GetSupportedFileExtensions();
			// Paths longer than 255 characters are skipped, and the view is left cleared and not
			// redrawn.
			if (e.treeData.treeNode.TreeView.SelectedNode.FullPath.Length > 255)
				return;
			// a folder under the root "/" has the path "/\boot", which Mono reads as a UNC path
			System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(e.treeData.treeNode.TreeView.SelectedNode.FullPath.Replace("/\\", "\\"));
			// The A:\ node is never enumerated or sorted, yet the fill below still runs and shows
			// an empty list.
			if(e.treeData.treeNode.TreeView.SelectedNode.Text != "A:\\")
			{
				if(di.Exists == true)
				{
					try
					{
                        foreach (FileInfo fi in di.GetFiles())
                        {
                            for (int intI = 0; intI < FileType.Length; intI++)
                            {
                                // Extensions are compared in lower case, so "Song.MP3" matches a
                                // lowercase ".mp3" entry.
                                if (fi.Extension.ToLower() == FileType[intI])
                                {
                                    this.filename.Add(fi.Name);
                                    // Every path is the directory, a backslash and the name, so
                                    // all entries share one prefix.
                                    this.trackpath.Add(di.ToString() + '\\' + fi.Name);
                                }
                            }
                        }
					}
					catch(System.Exception MessageText)
					{
                            // A failure part way through keeps the files found so far and warns
                            // with the list view's text as caption.
                            MessageBox.Show(MessageText.Message, TrackView.Text ,MessageBoxButtons.OK,MessageBoxIcon.Warning);
					}
				}
				// The two lists are sorted separately; because every path has the same directory
				// prefix, index i still names the same file in both.
				filename.Sort();				//ファイル名の昇順でソート
				trackpath.Sort();
			}
            {	//降順(アップ順)ソート
                {
                    // For the descending view trackpath is reversed to match the order
                    // InitDataDown shows.
                    if (PsortDown == true)
                    {
                        ArrayList arr = new ArrayList();
                        for (int CNT = trackpath.Count - 1; CNT >= 0; CNT--)
                        {
                            arr.Add(trackpath[CNT]);
                        }
                        trackpath.Clear();
                        trackpath = arr;
                        InitDataDown();
                    }
                    else
                    {
                        InitDataUp();
                    }
                }
                TrackView.Invalidate();
            }
		}

        /// <summary>
        /// Fits the number column to the widest number, which is the count itself, and gives the
        /// name column the rest of the view width minus 20 pixels.
        /// </summary>
        private void Calc_TRACKNOs_width(int Allline)   //ListView の横幅調整
        {
            if (TrackView == null)
                return;
            try
            {
                string StrLength = Allline.ToString();
                Graphics gr = System.Drawing.Graphics.FromHwnd(TrackView.Handle);
                SizeF size1 = gr.MeasureString(StrLength, SmallFont, new SizeF(TrackView.Width, TrackView.Height));
                // Example: if "1000" measures 31.4 pixels, the number column becomes (int)31.4+5 =
                // 36 and the name column Width-56; narrower counts fall back to 28.
                if(size1.Width > col_w[(int)ListColumnID.TRACKNO])
                {
                    TrackView.columns[(int)ListColumnID.TRACKNO].width = (int)size1.Width+5;
                    TrackView.columns[(int)ListColumnID.TRACKNAME].width = TrackView.Width - (TrackView.columns[(int)ListColumnID.TRACKNO].width + 20);
                }
                else
                {
                    TrackView.columns[(int)ListColumnID.TRACKNO].width = col_w[(int)ListColumnID.TRACKNO];
                    TrackView.columns[(int)ListColumnID.TRACKNAME].width = TrackView.Width - (TrackView.columns[(int)ListColumnID.TRACKNO].width + 20);
                }

            }
            catch (Exception ex)
            {
                // A measuring failure is only traced, and the column widths stay as they were.
                Trace.WriteLine(ex.ToString());
            }
        }

		private void MakeColumn()
		{
			if (TrackView.columns.Count > 0)
			{
				TrackView.columns.Clear();
			}

			// Number-column colour pairs per status set; every set shows gray text on a
			// transparent back.
			Color[][] cColors = { new Color[]{Color.Transparent,ColDef.PANEL_STRING_GRAY},
                                  new Color[]{Color.Transparent,ColDef.PANEL_STRING_GRAY},                                            
								  new Color[]{Color.Transparent,ColDef.PANEL_STRING_GRAY},														
								  new Color[]{Color.Transparent,ColDef.PANEL_STRING_GRAY},							
								  new Color[]{Color.Transparent,ColDef.PANEL_STRING_GRAY},							
								  new Color[]{Color.Transparent,ColDef.PANEL_STRING_GRAY},							
								  new Color[]{Color.Transparent,ColDef.PANEL_STRING_GRAY2} };

			// Name-column colour pairs per status set, giving selected, playing and recording
			// lines their own back and text colours.
			Color[][] Colors = { new Color[]{Color.Transparent,ColDef.STRING_BLACK},
                               new Color[]{ColDef.LIST_SEL_BACK,ColDef.LIST_SEL_STRING},
                               new Color[]{ColDef.LIST_DSEL_BACK,ColDef.LIST_DSEL_STRING},														
                               new Color[]{ColDef.LIST_PLAY_BACK,ColDef.LIST_PLAY_STRING},
                               new Color[]{Color.Transparent,ColDef.LIST_REC_STRING},														
                               new Color[]{ColDef.LIST_REC_BACK,ColDef.LIST_REC_STRING},
                               new Color[]{Color.Transparent,ColDef.PANEL_STRING_GRAY2} };

            MnListView.MNColumn column;
            column = new MnListView.MNColumn(col_w[(int)ListColumnID.TRACKNO]);
            column = new MnListView.MNColumn(col_w[(int)ListColumnID.TRACKNO]);
            column.colors[(int)MnListView.ColSetID.NORMAL].AddRange(cColors[(int)MnListView.ColSetID.NORMAL]);
            column.colors[(int)MnListView.ColSetID.SELECT].AddRange(cColors[(int)MnListView.ColSetID.SELECT]);
            column.colors[(int)MnListView.ColSetID.STATUS1].AddRange(cColors[(int)MnListView.ColSetID.STATUS1]);
            column.colors[(int)MnListView.ColSetID.STATUS2].AddRange(cColors[(int)MnListView.ColSetID.STATUS2]);
            column.colors[(int)MnListView.ColSetID.STATUS3].AddRange(cColors[(int)MnListView.ColSetID.STATUS3]);
            column.colors[(int)MnListView.ColSetID.STATUS4].AddRange(cColors[(int)MnListView.ColSetID.STATUS4]);
            // Numbers are drawn at the far edge of their column.
            column.h_Alignment = MnListView.SubItem_Alignment.Far;
			column.ColumFont = this.SmallFont;
            TrackView.columns.Add(column);
			column = new MnListView.MNColumn( col_w[(int)ListColumnID.TRACKNAME] );
			column.colors[(int)MnListView.ColSetID.NORMAL].AddRange( Colors[(int)MnListView.ColSetID.NORMAL] );
			column.colors[(int)MnListView.ColSetID.SELECT].AddRange( Colors[(int)MnListView.ColSetID.SELECT] );
			column.colors[(int)MnListView.ColSetID.STATUS1].AddRange( Colors[(int)MnListView.ColSetID.STATUS1] );
			column.colors[(int)MnListView.ColSetID.STATUS2].AddRange( Colors[(int)MnListView.ColSetID.STATUS2] );
			column.colors[(int)MnListView.ColSetID.STATUS3].AddRange( Colors[(int)MnListView.ColSetID.STATUS3] );
			column.colors[(int)MnListView.ColSetID.STATUS4].AddRange( Colors[(int)MnListView.ColSetID.STATUS4] );
            // Turns on the name column's button attribute.
            column.attribute[2] = true;				//buttonの有効化
			column.LeftMargin = 3;
            TrackView.columns.Add(column);

		}

		public void InitDataUp()
		{
			int    i;
			string StrName;
			
			TrackView.AllLine = 0;
			TrackView.items.Clear();
			Calc_TRACKNOs_width( filename.Count );
			// The progress dialog appears only above 999 files, but CloseAnimetionDlg is called
			// after every fill.
			if(filename.Count > 999)
			{
				exedlg.ShowAnimetionDlg();
				exedlg.BringToFront();
			}

			for( i=0;i<filename.Count;i++ )
			{
				int aline = TrackView.items.Add(new MnListView.MNListItem());
				TrackView.items[aline].data = i;				//配列内の場所No
				TrackView.items[aline].subitems.Add(new MnListView.MNLD_String((i+1).ToString(),null));
				StrName = (string)filename[i];
				TrackView.items[aline].subitems.Add(new MnListView.MNLD_String(StrName,null));
				// trackpath is in ascending order here, so index i names the same file as
				// filename[i].
				if(trackpath[i].ToString() == localFile.FilePath)	//再生ファイルチェック
				{
					// The line is marked by passing its item index plus one to SetLineStatus.
					TrackView.SetLineStatus( i+1, MnListView.MaskStatus2, true );
				}
			}
			exedlg.CloseAnimetionDlg();
		}
		/// <summary>
		/// Fills the list in descending order while numbering lines from 1 up; data still holds the
		/// index in filename.
		/// </summary>
		public void InitDataDown()
		{
			int    i,cnt = 0;
			string StrName;
			TrackView.AllLine = 0;
			TrackView.items.Clear();
			Calc_TRACKNOs_width( filename.Count );
			if(filename.Count > 999)
			{
				exedlg.ShowAnimetionDlg();
				exedlg.BringToFront();
			}

			// Example with files a, b, c: lines show c, b, a numbered 1, 2, 3 with data 2, 1, 0.
			for( i=filename.Count-1;i>=0;i-- )
			{
				int aline = TrackView.items.Add(new MnListView.MNListItem());
				TrackView.items[aline].data = i;				//配列内の場所No
				TrackView.items[aline].subitems.Add(new MnListView.MNLD_String((cnt+1).ToString(),null));
				cnt++;
				StrName = (string)filename[i];
				TrackView.items[aline].subitems.Add(new MnListView.MNLD_String(StrName,null));
				// trackpath is reversed before this runs, so the line index aline, not i, picks
				// the displayed file's path.
				if( trackpath[aline].ToString() == localFile.FilePath )	//再生ファイルチェック
				{
					TrackView.SetLineStatus( aline+1, MnListView.MaskStatus2, true );
				}
			}
			exedlg.CloseAnimetionDlg();
		}

		public bool SortDown
		{
        	get { return PsortDown; }
			set
			{
				// Setting the same value again rebuilds the list without reversing trackpath.
				bool flip = PsortDown != value;
				PsortDown = value;
				// Both branches reverse trackpath when the order changes, because it is kept in the
				// displayed order, and each flip of the order reverses it.
				if(PsortDown == true)
				{
					ArrayList arr = new ArrayList();
                {
					for(int CNT=this.trackpath.Count-1;CNT >= 0;CNT--)
					{
						arr.Add(this.trackpath[CNT]);
					}
                }
					if(flip)
					{
						trackpath.Clear();
						trackpath = arr;
					}
					this.InitDataDown();
				}
				else
				{
					ArrayList arr = new ArrayList();
                {
					for(int CNT=this.trackpath.Count-1;CNT >= 0;CNT--)
					{
						arr.Add(this.trackpath[CNT]);
					}
                }
					if(flip)
					{
						trackpath.Clear();
						trackpath = arr;
					}
					this.InitDataUp();
				}
				TrackView.Invalidate();
			}
		}
	}
}
