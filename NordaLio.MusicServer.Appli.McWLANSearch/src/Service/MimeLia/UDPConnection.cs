/*
 * Links an SSDPControl to the base thread pair. Create builds the SSDPControl for the IP address,
 * subscribes to its URL event and opens the threads when a multicast socket exists. The receive
 * thread reads datagrams of up to 10240 bytes from that socket, decodes them as UTF-8 and queues
 * them. The send thread hands each one to SSDP.parseSSDPPacket, and each location the SSDP control
 * reports is forwarded to WLAN_URLGet subscribers.
 */
using System.Net;
using System.Net.Sockets;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;



namespace NordaLio.MusicServer.Service.MimeLia
{
	public class UDPConnection : BaseSocketThread
	{
		private SSDPControl	SSDP;                           //SSDPのクラス
		private bool		EndProcFlag;

		public delegate void	WLAN_URLUP(string Location);
		/// <summary>
		/// Adding and removing handlers are synchronized on the instance, so concurrent subscribers
		/// do not lose updates to ch.
		/// </summary>
		public event				WLAN_URLUP WLAN_URLGet
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add{
				ch += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove{
				ch -= value;
			}
		}
		WLAN_URLUP ch;

		public UDPConnection(string ipAddr) : base(ipAddr)
		{
			EndProcFlag	= false;
		}

		public bool Create()
		{
			SSDP = null;
			SSDP = new SSDPControl( IPAddr );

			if( !SSDP.Create() ){
				return false;
			}

			SSDP.WLAN_URLGet += new SSDPControl.WLAN_URLUP( SSDP_WLAN_URLGet );

			// Without a multicast socket, Create still returns true but starts no threads.
			if( SSDP.MultiSendSocket != null)
			{
				if ( Open() == false ){
					ExceptionSocket.Close( SSDP.MultiSendSocket );

					return false;
				}
			}

			return true;
		}

		//-----データを受け取るスレッドの処理をしている関数。
		protected override void RecieveThreadProc()
		{
			int receiveDataSize;								//受け取ったデータの数
			byte[] responseData = null;							//受け取ったデータ
			// ep is passed by reference to the receive call, and its value after each call is what
			// gets stored in the RequestInfo.
			IPEndPoint ipe	= new IPEndPoint(IPAddress.Parse(IPAddr), 0);
			EndPoint ep		= ipe;
			
			while(true)
			{
				responseData = new byte[Define.MAX_SSDP_PACKET_SIZE];
 
				receiveDataSize = ExceptionSocket.ReceiveFrom(
					SSDP.MultiSendSocket,			// 受信するためのソケット
					responseData,				// 読み込んだデータ
					0,							// 先頭からの位置
					responseData.GetLength(0),	// 読み込むデータの最大値
					SocketFlags.None,			// 読み込むデータの種類
					ref ep );					// リモートホストへのEndPoint参照

				// Any non-negative size, zero included, queues a request; the loop ends only when
				// a receive fails after Close has set EndProcFlag.
				if ( receiveDataSize >= 0)
				{
					string srecvDetail = Encoding.UTF8.GetString(responseData , 0 , receiveDataSize );
					
					RequestInfo oneRequestInfo = new RequestInfo((IPEndPoint)ep, srecvDetail );

					RequestInfoQueue.Enqueue(oneRequestInfo);
				}else if(EndProcFlag == true){
					break;
				}
			}
		}

		//-----受け取ったデータを解析する関数。
		protected override int ParseProc(string sRequest)
		{
			if( SSDP != null){
				SSDP.parseSSDPPacket(sRequest);
			}

			return 0;
		}

        //-----ソケット通信を閉じるための関数。
		public override bool Close() {
			// The flag is set before base.Close because that call waits for this receive loop to
			// finish.
			EndProcFlag = true;
			if(SSDP != null){
				SSDP.EndProcess();
			}

			bool result = base.Close();

			return result;
		}

		private void SSDP_WLAN_URLGet(string Location){
			WLAN_URLGetEvent(Location);
		}

		private void WLAN_URLGetEvent(string Location){
			ch(Location);
		}
	}
}
