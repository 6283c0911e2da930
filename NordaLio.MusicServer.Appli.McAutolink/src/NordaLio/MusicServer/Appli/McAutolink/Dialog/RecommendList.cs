/*
 * Fills a caller-supplied list view with one row per entry of an ArrayList of strings, each row
 * holding a check-icon cell and a bold name cell. The constructor clips three 12x12 icons from one
 * resource image, sets the view's state colors, builds the two columns and then fills the rows.
 * MakeColumn must run before InitData, because each row adds one subitem per column in column
 * order. Setting Path swaps only the list reference; the rows change only when InitData runs
 * again.
 */
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using NordaLio.MusicServer.Appli.McAutolink;
using NordaLio.MusicServer.Appli.McAutolink.Resource;
using NordaLio.MusicServer.Appli.McAutolink.Common;
using NordaLio.MusicServer.Appli.McAutolink.MnControl.Lib;
using NordaLio.MusicServer.Appli.McAutolink.MnControl;

namespace NordaLio.MusicServer.Appli.McAutolink.Dialog
{
	public class RecommendList
	{
		private MnListView TrackView;
		/// <summary>
		/// Widths passed to the column constructors, indexed by ListColumnID: 18 for the check
		/// column and 200 for the name column.
		/// </summary>
		public int[]col_w = {18, 200};

		private Image[] chkIcons = null;
		/// <summary>
		/// NUM follows the last column, so its value 2 equals the number of columns.
		/// </summary>
		public enum ListColumnID : int {
			CHECK = 0,
			TRACKNAME,
			NUM,
		};

		private struct LineData {
			public int slotNo;
			public int posNo;
			public LineData(int s, int p) {
				slotNo= s;
				posNo = p;
			}
		};
		/// <summary>
		/// Every element is cast to string in InitData, so an element of another type throws
		/// InvalidCastException there.
		/// </summary>
		private ArrayList path = new ArrayList();

		public RecommendList(MnListView list, ArrayList p){
			TrackView = list;
			// The caller's ArrayList is shared by reference, so later changes to it show up on the
			// next InitData call.
			path = p;
			Image icon = NordaLio.MusicServer.Appli.McAutolink.Resource.MnResource.GetPicture("icon_png");
			// The three icons come from x=168 at y=82, 69 and 56, and every row's image cell gets
			// them in this order.
			chkIcons = new Image[]{
			CMNImageNode.CreateClipImage(icon, 168, 82, 12, 12),
			CMNImageNode.CreateClipImage(icon, 168, 69, 12, 12),
			CMNImageNode.CreateClipImage(icon, 168, 56, 12, 12),
			};
			// Set list instructions
			TrackView.colors[(int)MnListView.ColSetID.NORMAL]     = ColDef.PANEL_DOWNBACK;
			TrackView.colors[(int)MnListView.ColSetID.SELECT]     = ColDef.SELECT_YELLOW;
			TrackView.colors[(int)MnListView.ColSetID.STATUS1]= ColDef.SELECT_YELLOW;

			MakeColumn();
			InitData();
		}

