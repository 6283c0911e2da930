/*
 * Bundles an accepted socket, its remote endpoint and the received request text into one value;
 * the constructor leaves encryption false.
 */
using System.Net;
using System.Net.Sockets;

namespace NordaLio.MusicServer.Service.MimeLia
{
	/// <summary>
	/// RequestInfo の概略の説明です。
	/// </summary>
	public struct RequestInfo
	{
		public Socket   socket;
		public IPEndPoint ipEP;
		public string   requestData;
		public bool		encryption;

		public RequestInfo(Socket s, IPEndPoint ep, string r)
		{
			socket = s;
			ipEP = ep;
			requestData = r;
			encryption = false;
		}
	}
}
