/*
 * Builds a three-column list of tracks in an MnListView: track number, a status icon and a title.
 * Each row's colour state comes from its track's link, existence and cut flags, or from whether it
 * is the track currently playing. Setting CurrentTracks stores the collection, passes it to MLibV,
 * and rebuilds the view through InitData, which clears the rows, adds one row per track, marks rip
 * candidates with SetStatus, and finishes with ResetStatus and UpdateLinkStatus over every line.
 * Line numbers passed to SetStatus and SetLineStatus count from 1, while each row's data holds the
 * track's zero-based index in CurrentTracks.
 */
namespace NordaLio.MusicServer.Appli.NorvoLio.CDRip
{
	public partial class CDRipHDTrackData
	{
		/// <summary>
		/// Widths passed to each MNColumn constructor, indexed by ListColumnID.
		/// </summary>
		public  int[] col_w = new int[]{25, 20, 200};										// 03特設：トラック、対応状態、トラック名

		private NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnListView TrackView;			// トラックの一次リストビュー表示コントローラー
		NordaLio.MusicServer.Appli.NorvoLio.MusicLib.MLibVirtual MLibV;						// 仮想ライブラリクラス

		/// <summary>
		/// Holds one image, a clipped region of a resource picture. SetStatus places it in the
		/// RECICON cell.
		/// </summary>
		System.Drawing.Image[] onpuIcons;													// タイトル状態イメージ
		System.Drawing.Font SmallFont;														// 小フォント

		private struct LineData																// リストへのデータデータのセット用構造体
		{
			public int slotNo;																//-- スロットNO
			public int posNo;                                                               //-- ポジションNO
			public LineData(int s, int p)
			{
				this.slotNo = s;
				this.posNo = p;
			}
		}

		/// <summary>
		/// Backing field for CurrentTracks. Assign through the property so that MLibV and the rows
		/// stay in step.
		/// </summary>
		private NordaLio.MusicServer.Library.McVirtualMan.TrackCollection currentTracks;

		//----------------------
		//03特設：
		//リストコラム列情報定義
		//----------------------
		public enum ListColumnID
		{
			/// <summary>
			/// Each value is both a column position in MakeColumn and a subitem position in
			/// InitData, so all three orders must match. NUM equals the column count, 3.
			/// </summary>
			TRACKNO = 0,
			RECICON,
			TRACKNAME,
			NUM,
		}
		
