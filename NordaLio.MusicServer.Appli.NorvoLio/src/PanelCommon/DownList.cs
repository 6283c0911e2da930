/*
 * Shows a track collection in an MnListView, with a row-number column and a title column, and
 * marks rows by their state. The caller sets CurrentTracks and calls InitData, which clears the
 * rows, sizes the number column from the track count and adds one row per track holding its
 * ObjectID. It sets MaskStatus2 on the playing track and MaskStatus5 on deleted, unlinked or cut
 * tracks. Setting TitleSortAscend sorts the collection by title, rebuilds the rows and hands the
 * sorted collection to MLibV. UpdateLinkStatus refreshes flags over a range of lines, while
 * ResetStatus and GetPlayTrackNo read CurrentTracks by row index, so they rely on the rows and the
 * collection having the same order and count.
 */
using System;
using System.Drawing;
using NordaLio.MusicServer.Library.McVirtualMan;
using NordaLio.MusicServer.Appli.NorvoLio.Resource;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl;
using NordaLio.MusicServer.Appli.NorvoLio.Common;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib;
using NordaLio.MusicServer.Appli.NorvoLio.Dialog;
using NordaLio.MusicServer.Appli.NorvoLio.MusicLib;
using System.Windows.Forms;
using System.Diagnostics;

namespace NordaLio.MusicServer.Appli.NorvoLio.PanelCommon
{
	/// <summary>
	/// DownList の概要の説明です。
	/// </summary>
	public class DownList
	{
		#region Constants:

		//########################################################
		//public data
		//########################################################
		public enum ListColumnID
		{
			/// <summary>
			/// Indexes col_w and TrackView.columns in the order MakeColumn adds them; NUM is the
			/// count of 2.
			/// </summary>
			TRACKNO =    0,		//トラックＮｏ
			TRACKNAME =  1,		//トラック名
			NUM =        2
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

		// アルバムタイトルＤＢ操作
		MnListView TrackView;			// アルバムタイトルＤＢ操作ＬｉｓｔＶｉｅｗ	
		MLibVirtual MLibV;				// 音楽ＤＢ操作

		/// <summary>
		/// Initial widths only; Calc_TRACKNOs_width overwrites both column widths on every InitData
		/// call.
		/// </summary>
		public int [] col_w = {28,220}; //各列の幅

		Font SmallFont;					// 文字用フォント
		AnimetionDlg exedlg;			// アニメーションダイアログ

		/// <summary>
		/// The setter only stores the collection; the rows change only when InitData runs.
		/// </summary>
		public TrackCollection CurrentTracks
		{
			set
			{
				currentTracks = value;
			}
			get
			{
				return currentTracks;
			}
		}
		TrackCollection currentTracks;

		public bool TitleSortAscend
		{
			set
			{
				// Does nothing while no collection is set. The value is passed as SortOperation's
				// second argument.
				if (CurrentTracks == null) return;
				SortOperation  sortOp = new SortOperation(Property.Title1, value);
				// The sorted result replaces CurrentTracks before the rebuild, so InitData numbers
				// the rows in sorted order.
				CurrentTracks = (TrackCollection) CurrentTracks.GetFilterCollection(null, sortOp);

				InitData();

				// for PlayInterface
				MLibV.CurrentTracks = CurrentTracks;
			}
		}
		#endregion

		#region Publics:

		/// <summary>
		/// DownList クラスのコンストラクタです。
		/// </summary>
		public DownList(MnListView list, MLibVirtual mvir)
		{
			TrackView = list;
			MLibV = mvir;

			// リストを初期化
			TrackView.colors[(int)MnListView.ColSetID.NORMAL] = ColDef.PANEL_DOWNBACK;			// 通常時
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
			if (TrackView.columns.Count > 0)
			{
				TrackView.columns.Clear();
			}

			// トラックＮｏ
			Color[][] col1 = new Color[][]{
							   new Color[]{ Color.Transparent, ColDef.PANEL_STRING_GRAY },
							   new Color[]{ Color.Transparent, ColDef.PANEL_STRING_GRAY },
							   new Color[]{ Color.Transparent, ColDef.PANEL_STRING_GRAY },
							   new Color[]{ Color.Transparent, ColDef.PANEL_STRING_GRAY },
							   new Color[]{ Color.Transparent, ColDef.PANEL_STRING_GRAY },
							   new Color[]{ Color.Transparent, ColDef.PANEL_STRING_GRAY },
							   new Color[]{ Color.Transparent, ColDef.PANEL_STRING_GRAY2 }};
			
			// ＢＧカラー及びフォントカラー
			Color[][] col3 = new Color[][]{
							   new Color[]{ Color.Transparent, ColDef.STRING_BLACK },
							   new Color[]{ ColDef.LIST_SEL_BACK, ColDef.LIST_SEL_STRING },
							   new Color[]{ ColDef.LIST_DSEL_BACK, ColDef.LIST_DSEL_STRING },
							   new Color[]{ ColDef.LIST_PLAY_BACK, ColDef.LIST_PLAY_STRING },
							   new Color[]{ Color.Transparent, ColDef.LIST_REC_STRING },
							   new Color[]{ ColDef.LIST_REC_BACK, ColDef.LIST_REC_STRING },
							   new Color[]{ Color.Transparent, ColDef.PANEL_STRING_GRAY2 }};

			MnListView.MNColumn colm = null;

			//トラックＮｏ
			colm = new MnListView.MNColumn(col_w[(int)ListColumnID.TRACKNO]);
			colm.colors[0].AddRange( col1[0] );
			colm.colors[1].AddRange( col1[1] );
			colm.colors[2].AddRange( col1[2] );
			colm.colors[3].AddRange( col1[3] );
			colm.colors[4].AddRange( col1[4] );
			colm.colors[5].AddRange( col1[5] );
			colm.colors[6].AddRange( col1[6] );
			colm.h_Alignment = MnListView.SubItem_Alignment.Far;
			colm.ColumFont = SmallFont;
			TrackView.columns.Add( colm );		

			// トラック名
			colm = new MnListView.MNColumn(col_w[(int)ListColumnID.TRACKNAME]);
			colm.attribute[1] = true;
			colm.colors[0].AddRange( col3[0] );
			colm.colors[1].AddRange( col3[1] );
			colm.colors[2].AddRange( col3[2] );
			colm.colors[3].AddRange( col3[3] );
			colm.colors[4].AddRange( col3[4] );
			colm.colors[5].AddRange( col3[5] );
			colm.colors[6].AddRange( col3[6] );
			colm.attribute[2] = true;
			colm.LeftMargin = 3;
			TrackView.columns.Add( colm );
		}


