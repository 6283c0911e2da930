/*
 * Fills a two-column property list view with label and value rows for one CD track. The
 * constructor takes over the given MnListView, sets its row colors and font, rebuilds its columns
 * and empties it. PropDataSet clears the list again and, for tracks, adds rows through
 * SetFringeData, which takes labels from resource keys and values from the ObjectCD.
 */
using NordaLio.MusicServer.Appli.NorvoLio.CDRip;
using NordaLio.MusicServer.Appli.NorvoLio.Common;
using NordaLio.MusicServer.Appli.NorvoLio.Resource;
using NordaLio.MusicServer.Appli.NorvoLio.Screen;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib;
using NordaLio.MusicServer.Library.McVirtualMan;
using System.Drawing;
using System.Collections.Generic;


namespace NordaLio.MusicServer.Appli.NorvoLio.CDRip
{
	/// <summary>
	/// Property list data.
	/// </summary>
	public class CDRipPropData
	{
		MnListView TrackView;
		//Column width.
		public int[] col_w = new int[2]{98,270};
		//Item count.
		public enum ListColumnID
		{
			//Property.
			PROPNAME = 0,
			PROPERTY,
			//.
			NUM
		}


		//Constractor
		public CDRipPropData(MnListView list)
		{
			TrackView = list;
			TrackView.colors[(int)MnListView.ColSetID.NORMAL] = Color.Transparent;
			TrackView.colors[(int)MnListView.ColSetID.SELECT] = ColDef.SELECT_YELLOW;
			TrackView.colors[(int)MnListView.ColSetID.STATUS1] = ColDef.SELECT_YELLOW;
			MakeColumn();

			// AllLine is reset together with the items so the view's line count agrees with the
			// now-empty list; InitData and PropDataSet repeat the same pair.
			this.TrackView.AllLine = 0;
			this.TrackView.items.Clear();

			this.TrackView.Font = new Font(new FontFamily("Arial"),12, FontStyle.Regular, GraphicsUnit.Pixel);
		}

		//Slot data.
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

		//Make columns.
		void MakeColumn()
		{
			// Clearing first means a list that already has columns still ends up with exactly the
			// two built here.
			if( TrackView.columns.Count > 0 )
			{
				TrackView.columns.Clear();
			}
			
			// Three color pairs are built although the enum names only two columns; each pair is
			// transparent then black and becomes one of the column's three color sets.
			Color[][] color = new Color[3][];
			color[(int)ListColumnID.PROPNAME] = new Color[2]{Color.Transparent, ColDef.DLG_Title_BLACK};
			color[(int)ListColumnID.PROPERTY] = new Color[2]{Color.Transparent, ColDef.DLG_Title_BLACK};
			color[2] = new Color[2]{Color.Transparent, ColDef.DLG_Title_BLACK};

			Color[][] colorSub;
			colorSub = new Color[3][];
			colorSub[(int)ListColumnID.PROPNAME] = new Color[2]{Color.Transparent, ColDef.DLG_Title_BLACK};
			colorSub[(int)ListColumnID.PROPERTY] = new Color[2]{Color.Transparent, ColDef.DLG_Title_BLACK};
			colorSub[2] = new Color[2]{Color.Transparent, ColDef.DLG_Title_BLACK};

			MnListView.MNColumn col;

			// Label column, 98 pixels wide and right-aligned so labels sit against the value
			// column.
			col = new MnListView.MNColumn(col_w[0]);
			col.colors[0].AddRange		(color[0]);
			col.colors[1].AddRange		(color[1]);
			col.colors[2].AddRange		(color[2]);
			col.h_Alignment = MnListView.SubItem_Alignment.Far;
			col.attribute[2] = true;	//Select SHOT mode.
			TrackView.columns.Add(col);


			col = new MnListView.MNColumn(col_w[1]);
			col.attribute[1] = false;		//not use
			col.colors[0].AddRange(colorSub[0]);
			col.colors[1].AddRange(colorSub[1]);
			col.colors[2].AddRange(colorSub[2]);
			col.attribute[2] = true;	//Select SHOT mode.
			col.LeftMargin = 9;
			TrackView.columns.Add(col);
		}

		/// <summary>
		///	Set the Ba list data.
		/// </summary>
		public void InitData()
		{
			this.TrackView.AllLine = 0;
			this.TrackView.items.Clear();
		}



		/// <summary>
		/// Set Ba list data.
		/// </summary>
		/// <param name="item">Track data.</param>
		public void PropDataSet(ObjectCD item, bool trackF)
		{
            this.TrackView.AllLine = 0;
            this.TrackView.items.Clear();
            // When trackF is false the list stays empty; when true it gets four rows: title,
            // artist, time, genre.
            if (trackF == true)
            {
                SetFringeData("Prop_TrackName", item.Title1);
                SetFringeData("Prop_ArtistName", item.Artist1);
                int seconds = item.Duration;
                // Duration is in seconds and is shown as padded minutes and seconds: 245 becomes
                // 04'05", and 6000 becomes 100'00" because the format only pads and never
                // truncates.
                string data = string.Format("{0:00}'{1:00}\"", seconds / 60, seconds % 60);
                SetFringeData("Prop_Time", data);
                SetFringeData("Prop_GenreName", item.Genre);
            }
		}


		//Add listview.
		void SetFringeData(string fringe, string data)
		{
            string tmp;
            int i=this.TrackView.items.Add(new MnListView.MNListItem());
            // data is the count after the add, which makes it the 1-based row number: the first
            // row gets 1.
            this.TrackView.items[i].data = this.TrackView.items.Count;
			tmp = MnResource.GetString(fringe);
			this.TrackView.items[i].subitems.Add(new MnListView.MNLD_String(tmp, null));
			this.TrackView.items[i].subitems.Add(new MnListView.MNLD_String(data, null));
		}

	}
}
