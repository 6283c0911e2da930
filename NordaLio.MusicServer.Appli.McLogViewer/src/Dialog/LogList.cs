/*
 * Fills the log dialog's two-column list, one column for an icon and one for text, from the
 * server's error log. The constructor clips icons from resource images, sets the row colours and
 * builds the columns. InitData finds the install folder in the registry and starts the PC manager
 * once. It then gets the music library and server control objects, reads the error-log path from a
 * second registry key and loads the log. Each entry, newest first and at most MAX_LOG of them,
 * becomes a block of rows: a headline with the error icon, four detail rows, guidance rows and a
 * blank row. vPCman_exit stops the manager, and the next InitData call creates a new one.
 */
using System;
using System.IO;

using Microsoft.Win32;
using System.Windows.Forms;
using System.Drawing;

using NordaLio.MusicServer.Appli.McLogViewer.MnControl;
using NordaLio.MusicServer.Appli.McLogViewer.MnControl.Lib;
using NordaLio.MusicServer.Appli.McLogViewer.Resource;
using NordaLio.MusicServer.Appli.McLogViewer.Common;
using NordaLio.MusicServer.Library.McVirtualMan;


namespace NordaLio.MusicServer.Appli.McLogViewer.Dialog
{
	/// <summary>
	/// ListViewコントロールです。
	/// </summary>
	public class LogList
	{
		public enum ListColumnID
		{
			ICON,
			TRACKNAME,
			NUM
		}

		/// <summary>
		/// Pixel widths indexed by ListColumnID: 30 for the icon column and 400 for the text
		/// column. Only MakeColumn reads them, and it runs only from the constructor, so later
		/// changes have no effect.
		/// </summary>
		public int[] col_w = {30, 400};
	
		/// <summary>
		/// Set in InitData from PCMan; add_list_pack uses it to turn a logged file path into a
		/// track title, so it must be set before any entry is added.
		/// </summary>
		private VirtualMusicLibrary				MLibV;

		// PCマネージャ
		private VirtualPCManager				PCMan = null;
		// プログラムの場所
		private string							programPath;
		/// <summary>サーバコントロール</summary>
		private VirtualServerControl			VServer;
		/// <summary>レジストリ経由読み書きよう定数(ログファイル)</summary>
		private const string					RegKeyNameG = "SOFTWARE\\Sony Corporation\\Mcrew Music Server\\HTTP"; 
		/// <summary>レジストリ経由読み書きよう定数(サーバログファイル名)</summary>
		private const string					errorlogName = "errorlog";
		/// <summary>レジストリ経由読み書きよう定数(プログラムファイル)</summary>
		private const string					RegKeyName = "SOFTWARE\\Sony Corporation\\Mcrew Music Server";
		/// <summary>レジストリ経由読み書きよう定数(プログラムファイル名)</summary>
		private const string					PathKey    = "InstallPath";

		/// <summary>表示するログ最大数</summary>
		private const int						MAX_LOG = 30;

		/// <summary>リストビュー</summary>
		private MnListView						TrackView;

		/// <summary>警告アイコン</summary>
		private Image						Warningimg;
		/// <summary>エラーアイコン</summary>
		private Image						Errorimg;
		/// <summary>何も表示しないダミーアイコン</summary>
		private Image						Nullimg;

		/// <summary>
		/// ログリストを初期化する。
		/// </summary>
		public LogList(MnListView list)
		{
			// The caller creates the view; this class only sets its colours, columns, rows and
			// AllLine.
			TrackView = list;
			
			// 画像
			Image pic = MnResource.GetPicture("icon.png");
			// Both 26x24 icons come from the same sheet; Nullimg fills the icon cell of every row
			// except entry headlines, so the text stays aligned.
			Warningimg = MnPaintLib.CreateClipImage(pic, 184, 88, 26, 24);
			Nullimg    = MnPaintLib.CreateClipImage(pic, 210, 88, 26, 24);
			// 画像
			Image pic2 = MnResource.GetPicture("icon_add.png");
			Errorimg = MnPaintLib.CreateClipImage(pic2, 0, 0, 24, 24);

	
			// The normal, select and status colour sets share one background, so a selected row is
			// not set apart by colour.
			TrackView.colors[(int)MnListView.ColSetID.NORMAL] = ColDef.PANEL_DOWNBACK;
			TrackView.colors[(int)MnListView.ColSetID.SELECT] = ColDef.PANEL_DOWNBACK;
			TrackView.colors[(int)MnListView.ColSetID.STATUS1] = ColDef.PANEL_DOWNBACK;

			MakeColumn();
		}

