/*
 * Fills an MnListView with one checkable row for each entry of a caller-supplied list of names.
 * The constructor sets the view's normal, selected and status colours, rebuilds its two columns in
 * MakeColumn (an 18-pixel check-image column and a 200-pixel name column), then fills the rows in
 * InitData. Each row's data holds its index into the path list, so a row maps back to its entry
 * only while that list stays unchanged. The Path setter does not refresh the view, so InitData has
 * to be called again after it.
 */
using System.Collections.Generic;
using System.Collections;
using System.Drawing;

using NordaLio.MusicServer.Appli.NorvoLio.Common;
using NordaLio.MusicServer.Appli.NorvoLio.Resource;   
using NordaLio.MusicServer.Appli.NorvoLio.MnControl;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib;
using NordaLio.MusicServer.Library.McVirtualMan;

namespace NordaLio.MusicServer.Appli.NorvoLio.FileImport
{
	/// <summary>
	/// ファイル
	/// </summary>
	public class RecommendList
	{
		/// <summary>
		/// CHECK and TRACKNAME index col_w and match the order in which the columns are added; NUM
		/// equals the column count.
		/// </summary>
		public enum ListColumnID : int {
			CHECK,
			TRACKNAME,
			NUM
		}

		//**********************************************
		//		プライベートフィールド
		//**********************************************
		
		private MnListView TrackView;
		/// <summary>
		/// Three 12x12 clips, all at x=168 and taken from y 82, 69 and 56, passed in that order to
		/// every row's check image.
		/// </summary>
		private System.Drawing.Image[] chkIcons;
		private ArrayList path = new ArrayList();

				
		//**********************************************
		//		パブリックフィールド
		//**********************************************
		public int[] col_w = { 18, 200 };
		
