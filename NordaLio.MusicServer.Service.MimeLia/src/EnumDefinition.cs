using System;

namespace NordaLio.MusicServer.Service.MimeLia
{
	/// <summary>
	/// Process-Status Enum
	/// </summary>
	public enum StartupStatus
	{
		/// <summary>
		/// Numbering starts at 1, so a default-initialised value (0) matches no member.
		/// </summary>
		Process = 1,    ///< In start processing
		Succeeded = 2,		///< Processing succeeds
		Failed = 3,			///< Processing fails
		Stopping = 4		///< Service end
	}

	/// <summary>
	/// Server start Error code
	/// </summary>
	public enum ServerStartError
	{
		NoError = 0,						///< No error
		DatabaseNonExist = 1,			///< Database does not exist
		DatabseConnectionError = 2,	///< Database connection error
		GenericInitError = 3,		///<  generic db error
		ServerManagerError = 4,		///< Device-creation fails
		IPThreadError = 5					///< Thread creation fails
	}

	/// <summary>
	/// Device information-Information which should be held
	/// </summary>
	public enum PathId
	{
		DeviceDesc_temp = 0,	///< DeviceDescription temporarily stored
		CDSDesc = 1,			///< SCPD storage of ContentDirectory
		CMSDesc = 2,			///< SCPD storage of ConnectionManager
		Database = 3,					///< Path for data access
		GenericDatabase = 4,		///< Path for GenericContainer access
		Restarter = 5				///< File path for restart
	}

	/// <summary>
	/// Use Port 
	/// </summary>
	public enum PortId
	{
		SOAP = 0,
		SENA = 1,
		MEDIA = 2,
		ASSIST = 3,
		UDP = 4
	}

	/// <summary>
	/// Error codes
	/// </summary>
	public enum eErrorCode
	{
		/// <summary>
		/// Success is 0 and every error is negative. The name carries the protocol status to
		/// report, and several members share one status (for example three map to 701), so the
		/// status cannot be recovered from the numeric value alone.
		/// </summary>
		eERR_200_OK = 0,

		eERR_400_BAD_REQUEST = -1,						/// "Bad Request" (Error code = 400)
		eERR_401_INVALID_ACTION = -2,					/// "Invalid Action" (Error code = 401)
		eERR_402_INVALID_ARGS = -3,					/// "Invalid Args" (Error code = 402)
		eERR_403_FORBIDDEN = -4,							/// "Forbidden Args" (Error code = 403)
		eERR_403_OUT_OF_SYNC = -5,						/// "Out Of Sync Args" (Error code = 403)
		eERR_404_INVALID_VAR = -6,					/// "Invalid Variable" (Error code = 404)
		eERR_404_NOT_FOUND = -7,							/// "Not Found" (Error code = 404)
		eERR_405_METHOD_NOT_ALLOWED = -8,			/// "Method Not Allow" (Error code = 405)
		eERR_406_NOT_ACCEPTABLE = -9,					/// "Not Acceptable" (Error code = 406)
		eERR_GENA_412_PRECONDITION_FAILED = -10,	/// "Precondition Failed" (Error code = 412) [GENA]
		eERR_500_INTERNAL_SERVER_ERROR = -11,			/// Internal Server Error(500)
		eERR_501_ACTION_FAILED = -12,					/// "Action Failed" (Error code = 501)
		eERR_503_SERVICE_UNAVAILABLE = -13,			/// "Service Unavailable" (Error code = 503)
		eERR_600_ARGUMENT_VALUE_INVALID = -14,		/// "Argument Value Invalid" (Error code = 600)
		eERR_604_HUMAN_INTERVENTION_REQD = -15,		/// "Human Intervention Required" ( Error code 604 )
		eERR_701_NO_SUCH_OBJ = -16,					/// "No Such Object" (Error code = 701)
		eERR_701_INCOMPATIBLE_PROTO_INFO = -17,	/// "Incompatible Proto Info" (Error code = 701)
		eERR_701_INVALID_NAME = -18,					/// "Invalid Name" (Error code = 701)
		eERR_702_INVALID_CRNT_TAG_VAL = -19,			/// "Invalid Currnet Tag Value" (Error Code = 702)
		eERR_702_NO_CONTENTS = -20,					/// "No Contents" (Error Code = 702)
		eERR_702_INCOMPATIBLE_DIR = -21,				/// "Incompatible Directory" (Error Code = 702)
		eERR_703_READ_ERROR = -22,						/// "Read Error" (Error code = 703)
		eERR_703_INSUF_NETWORK_RES = -23,			/// "Insufficient NW Resource" (Error code = 703)
		eERR_704_REQUIRED_TAG = -24,					/// "Required Tag" (Error Code = 704)
		eERR_704_LOCAL_RESTRICTIONS = -25,			/// "Local Restrictions" (Error code = 704)
		eERR_705_READ_ONLY_TAG = -26,					/// "Read Only Tag" (Error Code = 705)
		eERR_705_ACCESS_DENIED = -27,					/// "Access Denied" (Error code = 705)
		eERR_706_INVALID_CONNECTION_REFERENCE = -28,		/// "Invalid Connection Reference" (Error Code = 706)
		eERR_706_PARAM_MISMATCH = -29,						/// "Param Mismatch" (Error code = 706)
		eERR_707_NOT_IN_NETWORK = -30,				/// "Not In Network" (Error code = 707)
		eERR_708_INVALID_SEARCH_CRITERIA = -31,		/// " Invalid Search Criteria" (Error Code = 708)
		eERR_709_INVALID_SORT_CRITERIA = -32,			/// "Invalid Sort Criteria" (Error code = 709)
		eERR_710_NO_SUCH_CONTAINER = -33,			/// "No Such Container" (Error Code = 710)
		eERR_710_SEEK_MODE_NOT_SUPPORTED = -34,		/// "Seek Mode Not Supported" (Error code = 710)
		eERR_711_RESTRICTED_OBJECT = -35,					/// "Restricted Object" (Error code = 711)
		eERR_712_BAD_METADATA = -36,						/// "Bad Metadata" (Error code = 712)
		eERR_713_RESTRICTED_PARENT_OBJECT = -37,			/// "Restricted Parent Object" (Error code = 713)
		eERR_714_NO_SUCH_RESOURCE = -38,				/// "No Such Resource" (Error Code = 714)
		eERR_715_RES_ACCESS_DENIED = -39,				/// "Res Access Denied" (Error code = 715)
		eERR_716_RES_NOT_FOUND = -40,					/// "Res Not Found" (Error code = 716) [GENA]
		eERR_720_CANT_PROCESS_REQ = -41,					///"Cant_Process_Request" (Error code = 720)

