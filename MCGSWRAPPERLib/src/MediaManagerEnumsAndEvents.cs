/*
 * Defines the integer constants and the COM event contract for talking to a media manager
 * component over COM interop. The constants cover object identifiers and kinds, playlist kinds,
 * error result codes, and registration and mode states. The file also declares an IDispatch event
 * interface with one callback and a delegate of the same shape. Nothing here holds state or runs
 * logic. The enum values and the dispatch ID must equal what the COM side uses, because they are
 * matched as raw integers. The missing-XML-comment warning is switched off here and back on after
 * the namespace, so it covers only these declarations.
 */
#pragma warning disable CS1591

namespace MCGSWRAPPERLib
{

	/// <summary>
	/// Explicit int backing keeps each member the same 32-bit value that crosses COM, so a received
	/// integer can be cast straight to a member. Audio entries use 1–6, picture entries 11–12 and
	/// video 21. A cast from a value in the gaps still succeeds but yields an unnamed value, which
	/// Enum.IsDefined reports as false.
	/// </summary>
	public enum OBJECT_ID : int
	{
		ID_ROOT = 0,
		ID_AUDIO_ALL_TRACKS = 1,
		ID_AUDIO_ALL_PLAYLISTS = 2,
		ID_AUDIO_FAVORITES = 3,
		ID_AUDIO_ALL_ALBUMS = 4,
		ID_AUDIO_ALL_GENRE = 5,
		ID_AUDIO_ALL_ARTISTS = 6,
		ID_PICS_ALL_PICS = 11,
		ID_PICS_ALL_ALBUMS = 12,
		ID_VIDEO_ALL_VIDEO = 21
	}

	public enum OBJECT_TYPE : int
	{
		OBJECT_UNDEFINED = 0,
		OBJECT_ITEM = 1,
		OBJECT_REFERENCE = 2,
		OBJECT_CONTAINER = 3,
		OBJECT_SUPER_CONTAINER = 4,
		OBJECT_CONTAINER_REFERENCE = 5
	}

	public enum PLAYLIST_TYPE : int
	{
		PLAYLIST_EXISTING_GENRE = 0,
		PLAYLIST_FREQUENTLY_LISTENED_TOP30 = 1,
		PLAYLIST_RECENTLY_LISTENED_TOP30 = 2,
		PLAYLIST_RECENTLY_CREATED_TOP30 = 3,
		PLAYLIST_NOT_LISTENED = 4,
		PLAYLIST_SEARCH_TEXT = 5,
		PLAYLIST_UNDEF = 6
	}

