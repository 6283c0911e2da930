/*
 * Implements the HTTP side of a UPnP service over one accepted TCP socket at a time. A request
 * string passed to Receive is parsed, and GET, HEAD, POST and SUBSCRIBE/UNSUBSCRIBE are handed to
 * abstract methods of a derived class. Any other request gets an empty error reply before the
 * socket is closed. The class also keeps the GENA event subscription list that subscribe, renew,
 * unsubscribe and notify share, and each of these first drops expired entries before reading or
 * editing the list. Notifications open their own outgoing TCP connection per subscriber, bound to
 * the service's address, and advance that subscriber's sequence number. SetSocket must be called
 * before Receive so replies have a socket to go to.
 */
using System;
using System.Collections;
using System.Text;
using System.Net;
using System.Net.Sockets;

namespace NordaLio.MusicServer.Service.MimeLia
{
	/// <summary>
	/// BaseService の概要の説明です。
	/// </summary>
	public abstract class BaseService
	{

		/// <summary>
		/// One event subscription. It is a value type stored boxed in an ArrayList, so a change to
		/// a copy taken from the list only takes effect once the copy is assigned back to the same
		/// index.
		/// </summary>
		public struct GENACallback
		{
			/// <summary>
			/// Tick count when the subscription was made or last renewed. Expiry checks subtract it
			/// from the current tick count as unsigned values, so the difference stays correct when
			/// the counter wraps.
			/// </summary>
			public uint Tickcount;
			/// <summary>
			/// Lifetime in seconds. Expiry checks multiply it by 1000 to compare with tick
			/// differences, so 1800 allows 1,800,000 ticks.
			/// </summary>
			public uint Timeout;
			/// <summary>
			/// Subscription ID sent back to the subscriber, "uuid:" followed by a new GUID, and the
			/// key for renew, unsubscribe and initial-notify lookups.
			/// </summary>
			public string SID;
			public string Url;
			/// <summary>
			/// Event sequence number sent in the SEQ header; it starts at 0 and is raised by one
			/// after each notify attempt to this subscriber.
			/// </summary>
			public int SEQ;
			/// <summary>
			/// When true the entry never expires, whatever Timeout holds.
			/// </summary>
			public bool infinite;
			public GENACallback(uint tc, uint to, string sid, string url, int seq, bool infin)
			{
				Tickcount = tc;
				Timeout = to;
				SID = sid;
				Url = url;
				SEQ = seq;
				infinite = infin;
			}
		};

		/// <summary>
		/// Local address as text, parsed to bind every outgoing NOTIFY socket with port 0 so the
		/// system picks the port.
		/// </summary>
		protected string IPAddr;
		/// <summary>
		/// Connection of the request currently handled; replies are written to it, and the error
		/// and GENA paths close it.
		/// </summary>
		protected Socket TcpSocket;
		protected IPEndPoint GENAEndPoint;
		/// <summary>
		/// Holds boxed GENACallback values; entries are added only by SetSubscribeResponse and
		/// removed by unsubscribe or expiry.
		/// </summary>
		protected ArrayList GENACallbackArray = new ArrayList();

		public BaseService(string ipaddr)
		{
			IPAddr = ipaddr;
		}

		/// <summary>
		/// 処理を終了する場合に呼ばれます。
		/// </summary>
		public virtual void EndProcess()
		{
		}

		/// <summary>
		/// ソケットをセットします。
		/// </summary>
		/// <param name="socket">TCP通信用のソケット</param>
		/// <returns>true/false</returns>
		public virtual bool SetSocket(Socket socket, IPEndPoint ipEP)
		{
			// A previous connection is closed before being replaced, so only the most recent
			// socket is kept per instance.
			if ( (TcpSocket != null) && (TcpSocket.SocketType != SocketType.Unknown) ) {
				ExceptionSocket.Close(TcpSocket);
				TcpSocket = null;
			}

			TcpSocket = socket;
			GENAEndPoint = ipEP;

			return true;
		}

		/// <summary>
		/// 通信データを解析して応答を返します。
		/// </summary>
		/// <param name="sRecvData">受け取ったデータ</param>
		/// <returns>送信した数</returns>
		public int Receive(string sRecvData)
		{
			// The result is that of SendResponse: the count from the chosen handler, or -1 when
			// the request was answered with an error.
			return SendResponse(sRecvData);
		}

