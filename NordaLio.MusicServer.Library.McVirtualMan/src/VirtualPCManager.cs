/*
 * Manages the life of the virtual PC library. Init points a DataItemSet at a Jet OLE DB database.
 * AppliGS, AppliOmg and AppliCDDB then start the media manager, the OpenMG manager and CDDB.
 * GetObject builds the music library, PCCD, server control and web radio wrappers on top of these
 * shared instances, so it depends on the earlier calls. Most methods reset Error on entry and
 * record failures there for GetLastError. Exit shuts the pieces down in a fixed order.
 */
using System;
using McOmgWrapperLib;
using MCGSWRAPPERLib;
using System.IO;
using System.Data.OleDb;
using System.Runtime.InteropServices;
using NordaLio.MusicServer.Library.McDatabase;


namespace NordaLio.MusicServer.Library.McVirtualMan
{
	/// <summary>
	///		仮想PCライブラリマネージャ<br/>
	///		仮想PCライブラリの管理を行うクラスです。
	///		このクラスでインスタンスを生成し以下の作業を行ってください。<br/>
	///		●アプリケーションの起動（ GS による楽曲フォルダ監視とご利用になる認証方式に合わせて、今回は OpenMG の起動が必要です）<br/>
	///		●CDDB の起動（ CDDB を利用する場合のみ）<br/>
	///		●仮想オーディオ、仮想 PCCD の生成<br/>
	///		アプリケーションを終了する際には<br/>
	///		●仮想オーディオ、仮想 PCCD の破棄<br/>
	///		●CDDB の終了（ CDDB を起動した場合のみ）<br/>
	///		●OpenMG の終了<br/>
	///		●GS の終了<br/>
	///		を行ってください。
	///		なお OpenMG の起動は、アプリケーションの起動直後、 OpenMG の終了はプロセスを終了する直前に行ってください。<br/>
	///		これは OpenMG のセキュリティシステムの関係上必要になります。
	/// </summary>
	public class VirtualPCManager
	{
		/// <summary>
		/// These strings are static, so SetDefaultTitle and SetErrorMessage change them for every
		/// instance.
		/// </summary>
		public static string NOTITLE = "No Title";
		public static string UNKNOWN = "Unknown";
		public static string WMF_ERROR = "Windows Media Format module error.";

		public static string APPLICATION_EXIT = "Close Application.";

		OmwManager			OmwMan;
		VirtualMusicLibrary	VMusicLib;
		VirtualPCCD			VPCCD;
		VirtualWebRadio		VWebRadio;
		VirtualServerControl VServer;
		MediaManager		MediaMan;

		CDDBInfo			Cddb;
		OleDbConnection		DbConnection;
		DataItemSet			ItemSet;
		/// <summary>
		/// Holds the result of the last call that sets it. SetDefaultTitle and SetErrorMessage
		/// leave it unchanged.
		/// </summary>
		ErrorCode			Error;

		/// <summary>
		///		仮想PCライブラリマネージャのコンストラクタ
		/// </summary>
		public VirtualPCManager()
		{
		}