		/// <summary> 
		/// リストビューに列を作成する。</summary>
		private void MakeColumn() 
		{
			//既に列が存在している場合は、全て削除する。
			if(TrackView.columns.Count > 0)
				TrackView.columns.Clear();

			//リストビュー項目を追加
			MnListView.MNColumn refColumn    = new MnListView.MNColumn(col_w[(int)ListColumnID.ICON]);
			// refColumncol gives the icon column one transparent entry per state; refColumncol2
			// gives the text column a transparent entry followed by the black string colour.
			Color[][]           refColumncol = { new Color[] { Color.Transparent } };
			
			Color[][]           refColumncol2 = { new Color[] { Color.Transparent, ColDef.STRING_BLACK } };
			
			// Indices 0 to 6 all get the same list; the text column below fills its seven states
			// by their MNLS_Item_State names.
			refColumn.colors[0].AddRange(refColumncol[0]);
			refColumn.colors[1].AddRange(refColumncol[0]);
			refColumn.colors[2].AddRange(refColumncol[0]);
			refColumn.colors[3].AddRange(refColumncol[0]);
			refColumn.colors[4].AddRange(refColumncol[0]);
			refColumn.colors[5].AddRange(refColumncol[0]);
			refColumn.colors[6].AddRange(refColumncol[0]);
			refColumn.h_Alignment = MnListView.SubItem_Alignment.Near;
			refColumn.v_Alignment = MnListView.SubItem_Alignment.Near;
			// The right border is off here and the left border is off on the text column, so no
			// divider is drawn between icon and text.
			refColumn.attribute[(int)MnListView.MNLS_Attribute.RBorder]   = false;
			TrackView.columns.Add(refColumn);

			refColumn                = new MnListView.MNColumn(col_w[(int)ListColumnID.TRACKNAME]);
			refColumn.attribute[(int)MnListView.MNLS_Attribute.LBorder]   = false;
			refColumn.colors[(int)MnListView.MNLS_Item_State.DEFAULT_NORMAL].AddRange(refColumncol2[0]);
			refColumn.colors[(int)MnListView.MNLS_Item_State.DEFAULT_HOVER].AddRange(refColumncol2[0]);
			refColumn.colors[(int)MnListView.MNLS_Item_State.DEFAULT_SELECT].AddRange(refColumncol2[0]);
			refColumn.colors[(int)MnListView.MNLS_Item_State.FOCUS_NORMAL].AddRange(refColumncol2[0]);
			refColumn.colors[(int)MnListView.MNLS_Item_State.FOCUS_HOVER].AddRange(refColumncol2[0]);
			refColumn.colors[(int)MnListView.MNLS_Item_State.FOCUS_SELECT].AddRange(refColumncol2[0]);
			refColumn.colors[(int)MnListView.MNLS_Item_State.DEFAULT_DONT_CARE].AddRange(refColumncol2[0]);
			refColumn.attribute[(int)MnListView.MNLS_Attribute.RBorder]   = false;
			refColumn.h_Alignment = MnListView.SubItem_Alignment.Near;
			refColumn.v_Alignment = MnListView.SubItem_Alignment.Center;
			TrackView.columns.Add(refColumn);
		}

