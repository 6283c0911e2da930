/*
 * Fills a given MnListView with the tracks of a set of discs. The constructor copies the disc IDs,
 * loads an icon pair, sets the list colours and builds three columns: icon, title and time.
 * InitData combines one REFERENCE_DISC_ID equality filter per ID with OR and asks MLibV.AllDiscs
 * for the matching entries, sorted on TRACK_NUMBER. It adds one row per entry and records each
 * entry's ObjectID in objectid, so row index and objectid index stay paired. The constructor does
 * not call InitData, so nothing is listed until it runs.
 */
using NordaLio.MusicServer.Appli.NorvoLio.MnControl;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib;
using NordaLio.MusicServer.Appli.NorvoLio.Common;
using NordaLio.MusicServer.Appli.NorvoLio.Resource;
using NordaLio.MusicServer.Appli.NorvoLio.MusicLib;
using NordaLio.MusicServer.Appli.NorvoLio.Dialog;
using NordaLio.MusicServer.Library.McVirtualMan;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace NordaLio.MusicServer.Appli.NorvoLio.Dialog
{
	public class TopAlbumList
	{
		MnListView TrackView;
		/// <summary>
		/// Index 0 is the normal icon. Index 1 is used for both other image states of each row.
		/// </summary>
		Image[] DiscIcon;
		Font	SmallFont;
		MLibVirtual MLibV;
		/**
		 * カラム要素
		 * */
		public enum ListColumnID : int
		{
			ICON = 0,
			TRACKNAME,
			TIME,
			NUM,
		};

		// タイル表示対象データ格納場所 slote, Pos 位置情報 スロット、ポジションは初めのオーナー情報固定 Usage 0 は未使用 displayPos 表示順
		struct LineData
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
		/// Widths are indexed by ListColumnID. Only ICON, TRACKNAME and TIME have entries, so NUM
		/// must not be used as an index.
		/// </summary>
		public int[]	col_w = { 18, 200 , 50};	// 各カラムの幅
		/// <summary>
		/// Holds one ObjectID per row, in row order, and is rebuilt on every InitData.
		/// </summary>
		private ArrayList objectid = new ArrayList();

		public ArrayList albumInfo = new ArrayList();
		/// <summary>
		/// The caller's list is copied into albumInfo, so later changes to DiscId do not reach this
		/// object. Each entry must be a boxed int, because InitData casts it.
		/// </summary>
		public TopAlbumList(MLibVirtual mvir, MnListView list,ArrayList DiscId)
		{
			albumInfo.Clear();		
			for (int i = 0; i < DiscId.Count; i++)
			{
				albumInfo.Add(DiscId[i]);
			}
			MLibV = mvir;
			TrackView = list;
			Image image = MnResource.GetPicture("icon_png");
			DiscIcon = new Image[]
			{
				CMNImageNode.CreateClipImage(image,  16, 120, 16, 16),
				CMNImageNode.CreateClipImage(image,  16, 136, 16, 16),				
			};
			TrackView.colors[0] = ColDef.PANEL_DOWNBACK;
			TrackView.colors[1] = ColDef.SELECT_YELLOW;
			TrackView.colors[2] = ColDef.SELECT_YELLOW;

			// フォントの生成
			FontFamily fm = new FontFamily("Arial");
			// Used only by the TIME column, set in MakeColumn.
			SmallFont = new Font(fm, 12, FontStyle.Regular, GraphicsUnit.Pixel);

			MakeColumn();

		}


		/**
		 * UIのみの　カラムの生成
		 * */
		private void MakeColumn()
		{
			// Clearing first lets the columns be rebuilt on a reused list view without duplicates.
			if (TrackView.columns.Count > 0)
			{
				TrackView.columns.Clear();
			}
			Color[][] c;
			MnListView.MNColumn ncol;
			Color[][] d;


			// There are six colour sets per column, one per colour state. The icon column gets
			// only a background colour. The text columns, built from d, get a background colour
			// followed by a string colour.
			c = new Color[][]
			{
				new Color[] { Color.Transparent },
				new Color[] { ColDef.LIST_SEL_BACK },
				new Color[] { ColDef.LIST_DSEL_BACK },
				new Color[] { ColDef.LIST_PLAY_BACK },
				new Color[] { Color.Transparent },
				new Color[] { ColDef.LIST_REC_BACK },
			};
			d = new Color[][]
			{
				new Color[] { Color.Transparent, ColDef.STRING_BLACK },
				new Color[] { ColDef.LIST_SEL_BACK, ColDef.LIST_SEL_STRING },
				new Color[] { ColDef.LIST_DSEL_BACK, ColDef.LIST_DSEL_STRING },
				new Color[] { ColDef.LIST_PLAY_BACK, ColDef.LIST_PLAY_STRING },
				new Color[] { Color.Transparent, ColDef.LIST_REC_STRING },
				new Color[] { ColDef.LIST_REC_BACK, ColDef.LIST_REC_STRING },
			};

			ncol = new MnListView.MNColumn(col_w[(int)ListColumnID.ICON]); // カラムの生成
			ncol.colors[0].AddRange(c[0]);
			ncol.colors[1].AddRange(c[1]);
			ncol.colors[2].AddRange(c[2]);
			ncol.colors[3].AddRange(c[3]);
			ncol.colors[4].AddRange(c[4]);
			ncol.colors[5].AddRange(c[5]);
			ncol.h_Alignment = MnListView.SubItem_Alignment.Center;
			ncol.v_Alignment = MnListView.SubItem_Alignment.Center;
			TrackView.columns.Add(ncol); // リストに追加

			ncol = new MnListView.MNColumn(col_w[(int)ListColumnID.TRACKNAME]); // カラムの生成
			ncol.colors[0].AddRange(d[0]);
			ncol.colors[1].AddRange(d[1]);
			ncol.colors[2].AddRange(d[2]);
			ncol.colors[3].AddRange(d[3]);
			ncol.colors[4].AddRange(d[4]);
			ncol.colors[5].AddRange(d[5]);
			TrackView.columns.Add(ncol); // リストに追加

			ncol = new MnListView.MNColumn(col_w[(int)ListColumnID.TIME]); // カラムの生成
			ncol.colors[0].AddRange(d[0]);
			ncol.colors[1].AddRange(d[1]);
			ncol.colors[2].AddRange(d[2]);
			ncol.colors[3].AddRange(d[3]);
			ncol.colors[4].AddRange(d[4]);
			ncol.colors[5].AddRange(d[5]);
			ncol.ColumFont = SmallFont;
			TrackView.columns.Add(ncol); // リストに追加
		}
		public void InitData()
		{
			string	str;
			ArrayList Conditions = new ArrayList();
			// Rows and objectid are reset together so their indices stay paired.
			TrackView.AllLine = 0;
			TrackView.items.Clear();
			objectid.Clear();
			Conditions.Clear();
			int line;
			// With no disc IDs the list stays empty and no query is made. Without this check,
			// Conditions[0] below would fail.
			if (albumInfo.Count > 0)
			{
				for (int i = 0; i < albumInfo.Count; i++)
				{
					FilterOperation disp_filterCondition =
					  new FilterOperation(
					  Library.McVirtualMan.Property.REFERENCE_DISC_ID,
					  Operator.EQ,
					  (int)albumInfo[i]);
					Conditions.Add(disp_filterCondition);
				}
				// Starts from the first condition and ORs in the rest. For example, IDs 5 and 9
				// give ID==5 | ID==9.
				FilterOperation Filter = (FilterOperation)Conditions[0];
				for (int i = 1; i < Conditions.Count; i++)
				{
					Filter = Filter | (FilterOperation)Conditions[i];
				}
				SortOperation Sort =
				  new SortOperation(Library.McVirtualMan.Property.TRACK_NUMBER, true);

				// The result is cast to DiscCollection, so any other collection type throws here.
				DiscCollection TmpTracks = (DiscCollection)MLibV.AllDiscs.GetFilterCollection(Filter, Sort);
				for (int i = 0; i < TmpTracks.Count; i++)
				{
					line = TrackView.items.Add(new MnListView.MNListItem());
					// Row data is the 1-based position in the sorted result.
					TrackView.items[line].data = i + 1;
					TrackView.items[line].subitems.Add(new MnListView.MNLD_Image(DiscIcon[0], DiscIcon[1], DiscIcon[1]));

					// トラック
					str = TmpTracks[i].Title1;
					objectid.Add(TmpTracks[i].ObjectID);
					TrackView.items[line].subitems.Add(new MnListView.MNLD_String(str, null));
					// 時間
					string sub;
					string secsub;
					// A Duration of 245 gives 245/60=4 and 245%60=5, shown as "04:05". The padding
					// is only a minimum, so 6000 or more gives three minute digits.
					sub = string.Format("{0:00}", TmpTracks[i].Duration / 60);
					secsub = string.Format("{0:00}", TmpTracks[i].Duration % 60);
					str = sub + ':' + secsub;
					TrackView.items[line].subitems.Add(new MnListView.MNLD_String(str, null));
				}
			}
		}
	/// <summary>
	/// Setting this replaces the list that InitData clears and fills.
	/// </summary>
	public ArrayList Objectid
	{
		get { return objectid; }
		set {objectid =value;}
	}
	

	}
}
