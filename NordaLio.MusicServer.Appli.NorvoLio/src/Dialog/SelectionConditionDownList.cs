/*
 * Data List Dialog.cs
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

using NordaLio.MusicServer.Library.McVirtualMan;
using NordaLio.MusicServer.Appli.NorvoLio.Common;
using NordaLio.MusicServer.Appli.NorvoLio.Resource;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib;
using NordaLio.MusicServer.Appli.NorvoLio.MusicLib;

namespace NordaLio.MusicServer.Appli.NorvoLio.Dialog
{
	#region 種別ダイアログ表示
	/// <summary>
	/// NEW リリース曲を表示するためのDisplayArrayクラス
	/// </summary>
	public class SelectionConditionDownList
	{
		/// <summary>
		/// Column indices in the order MakeColumn adds the columns: TRACKNO = 0, TRACKNAME = 1,
		/// FRINGE = 2. NUM follows the last column, so it equals the column count, 3.
		/// </summary>
		public enum ListColumnID
		{
			TRACKNO = 0,
			TRACKNAME,
			FRINGE,
			NUM
		}
		/// <summary>
		/// Default pixel widths indexed by ListColumnID: 28, 250 and 100. The array is static, so
		/// every instance shares it, and Calc_TRACKNOs_width treats entry 0 as the minimum width of
		/// the number column.
		/// </summary>
		public static int[] col_w = { 28, 250, 100 };

		/// <summary>
		/// Pairs a slot number with a position number.
		/// </summary>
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

		/// <summary>
		/// List control supplied by the caller; the constructor overwrites its colours and columns,
		/// and InitData replaces its items.
		/// </summary>
		MnListView TrackView;

		/// <summary>
		/// Library object that formats durations for the third column and receives the collection
		/// again after each sort.
		/// </summary>
		MLibVirtual MLibV;
		/// <summary>
		/// 12-pixel Arial font, set on the number column and used to measure its digits.
		/// </summary>
		Font SmallFont;

		/// <summary>
		/// Tracks to display; while this is null, InitData returns without touching the view.
		/// </summary>
		TrackCollection currentTracks = null;
		/// <summary>
		/// Property shown in the third column; it starts at the enum's default value until
		/// CurFringe is assigned.
		/// </summary>
		Property curFringe;

		/// <summary>
		/// SmallFont must exist before MakeColumn runs, because the number column is given that
		/// font.
		/// </summary>
		public SelectionConditionDownList(MnListView list, MLibVirtual mvir)
		{
			TrackView = list;
			MLibV = mvir;
			TrackView.colors[(int)MnListView.ColSetID.NORMAL] = ColDef.PANEL_DOWNBACK;
			TrackView.colors[(int)MnListView.ColSetID.SELECT] = ColDef.SELECT_YELLOW;
			TrackView.colors[(int)MnListView.ColSetID.STATUS1] = ColDef.SELECT_YELLOW;
			FontFamily ff = new FontFamily("Arial");
			SmallFont = new Font(ff, 12, FontStyle.Regular, GraphicsUnit.Pixel);

			MakeColumn();
		}

		//コラム作成
		private void MakeColumn()
		{
			// Clearing first means a second call rebuilds the three columns instead of appending
			// three more.
			if (TrackView.columns.Count > 0)
			{
				TrackView.columns.Clear();
			}

			// 有効アイテムの文字色は定義済み 0,1,2
			Color[][] c_array = new Color[][]{
								new Color[]{	//[(int)MnListView.MaskListPanel]
													Color.Transparent,
													ColDef.PANEL_STRING_GRAY
												 },
								new Color[]{	//[(int)MnListView.MaskSelect]
													Color.Transparent,
													ColDef.PANEL_STRING_GRAY
												},
								new Color[]{	 //[(int)MnListView.MaskStatus2]
													Color.Transparent,
													ColDef.PANEL_STRING_GRAY
												 },
								new Color[]{	//[(int)MnListView.MaskFocus]
													Color.Transparent,
													ColDef.PANEL_STRING_GRAY
												},
								new Color[]{	//[(int)MnListView.MaskStatus1]
													Color.Transparent,
													ColDef.PANEL_STRING_GRAY
												 },			
								new Color[]{	//[(int)MnListView.MaskDisable]
													Color.Transparent,
													ColDef.PANEL_STRING_GRAY
												 },
			};


			// Background/text pairs for the name and fringe columns, one pair per row state; they
			// follow the highlight states, while c_array keeps the number column transparent on
			// gray in every state.
			Color[][] c2_array = new Color[][]{
								new Color[]{	//[(int)MnListView.MaskListPanel]
													Color.Transparent,
													ColDef.STRING_BLACK
												 },
								new Color[]{	//[(int)MnListView.MaskSelect]
													ColDef.LIST_SEL_BACK,
													ColDef.LIST_SEL_STRING
												},
								new Color[]{	//[(int)MnListView.MaskStatus2]
													ColDef.LIST_DSEL_BACK,
													ColDef.LIST_DSEL_STRING
												},
								new Color[]{	//[(int)MnListView.MaskFocus]
													ColDef.LIST_PLAY_BACK,
													ColDef.LIST_PLAY_STRING
												},
								new Color[]{	//[4]
													Color.Transparent,
													ColDef.LIST_REC_STRING
												},
								new Color[]{	//[5]
													ColDef.LIST_REC_BACK,
													ColDef.LIST_REC_STRING
												},
			};
			// Columns are added in ListColumnID order, so an enum value used as an index into
			// TrackView.columns finds the matching column.
			MnListView.MNColumn obj;
			// トラック番号
			obj = new MnListView.MNColumn(col_w[(int)ListColumnID.TRACKNO]);
			obj.colors[0].AddRange(c_array[0]);
			obj.colors[1].AddRange(c_array[1]);
			obj.colors[2].AddRange(c_array[2]);
			obj.colors[3].AddRange(c_array[3]);
			obj.colors[4].AddRange(c_array[4]);
			obj.colors[5].AddRange(c_array[5]);
			// Far alignment lines the numbers up at the column's trailing edge.
			obj.h_Alignment = MnListView.SubItem_Alignment.Far;
			obj.ColumFont = SmallFont;
			TrackView.columns.Add(obj);

			// トラック名
			obj = new MnListView.MNColumn(col_w[(int)ListColumnID.TRACKNAME]);

			obj.colors[0].AddRange(c2_array[0]);
			obj.colors[1].AddRange(c2_array[1]);
			obj.colors[2].AddRange(c2_array[2]);
			obj.colors[3].AddRange(c2_array[3]);
			obj.colors[4].AddRange(c2_array[4]);
			obj.colors[5].AddRange(c2_array[5]);
			obj.LeftMargin = 3;
			TrackView.columns.Add(obj);

			// フリンジ
			obj = new MnListView.MNColumn(col_w[(int)ListColumnID.FRINGE]);

			obj.colors[0].AddRange(c2_array[0]);
			obj.colors[1].AddRange(c2_array[1]);
			obj.colors[2].AddRange(c2_array[2]);
			obj.colors[3].AddRange(c2_array[3]);
			obj.colors[4].AddRange(c2_array[4]);
			obj.colors[5].AddRange(c2_array[5]);
			TrackView.columns.Add(obj);
		}
		#region Summary
		/// <summary>
		/// MnLisViewのデータをクリアする
		/// </summary>
		#endregion
		public void ClearData()
		{
			// Removes only the rows; the columns and colours stay in place.
			TrackView.AllLine = 0;
			TrackView.items.Clear();
		}

		#region Summary
		/// <summary>
		/// MnLisViewにdataを設定する処理
		/// </summary>
		#endregion
		public void InitData()
		{
			// With no library or no tracks, the previous rows are left as they were.
			if (MLibV == null || CurrentTracks == null)return;


            #region 対象曲表示
			// Every call rebuilds all rows from scratch; both the fringe setter and the sort
			// setters depend on this.
			TrackView.AllLine = 0;
			TrackView.items.Clear();
			int max = CurrentTracks.Count;
			string tempString;
			ObjectItem obitem=null;

			for (int s = 0; s < max; s++)
			{
				obitem = CurrentTracks[s];
				int n = TrackView.items.Add(new MnListView.MNListItem());

				// The row keeps the track's ObjectID so a selected row can be traced back to its
				// track.
				TrackView.items[n].data = obitem.ObjectID;

				// Display numbers are 1-based: s = 0 shows "1".
				TrackView.items[n].subitems.Add(new MnListView.MNLD_String((s + 1).ToString(), null));
				tempString = obitem.Title1;

				TrackView.items[n].subitems.Add(new MnListView.MNLD_String(tempString, null));

				// Any property not listed falls to default and leaves tempString holding Title1,
				// so the third column then repeats the title.
				switch (CurFringe)
				{
					case Property.Duration: tempString = MLibV.GetTimeString(CurrentTracks, s); break;
					case Property.Genre: tempString = obitem.Genre; break;
					case Property.DiscName: tempString = obitem.DiscName; break;
					case Property.Artist1: tempString = obitem.Artist1; break;
					case Property.PlayCount: tempString = obitem.PlayCountNow.ToString(); break;
					// A zero-tick date is shown as an empty cell rather than as the minimum
					// DateTime.
					case Property.LastPlayDate: if (obitem.LastPlayDateNow.Ticks == 0) tempString = ""; else tempString = obitem.LastPlayDateNow.ToString(); break;
					case Property.CreateDate: tempString = obitem.CreateDate.ToString(); break;
					default: break;
				}

				TrackView.items[n].subitems.Add(new MnListView.MNLD_String(tempString, null));
			}
            #endregion
		}

		/// <summary>
		/// トラック番号の桁数にあわせて列幅を変更
		/// </summary>
		/// <param name="Allline"></param>
		private void Calc_TRACKNOs_width(int Allline)
		{
			if (TrackView == null) return;
			try
			{
				//  トラック総数カウント
				string str = Allline.ToString();

				//  文字数取得
				Graphics g = Graphics.FromHwnd(TrackView.Handle);
				// Example: if "1000" measures 31.6 px, which is more than 28, the column becomes
				// 31 + 5 = 36 px; a narrower measure resets the width to 28.
				SizeF sz = g.MeasureString(str, SmallFont, new SizeF(TrackView.Width, TrackView.Height));

				// 文字数からカラム幅を求める
				if (sz.Width > (int)col_w[(int)ListColumnID.TRACKNO])
				{
					TrackView.columns[(int)ListColumnID.TRACKNO].width = ((int)sz.Width) + 5;
				}
				else
				{
					TrackView.columns[(int)ListColumnID.TRACKNO].width = (int)col_w[(int)ListColumnID.TRACKNO];
				}
			}
			catch (Exception ex)
			{
				// A failure is only written to the trace, and the column keeps its earlier width.
				Trace.WriteLine(ex.ToString());
			}
		}

        #region Summary
        /// <summary>
        /// カレント楽曲群の設定 / 取得
        /// </summary>
        #endregion
		public TrackCollection CurrentTracks
		{
			get { return currentTracks; }
			// Assigning the collection does not refresh the view; InitData must be called
			// afterwards.
			set { currentTracks = value; }
		}

        #region Summary
        /// <summary>
        /// カレントソートフリンジの設定 / 取得
        /// </summary>
        #endregion
		public Property CurFringe
		{
			get { return curFringe; }
			set 
			{
				// Assigning the value already held does nothing; a new value rebuilds the rows at
				// once.
				if (curFringe != value)
				{
					curFringe = value;
					InitData();
				}
			}
		}

        #region summary
        /// <summary>
        /// 現在選択しているタイトルのフリンジでソートする
        /// </summary>
        #endregion
		public bool TitleSortAscend
		{
			set
			{
				if (CurrentTracks != null)
				{
					// A null filter with a Title1 sort yields a re-ordered collection that
					// replaces the current one. The rows are then rebuilt, and MLibV is given the
					// same collection so both share that order.
					SortOperation sort_ope = new SortOperation(Property.Title1, value);
					CurrentTracks = (TrackCollection)CurrentTracks.GetFilterCollection(null, sort_ope);
					InitData();
					MLibV.CurrentTracks = this.CurrentTracks;
				}
			}
		}

        #region summary
        /// <summary>
        /// 現在選択しているフリンジでソートする
        /// </summary>
        #endregion
		public bool FringeSortAscend
		{
			set
			{
				if (CurrentTracks != null)
				{
					// Same sequence as the title sort, but the key is the property currently shown
					// in the third column.
					SortOperation sort_ope = new SortOperation(CurFringe, value);
					CurrentTracks = (TrackCollection)CurrentTracks.GetFilterCollection(null, sort_ope);
					InitData();
					MLibV.CurrentTracks = CurrentTracks;
				}
			}
		}

		/// <summary>
		/// Read-only access to the 12-pixel font.
		/// </summary>
		public Font smallFont
		{
			get { return SmallFont; }
		}
	}
	#endregion
}
