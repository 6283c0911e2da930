/*
 * Runs the SENA listener: a TCP socket on a port kept in the registry accepts connections, reads
 * one HTTP-framed request from each and queues it with its socket as a RequestInfo. SendProc
 * passes a request on to ParseRecvData, which answers Subscribe requests with a new session ID and
 * keeps those sockets open in SENAArray. SendSENAEvent later writes event text to a subscribed
 * socket by session ID. An observe thread polls the stored sockets about every 100 ms and drops
 * any that turn readable or fail, and ClearSessionID and CheckConnection pause it through two
 * ManualResetEvents before locking SENAArray themselves.
 */
using System;
using System.Threading;
using System.Net;
using System.Net.Sockets;
using System.Collections;

namespace NordaLio.MusicServer.Service.MimeLia
{
	/// <summary>
	/// SENAConnetion の概要の説明です。
	/// </summary>
	public class SENAConnection : TCPConnection
	{
		/// <summary>
		/// One subscription: the socket kept open after a successful Subscribe reply and its
		/// 15-character session ID. As a struct it is boxed into SENAArray, so reading an entry
		/// unboxes a copy; here it is only constructed with subscribe set to true.
		/// </summary>
		struct SENANotify
		{
			public System.Net.Sockets.Socket socket;
			public bool subscribe;
			private IPEndPoint ipEP;
			public string sessionID;

			public SENANotify(System.Net.Sockets.Socket tempSocket, bool sub, IPEndPoint ip, string id)
			{
				socket	= tempSocket;
				subscribe=sub;
				ipEP	= ip;
				sessionID=id;
			}
		}

		// Observe Thread (2005/8/26) Net Use error support
		Thread					ObserveThread = null;
		ManualResetEvent		ObserveThreadEndEvent = null;
		/// <summary>
		/// While set, ObserveProc keeps running polling passes; ClearSessionID and CheckConnection
		/// reset it to hold the thread between passes. It is created set, so polling starts at
		/// once.
		/// </summary>
		ManualResetEvent		ObserveThreadWaitEvent = null;				// ObserveThread Waitting for Lock Flag
		/// <summary>
		/// ObserveProc resets this while a pass runs and sets it afterwards, so a caller waiting on
		/// it knows the current pass has ended.
		/// </summary>
		ManualResetEvent		ObserveThreadProcEvent = null;				// ObserveThread Running Flag

		ArrayList SENAArray = new ArrayList();

		public SENAConnection(string ipAddr):base(ipAddr)
		{
		}
		/// <summary>
		/// The events are created before ObserveProc starts because the thread waits on them
		/// immediately. If Open fails, nothing here is created and false is returned.
		/// </summary>
		public override bool Create()
		{
			base.Create();

			if(Open() == false)
				return false;

			//スレッドの作成
			ObserveThreadEndEvent		= new ManualResetEvent(false);
			ObserveThreadWaitEvent		= new ManualResetEvent(true);
			ObserveThreadProcEvent		= new ManualResetEvent(false);
			if(null == ObserveThread)
			{
				ObserveThread = new Thread(new ThreadStart(ObserveProc));
				ObserveThread.Name = "SENA監視スレッド";
				ObserveThread.Start();
			}
			return true;
		}
		/// <summary>
		/// Closes every subscribed socket and empties SENAArray before the base close, then sets
		/// the end event and joins, so Close blocks until ObserveProc returns, which can take up to
		/// its 100 ms sleep.
		/// </summary>
		public override bool Close()
		{
			bool ret;
			SENANotify sena;

			for(int i=0;i<SENAArray.Count;i++)
			{
				sena = (SENANotify)SENAArray[i];
				ExceptionSocket.Close(sena.socket);
			}
			if(SENAArray.Count != 0)
			{
				SENAArray.Clear();
			}

			ret = base.Close();

			//スレッドの破棄
			if(null != ObserveThread)
			{
				ObserveThreadEndEvent.Set();
				ObserveThread.Join();
				ObserveThread = null;
			}
			return ret;
		}
		
