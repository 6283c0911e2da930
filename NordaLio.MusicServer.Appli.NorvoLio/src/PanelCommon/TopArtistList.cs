/*
 * Fills an MnListView with one row per artist from MLibVirtual and tells listeners which row is
 * selected. The constructor sets list colours, cuts two 16 x 16 icons from a sprite image and
 * builds three columns (icon, name, time) in ListColumnID order. InitData reloads every row, then
 * selects row 1 and raises ArtistSelect. Rows are numbered from 1 both there and in
 * GetLineNoFromName. While rows are built, each time string is measured, and the time column is
 * widened to fit the widest one seen.
 */
#region "Using directives"

using System;
using System.Diagnostics;	// 2004.7.16 Trace追加
using System.Drawing;

using NordaLio.MusicServer.Appli.NorvoLio;
using NordaLio.MusicServer.Appli.NorvoLio.Common;
using NordaLio.MusicServer.Appli.NorvoLio.MusicLib;
using NordaLio.MusicServer.Appli.NorvoLio.Resource;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl;
using NordaLio.MusicServer.Appli.NorvoLio.Dialog;

#endregion

namespace NordaLio.MusicServer.Appli.NorvoLio.PanelCommon {
	/// <summary>
	/// TopArtistList の概要の説明です。
	/// </summary>
	/// 
	public class TopArtistList{
		#region "Windows 構成要素デザイナ生成定義"

		/// <summary>
		/// Starting column widths in pixels, indexed by ListColumnID ICON, TRACKNAME and TIME.
		/// ResetArtistData may later overwrite the last two on the columns themselves.
		/// </summary>
		public int[] col_w = new int[] {19, 175, 50};
		#endregion

		#region "定数"
		/*============================================================================
		 *		定数
		 *===========================================================================*/

		/// <summary>リストのカラム毎のID</summary>
		public enum ListColumnID
		{
			/// <summary>アイコン</summary>	
			ICON = 0,
			/// <summary>アーティスト名</summary>
			TRACKNAME,
			/// <summary>時間</summary>
			TIME,
			/// <summary>数</summary>
			NUM,
		}

		#endregion

		#region "変数構造宣言"
		/*============================================================================
		 *		変数 & 構造宣言
		 *===========================================================================*/
		/// <summary>アーティスト一覧表示用インスタンス</summary>
		MnControl.MnListView TrackView;
		/// <summary>楽曲情報操作クラスをインスタンスにもつ</summary>
		MLibVirtual MLibV;	
		/// <summary>リスト項目表示位置</summary>
		struct LineData {
			public int slotNo;
			public int posNo;
			/// <summary>
			/// LineData
			/// </summary>
			/// <param name="s"></param>
			/// <param name="p"></param>
			public LineData(int s, int p) {
				slotNo = s;
				posNo = p;
			}

		}
		/// <summary>
		/// The two clipped icons. Each row's image cell is built with icon 0 first and icon 1 for
		/// its other two arguments.
		/// </summary>
		Image[] ArtistIcon;					// アーティストアイコン
		/// <summary>
		/// 小さい文字用のフォント
		/// </summary>
		Font SmallFont;				// 小さい文字用のフォント
		AnimetionDlg exedlg;
		/// <summary>
		/// Set once any measured time string is wider than LongestTime. It is never cleared, so
		/// later reloads keep resizing the columns.
		/// </summary>
		private bool ChangeTIMEsWidth = false; //（時間の表示　カラムサイズ変更の有無通知）
		#endregion

		/// <summary>
		/// TopArtistList
		/// </summary>
		/// <param name="list"></param>
		/// <param name="mvir"></param>
		public TopArtistList(MnListView list, MLibVirtual mvir){

			TrackView = list;
			MLibV = mvir;

			Image s = MnResource.GetPicture("icon_png");

			// Both icons come from the same sheet at x 48, at y 120 and 136.
			ArtistIcon = new Image[] {
										 CMNImageNode.CreateClipImage(s, 48, 120, 16, 16), //playing1
										 CMNImageNode.CreateClipImage(s, 48, 136, 16, 16), //available1
			};


			TrackView.colors[ (int)MnControl.MnListView.ColSetID.NORMAL]   = ColDef.PANEL_TOPBACK;
			TrackView.colors[ (int)MnControl.MnListView.ColSetID.SELECT]   = ColDef.SELECT_YELLOW;
			TrackView.colors[ (int)MnControl.MnListView.ColSetID.STATUS5]  = ColDef.SELECT_YELLOW;		

			FontFamily family = new FontFamily("Arial");
			// 12-pixel Arial, used both to draw the time column and to measure time strings, so
			// the measured width matches what is drawn.
			SmallFont = new Font(family,12,FontStyle.Regular, GraphicsUnit.Pixel);
			MakeColumn();

			exedlg = new AnimetionDlg(MnResource.GetString("MusicLib_ExeDlgMsg"),"");
		}