		/// <summary>
		/// 送信を行います。
		/// </summary>
		/// <param name="sRequest">受け取ったデータ</param>
		/// <returns>送信した数(-1:解析エラー)</returns>
		private int SendResponse(string sRequest)
		{
			HTTPMessage MessageHeader = new HTTPMessage();

			// Method and version come from the parsed request line; dispatch only happens when
			// IsResponseVersion accepts the version, otherwise the request falls through to the
			// error reply.
			MessageHeader.SetAlldata(sRequest);
			string SendMethod = MessageHeader.Method;
			string SendVersion = MessageHeader.Version;

			bool isBadMPPOST = false;
			if (HTTPMessage.IsResponseVersion(SendVersion))
			{
				if ( SendMethod.CompareTo("GET") == 0 )
				{
					return SendGetResponse(sRequest, false);
				}
					//HEADに対しても応答する
				else if (SendMethod.CompareTo("HEAD") == 0)
				{
					return SendGetResponse(sRequest, true);
				}
				else if (SendMethod.CompareTo("POST") == 0)
				{
					return SendSOAPResponse(sRequest);
				}
				else if (SendMethod.CompareTo("M-POST") == 0)
				{
					// CheckMPOSTMetod returns true when MAN names a namespace and the matching
					// "<ns>-SOAPAction" header is present; such an M-POST is answered 405, while
					// one lacking them gets the 400 below.
					if (CheckMPOSTMetod(MessageHeader))
					{
						isBadMPPOST = true;
					}
				}
				else if ((SendMethod.CompareTo("SUBSCRIBE") == 0) || (SendMethod.CompareTo("UNSUBSCRIBE") == 0))
				{
					return SendGENAResponse(sRequest);
				}
			}

			// Reached for unknown methods, unaccepted versions and every M-POST; the reply has no
			// body and closes the connection.
			HTTPMessage ResponseHeader = new HTTPMessage();
			byte[] response;
			string sStatus;
			if (isBadMPPOST)
			{
				sStatus = "HTTP/1.1 " + UPnPError.GetErrorStatus(eErrorCode.eERR_405_METHOD_NOT_ALLOWED);
			}
			else
			{
				sStatus = "HTTP/1.1 " + UPnPError.GetErrorStatus(eErrorCode.eERR_400_BAD_REQUEST);
			}
			ResponseHeader.SetHTTPStatus(sStatus);
			ResponseHeader.SetHeaderValue("CONTENT-LENGTH", "0");
			ResponseHeader.SetHeaderValue("CONNECTION", "close");
			ResponseHeader.SetEndHeader();
			response = Encoding.UTF8.GetBytes(ResponseHeader.Header);

			ExceptionSocket.Send(TcpSocket, response, 0, response.GetLength(0), SocketFlags.None);

			ExceptionSocket.Close(TcpSocket);

			// -1 tells the caller the error path ran, even though a reply was sent.
			return -1;
		}

		/// <summary>
		/// GENA応答を返します。
		/// </summary>
		/// <param name="sSID">UUID.</param>
		/// <param name="reserve">通知リストへの登録有無</param>
		/// <param name="sRequest">受け取ったデータ</param>
		/// <returns>送信した数</returns>
		protected int SendGENAResponseBase(string sRequest, out string sSID, out bool reserve)
		{
			HTTPMessage requestHeader = new HTTPMessage();
			HTTPMessage responseHeader = new HTTPMessage();
			string sGENAHeader;

			int SendLength = -1;

			// Outputs are cleared first so UNSUBSCRIBE and unknown methods report no SID and no
			// new registration.
			sSID = "";
			reserve = false;
			requestHeader.SetAlldata(sRequest);

			string sMethod = requestHeader.Method;
			if (sMethod.CompareTo("SUBSCRIBE") == 0)
			{
				// Only this branch can set reserve to true, which happens when a new subscription
				// was added; sSID then holds its ID.
				this.SetSubscribeResponse(requestHeader, ref responseHeader, out sSID, out reserve);
			}
			else if (sMethod.CompareTo("UNSUBSCRIBE") == 0)
			{
				this.SetUnSubscribeResponse(requestHeader, ref responseHeader);
			}
			else
			{
				string sStatus;
				sStatus = "HTTP/1.1 " + UPnPError.GetErrorStatus(eErrorCode.eERR_400_BAD_REQUEST);
				responseHeader.SetHTTPStatus(sStatus);
				responseHeader.SetHeaderValue("CONTENT-LENGTH", "0");
				responseHeader.SetHeaderValue("CONNECTION", "close");
				responseHeader.SetEndHeader();
			}

			// Whichever branch ran has finished the header with SetEndHeader, so the header is the
			// whole reply.
			sGENAHeader = responseHeader.Header;

			byte[] sendGENA = Encoding.UTF8.GetBytes(sGENAHeader);
			SendLength = ExceptionSocket.Send(TcpSocket, sendGENA, 0, sendGENA.GetLength(0), SocketFlags.None);

			ExceptionSocket.Close(TcpSocket);
			// The field is nulled after closing so a later SetSocket does not close this socket
			// again.
			TcpSocket = null;

			return SendLength;
		}

