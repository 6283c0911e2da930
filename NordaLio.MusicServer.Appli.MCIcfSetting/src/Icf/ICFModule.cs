/*
 * Registers network port rules for ten fixed services through the IIcfManager COM wrapper, records
 * the chosen ports in machine-wide registry values, and stops and starts the server reached
 * through VirtualPCManager. A session starts with Init or InitforInstall: either one creates
 * ICFManager, resets the port table, adds or reuses rules, fills PortNo, and then calls SetVserver
 * to obtain the server handle. Callers can then read ports and service names by index and open,
 * delete or check rules through thin pass-through methods. The session ends with PreFinish or
 * Finish, which end the manager session, write or delete the registry port values, optionally
 * restart the server, and exit PCMan. MessageDialog is shared by every error path, so only the
 * first error in an instance's lifetime shows a dialog.
 */
using System;
using System.Text;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using NordaLio.MusicServer.Library.McVirtualMan;
using NordaLio.MusicServer.Appli.MCIcfSetting.Screen;
using Message = NordaLio.MusicServer.Appli.MCIcfSetting.Screen.Message;

namespace NordaLio.MusicServer.Appli.MCIcfSetting.Icf
{
    /// <summary>
    /// Every method that calls ICFManager needs Init or InitforInstall to have run first, because
    /// only those two create it. PortServiceName, PortServiceProtocol, PortCandidate and PortNo are
    /// parallel arrays indexed by the same service index.
    /// </summary>
    public class ICFModule
    {
        /// <summary>
        /// Machine-wide Run key; ReadRegLaunchStatus reads its AUTOLINK value and DeleteRunRegData
        /// removes it.
        /// </summary>
        private const string RUN_REG_SUBKEY = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Run";
        private const string REG_VALNAME_AUTOLINK = "AUTOLINK";

        /// <summary>
        /// レジストリ：McSV Vista
        /// </summary>
        private const string REG_SUBKEY = @"SOFTWARE\Sony Corporation\Mcrew Music Server";
        private const string REG_VALNAME = "InstallPath";

        /// <summary>
        /// レジストリ：Service
        /// </summary>
        private const string REG_SUBKEY_SERVICE = @"Service";

        /// <summary>
        /// SetVserver looks for this file under AppPath plus "DB\"; if it is missing, no server
        /// handle is created and the method returns false.
        /// </summary>
        private const string DB_FILE_NAME = @"McServer.mdb";

        // Windows系
        private const string REG_WINSUBKEY =
            @"SOFTWARE\Microsoft\Windows\CurrentVersion\Run";        

        //サブキー名
        private const string REG_SUBKEY_HTTP =
            @"SOFTWARE\Sony Corporation\Mcrew Music Server\HTTP";

        /// <summary>
        /// The UPnP subkey stores the SOAP service port under REG_VALNAME1, the same value name the
        /// HTTP subkey uses for the HTTP port.
        /// </summary>
        private const string REG_SUBKEY_UPNP =
            @"SOFTWARE\Sony Corporation\Mcrew Music Server\UPnP";

        // インストールフォルダ
        private const string INST_REG_VALNAME = "InstallPath";

        //HTML
        private const string HTMLName = @"HTML\top_01.html";

        //レジストリのエントリー名
        private const string REG_VALNAME0 = "$cx-port";
        /// <summary>
        /// WriteRegData stores the HTTP port under $port-fixed and the HTTPS port under
        /// $sslport-fixed in the HTTP subkey, both as strings. ReadRegPortData reads $port and
        /// $sslport from that subkey.
        /// </summary>
        private const string REG_VALNAME1 = "$port-fixed";
		/// <summary>
		/// REG_VALNAME2 to REG_VALNAME4 and REG_VALNAME0 live directly under REG_SUBKEY. They hold
		/// the ports of service indices 6, 7, 8 and 9 and are written as DWORD integers.
		/// </summary>
		private const string REG_VALNAME2 = "$port-fixed(HTTP)";
		private const string REG_VALNAME3 = "$port-fixed(UPnP)";
		private const string REG_VALNAME4 = "$port-fixed(SENA)";
        private const string REG_VALNAME5 = "$port-soap";
        private const string REG_VALNAME6 = "$port";
        private const string REG_VALNAME7 = "startup-status";
		private const string REG_VALNAME8 = "$sslport";
		private const string REG_VALNAME9 = "$sslport-fixed";

        //最大NICボード数
        private const int MAX_NIC_NUM = 5;

		//プロトコルルール (TCP,UDP以中のプロトコルを使用する場合)
		private const int NAT_PROTOCOL_TCP = 6; // TCP                    03
		/// <summary>
		/// These are the standard IP protocol numbers for TCP (6) and UDP (17). They are passed to
		/// the manager as the protocol of each rule.
		/// </summary>
		private const int NAT_PROTOCOL_UDP = 17; // UDP                   04

        //ポート空きチェック 返り値 (とりあえず使わない)
        private const int PORT_CHECK_ERROR = 0; // エラー
        private const int PORT_CHECK_NOERROR = 1; // エラー無し
        private const int PORT_NOUSED = 2; // 未使用
        private const int PORT_ALREADY_USED_OTHERS = 3; // アプリが既に使用（他）
        private const int PORT_ALREADY_USED_SAME = 4; // アプリが既に使用（自分）

        //ポート開放  返り値 (とりあえず使わない)
        private const int PORT_OPEN_FAIL = 5; // 失敗
        /// <summary>
        /// OpenPort and OpenPort2 compare the result of the manager's Open and Open2 calls against
        /// this value.
        /// </summary>
        private const int PORT_OPEN_SUCCESS = 6; // 成功

