/*
 * Fills a two-column list view (an icon and a name per row) from the string array set through
 * Listitem, choosing the icon from the Property stored by InitData or Fringe. The constructor cuts
 * eight 16x16 icons from one resource picture, sets the view's colour sets and builds the columns
 * once. InitData stores the property, then rebuilds ascending or descending according to upF.
 * Setting UpF rebuilds at once, while setting Fringe only stores the value. Listitem, and for
 * DiscName also SearchAlbum, must be set before a rebuild, and DispStr mirrors the rows' text in
 * display order.
 */
namespace NordaLio.MusicServer.Appli.NorvoLio.Dialog
{
  using System.Drawing;
  using NordaLio.MusicServer.Appli.NorvoLio.MnControl;
  using NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib;
  using NordaLio.MusicServer.Appli.NorvoLio.Common;
  using NordaLio.MusicServer.Appli.NorvoLio.MusicLib;
  using NordaLio.MusicServer.Appli.NorvoLio.Resource;
  using NordaLio.MusicServer.Library.McVirtualMan;
  using System.Collections;

  public class SearchRfnListTop
  {

    /// <summary>
    /// Pixel widths of the icon and name columns, indexed by ListColumnID; the constructor reads
    /// them through MakeColumn, so later changes do not resize the existing columns.
    /// </summary>
    public  int[] col_w = new int[]{
      19,
      157,
    };

    /// <summary>
    /// ICON is column 0 and TRACKNAME column 1, the order in which MakeColumn adds them; NUM equals
    /// 2, the number of columns.
    /// </summary>
    public enum ListColumnID
    {
      ICON,
      TRACKNAME,
      NUM
    }

    /// <summary>
    /// Used as indexes into iconFringe, so the member order must match the order of the clipped
    /// images; each plain icon is followed by its S variant, which rows pass as the second and
    /// third images.
    /// </summary>
    public enum icon
    {
      iconGenre,
      iconGenreS,
      iconArtist,
      iconArtistS,
      iconFileDisc,
      iconFileDiscS,
      iconCDDisc,
      iconCDDiscS
    }

    /****** Variables ******/
    MnListView                               TrackView;
    MLibVirtual MLibV;
    Image[]                           iconFringe;

    TrackCollection          currentTracks;
    /// <summary>
    /// Display names, one row per entry; when null, InitDataUp and InitDataDown return without
    /// touching the view.
    /// </summary>
    string[]                                     PList;
    /// <summary>
    /// Read only for DiscName rows: ClassID is indexed with the same position as PList, so it needs
    /// at least PList.Length entries.
    /// </summary>
    ChildListCollection           searchAlbum;
    NordaLio.MusicServer.Library.McVirtualMan.Property                                     fringe;
    /// <summary>
    /// Row order: true lists PList front to back, false back to front.
    /// </summary>
    bool                                           upF = true;
    /// <summary>
    /// Text of each row in the order the rows were added, cleared and refilled on every rebuild.
    /// </summary>
    ArrayList                             dispStr = new ArrayList();

    /****** Structure ********/
    private struct LineData
    {
      public int  slotNo;
      public int  posNo;
	   
      public LineData(int s, int p)
      {
        slotNo = s;
        posNo  = p;
      }
    }