		/// <summary>
		/// MakeColumn
		/// </summary>
		private void MakeColumn ()
		{
			// Existing columns are dropped so rebuilding never duplicates them.
			if(TrackView.columns.Count>0)
			{
				TrackView.columns.Clear();
			}


			// Six rows, one per display state, in the order each column's colour lists use (0 to
			// 5). The icon column gets one background colour per state.
			Color[][] color_P = new Color[][] //各要素の各アイテムにセットする色
			{
				//NORMAL
				new Color[]{Color.Transparent},
				//SELECT
				new Color[]{ColDef.LIST_SEL_BACK},
				//DISABLE
				new Color[]{ColDef.LIST_DSEL_BACK},
				//PLAY
				new Color[]{ColDef.LIST_PLAY_BACK},
				// SEL+PLAY
				new Color[]{Color.Transparent} ,
				// DIS+PLAY
				new Color[]{ColDef.LIST_REC_BACK} ,

			};
			// The same six states for the text columns, each as a background and text colour pair.
			Color[][] color_H = new Color[][] //色アイテムにセットする色
			{
				//色セット
				new Color[]{Color.Transparent ,ColDef.STRING_BLACK},
				new Color[]{ColDef.LIST_SEL_BACK ,ColDef.LIST_SEL_STRING},
				new Color[]{ColDef.LIST_DSEL_BACK ,ColDef.LIST_DSEL_STRING},
				new Color[]{ColDef.LIST_PLAY_BACK ,ColDef.LIST_PLAY_STRING},
				new Color[]{Color.Transparent, ColDef.LIST_REC_STRING},
				new Color[]{ColDef.LIST_REC_BACK ,ColDef.LIST_REC_STRING}
			};

			MnListView.MNColumn col;

			//------------ ICON -------------------------
			col = new MnListView.MNColumn(col_w[(int)ListColumnID.ICON]);
			col.colors[0].AddRange(color_P[0]);		//NOR
			col.colors[1].AddRange(color_P[1]);		//SEL
			col.colors[2].AddRange(color_P[2]);		//DSEL
			col.colors[3].AddRange(color_P[3]);		//PLAY
			col.colors[4].AddRange(color_P[4]);		//NOR+REC
			col.colors[5].AddRange(color_P[5]);		//SEL+DEC

			col.h_Alignment = MnControl.MnListView.SubItem_Alignment.Far;
			col.v_Alignment = MnControl.MnListView.SubItem_Alignment.Center;
			// Columns are added in ListColumnID order, so later code can index TrackView.columns
			// by that enum.
			TrackView.columns.Add(col);

			//------------ TrackName -------------------------
			col = new MnListView.MNColumn(col_w[(int)ListColumnID.TRACKNAME]);
			// Only the artist name column is marked editable.
			col.attribute[(int)MnControl.MnListView.MNColumn.COLUMN_ATTR.EDIT] = true;
			col.colors[0].AddRange(color_H[0]);		//NOR
			col.colors[1].AddRange(color_H[1]);		//SEL
			col.colors[2].AddRange(color_H[2]);		//DSEL
			col.colors[3].AddRange(color_H[3]);		//PLAY
			col.colors[4].AddRange(color_H[4]);		//NOR+REC
			col.colors[5].AddRange(color_H[5]);		//SEL+DEC
			col.LeftMargin = 2;
			TrackView.columns.Add(col);

			//------------ 時間-------
			col = new MnListView.MNColumn(col_w[(int)ListColumnID.TIME]);
			col.colors[0].AddRange(color_H[0]);		//NOR
			col.colors[1].AddRange(color_H[1]);		//SEL
			col.colors[2].AddRange(color_H[2]);		//DSEL
			col.colors[3].AddRange(color_H[3]);		//PLAY
			col.colors[4].AddRange(color_H[4]);		//NOR+REC
			col.colors[5].AddRange(color_H[5]);		//SEL+DEC
			col.h_Alignment = MnControl.MnListView.SubItem_Alignment.Far;
			// Time text is right-aligned and drawn in SmallFont with a negative right margin.
			col.RightMargin = -3;
			col.ColumFont = SmallFont;
			TrackView.columns.Add(col);
		}

		/// <summary>
		/// 先頭のアーティストを選択する
		/// </summary>
		public void SelectTopArtist()
		{
			if(TrackView.items.Count > 0){
				TrackView.SetLineStatus( 1, MnListView.MaskSelect, true);
				OnArtistSelect( new ArtistSelectEventArgs(1));
			}
		}

