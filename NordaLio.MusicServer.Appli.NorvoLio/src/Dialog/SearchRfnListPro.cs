/*
 * Fills a two-column MnListView, with an icon and a name, from a string array of entries, shown in
 * ascending or descending order. The constructor clips eight 16x16 icons from one sheet, sets the
 * view colors and builds the columns. InitData stores the search target and then runs the
 * ascending or descending fill according to upF, and setting UpF refills at once. Each fill clears
 * the view, stores each row's source index in its item data, picks an icon by target and records
 * the shown text in dispStr. For disc names, a case-insensitive binary search over the library's
 * disc titles picks the CD or file icon and takes the library's spelling of the title.
 */
using System;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib;
using NordaLio.MusicServer.Appli.NorvoLio.Dialog;
using NordaLio.MusicServer.Library.McVirtualMan;
using System.Drawing;
using System.Collections;
using NordaLio.MusicServer.Appli.NorvoLio.Resource;
using NordaLio.MusicServer.Appli.NorvoLio.Common;
using NordaLio.MusicServer.Appli.NorvoLio.MusicLib;

namespace NordaLio.MusicServer.Appli.NorvoLio.Dialog
{
	/// <summary>
	/// ListView の初期化および商泉クラス
	/// </summary>
	public class SearchRfnListPro
	{
		// Optinal Values Definition
		public int[] col_w = {19 , 175};
		/// <summary>
		/// ICON selects width 19 and TRACKNAME selects width 175 from col_w.
		/// </summary>
		public enum ListColumnID {ICON,TRACKNAME,NUM};
		/// <summary>
		/// Values index iconFringe, and each normal icon is directly followed by its selected
		/// variant.
		/// </summary>
		public enum icon {iconGenre,iconGenreS,iconArtist,iconArtistS,iconFileDisc,iconFileDiscS,iconCDDisc,iconCDDiscS};

		// Class Variables
		private MnListView				TrackView;
		private MLibVirtual				MLibV;
		private Image[]					iconFringe;
		private TrackCollection			currentTracks;
		/// <summary>
		/// Source strings for the rows, and each row's item data is its index into this array in
		/// either order.
		/// </summary>
		private string[]				PList;
		private	ChildListCollection		searchAlbum;
		private Property				fringe;
		/// <summary>
		/// True means ascending, which is the starting order.
		/// </summary>
		private	bool					upF	= true;
		/// <summary>
		/// Holds the displayed text in display order, so entry k matches row k of TrackView.
		/// </summary>
		private	ArrayList				dispStr = new ArrayList();

		// Class Structure
		private struct LineData
		{
			public int slotNo ;
			public int posNo ;
			public LineData ( int s , int p )	{	slotNo = s ;	posNo = p ;		}
		}

		#region リスト用初期処理
		///	<summary>
		///	リスト用初期化
		///	</summary>
		/// <param name="list">表示するリスト</param>
		/// <param name="mvir">ライブラリ類</param>
		public SearchRfnListPro( MnListView list , MLibVirtual mvir )
		{
			TrackView	= list;
			MLibV		= mvir;

            Image icn = MnResource.GetPicture("icon_png");
			// The x offset picks the kind (32 genre, 48 artist, 16 file disc, 0 CD disc) and the y
			// offset picks the state (120 normal, 136 selected), in the order of the icon enum.
			iconFringe = new Image[] {
						CMNImageNode.CreateClipImage(icn, 32, 120, 16, 16),
						CMNImageNode.CreateClipImage(icn, 32, 136, 16, 16),
						CMNImageNode.CreateClipImage(icn, 48, 120, 16, 16),
						CMNImageNode.CreateClipImage(icn, 48, 136, 16, 16),
						CMNImageNode.CreateClipImage(icn, 16, 120, 16, 16),
						CMNImageNode.CreateClipImage(icn, 16, 136, 16, 16),
						CMNImageNode.CreateClipImage(icn, 0, 120, 16, 16),
						CMNImageNode.CreateClipImage(icn, 0, 136, 16, 16),
						};

			//　色の設定
			TrackView.colors[(int)MnListView.ColSetID.NORMAL] = ColDef.PANEL_DOWNBACK;
			// Selected rows and STATUS1 rows share the same yellow.
			TrackView.colors[(int)MnListView.ColSetID.SELECT] = ColDef.SELECT_YELLOW;
			TrackView.colors[(int)MnListView.ColSetID.STATUS1] = ColDef.SELECT_YELLOW;

			// Columns are rebuilt from scratch here, since MakeColumn clears any that exist.
			MakeColumn();
		}
		#endregion