		/// <summary>
		/// The 800-range codes follow the 720 entry, so the numeric sequence runs on unbroken from
		/// -41 to -42.
		/// </summary>
		eERR_800_NO_SUCH_CLASS = -42,						/// "No such class" (Error code = 800)
		eERR_801_NOT_STORAGE_CONTAINER = -43,			/// "Not Storage Container" (Error code = 801)
		eERR_802_INVALID_CODEC = -44,					/// "Invalid codec" (Error code = 802)
		eERR_803_INVALID_RECORD_QUALITY_LEVEL = -45,		/// "Invalid record quality level" (Error code = 803)
		eERR_804_CONTAINER_HAS_CHILDREN = -46			/// "Container has children" (Error code = 804)
	}

	/// <summary>
	/// Action Kind
	/// </summary>
	public enum SOAPActions
	{
		/// ContentDirectory
		GetSearchCapabilities = 0,
		/// <summary>
		/// Members after the first take implicit values, so inserting or reordering a member shifts
		/// every later value. CheckSoapTag switches on these names, and each new action needs a
		/// case there or it never matches.
		/// </summary>
		GetSortCapabilities,
		GetSystemUpdateID,
		Browse,
		Search,
		/// ConnectionManager
		GetProtocolInfo,
		GetCurrentConnectionIDs,
		GetCurrentConnectionInfo
	}

	/// <summary>
	/// SOAP Service
	/// </summary>
	public enum ServiceType
	{
		/// <summary>
		/// Only the first two members are checked against a service URN in the SOAPACTION header;
		/// CXAssist skips that check.
		/// </summary>
		ContentDirectory = 0,
		ConnectionManager,
		CXAssist
	}

	/// <summary>
	/// A thread kind that has an effect
	/// </summary>
	public enum ThreadKind
	{
		/// <summary>
		/// 0 stands for an undetermined thread, and BOTH_THREAD (3) equals RECIEVE_THREAD (1) plus
		/// SEND_THREAD (2) in value.
		/// </summary>
		WHICH_THREAD = 0,		///< Its is indefinite
		RECIEVE_THREAD =1,	///< Reception thread
		SEND_THREAD =2,			///< send thread
		BOTH_THREAD =3			///< Both thread
	}
	
	/// <summary>
	/// Action time at the time of an end for WndProc
	/// </summary>
	public enum WmfExitControl
	{
		Original = 0,
		WaitTime = 1,
		NotExit = 2
	}

	/// <summary>
	/// Music: Edit condition kind
	/// </summary>
	public enum SmartCondition  
	{ 
		/// <summary>
		/// Later members are numbered implicitly from 0, and Unknown is last, so new kinds added
		/// before it change its value.
		/// </summary>
		Genre = 0,
		Artist,
		BestListenSongs, 
		RecentlyListenSongs,
		NonListenSongs,
		WhatsNewSongs,
		Text,
		Unknown
	}

	/// <summary>
	/// Open/Closed ACTION mode
	/// </summary>
	public enum AccessMode
	{
		/// <summary>
		/// Values are explicit, so reordering the members keeps their numbers.
		/// </summary>
		AutoPending = 0,      ///< Automatic standby
		MananualPending = 1,	///< Manual standby
		Manual = 2,						///< Manual
		VnacEnabled = 3,
		VnacDisabled = 4,
		RegisteredDiscoverable = 5
	}
}
