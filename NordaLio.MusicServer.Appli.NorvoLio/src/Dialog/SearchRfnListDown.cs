/*
 * Fills a two-column MnListView, an icon column and a text column, from a string array set through
 * Listitem, in either ascending or descending order. InitData records which Property the list is
 * for and rebuilds in the order held by upF, and setting UpF rebuilds at once. Every row keeps its
 * index into the array as data, and DispStr collects the shown strings in display order. For disc
 * names the icon is chosen per row from SearchAlbum, so SearchAlbum must be set before a DiscName
 * rebuild.
 */
using NordaLio.MusicServer.Library.McVirtualMan;
using NordaLio.MusicServer.Appli.NorvoLio.MusicLib;
using System.Drawing;
using NordaLio.MusicServer.Appli.NorvoLio.Common;
using NordaLio.MusicServer.Appli.NorvoLio.Resource;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib;
using System.Collections;

namespace NordaLio.MusicServer.Appli.NorvoLio.Dialog
{
	/// <summary>
	/// SearchRfnListDown の概要の説明です。
	/// </summary>
	public class SearchRfnListDown
	{

		private MnListView TrackView;
		private MLibVirtual MLibV;

		/// <summary>
		/// Icon and text column widths, indexed by ListColumnID.
		/// </summary>
		public int[]	col_w	= new int[]{19,175};//検索リファイン一覧列幅定義

		public enum ListColumnID
		{
			ICON		= 0,
			TRACKNAME	= 1,
			NUM			= 2,
		}

		private struct LineData
		{
			public int slotNo;
			public int posNo;
			public LineData(int s,int p){slotNo=s;posNo=p;}
		}

		private Image[] iconFringe;
		public enum icon
		{
			iconGenre			= 0,
			iconGenreS			= 1,
			iconArtist			= 2,
			iconArtistS			= 3,
			iconFileDisc		= 4,
			iconFileDiscS		= 5,
			iconCDDisc			= 6,
			iconCDDiscS			= 7,
		}

		/// <summary>
		/// SearchRfnListDown コンストラクタ
		/// </summary>
		/// <param name="list">MnListView</param>
		/// <param name="mvir">MLibVirtual</param>
		public SearchRfnListDown(MnListView list, MLibVirtual mvir)
		{
			TrackView = list;

			MLibV = mvir;

			Image img = MnResource.GetPicture("icon_png");
			// Eight 16x16 clips from one image, in the order of the icon enum: each plain icon
			// from row y=120 is followed by its S variant from y=136.
			iconFringe = new Image[]{
				CMNImageNode.CreateClipImage(img, 32,120,16,16),
				CMNImageNode.CreateClipImage(img, 32,136,16,16),
				CMNImageNode.CreateClipImage(img, 48,120,16,16),
				CMNImageNode.CreateClipImage(img, 48,136,16,16),
				CMNImageNode.CreateClipImage(img, 16,120,16,16),
				CMNImageNode.CreateClipImage(img, 16,136,16,16),
				CMNImageNode.CreateClipImage(img, 0,120,16,16),
				CMNImageNode.CreateClipImage(img, 0,136,16,16),
			};

			TrackView.colors[0]	= ColDef.PANEL_DOWNBACK;
			TrackView.colors[1]	= ColDef.SELECT_YELLOW;
			TrackView.colors[2]	= ColDef.SELECT_YELLOW;
			MakeColumn();
		}

