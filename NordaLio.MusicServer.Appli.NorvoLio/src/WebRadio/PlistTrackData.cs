/*
 * Shows the programs of the selected web radio station in a caller-supplied MnListView, one row
 * for each program with a 1-based number and a title. The constructor styles the view and builds
 * two columns. InitData records the selected station index in SelectStation, rebuilds the rows
 * from that station's ProgramItems when the station is current, and clears them otherwise or when
 * there are no stations. UpDateData then copies the collection's CurrentProgram and SelectProgram
 * onto line status bits. RefreshData forces a rebuild by emptying the rows first.
 */
using System.Drawing;
using System.Windows.Forms;

using NordaLio.MusicServer.Appli.NorvoLio.Common;
using NordaLio.MusicServer.Appli.NorvoLio.Dialog;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib;
using NordaLio.MusicServer.Appli.NorvoLio.Resource;
using NordaLio.MusicServer.Library.McVirtualMan;

using NordaLio.MusicServer.Appli.NorvoLio.MusicLib;

namespace NordaLio.MusicServer.Appli.NorvoLio.WebRadio
{
    /// <summary>
    /// 曲リスト表示用コンポーネント
    /// </summary>
    public class PlistTrackData
    {
		/// <summary>
		/// カラムＩＤ
		/// </summary>
		#region ListColumnID enum
		public enum ListColumnID {
			/// <summary>
			/// The values index col_w and the columns added by MakeColumn, in Add order; NUM equals
			/// the column count.
			/// </summary>
			TRACKNO = 0,                    // 曲Ｎｏ
			TRACKNAME,                      // 曲名
			NUM,
		}
		#endregion

        private MnListView TrackView;
        private WebRadioVirtual MLibV;
        private Font SmallFont;
        /// <summary>
        /// Station index from the last InitData call; it is -1 before the first call and is
        /// compared on each call to detect a change of station.
        /// </summary>
        private int SelectStation = -1;
        /// <summary>
        /// Initial widths for the number and title columns, read through ListColumnID.
        /// </summary>
        public int[] col_w = new int[] { 28, 225 };
        private struct LineData {
            public int slotNo;
            public int posNo;
            public LineData(int s, int p){
                this.slotNo = s;
                this.posNo = p;
            }
        }
        /// <summary>
        /// コンストラクタ
        /// </summary>
		#region PlistTrackData
        public PlistTrackData(MnListView list, WebRadioVirtual mvir) {
            TrackView = list;
            MLibV = mvir;
            TrackView.colors[(int)MnListView.ColSetID.NORMAL] = ColDef.PANEL_DOWNBACK;
            TrackView.colors[(int)MnListView.ColSetID.SELECT] = ColDef.SELECT_YELLOW;
            TrackView.colors[(int)MnListView.ColSetID.STATUS1] = ColDef.SELECT_YELLOW;
            FontFamily ff = new FontFamily("Arial");
            SmallFont = new Font(ff , 12 , FontStyle.Regular , GraphicsUnit.Pixel);
            MakeColumn();
        }
		#endregion

