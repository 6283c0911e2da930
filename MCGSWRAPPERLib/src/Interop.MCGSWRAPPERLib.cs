/*
 * Declares the managed view of one COM interface so .NET code can call an unmanaged media manager
 * object through a runtime-callable wrapper. The interface covers lifecycle and server control,
 * registering files as numbered objects, handle-based browse, search and value-list walks,
 * per-object attribute getters and setters, client access and pending lists keyed by numeric IDs,
 * and playlists. Every string crosses the boundary as a BSTR, and results come back as return
 * values or out parameters, with native failures raised as exceptions. Because the interface is
 * ComImport, its member order and DispIds have to match the native type library exactly.
 */
namespace MCGSWRAPPERLib
{
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    ///IMediaManager Interface 
    ///</summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("8C8466E6-CB75-4F54-80D6-75561A076679")]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(4160)))]
    public interface IMediaManager
    {
        
        /// <summary>
        /// With no InterfaceTypeAttribute, a ComImport interface is treated as dual. Early-bound
        /// calls go through vtable slots taken in declaration order, and late-bound calls go
        /// through the DispId. Inserting, removing or reordering a member shifts every later slot,
        /// so calls land on the wrong native method. Init is slot 7 because IUnknown and IDispatch
        /// take slots 0 to 6. No member sets PreserveSig, so a failing HRESULT is thrown as an
        /// exception, and the managed return value is the native retval out parameter.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        void Init();
        
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        void Exit();
        
        /// <summary>
        /// The native side allocates the returned BSTR, and the marshaler copies it into a managed
        /// string and frees it. A null BSTR arrives as null, so callers should check before use.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(3)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string GetVirsion();
        
        /// <summary>
        /// nMediaType is passed by value as a 32-bit int. On a blittable value type, InAttribute
        /// only states the direction and changes nothing.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string GetSupportedFileTypes([System.Runtime.InteropServices.InAttribute()] int nMediaType);
        
        /// <summary>
        /// StartServer and StopServer report nothing but their HRESULT. The bool from
        /// IsRunningServer is the only way in this interface to read the state back.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        void StartServer();
        
        [System.Runtime.InteropServices.DispIdAttribute(6)]
        void StopServer();
        
        /// <summary>
        /// In a COM interface method, bool marshals by default as VARIANT_BOOL. The native value -1
        /// reads as true and 0 as false.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(7)]
        bool IsRunningServer();
        