    /************************/
    /****** Constructor *****/
    /************************/
    public SearchRfnListTop(MnListView list, MLibVirtual mvir)
    {
      TrackView = list;
      MLibV = mvir;

      // Row 120 of the picture holds the plain icons and row 136 the S variants, each kind in its
      // own 16-pixel column; the array order must match the icon enum.
      Image icon = MnResource.GetPicture("icon_png");
      iconFringe = new Image[]{
                               
                         CMNImageNode.CreateClipImage(icon,  32, 120, 16, 16),  //ジャンルアイコン
                         CMNImageNode.CreateClipImage(icon,  32, 136, 16, 16),  //ジャンルアイコン選択
                         CMNImageNode.CreateClipImage(icon,  48, 120, 16, 16),  //アーティストアイコン
                         CMNImageNode.CreateClipImage(icon,  48, 136, 16, 16),  //アーティストアイコン選択
                         CMNImageNode.CreateClipImage(icon,  16, 120, 16, 16),  //ディスクアイコン
                         CMNImageNode.CreateClipImage(icon,  16, 136, 16, 16),  //ディスクアイコン選択
                         CMNImageNode.CreateClipImage(icon,  0, 120, 16, 16),   //CDアイコン
                         CMNImageNode.CreateClipImage(icon,  0, 136, 16, 16)    //CDアイコン選択
      };

      // View-wide colour sets, applied before the columns are built; SELECT and STATUS1 share one
      // colour.
      TrackView.colors[(int)MnListView.ColSetID.NORMAL] = ColDef.PANEL_DOWNBACK;
      TrackView.colors[(int)MnListView.ColSetID.SELECT] = ColDef.SELECT_YELLOW;
      TrackView.colors[(int)MnListView.ColSetID.STATUS1] = ColDef.SELECT_YELLOW;

      MakeColumn();
    }

    private void MakeColumn()
    {
      // Starting from an empty column list means a repeated call cannot append a second pair of
      // columns.
      if(TrackView.columns.Count > 0){
        TrackView.columns.Clear();
      }
      /******* Trackname *******/
      Color LB_BACK     = Color.Transparent;
      Color LB_STRING   = ColDef.STRING_BLACK;
      Color DBACK       = Color.Transparent;
      Color DSTRING     = ColDef.PANEL_STRING_GRAY;
      Color PBACK       = Color.Transparent;
      Color PSTRING     = ColDef.PANEL_STRING_GRAY;
      Color RBACK       = Color.Transparent;
      Color RSTRING     = ColDef.PANEL_STRING_GRAY;
      Color HBACK       = Color.Transparent;
      Color HSTRING     = ColDef.PANEL_STRING_GRAY;
      Color LSBACK      = Color.Transparent;
      Color LSSTRING    = ColDef.PANEL_STRING_GRAY;

      // Six colour sets per column, index 0 to 5; the icon column keeps only a background, while
      // each col_string entry pairs a background with a text colour.
      Color[][] col_icon =
      {
        new Color[] {Color.Transparent},
        new Color[] {ColDef.LIST_SEL_BACK},
        new Color[] {ColDef.LIST_DSEL_BACK},
        new Color[] {ColDef.LIST_PLAY_BACK},
        new Color[] {Color.Transparent},
        new Color[] {ColDef.LIST_REC_BACK}
      };

      Color[][] col_string =
      {
        new Color[] {Color.Transparent, ColDef.STRING_BLACK},
        new Color[] {ColDef.LIST_SEL_BACK,  ColDef.LIST_SEL_STRING},
        new Color[] {ColDef.LIST_DSEL_BACK, ColDef.LIST_DSEL_STRING},
        new Color[] {ColDef.LIST_PLAY_BACK, ColDef.LIST_PLAY_STRING},
        new Color[] {Color.Transparent,     ColDef.LIST_REC_STRING},
        new Color[] {ColDef.LIST_REC_BACK,  ColDef.LIST_REC_STRING}
      };

      MnListView.MNColumn col;

      //ICON
      col = new MnListView.MNColumn(col_w[(int)ListColumnID.ICON]);
      // Entry i of each table fills colour set i of its column.
      col.colors[0].AddRange(col_icon[0]);
      col.colors[1].AddRange(col_icon[1]);
      col.colors[2].AddRange(col_icon[2]);
      col.colors[3].AddRange(col_icon[3]);
      col.colors[4].AddRange(col_icon[4]);
      col.colors[5].AddRange(col_icon[5]);
      col.h_Alignment = MnListView.SubItem_Alignment.Far ;
      col.v_Alignment = MnListView.SubItem_Alignment.Center;
      TrackView.columns.Add(col);
	
      //TRACK_NAME
      col = new MnListView.MNColumn(col_w[(int)ListColumnID.TRACKNAME]);
      col.colors[0].AddRange(col_string[0]);
      col.colors[1].AddRange(col_string[1]);
      col.colors[2].AddRange(col_string[2]);
      col.colors[3].AddRange(col_string[3]);
      col.colors[4].AddRange(col_string[4]);
      col.colors[5].AddRange(col_string[5]);
      col.LeftMargin = 2;
      TrackView.columns.Add(col);
    }