		/// <summary>
		/// リストビューにデータを追加する。
		/// </summary>
		public void InitData()
		{
			// The key is opened read-only. When it is missing, the program falls
			// back to its own folder.
			RegistryKey regKey = Registry.LocalMachine.OpenSubKey(RegKeyName, false);
			// Without the install key, programPath is the executable's folder plus a trailing
			// backslash, so the DB and Content subpaths appended below still form valid paths.
			if (regKey == null)
			{
				// プログラムのパスは本プログラムの場所
				programPath = Application.StartupPath + "\\";
			}
			else
			{

				// Used as is, with no separator added, so the value must end in a backslash:
				// C:\App\ gives C:\App\DB\McServer.mdb.
				String fullAppPath = (String)regKey.GetValue(PathKey);

				// 取得できない場合
				if (fullAppPath == null)
				{
					programPath = Application.StartupPath + "\\";
				}
				else
				{
					programPath = fullAppPath;
				}
					
				regKey.Close();	
			}
				
			//---------------------------------------------------
			// 起動するのに必要な OMG のバージョンを指定する
			//---------------------------------------------------
			// インスタンスを作成する
			if( PCMan == null )
			{
				// Created only when PCMan is null, so later InitData calls reuse the running
				// manager until vPCman_exit clears it; Init, AppliOmg and AppliGS run in this
				// order only on creation.
				PCMan = new VirtualPCManager();
				// データベースのパスを指定して初期化
				PCMan.Init(programPath + "DB\\McServer.mdb");

				PCMan.AppliOmg( 274 );
				// PCManの起動状態を
				PCMan.AppliGS();
			}

			// 起動状態になってから取り推すように。
			MLibV    = (VirtualMusicLibrary)PCMan.GetObject( ObjectType.MusicLibrary );
			// JPEGファイルの検索位置を指定して初期化
			MLibV.Init( programPath + "Content\\" );

			// add_list_pack uses this to turn a client MAC address into a device name.
			VServer = (VirtualServerControl)PCMan.GetObject( ObjectType.ServerControl );
			
			// レジストリキーを取得する
			String errorlogpath = null;
			RegistryKey regKeyG;
			try
			{
				// If the key is absent, OpenSubKey returns null and the next line throws; the
				// catch then leaves the list empty, as the other failure paths do.
				regKeyG = Registry.LocalMachine.OpenSubKey( RegKeyNameG );
				errorlogpath = (String)regKeyG.GetValue(errorlogName);
				regKeyG.Close();		
			}
			catch
			{
				// ログファイルを読めなかった場合。
				//! 開かない
				TrackView.AllLine = 0;
				// Every early exit clears the rows and zeroes AllLine, so no entries from an
				// earlier call remain.
				TrackView.items.Clear();
				return;
			}
			// 取得できない場合
			if (errorlogpath == null)
			{
				// ログファイルがない場合。
				//! 開かない
				TrackView.AllLine = 0;
				TrackView.items.Clear();
				return;
			}

			// ログファイルのパスはサーバの指定した場所
			FileInfo fi = new FileInfo( errorlogpath );
			// A path that is set but names no file leaves the list empty before the log is parsed.
			if( !fi.Exists )
			{
				// ログファイルがない場合。
				//! 開かない
				TrackView.AllLine = 0;
				TrackView.items.Clear();
				return;
			}

			// ライブラリの読み込み
			EMDErrorLog errorlog;

			try
			{
				// Any exception while constructing the log is treated as an unreadable file.
				errorlog = new EMDErrorLog(errorlogpath);
			}
			catch
			{
				// ログファイルを読み込めなかった場合。
				TrackView.AllLine = 0;
				TrackView.items.Clear();
				return;
			}

			// The view is cleared only after the log has been read, so a failed reload and a
			// successful one both start from an empty view.
			TrackView.AllLine = 0;
			TrackView.items.Clear();

			// 最近の行は後ほど
			for (int i = errorlog.Count - 1, cn = 0; ((i >= 0) && (cn < MAX_LOG)); i--, cn++)
			{
				// i walks back from the last entry, so the newest comes first; cn counts entries,
				// not rows. With 45 entries i runs from 44 down to 15, giving 30 blocks; with
				// none, nothing is added.
				EMDError error = errorlog[i];

				// Each case adds a headline with Errorimg and its category message, then the four
				// detail rows, then guidance; a guidance call with an empty title adds an indented
				// continuation line.
				switch ( error.OMGErrorCategory )
				{
					case EMDError.Categories.FileNotFound:
						// ファイルが見つからない
						add_list( Errorimg, MnResource.GetString("LogDlg_err_FileNotFound") );
						add_list_pack( error );
						add_list_navi( "LogDlg_navi", "LogDlg_navi_FileNotFound" );
						break;

					case EMDError.Categories.CannotAccessFile:
						// ファイルにアクセスできない
						add_list( Errorimg, MnResource.GetString("LogDlg_err_CannotAccessFile") );
						add_list_pack( error );
						add_list_navi( "LogDlg_navi", "LogDlg_navi_CannotAccessFile1" );
						add_list_navi( "",            "LogDlg_navi_CannotAccessFile2" );
						break;

					case EMDError.Categories.FormatNotSupported:
						// サポートしていないフォーマット
						add_list( Errorimg, MnResource.GetString("LogDlg_err_FormatNotSupported") );
						add_list_pack( error );
						add_list_navi( "LogDlg_navi", "LogDlg_navi_FormatErr" );
						break;

					case EMDError.Categories.InvalidFormat:
						// 無効なフォーマット
						add_list( Errorimg, MnResource.GetString("LogDlg_err_InvalidFormat") );
						add_list_pack( error );
						add_list_navi( "LogDlg_navi", "LogDlg_navi_FormatErr" );
						break;

					case EMDError.Categories.CannotAccessRights:
						// 認証情報へのアクセスができない
						add_list( Errorimg, MnResource.GetString("LogDlg_err_CannotAccessRights") );
						add_list_pack( error );
						add_list_navi( "LogDlg_navi", "LogDlg_navi_AccessRightsErr1" );
						add_list_navi( "",            "LogDlg_navi_AccessRightsErr2" );
						break;

					case EMDError.Categories.InvalidRights:
						// 無効な認証情報
						add_list( Errorimg, MnResource.GetString("LogDlg_err_InvalidRights") );
						add_list_pack( error );
						add_list_navi( "LogDlg_navi", "LogDlg_navi_AccessRightsErr1" );
						add_list_navi( "",            "LogDlg_navi_AccessRightsErr2" );
						break;

					case EMDError.Categories.NoRights:
						// 認証情報がない
						add_list( Errorimg, MnResource.GetString("LogDlg_err_NoRights") );
						add_list_pack( error );
						add_list_navi( "LogDlg_navi", "LogDlg_navi_NoRightsNotPermitted1" );
						add_list_navi( "",            "LogDlg_navi_NoRightsNotPermitted2" );
						add_list_navi( "",            "LogDlg_navi_AccessRightsErr2" );

						break;

					case EMDError.Categories.StreamingNotPermitted:
						// ストリーミングが許可されてない
						add_list( Errorimg, MnResource.GetString("LogDlg_err_StreamingNotPermitted") );
						add_list_pack( error );
						add_list_navi( "LogDlg_navi", "LogDlg_navi_NoRightsNotPermitted1" );
						add_list_navi( "",            "LogDlg_navi_NoRightsNotPermitted2" );
						add_list_navi( "",            "LogDlg_navi_AccessRightsErr2" );
						break;

					case EMDError.Categories.ObjectNotFound:
						// 指定のオブジェクトが見つからない
						add_list( Errorimg, MnResource.GetString("LogDlg_err_ObjectNotFound") );
						add_list_pack( error );
						add_list_navi( "LogDlg_navi", "LogDlg_navi_ObjectNotFound1" );
						add_list_navi( "",            "LogDlg_navi_ObjectNotFound2" );
						break;

					case EMDError.Categories.NotSpecified:
						// 特定されないエラー
						add_list( Errorimg, MnResource.GetString("LogDlg_err_NotSpecified") );
						add_list_pack( error );
						add_list_navi( "LogDlg_navi", "LogDlg_navi_NotSpecified" );
						break;

					case EMDError.Categories.System:
						// システムエラー
						add_list( Errorimg, MnResource.GetString("LogDlg_err_NotSpecified") );
						add_list_pack( error );
						add_list_navi( "LogDlg_navi", "LogDlg_navi_NotSpecified" );
						break;

					default:
						// 不明なエラーなど
						add_list( Errorimg, MnResource.GetString("LogDlg_err_NotSpecified") );
						add_list_pack( error );
						add_list_navi( "LogDlg_navi", "LogDlg_navi_NotSpecified" );
						break;
				}

				// 空白挿入
				add_list( Nullimg,  null );
			}
		}

