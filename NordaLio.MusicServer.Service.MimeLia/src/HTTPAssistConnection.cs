/*
 * Listens on a TCP port for HTTP requests, reads each request whole, and queues it for a send
 * thread that checks the caller and then either hands it to an AssistService or answers 403.
 * CreateSocket picks, binds and records the port, and wakes the accept loop through
 * CreateSocketEvent when it replaces a live socket. RecieveThreadProc accepts one connection at a
 * time and calls Recieve, which undoes a byte-wise XOR on the stream when the plain bytes lack
 * "POST" but the XORed bytes contain it. Recieve and SendThreadProc share RequestInfoQueue, and
 * the XOR flag travels with each RequestInfo to AssistService.Receive.
 */
using System;
using System.Threading;
using System.Net.Sockets;
using System.Net;
using NordaLio.MusicServer.Library.McDatabase;
namespace NordaLio.MusicServer.Service.MimeLia

{
	public class HTTPAssistConnection : TCPConnection
	{
		/// <summary>
		/// Created in the constructor; it receives ItemSet and Generic, and ParseRecvData gives it
		/// the socket before each request.
		/// </summary>
		private AssistService Assist;

		public HTTPAssistConnection(string ipAddr)
			: base(ipAddr)
		{
			Connection = BaseSocketThread.ConnectClass.HTTPAssistComm;
			Assist = new AssistService(IPAddr); 
		}

		public override bool Create()
		{
			// Open runs only after base.Create succeeds; either failure returns false.
			if(!base.Create())		return false;
			if(!Open())				return false;
			return true;
		}

		public override bool Close()
		{
			return base.Close();
		}

		public DataItemSet ItemSet
		{
			// There is no getter, so the data set is held only by the AssistService.
			set{if(Assist != null) Assist.ItemSet = value;}
		}

		public override GenericControl Generic
		{
			set
			{ 
				// PGeneric is kept here as well because SendThreadProc reads Generic for its
				// access checks.
				PGeneric = value; 	
				if(Assist != null) Assist.Generic = value;
			}
			get{return PGeneric;}
		}

		protected override bool CreateSocket()
		{
			// renew records whether a live socket was replaced; only then is CreateSocketEvent
			// signalled.
			bool  renew=false;
			bool	rtn=false;

			//ソケットが生きていたら一旦閉じる
			if (this.TcpSocket != null && TcpSocket.SocketType != SocketType.Unknown)
			{
				//ソケットは新しくしますよ
				renew=true;
				ExceptionSocket.Close(this.TcpSocket);
				this.TcpSocket = null;
			}

			//ソケット作成
			this.TcpSocket = new Socket( System.Net.Sockets.AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp );
			if(this.TcpSocket == null)
			{
				return rtn;
			}

			// The stored port entry is deleted before GetPort is asked for a port, and it is
			// written again only after a bind succeeds.
			RegEdit.DeletePortReg(PortId.ASSIST);
			int port=RegEdit.GetPort(PortId.ASSIST);

			if(port==-1){
				//ポートが決定できませんでした
				return rtn;
			}
			//ポート番号をsrpconfig.dllがラッチできなかった時の対応策として、
			//ポート番号を10個ずつずらしながら、バインドできるポートを見つける
			int Max;
			// When GetICFVer returns less than 2, only the base port is tried; otherwise ten
			// consecutive ports are tried. For example, base 8000 tries 8000 through 8009 and
			// keeps the first that both binds and listens.
			if(RegEdit.GetICFVer()<2){
				Max=1;
			}
			else{
				Max=10;
			}

			for (int i=0;i<Max;i++)
			{
				//ソケットにポートを割り当てる
				IPEndPoint myEP = new IPEndPoint(IPAddress.Any, port+i);
				if( ExceptionSocket.Bind(TcpSocket,myEP) &&
					ExceptionSocket.Listen(TcpSocket,Define.CONNECT_BACKLOG))
				{
					//ポート番号登録
					this.PPort = port+i;
					RegEdit.WritePort(PortId.ASSIST,Port);
					rtn = true;
					break;
				}
			}

			// If no port worked, the socket is closed and dropped, and the port entry stays
			// deleted.
			if(!rtn)
			{
				//コネクトされていないしリスンもされていない
				ExceptionSocket.Close(this.TcpSocket);
				this.TcpSocket=null;
				return rtn;
			}

			//renewがfalseの時は最初にこのメソッドを呼び出している
			//それ以外は前にコンストラクタで作成したソケットを新しく作戚纏した
			if(renew)
			{
				//ソケットイベントを信号状態にする
				//listen待ちのスレッドは接続要求待ちから抜ける
				CreateSocketEvent.Set();
			}

			return rtn;
		}

