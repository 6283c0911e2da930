/*
 * Shows the CDDB match candidates of one disc in a single-select MnListView. A constructor stores
 * the list view and either a CDDisc or a Disc, sets the view colors and builds three columns
 * through MakeColumn. InitData then reloads the rows, one per matched entry, asking whichever disc
 * object was given for the match count and for each match's text.
 */
using NordaLio.MusicServer.Library.McVirtualMan;
using NordaLio.MusicServer.Appli.NorvoLio.MusicLib;
using System.Drawing;
using NordaLio.MusicServer.Appli.NorvoLio.Common;
using NordaLio.MusicServer.Appli.NorvoLio.Resource;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl;

namespace NordaLio.MusicServer.Appli.NorvoLio.Dialog
{
	/// <summary>
	/// CDDBSelData の概要の説明です。
	/// </summary>
	public class CDDBSelData
	{

		private MnListView TrackView;
		/// <summary>
		/// Each constructor sets one of PCDisc and PDisc and nulls the other; InitData uses PCDisc
		/// whenever it is non-null and otherwise PDisc.
		/// </summary>
		private CDDisc PCDisc;
		private Disc   PDisc;

		/// <summary>
		/// Width per column, indexed by ListColumnID; MakeColumn reads entries 0 to 2, one for each
		/// column it adds.
		/// </summary>
		public int[]	col_w	= new int[]{142,146,80};//AlbumList列幅定義

		public enum ListColumnID
		{
			ALBUMNAME	= 0,
			TRACKNAME	= 1,
			LANGUAGE    = 2,
			NUM			= 3,
		}

		private struct LineData
		{
			public int slotNo;
			public int posNo;
			public LineData(int s,int p){slotNo=s;posNo=p;}
		}

		/// <summary>
		/// CDDBSelData コンストラクタ
		/// </summary>
		public CDDBSelData(MnListView list, CDDisc discobj)
		{
			TrackView = list;
			
			//トラックデータの格納
			
			PCDisc = discobj;
			PDisc  = null;

			TrackView.colors[0]	= ColDef.PANEL_DOWNBACK;
			TrackView.colors[1]	= ColDef.SELECT_YELLOW;
			TrackView.colors[2]	= ColDef.SELECT_YELLOW;
			MakeColumn();
			TrackView.SelectOneF = true;
		}

		public CDDBSelData(MnListView list, Disc discobj)
		{
			TrackView = list;
			
			//トラックデータの格納
			
			PCDisc = null;
			PDisc  = discobj;

			TrackView.colors[0]	= ColDef.PANEL_DOWNBACK;
			TrackView.colors[1]	= ColDef.SELECT_YELLOW;
			TrackView.colors[2]	= ColDef.SELECT_YELLOW;
			MakeColumn();
			TrackView.SelectOneF = true;
		}

		private void MakeColumn()
		{
			// Clearing first lets MakeColumn run again without appending a second set of columns.
			if(TrackView.columns.Count>0)
				TrackView.columns.Clear();

			// Each inner array is the background and string color for one color slot of a column;
			// col_DB differs from col_off only in the slot 0 background, and only the middle
			// column uses it.
			Color [][] col_off = new Color[][]{
				new Color[]{ColDef.PANEL_TOPBACK,ColDef.STRING_BLACK},
				new Color[]{ColDef.LIST_SEL_BACK,ColDef.LIST_SEL_STRING},
				new Color[]{ColDef.LIST_DSEL_BACK,ColDef.LIST_DSEL_STRING}};
			Color [][] col_DB = new Color[][]{
				new Color[]{ColDef.DLG_BACK_NAVY,ColDef.STRING_BLACK},
				new Color[]{ColDef.LIST_SEL_BACK,ColDef.LIST_SEL_STRING},
				new Color[]{ColDef.LIST_DSEL_BACK,ColDef.LIST_DSEL_STRING}};
				
			MnListView.MNColumn col;

			col = new MnListView.MNColumn(col_w[(int)ListColumnID.ALBUMNAME]);
			col = new MnListView.MNColumn(col_w[(int)ListColumnID.ALBUMNAME]);
			col.colors[0].AddRange(col_off[0]);
			col.colors[1].AddRange(col_off[1]);
			col.colors[2].AddRange(col_off[2]);
			col.attribute[2]=true;
			TrackView.columns.Add(col);
			col = new MnListView.MNColumn(col_w[(int)ListColumnID.TRACKNAME]);
			col.colors[0].AddRange(col_DB[0]);
			col.colors[1].AddRange(col_DB[1]);
			col.colors[2].AddRange(col_DB[2]);
			col.attribute[2]=true;
			TrackView.columns.Add(col);
			col = new MnListView.MNColumn(col_w[(int)ListColumnID.LANGUAGE]);
			col.colors[0].AddRange(col_off[0]);
			col.colors[1].AddRange(col_off[1]);
			col.colors[2].AddRange(col_off[2]);
			col.attribute[2]=true;
			TrackView.columns.Add(col);
		}

		public void InitData()
		{
			// Resetting the rows first means repeated calls replace the list instead of adding to
			// it.
			TrackView.AllLine = 0;
			TrackView.items.Clear();
			int num;

			if(PCDisc != null)
			  num = PCDisc.GetCDDBMatchedNum();
			else
			  num = PDisc.GetCDDBMatchedNum();

			for(int j=0;j<num; j++)
			{
				string album_name, artist_name, disc_year, conv_lang;

				if(PCDisc != null)
				  PCDisc.GetCDDBMatchedDiscInfo(j, out album_name, out artist_name, out disc_year, out conv_lang);
				else
                  PDisc.GetCDDBMatchedDiscInfo(j, out album_name, out artist_name, out disc_year, out conv_lang);

				int i = TrackView.items.Add(new MnListView.MNListItem());
				// The match index j is kept as row data so a selected row can be mapped back to
				// the index passed to GetCDDBMatchedDiscInfo.
				TrackView.items[i].data = j;
				TrackView.items[i].subitems.Add(new MnListView.MNLD_String(album_name));
				// The middle column, declared as TRACKNAME, receives artist_name, and the third
				// column receives conv_lang.
				TrackView.items[i].subitems.Add(new MnListView.MNLD_String(artist_name));
				TrackView.items[i].subitems.Add(new MnListView.MNLD_String(conv_lang));
			}

		}
	}
}
