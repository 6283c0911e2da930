/*
 * Accepts HTTP connections for media requests and starts an HTTPMediaServer for each request
 * header it reads, by way of a separate waiting thread. RecieveThreadProc reads each accepted
 * connection on its own background thread. Recieve splits the stream at each header end, queues
 * every header block to RequestInfoQueue, and keeps reading while HTTP/1.1 keep-alive applies.
 * SendProc puts a request into WaitInfoArray and wakes WaitThreadProc, which prunes finished
 * servers from ServerArray, starts a server for each request still within WAIT_TIMEOUT, and
 * answers older requests with 503. Until Create has started WaitThread, SendProc answers 503;
 * Close stops the thread, ends all servers and closes SENA.
 */
using System;
using System.Net.Sockets;
using System.Net;
using System.Threading;
using System.Collections;
namespace NordaLio.MusicServer.Service.MimeLia

{
	public class HTTPMediaConnection : TCPConnection
	{
		//========================================================================
		//
		//		HTTPMediaConnection クラスの実装
		//
		//========================================================================

		#region HTTPMediaConnection クラスの実装
		//--------------------------------------------------------------
		// 定数の宣言

		//接続待ち上限
		private const int	WAIT_TIMEOUT= (30 * 1000);

		public HTTPMediaConnection(string ipAddr)
			: base(ipAddr)
		{
			Connection = BaseSocketThread.ConnectClass.HTTPMediaComm;

			// SENA is built with the same IPAddr; its port is copied only after SENA.Create
			// succeeds.
			SENA	= null;

			//インスタンスの生成
			if (SENA == null)
			{
				SENA	= new SENAConnection(IPAddr);
			}
		}

		public override bool Create()
		{
            // The steps run in order: base, SENA, wait thread, then Open. A failed SENA.Create
            // returns before the wait thread starts or Open runs.
            if (!base.Create()) return false;

            if (SENA != null)
            {
                if (SENA.Create() == true)
                {
                    PSENAPort = SENA.Port;
                    // SENA receives the Generic value current at this point.
                    SENA.Generic = Generic;
                }
                else
                {
                    return false;
                }
            }

			// The null check keeps a repeated Create from starting a second wait thread.
			if(WaitThread==null)
			{
				// Each Set releases one WaitOne and then resets, so a Set issued while the thread
				// is busy is remembered for its next wait.
				WaitEvent=new AutoResetEvent(false);

				this.TerminateWaitThread = false;

				this.WaitThread = new System.Threading.Thread(new System.Threading.ThreadStart(WaitThreadProc));
				//スレッド名をデバッグで使用
				if(WaitThread!=null)
				{
					WaitThread.Name = "HTTP GET Queue Waitスレッド";
					WaitThread.Start();
				}
				else
				{
					return false;
				}
			}

			if(!Open()) return false;

			return true;
		}

