/*
 * Fills an MnListView with one row per genre from the music library, filtered by a keyword, with
 * an icon, the genre name and a duration string in each row. The constructor sets the list colors,
 * builds three columns through MakeColumn and creates a progress dialog. InitData then clears the
 * rows, has the library read genres, applies the filter and adds the rows, showing the dialog when
 * there are more than 999 genres. When asked, InitData measures every duration string and widens
 * the time column, shrinking the name column, if a string is wider than the widest seen so far.
 * Calc_TIMEs_width does the same measuring on its own, and GetLineNoFromName maps a genre name
 * back to a 1-based row number.
 */
using System;
using System.Drawing;
using System.Diagnostics;
using Microsoft.Win32;
using NordaLio.MusicServer.Library.McVirtualMan;
using NordaLio.MusicServer.Appli.NorvoLio.Resource;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl;
using NordaLio.MusicServer.Appli.NorvoLio.Common;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib;
using NordaLio.MusicServer.Appli.NorvoLio.Dialog;

namespace NordaLio.MusicServer.Appli.NorvoLio.MusicLib
{
	/// <summary>
	/// TopGenreList の概要の説明です。
	/// </summary>
	public class TopGenreList
	{
		#region Constants:
		//########################################################
		//public data
		//########################################################
		public enum ListColumnID
		{
			/// <summary>
			/// These values index both col_w and TrackView.columns, so they must follow the order
			/// in which MakeColumn adds the columns; NUM is the column count of 3, and col_w holds
			/// three widths.
			/// </summary>
			ICON = 0,
			TRACKNAME = 1,
			TIME =     2,
			NUM = 3
		}
	


		//########################################################
		//private data
		//########################################################
		private struct LineData
		{
			public int slotNo;
			public int posNo;

			public LineData(int s,int p)
			{
				slotNo = s;
				posNo = p;
			}
		}

		#endregion

		#region Properties:
		// ジャンルＤＢ操作
		MnListView TrackView;		// ジャンルＤＢ操作ＬｉｓｔＶｉｅｗ	
		Image[] onpuIcons;			// 音符アイコン
		MLibVirtual MLibV;			// 音楽ＤＢ操作

		Font SmallFont;					// 文字用フォント
		/// <summary>
		/// Initial widths read by MakeColumn: icon 19, name 200, time 50. Later width changes are
		/// written straight to TrackView.columns and do not update this array.
		/// </summary>
		public int [] col_w = {19,200,50};//各列の幅
		AnimetionDlg exedlg;				// アニメーションダイアログ
		/// <summary>
		/// Grows only, and keeps its value across calls, so a later, shorter result never narrows
		/// the time column again. For example, a string measuring 58.4 sets it to 63.
		/// </summary>
		int LongestTime = 50;			// 表示最長時間
		#endregion

		#region Publics:

		/// <summary>
		/// TopGenreList クラスのコンストラクタです。
		/// </summary>
		public TopGenreList(MnListView list, MLibVirtual mvir)
		{
			TrackView = list;
			MLibV = mvir;

			// アイコン
			Image icons = MnResource.GetPicture("icon_png");
			// Two 16x16 clips cut from one picture at x 32, y 120 and y 136; InitData gives the
			// first to the normal state and the second to the other two states.
			onpuIcons = new Image[]{ CMNImageNode.CreateClipImage(icons, 32, 120, 16, 16),
								   CMNImageNode.CreateClipImage(icons, 32, 136, 16, 16)};

			// リストを初期化
			TrackView.colors[(int)MnListView.ColSetID.NORMAL] = ColDef.PANEL_TOPBACK;				// 通常時
			// SELECT and STATUS1 share the same color.
			TrackView.colors[(int)MnListView.ColSetID.SELECT] = ColDef.SELECT_YELLOW;				// Ｕｐ時
			TrackView.colors[(int)MnListView.ColSetID.STATUS1] = ColDef.SELECT_YELLOW;				// Ｄｏｗｎ時

			// 文字用フォント
			SmallFont = new Font(new FontFamily("Arial"), 12, FontStyle.Regular, GraphicsUnit.Pixel);

			// 列を構成
			MakeColumn();

			// ＡＣＭダイアログを作成
			exedlg = new AnimetionDlg(MnResource.GetString("MusicLib_ExeDlgMsg"), "");
		}