		/// <summary>
		/// Subscribe要求に対する定型応答を作成します。
		/// </summary>
		protected void SetSubscribeResponse(HTTPMessage requestHeader, ref HTTPMessage responseHeader, out string sSID, out bool reserve)
		{
			string sCallback = "";
			string sUUID = "";
			string sTimeout = "";
			string sTime = "";
			string sStatus = "";
			string sServer = "";
			string sNT = "";
			uint nTimeout = 0;
			int nIndex;
			GENACallback cbData;
			GENACallback GENAdata;
			bool bIsFind = false;
			string g_ip;
			string g_sid;
			bool sendOk = true;
			bool nInfinite = false;

			//期限切れ登録のクリア
			ClearGENAArray();

			reserve = false;


			sCallback = "";
			sSID = "";
			sNT = requestHeader.GetHeaderValue("NT");

			//UUID作成
			System.Guid ObjUUID = System.Guid.NewGuid();
			// A fresh ID is made on every call but used only when a new subscription is added;
			// renewals keep the SID the subscriber sent.
			string sObjUUID = ObjUUID.ToString();
			g_sid = "uuid:"+sObjUUID;

			sCallback = requestHeader.GetHeaderValue("CALLBACK");

			sUUID = requestHeader.GetHeaderValue("SID");

			sTimeout = requestHeader.GetHeaderValue("TIMEOUT");
			// "Second-1800" yields 1800; "Second-infinite" makes ToUInt32 throw, and the catch
			// sets the infinite flag with nTimeout left at 0. Any other text after "Second-", or a
			// header without "Second-", gives 500, while a missing header means infinite.
			if (sTimeout.CompareTo("") != 0) {
				nIndex = sTimeout.IndexOf("Second-", 0);
				if (nIndex >= 0) {
					// Keeps everything after the first "Second-": index 0 plus length 7 leaves
					// "1800" from "Second-1800".
					sTimeout = sTimeout.Substring(nIndex+"Second-".Length, sTimeout.Length-(nIndex+"Second-".Length));
					try {
						nTimeout = System.Convert.ToUInt32(sTimeout);
					}
					catch (Exception) {
						if (sTimeout.ToLower().Equals("infinite")) {
							nInfinite = true;
						}
						else {
							sStatus = "HTTP/1.1 " + UPnPError.GetErrorStatus(eErrorCode.eERR_500_INTERNAL_SERVER_ERROR);
							sendOk = false;
						}
					}
				}
				else {
					sStatus = "HTTP/1.1 " + UPnPError.GetErrorStatus(eErrorCode.eERR_500_INTERNAL_SERVER_ERROR);
					sendOk = false;
				}
			}
			else {
				sTimeout = "Second-infinite";
				nInfinite = true;
			}

			// Branch order: NT present means a new subscription, otherwise CALLBACK alone is
			// rejected, otherwise SID alone means renewal, and otherwise nothing identifies the
			// request.
			if (sendOk) {
				if (sNT.CompareTo("") != 0) {
					//NTがある SUBSCRIBE通知
					if (!sUUID.Equals("")) {
						sStatus = "HTTP/1.1 " + UPnPError.GetErrorStatus(eErrorCode.eERR_400_BAD_REQUEST);
						sendOk = false;
					}
					else {
						//Callbackから<>を抜き取り、URLだけにする。
						if (sCallback.CompareTo("") != 0) {
							int st = 0;
							int end = 0;
							// Keeps the text between the first '<' and the first '>', so a
							// bracketed URL loses its brackets; missing or reversed brackets leave
							// an empty callback, which then fails CheckURL.
							st = sCallback.IndexOf("<");
							end = sCallback.IndexOf(">");
							if (st != -1 && end != -1 && end > st)
								sCallback = sCallback.Substring(st+1, end-(st+1));
							else
								sCallback = "";
						}

						if ( sNT.Equals("upnp:event") && CheckURL(sCallback) ) {
							if (!bIsFind) {
								// New entries start at SEQ 0 with the current tick count, and sSID
								// is set so the 200 reply carries the new ID.
								cbData = new GENACallback();
								cbData.Tickcount = WinAPI.GetTickCount();
								cbData.Timeout = nTimeout;
								cbData.Url = sCallback;
								cbData.SID = g_sid;
								cbData.SEQ = 0;
								cbData.infinite = nInfinite;
								sSID = g_sid;

								GENACallbackArray.Add(cbData);
								reserve = true;
							}
						}
						else {
							sStatus = "HTTP/1.1 " + UPnPError.GetErrorStatus(eErrorCode.eERR_GENA_412_PRECONDITION_FAILED);
							sendOk = false;
						}
					}
				}
				else if (!sNT.Equals("")) {
					sStatus = "HTTP/1.1 " + UPnPError.GetErrorStatus(eErrorCode.eERR_400_BAD_REQUEST);
					sendOk = false;
				}
				else if (!sCallback.Equals("")) {
					//NTがなくCALLBACKがある時
					sStatus = "HTTP/1.1 " + UPnPError.GetErrorStatus(eErrorCode.eERR_GENA_412_PRECONDITION_FAILED);
					sendOk = false;
				}
				else if (sUUID.CompareTo("") != 0) {
					//CALLBACK,NTがない時 SUBSCRIBE更新
					g_ip = GENAEndPoint.ToString();
					// Renewal gives the first entry with the given SID a new tick count, timeout
					// and infinite flag, keeping its URL and SEQ. The updated copy is written back
					// because the list holds boxed structs.
					for (int i = 0; i < GENACallbackArray.Count; i++) {
						GENAdata = (GENACallback) GENACallbackArray[i];
						if (GENAdata.SID.CompareTo(sUUID) == 0) {
							GENAdata.Tickcount	= WinAPI.GetTickCount();
							GENAdata.Timeout	= nTimeout;
							GENAdata.infinite	= nInfinite;
							GENACallbackArray[i] = GENAdata;
							sSID = sUUID;
							bIsFind = true;
							break;
						}
					}
					// An unknown or already expired SID cannot be renewed, since ClearGENAArray
					// ran first, so 412 is sent.
					if (!bIsFind) {
						sStatus = "HTTP/1.1 " + UPnPError.GetErrorStatus(eErrorCode.eERR_GENA_412_PRECONDITION_FAILED);
						sendOk = false;
					}
				}
				else {
					//SIDも無い時
					sStatus = "HTTP/1.1 " + UPnPError.GetErrorStatus(eErrorCode.eERR_GENA_412_PRECONDITION_FAILED);
					sendOk = false;
				}
			}

			// The success reply echoes the timeout in the form it was read: "Second-" plus
			// seconds, or "Second-infinite".
			if (sendOk) {
				responseHeader.SetHTTPStatus("HTTP/1.1 200 OK");
				sTime = LocalTime.GetLocalTimeString() + " GMT";
				responseHeader.SetHeaderValue("DATE", sTime);
				sServer = SystemInfo.GetOSVersionName() + " UPnP/1.0 Priravel-Webradio-Server/1.0";
				responseHeader.SetHeaderValue("SERVER", sServer);
				responseHeader.SetHeaderValue("SID", sSID);
				sTimeout = nInfinite ? "Second-infinite" : "Second-" + nTimeout.ToString();
				responseHeader.SetHeaderValue("TIMEOUT", sTimeout);
				responseHeader.SetHeaderValue("CONTENT-LENGTH", "0");
				responseHeader.SetHeaderValue("CONNECTION", "close");
				responseHeader.SetEndHeader();
			}
			else {
				// On failure only the status chosen above is sent, with no SID or TIMEOUT.
				responseHeader.SetHTTPStatus(sStatus);
				responseHeader.SetHeaderValue("CONTENT-LENGTH", "0");
				responseHeader.SetHeaderValue("CONNECTION", "close");
				responseHeader.SetEndHeader();
			}

		}

