/*
 * Fills an MnListView with a two-column list of tracks, number and title, taken from
 * CurrentTracks. The constructor sets the list colours and builds the columns, and InitData
 * rebuilds the rows. Because InitData does nothing while either the library object or the track
 * collection is null, CurrentTracks must be set before the list can show anything. Setting
 * TitleSortAscend replaces CurrentTracks with a title-sorted collection and refills the list.
 */
using System.Drawing;
using NordaLio.MusicServer.Appli.NorvoLio.Common;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib;
using NordaLio.MusicServer.Appli.NorvoLio.MusicLib;
using NordaLio.MusicServer.Library.McVirtualMan;

namespace NordaLio.MusicServer.Appli.NorvoLio.Dialog
{
	public class DownList
	{
		private MnListView TrackView;
		struct LineData
		{
			public int slotNo;
			public int posNo;
			public LineData(int s, int p)
			{
				slotNo = s;
				posNo = p;
			}
		}

		public enum ListColumnID
		{
			TRACKNO,
			TRACKNAME,
			NUM,

		}


		/// <summary>
		/// Column widths indexed by ListColumnID: TRACKNO (0) is 30 px and TRACKNAME (1) is 240 px.
		/// </summary>
		public int[] col_w = { 30, 240 };
	
		private MLibVirtual MLibV;

		public DownList(MnListView list, MLibVirtual mvir)
		{
			TrackView = list;
			MLibV = mvir;
			TrackView.colors[(int)MnListView.ColSetID.NORMAL] = ColDef.PANEL_DOWNBACK;
			TrackView.colors[(int)MnListView.ColSetID.SELECT] = ColDef.SELECT_YELLOW;
			TrackView.colors[(int)MnListView.ColSetID.STATUS1] = ColDef.SELECT_YELLOW;

			MakeColumn();
		}
		public TrackCollection CurrentTracks
		{
			get { return currentTracks; }
			set { currentTracks = value; }
		}
		/// <summary>
		/// Clears any existing columns first, so calling this again does not duplicate them.
		/// </summary>
		private void MakeColumn()
		{
			if (TrackView.columns.Count > 0)
			{
				TrackView.columns.Clear();
			}
			// Each row is a colour pair, by its constant names a background and then a text
			// colour. Rows 0 to 5 go to the column's colour sets with the same index.
			Color[][] t1_col = new Color[][]
				{new Color[]{Color.Transparent, ColDef.PANEL_STRING_GRAY},
				 new Color[]{Color.Transparent, ColDef.PANEL_STRING_GRAY},
				 new Color[]{Color.Transparent, ColDef.PANEL_STRING_GRAY},
				 new Color[]{Color.Transparent, ColDef.PANEL_STRING_GRAY},
				 new Color[]{Color.Transparent, ColDef.PANEL_STRING_GRAY},
				 new Color[]{Color.Transparent, ColDef.PANEL_STRING_GRAY},
				 new Color[]{Color.Transparent,ColDef.PANEL_STRING_GRAY2}
				};
			Color[][] t2_col = new Color[][]
				{new Color[]{Color.Transparent, ColDef.STRING_BLACK},
				 new Color[]{ColDef.LIST_SEL_BACK, ColDef.LIST_SEL_STRING},
				 new Color[]{ColDef.LIST_DSEL_BACK,ColDef.LIST_DSEL_STRING},
				 new Color[]{ColDef.LIST_PLAY_BACK,ColDef.LIST_PLAY_STRING},
				 new Color[]{Color.Transparent,ColDef.LIST_REC_STRING},
				 new Color[]{ColDef.LIST_REC_BACK,ColDef.LIST_REC_STRING},
				 new Color[]{Color.Transparent,ColDef.PANEL_STRING_GRAY2}
				};
			MnListView.MNColumn mnc;


			//No
			mnc = new MnListView.MNColumn(col_w[(int)ListColumnID.TRACKNO]);
			mnc = new MnListView.MNColumn(col_w[(int)ListColumnID.TRACKNO]);
			mnc.colors[0].AddRange(t1_col[0]);
			mnc.colors[1].AddRange(t1_col[1]);
			mnc.colors[2].AddRange(t1_col[2]);
			mnc.colors[3].AddRange(t1_col[3]);
			mnc.colors[4].AddRange(t1_col[4]);
			mnc.colors[5].AddRange(t1_col[5]);
			mnc.h_Alignment = MnListView.SubItem_Alignment.Far;
			TrackView.columns.Add(mnc);
			//Track Name
			mnc = new MnListView.MNColumn(col_w[(int)ListColumnID.TRACKNAME]);
			mnc.colors[0].AddRange(t2_col[0]);
			mnc.colors[1].AddRange(t2_col[1]);
			mnc.colors[2].AddRange(t2_col[2]);
			mnc.colors[3].AddRange(t2_col[3]);
			mnc.colors[4].AddRange(t2_col[4]);
			mnc.colors[5].AddRange(t2_col[5]);
			mnc.attribute[2] = true;
			TrackView.columns.Add(mnc);
		}

		private TrackCollection currentTracks = null;
		
		/// <summary>
		/// Each row's data holds the track's zero-based index into CurrentTracks, while the visible
		/// number is one-based, so track index 0 shows as "1". An early return leaves the current
		/// rows untouched.
		/// </summary>
		public void InitData()
		{
			if (MLibV == null || CurrentTracks == null)
			{
				return;
			}

			TrackView.AllLine = 0;

			TrackView.items.Clear();

			int length = CurrentTracks.Count;
			for (int i = 0; i < length; i++)
			{
				int nLine = TrackView.items.Add(new MnListView.MNListItem());
				TrackView.items[nLine].data = i;
				//no
				TrackView.items[nLine].subitems.Add(new MnListView.MNLD_String((i + 1).ToString(), null));
				//タイトル
				string title = CurrentTracks[i].Title1;
				TrackView.items[nLine].subitems.Add(new MnListView.MNLD_String(title, null));

			}

		}
 		/// <summary>
 		/// Write-only property: the assigned value is passed to the title sort operation. The
 		/// sorted collection replaces CurrentTracks, and the list is then rebuilt from it, so row
 		/// data indexes refer to the new order.
 		/// </summary>
 		public bool TitleSortAscend
 		{
			set
			{
                                if (CurrentTracks != null)
                                {
                                    SortOperation s1 = new SortOperation(Property.Title1, value);
                                   
                                    CurrentTracks = (TrackCollection)CurrentTracks.GetFilterCollection(null, s1);

                                    InitData();
                                }

			}
		}


	}
}