		/// <summary>
		/// ウィンドウ曲リストの初期化
		/// </summary>
		public void InitData()
		{
			// Returns without clearing the existing rows when either one is missing.
			if (MLibV == null || CurrentTracks == null) return;

			string	buf;						//	文字列バッファ
			int i;

			TrackView.AllLine = 0;
			TrackView.items.Clear();

			//・ウィンドウ曲リストからのデータ取得に必要な情報を取得

			int track_num = CurrentTracks.Count;

			// The dialog appears only above 999 tracks; CloseAnimetionDlg runs at the end in every
			// case.
			if (track_num > 999)
			{
				exedlg.ShowAnimetionDlg();
				exedlg.BringToFront();
			}

			// The width is measured from the count's digits before any rows are added; for
			// example, 1234 tracks measures the string "1234".
			Calc_TRACKNOs_width(track_num);

			for (i=0; i < track_num; i++)
			{
				ObjectItem	oitem = CurrentTracks[i];
				// The row's data holds the ObjectID, not the title. The first column shows i+1,
				// which is also the 1-based line number passed to SetLineStatus.
				int	index = TrackView.items.Add(new MnListView.MNListItem());

				// dataにＩＤ登録（電源がＯＦＦになった場合のストック用）
				TrackView.items[index].data = oitem.ObjectID;

				//	リストタイトル文字列設定
				TrackView.items[index].subitems.Add(new MnListView.MNLD_String((i+1).ToString(),null));
				//	リスト文字列設定
				buf = oitem.Title1;
				TrackView.items[index].subitems.Add(new MnListView.MNLD_String(buf,null));
				
				// IsCurrent is checked only when MLibV has a current collection. MaskStatus5 is
				// set for Existance 0, for CutStatus, and for unlinked tracks only when the row is
				// below DispLastLine. Flags are only ever set here, since the rows were just
				// cleared.
				if (MLibV.CurrentTracks != null)
				{
					// 再生中は背景色を反転
					if(oitem.IsCurrent == true)
						TrackView.SetLineStatus( i+1, MnListView.MaskStatus2, true);
				}

				//削除対象ならば表示背景色を更新
				if (oitem.Existance == 0)
					TrackView.SetLineStatus( i+1, MnListView.MaskStatus5, true);

				//Linkステータス更新
				if (oitem.LinkStatus == false && i < TrackView.DispLastLine)
					TrackView.SetLineStatus( i+1, MnListView.MaskStatus5, true);

				//Fileパス更新
				if (oitem.CutStatus == true)
					TrackView.SetLineStatus( i+1, MnListView.MaskStatus5, true);
			}

			exedlg.CloseAnimetionDlg();
		}



		/// <summary>
		/// 曲番表示サイズ確定
		/// </summary>
		/// <param name="Allline"></param>
		private void Calc_TRACKNOs_width(int Allline)
		{
			// The minimum width is 28. For example, a measured width of 33.7 gives 33+5 = 38 and a
			// title width of Width − 58; otherwise the number column is 28 and the title column is
			// Width − 48. Both branches recompute the title column so that it follows the current
			// list width.
			if (TrackView == null) return;

			try
			{
				string buf = Allline.ToString();
				Graphics g = Graphics.FromHwnd(TrackView.Handle);
				SizeF s = g.MeasureString(buf,SmallFont,new SizeF(TrackView.Width,TrackView.Height));

				if (s.Width > 28)
				{
					TrackView.columns[(int)ListColumnID.TRACKNO].width = (int)s.Width + 5;
					TrackView.columns[1].width = TrackView.Width - (TrackView.columns[(int)ListColumnID.TRACKNO].width + 20);
				}
				else
				{
					TrackView.columns[(int)ListColumnID.TRACKNO].width = 28;
					TrackView.columns[1].width = TrackView.Width - (TrackView.columns[(int)ListColumnID.TRACKNO].width + 20);
				}

			}
			catch(Exception e)
			{
				Trace.WriteLine(e.ToString());
			}
		}


