using System;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Diagnostics;

using NordaLio.MusicServer.Appli.NorvoLio.Common;
using NordaLio.MusicServer.Appli.NorvoLio.Dialog;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib;
using NordaLio.MusicServer.Appli.NorvoLio.MusicLib;
using NordaLio.MusicServer.Appli.NorvoLio.Resource;
using NordaLio.MusicServer.Library.McVirtualMan;

namespace NordaLio.MusicServer.Appli.NorvoLio.PanelCommon
{
    /// <summary>
    /// 最新リスト表示用コンポーネント
    /// </summary>
    public class TopAlbumList
    {
		/// <summary>
		/// カラムＩＤ
		/// </summary>
		#region ListColumnID enum
		public enum ListColumnID {
			/// <summary>
			/// The values index both col_w and the columns added by MakeColumn, so their order must
			/// match the order of the Add calls; NUM equals the column count.
			/// </summary>
			ICON = 0,										// アイコン
             TRACKNAME,
			TIME,											// 時間
			NUM
		}
		#endregion
        private struct LineData {
            public int slotNo;
            public int posNo;
            public LineData(int s, int p){
                this.slotNo = s;
                this.posNo = p;
            }
        }
        private MnListView TrackView;
        private MLibVirtual MLibV;
        private Image[] DiscIcon;
        /// <summary>
        /// Initial widths for ICON, TRACKNAME and TIME, read by MakeColumn through ListColumnID;
        /// ResetAlbumData may later override the TIME and TRACKNAME widths on the columns
        /// themselves.
        /// </summary>
        public int[] col_w = new int[] { 19, 170, 50 };
        private Font SmallFont;
        private AnimetionDlg exedlg;

        /// <summary>
        /// Width given to the TIME column. It starts equal to the TIME entry of col_w and can only
        /// grow, in Calc_TIMEs_width.
        /// </summary>
        private int LongestTime = 50;
        /// <summary>
        /// Set once any duration measures wider than LongestTime and never cleared here, so after
        /// that every reload reapplies the column widths.
        /// </summary>
        private bool ChangeTIMEsWidth = false;

        /// <summary>
		/// コンストラクタ
		/// </summary>
		#region TopAlbumList
		/// <param name="list">リスト</param>
        public TopAlbumList(MnListView list, MLibVirtual mvir) {
            TrackView = list;
            MLibV = mvir;
            Image image = MnResource.GetPicture( "icon_png" );
            // Two 16x16 tiles clipped from one sheet; each row's icon subitem gets the first as
            // its first image and the second for its other two.
            DiscIcon = new Image[] {
				MnControl.Lib.CMNImageNode.CreateClipImage( image ,  16 , 120 , 16 , 16 ) ,
                MnControl.Lib.CMNImageNode.CreateClipImage( image ,  16 , 136 , 16 , 16 ) 
            };
            TrackView.colors[(int)MnListView.ColSetID.NORMAL] = ColDef.PANEL_DOWNBACK;
            TrackView.colors[(int)MnListView.ColSetID.SELECT] = ColDef.SELECT_YELLOW;
            TrackView.colors[(int)MnListView.ColSetID.STATUS1] = ColDef.SELECT_YELLOW;
            FontFamily ff = new FontFamily("Arial");
            SmallFont = new Font(ff , 12 , FontStyle.Regular , GraphicsUnit.Pixel);
            MakeColumn();
            // Created once and reused by every ResetAlbumData call, which shows it only for large
            // lists.
            exedlg = new AnimetionDlg(MnResource.GetString("MusicLib_ExeDlgMsg"),"");
        }
		#endregion