		/// <summary>
		/// 列を構成
		/// </summary>
		private void MakeColumn()
		{
			// Clearing first lets MakeColumn run again without doubling the columns.
			if (TrackView.columns.Count > 0)
			{
				TrackView.columns.Clear();
			}

			// アイコン
			Color[][] col1 = new Color[][]{
							   new Color[]{ Color.Transparent },
							   new Color[]{ ColDef.LIST_SEL_BACK },
							   new Color[]{ ColDef.LIST_DSEL_BACK },
							   new Color[]{ ColDef.LIST_PLAY_BACK },
							   new Color[]{ Color.Transparent },
							   new Color[]{ ColDef.LIST_REC_BACK }};

			// ＢＧカラー及びフォントカラー
			Color[][] col2 = new Color[][]{
							   new Color[]{ Color.Transparent, ColDef.STRING_BLACK },
							   new Color[]{ ColDef.LIST_SEL_BACK, ColDef.LIST_SEL_STRING },
							   new Color[]{ ColDef.LIST_DSEL_BACK, ColDef.LIST_DSEL_STRING },
							   new Color[]{ ColDef.LIST_PLAY_BACK, ColDef.LIST_PLAY_STRING },
							   new Color[]{ Color.Transparent, ColDef.LIST_REC_STRING },
							   new Color[]{ ColDef.LIST_REC_BACK, ColDef.LIST_REC_STRING }};

			MnListView.MNColumn colm = null;

			//　アイコン
			colm = new MnListView.MNColumn(col_w[(int)ListColumnID.ICON]);
			// Slots 0 to 5 each get one color set; the icon column has only a background color,
			// while the other columns get a background and a text color from col2.
			colm.colors[0].AddRange( col1[0] );
			colm.colors[1].AddRange( col1[1] );
			colm.colors[2].AddRange( col1[2] );
			colm.colors[3].AddRange( col1[3] );
			colm.colors[4].AddRange( col1[4] );
			colm.colors[5].AddRange( col1[5] );
			colm.h_Alignment = MnListView.SubItem_Alignment.Far;
			colm.v_Alignment = MnListView.SubItem_Alignment.Center;
			colm.attribute[2] = true;
			TrackView.columns.Add(colm);

			// ジャンル名
			colm = new MnListView.MNColumn(col_w[(int)ListColumnID.TRACKNAME]);
			colm.attribute[1] = true;
			colm.colors[0].AddRange( col2[0] );
			colm.colors[1].AddRange( col2[1] );
			colm.colors[2].AddRange( col2[2] );
			colm.colors[3].AddRange( col2[3] );
			colm.colors[4].AddRange( col2[4] );
			colm.colors[5].AddRange( col2[5] );
			colm.attribute[2] = true;
			colm.LeftMargin = 5;
			TrackView.columns.Add(colm);

			//　時間
			colm = new MnListView.MNColumn(col_w[(int)ListColumnID.TIME]);
			colm.colors[0].AddRange( col2[0] );
			colm.colors[1].AddRange( col2[1] );
			colm.colors[2].AddRange( col2[2] );
			colm.colors[3].AddRange( col2[3] );
			colm.colors[4].AddRange( col2[4] );
			colm.colors[5].AddRange( col2[5] );
			colm.h_Alignment = MnListView.SubItem_Alignment.Far;
			colm.attribute[2] = true;
			colm.ColumFont = SmallFont;
			colm.RightMargin = -3;
			TrackView.columns.Add(colm);
		}

