/*
 * Sets up a borrowed MnListView as a track list: it loads icons clipped from resource sheets,
 * gives selected and current rows the same yellow, and defines the columns. InitData then fills
 * the view with 30 placeholder rows. The constructor builds the columns before any rows exist, and
 * each row's three subitems match the three columns in order: icon, track name, time. Column
 * widths come from col_w, indexed by ListColumnID.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using NordaLio.MusicServer.Appli.MCIcfSetting.MnControl;
using NordaLio.MusicServer.Appli.MCIcfSetting.MnControl.Lib;
using NordaLio.MusicServer.Appli.MCIcfSetting.Resource;
using NordaLio.MusicServer.Appli.MCIcfSetting.Common;

namespace NordaLio.MusicServer.Appli.MCIcfSetting.PanelCommon {
	/// <summary>
	/// DownList の概要の説明です。
	/// </summary>
	public class DownList {
		// CD ICON
		private Image[] onpuIcons;
		/// <summary>
		/// A 13 by 13 icon that InitData puts in every row's first subitem.
		/// </summary>
		private Image onpu3;
		/// <summary>カラムID</summary>
		/// トラック
		public enum ListColumnID { ICON, TRACKNO, TRACKNAME, TIME, NUM };

		// 先祖から借用
		private MnListView TrackView;

		/// <summary>
		/// カラム幅
		/// </summary>
		public int[] col_w = new int[] { 18, 22, 175, 40 };
		/// <summary>
		/// Changes the view's colors and replaces its columns, so any earlier column setup on that
		/// view is lost.
		/// </summary>
		public DownList( MnListView list ) {
			this.TrackView = list;

			//CD
			Image cdAll = MnResource.GetPicture( "BasePartspng" );
			// Two 12 by 12 clips that sit one above the other on the sheet, at x 58 and y 216 and
			// 228.
			onpuIcons = new Image[]{
                CMNImageNode.CreateClipImage(cdAll,58,216,12,12),
                CMNImageNode.CreateClipImage(cdAll,58,228,12,12)};

			//gakufu
			Image baseALL = MnResource.GetPicture( "MusicLibrarypng" );
			this.onpu3 = MnPaintLib.CreateClipImage( baseALL, 80, 457, 13, 13 );

			// 先頭を透明色に/行CLICK時の色
			TrackView.colors[0] = Color.Transparent;
			TrackView.colors[(int)MnListView.ItemStatus.Selected] = ColDef.SELECT_YELLOW;
			TrackView.colors[(int)MnListView.ItemStatus.Current] = ColDef.SELECT_YELLOW;
			//カラム定義
			MakeColumn();

		}
		//**********************************************************************
		//[FUNCTION]
		//	MakeColumn
		//
		//[INPUT]
		//	簡易マップのsubitemを削除して再構成(行はもう一度ADDし直し/SetデータすればＯＫ)
		//[OUTPUT]
		//	無し
		//**********************************************************************
		private void MakeColumn() {
			// アイコン＆テキスト＆フラグ＆、DEL・TEXT・ICON
			if ( TrackView.columns.Count > 0 ) {
				// Clearing first means that running MakeColumn on a view that already has columns
				// does not duplicate them.
				TrackView.columns.Clear();
			}
			// 色になるものの領域を定義 ※ここから
			Color[][]TextIconColor=new Color[][]
			{
            new Color[]{Color.Transparent,		ColDef.STRING_BLACK},	//NORMAL
			new Color[]{ColDef.SELECT_YELLOW,	ColDef.STRING_BLACK},	//SELECT
			new Color[]{ColDef.SELECT_YELLOW,	ColDef.STRING_BLACK},	//CURRENT
            };
			Color[][]TextColor=new Color[][]
			{
			new Color[]{Color.Transparent},						//NORMAL
			new Color[]{Color.Transparent},						//SELECT
			new Color[]{ColDef.STRING_BLACK},						//CURRENT
            };
			Color[][]IconColor=new Color[][]
			{
			new Color[]{Color.Transparent,		ColDef.STRING_BLACK},	//NORMAL
			new Color[]{ColDef.SELECT_YELLOW,	ColDef.STRING_BLACK},	//SELECT
			new Color[]{ColDef.SELECT_YELLOW,	ColDef.STRING_BLACK},	//CURRENT
            };
			// Each column gets one color list per state: index 0 for normal, 1 for selected and 2
			// for current, as the tables' labels show.
			MnListView.MNColumn wkcol;
			wkcol = new MnListView.MNColumn( this.col_w[(int)ListColumnID.ICON] );
			// The icon column takes the one-color TextColor entries, while the name and time
			// columns take two-color entries.
			wkcol.colors[0].AddRange( TextColor[0] );
			wkcol.colors[1].AddRange( TextColor[1] );
			wkcol.colors[2].AddRange( TextColor[2] );
			wkcol.h_Alignment = MnListView.SubItem_Alignment.Far;
			TrackView.columns.Add( wkcol );
			// トラック名
			wkcol = new MnListView.MNColumn( this.col_w[(int)ListColumnID.TRACKNAME] );
			// LD_ONLY is set on the name and time columns but not on the icon column.
			wkcol.attribute[(int)MnListView.ItemAttribute.LD_ONLY] = true;
			wkcol.colors[0].AddRange( IconColor[0] );
			wkcol.colors[1].AddRange( IconColor[1] );
			wkcol.colors[2].AddRange( IconColor[2] );
			TrackView.columns.Add( wkcol );
			// 時間
			wkcol = new MnListView.MNColumn( this.col_w[(int)ListColumnID.TIME] );
			wkcol.attribute[(int)MnListView.ItemAttribute.LD_ONLY] = true;
			wkcol.colors[0].AddRange( TextIconColor[0] );
			wkcol.colors[1].AddRange( TextIconColor[1] );
			wkcol.colors[2].AddRange( TextIconColor[2] );
			TrackView.columns.Add( wkcol );
		}
		/// <summary>
		/// DownListの最初の全データ(最大３０トラック表示)を準備
		/// </summary>
		/// <remarks>
		/// 初回表示のみ使用
		/// アイテム：プレイリストスロット
		/// サブアイテム：
		/// アイコン＆選択番号＆プレイリスト名＆プレイリスト名用アイコン(DEL/TEXT/ICON)
		/// サブアイテムのイメージ
		///｜アイコン｜＿｜選択番号｜プレイリスト名｜＿＿｜プレイリスト名用アイコン｜
		/// LD_ONLY=trueなので、プレイリスト名に対するもの、それ以外は入力できない(そのはず)
		///</remarks>
		public void InitData() {
			int i;
			// AllLine and the items are reset, so repeated calls start from an empty list.
			this.TrackView.AllLine = 0;
			this.TrackView.items.Clear();
			// Adds rows 1 to 30, and each item's data holds its 1-based number.
			for ( i = 1; i <= 30; i++ ) {
				int itemnum;
				itemnum = this.TrackView.items.Add( new MnListView.MNListItem() );
				this.TrackView.items[itemnum].data = i;
				this.TrackView.items[itemnum].subitems.Add( new MnListView.MNLD_Image( onpu3 ) );
				string tmp = "trackNO" + i.ToString();
				this.TrackView.items[itemnum].subitems.Add( new MnListView.MNLD_String( tmp, null ) );
				// Every row gets the same fixed placeholder time string.
				tmp = "99':99\"";
				this.TrackView.items[itemnum].subitems.Add( new MnListView.MNLD_String( tmp, null ) );
			}
		}
		#region 行に関する定義
		// 行データ
		private struct LineData {
			/// <summary>
			/// Pairs a slot number with a position number for one row.
			/// </summary>
			public int slotNo;
			public int posNo;
			public LineData( int s, int p ) { slotNo = s; posNo = p; }
		};
		#endregion
	}
}
