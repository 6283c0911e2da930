/*
 * Fills an owner-drawn list view with search-result tracks, one row per track, with a number
 * column and a title column. The constructor clips three 12-pixel icons from a resource image,
 * sets the list colors, creates a small font and then builds both columns. Callers assign
 * CurrentTracks and call InitData, which applies any stored sort, replaces all rows and resizes
 * the columns to fit the row count. Setting TitleSortAscend stores a title sort and rebuilds at
 * once, while ClearSort only drops the stored sort for later rebuilds.
 */
using System;
using System.Text;
using System.Diagnostics;
using System.Windows.Forms;
using System.Drawing;




using NordaLio.MusicServer.Library.McVirtualMan;
using NordaLio.MusicServer.Appli.NorvoLio.Resource;
using NordaLio.MusicServer.Appli.NorvoLio.MusicLib;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib;
using NordaLio.MusicServer.Appli.NorvoLio.Common;

namespace NordaLio.MusicServer.Appli.NorvoLio.Dialog {
public class SearchResultList {
		#region ånà¿
	private MnListView TrackView;
	private MLibVirtual MLibV;
	private Image[] chkIcons ;

	/// <summary>
	/// Starting widths, indexed by ListColumnID; Calc_TRACKNOs_width overwrites the live column
	/// widths on every InitData.
	/// </summary>
	public int[] col_w = new int[]{30, 212};

		private SortOperation Sort;

	private Font SmallFont;

	private AnimetionDlg exedlg;

	private TrackCollection currentTracks;

		#endregion

		#region ÉRÉìÉXÉgÉâÉNÉ^
	public SearchResultList(MnListView list, MLibVirtual mvir)
	{
		TrackView = list;
		MLibV = mvir;
		//--- Create Check Image ---
		Image img = MnResource.GetPicture("icon_png");
		// Each icon is a 12x12 clip at x 168, with y stepping up 13 pixels per index: 82, 69, 56.
		chkIcons = new Image[3];
		chkIcons[0] = CMNImageNode.CreateClipImage( img, 168,82, 12,12);
		chkIcons[1] = CMNImageNode.CreateClipImage( img, 168,69, 12,12);
			chkIcons[2] = CMNImageNode.CreateClipImage(img, 168, 56, 12, 12);
			TrackView.colors[(int)MnListView.ColSetID.NORMAL] = ColDef.PANEL_DOWNBACK;
			TrackView.colors[(int)MnListView.ColSetID.SELECT] = ColDef.SELECT_YELLOW;
			TrackView.colors[(int)MnListView.ColSetID.STATUS1] = ColDef.SELECT_YELLOW;
			FontFamily hiFamily = new FontFamily("Arial");
			SmallFont = new Font(hiFamily, 12, FontStyle.Regular, GraphicsUnit.Pixel);

		// Must run after SmallFont is created, because the number column takes that font.
		MakeColumn();
		exedlg = new AnimetionDlg(MnResource.GetString("MusicLib_ExeDlgMsg"), "");
	}
		#endregion

	private void MakeColumn()
	{
		if (TrackView.columns.Count>0) { TrackView.columns.Clear(); }

		// TRACKNO
		Color[][] color1;
		color1 = new Color[][] {
								   new Color[]{ 
												  Color.Transparent, ColDef.PANEL_STRING_GRAY
											  },
								   new Color[]{ 
												  Color.Transparent, ColDef.PANEL_STRING_GRAY
											  }, 
								   new Color[]{ 
												  Color.Transparent, ColDef.PANEL_STRING_GRAY
											  }, 
								   new Color[]{ 
												  Color.Transparent, ColDef.PANEL_STRING_GRAY
											  }, 
								   new Color[]{ 
												  Color.Transparent, ColDef.PANEL_STRING_GRAY
											  }, 
								   new Color[]{ 
												  Color.Transparent, ColDef.PANEL_STRING_GRAY
											  }, 
								   new Color[]{ 
												  Color.Transparent, ColDef.PANEL_STRING_GRAY2
											  }};


		Color[][] color2 = new Color[][] {
											 new Color[]{ 
															 Color.Transparent, ColDef.STRING_BLACK}, 
											 new Color[]{ 
															 ColDef.LIST_SEL_BACK, ColDef.LIST_SEL_STRING}, 
											 new Color[]{ 
															 ColDef.LIST_DSEL_BACK, ColDef.LIST_DSEL_STRING}, 
											 new Color[]{ 
															 ColDef.LIST_PLAY_BACK, ColDef.LIST_PLAY_STRING}, 
											 new Color[]{ 
															 Color.Transparent, ColDef.LIST_REC_STRING}, 
											 new Color[]{ 
															 ColDef.LIST_REC_BACK, ColDef.LIST_REC_STRING}};

		MnListView.MNColumn a;
		a = new MnListView.MNColumn(col_w[(int)ListColumnID.TRACKNO]);
		a = new MnListView.MNColumn(col_w[(int)ListColumnID.TRACKNO]);

		// Slots 0 to 5 each get a background and text color pair; the number column keeps a
		// transparent background in every slot.
		a.colors[0].AddRange(color1[0]); 
		a.colors[1].AddRange(color1[1]);
		a.colors[2].AddRange(color1[2]);
		a.colors[3].AddRange(color1[3]);
		a.colors[4].AddRange(color1[4]);
		a.colors[5].AddRange(color1[5]);
		a.h_Alignment = MnListView.SubItem_Alignment.Far;
		a.ColumFont = SmallFont;

		TrackView.columns.Add(a);

			a = new MnListView.MNColumn(col_w[(int)ListColumnID.TRACKNAME]);
		// Unlike the number column, the title column gets a distinct background in most slots from
		// color2.
		a.colors[0].AddRange(color2[0]); 
		a.colors[1].AddRange(color2[1]);
		a.colors[2].AddRange(color2[2]);
		a.colors[3].AddRange(color2[3]);
		a.colors[4].AddRange(color2[4]);
		a.colors[5].AddRange(color2[5]);

		a.attribute[2] = true;
		a.LeftMargin = 4;
		a.h_Alignment = MnListView.SubItem_Alignment.Near;
		TrackView.columns.Add(a);
	}