		/// <summary>
		/// リスト列設定
		/// </summary>
		private void MakeColumn()
		{
			// Clearing first means a second call to MakeColumn does not add the columns twice.
			if (TrackView.columns.Count > 0) {
				TrackView.columns.Clear();
			}

			Color[][]   colorcolumn = new Color[][] {
													new Color[]{Color.Transparent}, 
													new Color[]{Color.Transparent}, 
													new Color[]{Color.Transparent}, 
													new Color[]{Color.Transparent}, 
													new Color[]{Color.Transparent}, 
													new Color[]{Color.Transparent}, 
													new Color[]{Color.Transparent}, 
													};
			// Each pair gives a background-named color and then a string-named color; the pairs
			// are used in order for NORMAL, SELECT and STATUS1 to STATUS5, and STATUS6 reuses the
			// SELECT pair.
			Color[][] colorcolumnSub = new Color[][]{
														 new Color[]{Color.Transparent, ColDef.STRING_BLACK}, 
														 new Color[]{Color.Transparent, ColDef.STRING_BLACK}, 
														 new Color[]{Color.Transparent, ColDef.STRING_BLACK}, 
														 new Color[]{ColDef.LIST_PLAY_BACK,   ColDef.LIST_PLAY_STRING}, 
														 new Color[]{ColDef.LIST_REC_BACK,    ColDef.LIST_REC_STRING}, 
														 new Color[]{ColDef.LIST_RECCAN_BACK, ColDef.STRING_BLACK}, 
														 new Color[]{Color.Transparent,  ColDef.PANEL_STRING_GRAY2}, 
														 };

			MnListView.MNColumn colum;
			colum = new MnListView.MNColumn(col_w[(int)ListColumnID.CHECK]);
			colum = new MnListView.MNColumn(col_w[(int)ListColumnID.CHECK]);
			colum.colors[(int)MnListView.ColSetID.NORMAL].AddRange(colorcolumn[0]);
			colum.colors[(int)MnListView.ColSetID.SELECT].AddRange(colorcolumn[1]);
			colum.colors[(int)MnListView.ColSetID.STATUS1].AddRange(colorcolumn[2]);
			colum.colors[(int)MnListView.ColSetID.STATUS2].AddRange(colorcolumn[3]);
			colum.colors[(int)MnListView.ColSetID.STATUS3].AddRange(colorcolumn[4]);
			colum.colors[(int)MnListView.ColSetID.STATUS4].AddRange(colorcolumn[5]);
			// STATUS5 reuses the transparent entry at index 2, and the check column sets no
			// STATUS6 colors, unlike the name column below.
			colum.colors[(int)MnListView.ColSetID.STATUS5].AddRange(colorcolumn[2]);
			colum.h_Alignment = MnListView.SubItem_Alignment.Center;
			colum.v_Alignment = MnListView.SubItem_Alignment.Center;
			
			TrackView.columns.Add(colum);

			colum = new MnListView.MNColumn(col_w[(int)ListColumnID.TRACKNAME]);
			colum.colors[(int)MnListView.ColSetID.NORMAL].AddRange(colorcolumnSub[0]);
			colum.colors[(int)MnListView.ColSetID.SELECT].AddRange(colorcolumnSub[1]);
			colum.colors[(int)MnListView.ColSetID.STATUS1].AddRange(colorcolumnSub[2]);
			colum.colors[(int)MnListView.ColSetID.STATUS2].AddRange(colorcolumnSub[3]);
			colum.colors[(int)MnListView.ColSetID.STATUS3].AddRange(colorcolumnSub[4]);
			colum.colors[(int)MnListView.ColSetID.STATUS4].AddRange(colorcolumnSub[5]);
			colum.colors[(int)MnListView.ColSetID.STATUS5].AddRange(colorcolumnSub[6]);
			colum.colors[(int)MnListView.ColSetID.STATUS6].AddRange(colorcolumnSub[1]);
			
			colum.attribute[(int)MnListView.MNColumn.COLUMN_ATTR.BOLD] = true;
			
			colum.LeftMargin = 2;
			
			TrackView.columns.Add(colum);
			
		}

		public void InitData(){
			// AllLine and items are reset before refilling, so an empty path leaves an empty list.
			TrackView.AllLine = 0;
			TrackView.items.Clear();

			for(int i = 0; i < path.Count; i++) {
				int num = TrackView.items.Add(
					new MnListView.MNListItem());
				// Each row stores its index into path, so a row maps back to path[i] even if the
				// view reorders rows.
				TrackView.items[num].data = i;
				TrackView.items[num].subitems.Add(new MnListView.MNLD_Image( chkIcons[0], chkIcons[1], chkIcons[2]));

				string fname = (string)path[i];
				TrackView.items[num].subitems.Add(
					new MnListView.MNLD_String(fname, null));
			}
		}

		public ArrayList Path
		{
			get
			{
				return path;
			}
			set
			{
				// Only the reference changes; call InitData afterwards to rebuild the rows.
				path = value;
			}
		}
	}
	
}
