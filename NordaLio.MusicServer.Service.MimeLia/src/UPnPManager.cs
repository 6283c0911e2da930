/*
 * Starts the server and keeps it in step with the machine's network addresses. Open collects the
 * IPv4 addresses and their hardware addresses into static lists, creates the database connection,
 * initializes the generic control and the server manager, and starts a thread that polls the
 * addresses every 3 seconds. When a poll finds a change, the thread closes the server manager and
 * calls Open again, which rebuilds only the parts that are null. Close stops the thread first,
 * then the server manager, then the generic control.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.ServiceProcess;
using System.Threading;
using System.Collections;

using NordaLio.MusicServer.Library.McDatabase;

namespace NordaLio.MusicServer.Service.MimeLia
{
	/// <summary>
	/// UPnPManager の概略の説明です。
	/// </summary>
	public class UPnPManager
	{
		private Thread IPThread;
		private bool   IPThreadEnd;
		GenericControl Generic;

		/// <summary>
		/// Shared with the static lookups below; the watch thread updates entries in place, while
		/// Open replaces both arrays.
		/// </summary>
		public static	string[]	IPAddressList = null;
		/// <summary>
		/// Runs parallel to IPAddressList: entry i holds the hardware address for address i.
		/// </summary>
		public static	string[]	MacAddressList = null;
				
		System.Data.OleDb.OleDbConnection		DbConnection = null;
		DataItemSet		ItemSet = null;
		ServerManager		ServerMan = null;

		public UPnPManager()
		{
		}

		public ServerStartError Open(bool optimizeDb)
		{
			// Both lists are rebuilt on every call, including the calls made through Restart.
			IPAddressList = GetIPAddress();
			GetMyMacAddressArray(IPAddressList, out MacAddressList);

			if ( this.ItemSet==null )
			{
				string DbFilePath;
				DbFilePath = RegEdit.GetPath(PathId.Database);
				if ( !File.Exists(DbFilePath) )
				{
					// If the database file is missing, a file with the same path plus .mod is
					// moved into its place; if neither exists, Open stops here.
					string sModuleFilePath = DbFilePath+".mod";

					if ( File.Exists(sModuleFilePath) )
                        File.Move( sModuleFilePath, DbFilePath );
					else
						return ServerStartError.DatabaseNonExist;
				}
				FileAttributes fileAttribute = File.GetAttributes(DbFilePath);
				// Clears only the read-only flag and keeps the file's other attributes.
				if ( (fileAttribute & FileAttributes.ReadOnly)==FileAttributes.ReadOnly )
				{
					fileAttribute &= ~( FileAttributes.ReadOnly);
					File.SetAttributes(DbFilePath, fileAttribute);
				}
				string ConnectionString;
				ConnectionString = "Provider=Microsoft.JET.OLEDB.4.0;data source=" + DbFilePath;
				try 
				{
					DbConnection = new System.Data.OleDb.OleDbConnection(ConnectionString);
					this.ItemSet = new DataItemSet();
					this.ItemSet.Connection = DbConnection;
				}
				catch ( Exception ) 
				{
					return ServerStartError.DatabseConnectionError;
				}
			}

			// Each component is created only when it is null, so a later Open, as from Restart,
			// rebuilds just what Pause released.
			if ( Generic == null )
			{
				Generic = new GenericControl();
				if ( !Generic.Init() )
					return ServerStartError.GenericInitError;
			}

			if ( this.ServerMan == null )
			{
				this.ServerMan = new ServerManager();
				// On failure, the half-opened manager is closed and dropped so that a later Open
				// can try again.
				if ( !this.ServerMan.Open(IPAddressList,ItemSet,Generic) )
				{
					this.ServerMan.Close();
					this.ServerMan = null;
					return ServerStartError.ServerManagerError;
				}
			}

			// The thread is started only once; calls made through Restart find it set and skip
			// this block.
			if ( IPThread == null )
			{
				this.IPThreadEnd = false;
				IPThread = new Thread(new ThreadStart(this.ThreadIPAddrProc));
				if( IPThread == null)
					return ServerStartError.IPThreadError;
				IPThread.Name = "IP Address監視スレッド";
				IPThread.Start();		// スレッド起動
			}

			return ServerStartError.NoError;
		}

		public bool Close()
		{
			// The end flag is checked once per loop before a 3-second sleep, so Join can wait for
			// that sleep plus one more poll.
			if( this.IPThread != null)
			{
				this.IPThreadEnd = true;
				this.IPThread.Join();
			}
			// The server manager is closed only after the thread has stopped, so the thread cannot
			// reopen it during shutdown.
			if ( this.ServerMan != null )
			{
				this.ServerMan.Close();
				this.ServerMan = null;
			}
			if ( Generic != null )
			{
				this.Generic.Exit();
			}

			return true;
		}

		// IPアドレス監視スレッド
		private void ThreadIPAddrProc()
		{
			string[] IPAddr = null;
			int			i;
			bool		bRestart=false;

			while(true)
			{
				if ( this.IPThreadEnd )
					return ;

				Thread.Sleep(3000);

				IPAddr = null;
				GC.Collect();
				IPAddr = GetIPAddress();

				// The lists are compared by count and then by position, so the same addresses in a
				// new order also count as a change.
				if ( IPAddr.GetLength(0)!=IPAddressList.GetLength(0) )
				{
					Pause();
					bRestart = true;
				}
				else
				{
					for( i=0; i<IPAddr.GetLength(0); i++ )
					{
						if ( !IPAddressList[i].Equals(IPAddr[i]) )
						{
							Pause();
							bRestart=true;
							break;
						}
						// Matching entries are rewritten, and their hardware addresses are looked
						// up again on every poll.
						IPAddressList[i] = IPAddr[i];
						MacAddressList[i] = GetMyHardwareAddress(IPAddressList[i]);
					}
				}
				// Pause has already closed the server manager, and Restart calls Open, which
				// rebuilds both lists and the manager from the new addresses.
				if ( bRestart )
				{
					this.Restart();
					bRestart=false;
				}
			}
		}
		private void Pause()
		{
			if ( this.ServerMan!=null )
			{
				this.ServerMan.Close();
				this.ServerMan=null;
			}
		}
		private void Restart()
		{
			this.Open(false);
		}

		/// <summary>
		/// Loopback goes first, so index 0 is the loopback address; the host's other IPv4 addresses
		/// follow in the order the host entry lists them.
		/// </summary>
		private string[] GetIPAddress()
		{
			string[] tmpAddr = null;
			ArrayList tmpList = new ArrayList();
				
			// ホスト名取得
			String sHostName = Dns.GetHostName();
			// ホスト名からIPホストエントリを取得
			IPHostEntry ipHostEntry = Dns.GetHostEntry(sHostName);

			// Loopbackを先頭に追加
			if( IPAddress.Loopback.AddressFamily != AddressFamily.InterNetworkV6 )
					tmpList.Add(IPAddress.Loopback.ToString()); 

			// IP アドレスを収集
			for (int index=0;index<ipHostEntry.AddressList.GetLength(0);index++)
			{
				// LoopbackとIPv6は使わない
				if( !ipHostEntry.AddressList[index].ToString().Equals( IPAddress.Loopback.ToString() ) &&
					ipHostEntry.AddressList[index].AddressFamily != AddressFamily.InterNetworkV6 )
						tmpList.Add(ipHostEntry.AddressList[index].ToString()); 
			}

			tmpAddr = new string[tmpList.Count];
			tmpList.CopyTo(0, tmpAddr, 0, tmpList.Count);
			return tmpAddr;
		}

		private void GetMyMacAddressArray(string[] IpAddr, out string[] MyMacAddressArray)
		{
			MyMacAddressArray = new string[IpAddr.GetLength(0)];

			for(int i=0; i<IpAddr.GetLength(0); i++)
			{
				MyMacAddressArray[i] = this.GetMyHardwareAddress(IpAddr[i]);
			}
		}

		private string GetMyHardwareAddress(string IpAddr)
		{
			string MyMacAddress="";

			// The loopback address gets a fixed value instead of a lookup.
			if ( IpAddr.Equals(IPAddress.Loopback.ToString()) )
			{
				MyMacAddress = "080046000000";
			}
			else
			{
				IPEndPoint IpEP = new IPEndPoint(IPAddress.Parse(IpAddr), 0);
				BaseSocketThread.GetHardwareAddress(IpEP, out MyMacAddress);
			}
			return MyMacAddress;
		}

		public static string GetMyMacAddress(string IpAddr)
		{
			string MyMacAddress="";

			for(int i=0; i<IPAddressList.GetLength(0); i++)
			{
				if( IPAddressList[i].Equals(IpAddr) )
				{
					MyMacAddress = MacAddressList[i];
					break;		
				}
			}
			return MyMacAddress;
		}

		/// <summary>
		/// Returns 0 when the address is not listed, which is also the index of the loopback
		/// address.
		/// </summary>
		public static int GetIndexFormMyIPAddress(string IpAddr)
		{
			int idx=0;

			for(int i=0; i<IPAddressList.GetLength(0); i++)
			{
				if( IPAddressList[i].Equals(IpAddr) )
				{
					idx = i;
					break;		
				}
			}
			return idx;
		}

		/// <summary>
		/// Returns an empty string for an index outside the list; DeviceDescription treats that as
		/// not found.
		/// </summary>
		public static string GetMyIPAddressFromIndex(int IpIndex)
		{
			string MyIPAddress="";
			if ( 0<=IpIndex && IpIndex<IPAddressList.GetLength(0) )
				MyIPAddress = IPAddressList[IpIndex];
			return MyIPAddress;
		}

	//////////////////////// API ///////////////////////////

		public static int IPCount
		{
			// Throws if it is read before Open has filled IPAddressList.
			get{return IPAddressList.GetLength(0);}
		}

		public static string[] AddressList
		{
			get{return IPAddressList;}
		}
	}
}
