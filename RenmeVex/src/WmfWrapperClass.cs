namespace RenmeVex {
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;


    /// <summary>
    /// The runtime creates this class from the GUID and forwards every call to the COM object. The
    /// GUID and each DispId must match the registered component, or creation or calls fail.
    /// ComSourceInterfaces takes null-separated interface names ending in a double null.
    /// </summary>
#if !STANDIN // under Mono a managed stand-in from stubs/ takes the COM class's place
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [Guid("0442ECE9-A696-4B10-9633-FBB16BFB5D0D")]
    [ComSourceInterfaces("RenmeVex._IWmfWrapperEvents\0\0")]
    [ClassInterface(ClassInterfaceType.None)]
    public class WmfWrapperClass : IWmfWrapper, WmfWrapper, _IWmfWrapperEvents_Event {
        
        /// <summary>
        /// No member has a managed body; InternalCall hands each call to the runtime's COM
        /// forwarding. A null proxy string marshals as a null BSTR.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        public virtual extern void Init([In()][MarshalAs(UnmanagedType.BStr)] string proxy, [In()] int port, [In()] bool webout);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2)]
        public virtual extern void Open([In()][MarshalAs(UnmanagedType.BStr)] string pwszUrl);


        /// <summary>
        /// timeout is unsigned, so values above int.MaxValue reach the component intact.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(3)]
        public virtual extern void Open2([In()][MarshalAs(UnmanagedType.BStr)] string pwszUrl, [In()] uint timeout);


        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(4)]
        public virtual extern void Close();


        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(5)]
        public virtual extern void Exit();


        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(6)]
        public virtual extern void Stop();


        /// <summary>
        /// cnsStart is 64-bit and is passed through unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(7)]
        public virtual extern void Start([In()] long cnsStart);


        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(8)]
        public virtual extern void Pause();


        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(9)]
        public virtual extern void Resume();


        /// <summary>
        /// Status travels as a byte both ways, unlike the int carried by the SendStatus event.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(10)]
        public virtual extern byte Get_status();


        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(11)]
        public virtual extern void Set_status([In()] byte Status);


        /// <summary>
        /// Each returned BSTR is copied into a managed string, and the marshaler frees the native
        /// copy.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(12)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string Get_title();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(13)]
        public virtual extern int Get_bitrate();


        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(14)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string Get_author();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(15)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string Get_copyright();


        /// <summary>
        /// Duration, played time and sampling rate are 64-bit, so narrowing them to int can
        /// truncate.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(16)]
        public virtual extern long Get_duration();


        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(17)]
        public virtual extern uint Get_buffer();


        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(18)]
        public virtual extern long Get_playedtime();


        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(19)]
        public virtual extern long Get_samplingrate();


        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(20)]
        public virtual extern int Get_samplingbits();


        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(21)]
        public virtual extern int Get_channnels();


        /// <summary>
        /// pcmsize and filesize are unsigned 64-bit, so casting them to long turns values above
        /// long.MaxValue negative.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(22)]
        public virtual extern ulong Get_pcmsize();


        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(23)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string Get_openedURL();


        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(24)]
        public virtual extern int Get_codec();


        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(25)]
        public virtual extern void ClearContentCache();


        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(26)]
        public virtual extern void ClearFastCache();


        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(27)]
        public virtual extern int Get_playmode();


        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(28)]
        public virtual extern ulong Get_filesize();


        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(29)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string Get_codecstring();


        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(30)]
        public virtual extern int Get_trackno();


        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(31)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string Get_artist();


        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(32)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string Get_genre();


        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(33)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string Get_album();
    }
#endif
}