		//**********************************************
		//		コンストラクタ
		//**********************************************
		public RecommendList(MnListView list, System.Collections.ArrayList p) {

			TrackView = list;
            // The list is kept by reference, not copied, and p must not be null because InitData
            // reads its Count.
            path = p;

			Image iconset1 = MnResource.GetPicture("icon_png");
			chkIcons = new System.Drawing.Image[] {
				CMNImageNode.CreateClipImage(iconset1, 168, 82, 12, 12),
				CMNImageNode.CreateClipImage(iconset1, 168, 69, 12, 12),
				CMNImageNode.CreateClipImage(iconset1, 168, 56, 12, 12),

			};
			
            TrackView.colors[(int)MnListView.ColSetID.NORMAL] = ColDef.PANEL_DOWNBACK;
            TrackView.colors[(int)MnListView.ColSetID.SELECT] = ColDef.SELECT_YELLOW;
            // STATUS1 rows use the same yellow as selected rows.
            TrackView.colors[(int)MnListView.ColSetID.STATUS1] = ColDef.SELECT_YELLOW;

            // リストビューのカラムを作成
            MakeColumn();

            // 一覧リストの初期化
            InitData();
		}
        #region MakeClloumn(カラム生成処理)
		private void MakeColumn() {
			// Clearing first lets MakeColumn run again without stacking extra columns onto the
			// view.
			if (TrackView.columns.Count > 0) {
				TrackView.columns.Clear();
			}
			
			// =======================
			// クオート文字列
			// =======================
			Color cUnselect			= System.Drawing.Color.Transparent;
			Color cSelect			= System.Drawing.Color.Transparent;
			Color cPlay				= System.Drawing.Color.Transparent;
			Color cRec				= System.Drawing.Color.Transparent;
			Color cDlg				= System.Drawing.Color.Transparent;
			Color cResult			= System.Drawing.Color.Transparent;
			Color cLine				= System.Drawing.Color.Transparent;
		

			// For the check column, every state gets a single transparent colour.
			Color[][] text = 
			{
				new Color[] {cUnselect},
				new Color[] {cSelect},
				new Color[] {cPlay},
				new Color[] {cRec},
				new Color[] {cDlg},
				new Color[] {cResult},
				new Color[] {cLine},

			};

			// =======================
			// クオート背景
			// =======================
			Color tbUnselect		= System.Drawing.Color.Transparent; // 非選択時文字列（背景）
			Color fUnselect			= ColDef.STRING_BLACK;		// 非選択時文字列
			Color tbSelect			= System.Drawing.Color.Transparent; // 選択時文字列（背景）
			Color fSelect			= ColDef.STRING_BLACK;		// 選択時文字列
			Color tbPlay			= ColDef.LIST_PLAY_BACK;	// 再生曲（背景）
			Color fPlay				= ColDef.LIST_PLAY_STRING;	// 再生曲
			Color tbRec				= ColDef.LIST_REC_BACK;		// 録音中曲（背景）
			Color fRec				= ColDef.LIST_REC_STRING;	// 録音中
			Color tbDlg				= ColDef.LIST_RECCAN_BACK;			// ダイアログ表示
			Color fDlg				= ColDef.STRING_BLACK;				// ダイアログ表示 
			Color tbResult			= System.Drawing.Color.Transparent;		// データ表示（背景）
			Color fResult			= ColDef.PANEL_STRING_GRAY2;			// データ表示
			
            // Name-column entries are {background, text} pairs, and index 2 repeats the selected
            // pair.
            Color[][] tBack = 
			{
				new Color[] {tbUnselect, fUnselect},
				new Color[] {tbSelect, fSelect},
				new Color[] {tbSelect, fSelect},
				new Color[] {tbPlay, fPlay},
				new Color[] {tbRec, fRec},
				new Color[] {tbDlg, fDlg},
				new Color[] {tbResult, fResult},
			};
			

			//*****************************
			//	列色（チェックボックス – 属性）
			//*****************************
			MnListView.MNColumn cd;
			cd = new MnListView.MNColumn(this.col_w[(int)ListColumnID.CHECK]);
			cd = new MnListView.MNColumn(this.col_w[(int)ListColumnID.CHECK]);
			cd.colors[0].AddRange(text[0]);
			cd.colors[1].AddRange(text[1]);
			cd.colors[2].AddRange(text[2]);
			cd.colors[3].AddRange(text[3]);
			cd.colors[4].AddRange(text[4]);
			cd.colors[5].AddRange(text[5]);
			cd.colors[6].AddRange(text[2]);
			cd.h_Alignment = MnListView.SubItem_Alignment.Center;
			cd.v_Alignment = MnListView.SubItem_Alignment.Center;

			this.TrackView.columns.Add(cd);
					
			//*****************************
			//	列色（トラック名）
			//*****************************
			cd = new MnListView.MNColumn(this.col_w[(int)ListColumnID.TRACKNAME]);
			cd.colors[0].AddRange(tBack[0]);
			cd.colors[1].AddRange(tBack[1]);
			cd.colors[2].AddRange(tBack[2]);
			cd.colors[3].AddRange(tBack[3]);
			cd.colors[4].AddRange(tBack[4]);
			cd.colors[5].AddRange(tBack[5]);
			cd.colors[6].AddRange(tBack[6]);
            // Slots 0 to 7 are filled, and slot 7 reuses the selected pair.
            cd.colors[7].AddRange(tBack[1]);
            cd.attribute[2] = true;
			cd.LeftMargin = 2;
			this.TrackView.columns.Add(cd);
		}
        #endregion

        #region InitData(一覧リストの初期化)
        /// <summary>
		/// リストの初期化
		/// </summary>
		public void InitData()
		{
			this.TrackView.AllLine = 0;
			// Existing rows are cleared first, so calling InitData again rebuilds the list rather
			// than appending to it; an empty path leaves the view empty.
			this.TrackView.items.Clear();
			
			// =================
			//	値のセット
			// =================
			for(int i = 0; i < this.path.Count; i++)
			{
				// データ行の作成
				int itemPos = this.TrackView.items.Add(new MnListView.MNListItem());
				// Row data is the index into path; for example, the row for the third entry holds
				// 2.
				this.TrackView.items[itemPos].data = i;
				
				// チェックのひな型
				this.TrackView.items[itemPos].subitems.Add(new MnListView.MNLD_Image(this.chkIcons[0],this.chkIcons[1],this.chkIcons[2]));

                // ファイル名の取得
                string fname = (string)this.path[i];

				// Each entry is cast to string, so a non-string element throws
				// InvalidCastException, while a null element passes through as null.
				this.TrackView.items[itemPos].subitems.Add(new MnListView.MNLD_String(fname));
			}
		}
        #endregion

        # region プロパティ

        /// <summary>
        /// Setting Path swaps the list but leaves the existing rows, whose data still indexes the
        /// old list, in place until InitData runs.
        /// </summary>
        public ArrayList Path {
            get { return path; }
            set { path = value; }
        }

        #endregion

        #region LineData構造体(行データ)
        private struct LineData {
            public int slotNo;
            public int posNo;

            public LineData(int s, int p) {
                slotNo = s;
                posNo = p;
            }
        }
        #endregion
    }
}
