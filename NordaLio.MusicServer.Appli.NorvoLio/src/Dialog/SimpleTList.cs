/*
 * Shows a list of strings in a supplied MnListView as two columns, a small icon and the string
 * itself. The constructor cuts three 14x14 icons from the shared "icon_png" picture, sets the
 * view's normal, selected and status colours, and builds the two columns. Callers then assign Menu
 * and call InitData, which rebuilds one row per string. Each row's data field holds its index in
 * Menu, so a row can be traced back to its string.
 */
using System.Net.Sockets;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.Remoting;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl;
using NordaLio.MusicServer.Appli.NorvoLio.Resource;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib;
using NordaLio.MusicServer.Appli.NorvoLio.Common;

namespace NordaLio.MusicServer.Appli.NorvoLio.Dialog
{
	/// <summary>
	/// *TrackListコントロールのサンプルです。
	/// </summary>

	public class SimpleTList
	{
		private MnListView		TrackView;
		private Image[]			chkIcons;
		private string[]		menu;

		/// <summary>
		/// Widths of the icon and name columns, indexed by ListColumnID. They are read only by
		/// MakeColumn, which runs only from the constructor, so a later change does not alter the
		/// view.
		/// </summary>
		public int[]			col_w = new int[]{ 18, 342 };

		/// <summary>
		/// ICON and TRACKNAME index col_w and the columns. NUM equals 2, the number of columns
		/// MakeColumn builds.
		/// </summary>
		public enum ListColumnID : int
		{
			ICON = 0,
			TRACKNAME = 1,
			NUM = 2
		}

		public SimpleTList( MnListView list )
		{
			TrackView = list;
			Image iconImage = MnResource.GetPicture( "icon_png" );
			// The three images go to every row's MNLD_Image in this order. The second and third
			// are cut from the same region, so only the first differs.
			chkIcons = new Image[]
				{
					CMNImageNode.CreateClipImage(	iconImage, 230, 71, 14, 14 ),
					CMNImageNode.CreateClipImage(	iconImage, 230, 56, 14, 14 ),
					CMNImageNode.CreateClipImage(	iconImage, 230, 56, 14, 14 )
				};

			TrackView.colors[(int)MnListView.ColSetID.NORMAL] = ColDef.PANEL_TOPBACK;
			TrackView.colors[(int)MnListView.ColSetID.SELECT] = ColDef.SELECT_YELLOW;
			TrackView.colors[(int)MnListView.ColSetID.STATUS1] = ColDef.SELECT_YELLOW;

			//カラーを作って
			MakeColumn();
		}
	