	public enum VENUS_ERR_RESULT : int
	{
		/// <summary>
		/// Most codes up to E_ERR_CANNOT_GET_VNAC_LIST step up by 10 from this base. For example,
		/// -2147220992 + 10 = -2147220982 gives E_ERR_ALREADY_CONNECTED. From
		/// E_ERR_CANNOT_GET_VNAC_LIST onward the step is 1.
		/// </summary>
		E_ERR_BASE_CODE = -2147220992,
		E_ERR_ALREADY_CONNECTED = -2147220982,
		E_ERR_ATTRIBUTE_NOT_VALID = -2147220972,
		E_ERR_CANNOT_CREATE_DATABASE_OBJECT = -2147220962,
		E_ERR_CANNOT_CREATE_SERVER_OBJECT = -2147220952,
		E_ERR_CONTAINER_NOT_FOUND = -2147220942,
		E_ERR_DIRECTORY_NOT_FOUND = -2147220932,
		E_ERR_DIRECTORY_NOT_IN_DATABASE = -2147220922,
		E_ERR_FAILED = -2147220912,
		E_ERR_FILE_ALREADY_EXISTS = -2147220902,
		E_ERR_FILE_NOT_FOUND = -2147220892,
		E_ERR_FILE_NOT_IN_DATABASE = -2147220882,
		E_ERR_INSUFFICIENT_MEMORY = -2147220872,
		E_ERR_INTERNAL_ERROR = -2147220862,
		E_ERR_INVALID_HANDLE = -2147220852,
		E_ERR_INVALID_OUT_PARAMETER = -2147220842,
		E_ERR_INVALID_PARAM = -2147220832,
		E_ERR_NOROWSARFFECTED = -2147220822,
		E_ERR_NOROWSRETURNED = -2147220812,
		E_ERR_NOT_IMPLEMENTED = -2147220802,
		E_ERR_NO_MORE_PROPERTIES = -2147220792,
		E_ERR_OBJECT_NOT_FOUND = -2147220782,
		E_ERR_ON_CLOSE_CONNECTION = -2147220772,
		E_ERR_ON_OPEN_SESSION = -2147220762,
		E_ERR_PROPERTY_NOT_FOUND = -2147220752,
		E_ERR_SERVER_START_FAILED = -2147220742,
		E_ERR_SERVER_STOP_FAILED = -2147220732,
		E_ERR_TYPE_NOT_VALID = -2147220722,
		E_ERR_UNSUPPORTED_CONTENT_FROMAT = -2147220712,
		E_ERR_UNSUPPORTED_FILETYPE = -2147220702,
		E_ERR_VALUE_NOT_FOUND = -2147220692,
		E_ERR_RESTRICED_ACCESS = -2147220682,
		E_ERR_INVALID_MEDIATYPE = -2147220672,
		E_ERR_INVALID_PROPERTY = -2147220662,
		E_ERR_CANNOT_LOCATE_SUPERCONTAINER = -2147220652,
		E_ERR_NOTIFICATION_PORT_NOT_FOUND = -2147220642,
		E_ERR_CLIENT_NOT_REGISTERED = -2147220632,
		E_ERR_CLIENT_NOT_REGISTERED_FOR_NOTIFICATION = -2147220622,
		E_ERR_INVALID_NOTIFICATION = -2147220612,
		E_ERR_INVALID_NOTICIATION_PORT = -2147220602,
		E_ERR_KEYNOTFOUND = -2147220592,
		E_ERR_ABSOLUTE_PATH_REQUIRED = -2147220582,
		E_ERR_SEARCHCRITERIA_NOT_SUPPORTED = -2147220572,
		E_ERR_INVALID_SEARCH_CRITERIA = -2147220562,
		E_ERR_DATABASE_FILE_NOT_FOUND = -2147220552,
		E_ERR_DATABASE_IS_READ_ONLY = -2147220542,
		E_ERR_TO_MANY_EVENT_CLIENTS = -2147220532,
		E_ERR_FILE_NOT_REMOVED = -2147220522,
		E_ERR_INVALID_SORT_CRITERIA = -2147220512,
		E_ERR_SERVICE_NOT_FOUND = -2147220502,
		E_ERR_START_SERVICE_FAILED = -2147220492,
		E_ERR_SEARCH_VALUE_INVALID = -2147220482,
		E_ERR_PLAYLIST_ALREADY_EXISTS = -2147220472,
		E_ERR_INVALID_OBJECT_TYPE = -2147220462,
		E_ERR_PLAYLIST_NOT_FOUND = -2147220452,
		E_ERR_UPDATE_NOT_ALLOWED = -2147220442,
		E_ERR_PLAYLIST_EMPTY = -2147220432,
		E_ERR_UNSUPPORTED_PLAYLIST_FORMAT = -2147220422,
		E_ERR_PLAYLIST_READ_ERROR = -2147220412,
		E_ERR_ON_FILE_DATA = -2147220432,
		E_ERR_CANNOT_GET_VNAC_LIST = -2147220392,
		E_ERR_EMPTY_MAC_LIST = -2147220391,
		E_ERR_FULL_MAC_LIST = -2147220390,
		E_ERR_INVALID_MAC_ADDRESS = -2147220389,
		E_ERR_INVALID_MAC_LIST = -2147220388,
		E_ERR_VNAC_CLIENT_ALREADY_REGISTERED = -2147220387,
		E_ERR_VNAC_CLIENT_REGN_FAILED = -2147220386,
		E_ERR_VNAC_CLIENT_CANCELLED_REGN = -2147220385,
		E_ERR_VNAC_INIT_FAILED = -2147220384,
		E_ERR_VNAC_MULTI_CLIENTS = -2147220383,
		E_ERR_VNAC_INVALID_CLIENT = -2147220382,
		E_ERR_VNAC_CLIENT_PWD_TIMEOUT = -2147220381,
		E_ERR_OMG_MODULE_NOT_AVAILABLE = -2147220380,
		E_ERR_CANNOT_GET_VNAC_PENDING_LIST = -2147220379,
		E_ERR_INVALID_VNAC_PENDING_LIST = -2147220378,
		E_ERR_EMPTY_PENDING_LIST = -2147220377,
		E_ERR_FULL_PENDING_LIST = -2147220376,
		/// <summary>
		/// A second block starts here after a gap and again steps by 1. Every member of this enum
		/// is negative, so zero or any other value outside these members casts to an unnamed value.
		/// </summary>
		E_ERR_MEDIAINFO_UNSUPPORTED_PROPERTY = -2147220292,
		E_ERR_MEDIAINFO_WRITE_ERROR = -2147220291,
		E_ERR_NULL_POINTER = -2147220290,
		E_ERR_NO_FRINGE = -2147220289,
		E_ERR_FRINGE_ERROR = -2147220288,
		E_ERR_OUT_OF_MEMORY = -2147220287,
		E_ERR_CREATE_METADATA_ERROR = -2147220286,
		E_ERR_GET_METADATA_ERROR = -2147220285
	}