		protected override void  RecieveThreadProc()
		{
			const int	LISTEN_END		= 0;
			const int	CREATESOCKET	= 1;
			int			reason;
			Socket		httpListenSock;

			// Index 0 is EndProcEvent and index 1 is CreateSocketEvent, matching LISTEN_END and
			// CREATESOCKET.
			WaitHandle[] Wait={EndProcEvent, CreateSocketEvent};
			httpListenSock=null;

			while(true)
			{
				//コネクトを待つ
				httpListenSock = ExceptionSocket.Accept(TcpSocket);
				// The connection is handled on this thread, so the next Accept waits until Recieve
				// has read and queued this request.
				if(httpListenSock != null)
				{
					//接続したのでデータを受信する処理へ移行
					Recieve(httpListenSock,(IPEndPoint)httpListenSock.RemoteEndPoint);

				}
				else
				{
					//ネットワークが切れたのでソケットを立て直すまで待機 or 終了
					reason = WaitHandle.WaitAny(Wait);

					//終了要求が来ていたらスレッド終了
					if(reason == LISTEN_END)
					{
						//スレッドを終了
						return;
					}
					// WaitAny without a timeout returns an index into Wait, so this exit from the
					// thread is reached only for an index other than the two handled.
					if(reason != CREATESOCKET)
					{
						break;
					}
					
					//UPnPControlPointからの要求でソケットを作成し直した時、
					//シグナルのまま、イベントの影響でListen待ちはすり抜けてしまいエラーが起こるので、
					//使用済みのイベントなのでもう一度シグナルを解除する
					CreateSocketEvent.Reset();
				}
			}
		}

		/// <summary>
		/// データを受信する処理
		/// </summary>
		/// <param name="socket">受信したソケット</param>
		/// <param name="ipEP">相手先の情報</param>
		private int Recieve(Socket socket,IPEndPoint ipEP)
		{
			// Reads the first chunk to decide the XOR mode, then appends chunks until the blank
			// line that ends the headers, then until Content-Length bytes of body are counted. It
			// then queues the text together with the open socket, which SendThreadProc later
			// answers on.
			string	recieveAll="";
			string	recieveData="";
			string	recieveConnection;
			Byte[]	recvBuff;
			int		recvSize;
			HTTPMessage headerInfo=new HTTPMessage();
			int contentLength=0;
			int bodyLength=0;
			string lengthStr="";
			bool encryption=false;

			// Each Receive waits at most 5000 ms.
			socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveTimeout, 5000);
			recvBuff = new Byte[20*1024];

