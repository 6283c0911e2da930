/*
 * Fills an MnListView with one row per disc object ID in DiscObjID. Each row takes its icon, title
 * and formatted duration from the item that MLibV.AllDiscs returns for that ID. The constructor
 * sets colours and font and builds three columns. InitData rebuilds every row from the ID list
 * and, through Calc_TIMEs_width, widens the time column when a duration string is wider than the
 * widest seen so far. RemoveDisc removes a row and its ID together, ConfirmAlbum drops IDs the
 * library no longer resolves, and GetLineNoFromObjID maps an ID to a line number. DiscObjID must
 * be assigned before InitData adds any rows.
 */
using System;
using NordaLio.MusicServer.Library;
using NordaLio.MusicServer.Library.McVirtualMan;
using System.Windows.Forms;
using System.Drawing;
using NordaLio.MusicServer.Appli.NorvoLio.Resource;
using NordaLio.MusicServer.Appli.NorvoLio.Common;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib;
using System.Collections;
using NordaLio.MusicServer.Appli.NorvoLio.MusicLib;

namespace NordaLio.MusicServer.Appli.NorvoLio.CDRip
{
	/// <summary>
	/// ハードディスクドライブのデータ管理
	/// </summary>
	public class CDRipHDDDiscData
	{
		#region カラム定義
		/// <summary>
		/// カラムの定義
		/// </summary>
		public enum ListColumnID
		{
			/// <summary>
			/// These values index TrackView.columns in InitData, so their order must match the
			/// order in which MakeColumn adds the columns; NUM equals the column count, 3.
			/// </summary>
			ICON = 0,
			TRACKNAME,
			TIME,
			NUM
		}
		#endregion

		#region メンバ変数
		/// <summary>
		/// MN_listview
		/// </summary>
		private MnListView TrackView = null;

		/// <summary>
		/// onpu icon [0]=Iconを [1]=onpuを
		/// </summary>
		private Image[] onpuIcons;

		/// <summary>
		/// MLibVreal Control class
		/// </summary>
		private MLibVirtual MLibV = null;

		/// <summary>
		/// The width of Time column becomes wider in proportion to the length of "Time" .
		/// </summary>
		public int[] col_w = { 19,  166, 40};

		/// <summary>
		/// the longest character string of Tracks.
		/// </summary>
		private int LongestTime = 50;
		/// <summary>
		/// Pixel-sized font used both to draw the time column and to measure strings in
		/// Calc_TIMEs_width, so the measured widths match the drawn text.
		/// </summary>
		private Font SmallFont;
		/// <summary>
		/// The flag for the length of character string of Tracks gets longer.
		/// </summary>
		private bool ChangeTIMEsWidth = false;
	
		/// <summary>
		/// disc のオブジェクトID
		/// </summary>
		private ArrayList discObjID;

		#endregion

#region 構造体定義
		/// <summary>
		/// ラインデータの定義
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
#endregion

		/// <summary>
		/// クラスコンストラクタ
		/// </summary>
		/// <param name="list">MnListViewクラスの実体</param>
		public CDRipHDDDiscData( MnListView list, MLibVirtual mvir )
		{
			TrackView = list;
			// クラスの作成
			MLibV = mvir;

			//アイコン貼り込み処理
			Image image = MnResource.GetPicture("icon_png");
			onpuIcons = new Image[2];
			// Cuts two 16x16 pieces at different vertical offsets from one sheet; piece 0 goes in
			// the first image slot of each row and piece 1 in the other two slots.
			onpuIcons[0] = CMNImageNode.CreateClipImage( image, 0, 0x78, 0x10, 0x10 );	// Library curr
			onpuIcons[1] = CMNImageNode.CreateClipImage( image, 0, 0x88, 0x10, 0x10 );	// HD curr

			//カラーのセット
			TrackView.colors[(int)MnListView.ColSetID.NORMAL] = ColDef.PANEL_DOWNBACK2;
			TrackView.colors[(int)MnListView.ColSetID.SELECT] = ColDef.SELECT_YELLOW;
			TrackView.colors[(int)MnListView.ColSetID.STATUS1] = ColDef.SELECT_YELLOW;

			FontFamily family = new FontFamily( "Arial" );
			SmallFont = new Font( family, 12, FontStyle.Regular, GraphicsUnit.Pixel );	

			// コラムヘッダーの作成
			MakeColumn();
		}