		protected override bool CreateSocket()
		{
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

			// The stored entry is deleted, a port is fetched, and the bound port is written back,
			// as in the assist connection.
			RegEdit.DeletePortReg(PortId.MEDIA);
			int port=RegEdit.GetPort(PortId.MEDIA);

			if(port==-1){
				//ポートが決定できませんでした
				return rtn;
			}
			//ポート番号をsrpconfig.dllがラッチできなかった時の対応策として、
			//ポート番号を10個ずつずらしながら、バインドできるポートを見つける
			int Max;
			// Example: below version 2 only the base port is tried; otherwise base 8000 tries 8000
			// through 8009.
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
				if(ExceptionSocket.Bind(TcpSocket,myEP) &&
					ExceptionSocket.Listen(TcpSocket,Define.CONNECT_BACKLOG))
				{
					rtn=true;
					//ポート番号登録
					this.PPort = port+i;
					RegEdit.WritePort(PortId.MEDIA,Port);
					
					break;
				}
			}
			if(!rtn)
			{
				//コネクトされていないしリスンもされていない
				ExceptionSocket.Close(this.TcpSocket);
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
		protected override void RecieveThreadProc()
		{
			const int	LISTEN_END		= 0;
			const int	CREATESOCKET	= 1;
			int			reason;
			// Index 0 is EndProcEvent and index 1 is CreateSocketEvent, matching the two
			// constants.
			WaitHandle[] Wait={EndProcEvent, CreateSocketEvent};

			while(true)
			{
				// Declared inside the loop, so each started thread captures its own accepted
				// socket rather than a later one.
				Socket		httpListenSock=null;
				//コネクトを待つ
				httpListenSock = ExceptionSocket.Accept(this.TcpSocket);
				if (httpListenSock != null)
				{
					//接続したのでデータを受信する処理へ移行
					// Each connection is read on a thread of its own, so a client that keeps its
					// connection alive does not hold up accepting the others.
					new Thread(delegate() { Recieve(httpListenSock, (IPEndPoint)httpListenSock.RemoteEndPoint); }) { IsBackground = true }.Start();
				}
				else
				{
					//ネットワークが切れたのでソケットを立て直すまで待機 or 終了
					reason = WaitHandle.WaitAny(Wait);

					//終了要求が来ていたらスレッド終了
					if( reason == LISTEN_END )
					{
						return;
					}
					else if( reason == CREATESOCKET )
					{
						//UPnPControlPointからの要求でソケットを作成し直した時、
						//シグナルのまま
						//イベントの影響でListen待ちはすり抜けてしまいエラーが起こるので、
						//使用済みのイベントなのでもう一度シグナルを解除する
						CreateSocketEvent.Reset();
					}
					else
					{
						// Reached only for an index other than the two handled, and it ends the
						// accept thread.
						break;
					}
				}
			}
		}

		/// <summary>
		/// Marks the end of a request header and is the point where Recieve splits requests.
		/// </summary>
		private const string HEADEREND	= "\r\n\r\n";

		private int Recieve(Socket socket,IPEndPoint ipEP)
		{
			// Each header block up to the blank line is queued as its own RequestInfo, and all of
			// them share this socket. Bodies are not read by length: whatever follows a header,
			// once its leading CRLF pairs are dropped, is treated as the start of the next
			// request.
			string	recieveAll="";
			Byte[]	recvBuff;
			int		recvSize;

			socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveTimeout, 5000);

			//データを受信
			recvBuff = new Byte[(10*1024)];
			// The first read happens before the loop; an empty or failed read closes the socket
			// and returns -1.
			if((recvSize = ExceptionSocket.Receive(socket,recvBuff,0,(10*1024),SocketFlags.None))>0)
			{
				recieveAll = System.Text.Encoding.UTF8.GetString(recvBuff,0, recvSize);
			}
			else
			{
				ExceptionSocket.Close(socket);
				return -1;
			}

			string	after;
			after="";
			HTTPMessage request=new HTTPMessage();
			
			for(;;)
			{
				//これまでに受信した分と今回受信した分をconcatして処理する
				recvBuff = new Byte[(10*1024)];

				int endHeaderIndex;
				//ヘッダが受信されつくされているか？
				if((endHeaderIndex=recieveAll.IndexOf(HEADEREND))<0)
				{
					//まだ終わりではないので受信
					//受信
					if((recvSize = ExceptionSocket.Receive(socket,recvBuff,0,(10*1024),SocketFlags.None))>0)
					{
						recieveAll += System.Text.Encoding.UTF8.GetString(recvBuff,0, recvSize);
						continue;
					}
					else
					{
						//データが受信できない
						request=null;
						break;
					}
				}
				else
				{
					//処理データをinfoに突っ込む
					after="";
					// Example: for "GET /a ...\r\n\r\nGET /b", after becomes "GET /b" and
					// recieveAll keeps the first header with its terminator.
					after=recieveAll.Substring(endHeaderIndex+HEADEREND.Length,recieveAll.Length-(endHeaderIndex+HEADEREND.Length));
					recieveAll=recieveAll.Substring(0,endHeaderIndex+HEADEREND.Length);
					RequestInfo info=new RequestInfo(socket,ipEP,recieveAll);
					RequestInfoQueue.Enqueue(info);

					// The header is parsed only to read Version and Connection for the keep-alive
					// decision.
					request.SetAlldata(recieveAll);

					//一つしか来てない時は\r\n\r\nが二つ以上あるだけ。
					//二つ来てる時は\r\n\r\nが入っている
					while(2<=after.Length)
					{
						
						//ヘッダの最後に\r\n入っている
						if(after[0]=='\r' && after[1]=='\n')
						{
							after=after.Substring(2,after.Length-(2));
						}
						else
						{
							break;
						}
					}
				}
				if(request!=null)
				{
					// For HTTP/1.1, reading continues when Connection is absent or keep-alive; any
					// other value, or any other version, ends the loop after this request.
					if(request.Version.ToLower().Equals("http/1.1"))
					{
						string connection=request.GetHeaderValue("Connection");
						if(connection.Equals(""))
						{
							// The leftover text becomes the start of the next request; if it holds
							// no header end yet, the next Receive appends to it.
							recieveAll=after;
							continue;
						}
						else if(connection.ToLower().Equals("keep-alive"))
						{
							recieveAll=after;
							continue;
						}
						else
						{
							break;
						}
					}
				}
				break;
			}
			return recvSize;
		}


