/*
 * Wraps the Socket calls used by the server so that failures come back as return values instead of
 * exceptions: bool methods give false, int methods give -1 and Accept gives null. Each method
 * first requires a non-null socket whose SocketType is not Unknown, and otherwise calls nothing
 * and returns that failure value. Send and Receive also turn SocketException code 10060 into 0, so
 * callers see a byte count, 0 or -1. Overloads without a debuglog flag route data through
 * DebugLogSocket, while debuglog false calls the Socket directly.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Configuration.Install;

namespace NordaLio.MusicServer.Service.MimeLia
{
	public class ExceptionSocket
	{
		/// <summary>
		/// Returns true only when Socket.Bind returned without throwing, and any exception leaves
		/// false. CreateSocket relies on this to move on to the next port instead of stopping.
		/// </summary>
		static public bool Bind(Socket socket,EndPoint endpoint)
		{
			bool ret = false;
			try{
				if((null != socket) && (socket.SocketType != SocketType.Unknown)) 
				{
					socket.Bind(endpoint);
					ret = true;
				}
			}
			catch(SocketException){		// ソケットの場合は例外として扱わなくて良いかと
			}catch(Exception){
			}
			return ret;
		}
		static public bool Listen(Socket socket,int backlog)
		{
			bool ret = false;
			try{
				if((null != socket) && (socket.SocketType != SocketType.Unknown)) 
				{
					socket.Listen(backlog);
					ret = true;
				}
			}
			catch(SocketException){		// ソケットの場合は例外として扱わなくて良いかと
			}catch(Exception){
			}
			return ret;
		}
		static public bool Connect(Socket socket,EndPoint remoteEP)
		{
			bool ret = false;
			try{
				if((null != socket) && (socket.SocketType != SocketType.Unknown)) 
				{
					socket.Connect(remoteEP);
					ret = true;
				}
			}
			catch(SocketException){		// ソケットの場合は例外として扱わなくて良いかと
			}catch(Exception){
			}
			return ret;
		}
		/// <summary>
		/// Blocks in Socket.Accept, then sets a 2-second linger on the new connection so a later
		/// Close waits up to 2 seconds for unsent data. A failure to set linger is ignored, and
		/// because no catch resets ret, the accepted socket is still returned. Null means the
		/// accept itself threw, for example after the listening socket was closed.
		/// </summary>
		static public Socket Accept(Socket socket)
		{
			Socket ret = null;
			try{
				if((null != socket) && (socket.SocketType != SocketType.Unknown)) 
				{
					ret = socket.Accept();
					// (2005.09.05)Linger追加
					try
					{
						LingerOption lgOpt = new LingerOption(true, 2);
						ret.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Linger, lgOpt);
					}
					catch(SocketException){
					}
				}
			}
			catch(SocketException){		// ソケットの場合は例外として扱わなくて良いかと
			}catch(Exception){
			}
			return ret;
		}


		/// <summary>
		/// True means Socket.Close ran without throwing; a null socket or one of type Unknown is
		/// left alone and reported as false.
		/// </summary>
		static public bool Close(Socket socket)
		{
			bool ret = false;
			
			try{
				if((null != socket) && (socket.SocketType != SocketType.Unknown)) 
				{
					socket.Close();
					ret = true;
				}
			}
			catch(SocketException){		// ソケットの場合は例外として扱わなくて良いかと
			}catch(Exception){
			}
			return ret;
		}
		
		/// <summary>
		/// Returns the byte count from DebugLogSocket.Send. Error code 10060 yields 0, while 10054
		/// and every other code yield -1, so a caller testing for a result above zero treats both
		/// as failure but can still tell them apart.
		/// </summary>
		static public int Send(Socket socket,byte[] Buffer,int offset,int size,SocketFlags socketflags)
		{
			int ret;
			ret 		= -1;
			
			try{
				if((null != socket) && (socket.SocketType != SocketType.Unknown))
				{
					ret		= DebugLogSocket.Send(socket,Buffer,offset,size,socketflags);
				}
			}
			catch(SocketException e)
			{
				switch(e.ErrorCode)
				{
					case 10054:			//(2005.08.04)追加
						ret		= -1;
						break;
					case 10060:					// (2007.10.15)引き上げ
						ret		= 0;
						break;
					default:
						ret		= -1;
						break;
				}
			}catch(Exception){
				ret		= -1;
			}
			return ret;
		}

		/// <summary>
		/// Uses the same mapping as Send. The 0 from code 10060 looks the same as the 0 that
		/// Receive returns when the peer shuts down, so loops that stop on a result of 0 or less
		/// end in both cases.
		/// </summary>
		static public int Receive(Socket socket,byte[] Buffer,int offset,int size,SocketFlags socketflags)
		{
			int ret = -1;
			try{
				if((null != socket) && (socket.SocketType != SocketType.Unknown))
				{
					ret = DebugLogSocket.Receive(socket,Buffer,offset,size,socketflags);
				}
			}
			catch(SocketException e)
			{
				switch(e.ErrorCode)
				{
					case 10054:			//(2005.08.04)追加
						ret		= -1;
						break;
					case 10060:
						ret		= 0;
						break;
					default:
						ret		= -1;
						break;
				}
			}catch(Exception){
				ret = -1;
			}
			return ret;
		}
		/// <summary>
		/// No error code is inspected here: any exception leaves -1.
		/// </summary>
		static public int SendTo(Socket socket,byte[] Buffer,int offset,int size,SocketFlags socketflags,EndPoint remoteEP)
		{
			int ret = -1;
			try{
				if((null != socket) && (socket.SocketType != SocketType.Unknown)) 
				{
					ret = DebugLogSocket.SendTo(socket,Buffer,offset,size,socketflags,remoteEP);
				}
			}
			catch(SocketException){		// ソケットの場合は例外として扱わなくて良いかと
			}catch(Exception){
			}
			return ret;
		}
		static public int ReceiveFrom(Socket socket,byte[] Buffer,int offset,int size,SocketFlags socketflags,ref EndPoint remoteEP)
		{
			int ret = -1;
			try{
				if((null != socket) && (socket.SocketType != SocketType.Unknown)) 
					ret = DebugLogSocket.ReceiveFrom(socket,Buffer,offset,size,socketflags,ref remoteEP);
			}
			catch(SocketException){		// ソケットの場合は例外として扱わなくて良いかと
			}catch(Exception){
			}
			return ret;
		}

		// DebugLog出力可（クライアントには使用しないこと）
		static public int Send(Socket socket,byte[] Buffer,int offset,int size,SocketFlags socketflags,bool debuglog)
		{
			// debuglog chooses between DebugLogSocket.Send and a direct Socket.Send; the socket
			// check and the mapping of 10060 to 0 and everything else to -1 are the same on both
			// paths.
			int ret;
			ret 		= -1;
			
			try{
				if( debuglog )
				{
					if((null != socket) && (socket.SocketType != SocketType.Unknown))
					{
						ret		= DebugLogSocket.Send(socket,Buffer,offset,size,socketflags);
					}
				}
				else
				{
					if((null != socket) && (socket.SocketType != SocketType.Unknown))
					{
						ret = socket.Send(Buffer,offset,size,socketflags);
					}
				}
			}
			catch(SocketException e)
			{
				switch(e.ErrorCode)
				{
					case 10054:			//(2005.08.04)追加
						ret		= -1;
						break;
					case 10060:					// (2007.10.15)引き上げ
						ret		= 0;
						break;
					default:
						ret		= -1;
						break;
				}
			}catch(Exception){
				ret		= -1;
			}
			return ret;
		}

		static public int Receive(Socket socket,byte[] Buffer,int offset,int size,SocketFlags socketflags,bool debuglog)
		{
			int ret = -1;
			try{
				if( debuglog )
				{
					if((null != socket) && (socket.SocketType != SocketType.Unknown))
					{
						ret = DebugLogSocket.Receive(socket,Buffer,offset,size,socketflags);
					}
				}
				else
				{
					if((null != socket) && (socket.SocketType != SocketType.Unknown))
					{
						ret = socket.Receive(Buffer,offset,size,socketflags);
					}
				}
			}
			catch(SocketException e)
			{
				switch(e.ErrorCode)
				{
					case 10054:			//(2005.08.04)追加
						ret		= -1;
						break;
					case 10060:
						ret		= 0;
						break;
					default:
						ret		= -1;
						break;
				}
			}catch(Exception){
				ret = -1;
			}
			return ret;
		}
		static public int SendTo(Socket socket,byte[] Buffer,int offset,int size,SocketFlags socketflags,EndPoint remoteEP,bool debuglog)
		{
			int ret = -1;
			try{
				if( debuglog )
				{
					if((null != socket) && (socket.SocketType != SocketType.Unknown)) 
					{
						ret = DebugLogSocket.SendTo(socket,Buffer,offset,size,socketflags,remoteEP);
					}
				}
				else
				{
					if((null != socket) && (socket.SocketType != SocketType.Unknown))
					{
						ret = socket.SendTo(Buffer,offset,size,socketflags,remoteEP);
					}
				}
			}
			catch(SocketException){		// ソケットの場合は例外として扱わなくて良いかと
			}catch(Exception){
			}
			return ret;
		}
		/// <summary>
		/// With a failed socket check nothing is called, remoteEP stays as the caller passed it and
		/// -1 is returned.
		/// </summary>
		static public int ReceiveFrom(Socket socket,byte[] Buffer,int offset,int size,SocketFlags socketflags,ref EndPoint remoteEP,bool debuglog)
		{
			int ret = -1;
			try{
				if( debuglog )
				{
					if((null != socket) && (socket.SocketType != SocketType.Unknown)) 
						ret = DebugLogSocket.ReceiveFrom(socket,Buffer,offset,size,socketflags,ref remoteEP);
				}
				else
				{
					if((null != socket) && (socket.SocketType != SocketType.Unknown)) 
						ret = socket.ReceiveFrom(Buffer,offset,size,socketflags,ref remoteEP);
				}
			}
			catch(SocketException){		// ソケットの場合は例外として扱わなくて良いかと
			}catch(Exception){
			}
			return ret;
		}



		//==========================================================================
		// Description	:SENA接続の切断チェックに使用する
		// 　　　　	:受信可能(切断含む)ならfalseを返す
		//==========================================================================
		static public bool PollSpec(Socket socket)
		{
			// Polls for readability for 1000 microseconds (1 ms). Readable means data is pending
			// or the peer closed or reset the connection, and both give false, so a subscriber
			// that sends anything is treated like one that disconnected. Any exception also gives
			// false, including the NullReferenceException from a null socket.
			bool	bRet = true;

			//ソケットのチェック
			try
			{
				if((bRet == true) && (socket.Poll(1000, SelectMode.SelectRead)))
				{
					bRet = false;
				}
			}
			catch(SocketException)
			{
				bRet				= false;
			}
			catch(Exception)
			{
				bRet				= false;
			}
			return bRet;
		}

	}
}
