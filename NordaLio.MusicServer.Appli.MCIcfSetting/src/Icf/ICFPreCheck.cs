/*
 * Decides whether the firewall setup dialog must be shown, and cleans up after it. CheckDialogOpen
 * first calls ReadRegLaunchStatus, then InitforInstall, and then CheckSetting, which walks each
 * port service and checks its port, protocol and name through ICFModule. It returns an OpenStatus
 * cast to int and records launchmode, which callers read through LaunchMode. LaunchHTML forwards
 * to the module. Finish deletes the run data, reads every port again, and hands the ports with the
 * constant names to PreFinish.
 */
using System.Windows.Forms;

namespace NordaLio.MusicServer.Appli.MCIcfSetting.Icf {
	/// <summary>
	/// ICFPreCheck の概要の説明です。
	/// </summary>
	public class ICFPreCheck {
		/// <summary>
		/// PortServiceName and PortServiceProtocol are parallel arrays of ten entries, indexed by
		/// the same service number. CheckSetting replaces names 0 to 2 with names read from the
		/// module, while Finish passes all ten constant names.
		/// </summary>
		string[] PortServiceName = {"[Mcrew Music Server]SSDP [Multicast]",
									"[Mcrew Music Server]VNAC Server[TCP]",
									"[Mcrew Music Server]VNAC Server[UDP]",
									"[Mcrew Music Server]HTTP Server[HTTP]",
									"[Mcrew Music Server]HTTP Server[HTTPS]",
									"[Mcrew Music Server]UPnP Server[SOAP]",
									"[Mcrew Webradio Server]HTTP Server[HTTP]",
									"[Mcrew Webradio Server]UPnP Server[SOAP]",
									"[Mcrew Webradio Server]EVENT[TCP]",
									"[Mcrew Webradio Server]SPECIFIC[TCP]"};
		// 17:UDP、6:TCP
		byte[] PortServiceProtocol = {	17,
											6,
											17,
											6,
											6,
											6,
											6,
											6,
											6,
											6 };
		
		/// <summary>
		/// Set by the constructor from whether IcfModule was created.
		/// </summary>
		public bool run;
		private ICFModule IcfModule;

		/// <summary>
		/// ファイアウォール設定を呼び出したモードを表す値です。
		/// 0：呼び出し無し
		/// </summary>
		private int launchmode;

		/// <summary>
		/// CheckDialogOpen returns these values as int, so callers compare against the cast numbers
		/// 0, 1 and 2.
		/// </summary>
		public enum OpenStatus{
			CLOSE = 0,
			OPEN = 1,
			ERROR = 2
		};
		/// <summary>
		/// ICF処理の前チェック機能
		/// </summary>
		public ICFPreCheck() {
			IcfModule = new ICFModule();
			if (IcfModule == null){
				run = false;
			}
			else {
				run = true;
			}
		}


		/// <summary>
		/// ICF前チェック処理
		/// </summary>
		public int CheckDialogOpen() {
			if (IcfModule == null) 
				return (int)OpenStatus.ERROR;

			// MCrewリリース時にICF起動画面を実行するかどうかチェックします。
			bool res = IcfModule.ReadRegLaunchStatus();
			// A false status skips all port checks: launchmode becomes 2 and the dialog opens at
			// once.
			if(res == false) {
				this.launchmode = 2;	// Mcrew リリース時にICF起動
				return (int)OpenStatus.OPEN;
			}

			// 現在、Mcrew Music ServerをインストールしたESAPからMcrew を起動しましたか？
			// 既に、Webradioの情報を持っていない場合は、処理対象でない
			// よって、Mcrew からICF起動の場合のみ　処理を続ける
			this.launchmode = 1;	// Mcrew からレジストリー方式でICF起動
			// A result of 1 opens the dialog and 2 reports an error. Any other value goes on to
			// the per-port check.
			int ret = IcfModule.InitforInstall();
			if(ret == 1){
				return (int)OpenStatus.OPEN;
			} else if(ret == 2){
				return (int)OpenStatus.ERROR;
			}

            // check setting
            if (!CheckSetting())
            {
                return (int)OpenStatus.OPEN;
            }
            
            // CLOSE is reached only when every port service passed CheckSetting.
            return (int)OpenStatus.CLOSE;
        }

        private bool CheckSetting()
        {
            int nCount = 0;
            int port;
            bool result;
            bool ret = true;
            string serviceName = "";

            // nCount indexes both ten-entry arrays, so ICFDefine.PORT_SERVICE_NUM must not exceed
            // 10.
            for (; nCount < ICFDefine.PORT_SERVICE_NUM; nCount++)
            {
                // A value of -1 means the port could not be read. The loop stops with false, so
                // the dialog opens.
                port = IcfModule.ReadCOMPortData(nCount);

                // ポート情報が取得できなかった場合,次の処理へ
                if (port == -1)
                {
                    ret = false;
                    break;
                }
                /****　ポートの機能別名を取得する　****/
                if (nCount < 3)
                {
                    //	登録済みＩＣＦ上の機能別名情報を取得し、上位３レコードに格納する(WebSetting)
                    // Get the name of the feature from the registered ICF
                    serviceName = IcfModule.GetPortServiceName(nCount);
                }
                else
                {
                    /****　その他は、定数から取得する　****/
                    // Get the name of the feature from constant
                    serviceName = PortServiceName[nCount];
                }
                /****　登録・無効＆ペアリングのチェック　****/
                // Check the state.
                result = IcfModule.CheckPortStatus(PortServiceProtocol[nCount], port, serviceName);

                // The first failing service ends the loop, and later services are not checked.
                if (!result)
                {
                    // 結果が失敗の場合、処理を終了(WebSetting)
                    // Finish off the process if the result is not suceeded
                    ret = false;
                    break;
                }
            }

            return ret;
        }


		/// <summary>
		/// Webのセットアップ画面を起動する
		/// </summary>
		/// <param name="mode">0:バルーン２をデフォルトのブラウザで表示、1:ブラウザを呼び出し後、バルーン３をブラウザに遷移する</param>
		public void LaunchHTML(int mode){
			if (IcfModule != null){
				IcfModule.LaunchHTML(mode);
			}
			return;
		}
	
		/// <summary>
		/// ICF前ベアチェックで使用した情報を削除
		/// </summary>
		/// <param name="status">O:Nextボタンが押された。１：Cancelボタンが押された</param>
		public void Finish(bool status) {
			if (IcfModule != null){
				IcfModule.DeleteRunRegData();
				//****　ｉバルーン３からの情報　****
				// resultから、次ページへの遷移先情報を取得
				// 取得した情報をポートごとに先頭から格納する
				int		ii;
				// Sized to match the ten names that are handed to PreFinish with it.
				int[]	port = new int[10];

				for(ii=0; ii<ICFDefine.PORT_SERVICE_NUM; ii++)
				{
					port[ii] = IcfModule.ReadCOMPortData(ii);
				}

				IcfModule.PreFinish(PortServiceName, port, status);
			}
		}

		/// <summary>
		/// launchmode プロパティー
		/// </summary>
		public int LaunchMode {
			set {
				// Values outside 0 to 2 are ignored, and launchmode keeps its previous value.
				if(value >= 0 && value <3) {
					this.launchmode = value;
				}
			}
			get {
				// Anything but 1 or 2 reads as 0. For example, before CheckDialogOpen runs,
				// launchmode is 0 and this returns 0.
				if(this.launchmode < 1
					|| this.launchmode > 2 ) {
					return 0;
				}
				return this.launchmode;
			}
		}

	}
}
