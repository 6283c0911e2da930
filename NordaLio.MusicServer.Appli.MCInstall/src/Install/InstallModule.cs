/*
 * Reads a step list from launcher.ini beside the executable, then runs each step's setup program
 * in turn on a worker thread while an observer thread watches a shared status flag. IniInstModule
 * must run before StartInstall, because it sets AppPath, which every file path uses, and it fills
 * InstData. StartInstall stops services, writes proxy settings and starts the Observ and
 * LaunchModule threads; LaunchModule reports progress through ModuleChangeEvent and ends by
 * setting ThreadAnswer to THREAD_END or THREAD_NG. When the status is THREAD_END, Observ calls
 * Finish, which writes registry values, copies help and sample files, and then runs the GUID
 * generator under a third monitoring thread that raises the final "Finish" event.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Resources;
using System.Net;
using Microsoft.Win32;
using System.ServiceProcess;

using NordaLio.MusicServer.Appli.MCInstall.Resource;

namespace NordaLio.MusicServer.Appli.MCInstall.Install
{
	/// <summary>
	/// InstallModule の概要の説明
	/// </summary>
	public class InstallModule
	{
		/// <summary>
		/// Raised through OnModuleChanged with "name [i/n]" progress text from the LaunchModule
		/// thread and with "Finish" from the GUIDObserv thread, so handlers run on those worker
		/// threads, not on the UI thread.
		/// </summary>
		public event ModuleChangeEventHandler ModuleChangeEvent;

		
		/// <summary>
		/// The caller must set dwOSVersionInfoSize before the call; only GetServicePack uses this
		/// entry point.
		/// </summary>
		[DllImport("kernel32.Dll")]

		public static extern short GetVersionExA(ref OSVERSIONINFO o);
		/// <summary>
		/// Fills the extended structure, including the service pack numbers; GetOSVerEx and
		/// GetServicePackEx both call it.
		/// </summary>
		[DllImport("kernel32.Dll")]

		public static extern short GetVersionEx(ref OSVERSIONINFOEX o);

		//ランチャー情報ファイル
		private const string REBOOT_RUN_REG_SUBKEY = @"Software\Microsoft\Windows\CurrentVersion\Run";
		private const string LAUNCHER_REG_VALNAME = "MCINST";
		/// <summary>
		/// Appended straight to AppPath, so it carries its own leading backslash.
		/// </summary>
		private const string LAUNCHER_FILE_NAME = "\\launcher.ini";
		/// <summary>
		/// A launcher line belongs to a tag when its first characters equal the tag, ignoring case;
		/// the rest of the line is the value, untrimmed, e.g. "[INSTEXE]setup.exe" gives
		/// "setup.exe".
		/// </summary>
		private const string LAUNCHER_FILE_LANG_HEADER = "[LANG]";
		private const string LAUNCHER_FILE_NUM_HEADER = "[INSTNUM]";
		private const string LAUNCHER_FILE_PATH_HEADER = "[INSTPATH]";
		private const string LAUNCHER_FILE_EXE_HEADER = "[INSTEXE]";
		private const string LAUNCHER_FILE_OPSW_HEADER = "[OPSW]";
		private const string LAUNCHER_FILE_OPFILE_HEADER = "[OPFILE]";
		private const string LAUNCHER_FILE_MODULE_HEADER = "[MODULE]";

		//GUID_GEN「P」ファイルパスとレジストリ情報
		private const string GUIDGEN_FILE_NAME = "\\OrgGuidGen.exe";
		/// <summary>
		/// Holds InstallPath, InstKey, HELPLANG, moddbpath and ContentPath, and is the parent of
		/// the Import and Import_bk subkeys.
		/// </summary>
		private const string GUIDGEN_REG_SUBKEY = "SOFTWARE\\Sony Corporation\\Mcrew Music Server";
		private const string GUIDGEN_REG_VALNAME = "INFORM";

		//McAutoLink「A」ファイルパスとレジストリ情報
		private const string AUTOLINK_REG_VALNAME = "AUTOLINK";
		/// <summary>
		/// Joined to the registry install path with no separator, so that path must end in a
		/// backslash; MCREWSERVER_FILE_NAME relies on the same rule.
		/// </summary>
		private const string AUTOLINK_FILE_NAME = "McAutoLink.exe";

		//MDAC「R」レジストリ情報
		private const string MDAC_REG_SUBKEY="SOFTWARE\\Microsoft\\DataAccess";
		/// <summary>
		/// CheckRegistryForMDAC reads this value with "0" as the default when the value is absent.
		/// </summary>
		private const string MDAC_REG_VALNAME="FullInstallVer";

		//OMG登録用文字定義
		private const string VENDOR_NAME = "Sony Corporation";
		private const string MCREWSERVER_NAME = "M-crew Server";
		/// <summary>
		/// Used both to build the registered ModulePath and to check that the server executable
		/// exists before help and database files are copied.
		/// </summary>
		private const string MCREWSERVER_FILE_NAME = "McrewServer.exe";

		//OMG サービス特定
		private const string OMG_APPS0_REG_SUBKEY = "SOFTWARE\\Sony Corporation\\OpenMG\\Applications\\0";

		//OMG アプリケーション特定
		private const string OMG_APPS274_REG_SUBKEY = "SOFTWARE\\Sony Corporation\\OpenMG\\Applications\\274";

		//OMG サービスプロバイダ識別情報
		private const string OMG_CSW01_REG_SUBKEY = "SOFTWARE\\Sony Corporation\\OpenMG\\Csw\\PF\\0\\00010010";
		private const string OMG_CSW02_REG_SUBKEY = "SOFTWARE\\Sony Corporation\\OpenMG\\Csw\\PF\\0\\00010012";
		private const string OMG_CSW03_REG_SUBKEY = "SOFTWARE\\Sony Corporation\\OpenMG\\Csw\\PF\\0\\10020001";
		/// <summary>
		/// The subkeys under PF\0 and PF\112 with the same last segment receive the same PBR byte
		/// array in SetRegistryForOMG.
		/// </summary>
		private const string OMG_CSW1121_REG_SUBKEY = "SOFTWARE\\Sony Corporation\\OpenMG\\Csw\\PF\\112\\00010010";
		private const string OMG_CSW1122_REG_SUBKEY = "SOFTWARE\\Sony Corporation\\OpenMG\\Csw\\PF\\112\\00010012";
		private const string OMG_CSW1123_REG_SUBKEY = "SOFTWARE\\Sony Corporation\\OpenMG\\Csw\\PF\\112\\10020001";
		private const string OMG_CSW1124_REG_SUBKEY = "SOFTWARE\\Sony Corporation\\OpenMG\\Csw\\PF\\112\\00090010";
		private const string OMG_CSW1125_REG_SUBKEY = "SOFTWARE\\Sony Corporation\\OpenMG\\Csw\\PF\\112\\00090012";

		//OMG コンポーネント識別情報
		private const string OMG_REG_SUBKEY                     ="SOFTWARE\\Sony Corporation\\OpenMG";
		/// <summary>
		/// Each of these four keys gets its default (unnamed) value set to a short name in
		/// SetRegistryForOMG.
		/// </summary>
		private const string OMG_WMA_REG_SUBKEY                 ="SOFTWARE\\Sony Corporation\\Mcrew Music Server\\OpenMG\\PC\\{5544735F-AB30-4f83-96CD-601B1284BE1A}";
		private const string OMG_CLSID3_REG_SUBKEY              ="SOFTWARE\\Sony Corporation\\Mcrew Music Server\\OpenMG\\PC\\{431EBBC6-2F70-4F73-9846-3184124AB34D}";
		private const string OMG_CLSID2_REG_SUBKEY              ="SOFTWARE\\Sony Corporation\\Mcrew Music Server\\OpenMG\\PC\\{D2066F6B-A605-40ED-A65A-8CFCF4011798}";
		private const string OMG_CLSID4_REG_SUBKEY              ="SOFTWARE\\Sony Corporation\\Mcrew Music Server\\OpenMG\\PC\\{ED976567-8C40-419B-9B8F-D6ED61463F56}";
		/// <summary>
		/// These two keys are created empty, with no values.
		/// </summary>
		private const string OMG_RIPPADD_REG_SUBKEY             ="SOFTWARE\\Sony Corporation\\OpenMG\\PC\\{431EBBC6-2F70-4F73-9846-3184124AB34D}\\112";
		private const string OMG_M4AMETA_REG_SUBKEY             ="SOFTWARE\\Sony Corporation\\OpenMG\\PC\\{ED976567-8C40-419B-9B8F-D6ED61463F56}\\112";

		//Mcrew Server Proxy 識別情報
		private const string MCREW_REG_SUBKEY_PROXY             ="SOFTWARE\\Sony Corporation\\Mcrew Music Server\\Proxy";

		//Mcrew2.31.00(GUID_GEN) ファイルパスとレジストリ情報
		private const string DB_REG_VALNAME						= "moddbpath";

		//Mcrew2.42.01(GUID_GEN) ファイルパスとレジストリ情報
		private const string IMPORTBK_REG_SUBKEY				= "SOFTWARE\\Sony Corporation\\Mcrew Music Server\\Import_bk";
		/// <summary>
		/// The _KEYNAME forms are relative to the GUIDGEN_REG_SUBKEY key and are used with
		/// CreateSubKey/DeleteSubKey on it; the _SUBKEY forms are full paths opened from HKLM.
		/// </summary>
		private const string IMPORTBK_REG_KEYNAME				= "Import_bk";
		private const string IMPORT_REG_SUBKEY					= "SOFTWARE\\Sony Corporation\\Mcrew Music Server\\Import";
		private const string IMPORT_REG_KEYNAME					= "Import";

		//InstallShieldのAcceptDateの場所
		private const string INST_IS12FIX_PATH					= @"\InstallShield Installation Information\{9E3551C9-FB66-44D9-9294-09944E524095}\setup.ini";
		/// <summary>
		/// Both paths start with a backslash because they are appended to the Program Files folder
		/// path returned by the shell.
		/// </summary>
		private const string INST_IS12FIX_PATH_WLAN				= @"\InstallShield Installation Information\{9AB41EBE-314B-4BCE-9C91-1670CFF56D42}\setup.ini";

		//InstallレジストリのHELP情報
		private const int HELP_NUM = 10;
		/// <summary>
		/// Parallel to HELPFILE_EXT and HTMLFOLDER: index i here selects entry i in both, e.g.
		/// "GERMAN" is index 3, giving "_deu.chm" and folder "DEU". All three must keep the same
		/// order and length.
		/// </summary>
		private string[] HELP_HTML_FILE_LANG = 
			{ 
				"ENGLISH",
				"FRENCH",
				"SPANISH",
				"GERMAN",
				"DUTCH",
				"ITALIAN",
				"SWEDISH",
				"POLISH",
				"DANISH",
				"FINNISH",
				"PORTUGUESE"
			};

		//HELPファイル拡張情報
		private string[] HELPFILE_EXT = 
			{ 
				"_enu.chm",
				"_fra.chm",
				"_esp.chm",
				"_deu.chm",
				"_nld.chm",
				"_ita.chm",
				"_sve.chm",
				"_pol.chm",
				"_dan.chm",
				"_suo.chm",
				"_ptb.chm"
			};

		//HTMLファイル拡張情報
		private string[] HTMLFOLDER = 
			{ 
				"ENU",
				"FRA",
				"ESP",
				"DEU",
				"NLD",
				"ITA",
				"SVE",
				"POL",
				"DAN",
				"SUO",
				"PTB"
			};

		/// <summary>
		/// The stored value must match an entry of HELP_HTML_FILE_LANG exactly, since the lookup
		/// compares with == and is case-sensitive.
		/// </summary>
		private const string HELP_REG_VALNAME = "HELPLANG";
		
		//Mcrew Serverインスト先情報 
		private const string INST_REG_VALNAME = "InstallPath"; 

		//Mcrew Serverのバージョン情報
		private const string INSTKEY_REG_VALNAME = "InstKey"; 

		//SpecialFolderコード
		private const int CSIDL_COMMON_MUSIC = 53; 
		/// <summary>
		/// Passed to SHGetSpecialFolderPath: common music when OS_Major_Ver is above 5, common
		/// documents otherwise, and Program Files for the setup.ini path.
		/// </summary>
		private const int CSIDL_COMMON_DOCUMENTS = 46; 
		private const int CSIDL_PROGRAM_FILES = 38; 

		//変数 
		private int InstNum;	//インストールプロセス数 

		/// <summary>
		/// Number of parsed steps and also the index of the last filled InstData slot; slots start
		/// at 1, so slot 0 is never launched. LaunchModule resets it to 0 when a step throws.
		/// </summary>
		public int ModuleIndex; //保存インストールプロセス数 +1

		//スレッド 
		private System.Threading.Thread oThread; //オブザーバスレッド（モジュールインスト用）
		/// <summary>
		/// lThread runs LaunchModule and is aborted by Observ on oThread; gThread runs GUIDObserv
		/// after Finish starts the GUID generator.
		/// </summary>
		private System.Threading.Thread lThread; //モジュールインスト呼出スレッド
		private System.Threading.Thread gThread; //ユーザープロファイル取得スレッド

		//リソース
		private ResourceManager LocRM;

		//日本語プロロケーション対応
		private string AppPath;

		//インストール言語
		private string Language = "EN";

		/// <summary>
		/// InstData gets MAX_PROCESS+1 slots because slot 0 is unused. A 41st [INSTPATH] line
		/// indexes past the array, and GetInstPath reports the failure as false.
		/// </summary>
		private const int MAX_PROCESS = 40;

		//スレッドフラググループ 
		private enum ThreadFlag { THREAD_STOP,THREAD_RUN,THREAD_END,THREAD_NG }; 

		//モジュールインスト呼出しスレッド状態 
		private ThreadFlag ThreadAnswer; 

		//InstData構造体 
		private struct Data 
		{ 
			/// <summary>
			/// One launcher step. Because InstData is an array of structs, calling a setter on
			/// InstData[i] changes that array element in place.
			/// </summary>
			private string Path; 
			private string Exe; 
			private string OpSw; 
			private string OpFile; 
			private string Process; 
			private string Module; 
			public void SetPath( string path ) 
			{ 
				Path = path; 
			} 
			public void SetExe( string exe ) 
			{ 
				Exe = exe; 
				// Setting the executable also derives the process name from it.
				SetProcess( Exe ); 
			} 
			public void SetOpSw( string opsw ) 
			{ 
				OpSw = opsw; 
			} 
			public void SetOpFile( string opfile ) 
			{ 
				OpFile = opfile; 
			} 
			private void SetProcess( string process ) 
			{ 
				// Cuts the name at its first dot, e.g. "setup.exe" becomes "setup". A name without
				// a dot gives -1 here, Remove throws, and GetInstExe turns that into false.
				int index=process.IndexOf('.'); 
				Process = process.Remove(index, (process.Length - index) ); 
			} 
			public void SetModule( string module ) 
			{ 
				Module = module; 
			} 
			public string GetPath() 
			{ 
				return Path; 
			} 
			public string GetExe() 
			{ 
				return Exe; 
			} 
			public string GetOpSw() 
			{ 
				return OpSw; 
			} 
			public string GetOpFile() 
			{ 
				return OpFile; 
			} 
			public string GetProcess() 
			{ 
				return Process; 
			} 
			public string GetModule() 
			{ 
				return Module; 
			} 
		} 

		//インスト呼出データベース 
		private Data[] InstData = new Data[ MAX_PROCESS+1 ]; 

		//プロセスインデックス 
		private int ProcessIndex = 1; 

		//ガイド生成プロセス 
		private Process GuidGenProcess; 

		//ファイル識別用 
		private bool F_25INST; 

		//OSバージョン取得
		private int OS_Major_Ver;
		/// <summary>
		/// Filled by GetOSVerEx from the constructor; a major version above 5 picks the common
		/// music folder and skips the two maintenance steps in LaunchModule.
		/// </summary>
		private int OS_Minor_Ver;

		//SPバージョン取得
		private int SP_Major_Ver;
		/// <summary>
		/// Set only by GetServicePackEx.
		/// </summary>
		private int SP_Minor_Ver;

		//OSバージョン取得構造体
		public struct OSVERSIONINFO
		{
			//構造体のサイズ
			public int dwOSVersionInfoSize;
			//OSのメジャーバージョン番号
			public int dwMajorVersion; 
			//OSのマイナーバージョン番号
			public int dwMinorVersion; 
			//ビルド番号（win95は上位ワードにも情報有）
			public int dwBuildNumber;
			//プラットホーム識別番号（0-2,ここから必要な情報を読みだす）
			public int dwPlatformId; 
			//OSによって使用される最新バージョンの情報
			[MarshalAs(UnmanagedType.ByValTStr,SizeConst=128)]
			public string szCSDVersion;
		}

		//OSバージョン取得拡張構造体
		public struct OSVERSIONINFOEX
		{
			//構造体のサイズ
			public int dwOSVersionInfoSize; 
			//OSのメジャーバージョン番号
			public int dwMajorVersion; 
			//OSのマイナーバージョン番号
			public int dwMinorVersion; 
			//ビルド番号（win95は上位ワードにも情報有）
			public int dwBuildNumber; 
			//プラットホーム識別番号（0-2,ここから必要な情報を読みだす）
			public int dwPlatformId; 
			//OSによって使用される最新バージョンの情報
			[MarshalAs(UnmanagedType.ByValTStr,SizeConst=128)]
			public string szCSDVersion; 
			//ServicePackメジャーバージョン番号
			public short wServicePackMajor; 
			//ServicePackマイナーバージョン番号
			public short wServicePackMinor; 
			//製品スイートビットマスク
			public short wSuiteMask; 
			//システムタイプ情報
			public sbyte wProductType; 
			//予約済み
			public sbyte wReserved; 
		}

		//特殊フォルダパス取得
		[ DllImport( "shell32.dll" ) ] 
		private static extern bool SHGetSpecialFolderPath( IntPtr hwndOwner, [ Out ] StringBuilder lpszPath, int nFolder, bool fCreate );

		//ServicePackバージョン取得メソッド
		public static string GetServicePack()
		{
			OSVERSIONINFO o;

			o = new OSVERSIONINFO();

			// The API reads this size to tell which structure layout it was given, so it must be
			// set before the call.
			o.dwOSVersionInfoSize = Marshal.SizeOf( typeof( OSVERSIONINFO ) );

			GetVersionExA( ref o );

			// The version text is marshaled as a fixed 128-character string, and an empty result
			// is replaced by a fixed message.
			if( o.szCSDVersion=="" )
				return "No Service Pack Installed";//ServicePackが無い場合

			return o.szCSDVersion;

		}

		//ServicePackバージョン取得メソッド
		public void GetServicePackEx()
		{
			OSVERSIONINFOEX o;

			o = new OSVERSIONINFOEX();

			// Same size rule as in GetServicePack, here for the extended structure.
			o.dwOSVersionInfoSize=Marshal.SizeOf( typeof( OSVERSIONINFOEX ) );

			GetVersionEx( ref o );

			// The struct fields are short; they widen to int when assigned.
			SP_Major_Ver=o.wServicePackMajor;
			SP_Minor_Ver=o.wServicePackMinor;
		}

		//OSバージョン取得メソッド
		public void GetOSVerEx()
		{
			OSVERSIONINFOEX o;

			o = new OSVERSIONINFOEX();

			// Same call as GetServicePackEx, keeping only the OS major and minor numbers.
			o.dwOSVersionInfoSize=Marshal.SizeOf( typeof( OSVERSIONINFOEX ) );

			GetVersionEx( ref o );

			OS_Major_Ver=o.dwMajorVersion;
			OS_Minor_Ver=o.dwMinorVersion;
		}

		//コンストラクタ 
		public InstallModule() 
		{ 
			// GetInstallPath below reports a missing key with these strings.
			LocRM = new ResourceManager("MCInstall.Resource.Strings", Assembly.GetExecutingAssembly());

			//OSバージョン取得
			GetOSVerEx();

			//InstallPathの取得
			GetInstallPath();

		} 

		/// <summary>
		/// Must run before StartInstall: it sets AppPath and builds InstData. On false the caller
		/// should not start the install.
		/// </summary>
		public bool IniInstModule() 
		{ 
			//ResourceManagerインスタンスの作成
			LocRM = new ResourceManager("MCInstall.Resource.Strings", Assembly.GetExecutingAssembly());

			//InstallModule.exeのあるディレクトリの取得
			AppPath = Application.StartupPath;

			//ランチャー情報の読み出し
			if (!ReadIniFile())
			{ 
				// Shown both when launcher.ini is missing and when no step was parsed for either
				// language section.
				System.Windows.Forms.MessageBox.Show(LocRM.GetString("Error1"),LocRM.GetString("ErrorTitle_1"),MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
				return false; 
			} 

			//リソースの初期化
			NordaLio.MusicServer.Appli.MCInstall.Resource.MnResource.InitResource();

			// Resource initialization happens only after a successful parse.
			return true; 
		} 

		/// <summary>
		/// The order matters: services are stopped and proxy values written before any setup
		/// program runs. Observ starts first, and it only polls, because ThreadAnswer holds its
		/// default THREAD_STOP until LaunchModule sets THREAD_RUN.
		/// </summary>
		public void StartInstall() 
		{ 
			//サービスのStopチェックと処理
			ServiceStop();

			//プロセス起動前のレジストリ処理
			SetRegistryForMcrew();

			//AutoLinkファイル処理
			try
			{
				//VnacMac.cfg,VnacMacCandidate.cfgの削除
				string m_path=Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
				// Deletes the two .cfg files under the Program Files install folder; any failure
				// here is ignored by the empty catch.
				m_path+="\\Sony\\Mcrew Music Server";

				String str = m_path + "\\VnacMacCandidate.cfg";
				if (File.Exists(str))
				{
					File.Delete(str);
				}
				str = m_path + "\\VnacMacList.cfg";
				if (File.Exists(str))
				{
					File.Delete(str);
				}

			}
			catch {}

			//オブザーバスレッドの開始
			oThread = new System.Threading.Thread(new ThreadStart(Observ)); 
			oThread.Start(); 

			//モジュールコールスレッドの開始
			lThread = new System.Threading.Thread(new ThreadStart(LaunchModule)); 
			lThread.Start(); 

		} 

		//ランチャーファイルよりインスト情報を取得
		private bool ReadIniFile() 
		{ 

			//launcherファイルの存在チェック
			//日本語プロロケーション対応
			if (!File.Exists(AppPath + LAUNCHER_FILE_NAME))				
			{ 
				// Returns false without touching ModuleIndex when launcher.ini is absent.
				return false; 
			} 

			//ファイルの読み込み
			Language = LocRM.GetString("INSTLANG");
			// The INSTLANG resource string selects the [LANG] section and is also kept in Language
			// for the content path and sample-music choices.
			ReadString( LocRM.GetString("INSTLANG") );

			//モジュールの検出がなかったら、英語指定
			if ( ModuleIndex == 0 )
			{
				// Falls back to the "[LANG]OTHER" section only when the first pass added no steps;
				// false if that section adds none either.
				ReadString( "OTHER" );
				if ( ModuleIndex == 0 )
					return false; 
			}

			return true; 
		} 

		//ランチャーファイルよりインストデーターベースを作る 
		private bool ReadString( string lang ) 
		{ 
			//ランチャーファイルの読み込みストリーム生成 
			StreamReader sr = File.OpenText( AppPath + LAUNCHER_FILE_NAME ); 
			// The reader is closed on each early false return and on normal completion, but not in
			// the catch path.
			string str=""; 

			try 
			{ 
				//インストDB作成処理 
				while ( ( str = sr.ReadLine() ) != null) 
				{ 

					// Scans for a [LANG] header naming lang, then offers each following line to
					// all six Get* parsers. A parser returns true for lines that lack its tag, so
					// only the matching parser stores anything.
					if ( GetStartLang( str, lang ) )
					{
						while ((str = sr.ReadLine()) != null)
						{
							// Ends the section at the next [LANG] header whose value differs from
							// the INSTLANG resource. That header line is not checked again by
							// GetStartLang; scanning resumes with the line after it.
							if ( !GetLastLang(str, LocRM.GetString("INSTLANG")) )
								break;

							// Any parser that finds its tag but cannot store the value makes the
							// whole read fail.
							if ( !GetInstNum( str ) ) 
							{ 
								sr.Close(); 
								return false; 
							} 

							if ( !GetInstPath( str ) ) 
							{ 
								sr.Close(); 
								return false; 
							} 
							if ( !GetInstExe( str ) ) 
							{ 
								sr.Close(); 
								return false; 
							} 
							if ( !GetInstOpSw( str ) ) 
							{ 
								sr.Close(); 
								return false; 
							} 
							if ( !GetInstOpFile( str ) ) 
							{ 
								sr.Close(); 
								return false; 
							} 
							if ( !GetInstModule( str ) ) 
							{ 
								sr.Close(); 
								return false; 
							} 
						}
					}
				} 
			} 
			catch 
			{ 
				// Any exception while reading fails the parse, and ReadIniFile then reports no
				// steps.
				return false; 
			} 
			sr.Close(); 
			return true; 
		} 

		//ヘッダー確認処理 
		private bool GetStartLang( string str, string lang ) 
		{ 
			string str2; 

			// The line must be longer than "[LANG]" (6 characters). The prefix is compared
			// ignoring case, then the remainder is compared to lang, e.g. "[lang]en" matches lang
			// "EN". Trailing spaces prevent a match.
			if( str.Length > LAUNCHER_FILE_LANG_HEADER.Length ) 
			{ 
				str2 = str.Remove( LAUNCHER_FILE_LANG_HEADER.Length, str.Length - LAUNCHER_FILE_LANG_HEADER.Length ); 
				if( str2.ToUpper() == LAUNCHER_FILE_LANG_HEADER.ToUpper() ) 
				{ 
					str2 = str.Remove( 0, LAUNCHER_FILE_LANG_HEADER.Length ); 
					if( str2.ToUpper() == lang.ToUpper() ) 
					{ 
						return true; 
					} 
				} 
			} 
			return false; 
		}

		/// <summary>
		/// Returns false only for a [LANG] line naming another language; every other line,
		/// including non-tag lines, returns true.
		/// </summary>
		private bool GetLastLang( string str, string lang ) 
		{ 
			string str2; 

			if( str.Length > LAUNCHER_FILE_LANG_HEADER.Length ) 
			{ 
				str2 = str.Remove( LAUNCHER_FILE_LANG_HEADER.Length, str.Length - LAUNCHER_FILE_LANG_HEADER.Length ); 
				if( str2.ToUpper() == LAUNCHER_FILE_LANG_HEADER.ToUpper() ) 
				{ 
					str2 = str.Remove( 0, LAUNCHER_FILE_LANG_HEADER.Length ); 
					if( str2.ToUpper() != lang.ToUpper() ) 
					{ 
						return false; 
					} 
				} 
			} 
			return true; 
		} 

		//インストールタイトル数設定 
		private bool GetInstNum( string str ) 
		{ 
			string str2; 
			// Same tag test as the other parsers; the value after "[INSTNUM]" must convert to
			// Int16, e.g. "7", otherwise false.
			if( str.Length > LAUNCHER_FILE_NUM_HEADER.Length ) 
			{ 
				str2 = str.Remove( LAUNCHER_FILE_NUM_HEADER.Length, str.Length - LAUNCHER_FILE_NUM_HEADER.Length ); 
				if( str2.ToUpper() == LAUNCHER_FILE_NUM_HEADER.ToUpper() ) 
				{ 
					try 
					{ 
						str2 = str.Remove( 0, LAUNCHER_FILE_NUM_HEADER.Length ); 
						InstNum = Convert.ToInt16( str2 ); 
						return true; 
					} 
					catch 
					{ 
						return false; 
					} 
				} 
			} 
			return true; 
		} 

		//インストールパス抽出 
		private bool GetInstPath( string str ) 
		{ 
			string str2; 
			if( str.Length > LAUNCHER_FILE_PATH_HEADER.Length ) 
			{ 
				str2 = str.Remove( LAUNCHER_FILE_PATH_HEADER.Length, str.Length - LAUNCHER_FILE_PATH_HEADER.Length ); 
				if( str2.ToUpper() == LAUNCHER_FILE_PATH_HEADER.ToUpper() ) 
				{ 
					try 
					{ 
						str2 = str.Remove( 0, LAUNCHER_FILE_PATH_HEADER.Length ); 
						// Each [INSTPATH] line opens a new step, so it must come first in each
						// step. The EXE, OPSW, OPFILE and MODULE lines after it fill that same
						// slot, and any such line before the first [INSTPATH] goes into unused
						// slot 0.
						ModuleIndex++; 
						InstData[ ModuleIndex ].SetPath( str2 ); 
						return true; 
					} 
					catch 
					{ 
						return false; 
					} 
				} 
			} 
			return true; 
		} 

		//インストール実行ファイル情報抽出 
		private bool GetInstExe( string str ) 
		{ 
			string str2; 
			if( str.Length > LAUNCHER_FILE_EXE_HEADER.Length ) 
			{ 
				str2 = str.Remove( LAUNCHER_FILE_EXE_HEADER.Length, str.Length - LAUNCHER_FILE_EXE_HEADER.Length ); 
				if( str2.ToUpper() == LAUNCHER_FILE_EXE_HEADER.ToUpper() ) 
				{ 
					try 
					{ 
						str2 = str.Remove( 0, LAUNCHER_FILE_EXE_HEADER.Length ); 
						// An exception from SetExe (a name with no dot) is caught here and
						// returned as false.
						InstData[ ModuleIndex ].SetExe( str2 ); 
						return true; 
					} 
					catch 
					{ 
						return false; 
					} 
				} 
			} 
			return true; 
		} 

		//インストール起動オプションスイッチ情報抽出 
		private bool GetInstOpSw( string str ) 
		{ 
			string str2; 
			if( str.Length > LAUNCHER_FILE_OPSW_HEADER.Length ) 
			{ 
				str2 = str.Remove( LAUNCHER_FILE_OPSW_HEADER.Length, str.Length - LAUNCHER_FILE_OPSW_HEADER.Length ); 
				if( str2.ToUpper() == LAUNCHER_FILE_OPSW_HEADER.ToUpper() ) 
				{ 
					try 
					{ 
						str2 = str.Remove( 0, LAUNCHER_FILE_OPSW_HEADER.Length ); 
						InstData[ ModuleIndex ].SetOpSw( str2 ); 
						return true; 
					} 
					catch 
					{ 
						return false; 
					} 
				} 
			} 
			return true; 
		} 

		//インストール起動オプションファイル情報抽出 
		private bool GetInstOpFile( string str ) 
		{ 
			string str2; 
			if( str.Length > LAUNCHER_FILE_OPFILE_HEADER.Length ) 
			{ 
				str2 = str.Remove( LAUNCHER_FILE_OPFILE_HEADER.Length, str.Length - LAUNCHER_FILE_OPFILE_HEADER.Length ); 
				if( str2.ToUpper() == LAUNCHER_FILE_OPFILE_HEADER.ToUpper() ) 
				{ 
					try 
					{ 
						str2 = str.Remove( 0, LAUNCHER_FILE_OPFILE_HEADER.Length ); 
						InstData[ ModuleIndex ].SetOpFile( str2 ); 
						return true; 
					} 
					catch 
					{ 
						return false; 
					} 
				} 
			} 
			return true; 
		} 

		//モジュール名称抽出 
		private bool GetInstModule( string str ) 
		{ 
			string str2; 
			if( str.Length > LAUNCHER_FILE_MODULE_HEADER.Length ) 
			{ 
				str2 = str.Remove( LAUNCHER_FILE_MODULE_HEADER.Length, str.Length - LAUNCHER_FILE_MODULE_HEADER.Length ); 
				if( str2.ToUpper() == LAUNCHER_FILE_MODULE_HEADER.ToUpper() ) 
				{ 
					try 
					{ 
						str2 = str.Remove( 0, LAUNCHER_FILE_MODULE_HEADER.Length ); 
						InstData[ ModuleIndex ].SetModule( str2 ); 
						return true; 
					} 
					catch 
					{ 
						return false; 
					} 
				} 
			} 
			return true; 
		} 

		//サービスストップ呼出し
		private void ServiceStop()
		{
			//特定サービス名を作る
			ServiceController sc1 = null;
			ServiceController sc2 = null;
			ServiceController sc3 = null;
			ServiceController sc4 = null;
			ServiceController sc5 = null;
			
			//特定サービス名に設定			
			sc1 = new ServiceController("McrewMusicStreamingServer");
			sc2 = new ServiceController("McrewUPnPMusicServer");
			sc3 = new ServiceController("McrewWebradioServer");
			sc4 = new ServiceController("McrewFolderWatcher");
			sc5 = new ServiceController("McrewPccdService");

			try
			{
				// Each service is handled in its own try block, so one that is missing or
				// inaccessible (Status throws) does not prevent the rest from being tried. Stop is
				// only requested for running services, and ServiceController.Stop returns without
				// waiting for the service to reach Stopped.
				if (sc3 != null)
				{
					if (sc3.Status.Equals(ServiceControllerStatus.Running))
					{
						//Stop命令発行
						sc3.Stop();

					}
					sc3.Close();
				}
			}
			catch
			{
				sc3.Close();
			}
			
			try
			{
				if (sc1 != null)
				{
					if (sc1.Status.Equals(ServiceControllerStatus.Running))
					{
						//Stop命令発行
						sc1.Stop();
					}
					sc1.Close();
				}
			}
			catch
			{
				sc1.Close();
			}
			
			try
			{
				if (sc2 != null)
				{
					if (sc2.Status.Equals(ServiceControllerStatus.Running))
					{
						//Stop命令発行
						sc2.Stop();

					}
					sc2.Close();
				}
			}
			catch
			{
				sc2.Close();
			}
			
			try
			{
				if (sc4 != null)
				{
					if (sc4.Status.Equals(ServiceControllerStatus.Running))
					{
						//Stop命令発行
						sc4.Stop();
					}
					sc4.Close();
				}
			}
			catch
			{
				sc4.Close();
			}

			try
			{
				if (sc5 != null)
				{
					if (sc5.Status.Equals(ServiceControllerStatus.Running))
					{
						//Stop命令発行
						sc5.Stop();
					}
					sc5.Close();
				}
			}
			catch
			{
				sc5.Close();
			}
		}


		//Content保存用のフォルダ作成およびレジストリパス得る
		private void MakeContentFolder()
		{
			//プロファイルファイルによるフォルダの取得パスへの加算
			string strRegData = "";
			// Computes the same paths as CopySampleMusic. strRegData is the Content folder and
			// ContentsAddPath its Sample subfolder; both stay empty if the shell call throws.
			StringBuilder pszPath = new StringBuilder(1024);
			string ContentsAddPath = "";
			
			StringBuilder pszPath2 = new StringBuilder(1024);
			
			//MyDocの取得
			try
			{
				if (OS_Major_Ver > 5)
				{
					SHGetSpecialFolderPath(
						(IntPtr)0,
						pszPath,
						CSIDL_COMMON_MUSIC,
						false);
					
					strRegData=pszPath.ToString();
					strRegData=strRegData + "\\Mcrewserver\\Content";
					ContentsAddPath=strRegData+"\\Sample";

				}
				else
				{
					SHGetSpecialFolderPath(
						(IntPtr)0,
						pszPath,
						CSIDL_COMMON_DOCUMENTS,
						false);
					
					// On older systems the last 9 characters (the length of both "Documents" and
					// "Dokumente") are cut off without checking the name, e.g.
					// "C:\Shared\Documents" becomes "C:\Shared\" and then
					// "C:\Shared\Mcrewserver\Content".
					strRegData=pszPath.ToString();
					
					if (Language.ToUpper() == "DE")
						strRegData=strRegData.Remove(strRegData.Length - ("Dokumente").Length, ("Dokumente").Length);
					else
						strRegData=strRegData.Remove(strRegData.Length - ("DOCUMENTS").Length, ("DOCUMENTS").Length);			
					
					strRegData=strRegData + "Mcrewserver\\Content";
					ContentsAddPath=strRegData+"\\Sample";
				}
			}
			catch 
			{

			}

			try 
			{
				// CreateDirectory also creates the missing Content parent; an empty path throws
				// and is ignored here.
				DirectoryInfo d = new DirectoryInfo(ContentsAddPath);
				if (d.Exists == false)
				//サンプルミュージックが入ってるフォルダが無ければ
				{
					//フォルダを作る
					Directory.CreateDirectory(ContentsAddPath);
				}
				
			}
			catch 
			{
			}

			//レジストリ書き込み
			try 
			{
				// ContentPath is written only when the Content folder exists, so a failed folder
				// creation leaves the registry unchanged.
				DirectoryInfo d = new DirectoryInfo(strRegData);
				if (d.Exists == true)
				{
					RegistryKey rk2 = Registry.LocalMachine.CreateSubKey(GUIDGEN_REG_SUBKEY);
				
					//Contentフォルダ情報のレジストリ書き込み
					rk2.SetValue("ContentPath", strRegData );

					rk2.Close();
				}

			}
			catch
			{
				MessageBox.Show("REG WRITE NG!");
			}
		}

		//サンプルミュージックのコピー
		private void CopySampleMusic()
		{
			//プロファイルファイルによるフォルダの取得パスへの加算
			string strRegData = "";
			// Depends on MakeContentFolder having created the Sample folder; Finish calls the two
			// in that order.
			StringBuilder pszPath = new StringBuilder(1024);
			string ContentsAddPath = "";
			
			StringBuilder pszPath2 = new StringBuilder(1024);

			//MyDocの取得
			try
			{
				if (OS_Major_Ver > 5)
				{
					SHGetSpecialFolderPath(
						(IntPtr)0,
						pszPath,
						CSIDL_COMMON_MUSIC,
						false);
					
					strRegData=pszPath.ToString();
					strRegData=strRegData + "\\Mcrewserver\\Content";
					ContentsAddPath=strRegData+"\\Sample";

				}
				else
				{
					SHGetSpecialFolderPath(
						(IntPtr)0,
						pszPath,
						CSIDL_COMMON_DOCUMENTS,
						false);
					
					strRegData=pszPath.ToString();
					
					if (Language.ToUpper() == "DE")
						strRegData=strRegData.Remove(strRegData.Length - ("Dokumente").Length, ("Dokumente").Length);
					else
						strRegData=strRegData.Remove(strRegData.Length - ("DOCUMENTS").Length, ("DOCUMENTS").Length);			
					
					strRegData=strRegData + "Mcrewserver\\Content";
					ContentsAddPath=strRegData+"\\Sample";
				}

				//フォルダオブジェクトの作成
				DirectoryInfo d = new DirectoryInfo(ContentsAddPath);
				// Shows Error2 and copies nothing when the Sample folder is absent.
				if (d.Exists==false)
				//サンプルミュージックが入ってるフォルダが無ければ
				{
					MessageBox.Show(LocRM.GetString("Error2"),LocRM.GetString("ErrorTitle_2"),MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
					return;//フォルダが無かったら終了
				}			
			}
			catch 
			{
				MessageBox.Show(LocRM.GetString("Error2"),LocRM.GetString("ErrorTitle_2"),MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
				return;//フォルダが無かったら終了
			}

			//サンプルミュージックファイルのコピー
			try 
			{
				// Any language other than FR or DE copies the EN sample set.
				if (Language.ToUpper()=="EN")
					FolderAllCopy(AppPath+"\\INSTMODULE\\SAMPLEMUSIC(EN)", ContentsAddPath);
				else if (Language.ToUpper()=="FR")
					FolderAllCopy(AppPath+"\\INSTMODULE\\SAMPLEMUSIC(FR)", ContentsAddPath);
				else if (Language.ToUpper()=="DE")
					FolderAllCopy(AppPath+"\\INSTMODULE\\SAMPLEMUSIC(DE)", ContentsAddPath);
				else
					FolderAllCopy(AppPath+"\\INSTMODULE\\SAMPLEMUSIC(EN)", ContentsAddPath);
			}
			catch
			{
				// FolderAllCopy catches its own exceptions, so a failed file copy does not reach
				// this handler.
				MessageBox.Show(LocRM.GetString("Error2"),LocRM.GetString("ErrorTitle_2"),MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
			}
		}

		//モジュール登録プロセス 
		private void LaunchModule() 
		{ 
			// One Process object is reused for every step, and StartInfo is overwritten on each
			// pass.
			bool kakunin;
			bool ContinueFlag=true;

			string LaunchProgram;
			string OpFile=null;
			string str2;

			Process p;
			p = new System.Diagnostics.Process();

			InstEventArgs e = new InstEventArgs( null ); 

			// Observ waits for this value to change to THREAD_END or THREAD_NG.
			ThreadAnswer = ThreadFlag.THREAD_RUN; 

			// Runs the parsed steps in file order from index 1 up to ModuleIndex. With no steps
			// parsed the loop never runs and the state goes straight to THREAD_END. A failure sets
			// THREAD_NG and returns, so the state stays THREAD_NG.
			while( ProcessIndex <= ModuleIndex && ModuleIndex > 0 ) 
			{ 
				//存在確認 
				if( !File.Exists( AppPath + InstData[ ProcessIndex ].GetPath() + InstData[ ProcessIndex ].GetExe() ) ) 
				{ 
					// A missing program file stops the run with THREAD_NG before anything is
					// launched for that step.
					ThreadAnswer = ThreadFlag.THREAD_NG; 
					return; 
				} 

				//駆動プログラムファイルの即地名を代入する 
				LaunchProgram = AppPath + InstData[ ProcessIndex ].GetPath() + InstData[ ProcessIndex ].GetExe();


				//オプション付加ファイルが無い場合の処理 
				if( InstData[ ProcessIndex ].GetOpFile() != null ) 
				{ 
					// The option file is resolved relative to the same step folder as the program.
					OpFile = AppPath + InstData[ ProcessIndex ].GetPath() + InstData[ ProcessIndex ].GetOpFile(); 
				} 
				else 
				{ 
					OpFile = null; 
				} 

				try 
				{ 

					//オブザーバスレッド以外は起動できないので起動後にオブザーブ 
					p.StartInfo.FileName = LaunchProgram; 
					// The quoted option file is appended with no separator, so OpSw must end with
					// a space when both are set, e.g. "/s /f1" gives /s /f1"C:\...\a.iss".
					p.StartInfo.Arguments = InstData[ ProcessIndex ].GetOpSw(); 
					
					//オプションファイルにパス付で引渡し 
					if( OpFile != null ) 
						p.StartInfo.Arguments += "\"" + OpFile + "\""; 

					//FixInstallshieldInfomationPath
					str2 = InstData[ ProcessIndex ].GetModule();
					// This step launches nothing: it replaces the setup.ini under Program Files
					// with the Setup.ini beside the step's program, found by swapping
					// PROCESSTERMINATE.EXE for SETUP.INI in the uppercased path. If the target
					// file does not exist, nothing is copied.
					if (str2.ToUpper()== "Setting File Maintenance".ToUpper())
					{
						string Inst_IS12fix_app;
						string setupIniPath;
						Inst_IS12fix_app = GetFixInstallshieldInfoPathApp();
						setupIniPath = LaunchProgram;
						setupIniPath = setupIniPath.ToUpper();
						setupIniPath = setupIniPath.Replace( "ProcessTerminate.exe".ToUpper() , "Setup.ini".ToUpper() );
						
						//書き込み禁止属性をはずしてファイル削除と再コピー
						if (File.Exists(Inst_IS12fix_app))
						{
							File.SetAttributes( Inst_IS12fix_app, FileAttributes.Normal );
							File.Delete(Inst_IS12fix_app);
							File.Copy( setupIniPath, Inst_IS12fix_app );
						}
						ContinueFlag=false;
					}
					
					//Vista以降または2.5インストール済みの場合はスキップする
					if (str2.ToUpper()== "M-crew Maintenance2".ToUpper())
					{
						// Both maintenance steps are skipped when the OS major version is above 5
						// or when McrewVerCheck set F_25INST from InstKey.
						if ((OS_Major_Ver > 5) || (F_25INST == true))
						{
							ContinueFlag=false;
							
						}
					}

					//Vista以降または2.5インストール済みの場合はスキップする
					if (str2.ToUpper()== "M-crew Maintenance3".ToUpper())
					{
						if ((OS_Major_Ver > 5) || (F_25INST == true))
						{
							ContinueFlag=false;
							
						}
					}
				

					//MDAC2.8対応
					if (str2 == "MDAC 2.8")
					{
						kakunin=true;
						kakunin=CheckRegistryForMDAC();
						if (kakunin == false)
						{
							ContinueFlag=false;
						}
					}

					//InstallSheildのOP
					if (str2 == "OpenMG SDK3.4.01")
					{
						string strTempInstl;
						string strOriginInstl;
						strTempInstl=Environment.GetFolderPath(Environment.SpecialFolder.System);
						strTempInstl=strTempInstl.ToUpper();
						// Derives the temp folder from the uppercased system folder, e.g.
						// "C:\WINDOWS\SYSTEM32" gives "C:\WINDOWS\TEMP\install.iss". It then
						// copies the INSTALL.ISS beside the setup program there and passes its
						// quoted path as an argument.
						strTempInstl=strTempInstl.Replace( "SYSTEM32" , "TEMP" );
						strTempInstl +="\\install.iss";
						strOriginInstl=LaunchProgram;
						strOriginInstl=strOriginInstl.ToUpper();
						strOriginInstl=strOriginInstl.Replace( "SETUP.EXE" , "INSTALL.ISS" );

						if (File.Exists(strTempInstl))
						{
							// Clearing attributes first lets Delete remove a read-only copy left
							// from an earlier run.
							File.SetAttributes( strTempInstl, FileAttributes.Normal );
							File.Delete(strTempInstl);
						}
						File.Copy(strOriginInstl,strTempInstl);
						p.StartInfo.Arguments += "\"" + strTempInstl + "\"";
					}


					// Skipped steps only advance the index and reset the flag for the next step;
					// no progress event is raised for them.
					if (ContinueFlag==false)
					{
						//プロセスインクリメントのみ
						ProcessIndex++;
						ContinueFlag=true;
					}
					else
					{
						//モジュール駆動 
						p.Start();

						//最後プロセスは入力意思持ってしまう場合があるので回避する
						if (ProcessIndex >= ModuleIndex)
						{
							// Waits up to 2 seconds for the last program to become idle before the
							// exit polling starts.
							p.WaitForInputIdle(2000);
						}


						//モジュールインスト完了までオブザーブ 
						kakunin=true;
						// Progress text such as "Setup [3/7]" is raised before waiting, using the
						// 1-based step number and the step count.
						e.str = InstData[ ProcessIndex ].GetModule() + " [" + ProcessIndex.ToString() + "/" + ModuleIndex.ToString() + "]"; 
						OnModuleChanged(e); 
						// Polls every 300 ms with no timeout, so a setup program that never exits
						// stalls the run.
						while( kakunin )
						{ 
							System.Threading.Thread.Sleep( 300 ); 
							if( p.HasExited ) 
								kakunin = false; 
						} 

						//終了させる
						if (!p.HasExited)
						{
							p.CloseMainWindow();
						}

						//プロセスインクリメント 
						ProcessIndex++; 

					}


				} 
				catch 
				{ 
					// Any exception in a step stops the run, and ModuleIndex is reset so
					// GetModuleIndex then reports 0.
					ThreadAnswer = ThreadFlag.THREAD_NG; 
					ModuleIndex = 0; 
					return; 
				} 
			} 
			//全部起動したら 
			ThreadAnswer = ThreadFlag.THREAD_END; 
		} 

		//OMG用コンポーネント＆サービスプロバイダ登録 
		private void SetRegistryForOMG() 
		{ 
			//OMG用コンポーネント＆サービスプロバイダ登録 

			try 
			{ 
				RegistryKey rk = Registry.LocalMachine.CreateSubKey( OMG_APPS274_REG_SUBKEY ); 
				rk.SetValue( "ApplicationName", MCREWSERVER_NAME); 
				string strRegData=GetInstallPath(); 
				// ModulePath is the registry install path plus the executable name, so that path
				// must end in a backslash.
				rk.SetValue( "ModulePath", strRegData + MCREWSERVER_FILE_NAME); 
				rk.SetValue( "VendorName", VENDOR_NAME); 
				rk.Close(); 

				/* 2002.7.9 OMG Support */ 
				RegistryKey rkSCM1 = Registry.LocalMachine.CreateSubKey( OMG_CSW01_REG_SUBKEY ); 
				RegistryKey rkSCM2 = Registry.LocalMachine.CreateSubKey( OMG_CSW1121_REG_SUBKEY ); 
				byte[] val0101buff = { 0xD0,0x01,0x01,0x00,0x28,0x9A,0x01,0x00,0xA0,0x03,0x02,0x00 }; 

				// The same byte array goes under both PF subkeys of each pair; the byte contents
				// are written as given.
				rkSCM1.SetValue( "PBR", val0101buff, RegistryValueKind.Binary ); 
				rkSCM2.SetValue( "PBR", val0101buff, RegistryValueKind.Binary ); 

				rkSCM1 = Registry.LocalMachine.CreateSubKey( OMG_CSW02_REG_SUBKEY ); 
				rkSCM2 = Registry.LocalMachine.CreateSubKey( OMG_CSW1122_REG_SUBKEY ); 
				byte[] val0102buff = { 0x80,0xBB,0x00,0x00,0x00,0xFA,0x00,0x00,0x00,0xE8,0x03,0x00 }; 

				rkSCM1.SetValue( "PBR", val0102buff, RegistryValueKind.Binary ); 
				rkSCM2.SetValue( "PBR", val0102buff, RegistryValueKind.Binary ); 

				rkSCM1 = Registry.LocalMachine.CreateSubKey( OMG_CSW03_REG_SUBKEY ); 
				rkSCM2 = Registry.LocalMachine.CreateSubKey( OMG_CSW1123_REG_SUBKEY ); 
				byte[] val100201buff = { 0xA0,0x03,0x02,0x00 }; 

				rkSCM1.SetValue( "PBR", val100201buff, RegistryValueKind.Binary ); 
				rkSCM2.SetValue( "PBR", val100201buff, RegistryValueKind.Binary ); 

				// The 00090010 key is only created; it receives no value.
				rkSCM2 = Registry.LocalMachine.CreateSubKey( OMG_CSW1124_REG_SUBKEY ); 
				rkSCM2 = Registry.LocalMachine.CreateSubKey( OMG_CSW1125_REG_SUBKEY ); 
				byte[] val100202buff = {0x80,0xBB,0x00,0x00,0x00,0xFA,0x00,0x00,0x00,0x77,0x01,0x00,0x00,0xF4,0x01,0x00,0x00,0x71,0x02,0x00,0x00,0xEE,0x02,0x00,0x00,0xE8,0x03,0x00,0x00,0xE2,0x04,0x00}; 

				rkSCM2.SetValue( "PBR", val100202buff, RegistryValueKind.Binary ); 

				rkSCM1.Close(); 
				rkSCM2.Close(); 

				RegistryKey rkCLSID = Registry.LocalMachine.CreateSubKey( OMG_WMA_REG_SUBKEY ); 
				// "" addresses the key's default value.
				rkCLSID.SetValue( "", "OpcWMA" ); 
				rkCLSID.Close(); 

				rkCLSID = Registry.LocalMachine.CreateSubKey( OMG_CLSID3_REG_SUBKEY ); 
				rkCLSID.SetValue( "", "OpcCd3" ); 
				rkCLSID.Close(); 

				rkCLSID = Registry.LocalMachine.CreateSubKey( OMG_CLSID2_REG_SUBKEY ); 
				rkCLSID.SetValue( "", "OpcCd2" ); 
				rkCLSID.Close(); 

				rkCLSID = Registry.LocalMachine.CreateSubKey( OMG_CLSID4_REG_SUBKEY ); 
				rkCLSID.SetValue( "", "OpcMp4" ); 
				rkCLSID.Close(); 
 
				RegistryKey rkRip = Registry.LocalMachine.CreateSubKey( OMG_RIPPADD_REG_SUBKEY ); 
				rkRip.Close(); 

				RegistryKey rkM4a = Registry.LocalMachine.CreateSubKey( OMG_M4AMETA_REG_SUBKEY ); 
				rkM4a.Close(); 

				/* 2002.7.9 OMG Support */ 
				RegistryKey rkRepository = Registry.LocalMachine.CreateSubKey( OMG_REG_SUBKEY ); 
				string strRepository=""; 
				strRepository = (string) rkRepository.GetValue("Repository"); 
				// Repository is written only when the value is absent or empty; an existing value
				// is kept.
				if(strRepository==null || strRepository==""){ 
					string strWinDir = Environment.SystemDirectory; 
					// Keeps the first two characters of the system folder, the drive, e.g.
					// "C:\WINDOWS\system32" gives "C:", then a fixed folder under Program
					// Files\Common Files on that drive.
					strWinDir = strWinDir.Remove(2, strWinDir.Length - 2); 
					rkRepository.SetValue( "Repository", strWinDir + "\\Program Files\\Common Files\\Sony Shared\\OpenMG" ); 
				} 
				rkRepository.Close(); 
				 
				
            } 
			catch 
			{ 
				MessageBox.Show( "REG WRITE NG!" ); 
			} 
		} 

		//McrewServer登録 
		private void SetRegistryForMcrew() 
		{
			//変数宣言
			string ProxyName="";
			// Defaults record "no proxy": port 0, empty name, status 0.
			int iPortNo = 0; 
			int ProxyStatus=0;

			//プロキシセクション 
			try 
			{ 
				// The probe URI only asks the default proxy which proxy it would use for an HTTP
				// request.
				Uri u = new Uri( "http://www.test/" );
				IWebProxy web_proxy = WebRequest.DefaultWebProxy;
				WebProxy myProxy = new WebProxy( web_proxy.GetProxy( u ) );

				if( myProxy == null || web_proxy == null ) 
				{ 
					ProxyStatus = 0; 
					ProxyName = ""; 
					iPortNo = 0; 
				}
				else if (web_proxy.IsBypassed(u))
				{
					// 指定したURLに対してProxyを使用しない設定の場合はプロキシから除外する。 
					ProxyStatus = 0; 
					ProxyName = ""; 
					iPortNo = 0; 
				}
				else
				{
					// A proxy "proxy.local:8080" gives ServerName "proxy.local", PortNo 8080 and
					// UseProxyServer 1.
					ProxyStatus = 1; 
					ProxyName = myProxy.Address.Host; 
					iPortNo   = myProxy.Address.Port;
				}
			} 
			catch 
			{ 
				ProxyStatus = 0; 
				ProxyName = ""; 
				iPortNo = 0; 
			}

			//レジスプロキシセクション書き込み
			try 
			{ 
				RegistryKey rk = Registry.LocalMachine.CreateSubKey( MCREW_REG_SUBKEY_PROXY );
				// The plain and IE-suffixed value pairs receive the same data; a write failure is
				// ignored.
				rk.SetValue( "PortNo", iPortNo ); 
				rk.SetValue( "ServerName", ProxyName );

				rk.SetValue( "PortNoIE", iPortNo ); 
				rk.SetValue( "ServerNameIE", ProxyName ); 
				rk.SetValue( "UseProxyServer", ProxyStatus ); 

				rk.Close(); 
			} 
			catch 
			{ 
			} 
		}

		//MDACのレジストリ確認メソッド
		private bool CheckRegistryForMDAC()
		{
			// Returns true when the step should run. Any failure, including a missing key that
			// leaves rk null, also returns true.
			try
			{
				RegistryKey rk;
				string MDACStrVer="";
				
				//SOFTWARE\Microsoft\DataAccess キーオープンしてキー取得
				rk=Registry.LocalMachine.OpenSubKey(MDAC_REG_SUBKEY);
				MDACStrVer=(string)rk.GetValue(MDAC_REG_VALNAME,"0");
				rk.Close();

				//バージョン文字ドットを削除する
				int DotPoint;
				for ( int j=0 ; j < MDACStrVer.Length ; j++ )
				{
					// Removes every dot so the version reads as one integer, e.g. "2.81.1117.0"
					// becomes "28111170".
					DotPoint=MDACStrVer.IndexOf( "." );
					if (DotPoint==-1)
						break;

					MDACStrVer=MDACStrVer.Remove( DotPoint,1 );
				}
				
				//バージョンを数値に変換
				long MDACNumVer = 0;
				// 28111170 is at least 28010223, so that example returns false and the step is
				// skipped; a non-numeric string throws and returns true.
				MDACNumVer=Convert.ToInt64( MDACStrVer );

				//ヒットしたらインストールしない
				if( MDACNumVer >= 28010223 )
					return false;
				return true;
			}
			catch
			{
				return true;
			}
		}

		//オブザープロシージャ 
		private void Observ() 
		{ 
			// Polls the flag every 300 ms and leaves after handling either end state; if neither
			// state comes, it keeps polling until QuitThread aborts it.
			bool kakunin=true;

			while( kakunin ) 
			{ 
				System.Threading.Thread.Sleep( 300 );
				
				//LaunchModuleからのエラー通知 
				if( ThreadAnswer == ThreadFlag.THREAD_NG ) 
				{ 
					// Resetting to THREAD_STOP before the message box keeps this branch from
					// running again; Error2 is shown after the launcher thread is aborted.
					ThreadAnswer = ThreadFlag.THREAD_STOP; 
					lThread.Abort(); 
					MessageBox.Show( LocRM.GetString("Error2"),LocRM.GetString("ErrorTitle_2"),MessageBoxButtons.OK,MessageBoxIcon.Exclamation); 
					kakunin=false; 
				} 
				//LaunchModuleからの完了通知 
				if( ThreadAnswer == ThreadFlag.THREAD_END) 
				{ 
					lThread.Abort(); 
					ThreadAnswer = ThreadFlag.THREAD_STOP; 
					// Finish runs on this observer thread, so all its file copies and message
					// boxes happen here, not on the UI thread.
					Finish(); 
					kakunin=false; 
				} 
			} 
		} 

		//スレッド破棄用 
		public void QuitThread() 
		{ 
			// Aborts each started thread that is still alive; threads that were never created are
			// skipped.
			if( oThread != null ) 
			{ 
				if( oThread.IsAlive ) 
					oThread.Abort(); 
			} 
			if( lThread != null ) 
			{ 
				if( lThread.IsAlive ) 
					lThread.Abort(); 
			} 
			if( gThread != null ) 
			{ 
				if( gThread.IsAlive ) 
					gThread.Abort(); 
			} 
		} 

		//インストールパスの取得 
		private string GetInstallPath()
		{
			// Returns the InstallPath value, or "" after Error7. Each call also refreshes F_25INST
			// from InstKey, so the constructor's call sets it before LaunchModule reads it.
			string strRegData="";
			string key="";

			try 
			{ 
				// Opened for writing, so this fails without admin rights as well as when the key
				// is missing. Both cases show Error7 and return an empty string.
				RegistryKey rk = Registry.LocalMachine.OpenSubKey(GUIDGEN_REG_SUBKEY,true);
				strRegData = (string)(rk.GetValue(INST_REG_VALNAME)); 
				key = (string)(rk.GetValue(INSTKEY_REG_VALNAME)); 

				//F_25INSTのチェックルーチン
				F_25INST=McrewVerCheck(key);

				rk.Close();
			} 
			catch 
			{ 
				MessageBox.Show( LocRM.GetString("Error7"),LocRM.GetString("ErrorTitle_7"),MessageBoxButtons.OK,MessageBoxIcon.Exclamation); 
			}
			return strRegData;
		}

		//MigrateDB入力用メソッド
		private string GetMigrateDBPath()
		{
			// Reads the moddbpath value, or returns "" after Error7.
			string strRegData="";

			try 
			{ 
				RegistryKey rk = Registry.LocalMachine.OpenSubKey( GUIDGEN_REG_SUBKEY ,true); 
				strRegData = (string) ( rk.GetValue( DB_REG_VALNAME ) ); 
				rk.Close();
			} 
			catch 
			{ 
				MessageBox.Show( LocRM.GetString("Error7"),LocRM.GetString("ErrorTitle_7"),MessageBoxButtons.OK,MessageBoxIcon.Exclamation); 
			}
			return strRegData;
		}


		//ヘルプファイル言語情報の取得メソッド
		private string GetHelpLang()
		{
			// Failures show Error4 and return "", which makes HelpCopy and HtmlCopy return early.
			string strRegData="";

			try 
			{ 
				RegistryKey rk = Registry.LocalMachine.OpenSubKey(GUIDGEN_REG_SUBKEY,true);
				strRegData = (string)(rk.GetValue( HELP_REG_VALNAME )); 
				rk.Close();
			} 
			catch 
			{ 
				MessageBox.Show( LocRM.GetString("Error4"),LocRM.GetString("ErrorTitle_4"),MessageBoxButtons.OK,MessageBoxIcon.Exclamation); 
			}
			return strRegData;
		}

		private void WebRadioInstall()
		{

		}

		//ヘルプファイルのコピーメソッド
		private void HelpCopy()
		{
			// Copies only when a help language, an install path and the server executable are all
			// present.
			string LangCode="";
			string InstPath = "";
			string InstFilePath = "";
		
			LangCode=GetHelpLang();
			if (LangCode == "")
				return;

			InstPath=GetInstallPath();
			if (InstPath == "")
				return;

			if (!File.Exists( InstPath + MCREWSERVER_FILE_NAME ))
				return;

			//ファイル名拡張情報の取得
			int NameExtIndex=0;
			// The index is the position of the exact match, e.g. "FRENCH" gives 1. No match runs
			// past all 11 entries to 11, which the next check rejects.
			foreach( string str in HELP_HTML_FILE_LANG )
			{
				if ( str == LangCode )
					break;
				NameExtIndex++;
			}

			if ( NameExtIndex > HELP_NUM )
				return;

			try
			{
				//ファイルコピー
				InstFilePath=AppPath+"\\INSTMODULE\\HELP\\Mcrewserver"+HELPFILE_EXT[NameExtIndex];
				
				//書き込み禁止属性をはずしてファイルコピー
				if (File.Exists( InstPath + "Mcrewserver.chm" ))
				{
					// The read-only flag is cleared first because File.Copy with overwrite fails
					// on a read-only destination.
					File.SetAttributes( InstPath + "Mcrewserver.chm", FileAttributes.Normal );
				}
				// The language-specific .chm always lands under the single name Mcrewserver.chm.
				File.Copy(InstFilePath , InstPath + "Mcrewserver.chm" , true);
			}
			catch 
			{
			}
		}

		//HTMLファイルのコピーメソッド
		private void HtmlCopy()
		{
			string LangCode="";
			string InstPath = "";
			
			LangCode=GetHelpLang();
			if (LangCode == "")
				return;

			InstPath=GetInstallPath();
			if (InstPath == "")
				return;

			//ファイル名拡張情報の取得
			int NameExtIndex=0;
			foreach( string str in HELP_HTML_FILE_LANG )
			{
				if ( str == LangCode )
					break;
				NameExtIndex++;
			}

			// Same language-index rule as HelpCopy; the matching HTML folder is copied into the
			// HTML folder under the install path.
			if ( NameExtIndex > HELP_NUM )
				return;

			try
			{
				//フォルダコピー
				FolderAllCopy(AppPath+"\\INSTMODULE\\HTML\\" + HTMLFOLDER[NameExtIndex], InstPath + "HTML" );
			}
			catch 
			{
			}
		}


		/// <summary>
		/// Copies recursively, subfolders first and then files, and overwrites existing files. Any
		/// exception stops the copy at that level without a report.
		/// </summary>
		public static void FolderAllCopy( string sourcePath, string destPath )
		{
			try
			{
				//コピー先のディレクトリがなければ作成
				if( Directory.Exists( destPath ) == false )
				{
					Directory.CreateDirectory( destPath );
				}

				//コピー元のディレクトリをコピー
				string[] fileList = Directory.GetDirectories( sourcePath );
				foreach( string file in fileList )

				{
					//Fileパスの加工部分
					string actPath = "";
					if ((file.Length) != 0)
					{
						// The relative part is the path minus sourcePath's length, e.g. source
						// "A\B" and file "A\B\x.mp3" give "\x.mp3". sourcePath must therefore not
						// end in a backslash, or the separator is lost.
						actPath = file.Remove( 0, sourcePath.Length);
					}

					FolderAllCopy ( file, destPath + actPath );
				}

				//コピー元のファイルをコピー
				fileList = Directory.GetFiles( sourcePath );
				foreach( string file in fileList )
				{
					string actPath = "";
					if ((file.Length) != 0)
					{
						actPath = file.Remove( 0, sourcePath.Length );
					}

					if (File.Exists( destPath + actPath ))
					{
						// Clears the read-only flag so the overwriting copy can replace the file.
						File.SetAttributes( destPath + actPath, FileAttributes.Normal );
					}


					File.Copy(file , destPath + actPath , true );
				}
			}
			catch
			{
			}
		}

		//MigrateDBファイルのコピーメソッド
		private void MoveMigrateDB()
		{
			// Copies the database named by moddbpath into DB\McServer.mdb under the install path,
			// then clears the old copy.
			string InstPath ="";
			string MigrFilePath="";

			InstPath=GetInstallPath();
			if (InstPath == "")
				return;

			if (!File.Exists( InstPath + MCREWSERVER_FILE_NAME ))
				return;

			MigrFilePath=GetMigrateDBPath();
			
			if (MigrFilePath == "")
				return;

			if (!File.Exists(MigrFilePath))
				return;

			try
			{
				//ファイルコピー
				File.Copy(MigrFilePath , InstPath + "DB\\McServer.mdb" , true );

				//もしINSTALLがちゃんと機能ししていたら消す
				if (File.Exists( InstPath + "DB\\McServer.mdb" ))
				{
					// The source file and the moddbpath value are removed only after the copied
					// file is confirmed present.
					File.Delete( MigrFilePath );

					RegistryKey rk = Registry.LocalMachine.OpenSubKey( GUIDGEN_REG_SUBKEY ,true); 
					rk.DeleteValue( DB_REG_VALNAME ,false); 
					rk.Close();
				}
			}
			catch 
			{
			}
		}


		// メソッド名：RetImportReg
		// 目的：GUIDGENクラス用のRetImportReg
		// 引数：無し
		// 戻値：無し

		private void RetImportReg() 
		{ 
			// Restores Import from Import_bk. With no backup it does nothing; if Import already
			// exists it only deletes the backup; otherwise it copies every backup value into a new
			// Import key and then deletes the backup.
			try 
			{ 
				RegistryKey rk1; 
				RegistryKey rk2; 
				RegistryKey rk3; 

				rk1 = Registry.LocalMachine.OpenSubKey( IMPORTBK_REG_SUBKEY); 
				if( rk1 == null ) 
				{ 
					return; 
				} 
				rk2 = Registry.LocalMachine.OpenSubKey( IMPORT_REG_SUBKEY,true); 
				rk3 = Registry.LocalMachine.OpenSubKey(GUIDGEN_REG_SUBKEY,true); 
				// An existing Import key wins, and the backup is discarded without copying.
				if( rk2 != null ) 
				{ 
					rk3.DeleteSubKey( IMPORTBK_REG_KEYNAME, false); 
					rk1.Close(); 
					rk2.Close(); 
					if( rk3 != null ) 
					{ 
						rk3.Close(); 
					} 
					return; 
				} 
				int nCnt = 0; 
				nCnt = rk1.ValueCount; 
				string[] arrImp = new string[nCnt]; 
				// Value names come from the backup key; nCnt, read just before, bounds the copy
				// loop.
				arrImp = rk1.GetValueNames(); 
				//接続先Createチェック　 
				if( rk3 == null ) 
				{ 
					return; 
				} 
				// Creates Import under the GUIDGEN key; the null check stops the restore if the
				// key cannot be created.
				if( rk3.CreateSubKey(  IMPORT_REG_KEYNAME ) == null ) 
				{ 
					rk1.Close(); 
					rk2.Close(); 
					rk3.Close(); 
					return; 
				} 
				// Reopened for writing because the earlier open found no Import key.
				rk2 = Registry.LocalMachine.OpenSubKey( IMPORT_REG_SUBKEY,true); 
				for( int i = 0; i < nCnt; i++ ) 
				{ 
					rk2.SetValue( arrImp[i], rk1.GetValue( arrImp[i] ) ); 
				} 
				rk3.DeleteSubKey( IMPORTBK_REG_KEYNAME,false ); 
				rk1.Close(); 
				rk2.Close(); 
				rk3.Close(); 
				return; 
			} 
			catch 
			{ 
				return; 
			} 
		} 

		//Mcrew起動用のレジスト書き込みメソッド 
		private void AutoLinkRegistry() 
		{ 
			// Registers the autolink executable under the machine Run key only when the install
			// path is known and the file exists; failures show Error4.
			string str="";
			string InstPath=""; 

			InstPath=GetInstallPath();
			if (InstPath == "") 
				return; 

			str = InstPath+AUTOLINK_FILE_NAME; 
			if (!File.Exists(str))
				return;							

			try 
			{ 
				RegistryKey rk = Registry.LocalMachine.OpenSubKey( REBOOT_RUN_REG_SUBKEY ,true); 
				rk.SetValue( AUTOLINK_REG_VALNAME, str); 
				rk.Close(); 

			} 
			catch 
			{ 
				MessageBox.Show( LocRM.GetString("Error4"),LocRM.GetString("ErrorTitle_4"),MessageBoxButtons.OK,MessageBoxIcon.Exclamation); 
			} 

		}


		//最終プロセス起動 
		private void Finish() 
		{ 
			// Order matters: CopySampleMusic needs the folder made by MakeContentFolder, and the
			// AUTOLINK Run value written here is removed again if the GUID generator fails to
			// start.
			SetRegistryForOMG();
			HelpCopy();
			MakeContentFolder();
			CopySampleMusic();
			AutoLinkRegistry();

			//GuidGenモジュールの起動 
			try
			{ 
				// The generator is started from AppPath, not the install folder, and gThread
				// watches it for completion.
				GuidGenProcess = new System.Diagnostics.Process();
				GuidGenProcess.StartInfo.FileName = AppPath + GUIDGEN_FILE_NAME;
				GuidGenProcess.Start(); 

				//ガイド生成スレッド開始 
				gThread = new System.Threading.Thread(new ThreadStart(GUIDObserv)); 
				gThread.Start(); 
			} 
			catch 
			{ 
				// When the generator cannot be started, Error3 is shown and the AUTOLINK Run value
				// written by AutoLinkRegistry is deleted.
				MessageBox.Show( LocRM.GetString("Error3"),LocRM.GetString("ErrorTitle_3"),MessageBoxButtons.OK,MessageBoxIcon.Exclamation); 
				//ランチャー起動用のレジストリを削除、再起動準備 
				RegistryKey rk = Registry.LocalMachine.OpenSubKey( REBOOT_RUN_REG_SUBKEY ,true); 
				rk.DeleteValue( AUTOLINK_REG_VALNAME ,false); 
				rk.Close();
			} 
		}

		private void ServiceInstallObserv()
		{
		}


		//ガイド生成終了監視スレッド 
		private void GUIDObserv() 
		{ 
			// Polls every 100 ms for up to about 20 seconds. Elapsed time is truncated to whole
			// seconds, so 20.9 s still counts as 20 and the loop only stops once 21 s have passed.
			DateTime loc=DateTime.Now;
			TimeSpan t2;
			long ln;

			while(!GuidGenProcess.HasExited) 
			{ 
				System.Threading.Thread.Sleep( 100 );

				t2=DateTime.Now-loc;
				ln=(long)(t2.TotalSeconds);
				//時間制限越えるとWhileループ抜ける
				if (ln>20)
				{
					break;
				}
			} 

			if(!GuidGenProcess.HasExited) //終了していないならば 
			{ 
				// On timeout the generator is asked to close its main window, Error5 is shown, and
				// no "Finish" event is raised.
				GuidGenProcess.CloseMainWindow(); 
				MessageBox.Show( LocRM.GetString("Error5"),LocRM.GetString("ErrorTitle_5"),MessageBoxButtons.OK,MessageBoxIcon.Exclamation); 
				return; 
			} 

			InstEventArgs e = new InstEventArgs( null ); 
			e.str="Finish"; 
			OnModuleChanged(e); 
		} 

		//デリゲート用イベントハンドラー 
		protected virtual void OnModuleChanged( InstEventArgs e ) 
		{ 
			// Does nothing without subscribers; handlers run on whichever worker thread raised the
			// event.
			if (ModuleChangeEvent != null) 
			{ 
				ModuleChangeEvent( this, e ); 
			} 
		} 

		//インスト呼出しプロセス数を取得 
		public int GetModuleIndex() 
		{ 
			// Read by callers while the LaunchModule thread may be changing it.
			return ModuleIndex; 
		} 

		//現在の呼出プロセスインデックスを取得 
		public int GetNowProcessIndex() 
		{ 
			// Starts at 1 and ends at ModuleIndex+1 once every step has run or been skipped.
			return ProcessIndex; 
		} 

		//Inst_IS12fix_appのパスを作る
		public string GetFixInstallshieldInfoPathApp()
		{
			string strRegData="";
			StringBuilder pszPath = new StringBuilder(1024);

			SHGetSpecialFolderPath(
				(IntPtr)0,
				pszPath,
				CSIDL_PROGRAM_FILES,
				false);
			
			// The fixed relative path starts with a backslash, so it is appended directly to the
			// Program Files folder.
			strRegData=pszPath.ToString();
			strRegData=strRegData+INST_IS12FIX_PATH;
			return strRegData;

		}

		//Inst_IS12fix_appのパスを作る
		//WLAN
		public string GetFixInstallshieldInfoPathAppWLAN()
		{
			string strRegData="";
			StringBuilder pszPath = new StringBuilder(1024);

			SHGetSpecialFolderPath(
				(IntPtr)0,
				pszPath,
				CSIDL_PROGRAM_FILES,
				false);
			
			strRegData=pszPath.ToString();
			// Same as GetFixInstallshieldInfoPathApp but with the second fixed relative path.
			strRegData=strRegData+INST_IS12FIX_PATH_WLAN;
			return strRegData;

		}

		//evalメモ:レジストリはEVALの場合、キー値が存在しません。
		//sampleメモ:sampleのキー値が存在しないのかはわからない。
		private bool McrewVerCheck(string key)
		{
			try
			{
				// Null or empty InstKey returns false. Only an exact match with the fixed string,
				// ignoring case, returns true; the result becomes F_25INST.
				if (key==null || key == "")
				{
					return false;
				}
				else if (key.ToUpper() == ("L,bsdv!Rdswds!Wds/3/4/1/1").ToUpper() )
				{
					return true;
				}

				return false;
			}
			catch
			{
				return false;
			}
		}
	}
} 