		/// <summary>
		/// 終了処理
		/// </summary>
		/// <returns></returns>
		public override bool Close()
		{
			//スレッドが動いていたら終了させる			
			if(WaitThread!=null)
			{
				// The flag is set before WaitEvent so that the woken thread sees it; Join then
				// waits while ClearWaitArray answers every pending request.
				TerminateWaitThread = true;
				if(WaitEvent!=null)
				{
					WaitEvent.Set();
				}
				WaitThread.Join();
				WaitThread=null;
			}


			// With delete true, every server is ended, whether it is running or not.
			ClearMediaServer(true);

			//サーバリストの中身を消去
			if(ServerArray.Count!=0)
			{
				ServerArray.Clear();
			}
			// When SENA exists, its Close result replaces the base result.
			bool rtn=base.Close();

			if (SENA != null)
			{
				rtn = SENA.Close();
			}

			return rtn;
		}

		private int ClearMediaServer(bool delete)
		{
			// Under the ServerArray lock, ends and removes servers: with delete false only those
			// no longer running, with delete true all of them. It returns the number left, counted
			// after the lock is released.
			ArrayList LockArray;
						
			System.Threading.Monitor.Enter(LockArray = ServerArray);
			try
			{
				HTTPMediaServer mediaServer=null;

				if (this.ServerArray.Count > 0)
				{
					WmfControl.Wait();
				}

				for(int i = 0; i < this.ServerArray.Count; i++)
				{
					mediaServer=(HTTPMediaServer)this.ServerArray[i];
					if(mediaServer!=null)
					{
						if(mediaServer.IsRunning())
						{
							//終了させて削除
							if(delete)
							{
								mediaServer.EndProc();
								mediaServer=null;
								// The i-- after RemoveAt keeps the index on the item that moved
								// into the removed slot.
								this.ServerArray.RemoveAt(i);
								i--;
							}
						}
						else
						{
							//終了させて削除
							mediaServer.EndProc();
							mediaServer=null;
							ServerArray.RemoveAt(i);
							i--;
						}
					}
				}
			}
			finally
			{
				System.Threading.Monitor.Exit(LockArray);
			}
			return this.ServerArray.Count;
		}