        /// <summary>
        /// Supplies every dialog string through keys such as Error2 and Error3_1.
        /// ResourceManager.GetString returns null for a key it cannot find.
        /// </summary>
        private System.Resources.ResourceManager LocRM;                 //言語化ファイル

        //メッセージ
        Message MessageDialog;

        /// <summary>
        /// Host name passed to the manager's Add, Delete and Open calls. It is set by Init or
        /// InitforInstall.
        /// </summary>
        private String PCname;

        /// <summary>
        /// Created lazily by SetVserver. PreFinish and Finish set it back to null only after Exit
        /// succeeds.
        /// </summary>
        private VirtualPCManager PCMan;
        /// <summary>
        /// Stays null until PCMan.AppliGS succeeds and GetObject returns the server control. While
        /// it is null, StartVServer and StopVServer return false.
        /// </summary>
        private VirtualServerControl VServer;
        /// <summary>
        /// Created only by Init and InitforInstall. The Check, Delete and Open pass-throughs use it
        /// without a null check.
        /// </summary>
        private McIcfWrapperLib.IIcfManager ICFManager;

        /// <summary>
        /// Install folder that SetVserver uses as a prefix for the DB path. Whenever the fallback
        /// is used, it ends with a backslash.
        /// </summary>
        private string AppPath;

        /// <summary>
        /// Also exposed through ACT_APPLY. Finish restarts the server only when this is true; the
        /// constructor sets it to false.
        /// </summary>
        public bool actapply;

        #region enum定義
        /// <summary>
        /// Of these codes, only TRUE (0) is used, as InitforInstall's success result.
        /// </summary>
        public enum ReturnStatus
        {
            TRUE = 0,
            FALSE = 1,
            EXCEPT = 2,
        };//返却値列挙型
        #endregion

        #region 変数

        /// <summary>
        /// Row i lists candidate ports for service index i, and InitforInstall takes column 0. For
        /// example, index 3 uses PortCandidate[3,0] = 50000 over TCP, and index 0 uses 1900 over
        /// UDP. PortNo below holds the port actually in effect for each index, with -1 meaning
        /// unknown or failed. PortServiceName entries may be replaced by the name the manager
        /// already has for a rule.
        /// </summary>
        private int[,] PortCandidate =
    {
	    {1900,1900,1900,1900,1900,1900,1900,1900,1900,1900},
		{3536,3536,3536,3536,3536,3536,3536,3536,3536,3536},
		{3536,3536,3536,3536,3536,3536,3536,3536,3536,3536},
		{50000,51000,52000,53000,54000,55000,56000,57000,58000,59000},
		{50100,51100,52100,53100,54100,55100,56100,57100,58100,59100},
		{50200,51200,52200,53200,54200,55200,56200,57200,58200,59200},
		{50300,51300,52300,53300,54300,55300,56300,57300,58300,59300},
		{50400,51400,52400,53400,54400,55400,56400,57400,58400,59400},
		{50500,51500,52500,53500,54500,55500,56500,57500,58500,59500},
		{50600,51600,52600,53600,54600,55600,56600,57600,58600,59600}
    }; // 候補ポート

        // McSearcher
        private int[] PortNo = new int[10];              // ポート番号

        // McSearcher
        private string[] PortServiceName = new string[] { // サービス名称
            "[Mcrew Music Server]SSDP [Multicast]",
            "[Mcrew Music Server]VNAC Server[TCP]",
            "[Mcrew Music Server]VNAC Server[UDP]",
            "[Mcrew Music Server]HTTP Server[HTTP]",
            "[Mcrew Music Server]HTTP Server[HTTPS]",
            "[Mcrew Music Server]UPnP Server[SOAP]",
            "[Mcrew Webradio Server]HTTP Server[HTTP]",
            "[Mcrew Webradio Server]UPnP Server[SOAP]",
            "[Mcrew Webradio Server]EVENT[TCP]",
            "[Mcrew Webradio Server]SPECIFIC[TCP]"
        };

        // McSearcher
        private byte[] PortServiceProtocol = new byte[] { // プロトコル
            (byte)NAT_PROTOCOL_UDP// SSDP[UDP]
	            ,(byte)NAT_PROTOCOL_TCP
	            ,(byte)NAT_PROTOCOL_UDP
	            ,(byte)NAT_PROTOCOL_TCP
	            ,(byte)NAT_PROTOCOL_TCP
	            ,(byte)NAT_PROTOCOL_TCP
	            ,(byte)NAT_PROTOCOL_TCP
	            ,(byte)NAT_PROTOCOL_TCP
	            ,(byte)NAT_PROTOCOL_TCP
	            ,(byte)NAT_PROTOCOL_TCP
        };
        #endregion

        #region メソッド

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
		public ICFModule()
        {
            // Loads strings from the resource set named MCIcfSetting.Resource.Strings in the
            // executing assembly.
            LocRM = new System.Resources.ResourceManager("MCIcfSetting.Resource.Strings", System.Reflection.Assembly.GetExecutingAssembly());
            //アクセプト・リジェクトチェック
            actapply = false;
        }
        #endregion

        #region パブリックメソッド

