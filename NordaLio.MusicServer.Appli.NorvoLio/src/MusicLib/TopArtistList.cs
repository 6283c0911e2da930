/*
 * Fills a three-column MnListView with artists whose name matches a keyword, showing an icon, the
 * name and a duration string for each artist. The constructor prepares two icon tiles, list colors
 * and the small font, then builds the columns. InitData applies the keyword filter to the shared
 * AllArtists collection and rebuilds every row, optionally widening the time column;
 * Calc_TIMEs_width repeats only the filter and width fit. Each row keeps its artist name in data,
 * which GetLineNoFromName compares to return a 1-based line number. LongestTime is only ever
 * raised.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Diagnostics;
using NordaLio.MusicServer.Library.McVirtualMan;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib;
using NordaLio.MusicServer.Appli.NorvoLio.Dialog;
using NordaLio.MusicServer.Appli.NorvoLio.Common;
using NordaLio.MusicServer.Appli.NorvoLio.Resource;

namespace NordaLio.MusicServer.Appli.NorvoLio.MusicLib
{
	/// <summary>
	/// Top画面でアーチスト一覧出すのに使う
	/// </summary>
	public class TopArtistList
	{
#region	---構造体宣言-------------------------------------------------------
		private struct LineData
		{
			public int	slotNo;
			public int posNo;

			public LineData( int s, int p )
			{
				slotNo = s;
				posNo = p;
			}
		}
#endregion


#region	---定数宣言---------------------------------------------------------
		/// <summary> リストカラム ID </summary>
		public enum ListColumnID: int
		{
			ICON  = 0,
			TRACKNAME = 1,
			TIME = 2,
			NUM = 3,
		}
#endregion

#region	---定数宣言---------------------------------------------------------
		/// <summary> 各カラムの幅 ※OSDの縦横比は20:15 (実測値はもっと小さい)</summary>
		public int[] col_w = {19, 175, 50};
#endregion


#region	---メンバ変数宣言---------------------------------------------------
		private MnListView 			TrackView;			//	曲一覧リストビュー
		private Image[]				onpuIcons;				//	音符アイコン
		private MLibVirtual			MLibV;

		/// <summary>
		/// Starts equal to the time column's initial width and is the threshold a measured time
		/// string must exceed before the columns are resized.
		/// </summary>
		private int					LongestTime = 50;

		/// <summary>
		/// The same font draws the time column and measures its strings, so the measurements match
		/// what is drawn.
		/// </summary>
		private Font       			SmallFont;    		// 時間表示方用フォント
		// 無理やり処理中ダイアログ
		private AnimetionDlg exedlg;
#endregion

		public TopArtistList( MnListView list, MLibVirtual mvir )
		{
			TrackView = list;
			MLibV = mvir;

			Image tmp = MnResource.GetPicture( "icon_png" );
			onpuIcons = new Image[2];
			// Only two 16x16 tiles are cut, at x 48 and y 120 and 136; every artist row uses the
			// same pair.
			onpuIcons[0] = CMNImageNode.CreateClipImage(tmp, 48, 120, 16, 16 );
			onpuIcons[1] = CMNImageNode.CreateClipImage(tmp, 48, 136, 16, 16 );

			TrackView.colors[(int)MnListView.ColSetID.NORMAL] = ColDef.PANEL_TOPBACK;
			TrackView.colors[(int)MnListView.ColSetID.SELECT] = ColDef.SELECT_YELLOW;
			TrackView.colors[(int)MnListView.ColSetID.STATUS1] = ColDef.SELECT_YELLOW;

			FontFamily ff = new FontFamily( "Arial" );
			SmallFont = new Font( ff, 12 ,FontStyle.Regular ,GraphicsUnit.Pixel  );

			// Must follow the SmallFont setup, because MakeColumn assigns that font to the time
			// column.
			MakeColumn();

			// モーダルで処理中サインを出さないといけないとき
			exedlg = new AnimetionDlg(MnResource.GetString("MusicLib_ExeDlgMsg"), "");
		}

#region Column 登録処理
		/// <summary>
		/// Columnの追加
		/// MnListViewControlの COlumに追加する
		/// </summary>
		private void MakeColumn()
		{
			// Starting empty keeps column indices equal to ListColumnID, which the width code
			// indexes by.
			if( TrackView.columns.Count > 0 )
			{
				TrackView.columns.Clear();
			}

			//	背景色・文字色の設定
			Color[][] colors1 = {			//	アイコン列用
				new Color[]{Color.Transparent},
				new Color[]{ColDef.LIST_SEL_BACK},
				new Color[]{ColDef.LIST_DSEL_BACK},
				new Color[]{ColDef.LIST_PLAY_BACK},
				new Color[]{Color.Transparent},
				new Color[]{ColDef.LIST_REC_BACK}
			},
				colors2 = {			//	文字列項目用
				new Color[]{Color.Transparent, ColDef.STRING_BLACK},
				new Color[]{ColDef.LIST_SEL_BACK, ColDef.LIST_SEL_STRING},
				new Color[]{ColDef.LIST_DSEL_BACK, ColDef.LIST_DSEL_STRING},
				new Color[]{ColDef.LIST_PLAY_BACK, ColDef.LIST_PLAY_STRING},
				new Color[]{Color.Transparent, ColDef.LIST_REC_STRING},
				new Color[]{ColDef.LIST_REC_BACK, ColDef.LIST_REC_STRING}
			};

			//	曲アイコン列
			MnListView.MNColumn col = new MnListView.MNColumn( col_w[(int)ListColumnID.ICON] );
			// Six color sets per column: the icon column takes a background only, the text columns
			// a background and text pair.
			col.colors[0].AddRange(colors1[0]);
			col.colors[1].AddRange(colors1[1]);
			col.colors[2].AddRange(colors1[2]);
			col.colors[3].AddRange(colors1[3]);
			col.colors[4].AddRange(colors1[4]);
			col.colors[5].AddRange(colors1[5]);
			col.h_Alignment = MnListView.SubItem_Alignment.Far;
			col.v_Alignment = MnListView.SubItem_Alignment.Center;
			col.attribute[2] = true;
			TrackView.columns.Add( col );

			// 曲名列
			col = new MnListView.MNColumn( col_w[(int)ListColumnID.TRACKNAME] );
			col.attribute[(int)ListColumnID.TRACKNAME] = true;
			col.colors[0].AddRange(colors2[0]);
			col.colors[1].AddRange(colors2[1]);
			col.colors[2].AddRange(colors2[2]);
			col.colors[3].AddRange(colors2[3]);
			col.colors[4].AddRange(colors2[4]);
			col.colors[5].AddRange(colors2[5]);
			col.attribute[2] = true;
			col.LeftMargin = 5;
			TrackView.columns.Add( col );

			// 曲データ音声時間列
			col = new MnListView.MNColumn(col_w[(int)ListColumnID.TIME]);
			col.colors[0].AddRange(colors2[0]);
			col.colors[1].AddRange(colors2[1]);
			col.colors[2].AddRange(colors2[2]);
			col.colors[3].AddRange(colors2[3]);
			col.colors[4].AddRange(colors2[4]);
			col.colors[5].AddRange(colors2[5]);
			col.h_Alignment = MnListView.SubItem_Alignment.Far;
			col.attribute[2] = true;
			col.ColumFont = SmallFont;
			col.RightMargin = -3;
			// The add order icon, name, time matches the order of the subitems in InitData.
			TrackView.columns.Add( col );

		}
#endregion

		/// <summary> keyword から得られる一致アーティストをＴリストに登録する</summary>
		/// <parma name="keyword">”أ、C"→(あ、ア、イ、ヰ、イ゛) を検索する場合は"أ"</parma>
		public void InitData( String keyword, bool calc_TIMEs_width )
		{
			// 今表示しているリストを消して
			TrackView.AllLine = 0;
			// There is no null check on AllArtists here, unlike the disc list; the rows are
			// cleared unconditionally.
			TrackView.items.Clear();

			// とりあえず取る
			MLibV.Mlib.Reading(ObjectClass.Artist);

			/* filter条件を設定(Artistリストの中からArtist名で抽出) */
			MLibV.AllArtists.SetFilterCollection( keyword, Operator.Like);
			// 取れたアーティスト数
			int cnt = MLibV.AllArtists.Count;

			// The busy dialog is shown only for 1000 or more artists.
			if( cnt > 999 )
			{
				exedlg.ShowAnimetionDlg();
				exedlg.BringToFront();
			}

			String str;
			GroupObjectItem item;
			for( int ii = 0; ii < cnt; ii ++ )
			{
				// The same filtered entry is read through both item and the indexer, so data and
				// the shown name come from one artist.
				item = MLibV.AllArtists[ii];
				int cpos =  TrackView.items.Add(new MnListView.MNListItem());

				//  データにアーティスト名もたせる
				TrackView.items[cpos].data = MLibV.AllArtists[ii].Name;

				// 音符アイコン
				TrackView.items[cpos].subitems.Add( new MnListView.MNLD_Image(
					onpuIcons[0],	// Select
					onpuIcons[1],	// Not Select
					onpuIcons[1])
					);

				// 曲名
				str = item.Name;
				TrackView.items[cpos].subitems.Add( new MnListView.MNLD_String( str, null ));

				// 音声時間
				str = "--：--";
				// The duration string from GetTimeString is what the row shows in the time column.
				str = MLibV.GetTimeString( item.Duration);
				TrackView.items[cpos].subitems.Add( new MnListView.MNLD_String( str, null ));
			}

			// Runs whether or not the dialog was shown above.
			exedlg.CloseAnimetionDlg();	//	ダイアログ消去

			// 時間表示域が文字数に合わなそうだったら調整するか
			if( calc_TIMEs_width == true )
			{
				// Re-reads the filtered artists and measures each duration string in SmallFont
				// against the current LongestTime.
				bool change = false;
				try
				{
					Graphics grp = Graphics.FromHwnd(TrackView.Handle);

					SizeF sz_;
					for( int ii = 0; ii < cnt; ii ++ )
					{
						item = MLibV.AllArtists[ii];

						// 音声時間
						str = "--：--";
						str = MLibV.GetTimeString( item.Duration);
						sz_ = grp.MeasureString( str, SmallFont,
							new SizeF( TrackView.Width, TrackView.Height ));

						// A wider string raises LongestTime to its truncated width plus 5; for
						// example, 57.3 px becomes 62, and later strings up to 62 px then cause no
						// further change.
						if( sz_.Width > (float)LongestTime )
						{
							change = true;
							LongestTime = (int)sz_.Width + 5;
						}
					}

					if( change == true )
					{
						// With a 300 px view, time 62 and icon 19, the name column becomes 300 -
						// (62 + 19 + 20) = 199.
						TrackView.columns[(int)ListColumnID.TIME].width = LongestTime;
						TrackView.columns[(int)ListColumnID.TRACKNAME].width =
							TrackView.Width -
							( TrackView.columns[(int)ListColumnID.TIME].width +
							  TrackView.columns[(int)ListColumnID.ICON].width
							 + 20);
					}
				}
				catch( System.Exception e )
				{
					// Failures are only traced; the rows are already built by this point.
					System.Diagnostics.Trace.WriteLine( e.ToString() );
				}
			}
		}
		/// <summary>
		/// Re-applies the keyword filter to the shared AllArtists collection, then runs only the
		/// width fit, leaving the rows as they are.
		/// </summary>
		public void Calc_TIMEs_width( String keyword )
		{
			if( TrackView == null ) return;
			bool change = false;

			/* filter条件を設定(Artistリストの中からArtist名で抽出) */
			MLibV.AllArtists.SetFilterCollection( keyword, Operator.Like);

			GroupObjectItem item;
			int cnt = MLibV.AllArtists.Count;
			try
			{
				Graphics grp = Graphics.FromHwnd(TrackView.Handle);

				SizeF sz_;
				string str;
				for( int ii = 0; ii < cnt; ii ++ )
				{
					item = MLibV.AllArtists[ii];

					// 音声時間
					str = "--：--";
					str = MLibV.GetTimeString( item.Duration);
					sz_ = grp.MeasureString( str, SmallFont,
						new SizeF( TrackView.Width, TrackView.Height ));

					if( sz_.Width > (float)LongestTime )
					{
						change = true;
						LongestTime = (int)sz_.Width + 5;
					}
				}

				if( change == true )
				{
					TrackView.columns[(int)ListColumnID.TIME].width = LongestTime;
					TrackView.columns[(int)ListColumnID.TRACKNAME].width =
						TrackView.Width -
						( TrackView.columns[(int)ListColumnID.TIME].width +
						TrackView.columns[(int)ListColumnID.ICON].width
						+ 20);
				}
			}
			catch( System.Exception e )
			{
				System.Diagnostics.Trace.WriteLine( e.ToString() );
			}
		}

		/// <summary>  任意アーティスト名のリスト行番号を返す</summary>
		public int GetLineNoFromName( String name )
		{
			// Stays -1 when no row holds the name.
			int line_no = -1;

			for( int ii = 0; ii < TrackView.items.Count; ii ++ )
			{
				// Both sides are strings, so this compares text by value rather than reference;
				// the first matching row wins, and its index plus one is returned.
				if( (String)(TrackView.items[ii]).data == name )
				{
					// ワークナンバーはゼロおきなので探したオブジェクトの
					// インデックス＋１が行数..
					line_no = ii + 1;
					break;
				}
			}
			return line_no;
		}
	}
}