		/// <summary>
		/// UnSubscribe要求に対する定型応答を作成します。
		/// </summary>
		protected void SetUnSubscribeResponse(HTTPMessage requestHeader, ref HTTPMessage responseHeader)
		{
			string sCallback = "";
			string sUUID = "";

			//期限切れ登録のクリア
			ClearGENAArray();

			string sMsg;
			GENACallback GENAdata;
			bool bIsFind = false;
			string g_ip;

			sCallback	= requestHeader.GetHeaderValue("CALLBACK");
			sUUID		= requestHeader.GetHeaderValue("SID");
			string sNT = requestHeader.GetHeaderValue("NT");

			// Unsubscribe needs a SID and neither CALLBACK nor NT. A SID with either header gives
			// 400, and no SID gives 412.
			if (sUUID.CompareTo("") != 0) {
				if (sCallback.Equals("") && sNT.Equals("")) {
					//SIDの一致をみる
					g_ip = GENAEndPoint.ToString();
					// Removes only the first matching entry and stops, so the removal cannot
					// disturb later loop indexes.
					for (int i = 0; i < GENACallbackArray.Count; i++) {
						GENAdata = (GENACallback) GENACallbackArray[i];
						if (GENAdata.SID.CompareTo(sUUID) == 0) {
							bIsFind = true;
							GENACallbackArray.RemoveAt(i);
							break;
						}
					}

					if (bIsFind) {
						//応答ヘッダ生成
						sMsg  = "HTTP/1.1 200 OK";
					}
					else {
						sMsg = "HTTP/1.1 " + UPnPError.GetErrorStatus(eErrorCode.eERR_GENA_412_PRECONDITION_FAILED);
					}
				}
				else {
					sMsg = "HTTP/1.1 " + UPnPError.GetErrorStatus(eErrorCode.eERR_400_BAD_REQUEST);
				}
			}
			else {
				//SIDも無い時
				sMsg = "HTTP/1.1 " + UPnPError.GetErrorStatus(eErrorCode.eERR_GENA_412_PRECONDITION_FAILED);
			}

			// Every outcome gets the same empty, closing reply shape.
			responseHeader.SetHTTPStatus(sMsg);
			responseHeader.SetHeaderValue("CONTENT-LENGTH", "0");
			responseHeader.SetHeaderValue("CONNECTION", "close");
			responseHeader.SetEndHeader();
		}