        private void MakeColumn() {
            // Clearing first keeps the view at exactly two columns on a repeat call.
            if(TrackView.columns.Count > 0) TrackView.columns.Clear();
            // Seven color sets, indexed 0 to 6. The number column draws gray text on a transparent
            // background in every set, with a different gray only in set 6, while the title column
            // uses distinct colors per set.
            Color[][] sel_back = new Color[][] {
                new Color[] {	Color.Transparent,ColDef.PANEL_STRING_GRAY},
                new Color[] {	Color.Transparent,ColDef.PANEL_STRING_GRAY},
                new Color[] {	Color.Transparent,ColDef.PANEL_STRING_GRAY},
                new Color[] {	Color.Transparent,ColDef.PANEL_STRING_GRAY},
                new Color[] {	Color.Transparent,ColDef.PANEL_STRING_GRAY},
                new Color[] {	Color.Transparent,ColDef.PANEL_STRING_GRAY},
                new Color[] {	Color.Transparent,ColDef.PANEL_STRING_GRAY2}
            };
            Color[][] sel_back2 = new Color[][] {
                new Color[] {	Color.Transparent,ColDef.STRING_BLACK},
                new Color[] {	ColDef.LIST_SEL_BACK,ColDef.LIST_SEL_STRING},
                new Color[] {	ColDef.LIST_DSEL_BACK, ColDef.LIST_DSEL_STRING},
                new Color[] {	ColDef.LIST_PLAY_BACK,ColDef.LIST_PLAY_STRING},
                new Color[] {	Color.Transparent,ColDef.LIST_REC_STRING},
                new Color[] {	ColDef.LIST_REC_BACK,ColDef.LIST_REC_STRING},
                new Color[] {	Color.Transparent,ColDef.PANEL_STRING_GRAY2}
            };
            MnListView.MNColumn NewCol;
					
            NewCol = new MnListView.MNColumn(col_w[(int)ListColumnID.TRACKNO]);
			
            NewCol.colors[0].AddRange(sel_back[0]);
            NewCol.colors[1].AddRange(sel_back[1]);
            NewCol.colors[2].AddRange(sel_back[2]);
            NewCol.colors[3].AddRange(sel_back[3]);
            NewCol.colors[4].AddRange(sel_back[4]);
            NewCol.colors[5].AddRange(sel_back[5]);
            NewCol.colors[6].AddRange(sel_back[6]);
            NewCol.h_Alignment = MnListView.SubItem_Alignment.Far;
            NewCol.ColumFont = SmallFont;
            TrackView.columns.Add(NewCol);

            NewCol   = new MnListView.MNColumn(col_w[(int)ListColumnID.TRACKNAME]);
            NewCol.attribute[1] = false;
            NewCol.colors[0].AddRange(sel_back2[0]);
            NewCol.colors[1].AddRange(sel_back2[1]);
            NewCol.colors[2].AddRange(sel_back2[2]);
            NewCol.colors[3].AddRange(sel_back2[3]);
            NewCol.colors[4].AddRange(sel_back2[4]);
            NewCol.colors[5].AddRange(sel_back2[5]);
            NewCol.colors[6].AddRange(sel_back2[6]);
            NewCol.attribute[2] = true;
            NewCol.LeftMargin = 3;
            TrackView.columns.Add(NewCol);
        }
        /// <summary>
        /// データの再読み込み
        /// </summary>
		#region RefreshData
        public void RefreshData(int selectStation) {
            // Emptying the rows first makes InitData rebuild them even for an unchanged station,
            // because InitData fills only an empty list; InitData resets AllLine itself when it
            // rebuilds.
            TrackView.items.Clear();
            InitData(selectStation);
        }
		#endregion
        /// <summary>
        /// データの読み込み
        /// </summary>
		#region InitData
        public void InitData(int selectStation){
            int TrackNum;
            string title = "";

            ProgramCollection ctrack = null;
            bool SameStation = false;
            // On a change of station, the new station's program selection is reset to -1 if its
            // collection is loaded, so no row stays marked selected from an earlier visit.
            if (SelectStation != selectStation) {
                if(selectStation >= 0 && MLibV.AllStation.Count > 0){
                    ctrack = ((Station)(MLibV.AllStation[selectStation])).ProgramItems;
                    if(ctrack != null) { //メモリ上にあれば
                        ctrack.SelectProgram = -1;
                    }
                }
                SelectStation = selectStation;
                // SameStation becomes true exactly when the index differs from the previous call;
                // below, it makes a current station's existing rows be dropped and rebuilt.
                SameStation = true;
            }
            // With no stations at all, the rows are cleared and neither the status update nor the
            // redraw runs.
            if(MLibV.AllStation.Count == 0) {
                if(TrackView.items.Count > 0) {
                    TrackView.AllLine = 0;
                    TrackView.items.Clear();
                }
                return;
            }

            // A negative index skips row building and leaves whatever rows already exist.
            if(SelectStation >= 0){
                Station sta = (Station)(MLibV.wlib.AllStation[SelectStation]);
                if(sta.IsCurrent == true) {
                    if(SameStation == true && TrackView.items.Count > 0) {
                        TrackView.AllLine = 0;
                        TrackView.items.Clear();
                    }
                    // Rows are built only into an empty view, so a repeat call for the same
                    // current station keeps its rows and only refreshes their status below.
                    if(TrackView.items.Count == 0) {
                        ctrack = sta.ProgramItems;		// カレント局のプログラム
                        if(ctrack != null && ctrack.MaxPrograms > 0) {
                            TrackNum = ctrack.MaxPrograms;
                            TrackView.AllLine = 0;
                            TrackView.items.Clear();
                            for(int track = 0; track < TrackNum; track++) {
                                int items = TrackView.items.Add( new MnListView.MNListItem());
                                // data holds the 0-based program index while the row sits on line
                                // track+1, the numbering that UpDateData relies on.
                                TrackView.items[items].data = track;
                                TrackView.items[items].subitems.Add(new MnListView.MNLD_String((track+1).ToString()));
                                if(ctrack[track].WMFTitle != "") title = ctrack[track].WMFTitle;
                                else title = ctrack[track].Title;
                                TrackView.items[items].subitems.Add(new MnListView.MNLD_String(title));
                            }
                        }
                    }
                }
                else {
                    // A station that is not current shows no programs.
                    if(TrackView.items.Count > 0) {
                        TrackView.AllLine = 0;
                        TrackView.items.Clear();
                    }
                }
            }
            // Runs with the stored index, so the line statuses match the rows just built before
            // the view is repainted.
            UpDateData(SelectStation);
            TrackView.Invalidate();
        }
		#endregion
        /// <summary>
        /// データ読み込み
        /// </summary>
        #region real_InitData
        private void real_InitData() {
            // Loads the same way as InitData but without its station-change handling: it uses the
            // stored SelectStation, never resets SelectProgram, never forces a rebuild and calls
            // neither UpDateData nor Invalidate.
            int TrackNum;
            string title = "";
            ProgramCollection ctrack = null;

            if(MLibV.AllStation.Count == 0) {
                if(TrackView.items.Count > 0) {
                    TrackView.AllLine = 0;
                    TrackView.items.Clear();
                }
                return;
            }

            if(SelectStation >= 0){
                Station sta = (Station)(MLibV.wlib.AllStation[SelectStation]);
                if(sta.IsCurrent == true) {
                    if(TrackView.items.Count == 0) {
                        ctrack = sta.ProgramItems;		// カレント局のプログラム
                        if(ctrack != null && ctrack.MaxPrograms > 0) {
                            TrackNum = ctrack.MaxPrograms;
                            TrackView.AllLine = 0;
                            TrackView.items.Clear();
                            for(int track = 0; track < TrackNum; track++) {
                                int items = TrackView.items.Add( new MnListView.MNListItem());
                                TrackView.items[items].data = track;
                                TrackView.items[items].subitems.Add(new MnListView.MNLD_String((track+1).ToString()));
                                if(ctrack[track].WMFTitle != "") title = ctrack[track].WMFTitle;
                                else title = ctrack[track].Title;
                                TrackView.items[items].subitems.Add(new MnListView.MNLD_String(title));
                            }
                        }
                    }
                }
                else {
                    if(TrackView.items.Count > 0) {
                        TrackView.AllLine = 0;
                        TrackView.items.Clear();
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// データの更新
        /// </summary>
		#region UpDateData
        public void UpDateData(int selectStation) {
            Station sta = null;

            // With no stations, any rows are cleared and the method stops.
            if(MLibV.AllStation.Count == 0) {
                if(TrackView.items.Count > 0) {
                    TrackView.AllLine = 0;
                    TrackView.items.Clear();
                }
                return;
            }
            // A negative index or a station that is not current leaves the line statuses
            // untouched.
            if(selectStation >= 0){
                sta = (Station)(MLibV.wlib.AllStation[selectStation]);
                if(sta.IsCurrent == true) {
                    ProgramCollection ctrack = sta.ProgramItems;		// カレント局のプログラム
                    if(ctrack != null) {
                        for(int track = 0; track < ctrack.MaxPrograms; track++) {
                            TrackView.SetLineStatus(track+1,MnListView.MaskSelect,false);
                            TrackView.SetLineStatus(track+1,MnListView.MaskStatus2,false);
                            if(ctrack.CurrentProgram == track){
                                TrackView.SetLineStatus(track+1,MnListView.MaskStatus2,true);
                            }
                            if(ctrack.SelectProgram == track){
                                TrackView.SetLineStatus(track+1,MnListView.MaskSelect,true);
                            }
                        }
                        // An empty program collection for a current station clears any leftover
                        // rows.
                        if(ctrack.MaxPrograms == 0 && TrackView.items.Count > 0) {
                            TrackView.AllLine = 0;
                            TrackView.items.Clear();
                        }
                    }
                }
            }

        }
		#endregion


    }



}