        /// <summary>
        /// Builds the server handle in three steps: ensure PCMan exists, initialise it with the DB
        /// path, then fetch the server control object. It returns true only when VServer ends up
        /// non-null. On each failure it shows an error dialog, but only if no dialog was shown
        /// before.
        /// </summary>
        public Boolean SetVserver()
        {
            // PCMan is created once and reused by later calls.
            if (PCMan == null)
            {
                PCMan = new VirtualPCManager();
            }

            if (PCMan == null)
            {
                if (MessageDialog == null)
                {
                    string[] MessString = new string[10];
                    MessString[0] = LocRM.GetString("Error3_1");
                    MessString[1] = LocRM.GetString("Error3_2");

                    //画面表示
                    MessageDialog = new Message(MessString, this.LocRM);
                    MessageDialog.ShowDialog();
                }
                return false;
            }

            Boolean Succcess = false;
            // The handle is built only when VServer is null. If VServer is already set, Succcess
            // stays false, the block below is skipped, and the final null check still returns
            // true.
            if ((PCMan != null) && (VServer == null))
            {
                // The DB path is formed by plain concatenation, so it relies on AppPath ending in
                // a separator. With the fallback "<startup folder>\", the result is "<startup
                // folder>\DB\McServer.mdb".
                AppPath = GetInstallPath();
                string PathName;
                PathName = AppPath + @"DB\" + DB_FILE_NAME;
                if (!File.Exists(PathName))
                {
                    if (MessageDialog == null)
                    {
                        string[] MessString = new string[10];
                        MessString[0] = LocRM.GetString("Error3_1");
                        MessString[1] = LocRM.GetString("Error3_2");

                        //画面表示
                        MessageDialog = new Message(MessString, this.LocRM);
                        MessageDialog.ShowDialog();
                    }
                    return false;
                }
                // Init must receive the DB path before AppliGS. GetObject is reached only when
                // AppliGS returns true.
                PCMan.Init(PathName);
                Succcess = PCMan.AppliGS();
            }

            if (Succcess == true)
            {
                // The returned object is cast directly. An exception from the cast is not caught
                // in this method; Init and InitforInstall catch it in their own handlers.
                VServer = (VirtualServerControl)PCMan.GetObject(ObjectType.ServerControl);
            }

            if (VServer == null)
            {
                if (MessageDialog == null)
                {
                    string[] MessString = new string[10];
                    MessString[0] = LocRM.GetString("Error3_1");
                    MessString[1] = LocRM.GetString("Error3_2");

                    //画面表示
                    MessageDialog = new Message(MessString, this.LocRM);
                    MessageDialog.ShowDialog();
                }
                return false;
            }
            return true;

        }

        /// <summary>
        /// Starting is idempotent: if the server is already running, this returns true without
        /// calling StartServer. It returns false when SetVserver has not produced a handle.
        /// </summary>
        public Boolean StartVServer()
        {
            if (VServer == null)
            {
                return false;
            }

            if (VServer.IsRunningServer() == true)
            {
                return true;
            }
            return this.VServer.StartServer();
        }

        /// <summary>
        /// Stopping is idempotent: if the server is not running, this returns true without calling
        /// StopServer.
        /// </summary>
        public Boolean StopVServer()
        {
            if (VServer == null)
            {
                return false;
            }

            if (VServer.IsRunningServer() == false)
            {
                return true;
            }
            return this.VServer.StopServer();
        }

        /// <summary>
        /// Returns the InstallPath registry value as stored. If the value is missing or the key
        /// cannot be opened, it returns the application's startup folder followed by a backslash.
        /// </summary>
        public string GetInstallPath()
        {
            try
            {
                string installPath = null;
                // CreateSubKey creates the key if it does not exist and opens it for writing. If
                // that fails, for example without rights to HKLM, the exception is handled by the
                // catch below.
                RegistryKey regKeyKey
                    = Registry.LocalMachine.CreateSubKey(REG_SUBKEY);
                installPath = (string)regKeyKey.GetValue(INST_REG_VALNAME);
                if (regKeyKey != null)
                {
                    regKeyKey.Close();
                }

                if (installPath == null)
                {
                    return Application.StartupPath + "\\";
                }

                return installPath;
            }
            catch
            {
                return Application.StartupPath + "\\";
            }
        }