		//SEND THREAD
		protected override int SendProc(Socket socket, IPEndPoint ipEP,string sRequest)
		{
			// Once the wait thread exists, the request is stamped with the current tick count and
			// queued; otherwise it gets a 503 and its socket is closed.
			if(WaitThread!=null)
			{
				RequestInfo	info=new RequestInfo(socket,ipEP,sRequest);
				uint now=WinAPI.GetTickCount();
				WaitInfo oneInfo=new WaitInfo(info,now);
				lock(WaitInfoArray)
				{
					WaitInfoArray.Add(oneInfo);
				}
				//待機しているメディアサーバが処理追加処理
				if(WaitEvent!=null)
				{
					WaitEvent.Set();
				}
			}
			else
			{
				HTTPMessage httpMsg= new HTTPMessage();
			
				//レスポンスの作成
				byte[]		sendBuff;
				string		status="HTTP/1.1 "+UPnPError.GetErrorStatus(eErrorCode.eERR_503_SERVICE_UNAVAILABLE);

				httpMsg.SetHTTPStatus(status);
				httpMsg.SetHeaderValue("CONTENT-LENGTH", "0");			
				httpMsg.SetHeaderValue("CONNECTION", "close");			
				httpMsg.SetEndHeader();
	
				sendBuff = System.Text.Encoding.UTF8.GetBytes(httpMsg.Header);
				ExceptionSocket.Send(socket, sendBuff,0,sendBuff.GetLength(0),SocketFlags.None);

				ExceptionSocket.Close(socket);
			}
			return 0;
		}

		/// <summary>
		/// WaitInfoArrayに残っているリクエストを拒否（503）する
		/// </summary>
		private void ClearWaitArray()
		{
			// Sends 503 to every request still waiting, closes each socket and empties the list;
			// WaitThreadProc calls it once it is told to stop.
			if(WaitInfoArray.Count!=0)
			{
				HTTPMessage httpMsg= new HTTPMessage();
			
				//レスポンスの作成
				byte[]		sendBuff;
				string		status="HTTP/1.1 "+UPnPError.GetErrorStatus(eErrorCode.eERR_503_SERVICE_UNAVAILABLE);

				httpMsg.SetHTTPStatus(status);
				httpMsg.SetHeaderValue("CONTENT-LENGTH", "0");			
				httpMsg.SetHeaderValue("CONNECTION", "close");			
				httpMsg.SetEndHeader();
	
				sendBuff = System.Text.Encoding.UTF8.GetBytes(httpMsg.Header);
				RequestInfo	info;
				lock(WaitInfoArray)
				{
				for(int i=0;i<WaitInfoArray.Count;i++)
				{
					info=((WaitInfo)WaitInfoArray[i]).Info;
					ExceptionSocket.Send(info.socket, sendBuff,0,sendBuff.GetLength(0),SocketFlags.None);
					ExceptionSocket.Close(info.socket);
				}
				WaitInfoArray.Clear();
				}
			}
		}