		/// <summary>
		/// 通知先の"ホスト[:ポート]"をIPアドレスとポートに分けます。ポート省略時はHTTPの既定ポート。
		/// </summary>
		private static void SplitHost(string sHost, out string sIP, out string sPort)
		{
			// Splits at the first ':', so "h:8080" gives "h" and "8080", and "h" alone gives port
			// "80".
			int nSep = sHost.IndexOf(":", 0);
			if (nSep < 0) {
				sIP = sHost;
				sPort = "80";
			}
			else {
				sIP = sHost.Substring(0, nSep);
				sPort = sHost.Substring(nSep+1, sHost.Length-(nSep+1));
			}
		}

		/// <summary>
		/// 通知要求登録端末にNotifyを送信し、応答データを受け取ります。
		/// </summary>
		protected int SendGENANotify(string[] variableName, string[] str)
		{
			GENANotify xmlMsg = new GENANotify();
			GENACallback GENAdata;
			// One tick reading is taken before the loop so every subscriber is judged against the
			// same instant.
			uint sTick = WinAPI.GetTickCount();
			uint nTimeout;
			string sURI, sHost, sMsg, sIP, sPort;
			int nSep1, nSep2;
			int nStrLength;

			string sHeader;				//通知用ヘッダ
			Socket TcpClient = null;	//NOTIFY送信用SOCKET
			int nIntReturn = -1;

			int nPort = 0;												//通知先ポート
			byte[] result = new byte[Define.MAX_MESSAGEPACKET_SIZE];							//受信用
			IPEndPoint bind = null;
			IPEndPoint ClientEP = null;

			//期限切れ登録のクリア
			ClearGENAArray();
			//登録数分ループ
			for (int i = 0; i < GENACallbackArray.Count; i++) {
				GENAdata = (GENACallback) GENACallbackArray[i];
				//タイムアウト時間チェック
				nTimeout = GENAdata.Timeout*1000;
				// An entry is used while its age in ticks is within Timeout*1000 or it is
				// infinite; ClearGENAArray has just removed the rest with the opposite test.
				if ((sTick - GENAdata.Tickcount) <= nTimeout || GENAdata.infinite) {
					//時間以内だったら
					TcpClient = new Socket( AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp );
					bind = new IPEndPoint( IPAddress.Parse(IPAddr), 0 );

					ExceptionSocket.Bind(TcpClient, bind);

					//ホスト名とURLの切出し
					int nRet;
					// The host starts right after the scheme prefix and the path starts at the
					// next '/'; a URL without one has no path.
					if ((nRet=GENAdata.Url.IndexOf("http://",0)) < 0) {
						nSep1 = GENAdata.Url.IndexOf( "https://", 0);
						nSep1 += "https://".Length;
					}
					else {
						nSep1=nRet;
						nSep1+="http://".Length;
					}

					nSep2 = GENAdata.Url.IndexOf("/", nSep1);
					if (nSep2 >= 0) {
						sHost = GENAdata.Url.Substring(nSep1, nSep2-nSep1);
						sURI = GENAdata.Url.Substring(nSep2, GENAdata.Url.Length - nSep2);
					}
					else {
						sHost = GENAdata.Url.Substring(nSep1, GENAdata.Url.Length-nSep1);
						sURI = "";
					}

					// A subscriber without a path is skipped and its SEQ is not advanced.
					if (sURI.Equals("")) {
						//ぱす名無し
						ExceptionSocket.Close(TcpClient);
						continue;
					}
					//送信データ作成
					//通知用IPアドレス,ポート取得
					SplitHost(sHost, out sIP, out sPort);
					try {
						nPort = System.Convert.ToInt32(sPort);
					}
					catch (Exception) {
						//取得エラー
						continue;
					}

					ClientEP = new IPEndPoint( IPAddress.Parse(sIP), nPort );

					// The body holds one property per variable, pairing variableName[j] with
					// str[j], so str must be at least as long as variableName.
					xmlMsg.SetStartXML();
					xmlMsg.SetStartPropertySet();

					for (int j = 0; j < variableName.GetLength(0); j++) {
						xmlMsg.SetStartProperty();

						xmlMsg.SetArgument(variableName[j], str[j]);

						xmlMsg.SetEndProperty();
					}

					xmlMsg.SetEndPropertySet();

					string sMessage = xmlMsg.XML;
					byte[] data = System.Text.Encoding.UTF8.GetBytes( sMessage );

					nStrLength = data.GetLength(0);

					// The request line uses the callback path, and HOST repeats host and port as
					// written in the callback URL.
					sMsg = "NOTIFY "+sURI+" HTTP/1.1";
					xmlMsg.SetHTTPStatus(sMsg);
					xmlMsg.SetHeaderValue("HOST", sHost);
					xmlMsg.SetHeaderValue("CONTENT-TYPE", "text/xml; charset=\"utf-8\"");
					xmlMsg.SetHeaderValue("CONTENT-LENGTH", nStrLength.ToString());
					xmlMsg.SetHeaderValue("CONNECTION", "close");
					xmlMsg.SetHeaderValue("NT", "upnp:event");
					xmlMsg.SetHeaderValue("NTS", "upnp:propchange");
					xmlMsg.SetHeaderValue("SID", GENAdata.SID);
					xmlMsg.SetHeaderValue("SEQ", Convert.ToString(GENAdata.SEQ));
					xmlMsg.SetEndHeader();
					sHeader = xmlMsg.Header;

					ExceptionSocket.Connect(TcpClient, ClientEP);

					// Poll waits up to 3,000,000 microseconds, 3 seconds, for the connection to
					// become writable; the body is sent only if the header send returned a
					// positive count.
					if ( TcpClient.Poll(3000000, SelectMode.SelectWrite) )
					{
						byte[] sNotify = System.Text.Encoding.UTF8.GetBytes(sHeader);
		
						nIntReturn = ExceptionSocket.Send(TcpClient, sNotify, 0, sNotify.GetLength(0), SocketFlags.None);

						if (nIntReturn > 0) {
							nIntReturn = ExceptionSocket.Send(TcpClient, data, 0, data.GetLength(0), SocketFlags.None);
						}

						ExceptionSocket.Listen(TcpClient, 10);

						// Waits up to another 3 seconds for the subscriber's reply, which is read
						// into the buffer but not examined.
						if ( TcpClient.Poll(3000000, SelectMode.SelectRead) )
						{
							nIntReturn = ExceptionSocket.Receive(TcpClient, result, 0, Define.MAX_MESSAGEPACKET_SIZE, SocketFlags.None);
						}

						if ( (TcpClient != null) && (TcpClient.SocketType != SocketType.Unknown) ) {
							ExceptionSocket.Close(TcpClient);
							TcpClient = null;
						}
					}
					//順序を進める
					GENAdata.SEQ++;
					// The raised SEQ is stored after every attempt on a live entry with a path and
					// port, even when the connection never became writable.
					GENACallbackArray[i] = GENAdata;
				}
			}

			// The result comes from the last subscriber tried: bytes received, bytes sent, or -1
			// when no subscriber was reached.
			return nIntReturn;
		}

