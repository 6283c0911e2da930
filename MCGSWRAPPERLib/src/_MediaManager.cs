using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace MCGSWRAPPERLib
{
	/// <summary>
	/// COM class wrapper: every member is an extern with InternalCall, so the runtime forwards each
	/// call to the registered COM object. No method has a managed body, and a failing HRESULT
	/// reaches callers as a COMException. The Guid must match the registered class, or creating an
	/// instance fails.
	/// </summary>
#if !STANDIN // under Mono a managed stand-in from stubs/ takes the COM class's place
	[ComImport]
	[ComSourceInterfaces("MCGSWRAPPERLib._IMediaManagerEvents\0\0")]
	[ClassInterface(ClassInterfaceType.None)]
	[TypeLibType(TypeLibTypeFlags.FCanCreate)]
	[Guid("3BA5043E-DFCF-4CB4-BC01-8502485AB49B")]
	public class MediaManagerClass : IMediaManager, MediaManager, _IMediaManagerEvents_Event
	{
		/// <summary>
		/// Call Init before the other members and Exit when done. Each DispId must match the type
		/// library's dispatch ID, so renumbering or reordering these attributes breaks late-bound
		/// callers.
		/// </summary>
		[DispId(1)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void Init();

		[DispId(2)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void Exit();

		/// <summary>
		/// The member name is kept as it stands because it must match the interface this class
		/// implements. Renaming it here alone would stop the class from satisfying that interface.
		/// </summary>
		[DispId(3)]
		[return: MarshalAs(UnmanagedType.BStr)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern string GetVirsion();

		/// <summary>
		/// The string comes back as a BSTR and is marshaled into a managed string. nMediaType is
		/// passed through unchanged, and the shown code does not check its range.
		/// </summary>
		[DispId(4)]
		[return: MarshalAs(UnmanagedType.BStr)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern string GetSupportedFileTypes([In] int nMediaType);

		[DispId(5)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void StartServer();

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(6)]
		public virtual extern void StopServer();

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(7)]
		public virtual extern bool IsRunningServer();

		/// <summary>
		/// The MAC address goes across as a BSTR. A null managed string is passed as a null BSTR,
		/// and what the server does with it is decided by the COM side.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(8)]
		public virtual extern void EnableClient([In][MarshalAs(UnmanagedType.BStr)] string strClientMacAddress);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(9)]
		public virtual extern void DisableClient([In][MarshalAs(UnmanagedType.BStr)] string strClientMacAddress);

		[DispId(10)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void AddFileMetadata([In][MarshalAs(UnmanagedType.BStr)] string strFilename);

		[DispId(11)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void RemoveFileMetadata([In][MarshalAs(UnmanagedType.BStr)] string strFilename);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(12)]
		public virtual extern void RemoveFileAndMetadata([In][MarshalAs(UnmanagedType.BStr)] string strFilename);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(13)]
		public virtual extern int GetObjectIdByFilename([In][MarshalAs(UnmanagedType.BStr)] string strFilename);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		[DispId(14)]
		public virtual extern string GetFilenameByObjectId([In] int nObjectId);

		[DispId(15)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern int RepairBrokenLinks();

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		[DispId(16)]
		public virtual extern string GetFirstPropertyDesc([In] int nPropertyMediaType);

		/// <summary>
		/// GetFirstPropertyDesc and GetNextPropertyDesc form an iteration pair for one
		/// nPropertyMediaType. Call First before Next so the walk starts at the beginning.
		/// </summary>
		[DispId(17)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		public virtual extern string GetNextPropertyDesc([In] int nPropertyMediaType);

		/// <summary>
		/// The max count and sort settings are set through separate calls before a session is
		/// opened. Where a setting applies, it must be in place before OpenBrowseSession or
		/// OpenSearchSession is called.
		/// </summary>
		[DispId(18)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void SetMaxCount([In] int nMaxCount);

		[DispId(19)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void SetSortAttribute([In] int nSortAttributeId, [In] int nPriority, [In] bool bAscending);

		/// <summary>
		/// Returns a session handle and reports the object count through the out parameter. Read
		/// ids with GetNextObjectId on that handle, then release it with CloseSession.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(20)]
		public virtual extern int OpenBrowseSession([In] int nContainerId, [In] int nStartingIndex, out int nNumberOfObjects);

		/// <summary>
		/// Works like OpenBrowseSession, with strSearchString sent as a BSTR. Close the returned
		/// handle with CloseSession when finished.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(21)]
		public virtual extern int OpenSearchSession([In] int nContainerId, [In] int nStartingIndex, [In][MarshalAs(UnmanagedType.BStr)] string strSearchString, out int nNumberOfObjects);

		/// <summary>
		/// Pass only a handle returned by OpenBrowseSession or OpenSearchSession. Never pass a
		/// value list handle here; those are closed with CloseValueList.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(22)]
		public virtual extern void CloseSession([In] int handle);

		[DispId(23)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern int BrowseGetNumberOfObjects([In] int nContainerId);

		[DispId(24)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern int SearchGetNumberOfObjects([In] int nContainerId, [In][MarshalAs(UnmanagedType.BStr)] string strSearchString);

		[DispId(25)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern int GetNextObjectId([In] int handle);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(26)]
		public virtual extern int GetNumberOfObjectAttributes([In] int nObjectId);

		/// <summary>
		/// Returns an attribute id as an int, not a name string, even though the method is called
		/// Name. Pass that id to GetObjectAttributeValue.
		/// </summary>
		[DispId(27)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern int GetObjectAttributeName([In] int nObjectId, [In] int nIndex);

		[DispId(28)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		public virtual extern string GetObjectAttributeValue([In] int nObjectId, [In] int nAttributeId);

		/// <summary>
		/// The Set*Object* calls take the object id plus a BSTR value. UpdateObject is a separate
		/// member, so it may be needed to make these edits take effect.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(29)]
		public virtual extern void SetObjectTitle([In] int nObjectId, [In][MarshalAs(UnmanagedType.BStr)] string strTitle);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(30)]
		public virtual extern void SetObjectDescription([In] int nObjectId, [In][MarshalAs(UnmanagedType.BStr)] string strDescription);

		[DispId(31)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void SetObjectLongDescription([In] int nObjectId, [In][MarshalAs(UnmanagedType.BStr)] string strLongDescription);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(32)]
		public virtual extern void SetObjectAlbum([In] int nObjectId, [In][MarshalAs(UnmanagedType.BStr)] string strAlbum);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(33)]
		public virtual extern void SetObjectAuthor([In] int nObjectId, [In][MarshalAs(UnmanagedType.BStr)] string strAuthor);

		[DispId(34)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void SetObjectDate([In] int nObjectId, [In][MarshalAs(UnmanagedType.BStr)] string strDate);

		[DispId(35)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void SetObjectGenre([In] int nObjectId, [In][MarshalAs(UnmanagedType.BStr)] string strGenre);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(36)]
		public virtual extern void SetObjectKeywords([In] int nObjectId, [In][MarshalAs(UnmanagedType.BStr)] string strCVSKeywords);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(37)]
		public virtual extern void UpdateObject([In] int nObjectId);

		[DispId(38)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern int GetObjectType([In] int nObjectId);

		[DispId(39)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern int GetObjectMediaType([In] int nObjectId);

		[DispId(40)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		public virtual extern string GetObjectTitle([In] int nObjectId);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(41)]
		[return: MarshalAs(UnmanagedType.BStr)]
		public virtual extern string GetObjectDescription2([In] int nObjectId);

		[DispId(42)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		public virtual extern string GetObjectLongDescription([In] int nObjectId);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		[DispId(43)]
		public virtual extern string GetObjectAlbum([In] int nObjectId);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(44)]
		[return: MarshalAs(UnmanagedType.BStr)]
		public virtual extern string GetObjectAuthor([In] int nObjectId);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		[DispId(45)]
		public virtual extern string GetObjectDate([In] int nObjectId);

		[return: MarshalAs(UnmanagedType.BStr)]
		[DispId(46)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern string GetObjectGenre([In] int nObjectId);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		[DispId(47)]
		public virtual extern string GetObjectRegisteredDateTime([In] int nObjectId);

		[DispId(48)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		public virtual extern string GetObjectModifiedDateTime([In] int nObjectId);

		[DispId(49)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		public virtual extern string GetObjectCodec([In] int nObjectId);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(50)]
		[return: MarshalAs(UnmanagedType.BStr)]
		public virtual extern string GetObjectKeywords([In] int nObjectId);

		/// <summary>
		/// The size is returned as a 32-bit int. A value above int.MaxValue cannot be held in this
		/// return type.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(51)]
		public virtual extern int GetObjectSize([In] int nObjectId);

		[DispId(52)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern int GetObjectDuration([In] int nObjectId);

		/// <summary>
		/// Returns a handle and reports the entry count through nCount. Read entries with
		/// GetAttributeValue by index or with GetNextAttributeValue, then close the handle with
		/// CloseValueList.
		/// </summary>
		[DispId(53)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern int OpenValueList([In] int nAttributeId, [In] int nMediaType, out int nCount);

		[DispId(54)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		public virtual extern string GetAttributeValue([In] int nHandle, [In] int nIndex);

		[DispId(55)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		public virtual extern string GetNextAttributeValue([In] int nHandle);

		[DispId(56)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void CloseValueList([In] int nHandle);

		[DispId(57)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void RemoveObject([In] int nObjectId, [In] int nParentId);

		[DispId(58)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void SetServerAccessMode([In] int nModeFlag);

		[DispId(59)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern int GetServerAccessMode();

		[DispId(60)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void AddToAccessList([In][MarshalAs(UnmanagedType.BStr)] string macAddress, [In][MarshalAs(UnmanagedType.BStr)] string macName, [In] int nRegFlag);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(61)]
		public virtual extern void RemoveFromAccessList([In] int nMacAddressID);

		[DispId(62)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern int GetAccessListCount();

		[DispId(63)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern int GetAccessListLimit();

		[DispId(64)]
		[return: MarshalAs(UnmanagedType.BStr)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern string GetMacAddress([In] int nMacAddessID);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(65)]
		[return: MarshalAs(UnmanagedType.BStr)]
		public virtual extern string GetMacAddressName([In] int nMacAddressID);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(66)]
		public virtual extern int GetMacAddressRegisteredMode([In] int nMacAddressID);

		[DispId(67)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern int GetMacAddressNameAttribute([In] int nMacAddressID);

		[DispId(68)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern bool IsMacAddressRegistered([In][MarshalAs(UnmanagedType.BStr)] string macAddress);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(69)]
		public virtual extern bool GetNetworkVisibility();

		[DispId(70)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void SetNetworkVisibility([In] bool nVisibility);

		[DispId(71)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void StartManualDeviceRegistration([In] bool bPwdNeeded);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(72)]
		public virtual extern int GetManualDeviceRegistrationStatus();

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(73)]
		public virtual extern void CancelManualDeviceRegistration();

		[DispId(74)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void SetAccessListLimit([In] int nLimit);

		[DispId(75)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern int GetAudioObjectTrackNumber([In] int nObjectId);

		[DispId(76)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		public virtual extern string GetAudioObjectArtist([In] int nObjectId);

		[DispId(77)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern short GetAudioObjectBitsPerSample([In] int nObjectId);

		[DispId(78)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern int GetAudioObjectBitRate([In] int nObjectId);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(79)]
		public virtual extern int GetAudioObjectSampleFrequency([In] int nObjectId);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(80)]
		public virtual extern short GetAudioObjectNrAudioChannels([In] int nObjectId);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(81)]
		[return: MarshalAs(UnmanagedType.BStr)]
		public virtual extern string GetAudioObjectRelation([In] int nObjectId);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(82)]
		[return: MarshalAs(UnmanagedType.BStr)]
		public virtual extern string GetAudioObjectCreator([In] int nObjectId);

		[DispId(83)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void SetAudioObjectArtist([In] int nObjectId, [In][MarshalAs(UnmanagedType.BStr)] string strArtist);

		[DispId(84)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void SetAudioObjectCreator([In] int nObjectId, [In][MarshalAs(UnmanagedType.BStr)] string strCreator);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(85)]
		public virtual extern void SetAudioObjectRelation([In] int nObjectId, [In][MarshalAs(UnmanagedType.BStr)] string strRelation);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(86)]
		public virtual extern void SetAudioObjectTrackNumber([In] int nObjectId, [In] int nTrackNumber);

		/// <summary>
		/// Uses the same out-count-plus-handle shape as OpenValueList. The returned handle is
		/// presumably read and closed with the value list members.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(87)]
		public virtual extern int OpenArtistList(out int nCount);

		[DispId(88)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern int OpenGenreList(out int nCount);

		/// <summary>
		/// The new playlist id comes back only through the out parameter, not as a return value.
		/// Keep it for AddObjectToPlaylist and the playlist order calls.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(89)]
		public virtual extern void CreatePlaylist([In][MarshalAs(UnmanagedType.BStr)] string strName, [In] bool nRestricted, out int nPlaylistId);

		[DispId(90)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void AddObjectToPlaylist([In] int nPlaylistId, [In] int nObjectId);

		/// <summary>
		/// Takes the object id first and the playlist id second, which is the reverse of
		/// AddObjectToPlaylist. Swapping the two arguments still compiles, because both are ints.
		/// </summary>
		[DispId(91)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern int GetObjectPlaylistOrder([In] int nObjectId, [In] int nPlaylistId);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(92)]
		public virtual extern void SetObjectPlaylistOrder([In] int nObjectId, [In] int nPlaylistId, [In] int nPlaylistOrder);

		/// <summary>
		/// Like CreatePlaylist, the id of the imported playlist is returned through the out
		/// parameter.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(93)]
		public virtual extern void ImportPlaylist([In][MarshalAs(UnmanagedType.BStr)] string strPlayListPath, [In][MarshalAs(UnmanagedType.BStr)] string strName, [In] bool nRestricted, out int nPlaylistId);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(94)]
		public virtual extern int GetAudioObjectOrderOfPlaylist([In] int nObjectId);

		[DispId(95)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void SetAudioObjectOrderOfPlaylist([In] int nObjectId, [In] int nPlaylistOrder);

		[DispId(96)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern int GetObjectIdByResUrl([In][MarshalAs(UnmanagedType.BStr)] string strResUrl);

		[DispId(97)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern int GetAudioObjectPlayingCount([In] int nObjectId);

		[DispId(98)]
		[return: MarshalAs(UnmanagedType.BStr)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern string GetAudioObjectLastPlayDateTime([In] int nObjectId);

		/// <summary>
		/// The registration time is split into six int out parameters, year through second. The
		/// caller has to reassemble a DateTime from them.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(99)]
		public virtual extern void GetMacRegisteredDatetime([In] int nMacAddressID, out int wkYear, out int wkMonth, out int wkDate, out int wkHour, out int wkMinute, out int wkSecond);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(100)]
		public virtual extern void SetMacAddressNameAttribute([In] int nMacAddressID, [In] int nAttribute);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(101)]
		public virtual extern void SetDefaultClientName([In][MarshalAs(UnmanagedType.BStr)] string MacAddrName, [In] int nMacNameAttri);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(102)]
		public virtual extern void AddLocalNameToAccessList([In][MarshalAs(UnmanagedType.BStr)] string macAddress, [In][MarshalAs(UnmanagedType.BStr)] string macName, [In] int nRegFlag);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		[DispId(103)]
		public virtual extern string GetMacAddressLocalName([In] int nMacAddressID);

		[DispId(104)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void SetSimplePlaylistInfo([In] int nPlaylistId, [In] int PlaylistType, [In][MarshalAs(UnmanagedType.BStr)] string PlaylistSearchText);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(105)]
		public virtual extern void SetAudioObjectPlayingCount([In] int nObjectId, [In] int nPlayingCount);

		[DispId(106)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void SetAudioObjectLastPlayDateTime([In] int nObjectId, [In][MarshalAs(UnmanagedType.BStr)] string strLastPlayDateTime);

		[DispId(107)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void SetObjectAttributeValue([In] int nObjectId, [In] int nAttributeId, [In][MarshalAs(UnmanagedType.BStr)] string sAttributeValue);

		[DispId(108)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void RemoveFromPendingList([In] int nMacAddressID);

		[DispId(109)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void ClearPendingList();

		[DispId(110)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern int GetPendingListCount();

		[DispId(111)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern int GetPendingListLimit();

		[DispId(112)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void SetPendingListLimit([In] int nLimit);

		[DispId(113)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		public virtual extern string GetPendingMacAddress([In] int nMacAddressID);

		[DispId(114)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		public virtual extern string GetPendingMacAddressName([In] int nMacAddressID);

		[DispId(115)]
		[return: MarshalAs(UnmanagedType.BStr)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern string GetPendingMacAddressLocalName([In] int nMacAddressID);

		/// <summary>
		/// Uses the same six-part out layout as GetMacRegisteredDatetime, but for entries in the
		/// pending list.
		/// </summary>
		[DispId(116)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void GetMacPendingDatetime([In] int nMacAddressID, out int wkYear, out int wkMonth, out int wkDate, out int wkHour, out int wkMinute, out int wkSecond);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(117)]
		public virtual extern bool IsMacAddressPending([In][MarshalAs(UnmanagedType.BStr)] string macAddress);

		/// <summary>
		/// The Move* calls move an entry between the pending list and the access list, using the id
		/// within the source list. An id taken from one list is not shown to be valid in the other.
		/// </summary>
		[DispId(118)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void MovePendingMacToAccessList([In] int nMacAddressID);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(119)]
		public virtual extern void MoveAccessListMacToPendingList([In] int nMacAddressID);

		/// <summary>
		/// The int return and the BSTR out parameter mirror the PlaylistType and PlaylistSearchText
		/// arguments of SetSimplePlaylistInfo.
		/// </summary>
		[DispId(120)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern int GetSimplePlaylistInfo([In] int nPlaylistId, [MarshalAs(UnmanagedType.BStr)] out string PlaylistSearchText);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(121)]
		public virtual extern void ResetObjectList();

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(122)]
		public virtual extern void SetMissingData([In][MarshalAs(UnmanagedType.BStr)] string sAlbum, [In][MarshalAs(UnmanagedType.BStr)] string sArtist, [In][MarshalAs(UnmanagedType.BStr)] string sGenre);

		/// <summary>
		/// The PCM format is given explicitly as channels, bits per sample and sample rate, for
		/// example 2, 16 and 44100. Channels and bit depth are shorts, to match
		/// GetAudioObjectNrAudioChannels and GetAudioObjectBitsPerSample.
		/// </summary>
		[DispId(123)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void AddPCMFileMetadata([In][MarshalAs(UnmanagedType.BStr)] string strFilename, [In] short nNrAudioChannels, [In] short nBitPerSample, [In] int nSampleFrequency);
	}
#endif
}