        /// <summary>
        /// [機　能]アプリの初期化処理
        /// [解　説]
        /// アプリの初期化処理を行います。
        /// </summary>
        /// <returns>なし</returns>
        public bool Init()
        {
            bool rtn = true;
            bool rtn2;
            int i;
            string g;
            try
            {
                // Each call creates a fresh COM manager and replaces any earlier one.
                this.ICFManager = new McIcfWrapperLib.IcfManagerClass();

                //ポート番号クリア
                for (i = 0; i < ICFDefine.PORT_SERVICE_NUM; i++)
                {
                    // Every entry is reset to -1 so that an index the manager does not fill stays
                    // marked as unknown.
                    this.PortNo[i] = -1;
                }

                PCname = System.Windows.Forms.SystemInformation.ComputerName;

                //インスタンス
                if (ICFManager != null)
                {
                    // The manager must be initialised before any Add or lookup call.
                    ICFManager.Init();
                }
                else
                {
                    return false;
                }

				// Adds the three rules with fixed ports: UDP 1900 for index 0, TCP 3536 for index
				// 1 and UDP 3536 for index 2. Each follows the same pattern: if Add fails, ask the
				// manager which service name it already holds for that protocol and port, store
				// that name, and retry once.
				rtn2 = ICFManager.Add(
					NAT_PROTOCOL_UDP,
					1900,
					this.PortServiceName[0],
					PCname);
				if (!rtn2)
				{
					// Replacing PortServiceName[0] makes the later port lookup and
					// GetPortServiceName use the manager's name. The retry's result does not
					// affect what Init returns.
					g = ICFManager.GetServiceName(NAT_PROTOCOL_UDP, 1900);
					this.PortServiceName[0] = g;
					rtn2 = ICFManager.Add(
						NAT_PROTOCOL_UDP,
						1900,
						this.PortServiceName[0],
						PCname);
				}

				rtn2 = ICFManager.Add(
                    NAT_PROTOCOL_TCP,
                    3536,
                    this.PortServiceName[1],
                    PCname);
                if (!rtn2)
                {
					g = ICFManager.GetServiceName(NAT_PROTOCOL_TCP, 3536);
					this.PortServiceName[1] = g;
					rtn2 = ICFManager.Add(
                        NAT_PROTOCOL_TCP,
                        3536,
                        this.PortServiceName[1],
                        PCname);
                }

                rtn2 = ICFManager.Add(
                    NAT_PROTOCOL_UDP,
                    3536,
                    this.PortServiceName[2],
                    PCname);
                if (!rtn2)
                {
					g = ICFManager.GetServiceName(NAT_PROTOCOL_UDP, 3536);
					this.PortServiceName[2] = g;
					rtn2 = ICFManager.Add(
                        NAT_PROTOCOL_UDP,
                        3536,
                        this.PortServiceName[2],
                        PCname);
                }

                for (i = 0; i < ICFDefine.PORT_SERVICE_NUM; i++)
                {
                    // Fills every index from the manager, keyed by the possibly replaced service
                    // name together with the index.
                    this.PortNo[i] = ICFManager.GetPortNoandStatus(PortServiceName[i], i);
                }

                // The result of SetVserver is not checked, so Init can return true without a
                // server handle. A failure there only shows a dialog.
                SetVserver();
            }
            catch
            {
                // Any exception from the COM calls or from SetVserver makes Init return false.
                // Entries already written to PortNo and PortServiceName are kept.
                rtn = false;
            }

            return rtn;
        }

        /// <summary>
        /// [機　能]アプリの初期化処理(インストール用）
        /// [解　説]
        /// アプリの初期化処理を行います。
        /// </summary>
        /// <returns>1:COMポート確保/開放失敗
        /// 　       2:その他エラー/
        /// 　        0:正常終了</returns>
        public int InitforInstall()
        {
            // Return codes: 0 means success, 1 means a rule could not be added or the manager was
            // not created, and 2 means an exception occurred. An exception overwrites any earlier
            // 1.
            const int ERROR_RELEASE = 1;

            const int ERROR_OTHERS = 2;
            int rtn = (int)ReturnStatus.TRUE;
            bool rtn2;
            int i;
            string c;
            try
            {
                this.ICFManager = new McIcfWrapperLib.IcfManagerClass();

                //ポート番号クリア
                for (i = 0; i < ICFDefine.PORT_SERVICE_NUM; i++)
                {
                    this.PortNo[i] = -1;
                }

                PCname = System.Windows.Forms.SystemInformation.ComputerName;

                //インスタンス
                if (ICFManager != null)
                {
                    ICFManager.Init();
                }
                else
                {
                    return ERROR_RELEASE;
                }

                // For the fixed services (indices below PORT_FIXSERVICE_NUM), adds a rule using
                // the index's protocol and PortCandidate[i,0]. On failure it swaps in the
                // manager's existing service name and retries once.
                for (i = 0; i < ICFDefine.PORT_FIXSERVICE_NUM; i++)
                {
                    //ポート番号確認
                    rtn2 = ICFManager.Add(
                        PortServiceProtocol[i],
                        PortCandidate[i, 0],
                        this.PortServiceName[i],
                        PCname);
                    //ポート開放失敗の場合
                    //サービス名添え字変更
                    if (!rtn2)
                    {
						c = ICFManager.GetServiceName(PortServiceProtocol[i], this.PortCandidate[i, 0]);

						this.PortServiceName[i] = c;
						//リトライ
						rtn2 = ICFManager.Add(
							PortServiceProtocol[i],
							PortCandidate[i, 0],
                            c,
                            PCname);

                        //２回目もポート開放失敗の場合
                        if (!rtn2)
                        {
                            // A second failure sets the result to 1 but does not stop the loop, so
                            // the remaining services are still processed. That index keeps -1 in
                            // PortNo.
                            rtn = ERROR_RELEASE;
                        }
                        //２回目ポート開放成功の場合
                        else
                        {
                            this.PortNo[i] = PortCandidate[i, 0];
                            this.PortServiceName[i] = c;
                        }
                    }
                    //サービス名変更不要の場合
                    else
                    {
                        this.PortNo[i] = PortCandidate[i, 0];
                    }
                }

                // The loop counter carries on from PORT_FIXSERVICE_NUM, so this loop covers only
                // the remaining services. If the manager already knows a service's name, its
                // existing port is kept.
                for (; i < ICFDefine.PORT_SERVICE_NUM; i++)
                {
                    this.PortNo[i] = ICFManager.GetPortNo(PortServiceName[i]);

                    // A rule is added only when the manager has no port for the name. A failed add
                    // leaves -1 and does not change the return code.
                    if (this.PortNo[i] == -1)
                    {
                        //ポート番号確認
                        rtn2 = ICFManager.Add(
                            PortServiceProtocol[i],
                            this.PortCandidate[i, 0],
                            PortServiceName[i],
                            PCname);

                        //ポート開放失敗の場合
                        if (!rtn2)
                        {

                            this.PortNo[i] = -1;
                        }
                        //ポート開放成功の場合
                        else
                        {
                            this.PortNo[i] = PortCandidate[i, 0]; ;
                        }
                    }
                }
                // The result of SetVserver does not affect the return code; a failure only shows a
                // dialog.
                SetVserver();
            }

            //その他失敗
            catch
            {
                rtn = ERROR_OTHERS;
            }

            return rtn;
        }