    /// <summary>
    /// Clears the items, line count and selection, then adds one row per PList entry: an item whose
    /// data is its PList index, an icon subitem chosen by fringe, then the name subitem. For a
    /// fringe other than Genre, Artist1 or DiscName no icon subitem is added, so the name is the
    /// row's only subitem. Example: PList {"A","B"} gives rows A (data 0) and B (data 1).
    /// </summary>
    public void InitDataUp()
    {
      if(PList == null){
        return;
      }

      TrackView.AllLine = 0;
      TrackView.items.Clear();
      TrackView.SelectClear();

      int track_count = PList.Length;

      //クリア
      dispStr.Clear();

      for(int trackNo = 0 ; trackNo < track_count ; trackNo++){
        int line_num = TrackView.items.Add( (new MnListView.MNListItem()));
        // Stores the PList index, not the row number, so a row maps back to its entry through
        // data; in InitDataDown the two differ.
        TrackView.items[line_num].data = trackNo;
        
        
        switch(fringe){
          case NordaLio.MusicServer.Library.McVirtualMan.Property.Genre:
                TrackView.items[line_num].subitems.Add(new MnListView.MNLD_Image(iconFringe[(int)(icon.iconGenre)], iconFringe[(int)(icon.iconGenreS)], iconFringe[(int)(icon.iconGenreS)]));
            break;
          case NordaLio.MusicServer.Library.McVirtualMan.Property.Artist1:
                TrackView.items[line_num].subitems.Add(new MnListView.MNLD_Image(iconFringe[(int)(icon.iconArtist)], iconFringe[(int)(icon.iconArtistS)], iconFringe[(int)(icon.iconArtistS)]));
            break;
          case NordaLio.MusicServer.Library.McVirtualMan.Property.DiscName:                                                
            // Disc rows pick the CD or file-disc icon from the class ID at the same index, so
            // searchAlbum must be set before a DiscName rebuild.
            if (searchAlbum.ClassID[trackNo] == NordaLio.MusicServer.Library.McVirtualMan.ObjectClass.CDDisc)
            {
                TrackView.items[line_num].subitems.Add(new MnListView.MNLD_Image(iconFringe[(int)(icon.iconCDDisc)], iconFringe[(int)(icon.iconCDDiscS)], iconFringe[(int)(icon.iconCDDiscS)]));
            }
            else
            {
                TrackView.items[line_num].subitems.Add(new MnListView.MNLD_Image(iconFringe[(int)(icon.iconFileDisc)], iconFringe[(int)(icon.iconFileDiscS)], iconFringe[(int)(icon.iconFileDiscS)]));
            }
            break;
         }
               
        string str_string;
        str_string = PList[trackNo].ToString();
        dispStr.Add(str_string);
        TrackView.items[line_num].subitems.Add(new MnListView.MNLD_String(str_string, null));    //トラック名
      }
      TrackView.Invalidate();
    }

     /// <summary>
     /// Stores the icon property, then rebuilds in the current direction; this is what makes a new
     /// fringe visible, since the Fringe setter does not rebuild.
     /// </summary>
     public void InitData(NordaLio.MusicServer.Library.McVirtualMan.Property pFringe)
    {
       fringe  = pFringe;

     if(upF){
        InitDataUp();
      }else{
        InitDataDown();
    }
  }     

