/*
 * Fills a caller-supplied MnListView with one row per artist name, each row showing a small icon
 * and the name's text. The constructor copies the names, cuts two 16x16 icons from a resource
 * sheet, overwrites the view's colors and rebuilds its columns through MakeColumn. Rows exist only
 * after InitData runs, and that call rebuilds them from artistInfo. The view is shared with the
 * caller, so this class replaces whatever columns, colors and items it held before.
 */
using System.Drawing;
using System.Collections;
using System.Windows.Forms;

using NordaLio.MusicServer.Appli.NorvoLio.MnControl;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib;
using NordaLio.MusicServer.Appli.NorvoLio.MusicLib;
using NordaLio.MusicServer.Appli.NorvoLio.Resource;
using IO = System.IO;

using NordaLio.MusicServer.Appli.NorvoLio.Common;


namespace NordaLio.MusicServer.Appli.NorvoLio.Dialog
{
    public class TopArtistList
    {
        /// <summary>
        /// Public, so callers can change the names before calling InitData. InitData turns each
        /// element into row text with ToString.
        /// </summary>
        public ArrayList artistInfo = new ArrayList();

        #region field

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
        /// ICON and TRACKNAME are indexes into both col_w and scol, and they set the left-to-right
        /// column order. NUM equals the column count (2) and sizes scol.
        /// </summary>
        public enum ListColumnID
        {
			ICON = 0,		// 再生アイコン
            TRACKNAME = 1, // アーティスト
			NUM,			// COLUMN NUM
		};

        /// <summary>
        /// Pixel widths indexed by ListColumnID: 18 for the icon column, 100 for the name column.
        /// </summary>
        public int[] col_w = new int[] { 18, 100 };

		// リストラインデータ
		private MnListView TrackView;		// 曲リストヘッダー
		/// <summary>
		/// Index 0 is the row's normal image, and index 1 is passed for both of the other states
		/// MNLD_Image takes.
		/// </summary>
		private Image[] ArtistIcon;

        MusicLib.MLibVirtual MLibV;
		#endregion

        /// <summary>
        /// コンストラクタ
        /// Artist情報を元にトップアーティストリストを構築する
        /// </summary>
        public TopArtistList(MLibVirtual mvir, MnListView list, ArrayList artistname )
        {
			// アーティストインフォージ初期化
			artistInfo.Clear();

			int i;
            // Copies element by element, so later changes to the caller's list do not reach
            // artistInfo; a null list throws here.
            for ( i = 0; i < artistname.Count; i++)
            {
                artistInfo.Add( artistname[i] );
            }

            MLibV = mvir;

			// 以下引数情報
			TrackView = list;

			//ジャケットアイコン
			Image bmp = MnResource.GetPicture("icon_png");
			ArtistIcon = new Image[2];
			// Clips at x = 16*3 = 48, y = 16*7+8 = 120; the second icon sits one 16-pixel cell
			// lower, at y = 136.
			ArtistIcon[0] = CMNImageNode.CreateClipImage(bmp, 16 * 3, 16 * 7 + 8, 16, 16);
			ArtistIcon[1] = CMNImageNode.CreateClipImage(bmp, 16 * 3, 16 * 8 + 8, 16, 16);

			// カラー
			TrackView.colors[0] = ColDef.PANEL_DOWNBACK;
			TrackView.colors[1] = ColDef.SELECT_YELLOW;
			TrackView.colors[2] = ColDef.SELECT_YELLOW;

            // カラムのセッティング
            MakeColumn();
		}

