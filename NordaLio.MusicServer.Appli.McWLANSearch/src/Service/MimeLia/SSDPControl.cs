/*
 * Searches for network devices over SSDP. Create binds a UDP socket to the given local IPv4
 * address, joins the SSDP multicast group on that interface and starts a thread that sends an
 * M-SEARCH request every three seconds. Responses are not read here; the caller passes the text of
 * each received packet to parseSSDPPacket. The first response whose X-AV-Client-Info holds both
 * required markers and that has a Location stops the thread, closes the socket and raises
 * WLAN_URLGet with that Location. EndProcess does the same shutdown and can also be called
 * directly.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace NordaLio.MusicServer.Service.MimeLia
{
	public class SSDPControl
	{
		
		public delegate void WLAN_URLUP(string Location);
		
		///////////
		// define
		private const int MAX_AGE = 1800;
		///////////
		// public
		public Socket	MultiSendSocket;
		///////////
		//private	
		private string IPAddr = "";
		/// <summary>
		/// The search thread, its wake-up event and its stop flag, all set together by EndProcess.
		/// </summary>
		private Thread	AliveAdvertiseThread;
		private AutoResetEvent AliveAdvertiseEvent;
		private bool	AliveAdvertiseTerminate;
		
		/// <summary>
		/// Local port the system picked when binding to port 0, exposed through ipEP_port.
		/// </summary>
		private int	ipEP_Port;
		
		private WLAN_URLUP bd;
			
		public SSDPControl(string ipAddr)
			{
				IPAddr = ipAddr;
			}
			
			// 作成
			public bool Create()
			{
				if(!CreateMUSendSocket())
				{
					return false;
				}

				return true;
			}
			
			private bool CreateMUSendSocket()
			{
				// ソケットを削除し、新規にソケットを作成する
				if(MultiSendSocket != null &&
					MultiSendSocket.SocketType != SocketType.Unknown)
				{
					// A repeated Create replaces the socket, but the thread below is started only
					// while none exists.
					MultiSendSocket.Close();
					MultiSendSocket = null;
				}

				MultiSendSocket = new Socket(AddressFamily.InterNetwork,
					SocketType.Dgram, ProtocolType.Udp);

				if(MultiSendSocket == null)
				{
					return false;
				}

				// バインド（マルチキャストに参加するためにはポート番号を指定する、0だとだめらしい）
				// パブリックIPアドレスをバインド
				try
				{
					int ttl  = Define.DEFAULT_TTL;
					int port = 0;
					// Port 0 lets the system pick a free port.
					IPEndPoint ipEP = new IPEndPoint(IPAddress.Parse(IPAddr), port);

					MultiSendSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, 1);
					MultiSendSocket.Bind(ipEP);
					// BindしたPort番号を保存
					ipEP_Port = ((IPEndPoint)MultiSendSocket.LocalEndPoint).Port;

					// マルチキャストに参加
					IPAddress mCastIP = IPAddress.Parse("239.255.255.250");
					MultiSendSocket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.AddMembership, new MulticastOption(mCastIP, IPAddress.Parse(IPAddr)));
					MultiSendSocket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastTimeToLive, ttl);

					// 参加する Inteface の指定を３２ビット整数で表してソケットに登録
					uint ipInterface = 0;
					// Packs the four address bytes into an int with the first byte lowest: a.b.c.d
					// becomes d<<24 | c<<16 | b<<8 | a, which keeps the bytes in network order in
					// memory on a little-endian machine.
					for (int i = ipEP.Address.GetAddressBytes().GetLength(0) - 1; i >= 0; --i) 
					{
						ipInterface <<= 8;
						ipInterface |= ipEP.Address.GetAddressBytes()[i];
					}

					MultiSendSocket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastInterface, (int)ipInterface);
				}
					// 例外処理
				catch
				{
					// Any failure while binding or setting options gives false, and the thread is
					// then not started.
					return false;
				}
			
				// ---------------------------------------------
			    // Aliveスレッド	
			    // ---------------------------------------------
				if(AliveAdvertiseThread == null)
				{
					AliveAdvertiseTerminate = false;
					AliveAdvertiseEvent = new AutoResetEvent( false );
					AliveAdvertiseThread = new Thread(new ThreadStart(AliveAdvertiseThreadProc));
					AliveAdvertiseThread.Name = "AliveAdvertise Thread";
					AliveAdvertiseThread.Start();
				}
			    // ------------------------------------------------
				return true;
			}
			
			public void EndProcess()
			{
				// Aliveスレッド終了
				if(AliveAdvertiseThread != null)
				{
					AliveAdvertiseTerminate = true;
					AliveAdvertiseEvent.Set();
					// Join waits for the loop to exit before the socket it sends on is closed.
					AliveAdvertiseThread.Join();
					AliveAdvertiseThread = null;
				}

				// Multi Sendソケットのクローズ
				if(MultiSendSocket != null &&
					MultiSendSocket.SocketType != SocketType.Unknown)
				{
					MultiSendSocket.Close();
					MultiSendSocket = null;
				}
			}

			private int SendAdvertiseImpl()
			{
				string str = "";
				HTTPMessage	httpmsg = new HTTPMessage();
				int			objID = 0; // NonMultiply

				string devDescUrl = "/Mcrew/MediaServer/DeviceDesc-" + objID.ToString() + ".xml";

				// Asks every root device in the SSDP group on port 1900 to answer; MX 3 lets
				// responders spread their replies over up to three seconds.
				httpmsg.SetHTTPStatus("M-SEARCH * HTTP/1.1");

				// ip:port 組み立て
				str = "239.255.255.250" + ":" + 1900;

				httpmsg.SetHeaderValue("HOST", str);

				// Access先の指定
				httpmsg.SetHeaderValue("ST", "upnp:rootdevice");

				// M-SEARCH判別用
				httpmsg.SetHeaderValue("Man", "\"ssdp:discover\"");
				httpmsg.SetHeaderValue("X-AV-Server-Info", "\"av = \"2.0\"; cn = \"Sony Corporation\"; mn = \"M-crew Server\"; mv = \"1.0\"");

				// M-SEARCH返信確認用
				httpmsg.SetHeaderValue("MX", "3");

				httpmsg.SetEndHeader();

				//Remote End:
				IPAddress hostAddress1 = IPAddress.Parse("239.255.255.250");
				IPEndPoint anyEndPoint = new IPEndPoint(hostAddress1 , 1900);
				EndPoint dummy02 = anyEndPoint;

				byte[] recvBytes = System.Text.Encoding.UTF8.GetBytes(httpmsg.Header);

				// Returns the result of ExceptionSocket.SendTo, which the thread ignores.
				return ExceptionSocket.SendTo(MultiSendSocket, recvBytes, 0, recvBytes.GetLength(0), SocketFlags.None, dummy02);
			}

			/// <summary>
			/// Always returns 0. A response is reported only when its X-AV-Client-Info names both
			/// the maker and the CPF-IX001 model, and its Location is not empty.
			/// </summary>
			public int parseSSDPPacket(string sSSDP)
			{
				int iRet = 0;
				HTTPMessage http = new HTTPMessage();
				string Location;
				http.SetAlldata(sSSDP);

				string X_AV_Client_Info = http.GetHeaderValue("X-AV-Client-Info");
				int X_AV_Client_Info_SonyCorporation = X_AV_Client_Info.IndexOf("SonyCorporation");
				int X_AV_Client_Info_CPFIX = X_AV_Client_Info.IndexOf("CPF-IX001");
				if (X_AV_Client_Info.CompareTo("") == 0)
				{
					return iRet;
				}
				if (X_AV_Client_Info_SonyCorporation < 0)
				{
				    //　このアプリが検索するのはSony製クレードルのみ
					return iRet;
				}
				if (X_AV_Client_Info_CPFIX < 0)
				{
				    //　このアプリが検索するのはCPF-IX制限つきの機器のみ
					return iRet;
				}

				// Only a response that passes all three header checks gets here. The search is
				// stopped before the event is raised, so no more requests go out after a match.
				Location = http.GetHeaderValue("Location");

				if (Location.CompareTo("") == 0)
				{
					return iRet;
				}

                //　ほかの装置にみつかると困るので、スレッドを止める
                EndProcess();
				//　参照先を呼び出し側へ通知
				WLAN_URLGetEvent(Location);
				
				return iRet;
			}

			private void WLAN_URLGetEvent(string Location)
			{
				if(bd != null)
				{
					bd(Location);
				}
			}

		public event WLAN_URLUP WLAN_URLGet
		{
			add
			{
				// Subscriptions are serialized by locking this instance.
				lock(this)
				{
					bd += value;
				}
			}
			remove
			{
				lock(this)
				{
					bd -= value;
				}
			}
		}

			//================================
			//	スレッドプロシージャ
			//================================
			private void AliveAdvertiseThreadProc()
			{

				// Sends one search at once, then waits up to 3000 ms. A signal from EndProcess
				// ends the wait with true and leaves the loop, while a timeout sends again.
				while ( true )
				{
					if(AliveAdvertiseTerminate)
					{
						break;
					}

					// ---------------------
					// alive送信用
					// ---------------------
					SendAdvertiseImpl();

					if( true == AliveAdvertiseEvent.WaitOne( 3000, false ) )
					{
						break;
					}
				}
			}

			/// <summary>
			/// Valid only after a successful Create; before that it is 0.
			/// </summary>
			public	int	ipEP_port
			{
				get
				{
					return ipEP_Port;
				}
			}
		}
	}