        /// <summary>
        /// [機　能]アプリの終了処理
        /// [解　説]
        /// アプリの終了処理を行います。
        /// </summary>
        /// <returns>なし</returns>
        public bool PreFinish(String[] Name, Int32[] Port, Boolean sw)
        {
            // Ends the manager session first; registry writes and the restart below do not use
            // ICFManager.
            if (ICFManager != null)
            {
                ICFManager.Finish();
            }

            //レジストリ書込処理終了(カスタムインストールのキャンセル前)
            if (sw == true)
            {
                // WriteRegData is called with true here, so the port values are always written
                // rather than deleted. A write failure stops the method before the restart and
                // before PCMan exits.
                if (this.WriteRegData(Name, Port, true) == false)
                {
                    return false;
                }
            }

            //サーバー再起動
            if (sw == true)
            {
                if (VServer == null)
                {
                    // Unlike Finish, this creates the server handle if it does not exist yet, so
                    // the restart can still happen.
                    this.SetVserver();
                }
                if (VServer != null)
                {
                    // Restarting means stopping the server if it is running and then starting it.
                    // A failure in either step returns false and leaves PCMan open.
                    if (VServer.IsRunningServer() == true)
                    {
                        //McSV停止
                        if (VServer.StopServer() == false)
                        {
                            return false;
                        }
                    }
                    //McSV起動
                    if (VServer.StartServer() == false)
                    {
                        return false;
                    }
                }
            }

            //mcVirutalManアプリを閉じる
            if (this.PCMan != null)
            {
                // PCMan is cleared only after Exit succeeds, so a later call can retry Exit.
                if (PCMan.Exit() == false)
                {
                    return false;
                }
                PCMan = null;
            }
            return true;
        }

        /// <summary>
        /// [機　能]アプリの終了処理
        /// [解　説]
        /// アプリの終了処理を行います。
        /// </summary>
        /// <returns>なし</returns>
        public bool Finish(String[] Name, Int32[] Port, Boolean sw)
        {
            //今選んだCOMポートのIPアドレス情報をレジストリ書込み
            if (ICFManager != null)
            {
                ICFManager.Finish();
            }

            // sw is passed through unchanged, so sw == false deletes the seven port values instead
            // of writing them. Registry failure returns before the restart and before PCMan exits.
            if (this.WriteRegData(Name, Port, sw) == false)
            {
                return false;
            }
            //サーバー再起動
            if (sw == true)
            {
                // The restart happens only if actapply was set and a server handle already exists.
                // This method never calls SetVserver.
                if ((this.actapply == true) && (this.VServer != null))
                {
                    if (VServer.IsRunningServer() == true)
                    {
                        //McSV停止
                        if (VServer.StopServer() == false)
                        {
                            return false;
                        }
                    }
                    //McSV起動
                    if (VServer.StartServer() == false)
                    {
                        return false;
                    }
                }
            }
            //シリアル通信アプリを閉じる
            if (this.PCMan != null)
            {
                if (PCMan.Exit() == false)
                {
                    return false;
                }
                this.PCMan = null;
            }
            return true;
        }