		/// <summary>
		/// メディアサーバー起動待スレッド
		/// </summary>
		private void WaitThreadProc()
		{
			WaitInfo info;
			int		cntServer;
			int		listCount;
			// 起動中のメディアサーバ数の上限。上限以上の場合は新しいサーバを起動せず、
			// タイムアウトになった待機中のリクエストに 503 応答を返す。
			const int	MAX_WAIT	= 10000;

			//エラー応答データ
			HTTPMessage httpMsg= new HTTPMessage();			
			byte[]		sendBuff;
			// The 503 response is built once and reused for every timed-out request.
			string		status="HTTP/1.1 "+UPnPError.GetErrorStatus(eErrorCode.eERR_503_SERVICE_UNAVAILABLE);

			httpMsg.SetHTTPStatus(status);
			httpMsg.SetHeaderValue("CONTENT-LENGTH", "0");			
			httpMsg.SetHeaderValue("CONNECTION", "close");			
			httpMsg.SetEndHeader();
	
			sendBuff = System.Text.Encoding.UTF8.GetBytes(httpMsg.Header);

			HTTPMediaServer mediaServer = null;

			while(true)
			{
				if(TerminateWaitThread)
				{
					//待機中のリクエストはすべて破棄
					ClearWaitArray();
					break;
				}

				mediaServer=null;
				if(WaitInfoArray.Count!=0)
				{
					// Finished servers are removed first, so the count compared with MAX_WAIT
					// covers only running ones.
					cntServer=ClearMediaServer(false);
					uint now=WinAPI.GetTickCount();

					if(cntServer<MAX_WAIT)
					{
						// listCount is taken before the lock, and each pass reads index 0 and
						// removes it, so the list is drained from the front.
						listCount=WaitInfoArray.Count;
						lock(WaitInfoArray)
						for(int i=0;i<listCount;i++)
						{
							info=(WaitInfo)WaitInfoArray[0];
							// Example: with the 30000 ms limit, a request stamped at 1000 and
							// checked at 20000 (19000 ms old) gets a server; checked at 40000
							// (39000 ms old) it gets 503. Unsigned subtraction keeps the age
							// correct when the tick counter wraps.
							if(now-info.Tickcount < WAIT_TIMEOUT)
							{
								//タイムアウトになっていないので、サーバを作る
								mediaServer = new HTTPMediaServer(IPAddr);
								mediaServer.SENA		= SENA;
								mediaServer.SetReceiveData( info.Info.socket, info.Info.ipEP, info.Info.requestData);
								ServerArray.Add(mediaServer);
								//サーバ起動待ち削除
								WaitInfoArray.RemoveAt(0);
							}
							else
							{
								//タイムアウトになってしまったので、503error
								ExceptionSocket.Send(info.Info.socket, sendBuff,0,sendBuff.GetLength(0),SocketFlags.None);
								ExceptionSocket.Close(info.Info.socket);
								WaitInfoArray.RemoveAt(0);
							}
						}
					}
					else
					{
						// サーバが多すぎるので、タイムアウトになったリクエストにだけ503を返す。
						lock(WaitInfoArray)
						for( int i = 0; i < WaitInfoArray.Count; i++ )
						{
							info = (WaitInfo)WaitInfoArray[i];
							if( now - info.Tickcount >= WAIT_TIMEOUT )
							{
								// タイムアウトになってしまったので、503error
								ExceptionSocket.Send(info.Info.socket, sendBuff,0,sendBuff.GetLength(0),SocketFlags.None);
								ExceptionSocket.Close(info.Info.socket);
								// The i-- after RemoveAt keeps the index on the next waiting
								// request.
								WaitInfoArray.RemoveAt(i);
								i--;
							}
						}
					}
					// While requests wait, timeouts are checked about once a second; an empty list
					// instead blocks on WaitEvent until SendProc or Close sets it.
					Thread.Sleep(1000);
				}
				else
				{
					if(WaitEvent!=null)
					{
						WaitEvent.WaitOne();
					}
				}
			}
		}

		/// <summary>
		/// Holds the value copied from SENA.Port in Create; it stays 0 until then.
		/// </summary>
		public int SENAPort
		{
			get{return PSENAPort;}
		}

		//外部に出す時は別の場所に移動しましょう
		struct WaitInfo
		{
			/// <summary>
			/// Pairs a request with the tick count at which SendProc queued it, for the timeout
			/// check.
			/// </summary>
			public RequestInfo Info;
			public uint Tickcount;

			public WaitInfo(RequestInfo info, uint tickcount)
			{
				Info		= info;
				Tickcount	= tickcount;
			}
		}

		/// <summary>
		/// Media Server単体のメディアサポートプラグイン
		/// </summary>
		private SENAConnection			SENA;
		/// <summary>
		/// SENAサーバープラグイン0.92で使 う自身のポート番号
		/// </summary>
		private int						PSENAPort;
		/// <summary>
		/// スレッド
		/// </summary>
		private Thread					WaitThread;
		/// <summary>
		/// スレッド終了フラグ
		/// </summary>
		private bool					TerminateWaitThread;
		/// <summary>
		/// Synchronize　自動リセットイベント
		/// </summary>
		private AutoResetEvent			WaitEvent;
		/// <summary>
		/// サーバ起動待ち（503？）のHTTPメッセージ格納場所
		/// </summary>
		private ArrayList				WaitInfoArray=new ArrayList();

		/// <summary>
		/// Holds the HTTPMediaServer instances started by the wait thread, and is also the object
		/// ClearMediaServer locks.
		/// </summary>
		private ArrayList				ServerArray = new ArrayList();


		#endregion
	}
}
