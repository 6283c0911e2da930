namespace McOmgWrapperLib {
    
    
    public enum USE_PCCD_MODULE_MODE {
        
        USE_PCCD_MODULE_COM = 0,
        
        USE_PCCD_MODULE_SERVICE = 1,
    }
    
    public enum PLAY_STATE {
        
        state_Error = 1,
        
        state_Playing = 2,
        
        state_Stopped = 3,
        
        state_Paused = 4,
        
        state_FastForward = 5,
        
        state_Rewind = 6,
        
        state_Seeking = 7,
        
        state_EndOfTrack = 8,
        
        state_EndOfTrackList = 9,
        
        state_Aborted = 10,
        
        state_Intermediate = 11,
        
        state_BeginOfTrack = 12,
        
        state_Recording = 13,
        
        state_RecPaused = 14,
        
        state_PmNotInserted = 15,
        
        state_PowerOff = 16,
        
        state_TocReading = 17,
        
        state_TocWriting = 18,
        
        state_SongOver = 19,
        
        state_SongCompletion = 20,
        
        state_TrackChange = 21,
    }
    
    public enum PLAYMODE {
        
        Mode_Normal = 1,
        
        Mode_RepeatTrack = 2,
        
        Mode_RepeatAll = 4,
        
        Mode_Shuffle = 8,
        
        Mode_Intro = 16,
        
        Mode_ABRepeat = 32,
    }
    
    public enum SEEK_ORIGIN {
        
        Seek_Begin = 1,
        
        Seek_End = 2,
        
        Seek_Current = 3,
    }

    /// <summary>
    /// COM dispatch interface for the events raised by OmwPCFileClass. The DispId values are the
    /// dispatch numbers the COM side fires, so changing or renumbering one breaks delivery of that
    /// event.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(4096)))]
    [System.Runtime.InteropServices.GuidAttribute("A313E2A1-577F-4659-9AAF-0FC27BC1DA28")]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    public interface _IOmwPCFileEvents {
        
        /// <summary>
        /// Status is a short, so it fits the PLAY_STATE values, which run from 1 to 21. The meaning
        /// of param depends on the state and is not defined here.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        void StateChange([System.Runtime.InteropServices.In()] short Status, [System.Runtime.InteropServices.In()] int param);
        
        /// <summary>
        /// Progress callback for Convert. progNo and fileMax are paired so the host can show
        /// progress against the total file count, and path gives the file the report refers to.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        void ConvertState([System.Runtime.InteropServices.In()] int progNo, [System.Runtime.InteropServices.In()] int fileMax, [System.Runtime.InteropServices.In()] int code, [System.Runtime.InteropServices.In()] int StatusLong, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string path);
        
        /// <summary>
        /// Periodic playback report. position and duration come in the same units that GetPosition
        /// and GetDuration return on the class.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(3)]
        void PlayTimer([System.Runtime.InteropServices.In()] int position, [System.Runtime.InteropServices.In()] int duration, [System.Runtime.InteropServices.In()] int param);
    }
    
    /// <summary>
    /// COM dispatch interface for the events raised by OmwPCCDClass. Its DispIds run in a different
    /// order from _IOmwPCFileEvents, for example StateChange is 2 here but 1 there, so the two must
    /// not be treated as interchangeable.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(4096)))]
    [System.Runtime.InteropServices.GuidAttribute("5A4A7022-9705-487D-9C9B-890B5760F8A5")]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    public interface _IOmwPCCDEvents {
        
        /// <summary>
        /// Raised when the set of drives or the disc changes. A host that caches GetDriveIDTable or
        /// the track count should refresh them when this fires.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        void DeviceChange([System.Runtime.InteropServices.In()] int change);
        
        /// <summary>
        /// Same signature as the file StateChange. Status carries a PLAY_STATE value.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        void StateChange([System.Runtime.InteropServices.In()] short Status, [System.Runtime.InteropServices.In()] int param);
        
        /// <summary>
        /// Progress callback for Ripping. It reports trackNo out of trackMax, plus the output path
        /// of the file being written.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(3)]
        void RippingState([System.Runtime.InteropServices.In()] int trackNo, [System.Runtime.InteropServices.In()] int trackMax, [System.Runtime.InteropServices.In()] int code, [System.Runtime.InteropServices.In()] int StatusLong, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string path);
        
        /// <summary>
        /// Playback timer for CD play. It has the same shape as the file PlayTimer but a different
        /// DispId.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        void PlayTimer([System.Runtime.InteropServices.In()] int position, [System.Runtime.InteropServices.In()] int duration, [System.Runtime.InteropServices.In()] int param);
    }
    
    /// <summary>
    /// Runtime-callable wrapper for the file player and converter. The GUID, the DispIds and the
    /// order of the extern members must match the COM type library. Every method is implemented by
    /// the runtime through COM, so no body can be added here.
    /// </summary>
#if !STANDIN // under Mono a managed stand-in from stubs/ takes the COM class's place
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.ComSourceInterfacesAttribute("McOmgWrapperLib._IOmwPCFileEvents\0\0")]
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(2)))]
    [System.Runtime.InteropServices.GuidAttribute("060B2992-FB7F-42B1-9646-3D79627F10EA")]
    public class OmwPCFileClass : IOmwPCFile, OmwPCFile, _IOmwPCFileEvents_Event {
        
        /// <summary>
        /// Takes an IUnknown manager object. It is kept as the first dispatch member, and it has to
        /// be supplied before the other calls that rely on it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        public virtual extern void SetManger([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IUnknown)] object pcman);
        
        /// <summary>
        /// mode selects how the file is opened. Close takes the same kind of value, so a file
        /// opened in one mode should be closed with that same mode.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        public virtual extern void Open([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string path, [System.Runtime.InteropServices.In()] int mode);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(3)]
        public virtual extern void Close([System.Runtime.InteropServices.In()] int openMode);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        public virtual extern void Play();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        public virtual extern void Stop();
        
        /// <summary>
        /// Returns a VARIANT, so the boxed type of the result depends on propId. Callers must check
        /// the type before they cast.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(6)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        public virtual extern object GetProperty([System.Runtime.InteropServices.In()] int propId);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(7)]
        public virtual extern void Pause();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(8)]
        public virtual extern void Unpause();
        
        /// <summary>
        /// Rate is a double passed straight through to COM. GetRate reads the current value back.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(9)]
        public virtual extern void SetRate([System.Runtime.InteropServices.In()] double Rate);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(10)]
        public virtual extern double GetRate();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(11)]
        public virtual extern void FastForward();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(12)]
        public virtual extern void Rewind();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(13)]
        public virtual extern void StopScan();
        
        /// <summary>
        /// lPlay and lSkip set the scan pattern used by FastForward and Rewind. GetScanRate reads
        /// back the same pair.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(14)]
        public virtual extern void SetScanRate([System.Runtime.InteropServices.In()] int lPlay, int lSkip);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(15)]
        public virtual extern void GetScanRate(out int pPlay, out int pSkip);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(16)]
        public virtual extern int GetDuration();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(17)]
        public virtual extern int GetPosition();
        
        /// <summary>
        /// Origin takes a SEEK_ORIGIN value passed as an int, so 1 means from the begin, 2 from the
        /// end and 3 from the current position. Distance is measured relative to that origin.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(18)]
        public virtual extern void Seek([System.Runtime.InteropServices.In()] int Distance, [System.Runtime.InteropServices.In()] int Origin);
        
        /// <summary>
        /// Returns a PLAY_STATE value as a short. Cast it to PLAY_STATE to compare.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(19)]
        public virtual extern short GetState();
        
        /// <summary>
        /// Sets a begin and end section within the file. RepeatOn is an int flag rather than a
        /// bool, so it crosses COM as a 32-bit value.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(20)]
        public virtual extern void SetFromTo([System.Runtime.InteropServices.In()] int PosBegin, [System.Runtime.InteropServices.In()] int PosEnd, [System.Runtime.InteropServices.In()] int RepeatOn);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(21)]
        public virtual extern void GetFromTo(out int pPosBegin, out int pPosEnd, out int pRepeatOn);

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(22)]
        public virtual extern void Init();

        /// <summary>
        /// Ends the fast-forward or rewind started by FastForward or Rewind.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(23)]
        public virtual extern void ReleaseFF_FR();

        /// <summary>
        /// fileCount should equal the number of entries in files, because it is passed separately
        /// from the array. Progress is reported through the ConvertState event, and AbortConvert
        /// stops the job.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(24)]
        public virtual extern void Convert([System.Runtime.InteropServices.In()] int fileCount, [System.Runtime.InteropServices.In()] System.Array files, [System.Runtime.InteropServices.In()] int CODEC, [System.Runtime.InteropServices.In()] int FORMAT, [System.Runtime.InteropServices.In()] int bitrate, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string outputPath);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(25)]
        public virtual extern void AbortConvert();
        
        /// <summary>
        /// Writes a property to the file named by path, not to the open file. propValue crosses COM
        /// as a VARIANT.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(26)]
        public virtual extern void PutProperty([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string path, [System.Runtime.InteropServices.In()] int propId, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object propValue);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(27)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        public virtual extern string GetOpenFile([System.Runtime.InteropServices.In()] int mode);
        
        /// <summary>
        /// Permission checks that take a path and return a bool. Calling them before Play or
        /// Convert lets the host avoid a failing call.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(28)]
        public virtual extern bool CheckPlayPermited([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string path);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(29)]
        public virtual extern bool CheckDecryptPermited([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string path);
    }
#endif
    
    /// <summary>
    /// Delegate types for the COM event sinks. They are marked not COM-visible because they exist
    /// only on the managed side to let += subscribe to the events.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _IOmwPCFileEvents_StateChangeEventHandler([System.Runtime.InteropServices.In()] short Status, [System.Runtime.InteropServices.In()] int param);
    
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _IOmwPCFileEvents_ConvertStateEventHandler([System.Runtime.InteropServices.In()] int progNo, [System.Runtime.InteropServices.In()] int fileMax, [System.Runtime.InteropServices.In()] int code, [System.Runtime.InteropServices.In()] int StatusLong, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string path);
    
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _IOmwPCFileEvents_PlayTimerEventHandler([System.Runtime.InteropServices.In()] int position, [System.Runtime.InteropServices.In()] int duration, [System.Runtime.InteropServices.In()] int param);
    
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _IOmwPCCDEvents_StateChangeEventHandler([System.Runtime.InteropServices.In()] short Status, [System.Runtime.InteropServices.In()] int param);
    
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _IOmwPCCDEvents_DeviceChangeEventHandler([System.Runtime.InteropServices.In()] int change);
    
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _IOmwPCCDEvents_RippingStateEventHandler([System.Runtime.InteropServices.In()] int trackNo, [System.Runtime.InteropServices.In()] int trackMax, [System.Runtime.InteropServices.In()] int code, [System.Runtime.InteropServices.In()] int StatusLong, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string path);
    
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _IOmwPCCDEvents_PlayTimerEventHandler([System.Runtime.InteropServices.In()] int position, [System.Runtime.InteropServices.In()] int duration, [System.Runtime.InteropServices.In()] int param);
    
    /// <summary>
    /// Runtime-callable wrapper for CD playback and ripping. As with the file class, the GUID, the
    /// DispIds and the member order must match the COM type library.
    /// </summary>
#if !STANDIN // under Mono a managed stand-in from stubs/ takes the COM class's place
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.ComSourceInterfacesAttribute("McOmgWrapperLib._IOmwPCCDEvents\0\0")]
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(2)))]
    [System.Runtime.InteropServices.GuidAttribute("0E42CBAB-1DD4-4FD7-B107-6B85E98E5677")]
    public class OmwPCCDClass : IOmwPCCD, OmwPCCD, _IOmwPCCDEvents_Event {
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        public virtual extern void SetManger([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IUnknown)] object pcman);
        
        /// <summary>
        /// Init takes no arguments. Init2 takes a byte that selects a USE_PCCD_MODULE_MODE, either
        /// COM or service.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        public virtual extern void Init();
        
        /// <summary>
        /// Chooses which drive the later calls act on. GetSelectDriveNo reads the choice back.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(3)]
        public virtual extern void SelectDriveNo(short driveNo);
        
        /// <summary>
        /// The array is passed by ref in both directions and is filled by the callee. The int
        /// return value goes with the filled table.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        public virtual extern int GetDriveIDTable([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.Out()] ref System.Array driveTable);
        
        /// <summary>
        /// Returns a VARIANT for one track, so the boxed type depends on propId.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        public virtual extern object GetProperty([System.Runtime.InteropServices.In()] int trackNo, [System.Runtime.InteropServices.In()] int propId);

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(6)]
        public virtual extern void PlayTrack([System.Runtime.InteropServices.In()] int trackNo);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(7)]
        public virtual extern void Stop();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(8)]
        public virtual extern int GetCurrentTrack();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(9)]
        public virtual extern short GetState();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(10)]
        public virtual extern void Pause();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(11)]
        public virtual extern void Unpause();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(12)]
        public virtual extern void SetRate([System.Runtime.InteropServices.In()] double Rate);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(13)]
        public virtual extern double GetRate();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(14)]
        public virtual extern void FastForward();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(15)]
        public virtual extern void Rewind();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(16)]
        public virtual extern void StopScan();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(17)]
        public virtual extern void SetScanRate([System.Runtime.InteropServices.In()] int lPlay, [System.Runtime.InteropServices.In()] int lSkip);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(18)]
        public virtual extern void GetScanRate(out int pPlay, out int pSkip);

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(19)]
        public virtual extern int GetDuration();

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(20)]
        public virtual extern int GetPosition();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(21)]
        public virtual extern void Seek([System.Runtime.InteropServices.In()] int Distance, [System.Runtime.InteropServices.In()] int Origin);
        
        /// <summary>
        /// The CD counterpart of SetFromTo on the file class. The name is spelled differently here,
        /// so code shared with the file wrapper cannot call both classes through one method name.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(22)]
        public virtual extern void SetFormTo([System.Runtime.InteropServices.In()] int PosBegin, [System.Runtime.InteropServices.In()] int PosEnd, [System.Runtime.InteropServices.In()] int RepeatOn);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(23)]
        public virtual extern void GetFormTo(out int pPosBegin, out int pPosEnd, out int pRepeatOn);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(24)]
        public virtual extern void Play();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(25)]
        public virtual extern int GetTrackCount();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(26)]
        public virtual extern void Next();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(27)]
        public virtual extern void Previous();
        
        /// <summary>
        /// The parameter is named like the PLAYMODE enum but is an int. The enum values are powers
        /// of two, so modes can be combined with a bitwise OR, for example RepeatAll | Shuffle = 4
        /// | 8 = 12.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(28)]
        public virtual extern void SetPlayMode([System.Runtime.InteropServices.In()] int PLAYMODE);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(29)]
        public virtual extern int GetPlayMode();
        
        /// <summary>
        /// Limits playback to the tracks from TrackBegin through TrackEnd.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(30)]
        public virtual extern void SetRange([System.Runtime.InteropServices.In()] int TrackBegin, [System.Runtime.InteropServices.In()] int TrackEnd);
        
        /// <summary>
        /// nTracks is passed separately from pTracks and should match the number of track numbers
        /// in the array.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(31)]
        public virtual extern void SetTrackOrder([System.Runtime.InteropServices.In()] int nTracks, [System.Runtime.InteropServices.In()] System.Array pTracks);

        /// <summary>
        /// trackCount should match the length of tracks. The CODEC, FORMAT and bitrate choices are
        /// best taken from GetAvailableDstFileTypes and GetAvailableDstBitRates. Progress comes
        /// through the RippingState event, and AbortRipping cancels the job.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(32)]
        public virtual extern void Ripping([System.Runtime.InteropServices.In()] int trackCount, [System.Runtime.InteropServices.In()] System.Array tracks, [System.Runtime.InteropServices.In()] int CODEC, [System.Runtime.InteropServices.In()] int FORMAT, [System.Runtime.InteropServices.In()] int bitrate, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string outputPath);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(33)]
        public virtual extern int GetAvailableDstFileTypes(out System.Array fileType);
        
        /// <summary>
        /// fileType is a uint here, so values read from the GetAvailableDstFileTypes array need to
        /// be converted to uint before they are passed in.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(34)]
        public virtual extern int GetAvailableDstBitRates([System.Runtime.InteropServices.In()] uint fileType, out System.Array bitrate);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(35)]
        public virtual extern void AbortRipping();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(36)]
        public virtual extern void ReleaseFF_FR();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(37)]
        public virtual extern void GotoTrack([System.Runtime.InteropServices.In()] int trackNo);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(38)]
        public virtual extern void Eject();
        
        /// <summary>
        /// Gives the start and last frame of a track through out parameters.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(39)]
        public virtual extern void GetTrackFrame([System.Runtime.InteropServices.In()] int trackNo, out int start, out int last);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(40)]
        public virtual extern int GetSlotState();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(41)]
        public virtual extern void PutPropertyToFile([System.Runtime.InteropServices.In()] int propId, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object propValue);
        
        /// <summary>
        /// Takes two byte selectors and reports whether the CD-Text entry they pick exists.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(42)]
        public virtual extern bool IsCDTextExist([System.Runtime.InteropServices.In()] byte InfoBit, [System.Runtime.InteropServices.In()] byte textBit);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(43)]
        public virtual extern short GetSelectDriveNo();
        
        /// <summary>
        /// Sets the file name used for trackNo.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(44)]
        public virtual extern void SetFileName([System.Runtime.InteropServices.In()] int trackNo, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string fileName);
        
        /// <summary>
        /// OpenFile, CloseFile, GetPropertyFromFile and PutPropertyToFile act on a single file
        /// opened through this CD object. Open the file before reading or writing its properties,
        /// and close it afterwards.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(45)]
        public virtual extern void OpenFile([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string path);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(46)]
        public virtual extern void CloseFile();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(47)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        public virtual extern object GetPropertyFromFile([System.Runtime.InteropServices.In()] int propId);
        
        /// <summary>
        /// use_module is a byte that carries a USE_PCCD_MODULE_MODE value, 0 for COM or 1 for
        /// service. The enum has to be cast to byte before the call.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(48)]
        public virtual extern void Init2([System.Runtime.InteropServices.In()] byte use_module);
    }
#endif
}