		/// <summary>
		/// リストビューにナビを追加する
		/// </summary>
		/// <param name="naviTitle">ナビの見出し(空なら字下げした続きの行)</param>
		/// <param name="naviText">ナビ本文のリソースキー</param>
		private void add_list_navi( string naviTitle, string naviText )
		{
			// The indent for continuation lines comes from the LogDlg_navi_spaceX resource: a
			// value of "6" gives six spaces. A non-numeric value makes Convert.ToInt16 throw.
			string space = "";
			string sSpaceX = MnResource.GetString( "LogDlg_navi_spaceX" );
			int iSpaceX = System.Convert.ToInt16( sSpaceX );

			for(int i=0;i<iSpaceX;i++)
			{
				space = space + " ";
			}

			// The title's value is only tested for length; a non-empty one always prints the
			// LogDlg_navi resource, followed by the naviText message.
			if( naviTitle.Length != 0 )
			{
				add_list( Nullimg,  "  " + MnResource.GetString( "LogDlg_navi" ) + " : " + MnResource.GetString( naviText )  );
			}
			else
			{
				add_list( Nullimg,  space + MnResource.GetString( naviText )  );
			}

			// A resource keyed naviText plus "_add" supplies an optional extra indented line; an
			// empty value adds none.
			if( MnResource.GetString( naviText + "_add" ).Length != 0 )
			{
				add_list( Nullimg,  space + MnResource.GetString( naviText + "_add" )  );
			}

		}

