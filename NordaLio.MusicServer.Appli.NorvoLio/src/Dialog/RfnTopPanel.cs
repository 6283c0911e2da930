/*
 * Shows the narrowing-search top pane: a header bar button with a sort toggle, a drop-down that
 * picks Genre, Artist1 or DiscName, four clear-button variants, and a scrolling list view whose
 * items SearchRfnListTop fills. TopProperty or the drop-down sets the property, and TopList or
 * AlbumKind then loads the items through TopListMan.InitData. Line selection stores line indexes
 * in TopSelObj, copies their display strings into selstr and raises TopLineSel. The clear paths
 * empty both and raise Clear. ActiveF and the selection count decide which clear button shows, and
 * OnResize rebuilds the frame rectangles and the layout from the panel size.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics; // ADD-O 2008/08/29 for CC4Net I/F

using System.Drawing;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl;
using NordaLio.MusicServer.Appli.NorvoLio.PanelCommon;
using NordaLio.MusicServer.Appli.NorvoLio.Screen;
using NordaLio.MusicServer.Appli.NorvoLio.MusicLib;
using NordaLio.MusicServer.Appli.NorvoLio.Common;
using NordaLio.MusicServer.Appli.NorvoLio.Resource;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib;

using NordaLio.MusicServer.Library.McVirtualMan;
using _VirtualMan = NordaLio.MusicServer.Library.McVirtualMan;

namespace NordaLio.MusicServer.Appli.NorvoLio.Dialog
{
	/// <summary>
    /// RfnTopPanel
	/// </summary>
    public class RfnTopPanel : Panel
	{
		//////////////////////////////部品関連///////////////////////////// 

        MLibVirtual MLibV;

		/// <summary>
		/// Built from the "SearchRfnPanelTop" section of the XML resource in the constructor; the
		/// drop-downs and clear buttons are all taken from it.
		/// </summary>
		MnPartsManager PartsMan;				// XML部品管理
		
		ToolTip ScreenTool;							// ツールチップ

		/// <summary>
		/// Header bar across the top; it shows the property name and the sort arrows, and its sort
		/// toggle re-applies the list selection.
		/// </summary>
		NarrowSearchBtn SingleBtn;			// 単体レイアウトボタン
		MnDropDown TopSelBtn;							// メニュー切り換えボタン
        /// <summary>
        /// Both drop-downs are wired to the same TopSelBtn_MenuSelect handler, so choosing from
        /// either has the same effect.
        /// </summary>
        MnDropDown TopSelBtnA;                          // 同上(Active時画像)

        /// <summary>
        /// Of the four clear-button variants, ActiveF and the selection handlers keep the one that
        /// fits the active state and the selection count visible.
        /// </summary>
        MnButton ClearBtn;                              // クリアボタン
        MnButton ClearBtnA;                             // 同上(Active時画像)

        /// <summary>
        /// Shown when nothing is selected; it has no click handler, so pressing it does nothing.
        /// </summary>
        MnButton NonClearBtn;                           // 非選択状態時のクリアボタン(使用不可)
        MnButton NonClearBtnA;                          // 同上(Active時画像)

		public MnListView TopListView;					// リストビュー部品

		/// <summary>
		/// Wraps TopListView and supplies the vertical scroll bar; OnResize sizes it to the same
		/// client area as the list view.
		/// </summary>
		MnVirtualScrollView TopSclView;					// ビルドアップ部品

		public SearchRfnListTop TopListMan;				// リスト管理クラス

		/// <summary>
		/// ListFrame, ListRect, SingleBtnFrame and SingleBtnRect are all rebuilt from the current
		/// panel size in StaticDataMake.
		/// </summary>
		MnFrameShadow ListFrame;								// リスト部分背景枠制御
		Rectangle  ListRect;										// リスト部分背景枠四角
		MnFrameShadow SingleBtnFrame;						// 単体レイアウトボタン枠データ
		Rectangle  SingleBtnRect;								// 単体レイアウトボタン枠四角

		/// <summary>
		/// Cut once in the static constructor and shared by every panel instance.
		/// </summary>
		static Image Frameimg;															// 背景画像
		static int FrameimgW;																// 同上横幅
			
		static Image SingleBtnFrameimg;											// 単体レイアウトボタン枠データ
		static int SingleBtnFrameimgW;

		/// <summary>
		/// A selection of more than 50 lines is rejected in TopListView_LineSelect; exactly 50 is
		/// still accepted.
		/// </summary>
		static int LISTSELECTLIMITE = 50;										// リスト取得数制限

		static string MESSAGETITLE;											// メッセージタイトル
		static string ERRORTITLE;												// エラータイトル
		static string WARNINGTITLE;											// 警告タイトル
		static string OKBTN;														// OKボタン文字列
		static string CANCELBTN;												// キャンセルボタン文字列

		#region 静的コンストラクタ

		/// <summary>
		/// 静的データ初期化
		/// </summary>
		static RfnTopPanel()
		{
			// The frame images are cut from this shared picture; the widths are read from the
			// clipped images and later divided in StaticDataMake.
			Image Tripartitionimg = MnResource.GetPicture("tripartition_png");		// 枠画像読み込み
			Frameimg = MnPaintLib.CreateClipImage( Tripartitionimg, 0, 64, 26, 26 );
			FrameimgW = Frameimg.Width;
			SingleBtnFrameimg = MnPaintLib.CreateClipImage( Tripartitionimg, 0, 0, 26, 26 );
			SingleBtnFrameimgW = SingleBtnFrameimg.Width;

			// The dialog title and button strings are read once here, so a resource change needs a
			// restart to show.
			MESSAGETITLE = MnResource.GetString("Message");
			ERRORTITLE = MnResource.GetString("CDRip_ErrTitle");
			WARNINGTITLE = MnResource.GetString("Warning_title");
			OKBTN = MnResource.GetString("Dlg_OK");
			CANCELBTN = MnResource.GetString("Dlg_Cancel");
		}

		#endregion

		#region 絞り込みメニュー名列挙
		/// <summary>
		/// 絞り込みメニュー名列挙
		/// </summary>
		public enum SearchMenu
		{
			/// <summary>
			/// These values 0, 1 and 2 are compared with MenuNumber in TopSelBtn_MenuSelect, so
			/// their order must match the drop-down's menu item order.
			/// </summary>
			GENRE,				//   ＧＥＮＲＥ
			ARTIST,				//  ＡＲＴＩＳＴ
			ALBUM					//    ＡＬＢＵＭ
		};														
		#endregion

		#region 絞り込みメニュー選択イベント関連

		/// <summary>
		/// 絞り込みメニュー選択メソッドデリゲート
		/// </summary>
		public delegate void SelTopMenuEventHandler(object sender, SelTopMenuEventArgs e);
        
        /// <summary>
		/// 絞り込みメニュー選択イベントオブジェクト宣言
		/// </summary>
		public event SelTopMenuEventHandler SelTopMenu;

		/// <summary>
		/// イベントデータ
		/// </summary>
		public class SelTopMenuEventArgs : EventArgs
		{
			/// <summary>
			/// Name and number come straight from the drop-down's menu event; the property is the
			/// one mapped from that number.
			/// </summary>
			string selmenu;	// 選択した項目名   // ARG-NAME 2008/10/03
			int selnumber;	// 選択した項目番号
			_VirtualMan.Property property;
			
			// 仮想化対応
			/// <summary>
			/// コンストラクタ
			/// </summary>
			/// <param name="menu">選択した項目名</param>
            /// <param name="number">選択した項目番号</param>
			/// <param name="p">選択したプロパティ</param>
			public SelTopMenuEventArgs(string menu, int number, _VirtualMan.Property p)
			{
				this.selmenu = menu;
				this.selnumber = number;
                this.property = p;
			}

			/// <summary>
			/// アクセサ宣言
			/// </summary>
			public string SelectMenu			// ARG-NAME 2008/10/03
			{
				get{ return( this.selmenu ); }
				set{ this.selmenu = value; }
			}//public string Selstr
			
			/// <summary>
			/// アクセサ宣言
			/// </summary>
			public int SelectMenuNum
			{
				get{ return( this.selnumber ); }
				set{ this.selnumber = value; }
			}//public int SelectMenuNum

            /// <summary>
			/// アクセサ宣言
			/// </summary>
			public _VirtualMan.Property SelectProperty
			{
				get { return( this.property ); }
				set { this.property = value;   }
			}//public _VirtualMan.Property SelectProperty
        }
		#endregion

		/// <summary>
		/// TOPボタン選択ＰＵＬＬダウンメニューイベント動作
		/// </summary>
		void TopSelBtn_MenuSelect(object sender, MnDropDown.MenuSelectEventArgs e)
		{
		    // A menu number outside the three cases changes nothing, but the event below still
		    // fires with the current topProperty.
		    switch( e.MenuNumber )
			{
				case ( int )SearchMenu.GENRE	:		// ジャンル
                    // Fringe and topProperty are kept in step so that later TopList or AlbumKind
                    // calls load items for the same property.
                    TopListMan.Fringe = _VirtualMan.Property.Genre;
                    topProperty       = _VirtualMan.Property.Genre;
                    SingleBtn.BarName = MnResource.GetString("Search_GENRE");
					break;

				case ( int )SearchMenu.ARTIST	:		// アーティスト
                    TopListMan.Fringe = _VirtualMan.Property.Artist1;
                    topProperty       = _VirtualMan.Property.Artist1;
                    SingleBtn.BarName = MnResource.GetString("Search_ARTIST");
					break;

				case ( int )SearchMenu.ALBUM	:		// アルバム
                    TopListMan.Fringe = _VirtualMan.Property.DiscName;
                    topProperty       = _VirtualMan.Property.DiscName;
                    SingleBtn.BarName = MnResource.GetString("Search_ALBUM");
					break;
			}

            // Raised after the property and bar name have changed, so listeners read the new
            // state.
            OnSelTopMenu( new SelTopMenuEventArgs(e.MenuName, e.MenuNumber, topProperty));
            SingleBtn.BarnameVisibleF = true;
			SingleBtn.SortBtnVisibleF = true;
		}
														
		/// <summary>
		/// 絞り込みメニュー選択イベントデリゲートの投下メソッド
		/// </summary>
        /// <param name="e">イベントデータ</param>
		private void OnSelTopMenu(SelTopMenuEventArgs e)
		{
			// The null check lets the event fire safely when no handler is attached.
			if( SelTopMenu != null )
				SelTopMenu( this, e );
		}

        /// <summary>
		/// リスト選択メソッドデリゲート
		/// </summary>
		public delegate void TopLineSelEventHandler(object sender, TopLineSelEventArgs e);
        
        /// <summary>
		/// リスト選択イベントオブジェクト宣言
		/// </summary>
		public event TopLineSelEventHandler TopLineSel;

        /// <summary>
		/// イベントデータ
		/// </summary>
		public class TopLineSelEventArgs : EventArgs
		{
            /// <summary>
            /// This initial list is replaced by the constructor argument; SelectLine returns the
            /// caller's list object itself.
            /// </summary>
            ArrayList selline = new ArrayList();									// 選択したリスト

			// 仮想化対応
			/// <summary>
			///  TopLineSelEventArgs クラスのコンストラクタ
			/// </summary>
			/// <param name="line">選択したリスト</param>
			public TopLineSelEventArgs(ArrayList line)
			{
                this.selline = line;
			}

         /// <summary>
			/// アクセサ宣言
			/// </summary>
			public System.Collections.ArrayList SelectLine
			{
                get{ return( this.selline ); }
                set{ this.selline = value; }
			}//public ArrayList SelectLine
        }

		/// <summary>
		/// リストビュー行選択イベント
		/// </summary>
		void TopListView_LineSelect(object sender, MnListView.LineSelectEventArgs e)
		{
			// The old list object is emptied before GetSelectline assigns the field, so a
			// SelectLine list kept from an earlier TopLineSel event is emptied too.
			TopSelObj.Clear();
			TopListView.GetSelectline(out TopSelObj);

			// 選択数が制限を超えた場合は警告して選択解除
			if( TopSelObj.Count > LISTSELECTLIMITE )
			{
				MessageBoxDlg WarningDialog = new MessageBoxDlg( WARNINGTITLE, MnResource.GetString("Search_Err1"), "W", DialogResult.OK, "", DialogResult.OK, OKBTN );
				WarningDialog.ShowDialog();
				TopListView.RceiveParentKey( false, false );
				// Deselects every line so that the view matches the rejected selection.
				TopListView.SetAllLineStatus( MnListView.MaskSelect, false );
				OnClear( new ClearEventArgs() );
				ClearBtnA.Visible = false;
				NonClearBtnA.Visible = true;
				return;
			}

			// Each entry in TopSelObj is a line index into TopListMan.DispStr; for example,
			// selected indexes 3 and 7 give the two display strings at those positions, in
			// selection order.
			selstr = new string[TopSelObj.Count];
			for ( int i = 0; i < TopSelObj.Count; i++ )
			{
				selstr[i] = TopListMan.DispStr[( int )TopSelObj[i]].ToString();
			}
			// Listeners receive TopSelObj itself, not a copy.
			OnTopLineSel( new TopLineSelEventArgs( TopSelObj ) );

			// selstr has one entry per selected index, so this is true only when the selection is
			// empty; Clear then follows TopLineSel.
			if( selstr.Length == 0 )
			{
				OnClear( new ClearEventArgs() );
			}

			// Any selection activates the header button and shows the active clear button; an
			// empty selection shows the active disabled variant instead.
			if( TopSelObj.Count != 0 )
			{
				SingleBtn.ActiveF = true;
				ClearBtnA.Visible = true;
				NonClearBtnA.Visible = false;
				NonClearBtn.Visible = false;
			}
			else
			{
				ClearBtnA.Visible = false;
				NonClearBtnA.Visible = true;
			}
		}

		/// <summary>
		/// リスト選択イベントデリゲートの投下メソッド
		/// </summary>
		/// <param name="e">イベントデータ</param>
		private void OnTopLineSel(TopLineSelEventArgs e)
		{
			// Same null-guarded raise pattern as OnSelTopMenu and OnClear.
			if( TopLineSel != null )
				TopLineSel( this, e );
		}

		/// <summary>
		/// リストビュー上「Alt」+マウス操作メソッドデリゲート
		/// </summary>
		public delegate void MouseAttachEventHandler(object sender, EventArgs e); 
   
		/// <summary>
		/// リストビュー上「Alt」+マウス操作
		/// </summary>
		public event MouseAttachEventHandler MouseAttach;

		/// <summary>
		/// リストビュー上「Alt」+マウス操作デリゲートの投下メソッド
		/// </summary>
		/// <param name="e">イベントデータ</param>
		protected void OnMouseAttach(EventArgs e)
		{
			if( MouseAttach != null)
                MouseAttach(this, e);
		}

		/// <summary>
		/// リストビュー上「Alt」+マウス操作
		/// </summary>
		void RfnTopPanel_MouseAttach( object sender, EventArgs e )
		{
			OnMouseAttach( new EventArgs() ); 
		}


		#region 単体レイアウトボタンソートボタン状態変更

		/// <summary>
		/// 単体レイアウトボタンソートボタン状態変更でイベントオブジェクト宣言
		/// </summary>
		void SingleBtn_SortStatusChange(object sender, MnSingleBarBtn.SortStatusChangeEventArgs e)
		{
			// listcount holds the row index to reselect and is recomputed for each selected line.
			int listcount;							// リストの総数
			ArrayList getline = null;               // 取得したリスト
		
			// The selected indexes are read before UpF changes.
			TopListView.GetSelectline(out getline);	
			// The direction comes straight from the header button's new sort status: UP sets UpF
			// to true, and any other status sets it to false.
			if( e.Status == MnSingleBarBtn.SortBtnStatus.UP )
			{
				TopListMan.UpF = true;
			}
			else
			{
				TopListMan.UpF = false;
			}

            int count = getline.Count;

            for ( int i = 0; i < count; i++)
			{
				// Counts each old index back from the item count; for example, with 10 items, a
				// line at index 2 is reselected at 8.
				listcount = TopListView.items.Count - ( int )getline[i]; 
				TopListView.SetLineStatus( listcount, MnListView.MaskSelect, true );
			}
		}//private void SingleBtn_SortStatusChange(object sender, MnSingleBarBtn.SortStatusChangeEventArgs e)

		#endregion

		/// <summary>
		/// 単体レイアウトボタンリセット処理
		/// </summary>
		public void ClearTopPanel()
		{
			// Empties the strings and the list items, but leaves TopSelObj, the list view's line
			// selection and ClearBtn/ClearBtnA as they are; ClearBtn_MnButtonClickEvent resets
			// those.
			selstr=new string[0];
			TopListMan.itemClear();
			TopListMan.Listitem = null;

			SingleBtn.BarnameVisibleF = true;
			SingleBtn.SortBtnVisibleF = true;
			SingleBtn.ActiveF = false;		

            NonClearBtnA.Visible = false;
            NonClearBtn.Visible  = true;
            
            // Set back to false here and set to true again by the TopList setter.
            listVisibleFlag = false;            // ADD 2008/12/05 IPOD VSTATE 対応
		}


		#region クリアボタン処理

		/// <summary>
		/// クリアボタンクリックイベント
		/// </summary>
		void ClearBtn_MnButtonClickEvent(object sender, EventArgs e)
		{
            // Both ClearBtn and ClearBtnA are wired here, so one handler serves both states.
            TopSelObj.Clear();
			selstr=new string[0];
			TopListView.SetAllLineStatus( MnListView.MaskSelect, false );
            
            ClearBtnA.Visible = false;
            NonClearBtnA.Visible = true;

			// Repaints the panel before Clear is raised.
			Invalidate();

			OnClear( new ClearEventArgs() );
		}

		/// <summary>
		/// クリアボタンが押された時のイベント
		/// </summary>
        /// <param name="e">イベントデータ</param>
		private void OnClear(ClearEventArgs e)
		{
			// Raised here as well as from TopListView_LineSelect for overflow and empty
			// selections.
			if( Clear != null )
				Clear( this, e );
		}

		/// <summary>
		/// クリアボタンが押された時のデリゲート宣言
		/// </summary>
		public delegate void ClearEventHandler(object sender, RfnTopPanel.ClearEventArgs e);

		/// <summary>
		/// クリアボタンが押された時のイベント
		/// </summary>
		public event ClearEventHandler Clear;

		/// <summary>
		/// クリアボタンが押された時のイベントデータ
		/// </summary>
		public class ClearEventArgs : EventArgs
		{
			/// <summary>
			/// ClearEventArgs クラスのコンストラクタ
			/// </summary>
			public ClearEventArgs()
			{
			}
		}

		#endregion

		#region ビルドアップ背景色

		/// <summary>
		/// ビルドアップ背景色初期処理
		/// </summary>
		void TopSclView_BackDraw(object sender, PaintEventArgs e)
		{
			Point DrawPoint;

			// DrawPoint equals the control's own location within the panel; the panel height is
			// passed as well.
			Point parent = this.TopSclView.Location;
			DrawPoint = new Point( parent.X, this.TopSclView.Location.Y );
			DialogScreen2.CntrlBlueBackDraw( DrawPoint, this.TopSclView.Size, e.Graphics, this.Height );
		}

		/// <summary>
		/// リストビュー背景色初期処理
		/// </summary>
		void TopListView_BackDraw(object sender, PaintEventArgs e)
		{
			Point DrawPoint;

			// Same drawing as TopSclView_BackDraw, but for the list view's own rectangle.
			Point parent = this.TopListView.Location;
			DrawPoint = new Point( parent.X, this.TopListView.Location.Y );
			DialogScreen2.CntrlBlueBackDraw( DrawPoint, this.TopListView.Size, e.Graphics, this.Height );
		}

		#endregion

		#region 公開メソッド

		/// <summary>
		/// キーメソッド
		/// </summary>
		/// <param name="controlKeyF"></param>
		/// <param name="shiftKeyF"></param>
		public void RceiveParentKey(bool controlKeyF, bool shiftKeyF)
		{
			// Keys are forwarded only while the list view lacks focus.
			if ( !TopListView.Focused )
			{
			    TopListView.RceiveParentKey( controlKeyF, shiftKeyF );
			}
		}
        #endregion
        		
        #region プロパティ

		/// <summary>
		/// The setter picks exactly one visible clear button. When active, that is NonClearBtn with
		/// no selection or ClearBtnA with one. When inactive, it is NonClearBtn or ClearBtn. Both
		/// drop-downs are hidden in every case.
		/// </summary>
		public bool ActiveF
		{
			get
			{
				return( activeF );
			}
			set
			{
                activeF = value;
				if( activeF == true )
				{
					// TopSelObj.Count is the selection count this setter reads; it is kept current
					// by the line-select and clear handlers.
					if( TopSelObj.Count == 0 )
					{
						SingleBtn.ActiveF=false;

                        NonClearBtn.Visible = true ;
                        NonClearBtnA.Visible = false;
                        ClearBtn.Visible = false;
                        ClearBtnA.Visible = false;
					}
					else
					{
						SingleBtn.ActiveF=true;
                        NonClearBtn.Visible  = false;
                        NonClearBtnA.Visible = false;
                        ClearBtn.Visible     = false;
                        ClearBtnA.Visible    = true;
					}
					TopSelBtn.Visible=false;
				    TopSelBtnA.Visible=false;
 				}
				else
				{
                    if (TopSelObj.Count == 0)
                    {
                        NonClearBtn.Visible = true;
                        NonClearBtnA.Visible = false;
                        ClearBtn.Visible = false;
                        ClearBtnA.Visible = false;
                    }
                    else
                    {
                        NonClearBtn.Visible = false;
                        NonClearBtnA.Visible = false;
                        ClearBtn.Visible = true;
                        ClearBtnA.Visible = false;
                    }

					// The header button is always made inactive when the panel is inactive,
					// whatever the selection.
					SingleBtn.ActiveF = false;
					TopSelBtn.Visible=false;
 					TopSelBtnA.Visible=false;
				}
				// One repaint covers all the visibility changes above.
				Invalidate();
			}//public bool ActiveF
		}

		/// <summary>
		/// TOPの絞り込みリストアクセサ
		/// </summary>
		public string[] TopList
		{
			get
			{
				return( toplist );
			}
			set
			{
				// The list manager receives the same array reference, so later changes to the
				// caller's array are seen by both.
				toplist=value;
				TopListMan.Listitem=toplist;
                listVisibleFlag = true;
                // Top要素にALBUMNAMEが指定された場合のみ、非表示
                if (topProperty != _VirtualMan.Property.DiscName)
				{
					// InitData uses the current topProperty, so TopProperty should be set before
					// TopList; for DiscName the items are left to the AlbumKind setter.
					TopListMan.InitData( topProperty );
				}
			}//public string[] TopList
		}

		/// <summary>
		/// アクセサ宣言
		/// </summary>
        public _VirtualMan.Property TopProperty
		{
			// Unlike the drop-down handler, this setter updates Fringe and the bar name without
			// raising SelTopMenu.
			get
			{
                return (topProperty);
			}
			set
			{
                topProperty = value;
                TopListMan.Fringe = topProperty;

				// Any other property value leaves the previous bar name in place.
				switch( topProperty )
				{
                    case _VirtualMan.Property.Genre:
						SingleBtn.BarName = MnResource.GetString("Search_GENRE" );
						break;

                    case _VirtualMan.Property.Artist1:
						SingleBtn.BarName = MnResource.GetString("Search_ARTIST" );
						break;

                    case _VirtualMan.Property.DiscName:
						SingleBtn.BarName = MnResource.GetString("Search_ALBUM" );
						break;
				}
				SingleBtn.BarnameVisibleF = true;
				SingleBtn.SortBtnVisibleF = true;
			}

		}//public string TopProperty

        /// <summary>
		/// アクセサ宣言
		/// </summary>
		public string[] Selstr
		{
			// Returns null only before the first assignment, because every setter and clear path
			// stores at least an empty array.
			get{ return( selstr ); }
			set
			{
				selstr = value;
				// Null is turned into an empty array, so the overflow and selection code can read
				// Length safely.
				if( selstr == null )
				{
					selstr = new string[0];
				}
			}
        }// public string[] selstr

        /// <summary>
		/// アクセサ宣言
		/// </summary>
        public _VirtualMan.ChildListCollection AlbumKind
		{
			get
			{
				return ( this.albumKind );
			}
			set
			{
				this.albumKind = value;
				// SearchAlbum is set before InitData, so the reload sees the new album kind; this
				// reload runs for any property, including DiscName.
				this.TopListMan.SearchAlbum = this.albumKind;
				this.TopListMan.InitData( this.topProperty );
			}
		}

        // ADD 2008/12/05 IPOD VSTATE 対応 --->>>>>
        public bool ListVisibleFlag
        {
            // Read by callers to tell whether TopList has loaded items since the last
            // ClearTopPanel.
            get
            {
                // フラグ値を返却
                return( this.listVisibleFlag );
            }
            set
            {
                // フラグ値を設定
                this.listVisibleFlag = value;
            }
        }
        // ADD 2008/12/05 IPOD VSTATE 対応 <<<<<---

        #endregion

        #region メンバ変数

        private bool activeF;

		/// <summary>
		/// TOPの絞り込みリスト
		/// null・・・不可
		/// </summary>
		private string[] toplist;

		/// <summary>
		///  TOPの絞り込みプロパティ
		/// </summary>
        private _VirtualMan.Property topProperty;

		/// <summary>
		/// 選択しているリスト
		/// </summary>
		private string[] selstr;

		/// <summary>
		/// アルバム種別
		/// </summary>
		private	_VirtualMan.ChildListCollection albumKind;

        /// <summary>
        /// Holds line indexes as boxed ints, which TopListView_LineSelect casts to index DispStr.
        /// </summary>
        private ArrayList TopSelObj = new ArrayList();  // 選択したリスト

        /// <summary>
        /// False until the TopList setter runs, and reset by ClearTopPanel.
        /// </summary>
        private bool listVisibleFlag = false; // ADD 2008/12/05 IPOD VSTATE対応

		#endregion

		#region コンストラクタ

		/// <summary>
		/// SearchRfnPanelTopコンストラクタ
		/// </summary>
        public RfnTopPanel(NordaLio.MusicServer.Appli.NorvoLio.MusicLib.MLibVirtual mvir)
		{
            // Stored before StaticDataMake and handed to SearchRfnListTop further down.
            this.MLibV = mvir;
			//  コントロールのスタイルを変更
			SetStyle( ControlStyles.AllPaintingInWmPaint, true );
			SetStyle( ControlStyles.UserPaint, true );
			SetStyle( ControlStyles.DoubleBuffer, true );

			//  静的データ作成
			StaticDataMake();
			// The stream is closed only after MnPartsManager has read it; if loading throws, the
			// catch below only writes a trace line.
			Stream XmlDataFrame;
			try
			{
				XmlDataFrame=MnResource.GetXml("FileImport2.xml");
				PartsMan = new MnPartsManager( this, XmlDataFrame, "SearchRfnPanelTop"); // XML部品初期化
				XmlDataFrame.Close();
			}
			catch
			{
				System.Diagnostics.Trace.WriteLine("XMLファイルのOPENに失敗");
			}
			// The drop-downs have StrReflect off and Combotext cleared, so the header bar, not the
			// drop-down, shows the chosen name.
			TopSelBtn = (MnDropDown)PartsMan.GetPartsObj("TopFringe");	 					// 左上部固定ボタン読み込み
			TopSelBtn.StrReflect=false;
			TopSelBtn.Combotext = null;
			TopSelBtn.TabStop=false;													
			TopSelBtn.MenuSelect += new MnDropDown.MenuSelectEventHandler(this.TopSelBtn_MenuSelect);	//  リストビュー部分に本体作成
			TopSelBtnA = (MnDropDown)PartsMan.GetPartsObj("TopFringeA");	 							// 左上部固定ボタン読み込み
			TopSelBtnA.StrReflect=false;
			TopSelBtnA.Combotext = null;
			TopSelBtnA.MenuSelect += new MnDropDown.MenuSelectEventHandler(this.TopSelBtn_MenuSelect);	//  リストビュー部分に本体作成

			ClearBtn = (MnButton)PartsMan.GetPartsObj("TopClearBtn");				//  ClearBtn初期化
			// All four clear buttons start hidden; ActiveF or the selection handlers choose which
			// one to show.
			ClearBtn.Visible = false;

			ClearBtnA = (MnButton)PartsMan.GetPartsObj("TopClearBtnA");				// 	左上部固定ボタン(active)読み込み
			ClearBtnA.Visible = false;

			ClearBtn.MnButtonClickEvent += new EventHandler(this.ClearBtn_MnButtonClickEvent);		//  クリアボタンクリックイベント作成
			ClearBtnA.MnButtonClickEvent += new EventHandler(this.ClearBtn_MnButtonClickEvent);		// 	クリアボタンクリックイベント作成

			//  非選択時のクリアボタン有り
			NonClearBtn = (MnButton)PartsMan.GetPartsObj("TopNonClearBtn");			//  非選択時のボタン(非表示用)初期化
			NonClearBtn.Visible = false;

			NonClearBtnA = (MnButton)PartsMan.GetPartsObj("TopNonClearBtnA");		// 	非選択時のボタン読み込み(Active時画像)
			NonClearBtnA.Visible = false;

			Image Separateimg=MnResource.GetPicture("list_bar_e_png");					// 単体レイアウトボタン画像読み込み
			SingleBtn = new NarrowSearchBtn();                                                                // 単体レイアウトボタン枠初期化
			// The starting size and position are replaced by OnResize.
			SingleBtn.Size = new Size(100,22);
			SingleBtn.Location=new Point(50, 0);
			SingleBtn.BarName = MnResource.GetString("Search_GENRE");
			SingleBtn.BarImg=MnPaintLib.CreateClipImage(Separateimg, 502,	0, 26, 138);
			SingleBtn.BarImgA=MnPaintLib.CreateClipImage( Separateimg, 393,	0, 26, 138 );

			SingleBtn.UpImg=MnPaintLib.CreateClipImage(Separateimg, 538, 0,8, 138);
			SingleBtn.UpImgA=MnPaintLib.CreateClipImage(Separateimg, 429, 0,8, 138);

			SingleBtn.DownImg=MnPaintLib.CreateClipImage(Separateimg, 529,	0, 8, 138 );
			SingleBtn.DownImgA=MnPaintLib.CreateClipImage(Separateimg, 420,	0, 8, 138 );

			SingleBtn.NomalImg=MnPaintLib.CreateClipImage(Separateimg, 511,	0, 8, 138 );
			SingleBtn.NomalImgA=MnPaintLib.CreateClipImage(Separateimg, 402,	0, 8, 138 );


			SingleBtn.SortBtnVisibleF = true;
			SingleBtn.NameCol=ColDef.BARBTN_STRING_WHITE;
			SingleBtn.ThreeTimesToggleF = false;

			// The header starts in the UP sort state; TopListMan.UpF is not set here.
			SingleBtn.SortStatus = MnSingleBarBtn.SortBtnStatus.UP;

			Image iconimg=MnResource.GetPicture("icon_png");
			SingleBtn.TriangleMark = MnPaintLib.CreateClipImage(iconimg,216,	56, 7, 7);
			SingleBtn.TriangleMarkA = MnPaintLib.CreateClipImage(iconimg,216,	64, 7, 7);
			
			SingleBtn.BarnameVisibleF = true;

			this.Controls.Add( SingleBtn );
			SingleBtn.SortStatusChange += new MnSingleBarBtn.SortStatusChangeEventHandler(this.SingleBtn_SortStatusChange);

			// リストビュー作成
			Image scroll=MnResource.GetPicture("scroll_png"); 
			TopListView = new MnListView();
			TopListView.RceiveParentKeyF=true;			//  親ビルドアップ部品のキーを受け取る
			// One line per item; the BackDraw hook paints the list background through
			// DialogScreen2.
			TopListView.LineMode = MnList.DispMode.LINE_FIRST;			//  １行表示
			TopListView.BackColor = ColDef.PANEL_TOPBACK;				//  背景色
			TopListView.BackDraw += new MnList.BackDrawEventHandler(TopListView_BackDraw);

			// The scroll view is placed in the panel's Controls at (4,26); OnResize then
			// repositions it.
			TopSclView = new MnVirtualScrollView( this.Controls, TopListView, new Point(4,26) );
			TopSclView.BackDraw += new MnVirtualScrollView.BackDrawEventHandler(this.TopSclView_BackDraw);
			TopSclView.SclObjWidth=131;

			Image topvsctimg=MnPaintLib.CreateClipImage(scroll, 0,	0, 12, 40 );
			Image bottomvsctimg=MnPaintLib.CreateClipImage(scroll, 12,	0, 12, 40 );
			Image barimg=MnPaintLib.CreateClipImage(scroll, 28,	0, 12, 26 );
			Image boximg=MnPaintLib.CreateClipImage(scroll, 44,	0, 12, 26 );

			TopSclView.VsclBar.TopBtnSet=topvsctimg;
			TopSclView.VsclBar.BottomBtnSet=bottomvsctimg;
			TopSclView.VsclBar.SclBarImage=barimg;
			TopSclView.VsclBar.SclBoxImage=boximg;
			TopSclView.VsclBar.BarUpDownMagin=3;

							
			// リストビューウインドウ管理クラス作成（コンテナー側で管理している）
			TopListMan = new SearchRfnListTop( TopListView , this.MLibV );
			TopListView.LineSelect += new MnListView.LineSelectEventHandler( this.TopListView_LineSelect );	// リストビューウインドウ作成

			//  TabIndex
			int TabCount = 1;

			// The two active clear variants share tab stop 1; TopSelBtn has tab stops turned off.
			ClearBtnA.TabIndex = TabCount;
			NonClearBtnA.TabIndex = TabCount;
			TabCount++;
			SingleBtn.TabIndex = TabCount;
			TabCount++;
			TopSclView.TabIndex = TabCount;

			// ツールチップ作成
			ScreenTool = new ToolTip();

			// ツールチップのメッセージをXMLから読み込み設定する(クリアボタンのみ)
			ScreenTool.SetToolTip( ClearBtn			, MnResource.GetString("Tool_ClearBtn") );
			// All four clear variants share one tooltip, so the hint stays the same whichever is
			// visible.
			ScreenTool.SetToolTip( ClearBtnA		, MnResource.GetString("Tool_ClearBtn") );
			ScreenTool.SetToolTip( NonClearBtn		, MnResource.GetString("Tool_ClearBtn") );
			ScreenTool.SetToolTip( NonClearBtnA		, MnResource.GetString("Tool_ClearBtn") );
			ScreenTool.SetToolTip( TopSelBtn.DownButton		, MnResource.GetString("Tool_NarrowSearchSelectBtn") );
			ScreenTool.SetToolTip( TopSelBtnA.DownButton	, MnResource.GetString("Tool_NarrowSearchSelectBtn") );

			// グリッド上でのMouseイベントハンドルの追加
			// ・親コントロール(パネルフォーム)にMouseトラップ用をあてている
			this.MouseAttach += new MouseAttachEventHandler(this.RfnTopPanel_MouseAttach);
		}//RfnTopPanel()

		#endregion

		#region ペイント

		/// <summary>
		/// 背景枠をペイント
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			// 背景グラデーション枠
			ListFrame.ShadowFillPaint(e.Graphics);
			// The frames are painted before base.OnPaint, so Paint subscribers draw over them.
			SingleBtnFrame.ShadowFillPaint(e.Graphics);

			base.OnPaint(e);
		}

		/// <summary>
		/// 背景枠OnResize
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			// StaticDataMake runs after the base resize, so the frame rectangles use the new Width
			// and Height.
			base.OnResize(e);
			//  静的データ作成
			StaticDataMake();

			// 単体レイアウトボタンの設定
			SingleBtn.Size = new Size(this.Width-(ClearBtn.Width + 1), 23);
			// The header starts to the right of the clear button and ends one pixel short of the
			// panel edge; for example, width 141 with a 20-pixel clear button gives a 120-wide
			// header at x 20, ending at 140.
			SingleBtn.Location = new Point(ClearBtn.Width, 0);
			// メニュー切り換えボタンの設定
			TopSelBtn.Location = new Point(SingleBtn.Right, 0);
			// Both drop-downs start at the header's right edge.
			TopSelBtnA.Location = new Point(SingleBtn.Right, 0);

			// The list sits 6 pixels in and 4 below the header, 10 narrower and 8 shorter overall;
			// for example, a 141x300 panel with a 23-high header gives location (6,27) and size
			// 131x269.
			TopSclView.Location=new Point(ListRect.Location.X+6, ListRect.Location.Y+SingleBtn.Height+4);
			TopSclView.Size=new Size(ListRect.Width-10,ListRect.Height-SingleBtn.Height-8);
			
			TopListView.Size=new Size(ListRect.Width-10,ListRect.Height-SingleBtn.Height-8); 
			// Column 1 takes the width left after column 0 and 20 pixels; for example, a 131-wide
			// list with a 30-wide column 0 gives 81.
			TopListView.columns[1].width = TopListView.Width-(20+TopListView.columns[0].width);

			//再描画
			Invalidate();
			// The header is repainted separately, since it is a child control with its own
			// surface.
			SingleBtn.Invalidate();
		}

		/// <summary>
		/// 静的データ作成
		/// </summary>
		private void StaticDataMake()
		{
			// リストフレーム関連
			ListRect = new Rectangle(new Point(0,0), new Size( this.Width, this.Height ));
			// The frame's third argument is (width - 2) / 3 in integer division; for the 26-wide
			// clip this is 8.
			ListFrame = new MnFrameShadow( Frameimg , (FrameimgW-2)/3, ListRect );

			// 単体レイアウトボタン枠関連
			SingleBtnRect = new Rectangle(new Point(0,0), new Size( this.Width, 23));
			// The header frame is the full panel width and 23 pixels high, the same height
			// OnResize gives SingleBtn.
			SingleBtnFrame = new MnFrameShadow( SingleBtnFrameimg , (SingleBtnFrameimgW-2)/3, SingleBtnRect );
		}//private void StaticDataMake()

		#endregion
	}
}
