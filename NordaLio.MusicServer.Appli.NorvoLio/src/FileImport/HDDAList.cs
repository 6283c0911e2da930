/*
 * Shows an array of strings as folder rows in a given MnListView. The constructor loads a
 * two-image icon pair from icon_add_png, sets the list colours and builds an icon column and a
 * name column. Assigning Listitem stores the array and rebuilds the rows at once through InitData.
 * InitData adds one row per string, with its array index as row data, and then repaints. itemClear
 * empties the rows without touching the stored array.
 */
using NordaLio.MusicServer.Appli.NorvoLio.MnControl;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib;
using NordaLio.MusicServer.Appli.NorvoLio.Common;
using NordaLio.MusicServer.Appli.NorvoLio.Resource;
using NordaLio.MusicServer.Appli.NorvoLio.MusicLib;
using NordaLio.MusicServer.Library.McVirtualMan;

using System;
using System.Drawing;
namespace NordaLio.MusicServer.Appli.NorvoLio.FileImport
{
	public class HDDAList
	{
		MnListView TrackView;
		MLibVirtual	MLibV;
		Image[] iconFringe;
		SuperviseFolderInfo[] FolderInfo;
		String[] PList;
		/**
		 * カラム要素
		 * */
		public enum ListColumnID : int
		{
			ICON = 0,
			TRACKNAME,
			NUM,
		};
		/// <summary>
		/// Indexes into iconFringe: iconFolder is the normal image, and iconFolderS is used for the
		/// other states.
		/// </summary>
		public enum icon : int
		{
			iconFolder = 0,
			iconFolderS,			
		};

		// タイル表示対象データ格納場所 slote, Pos 位置情報 スロット、ポジションは初めのオーナー情報固定 Usage 0 は未使用 displayPos 表示順
		struct LineData
		{
			public int slotNo;
			public int posNo;
			public LineData(int s,int p)
			{
				slotNo = s;
				posNo = p;
			}
		}

		/// <summary>
		/// Widths exist for ICON and TRACKNAME only; NUM has no entry.
		/// </summary>
		public int[]	col_w = { 19, 200};	// 各カラムの幅

		public HDDAList(MnListView list,MLibVirtual mvir)
		{
			TrackView = list;
			MLibV = mvir;
			// Fills FolderInfo through the out parameter, once, at construction.
			MLibV.Mlib.GetSuperviseFolder(out FolderInfo);
			
			Image image = MnResource.GetPicture("icon_add_png");
			iconFringe = new Image[]
			{
				CMNImageNode.CreateClipImage(image,  0, 32, 16, 16),
				CMNImageNode.CreateClipImage(image,  0, 48, 16, 16),				
			};
			TrackView.colors[(int)MnListView.ColSetID.NORMAL] = ColDef.PANEL_DOWNBACK;
			TrackView.colors[(int)MnListView.ColSetID.SELECT] = ColDef.SELECT_YELLOW;
			TrackView.colors[(int)MnListView.ColSetID.STATUS1] = ColDef.SELECT_YELLOW;

			MakeColumn();

		}

		/**
		 * UIのみの　カラムの生成
		 * */
		private void MakeColumn()
		{
			if (TrackView.columns.Count > 0)
			{
				TrackView.columns.Clear();
			}
			Color[][] c;
			MnListView.MNColumn ncol;
			Color[][] d;


			c = new Color[][]
			{
				new Color[] { Color.Transparent },
				new Color[] { ColDef.LIST_SEL_BACK },
				new Color[] { ColDef.LIST_DSEL_BACK },
				new Color[] { ColDef.LIST_PLAY_BACK },
				new Color[] { Color.Transparent },
				new Color[] { ColDef.LIST_REC_BACK },
			};
			d = new Color[][]
			{
				new Color[] { Color.Transparent, ColDef.STRING_BLACK },
				new Color[] { ColDef.LIST_SEL_BACK, ColDef.LIST_SEL_STRING },
				new Color[] { ColDef.LIST_DSEL_BACK, ColDef.LIST_DSEL_STRING },
				new Color[] { ColDef.LIST_PLAY_BACK, ColDef.LIST_PLAY_STRING },
				new Color[] { Color.Transparent, ColDef.LIST_REC_STRING },
				new Color[] { ColDef.LIST_REC_BACK, ColDef.LIST_REC_STRING },
			};

			ncol = new MnListView.MNColumn(col_w[(int)ListColumnID.ICON]); // カラムの生成
			ncol.colors[0].AddRange(c[0]);
			ncol.colors[1].AddRange(c[1]);
			ncol.colors[2].AddRange(c[2]);
			ncol.colors[3].AddRange(c[3]);
			ncol.colors[4].AddRange(c[4]);
			ncol.colors[5].AddRange(c[5]);
			// Icons align to the Far side of their 19-wide column, and the name column below adds
			// a LeftMargin of 2.
			ncol.h_Alignment = MnListView.SubItem_Alignment.Far;
			ncol.v_Alignment = MnListView.SubItem_Alignment.Center;
			TrackView.columns.Add(ncol); // リストに追加

			ncol = new MnListView.MNColumn(col_w[(int)ListColumnID.TRACKNAME]); // カラムの生成
			ncol.colors[0].AddRange(d[0]);
			ncol.colors[1].AddRange(d[1]);
			ncol.colors[2].AddRange(d[2]);
			ncol.colors[3].AddRange(d[3]);
			ncol.colors[4].AddRange(d[4]);
			ncol.colors[5].AddRange(d[5]);
			ncol.LeftMargin = 2;
			TrackView.columns.Add(ncol); // リストに追加

		}

		public void InitData()
		{
			// A null array returns before anything is cleared, so rows from an earlier list stay
			// visible. Use itemClear to empty the view.
			if (PList == null) return;
			TrackView.AllLine = 0;
			TrackView.items.Clear();
			for (int i = 0; i < PList.Length; i++)
			{
				int line = TrackView.items.Add(new MnListView.MNListItem());
				// Row data is the 0-based index into PList, so PList[data] gives the row's name.
				TrackView.items[line].data = i;
				TrackView.items[line].subitems.Add(new MnListView.MNLD_Image(iconFringe[(int)icon.iconFolder],
																				  iconFringe[(int)icon.iconFolderS],
																				  iconFringe[(int)icon.iconFolderS]));
				String track = PList[i];
				TrackView.items[line].subitems.Add(new MnListView.MNLD_String(track, null));
			}
			TrackView.Invalidate();		// リスト が更新されたら更新命令
		}
		/// <summary>
		/// Keeps PList and does not call Invalidate. A later InitData rebuilds the same rows.
		/// </summary>
		public void itemClear()
		{
			TrackView.AllLine = 0;
			TrackView.items.Clear();
		}
	
		public string[] Listitem
		{
			get { return PList; }
			// Every assignment rebuilds the view, even when the same array is assigned again.
			set
			{ 
				PList = value;
				InitData();
			}
		}
	}

 
}
