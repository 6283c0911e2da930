using System;
using System.Net.Sockets;
using System.Net;

// ####################
//   Socketの各種処理クラスのExceptionをキャッチするクラス
//
//   メソッド
//     static bool Bind(Socket, EndPoint)
//       -> IPEndPoint に対してソケットをバインドをデータの送受信用の接続を方向付けし着信時にリッスンします。
//     static bool Close(Socket)
//       -> ソケットの表示接続を閉じ、ソケットにわりあてられているリソースをすべて解放します。
//     static int ReceiveFrom(Socket ,byte[], int, int, SocketFlags ,ref EndPoint)
//       -> 指定されたソケットからデータの受信を行います。
//     static int SendTo(Socket, byte[],int, int, SocketFlags ,EndPoint)
//       -> 特定の宛先にデータを送信します。
//
// ####################
namespace NordaLio.MusicServer.Service.MimeLia
{
	/// <summary>
	/// Static helpers that turn socket failures into false or -1 instead of exceptions. An instance
	/// is never needed.
	/// </summary>
	public class ExceptionSocket
	{
		public ExceptionSocket()
		{
		}

		/// <summary>
		/// Bindメソッドのラッパーメソッドです
		/// </summary>
		/// <param name="socket">socket</param>
		/// <param name="endpoint">endpoint</param>
		/// <returns>true:成功 false:失敗</returns>
		public static bool Bind(Socket socket, EndPoint endpoint)
		{
			bool ret = false;
			try
			{
				// A null socket, or one whose SocketType is Unknown, gives false without calling
				// the socket.
				if (socket != null && socket.SocketType != SocketType.Unknown)
				{
					// Only SocketException is caught here, so ObjectDisposedException and argument
					// errors reach the caller. The same holds for Close and SendTo.
					socket.Bind(endpoint);
					ret = true;
				}
			}
			catch (SocketException)
			{
			}
			return ret;
		}

		/// <summary>
		/// Closeメソッドのラッパーメソッドです
		/// </summary>
		/// <param name="socket">socket</param>
		/// <returns>true:成功 false:失敗</returns>
		public static bool Close(Socket socket)
		{
			bool ret = false;
			try
			{
				if (socket != null && socket.SocketType != SocketType.Unknown)
				{
					socket.Close();
					ret = true;
				}
			}
			catch (SocketException)
			{
			}
			return ret;
		}


		/// <summary>
		/// SendToメソッドのラッパーメソッドです
		/// </summary>
		/// <param name="Buffer">Buffer</param>
		/// <param name="offset">offset</param>
		/// <param name="size">size</param>
		/// <param name="socketflags">socketflags</param>
		/// <param name="remoteEP">remoteEP</param>
		/// <returns>送信バイト数 -1:失敗</returns>
		public static int SendTo(Socket socket, byte[] Buffer, int offset, int size, SocketFlags socketflags, EndPoint remoteEP)
		{
			// -1 marks failure, because a real send returns zero or more bytes.
			int ret = -1;
			try
			{
				if (socket != null && socket.SocketType != SocketType.Unknown)
				{
					ret = socket.SendTo(Buffer, offset, size, socketflags, remoteEP);
				}
			}
			catch (SocketException)
			{
			}
			return ret;
		}

		/// <summary>
		/// ReceiveFromメソッドのラッパーメソッドです
		/// </summary>
		/// <param name="Buffer">Buffer</param>
		/// <param name="offset">offset</param>
		/// <param name="size">size</param>
		/// <param name="socketflags">socketflags</param>
		/// <param name="remoteEP">remoteEP</param>
		/// <returns>受信バイト数 -1:失敗</returns>
		public static int ReceiveFrom(Socket socket,byte[] Buffer, int offset, int size, SocketFlags socketflags, ref EndPoint remoteEP)
		{
			// -1 marks failure, so a zero-length datagram, which returns 0, is not mistaken for
			// it. remoteEP is updated only on success.
			int ret = -1;
			try
			{
				if (socket != null && socket.SocketType != SocketType.Unknown)
				{
					// Every exception is caught here, including the ObjectDisposedException thrown
					// when the socket is closed during a blocking receive.
					ret = socket.ReceiveFrom(Buffer, offset, size, socketflags, ref remoteEP);
				}
			}
			catch
			{
			}
			return ret;
		}

	}
}