		/// <summary>
		/// 通知要求登録端末にNotifyを送信し、応答データを受け取ります。
		/// </summary>
		protected int SendGENAInitializeNotify(string sSID, string[] variableName, string[] str)
		{
			GENANotify xmlMsg = new GENANotify();
			GENACallback GENAdata;
			uint sTick = WinAPI.GetTickCount();
			uint nTimeout;
			string sURI, sHost, sMsg, sIP, sPort;
			int nSep1, nSep2;
			int nStrLength;

			string sHeader;				//通知用ヘッダ
			Socket TcpClient = null;	//NOTIFY送信用SOCKET
			int nIntReturn = -1;

			int nPort;													//通知先ポート
			byte[] result = new byte[Define.MAX_MESSAGEPACKET_SIZE];							//受信用
			IPEndPoint ClientEP = null;
			IPEndPoint bind = null;

			//期限切れ登録のクリア
			ClearGENAArray();
			//登録数分ループ
			for (int i = 0; i < GENACallbackArray.Count; i++) {
				GENAdata = (GENACallback) GENACallbackArray[i];
				//タイムアウト時間チェック
				nTimeout = GENAdata.Timeout*1000;
				// Uses the same liveness test as SendGENANotify, but only the entry whose SID
				// equals sSID is notified, and the loop stops after it.
				if ((sTick - GENAdata.Tickcount) <= nTimeout || GENAdata.infinite) {
					//時間以内だったら
					if (sSID.Equals(GENAdata.SID)) {
						TcpClient = new Socket( AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp );
						bind = new IPEndPoint( IPAddress.Parse(IPAddr), 0 );

						ExceptionSocket.Bind(TcpClient, bind);
						//ホスト名とURLの切出し
						int nRet;
						if ((nRet=GENAdata.Url.IndexOf("http://",0)) < 0) {
							nSep1 = GENAdata.Url.IndexOf( "https://", 0);
							nSep1 += "https://".Length;
						}
						else {
							nSep1=nRet;
							nSep1+="http://".Length;
						}

						nSep2 = GENAdata.Url.IndexOf("/",nSep1);
						if (nSep2 >= 0) {
							sHost = GENAdata.Url.Substring(nSep1, nSep2-nSep1);
							sURI = GENAdata.Url.Substring(nSep2, GENAdata.Url.Length-nSep2);
						}
						else {
							sHost = GENAdata.Url.Substring(nSep1,  GENAdata.Url.Length-nSep1);
							sURI = "";
						}

						// Unlike SendGENANotify, a missing path ends the whole call with -1.
						if (sURI.Equals("")) {
							//ぱす名無し
							return -1;
						}
						//送信データ作成
						//通知用IPアドレス,ポート取得
						SplitHost(sHost, out sIP, out sPort);
						try {
							nPort = System.Convert.ToInt32(sPort);
						}
						catch (Exception) {
							//取得エラー
							continue;
						}

						ClientEP  = new IPEndPoint( IPAddress.Parse(sIP), nPort );

						xmlMsg.SetStartXML();
						xmlMsg.SetStartPropertySet();
						for (int j = 0; j < variableName.GetLength(0); j++) {
							xmlMsg.SetStartProperty();
							xmlMsg.SetArgument(variableName[j], str[j]);
							xmlMsg.SetEndProperty();
						}
						xmlMsg.SetEndPropertySet();
						string sMessage = xmlMsg.XML;
						byte[] data = System.Text.Encoding.UTF8.GetBytes( sMessage );
						nStrLength = data.GetLength(0);

						sMsg = "NOTIFY "+sURI+" HTTP/1.1";
						xmlMsg.SetHTTPStatus(sMsg);
						xmlMsg.SetHeaderValue("HOST", sHost);
						xmlMsg.SetHeaderValue("CONTENT-TYPE", "text/xml; charset=\"utf-8\"");
						xmlMsg.SetHeaderValue("CONTENT-LENGTH", nStrLength.ToString());
						xmlMsg.SetHeaderValue("CONNECTION", "close");
						xmlMsg.SetHeaderValue("NT", "upnp:event");
						xmlMsg.SetHeaderValue("NTS", "upnp:propchange");
						xmlMsg.SetHeaderValue("SID", GENAdata.SID);
						xmlMsg.SetHeaderValue("SEQ", Convert.ToString(GENAdata.SEQ));
						xmlMsg.SetEndHeader();
						sHeader = xmlMsg.Header;

						// The socket is switched to non-blocking before Connect, and the write
						// poll waits only 30,000 microseconds, 30 ms, before giving up on this
						// subscriber.
						TcpClient.Blocking = false;
						ExceptionSocket.Connect(TcpClient, ClientEP);

						if ( TcpClient.Poll(30000, SelectMode.SelectWrite) )
						{
							byte[] sNotify = System.Text.Encoding.UTF8.GetBytes(sHeader);
			
							nIntReturn = ExceptionSocket.Send(TcpClient, sNotify, 0, sNotify.GetLength(0), SocketFlags.None);

							if (nIntReturn > 0) {
								nIntReturn = ExceptionSocket.Send(TcpClient, data, 0, data.GetLength(0), SocketFlags.None);
							}

							ExceptionSocket.Listen(TcpClient, 10);

							if ( TcpClient.Poll(3000000, SelectMode.SelectRead) )
							{
								nIntReturn = ExceptionSocket.Receive(TcpClient, result, 0, Define.MAX_MESSAGEPACKET_SIZE, SocketFlags.None);
								if (nIntReturn > 0) {
									string sRtn = System.Text.Encoding.UTF8.GetString(result);
								}
							}

							if ( (TcpClient != null) && (TcpClient.SocketType != SocketType.Unknown) ) {
								ExceptionSocket.Close(TcpClient);
								TcpClient = null;
							}
						}
						//順序を進める
						GENAdata.SEQ++;
						GENACallbackArray[i] = GENAdata;
						break;
					}
				}
			}
			// Returns -1 when no live entry has the SID.
			return nIntReturn;
		}