		private void MakeColumn()
		{
			if(TrackView.columns.Count>0)
				TrackView.columns.Clear();

			Color background_transparent;
			Color string_black_transparent;

			background_transparent = Color.Transparent;
			string_black_transparent = ColDef.STRING_BLACK;

			// Six color slots per column: the icon column gets only a background per slot, the
			// text column a background and a string color; slots 0 and 4 leave the background
			// transparent.
			Color [][] col_on = new Color[][]{
				new Color[]{background_transparent},
				new Color[]{ColDef.LIST_SEL_BACK},
				new Color[]{ColDef.LIST_DSEL_BACK},
				new Color[]{ColDef.LIST_PLAY_BACK},
				new Color[]{background_transparent},
				new Color[]{ColDef.LIST_REC_BACK}};
			Color [][] col_off = new Color[][]{
				new Color[]{background_transparent,string_black_transparent},
				new Color[]{ColDef.LIST_SEL_BACK,ColDef.LIST_SEL_STRING},
				new Color[]{ColDef.LIST_DSEL_BACK,ColDef.LIST_DSEL_STRING},
				new Color[]{ColDef.LIST_PLAY_BACK,ColDef.LIST_PLAY_STRING},
				new Color[]{background_transparent,ColDef.LIST_REC_STRING},
				new Color[]{ColDef.LIST_REC_BACK,ColDef.LIST_REC_STRING}};
			MnListView.MNColumn col;

			col = new MnListView.MNColumn(col_w[(int)ListColumnID.ICON]);
			col.colors[0].AddRange(col_on[0]);
			col.colors[1].AddRange(col_on[1]);
			col.colors[2].AddRange(col_on[2]);
			col.colors[3].AddRange(col_on[3]);
			col.colors[4].AddRange(col_on[4]);
			col.colors[5].AddRange(col_on[5]);
			col.h_Alignment = MnListView.SubItem_Alignment.Far;
			col.v_Alignment = MnListView.SubItem_Alignment.Center;
			col.attribute[2]=true;
			TrackView.columns.Add(col);
			col = new MnListView.MNColumn(col_w[(int)ListColumnID.TRACKNAME]);
			col.colors[0].AddRange(col_off[0]);
			col.colors[1].AddRange(col_off[1]);
			col.colors[2].AddRange(col_off[2]);
			col.colors[3].AddRange(col_off[3]);
			col.colors[4].AddRange(col_off[4]);
			col.colors[5].AddRange(col_off[5]);
			col.attribute[2]=true;
			col.LeftMargin = 2;
			TrackView.columns.Add(col);
		}

		public void InitDataUp()
		{
			// Without Listitem set, the call returns and leaves the previous rows in place.
			if(PList == null)
				return;

			TrackView.AllLine = 0;
			TrackView.items.Clear();
			// Clearing the selection keeps an earlier selection from carrying over to the rebuilt
			// rows.
			TrackView.SelectClear();
			int num = this.PList.Length;
			dispStr.Clear();
			for(int j=0;j<num; j++)
			{
				int i = TrackView.items.Add(new MnListView.MNListItem());
				TrackView.items[i].data = j;

				// Only Genre, Artist1 and DiscName add an image; for any other Property the text
				// is the row's only subitem.
				switch(fringe){
					case Property.Genre:
						TrackView.items[i].subitems.Add(new MnListView.MNLD_Image(this.iconFringe[(int)icon.iconGenre], this.iconFringe[(int)icon.iconGenreS], this.iconFringe[(int)icon.iconGenreS]));
						break;
					case Property.Artist1:
						TrackView.items[i].subitems.Add(new MnListView.MNLD_Image(this.iconFringe[(int)icon.iconArtist], this.iconFringe[(int)icon.iconArtistS], this.iconFringe[(int)icon.iconArtistS]));
						break;
					case Property.DiscName:
						// ClassID is indexed by the same j as PList, so it needs at least
						// PList.Length entries.
						if(searchAlbum.ClassID[j] == ObjectClass.CDDisc)//アルバムの種類決定はCCDDISCクラス単位で判断
						{
							TrackView.items[i].subitems.Add(new MnListView.MNLD_Image(this.iconFringe[(int)icon.iconCDDisc], this.iconFringe[(int)icon.iconCDDiscS], this.iconFringe[(int)icon.iconCDDiscS]));
						}
						else
						{
							// Any ClassID other than CDDisc gets the file-disc icon.
							TrackView.items[i].subitems.Add(new MnListView.MNLD_Image(this.iconFringe[(int)icon.iconFileDisc], this.iconFringe[(int)icon.iconFileDiscS], this.iconFringe[(int)icon.iconFileDiscS]));
						}
						break;
				}
				string str = PList[j].ToString();
				// dispStr receives the strings in the same order as the rows.
				dispStr.Add(str);
				TrackView.items[i].subitems.Add(new MnListView.MNLD_String(str));
			}
			TrackView.Invalidate();
		}

