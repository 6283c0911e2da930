/*
 * Fills a track list view with one row per track of the disc held by a CDRipVirtual object. Each
 * row shows a one-based number, the track title and a third "fringe" column whose content follows
 * the chosen Fringe mode. The constructor sets the list colors, cuts three small icons from a
 * resource image and builds the three columns. InitData then clears and refills the rows, and
 * setting CurFringe rebuilds every row. ResetStatus and GetPlayTrackNo only compare row indexes
 * with the disc's CurrentTrack, to mark or report the row being played.
 */
using System.Drawing;
using System.Drawing.Text;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl;
using NordaLio.MusicServer.Appli.NorvoLio.Common;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib;
using NordaLio.MusicServer.Appli.NorvoLio.Resource;
using NordaLio.MusicServer.Library.McVirtualMan;

namespace NordaLio.MusicServer.Appli.NorvoLio.CDRip
{
	/// <summary>
	/// Change data class for CDRip
	/// </summary>
	public class CDRipCData
	{
		#region 列情報定義
		
		/// <summary>
		/// Pixel widths of the three columns, indexed by ListColumnID; MakeColumn reads one entry
		/// per column, so a new column also needs a width here.
		/// </summary>
		public static int[] col_w = { 25, 240, 77 };
		#endregion
		/// <summary>
		/// Column order in the list view; NUM equals the column count, 3.
		/// </summary>
		public enum ListColumnID
		{
			TRACKNO	= 0,				// Track No.
			TRACKNAME	,				// Track nmae
			FRINGE	,
			NUM
		}

		private struct LineData
		{
			public int slotNo;
			public int posNo;

			public LineData(int s, int p)
			{
				slotNo = s;
				posNo = p;
			}


		}

		#region メンバ変数
		//ListViewのパーツ
		private MnListView TrackView;
		private CDRipVirtual CDRipV;
		private Image[] onpuIcons;

		private Font SmallFont;
		private CDRipCDPanel.Fringe curFringe;
		#endregion
		#region コンスト

		public CDRipCData(MnListView list, CDRipVirtual ripv)
		{
			TrackView = list;
			CDRipV = ripv;
			Image img = MnResource.GetPicture("icon_png");
			onpuIcons = new Image[3];

			//新リソース
			onpuIcons[0] = CMNImageNode.CreateClipImage(img,168,82,12,12);// 黒音符2
			onpuIcons[1] = CMNImageNode.CreateClipImage(img,168,69,12,12);// 黄音符
			onpuIcons[2] = CMNImageNode.CreateClipImage(img,168,56,12,12);// 緑音符

			TrackView.colors[(int)MnListView.ColSetID.NORMAL] = ColDef.PANEL_DOWNBACK;
			TrackView.colors[(int)MnListView.ColSetID.SELECT] = ColDef.SELECT_YELLOW;
			TrackView.colors[(int)MnListView.ColSetID.STATUS1] = ColDef.SELECT_YELLOW;
			// Created before MakeColumn runs, because the track number column takes this font.
			SmallFont = new Font("Arial", 12, FontStyle.Regular, GraphicsUnit.Pixel);

			MakeColumn();
		}

		#endregion
		#region プロパティ
		#endregion
		#region メソッド

		private void MakeColumn()
		{
			// Clearing first keeps a second call from adding the three columns again.
			if(this.TrackView.columns.Count > 0)
				this.TrackView.columns.Clear();
            
			// Six color pairs, one for each of a column's color slots 0 to 5; every pair here is
			// transparent with gray text, so the number column looks the same in every row state.
			Color[][] col_Flatcolor =
				{	//AliceBlue
					new Color[]{ Color.Transparent , ColDef.PANEL_STRING_GRAY},
					//VAlice
					new Color[]{ Color.Transparent , ColDef.PANEL_STRING_GRAY},
					//NoVAlice
					new Color[]{ Color.Transparent , ColDef.PANEL_STRING_GRAY},
					//SelectWhite
					new Color[]{ Color.Transparent , ColDef.PANEL_STRING_GRAY},
					//PlayBlue
					new Color[]{ Color.Transparent , ColDef.PANEL_STRING_GRAY},
					//BlackYellow
					new Color[]{ Color.Transparent , ColDef.PANEL_STRING_GRAY}

				};

			// Palette for the title and fringe columns, where the pairs differ so that rows in
			// different states get different colors.
			Color[][] col_color =
				{	//AliceBlue
					new Color[]{ Color.Transparent , ColDef.STRING_BLACK},
					//VAlice
					new Color[]{ ColDef.LIST_SEL_BACK , ColDef.LIST_SEL_STRING},
					//NoVAlice
					new Color[]{ ColDef.LIST_DSEL_BACK , ColDef.LIST_DSEL_STRING},
					//SelectWhite
					new Color[]{ ColDef.LIST_PLAY_BACK , ColDef.LIST_PLAY_STRING},
					//PlayBlue
					new Color[]{ Color.Transparent , ColDef.LIST_REC_STRING},
					//BlackYellow
					new Color[]{ ColDef.LIST_REC_BACK , ColDef.LIST_REC_STRING}

				};

			MnListView.MNColumn col;
			col = new MnListView.MNColumn(col_w[(int)ListColumnID.TRACKNO]);
			col.colors[0].AddRange(col_Flatcolor[0]);
			col.colors[1].AddRange(col_Flatcolor[1]);
			col.colors[2].AddRange(col_Flatcolor[2]);
			col.colors[3].AddRange(col_Flatcolor[3]);
			col.colors[4].AddRange(col_Flatcolor[4]);
			col.colors[5].AddRange(col_Flatcolor[5]);
			// Track numbers are aligned to the far side of their cell.
			col.h_Alignment = MnListView.SubItem_Alignment.Far;
			col.ColumFont = SmallFont;
			this.TrackView.columns.Add(col);
			//track name
			col = new MnListView.MNColumn(col_w[(int)ListColumnID.TRACKNAME]);
			col.attribute[1] = true;
			col.colors[0].AddRange(col_color[0]);
			col.colors[1].AddRange(col_color[1]);
			col.colors[2].AddRange(col_color[2]);
			col.colors[3].AddRange(col_color[3]);
			col.colors[4].AddRange(col_color[4]);
			col.colors[5].AddRange(col_color[5]);
			col.attribute[2] = true;
			col.LeftMargin = 3;
			this.TrackView.columns.Add(col);
			//fringe
			col = new MnListView.MNColumn(col_w[(int)ListColumnID.FRINGE]);
			col.colors[0].AddRange(col_color[0]);
			col.colors[1].AddRange(col_color[1]);
			col.colors[2].AddRange(col_color[2]);
			col.colors[3].AddRange(col_color[3]);
			col.colors[4].AddRange(col_color[4]);
			col.colors[5].AddRange(col_color[5]);
			col.attribute[2] = true;
			this.TrackView.columns.Add(col);
		}