		public void InitData()
		{
			if (MLibV == null || CurrentTracks == null) { return; }

			if(Sort!=null){

				// The sorted collection replaces CurrentTracks, so the unsorted order is not kept
				// for later rebuilds.
				CurrentTracks = (TrackCollection)CurrentTracks.GetFilterCollection(null,Sort);
			}

			TrackView.AllLine = 0;
			TrackView.items.Clear();
	    

			int num = CurrentTracks.Count;
			// The progress dialog is shown only for 1000 or more tracks.
			if(num > 999) 
			{
				exedlg.ShowAnimetionDlg();
				exedlg.BringToFront();
			}

			string str;
			ObjectItem track = null;
			
			// Sizes the number column for the widest number, the total count, e.g. 1500 is
			// measured as "1500".
			Calc_TRACKNOs_width(num);
			for(int i = 0; i < num; i++)
			{
					track = CurrentTracks[i];
	    
					// The row keeps the track's ObjectID as data; its first subitem is the 1-based
					// position, not a track number from the library.
					int j = TrackView.items.Add(new MnListView.MNListItem());
					TrackView.items[j].data = track.ObjectID;

					TrackView.items[j].subitems.Add(
						new MnListView.MNLD_String((i+1).ToString(), null));
					str = track.Title1;
					TrackView.items[j].subitems.Add(
						new MnListView.MNLD_String(str, null));
			}


			// Called even when the dialog was never shown.
			exedlg.CloseAnimetionDlg();

	}
				
		/// <summary>
		/// Measures the count text in SmallFont; wider than 28 pixels gives measured width plus 5,
		/// otherwise 28. If "1500" measured 30, the number column becomes 35 and the title column
		/// gets the view width minus 55. Failures are only traced and leave the old widths.
		/// </summary>
		private void Calc_TRACKNOs_width(int Allline)
		{
			if(TrackView == null) return;

			try
			{
				string str_num = Allline.ToString();
	            
				// get text width 
				Graphics grfx = Graphics.FromHwnd(TrackView.Handle);
				SizeF stringSize = grfx.MeasureString(str_num, SmallFont, 
					new SizeF(TrackView.Width, TrackView.Height));

	            
				// column No.1 set width
				if(stringSize.Width > 28) 
				{
					TrackView.columns[(int)ListColumnID.TRACKNO].width = (int)stringSize.Width + 5;
				}
				else
				{
					TrackView.columns[(int) ListColumnID.TRACKNO].width = 28;
				}

				TrackView.columns[(int)ListColumnID.TRACKNAME].width = 
					TrackView.Width - 
					(TrackView.columns[(int) ListColumnID.TRACKNO].width + 20);//W.magic number
			}
			catch(Exception error) 
			{
				Trace.WriteLine(error.ToString());
			}
	        

		}


	/// <summary>
	/// Clears the rows only; CurrentTracks and the stored sort stay as they are.
	/// </summary>
	public void itemClear()
	{
		TrackView.AllLine = 0;
		TrackView.items.Clear();
	}

	/// <summary>
	/// Does not rebuild, and CurrentTracks stays in the order the last sort left it.
	/// </summary>
	public void ClearSort()
	{
		Sort = null;
	}
	    
		public TrackCollection CurrentTracks
		{
			get { return currentTracks; }
			set { currentTracks = value; }
		}
	    
		/// <summary>
		/// Setter only: the value goes to SortOperation with Title1, and nothing happens while
		/// CurrentTracks is null.
		/// </summary>
		public bool TitleSortAscend
		{
			set
			{
				if (CurrentTracks != null)
				{
					Sort = new SortOperation(Property.Title1, value);
					InitData();
				}
			}
		}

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
		/// Indexes both the column list and col_w; NUM is the column count.
		/// </summary>
		public enum ListColumnID : int
		{
			TRACKNO = 0,
			TRACKNAME = 1,
			NUM = 2

		}


}
}