        /// <summary>
        /// The marshaler allocates the BSTR for this in-parameter for the length of the call and
        /// releases it afterwards. Under COM rules the callee must copy the text if it needs it
        /// later.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(8)]
        void EnableClient([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string strClientMacAddress);
        
        [System.Runtime.InteropServices.DispIdAttribute(9)]
        void DisableClient([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string strClientMacAddress);
        
        /// <summary>
        /// AddFileMetadata, RemoveFileMetadata and RemoveFileAndMetadata take only a file name and
        /// return nothing. The int ID that identifies a file elsewhere is read through
        /// GetObjectIdByFilename, and GetFilenameByObjectId does the reverse lookup.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(10)]
        void AddFileMetadata([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string strFilename);
        
        [System.Runtime.InteropServices.DispIdAttribute(11)]
        void RemoveFileMetadata([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string strFilename);
        
        [System.Runtime.InteropServices.DispIdAttribute(12)]
        void RemoveFileAndMetadata([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string strFilename);
        
        /// <summary>
        /// Because PreserveSig is not set, a native failure is thrown rather than returned. The int
        /// therefore carries only a successful result, never an HRESULT error code.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(13)]
        int GetObjectIdByFilename([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string strFilename);
        
        [System.Runtime.InteropServices.DispIdAttribute(14)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string GetFilenameByObjectId([System.Runtime.InteropServices.InAttribute()] int nObjectId);
        
        [System.Runtime.InteropServices.DispIdAttribute(15)]
        int RepairBrokenLinks();
        
        /// <summary>
        /// GetFirstPropertyDesc and GetNextPropertyDesc take only the media type, with no handle or
        /// index. Any position in this walk can therefore live only on the native object between
        /// calls, and the First call belongs before the Next calls.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(16)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string GetFirstPropertyDesc([System.Runtime.InteropServices.InAttribute()] int nPropertyMediaType);
        
        [System.Runtime.InteropServices.DispIdAttribute(17)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string GetNextPropertyDesc([System.Runtime.InteropServices.InAttribute()] int nPropertyMediaType);
        
        /// <summary>
        /// SetMaxCount takes no session handle, so the value it sets is held on the native object
        /// rather than passed per session.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(18)]
        void SetMaxCount([System.Runtime.InteropServices.InAttribute()] int nMaxCount);
        
        /// <summary>
        /// Each call supplies one sort key as an attribute ID with an int priority. bAscending
        /// crosses as VARIANT_BOOL.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(19)]
        void SetSortAttribute([System.Runtime.InteropServices.InAttribute()] int nSortAttributeId, [System.Runtime.InteropServices.InAttribute()] int nPriority, [System.Runtime.InteropServices.InAttribute()] bool bAscending);
        
        /// <summary>
        /// The int result and the out nNumberOfObjects come back together. The result is the kind
        /// of value that GetNextObjectId and CloseSession take as handle. An out parameter is
        /// written by the callee, and whatever the caller's variable held before is ignored.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(20)]
        int OpenBrowseSession([System.Runtime.InteropServices.InAttribute()] int nContainerId, [System.Runtime.InteropServices.InAttribute()] int nStartingIndex, out int nNumberOfObjects);
        
        /// <summary>
        /// Has the same shape as OpenBrowseSession, plus the search text as a BSTR. The handle it
        /// returns is closed through the same CloseSession.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(21)]
        int OpenSearchSession([System.Runtime.InteropServices.InAttribute()] int nContainerId, [System.Runtime.InteropServices.InAttribute()] int nStartingIndex, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string strSearchString, out int nNumberOfObjects);
        
        /// <summary>
        /// Nothing in this interface closes a session automatically. A caller that stops iterating
        /// early, or that catches an exception from GetNextObjectId, still needs this call,
        /// typically from a finally block.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(22)]
        void CloseSession([System.Runtime.InteropServices.InAttribute()] int handle);
        
        /// <summary>
        /// Returns only a count and no handle, so there is nothing to pass to CloseSession
        /// afterwards. SearchGetNumberOfObjects below follows the same pattern with the search text
        /// added.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(23)]
        int BrowseGetNumberOfObjects([System.Runtime.InteropServices.InAttribute()] int nContainerId);
        
        [System.Runtime.InteropServices.DispIdAttribute(24)]
        int SearchGetNumberOfObjects([System.Runtime.InteropServices.InAttribute()] int nContainerId, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string strSearchString);
        
        /// <summary>
        /// Only the handle is passed, so the cursor position is kept per session on the native
        /// side. The signature has no end marker, so the count from the open call is the bound a
        /// caller can loop against. For example, a count of 3 means three calls.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(25)]
        int GetNextObjectId([System.Runtime.InteropServices.InAttribute()] int handle);
        
        /// <summary>
        /// The count returned here is the bound for the nIndex passed to GetObjectAttributeName for
        /// the same object.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(26)]
        int GetNumberOfObjectAttributes([System.Runtime.InteropServices.InAttribute()] int nObjectId);
        
        /// <summary>
        /// This returns an int, not text. GetObjectAttributeValue and SetObjectAttributeValue take
        /// their attribute ID as an int too, which lets an index walk feed its results straight
        /// into them.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(27)]
        int GetObjectAttributeName([System.Runtime.InteropServices.InAttribute()] int nObjectId, [System.Runtime.InteropServices.InAttribute()] int nIndex);
        
        [System.Runtime.InteropServices.DispIdAttribute(28)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string GetObjectAttributeValue([System.Runtime.InteropServices.InAttribute()] int nObjectId, [System.Runtime.InteropServices.InAttribute()] int nAttributeId);
        
        /// <summary>
        /// Each SetObject setter takes an object ID and one BSTR value and returns no status. A
        /// rejected value shows up only as an exception from a failing HRESULT.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(29)]
        void SetObjectTitle([System.Runtime.InteropServices.InAttribute()] int nObjectId, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string strTitle);
        
        [System.Runtime.InteropServices.DispIdAttribute(30)]
        void SetObjectDescription([System.Runtime.InteropServices.InAttribute()] int nObjectId, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string strDescription);
        
        [System.Runtime.InteropServices.DispIdAttribute(31)]
        void SetObjectLongDescription([System.Runtime.InteropServices.InAttribute()] int nObjectId, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string strLongDescription);
        
        [System.Runtime.InteropServices.DispIdAttribute(32)]
        void SetObjectAlbum([System.Runtime.InteropServices.InAttribute()] int nObjectId, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string strAlbum);
        
        [System.Runtime.InteropServices.DispIdAttribute(33)]
        void SetObjectAuthor([System.Runtime.InteropServices.InAttribute()] int nObjectId, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string strAuthor);
        
        [System.Runtime.InteropServices.DispIdAttribute(34)]
        void SetObjectDate([System.Runtime.InteropServices.InAttribute()] int nObjectId, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string strDate);
        
        [System.Runtime.InteropServices.DispIdAttribute(35)]
        void SetObjectGenre([System.Runtime.InteropServices.InAttribute()] int nObjectId, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string strGenre);
        
        /// <summary>
        /// All keywords travel as one BSTR rather than as an array, so any splitting or joining is
        /// done by the caller.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(36)]
        void SetObjectKeywords([System.Runtime.InteropServices.InAttribute()] int nObjectId, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string strCVSKeywords);
        
        /// <summary>
        /// UpdateObject takes only the object ID and carries no values of its own.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(37)]
        void UpdateObject([System.Runtime.InteropServices.InAttribute()] int nObjectId);
        
        /// <summary>
        /// GetObjectType and GetObjectMediaType return raw ints, and no enum type appears in these
        /// signatures. Callers compare against numeric codes.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(38)]
        int GetObjectType([System.Runtime.InteropServices.InAttribute()] int nObjectId);
        
        [System.Runtime.InteropServices.DispIdAttribute(39)]
        int GetObjectMediaType([System.Runtime.InteropServices.InAttribute()] int nObjectId);
        
        [System.Runtime.InteropServices.DispIdAttribute(40)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string GetObjectTitle([System.Runtime.InteropServices.InAttribute()] int nObjectId);
        
        [System.Runtime.InteropServices.DispIdAttribute(41)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string GetObjectDescription2([System.Runtime.InteropServices.InAttribute()] int nObjectId);
        
        [System.Runtime.InteropServices.DispIdAttribute(42)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string GetObjectLongDescription([System.Runtime.InteropServices.InAttribute()] int nObjectId);
        
        [System.Runtime.InteropServices.DispIdAttribute(43)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string GetObjectAlbum([System.Runtime.InteropServices.InAttribute()] int nObjectId);
        
        [System.Runtime.InteropServices.DispIdAttribute(44)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string GetObjectAuthor([System.Runtime.InteropServices.InAttribute()] int nObjectId);
        
        [System.Runtime.InteropServices.DispIdAttribute(45)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string GetObjectDate([System.Runtime.InteropServices.InAttribute()] int nObjectId);
        
        [System.Runtime.InteropServices.DispIdAttribute(46)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string GetObjectGenre([System.Runtime.InteropServices.InAttribute()] int nObjectId);
        
        /// <summary>
        /// Registered and modified date-times come back as BSTR text, not as a DateTime or VARIANT
        /// DATE. The caller has to parse them, and the native side sets the format.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(47)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string GetObjectRegisteredDateTime([System.Runtime.InteropServices.InAttribute()] int nObjectId);
        
        [System.Runtime.InteropServices.DispIdAttribute(48)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string GetObjectModifiedDateTime([System.Runtime.InteropServices.InAttribute()] int nObjectId);
        
        [System.Runtime.InteropServices.DispIdAttribute(49)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string GetObjectCodec([System.Runtime.InteropServices.InAttribute()] int nObjectId);
        
        [System.Runtime.InteropServices.DispIdAttribute(50)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string GetObjectKeywords([System.Runtime.InteropServices.InAttribute()] int nObjectId);
        
        /// <summary>
        /// The size is a signed 32-bit int, so 2147483647 is the largest value this member can
        /// carry.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(51)]
        int GetObjectSize([System.Runtime.InteropServices.InAttribute()] int nObjectId);
        
        [System.Runtime.InteropServices.DispIdAttribute(52)]
        int GetObjectDuration([System.Runtime.InteropServices.InAttribute()] int nObjectId);
        
        /// <summary>
        /// Returns a list handle and writes the number of values to nCount. GetAttributeValue,
        /// GetNextAttributeValue and CloseValueList each take that handle as nHandle.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(53)]
        int OpenValueList([System.Runtime.InteropServices.InAttribute()] int nAttributeId, [System.Runtime.InteropServices.InAttribute()] int nMediaType, out int nCount);
        
        /// <summary>
        /// Reads one value by nIndex against an open handle. nCount from OpenValueList is the bound
        /// for the index.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(54)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string GetAttributeValue([System.Runtime.InteropServices.InAttribute()] int nHandle, [System.Runtime.InteropServices.InAttribute()] int nIndex);
        
        /// <summary>
        /// No index is passed, so stepping relies on a position kept per handle on the native side.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(55)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string GetNextAttributeValue([System.Runtime.InteropServices.InAttribute()] int nHandle);
        
        /// <summary>
        /// A handle from OpenValueList has no other release call in this interface, so each open
        /// should be matched by one call here.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(56)]
        void CloseValueList([System.Runtime.InteropServices.InAttribute()] int nHandle);
        
        /// <summary>
        /// Takes the parent ID as well as the object ID. Passing the two in the wrong order still
        /// compiles, because both are plain ints.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(57)]
        void RemoveObject([System.Runtime.InteropServices.InAttribute()] int nObjectId, [System.Runtime.InteropServices.InAttribute()] int nParentId);
        
        /// <summary>
        /// nModeFlag is a raw int flag. GetServerAccessMode returns the same kind of int, so
        /// reading it back after a set confirms the value.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(58)]
        void SetServerAccessMode([System.Runtime.InteropServices.InAttribute()] int nModeFlag);
        
        [System.Runtime.InteropServices.DispIdAttribute(59)]
        int GetServerAccessMode();
        
        /// <summary>
        /// Entries go in by MAC address string, name and an int nRegFlag. The remove, count and
        /// per-entry getters that follow all use an int nMacAddressID instead, so the string form
        /// is used only here, in AddLocalNameToAccessList and in IsMacAddressRegistered.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(60)]
        void AddToAccessList([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string macAddress, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string macName, [System.Runtime.InteropServices.InAttribute()] int nRegFlag);
        
        [System.Runtime.InteropServices.DispIdAttribute(61)]
        void RemoveFromAccessList([System.Runtime.InteropServices.InAttribute()] int nMacAddressID);
        
        /// <summary>
        /// GetAccessListCount and GetAccessListLimit both return plain ints. SetAccessListLimit
        /// further down writes the limit.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(62)]
        int GetAccessListCount();
        
        [System.Runtime.InteropServices.DispIdAttribute(63)]
        int GetAccessListLimit();
        
        [System.Runtime.InteropServices.DispIdAttribute(64)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string GetMacAddress([System.Runtime.InteropServices.InAttribute()] int nMacAddessID);
        
        [System.Runtime.InteropServices.DispIdAttribute(65)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string GetMacAddressName([System.Runtime.InteropServices.InAttribute()] int nMacAddressID);
        
        [System.Runtime.InteropServices.DispIdAttribute(66)]
        int GetMacAddressRegisteredMode([System.Runtime.InteropServices.InAttribute()] int nMacAddressID);
        
        [System.Runtime.InteropServices.DispIdAttribute(67)]
        int GetMacAddressNameAttribute([System.Runtime.InteropServices.InAttribute()] int nMacAddressID);
        
        /// <summary>
        /// Looks up by the address string rather than by ID. The answer crosses as VARIANT_BOOL.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(68)]
        bool IsMacAddressRegistered([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string macAddress);
        
        [System.Runtime.InteropServices.DispIdAttribute(69)]
        bool GetNetworkVisibility();
        
        /// <summary>
        /// The parameter is a bool and crosses as VARIANT_BOOL, matching the return of
        /// GetNetworkVisibility.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(70)]
        void SetNetworkVisibility([System.Runtime.InteropServices.InAttribute()] bool nVisibility);
        
        /// <summary>
        /// Start returns nothing. Progress is read through the int from
        /// GetManualDeviceRegistrationStatus, and CancelManualDeviceRegistration ends the process.
        /// bPwdNeeded crosses as VARIANT_BOOL.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(71)]
        void StartManualDeviceRegistration([System.Runtime.InteropServices.InAttribute()] bool bPwdNeeded);
        
        [System.Runtime.InteropServices.DispIdAttribute(72)]
        int GetManualDeviceRegistrationStatus();
        
        [System.Runtime.InteropServices.DispIdAttribute(73)]
        void CancelManualDeviceRegistration();
        
        [System.Runtime.InteropServices.DispIdAttribute(74)]
        void SetAccessListLimit([System.Runtime.InteropServices.InAttribute()] int nLimit);
        
        [System.Runtime.InteropServices.DispIdAttribute(75)]
        int GetAudioObjectTrackNumber([System.Runtime.InteropServices.InAttribute()] int nObjectId);
        
        [System.Runtime.InteropServices.DispIdAttribute(76)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string GetAudioObjectArtist([System.Runtime.InteropServices.InAttribute()] int nObjectId);
        
        /// <summary>
        /// Bits per sample here and the channel count below come back as 16-bit shorts, with a
        /// range of -32768 to 32767. Bit rate and sample frequency use 32-bit ints, and widening a
        /// short to int on the managed side is lossless.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(77)]
        short GetAudioObjectBitsPerSample([System.Runtime.InteropServices.InAttribute()] int nObjectId);
        
        [System.Runtime.InteropServices.DispIdAttribute(78)]
        int GetAudioObjectBitRate([System.Runtime.InteropServices.InAttribute()] int nObjectId);
        
        [System.Runtime.InteropServices.DispIdAttribute(79)]
        int GetAudioObjectSampleFrequency([System.Runtime.InteropServices.InAttribute()] int nObjectId);
        
        [System.Runtime.InteropServices.DispIdAttribute(80)]
        short GetAudioObjectNrAudioChannels([System.Runtime.InteropServices.InAttribute()] int nObjectId);
        
        [System.Runtime.InteropServices.DispIdAttribute(81)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string GetAudioObjectRelation([System.Runtime.InteropServices.InAttribute()] int nObjectId);
        
        [System.Runtime.InteropServices.DispIdAttribute(82)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string GetAudioObjectCreator([System.Runtime.InteropServices.InAttribute()] int nObjectId);
        
        /// <summary>
        /// The SetAudioObject setters follow the SetObject pattern. Each takes an object ID and one
        /// value, and the track number is an int rather than a BSTR.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(83)]
        void SetAudioObjectArtist([System.Runtime.InteropServices.InAttribute()] int nObjectId, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string strArtist);
        
        [System.Runtime.InteropServices.DispIdAttribute(84)]
        void SetAudioObjectCreator([System.Runtime.InteropServices.InAttribute()] int nObjectId, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string strCreator);
        
        [System.Runtime.InteropServices.DispIdAttribute(85)]
        void SetAudioObjectRelation([System.Runtime.InteropServices.InAttribute()] int nObjectId, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string strRelation);
        
        [System.Runtime.InteropServices.DispIdAttribute(86)]
        void SetAudioObjectTrackNumber([System.Runtime.InteropServices.InAttribute()] int nObjectId, [System.Runtime.InteropServices.InAttribute()] int nTrackNumber);
        
        /// <summary>
        /// OpenArtistList and OpenGenreList return an int and write an out count, the same shape as
        /// OpenValueList. They take no attribute or media-type input.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(87)]
        int OpenArtistList(out int nCount);
        
        [System.Runtime.InteropServices.DispIdAttribute(88)]
        int OpenGenreList(out int nCount);
        
        /// <summary>
        /// Unlike the Open methods, this returns void and delivers the new playlist ID through the
        /// out nPlaylistId. nRestricted is a bool and crosses as VARIANT_BOOL.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(89)]
        void CreatePlaylist([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string strName, [System.Runtime.InteropServices.InAttribute()] bool nRestricted, out int nPlaylistId);
        
        /// <summary>
        /// The order here is playlist then object. GetObjectPlaylistOrder and
        /// SetObjectPlaylistOrder take object then playlist. Both arguments are ints, so swapping
        /// them compiles silently.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(90)]
        void AddObjectToPlaylist([System.Runtime.InteropServices.InAttribute()] int nPlaylistId, [System.Runtime.InteropServices.InAttribute()] int nObjectId);
        
        [System.Runtime.InteropServices.DispIdAttribute(91)]
        int GetObjectPlaylistOrder([System.Runtime.InteropServices.InAttribute()] int nObjectId, [System.Runtime.InteropServices.InAttribute()] int nPlaylistId);
        
        [System.Runtime.InteropServices.DispIdAttribute(92)]
        void SetObjectPlaylistOrder([System.Runtime.InteropServices.InAttribute()] int nObjectId, [System.Runtime.InteropServices.InAttribute()] int nPlaylistId, [System.Runtime.InteropServices.InAttribute()] int nPlaylistOrder);
        
        /// <summary>
        /// The playlist path and name are passed as BSTRs. The new ID comes back through out
        /// nPlaylistId, as with CreatePlaylist.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(93)]
        void ImportPlaylist([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string strPlayListPath, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string strName, [System.Runtime.InteropServices.InAttribute()] bool nRestricted, out int nPlaylistId);
        
        /// <summary>
        /// Takes only the object ID, whereas GetObjectPlaylistOrder also names the playlist. The
        /// two are separate calls with separate DispIds.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(94)]
        int GetAudioObjectOrderOfPlaylist([System.Runtime.InteropServices.InAttribute()] int nObjectId);
        
        [System.Runtime.InteropServices.DispIdAttribute(95)]
        void SetAudioObjectOrderOfPlaylist([System.Runtime.InteropServices.InAttribute()] int nObjectId, [System.Runtime.InteropServices.InAttribute()] int nPlaylistOrder);
        
        /// <summary>
        /// Looks up an object by a BSTR resource URL and returns its int ID, alongside the lookup
        /// by file name.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(96)]
        int GetObjectIdByResUrl([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string strResUrl);
        
        [System.Runtime.InteropServices.DispIdAttribute(97)]
        int GetAudioObjectPlayingCount([System.Runtime.InteropServices.InAttribute()] int nObjectId);
        
        [System.Runtime.InteropServices.DispIdAttribute(98)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string GetAudioObjectLastPlayDateTime([System.Runtime.InteropServices.InAttribute()] int nObjectId);
        
        /// <summary>
        /// The registration time comes back as six separate out ints rather than one value. A
        /// caller building a DateTime from them gets ArgumentOutOfRangeException if, for example,
        /// the month is 0 or 13.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(99)]
        void GetMacRegisteredDatetime([System.Runtime.InteropServices.InAttribute()] int nMacAddressID, out int wkYear, out int wkMonth, out int wkDate, out int wkHour, out int wkMinute, out int wkSecond);
        
        [System.Runtime.InteropServices.DispIdAttribute(100)]
        void SetMacAddressNameAttribute([System.Runtime.InteropServices.InAttribute()] int nMacAddressID, [System.Runtime.InteropServices.InAttribute()] int nAttribute);
        
        /// <summary>
        /// Takes a name string and an int attribute. This is the same kind of int that
        /// SetMacAddressNameAttribute applies to a single entry.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(101)]
        void SetDefaultClientName([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string MacAddrName, [System.Runtime.InteropServices.InAttribute()] int nMacNameAttri);
        
        /// <summary>
        /// Has the same parameters as AddToAccessList. GetMacAddressLocalName reads this value back
        /// later by int ID.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(102)]
        void AddLocalNameToAccessList([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string macAddress, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string macName, [System.Runtime.InteropServices.InAttribute()] int nRegFlag);
        
        [System.Runtime.InteropServices.DispIdAttribute(103)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string GetMacAddressLocalName([System.Runtime.InteropServices.InAttribute()] int nMacAddressID);
        
        /// <summary>
        /// SetSimplePlaylistInfo passes the type and search text in. GetSimplePlaylistInfo returns
        /// the type as its int result and hands the text back through an out BSTR.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(104)]
        void SetSimplePlaylistInfo([System.Runtime.InteropServices.InAttribute()] int nPlaylistId, [System.Runtime.InteropServices.InAttribute()] int PlaylistType, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string PlaylistSearchText);
        
        [System.Runtime.InteropServices.DispIdAttribute(105)]
        void SetAudioObjectPlayingCount([System.Runtime.InteropServices.InAttribute()] int nObjectId, [System.Runtime.InteropServices.InAttribute()] int nPlayingCount);
        
        [System.Runtime.InteropServices.DispIdAttribute(106)]
        void SetAudioObjectLastPlayDateTime([System.Runtime.InteropServices.InAttribute()] int nObjectId, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string strLastPlayDateTime);
        
        [System.Runtime.InteropServices.DispIdAttribute(107)]
        void SetObjectAttributeValue([System.Runtime.InteropServices.InAttribute()] int nObjectId, [System.Runtime.InteropServices.InAttribute()] int nAttributeId, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string sAttributeValue);
        
        /// <summary>
        /// The pending-list members mirror the access-list members. Each entry is keyed by an int
        /// nMacAddressID, with its own count, limit and getters.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(108)]
        void RemoveFromPendingList([System.Runtime.InteropServices.InAttribute()] int nMacAddressID);
        
        [System.Runtime.InteropServices.DispIdAttribute(109)]
        void ClearPendingList();
        
        [System.Runtime.InteropServices.DispIdAttribute(110)]
        int GetPendingListCount();
        
        [System.Runtime.InteropServices.DispIdAttribute(111)]
        int GetPendingListLimit();
        
        [System.Runtime.InteropServices.DispIdAttribute(112)]
        void SetPendingListLimit([System.Runtime.InteropServices.InAttribute()] int nLimit);
        
        [System.Runtime.InteropServices.DispIdAttribute(113)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string GetPendingMacAddress([System.Runtime.InteropServices.InAttribute()] int nMacAddressID);
        
        [System.Runtime.InteropServices.DispIdAttribute(114)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string GetPendingMacAddressName([System.Runtime.InteropServices.InAttribute()] int nMacAddressID);
        
        [System.Runtime.InteropServices.DispIdAttribute(115)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string GetPendingMacAddressLocalName([System.Runtime.InteropServices.InAttribute()] int nMacAddressID);
        
        /// <summary>
        /// Uses the same six out ints as GetMacRegisteredDatetime, with the same DateTime range
        /// rules if they are combined.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(116)]
        void GetMacPendingDatetime([System.Runtime.InteropServices.InAttribute()] int nMacAddressID, out int wkYear, out int wkMonth, out int wkDate, out int wkHour, out int wkMinute, out int wkSecond);
        
        /// <summary>
        /// Checks by the address string and returns VARIANT_BOOL, like IsMacAddressRegistered.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(117)]
        bool IsMacAddressPending([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string macAddress);
        
        /// <summary>
        /// Takes an ID from the pending list. The reverse move below takes an ID from the access
        /// list, and the two ID spaces are distinct parameters even though both are ints.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(118)]
        void MovePendingMacToAccessList([System.Runtime.InteropServices.InAttribute()] int nMacAddressID);
        
        [System.Runtime.InteropServices.DispIdAttribute(119)]
        void MoveAccessListMacToPendingList([System.Runtime.InteropServices.InAttribute()] int nMacAddressID);
        
        /// <summary>
        /// The marshaler copies the out BSTR into a managed string and frees the native copy. A
        /// null BSTR arrives as null.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(120)]
        int GetSimplePlaylistInfo([System.Runtime.InteropServices.InAttribute()] int nPlaylistId, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] out string PlaylistSearchText);
        
        [System.Runtime.InteropServices.DispIdAttribute(121)]
        void ResetObjectList();
        
        /// <summary>
        /// All three values are BSTR in-parameters, and nothing comes back but the HRESULT.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(122)]
        void SetMissingData([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string sAlbum, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string sArtist, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string sGenre);
        
        /// <summary>
        /// Unlike AddFileMetadata, this passes the audio format explicitly: the channel count and
        /// bits per sample as shorts, and the sample frequency as an int. As the 123rd member it
        /// sits in vtable slot 129, which is 7 slots from IUnknown and IDispatch plus 122 earlier
        /// members. Only members added after it leave the existing slots unchanged.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(123)]
        void AddPCMFileMetadata([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string strFilename, [System.Runtime.InteropServices.InAttribute()] short nNrAudioChannels, [System.Runtime.InteropServices.InAttribute()] short nBitPerSample, [System.Runtime.InteropServices.InAttribute()] int nSampleFrequency);
    }
}