		/// <summary>
		/// Replaces any existing listener and tries consecutive ports from the SENA base port given
		/// by RegEdit.GetPort: 1 port when GetICFVer is below 2, otherwise 10. With base port 5000
		/// and version 2 it tries 5000 to 5009 and keeps the first where both Bind and Listen
		/// succeed, storing it in PPort and writing Port to the registry.
		/// </summary>
		protected override bool CreateSocket()
		{
			bool	SocketCreatedFlag = false;
			bool	bRet = false;

			if((null != TcpSocket) && (TcpSocket.SocketType != SocketType.Unknown)) 
			{
				SocketCreatedFlag = true;
				ExceptionSocket.Close(TcpSocket);
				TcpSocket = null;
			}
			TcpSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
			if(null == TcpSocket)
				return false;
		
			// (2004.11.16)まとめてPORT登録
			RegEdit.DeletePortReg(PortId.SENA);
			int tempPort = RegEdit.GetPort(PortId.SENA);
			if(-1 == tempPort)
				return false;

			int portCnt;
			if(RegEdit.GetICFVer() < 2)	// (2007.11.8)HomeMediaServer ICF SP2(2.0)から
				portCnt = 1;
			else
				portCnt = 10;

			for(int i=0; i < portCnt; i++)
			{
				IPEndPoint	endPoint = new System.Net.IPEndPoint(System.Net.IPAddress.Any, tempPort + i);
				if( ExceptionSocket.Bind(TcpSocket,endPoint) == false)
				{
					continue;
				}
				if( ExceptionSocket.Listen(TcpSocket,Define.CONNECT_BACKLOG) == false)
				{
					continue;
				}
				PPort = tempPort + i;
				RegEdit.WritePort(PortId.SENA, Port);
				bRet = true;
				break;
			}

			if(bRet == false)
			{
				ExceptionSocket.Close(TcpSocket);
				return bRet;
			}

			// CreateSocketEvent is set only when an old listener was replaced, which wakes
			// RecieveThreadProc after its Accept on the closed socket returned null.
			if(true == SocketCreatedFlag)
			{
				CreateSocketEvent.Set();
			}

			return bRet;
		}

		/// <summary>
		/// Accepts and handles one connection at a time on this thread. When Accept returns null
		/// the thread waits instead of spinning: index 0 (EndProcEvent) ends it, while index 1
		/// (CreateSocketEvent) is reset and the loop accepts on the new TcpSocket.
		/// </summary>
		protected override void RecieveThreadProc()
		{
			WaitHandle[] Wait;
			Wait = new WaitHandle[]{  EndProcEvent,CreateSocketEvent};		// (2005.01.11)
			Socket tempSocket = null;
			
			while(true)
			{
				tempSocket = ExceptionSocket.Accept(TcpSocket);

				if(tempSocket != null)
				{
					//受信した要求を処理する
					Recieve(tempSocket,(IPEndPoint)tempSocket.RemoteEndPoint);
					continue;
				}

				// (2005.01.11)ガベージ発生対策
				//イベントを待つ
				int ret = WaitHandle.WaitAny(Wait);
				switch(ret)
				{
					case 0:
						//停止イベントのとき 抜ける
						return;
					case 1:
						//リスナーソケット再作成イベント
						CreateSocketEvent.Reset();
						break;
				}
			}
		}
		
		/// <summary>
		/// 受信の終了まで行う
		/// 受信した文字列はRequestInfoQueueに挿入
		/// </summary>
		private int Recieve(Socket socket,IPEndPoint ipEP	)
		{
			// Chunks are appended until a blank line ends the headers, then the body is read until
			// its UTF-8 byte count reaches Content-Length; for example, Content-Length 300 with
			// 100 body bytes in the first chunk leaves 200 to read. A failed or timed-out read
			// before the header end closes the socket and returns -1, while one during the body
			// stops reading and queues what arrived. On success the socket stays open and goes
			// into RequestInfoQueue with the text.
			string RecieveString = "";
			string Message = "";
			string message2 = "";
			byte[] Buffer;
			int iRet;
			HTTPMessage http = new HTTPMessage();
			int conLen = 0;
			int bodyLen = 0;
			string tmp1;

			// (2005.08.26) timeout設定(無くても良いかも??)
			socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveTimeout, 5000);

