/*
 * Runs a pair of worker threads for one adapter address. Derived classes supply the receive loop
 * and the actual send, while the base send loop drains RequestInfoQueue and decides for each
 * request whether to answer it. Open starts the send thread and then the receive thread, waiting
 * on the shared StartEvent after each one. A dequeued request is answered outright when it comes
 * from this machine or arrives over SSDP; otherwise it is answered only when its hardware address
 * passes the access list in Generic, and a refused HTTP request gets a 403 and has its socket
 * closed. Close joins the receive thread first, then flags and joins the send thread, then empties
 * the queue.
 */
using System;
using System.Threading;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Collections;

namespace NordaLio.MusicServer.Service.MimeLia
{
	/// <summary>
	/// Socketとスレッドの生成との処理を持ったメソッド
	/// </summary>
	public abstract class BaseSocketThread
	{
		/// <summary>
		/// This is the connection kind of the derived class. SendThreadProc uses it to skip the
		/// access check for SSDP, to skip the send timeout for media, and to send no 403 for a
		/// refused SSDP request.
		/// </summary>
		protected enum ConnectClass {
			SSDPComm = 0,		// SSDPの通信
			HTTPGeneralComm,	// HTTP汎用の通信（ブラウザ＋Device）
			HTTPMediaComm,		// HTTPのメディアの通信
			HTTPAssistComm				// HTTPのAssistの通信
		};

		// 送信時に、送信先送信待ちリストを確認する回数
		protected const int BINDTRY_COUNT = 1;
		// 割り込み実行確認時の確認のための確認回数
		protected const int BINDTRY_COUNT2 = 10;

		/// <summary>
		/// 送信先送受信情報の管理リスト
		/// </summary>
		protected System.Collections.Queue RequestInfoQueue;

		/// <summary>
		/// IPアドレス
		/// </summary>
		protected string IPAddr = "";

		/// <summary>
		/// 送信スレッド終了要求
		/// </summary>
		protected bool SendThreadTerminate = false;

		/// <summary>
		/// 送信スレッド
		/// </summary>
		protected Thread SendThread = null;

		/// <summary>
		/// 受信スレッド
		/// </summary>
		protected Thread RecieveThread = null;

		/// <summary>
		/// 開始同期用 イベント
		/// </summary>
		private AutoResetEvent StartEvent;

		/// <summary>
		/// 汎用的な情報
		/// </summary>
		protected GenericControl		PGeneric = null;
		/// <summary>
		/// The enum default is SSDPComm (value 0), so until a derived class sets this field, every
		/// request bypasses the access check.
		/// </summary>
		protected ConnectClass			Connection;

		/// <summary>
		/// 受信スレッドのメイン関数
		/// </summary>
		protected abstract void RecieveThreadProc();

		/// <summary>
		/// 送信処理メソッド
		/// </summary>
		/// <param name="socket">対象のソケット</param>
		/// <param name="ipEP">送信先のIPAddressとポート</param>
		/// <param name="sRequest">送信対象のリクエストメッセージ</param>
		/// <returns></returns>
		protected abstract int SendProc(Socket socket,	IPEndPoint ipEP, String sRequest );

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="ipAddr">アダプタを認識するためのIPアドレス</param>
		public BaseSocketThread( String ipAddr )
		{
			// IPAddr is compared as a string against each request's source address in
			// SendThreadProc, so it must be in the same text form that IPAddress.ToString
			// produces.
			IPAddr = ipAddr;

			// キュー
			RequestInfoQueue = System.Collections.Queue.Synchronized( new System.Collections.Queue() );
		}

		/// <summary>
		/// 送信用と受信用のスレッドを生成して起動する
		/// </summary>
		/// <returns>true:メモリ不足以外は常true</returns>
		public bool Open()
		{
			// 送信用スレッドの生成と起動
			SendThreadTerminate = false;

			// Both threads share this event, and each Open call creates it unsignalled.
			StartEvent = new AutoResetEvent( false );
			StartEvent.Reset();

			SendThread = new Thread( new ThreadStart( SendThreadStart ) );
			if( SendThread == null ){
				return false;
			}

			
			SendThread.Name = "Socket送信用スレッド";
			SendThread.Start();
			// Open waits here before creating the receive thread so the two Set calls cannot merge
			// on the auto-reset event; each WaitOne pairs with exactly one thread's start.
			StartEvent.WaitOne(); // 送信用スレッド起動完了
			StartEvent.Reset();

			// 受信用スレッドの生成と起動
			RecieveThread = new Thread( new ThreadStart( RecieveThreadStart ) );
			if( RecieveThread == null ){
				return false;
			}

			RecieveThread.Name = "Socket受信用スレッド";
			RecieveThread.Start();
			StartEvent.WaitOne(); // 受信用スレッド起動完了
			return true;
		}