		/// <summary>
		/// 左側　Artistデータリセット用
		/// </summary>
		public void ResetArtistData(){
			TrackView.AllLine = 0;
			TrackView.items.Clear();
			int num = MLibV.AllArtists.Count;

			// More than 999 artists shows a progress dialog during the loop. CloseAnimetionDlg is
			// called at the end in either case.
			if(num>999)
			{
				exedlg.ShowAnimetionDlg();
				exedlg.BringToFront();
			}
			for(int blknum=0; blknum<num; blknum++){
				// Each row keeps the artist name in data, which GetLineNoFromName matches later.
				// It gets three cells in column order: icon, name and formatted duration.
				int i = TrackView.items.Add(new MnListView.MNListItem());
				TrackView.items[i].data = MLibV.AllArtists[blknum].Name;			// メタデータ部分にデータ格納
				TrackView.items[i].subitems.Add(new MnListView.MNLD_Image(ArtistIcon[0], ArtistIcon[1], ArtistIcon[1]));

				string	dataString = MLibV.AllArtists[blknum].Name;	// アーティスト名
				TrackView.items[i].subitems.Add(new MnListView.MNLD_String(dataString, (string)null));
				dataString = MLibV.GetTimeString(MLibV.AllArtists[blknum].Duration);
				
				Calc_TIMEs_width( dataString );

				TrackView.items[i].subitems.Add(new MnListView.MNLD_String(dataString, (string)null));

			}
			
			// If widened, the time column takes LongestTime and the name column takes the rest,
			// minus the icon and 20 px. A list width of 300, LongestTime 63 and icon 19 give a
			// name width of 198.
			if(ChangeTIMEsWidth)
			{
				TrackView.columns[(int)ListColumnID.TIME].width = LongestTime;
				TrackView.columns[(int)ListColumnID.TRACKNAME].width = TrackView.Width - (TrackView.columns[(int)ListColumnID.TIME].width+TrackView.columns[(int)ListColumnID.ICON].width + 20);
			}

			exedlg.CloseAnimetionDlg();
		}

		//========== 時間の表示カラムサイズ自動決定（どれくらい大きくするか）=================
		private int LongestTime=50;
		
		/// <summary>
		/// 文字列のサイズ取得用メソッド
		/// </summary>
		/// <param name="time">計測したい文字列</param>
		private void Calc_TIMEs_width(string time)
		{
			if(TrackView == null)
				return;
			try{

						SizeF sf;
						// The string is measured on the list's own window with SmallFont, bounded
						// by the list's size.
						using(Graphics gh = Graphics.FromHwnd(TrackView.Handle))
							sf = gh.MeasureString(time,SmallFont,new SizeF(TrackView.Width,TrackView.Height));
						// Only growth counts: a width of 58.4 against 50 sets LongestTime to 58 +
						// 5 = 63, and narrower strings leave it alone. LongestTime is kept across
						// reloads.
						if(sf.Width > LongestTime)
						{
							ChangeTIMEsWidth = true;
							LongestTime = (int)sf.Width + 5;//LongestTimeの値を変更
						}
			}catch(Exception e) 
			{
				// A measurement failure is only traced, and the column width stays as it was.
				Trace.WriteLine(e.ToString());
			}
		}
		//=============== 時間の表示カラムサイズ自動決定 ここまで =====================

		/// <summary>
		/// AllDataLoad
		/// </summary>
		public void InitData ()
		{	
			ResetArtistData();
			SelectTopArtist();
		}
		
		#region "MnListView Event処理"
		/*============================================================================
		 *		MnListView Event処理
		 *===========================================================================*/
		public delegate void ArtistSelectEventHandler(object sender, ArtistSelectEventArgs e);
		public event ArtistSelectEventHandler ArtistSelect;

		/// <summary>
		/// Call SongList Select Trigger
		/// </summary>
		/// <param name="e"></param>
		private void OnArtistSelect(ArtistSelectEventArgs e){
			if(ArtistSelect != null)
				ArtistSelect(this, e);
		}

		/// <summary>
		/// Select Trigger用　class
		/// </summary>
		public class ArtistSelectEventArgs : System.EventArgs{
			/// <summary>
			/// 1-based row number of the selected artist.
			/// </summary>
			private int selNum;
			public ArtistSelectEventArgs(int num){
				selNum = num;
			}

			public int SelectNum{
				set{selNum = value;}
				get{return selNum;}
			}
		}

		/// <summary>
		/// 上部リストから選ばれたアーティストのリスト内位置を得る
		/// </summary>
		/// <param name="name">探したいアーティスト名</param>
		/// <returns>トップリスト内の位置</returns>
		public int GetLineNoFromName(string name){
			int retNo = -1;
			for(int i=0; i<TrackView.items.Count; i++){
				// Exact, case-sensitive comparison against each row's stored name. The first match
				// wins and its 1-based line number is returned, or -1 if none matches.
				if( (string)TrackView.items[i].data == name){
					retNo = i+1;
					break;
				}
			}

			return retNo;
		}
		#endregion
	}
}