			Buffer		= new byte[Define.MAX_MESSAGEPACKET_SIZE];
			iRet = ExceptionSocket.Receive(socket,Buffer,0,Define.MAX_MESSAGEPACKET_SIZE,SocketFlags.None);
			if(iRet > 0)
			{
				RecieveString			= System.Text.Encoding.UTF8.GetString(Buffer,0,iRet);
				//Streamスタイルの受信待ち文字列受信終了まで続ける。
				while(true)
				{
					Buffer = new byte[Define.MAX_MESSAGEPACKET_SIZE];
					if( RecieveString.IndexOf("\r\n\r\n") >= 0 ) // (2007.8.29) ヘッダ終端チェック
					{
						http.SetAlldata(RecieveString);
						tmp1 = http.GetHeaderValue("Content-Length");
						// A missing header gives an empty string and a value that fails to parse
						// gives 0, so in both cases conLen stays 0 and no body is awaited.
						if(tmp1.CompareTo("") != 0)
						{
							try{
								conLen = System.Convert.ToInt32(tmp1);
							}
							catch(Exception)
							{
								conLen = 0;
							}
						}

						Message=http.Body;								// ボディ部を取得
						if(Message.CompareTo("") != 0)
						{
							bodyLen = System.Text.Encoding.UTF8.GetByteCount(Message);	// 現在のボディ部の長さ
						}
						while(conLen > bodyLen)							// Streamスタイルでデータ受信
						{
							Buffer = new byte[Define.MAX_MESSAGEPACKET_SIZE];
							iRet = ExceptionSocket.Receive(socket,Buffer,0,Define.MAX_MESSAGEPACKET_SIZE,SocketFlags.None);
							if(iRet > 0)
							{
								message2 = System.Text.Encoding.UTF8.GetString(Buffer,0,iRet);
								RecieveString += message2;
								bodyLen += iRet;
							}
							else
							{
								break;
							}
						}

						break;
					}

					iRet = ExceptionSocket.Receive(socket,Buffer,0,Define.MAX_MESSAGEPACKET_SIZE,SocketFlags.None);
					if(iRet > 0)
					{
						RecieveString = RecieveString + System.Text.Encoding.UTF8.GetString(Buffer,0,iRet);
					}
					else
					{
						ExceptionSocket.Close(socket);
						return -1;
					}
				}
			}else{
				//データがなければ切断
				ExceptionSocket.Close(socket);
				return -1;
			}

			// (20050624)@たまたまnullとなった場合@不正な要素のとき
			RequestInfo info = new RequestInfo(socket,ipEP,RecieveString);
			RequestInfoQueue.Enqueue(info);

			return 0;
		}

		protected override int SendProc(Socket socket,IPEndPoint ipEP,string sRequest)
		{
			int		ret;

			ret = ParseRecvData(socket,ipEP,sRequest);

			return ret;
		}

		// HTTPMessageを解析して処理結果を返す
		//	Deviceference等はここで振り分け(2004.11.16)
		private int ParseRecvData(Socket socket,IPEndPoint ipEP,string sRecvdata)
		{
			// Any request whose raw text contains /Mcrew/SENA anywhere goes to ParseSENA. Every
			// other request gets a 404 with an empty body and Connection close, and its socket is
			// closed.
			int ret;
			string searchStr;
			
			searchStr = "/Mcrew/SENA";
			if(sRecvdata.IndexOf(searchStr) >= 0)		// SENA
				ret = ParseSENA(socket,ipEP,sRecvdata);
			else						// NOT FOUND			
			{
				byte[] Buffer	= null;
				string lpszStatus;
				HTTPMessage http = new HTTPMessage();
				
				lpszStatus	= "HTTP/1.1 " + UPnPError.GetErrorStatus(eErrorCode.eERR_404_NOT_FOUND);
				http.SetHTTPStatus(lpszStatus);
				http.SetHeaderValue("CONTENT-LENGTH","0");
				http.SetHeaderValue("CONNECTION","close");			// (2005.09.13)no response対策
				http.SetEndHeader();

				Buffer		= System.Text.Encoding.UTF8.GetBytes(http.Header);
				ExceptionSocket.Send(socket,Buffer,0,Buffer.GetLength(0),SocketFlags.None);
				
				ExceptionSocket.Close(socket);
				socket = null;
				ret = -1;
			}
			return ret;
		}