			if((recvSize = ExceptionSocket.Receive(socket,recvBuff,0,20*1024,SocketFlags.None))>0)
			{
				// Only the first chunk decides the mode; every later chunk is decoded the same
				// way.
				encryption=IsPostEncryption(recvBuff,recvSize);

				recieveAll = Decryption(recvBuff,recvSize,encryption);

				for(;;)
				{
					recvBuff = new Byte[20*1024];

					if(recieveAll.IndexOf("\r\n\r\n") < 0)
					{
						//受信したデータ量が少ないとき(HEADER以外のデータが来る可能性を残している)
						if((recvSize = ExceptionSocket.Receive(socket,recvBuff,0,20*1024,SocketFlags.None))>0)
						{
							recieveAll += Decryption(recvBuff,recvSize,encryption);
						}
						else
						{
							ExceptionSocket.Close(socket);
							return -1;
						}
					}
					else
						break;
				}

				//HttpRequestのヘッダー解析(ContentLength取得するため)
				headerInfo.SetAlldata(recieveAll);
				//ヘッダ部のみ取得			
				lengthStr	= headerInfo.GetHeaderValue("CONTENT-LENGTH");
				// A missing header yields an empty string and a contentLength of 0; a value that
				// fails to convert also gives 0, so no further body is awaited.
				if(lengthStr.CompareTo("")!=0)
					try
				{
					contentLength = Convert.ToInt32(lengthStr);
				
				}
				catch(Exception)
				{
					contentLength=0;
				}

				
				//取得したヘッダー部のみ分加算されているため、呼んだデータを一度0にし、ボディー部のみにする。
				recieveData	= headerInfo.Body;
				

				// Example: with Content-Length 300 and 120 body bytes in the headers read, the
				// loop below still reads until 180 more bytes arrive.
				if(recieveData.CompareTo("")!=0)
					bodyLength = System.Text.Encoding.UTF8.GetByteCount(recieveData);

			}
			else
			{
				ExceptionSocket.Close(socket);
				return -1;
			}

			//もし受信したデータ量がContentLENGTHよりも少ない場合、データが読めるまでループ
			while(contentLength>bodyLength)
			{
				recvBuff = new Byte[20*1024];
				if((recvSize = ExceptionSocket.Receive(socket,recvBuff,0,20*1024,SocketFlags.None))>0)
				{
					recieveConnection = Decryption(recvBuff,recvSize,encryption);
					recieveAll += recieveConnection;
					// The raw byte count is added, because the XOR maps each byte to exactly one
					// byte.
					bodyLength+=recvSize;
				}
				else
				{
					// A failed or empty read stops waiting, and the partial request is still
					// queued.
					break;
				}
			}
			

			//受信したデータをキューイング
			RequestInfo info=new RequestInfo(socket,ipEP,recieveAll);
			info.encryption=encryption;
			RequestInfoQueue.Enqueue(info);

			// Returns the last read size; -1 comes only from the early paths that close the
			// socket.
			return recvSize;
		}

		//最初に受信した文字列がPOSTかどうかを判断する
		private bool IsPostEncryption(byte[] recvBuff,int length)
		{
			// Plain text that contains POST anywhere counts as unencoded; otherwise the XORed text
			// is tested. Text that contains POST in neither form also yields false.
			bool rtn=false;

			//一番最初の比較
			//暗号化されている可能性がある場合は変換を行い、比較する
			string message=System.Text.Encoding.UTF8.GetString(recvBuff,0, length);
			//PostじゃないときはDecryption
			if(message.IndexOf("POST")==-1)
			{
				message=Decryption(recvBuff,length,true);
				//デコードした後に文字列が含まれていた場合はTrue
				if(message.IndexOf("POST")>=0)
				{

					
					rtn=true;
				}
			}
			return rtn;
		}

		private string Decryption(byte[] recvBuff,int length,bool encryption)
		{
			string rtn;
			if(encryption)
			{
				byte[] NewRecvBuff=new byte[length];
				for(int i=0;i<length;i++)
				{
					// Each byte is XORed with the byte value of 'M'; applying the same step twice
					// gives back the input.
					NewRecvBuff[i]=(byte)(recvBuff[i] ^ (byte)'M');
				}

				rtn=System.Text.Encoding.UTF8.GetString(NewRecvBuff,0, length);
			}
			else
				rtn=System.Text.Encoding.UTF8.GetString(recvBuff,0, length);

			return rtn;
		}

