/*
 * Holds shared constants for the server and a table that turns an eErrorCode value into a numeric
 * code, an HTTP status text and a fault description. GetErrorStatus, GetErrorCode and
 * GetErrorDescription all negate the enum value and use the result as a position in one static
 * table, so the table order and the enum numbering must stay in step.
 */
using System;
using System.Runtime.InteropServices;
using NordaLio.MusicServer.Library.McDatabase;

namespace NordaLio.MusicServer.Service.MimeLia
{
	/// <summary>
	/// Define の概略の説明です。
	/// </summary>
	public class Define
	{
		public const int		DEFAULT_TTL = 4;
		/// <summary>
		/// MAX_MESSAGEPACKET_SIZE (20480) is exactly twice the 10240 used for the SSDP and stream
		/// limits.
		/// </summary>
		public const int		MAX_SSDP_PACKET_SIZE = 10240;
		public const int		MAX_STREAM_PACKET_SIZE = 10240;
		public const int		MAX_MESSAGEPACKET_SIZE = 20480;
		/// <summary>
		/// Only the address is held here; no port is part of the string.
		/// </summary>
		public const string		MULTICAST_ADDRESS = "239.255.255.250";
		public const int        CONNECT_BACKLOG = 5;
		public const int		MAX_STREAMING_CLIENT = 10000;

		public const string		ROOT_URL = "/Mcrew/";
		/// <summary>
		/// Every service path below starts with ROOT_URL, so changing the root means changing each
		/// of them as well.
		/// </summary>
		public const string		DEVICEDESC_URL = "/Mcrew/DeviceDesc";
		public const string		CDS_URL = "/Mcrew/MediaServer/ContentDirectory";
		public const string		CMS_URL = "/Mcrew/MediaServer/ConnectionManager";
		public const string		CDSDESC_URL = "/Mcrew/MediaServer/ContentDirectory.xml";
		public const string		CMSDESC_URL = "/Mcrew/MediaServer/ConnectionManager.xml";
		public const string		SENA_URL = "/Mcrew/SENA";

		/// <summary>
		/// Sent as the last part of the SERVER header of device description replies, after the OS
		/// name and UPnP/1.0.
		/// </summary>
		public const string		SERVERNAME = "Mcrew-Webradio-Server/1.0";
		/// <summary>
		/// Written into the friendlyName element, followed by " on " and the machine's host name.
		/// </summary>
		public const string		SERVERFRINDLEYNAME = "M-crew Server v2(Webradio)";

		public const string		AUDIO_L16		= "audio/L16";
		/// <summary>
		/// Same media type as AUDIO_L16, with an http-get:*: prefix and a trailing semicolon.
		/// </summary>
		public const string		HTTP_AUDIO_L16	= "http-get:*:audio/L16;";

		public const int		ASX_TIMEOUT = 10000;
		public const int		WMF_TIMEOUT = 10000;

		public const byte		ENCRYPTION_KEY	= 0x4d;
	}

	/// <summary>
	/// Maps eErrorCode values to the number, the HTTP status line text and the description used
	/// when an error is reported.
	/// </summary>
	public class UPnPError
	{
		private const string sERR_200_OK = "200 OK";
		private const string sERR_400_BAD_REQUEST ="400 Bad Request";
		private const string sERR_401_INVALID_ACTION = "401 Invalid Action";
		private const string sERR_402_INVALID_ARGS   = "402 Invalid Args";
		private const string sERR_403_FORBIDDEN      = "403 Forbidden";
		private const string sERR_403_OUT_OF_SYNC    = "403 Out of Sync";
		private const string sERR_404_INVALID_VAR    = "404 Invalid Var";
		private const string sERR_404_NOT_FOUND      = "404 Not Found";
		private const string sERR_GENA_405_METHOD_NOT_ALLOWED = "405 Method Not Allowed";
		private const string sERR_406_NOT_ACCEPTABLE ="406 Not Acceptable";
		private const string sERR_GENA_412_PRECONDITION_FAILED = "412 Precondition Failed";
		private const string sERR_500_INTERNAL_SERVER_ERROR = "500 Internal server error";
		private const string sERR_503_SERVICE_UNAVAILABLE = "503 Service Unavailable";

		/// <summary>
		/// One table row: ErrorCode is the number reported for the error, ErrorStatus the text
		/// placed after the HTTP version in the status line, and ErrorDesc the fault text, which is
		/// empty for plain HTTP errors.
		/// </summary>
		private struct ErrorSet
		{
			public int    ErrorCode;
			public string ErrorStatus;
			public string ErrorDesc;

			public ErrorSet(int code,string status,string desc) 
			{
				this.ErrorCode = code;
				this.ErrorStatus = status;
				this.ErrorDesc = desc;
			}
		}