		/// <summary>
		/// Subscribe is handled only when the CMTP request line contains SENA and the CMTP Method
		/// header contains Subscribe, and anything else gets a 400 and a closed socket. The
		/// Connection header is lowercased so SendSubscribeResponse can match close in any casing.
		/// </summary>
		private int ParseSENA(Socket socket,IPEndPoint ipEP,string sRecvdata)
		{
			int		ret    = -1;
			bool	sendFlg = false;
			string tmp;
			CMTPMessage parse = new CMTPMessage();

			parse.SetAlldata(sRecvdata);
			string		cmtpRequest,method;
			cmtpRequest		= parse.GetCMTPRequest();
			method			= parse.GetCMTPHeaderValue("Method");
			tmp = parse.GetHeaderValue("Connection");	// httpヘッダのコネクションキーチェック
			tmp = tmp.ToLower();

			if(cmtpRequest.IndexOf("SENA",0) >= 0){								// SENA検索
				if(method.IndexOf("Subscribe",0) >= 0){
					ret = SendSubscribeResponse(socket,ipEP,tmp);                          // Subscribeリクエストならば処理
					sendFlg = true;
				}
			}
			if(false == sendFlg)
			{
				byte[] Buffer	= null;
				string lpszStatus;
				HTTPMessage http = new HTTPMessage();
				
				lpszStatus	= "HTTP/1.1 " + UPnPError.GetErrorStatus(eErrorCode.eERR_400_BAD_REQUEST);
				http.SetHTTPStatus(lpszStatus);
				http.SetHeaderValue("CONTENT-LENGTH","0");
				http.SetHeaderValue("CONNECTION","close");			// (2005.09.13)no response対策
				http.SetEndHeader();

				Buffer		= System.Text.Encoding.UTF8.GetBytes(http.Header);
				ExceptionSocket.Send(socket,Buffer,0,Buffer.GetLength(0),SocketFlags.None);
				
				ExceptionSocket.Close(socket);
				socket = null;
				ret = -1;
			}

			return ret;
		}

		/// <summary>
		/// Subscribeリクエストの応答
		/// </summary>
		private int SendSubscribeResponse(Socket socket,IPEndPoint ipEP, string sConnection)
		{
			// The HTTP header and the CMTP body go out as two writes; the session is stored only
			// when both report more than 0 bytes, and the last send's result is returned. The
			// session ID is the first 15 of the 32 hex digits of a new GUID in N format.
			SENANotify	sena;
			string temp;
			CMTPMessage message = new CMTPMessage();
			Byte[] Buffer=null;
			int	iRet = -1;

			Guid myGuid = Guid.NewGuid();
			
			message.SetHTTPStatus("HTTP/1.1 200 OK");
			message.SetHeaderValue("Content-Type","application/x-cmtp; charset=\"UTF-8\"");
			message.SetHeaderValue("Content-Length","2048");
			temp = LocalTime.GetLocalTimeString()+ " GMT";
			message.SetHeaderValue("Date",temp);
			if(sConnection.Equals("close"))
			{
				message.SetHeaderValue("Connection","close");
			}
			else
			{
				message.SetHeaderValue("Connection","Keep-Alive");
			}
			message.SetEndHeader();

			Buffer = System.Text.Encoding.UTF8.GetBytes(message.Header);
			iRet = ExceptionSocket.Send(socket,Buffer,0,Buffer.GetLength(0),SocketFlags.None);
			if(iRet > 0)
			{
				message.SetCMTPResponse("SENA/1.0");
				message.SetCMTPHeaderValue("Result","200");
				message.SetCMTPHeaderValue("Method","Subscribe");
				string sessionID;
				{
					string subStr;
					subStr		= myGuid.ToString("N");
					sessionID	= subStr.Substring(0,15);
				}
				message.SetCMTPHeaderValue("SessionID",sessionID);

				Buffer = System.Text.Encoding.UTF8.GetBytes(message.Body);
				iRet = ExceptionSocket.Send(socket,Buffer,0,Buffer.GetLength(0),SocketFlags.None);
				if(iRet > 0)
				{
					sena = new SENANotify(socket,true,ipEP,sessionID);
					SENAArray.Add(sena);
				}
			}

			return iRet;
		}

		//==================================================================================================================
		// Description	:SENAEvent送信
		//==================================================================================================================
		public int SendSENAEvent(string sSessionID,string sValue)
		{
			// Takes the first entry with the session ID, and if its subscribe flag is false the
			// search stops and nothing is sent. The text goes out as Event: followed by sValue
			// with a 2-second send timeout; a result of 0 or less, or any exception, drops the
			// session through ClearSessionID. An unknown ID returns -1.
			SENANotify sena;
			bool find = false;
			Byte[] Buffer=null;
			int	ret = -1;
			System.Net.Sockets.Socket   temp_socket= null;
		
			sValue = "Event:" + sValue;
		
			for(int i=0;i<SENAArray.Count;i++)
			{
				sena = (SENANotify)SENAArray[i];
				if(sena.sessionID.CompareTo(sSessionID) == 0)
				{                                            
					if(false == sena.subscribe)
						break;
					find=true;
					temp_socket = sena.socket;
					break;
				}
			}
			if(true == find)
			{
				if(0 != sValue.CompareTo(""))
				{
					Buffer = System.Text.Encoding.UTF8.GetBytes(sValue);
					try
					{
						temp_socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.SendTimeout, 2000);	// 2000ms
						ret = ExceptionSocket.Send(temp_socket,Buffer,0,Buffer.GetLength(0),SocketFlags.None);
						if(ret <= 0)
						{
							ClearSessionID(sSessionID);
						}
					}
					catch(SocketException)
					{
						ClearSessionID(sSessionID);
					}
					catch(Exception)
					{
						ClearSessionID(sSessionID);
					}
				}
			}