        // カラム初期化
        private void MakeColumn()
        {
	        // 破棄
	        if (TrackView.columns.Count > 0)
	        {
		        // Clearing first keeps the view at exactly two columns even if it already had
		        // columns.
		        TrackView.columns.Clear();
	        }

	        // color

	        Color[][][] scol = new Color[((int)ListColumnID.NUM)][][];

	        // ICON
	        scol[(int)ListColumnID.ICON] = new Color[][]
			{
				new Color[]{Color.Transparent},	// ノーマル
				new Color[]{ColDef.LIST_SEL_BACK},	// セレクト
            	new Color[]{ColDef.LIST_DSEL_BACK},	// セレクト（非フォーカス状態）
				new Color[]{ColDef.LIST_PLAY_BACK},	// プレイ
				new Color[]{Color.Transparent},	//位置情報
				new Color[]{ColDef.LIST_REC_BACK},	// 録音中
			};

	        // NAME
	        scol[(int)ListColumnID.TRACKNAME] = new Color[][]
			{
				new Color[]{Color.Transparent, ColDef.STRING_BLACK},		    // ノーマル
				new Color[]{ColDef.LIST_SEL_BACK,ColDef.LIST_SEL_STRING},	            // セレクト
				new Color[]{ColDef.LIST_DSEL_BACK, ColDef.LIST_DSEL_STRING},	    // セレクト（非フォーカス状態）
				new Color[]{ColDef.LIST_PLAY_BACK, ColDef.LIST_PLAY_STRING},	    // プレイ
				new Color[]{Color.Transparent, ColDef.LIST_REC_STRING},	// ENCフォルダ録音中でないフォルダ
				new Color[]{ColDef.LIST_REC_BACK, ColDef.LIST_REC_STRING},	// ENCフォルダ録音中フォルダ
			};

	        // Both columns copy their color lists from scol by MN.COLUMN_STATUS value, so those
	        // values must stay within the six rows defined above. Icon rows hold one color each;
	        // name rows hold a background and a string color.
	        MnListView.MNColumn column;
            

	        // ICON
	        column = new MnListView.MNColumn(col_w[(int)ListColumnID.ICON]);
	        column.colors[(int)MN.COLUMN_STATUS.NORMAL].AddRange(scol[(int)ListColumnID.ICON][(int)MN.COLUMN_STATUS.NORMAL]);
	        column.colors[(int)MN.COLUMN_STATUS.SELECT].AddRange(scol[(int)ListColumnID.ICON][(int)MN.COLUMN_STATUS.SELECT]);
	        column.colors[(int)MN.COLUMN_STATUS.DESELECT].AddRange(scol[(int)ListColumnID.ICON][(int)MN.COLUMN_STATUS.DESELECT]);
	        column.colors[(int)MN.COLUMN_STATUS.PLAY].AddRange(scol[(int)ListColumnID.ICON][(int)MN.COLUMN_STATUS.PLAY]);
	        column.colors[(int)MN.COLUMN_STATUS.POS].AddRange(scol[(int)ListColumnID.ICON][(int)MN.COLUMN_STATUS.POS]);
	        column.colors[(int)MN.COLUMN_STATUS.REC].AddRange(scol[(int)ListColumnID.ICON][(int)MN.COLUMN_STATUS.REC]);
	        // Only the icon column is centered; the name column keeps the default alignment.
	        column.h_Alignment = MnListView.SubItem_Alignment.Center;
	        column.v_Alignment = MnListView.SubItem_Alignment.Center;
	        column.attribute[2] = true;
	        TrackView.columns.Add(column);

	        // TRACK
	        column = new MnListView.MNColumn(col_w[(int)ListColumnID.TRACKNAME]);
	        column.colors[(int)MN.COLUMN_STATUS.NORMAL].AddRange(scol[(int)ListColumnID.TRACKNAME][(int)MN.COLUMN_STATUS.NORMAL]);
	        column.colors[(int)MN.COLUMN_STATUS.SELECT].AddRange(scol[(int)ListColumnID.TRACKNAME][(int)MN.COLUMN_STATUS.SELECT]);
	        column.colors[(int)MN.COLUMN_STATUS.DESELECT].AddRange(scol[(int)ListColumnID.TRACKNAME][(int)MN.COLUMN_STATUS.DESELECT]);
	        column.colors[(int)MN.COLUMN_STATUS.PLAY].AddRange(scol[(int)ListColumnID.TRACKNAME][(int)MN.COLUMN_STATUS.PLAY]);
	        column.colors[(int)MN.COLUMN_STATUS.POS].AddRange(scol[(int)ListColumnID.TRACKNAME][(int)MN.COLUMN_STATUS.POS]);
	        column.colors[(int)MN.COLUMN_STATUS.REC].AddRange(scol[(int)ListColumnID.TRACKNAME][(int)MN.COLUMN_STATUS.REC]);
	        column.attribute[2] = true;
	        TrackView.columns.Add(column);
	        
        }


        /// <summary>
        /// リスト項目を作る
        /// </summary>
        public void InitData()
        {

            string strFileName;
            // Resetting AllLine and the items lets InitData be called again without duplicating
            // rows.
            TrackView.AllLine = 0;
			TrackView.items.Clear();
			ArrayList idata = new ArrayList();
			idata.Clear();
			
			for (int i = 0; i < artistInfo.Count; i++ )
			{
				// Add returns the new item's index, which the following lines use to fill that
				// item.
				int w_ln = TrackView.items.Add( new MnListView.MNListItem());
				// Stores a 1-based position, so the third name in artistInfo gets data 3.
				TrackView.items[w_ln].data = i + 1;
				// Subitems must be added in column order: the image first for ICON, then the
				// string for TRACKNAME.
				TrackView.items[w_ln].subitems.Add( new MnListView.MNLD_Image( ArtistIcon[0], ArtistIcon[1], ArtistIcon[1] ) );
			
				// A null element in artistInfo throws here.
				strFileName = artistInfo[i].ToString();
				TrackView.items[w_ln].subitems.Add( new MnListView.MNLD_String( strFileName, null ) );
			}
        }
	}
}
