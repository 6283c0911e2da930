/*
 * Holds constant names for ten server services in two parallel sets numbered 0 to 9:
 * DialogServiceName's plain labels and OSServiceName's bracketed port names. ICFDefine holds a
 * count and protocol numbers for them. SERVICEn and PORT_SERVICEn with the same n name the same
 * service.
 */
namespace NordaLio.MusicServer.Appli.MCIcfSetting.Icf
{
	/// <summary>
	/// DialogServiceName の概要の説明です。
	/// </summary>
	public class DialogServiceName
	{
		public const string SERVICE0_NAME = "Mcrew Music Server SSDP";
		public const string SERVICE1_NAME = "Mcrew Music Server VNAC[TCP]";
		public const string SERVICE2_NAME = "Mcrew Music Server VNAC[UDP]";
		public const string SERVICE3_NAME = "Mcrew Music Server HTTP";
		public const string SERVICE4_NAME = "Mcrew Music Server HTTPS";
		public const string SERVICE5_NAME = "Mcrew Music Server UPnP";
		public const string SERVICE6_NAME = "Mcrew Webradio Server HTTP";
		public const string SERVICE7_NAME = "Mcrew Webradio Server UPnP";
		public const string SERVICE8_NAME = "Mcrew Webradio Server EVENT";
		public const string SERVICE9_NAME = "Mcrew Webradio Server SPECIFIC";
	}

	/// <summary>
	/// OSServiceName の概要の説明です。
	/// </summary>
	public class OSServiceName
	{
		/// <summary>
		/// Each name here puts the server name in brackets before the service and its transport,
		/// matching SERVICE0_NAME through SERVICE9_NAME in order.
		/// </summary>
		public const string PORT_SERVICE0_NAME = "[Mcrew Music Server]SSDP [Multicast]";
		public const string PORT_SERVICE1_NAME = "[Mcrew Music Server]VNAC Server[TCP]";
		public const string PORT_SERVICE2_NAME = "[Mcrew Music Server]VNAC Server[UDP]";
		public const string PORT_SERVICE3_NAME = "[Mcrew Music Server]HTTP Server[HTTP]";
		public const string PORT_SERVICE4_NAME = "[Mcrew Music Server]HTTP Server[HTTPS]";
		public const string PORT_SERVICE5_NAME = "[Mcrew Music Server]UPnP Server[SOAP]";
		public const string PORT_SERVICE6_NAME = "[Mcrew Webradio Server]HTTP Server[HTTP]";
		public const string PORT_SERVICE7_NAME = "[Mcrew Webradio Server]UPnP Server[SOAP]";
		public const string PORT_SERVICE8_NAME = "[Mcrew Webradio Server]EVENT[TCP]";
		public const string PORT_SERVICE9_NAME = "[Mcrew Webradio Server]SPECIFIC[TCP]";
	}

	/// <summary>
	/// ICFDefine の概要の説明です。
	/// </summary>
	public class ICFDefine
	{
        /// <summary>
        /// Matches the ten names, indices 0 to 9, in each of the two classes above.
        /// </summary>
        public const int PORT_SERVICE_NUM = 10;
		/// <summary>
		/// 6 and 17 are the IANA protocol numbers for TCP and UDP.
		/// </summary>
		public const int NAT_PROTOCOL_TCP = 6;
		public const int NAT_PROTOCOL_UDP = 17;

		public const int PORT_FIXSERVICE_NUM = 3;
	}
}
