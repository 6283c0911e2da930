/*
 * Constants for SSDP discovery: the default TTL, the 10240-byte maximum packet size, the multicast
 * group and URL paths.
 */
namespace NordaLio.MusicServer.Service.MimeLia
{
	/// <summary>
	/// ライブラリ全体で使用する定数の定義
	/// </summary>
	public class Define 
	{
		public const int DEFAULT_TTL = 4;					// TTLのデフォルト値
		public const int MAX_SSDP_PACKET_SIZE = ( 10 * 1024 );
		public const string MULTICAST_ADDRESS = "239.255.255.250";
		public const string ROOT_URL = "/Mcrew/";
		/// <summary>
		/// Evaluates to "/Mcrew/MediaServer/DeviceDesc".
		/// </summary>
		public const string DEVICEDESC_URL = ROOT_URL + "MediaServer/DeviceDesc";
	}
}