		#region Method : Column作成
		/// <summary>
		/// コラムヘッダーコントロール初期化メソッド
		/// </summary>
		private void MakeColumn()
		{
			// Clearing first means a repeated call rebuilds the columns instead of appending a
			// second set.
			if( TrackView.columns.Count > 0 )
				TrackView.columns.Clear();

			// カラムデータ作成
			MnListView.MNColumn col;

			//series
			//	normal					select					disable					play					recommend
			Color[][] serise_back	= {	new Color[]{Color.Transparent},new Color[]{ColDef.LIST_SEL_BACK},	new Color[]{ColDef.LIST_DSEL_BACK},	new Color[]{Color.Transparent},	new Color[]{Color.Transparent},new Color[]{Color.Transparent} };
			// Six states, each pairing a background with a string colour; both text columns
			// receive the same six, while the icon column gets the one-colour backgrounds from
			// serise_back.
			Color[][] serise_string	= {	new Color[]{Color.Transparent,ColDef.STRING_BLACK},	new Color[]{ColDef.LIST_SEL_BACK,ColDef.LIST_SEL_STRING},	new Color[]{ColDef.LIST_DSEL_BACK,ColDef.LIST_DSEL_STRING},	new Color[]{ColDef.LIST_PLAY_BACK,ColDef.LIST_PLAY_STRING},	new Color[]{Color.Transparent,ColDef.LIST_REC_STRING},	new Color[]{ColDef.LIST_REC_BACK,ColDef.LIST_REC_STRING} };

			col = new MnListView.MNColumn( col_w[0]);
			//色設定
			col.colors[0].AddRange( serise_back[0] );
			col.colors[1].AddRange( serise_back[1] );
			col.colors[2].AddRange( serise_back[2] );
			col.colors[3].AddRange( serise_back[3] );
			col.colors[4].AddRange( serise_back[4] );
			col.colors[5].AddRange( serise_back[5] );
			//サブアイテムの表示場所を設定
			col.h_Alignment = MnListView.SubItem_Alignment.Far;
			col.v_Alignment = MnListView.SubItem_Alignment.Center;
			//サブアイテムの収まりかたを設定
			col.attribute[2]=true;
			TrackView.columns.Add( col );

			col = new MnListView.MNColumn( col_w[1] );
			//サブアイテムの収まりかたを設定
			col.attribute[1]=true;
			//色設定
			col.colors[0].AddRange( serise_string[0] );
			col.colors[1].AddRange( serise_string[1] );
			col.colors[2].AddRange( serise_string[2] );
			col.colors[3].AddRange( serise_string[3] );
			col.colors[4].AddRange( serise_string[4] );
			col.colors[5].AddRange( serise_string[5] );
			col.attribute[2]=true;
			col.LeftMargin=5;
			TrackView.columns.Add( col );

			col = new MnListView.MNColumn( col_w[2] );
			//色設定
			col.colors[0].AddRange( serise_string[0] );
			col.colors[1].AddRange( serise_string[1] );
			col.colors[2].AddRange( serise_string[2] );
			col.colors[3].AddRange( serise_string[3] );
			col.colors[4].AddRange( serise_string[4] );
			col.colors[5].AddRange( serise_string[5] );
			//サブアイテムの表示場所を設定
			col.h_Alignment = MnListView.SubItem_Alignment.Far;
			col.attribute[2]=true;
			//フォントと余白を設定
			col.ColumFont = SmallFont;
			col.RightMargin = -3;
			TrackView.columns.Add( col );
		}
		#endregion

		#region Method : テーブルデータクリア
		/// <summary>
		/// テーブルデータを空にする（コラムは残す）
		/// </summary>
		public void ClearData()
		{
			// Only rows and the line count are reset; the columns and their widths stay.
			TrackView.AllLine = 0;
			TrackView.items.Clear();
		}
		#endregion