		/// <summary>
		/// リストビューに付加項目を追加する
		/// </summary>
		/// <param name="err">エラー情報</param>
		private void add_list_pack( EMDError err )
		{
			// タイムスタンプ
			for( int i=0; i<4; i++ )
			{
				// Emits the four detail rows in fixed order: date, track title, file path and
				// client device.
				switch( i )
				{
					case 0 :
						// Date
						string sDate = "---";
						// The "---" default is overwritten at once, so this row always shows
						// err.Date in its default string form.
						sDate = err.Date.ToString();
						add_list( Nullimg,  "  " + MnResource.GetString( "LISTTITLE3" ) + " : " + sDate );
						break;
					case 1 :
						// 楽曲タイトル
						string sTitle = "---";
						string sFile = "---";
						if( err.File != null )
						{
							sFile = err.File.ToString();
						}

						// The logged path is matched case-insensitively against library file
						// paths, and the first match's Title1 becomes the title. With no file
						// logged, the search uses "---", and the title stays "---" unless a
						// library path equals "---".
						FilterOperation filterOP = new FilterOperation( Property.FilePath, Operator.EqualNoCase, sFile );
						ObjectCollection colFile = MLibV.GetCollectionDirect( filterOP, null );
						if( colFile.Count > 0 )
						{
							sTitle = colFile[0].Title1;
						}

						add_list( Nullimg,  "  " + MnResource.GetString( "MusicLib_TitleBarTrack" ) + " : " + sTitle );
						break;
					case 2 :
						// ファイルパス
						string sPath = "---";
						if( err.File != null )
						{
							sPath = err.File.ToString( );
						}
						add_list( Nullimg,  "  " + MnResource.GetString( "LogDlg_Path" ) + " : " + sPath );
						break;
					case 3 :
						// リモートアクセス先
						string sName = "";
						String sMAC = "---";
						if( err.Client != null )
						{
							sMAC = err.Client.ToString();
						}
						if( VServer != null )
						{
							// An empty name, whether returned or left because VServer is null, is
							// shown as "---". An entry with no client gives "--- ( --- )".
							sName = VServer.GetMacAddressName( sMAC );
						}
						if( sName == "" )
						{
							sName = "---";
						}
						add_list( Nullimg,  "  " + MnResource.GetString( "LogDlg_Equipment_Name" ) + " : " + sName + " ( " + sMAC + " ) " );
						break;
				}
			}
		}
		
		/// <summary>
		/// リストビューに新しいDataを追加する。
		/// </summary>
		private void add_list( Image icon, string text )
		{
			int item;
			// Each call appends one row with an icon sub-item and a text sub-item, matching the
			// two columns; the same image goes to all three image arguments, and null text gives
			// the blank separator row.
			item = TrackView.items.Add( new MnListView.MNListItem() );
			MnListView.MNListItem newitem = TrackView.items[item];
	
			MnListView.MNListSubItemCollection subitems = newitem.subitems;

			subitems.Add(new MnListView.MNLD_Image ( icon, icon, icon ));

			subitems.Add(new MnListView.MNLD_String ( text ,null));

		}

		/// <summary>
		/// PCマネージャを止める
		/// </summary>
		public void vPCman_exit()
		{
			// Clearing PCMan makes a second call do nothing; MLibV and VServer keep their objects
			// from the stopped manager until InitData runs again.
			if( PCMan != null )
			{
				PCMan.Exit();
				PCMan = null;
			}
		}	
	}
}
