/*
 * Fills and maintains the three-column track list of the music library window from a
 * TrackCollection. The columns are the track number, the title, and one selectable extra column
 * showing duration, artist, genre or disc name. When no progress dialog is showing and there are
 * over 100 tracks, InitData shows a modal animation dialog whose Load starts a worker thread, and
 * that thread hands InitDataList back to the list's thread. Otherwise the list fills directly.
 * InitDataList applies the current Sort to CurrentTracks, rebuilds the rows and sets per-row
 * status bits, which ResetStatus and UpdateLinkStatus later re-mark without a rebuild.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms ;
using System.Resources;
using System.Threading;
using System.Text;

using NordaLio.MusicServer.Appli.NorvoLio.MnControl;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib;
using NordaLio.MusicServer.Appli.NorvoLio.Common;
using NordaLio.MusicServer.Appli.NorvoLio.Dialog;
using NordaLio.MusicServer.Appli.NorvoLio.Resource ;

using NordaLio.MusicServer.Library.McVirtualMan;

namespace NordaLio.MusicServer.Appli.NorvoLio.MusicLib
{
    /// <summary>
    /// Provide list display of MusicLibWindow.
    /// </summary>
	public class DownList
	{
		/// <summary>
		/// The list this class fills, and the thread owner that InitDataList marshals onto.
		/// </summary>
		private MnListView TrackView;

		/// <summary>
		/// Column order used to index col_w; NUM equals the number of columns, 3.
		/// </summary>
		public enum ListColumnID
		{
			TRACKNO = 0,
			TRACKNAME,
			FRINGE,
			NUM
		}
		/// <summary>
		/// Pixel widths per column, indexed by ListColumnID: 28 for the number, 240 for the title
		/// and 77 for the extra column.
		/// </summary>
		public static int[] col_w = { 28, 240, 77 } ;

		Image[] onpuIcons ;

		
		//struct for screen behavior
		private struct LineData
		{
			/// <summary>
			/// Slot and position pair kept together for one screen line.
			/// </summary>
			public int slotNo;
			public int posNo;

			public LineData(int s, int p)
			{
				this.slotNo = s;
				this.posNo = p;
			}
		}
		/// <summary>
		/// Source of the playing-track state and of duration text; InitData and UpdateLinkStatus do
		/// nothing while it is null.
		/// </summary>
		private MLibVirtual MLibV = null;
		private Font SmallFont;

		AnimetionDlg exedlg = null ;
		protected Thread InitDataListThread = null;

		/// <summary>
		/// True from the start of a fill until its end, and always set on the dialog's thread when
		/// one is involved.
		/// </summary>
		public bool InitDataListUPdateing = false ;
		public delegate void DownPanelUpdateEventHandler();
		/// <summary>
		/// Raised with no arguments each time the fill flag changes, once at the start and once at
		/// the end of a fill.
		/// </summary>
		private event DownPanelUpdateEventHandler dataListInvalidateHandler;

		private delegate void InvokeHandlerInitDataListUPdateingSet(bool UPdate) ;

		private TrackCollection currentTracks = null;
		/// <summary>
		/// Selects the extra column's content, and any value other than Duration, Artist1 or Genre
		/// shows DiscName.
		/// </summary>
		private Property curFringe = (Property)0;
		/// <summary>
		/// Sort applied on each fill; a null value is passed through to GetFilterCollection
		/// unchanged.
		/// </summary>
		private SortOperation Sort= null;

		//------------------------------------------------------------------//
		//	The event for data list invalidation							//
		//------------------------------------------------------------------//
		public event DownPanelUpdateEventHandler DataListInvalidate
		{
			// Synchronized accessors lock on this instance, so subscribing from several threads
			// cannot lose a handler.
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				dataListInvalidateHandler += value;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				dataListInvalidateHandler -= value;
			}
		}


		/// <summary>
		/// Colors, the small font, the columns and a first progress dialog are all set up before
		/// any fill can run.
		/// </summary>
		public DownList(MnListView list, MLibVirtual mvir)
		{
			//Music library list display.
			this.TrackView = list;
			this.MLibV = mvir ;

			//Icons retrieved from the resource.

			Image resImg = MnResource.GetPicture("icon_png") ;

			onpuIcons = new Image[3] ;
			// Three 12×12 clips are taken from one shared resource image at x 168, stepping up 13
			// pixels each, from y 82 to 69 to 56.
			onpuIcons[0] = CMNImageNode.CreateClipImage(resImg, 168, 82, 12, 12) ;
			onpuIcons[1] = CMNImageNode.CreateClipImage(resImg, 168, 69, 12, 12) ;
			onpuIcons[2] = CMNImageNode.CreateClipImage(resImg, 168, 56, 12, 12) ;

			// Row background colors for the normal, selected and status-1 states of the list.
			this.TrackView.colors[(int)MnListView.ColSetID.NORMAL] = Common.ColDef.PANEL_DOWNBACK;
			this.TrackView.colors[(int)MnListView.ColSetID.SELECT] = Common.ColDef.SELECT_YELLOW;
			this.TrackView.colors[(int)MnListView.ColSetID.STATUS1] = Common.ColDef.SELECT_YELLOW;

			FontFamily f = new FontFamily("Arial");
			// SmallFont must exist before MakeColumn runs, because MakeColumn assigns it to the
			// number column.
			this.SmallFont = new Font(f,12,
				FontStyle.Regular,GraphicsUnit.Pixel) ;

			 
			//Make columns.
			MakeColumn();

			// Created here so that InitData's first Visible check has a dialog to test.
			exedlg = new AnimetionDlg(MnResource.GetString("MusicLib_ExeDlgMsg"), "") ;
		}

		

		
		/// <summary>
		/// Make columns.
		/// </summary>
		private void MakeColumn()
		{
			//Clear columns if exist
			if(TrackView.columns.Count > 0)
			{
				// Rebuilding from empty keeps the column count at three even if MakeColumn runs
				// twice.
				TrackView.columns.Clear();
			}


			// Normal color
			Color[][] color_Normal = 		{new Color[]{Color.Transparent, ColDef.PANEL_STRING_GRAY}, 
											 new Color[]{Color.Transparent, ColDef.PANEL_STRING_GRAY}, 
											 new Color[]{Color.Transparent, ColDef.PANEL_STRING_GRAY}, 
											 new Color[]{Color.Transparent, ColDef.PANEL_STRING_GRAY}, 
											 new Color[]{Color.Transparent, ColDef.PANEL_STRING_GRAY}, 
											 new Color[]{Color.Transparent, ColDef.PANEL_STRING_GRAY}, 
											 new Color[]{Color.Transparent, ColDef.PANEL_STRING_GRAY2}} ;

			// Blink color
			Color[][] color_Blink = 		{new Color[]{Color.Transparent, ColDef.STRING_BLACK}, 
											 new Color[]{ColDef.LIST_SEL_BACK, ColDef.LIST_SEL_STRING}, 
											 new Color[]{ColDef.LIST_DSEL_BACK, ColDef.LIST_DSEL_STRING}, 
											 new Color[]{ColDef.LIST_PLAY_BACK, ColDef.LIST_PLAY_STRING}, 
											 new Color[]{Color.Transparent, ColDef.LIST_REC_STRING}, 
											 new Color[]{ColDef.LIST_REC_BACK, ColDef.LIST_REC_STRING}, 
											 new Color[]{Color.Transparent, ColDef.PANEL_STRING_GRAY2}} ;


			//make column.
			MnListView.MNColumn colTmp;

			colTmp = new MnListView.MNColumn(col_w[(int)ListColumnID.TRACKNO]);
			colTmp = new MnListView.MNColumn(col_w[(int)ListColumnID.TRACKNO]);
			// The number column gets the plain gray sets and is not focusable or editable.
			colTmp.colors[0].AddRange(color_Normal[0]);
			colTmp.colors[1].AddRange(color_Normal[1]);
			colTmp.colors[2].AddRange(color_Normal[2]);
			colTmp.colors[3].AddRange(color_Normal[3]);
			colTmp.colors[4].AddRange(color_Normal[4]);
			colTmp.colors[5].AddRange(color_Normal[5]);
			colTmp.colors[6].AddRange(color_Normal[6]);

			// No. ;
			colTmp.h_Alignment = MnListView.SubItem_Alignment.Far;
			colTmp.ColumFont = SmallFont;
			TrackView.columns.Add(colTmp);

			colTmp = new MnListView.MNColumn(col_w[(int)ListColumnID.TRACKNAME]);
			// The title and extra columns use the highlight sets and accept focus and in-place
			// editing.
			colTmp.attribute[(int)MnListView.MNColumn.COLUMN_ATTR.CANFOCUS] = true;
			colTmp.colors[0].AddRange(color_Blink[0]);
			colTmp.colors[1].AddRange(color_Blink[1]);
			colTmp.colors[2].AddRange(color_Blink[2]);
			colTmp.colors[3].AddRange(color_Blink[3]);
			colTmp.colors[4].AddRange(color_Blink[4]);
			colTmp.colors[5].AddRange(color_Blink[5]);
			colTmp.colors[6].AddRange(color_Blink[6]);
			colTmp.attribute[(int)MnListView.MNColumn.COLUMN_ATTR.EDIT] = true;
			colTmp.LeftMargin = 3;
			// Track title
			TrackView.columns.Add(colTmp);

			colTmp = new MnListView.MNColumn(col_w[(int)ListColumnID.FRINGE]);
			colTmp.attribute[(int)MnListView.MNColumn.COLUMN_ATTR.CANFOCUS] = true;
			colTmp.colors[0].AddRange(color_Blink[0]);
			colTmp.colors[1].AddRange(color_Blink[1]);
			colTmp.colors[2].AddRange(color_Blink[2]);
			colTmp.colors[3].AddRange(color_Blink[3]);
			colTmp.colors[4].AddRange(color_Blink[4]);
			colTmp.colors[5].AddRange(color_Blink[5]);
			colTmp.colors[6].AddRange(color_Blink[6]);
			colTmp.attribute[(int)MnListView.MNColumn.COLUMN_ATTR.EDIT] = true;
			colTmp.LeftMargin = 5;
			TrackView.columns.Add(colTmp);

		}

		/// <summary>
		/// Initializes the list.
		/// </summary>
		public void ClearData()
		{
			// Empties the rows and line count without touching CurrentTracks or Sort.
			TrackView.AllLine = 0;
			TrackView.items.Clear();
		}
		/// <summary>
		/// Refills the list with the track objects.
		/// </summary>
		public void InitData()
		{
			if(MLibV==null || CurrentTracks == null)
			{
				return ;
			}

			// Over 100 tracks, the list fills behind a modal dialog, started from a worker thread.
			// When the dialog is already showing, or the list is short, it fills on this thread.
			if(exedlg.Visible==false)
			{
				if(CurrentTracks.Count>100)
				{
					this.exedlg = new AnimetionDlg(MnResource.GetString("MusicLib_ExeDlgMsg"), "") ;
					if(InitDataListThread != null)
					{
						// Any earlier fill thread is aborted before a new one is created.
						this.InitDataListThread.Abort();
					}
					try
					{
						this.InitDataListThread = new System.Threading.Thread(new System.Threading.ThreadStart(this.InitDataList));
						this.InitDataListThread.Name="InitData Thread";
						this.exedlg.Load += new EventHandler(this.ExeDlgLoad);
					}
					catch
					{
						// If setting up the thread fails, no fill happens and the list keeps its
						// old rows.
						return;
					}

					// The screen manager's own animation dialog is closed before this one is
					// shown.
					GuiMain.screenMan.exedlg.CloseAnimetionDlg();
					// ShowDialog blocks until the fill's final InitDataListUPdateingSet(false)
					// closes this dialog, so callers such as TitleSortAscend resume only after the
					// list is refilled.
					exedlg.ShowDialog();
					exedlg.BringToFront();
				}
				else
				{
					InitDataList() ;
				}
			}
			else
			{
				InitDataList();
			}
		}

		/// <summary>
		/// Attached to the dialog's Load event in InitData.
		/// </summary>
		private void ExeDlgLoad(object sender, EventArgs e)
		{
			// The fill starts once the dialog has its handle, so Invoke and Close reach it.
			this.InitDataListThread.Start();
		}

		private void InitDataListUPdateingSet(bool UPdate)
		{
			// Called from another thread, the flag change, the dataListInvalidateHandler call and Close are moved
			// onto the dialog's thread.
			if(this.exedlg.InvokeRequired)
			{
				// Invoke is synchronous, so the calling thread waits until the flag is set, the
				// handler has run and the dialog is closed.
				this.exedlg.Invoke(new InvokeHandlerInitDataListUPdateingSet(this.InitDataListUPdateingSet), new object[]{UPdate}) ;
			}
			else
			{
				InitDataListUPdateing = UPdate ;
				// dataListInvalidateHandler is called with no null check, so a DataListInvalidate handler must be
				// attached before any fill.
				dataListInvalidateHandler();
				if(!UPdate)
				{
					this.exedlg.Close() ;
				}
			}
		}


		/// <summary>
		/// Rebuilds every row from CurrentTracks after sorting it, and marks the playing, missing,
		/// unlinked and cut rows.
		/// </summary>
		public void InitDataList()
		{
			// The fill thread hands the fill to the thread that owns the list and its scroll bar,
			// where the dialog stays up until the fill closes it.
			if(this.TrackView.InvokeRequired)
			{
				// When called from the worker thread, the whole fill runs on the list's thread and
				// the worker blocks until it ends.
				this.TrackView.Invoke(new System.Threading.ThreadStart(this.InitDataList)) ;
				return;
			}
			try
			{
				InitDataListUPdateingSet(true);
				// Assigning through the property ends any cell edit, and the sorted collection
				// replaces the old one for later calls too.
				CurrentTracks = CurrentTracks.GetFilterCollection(null, Sort) as TrackCollection ;

				// The rows are built from a clone of the sorted collection.
				TrackCollection list = CurrentTracks.Clone() as TrackCollection;

				//Clear all lines.
				TrackView.AllLine = 0 ;
				TrackView.items.Clear() ;



				//Generate text for display
				int lCount = list.Count;

				// These defaults of -1 match no item, so with nothing playing no row gets the
				// current mark.
				int curObjID = -1 ;
				int curParentObj = -1 ;
				ObjectClass curParentCls = (ObjectClass)(-1) ;
				bool curContents = false;


				// A value of -1 means no track is current.
				int playId = MLibV.Mlib.CurrentTrackIndex;

				if(playId!=-1){

					curObjID = MLibV.Mlib.CurrentTrackCollection[playId].ObjectID ;
					curParentObj = MLibV.Mlib.CurrentTrackCollection.ParentObjectID ;
					curParentCls = MLibV.Mlib.CurrentTrackCollection.ParentClass ;

					// The playing mark is shown only when the playing collection has the same
					// parent object and class as this list.
					if(list.ParentObjectID == curParentObj && list.ParentClass == curParentCls)
					{
						curContents = true;
					}
				
				}
				for(int i = 0; i < lCount; i++)
				{
					try
					{
						ObjectItem item = list[i];
						// Add returns the new row's index, which the following lines use to fill
						// it.
						int id = TrackView.items.Add(new MnListView.MNListItem());

						//Store object ID
						TrackView.items[id].data = item.ObjectID;


						// Track No
						int iTrackNo=i +1;
						// The number shown is the display position, so after a sort the third row
						// reads "3" whatever its stored track number.
						TrackView.items[id].subitems.Add(new MnListView.MNLD_String(iTrackNo.ToString(), null));

						// Track Title
						string buf = item.Title1 ;
						TrackView.items[id].subitems.Add(new MnListView.MNLD_String(buf, null));


						// add Frag Title
						if (CurFringe==Property.Duration)
						{
							// Duration text comes from MLibV for position i of the sorted copy.
							buf =MLibV.GetTimeString(list, i);
						}
						else if(CurFringe==Property.Artist1)
						{
							buf =item.Artist1;
						}
						else if(CurFringe==Property.Genre)
						{
							buf =item.Genre;
						}
						else
						{
							buf =item.DiscName;
						}

						TrackView.items[id].subitems.Add(new MnListView.MNLD_String(buf, null));


						if(curContents == true && item.ObjectID == curObjID)
						{
							// SetLineStatus takes 1-based lines, so row i is line i+1.
							TrackView.SetLineStatus(i+1, MnListView.MaskStatus2, true);		//Current position
						}
						if(item.Existance==0)
						{
							TrackView.SetLineStatus(i+1, MnListView.MaskStatus5, true);
						}
						// The link check covers only rows before DispLastLine; Existance 0 or
						// CutStatus set MaskStatus5 for any row.
						if((i < this.TrackView.DispLastLine)&& (!item.LinkStatus)){ 
							TrackView.SetLineStatus(i+1, MnListView.MaskStatus5, true);			//cut in track
						}
						if((item.CutStatus)){
							TrackView.SetLineStatus(i+1, MnListView.MaskStatus5, true);			//cut available
						}
					}
					catch
					{
					}
				}
			}
			catch
			{
			}
			// Runs whether or not the fill threw, so the flag is cleared and the dialog is closed.
			InitDataListUPdateingSet(false);
		}

		/// <summary>
		/// Returns the object IDs of the selected rows, in the order GetSelectline reports them.
		/// </summary>
		public ArrayList  GetSelectTrackObjID()
		{
			ArrayList list;
			ArrayList Arl=new ArrayList();

			TrackView.GetSelectline(out list);

			for(int i = 0; i < list.Count; i ++)
			{
				// GetSelectline yields row indexes, and each row's data holds the ObjectID stored
				// during the fill.
				Arl.Add((int)(TrackView.items[(int)list[i]].data));
			}
			return Arl ;
		}

		/// <summary>
		/// Re-marks the playing and cut bits on the current rows without rebuilding them, and
		/// returns whether a playing row was found.
		/// </summary>
		public bool ResetStatus()
		{
			int	curObjID = -1 ;
			int curParentObj = -1 ;
			ObjectClass curParentCls = (ObjectClass)(-1) ;
			bool curContents = false ;
			int	playId = MLibV.Mlib.CurrentTrackIndex;
			bool isCurrentStatusOn=false;

			if (CurrentTracks == null) return isCurrentStatusOn;

			//Get the ID of the track to currentDispTrack
			if(playId!=-1)
			{
				curObjID = MLibV.Mlib.CurrentTrackCollection[playId].ObjectID ;
				if(MLibV.Mlib.CurrentTrackCollection.ChildList != null)
								System.Diagnostics.Debug.Assert(MLibV.Mlib.CurrentTrackCollection.ChildList.Count != 0);
				curParentObj = MLibV.Mlib.CurrentTrackCollection.ParentObjectID ;
				curParentCls = MLibV.Mlib.CurrentTrackCollection.ParentClass ;

				if(CurrentTracks.ParentObjectID == curParentObj && CurrentTracks.ParentClass == curParentCls) {
					curContents = true;
				}
			}
				
			ChildListCollection cl = CurrentTracks.ChildList;
			int n = TrackView.items.Count ;
			if(n != CurrentTracks.ChildList.Count) n = CurrentTracks.ChildList.Count;
			for(int i = 0; i < n; i++)
			{
				// The playing mark is cleared on every line first, so only the current track keeps
				// it.
				TrackView.SetLineStatus(i+1, MnListView.MaskStatus2, false);
			 
				if(curContents == true&& cl.ObjectID[i] == curObjID) 
				{
					TrackView.SetLineStatus(i+1, MnListView.MaskStatus2, true);		//Current position
					isCurrentStatusOn=true;
				}
				if (MLibV.Mlib.IsCutStatus(CurrentTracks.ParentClass, CurrentTracks.ParentObjectID, cl.ObjectID[i])==true){
					TrackView.SetLineStatus(i+1, MnListView.MaskStatus5, true);			//cut in contents
				}
			}

			// Pending edits end, visible rows get fresh link marks, and the list repaints last.
			TrackView.EditFinishEnd() ;
			UpdateLinkStatus(TrackView.TopLine,TrackView.DispLine);
			TrackView.Invalidate();
			return isCurrentStatusOn;
		}

		/// <summary>
		/// Returns the 0-based index of the first item flagged IsCurrent, or -1 when none is.
		/// </summary>
		public int GetPlayTrackNo()
		{

			int playNo=-1;

			for(int i = 0; i < TrackView.items.Count; i++)
			{
				ObjectItem item = CurrentTracks[i];
				if(item.IsCurrent ==true)
				{
					playNo=i;
					break;
				}

			}
			return playNo;
		}

		/// <summary>
		///Supports Track cutting/cut-away operation.
		/// </summary>
		public void UpdateLinkStatus(int topline, int bottomline)
		{
			// Re-marks the status bits for 1-based lines topline to bottomline, checking each
			// item's link, existence and cut state.
			if(MLibV==null || CurrentTracks == null)
			{
				return ;
			}

			ObjectItem item;
			TrackCollection list = CurrentTracks.Clone() as TrackCollection;

			// Get the ID of the track currently being played
			int curObjID = -1 ;
			int curParentObj = -1 ;
			ObjectClass curParentCls = (ObjectClass)(-1) ;
			bool curContents = false;
			int playId = MLibV.Mlib.CurrentTrackIndex;
			if(playId!=-1){
				curObjID = MLibV.Mlib.CurrentTrackCollection[playId].ObjectID ;
				curParentObj = MLibV.Mlib.CurrentTrackCollection.ParentObjectID ;
				curParentCls = MLibV.Mlib.CurrentTrackCollection.ParentClass ;

				
				if(list.ParentObjectID == curParentObj && list.ParentClass == curParentCls)
				{
					curContents = true;
				}
			
			}

	
			for(int i = topline-1; i < bottomline; i++)
			{
				if (i >= list.Count)
				{
					return;
				}
				item = list[i];
			
				// The playing row gets only the current mark, and its MaskStatus5 is left as it
				// was.
				if(curContents == true) 
				{
					if(item.ObjectID == curObjID) {
						TrackView.SetLineStatus(i+1, MnListView.MaskStatus2, true);		//Current position
					}
					else if((!item.LinkStatus) ) {
						TrackView.SetLineStatus(i+1, MnListView.MaskStatus5, true);
					} else if(item.Existance==0) {
						TrackView.SetLineStatus(i+1, MnListView.MaskStatus5, true);
					}else if((!item.LinkStatus)&& (i< this.TrackView.DispLastLine)){
						TrackView.SetLineStatus(i+1, MnListView.MaskStatus5, true);		//cut in track
					}else if((item.CutStatus)){
						TrackView.SetLineStatus(i+1, MnListView.MaskStatus5, true);		//cut available
					}else {
						// With none of the link, existence or cut conditions holding, MaskStatus5
						// is cleared, so rows marked earlier can turn off.
						TrackView.SetLineStatus(i+1, MnListView.MaskStatus5, false);
					}
				}else {
					if((!item.LinkStatus)) {
						TrackView.SetLineStatus(i+1, MnListView.MaskStatus5, true);
					} else if(item.Existance==0) {
						TrackView.SetLineStatus(i+1, MnListView.MaskStatus5, true);
					} else if((!item.LinkStatus)&& (i< this.TrackView.DispLastLine)){
						TrackView.SetLineStatus(i+1, MnListView.MaskStatus5, true);		//cut in track
					}else if((item.CutStatus)){
						TrackView.SetLineStatus(i+1, MnListView.MaskStatus5, true);		//cut available
					}else {
						TrackView.SetLineStatus(i+1, MnListView.MaskStatus5, false);
					}
				}
			
			}	//for i

		}	//UpdateLinkStatus()

		public void CleatSort()
		{
			// The next fill passes a null sort to GetFilterCollection.
			this.Sort = null ;
		}


		public TrackCollection CurrentTracks
		{
			set
			{
				// Any cell edit is ended before the collection it belongs to is replaced.
				this.TrackView.EditFinishEnd();
				currentTracks = value;
			}
			get{return currentTracks ; }
		}
		public Property CurFringe
		{
			set
			{
				// The list refills only when the extra column actually changes.
				if(curFringe!=value)
				{
					curFringe = value ;
					InitData() ;
				}
			}
			get{return curFringe ; }
		}

		public bool TitleSortAscend
		{
			set
			{
				if(CurrentTracks != null)
				{
					// The list is sorted by title, ascending when the value is true, then
					// refilled, and the sorted collection is passed to MLibV.
					Sort = new SortOperation(Property.Title1, value) ;
					InitData() ;
					MLibV.CurrentTracks = CurrentTracks ;

				}
			}
		}
		public bool FringeSortAscend
		{
			set
			{
				if(CurrentTracks != null)
				{
					// The primary key is the extra column, and ascending DiscName keys are
					// appended after it, two when the extra column is not DiscName and one when it
					// is.
					Sort = new SortOperation(CurFringe, value) ;

					if(CurFringe != Property.DiscName)
					{
						Sort.Add(new SortOperation(Property.DiscName, true)) ;
					}
					Sort.Add(new SortOperation(Property.DiscName, true)) ;

					InitData() ;
					MLibV.CurrentTracks = CurrentTracks ;
				}
			}
		}

		/// <summary>
		/// Exposes the 12-pixel Arial font used by the number column.
		/// </summary>
		public Font smallFont{get{return this.SmallFont;}}





	} //public 
} //namespace
