/*
 * Static pass-through wrappers over Socket. Each of Send, Receive, SendTo and ReceiveFrom takes
 * the socket as its first argument and returns the byte count from the matching Socket call, and
 * exceptions pass to the caller. LogClear does nothing, and instances hold no state.
 */
using System;
using System.Net;
using System.Net.Sockets;

namespace NordaLio.MusicServer.Service.MimeLia
{
	/// <summary>
	///
	///     通信エラーログ
	///
	///
	/// </summary>
	public class DebugLogSocket
	{
		public DebugLogSocket()
		{ }

		/// <summary>
		///
		///     ログ初期化
		///
		/// </summary>
		public static void LogClear()
		{
		}


		public static int Send(Socket socket, byte[] Buffer,int offset,int size, SocketFlags socketflags)
		{
			return socket.Send(Buffer, offset, size, socketflags);
		}

		public static int Receive(Socket socket, byte[] Buffer,int offset,int size, SocketFlags socketflags)
		{
			return socket.Receive(Buffer, offset, size, socketflags);
		}

		public static int SendTo(Socket socket, byte[] Buffer,int offset,int size, SocketFlags socketflags,EndPoint remoteEP)
		{
			return socket.SendTo(Buffer, offset, size, socketflags , remoteEP);
		}

		/// <summary>
		/// remoteEP is passed by ref, so the caller gets back the endpoint the datagram came from.
		/// </summary>
		public static int ReceiveFrom(Socket socket, byte[] Buffer,int offset,int size, SocketFlags socketflags , ref EndPoint remoteEP )
		{
			return socket.ReceiveFrom(Buffer, offset, size, socketflags, ref remoteEP);
		}
	}
}