    /// <summary>
    /// Builds the same rows as InitDataUp, but from the last PList entry down. Example: PList
    /// {"A","B","C"} gives rows C, B, A with data 2, 1, 0 and dispStr {"C","B","A"}.
    /// </summary>
    public void InitDataDown()
    {
      if(PList == null){
        return;
      }

      TrackView.AllLine = 0;
      TrackView.items.Clear();
      TrackView.SelectClear();

      int track_count = PList.Length;
      //クリア
      dispStr.Clear();

      
      for(int trackNo = (track_count - 1) ; trackNo >= 0 ; trackNo--){
        int line_num = TrackView.items.Add( (new MnListView.MNListItem()));
        TrackView.items[line_num].data = trackNo;
        
        switch(fringe){
          case NordaLio.MusicServer.Library.McVirtualMan.Property.Genre:
                TrackView.items[line_num].subitems.Add(new MnListView.MNLD_Image(iconFringe[(int)(icon.iconGenre)], iconFringe[(int)(icon.iconGenreS)], iconFringe[(int)(icon.iconGenreS)]));
            break;
          case NordaLio.MusicServer.Library.McVirtualMan.Property.Artist1:
                TrackView.items[line_num].subitems.Add(new MnListView.MNLD_Image(iconFringe[(int)(icon.iconArtist)], iconFringe[(int)(icon.iconArtistS)], iconFringe[(int)(icon.iconArtistS)]));
            break;
          case NordaLio.MusicServer.Library.McVirtualMan.Property.DiscName:                                                
            if (searchAlbum.ClassID[trackNo] == NordaLio.MusicServer.Library.McVirtualMan.ObjectClass.CDDisc)
            {
                TrackView.items[line_num].subitems.Add(new MnListView.MNLD_Image(iconFringe[(int)(icon.iconCDDisc)], iconFringe[(int)(icon.iconCDDiscS)], iconFringe[(int)(icon.iconCDDiscS)]));
            }
            else
            {
                TrackView.items[line_num].subitems.Add(new MnListView.MNLD_Image(iconFringe[(int)(icon.iconFileDisc)], iconFringe[(int)(icon.iconFileDiscS)], iconFringe[(int)(icon.iconFileDiscS)]));
            }
            break;
        }

               
        string str_string;
        str_string = PList[trackNo].ToString();
        dispStr.Add(str_string);
        TrackView.items[line_num].subitems.Add(new MnListView.MNLD_String(str_string, null));    //トラック名
      }
      TrackView.Invalidate();
    }
  
   

    /// <summary>
    /// Empties only the rows and the line count; selection and dispStr are left as they were, and
    /// nothing is repainted here.
    /// </summary>
    public void itemClear()
    {
      TrackView.AllLine = 0;
      TrackView.items.Clear();
    }

    /************* Property Function ***************/

    //アルバム情報
    public TrackCollection CurrentTracks
    {
      get
      {
        return currentTracks;
      }
      set
      {
        currentTracks = value;
      }
    }
    public string[] Listitem
    {
      get
      {
        return PList;
      }
      set
      {
        PList = value;
      }
    }    
    public ChildListCollection SearchAlbum
    {
      get
      {
        return  searchAlbum;
      }
      set
      {
        searchAlbum = value;
      }
    }
    /// <summary>
    /// Assigning rebuilds the rows at once, even when the value is unchanged, then repaints again.
    /// </summary>
    public bool UpF
    {
      get
      {
        return upF;
      }
      set
      {
        upF = value;
        if(upF){
          InitDataUp();
        }else{
          InitDataDown();
        }
        TrackView.Invalidate();
      }
    }

    /// <summary>
    /// Only stores the property; rows keep their icons until InitData or UpF triggers a rebuild.
    /// </summary>
    public NordaLio.MusicServer.Library.McVirtualMan.Property Fringe
    {
      get
      {
        return fringe;
      }
      set
      {
        fringe  = value;
      }
    }

    /// <summary>
    /// Returns the same list object the rebuilds clear and refill, so a held reference sees the
    /// next rebuild's contents; assigning a new list makes later rebuilds fill that one.
    /// </summary>
    public System.Collections.ArrayList DispStr
    {
      get
      {
        return dispStr;
      }
      set
      {
        dispStr = value;
      }
    }
      }
}
