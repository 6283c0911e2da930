/*
 * Declares the managed view of a COM media component: enums that name integer status, codec and
 * mode codes, a dual dispatch interface whose methods open a URL, control playback and read stream
 * properties, and a sink class for the component's event callbacks. The sink implements
 * _IWmfWrapperEvents and forwards each callback to its matching delegate field only when that
 * field is set.
 */
namespace RenmeVex
{

	using System;
	using System.Runtime.InteropServices;

	/// <summary>
	/// Values start at 1, so default(AUDIOSTATUS), which is 0, has no name here.
	/// </summary>
	public enum AUDIOSTATUS : int
	{
		Error = 1,
		Playing = 2,
		Stopped = 3,
		Paused = 4,
		FastForward = 5,
		Rewind = 6,
		Seeking = 7,
		EndOfTrack = 8,
		EndOfTrackList = 9,
		Aborted = 10,
		Intermediate = 11,
		BeginOfTrack = 12,
		Recording = 13,
		RecPaused = 14,
		PmNotInserted = 15,
		PowerOff = 16,
		TocReading = 17,
		TocWriting = 18,
		SongOver = 19,
		SongCompletion = 20,
		TrackChange = 21,
		Buffering = 22,
		Opening = 23,
		Disconnect = 24,
		Reconnect = 25,
		BufferingEnd = 26,
		Connecting = 27,
		WaitPlaying = 28,
	}

	/// <summary>
	/// default(CODEC_TYPE) is WMAudioV9, because that name holds 0.
	/// </summary>
	public enum CODEC_TYPE : int
	{
		WMAudioV9 = 0,
		WMAudio_Lossless = 1,
		WMAudioV7 = 2,
		PCM = 3,
		WMAudioV2 = 4,
		MPEGAudioL3 = 5,
	}

	/// <summary>
	/// With no InterfaceType attribute, a ComImport interface is treated as dual. Declaration order
	/// therefore sets the vtable slots, and the DispId values set the ids used for late-bound
	/// calls. Reordering or renumbering members breaks calls into the component.
	/// </summary>
	[ComImport]
	[Guid("E506D5AE-790C-4E56-AFAF-51F7B1955E9A")]
	[TypeLibType(TypeLibTypeFlags.FNonExtensible | 
	             TypeLibTypeFlags.FDispatchable | 
	             TypeLibTypeFlags.FDual)]
	public interface IWmfWrapper
	{

		/// <summary>
		/// Strings marked BStr in this interface are passed as COM BSTRs, which the marshaler
		/// allocates and frees around each call.
		/// </summary>
		[DispId(1)]
		void Init([MarshalAs(UnmanagedType.BStr), In] string proxy, [In] int port, [In] bool webout);

		[DispId(2)]
		void Open([MarshalAs(UnmanagedType.BStr), In] string pwszUrl);

		[DispId(3)]
		void Open2([MarshalAs(UnmanagedType.BStr), In] string pwszUrl, [In] uint timeout);

		[DispId(4)]
		void Close();

		[DispId(5)]
		void Exit();

		[DispId(6)]
		void Stop();

		[DispId(7)]
		void Start([In] long cnsStart);

		[DispId(8)]
		void Pause();

		[DispId(9)]
		void Resume();

		[DispId(10)]
		byte Get_status();

		[DispId(11)]
		void Set_status([In] byte Status);

		[return: MarshalAs(UnmanagedType.BStr)]
		[DispId(12)]
		string Get_title();

		[DispId(13)]
		int Get_bitrate();

		[return: MarshalAs(UnmanagedType.BStr)]
		[DispId(14)]
		string Get_author();

		[return: MarshalAs(UnmanagedType.BStr)]
		[DispId(15)]
		string Get_copyright();

		[DispId(16)]
		long Get_duration();

		[DispId(17)]
		uint Get_buffer();

		[DispId(18)]
		long Get_playedtime();

		[DispId(19)]
		long Get_samplingrate();

		[DispId(20)]
		int Get_samplingbits();

		[DispId(21)]
		int Get_channnels();

		[DispId(22)]
		ulong Get_pcmsize();

		[return: MarshalAs(UnmanagedType.BStr)]
		[DispId(23)]
		string Get_openedURL();

		[DispId(24)]
		int Get_codec();

		[DispId(25)]
		void ClearContentCache();

		[DispId(26)]
		void ClearFastCache();

		/// <summary>
		/// Casting the result to PLAY_MODE gives a named value only for 0 through 4.
		/// </summary>
		[DispId(27)]
		int Get_playmode();

		[DispId(28)]
		ulong Get_filesize();

		[return: MarshalAs(UnmanagedType.BStr)]
		[DispId(29)]
		string Get_codecstring();

		[DispId(30)]
		int Get_trackno();

		[return: MarshalAs(UnmanagedType.BStr)]
		[DispId(31)]
		string Get_artist();

		[return: MarshalAs(UnmanagedType.BStr)]
		[DispId(32)]
		string Get_genre();

		[return: MarshalAs(UnmanagedType.BStr)]
		[DispId(33)]
		string Get_album();
	}

	/// <summary>
	/// With ClassInterfaceType.None, COM callers see only the _IWmfWrapperEvents interface on this
	/// sink.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	[TypeLibType(TypeLibTypeFlags.FHidden)]
	public sealed class _IWmfWrapperEvents_SinkHelper : _IWmfWrapperEvents
	{
		internal _IWmfWrapperEvents_SinkHelper()
		{
			// All four delegates start null, so every callback is ignored until a handler is
			// assigned.
			this.m_dwCookie = 0;
			this.m_SendStatusDelegate = null;
			this.m_SendBufferingDelegate = null;
			this.m_SendSampleDelegate = null;
			this.m_SendPlayTimeDelegate = null;
		}