		#region	列の初期化
		/// <summary>
		/// 列の初期化
		/// </summary>
		private	void	MakeColumn()
		{
			// Initilize Column.
			if (TrackView.columns.Count > 0)	TrackView.columns.Clear();

			// -----------------------------------------------------
			// This is column 1 (icon).
			// -----------------------------------------------------
			// Set colors.
			Color[][] col1 = {
								new Color[] { Color.Transparent },
								new Color[] { ColDef.LIST_SEL_BACK, },
								new Color[] { ColDef.LIST_DSEL_BACK, },
								new Color[] { ColDef.LIST_PLAY_BACK, },
								new Color[] { Color.Transparent },
								new Color[] { ColDef.LIST_REC_BACK }
							};
			// Both tables list six states in the same order, with col1 giving only backgrounds for
			// the icon column and col2 giving background and text colors for the name column.
			Color[][] col2 = {
								new Color[] { Color.Transparent, 		ColDef.STRING_BLACK },
								new Color[] { ColDef.LIST_SEL_BACK, 	ColDef.LIST_SEL_STRING },
								new Color[] { ColDef.LIST_DSEL_BACK, 	ColDef.LIST_DSEL_STRING },
								new Color[] { ColDef.LIST_PLAY_BACK,	ColDef.LIST_PLAY_STRING },
								new Color[] { Color.Transparent, 		ColDef.LIST_REC_STRING },
								new Color[] { ColDef.LIST_REC_BACK, 	ColDef.LIST_REC_STRING }
							};

			// Set width and style.
			MnListView.MNColumn col = new MnListView.MNColumn(col_w[(int)ListColumnID.ICON]);
			// State slot i of the column receives row i of the table.
			col.colors[0].AddRange(col1[0]);
			col.colors[1].AddRange(col1[1]);
			col.colors[2].AddRange(col1[2]);
			col.colors[3].AddRange(col1[3]);
			col.colors[4].AddRange(col1[4]);
			col.colors[5].AddRange(col1[5]);
			// Icons sit at the far horizontal side and are centered vertically.
			col.h_Alignment = MnListView.SubItem_Alignment.Far;
			col.v_Alignment = MnListView.SubItem_Alignment.Center;
			TrackView.columns.Add(col);

			// -----------------------------------------------------
			// This is column 2 (name)
			// -----------------------------------------------------
			// Set colors.
			col = new MnListView.MNColumn(col_w[(int)ListColumnID.TRACKNAME]);
			col.colors[0].AddRange(col2[0]);
			col.colors[1].AddRange(col2[1]);
			col.colors[2].AddRange(col2[2]);
			col.colors[3].AddRange(col2[3]);
			col.colors[4].AddRange(col2[4]);
			col.colors[5].AddRange(col2[5]);
			// Leaves a margin of 2 before the name text.
			col.LeftMargin = 2;
			TrackView.columns.Add(col);
		}
		#endregion