		/// <summary>
		/// ジャンルリストの初期化
		/// </summary>
		public void InitData(string keyword, bool calc_TIMEs_width)
		{
			// Resets the rows so that each call replaces the list instead of appending to it.
			TrackView.AllLine = 0;
			TrackView.items.Clear();

			// 全件登録
			MLibV.Mlib.Reading(ObjectClass.Genre);		//全件取得
			// The keyword filter is applied after the read, so Count and the indexer below see
			// only the matching genres.
			MLibV.AllGenres.SetFilterCollection(keyword, Operator.Like);

			int	genre_num = MLibV.AllGenres.Count;

			// The dialog appears only above 999 genres, but CloseAnimetionDlg is called after the
			// loop in every case.
			if (genre_num > 999)
			{
				exedlg.ShowAnimetionDlg();
				exedlg.BringToFront();
			}

			string buf;					//	文字列バッファ
			for (int i = 0; i < genre_num; i++)
			{
				GroupObjectItem gp = MLibV.AllGenres[i];

				int	index = TrackView.items.Add(new MnListView.MNListItem());
				// The row's data holds the genre name; GetLineNoFromName compares against this
				// value.
				TrackView.items[index].data = gp.Name;

				//	リストアイコン設定
				TrackView.items[index].subitems.Add(new MnListView.MNLD_Image(onpuIcons[0],onpuIcons[1],onpuIcons[1]));		// normal時が他より大きくならないように同じものをセット

				//	リストジャンル名
				buf = gp.Name;
				TrackView.items[index].subitems.Add(new MnListView.MNLD_String(buf,null));

				//	リスト時刻文字列
				buf = "--：--";
				buf = MLibV.GetTimeString(gp.Duration);
				TrackView.items[index].subitems.Add(new MnListView.MNLD_String(buf,null));
			}

			exedlg.CloseAnimetionDlg();

			// Measures with a Graphics taken from the list's window handle, in a second pass over
			// the same filtered genres. Any exception is only traced, which leaves the widths as
			// they were.
			if (calc_TIMEs_width)
			{
				bool	increase_width = false;	//	最長幅変更があった場合にtrue

				SizeF	size;					//	文字列描画用矩形エリア

				try
				{
					Graphics g = Graphics.FromHwnd(TrackView.Handle);
					for (int i = 0; i < genre_num; i++)
					{
						GroupObjectItem gp = MLibV.AllGenres[i];
						buf = "--：--";
						buf = MLibV.GetTimeString(gp.Duration);

						size = g.MeasureString(buf,SmallFont,new SizeF(TrackView.Width,TrackView.Height));
						// Example: widths 40, 57.6 and 61.2 against 50. 40 changes nothing, 57.6
						// sets LongestTime to 57+5 = 62, and 61.2 is then not above 62.
						if (size.Width > LongestTime)
						{
							increase_width = true;
							LongestTime = (int)size.Width + 5;
						}
					}

					if(increase_width)
					{
						TrackView.columns[(int)ListColumnID.TIME].width = LongestTime;
						// The name column takes the remaining list width minus a reserve of 20.
						// For example, with a width of 300: 300 − (62 + 19 + 20) = 199.
						TrackView.columns[(int)ListColumnID.TRACKNAME].width = TrackView.Width - (TrackView.columns[(int)ListColumnID.TIME].width + TrackView.columns[(int)ListColumnID.ICON].width + 20);
					}
				}
				catch(Exception e)
				{
					Trace.WriteLine(e.ToString());
				}
			}
		}

		/// <summary>
		/// 時間最長幅を取得
		/// </summary>
		/// <param name="keyword"></param>
		public void Calc_TIMEs_width(string keyword)
		{
			// Measures the genres that match the keyword given here, which need not be the rows
			// shown; it does not re-read the library or rebuild any rows.
			if (TrackView == null) return;

			// 全件登録
			MLibV.AllGenres.SetFilterCollection(keyword, Operator.Like);
			int	genre_num = MLibV.AllGenres.Count;

			bool	increase_width = false;	//	最長幅変更があった場合にtrue
			SizeF	size;					//	文字列描画用矩形エリア

			try
			{
				Graphics g = Graphics.FromHwnd(TrackView.Handle);
				for (int i = 0; i < genre_num; i++)
				{
					GroupObjectItem gp = MLibV.AllGenres[i];
					string buf = "--：--";
					buf = MLibV.GetTimeString(gp.Duration);

					size = g.MeasureString(buf,SmallFont,new SizeF(TrackView.Width,TrackView.Height));
					if (size.Width > LongestTime)
					{
						increase_width = true;
						LongestTime = (int)size.Width + 5;
					}
				}

				if(increase_width)
				{
					TrackView.columns[(int)ListColumnID.TIME].width = LongestTime;
					TrackView.columns[(int)ListColumnID.TRACKNAME].width = TrackView.Width - (TrackView.columns[(int)ListColumnID.TIME].width + TrackView.columns[(int)ListColumnID.ICON].width + 20);
				}
			}
			catch(Exception e)
			{
				Trace.WriteLine(e.ToString());
			}
		}


		/// <summary>
		///	ジャンル名から行数を求める
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		public int GetLineNoFromName(string name)
		{
			int ret = -1;

			for (int i =0; i < TrackView.items.Count; i++ )
			{
				if ((string)TrackView.items[i].data == name)
				{
					ret = i + 1;	//行は1オリジン
					break;
				}
			}

			return ret;
		}

		#endregion
	}
}