        /// <summary>
        /// [機　能]レジストリにCOMポートを書き込み
        /// [解　説]
        /// レジストリにCOMポートを書き込みます。
        /// </summary>
        /// <param name="Name">書込みLAN情報名(STRING)</param>
        /// <param name="Port">あらかじめ指定したLAN情報の型 (STRING_ID)</param>
        /// <param name="sw">サーバー起動情報</param>
        /// <returns>true正常終了/false異常終了</returns>
        public bool WriteRegData(String[] Name, Int32[] Port, Boolean sw)
        {
            // Handles seven registry values in turn, each in its own open–change–close block. With
            // sw false, each value is deleted; a missing value is not an error, because
            // throwOnMissingValue is false. With sw true, the method finds the first entry in Name
            // equal to the block's service name and stores the Port entry at the same index. When
            // no entry matches, that value is left untouched.
            int i, k;

            RegistryKey regKey;
            string a;
            String[] MessString = new String[10];
            Boolean rtn;

            try
            {
                regKey = Registry.LocalMachine.CreateSubKey(REG_SUBKEY_HTTP);
                if (sw == false)
                {
                    regKey.DeleteValue(REG_VALNAME1, false);
                }
                else
                {
                    i = 0;
                    foreach (String s1 in Name)
                    {
                        if (s1 == "[Mcrew Music Server]HTTP Server[HTTP]")
                        {
                            // Name and Port are read as parallel arrays. If Port is shorter than
                            // Name, the index throws, and the catch below returns false. Values
                            // written in earlier blocks stay written.
                            k = Port[i];
                            a = k.ToString();
                            // The HTTP, HTTPS and UPnP SOAP ports are stored as strings, built
                            // from the integer with ToString.
                            regKey.SetValue(REG_VALNAME1, a);
                            break;
                        }
                        i++;
                    }
                }
                if (regKey != null)
                {
                    regKey.Close();
                }

                regKey = Registry.LocalMachine.CreateSubKey(REG_SUBKEY_HTTP);
                if (sw == false)
                {
                    regKey.DeleteValue(REG_VALNAME9, false);
                }
                else
                {
                    i = 0;
                    foreach (String s1 in Name)
                    {
                        if (s1 == "[Mcrew Music Server]HTTP Server[HTTPS]")
                        {
                            k = Port[i];
                            a = k.ToString();
                            regKey.SetValue(REG_VALNAME9, a);
                            break;
                        }
                        i++;
                    }
                }

                if (regKey != null)
                {
                    regKey.Close();
                }

                regKey = Registry.LocalMachine.CreateSubKey(REG_SUBKEY_UPNP);
                if (sw == false)
                {
                    regKey.DeleteValue(REG_VALNAME1, false);
                }
                else
                {
                    i = 0;
                    foreach (String s1 in Name)
                    {
                        if (s1 == "[Mcrew Music Server]UPnP Server[SOAP]")
                        {
                            k = Port[i];
                            a = k.ToString();
                            regKey.SetValue(REG_VALNAME1, a);
                            break;
                        }
                        i++;
                    }
                }
                if (regKey != null)
                {
                    regKey.Close();
                }

                regKey = Registry.LocalMachine.CreateSubKey(REG_SUBKEY);
                if (sw == false)
                {
                    regKey.DeleteValue(REG_VALNAME0, false);
                }
                else
                {
                    i = 0;
                    foreach (String s1 in Name)
                    {
                        if (s1 == "[Mcrew Webradio Server]SPECIFIC[TCP]")
                        {
                            k = Port[i];
                            // The values under REG_SUBKEY are stored from an int, which the
                            // registry keeps as a DWORD.
                            regKey.SetValue(REG_VALNAME0, k);
                            break;
                        }
                        i++;
                    }
                }

                if (regKey != null)
                {
                    regKey.Close();
                }

                regKey = Registry.LocalMachine.CreateSubKey(REG_SUBKEY);
                if (sw == false)
                {

                    regKey.DeleteValue(REG_VALNAME2, false);
                }
                else
                {
                    i = 0;
                    foreach (String s1 in Name)
                    {
                        if (s1 == "[Mcrew Webradio Server]HTTP Server[HTTP]")
                        {
                            k = Port[i];
                            regKey.SetValue(REG_VALNAME2, k);
                            break;
                        }
                        i++;
                    }
                }

                if (regKey != null)
                {
                    regKey.Close();
                }

                regKey = Registry.LocalMachine.CreateSubKey(REG_SUBKEY);
                if (sw == false)
                {
                    regKey.DeleteValue(REG_VALNAME3, false);
                }
                else
                {
                    i = 0;
                    foreach (String s1 in Name)
                    {
                        if (s1 == "[Mcrew Webradio Server]UPnP Server[SOAP]")
                        {
                            k = Port[i];
                            regKey.SetValue(REG_VALNAME3, k);
                            break;
                        }
                        i++;
                    }
                }
                if (regKey != null)
                {
                    regKey.Close();
                }

                regKey = Registry.LocalMachine.CreateSubKey(REG_SUBKEY);
                if (sw == false)
                {
                    regKey.DeleteValue(REG_VALNAME4, false);
                }
                else
                {
                    i = 0;
                    foreach (String s1 in Name)
                    {
                        if (s1 == "[Mcrew Webradio Server]EVENT[TCP]")
                        {
                            k = Port[i];
                            regKey.SetValue(REG_VALNAME4, k);
                            break;
                        }
                        i++;
                    }
                }
                if (regKey != null)
                {
                    regKey.Close();
                }


            }
            catch
            {
                // Shows the dialog only if no earlier error has shown one. The method returns
                // false either way.
                if (this.MessageDialog == null)
                {
                    MessString[0] = LocRM.GetString("Error2");
                    //画面表示
                    MessageDialog = new Message(MessString, LocRM);
                    MessageDialog.ShowDialog();
                }
                rtn = false;
                return rtn;
            }
            return true;
        }

        /// <summary>
        /// [機　能]レジストリのポート情報を取得
        /// [解　説]
        /// レジストリのポート情報を取得します。
        /// </summary>
        /// <param name="Name">書込みLAN情報名(STRING)</param>
        /// <returns>取得したポート</returns>
        public int ReadRegPortData(String Name)
        {
            // Maps a service label to one registry value and returns it. The result is 0 when the
            // label matches none of the seven labels. Every key is opened and closed whether or
            // not the label matches it.
            int k = 0;
            RegistryKey regKey;

            try
            {

                regKey = Registry.LocalMachine.CreateSubKey(REG_SUBKEY_HTTP);
                if (Name == "Mcrew Music Server HTTP")
                {
                    //[VNAC Server UDP][Music Server HTTP][Music Server SOAP][VNAC Server TCP]
                    k = (int)regKey.GetValue(REG_VALNAME6);
                }
                if (regKey != null)
                {
                    regKey.Close();
                }

                regKey = Registry.LocalMachine.CreateSubKey(REG_SUBKEY_HTTP);
                if (Name == "Mcrew Music Server HTTPS")
                {
                    k = (int)regKey.GetValue(REG_VALNAME8);
                }
                if (regKey != null)
                {
                    regKey.Close();
                }

                //[UPLOAD]
                regKey = Registry.LocalMachine.CreateSubKey(REG_SUBKEY_UPNP);
                if (Name == "Mcrew Music Server UPnP")
                {
                    // Convert.ToInt32 accepts the string form that WriteRegData stores here and
                    // returns 0 for a missing (null) value. For example, a stored "8080" returns
                    // 8080.
                    k = Convert.ToInt32(regKey.GetValue(REG_VALNAME1));
                }
                if (regKey != null)
                {
                    regKey.Close();
                }


                //Webradio HTTP
                regKey = Registry.LocalMachine.CreateSubKey(REG_SUBKEY);
                if (Name == "Mcrew Webradio Server HTTP")
                {
                    k = (int)regKey.GetValue(REG_VALNAME2);
                }
                if (regKey != null)
                {
                    regKey.Close();
                }


                //Webradio SOAP
                regKey = Registry.LocalMachine.CreateSubKey(REG_SUBKEY);
                if (Name == "Mcrew Webradio Server UPnP")
                {
                    k = (int)regKey.GetValue(REG_VALNAME3);
                }
                if (regKey != null)
                {
                    regKey.Close();
                }

                //Webradio EVENT
                regKey = Registry.LocalMachine.CreateSubKey(REG_SUBKEY);
                if (Name == "Mcrew Webradio Server EVENT")
                {
                    k = (int)regKey.GetValue(REG_VALNAME4);
                }
                if (regKey != null)
                {
                    regKey.Close();
                }

                //[GENERAL]
                regKey = Registry.LocalMachine.CreateSubKey(REG_SUBKEY);
                if (Name == "Mcrew Webradio Server SPECIFIC")
                {
                    k = (int)regKey.GetValue(REG_VALNAME0);
                }
                if (regKey != null)
                {
                    regKey.Close();
                }

            }
            catch
            {
                if (this.MessageDialog == null)
                {
                    String[] MessString = new String[10];
                    MessString[0] = LocRM.GetString("Error2");
                    //画面表示
                    MessageDialog = new Message(MessString, LocRM);
                    MessageDialog.ShowDialog();
                }
                return 0;
            }

            return k;
        }