		/// <summary>
		///	期限切れ登録のクリア
		/// </summary>
		private void ClearGENAArray()
		{
			// Removes entries whose age exceeds Timeout*1000 ticks unless they are infinite. After
			// RemoveAt, i is stepped back so the element shifted into i is still checked.
			if (GENACallbackArray.Count > 0) {
				uint sTick = WinAPI.GetTickCount();
				for (int i = 0; i < GENACallbackArray.Count; i++) {
					GENACallback GENAdata = (GENACallback) GENACallbackArray[i];

					uint nTimeOut = GENAdata.Timeout*1000;
					if ( ((sTick - GENAdata.Tickcount) > nTimeOut) && (!GENAdata.infinite) ) {
						GENACallbackArray.RemoveAt(i);
						i--;
					}
				}
			}

		}

		private bool CheckURL(string sCallbackURL)
		{
			bool bRtn = true;

			if ( (sCallbackURL.IndexOf("http://", 0) != 0) && (sCallbackURL.IndexOf("https://", 0) != 0) )
				bRtn = false;

			return bRtn;
		}

		/// <summary>
		/// GET/HEAD 応答を返します。
		/// </summary>
		/// <param name="sRequest">受け取ったデータ</param>
		/// <param name="bHead">HEAD要求かどうか</param>
		/// <returns>送信した数</returns>
		abstract protected int SendGetResponse(string sRequest, bool bHead);

