/*
 * Opens one UDPConnection for each local IPv4 address other than loopback and passes every
 * location those connections report to subscribers of WLAN_URLGet. Open builds the connections and
 * Close tears them down; while connections exist, Open adds none.
 */
using System;
using System.Collections;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.CompilerServices;

namespace NordaLio.MusicServer.Service.MimeLia
{
	/// <summary>
	/// サーバー管理クラス
	/// </summary>
	public class ServerManager
	{
		/// <summary>UDPConnectionクラス</summary>
		/// <remarks>
		/// UDPConnectionのオブジェクトの配列
		/// </remarks>
		private UDPConnection[] UDPConnect = null as UDPConnection[];

		private string[] ipAddr;
		public delegate void WLAN_URLUP(string Location);
		private WLAN_URLUP wlan_urlupEvent = null;
		
		public ServerManager()
		{
		}

		public bool Open()
		{
			ipAddr = this.GetIPAddress();

			// The address list always starts with loopback, so more than one entry means there is
			// at least one real address, and the array gets one slot per non-loopback entry.
			if (this.UDPConnect == null && this.ipAddr.GetLength(0) > 1)
			{
				this.UDPConnect = new UDPConnection[this.ipAddr.GetLength(0) - 1];

				int j = 0;
				for (int i = 0; i < this.ipAddr.GetLength(0);i++)
				{
					if (this.ipAddr[i].Equals(IPAddress.Loopback.ToString()) == false)
					{
						this.UDPConnect[j] = new UDPConnection(this.ipAddr[i]);
						// Attached before Create starts the threads, which may report a device at once.
						this.UDPConnect[j].WLAN_URLGet += ServerManager_WLAN_URLGet;
						if (this.UDPConnect[j].Create() == false)
						{
							// A failed Create returns at once: earlier connections stay open and
							// later slots stay null, and Close handles both.
							return false;
						}
						j++;
					}
				}
			}

			return true;
		}

		private string[] GetIPAddress()
		{
			string[] ipAddress = null;
			ArrayList adrEntry = new ArrayList();
				
			//IPアドレスを取得する

			//ホスト名を取得する
			string hostName = System.Net.Dns.GetHostName();
			//ホスト名からIPアドレスを取得する
			IPHostEntry iphe = System.Net.Dns.GetHostEntry(hostName);

			if(IPAddress.Loopback.AddressFamily != AddressFamily.InterNetworkV6)
				adrEntry.Add(IPAddress.Loopback.ToString());

			//IPアドレスをすべて取得する
			for (int i = 0; i < iphe.AddressList.GetLength(0); i++)
			{
				if(iphe.AddressList[i].ToString().Equals(IPAddress.Loopback.ToString()) == false &&
					iphe.AddressList[i].AddressFamily != AddressFamily.InterNetworkV6)
					adrEntry.Add(iphe.AddressList[i].ToString());
			}

			ipAddress = new string[adrEntry.Count];
			adrEntry.CopyTo(0, ipAddress, 0, adrEntry.Count);

			return ipAddress;
		}

		public bool Close()
		{
            if (this.UDPConnect != null)
            {
				// Closes the connections in reverse order and skips slots that a failed Open left
				// null, then clears the array so a later Open builds fresh connections.
				for (int i = this.UDPConnect.GetLength(0) - 1; i >= 0; i--)
				{
					if (this.UDPConnect[i] != null)
					{
						this.UDPConnect[i].Close();
						this.UDPConnect[i] = null;
					}
				}
				this.UDPConnect = null;


			}

			return true;
		}

		private void ServerManager_WLAN_URLGet(string Location)
		{
			WLAN_URLGetEvent(Location);
		}

		private void WLAN_URLGetEvent(string Location)
		{
			this.wlan_urlupEvent(Location);
		}

		public event WLAN_URLUP WLAN_URLGet
		{
			// Synchronized locks the instance during add and remove, so concurrent subscriptions
			// do not overwrite each other's combined delegate.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.wlan_urlupEvent = (WLAN_URLUP)Delegate.Combine(this.wlan_urlupEvent, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.wlan_urlupEvent = (WLAN_URLUP)Delegate.Remove(this.wlan_urlupEvent, value);
			}
		}

	}
}