		public void InitData()
		{
			// The line count and rows are reset before the null check, so when no disc or track
			// data exists the list is left empty.
			TrackView.AllLine = 0;
			TrackView.items.Clear();

			//表示すべきデータがないとき
			if (CDRipV.Disc == null || CDRipV.Tracks == null)
			{
				return;
			}


			string Str;
			// The number of rows follows Disc.TrackCount, and Tracks is indexed with the same i.
			int trackNum = CDRipV.Disc.TrackCount;
			for (int i = 0; i < trackNum; i++)
			{
				CDTrack track =  CDRipV.Tracks[i];

				int index = TrackView.items.Add(new MnListView.MNListItem());
				// Row data keeps the zero-based track index, while the shown number is i + 1, so
				// track 0 shows as 1.
				TrackView.items[index].data = i;
				int line = i + 1;
				TrackView.items[index].subitems.Add(new MnListView.MNLD_String(line.ToString(), null));	//num

				Str = track.Title1; 
				TrackView.items[index].subitems.Add(new MnListView.MNLD_String(Str, null));	//trackname

				// Third column: Time gives CDRipV.GetTimeString(i), Artist gives Artist1, and any
				// other mode falls back to Genre.
				if (CurFringe == CDRipCDPanel.Fringe.Time)
				{
					Str = CDRipV.GetTimeString(i);

				}
				else if (CurFringe == CDRipCDPanel.Fringe.Artist)
				{
					Str = track.Artist1; 

				}
				else
				{
					Str = track.Genre;
	
				}
				TrackView.items[index].subitems.Add(new MnListView.MNLD_String(Str, null));	//fringe




				if (CDRipV.Disc.Tracks.CurrentTrack == i)
				{
					// SetLineStatus takes one-based line numbers, so row index i is line i + 1.
					TrackView.SetLineStatus(i + 1, MnListView.MaskStatus2, true);
				}
			}

		}

		/// <summary>
		/// Playerの状況をトラックリストに反映させる
		/// </summary>
		public void ResetStatus()
		{
			// Clears MaskStatus2 on every line, then sets it again only on the line whose index
			// equals CurrentTrack, and Invalidate repaints the list; Disc must be set, since it is
			// read for each row.
			for (int i = 0; i < TrackView.items.Count; i++)
			{
				TrackView.SetLineStatus(i + 1, MnListView.MaskStatus2, false);
				if (CDRipV.Disc.Tracks.CurrentTrack == i)
				{
					TrackView.SetLineStatus(i + 1, MnListView.MaskStatus2, true);
				}
			}
			TrackView.Invalidate();
		}

		/// <summary>
		/// 再生中のトラックナンバーを返す
		/// </summary>
		/// <returns></returns>
		public int GetPlayTrackNo()
		{
			// Returns CurrentTrack when it lies between 0 and the row count minus one, else -1;
			// with 5 rows and CurrentTrack 7 the result is -1.
			int trackNo = -1;
			for (int i = 0; i < TrackView.items.Count; i++)
			{
				if (CDRipV.Disc.Tracks.CurrentTrack == i)
				{
					trackNo = i;
					break;
				}
			}

			return trackNo;

		}

		//曲名or曲長or *の切り替え
		public CDRipCDPanel.Fringe CurFringe
		{
			get
			{
				return this.curFringe;
			}
			set
			{
				// Assigning a mode rebuilds all rows at once, so the third column switches without
				// a separate InitData call.
				this.curFringe = value;
				InitData();
			}

		}

		#endregion


		/// <summary>
		/// Gives callers the same 12-pixel font that the number column uses.
		/// </summary>
		public System.Drawing.Font smallFont
		{
			get
			{
				return SmallFont;
			}
		}
	}
}