		#region	昇順データ取得
		/// <summary>
		/// タイトル一覧データの取得
		/// </summary>
		public	void	InitDataUp()
		{
			int					dList;
			string				sTiitle;
			ChildListCollection	sa = null;
			string[]			SaTitle = null;

			// With no source array the view keeps its current rows.
			if (this.PList == null) return;

			//　初期化
			TrackView.AllLine = 0;
			TrackView.items.Clear();
			// Selection is cleared together with the items, so no selection refers to a removed
			// row.
			TrackView.SelectClear();

			// アイテム数を取得しておく（速度アップのため）
			dList = this.PList.Length;

			// リストの中に検索文字が有るかの判定用
			dispStr.Clear();

			// アルバム名検索の場合には The が付いているアルバム名が有るため
			// アイテムイメージ用のアルバム名判定用アルバム一覧
			if (this.fringe == Property.DiscName)
			{
				// Only the disc-name target loads the library disc list, and sa and SaTitle stay
				// null otherwise, being read only in the DiscName case.
				sa		= MLibV.AllDiscs.ChildList;
				SaTitle	= sa.Title1;
			}
		

			for (int i = 0; i < dList; i++)
			{
				// Add returns the new row index n, while data keeps the source index i.
				int n = TrackView.items.Add(new MnListView.MNListItem());
				TrackView.items[n].data = i;
				sTiitle = PList[i].ToString();
	
				// アイテムイメージの設定
				switch (this.fringe)
				{
					case	Property.Genre:
						TrackView.items[n].subitems.Add(new MnListView.MNLD_Image(iconFringe[(int)icon.iconGenre], iconFringe[(int)icon.iconGenreS] , iconFringe[(int)icon.iconGenreS]));
						break;
					case	Property.Artist1:
						TrackView.items[n].subitems.Add(new MnListView.MNLD_Image(iconFringe[(int)icon.iconArtist], iconFringe[(int)icon.iconArtistS] , iconFringe[(int)icon.iconArtistS]));
						break;
					case	Property.DiscName:
						int	i2;
						// Searches all of Title1, which must be sorted the way lower-cased
						// CompareTo orders it; when nothing matches, no icon is added and the
						// entry's own text is kept.
						if ((i2 = BinarysearchInsensitive(sTiitle,0,SaTitle.Length - 1,SaTitle)) >=0)
						{
							if (sa.ClassID[i2] == ObjectClass.CDDisc)
							{
								TrackView.items[n].subitems.Add(new MnListView.MNLD_Image(iconFringe[(int)icon.iconCDDisc], iconFringe[(int)icon.iconCDDiscS] , iconFringe[(int)icon.iconCDDiscS]));
							}
							else
							{
							TrackView.items[n].subitems.Add(new MnListView.MNLD_Image(iconFringe[(int)icon.iconFileDisc], iconFringe[(int)icon.iconFileDiscS] , iconFringe[(int)icon.iconFileDiscS]));
							}
							// Shows the library's spelling, so an entry "abbey road" that matches
							// "Abbey Road" is displayed as "Abbey Road".
							sTiitle = sa.Title1[i2];				
						}
						break;
				}
				// Records the final text, which may be the library's spelling rather than PList's.
				dispStr.Add((object)sTiitle);
				TrackView.items[n].subitems.Add(new MnListView.MNLD_String(sTiitle, null));
			}
			// リストを再描画
			TrackView.Invalidate();
		}
		#endregion

		#region	データ取得
		/// <summary>
		/// タイトル一覧データの取得
		/// </summary>
		/// <param name="pFringe">検索対象</param>
		public	void	InitData(Property pFringe)
		{
			// The target must be stored first, because the fill's switch reads fringe.
			this.fringe = pFringe;
			if (upF)	InitDataUp();
			else		InitDataDown();
		}
		#endregion

		#region	降順データ取得処理
		/// <summary>
		/// データ取得(降順)
		/// </summary>
		public	void	InitDataDown()
		{
			int					dList;
			string				sTiitle;
			ChildListCollection	sa = null;
			string[]			SaTitle = null;

			if (this.PList == null) return;

			//　初期化
			TrackView.AllLine = 0;
			TrackView.items.Clear();
			TrackView.SelectClear();

			// アイテム数を取得しておく（速度アップのため）
			dList = this.PList.Length;
		
			// リストの中に検索文字が有るかの判定用
			dispStr.Clear();

			// アルバム名検索の場合には The が付いているアルバム名が有るため
			// アイテムイメージ用のアルバム名判定用アルバム一覧
			if (this.fringe == Property.DiscName)
			{
				sa		= MLibV.AllDiscs.ChildList;
				SaTitle	= sa.Title1;
			}

			// Walks from the last entry backward, so with three entries the rows carry data 2, 1,
			// 0.
			for (int i = dList -1; i >= 0; i--)
			{
				int n = TrackView.items.Add(new MnListView.MNListItem());
				TrackView.items[n].data = i;
				sTiitle = PList[i].ToString();
	
				// アイテムイメージの設定
				switch (this.fringe)
				{
					case	Property.Genre:
						TrackView.items[n].subitems.Add(new MnListView.MNLD_Image(iconFringe[(int)icon.iconGenre], iconFringe[(int)icon.iconGenreS] , iconFringe[(int)icon.iconGenreS]));
						break;
					case	Property.Artist1:
						TrackView.items[n].subitems.Add(new MnListView.MNLD_Image(iconFringe[(int)icon.iconArtist], iconFringe[(int)icon.iconArtistS] , iconFringe[(int)icon.iconArtistS]));
						break;
					case	Property.DiscName:
						int	i2;
						if ((i2 = BinarysearchInsensitive(sTiitle,0,SaTitle.Length - 1,SaTitle)) >=0)
						{
							if (sa.ClassID[i2] == ObjectClass.CDDisc)
							{
								TrackView.items[n].subitems.Add(new MnListView.MNLD_Image(iconFringe[(int)icon.iconCDDisc], iconFringe[(int)icon.iconCDDiscS] , iconFringe[(int)icon.iconCDDiscS]));
							}
							else
							{
							TrackView.items[n].subitems.Add(new MnListView.MNLD_Image(iconFringe[(int)icon.iconFileDisc], iconFringe[(int)icon.iconFileDiscS] , iconFringe[(int)icon.iconFileDiscS]));
							}
							sTiitle = sa.Title1[i2];				
						}
						break;
				}
				dispStr.Add((object)sTiitle);
				TrackView.items[n].subitems.Add(new MnListView.MNLD_String(sTiitle, null));
			}
		
			// リストを再描画
			TrackView.Invalidate();
		}
		#endregion

