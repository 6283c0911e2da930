/*
 * Shows the web radio station's child list as a two-column list (a note icon and a title) and
 * marks the selected and the playing rows. The constructor clips the icons from a resource image,
 * sets the view's colours and builds the columns. InitData rebuilds the rows from
 * MLibV.wlib.AllStation.ChildList and stores each entry's ObjectID as the row data. UpDateData can
 * be called from any thread because it re-invokes itself on the view's thread. It then clears and
 * resets the MaskSelect and MaskStatus2 flags of every row and asks the view to repaint.
 */
using System.Drawing;
using System.Windows.Forms;

using NordaLio.MusicServer.Appli.NorvoLio.MnControl;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib;
using NordaLio.MusicServer.Appli.NorvoLio.Common;
using NordaLio.MusicServer.Appli.NorvoLio.WebRadio;
using NordaLio.MusicServer.Appli.NorvoLio.Resource;


using NordaLio.MusicServer.Library.McVirtualMan;

namespace NordaLio.MusicServer.Appli.NorvoLio.WebRadio
{
	/// <summary>
	/// ミュージックサーチ誘導画面を表示するためのDisplayArrayクラス
	/// </summary>
	public class TopAlbumList
	{
		/// <summary>
		/// List control this class recolours, gives columns and fills with rows.
		/// </summary>
		private MnListView TrackView;
		/// <summary>
		/// Three images passed together to each row's image subitem.
		/// </summary>
		private Image[] onpuIcons;
		/// <summary>
		/// Web radio library: InitData reads wlib.AllStation, and UpDateData reads AllStation and
		/// wlib.CurrentProgramCollection.
		/// </summary>
		private WebRadioVirtual MLibV;

		/// <summary>
		/// ICON = 0 and TRACKNAME = 1 index col_w and the view's columns; NUM equals the column
		/// count, 2.
		/// </summary>
		public enum ListColumnID {
			ICON,
			TRACKNAME,
			NUM,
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
		
		#region Summary
		/// <summary>
		/// ListColumnIDの順番ごとに、カラムの幅を決定する
		/// </summary>
		#endregion
		public int[] col_w = { 19, 200 };

		#region Summary
		/// <summary>
		/// コンストラクタ
		/// </summary>
		#endregion
		public TopAlbumList(MnListView list, WebRadioVirtual mvir)
		{
			TrackView = list;
			MLibV = mvir;
			// Each icon is a 14×13 region clipped from one sheet, at (145,122) for the first and
			// at (145,138) for the other two.
			Image IconImage = MnResource.GetPicture("icon_png");
			onpuIcons = new Image[3] { 
				CMNImageNode.CreateClipImage(IconImage, 145,122,14,13),
				CMNImageNode.CreateClipImage(IconImage, 145,138,14,13),
				CMNImageNode.CreateClipImage(IconImage, 145,138,14,13),
			};
			// Sets the list's normal background and its select and status-1 highlight colours.
			TrackView.colors[(int)MnListView.ColSetID.NORMAL] = ColDef.PANEL_DOWNBACK;
			TrackView.colors[(int)MnListView.ColSetID.SELECT] = ColDef.SELECT_YELLOW;
			TrackView.colors[(int)MnListView.ColSetID.STATUS1] = ColDef.SELECT_YELLOW;

			MakeColumn();
		}

		#region Summary
		/// <summary>
		/// 列の初期化と有効アイテムの文字色の設定
		/// </summary>
		#endregion
		private void MakeColumn()
		{
			// Clearing first stops a second call from appending two more columns.
			if (TrackView.columns.Count > 0)
			{
				TrackView.columns.Clear();
			}

			// Icon column: one background colour per row state, states 0 to 6, with no text
			// colour.
			Color[][] c_array = new Color[][]{
								new Color[]{	//[0]
													Color.Transparent
												 },
								new Color[]{	//[1]
													ColDef.LIST_SEL_BACK
												},
								new Color[]{	//[2]
													ColDef.LIST_DSEL_BACK
												 },
								new Color[]{	//[3]
													ColDef.LIST_PLAY_BACK
												},
								new Color[]{	//[4]
													Color.Transparent
												 },
								new Color[]{	//[5]
													ColDef.LIST_REC_BACK
												},
								new Color[]{	//[6]
													Color.Transparent
												 },
			};


			// 有効アイテムの文字色は定義済み 0,1,2
			Color[][] c2_array = new Color[][]{
								new Color[]{	//[0]
													Color.Transparent,
													ColDef.STRING_BLACK
												 },
								new Color[]{	//[1]
													ColDef.LIST_SEL_BACK,
													ColDef.LIST_SEL_STRING
												},
								new Color[]{	//[2]
													ColDef.LIST_DSEL_BACK,
													ColDef.LIST_DSEL_STRING
												 },
								new Color[]{	//[3]
													ColDef.LIST_PLAY_BACK,
													ColDef.LIST_PLAY_STRING
												},
								new Color[]{	//[4]
													Color.Transparent,
													ColDef.LIST_REC_STRING
												 },
								new Color[]{	//[5]
													ColDef.LIST_REC_BACK,
													ColDef.LIST_REC_STRING
												},
								new Color[]{	//[6]
													Color.Transparent,
													ColDef.PANEL_STRING_GRAY2
												 },
			};
			// The icon sits at the trailing edge and is centred vertically in its row.
			MnListView.MNColumn obj;
			// アイコン
			obj = new MnListView.MNColumn(col_w[(int)ListColumnID.ICON]);
			obj.colors[0].AddRange(c_array[0]);
			obj.colors[1].AddRange(c_array[1]);
			obj.colors[2].AddRange(c_array[2]);
			obj.colors[3].AddRange(c_array[3]);
			obj.colors[4].AddRange(c_array[4]);
			obj.colors[5].AddRange(c_array[5]);
			obj.colors[6].AddRange(c_array[6]);
			obj.h_Alignment = MnListView.SubItem_Alignment.Far;
			obj.v_Alignment = MnListView.SubItem_Alignment.Center;
			TrackView.columns.Add(obj);

			// リスト
			obj = new MnListView.MNColumn(col_w[(int)ListColumnID.TRACKNAME]);
			obj.colors[0].AddRange(c2_array[0]);
			obj.colors[1].AddRange(c2_array[1]);
			obj.colors[2].AddRange(c2_array[2]);
			obj.colors[3].AddRange(c2_array[3]);
			obj.colors[4].AddRange(c2_array[4]);
			obj.colors[5].AddRange(c2_array[5]);
			obj.colors[6].AddRange(c2_array[6]);
			obj.LeftMargin = 2;
			TrackView.columns.Add(obj);

		}