		/// <summary>
		/// 受信用スレッドの開始
		/// </summary>
		private void RecieveThreadStart()
		{
			StartEvent.Set();
            RecieveThreadProc();
		}

		/// <summary>
		/// 送信スレッドの開始
		/// </summary>
		private void SendThreadStart()
		{
			// The event is set before the loop begins, so Open resumes as soon as this thread
			// runs; it does not mean any socket is ready.
			StartEvent.Set();
			SendThreadProc();
		}

		/// <summary>
		/// 送信スレッドのメイン関数
		/// </summary>
		protected virtual void SendThreadProc()
		{
			// This is a polling loop. SendThreadTerminate is checked only at the top, so a send in
			// progress finishes before the thread exits. When the queue is empty, the loop sleeps
			// BINDTRY_COUNT2 (10) ms.
			while( true ){

				if( SendThreadTerminate ){
					// 終了要求
					return;
				}

				// キューのカウントが０以上は送信
				if( RequestInfoQueue.Count != 0 ){
					bool SendFlag = false;
					RequestInfo info = (RequestInfo)(RequestInfoQueue.Dequeue());
					// Requests from this adapter's own address or another address of this machine,
					// and every SSDP request, are always answered and skip the access check.
					if( ( info.ipEP.Address.ToString().Equals( IPAddr ) ) ||
						( Array.IndexOf( UPnPManager.AddressList, info.ipEP.Address.ToString() ) >= 0 ) ||
						( Connection == ConnectClass.SSDPComm ) ){
						SendFlag = true;
					} else if( EquipmentCheck ) {
						// 装置チェック情報を取得
						if( Generic != null ){
							// 送信先端末のハードウェアアドレスを取得
							string sMacAddr;
							// A returned length of 0 means no hardware address was found, and the
							// request stays refused.
							uint infoHardwareLen = GetHardwareAddress( info.ipEP, out sMacAddr ); // 送信先のマックアドレス取得
							if (infoHardwareLen > 0) {
								int registList;

								AccessMode eAccsMode = Generic.GetServerAccessMode(); // 接続制限設定を取得
								registList = Generic.GetAccessListCount();
								// In AutoPending mode, a device is let through when its
								// lower-cased address is already registered or, failing that,
								// while the list count is still below the limit. In any other
								// mode, only registered addresses pass.
								if (eAccsMode == AccessMode.AutoPending) {
									// 事前登録端末接続メインルーチン
									if (Generic.IsMacAddressRegistered(sMacAddr.ToLower())) {
										SendFlag = true;
									}
									// すでに登録済みでなく事前登録リミットに達していなければ
									// 登録済み端末に追加
									if( SendFlag == false && registList < Generic.GetAccessListLimit() ){
										SendFlag = true;
									}

								}else{
									// アドレスが登録済みの端末のみ接続可
									if( Generic.IsMacAddressRegistered( sMacAddr.ToLower() ) ){
										SendFlag = true;
									}
								}
							}
						}	
					} else {
						SendFlag = true;
					}

					if (SendFlag)
					{
						// Media connections keep their send timeout unchanged. Other connections
						// get a 5-second limit so that one stalled peer does not hold up the
						// single send thread and the rest of the queue without limit.
						if( info.socket != null && Connection != ConnectClass.HTTPMediaComm )
						{
							//送信タイムアウトを設定する
							info.socket.SetSocketOption(
								SocketOptionLevel.Socket,
								SocketOptionName.SendTimeout,
								5000				// 5000ms = 5s
								);
						}
						// 送信を実行する
						SendProc( info.socket, info.ipEP, info.requestData );
					}
					else
					{
						// A refused SSDP request is dropped silently. A refused HTTP request gets
						// a bodiless 403 with Connection: close, after which its socket is closed
						// and cleared from the request.
						if( Connection != ConnectClass.SSDPComm )
						{
							// アクセスしてきた受信したソケットの接続終了と開放
							HTTPMessage httpMsg = new HTTPMessage();
							string sStatus = "HTTP/1.1 " + UPnPError.GetErrorStatus( eErrorCode.eERR_403_FORBIDDEN );
							httpMsg.SetHTTPStatus( sStatus );
							httpMsg.SetHeaderValue( "CONTENT-LENGTH", "0" );
							httpMsg.SetHeaderValue( "CONNECTION", "close" );
							httpMsg.SetEndHeader();
							// 送信
							byte [] byte_buf = System.Text.Encoding.UTF8.GetBytes( httpMsg.Header );
							ExceptionSocket.Send( info.socket, byte_buf, 0, byte_buf.GetLength(0), SocketFlags.None );
							if( info.socket != null )
							{
								if( info.socket.SocketType != SocketType.Unknown ){
									ExceptionSocket.Close(  info.socket  );
									info.socket = null;
								}
							}
						}
					}
				}else{
					Thread.Sleep(BINDTRY_COUNT2);
				}
			}
		}