			return ret;
		}
		/// <summary>
		/// Resetting the wait event stops ObserveProc from starting another pass, and waiting up to
		/// 1 second on the proc event lets a pass in progress finish. It then closes and removes
		/// the first entry with the ID and lets the observer run again; an unknown ID changes
		/// nothing.
		/// </summary>
		public void ClearSessionID(string sSessionID)
		{
			//----- Lock Wait Request -----
			ObserveThreadWaitEvent.Reset();
			ObserveThreadProcEvent.WaitOne(1000, false);

			SENANotify sena;

			lock(SENAArray)
			{
			for(int i=0;i<SENAArray.Count;i++)
			{
				sena = (SENANotify)SENAArray[i];
				if(sena.sessionID.CompareTo(sSessionID) == 0)
				{                                            
					ExceptionSocket.Close(sena.socket);
					try
					{
						SENAArray.RemoveAt(i);
					} catch(Exception)
					{
						// DO NOTHING
					}
					break;
				}
			}
			}

			//----- set Event( Unlock Request ) -----
			ObserveThreadWaitEvent.Set();
		}

		//==================================================================================================================
		// Function		:CheckConnection
		// Description	:コネクションのチェック
		//==================================================================================================================
		public void CheckConnection(string sSessionID)
		{
			// Pauses the observe thread the same way as ClearSessionID, then polls the first entry
			// with the ID and closes and removes it only if it is readable or the poll fails.
			bool	bReturn = false;

			//----- Lock Wait Request -----
			ObserveThreadWaitEvent.Reset();
			ObserveThreadProcEvent.WaitOne(1000, false);

			SENANotify sena;
			lock(SENAArray)
			{
				for(int i=0;i<SENAArray.Count;i++)
				{
					sena = (SENANotify)SENAArray[i];
					if(sena.sessionID.CompareTo(sSessionID) == 0)
					{
						try
						{
							if(ExceptionSocket.PollSpec(sena.socket) == false)
							{
								bReturn = true;
							}
						}
						catch(Exception)
						{
							bReturn				= true;
						}

						if(false == bReturn)
							break;

						//ソケットクローズ
						ExceptionSocket.Close(sena.socket);
						try
						{
							SENAArray.RemoveAt(i);
							break;
						}
						catch(Exception)
						{
							break;
						}
					}
				}
			}
			//----- set Event( Unlock Request ) -----
			ObserveThreadWaitEvent.Set();
		}	

		//==================================================================================================================
		// Function		:ObserveProc
		// Description	:SENA接続の監視スレッド
		//==================================================================================================================
		private void ObserveProc()
		{
			// WaitAny returns the lowest signalled index, so the end event wins even while the
			// wait event is set. Each pass polls every entry under the lock and removes any whose
			// PollSpec is false, stepping i back so the entry shifted into slot i is not skipped.
			// Setting the proc event and sleeping 100 ms afterwards lets a paused caller's wait
			// return and spaces passes apart.
			WaitHandle[] objects = new WaitHandle[]{ ObserveThreadEndEvent,ObserveThreadWaitEvent };
			int iRet;
			SENANotify sena;
			
			while(true)
			{
				iRet = WaitHandle.WaitAny(objects);
				switch(iRet)
				{
					case 0:
						return;
					case 1:

						// (MCU v2.2より)CheckConnection処理と同時にLockRequest
						ObserveThreadProcEvent.Reset();

						lock(SENAArray)
						{
							for(int i=0;i<SENAArray.Count;i++)
							{
								sena = (SENANotify)SENAArray[i];

								//ソケットのチェック
								if(ExceptionSocket.PollSpec(sena.socket) == false)
								{
									//ソケットクローズ
									ExceptionSocket.Close(sena.socket);
									try
									{
										SENAArray.RemoveAt(i);
										i--;
									}
									catch(Exception)
									{
										break;
									}
								}
							}
						}														
						break;

				}//switch end

				ObserveThreadProcEvent.Set();														// (MCU v2.2より)コネクションチェック終了でイベントをセット
				System.Threading.Thread.Sleep(100);
			}
		}
	}
}