		public void InitData(Property pFringe)
		{
			// fringe is set before the rebuild because both fill methods pick the icon from it.
			fringe = pFringe;

			if(upF == true)
				InitDataUp();
			else
				InitDataDown();
		}

		public void InitDataDown()
		{
			if(PList == null)
				return;

			TrackView.AllLine = 0;
			TrackView.items.Clear();
			TrackView.SelectClear();
			int num = this.PList.Length;
			dispStr.Clear();
			// Walks the array from the end: for {"A","B","C"} the rows read C, B, A with data 2,
			// 1, 0, and dispStr becomes {"C","B","A"}.
			for(int j=num-1;j>=0; j--)
			{
				int i = TrackView.items.Add(new MnListView.MNListItem());
				// data is still the array index, not the row number, so code reading it gets the
				// same entry in either order.
				TrackView.items[i].data = j;

				switch(fringe){
					case Property.Genre:
						TrackView.items[i].subitems.Add(new MnListView.MNLD_Image(this.iconFringe[(int)icon.iconGenre], this.iconFringe[(int)icon.iconGenreS], this.iconFringe[(int)icon.iconGenreS]));
						break;
					case Property.Artist1:
						TrackView.items[i].subitems.Add(new MnListView.MNLD_Image(this.iconFringe[(int)icon.iconArtist], this.iconFringe[(int)icon.iconArtistS], this.iconFringe[(int)icon.iconArtistS]));
						break;
					case Property.DiscName:
						if(searchAlbum.ClassID[j] == ObjectClass.CDDisc)//アルバムの種類決定はCCDDISCクラス単位で判断
						{
							TrackView.items[i].subitems.Add(new MnListView.MNLD_Image(this.iconFringe[(int)icon.iconCDDisc], this.iconFringe[(int)icon.iconCDDiscS], this.iconFringe[(int)icon.iconCDDiscS]));
						}
						else
						{
							TrackView.items[i].subitems.Add(new MnListView.MNLD_Image(this.iconFringe[(int)icon.iconFileDisc], this.iconFringe[(int)icon.iconFileDiscS], this.iconFringe[(int)icon.iconFileDiscS]));
						}
						break;
				}
				string str = PList[j].ToString();
				dispStr.Add(str);
				TrackView.items[i].subitems.Add(new MnListView.MNLD_String(str));
			}
			TrackView.Invalidate();
		}

		/// <summary>
		/// Only empties the rows; the selection and dispStr are left as they were.
		/// </summary>
		public void itemClear()
		{
			TrackView.AllLine = 0;
			TrackView.items.Clear();
		}

		public TrackCollection	CurrentTracks
		{
			get{return (this.currentTracks);}
			set{currentTracks = value;}
		}


		public string[]	Listitem
		{
			get{return (this.PList);}
			set{PList = value;}
		}

		public ChildListCollection	SearchAlbum
		{
			get{return (this.searchAlbum);}
			set{searchAlbum = value;}
		}

		private bool	upF=true;
		public bool UpF
		{
			get{return (this.upF);}
			// Setting UpF rebuilds immediately with the current fringe, even if the value is
			// unchanged.
			set
			{
				upF = value;
				if(upF == true)
				{
					InitDataUp();
				}
				else
				{
					InitDataDown();
				}
				TrackView.Invalidate();
			}
		}

		private TrackCollection	currentTracks;
		private string[] PList;
		private ChildListCollection	searchAlbum;

		private Property fringe;
		/// <summary>
		/// Setting Fringe does not rebuild; the new icons appear on the next InitData call or UpF
		/// set.
		/// </summary>
		public Property Fringe
		{
			get{return (this.fringe);}
			set{fringe = value;}
		}

		private ArrayList dispStr = new ArrayList();
		/// <summary>
		/// Replacing the list is allowed; the next rebuild clears whichever list is held.
		/// </summary>
		public ArrayList DispStr
		{
			get{return (this.dispStr);}
			set{dispStr = value;}
		}
	}
}