		/// <summary>
		/// SOAP 応答を返します。
		/// </summary>
		/// <param name="sRequest">受け取ったデータ</param>
		/// <returns>送信した数</returns>
		abstract protected int SendSOAPResponse(string sRequest);

		/// <summary>
		/// GENA応答を返します。
		/// </summary>
		/// <param name="sRequest">受け取ったデータ</param>
		/// <returns>送信した数</returns>
		abstract protected int SendGENAResponse(string sRequest);

		private bool CheckMPOSTMetod(HTTPMessage header)
		{
			string sMAN = "";
			bool ret = false;

			sMAN = header.GetHeaderValue("MAN");

			if (!sMAN.Equals("")) {
				// The namespace is everything after the first "ns=", which must not sit at
				// position 0 of MAN; for example, ns=01 makes the code look for an "01-SOAPAction"
				// header.
				int index = sMAN.IndexOf("ns=");
				if (index > 0) {
					string sNameSpace;
					string sSOAPAction = "";
					index += "ns=".Length;
					sNameSpace = sMAN.Substring(index, sMAN.Length-index);
					sSOAPAction = header.GetHeaderValue(sNameSpace+"-SOAPAction");
					if (!sSOAPAction.Equals("")) {
						ret = true;
					}
				}
			}

			return ret;
		}

	}
}