        /// <summary>
        /// [機　能]レジストリのポート情報を取得
        /// [解　説]
        /// レジストリのポート情報を取得します。
        /// </summary>
        /// <param name="Name">書込みLAN情報名(STRING)</param>
        /// <returns>true正常終了/false異常終了</returns>
        public bool ReadRegStatusData(String Name)
        {
            // Reports whether a non-zero port can be read for the label. A result of 0 can mean an
            // unknown label, a read error, or a stored 0, and all three give false.
            int i;

            i = this.ReadRegPortData(Name);
            if (i == 0)
            {
                return false;

            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// [機　能]自動起動状態を取得
        /// [解　説]
        /// 自動起動レジストリを確認し、削除します。
        /// </summary>
        /// <returns>true自動起動あり/false自動起動なし</returns>
        public bool ReadRegLaunchStatus()
        {
            // Returns true when the AUTOLINK value names an existing file. The value is deleted
            // whenever the Run key can be opened, whatever the check found, so a second call
            // returns false.
            bool rtn = false;
            try
            {
                RegistryKey regKey;
                regKey = Registry.LocalMachine.OpenSubKey(RUN_REG_SUBKEY, true);
                if (regKey != null)
                {
                    String a = (string)regKey.GetValue(REG_VALNAME_AUTOLINK);
                    // File.Exists returns false for a null path, so a missing value gives false.
                    if (File.Exists(a))
                    {
                        rtn = true;
                    }
                    regKey.Close();
                    // Runs after this key handle is closed; DeleteRunRegData opens its own handle.
                    this.DeleteRunRegData();
                }
            }
            catch
            {
                rtn = false;
            }
            return rtn;
        }
        /// <summary>
        /// [機　能]自動起動レジストリを削除
        /// [解　説]
        /// 自動起動レジストリを削除します。
        /// </summary>
        /// <returns>true正常終了/false異常終了</returns>
        public bool DeleteRunRegData()
        {

            // Removes the AUTOLINK value; a missing value counts as success. If the key cannot be
            // opened for writing, it shows the error dialog (first error only) and returns false.
            RegistryKey regKey = null;
            string[] MessString;
            try
            {
                regKey = Registry.LocalMachine.CreateSubKey(RUN_REG_SUBKEY);
                if (regKey != null)
                {
                    regKey.DeleteValue(REG_VALNAME_AUTOLINK, false);
                    regKey.Close();
                }
            }
            catch
            {
                if (this.MessageDialog == null)
                {
                    MessString = new String[10];
                    MessString[0] = LocRM.GetString("Error2_1");
                    MessString[1] = LocRM.GetString("Error2_2");
                    //画面表示
                    MessageDialog = new Message(MessString, LocRM);
                    MessageDialog.ShowDialog();
                }

                return false;
            }
            return true;
        }

        /// <summary>
        /// [機　能]ポートのステータスを確認
        /// [解　説]
        /// ポートのステータスを確認6 します。
        /// </summary>
        /// <param name="Protocol">プロトコルルール用定数</param>
        /// <param name="Port">ポート番号</param>
        /// <param name="Name">ポートサービス名</param>
        /// <returns>true正常終了/false異常終了</returns>
        public bool CheckPortStatus(byte Protocol, int Port, String Name)
        {
            // Forwards to the manager's GetStatus with the same arguments and returns its answer
            // unchanged.
            bool rtn = false;

            rtn = ICFManager.GetStatus(Protocol, Port, Name);

            return rtn;
        }

        /// <summary>
        /// [機　能]ポートのステータスを確認(COMポートを使うアプリケーション用)
        /// [解　説]
        /// ポートのステータスを確認4 します。
        /// </summary>
        /// <param name="Protocol">プロトコルルール用定数</param>
        /// <param name="Port">ポート番号</param>
        /// <param name="Name">ポートサービス名</param>
        /// <returns>true正常終了/false異常終了</returns>
        public bool CheckPortStatus2(byte Protocol, int Port, String Name, bool PortCheck)
        {
            // Same as CheckPortStatus but forwards the extra PortCheck flag to GetStatus2.
            bool rtn = false;

            rtn = ICFManager.GetStatus2(Protocol, Port, Name, PortCheck);

            return rtn;
        }

        /// <summary>
        /// [機　能]ポートのステータスを確認
        /// [解　説]
        /// ポートのステータスを確認7 します。
        /// </summary>
        /// <param name="Name">ポートサービス名</param>
        /// <returns>true正常終了/false異常終了</returns>
        public bool CheckPortStatusAfterGetPortNo(String Name)
        {
            // Asks the manager about the rule by service name alone, through its
            // GetStatusAfterGetPortNo call.
            bool rtn = false;

            rtn = ICFManager.GetStatusAfterGetPortNo(Name);

            return rtn;
        }

        /// <summary>
        /// [機　能]ポートのステータスを確認
        /// [解　説]
        /// ポートのステータスを確認7 します。
        /// </summary>
        /// <param name="Num">配列番号</param>
        /// <returns>取得したポート</returns>
        public int ReadCOMPortData(int Num)
        {
            // Returns the port recorded for a service index by Init or InitforInstall. It returns
            // -1 when the index is at or past PORT_SERVICE_NUM, or when no port was recorded for
            // it.
            int Port = -1;

            if (Num < ICFDefine.PORT_SERVICE_NUM)
            {
                Port = this.PortNo[Num];
            }
            return Port;
        }

        /// <summary>
        /// [機　能]ポートの削除
        /// [解　説]
        /// ポートの削除を行います。
        /// </summary>
        /// <param name="Protocol">プロトコルルール用定数</param>
        /// <param name="Port">ポート番号</param>
        /// <param name="Name">ポートサービス名</param>
        /// <returns>true正常終了/false異常終了</returns>
        public bool DeletePort(byte Protocol, int Port, String Name)
        {
            // Removes the rule for this protocol, port and name on the host recorded in PCname.
            // The manager's result is returned as is.
            bool rtn = false;

            rtn = ICFManager.Delete(
                Protocol,
                Port,
                Name,
                PCname);


            return rtn;
        }

        /// <summary>
        /// [機　能]ポートの削除(COMポートを使うアプリケーション用)
        /// [解　説]
        /// ポートの削除を行います。
        /// </summary>
        /// <param name="Protocol">プロトコルルール用定数</param>
        /// <param name="Port">ポート番号</param>
        /// <param name="Name">ポートサービス名</param>
        /// <returns>true正常終了/false異常終了</returns>
        public bool DeletePort2(byte Protocol, int Port, String Name, bool PortCheck)
        {
            // Same as DeletePort but forwards the PortCheck flag to Delete2.
            bool rtn = false;

            rtn = ICFManager.Delete2(
                Protocol,
                Port,
                Name,
                PCname,
                PortCheck);


            return rtn;
        }

        /// <summary>
        /// [機　能]ポートの開放
        /// [解　説]
        /// ポートの開放を行います。
        /// </summary>
        /// <param name="Protocol">プロトコルルール用定数</param>
        /// <param name="Port">ポート番号</param>
        /// <param name="Name">ポートサービス名</param>
        /// <returns>true正常終了/false異常終了</returns>
        public bool OpenPort(byte Protocol, int Port, String Name)
        {
            // Maps the manager's integer result to a boolean: only PORT_OPEN_SUCCESS (6) gives
            // true.
            bool rtn = false;

            // Any result from Open other than PORT_OPEN_SUCCESS counts as failure.
            if (PORT_OPEN_SUCCESS == ICFManager.Open(
                Protocol,
                Port,
                Name,
                PCname))
            {
                rtn = true;
            }

            return rtn;
        }

        /// <summary>
        /// [機　能]ポートの開放(COMポートを使うアプリケーション用)
        /// [解　説]
        /// ポートの開放を行います。
        /// </summary>
        /// <param name="Protocol">プロトコルルール用定数</param>
        /// <param name="Port">ポート番号</param>
        /// <param name="Name">ポートサービス名</param>
        /// <returns>true正常終了/false異常終了</returns>
        public bool OpenPort2(byte Protocol, int Port, String Name, bool PortCheck)
        {
            // PCname and the PortCheck flag are forwarded to Open2 along with the rule details.
            bool rtn = false;

            // Same success code as OpenPort: only PORT_OPEN_SUCCESS is taken as opened.
            if (PORT_OPEN_SUCCESS == ICFManager.Open2(
                Protocol,
                Port,
                Name,
                PCname,
                PortCheck))
            {
                rtn = true;
            }

            return rtn;
        }

        /// <summary>
        /// [機　能]ポートサービス名を取得
        /// [解　説]
        /// ポートサービス名を取得します。
        /// </summary>
        /// <param name="Index">ポートインテックス</param>
        /// <returns>ポートサービス名</returns>
        public string GetPortServiceName(int index)
        {
            // Returns an empty string for an out-of-range index. For a valid index, the name may
            // be one taken from the manager by Init or InitforInstall instead of the built-in
            // default.
            if ((index < 0) || (index >= ICFDefine.PORT_SERVICE_NUM))
            {
                return "";
            }
            return this.PortServiceName[index];
        }

        public void LaunchHTML(int launchmode)
        {

        }

        #endregion
        #endregion

        /// <summary>
        /// Reads and writes actapply, the flag that decides whether Finish restarts the server.
        /// </summary>
        public bool ACT_APPLY
        {
            get
            {
                return this.actapply;
            }
            set
            {
                this.actapply = value;
            }
        }
    }
}