		#region Summary
		/// <summary>
		/// MnLisViewにdataを設定する処理
		/// </summary>
		#endregion
		public void InitData()
		{
			// A null child list leaves the existing rows untouched.
			ChildListCollection chillist = MLibV.wlib.AllStation.ChildList;
			if (chillist != null)
			{
				TrackView.AllLine = 0;
				TrackView.items.Clear();

				int max = chillist.Count;

				for (int s = 0; s < max; s++)
				{
					int n = TrackView.items.Add(new MnListView.MNListItem());
					MnListView.MNListItem item = TrackView.items[n];
					MnListView.MNListSubItemCollection subitems = item.subitems;
					
					// data は ObjectIDを格納しておく
					item.data = chillist.ObjectID[s];
					// Each row gets an image subitem and then the title, matching the column
					// order.
					subitems.Add(new MnListView.MNLD_Image(onpuIcons[0], onpuIcons[1], onpuIcons[2]));
					subitems.Add(new MnListView.MNLD_String(chillist.Title1[s], null));
				}
			}

		}
		#region Summary
		/// <summary>
		/// 画面更新用のインスタンスメソッドのデリゲート宣言
		/// </summary>
		#endregion
		delegate void InvokeHandler(int selectStation);

		#region Summary
		/// <summary>
		/// マルチスレッドで処理する際に使用
		/// </summary>
		#endregion
		public void UpDateData(int selectStation)
		{
			// 画面の更新
			if (TrackView.InvokeRequired)
			{
				// Invoke runs this same method on the view's thread with the same argument and
				// waits for it; the return keeps the body from also running on the calling thread.
				TrackView.Invoke(new InvokeHandler(UpDateData), new object[] { selectStation });
				return;
			}

			StationCollection stationlist = MLibV.AllStation;
			ChildListCollection chillist = stationlist.ChildList;
			// Stays -1 when there is no station list.
			int playingStation = -1;

			if (stationlist != null)
			{
				int max = stationlist.Count;

				playingStation = stationlist.CurrentStationID;
				for (int s = 0; s < max; s++)
				{
					// Both flags are cleared on every row first, so only the rows marked below
					// stay highlighted.
					TrackView.SetLineStatus(s + 1, MnListView.MaskSelect, false);
					TrackView.SetLineStatus(s + 1, MnListView.MaskStatus2, false);
					// An exception for one row is ignored, and the loop goes on to the next row.
					try
					{
						// The row whose ObjectID equals the current station is the only one whose
						// program status is checked.
						if (playingStation == chillist.ObjectID[s])
						{
							// カレントステーションが再生動作中かを確認する
							ProgramCollection Pgmlist = MLibV.wlib.CurrentProgramCollection;

							// The green mark needs at least one program in the current collection.
							if (Pgmlist != null && Pgmlist.MaxPrograms > 0)
							{
								if (Pgmlist.Status == PlayStatus.Playing
									|| Pgmlist.Status == PlayStatus.Paused
									|| Pgmlist.Status == PlayStatus.Disconnect)
								{
									// 再生動作中は緑色(カレント→ブロードキャスト表示)					
									TrackView.SetLineStatus(s + 1, MnListView.MaskStatus2, true);
								}
							}
						}
					
						if (s == selectStation)
						{
							TrackView.SetLineStatus(s + 1, MnListView.MaskSelect, true);
						}
						
					}
					catch { }
				}
				// Invalidate makes the view repaint after the flag changes.
				TrackView.Invalidate();
			}
		}
	}
}
