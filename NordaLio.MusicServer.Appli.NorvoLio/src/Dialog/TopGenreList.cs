/*
 * Fills an MnListView with one row per genre of an MLibVirtual library, each row showing an icon
 * and the genre name. The constructor stores the view and library, clips two 16x16 icons from the
 * shared icon picture, sets the view's background and selection colors and rebuilds the columns
 * through MakeColumn. InitData must then be called to fill the rows, and called again whenever
 * AllGenres changes.
 */
using System.Windows.Forms;
using System.Drawing;
using NordaLio.MusicServer.Appli.NorvoLio.Common;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib;
using NordaLio.MusicServer.Appli.NorvoLio.MusicLib;
using NordaLio.MusicServer.Appli.NorvoLio.Resource;
using MNLD_String = NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnListView.MNLD_String;

namespace NordaLio.MusicServer.Appli.NorvoLio.Dialog
{
	/// <summary>
	/// TopGenreList の概要の説明です。
	/// </summary>
	public class TopGenreList
	{
		// クラス
		MnListView TrackView;
		MLibVirtual MLibV;
		/// <summary>
		/// Icons[0] is the first image given to each row's image cell, and Icons[1] fills its other
		/// two slots.
		/// </summary>
		Image[] Icons;

		#region Constructors
		/// <summary>
		/// Column widths in pixels, indexed by ListColumnID: ICON gets 19 and TRACKNAME gets 342.
		/// The field is set before the constructor body runs, so MakeColumn can read it.
		/// </summary>
		public int[] col_w = {  19, 342 };
		public TopGenreList(MnListView list, MLibVirtual mvir)
		{
			this.TrackView = list;
			this.MLibV = mvir;
			Image bmp			= MnResource.GetPicture("icon_png");
			Icons = new Image[]	{ CMNImageNode.CreateClipImage( bmp,  32, 120, 16, 16 ),
								  CMNImageNode.CreateClipImage( bmp,  32, 136, 16, 16 ) };
			this.TrackView.colors[(int)MnListView.ColSetID.NORMAL] = ColDef.PANEL_TOPBACK;//背景
			this.TrackView.colors[(int)MnListView.ColSetID.SELECT] = ColDef.SELECT_YELLOW;//選択時の色
			this.TrackView.colors[(int)MnListView.ColSetID.STATUS1] = ColDef.SELECT_YELLOW;//選択時の色
			MakeColumn();
		}
		#endregion


		///<summary>カラムを生成する</summary>
		private void MakeColumn()
		{
			////////////////////////////////////////
			//カラム定義
			if ( TrackView.columns.Count > 0 )
				TrackView.columns.Clear();

			////////////////////////////////////////
			//セル単位の色指定
			Color		backColor		= Color.Transparent;
			Color		strColor		= ColDef.STRING_BLACK;

			// Each column has six color sets, one per index of MNColumn.colors. The icon column's
			// sets hold only a background color, while d below pairs each background with a string
			// color. Sets 0 and 4 keep a transparent background.
			Color[][]	c				=	{	new Color[]{	backColor }			,
												new Color[]{	ColDef.LIST_SEL_BACK }			,
												new Color[]{	ColDef.LIST_DSEL_BACK }			,
												new Color[]{	ColDef.LIST_PLAY_BACK }			,
												new Color[]{	backColor}						,
												new Color[]{	ColDef.LIST_REC_BACK} };
	        Color[][] d = { new Color[] { backColor, strColor },
				            new Color[] { ColDef.LIST_SEL_BACK, ColDef.LIST_SEL_STRING   },
							new Color[] { ColDef.LIST_DSEL_BACK, ColDef.LIST_DSEL_STRING },
                            new Color[] { ColDef.LIST_PLAY_BACK, ColDef.LIST_PLAY_STRING },
							new Color[] { backColor, ColDef.LIST_REC_STRING },
							new Color[] { ColDef.LIST_REC_BACK, ColDef.LIST_REC_STRING } };
			// Columns must be added in ListColumnID order, because col_w is indexed by that enum
			// and InitData adds each row's subitems in the same order.
			MnListView.MNColumn col_icon = new MnListView.MNColumn( col_w[(int)ListColumnID.ICON] );
			col_icon.colors[0].AddRange( c[0] );
			col_icon.colors[1].AddRange( c[1] );
			col_icon.colors[2].AddRange( c[2] );
			col_icon.colors[3].AddRange( c[3] );
			col_icon.colors[4].AddRange( c[4] );
			col_icon.colors[5].AddRange( c[5] );
			col_icon.h_Alignment = MnListView.SubItem_Alignment.Far;
			col_icon.v_Alignment = MnListView.SubItem_Alignment.Center;
			col_icon.attribute[2] = true;
			this.TrackView.columns.Add( col_icon );

			MnListView.MNColumn col_file = new MnListView.MNColumn( col_w[(int)ListColumnID.TRACKNAME] );
			col_file.colors[0].AddRange( d[0] );
			col_file.colors[1].AddRange( d[1] );
			col_file.colors[2].AddRange( d[2] );
			col_file.colors[3].AddRange( d[3] );
			col_file.colors[4].AddRange( d[4] );
			col_file.colors[5].AddRange( d[5] );
			col_file.attribute[2] = true;
			col_file.LeftMargin = 2;
			this.TrackView.columns.Add( col_file );
		}

		/// <summary>
		/// Rebuilds all rows from scratch. The line count is reset and existing items are cleared,
		/// so calling it twice never duplicates rows. With zero genres the view is left empty.
		/// </summary>
		public void InitData()
		{
			this.TrackView.AllLine = 0;
			this.TrackView.items.Clear();
			int	GenreNum = this.MLibV.AllGenres.Count;
			for ( int i = 0; i < GenreNum; i++ )
			{
				int	lineNo	= this.TrackView.items.Add( new MnListView.MNListItem() );
				// The row stores the genre's index in AllGenres, not the genre itself, so the
				// value only matches a genre until AllGenres changes. For example, the third genre
				// gets data 2.
				this.TrackView.items[lineNo].data = i;
				this.TrackView.items[lineNo].subitems.Add( new MnListView.MNLD_Image( this.Icons[ 0 ],
				                                           this.Icons[ 1 ],
				                                           this.Icons[ 1 ] ) );
				string	name	= this.MLibV.AllGenres[i].Name;
				this.TrackView.items[lineNo].subitems.Add( new MnListView.MNLD_String( name, null ) );
			}
		}

		#region	 メイン
		/// <summary>読み値</summary>
		struct LineData
		{
			public int	slotNo,
						posNo;
			public LineData( int s, int p ) { slotNo = s; posNo = p; }
		}
		#endregion

		///<summary>カラムインデックス(カラムに登録する順序に依存)</summary> 
		public enum ListColumnID : int
		{
			/// <summary>
			/// The order here is also the order in which columns and row subitems are added, and
			/// NUM equals the column count.
			/// </summary>
			ICON = 0,
			TRACKNAME = 1,
			NUM = 2,
		}
	}
}
