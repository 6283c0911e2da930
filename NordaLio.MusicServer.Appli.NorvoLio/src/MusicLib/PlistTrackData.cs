/*
 * Fills a two-column track list from the collection held in CurrentTracks and keeps each row's
 * status marks in step with the library's playback state. Setting CurrentTracks only stores the
 * collection, so a caller then runs InitData. InitData builds rows from ChildList, or hands simple
 * track collections to InitSimpleData. ResetStatus and UpdateLinkStatus later rewrite the marks
 * without rebuilding rows: MaskStatus2 marks the row of the track now playing, and MaskStatus5
 * marks rows that are unlinked, cut or whose Existance is 0. List rows are numbered from 1 while
 * collection indexes start at 0, so every SetLineStatus call passes i+1.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using inherit=NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnListView;
using NordaLio.MusicServer.Library.McVirtualMan;

using NordaLio.MusicServer.Appli.NorvoLio.Common;
using NordaLio.MusicServer.Appli.NorvoLio.Dialog;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl;

namespace NordaLio.MusicServer.Appli.NorvoLio.MusicLib
{
	/// <summary>
	/// TrackView（競合回避）制御のクラス
	/// </summary>
	public class PlistTrackData
	{
		/// <summary>
		/// The list being driven; every method writes rows or status bits into it, and the
		/// CurrentTracks setter ends any edit in it before the collection is swapped.
		/// </summary>
		private NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnListView TrackView;
		/// <summary>
		/// Library access; its Mlib supplies the current playback index and collection, and
		/// TitleSortAscend hands re-sorted track collections back through it.
		/// </summary>
		private MLibVirtual MLibV;
		private Font SmallFont;
		/// <summary>
		/// Created once in the constructor; shown only for lists over 999 rows, but closed at the
		/// end of every fill whether or not it was shown.
		/// </summary>
		private AnimetionDlg exedlg = null;

		private ObjectCollection currentTracks;
		
		/// <summary>
		/// Column indexes of the list; NUM equals the column count, 2.
		/// </summary>
		public enum ListColumnID :int
		{
			TRACKNO = 0,
			TRACKNAME,
			NUM
		}

		/// <summary>
		/// Listの列幅
		/// </summary>
		public int[] col_w = {28, 235};


		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="list"></param>
		public PlistTrackData(inherit list, MLibVirtual mvir)
		{
			this.TrackView = list;
			this.MLibV = mvir;
			// ListView用カラーセット
			this.TrackView.colors[(int)inherit.ColSetID.NORMAL] = NordaLio.MusicServer.Appli.NorvoLio.Common.ColDef.PANEL_DOWNBACK;
			// The SELECT and STATUS1 entries share one yellow, so those two row states look the
			// same.
			this.TrackView.colors[(int)inherit.ColSetID.SELECT] = NordaLio.MusicServer.Appli.NorvoLio.Common.ColDef.SELECT_YELLOW;
			this.TrackView.colors[(int)inherit.ColSetID.STATUS1]= NordaLio.MusicServer.Appli.NorvoLio.Common.ColDef.SELECT_YELLOW;
			// スモールフォント作成
			FontFamily fmly1 = new FontFamily("Arial");
			// 12-pixel Arial, built before MakeColumn because the number column is given this
			// font.
			this.SmallFont = new Font(fmly1,12,FontStyle.Regular,GraphicsUnit.Pixel);
			// カラム作成
			this.MakeColumn();
			exedlg = new AnimetionDlg(Resource.MnResource.GetString("MusicLib_ExeDlgMsg"), "");
		}

		/// <summary>
		/// カラムの作成
		/// </summary>
		private void MakeColumn()
		{
			// Clearing first lets MakeColumn run again without stacking duplicate columns.
			if(TrackView.columns.Count>0)
			{
				TrackView.columns.Clear();
			}
			MnListView.MNColumn cm;
			// Each column gets seven (background, text) pairs copied into its color slots 0 to 6;
			// the number column uses gray text on a transparent background in every slot, with a
			// second gray in the last.
			Color[][] colorall = new Color[][]
				{
					new Color[]{
							   Color.Transparent,
							   ColDef.PANEL_STRING_GRAY	// 通常状態
						   },
					new Color[]{
							   Color.Transparent,
							   ColDef.PANEL_STRING_GRAY	// 通常状態
						   },
					new Color[]{
							   Color.Transparent,
							   ColDef.PANEL_STRING_GRAY	// 通常状態
						   },
					new Color[]{
							   Color.Transparent,
							   ColDef.PANEL_STRING_GRAY	// 通常状態
						   },
					new Color[]{
							   Color.Transparent,
							   ColDef.PANEL_STRING_GRAY	// 通常状態
						   },
					new Color[]{
							   Color.Transparent,
							   ColDef.PANEL_STRING_GRAY   	// 通常状態
						   },
					new Color[]{
							   Color.Transparent,
							   ColDef.PANEL_STRING_GRAY2
						   }
				};
			// Title column pairs; the trailing comments name slot 1 selected, slot 2 not selected,
			// slot 3 playing, and slots 4 and 5 recording, where only 5 adds a background.
			Color[][] colorall2 = new Color[][]
				{
					new Color[]{
							   Color.Transparent,
							   ColDef.PANEL_STRING_BLACK	// 通常状態
						   },
					 new Color[]{	// 選択
							 ColDef.LIST_SEL_BACK,
							 ColDef.LIST_SEL_STRING
						 },
					 new Color[]{	// 非選択
							 ColDef.LIST_DSEL_BACK,
							 ColDef.LIST_DSEL_STRING
						 },
					 new Color[]{	// 再生
							 ColDef.LIST_PLAY_BACK,
							 ColDef.LIST_PLAY_STRING
						 },
					 new Color[]{	// 録音
							 Color.Transparent,
							 ColDef.LIST_REC_STRING
						 },
					 new Color[]{	// 録音
							 ColDef.LIST_REC_BACK,
							 ColDef.LIST_REC_STRING
						 },
						new Color[]{
						 Color.Transparent,
						 ColDef.PANEL_STRING_GRAY2
					 }
				};
	
			// Number column: right-aligned so the digits line up, drawn in the small font, with
			// its width taken from col_w[0].
			cm = new MnListView.MNColumn(col_w[0]);
			cm.colors[0].AddRange(colorall[0]);
			cm.colors[1].AddRange(colorall[1]);
			cm.colors[2].AddRange(colorall[2]);
			cm.colors[3].AddRange(colorall[3]);
			cm.colors[4].AddRange(colorall[4]);
			cm.colors[5].AddRange(colorall[5]); 
			cm.colors[6].AddRange(colorall[6]);
			cm.h_Alignment = MnListView.SubItem_Alignment.Far;
			cm.ColumFont = this.SmallFont;
			TrackView.columns.Add(cm);
			// Title column, with attribute flags 1 and 2 set and a 3-pixel left text margin; it is
			// not given the small font.
			cm = new MnListView.MNColumn(col_w[1]);
			cm.attribute[1]= true;
			cm.colors[0].AddRange(colorall2[0]);
			cm.colors[1].AddRange(colorall2[1]);
			cm.colors[2].AddRange(colorall2[2]);
			cm.colors[3].AddRange(colorall2[3]);
			cm.colors[4].AddRange(colorall2[4]);
			cm.colors[5].AddRange(colorall2[5]);
			cm.colors[6].AddRange(colorall2[6]);
			cm.attribute[2] = true;
			cm.LeftMargin = 3;
			TrackView.columns.Add(cm);

		}

		/// <summary>
		/// 情報の初期化
		/// </summary>
		public void InitData()
		{
			// Rows are cleared before the null check, so a null collection leaves an empty list.
			TrackView.AllLine=0;					// これ以外【0】
			TrackView.items.Clear();

			if(this.CurrentTracks==null)
			{
				return;
			}
			// Simple track collections are read item by item instead of through ChildList, so they
			// take a separate fill path.
			if(this.CurrentTracks.CollectionID==ObjectClass.SimpleTrack)
			{
				InitSimpleData();
				return;
			}
			int listCnt;
			string str;
			
			ChildListCollection ChildList = this.CurrentTracks.ChildList;
			listCnt = ChildList.Count;

			// The threshold is strict: 1000 rows show the dialog, 999 do not.
			if(listCnt>999)
			{
				exedlg.ShowAnimetionDlg();
				exedlg.BringToFront();
			}
			// プレイヤーインデックスをObjectCollection化
			int playObject = -1;
			int PlayParentObject = -1;
			bool TrackStatusF = false;
			// Play marking applies only when this list has the same parent ID as the playing
			// collection; an index of -1 means nothing is playing and leaves TrackStatusF false.
			int Indx = MLibV.Mlib.CurrentTrackIndex;
			if(Indx != -1)
			{
				playObject = MLibV.Mlib.CurrentTrackCollection[Indx].ObjectID;
				PlayParentObject = MLibV.Mlib.CurrentTrackCollection.ParentObjectID;
				if(this.CurrentTracks.ParentObjectID==PlayParentObject)
				{
					TrackStatusF = true;
				}
			}
			ObjectItem item = null;

			// ListItemセット
			for (int i = 0; i < listCnt; i++)
			{
				int indx;
				// Each row stores the object ID in data and gets two string subitems in column
				// order: the 1-based row number and Title1.
				indx = TrackView.items.Add(new inherit.MNListItem());
				TrackView.items[indx].data =ChildList.ObjectID[i];

				str = ((i+1).ToString());
				TrackView.items[indx].subitems.Add(new inherit.MNLD_String(str,null));
				
				str =ChildList.Title1[i];
				TrackView.items[indx].subitems.Add(new inherit.MNLD_String(str,null));

				// Only Track collections give per-row items with link, play and cut state; Disc
				// rows are checked for cut state through the library, and other kinds get no
				// marks.
				if(this.CurrentTracks.CollectionID==ObjectClass.Track)
				{
					item = this.CurrentTracks[i];
					// The link check covers only rows before DispLastLine at fill time;
					// UpdateLinkStatus marks any other range when called.
					if(!item.LinkStatus && i < TrackView.DispLastLine)
					{
						TrackView.SetLineStatus(i+1,inherit.MaskStatus5,true);
					}
					if(TrackStatusF==true && item.ObjectID==playObject)
					{
						TrackView.SetLineStatus(i+1,inherit.MaskStatus2,true);
					}
					// Cut rows get the same MaskStatus5 mark as unlinked rows, so the two look the
					// same.
					if(item.CutStatus)
					{
						TrackView.SetLineStatus(i+1,inherit.MaskStatus5,true);
					}
				}
				else if(this.CurrentTracks.CollectionID==ObjectClass.Disc)
				{
					if(MLibV.Mlib.IsCutStatus(CurrentTracks.ParentClass, CurrentTracks.ParentObjectID,ChildList.ObjectID[i]))
					{
						TrackView.SetLineStatus(i+1,inherit.MaskStatus5,true);
					}
				}
			}
			exedlg.CloseAnimetionDlg();
		}

		/// <summary>
		/// プレイリスト情報表示のための初期化
		/// </summary>
		public void InitSimpleData()
		{
			// Also reached directly, so it repeats the clear and the null check done in InitData.
			TrackView.AllLine=0;					// これ以外【0】
			TrackView.items.Clear();

			if(this.CurrentTracks==null)
			{
				return;
			}
			int listCnt= CurrentTracks.Count;

			if(listCnt>999)
			{
				exedlg.ShowAnimetionDlg();
				exedlg.BringToFront();
			}

			string str;
			SimpleTrackCollection SimpleTrackList = (SimpleTrackCollection)CurrentTracks;
			// プレイヤーインデックスをObjectCollection化
			int playObject = -1;
			int PlayParentObject = -1;
			bool TrackStatusF = false;
			int Indx = MLibV.Mlib.CurrentTrackIndex;
			if(Indx != -1)
			{
				playObject = MLibV.Mlib.CurrentTrackCollection[Indx].ObjectID;
				PlayParentObject = MLibV.Mlib.CurrentTrackCollection.ParentObjectID;
				if(this.CurrentTracks.ParentObjectID==PlayParentObject)
				{
					TrackStatusF = true;
				}
			}
			ObjectItem item = null;

			// ListItemセット
			for (int i = 0; i < listCnt; i++)
			{
				// Rows come straight from the collection's items, so link, play and cut marks are
				// set as for Track collections.
				item=SimpleTrackList[i];
				int indx;
				indx = TrackView.items.Add(new inherit.MNListItem());
				TrackView.items[indx].data =item.ObjectID;

				str = (i+1).ToString();
				TrackView.items[indx].subitems.Add(new inherit.MNLD_String(str,null));
				str =item.Title1;
				TrackView.items[indx].subitems.Add(new inherit.MNLD_String(str,null));

				// IsLink情報調べ
				if(!item.LinkStatus && i < TrackView.DispLastLine)
				{
					TrackView.SetLineStatus(i+1,inherit.MaskStatus5,true);
				}
				if(TrackStatusF==true && item.ObjectID==playObject)
				{
					TrackView.SetLineStatus(i+1,inherit.MaskStatus2,true);
				}
				if(item.CutStatus)
				{
					TrackView.SetLineStatus(i+1,inherit.MaskStatus5,true);
				}
			}

			exedlg.CloseAnimetionDlg();
			// Reached only after all rows are built; the early return on null skips it.
			SimpleTrackList.CloseSession();
		}

		/// <summary>
		/// TrackViewの番号に動的に列幅を変更
		/// </summary>
		private void Calc_TRACKNOs_width(int  Allline)
		{
			if(this.TrackView == null) return;

			try{
				Graphics gdi = Graphics.FromHwnd(TrackView.Handle);
				string snum = Allline.ToString();                                   // Draw文字ストリング数の長さより幅を求める
				// Width comes from the measured text of the line count: if "1234" measures 31.6 px
				// the column becomes (int)31 + 5 = 36 px, and anything up to 28 px keeps 28, the
				// same as col_w[0].
				SizeF sz =  gdi.MeasureString(snum,SmallFont, new SizeF(TrackView.Width,TrackView.Height));
				if(sz.Width > 28 )
				{
					TrackView.columns[0].width = (int)sz.Width + 5;
				}
				else{
					TrackView.columns[0].width = 28 ;
				}
			}catch( Exception e){
				// A failure here is only traced, and the column width stays as it was.
				Trace.WriteLine(e.ToString());
			}
		}

		/// <summary>
		/// 現在再生系のブラウズ＆プレイリスト化検索
		/// </summary>
		/// <remarks>検索中は再生中のみ選択不許可</remarks>
		/// <returns></returns>
		public bool ResetStatus()
		{
			int playObject = -1;
			int PlayParentObject = -1;
			bool TrackStatusF = false;
			int Indx = MLibV.Mlib.CurrentTrackIndex;
			// Walks ChildList by index and writes to row i+1, so it expects the rows InitData
			// built from the same collection.
			if(this.CurrentTracks==null)
			{
				return false;
			}
			if(this.CurrentTracks.CollectionID==ObjectClass.SimpleTrack)
			{
				return ResetStatusSimple();
			}
			if(Indx != -1)
			{
				playObject = MLibV.Mlib.CurrentTrackCollection[Indx].ObjectID;
				PlayParentObject = MLibV.Mlib.CurrentTrackCollection.ParentObjectID;
				if(this.CurrentTracks.ParentObjectID==PlayParentObject)
				{
					TrackStatusF = true;
				}
			}
			int total;

			bool ret = false;

			// ListItemセット
			ChildListCollection ChildList = this.CurrentTracks.ChildList;
			total = ChildList.Count;
			// 置き換わる
			for (int i = 0; i < total; i++)
			{
				// Clears the play mark on every row before setting it again, so a track that
				// stopped or changed loses its highlight; the method returns true only if some row
				// is the playing track.
				TrackView.SetLineStatus(i+1,inherit.MaskStatus2,false);
				if(TrackStatusF == true && ChildList.ObjectID[i] == playObject)
				{

					TrackView.SetLineStatus(i+1,inherit.MaskStatus2,true);
					ret = true;
				}
				// Cut state is recomputed both ways, set or cleared, for every row.
				if(MLibV.Mlib.IsCutStatus(this.CurrentTracks.ParentClass, CurrentTracks.ParentObjectID,ChildList.ObjectID[i]))
				{
					TrackView.SetLineStatus(i+1,inherit.MaskStatus5,true);
				}
				else
				{
					TrackView.SetLineStatus(i+1,inherit.MaskStatus5,false);
				}
			}
			// Ends any edit and repaints so the new marks show.
			TrackView.EditFinishEnd();
			TrackView.Invalidate();
			return ret;
		}

		/// <summary>
		/// 現在再生系のブラウズ＆プレイリスト化検索
		/// </summary>
		/// <remarks>検索中は再生中のみ選択不許可</remarks>
		/// <returns></returns>
		public bool ResetStatusSimple()
		{
			int playObject = -1;
			int PlayParentObject = -1;
			bool TrackStatusF = false;
			int Indx = MLibV.Mlib.CurrentTrackIndex;
			if(this.CurrentTracks==null)
			{
				return false;
			}
			if(Indx != -1)
			{
				playObject = MLibV.Mlib.CurrentTrackCollection[Indx].ObjectID;
				PlayParentObject = MLibV.Mlib.CurrentTrackCollection.ParentObjectID;
				if(this.CurrentTracks.ParentObjectID==PlayParentObject)
				{
					TrackStatusF = true;
				}
			}

			bool ret = false;

			SimpleTrackCollection SimpleTrackList = (SimpleTrackCollection)CurrentTracks;
			// ListItemセット
			// 置き換わる
			for (int i = 0; i < SimpleTrackList.Count; i++)
			{
				TrackView.SetLineStatus(i+1,inherit.MaskStatus2,false);
				if(TrackStatusF == true && SimpleTrackList[i].ObjectID == playObject)
				{

					TrackView.SetLineStatus(i+1,inherit.MaskStatus2,true);
					ret = true;
				}
				// Cut marks are only added here; a row that already carries MaskStatus5 keeps it.
				if(MLibV.Mlib.IsCutStatus(SimpleTrackList.ParentClass, SimpleTrackList.ParentObjectID,SimpleTrackList[i].ObjectID))
				{
					TrackView.SetLineStatus(i+1,inherit.MaskStatus5,true);
				}
			}
			TrackView.EditFinishEnd();
			TrackView.Invalidate();
			// The session is closed only on the path that reaches the end; the null return skips
			// it.
			SimpleTrackList.CloseSession();
			return ret;
		}

		/// <summary>
		/// 再生トラックNoを得る（０インデックスで返す）
		/// </summary>
		/// <returns></returns>
		public int GetPlayTrackNo()
		{
			int ret = -1;
			ObjectItem item;
			// Checks as many items as the list has rows and returns the 0-based index of the first
			// one flagged IsCurrent, or -1 if none is.
			for(int i=0;i<TrackView.items.Count;i++)
			{
				item = CurrentTracks[i];
				if(item.IsCurrent)
				{
					ret = i;
					break;
				}
			}
			return ret;
		}

		/// <summary>
		/// 指定範囲の行のリンク状態を更新
		/// </summary>
		/// <param name="topline">先頭行（1始まり）</param>
		/// <param name="bottomline">最終行</param>
		public void UpdateLinkStatus(int topline, int bottomline)
		{
			if(MLibV==null || this.CurrentTracks==null)
			{
				return;
			}
			// Only Track and SimpleTrack collections carry per-item link state; other kinds leave
			// the marks unchanged.
			if(this.CurrentTracks.CollectionID!=ObjectClass.Track &&
				this.CurrentTracks.CollectionID!=ObjectClass.SimpleTrack)
			{
				return;
			}
			ObjectItem item;
			ObjectCollection tracks = this.CurrentTracks.Clone();
			int playObject = -1;
			int PlayParentObject = -1;
			bool TrackStatusF = false;
			int Indx = MLibV.Mlib.CurrentTrackIndex;
			if(Indx != -1)
			{
				playObject = MLibV.Mlib.CurrentTrackCollection[Indx].ObjectID;
				PlayParentObject = MLibV.Mlib.CurrentTrackCollection.ParentObjectID;
				ObjectClass PlayParentClass = MLibV.Mlib.CurrentTrackCollection.ParentClass;
				// Unlike the fill methods, this also compares parent class, so a parent of another
				// kind with the same ID does not count as playing.
				if(tracks.ParentObjectID==PlayParentObject && tracks.ParentClass==PlayParentClass)
				{
					TrackStatusF = true;
				}
			}

			// topline and bottomline are 1-based and both inclusive: 3 and 5 give i = 2, 3, 4,
			// which are rows 3 to 5; the method returns once i passes the last item.
			for(int i = topline - 1; i < bottomline; i++)
			{
				if(i >= tracks.Count)
				{
					return;
				}
				item = tracks[i];
				// While this list holds the playing collection, only the play mark is set and link
				// marks stay as they were; otherwise MaskStatus5 is set for unlinked, Existance 0
				// or cut items and cleared for the rest.
				if(TrackStatusF)
				{
					if(item.ObjectID==playObject)
					{
						TrackView.SetLineStatus(i+1,inherit.MaskStatus2,true);
					}
				}
				else if(!item.LinkStatus)
				{
					TrackView.SetLineStatus(i+1,inherit.MaskStatus5,true);
				}
				else if(item.Existance==0)
				{
					TrackView.SetLineStatus(i+1,inherit.MaskStatus5,true);
				}
				else if(item.CutStatus)
				{
					TrackView.SetLineStatus(i+1,inherit.MaskStatus5,true);
				}
				else
				{
					TrackView.SetLineStatus(i+1,inherit.MaskStatus5,false);
				}
			}
		}



		struct LineData
		{
			public int slotNo;
			public int posNo;  
			public LineData(int s, int p)
			{
				this.slotNo = s;
				this.posNo = p;
			}
		}

		#region プロパティ
		/// <summary>
		/// コレクションへのアクセッサ
		/// </summary>
		public ObjectCollection CurrentTracks
		{
			set
			{
				// Setting ends any edit in the list but does not rebuild the rows; InitData has to
				// follow.
				TrackView.EditFinishEnd();
				this.currentTracks = value;
			}
			get{ return this.currentTracks; }
		}

		/// <summary>
		/// タイトルソートの指定
		/// </summary>
		public bool TitleSortAscend
		{
			set
			{
				// The flag goes to SortOperation as the direction for Title1; the sorted copy
				// replaces CurrentTracks through its setter, rows are rebuilt, and except for Disc
				// and Unknown collections the result is also handed to MLibV.
				if(this.CurrentTracks!=null)
				{
					SortOperation sortOp = new SortOperation(
						Property.Title1,value);
					CurrentTracks = CurrentTracks.GetFilterCollection(
						null,sortOp);
					this.InitData();
					if(this.CurrentTracks.CollectionID!=ObjectClass.Disc &&
						this.CurrentTracks.CollectionID!=ObjectClass.Unknown)
					{
						this.MLibV.CurrentTracks = 
							(TrackCollection)this.CurrentTracks;
					}
				}
			}
		}
		#endregion

		/// <summary>
		/// プロパティ：小フォント
		/// </summary>
		/// <returns></returns>
		public Font smallFont
		{
			// The same Font object that the number column draws with.
			get { return this.SmallFont;}
		}
	}
}