		protected override void SendThreadProc()
		{
			// Polls the queue every 10 ms until SendThreadTerminate is set, handling one request
			// per pass.
			while(true)
			{
				if(SendThreadTerminate)			break;
				if(RequestInfoQueue.Count !=0)
				{
					bool sendok=false;
					RequestInfo info=(RequestInfo)RequestInfoQueue.Dequeue();
					// Requests from this host's IPAddr, or from any address in
					// UPnPManager.AddressList, pass without further checks.
					if(info.ipEP.Address.ToString().Equals(IPAddr) || Array.IndexOf(UPnPManager.AddressList, info.ipEP.Address.ToString())>=0)
						sendok=true;
					else if(EquipmentCheck)
					{
						if(Generic!=null)
						{
							string mac;
							// If the MAC lookup returns 0 or less, sendok stays false and the
							// caller gets 403.
							if(BaseSocketThread.GetHardwareAddress( info.ipEP, out mac)>0)
							{
								Generic.GetAccessListCount();
								if(Generic.IsMacAddressRegistered(mac.ToLower()))
								{
									sendok=true;
								}
								// Example: in AutoPending mode with 3 of a 5-entry limit used, an
								// unregistered MAC still passes; at 5 of 5 it is refused.
								if(!sendok && Generic.GetServerAccessMode()==AccessMode.AutoPending && Generic.GetAccessListCount()<Generic.GetAccessListLimit())
								{
									sendok=true;
								}
							}
						}
					}
					else
					{
						// With EquipmentCheck off, every remaining address is accepted.
						sendok=true;
					}

					if(sendok)
					{
						if(info.socket!=null)
							info.socket.SetSocketOption(SocketOptionLevel.Socket,SocketOptionName.SendTimeout, 5000);
						SendProc(info.socket,info.ipEP,info.requestData,info.encryption);
					}
					else
					{
						HTTPMessage httpMsg= new HTTPMessage();
					
						//レスポンスの作成
						byte[]		sendBuff;
						// The refusal is a 403 with an empty body and Connection: close, after
						// which the socket is closed.
						string		status="HTTP/1.1 "+UPnPError.GetErrorStatus(eErrorCode.eERR_403_FORBIDDEN);

						httpMsg.SetHTTPStatus(status);
						httpMsg.SetHeaderValue("CONTENT-LENGTH", "0");			
						httpMsg.SetHeaderValue("CONNECTION", "close");			
						httpMsg.SetEndHeader();
			
						//csは文字列、Win32系はASCIIで処理されています、
						sendBuff = System.Text.Encoding.UTF8.GetBytes(httpMsg.Header);
						ExceptionSocket.Send(info.socket,sendBuff,0,sendBuff.GetLength(0),SocketFlags.None);
						if(info.socket!=null)
						{
							if(info.socket.SocketType!= SocketType.Unknown)
							{
								ExceptionSocket.Close(info.socket);
								info.socket=null;
							}
						}
					}

				}
				else
				{
					Thread.Sleep(10);
				}
			}
		}


		/// <summary>
		/// The base signature has no flag, so requests coming this way are treated as not XORed.
		/// </summary>
		protected override int SendProc(Socket socket, IPEndPoint ipEP,string sRequest)
		{
			return ParseRecvData(socket,ipEP,sRequest,false);
		}

		private int SendProc(Socket socket, IPEndPoint ipEP,string sRequest,bool encryption)
		{

			return ParseRecvData(socket,ipEP,sRequest,encryption);
		}

		/// <summary>
		/// Assist must receive the socket and endpoint before Receive, so these two calls must stay
		/// in this order; the method returns -1 when Assist is null.
		/// </summary>
		private int ParseRecvData(Socket socket, IPEndPoint ipEP, string sRecvdata, bool encryption)
		{
			int rtn=-1;

			if(Assist!=null)
			{
				Assist.SetSocket(socket,ipEP);
				rtn = Assist.Receive(sRecvdata, encryption);
			}
			return rtn;
		}
	}	
}
