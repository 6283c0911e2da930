using System;
using System.Net;
using System.Net.Sockets;

namespace NordaLio.MusicServer.Service.MimeLia
{
	/// <summary>
	///
	///     Multicast Receive Thread
	///
	///
	/// </summary>
	public class UDPConnection : BaseSocketThread
	{
		private SSDPControl SSDP;
		private Socket MultiRecvSocket;
		private int PSOAPPort;
		private bool EndProcFlag;	//[1.60] エラー対応
		/// <summary>
		///
		///     SOAPポート
		///
		/// </summary>
		public int SOAPPort
		{ get{ return PSOAPPort; } set { PSOAPPort = value; } }

		/// <summary>
		///
		///     コンストラクタ
		///
		/// </summary>
		public UDPConnection(string ipAddr) : base(ipAddr)
		{
			// This object is tagged as the SSDP connection so the base thread handles it as
			// discovery traffic.
			Connection = BaseSocketThread.ConnectClass.SSDPComm;
			EndProcFlag = false;
        }

		/// <summary>
		///
		///     マルチキャスト受信ソケットの生成
		///
		///
		/// </summary>
		public bool Create()
		{
			// Both fields are reset first so a failed Create leaves no object from an earlier run
			// behind.
			SSDP = null;
			MultiRecvSocket = null;
			//  Multicastを受信するソケット
			if ( CreateMURecvSocket() == false ){ return false; }
			// リクエスト受信、処理、レスポンス送信クラスのインスタンスを生成
			SSDP = new SSDPControl(IPAddr);
			// ポート番号登録
			SSDP.SOAPPort = PSOAPPort;
			// ソケットの生成
			if ( SSDP.Create() == false ){ return false; }
			// ソケットのオープンとスレッドの起動
			if ( MultiRecvSocket != null ){
				// Open starts the receive thread. If that fails, the multicast socket is closed so
				// the bound port is released.
				if ( Open() == false ){
					ExceptionSocket.Close(MultiRecvSocket);
					return false;
				}
			}
			return true;
		}

		/// <summary>
		///
		///     マルチキャスト受信ソケットの生成
		///
		///
		/// </summary>
		private bool CreateMURecvSocket()
		{
			IPEndPoint endPoint = null;

			// A new datagram socket is made only when none exists or the current one is unusable.
			// Otherwise the existing socket is reused.
			if (MultiRecvSocket == null || MultiRecvSocket.SocketType == SocketType.Unknown){
				//Socket作成
				MultiRecvSocket = new Socket( AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp );
			}
			if ( MultiRecvSocket == null ){ return false; }

			try{
				int mPort = RegEdit.GetPort(PortId.UDP);
				string mAddress = @"239.255.255.250";

				//ソケットオプションを設定
				MultiRecvSocket.SetSocketOption(SocketOptionLevel.Socket,	// アドレスの再利用設定
											SocketOptionName.ReuseAddress, 1);
				//IPとPORTを明示的に指定して、Bind
				// Binding to this host's address, not to any address, keeps reception on the one
				// interface this object serves. Linux hands multicast only to a socket bound to the
				// group (or any) address, so there the group address is bound.
				endPoint = new IPEndPoint(IPAddress.Parse(Environment.OSVersion.Platform == PlatformID.Unix ? mAddress : IPAddr),
										mPort);
				MultiRecvSocket.Bind(endPoint);
				//Multicastアドレス登録
				IPAddress ip = IPAddress.Parse(mAddress);
				// The group is joined on the same local interface that was bound, so only that
				// network's discovery requests arrive.
				MultiRecvSocket.SetSocketOption(SocketOptionLevel.IP,
										SocketOptionName.AddMembership,
										new MulticastOption(ip,IPAddress.Parse(IPAddr)));
			}catch(Exception){
				// Any bind or option failure is reported as false and is not rethrown.
				return false;
			}
			return true;
		}
		/// <summary>
		///
		///     マルチキャスト受信メイン
		///
		/// </summary>
		protected override void RecieveThreadProc()
		{
			int         nResult;
			byte[]      rcvbuffer;
			// This endpoint is only a placeholder. ReceiveFrom overwrites it with each sender's
			// address.
			IPEndPoint  remoteIPEP = new IPEndPoint(IPAddress.Parse(IPAddr), 0);
			EndPoint    remoteEP = remoteIPEP;
			//スレッド
			while (true){
				// データ確保
				rcvbuffer = new byte[ Define.MAX_SSDP_PACKET_SIZE ];
				//  受信
				nResult = ExceptionSocket.ReceiveFrom(
												MultiRecvSocket,
												rcvbuffer,
												0,
												rcvbuffer.GetLength(0),
												SocketFlags.None,
												ref remoteEP );
	            // Datagrams are queued for the base class, which replies through SendProc with the
	            // sender's endpoint.
	            if ( nResult >= 0 ) {
					string strReceive = System.Text.Encoding.UTF8.GetString(rcvbuffer, 0, nResult);
					RequestInfo req = new RequestInfo(null, (IPEndPoint)remoteEP, strReceive);
					RequestInfoQueue.Enqueue(req);
				}else if ( EndProcFlag == true ){
					break;
				}
			}
		}

		/// <summary>
		///
		///     リクエスト処理. MW向けにオーバーライド
		///
		/// </summary>
		protected override int SendProc( Socket socket, IPEndPoint ipEP, string sRequest )
		{
			// All request parsing and replies are delegated to the SSDP control object. The return
			// value is always 0.
			if ( SSDP != null ){ SSDP.Recive(socket, ipEP, sRequest); }
			return 0;
		}

		/// <summary>
		///
		///     ソケット破棄
		///
		///
		/// </summary>
		public override bool Close()
		{
			// The flag must be set before the socket is closed. The closed socket makes
			// ReceiveFrom fail, and the loop must then see the flag and exit.
			EndProcFlag = true;
			if ( MultiRecvSocket != null ){ ExceptionSocket.Close(MultiRecvSocket); }
			bool	bReturn = base.Close();
			// SSDP is shut down last, after the receive thread has been stopped by base.Close.
			if ( SSDP != null ){ SSDP.EndProcess(); }
			return bReturn;
		}
	}
}