		#region	リスト初期化
		/// <summary>
		///	ListView のリセット
		/// </summary>
		public	void	itemClear()
		{
			//　初期化
			TrackView.AllLine = 0;
			// Unlike the fills, this leaves the selection and dispStr unchanged.
			TrackView.items.Clear();
		}
		#endregion

		#region	検索処理
		/// <summary>
		/// ２分サーチで、大文字小文字を無視して一致検索
		/// </summary>
		/// <param name="src">検索対象</param>
		/// <param name="left">参照データ 開始位置</param>
		/// <param name="right">参照データ 終了位置</param>
		/// <param name="dsts">参照データ</param>
		/// <returns>index（見つからない場合-1）</returns>
		private int BinarysearchInsensitive(string src, int left, int right , string[] dsts )
		{
			string dst;
			int result = -1;
			if(left <= right)
			{
				// Midpoint of the range, for example left 0 and right 2 give m = 1.
				int	m	= (left + right) / 2;
				// A null title is compared as an empty string.
				if (dsts[m] != null)	dst = dsts[m].ToLower();
				else					dst = "";
					
				// Example: src "Abc" against {"abc","b","c"} with range 0..2 checks "b" first,
				// finds "abc" smaller, narrows to 0..0 and matches at 0.
				if(src.ToLower().CompareTo(dst) == 0)		result = m ;
				else if (src.ToLower().CompareTo(dst) < 0)
				{
					right = m-1;
					result = BinarysearchInsensitive(src, left, right , dsts);
				}
				else if(src.ToLower().CompareTo(dst) > 0)
				{
					left  = m+1;
					result = BinarysearchInsensitive(src, left, right, dsts);
				}
			}
			// Returns -1 once the range is empty, for example with an empty array, where right
			// starts at -1.
			return result;
		}
		#endregion

		#region	プロパティ
		/// <summary>
		/// 検索対象配列
		/// </summary>
		public TrackCollection CurrentTracks
		{
			get{ return currentTracks;	}
			set{ currentTracks = value;	}
		}

		/// <summary>
		/// 表示用文字列
		/// </summary>
		public	string[]		Listitem
		{
			// Setting the entries does not refresh the view, so call InitData or set UpF
			// afterwards.
			get{ return PList;	}
			set{ PList = value; }
		}

		/// <summary>
		/// アルバム名検索用配列
		/// </summary>
		public	ChildListCollection	SearchAlbum
		{
			get{ return searchAlbum;	}
			set{ searchAlbum = value;	}
		}

		/// <summary>
		///	昇順／降順
		/// </summary>
		public	bool				UpF
		{
			get{ return upF;	}
			set
			{
				// Refills at once in the chosen order, even when the value is unchanged.
				upF = value;
				if (upF)	InitDataUp();
				else		InitDataDown();
				TrackView.Invalidate();
			}
		}

		/// <summary>
		///	検索対象指定
		/// </summary>
		public	Property			Fringe
		{
			get{ return fringe;}
			// Unlike InitData, setting the target here does not refill the list.
			set{ fringe = value;}
		}

		/// <summary>
		/// リストの中に検索文字が有るかの判定用
		/// </summary>
		public ArrayList DispStr
		{
			// Callers read this list to check whether a string is among the shown rows, in row
			// order.
			get{ return dispStr;		}
			set{ dispStr = value;		}
		}
		#endregion
	}
}