        private void MakeColumn() {
            // Clearing first lets a repeat call rebuild exactly three columns instead of appending
            // more.
            if(TrackView.columns.Count > 0) TrackView.columns.Clear();
            // Six color sets for each column, indexed 0 to 5; the icon column gets only a
            // background per set, while the text columns get a background and a text color.
            Color[][] icon = new Color[][] {
                    new Color[] {	Color.Transparent},
                    new Color[] {	ColDef.LIST_SEL_BACK},
                    new Color[] {	ColDef.LIST_DSEL_BACK},
                    new Color[] {	ColDef.LIST_PLAY_BACK},
                    new Color[] {	Color.Transparent},
                    new Color[] {	ColDef.LIST_REC_BACK}
                };
            Color[][] sel_back = new Color[][] {
                    new Color[] {	Color.Transparent,ColDef.STRING_BLACK},
                    new Color[] {	ColDef.LIST_SEL_BACK,ColDef.LIST_SEL_STRING},
                    new Color[] {	ColDef.LIST_DSEL_BACK, ColDef.LIST_DSEL_STRING},
                    new Color[] {	ColDef.LIST_PLAY_BACK,ColDef.LIST_PLAY_STRING},
                    new Color[] {	Color.Transparent,ColDef.LIST_REC_STRING},
                    new Color[] {	ColDef.LIST_REC_BACK,ColDef.LIST_REC_STRING}
                };
            MnListView.MNColumn NewCol;

            NewCol = new MnListView.MNColumn(col_w[(int)ListColumnID.ICON]);
            NewCol.colors[0].AddRange(icon[0]);
            NewCol.colors[1].AddRange(icon[1]);
            NewCol.colors[2].AddRange(icon[2]);
            NewCol.colors[3].AddRange(icon[3]);
            NewCol.colors[4].AddRange(icon[4]);
            NewCol.colors[5].AddRange(icon[5]);
            NewCol.h_Alignment = MnListView.SubItem_Alignment.Far; 
            NewCol.v_Alignment = MnListView.SubItem_Alignment.Center;
            NewCol.attribute[2] = true;
            TrackView.columns.Add(NewCol);

            NewCol   = new MnListView.MNColumn(col_w[(int)ListColumnID.TRACKNAME]);
            NewCol.attribute[1] = true;
            NewCol.colors[0].AddRange(sel_back[0]);
            NewCol.colors[1].AddRange(sel_back[1]);
            NewCol.colors[2].AddRange(sel_back[2]);
            NewCol.colors[3].AddRange(sel_back[3]);
            NewCol.colors[4].AddRange(sel_back[4]);
            NewCol.colors[5].AddRange(sel_back[5]);
            NewCol.attribute[2] = true;
            NewCol.LeftMargin = 2;
            TrackView.columns.Add(NewCol);

            NewCol = new MnListView.MNColumn(col_w[(int)ListColumnID.TIME]);
            NewCol.colors[0].AddRange(sel_back[0]);
            NewCol.colors[1].AddRange(sel_back[1]);
            NewCol.colors[2].AddRange(sel_back[2]);
            NewCol.colors[3].AddRange(sel_back[3]);
            NewCol.colors[4].AddRange(sel_back[4]);
            NewCol.colors[5].AddRange(sel_back[5]);
            NewCol.h_Alignment = MnListView.SubItem_Alignment.Far; 
            NewCol.RightMargin = -3;
            NewCol.attribute[2] = true;
            // Calc_TIMEs_width measures durations in this same 12-pixel font, so the measured
            // width matches what this column draws.
            NewCol.ColumFont = SmallFont;
            TrackView.columns.Add(NewCol);

        }
        /// <summary>
        /// アルバム一覧からの最新リスト読み込み
        /// </summary>
		#region InitData
        public void InitData() {
            ResetAlbumData();
        }
 		#endregion
        /// <summary>
        /// 最上位選択時の処理
        /// </summary>
        #region SelectTopAlbum
        public void SelectTopAlbum() {
            if (TrackView.items.Count > 0) {
                TrackView.SetLineStatus(1, MnListView.MaskSelect, true);
                OnAlbumSelect(new AlbumSelectEventArgs(1));
            }
        }
        #endregion

