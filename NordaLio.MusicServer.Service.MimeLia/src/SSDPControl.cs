/*
 * Advertises this adapter as a UPnP MediaServer over SSDP and answers M-SEARCH requests. Create
 * binds a UDP socket to the adapter address on the configured UDP port, joins the multicast group,
 * and fixes the TTL and outgoing interface. It then starts a thread that multicasts a burst of
 * ssdp:alive NOTIFY messages and repeats it every 29 minutes. Recive parses an incoming request
 * into a search-target code and sends each unicast reply from a fresh socket bound to the same
 * local endpoint. EndProcess stops the alive thread, multicasts ssdp:byebye and closes the socket.
 * SOAPPort should be set before Create, because the first alive burst is built right away from
 * PSOAPPort.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace NordaLio.MusicServer.Service.MimeLia
{
	/// <summary>
	/// UDPの送受信を受け持つクラス
	/// </summary>
	public class SSDPControl
	{
		/// <summary>
		/// These codes are negative so they never collide with the 0 to 5 search-target codes that
		/// parseSSDPPacket returns through the same int. NORESPONSE means send nothing, and
		/// MANHEADER means reply with 412.
		/// </summary>
		enum SSDP_ERROR
		{
			SSDP_ERROR_NORESPONSE = -100,
			SSDP_ERROR_MANHEADER = -101
		};

		/// <summary>
		/// Values 0 to 4 line up with SSDP_ST_HEADER, one for each advertised identity.
		/// </summary>
		enum SSDP_NT_HEADER
		{
			NT_UUID			= 0,	// デバイス　UUID
			NT_ROOTDEVICE = 1,	// ルート　デバイステンプレート
			NT_DEVICETYPE_MEDIASERVER = 2,	// デバイスタイプルート　MediaServer
			NT_SERVICETYPE_CDS = 3,	// サービスタイプ　ContentDirectory
			NT_SERVICETYPE_CMS = 4,	// サービスタイプ　ConnectionManager
		};

		enum SSDP_ST_HEADER
		{
			ST_UUID = 0,
			ST_ROOTDEVICE = 1,
			ST_DEVICETYPE_MEDIASERVER = 2,
			ST_SERVICETYPE_CDS = 3,
			ST_SERVICETYPE_CMS = 4,
			ST_SSDPALL = 5
		};

		enum SSDP_NTS_HEADER
		{
			NTS_ALIVE = 0,
			NTS_BYEBYE = 1
		};

		/// <summary>
		/// These are the seconds sent in CACHE-CONTROL; the alive thread repeats its burst one
		/// minute before they run out.
		/// </summary>
		private const int MAX_AGE = 1800;

		/// マルチキャスト送信用
		private Socket MultiSendSocket = null;

		/// 自分のIPアドレス
		private String IPAddr = "";
		/// MX値
		private int MX = 0;	// (最大待ち時間)
		/// SOAPのポート番号
		private int PSOAPPort = 0;

		/// Alive送信スレッドと終了通知
		private Thread AliveAdvertiseThread = null;
		/// <summary>
		/// EndProcess sets this event to wake the alive thread from its wait. Because the event is
		/// auto-reset, a Set that arrives during a burst stays signalled and ends the thread's next
		/// wait at once.
		/// </summary>
		private AutoResetEvent AliveAdvertiseEvent;
		private bool AliveAdvertiseTerminate = false;

		/// <param name="ipAddr">IPアドレス</param>
		public SSDPControl( String ipAddr )
		{
			IPAddr = ipAddr;
		}

		/// <summary>
		/// マルチキャスト送信用Socketの生成
		/// </summary>
		/// <returns>true:成功　　false:失敗</returns>
		public bool Create()
		{
			return CreateMUSendSocket();
		}

		/// <summary>
		/// マルチキャスト送信用Socketの生成
		/// </summary>
		/// <returns>true:成功　false:失敗</returns>
		private bool CreateMUSendSocket()
		{
			// A second Create call closes the previous socket before a new one replaces it.
			if (MultiSendSocket != null) {
				if (MultiSendSocket.SocketType != SocketType.Unknown) {
					MultiSendSocket.Close();
					MultiSendSocket = null;
				}
			}
			MultiSendSocket = new Socket( AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp );
			if( MultiSendSocket == null ){
				return false;
			}
			try{
				int optionValue = Define.DEFAULT_TTL;//最大ルーターホップ数=4
				int UDP_PORT = RegEdit.GetPort( PortId.UDP );
				IPEndPoint	ipepLclEndPoint = new IPEndPoint( IPAddress.Parse( IPAddr ), UDP_PORT );

				//リモートアドレスの再利用を可能にする
				MultiSendSocket.SetSocketOption
					( SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, 1 );
				// The ReuseAddress option set just above lets SendSSDPSearchResponse bind its
				// reply sockets to this same address and port while this socket holds it.
				MultiSendSocket.Bind( ipepLclEndPoint );
		
				//相手側アドレス
				IPAddress	ipGroupAddress  = IPAddress.Parse( "239.255.255.250" );	// 239.255.255.250 UPnPマルチキャストアドレス
				//マルチキャストグループの参加(Vista以降対応)
				MultiSendSocket.SetSocketOption
					( SocketOptionLevel.IP, SocketOptionName.AddMembership, 
					new MulticastOption( ipGroupAddress, IPAddress.Parse( IPAddr ) ) );
				// ルータを超える場合の設定。UPNP規格V1.0は４以上でなければならない
				MultiSendSocket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastTimeToLive, optionValue );

				// マルチキャスト送信用ネットワークアダプタの指定
				UInt32 setValue = 0;
				int	index;
				byte[] btBuffer = ipepLclEndPoint.Address.GetAddressBytes();
				// Uses the same packing as GetHardwareAddress: address bytes {1,2,3,4} give
				// 0x04030201, which is the form passed to MulticastInterface here to pick the
				// adapter.
				for( index = btBuffer.GetLength(0)-1 ; index >= 0 ; index-- ){
					setValue<<= 8 ;
					setValue |= (UInt32)btBuffer[index] ;
				}
				MultiSendSocket.SetSocketOption( SocketOptionLevel.IP, SocketOptionName.MulticastInterface, (int)setValue );
			}catch{
				return false;
			}
			// 初回Alive送信
			SendAdvertise( SSDP_NTS_HEADER.NTS_ALIVE );

			return true;
		}

		public void EndProcess()
		{
			// The alive thread is stopped before byebye goes out, so no alive burst follows the
			// byebye. Setting the event cuts its 29-minute wait short.
			if( AliveAdvertiseThread != null ){
				AliveAdvertiseTerminate = true;
				AliveAdvertiseEvent.Set();
				AliveAdvertiseThread.Join();
				AliveAdvertiseThread = null;
			}
			// ByeBye送信
			SendAdvertise( SSDP_NTS_HEADER.NTS_BYEBYE );

			// Byebye is sent on MultiSendSocket, so the socket may be closed only after that send.
			if (MultiSendSocket != null) {
				if (MultiSendSocket.SocketType != SocketType.Unknown) {
					MultiSendSocket.Close();
					MultiSendSocket = null;
				}
			}
		}

		/// <summary>
		/// ALIVE、Byebye送信処理
		/// </summary>
		/// <param name="nts">送信種別</param>
		private void SendAdvertise( SSDP_NTS_HEADER nts )
		{
			switch( nts ){
			case SSDP_NTS_HEADER.NTS_ALIVE:
				// The alive thread is started only once; while it exists, further NTS_ALIVE calls
				// do nothing, and the thread itself sends the bursts.
				if( AliveAdvertiseThread == null ){
					AliveAdvertiseTerminate = false;
					AliveAdvertiseEvent = new AutoResetEvent( false );
					AliveAdvertiseThread = new Thread( new ThreadStart( AliveAdvertiseThreadProc ) );
					AliveAdvertiseThread.Name = "AliveAdvertise Thread";
					AliveAdvertiseThread.Start();
				}
				break;

			default:	// NTS_ALIVE以外は、３セットずつ送信
				// Byebye goes out synchronously on the calling thread as three rounds of the five
				// identities, 15 datagrams in all.
				for( int i = 0 ; i < 3 ; i++ ){
					SendAdvertiseImpl( SSDP_NT_HEADER.NT_SERVICETYPE_CMS, nts );
					SendAdvertiseImpl( SSDP_NT_HEADER.NT_SERVICETYPE_CDS, nts );
					SendAdvertiseImpl( SSDP_NT_HEADER.NT_DEVICETYPE_MEDIASERVER, nts );
					SendAdvertiseImpl( SSDP_NT_HEADER.NT_UUID, nts );
					SendAdvertiseImpl( SSDP_NT_HEADER.NT_ROOTDEVICE, nts );
				}
				break;
			}
		}

		/// <summary>
		/// ALIVE送信処理
		/// </summary>
		/// <param name="nt">通知種別</param>
		/// <param name="nts">送信種別</param>
		/// <returns>
		///		０　正常終了
		///		０以外　エラー
		/// </returns>
		private int SendAdvertiseImpl(SSDP_NT_HEADER nt, SSDP_NTS_HEADER nts)
		{
			string	strHost = "";	// ＨＯＳＴ値
			string	strLocation = "";	// ＬＯＣＡＴＩＯＮ値
			string	strNT = "";	// ＮＴ値
			string	strUSN = "";	// ＵＳＮ値
			string	strServer = "";	// ＳＥＲＶＥＲ値

			SystemInfo sysInfo = new SystemInfo();

			HTTPMessage	httpMsg = new HTTPMessage();

			int index = UPnPManager.GetIndexFormMyIPAddress( IPAddr );

			// XML定義名;
			string XML_DEFINITION_NAME = "/Mcrew/DeviceDesc-" + index.ToString() + ".xml";

			httpMsg.SetHTTPStatus( "NOTIFY * HTTP/1.1" );

			strHost = "239.255.255.250:" + RegEdit.GetPort( PortId.UDP ).ToString();
			httpMsg.SetHeaderValue( "HOST", strHost );

			// Both message kinds carry HOST. Alive messages also carry CACHE-CONTROL, LOCATION,
			// NT, NTS, SERVER and USN, while byebye carries only NT, NTS and USN.
			switch( nts ){
			case SSDP_NTS_HEADER.NTS_ALIVE:
				httpMsg.SetHeaderValue( "CACHE-CONTROL", "max-age=" + MAX_AGE.ToString() );

				strLocation = "http://" + IPAddr + ":" + PSOAPPort.ToString();
				switch( nt ){
				case SSDP_NT_HEADER.NT_UUID:
					strLocation += XML_DEFINITION_NAME;
					strNT = "uuid:" + RegEdit.GetUDN( IPAddr );
					break;

				case SSDP_NT_HEADER.NT_DEVICETYPE_MEDIASERVER:	// MediaServer
					strLocation += XML_DEFINITION_NAME;
					strNT = "urn:schemas-upnp-org:device:MediaServer:1";
					break;

				case SSDP_NT_HEADER.NT_SERVICETYPE_CDS:	// ContentDirectory
					strLocation += XML_DEFINITION_NAME;
					strNT = "urn:schemas-upnp-org:service:ContentDirectory:1";
					break;

				case SSDP_NT_HEADER.NT_SERVICETYPE_CMS:	// ConnectionManager
					strLocation += XML_DEFINITION_NAME;
					strNT = "urn:schemas-upnp-org:service:ConnectionManager:1";
					break;

				case SSDP_NT_HEADER.NT_ROOTDEVICE:	// rootdevice
					strLocation += XML_DEFINITION_NAME;
					strNT = "upnp:rootdevice";
					break;
				}
				httpMsg.SetHeaderValue( "LOCATION", strLocation );		// 機器設定のXMLファイルのURL
				httpMsg.SetHeaderValue( "NT"      , strNT );		// NT
				httpMsg.SetHeaderValue( "NTS"     , "ssdp:alive" );		// NTS

				// SERVER値：OS／バージョン UPnP／バージョン 各プロダクトの名前／バージョン
				strServer =  SystemInfo.GetOSVersionName();
				strServer += " UPnP/1.0 Mcrew-Webradio-Server/1.0";
				httpMsg.SetHeaderValue( "SERVER", strServer );

				// ＵＳＮ値の設定
				strUSN = "uuid:" + RegEdit.GetUDN( IPAddr );
				// USN is the device UDN alone for NT_UUID and "uuid:<UDN>::<NT>" for the others;
				// for example, NT_ROOTDEVICE gives "uuid:<UDN>::upnp:rootdevice".
				switch( nt ){
				case SSDP_NT_HEADER.NT_UUID:	// デバイス
					break;

				case SSDP_NT_HEADER.NT_ROOTDEVICE:	// ルートデバイス
					strUSN += "::upnp:rootdevice";
					break;

				case SSDP_NT_HEADER.NT_DEVICETYPE_MEDIASERVER:	// デバイスタイプ ： MediaServer
					strUSN += "::urn:schemas-upnp-org:device:MediaServer:1";
					break;

				case SSDP_NT_HEADER.NT_SERVICETYPE_CDS:	// サービスタイプ ： ContentDirectory
					strUSN += "::urn:schemas-upnp-org:service:ContentDirectory:1";
					break;

				case SSDP_NT_HEADER.NT_SERVICETYPE_CMS:	// サービスタイプ ： ConnectionManager
					strUSN += "::urn:schemas-upnp-org:service:ConnectionManager:1";
					break;
				}
				httpMsg.SetHeaderValue( "USN", strUSN );

				httpMsg.SetEndHeader();
				break;

			case SSDP_NTS_HEADER.NTS_BYEBYE:
				// NT値の設定
				switch( nt ){
				case SSDP_NT_HEADER.NT_UUID:	// デバイス
					strNT = "uuid:" + RegEdit.GetUDN( IPAddr );
					break;

				case SSDP_NT_HEADER.NT_ROOTDEVICE:	// ルートデバイス
					strNT = "upnp:rootdevice";
					break;

				case SSDP_NT_HEADER.NT_DEVICETYPE_MEDIASERVER:	// デバイスタイプ ： MediaServer
					strNT = "urn:schemas-upnp-org:device:MediaServer:1";
					break;

				case SSDP_NT_HEADER.NT_SERVICETYPE_CDS:	// サービスタイプ ： ContentDirectory
					strNT = "urn:schemas-upnp-org:service:ContentDirectory:1";
					break;

				case SSDP_NT_HEADER.NT_SERVICETYPE_CMS:	// サービスタイプ ： ConnectionManager
					strNT = "urn:schemas-upnp-org:service:ConnectionManager:1";
					break;
				}
				httpMsg.SetHeaderValue( "NT"      , strNT );		// NT
				httpMsg.SetHeaderValue( "NTS"     , "ssdp:byebye" );		// NTS

				// ＵＳＮ値の設定
				strUSN = "uuid:" + RegEdit.GetUDN( IPAddr );
				switch( nt ){
				case SSDP_NT_HEADER.NT_UUID:	// デバイス
					break;

				case SSDP_NT_HEADER.NT_ROOTDEVICE:	// ルートデバイス
					strUSN += "::upnp:rootdevice";
					break;

				case SSDP_NT_HEADER.NT_DEVICETYPE_MEDIASERVER:	// デバイスタイプ ： MediaServer
					strUSN += "::urn:schemas-upnp-org:device:MediaServer:1";
					break;

				case SSDP_NT_HEADER.NT_SERVICETYPE_CDS:	// サービスタイプ ： ContentDirectory
					strUSN += "::urn:schemas-upnp-org:service:ContentDirectory:1";
					break;

				case SSDP_NT_HEADER.NT_SERVICETYPE_CMS:	// サービスタイプ ： ConnectionManager
					strUSN += "::urn:schemas-upnp-org:service:ConnectionManager:1";
					break;
				}
				httpMsg.SetHeaderValue( "USN", strUSN );

				httpMsg.SetEndHeader();
				break;

			default:	// その他
				// This is reached only for an NTS value other than alive or byebye, and nothing is
				// sent.
				return -1;
			}

			IPAddress	ipNotifyIpAddress = IPAddress.Parse( "239.255.255.250" );	// NOTIFY用IPv4アドレス
			IPEndPoint	ipNotifyEP = new IPEndPoint( ipNotifyIpAddress, RegEdit.GetPort( PortId.UDP ) );	//NOTIFY用IPv4EndPoint
			EndPoint epForClient = ipNotifyEP;	// 送信用クライアントのEndPoint

			// The message is the header block alone, UTF-8 encoded and sent to the group on the
			// configured UDP port, and the result of SendTo is returned.
			Byte[] byte_buf = Encoding.UTF8.GetBytes( httpMsg.Header );

			//Send
			return ExceptionSocket.SendTo(
				MultiSendSocket,
				byte_buf,
				0,
				byte_buf.GetLength(0),
				SocketFlags.None,
				epForClient
				);
		}

		/// <summary>
		/// Alive送信スレッドのメイン関数
		/// </summary>
		private void AliveAdvertiseThreadProc()
		{
			// WaitOne returns false after 1,740,000 ms with no signal, which is (1800 × 1000) −
			// 60000, or 29 minutes, and the burst then repeats. A Set from EndProcess makes it
			// return true and ends the loop. Each burst is three rounds of the five NOTIFY
			// messages.
			do{
				if( AliveAdvertiseTerminate ) return;

				for( int i = 0 ; i < 3 ; i++ ){
					SendAdvertiseImpl( SSDP_NT_HEADER.NT_SERVICETYPE_CMS, SSDP_NTS_HEADER.NTS_ALIVE );
					SendAdvertiseImpl( SSDP_NT_HEADER.NT_SERVICETYPE_CDS, SSDP_NTS_HEADER.NTS_ALIVE );
					SendAdvertiseImpl( SSDP_NT_HEADER.NT_DEVICETYPE_MEDIASERVER, SSDP_NTS_HEADER.NTS_ALIVE );
					SendAdvertiseImpl( SSDP_NT_HEADER.NT_UUID, SSDP_NTS_HEADER.NTS_ALIVE );
					SendAdvertiseImpl( SSDP_NT_HEADER.NT_ROOTDEVICE, SSDP_NTS_HEADER.NTS_ALIVE );
				}
			}while( AliveAdvertiseEvent.WaitOne( (MAX_AGE*1000)-60000, false ) == false );
		}

		/// <summary>
		/// 受信処理
		/// </summary>
		/// <param name="socket">対象ソケット</param>
		/// <param name="ipEP">送信元IPAddress、Port</param>
		/// <param name="sRequest">受信パケット</param>
		/// <returns>0が正常終了　0以外はエラー</returns>
		public int Recive( Socket socket, IPEndPoint ipEP, String sRequest )
		{
			int ret = -1;
			// リクエストメッセージをパースして、受信パケットを分析する
			int SSDPcode = parseSSDPPacket( sRequest, ipEP );

			// For ssdp:all, five separate replies are sent, and ret holds only the last one's
			// result. Error codes from parsing go to SendSSDPSearchResponse unchanged, and it
			// decides between silence and a 412.
			if( SSDPcode == (int)SSDP_ST_HEADER.ST_SSDPALL ){
				ret = SendSSDPSearchResponse( (int)SSDP_ST_HEADER.ST_SERVICETYPE_CMS, ipEP );
				ret = SendSSDPSearchResponse( (int)SSDP_ST_HEADER.ST_SERVICETYPE_CDS, ipEP );
				ret = SendSSDPSearchResponse( (int)SSDP_ST_HEADER.ST_DEVICETYPE_MEDIASERVER, ipEP );
				ret = SendSSDPSearchResponse( (int)SSDP_ST_HEADER.ST_UUID, ipEP );
				ret = SendSSDPSearchResponse( (int)SSDP_ST_HEADER.ST_ROOTDEVICE, ipEP );
			} else {
				ret = SendSSDPSearchResponse( SSDPcode, ipEP );
			}

			return ret;
		}

		/// <summary>
		/// SSDPパケットをパースし、必須ヘッダの不備の場合は、エラー値、正常の場合はヘッダパターン
		/// ０　uuid:
		/// １　upnp:rootdevice
		/// ２　urn:schemas-upnp-org:device:MediaServer:1
		/// ３　urn:schemas-upnp-org:service:ContentDirectory:1
		/// ４　urn:schemas-upnp-org:service:ConnectionManager:1
		/// ５　ssdp:all
		/// </summary>
		/// <param name="sSSDP">ＳＳＤＰメッセージ(リクエスト)</param>
		/// <param name="ipEP">送信元IPアドレス、ポート</param>
		/// <returns>
		///		正常　０～５
		///		異常　−１００、−１０１
		/// </returns>
		private int parseSSDPPacket( String sSSDP, IPEndPoint ipEP )
		{
			String sHost;
			String sReqMethod;
			String sMan;
			String sST;
			String sMX;
			String sUDNPrefix;

			// 値が正常値を返すまでは、エラーコード SSDP_ERROR_NORESPONSE
			int ret = (int)SSDP_ERROR.SSDP_ERROR_NORESPONSE;

			HTTPMessage parser = new HTTPMessage();

			// 送信元のポートが、1024以下か1900の時は応答しない
			if( ipEP.Port <= 1024 || ipEP.Port == 1900 ){
				// Requests from a source port of 1024 or lower, or from port 1900, get no reply at
				// all.
				return ret;
			}

			// リクエストメッセージ全部をパース受信対象リストにいれておく
			parser.SetAlldata( sSSDP );

			String sMCastAddr = "239.255.255.250:" + RegEdit.GetPort( PortId.UDP );
			sReqMethod = parser.Method;
			String sReqVer = parser.Version;

			// ここで、リクエストメッセージ、バージョンが反応できない時は応答しない
			if( sReqVer.ToLower().Equals( "HTTP/1.1".ToLower() ) == false || sReqMethod.CompareTo("M-SEARCH") != 0 ){
				// The version check ignores case, but the method must be exactly M-SEARCH.
				return ret;
			}

			// ここで、ＨＴＴＰのURIが正しくない場合は、応答しない
			String sReqUri = parser.GetUri();
			if( sReqUri.Equals( "*" ) == false ){
				return ret;
			}

			// ここで、ＨＯＳＴヘッダがない、もしくは異なる場合は、応答しない
			sHost = parser.GetHeaderValue("HOST");
			// The header lookup is retried in mixed case, and an empty result is treated as a
			// missing header. HOST may be the group address with the configured port or the bare
			// group address.
			if( sHost.CompareTo("") == 0 ){
				sHost = parser.GetHeaderValue( "Host" );
				if( sHost.CompareTo("") == 0 ){
					return ret;
				}
			}
			if( sHost.CompareTo( sMCastAddr ) != 0 && "239.255.255.250".Equals( sHost ) == false ){
				return ret;
			}

			// ここで、ＭＡＮヘッダがない、もしくは異なる値の場合は、応答しない
			sMan = parser.GetHeaderValue("MAN");
			if( sMan.CompareTo("") == 0 ){
				sMan = parser.GetHeaderValue( "Man" );
				if( sMan.CompareTo("") == 0 ){
					return ret;
				}
			}
			// MAN must match "\"ssdp:discover\"" exactly, quotes included. Any other non-empty
			// value yields MANHEADER, which produces a 412 reply, while a missing MAN gives no
			// reply.
			if( sMan.CompareTo("\"ssdp:discover\"") != 0 ){
				return (int)SSDP_ERROR.SSDP_ERROR_MANHEADER;
			}

			// ここで、ＳＴヘッダをもとに、要求値を判定する
			sUDNPrefix = "uuid:" + RegEdit.GetUDN( IPAddr );
			// ST is read only in upper case, and an ST that matches none of the six values leaves
			// ret at NORESPONSE.
			sST = parser.GetHeaderValue("ST");
			if( sST.CompareTo("upnp:rootdevice") == 0 ){
				ret = (int)SSDP_ST_HEADER.ST_ROOTDEVICE;
			}else if( sST.CompareTo( sUDNPrefix ) == 0 ){
				ret = (int)SSDP_ST_HEADER.ST_UUID;
			}else if( sST.CompareTo("urn:schemas-upnp-org:device:MediaServer:1") == 0 ){
				ret = (int)SSDP_ST_HEADER.ST_DEVICETYPE_MEDIASERVER;
			}else if( sST.CompareTo("urn:schemas-upnp-org:service:ContentDirectory:1") == 0 ){
				ret = (int)SSDP_ST_HEADER.ST_SERVICETYPE_CDS;
			}else if( sST.CompareTo("urn:schemas-upnp-org:service:ConnectionManager:1") == 0 ){
				ret = (int)SSDP_ST_HEADER.ST_SERVICETYPE_CMS;
			}else if( sST.CompareTo("ssdp:all") == 0 ){
				ret = (int)SSDP_ST_HEADER.ST_SSDPALL;
			}

			// 最後に、ＭＸヘッダをチェックする　ＭＸがない、または数値でない場合は、エラーで返す
			sMX = parser.GetHeaderValue( "MX" );
			// The MX check runs last and can override a valid ST code: a missing, non-numeric or
			// negative MX gives NORESPONSE. For example, ST ssdp:all with MX 3 returns 5, but with
			// MX "x" it returns −100. The parsed value is kept in the MX field.
			if( sMX.Equals( "" ) == false ){
				try{
					this.MX = System.Convert.ToInt32( sMX );
					if( this.MX < 0 ){
						ret = (int)SSDP_ERROR.SSDP_ERROR_NORESPONSE;
					}
				}catch( Exception ){
					ret = (int)SSDP_ERROR.SSDP_ERROR_NORESPONSE;
				}
			}else{
				ret = (int)SSDP_ERROR.SSDP_ERROR_NORESPONSE;
			}

			return ret;
		}

		/// <summary>
		/// 検索要求に対する応答
		/// </summary>
		/// <param name="st">検索　ST値</param>
		/// <param name="ipEP">送信元IPAddressとPort</param>
		/// <returns></returns>
		private int SendSSDPSearchResponse( int st, IPEndPoint ipEP )
		{
			Socket	socket = null;
			string	strDate = "";	// ＤＡＴＥ値
			string	strLocation = "";	// ＬＯＣＡＴＩＯＮ値
			string	strST = "";	// ＳＴ値
			string	strUSN = "";	// ＵＳＮ値
			string	strServer = "";	// ＳＥＲＶＥＲ値

			HTTPMessage	httpMsg = new HTTPMessage();

			int index = UPnPManager.GetIndexFormMyIPAddress( IPAddr );

			// XML定義名;
			string XML_DEFINITION_NAME = "/Mcrew/DeviceDesc-" + index.ToString() + ".xml";

			// メッセージシーケンスのパース結果がＳＴヘッダ値異常は、エラー応答を返す
			if( st == (int)SSDP_ERROR.SSDP_ERROR_NORESPONSE ){ // 応答しない
				// NORESPONSE ends here with −1 before any socket is created.
				return -1;
			} else if( st == (int)SSDP_ERROR.SSDP_ERROR_MANHEADER ){ // 前提ヘッダが反応できない時
				// A MAN failure is answered with the 412 status line only, with no other headers.
				httpMsg.SetHTTPStatus( "HTTP/1.1 412 Precondition Failed" );
				httpMsg.SetEndHeader();
			}else{
				httpMsg.SetHTTPStatus( "HTTP/1.1 200 OK" );
				httpMsg.SetHeaderValue( "CACHE-CONTROL", "max-age=" + MAX_AGE.ToString() );	// アドバタイズメントメッセージの有効期間

				// ＤＡＴＥ値の設定
				strDate  = LocalTime.GetLocalTimeString();
				strDate += " GMT"; // 固定です
				httpMsg.SetHeaderValue( "Date", strDate );		// 送信日時

				// LOCATION値の設定(UPnP デバイスの記述文書が置かれているURLを指定する。XMLの場所)
				strLocation = "http://" + IPAddr + ":" + PSOAPPort.ToString();
					
				// Every matched ST appends the same description path, so LOCATION does not vary by
				// target. A value with no case here, such as 5, leaves LOCATION as host and port
				// only.
				switch( st ){
				case (int)SSDP_ST_HEADER.ST_UUID:
					strLocation += XML_DEFINITION_NAME;
					break;

				case (int)SSDP_ST_HEADER.ST_ROOTDEVICE:	// rootdevice
					strLocation += XML_DEFINITION_NAME;
					break;

				case (int)SSDP_ST_HEADER.ST_DEVICETYPE_MEDIASERVER:	// MediaServer
					strLocation += XML_DEFINITION_NAME;
					break;

				case (int)SSDP_ST_HEADER.ST_SERVICETYPE_CDS:	// ContentDirectory
					strLocation += XML_DEFINITION_NAME;
					break;

				case (int)SSDP_ST_HEADER.ST_SERVICETYPE_CMS:	// ConnectionManager
					strLocation += XML_DEFINITION_NAME;
					break;
				}
				httpMsg.SetHeaderValue( "LOCATION", strLocation );	// 機器設定のXMLファイルのURL

				// SERVER値の設定　OS名／バージョン　UPnP／バージョン　各プロダクトの名前／バージョン
				strServer = SystemInfo.GetOSVersionName();
				strServer += " UPnP/1.0 Mcrew-Webradio-Server/1.0";
				httpMsg.SetHeaderValue( "SERVER", strServer );

				// ＳＴ値の設定
				switch( st ){
				case (int)SSDP_ST_HEADER.ST_ROOTDEVICE:  // ルートデバイス
					strST = "upnp:rootdevice";
					break;

				case (int)SSDP_ST_HEADER.ST_UUID:  // デバイス
					strST = "uuid:" + RegEdit.GetUDN( IPAddr );
					break;

				case (int)SSDP_ST_HEADER.ST_DEVICETYPE_MEDIASERVER:  // デバイスタイプ ： MediaServer
					strST = "urn:schemas-upnp-org:device:MediaServer:1";
					break;

				case (int)SSDP_ST_HEADER.ST_SERVICETYPE_CDS:  // サービスタイプ ： ContentDirectory
					strST = "urn:schemas-upnp-org:service:ContentDirectory:1";
					break;

				case (int)SSDP_ST_HEADER.ST_SERVICETYPE_CMS:  // サービスタイプ ： ConnectionManager
					strST = "urn:schemas-upnp-org:service:ConnectionManager:1";
					break;

				// Recive expands ssdp:all into five calls, so st is never 5 when called from
				// there; a 5 passed in directly is answered as rootdevice.
				case (int)SSDP_ST_HEADER.ST_SSDPALL:  // ssdp:all
					strST = "upnp:rootdevice";
					break;
				}
				httpMsg.SetHeaderValue( "ST", strST );

				// ＵＳＮ値の設定
				strUSN =  "uuid:" + RegEdit.GetUDN( IPAddr );
				switch( st ){
				case (int)SSDP_ST_HEADER.ST_ROOTDEVICE: // ルートデバイス
					strUSN += "::upnp:rootdevice";
					break;

				case (int)SSDP_ST_HEADER.ST_DEVICETYPE_MEDIASERVER: // デバイスタイプ ： MediaServer
					strUSN += "::urn:schemas-upnp-org:device:MediaServer:1";
					break;

				case (int)SSDP_ST_HEADER.ST_SERVICETYPE_CDS: // サービスタイプ ： ContentDirectory
					strUSN += "::urn:schemas-upnp-org:service:ContentDirectory:1";
					break;

				case (int)SSDP_ST_HEADER.ST_SERVICETYPE_CMS: // サービスタイプ ： ConnectionManager
					strUSN += "::urn:schemas-upnp-org:service:ConnectionManager:1";
					break;

				case (int)SSDP_ST_HEADER.ST_SSDPALL: // ssdp:all
					strUSN += "::upnp:rootdevice";
					break;
				}
				httpMsg.SetHeaderValue( "USN", strUSN );

				// ＥＸＴ値設定　　固定値を返す
				httpMsg.SetHeaderValue( "EXT", "" );

				httpMsg.SetEndHeader();
			}

			// Each reply uses a new socket bound to the same local address and port as
			// MultiSendSocket, so the reply leaves from the SSDP port; this relies on ReuseAddress
			// being set on both sockets.
			int UDP_PORT = RegEdit.GetPort( PortId.UDP );
			IPEndPoint	ipepLclEndPoint = new IPEndPoint( IPAddress.Parse( IPAddr ), UDP_PORT );

			// Create Socket
			socket = new Socket( AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp );
			if( socket == null ){
				return -1;
			}

			// リモートアドレスの再利用を可能にする
			try{
				socket.SetSocketOption( SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, 1 );
				socket.Bind( ipepLclEndPoint );
			}catch{
				// If setting the option or binding fails, the socket is closed and −1 is returned
				// without sending.
				ExceptionSocket.Close( socket );
				return -1;
			}

			byte [] byteSendBuffer = Encoding.UTF8.GetBytes( httpMsg.Header );
			//送信
			int ret = ExceptionSocket.SendTo(
				socket,
				byteSendBuffer,
				0,
				byteSendBuffer.GetLength(0),
				SocketFlags.None,
				ipEP
			);

			// The socket is closed after every send, whatever SendTo returned.
			ExceptionSocket.Close( socket );

			return ret;
		}

		#region プロパティ
		/// <summary>
		/// SOAPポート番号を設定する
		/// </summary>
		public int SOAPPort
		{
			// SOAPPort supplies the port in LOCATION for both alive NOTIFY messages and search
			// replies.
			get{ return this.PSOAPPort;		}
			set{ this.PSOAPPort = value;	}
		}
		#endregion

	}
}
