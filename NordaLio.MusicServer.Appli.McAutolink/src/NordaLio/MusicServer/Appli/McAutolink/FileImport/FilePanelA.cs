/*
 * Runs a one-shot session entirely in its constructor: it finds the install folder from a
 * machine-wide registry value, or else the application's startup folder, opens the database
 * manager and the music library under that folder, loads the supervised folder list, shows the
 * recommendation dialog modally and shuts the manager down once the dialog closes.
 */
using System.Windows.Forms;
using NordaLio.MusicServer.Library.McVirtualMan ;
using NordaLio.MusicServer.Appli.McAutolink.Dialog ;
using NordaLio.MusicServer.Appli.McAutolink.Common ;
using Microsoft.Win32;

namespace NordaLio.MusicServer.Appli.McAutolink.FileImport
{
	/// <summary>
	/// FilePanelA の概要の説明です。
	/// </summary>
	/// 
	public class FilePanelA
	{
		#region メンバー
		private VirtualMusicLibrary MLibV ;
		private VirtualPCManager PCMan ;
		private SuperviseFolderInfo[] RecommendList;
		private static string RegKeyName = "SOFTWARE\\Sony Corporation\\Mcrew Music Server";
		private static string PathKey = "InstallPath";
		private string programPath ;
		#endregion
		#region コンストラクタ
		public FilePanelA()
		{
			//パスを取得する
			RegistryKey regkey = Registry.LocalMachine.OpenSubKey(RegKeyName,false);
			if ( regkey != null)
			{
				// The registry value is used as given, so it has to end in a separator for the DB
				// and Content paths appended below; both fallbacks add one.
				string tmp =(string) regkey.GetValue(PathKey) ;
				if ( tmp != null )
				{
					programPath = tmp ;
				}
				else
				{
					programPath = Application.StartupPath + @"\" ;	//パスが違ったら
				}
				regkey.Close();
			}
			else
			{
				programPath = Application.StartupPath + @"\" ;	//なければ
			}
			if ( PCMan == null )
			{
				PCMan = new VirtualPCManager() ;
				PCMan.Init( programPath + @"DB\McServer.mdb" ) ;
				PCMan.AppliOmg(274) ;
				PCMan.AppliGS();
			}
			MLibV = (VirtualMusicLibrary) PCMan.GetObject(ObjectType.MusicLibrary) ;
			MLibV.Init( programPath + @"Content\");
			RecommendList = null ;
			//フォルダ一覧を検索
			MLibV.GetSuperviseFolder(out RecommendList) ;

			RecommendDlg RDlg = new RecommendDlg(MLibV);
			RDlg.ShowDialog();
			if ( PCMan != null)
			{
				PCMan.Exit() ;
			}

		}
		#endregion
	}
}
