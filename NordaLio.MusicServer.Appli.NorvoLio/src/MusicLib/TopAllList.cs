/*
 * Prepares a caller-supplied MnListView for a track listing by setting its row colors and building
 * its columns. The constructor stores the control, assigns the NORMAL, SELECT and STATUS1 colors,
 * then calls MakeColumn. MakeColumn clears any existing columns and adds three: one sized for the
 * icon, one for the track name and one for the time, each width taken from col_w. No rows are
 * added here.
 */
using System.Drawing;
using System.Collections.Generic;

using NordaLio.MusicServer.Appli.NorvoLio.Resource;
using NordaLio.MusicServer.Appli.NorvoLio.Common;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl;

namespace NordaLio.MusicServer.Appli.NorvoLio.MusicLib
{
    /// <summary>
    /// リストコントロール用のアイテムセットクラス
    /// </summary>
    public class TopAllList
    {
        /// <summary>
        /// リスト情報列挙
        /// </summary>
        public enum ListColumnID
        {
            /// <summary>
            /// アイコン
            /// </summary>
            ICON,
            /// <summary>
            /// トラックNo
            /// </summary>
            TRACKNO,
            /// <summary>
            /// トラック名
            /// </summary>
            TRACKNAME,
            /// <summary>
            /// 再生時間
            /// </summary>
            TIME,
            /// <summary>
            /// 保持カラム数
            /// </summary>
            NUM
        }

        /// <summary>
        /// 表示列挙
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

        //==============================メンバー変数==============================================
        private MnListView TrackView;

        /// <summary>
        /// Pixel widths indexed by ListColumnID, so col_w[(int)ListColumnID.TIME] is 40. MakeColumn
        /// reads the ICON, TRACKNAME and TIME entries.
        /// </summary>
        public int[] col_w = { 18, 22, 175, 40 };

        //==============================ユーザーメソッド==========================================

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public TopAllList(MnListView list)
        {
            TrackView = list;
            {
                //--- 列情報作成
                //カラム0:アイコン
                TrackView.colors[(int)MnListView.ColSetID.NORMAL] = ColDef.PANEL_TOPBACK;
                // Selected and STATUS1 rows share one yellow, the same SELECT_YELLOW that fills
                // the second and third entries of the text-column palettes below.
                TrackView.colors[(int)MnListView.ColSetID.SELECT] = ColDef.SELECT_YELLOW;
                TrackView.colors[(int)MnListView.ColSetID.STATUS1] = ColDef.SELECT_YELLOW;
                //<---
                MakeColumn();

            }
        }

        /// <summary>
        /// 列情報作成
        /// </summary>
        private void MakeColumn()
        {
            // Clearing first lets MakeColumn run again without appending duplicate columns.
            if (TrackView.columns.Count > 0) TrackView.columns.Clear();

            Color[][] _Address_nori = new Color[3][] {
				new Color[]{ColDef.PANEL_TOPBACK, ColDef.STRING_BLACK },
				new Color[]{ColDef.SELECT_YELLOW, ColDef.STRING_BLACK },
				new Color[]{ColDef.SELECT_YELLOW, ColDef.STRING_BLACK }};

            // Unlike the other two palettes, each inner array here holds a single color, so each
            // of the icon column's three color lists gets one entry.
            Color[][] _Address_Num = new Color[3][] {
				new Color[]{ColDef.PANEL_TOPBACK},
				new Color[]{Color.Transparent},
				new Color[]{ColDef.STRING_BLACK}};
            Color[][] _Time_nori = new Color[3][] {
				new Color[]{ColDef.PANEL_TOPBACK, ColDef.STRING_BLACK },
				new Color[]{ColDef.SELECT_YELLOW, ColDef.STRING_BLACK },
				new Color[]{ColDef.SELECT_YELLOW, ColDef.STRING_BLACK }};

            // デフォルトカラムのセット.
            MnListView.MNColumn c = new MnListView.MNColumn(col_w[(int)ListColumnID.ICON]);
            c.colors[0].AddRange(_Address_Num[0]);
            c.colors[1].AddRange(_Address_Num[1]);
            c.colors[2].AddRange(_Address_Num[2]);
            c.h_Alignment = MnListView.SubItem_Alignment.Far; //右寄り
            TrackView.columns.Add(c);

            // Columns take their place in the order they are added, so this track name column
            // becomes the view's second column.
            c = new MnListView.MNColumn(col_w[(int)ListColumnID.TRACKNAME]);
            c.attribute[1] = true;
            c.colors[0].AddRange(_Address_nori[0]);
            c.colors[1].AddRange(_Address_nori[1]);
            c.colors[2].AddRange(_Address_nori[2]);
            TrackView.columns.Add(c);

            // The time column gets the same colors as the track name column, since _Time_nori
            // holds the same pairs as _Address_nori. It also sets attribute[1] to true.
            c = new MnListView.MNColumn(col_w[(int)ListColumnID.TIME]);
            c.attribute[1] = true;
            c.colors[0].AddRange(_Time_nori[0]);
            c.colors[1].AddRange(_Time_nori[1]);
            c.colors[2].AddRange(_Time_nori[2]);
            TrackView.columns.Add(c);
        }

        /// <summary>
        /// 行情報とチェック情報の初期化
        /// </summary>
        public void InitData()
        {

		}
	}

}
