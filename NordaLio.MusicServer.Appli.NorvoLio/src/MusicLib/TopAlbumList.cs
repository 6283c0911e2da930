/*
 * Fills a three-column MnListView with discs whose Title1 matches a keyword, showing an icon, the
 * title and a duration string for each disc. The constructor prepares the icons, list colors and
 * small font, then builds the columns. InitData clears and refills the rows and can widen the time
 * column; Calc_TIMEs_width repeats only that width fit for a keyword. Each row stores its disc's
 * ObjectID in data, which GetLineNoFromID searches to turn an ID back into a 1-based line number.
 * LongestTime is shared by both width passes and is only ever raised, never lowered.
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
	/// <summary> アルバム＆シングル一覧リストの比較表示用ルーチン mp専用</summary>
	public class TopAlbumList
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
		public int[] col_w = {19, 200, 50};
#endregion


#region	---メンバ変数宣言---------------------------------------------------
		private MnListView 			TrackView;			//	曲一覧リストビュー
		private Image[]				onpuIcons;				//	音符アイコン
		private MLibVirtual			MLibV;

		/// <summary>
		/// Starts equal to the time column's initial width of 50 px and is the threshold a measured
		/// time string must exceed before the columns are resized.
		/// </summary>
		private int					LongestTime = 50;

		/// <summary>
		/// The same font draws the time column and measures time strings, so the measured widths
		/// match what is drawn.
		/// </summary>
		private Font       			SmallFont;    		// 時間表示方用フォント
		// 無理やり処理中ダイアログ
		private AnimetionDlg exedlg;
#endregion

		/// <summary>
		/// Keeps references to the list view and library object rather than copies, and writes
		/// colors and columns straight into the given list view.
		/// </summary>
		public TopAlbumList( MnListView list, MLibVirtual mvir )
		{
			TrackView = list;
			MLibV = mvir;

			Image tmp = MnResource.GetPicture( "icon_png" );
			onpuIcons = new Image[4];
			// Cuts four 16x16 tiles from one sheet, at x 0 and 16 and y 120 and 136; InitData
			// picks tiles 0/1 or 2/3 depending on the disc class.
			onpuIcons[0] = CMNImageNode.CreateClipImage(tmp, 0, 120, 16, 16 );
			onpuIcons[1] = CMNImageNode.CreateClipImage(tmp, 0, 136, 16, 16 );
			onpuIcons[2] = CMNImageNode.CreateClipImage(tmp, 16, 120, 16, 16 );
			onpuIcons[3] = CMNImageNode.CreateClipImage(tmp, 16, 136, 16, 16 );

			TrackView.colors[(int)MnListView.ColSetID.NORMAL] = ColDef.PANEL_TOPBACK;
			TrackView.colors[(int)MnListView.ColSetID.SELECT] = ColDef.SELECT_YELLOW;
			TrackView.colors[(int)MnListView.ColSetID.STATUS1] = ColDef.SELECT_YELLOW;

			FontFamily ff = new FontFamily( "Arial" );
			SmallFont = new Font( ff, 12 ,FontStyle.Regular ,GraphicsUnit.Pixel  );

			// Must come after SmallFont is created, because MakeColumn assigns it to the time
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
			// Starting from an empty column list keeps column indices 0, 1 and 2 equal to
			// ListColumnID ICON, TRACKNAME and TIME, which the width code depends on.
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
			// Each column gets six color sets; the icon column takes a background color only,
			// while the text columns take a background and text color pair.
			col.colors[0].AddRange(colors1[0]);
			col.colors[1].AddRange(colors1[1]);
			col.colors[2].AddRange(colors1[2]);
			col.colors[3].AddRange(colors1[3]);
			col.colors[4].AddRange(colors1[4]);
			col.colors[5].AddRange(colors1[5]);
			col.h_Alignment = MnListView.SubItem_Alignment.Far;
			col.v_Alignment = MnListView.SubItem_Alignment.Center;
			col.attribute[2] = true;
			// Columns are added in the same order in which InitData adds the subitems of each row,
			// so the icon, title and time cells line up.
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
			TrackView.columns.Add( col );

		}
#endregion

		/// <summary> keyword から得られるアルバム＆シングルをＴリストに登録する</summary>
		/// <parma name="keyword">”أ、C"→(あ、ア、イ、ヰ、イ゛) を検索する場合は"أ"</parma>
		public void InitData( String keyword, bool calc_TIMEs_width )
		{
			// Returns before anything is cleared, so with no disc collection the list keeps its
			// current rows.
			if( null == MLibV.AllDiscs ) return;

			// 今表示しているリストを消して
			TrackView.AllLine = 0;
			// The row count and items are both reset before the rows are rebuilt from scratch.
			TrackView.items.Clear();

			// とりあえず取る
			MLibV.Mlib.Reading(ObjectClass.Unknown);

			/* filter条件を設定(disclistの中からTitle１名で抽出) */
			FilterOperation filler1 = new FilterOperation(
				Property.Title1,
				Operator.Like, keyword );
			// ChildList holds parallel arrays (ObjectID, ClassID, Title1, Duration) that the loop
			// below reads with the same index ii.
			DiscCollection disc = (DiscCollection)MLibV.AllDiscs.GetFilterCollection( filler1, null );
			ChildListCollection ary_list_ = disc.ChildList;
			// 取れたディスク数
			int cnt = ary_list_.Count;
			int pos;
			String str;

			// The busy dialog appears only for 1000 or more matches; smaller lists fill without
			// it.
			if( cnt > 999 )
			{
				exedlg.ShowAnimetionDlg();
				exedlg.BringToFront();
			}

			for( int ii = 0; ii < cnt; ii ++ )
			{
				// Each matching disc becomes one row, and its item is found again through the
				// index that Add returns.
				pos = TrackView.items.Add(new MnListView.MNListItem());
				MnListView.MNListItem mlist = TrackView.items[pos];
				MnListView.MNListSubItemCollection cd_data = mlist.subitems;

				// データにもIDを持たせて１曲再生とか↓のフォルダ作るときに使う
				mlist.data = ary_list_.ObjectID[ii];

				// 音符アイコン
				if( ary_list_.ClassID[ii] == ObjectClass.ImportDisc )
				{
					// ImportDisc rows use tiles 0 and 1; every other class uses tiles 2 and 3.
					cd_data.Add( new MnListView.MNLD_Image(
						onpuIcons[0],	// Select
						onpuIcons[1],	// Not Select
						onpuIcons[1])
						);
				}
				else
				{
					cd_data.Add( new MnListView.MNLD_Image(
						onpuIcons[2],	// Select
						onpuIcons[3],	// Not Select
						onpuIcons[3])
						);
				}
				// 曲名
				cd_data.Add( new MnListView.MNLD_String( ary_list_.Title1[ii], null ));

				// 音声時間
				str = MLibV.GetTimeString( ary_list_.Duration[ii] );
				cd_data.Add( new MnListView.MNLD_String( str, null ));
			}

			// Runs whether or not the dialog was shown above.
			exedlg.CloseAnimetionDlg();	//	ダイアログ消去

			// 時間表示域が文字数に合わなそうだったら調整するか
			if( calc_TIMEs_width == true )
			{
				// Makes a second pass over the same matches, measuring each duration string in
				// SmallFont against the current LongestTime.
				SizeF sz_;
				bool change = false;
				try
				{
					Graphics grp = Graphics.FromHwnd(TrackView.Handle);
					for( int ii = 0; ii < cnt; ii ++ )
					{
						// 音声時間
						str = MLibV.GetTimeString( ary_list_.Duration[ii] );
						sz_ = grp.MeasureString( str, SmallFont,
							new SizeF( TrackView.Width, TrackView.Height ));

						// Each string wider than the current value raises LongestTime to its
						// truncated width plus 5, so the final value covers every string measured;
						// for example, 57.3 px gives 62.
						if( sz_.Width > (float)LongestTime )
						{
							change = true;
							LongestTime = (int)sz_.Width + 5;
						}
					}

					if( change == true )
					{
						// The title column takes the space left over; with a 300 px view, time
						// column 62 and icon column 19, it becomes 300 - (62 + 19 + 20) = 199.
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
					// A failure is only traced; the rows are already filled, and the column widths
					// keep whatever they had when the failure happened.
					System.Diagnostics.Trace.WriteLine( e.ToString() );
				}
			}
		}
		/// <summary>
		/// Runs the same Title1 filter and width fit as InitData without touching the rows, so it
		/// only resizes columns for a keyword.
		/// </summary>
		public void Calc_TIMEs_width( String keyword )
		{
			// Returns quietly when the list view or the disc collection is missing.
			if( TrackView == null ) return;
			if( null == MLibV.AllDiscs ) return;

			/* filter条件を設定(disclistの中からTitle１名で抽出) */
			FilterOperation filler1 = new FilterOperation(
				Property.Title1,
				Operator.Like, keyword );
			DiscCollection disc = (DiscCollection)MLibV.AllDiscs.GetFilterCollection( filler1, null );
			ChildListCollection ary_list_ = disc.ChildList;
			// 取れたディスク数
			int cnt = ary_list_.Count;

			SizeF sz_;
			string str;
			bool change = false;
			try
			{
				Graphics grp = Graphics.FromHwnd(TrackView.Handle);
				for( int ii = 0; ii < cnt; ii ++ )
				{
					// 音声時間
					str = MLibV.GetTimeString( ary_list_.Duration[ii] );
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
			catch( System.Exception re )
			{
				System.Diagnostics.Trace.WriteLine( re.ToString() );
			}
		}

		/// <summary>  任意ディスクIDのリスト行番号を返す</summary>
		public int GetLineNoFromID( int id )
		{
			// Stays -1 when no row holds the ID.
			int line_no = -1;

			for( int ii = 0; ii < TrackView.items.Count; ii ++ )
			{
				// The cast needs each row's data to be a boxed int; the first matching row wins,
				// and its zero-based index plus one is returned as the line number.
				if( (int)(TrackView.items[ii]).data == id )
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