        /// <summary>
        /// データの再読み込み
        /// </summary>
		#region ResetAlbumData
        public void ResetAlbumData() {
            // With no disc collection the existing rows are left untouched.
            if(MLibV.AllDiscs == null) {
                return;
            }
            TrackView.AllLine = 0;
            TrackView.items.Clear();

            int items, length;
            String tmp;

            ChildListCollection list = MLibV.AllDiscs.ChildList;
            length = list.Count;
            // Only lists of 1000 or more entries show the progress dialog, but the close call
            // below runs either way.
            if(length > 999) {
                exedlg.ShowAnimetionDlg();
                exedlg.BringToFront();
            }

            for(int nCnt = 0; nCnt < length; nCnt++) {
                // Playlist entries are skipped, so line numbers need not match indexes in list;
                // GetLineNoFromID searches the rows instead.
                if(list.ClassID[nCnt] == ObjectClass.PlayList) {
                    // 表示しない
                }
                else {
                    items = TrackView.items.Add( new MnListView.MNListItem());
                    // GetLineNoFromID compares against the object ID stored here.
                    TrackView.items[items].data = list.ObjectID[nCnt];
                    TrackView.items[items].subitems.Add(new MnListView.MNLD_Image(DiscIcon[0], DiscIcon[1], DiscIcon[1]));
                    TrackView.items[items].subitems.Add(new MnListView.MNLD_String(list.Title1[nCnt]));
                    tmp = MLibV.GetTimeString(list.Duration[nCnt]);
                    // Each duration is measured before it is added, so once the loop ends
                    // LongestTime covers the widest one.
                    Calc_TIMEs_width(tmp);
                    TrackView.items[items].subitems.Add(new MnListView.MNLD_String(tmp));
                }
            }
            if(ChangeTIMEsWidth) {
                TrackView.columns[2].width = LongestTime;
                // The name column takes the remaining width: with a view 260 wide, LongestTime 62
                // and an icon width of 19, it gets 260 - (62 + 19 + 20) = 159.
                TrackView.columns[1].width = TrackView.Width -(TrackView.columns[2].width+TrackView.columns[0].width + 20);
            }
            exedlg.CloseAnimetionDlg();
        }
		#endregion
        /// <summary>
        /// Measures time in SmallFont on the view's own window, bounded by the view size, and
        /// raises LongestTime to the measured width plus 5 when that is larger; for example 57.3
        /// against 50 gives 62. Failures are only traced and leave LongestTime unchanged.
        /// </summary>
        private void Calc_TIMEs_width(String time) {
            if(TrackView == null) return;
            try {
                SizeF size;
                using(Graphics gr = Graphics.FromHwnd(TrackView.Handle))
                    size = gr.MeasureString(time, SmallFont, new SizeF(TrackView.Width, TrackView.Height));
                if(size.Width > LongestTime) {
                    ChangeTIMEsWidth = true;
                    LongestTime = (int)size.Width + 5;
                }
            }
            catch(Exception ex) {
                Trace.WriteLine(ex.ToString());
            }
        }
        #region イベントハンドラ
        public delegate void AlbumSelectEventHandler( object sender , AlbumSelectEventArgs e); //デリゲートの宣言
        public class AlbumSelectEventArgs : EventArgs {
            private int selNum;
            public AlbumSelectEventArgs(int num) {
                selNum =num;
            }
            public int SelectNum {
                get {return selNum; }
                set {selNum = value; }
            }
        }
        public event AlbumSelectEventHandler AlbumSelect;
        /// <summary>
        /// Raises AlbumSelect only when a handler is attached.
        /// </summary>
        private void OnAlbumSelect(AlbumSelectEventArgs e) { // イベントは外部から発生させてはいけない
            if (AlbumSelect != null) { // イベントの発生
                AlbumSelect(this , e);
            }
        }
        #endregion

        /// <summary>
        /// リスト中の指定IDを持つアイテムのNoをリターンする
        /// </summary>
        #region GetLineNoFromID
        public int GetLineNoFromID(int id) {
            // Returns the 1-based line of the first row whose data equals id, or -1 when none
            // matches; each row's data must hold a boxed int for the cast to succeed.
            int lineno = -1;
            for(int nCnt = 0; nCnt < TrackView.items.Count; nCnt++) {
                if((int)TrackView.items[nCnt].data == id) {
                    lineno =nCnt + 1;
                    break;
                }
            }
            return lineno;
        }
        #endregion


    }

}