		/// <summary>
		/// **レイアウト作り
		/// </summary>
		private void MakeColumn()
		{
			// Clearing first means a rebuild replaces the columns instead of appending to them.
			if( TrackView.columns.Count > 0 )
			{
				TrackView.columns.Clear();
			}

			Color	colorUpA		= Color.Transparent;
			Color	colorUpS		= ColDef.STRING_BLACK;
			
			Color	colorDownA		= Color.Transparent;

			Color	colorSelectedA	= Color.Transparent;

			Color	colorTreeA		= Color.Transparent;
			//最初のカラムの色
			Color[][] firstCol =
				new Color[6][]
				{				

					// リストUP,DOWN選択行,非アクティブUP,非アクティブDOWN,Tree,TreeDrop
					new Color[] { colorUpA },
					new Color[] { colorDownA},
					new Color[] { colorSelectedA },
					new Color[] { ColDef.LIST_PLAY_BACK },
					new Color[] { colorTreeA},
					new Color[] { ColDef.LIST_REC_BACK}
				};
			//カラムに表示するの文字色
			Color[][] dispColor =
				new Color[6][]
				{				

					// リストUP,DOWN選択行,非アクティブUP,非アクティブDOWN,Tree,TreeDrop
					new Color[] { colorUpA, colorUpS },
					new Color[] { colorDownA, ColDef.STRING_BLACK },
					new Color[] { colorSelectedA, ColDef.STRING_BLACK },
					new Color[] { ColDef.LIST_PLAY_BACK, ColDef.LIST_PLAY_STRING },
					new Color[] { colorTreeA, ColDef.LIST_REC_STRING },
					new Color[] { ColDef.LIST_REC_BACK, ColDef.LIST_REC_STRING }
				};

			MnListView.MNColumn column;

			// The icon column gets only the single-colour sets and is centred both horizontally
			// and vertically.
			column = new MnListView.MNColumn( col_w[(int)ListColumnID.ICON]	 );
			column.colors[ 0 ].AddRange( firstCol[0] );
			column.colors[ 1 ].AddRange( firstCol[1] );
			column.colors[ 2 ].AddRange( firstCol[2] );
			column.colors[ 3 ].AddRange( firstCol[3] );
			column.colors[ 4 ].AddRange( firstCol[4] );
			column.colors[ 5 ].AddRange( firstCol[5] );
		
			column.h_Alignment	= MnListView.SubItem_Alignment.Center;
			column.v_Alignment	= MnListView.SubItem_Alignment.Center;
			TrackView.columns.Add( column );

			// The name column gets the paired background and text colours and is centred only
			// vertically.
			column = new MnListView.MNColumn( col_w[(int)ListColumnID.TRACKNAME] );
			column.colors[ 0 ].AddRange( dispColor[0] );
			column.colors[ 1 ].AddRange( dispColor[1] );
			column.colors[ 2 ].AddRange( dispColor[2] );
			column.colors[ 3 ].AddRange( dispColor[3] );
			column.colors[ 4 ].AddRange( dispColor[4] );
			column.colors[ 5 ].AddRange( dispColor[5] );
		
			column.v_Alignment	= MnListView.SubItem_Alignment.Center;
			column.attribute[ 2 ] = true;
			TrackView.columns.Add( column );

		}
	
		/// <summary>
		/// データ初期化 
		/// </summary>
		public void InitData()
		{

			// The count and items are reset before the null check. A null or empty Menu therefore
			// leaves the view empty, not showing old rows.
			TrackView.AllLine = 0;
			TrackView.items.Clear();

			int		i;
			int		j;

			if( (menu == null) || (menu.Length == 0) )
			{
				return;
			}

			for( i=0; i<menu.Length; i++ )		//ｺﾝﾃﾝﾂ
			{
				// Add returns the new row's index j. Because the items were just cleared, j equals
				// i. For example, with Menu {"a","b"}, the rows are 0 and 1, with data 0 and 1.
				j = TrackView.items.Add( new MnListView.MNListItem() );
				TrackView.items[ j ].data = i;

				// The icon subitem comes first and the name second, matching the order of the
				// columns built in MakeColumn.
				TrackView.items[ j ].subitems.Add( new MnListView.MNLD_Image( chkIcons[ 0 ],
					chkIcons[ 1 ],
					chkIcons[ 2 ] ) );

				string	trackName = menu[i];

				//track name
				TrackView.items[ j ].subitems.Add( new MnListView.MNLD_String( trackName, null ) );
			}
		}
		#region プロパティ

		/// <summary>
		/// Setting Menu does not refresh the view. InitData must be called afterwards to rebuild
		/// the rows.
		/// </summary>
		public string[]		Menu
		{
			get
			{
				return menu;
			}
			set
			{
				menu = value;
			}
		}

		#endregion
		#region 構造体
		///<summary>
		/// スケジュールトラック表示行データ
		///</summary>
		private struct LineData
		{
			public int		slotNo;		// MRUの中の上から何番目のスロットか
			public int		posNo;		// スロットの中の何行目か
			public LineData( int s, int p )
			{
				slotNo	= s;
				posNo	= p;
			}
		}
		#endregion
	}
}