		/// <summary>
		///		パスを指定して、仮想PCライブラリの管理用ファイルを準備する
		/// </summary>
		/// <param name="dbPath">レジストリファイルのパス</param>
		public bool Init(string dbPath)
		{
			Error = ErrorCode.NoError;
			// When the database file is missing, a sibling file with ".mod" appended is renamed
			// into place. For example, a missing "lib.mdb" is restored from "lib.mdb.mod". If
			// neither file exists, Init reports FileNoExist.
			if (!File.Exists(dbPath))
			{
				string tempPath = dbPath + ".mod";
				if (File.Exists(tempPath))
					File.Move(tempPath, dbPath);
				else
				{
					Error = ErrorCode.FileNoExist;
					return false;
				}
			}
			FileAttributes attrib = File.GetAttributes(dbPath);
			if ((attrib & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
			{
				// Only the ReadOnly bit is cleared; the file's other attributes are kept.
				attrib = attrib & (~FileAttributes.ReadOnly);
				File.SetAttributes(dbPath, attrib);
			}
			string strConnect = "Provider=Microsoft.JET.OLEDB.4.0;data source=" + dbPath;
			bool ret = true;
			try
			{
				// The connection object is built here but not opened; the DataItemSet is given it
				// for later use.
				DbConnection = new System.Data.OleDb.OleDbConnection(strConnect);
				this.ItemSet = new DataItemSet();
				this.ItemSet.Connection = DbConnection;
			}
			catch (Exception)
			{
				Error = ErrorCode.DatabaseError;
				ret = false;
			}
			return ret;
		}

		/// <summary>
		///		GS を起動する
		/// </summary>		
		public bool AppliGS()
		{
			bool ret = true;
			Error = ErrorCode.NoError;
			try
			{
				MediaMan = new MediaManagerClass();
				MediaMan.Init();
			}
			catch (COMException)
			{
				ret = false;
				Error = ErrorCode.GenericError;
			}
			return ret;
		}

		/// <summary>
		///		OpenMGプラグインを初期化し、OpenMGを起動する
		/// </summary>
		/// <param name="appId">NetMDに登録したアプリケーションID（登録が無い場合は-1）</param>
		public bool AppliOmg(int appId)
		{
			bool ret = true;
			Error = ErrorCode.NoError;
			// OmwMan is created outside the try block, so it stays set even when InitOmg throws.
			this.OmwMan = new OmwManagerClass();
			try
			{
				OmwMan.InitOmg(appId);
			}
			catch (Exception)
			{
				ret = false;
				Error = ErrorCode.OpenMGError;
			}
			return ret;
		}
		/// <summary>
		///		OpenMGプラグインを初期化し、OpenMGを起動せずにOpenMGを利用する
		/// </summary>
		public bool AppliOmgNoPlugin()
		{
			bool ret = true;
			Error = ErrorCode.NoError;
			// Creates the manager without calling InitOmg, and always returns true.
			this.OmwMan = new OmwManagerClass();
			return ret;
		}

		/// <summary>
		///		CDDB の環境を構築する
		/// </summary>
		/// <param name="param">CDDBの起動パラメータ</param>
		public bool AppliCDDB(CDDBParam param, int handle)
		{
			bool ret = true;
			Error = ErrorCode.NoError;

			// A null or empty host becomes "" with port 0. param is a struct copy, so the caller's
			// value is not changed.
			if ((param.ProxyHost == null) || (param.ProxyHost.Equals("")))
			{
				param.ProxyHost = "";
				param.ProxyPort = 0;
			}

			// There are three cases. With no CDDBInfo yet, one is created from handle and CDDBPath
			// and initialized with true. With one that is not initialized, it is initialized with
			// true. With one already initialized, it is initialized again with false, and handle
			// and CDDBPath are not used. On success the instance is passed to any existing library
			// and PCCD.
			if (Cddb == null)
			{
				Cddb = new CDDBInfo(handle, param.CDDBPath);
				ret = Cddb.InitControl(param.CachePath, param.ProxyHost, param.ProxyPort,
					param.UserName, param.UserPassword, true);
				if (ret)
				{
					if (VPCCD != null)
						VPCCD.CDDB = Cddb;
					if (VMusicLib != null)
						VMusicLib.CDDB = Cddb;
				}
			}
			else if (!Cddb.IsInitialize())
			{
				ret = Cddb.InitControl(param.CachePath, param.ProxyHost, param.ProxyPort,
					param.UserName, param.UserPassword, true);
				if (ret)
				{
					if (VPCCD != null)
						VPCCD.CDDB = Cddb;
					if (VMusicLib != null)
						VMusicLib.CDDB = Cddb;
				}
			}
			else
			{
				ret = Cddb.InitControl(param.CachePath, param.ProxyHost, param.ProxyPort,
					param.UserName, param.UserPassword, false);
				if (ret)
				{
					if (VPCCD != null)
						VPCCD.CDDB = Cddb;
					if (VMusicLib != null)
						VMusicLib.CDDB = Cddb;
				}
			}

			// The web radio proxy is updated whatever the CDDB result.
			if (VWebRadio != null)
			{
				ProxyParam proxyParam = new ProxyParam(param.ProxyHost, param.ProxyPort);
				VWebRadio.WebProxyServer = proxyParam;
			}

			if (!ret)
				Error = ErrorCode.CDDBError;
			return ret;
		}

		/// <summary>
		///		CDDB キャッシュを消去する
		/// </summary>
		public bool CDDBCacheClear()
		{
			bool ret = false;
			Error = ErrorCode.NoError;

			// With no CDDB started, this returns false and records CDDBError.
			if (Cddb != null)
				ret = Cddb.SetCacheFlash();
			if (!ret)
				Error = ErrorCode.CDDBError;
			return ret;
		}

		/// <summary>
		///		起動したアプリケーション(OpenMGを含む)を終了する<br/>
		///		リソースの破棄を行うため、本処理後の close() は不要です。
		/// </summary>
		public bool Exit()
		{
			bool ret = true;
			Error = ErrorCode.NoError;
			try
			{
				// Shutdown runs in this order: server control, library, PCCD, media manager, then
				// OmwMan. An exception skips the remaining steps and records Failed.
				if (VServer != null)
				{
					VServer.Exist();
				}
				// リソースの破棄
				if (VMusicLib != null)
				{
					VMusicLib.Exit();
				}
				if (VPCCD != null)
				{
					VPCCD.Exit();
				}
				if (this.MediaMan != null)
				{
					this.MediaMan.Exit();
					MediaMan = null;
				}
				if (this.OmwMan != null)
				{
					// The COM object is released only when OmwMan is a runtime-callable wrapper.
					if (Marshal.IsComObject(OmwMan)) Marshal.ReleaseComObject(OmwMan);
					OmwMan = null;
				}
			}
			catch (Exception)
			{
				ret = false;
				Error = ErrorCode.Failed;
			}
			return ret;
		}

		/// <summary>
		///		指定したオブジェクトのインスタンスを作成する
		/// </summary>
		/// <param name="objectType">インスタンスを作成するオブジェクト<br/>
		///		・MusicLibrary（仮想オーディオトラック）発生時にはライブラリやPCCD関連のインスタンスを準備する<br/>
		///		・PCCD（仮想PCCD）発生時には、オーサリング要求を発生させるときにインスタンスを準備する<br/>
		///		・ServerControl音楽サーバ管理関連インスタンスを作成する
		///		・WebRadio（Webラジオ）Webラジオ用音楽オブジェクト関連のインスタンスを作成する</param>
		/// <returns>作成したインスタンスをobject型で返す</returns>
		public object GetObject(ObjectType objectType)
		{
			object ret = null;
			Error = ErrorCode.NoError;
			try
			{
				switch (objectType)
				{
				case ObjectType.MusicLibrary :
					// A music library needs both OmwMan (from AppliOmg or AppliOmgNoPlugin) and
					// MediaMan (from AppliGS). It is built once and reused, and any CDDB started
					// earlier is attached.
					if (this.OmwMan == null)
					{
						Error = ErrorCode.Failed;
						return ret;
					}
					if (this.MediaMan == null)
					{
						Error = ErrorCode.Failed;
						return ret;
					}
					if (VMusicLib == null)
						VMusicLib = new VirtualMusicLibrary(ItemSet, OmwMan, MediaMan);
					if (Cddb != null)
						VMusicLib.CDDB = Cddb;
					ret = VMusicLib;
					break;
				case ObjectType.PCCD :
					OmwPCCD omwPCCD;
					// Unlike MusicLibrary, this returns null without recording an error.
					// GetPcObject runs on every request, but its result is used only when VPCCD is
					// first built.
					if (this.OmwMan == null)
						return ret;
					omwPCCD = null;
					omwPCCD = (OmwPCCD)this.OmwMan.GetPcObject((int)INTERFACE_ID.ID_PCCD);

					if (VPCCD == null)
						VPCCD = new VirtualPCCD(omwPCCD);
					if (Cddb != null)
						VPCCD.CDDB = Cddb;
					ret = VPCCD;
					break;
				case ObjectType.ServerControl :
					// Without AppliGS having run, this returns null with no error recorded.
					if (this.MediaMan == null)
						return ret;
					if (VServer == null)
						VServer = new VirtualServerControl(ItemSet, MediaMan);
					ret = VServer;
					break;
				case ObjectType.WebRadio :
					// Every WebRadio request builds a new instance and replaces VWebRadio.
					// AppliCDDB and ProxySettingChangedOn act on the latest one.
					VWebRadio = new VirtualWebRadio(this.ItemSet);
					ret = VWebRadio;
					break;
				}
			}
			catch (Exception)
			{
				Error = ErrorCode.Failed;
			}
			return ret;
		}

		/// <summary>
		///		最後に起こったエラーの種類を返す
		/// </summary>
		public ErrorCode GetLastError()
		{
			ErrorCode ret = Error;
			// OpenMGError and GenericError are reported as Failed. For example, a failed AppliGS
			// stores GenericError, but this returns Failed.
			if ((Error == ErrorCode.OpenMGError) || (Error == ErrorCode.GenericError))
				ret = ErrorCode.Failed;
			return ret;
		}

		/// <summary>
		///		楽曲情報に無いデータを登録する
		/// </summary>
		/// <param name="notitle">${NO_TITLE}</param>
		/// <param name="unknown">${UNKNOWN}</param>
		public void SetDefaultTitle(string notitle, string unknown)
		{
			NOTITLE = notitle;
			UNKNOWN = unknown;
			// Only the unknown text is passed on, in all three fields of SetMissingData. The media
			// manager is updated only if AppliGS has run.
			if (MediaMan != null)
				this.MediaMan.SetMissingData(UNKNOWN, UNKNOWN, UNKNOWN);
		}

		/// <summary>
		///		メッセージを登録する
		/// </summary>
		/// <param name="wmf_error">${WMF_ERROR}</param>
		/// <param name="application_exit">${APPLICATION_EXIT}</param>
		public void SetErrorMessage(string wmf_error, string application_exit)
		{
			WMF_ERROR = wmf_error;
			APPLICATION_EXIT = application_exit;
		}

		/// <summary>
		///		ダイアログ表示設定
		/// </summary>
		public void ProxySettingChangedOn()
		{
			// Needs a web radio from GetObject first; while VWebRadio is null this throws
			// NullReferenceException.
			VWebRadio.ProxySettingChangedF = true;
		}
	}
}
