/*
 * Fills a three-column MnListView with one row per CD track and keeps the playing-track highlight
 * in step with the disc state held by a CDRipVirtual. The constructor sets the list colors and a
 * small font, then builds the column layout. InitData clears and refills the rows, and it runs
 * again each time CurFringe is assigned, so the third column can switch between time, artist and
 * genre. ResetStatus and GetPlayTrackNo compare Disc.Tracks.CurrentTrack with the rows already
 * built, so they depend on InitData having run for the current disc.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using NordaLio.MusicServer.Appli.NorvoLio.Common;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl;
using NordaLio.MusicServer.Appli.NorvoLio.Resource;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib;
using NordaLio.MusicServer.Appli.NorvoLio.PanelCommon;
using NordaLio.MusicServer.Appli.NorvoLio.CDRip;
using NordaLio.MusicServer.Library.McVirtualMan;

namespace NordaLio.MusicServer.Appli.NorvoLio.CDRip
{
	public class CDRipCDataE
	{
		/// <summary>
		/// Column widths, indexed by ListColumnID; MakeColumn reads entries 0 to 2, one for each
		/// column it adds.
		/// </summary>
		public static int[] col_w = {25,240,77};
		MnListView TrackView = null;
		CDRipVirtual CDRipV = null;
		Font SmallFont = null;
		
		private struct LineData
		{
			public int slotNo;
			public int posNo;
			public LineData(int s,int p)
			{
				slotNo = s;
				posNo = p;
			}
		};

		/// <summary>
		/// Position of each column in col_w and in a row's subitems; NUM equals the column count,
		/// three.
		/// </summary>
		public enum ListColumnID : int
		{
			TRACKNO=0,
			TRACKNAME,
			FRINGE,
			NUM
		};

		public CDRipCDataE(MnListView list,CDRipVirtual ripv)
		{
			TrackView = list;
			CDRipV = ripv;
			TrackView.colors[(int)MnListView.ColSetID.NORMAL] = ColDef.PANEL_DOWNBACK;
			TrackView.colors[(int)MnListView.ColSetID.SELECT] = ColDef.SELECT_YELLOW;
			TrackView.colors[(int)MnListView.ColSetID.STATUS1] = ColDef.SELECT_YELLOW;

			FontFamily font=new FontFamily("Arial");
			SmallFont = new Font(font, (float)12 , FontStyle.Regular, GraphicsUnit.Pixel);
	
			// Runs after SmallFont is created because the first column takes that font.
			this.MakeColumn();
		}
		private void MakeColumn()
		{
			// Clearing first means a repeated call replaces the layout instead of appending three
			// more columns.
			if(TrackView.columns.Count > 0)
			{
				TrackView.columns.Clear();
			}

			//カラムパターン
			Color[][] col_color0 = {
									   new Color[]{Color.Transparent,ColDef.PANEL_STRING_GRAY},
									   new Color[]{Color.Transparent,ColDef.PANEL_STRING_GRAY},
									   new Color[]{Color.Transparent,ColDef.PANEL_STRING_GRAY},
									   new Color[]{Color.Transparent,ColDef.PANEL_STRING_GRAY},
									   new Color[]{Color.Transparent,ColDef.PANEL_STRING_GRAY},
									   new Color[]{Color.Transparent,ColDef.PANEL_STRING_GRAY}
								   };
			// Each inner array is a background and text color pair for one of the six row states
			// in col.colors. The first pattern keeps gray text on a transparent background in
			// every state, while this one changes by state, so index 1 uses the selection colors.
			Color[][] col_color1 = {
									   new Color[]{Color.Transparent,ColDef.STRING_BLACK},
									   new Color[]{ColDef.LIST_SEL_BACK,ColDef.LIST_SEL_STRING},
									   new Color[]{ColDef.LIST_DSEL_BACK,ColDef.LIST_DSEL_STRING},
									   new Color[]{ColDef.LIST_PLAY_BACK,ColDef.LIST_PLAY_STRING},
									   new Color[]{Color.Transparent,ColDef.LIST_REC_STRING},
									   new Color[]{ColDef.LIST_REC_BACK,ColDef.LIST_REC_STRING}
								   };
			//カラム
			MnListView.MNColumn col;

			//背景あり項目
			col = new MnListView.MNColumn(col_w[(int)ListColumnID.TRACKNO]);
			col = new MnListView.MNColumn(col_w[(int)ListColumnID.TRACKNO]);
			col.colors[0].AddRange(col_color0[0]);
			col.colors[1].AddRange(col_color0[1]);
			col.colors[2].AddRange(col_color0[2]);
			col.colors[3].AddRange(col_color0[3]);
			col.colors[4].AddRange(col_color0[4]);
			col.colors[5].AddRange(col_color0[5]);
			col.h_Alignment = MnListView.SubItem_Alignment.Far;
			col.ColumFont = SmallFont;
			TrackView.columns.Add(col);

			//項目なし
			col = new MnListView.MNColumn(col_w[(int)ListColumnID.TRACKNAME]);
			col.attribute[1] = true;
			col.colors[0].AddRange(col_color1[0]);
			col.colors[1].AddRange(col_color1[1]);
			col.colors[2].AddRange(col_color1[2]);
			col.colors[3].AddRange(col_color1[3]);
			col.colors[4].AddRange(col_color1[4]);
			col.colors[5].AddRange(col_color1[5]);
			col.attribute[2] = true;
			col.LeftMargin=3;
			TrackView.columns.Add(col);

			//項目なし
			col = new MnListView.MNColumn(col_w[(int)ListColumnID.FRINGE]);
			col.colors[0].AddRange(col_color1[0]);
			col.colors[1].AddRange(col_color1[1]);
			col.colors[2].AddRange(col_color1[2]);
			col.colors[3].AddRange(col_color1[3]);
			col.colors[4].AddRange(col_color1[4]);
			col.colors[5].AddRange(col_color1[5]);
			col.attribute[2] = true;
			TrackView.columns.Add(col);
		}

		//! 外部データをメンバーにセット
		public void InitData()
		{
			// Because the rows are cleared first, a null disc or track list leaves an empty list
			// rather than stale rows.
			TrackView.AllLine = 0;
			TrackView.items.Clear();

			if(CDRipV.Disc == null || CDRipV.Tracks == null) return;

			// The row count follows Disc.TrackCount, so Tracks must hold at least that many
			// entries.
			int count		 = CDRipV.Disc.TrackCount;
			String name;

			for(int i = 0; i < count ; i++)//TRACK情報を取得
			{
				CDTrack tr = CDRipV.Tracks[i];

				//リストクラスのアイテムを生成
				int idx = TrackView.items.Add(new MnListView.MNListItem());
				// Stores the zero-based track index on the row; the first column shows i+1, so
				// index 0 appears as 1.
				TrackView.items[idx].data = i;

				//リストクラスのサブアイテムを生成
				int k = i+1;
				TrackView.items[idx].subitems.Add(new MnListView.MNLD_String(k.ToString(), null));

				name = tr.Title1;
				TrackView.items[idx].subitems.Add(new MnListView.MNLD_String(name, null));

				// Any CurFringe other than Time or Artist falls through to genre.
				if(CurFringe == CDRipCDPanel.Fringe.Time) name = CDRipV.GetTimeString(i);
				else if(CurFringe == CDRipCDPanel.Fringe.Artist) name = tr.Artist1 ;
				else name = tr.Genre;

				TrackView.items[idx].subitems.Add(new MnListView.MNLD_String(name, null));

				// The highlight bit for item i is set on line i+1, so lines are counted from one
				// here; ResetStatus uses the same offset.
				if (CDRipV.Disc.Tracks.CurrentTrack == i ) 
				{
					TrackView.SetLineStatus(i+1, MnListView.MaskStatus2 ,true);
				}
			}
		}

		/// <summary>
		/// Clears the status bit on every row, sets it again only on the row matching CurrentTrack,
		/// then repaints. If CurrentTrack lies outside the rows, no row stays marked.
		/// </summary>
		public void ResetStatus()
		{
			for(int i=0; i < TrackView.items.Count; i++)//STATUS属性のリセット
			{
				TrackView.SetLineStatus(i+1, MnListView.MaskStatus2 ,false);
				if (CDRipV.Disc.Tracks.CurrentTrack == i ) 
				{
					TrackView.SetLineStatus(i+1, MnListView.MaskStatus2 ,true);
				}
			}

			TrackView.Invalidate();
		}

		/// <summary>
		/// Returns CurrentTrack when it names an existing row and -1 otherwise. With 10 rows,
		/// CurrentTrack 3 gives 3 and CurrentTrack 12 gives -1.
		/// </summary>
		public int GetPlayTrackNo()
		{
			int trackno = -1;
			
			for(int i=0; i < TrackView.items.Count; i++)
			{
				if (CDRipV.Disc.Tracks.CurrentTrack == i ) 
				{
					trackno = i;
					break;
				}
			}

			return trackno;
		}

		/// <summary>
		/// Assigning rebuilds every row through InitData, even when the value has not changed.
		/// </summary>
		public CDRipCDPanel.Fringe CurFringe
		{
			get { return curFringe;}
			set 
			{ 
				curFringe = value;
				InitData();
			}
		}
		private CDRipCDPanel.Fringe curFringe;

		public Font smallFont
		{
			get { return SmallFont;}
		}
	}
}