		/// <summary>
		/// Starts at 0 and is not read anywhere in this class. It is public so other code can store
		/// a value here.
		/// </summary>
		public int m_dwCookie;
		/// <summary>
		/// Passes the status code through unchanged; no mapping to AUDIOSTATUS happens here.
		/// </summary>
		public void SendStatus(int a)
		{
			if (this.m_SendStatusDelegate != null)
			{
				this.m_SendStatusDelegate(a);
			}
		}
		public void SendBuffering(int a)
		{
			if (this.m_SendBufferingDelegate != null)
			{
				this.m_SendBufferingDelegate(a);
			}
		}
		/// <summary>
		/// Because a is passed by ref, a handler may replace the array, and the caller of
		/// SendSample then receives the replacement.
		/// </summary>
		public void SendSample(ref Array a)
		{
			if (this.m_SendSampleDelegate != null)
			{
				this.m_SendSampleDelegate(ref a);
			}
		}
		public void SendPlayTime(int a)
		{
			if (this.m_SendPlayTimeDelegate != null)
			{
				this.m_SendPlayTimeDelegate(a);
			}
		}

		/// <summary>
		/// These are plain public fields rather than events, so assigning with = replaces any
		/// stored handler, while += combines handlers into one multicast delegate.
		/// </summary>
		public _IWmfWrapperEvents_SendStatusEventHandler m_SendStatusDelegate;
		public _IWmfWrapperEvents_SendBufferingEventHandler m_SendBufferingDelegate;
		public _IWmfWrapperEvents_SendSampleEventHandler m_SendSampleDelegate;
		public _IWmfWrapperEvents_SendPlayTimeEventHandler m_SendPlayTimeDelegate;
	}

	public enum PLAY_MODE : int
	{
		AUTOSELECT = 0,
		LOCAL = 1,
		DOWNLOAD = 2,
		STREAMING = 3,
		NOT_PERMITTED = 4,
	}

	/// <summary>
	/// McWMT_EOF and McWMT_END_OF_FILE share the value 4. ToString on 4 may return either name, and
	/// a switch cannot list both as case labels.
	/// </summary>
	public enum McWMT_STATUS : int
	{
		/// <summary>
		/// Because this name is 0, an uninitialized McWMT_STATUS reads as McWMT_ERROR.
		/// </summary>
		McWMT_ERROR = 0,
		McWMT_OPENED = 1,
		McWMT_BUFFERING_START = 2,
		McWMT_BUFFERING_STOP = 3,
		McWMT_EOF = 4,
		McWMT_END_OF_FILE = 4,
		McWMT_END_OF_SEGMENT = 5,
		McWMT_END_OF_STREAMING = 6,
		McWMT_LOCATING = 7,
		McWMT_CONNECTING = 8,
		McWMT_NO_RIGHTS = 9,
		McWMT_MISSING_CODEC = 10,
		McWMT_STARTED = 11,
		McWMT_STOPPED = 12,
		McWMT_CLOSED = 13,
		McWMT_STRIDING = 14,
		McWMT_TIMER = 15,
		McWMT_INDEX_PROGRESS = 16,
		McWMT_SAVEAS_START = 17,
		McWMT_SAVEAS_STOP = 18,
		McWMT_NEW_SOURCEFLAGS = 19,
		McWMT_NEW_METADATA = 20,
		McWMT_BACKUPRESTORE_BEGIN = 21,
		McWMT_SOURCE_SWITCH = 22,
		McWMT_ACQUIRE_LICENSE = 23,
		McWMT_INDIVIDUALIZE = 24,
		McWMT_NEEDS_INDIVIDUALIZATION = 25,
		McWMT_NO_RIGHTS_EX = 26,
		McWMT_BACKUPRESTORE_END = 27,
		McWMT_BACKUPRESTORE_CONNECTING = 28,
		McWMT_BACKUPRESTORE_DISCONNECTING = 29,
		McWMT_ERROR_WITHURL = 30,
		McWMT_RESTRICTED_LICENSE = 31,
		McWMT_CLIENT_CONNECT = 32,
		McWMT_CLIENT_DISCONNECT = 33,
		McWMT_NATIVE_OUTPUT_PROPS_CHANGED = 34,
		McWMT_RECONNECT_START = 35,
		McWMT_RECONNECT_END = 36,
		McWMT_CLIENT_CONNECT_EX = 37,
		McWMT_CLIENT_DISCONNECT_EX = 38,
		McWMT_SET_FEC_SPAN = 39,
		McWMT_PREROLL_READY = 40,
		McWMT_PREROLL_COMPLETE = 41,
		McWMT_CLIENT_PROPERTIES = 42,
		McWMT_LICENSEURL_SIGNATURE_STATE = 43,
		McWMT_PLAYING = 44,
		McWMT_SRV_UNAVAILABLE = 45,
		McWMT_NONE = 46,
		McWMT_SCANNING = 47,
		McWMT_OUTPUT_REQUEST = 48,
		McWMT_GATHERING_STARTED = 49,
		McWMT_CONTAINER = 50,
		McWMT_CONTAINED = 51,
		McWMT_DISABLED = 52,
		McWMT_AUTHORIZED = 53,
		McWMT_USER_BACK = 54,
		McWMT_USER_ENDED = 55,
		McWMT_USER_START = 56,
		McWMT_USER_BACK_CONTROL = 57,
		McWMT_CORRUPT = 58,
		McWMT_DISCORRUPT = 59,
		McWMT_SYSTEM_CORRUPT = 60,
		McWMT_PAUSE = 61,
		McWMT_TO_PAUSE_OPENING = 62,
		McWMT_TO_PAUSE_START = 63,
	}

}