		/// <summary>
		/// The row at position N is reached by the enum value -N, so inserting or removing a row
		/// shifts every later lookup. Codes 701 to 706 and 710 each have several rows, and each of
		/// those rows has its own index. The rows for 401, 402 and every code from 500 up except
		/// 503 carry the 500 status text, so the HTTP status stays 500 while ErrorCode and
		/// ErrorDesc carry the specific error.
		/// </summary>
		private static readonly ErrorSet[] ErrorStatus = new ErrorSet[]{
			//eERR_NOERR
			new ErrorSet(200, UPnPError.sERR_200_OK, ""),
			// eERR_400_BAD_REQUEST
			new ErrorSet(400, UPnPError.sERR_400_BAD_REQUEST, ""),
			// eERR_401_INVALID_ACTION
			new ErrorSet(401, UPnPError.sERR_500_INTERNAL_SERVER_ERROR, UPnPError.sERR_401_INVALID_ACTION),
			// eERR_402_INVALID_ARGS
			new ErrorSet(402, UPnPError.sERR_500_INTERNAL_SERVER_ERROR, UPnPError.sERR_402_INVALID_ARGS),
			// eERR_403_FORBIDDEN
			new ErrorSet(403, UPnPError.sERR_403_FORBIDDEN, ""),
			// eERR_403_OUT_OF_SYNC
			new ErrorSet(403, UPnPError.sERR_403_OUT_OF_SYNC, ""),
			// eERR_404_INVALID_VAR
			new ErrorSet(404, UPnPError.sERR_404_INVALID_VAR, ""),
			// eERR_404_NOT_FOUND
			new ErrorSet(404, UPnPError.sERR_404_NOT_FOUND, ""),
			// eERR_405_METHOD_NOT_ALLOWED
			new ErrorSet(405, UPnPError.sERR_GENA_405_METHOD_NOT_ALLOWED, ""),
			// eERR_406_NOT_ACCEPTABLE
			new ErrorSet(406, UPnPError.sERR_406_NOT_ACCEPTABLE, ""),
			// eERR_412_PRECONDITION_FAILED
			new ErrorSet(412, UPnPError.sERR_GENA_412_PRECONDITION_FAILED, ""),
			// eERR_500_INTERNAL_SERVER_ERROR 
			new ErrorSet(500, UPnPError.sERR_500_INTERNAL_SERVER_ERROR, "FAULT_INTERNAL_SERVER_ERROR"),
			// eERR_501_ACTION_FAILED
			new ErrorSet(501, UPnPError.sERR_500_INTERNAL_SERVER_ERROR, "FAULT_ACTION_FAILED"),
			// eERR_503_SERVICE_UNAVAILABLE
			new ErrorSet(503, UPnPError.sERR_503_SERVICE_UNAVAILABLE, "SERVICE_UNAVAILABLE"),
			// eERR_600_ARGUMENT_VALUE_INVALID
			new ErrorSet(600, UPnPError.sERR_500_INTERNAL_SERVER_ERROR, "FAULT_ARGUMENT_VALUE_INVALID"),
			// eERR_604_HUMAN_INTERVENTION_REQD
			new ErrorSet(604, UPnPError.sERR_500_INTERNAL_SERVER_ERROR, "FAULT_HUMAN_INTERVENTION_REQD"),
			// eERR_701_INVALID_OBJECT
			new ErrorSet(701, UPnPError.sERR_500_INTERNAL_SERVER_ERROR, "FAULT_INVALID_OBJECT"),
			new ErrorSet(701, UPnPError.sERR_500_INTERNAL_SERVER_ERROR, "FAULT_INCOMPATIBLE_PROTO_INFO"),
			new ErrorSet(701, UPnPError.sERR_500_INTERNAL_SERVER_ERROR, "FAULT_INVALID_NAME"),
			// eERR_702_INVALID_CRNT_TAG_VAL
			new ErrorSet(702, UPnPError.sERR_500_INTERNAL_SERVER_ERROR, "FAULT_INVALID_CRNT_TAG_VAL"),
			new ErrorSet(702, UPnPError.sERR_500_INTERNAL_SERVER_ERROR, "FAULT_NO_CONTENTS"),
			new ErrorSet(702, UPnPError.sERR_500_INTERNAL_SERVER_ERROR, "FAULT_INCOMPATIBLE_DIR"),
			// eERR_703_READ_ERROR
			new ErrorSet(703, UPnPError.sERR_500_INTERNAL_SERVER_ERROR, "FAULT_READ_ERROR "),
			new ErrorSet(703, UPnPError.sERR_500_INTERNAL_SERVER_ERROR, "FAULT_INSUF_NETWORK_RES"),
			// eERR_704_REQUIRED_TAG
			new ErrorSet(704, UPnPError.sERR_500_INTERNAL_SERVER_ERROR, "FAULT_REQUIRED_TAG"),
			new ErrorSet(704, UPnPError.sERR_500_INTERNAL_SERVER_ERROR, "FAULT_LOCAL_RESTRICTIONS"),
			// eERR_705_READ_ONLY_TAG
			new ErrorSet(705, UPnPError.sERR_500_INTERNAL_SERVER_ERROR, "FAULT_READ_ONLY_TAG"),
			new ErrorSet(705, UPnPError.sERR_500_INTERNAL_SERVER_ERROR, "FAULT_ACCESS_DENIED"),
			// eERR_706_INVALID_CONNECTION_REFERENCE
			new ErrorSet(706, UPnPError.sERR_500_INTERNAL_SERVER_ERROR, "FAULT_INVALID_CONNECTION_REFERENCE"),
			new ErrorSet(706, UPnPError.sERR_500_INTERNAL_SERVER_ERROR, "FAULT_PARAM_MISMATCH"),
			// eERR_707_NOT_IN_NETWORK
			new ErrorSet(707, UPnPError.sERR_500_INTERNAL_SERVER_ERROR, "FAULT_NOT_IN_NETWORK"),
			// eERR_708_INVALID_SEARCH_CRITERIA
			new ErrorSet(708, UPnPError.sERR_500_INTERNAL_SERVER_ERROR, "FAULT_INVALID_SEARCH_CRITERIA"),
			// eERR_709_INVALID_SORT_CRITERIA
			new ErrorSet(709, UPnPError.sERR_500_INTERNAL_SERVER_ERROR, "FAULT_INVALID_SORT_CRITERIA"),
			// eERR_710_INVALID_CONTAINER
			new ErrorSet(710, UPnPError.sERR_500_INTERNAL_SERVER_ERROR, "FAULT_INVALID_CONTAINER"),
			new ErrorSet(710, UPnPError.sERR_500_INTERNAL_SERVER_ERROR, "FAULT_SEEK_MODE_NOT_SUPPORTED"),
			// eERR_711_RESTRICTED_OBJECT
			new ErrorSet(711, UPnPError.sERR_500_INTERNAL_SERVER_ERROR, "FAULT_RESTRICTED_OBJECT"),
			// eERR_712_BAD_METADATA
			new ErrorSet(712, UPnPError.sERR_500_INTERNAL_SERVER_ERROR, "FAULT_BAD_METADATA"),
			// eERR_713_RESTRICTED_PARENT_OBJECT
			new ErrorSet(713, UPnPError.sERR_500_INTERNAL_SERVER_ERROR, "FAULT_RESTRICTED_PARENT_OBJECT"),
			// eERR_714_INVALID_RESOURCE
			new ErrorSet(714, UPnPError.sERR_500_INTERNAL_SERVER_ERROR, "FAULT_INVALID_RESOURCE"),
			// eERR_715_RES_ACCESS_DENIED
			new ErrorSet(715, UPnPError.sERR_500_INTERNAL_SERVER_ERROR, "FAULT_RES_ACCESS_DENIED"),
			// eERR_716_RES_NOT_FOUND
			new ErrorSet(716, UPnPError.sERR_500_INTERNAL_SERVER_ERROR, "FAULT_RES_NOT_FOUND"),
			// eERR_720_CANT_PROCESS_REQ
			new ErrorSet(720, UPnPError.sERR_500_INTERNAL_SERVER_ERROR, "FAULT_CANT_PROCESS_REQ"),
			// eERR_800_NO_SUCH_CLASS
			new ErrorSet(800, UPnPError.sERR_500_INTERNAL_SERVER_ERROR, "FAULT_NO_SUCH_CLASS"),
			// eERR_801_NOT_STORAGE_CONTAINER
			new ErrorSet(801, UPnPError.sERR_500_INTERNAL_SERVER_ERROR, "FAULT_NOT_STORAGE_CONTAINER"),
			// eERR_802_INVALID_CODEC
			new ErrorSet(802, UPnPError.sERR_500_INTERNAL_SERVER_ERROR, "FAULT_INVALID_CODEC"),
			// eERR_803_INVALID_RECORD_QUALITY_LEVEL
			new ErrorSet(803, UPnPError.sERR_500_INTERNAL_SERVER_ERROR, "FAULT_INVALID_RECORD_QUALITY_LEVEL"),
			// eERR_804_CONTAINER_HAS_CHILDREN
			new ErrorSet(804, UPnPError.sERR_500_INTERNAL_SERVER_ERROR, "FAULT_CONTAINER_HAS_CHILDREN")
			};

		/// <summary>
		/// Negates the enum value to get the row: a value of -2 gives row 2, whose status is "500
		/// Internal server error" while its code is 401. A value above 0, or one more negative than
		/// the last row, indexes outside the array and throws IndexOutOfRangeException.
		/// </summary>
		public static string GetErrorStatus(eErrorCode code)
		{
			int index = -1 * (int)code;

			return UPnPError.ErrorStatus[index].ErrorStatus;
		}

		/// <summary>
		/// Uses the same negation as GetErrorStatus. For example, -7 gives row 7 and returns 404,
		/// but row 6 also returns 404, so the number alone does not identify the row.
		/// </summary>
		public static int GetErrorCode(eErrorCode code)
		{
			int index = -1 * (int)code;

			return UPnPError.ErrorStatus[index].ErrorCode;
		}

		/// <summary>
		/// Returns the row's description. It is empty for every row from 200 to 412 except 401 and
		/// 402, whose descriptions hold their own status text.
		/// </summary>
		public static string GetErrorDescription(eErrorCode code)
		{
			int index = -1 * (int)code;

			return UPnPError.ErrorStatus[index].ErrorDesc;
		}
	}
}