		#region Method : テーブルデータ初期化
		/// <summary>
		/// ディスク一覧からテーブルデータを作り直す
		/// </summary>
		public void InitData()
		{
			// ライン情報の初期化
			TrackView.AllLine = 0;			
			// リストビューの初期化
			TrackView.items.Clear();

			// The rows are already cleared at this point, so a null list leaves an empty view.
			if( DiscObjID == null )
                return;

			int count = DiscObjID.Count;
			ObjectItem item;
			int objid;
			string timedata = "";
			for( int i = 0; i < count; ++i )
			{
				// データの抜き取り
				objid = (int)DiscObjID[i];
				// Every ID is expected to resolve here because the next lines read from item;
				// ConfirmAlbum removes IDs that no longer resolve.
				item = MLibV.AllDiscs.GetItemFromObjectID( objid );

				// １行分
				int index = TrackView.items.Add( new MnListView.MNListItem() );
				// The row stores its object ID, and rows are added in list order, so row index i
				// and DiscObjID index i refer to the same disc.
				TrackView.items[index].data = item.ObjectID;

				// １アイコン
				TrackView.items[index].subitems.Add( new MnListView.MNLD_Image( onpuIcons[0], onpuIcons[1], onpuIcons[1] ) );
				// ２タイトル
				timedata = "";
				if( !item.IsNull( Property.Title1 ) )
					timedata = item.Title1;
				TrackView.items[index].subitems.Add( new MnListView.MNLD_String( timedata, null ) );
				
				// ３時間
				timedata = "";
				if( !item.IsNull( Property.Duration ) )
				{
					timedata = MLibV.GetTimeString( item.Duration );
					
					Calc_TIMEs_width(timedata);
				}
				TrackView.items[index].subitems.Add( new MnListView.MNLD_String( timedata, null ) );	
			}
			// Widths change only if some measurement beat LongestTime. Example: LongestTime starts
			// at 50, a duration measures 57.3 px, LongestTime becomes 62, and with a 300 px view
			// and a 19 px icon column the title width is 300 - (62 + 19 + 20) = 199. Neither the
			// flag nor LongestTime is ever reset, so later rebuilds keep the wider column.
			if( ChangeTIMEsWidth == true )
			{
				TrackView.columns[(int)ListColumnID.TIME].width = LongestTime;
				TrackView.columns[(int)ListColumnID.TRACKNAME].width = TrackView.Width - ( TrackView.columns[(int)ListColumnID.TIME].width + TrackView.columns[(int)ListColumnID.ICON].width + 20 );

			}
		}
		#endregion

		#region Method : ITEMの時間を計算して表を更新
		/// <summary>
		/// Measures the string through a Graphics created from the list's window handle, with
		/// layout bounded by the view size. Any exception is only traced, which leaves the widths
		/// unchanged.
		/// </summary>
		private void Calc_TIMEs_width( string time )
		{
			if( TrackView == null )
				return;

			try
			{
				SizeF stringsize;
				using( Graphics g = Graphics.FromHwnd(TrackView.Handle) )
				{
					stringsize = g.MeasureString( time, SmallFont, new Size( TrackView.Width, TrackView.Height ) );
				}
				float width = stringsize.Width;
				if( width > LongestTime )
				{
					ChangeTIMEsWidth = true;
					// The fraction is truncated and 5 px of padding is added.
					LongestTime = (int)width + 5;
				}

			}
			catch( System.Exception e )
			{
				System.Diagnostics.Trace.WriteLine( e.ToString() );
			}

		}
		#endregion

		#region Method : ディスク削除
		/// <summary>
		/// The index is zero-based and is applied to both lists so they stay aligned; AllLine is
		/// not changed here.
		/// </summary>
		public void RemoveDisc( int index )
		{
			TrackView.items.RemoveAt( index );
			DiscObjID.RemoveAt( index );
		}
		#endregion

		#region Method : 推奨アルバムの確定
		/// <summary>
		/// ライブラリに存在しないディスクを一覧から除く
		/// </summary>
		public void ConfirmAlbum()
		{

			// データが無ければおわる
			if( DiscObjID == null )
				return;

			ObjectItem item;
			// Walking backwards means RemoveAt never shifts an entry that has not been visited
			// yet. Only the ID list shrinks; the rows change after the next InitData.
			for( int i = DiscObjID.Count-1; i >= 0; --i )
			{
				item = MLibV.AllDiscs.GetItemFromObjectID((int)DiscObjID[i]);
				if( item == null )
					DiscObjID.RemoveAt( i );

			}
		}
		#endregion

		#region Method : 行番号の取得
		/// <summary>
		/// ObjectID から行番号を返す  見つからない場合は -1 を返す
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		public int GetLineNoFromObjID( int id )
		{
			int rt = -1;
			for( int i = 0; i < DiscObjID.Count; ++i )
			{
				if( id == (int)DiscObjID[i] )
				{
					// Adding one skips the header line, so an ID at list index 0 gives 1; an
					// absent ID gives -1.
					rt = i+1; //見出しぶんずらす
					break;
				}
			}
			return rt;
		}
		#endregion

		#region  << ユーザープロパティ >>///////////////////////////////////////////////////
		/// <summary>
		/// A property that reads data list which is written on HD.
		/// </summary>
		public ArrayList DiscObjID
		{
			// Hands out the same ArrayList reference, so RemoveDisc and ConfirmAlbum change the
			// caller's list in place.
			get{return discObjID;}
			set{discObjID = value;}
		}
		#endregion
	}
}