		/// <summary>
		/// スレッドを終了させる
		/// </summary>
		/// <returns></returns>
		public virtual bool Close()
		{
			// The receive thread is joined without a stop flag of its own, so it has to end by
			// itself. TCPConnection.Close sets EndProcEvent and closes its socket before calling
			// here.
			if( RecieveThread != null ){
				RecieveThread.Join();
			}

			// 送信スレッドを終了する
			if ( SendThread != null ){
				SendThreadTerminate = true;
				SendThread.Join();
			}

			// キューにかかっていた送信情報を掃く
			RequestInfoQueue.Clear();

			// クローズ完了
			return true;
		}

		/// <summary>
		/// スレッドが動作しているかを調べる
		/// </summary>
		/// <param name="kind">どのスレッドを実行しているか調べるか</param>
		/// <returns>true:稼働中　false:止まっている</returns>
		public bool IsRunning( ThreadKind kind )
		{
			// Only ThreadState.Stopped counts as stopped, so a thread that has been created but
			// not started, or that is blocked, reports as running. WHICH_THREAD needs either
			// thread running, BOTH_THREAD needs both, and an unknown kind gives false.
			bool result = false;

			switch( kind ){
			case ThreadKind.WHICH_THREAD:	// どちらかのスレッドを実行しているか
				if( RecieveThread != null && RecieveThread.ThreadState != System.Threading.ThreadState.Stopped ||
					SendThread    != null && SendThread.ThreadState    != System.Threading.ThreadState.Stopped ){
					result = true;
				}
				break;

			case ThreadKind.RECIEVE_THREAD:
				if( RecieveThread != null && RecieveThread.ThreadState != System.Threading.ThreadState.Stopped ){
					result = true;
				}
				break;

			case ThreadKind.SEND_THREAD:
				if( SendThread    != null && SendThread.ThreadState    != System.Threading.ThreadState.Stopped ){
					result = true;
				}
				break;

			case ThreadKind.BOTH_THREAD:
				if( RecieveThread != null && RecieveThread.ThreadState != System.Threading.ThreadState.Stopped &&
					SendThread    != null && SendThread.ThreadState    != System.Threading.ThreadState.Stopped ){
					result = true;
				}
				break;
			}

			return result;
		}

		/// <summary>
		/// Resolves the hardware address for an endpoint through WinAPI.SendARP and returns it as
		/// uppercase hex with no separators; for example, bytes 00 1A 2B 3C 4D 5E give
		/// "001A2B3C4D5E". The return value is the length written back into ulHardwareLen, which
		/// starts at 6 for an 8-byte buffer.
		/// </summary>
		public static uint GetHardwareAddress( IPEndPoint ipEP, out string sMacAddr )
		{
			byte [] baMacAddr = new byte[8];
			UInt32 ulHardwareLen = 6;
			UInt32 infoAddr = 0;
			sMacAddr = "";

			// 送信先のＩＰアドレスからマックアドレス取得のＡＰＩで引数用の変数に変換
			int i;
			byte[] btBuffer = ipEP.Address.GetAddressBytes();
			// Packs the address bytes with the first byte lowest, so bytes {1,2,3,4} become
			// 0x04030201, which keeps the bytes in network order in memory on a little-endian
			// machine.
			for( i = btBuffer.GetLength( 0 ) -1 ; i >= 0; i-- ){
				infoAddr <<= 8;
				infoAddr |= (UInt32)btBuffer[i];
			}

			// アドレスを取得
			WinAPI.SendARP( infoAddr , 0 , baMacAddr , ref ulHardwareLen );

			// 大文字の16進文字列を作成
			for( i = 0; i < ulHardwareLen ; i++ ){
				sMacAddr += String.Format( "{0:X2}", baMacAddr[i] );
			}

			return ulHardwareLen;
		}

		#region プロパティメソッド
		/// <summary>
		/// Generic must be set before requests arrive from other hosts, because while it is null
		/// every such request is refused.
		/// </summary>
		public virtual GenericControl Generic
		{
			get { return PGeneric; }
			set{ PGeneric = value; }
		}

		protected bool EquipmentCheck
		{
			get{
				// Every request from an address not of this machine goes through the access-list
				// branch in SendThreadProc.
				return true;
			}
		}
		#endregion

	}
}
