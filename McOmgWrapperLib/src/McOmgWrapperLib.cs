using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace McOmgWrapperLib
{

    /// <summary>
    /// COM coclass created through its Guid; each member forwards to the registered native
    /// component, so the Guid, DispIds and signatures must match its type library exactly or
    /// binding fails at runtime.
    /// </summary>
#if !STANDIN // under Mono a managed stand-in from stubs/ takes the COM class's place
    [ComImport]
    [Guid("C611A32F-71F7-49DA-B2E0-155F0F16D3EB")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    public class OmwManagerClass : IOmwManager, OmwManager
    {
        [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void InitOmg([In] int appId);
        /// <summary>
        /// The returned object comes back as IDispatch and must be cast to the interface matching
        /// interfaceId; InitOmg should run first so the manager has an application context.
        /// </summary>
        [DispId(2)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        public virtual extern object GetPcObject([In] int interfaceId);
    }
#endif

    /// <summary>
    /// Dual interface: calls may bind by vtable order, so members must stay in this declaration
    /// order, and inserting or reordering them shifts every later slot.
    /// </summary>
    [Guid("FE56218A-1648-4542-81AE-170387F92B18")]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    [ComImport]
    public interface IOmwPCCD
    {
        /// <summary>
        /// The method name keeps its spelling as declared because the DispId, not the name,
        /// identifies the member; pass the manager object so this instance shares its state.
        /// </summary>
        [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetManger([In][MarshalAs(UnmanagedType.IUnknown)] object pcman);

        [DispId(2)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Init();

        [DispId(3)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SelectDriveNo(short driveNo);

        /// <summary>
        /// The array is passed by reference so the native side can replace it; the returned int is
        /// a count reported by the component.
        /// </summary>
        [DispId(4)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        int GetDriveIDTable([In][Out] ref Array driveTable);

        /// <summary>
        /// Returns a VARIANT unboxed to object, so callers must check the runtime type before
        /// casting.
        /// </summary>
        [DispId(5)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetProperty([In] int trackNo, [In] int propId);

        [DispId(6)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void PlayTrack([In] int trackNo);

        [DispId(7)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Stop();

        [DispId(8)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        int GetCurrentTrack();

        [DispId(9)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        short GetState();

        [DispId(10)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Pause();

        [DispId(11)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Unpause();

        [DispId(12)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetRate([In] double Rate);

        [DispId(13)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        double GetRate();

        [DispId(14)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void FastForward();

        [DispId(15)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Rewind();

        [DispId(16)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void StopScan();

        /// <summary>
        /// Scan speed is given as two counts, played and skipped, and GetScanRate returns the same
        /// pair.
        /// </summary>
        [DispId(17)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetScanRate([In] int lPlay, [In] int lSkip);

        [DispId(18)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetScanRate(out int pPlay, out int pSkip);

        [DispId(19)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        int GetDuration();

        [DispId(20)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        int GetPosition();

        /// <summary>
        /// Origin selects the reference point for Distance, so a negative Distance is only
        /// meaningful where the origin allows moving backwards.
        /// </summary>
        [DispId(21)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Seek([In] int Distance, [In] int Origin);

        /// <summary>
        /// Member name is kept as declared; renaming it in C# is harmless under IDispatch binding
        /// but must keep its position for vtable calls.
        /// </summary>
        [DispId(22)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetFormTo([In] int PosBegin, [In] int PosEnd, [In] int RepeatOn);

        [DispId(23)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetFormTo(out int pPosBegin, out int pPosEnd, out int pRepeatOn);

        [DispId(24)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Play();

        [DispId(25)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        int GetTrackCount();

        [DispId(26)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Next();

        [DispId(27)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Previous();

        [DispId(28)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetPlayMode([In] int PLAYMODE);

        [DispId(29)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        int GetPlayMode();

        [DispId(30)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetRange([In] int TrackBegin, [In] int TrackEnd);

        /// <summary>
        /// nTracks should equal the array length; the array is marshalled as a SAFEARRAY.
        /// </summary>
        [DispId(31)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetTrackOrder([In] int nTracks, [In] Array pTracks);

        /// <summary>
        /// CODEC, FORMAT and bitrate should come from GetAvailableDstFileTypes and
        /// GetAvailableDstBitRates; progress and results arrive as NOTIFY_CONVERT codes rather than
        /// as return values.
        /// </summary>
        [DispId(32)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Ripping([In] int trackCount, [In] Array tracks, [In] int CODEC, [In] int FORMAT, [In] int bitrate, [In][MarshalAs(UnmanagedType.BStr)] string outputPath);

        /// <summary>
        /// The out array is allocated by the native side; the int result is its element count.
        /// </summary>
        [DispId(33)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        int GetAvailableDstFileTypes(out Array fileType);

        [DispId(34)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        int GetAvailableDstBitRates([In] uint fileType, out Array bitrate);

        [DispId(35)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void AbortRipping();

        /// <summary>
        /// Ends a FastForward or Rewind started earlier, as opposed to StopScan, which stops
        /// scanning.
        /// </summary>
        [DispId(36)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void ReleaseFF_FR();

        [DispId(37)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GotoTrack([In] int trackNo);

        [DispId(38)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Eject();

        [DispId(39)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetTrackFrame([In] int trackNo, out int start, out int last);

        [DispId(40)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        int GetSlotState();

        [DispId(41)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void PutPropertyToFile([In] int propId, [In][MarshalAs(UnmanagedType.Struct)] object propValue);

        /// <summary>
        /// Both arguments are single-byte masks passed through unchanged.
        /// </summary>
        [DispId(42)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool IsCDTextExist([In] byte InfoBit, [In] byte textBit);

        [DispId(43)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        short GetSelectDriveNo();

        [DispId(44)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetFileName([In] int trackNo, [In][MarshalAs(UnmanagedType.BStr)] string fileName);

        /// <summary>
        /// OpenFile, GetPropertyFromFile and CloseFile form a sequence: properties can be read only
        /// between an open and its matching close.
        /// </summary>
        [DispId(45)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void OpenFile([In][MarshalAs(UnmanagedType.BStr)] string path);

        [DispId(46)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void CloseFile();

        [DispId(47)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetPropertyFromFile([In] int propId);

        /// <summary>
        /// Alternative to Init that takes a module selector byte.
        /// </summary>
        [DispId(48)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Init2([In] byte use_module);
    }

    /// <summary>
    /// File counterpart of IOmwPCCD; DispIds restart at 1, so the two interfaces are not
    /// interchangeable even where names match.
    /// </summary>
    [Guid("B25552DC-3807-4807-B362-FCAE9AA98BC5")]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    [ComImport]
    public interface IOmwPCFile
    {
        [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetManger([In][MarshalAs(UnmanagedType.IUnknown)] object pcman);

        [DispId(2)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Open([In][MarshalAs(UnmanagedType.BStr)] string path, [In] int mode);

        /// <summary>
        /// openMode should match the mode given to Open.
        /// </summary>
        [DispId(3)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Close([In] int openMode);

        [DispId(4)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Play();

        [DispId(5)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Stop();

        [DispId(6)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetProperty([In] int propId);

        [DispId(7)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Pause();

        [DispId(8)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Unpause();

        [DispId(9)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetRate([In] double Rate);

        [DispId(10)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        double GetRate();

        [DispId(11)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void FastForward();

        [DispId(12)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Rewind();

        [DispId(13)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void StopScan();

        /// <summary>
        /// Unlike the CD interface, lSkip has no [In] attribute, but as a value parameter it is
        /// still marshalled inward.
        /// </summary>
        [DispId(14)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetScanRate([In] int lPlay, int lSkip);

        [DispId(15)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetScanRate(out int pPlay, out int pSkip);

        [DispId(16)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        int GetDuration();

        [DispId(17)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        int GetPosition();

        [DispId(18)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Seek([In] int Distance, [In] int Origin);

        [DispId(19)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        short GetState();

        [DispId(20)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetFromTo([In] int PosBegin, [In] int PosEnd, [In] int RepeatOn);

        [DispId(21)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetFromTo(out int pPosBegin, out int pPosEnd, out int pRepeatOn);

        [DispId(22)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Init();

        [DispId(23)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void ReleaseFF_FR();

        /// <summary>
        /// Behaves like Ripping, but takes file paths in place of track numbers; stop it with
        /// AbortConvert.
        /// </summary>
        [DispId(24)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Convert(
            [In] int fileCount, 
            [In] Array files, 
            [In] int CODEC, 
            [In] int FORMAT, 
            [In] int bitrate, 
            [In][MarshalAs(UnmanagedType.BStr)] string outputPath);

        [DispId(25)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void AbortConvert();

        [DispId(26)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void PutProperty(
            [In][MarshalAs(UnmanagedType.BStr)] string path, 
            [In] int propId, 
            [In][MarshalAs(UnmanagedType.Struct)] object propValue);

        [DispId(27)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetOpenFile([In] int mode);

        /// <summary>
        /// Both checks return a COM boolean marshalled to bool, and a false result means the action
        /// is refused, not that an error occurred.
        /// </summary>
        [DispId(28)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool CheckPlayPermited([In][MarshalAs(UnmanagedType.BStr)] string path);

        [DispId(29)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool CheckDecryptPermited([In][MarshalAs(UnmanagedType.BStr)] string path);
    }

    /// <summary>
    /// Error codes reported by the native component; the values are fixed by it, so they are not
    /// sequential and must not be renumbered.
    /// </summary>
    public enum OMG_ERR_CODE
    {
        ConvertError = 500,
        OpdXferAborted = 1801,
        OpcDiskFull = 609,
        UnknownError = 508
    }

    /// <summary>
    /// Notification codes for conversion and ripping; they begin at 4097, and 4098 is not defined
    /// here, so a handler should ignore any code it does not recognise.
    /// </summary>
    public enum NOTIFY_CONVERT
    {
        Notify_BeginConvert = 4097,
        Notify_ConvertSucceeded = 4099,
        Notify_ConvertFailed = 4100,
        Notify_ConvertProgress = 4101,
        Notify_TargetCreated = 4102
    }
}