	public enum VNAC_MACNAME_ATTRIBUTE : int
	{
		WRITE = 0,
		READ_ONLY = 1
	}

	public enum VNAC_MODE : int
	{
		AUTO_PENDING = 0,
		MANUAL_PENDING = 1,
		MANUAL = 2
	}

	/// <summary>
	/// An int outside 0–5 casts to this enum without error but matches no member, so a switch over
	/// received values needs a default branch.
	/// </summary>
	public enum VNAC_REGN_MODE : int
	{
		MAN_REGN_NOT_STARTED = 0,
		MAN_REGN_INPROCESS = 1,
		MAN_REGN_FAILED = 2,
		MAN_REGN_COMPLETED = 3,
		MAN_REGN_CANCELLED = 4,
		MAN_REGN_PASSWORDLIMIT = 5
	}

	/// <summary>
	/// COM invokes this dispatch interface by dispatch ID. The Guid and DispId must therefore match
	/// the server's definitions, while the method name plays no part in the call.
	/// </summary>
	[System.Runtime.InteropServices.ComImport, System.Runtime.InteropServices.Guid("4505C030-08E3-45C6-A7BD-050797E4F6BA"), System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable), System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
	public interface _IMediaManagerEvents
	{
		/// <summary>
		/// UnmanagedType.Error marshals the argument as an HRESULT-style int. It can be cast to
		/// VENUS_ERR_RESULT for comparison, but no member equals zero.
		/// </summary>
		[System.Runtime.InteropServices.DispId(1)]
		void ResultManualDeviceRegistration([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Error)] int result);
	}

	/// <summary>
	/// ComVisible(false) keeps this delegate out of what COM sees. Its parameter list, including
	/// the Error marshaling, mirrors ResultManualDeviceRegistration, so one handler method fits
	/// both.
	/// </summary>
	[System.Runtime.InteropServices.ComVisibleAttribute(false)]
	public delegate void _IMediaManagerEvents_ResultManualDeviceRegistrationEventHandler([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Error)] int result);
}

#pragma warning restore CS1591