		//--------------------------
		//コンストラクタ
		//--------------------------
		public CDRipHDTrackData(NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnListView list, NordaLio.MusicServer.Appli.NorvoLio.MusicLib.MLibVirtual mvir)
		{
			TrackView = list;
			MLibV = mvir;

			System.Drawing.Image img1;																			// ドロワー状態表示用イメージ
			img1 = NordaLio.MusicServer.Appli.NorvoLio.Resource.MnResource.GetPicture("tripartition_png");
			onpuIcons = new System.Drawing.Image[]{NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib.CMNImageNode.CreateClipImage(img1, 131, 125, 13, 11)};

			// リストボックスの背景色とカラーバーの色
			TrackView.colors[(int)NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnListView.ColSetID.NORMAL] = NordaLio.MusicServer.Appli.NorvoLio.Common.ColDef.PANEL_DOWNBACK;
			TrackView.colors[(int)NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnListView.ColSetID.SELECT] = NordaLio.MusicServer.Appli.NorvoLio.Common.ColDef.SELECT_YELLOW;
			// The SELECT and STATUS1 colour sets use the same colour.
			TrackView.colors[(int)NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnListView.ColSetID.STATUS1] = NordaLio.MusicServer.Appli.NorvoLio.Common.ColDef.SELECT_YELLOW;
		
			System.Drawing.FontFamily ff = new System.Drawing.FontFamily("Arial");
			// This must be set before MakeColumn runs below, because the track-number column takes
			// SmallFont as its font.
			SmallFont = new System.Drawing.Font(ff, 12.0f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			
			// ドロワー関係
			MakeColumn();																									// 列情報の登録
		}

		//-------------------------------------
		//コラム作成
		//-------------------------------------
		private void MakeColumn()
		{
			// Clearing first means MakeColumn can run again without adding duplicate columns.
			if (TrackView.columns.Count > 0)				// クリア
				this.TrackView.columns.Clear();

			// Seven {background, text} pairs, one for each entry in a column's colors. Rows 0 to 5
			// differ from row 6 only in their text grey. The number column and the icon column
			// share this table.
			System.Drawing.Color[][] c = new System.Drawing.Color[][]			// トラックNO
			{
				new System.Drawing.Color[] {System.Drawing.Color.Transparent, NordaLio.MusicServer.Appli.NorvoLio.Common.ColDef.PANEL_STRING_GRAY},
				new System.Drawing.Color[] {System.Drawing.Color.Transparent, NordaLio.MusicServer.Appli.NorvoLio.Common.ColDef.PANEL_STRING_GRAY},
				new System.Drawing.Color[] {System.Drawing.Color.Transparent, NordaLio.MusicServer.Appli.NorvoLio.Common.ColDef.PANEL_STRING_GRAY},
				new System.Drawing.Color[] {System.Drawing.Color.Transparent, NordaLio.MusicServer.Appli.NorvoLio.Common.ColDef.PANEL_STRING_GRAY},
				new System.Drawing.Color[] {System.Drawing.Color.Transparent, NordaLio.MusicServer.Appli.NorvoLio.Common.ColDef.PANEL_STRING_GRAY},
				new System.Drawing.Color[] {System.Drawing.Color.Transparent, NordaLio.MusicServer.Appli.NorvoLio.Common.ColDef.PANEL_STRING_GRAY},
				new System.Drawing.Color[] {System.Drawing.Color.Transparent, NordaLio.MusicServer.Appli.NorvoLio.Common.ColDef.PANEL_STRING_GRAY2}
			};
			// The title column's table: unlike c, rows 1 to 5 each set their own background and
			// text colour.
			System.Drawing.Color[][] c2 = new System.Drawing.Color[][]				// 文字色とカラーバー定義：トラックNo
			{
				new System.Drawing.Color[] {System.Drawing.Color.Transparent, NordaLio.MusicServer.Appli.NorvoLio.Common.ColDef.STRING_BLACK},
				new System.Drawing.Color[] {NordaLio.MusicServer.Appli.NorvoLio.Common.ColDef.LIST_SEL_BACK, NordaLio.MusicServer.Appli.NorvoLio.Common.ColDef.LIST_SEL_STRING},
				new System.Drawing.Color[] {NordaLio.MusicServer.Appli.NorvoLio.Common.ColDef.LIST_DSEL_BACK, NordaLio.MusicServer.Appli.NorvoLio.Common.ColDef.LIST_DSEL_STRING},
				new System.Drawing.Color[] {NordaLio.MusicServer.Appli.NorvoLio.Common.ColDef.LIST_PLAY_BACK, NordaLio.MusicServer.Appli.NorvoLio.Common.ColDef.LIST_PLAY_STRING},
				new System.Drawing.Color[] {NordaLio.MusicServer.Appli.NorvoLio.Common.ColDef.LIST_REC_BACK, NordaLio.MusicServer.Appli.NorvoLio.Common.ColDef.LIST_REC_STRING},
				new System.Drawing.Color[] {NordaLio.MusicServer.Appli.NorvoLio.Common.ColDef.LIST_RECCAN_BACK, NordaLio.MusicServer.Appli.NorvoLio.Common.ColDef.STRING_BLACK},
				new System.Drawing.Color[] {System.Drawing.Color.Transparent, NordaLio.MusicServer.Appli.NorvoLio.Common.ColDef.PANEL_STRING_GRAY2}
			};

			// トラック№コラム
			NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnListView.MNColumn column = new NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnListView.MNColumn(col_w[(int)ListColumnID.TRACKNO]);
			// Row i of c is appended to colors[i], so the table order is the colour-set order.
			column.colors[0].AddRange(c[0]);
			column.colors[1].AddRange(c[1]);
			column.colors[2].AddRange(c[2]);
			column.colors[3].AddRange(c[3]);
			column.colors[4].AddRange(c[4]);
			column.colors[5].AddRange(c[5]);
			column.colors[6].AddRange(c[6]);
			column.h_Alignment = NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnListView.SubItem_Alignment.Far;
			column.ColumFont = SmallFont;
			this.TrackView.columns.Add(column);
			// 対応状態コラム
			column = new NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnListView.MNColumn(col_w[(int)ListColumnID.RECICON]);
			column.colors[0].AddRange(c[0]);
			column.colors[1].AddRange(c[1]);
			column.colors[2].AddRange(c[2]);
			column.colors[3].AddRange(c[3]);
			column.colors[4].AddRange(c[4]);
			column.colors[5].AddRange(c[5]);
			column.colors[6].AddRange(c[6]);
			column.v_Alignment = NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnListView.SubItem_Alignment.Center;
			column.h_Alignment = NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnListView.SubItem_Alignment.Center;
			this.TrackView.columns.Add(column);
			// トラック名コラム
			column = new NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnListView.MNColumn(col_w[(int)ListColumnID.TRACKNAME]);
			column.colors[0].AddRange(c2[0]);
			column.colors[1].AddRange(c2[1]);
			column.colors[2].AddRange(c2[2]);
			column.colors[3].AddRange(c2[3]);
			column.colors[4].AddRange(c2[4]);
			column.colors[5].AddRange(c2[5]);
			column.colors[6].AddRange(c2[6]);
			column.LeftMargin = 3;
			this.TrackView.columns.Add(column);
		}

		//--------------------------
		//各種データを消去
		//--------------------------
		public void ClearData()
		{
			// AllLine is reset together with the items so the view does not count rows that have
			// been removed.
			this.TrackView.AllLine = 0;								// 全行数
			this.TrackView.items.Clear();							// リスト消去
		}
		
		// ステータスセット
		public void SetStatus(int lineNo, int mask, bool status)
		{
			// 各カラムのステータスをONにする
			TrackView.SetLineStatus(lineNo, mask, status);

			// lineNo counts from 1. Only MaskStatus4 switched on shows the icon; any other mask,
			// or MaskStatus4 switched off, clears it. For example, SetStatus(2, MaskStatus5, true)
			// empties the icon on items[1].
			if (mask == NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnListView.MaskStatus4 && status)			// 「▼」のマスクをON？
			{
				// The cast relies on InitData having put an MNLD_Image in the RECICON position.
				NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnListView.MNLD_Image tmp = (NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnListView.MNLD_Image)TrackView.items[lineNo - 1].subitems[(int)ListColumnID.RECICON];		// ▼を表示
				tmp.image = onpuIcons[0];				//▼を指定
			}
			else
			{
				NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnListView.MNLD_Image tmp = (NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnListView.MNLD_Image)TrackView.items[lineNo - 1].subitems[(int)ListColumnID.RECICON];		// ▼を消す
				tmp.image = null;
			}
		}

		//--------------------------
		// トラックNoからライン№を取得
		//--------------------------
		public int GetLineNoFromTrackNo(int trackNo)
		{
			// trackNo counts from 0 and is compared with OriginalTrackNo - 1; the result is a line
			// number from 1, or -1 if no track matches. Example: OriginalTrackNo 5 at position 2
			// gives 3 for trackNo 4.
			int line = -1;
			for (int i = 0; i < this.CurrentTracks.Count; i++)
			{
				NordaLio.MusicServer.Library.McVirtualMan.ObjectItem oi = this.CurrentTracks[i];
				if (oi.OriginalTrackNo - 1 == trackNo)
				{
					line = i + 1;
					break;
				}
			}
			return line;
		}

		//--------------------------
		// トラックNoを配列で取得
		//--------------------------
		public void GetSelPlayTrack(out System.Collections.ArrayList selplay)
		{
			// Each selected line value is used directly as an index into CurrentTracks, and is
			// copied unchanged into selplay when the track's Existance differs from the default
			// ExistCode.
			selplay = new System.Collections.ArrayList();
			
			System.Collections.ArrayList selectline;
			this.TrackView.GetSelectline(out selectline);
			for (int i = 0; i < selectline.Count; i++)
			{
				// ファイル存在チェック
				if (this.CurrentTracks[(int)selectline[i]].Existance != (int)default(NordaLio.MusicServer.Library.McVirtualMan.ExistCode))
					selplay.Add(selectline[i]);																									// 選択リストに追加
			}
		}
		//--------------------------
		// プレイしているトラックNo
		//--------------------------
		public int GetPlayTrackNo()
		{
			// Returns MLibV.CurrentTracks.CurrentTrack when it lies between 0 and the row count
			// minus 1, otherwise -1. With 10 rows, a CurrentTrack of 12 gives -1.
			int trackNo = -1;
			for (int i = 0; i < this.TrackView.items.Count; i++)
			{
				if (this.MLibV.CurrentTracks.CurrentTrack == i)
				{
					trackNo = i;
					break;
				}
			}
			return trackNo;
		}

		//---------------------------------------------
		// リンク状態更新
		// topline = 1～、bottomline = topline～
		// ※ListViewBaseのSetStatusは0～になる事に注意
		//---------------------------------------------
		public void UpdateLinkStatus(int topline, int bottomline)
		{
			if (this.MLibV == null || this.CurrentTracks == null)
				return;

			NordaLio.MusicServer.Library.McVirtualMan.ObjectItem oi;
			// The loop reads this clone rather than CurrentTracks itself.
			NordaLio.MusicServer.Library.McVirtualMan.TrackCollection tlist = (NordaLio.MusicServer.Library.McVirtualMan.TrackCollection)this.CurrentTracks.Clone();		// 表示用トラック一覧

			int objectid = -1;
			int parentId = -1;
			NordaLio.MusicServer.Library.McVirtualMan.ObjectClass parentClass = NordaLio.MusicServer.Library.McVirtualMan.ObjectClass.Unknown;
			bool albumF = false;
			// 再生対象ライブラリとディスプレイライブラリが一致している場合は、カレント行の反転表示を行う
			int trackno = this.MLibV.Mlib.CurrentTrackIndex;
			// A value of -1 means nothing is playing, so albumF stays false and every line gets
			// the MaskStatus5 decision.
			if (trackno != -1)
			{
				// albumF becomes true only when the playing collection has the same parent ID and
				// parent class as the displayed list.
				objectid = this.MLibV.Mlib.CurrentTrackCollection[trackno].ObjectID;
				parentId = this.MLibV.Mlib.CurrentTrackCollection.ParentObjectID;
				parentClass = this.MLibV.Mlib.CurrentTrackCollection.ParentClass;
				// アルバムのカレントラインを変える為
				if (tlist.ParentObjectID == parentId &&
					tlist.ParentClass == parentClass)
					albumF = true;
			}
			for (int i = topline - 1; i < bottomline; i++)
			{
				if (i >= tlist.Count)
					return;
				oi = tlist[i];
				// When albumF is true, only the playing track's line gets MaskStatus2, and no
				// line's MaskStatus5 is set or cleared in this pass.
				if (albumF)
				{
					if (oi.ObjectID == objectid)
						this.TrackView.SetLineStatus(i + 1, NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnListView.MaskStatus2, true);
				}
				// アイテムの状態によってリストの文字色を設定
				else if (oi.LinkStatus == false)		// 存在しない様な者は一番に処理しないとだめ！
					this.TrackView.SetLineStatus(i + 1, NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnListView.MaskStatus5, true);
				else if (oi.Existance == (int)default(NordaLio.MusicServer.Library.McVirtualMan.ExistCode))		// 実態のデータがないもの
					this.TrackView.SetLineStatus(i + 1, NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnListView.MaskStatus5, true);
				else if (oi.CutStatus == true)		// レジュームデータ
					this.TrackView.SetLineStatus(i + 1, NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnListView.MaskStatus5, true);
				else
					this.TrackView.SetLineStatus(i + 1, NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnListView.MaskStatus5, false);
			}
		}

		// カレントトラックコレクション取得、セット
		public NordaLio.MusicServer.Library.McVirtualMan.TrackCollection CurrentTracks
		{
			get {return this.currentTracks;}
			set
			{
				// The field is set before InitData runs, because InitData reads CurrentTracks.
				this.currentTracks = value;
				MLibV.CurrentTracks = value;
				InitData();
			}
		}

		// InitData and ResetStatus written from their callers (CurrentTracks, CDRipHDPanel), as
		// CDRipCData does for the CD side: one row per track (number, status icon, title), and
		// the current-track mark follows UpdateLinkStatus.
		public void InitData()
		{
			// Clearing first keeps repeated calls from adding rows a second time.
			ClearData();
			// A null collection leaves an empty list with AllLine at 0.
			if (this.CurrentTracks == null)
				return;
			for (int i = 0; i < this.CurrentTracks.Count; i++)
			{
				NordaLio.MusicServer.Library.McVirtualMan.ObjectItem oi = this.CurrentTracks[i];
				int index = TrackView.items.Add(new NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnListView.MNListItem());
				// data keeps the zero-based track index, while the number cell shows i + 1.
				TrackView.items[index].data = i;
				// The three subitems are added in ListColumnID order: number, icon, title.
				TrackView.items[index].subitems.Add(new NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnListView.MNLD_String((i + 1).ToString(), null));
				TrackView.items[index].subitems.Add(new NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnListView.MNLD_Image(null, null, null));
				TrackView.items[index].subitems.Add(new NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnListView.MNLD_String(oi.Title1, null));
				// SetStatus takes a line number counting from 1, hence index + 1. The row must
				// already exist, because SetStatus reads items[lineNo - 1].
				if (oi.RippingCandidate)																		// rip candidates marked as HDPanel's Undo and Record look for them
					SetStatus(index + 1, NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnListView.MaskStatus4, true);
			}
			// AllLine is set only after every row has been added.
			TrackView.AllLine = TrackView.items.Count;
			ResetStatus();
		}

		public void ResetStatus()
		{
			UpdateLinkStatus(1, TrackView.items.Count);
			TrackView.Invalidate();
		}

		// 小フォントデータ取得
		public System.Drawing.Font smallFont{ get{return this.SmallFont;} }
	
	}
}