		/// <summary>
		///	Link有無更新
		/// </summary>
		/// <param name="topline"></param>
		/// <param name="bottomline"></param>
		public void UpdateLinkStatus(int topline,int bottomline)
		{
			// The lines topline to bottomline are 1-based and inclusive; the loop indexes a Clone
			// of CurrentTracks from topline−1.
			if (MLibV == null || CurrentTracks == null) return;

			ObjectItem oitem;
			TrackCollection West = (TrackCollection)CurrentTracks.Clone();

			// 再生される曲の情報
			int MusicID = -1;
			int parentID = -1;
			ObjectClass parentClass = (ObjectClass)(-1);
			bool NowViewItem = false;

			// −1 means no track is playing; otherwise the playing track's ID and its collection's
			// parent are read.
			int curr = MLibV.Mlib.CurrentTrackIndex;

			if (curr != -1)
			{
				MusicID =     MLibV.Mlib.CurrentTrackCollection[curr].ObjectID;
				parentID =    MLibV.Mlib.CurrentTrackCollection.ParentObjectID;
				parentClass = MLibV.Mlib.CurrentTrackCollection.ParentClass;

				// True when this list shows the same parent object and class as the collection
				// being played.
				if (West.ParentObjectID ==  parentID && West.ParentClass == parentClass)
				{
					NowViewItem = true;
				}
			}

					
			// When NowViewItem is true, a row only gets MaskStatus2 if its ID matches, and the
			// MaskStatus5 checks are skipped entirely.
			for (int i = topline-1; i< bottomline; i++)
			{
				// Returns from the whole method once the range runs past the end of the
				// collection.
				if (i >= West.Count) return;

				oitem = West[i];

				// 再生中ならば背景色を反転
				if (NowViewItem)
				{
					if(oitem.ObjectID == MusicID)
						TrackView.SetLineStatus( i+1, MnListView.MaskStatus2, true);

					continue;
				}

				// Link解除ならば前後の表示背景を変更
				if (oitem.LinkStatus == false)
				{
					TrackView.SetLineStatus( i+1, MnListView.MaskStatus5, true);
					// A still-linked row gets MaskStatus5 when Existance is 0 or CutStatus is
					// true; otherwise its MaskStatus5 is cleared.
					continue;
				}
					

				//削除対象ならば表示背景色を更新
				if (oitem.Existance == 0)
					TrackView.SetLineStatus( i+1, MnListView.MaskStatus5, true);

				//Linkステータス更新
				else if (oitem.LinkStatus == false && i < TrackView.DispLastLine)
					TrackView.SetLineStatus( i+1, MnListView.MaskStatus5, true);

				//Fileパス更新
				else if (oitem.CutStatus == true)
					TrackView.SetLineStatus( i+1, MnListView.MaskStatus5, true);

				else
					TrackView.SetLineStatus( i+1, MnListView.MaskStatus5, false);
				
			}
		}

		/// <summary>
		///	リストクリア
		/// </summary>
		public void ClearData()
		{
			//各カラム初期化
			TrackView.AllLine = 0;
			// Only the rows are cleared; CurrentTracks keeps its collection.
			TrackView.items.Clear();
		}

		/// <summary>
		/// 再生中状態を解除
		/// </summary>
		public void ResetStatus()
		{
			// Clears MaskStatus2 on every row, then sets it again where IsCurrent is true.
			// CurrentTracks must be non-null and hold at least as many items as there are rows.
			// Invalidate then redraws the list.
			for (int i =0 ;i < TrackView.items.Count ; i++)
			{
				TrackView.SetLineStatus(i+1,MnListView.MaskStatus2, false);

				if (CurrentTracks[i].IsCurrent == true)
					TrackView.SetLineStatus(i+1,MnListView.MaskStatus2, true);
			}
			TrackView.Invalidate();
		}


		/// <summary>
		/// 再生中曲を取得
		/// </summary>
		public int GetPlayTrackNo()
		{
			// Returns a 0-based index, unlike the 1-based lines passed to SetLineStatus, or −1
			// when no track is current.
			int i;
			ObjectItem oitem;
			int ret = -1;

			for (i = 0; i< TrackView.items.Count;++i)
			{
				oitem = CurrentTracks[i];

				if (oitem.IsCurrent == true) 
				{
					ret = i;
					break;
				}
			}

			return ret;
		}
		#endregion
	}
}
